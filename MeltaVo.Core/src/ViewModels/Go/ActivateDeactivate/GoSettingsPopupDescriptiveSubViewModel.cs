/*
 * Drives one page of a wizard popup that activates, deactivates or quits the Go registration.
 * SetContent stores the popup type and fills the bound title, body, button texts, header image and
 * the two option commands for that type. The commands share the same pattern: they build a
 * dot-joined analytics key, send it (sometimes with a label override), and then either exit the
 * popup, navigate elsewhere, or call GoRegistrationService with a success and an error callback.
 * Those callbacks hide the overlay loader and then finish, exit or publish an alternative-flow
 * message. Callers must call SetContent before any option is clicked, and call
 * SetGoQuitProvidedReason before the quit views are used, because those paths read the reason.
 */
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MeltaVo.Core.Base.MvxWizards;
using MeltaVo.Core.Code.Common.Extensions;
using MeltaVo.Core.Code.Go.GoTabs;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Model.Entities;
using MeltaVo.Core.Model.Go;
using MeltaVo.Core.Model.GoRegistration;
using MeltaVo.Core.Plugins.Security;
using MeltaVo.Core.Services;
using MeltaVo.Core.SubViewModels;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Main;
using MeltaVo.Core.ViewModels.NotificationSettings;
using System;
using System.Linq;
using System.Threading.Tasks;
using RegistrationStatusEnum = MeltaVo.Core.Code.Go.Common.RegistrationStatusEnum;

namespace MeltaVo.Core.ViewModels.Go.ActivateDeactivate
{
	/// <summary>
	/// Wizard sub view model whose page content is not fixed; it is chosen at runtime by SetContent
	/// and kept in the GoSettingsPopupType property.
	/// </summary>
	public class GoSettingsPopupDescriptiveSubViewModel : SubViewModels.BaseSubViewModel, IMvxWizardSubViewModel
	{
		/// <summary>
		/// These parts are joined with "." into analytics keys, e.g. component, deactivate, button,
		/// close, click gives "gosettingspopup.deactivate.button.close.click".
		/// </summary>
		public const string AnalyticsComponentName                    = "gosettingspopup";
		/// <summary>
		/// Key of the override entry that replaces the analytics label, used with Menu, quitted,
		/// notifications or the quit reason's custom label.
		/// </summary>
		private const string AnalyticsKeyLabel                        = "override.label";
		private const string AnalyticsControlTypeButton               = "button";
		private const string AnalyticsControlTypeItem                 = "item";
		private const string AnalyticsControlTypeIconButton           = "iconbutton";
		private const string AnalyticsActionTypeClick                 = "click";
		private const string AnalyticsFunctionalityClose              = "close";
		private const string AnalyticsFunctionalityActivate           = "activate";
		private const string AnalyticsFunctionalityDeActivate         = "deactivate";
		private const string AnalyticsFunctionalityQuit               = "quit";
		private const string AnalyticsFunctionalityDeActivateClose    = "deactivateclose";
		private const string AnalyticsFunctionalityActivateClose      = "activateclose";
		private const string AnalyticsFunctionalityManageNotifications= "notifications";
		private const string AnalyticsFunctionalityFindJobs           = "findjobs";
		private const string AnalyticsFunctionalityReady              = "ready";
		private const string AnalyticsLabelMenu                       = "Menu";
		private const string AnalyticsLabelNotifications              = "notifications";
		private const string AnalyticsLabelQuitted                    = "quitted";

	    /// <summary>
	    /// Written only by ActivateGo; the activation close paths and OpenGoJobsPage read it to
	    /// decide whether to add the Menu label override.
	    /// </summary>
	    private bool _navigateRequestedFromMenu = false;

        public override string GetAnalyticsComponentName()            => AnalyticsComponentName;

		/// <summary>
		/// Each text property calls Text.Get on every read, so the string is resolved when
		/// SetContent assigns it rather than once at construction.
		/// </summary>
		private string DeactivationPageOneTitleText                   => Text.Get("go.deactivation.popup.pageone.title");
		private string DeactivationPageOneBodyText                    => Text.Get("go.deactivation.popup.pageone.body");
		private string DeactivationPageOneDeactivateButtonText        => Text.Get("go.deactivation.popup.pageone.button.deactivate");
		private string DeactivationPageOneNotificationsButtonText     => Text.Get("go.deactivation.popup.pageone.button.notifications");

		private string DeactivationPageTwoTitleText                   => Text.Get("go.deactivation.popup.pagetwo.title");
		private string DeactivationPageTwoBodyText                    => Text.Get("go.deactivation.popup.pagetwo.body");
		private string DeactivationPageTwoActivateButtonText          => Text.Get("go.deactivation.popup.pagetwo.button.activate");
		private string DeactivationPageTwoCloseButtonText             => Text.Get("go.deactivation.popup.pagetwo.button.close");

		private string ActivationPageTitleText                        => Text.Get("go.activation.popup.title");
		private string ActivationPageBodyText                         => Text.Get("go.activation.popup.body");
		private string ActivationPageFindJobsButtonText               => Text.Get("go.activation.popup.button.findjobs");
		private string ActivationPageCloseButtonText                  => Text.Get("go.activation.popup.button.close");

		private string QuitPageTwoATitleText                          => Text.Get("go.quit.popup.pagetwo.a.title");
		private string QuitPageTwoABodyText                           => Text.Get("go.quit.popup.pagetwo.a.body");
		private string QuitPageTwoAQuitGoText                         => Text.Get("go.quit.popup.pagetwo.a.button.quit");
		private string QuitPageTwoANotificationsButtonText            => Text.Get("go.quit.popup.pagetwo.a.button.notifications");

		private string QuitPageTwoBTitleText                          => Text.Get("go.quit.popup.pagetwo.b.title");
		private string QuitPageTwoBBodyText                           => Text.Get("go.quit.popup.pagetwo.b.body");
		private string QuitPageTwoBBodyTextAlreadyDeactivated         => Text.Get("go.quit.popup.pagetwo.b.body.already.deactivated");
		private string QuitPageTwoBQuitGoText                         => Text.Get("go.quit.popup.pagetwo.b.button.quit");
		private string QuitPageTwoBDeactivateButtonText               => Text.Get("go.quit.popup.pagetwo.b.button.deactivate");

		private string QuitPageThreeTitleText                         => Text.Get("go.quit.popup.pagethree.title");
		private string QuitPageThreeBodyText                          => Text.Get("go.quit.popup.pagethree.body");
		private string QuitPageThreeDoneButtonText                    => Text.Get("go.quit.popup.pagethree.button.done");

	    private string GeneralErrorText                               => Text.Get("service.generalerror.message");

        /// <summary>
        /// Filled by MvvmCross property injection; every activate, deactivate, quit and status call
        /// goes through it.
        /// </summary>
        [MvxInject]
		public IGoRegistrationService GoRegistrationService { get; set; }

	    /// <summary>
	    /// Returns true for every popup type, so validity never depends on the page's state.
	    /// </summary>
	    public bool IsValid => true;

	    /// <summary>
	    /// A new MvxCommand is built on each read of this property; unlike the option commands, it
	    /// does not depend on SetContent.
	    /// </summary>
	    public IMvxCommand ClosePageClickedCommand => new MvxCommand(() => ClosePageTriggerdByIconButton());

		private IMvxAsyncCommand _firstOptionClickedCommand;
		/// <summary>
		/// Stays null until SetContent assigns it; the setter raises PropertyChanged so a bound
		/// button picks up the command that was swapped in.
		/// </summary>
		public IMvxAsyncCommand FirstOptionClickedCommand
        {
			get { return _firstOptionClickedCommand; }
			private set { _firstOptionClickedCommand = value; this.RaisePropertyChanged(() => FirstOptionClickedCommand); }
        }

		private IMvxAsyncCommand _secondOptionClickedCommand;
		public IMvxAsyncCommand SecondOptionClickedCommand
        {
			get { return _secondOptionClickedCommand; }
			private set { _secondOptionClickedCommand = value; this.RaisePropertyChanged(() => SecondOptionClickedCommand); }
        }

		/// <summary>
		/// Written only by SetContent; the click handlers switch on it to pick analytics keys and,
		/// in QuitGo, the success behaviour.
		/// </summary>
		public GoSettingsPopupType GoSettingsPopupType { get; private set; }
		/// <summary>
		/// Read for the analytics label in the QuitView2A/2B paths and passed to QuitUser; only
		/// QuitGo checks it for null.
		/// </summary>
		public GoQuitProvidedReason GoQuitProvidedReason { get; private set; }

		private string _textTitle;
		public string TextTitle
		{
			get => _textTitle;
			set { _textTitle = value; this.RaisePropertyChanged(() => TextTitle); }
        }

		private string _textBody;
		public string TextBody
		{
			get => _textBody;
			set { _textBody = value; this.RaisePropertyChanged(() => TextBody); }
		}

		private string _textFirstButton;
		public string TextFirstButton
		{
			get => _textFirstButton;
			set { _textFirstButton = value; this.RaisePropertyChanged(() => TextFirstButton); }
		}

		private string _textSecondButton;
		public string TextSecondButton
		{
			get => _textSecondButton;
			set { _textSecondButton = value; this.RaisePropertyChanged(() => TextSecondButton); }
		}

		private string _headerImageName;
		public string HeaderImageName
        {
			get => _headerImageName;
			set { _headerImageName = value; this.RaisePropertyChanged(() => HeaderImageName); }
        }

		/// <summary>
		/// Only SetContent writes this, in the QuitView2B and QuitView3 cases; the other cases
		/// leave whatever value it already had.
		/// </summary>
		private bool _isSecondButtonHidden;
		public bool IsSecondButtonHidden
        {
			get => _isSecondButtonHidden;
			set { _isSecondButtonHidden = value; this.RaisePropertyChanged(() => IsSecondButtonHidden); }
        }

		/// <summary>
		/// Handler for the close icon: sends an analytics event chosen by popup type, then always
		/// exits; e.g. ActivationView gives "gosettingspopup.activate.iconbutton.close.click".
		/// </summary>
		private void ClosePageTriggerdByIconButton()
        {
		    string key = "";

		    switch ( this.GoSettingsPopupType )
		    {
		        case GoSettingsPopupType.ActivationView:
		            key = String.Join( ".", new[] {
		                AnalyticsComponentName,
		                AnalyticsFunctionalityActivate,
		                AnalyticsControlTypeIconButton,
		                AnalyticsFunctionalityClose,
		                AnalyticsActionTypeClick
		            } );

		            // The Menu label is added only when the last ActivateGo call received true;
		            // otherwise the event goes out with its default label.
		            if( _navigateRequestedFromMenu )
		            {
		                AnalyticsService.Send(key,new AnalyticsOverrideDictionary {
		                    {AnalyticsKeyLabel, AnalyticsLabelMenu }
		                });
		            }
		            else
		            {
		                AnalyticsService.Send(key);
		            }
                    break;

                // Both deactivation pages share one key, so the event does not say which page was
                // closed.
                case GoSettingsPopupType.DeactivationView1:
                case GoSettingsPopupType.DeactivationView2:
		            AnalyticsService.Send( String.Join(".", new[] {AnalyticsComponentName,AnalyticsFunctionalityDeActivate,AnalyticsControlTypeIconButton,AnalyticsFunctionalityClose,AnalyticsActionTypeClick} ) );
		            break;

		        // Both quit page-two variants label the event with the reason's
		        // CustomLabelAnalytics, which assumes SetGoQuitProvidedReason was called.
		        case GoSettingsPopupType.QuitView2A:
		        case GoSettingsPopupType.QuitView2B:
		            key = String.Join( ".", new[] {AnalyticsComponentName,AnalyticsFunctionalityQuit,AnalyticsControlTypeIconButton,AnalyticsFunctionalityClose,AnalyticsActionTypeClick} );

		            AnalyticsService.Send(key, new AnalyticsOverrideDictionary {
		                {AnalyticsKeyLabel, GoQuitProvidedReason.CustomLabelAnalytics}
		            });
                    break;

		        // The last quit page uses the fixed "quitted" label instead of the reason's label.
		        case GoSettingsPopupType.QuitView3:
		            key = String.Join( ".", new[] {AnalyticsComponentName,AnalyticsFunctionalityQuit,AnalyticsControlTypeIconButton,AnalyticsFunctionalityClose,AnalyticsActionTypeClick} );
                    AnalyticsService.Send(key, new AnalyticsOverrideDictionary {
                        {AnalyticsKeyLabel, AnalyticsLabelQuitted}
                    });
                    break;
		    }

		    // Runs after the switch for every type, including types that have no analytics case.
		    RaiseExit();
		}

		/// <summary>
		/// Handler for the close text button. It sends the same keys as the icon path but with
		/// "button" as the control type. QuitView3 sends nothing here, and the method returns a
		/// completed task so it fits MvxAsyncCommand.
		/// </summary>
		private Task ClosePageByNormalButton()
		{
			switch( this.GoSettingsPopupType )
			{
				case GoSettingsPopupType.ActivationView:
				    var key = String.Join( ".", new[] {
				        AnalyticsComponentName,
				        AnalyticsFunctionalityActivate,
				        AnalyticsControlTypeButton,
				        AnalyticsFunctionalityClose,
				        AnalyticsActionTypeClick
				    } );

				    if( _navigateRequestedFromMenu )
				    {
				        AnalyticsService.Send(key,new AnalyticsOverrideDictionary {
				            {AnalyticsKeyLabel, AnalyticsLabelMenu }
                        } );
				    }
				    else
				    {
				        AnalyticsService.Send(key);
				    }
					break;

				case GoSettingsPopupType.DeactivationView1:
				case GoSettingsPopupType.DeactivationView2:
				    AnalyticsService.Send( String.Join( ".", new[] { AnalyticsComponentName,AnalyticsFunctionalityDeActivate,AnalyticsControlTypeButton,AnalyticsFunctionalityClose,AnalyticsActionTypeClick } ) );
					break;

				case GoSettingsPopupType.QuitView3:
					break;
			}

			// Exit happens whatever the type, after any analytics are sent.
			RaiseExit();

			return Task.CompletedTask;
		}

		/// <summary>
		/// First option on DeactivationView1. If the service succeeds, the page raises IsFinished.
		/// If it fails, the page hides the loader and hands the status to
		/// HandleErrorServiceResponse, and unlike the activate paths it does not raise Exit.
		/// </summary>
		private async Task DeactivateGo()
		{
		    AnalyticsService.Send( String.Join( ".", new[] { AnalyticsComponentName,AnalyticsFunctionalityDeActivate,AnalyticsControlTypeButton,AnalyticsFunctionalityDeActivate,AnalyticsActionTypeClick } ) );
			// The loader is shown before the service call; both callbacks hide it, so neither
			// outcome leaves it on screen.
			LoadingManager.ShowOverlayLoader();

			await GoRegistrationService.DeactivateUser(() => 
			{
				LoadingManager.HideOverlayLoader();
				RaiseIsFinished();
				return Task.CompletedTask;
			},
			async status =>
			{
				LoadingManager.HideOverlayLoader();
				await HandleErrorServiceResponse(status);
			});
		}

		/// <summary>
		/// Second option on QuitView2B. It logs the quit-to-deactivate click with the reason label
		/// and asks the messenger to switch the wizard to its alternative flow; no service call is
		/// made.
		/// </summary>
		private Task GoIntoDeactivationFlow()
		{
		    var key = String.Join( ".", new[] {AnalyticsComponentName,AnalyticsFunctionalityQuit,AnalyticsControlTypeButton,AnalyticsFunctionalityDeActivate,AnalyticsActionTypeClick} );
            AnalyticsService.Send(key, new AnalyticsOverrideDictionary {
                {AnalyticsKeyLabel, GoQuitProvidedReason.CustomLabelAnalytics}
            } );

			// The null-conditional skips publishing silently if no IMvxMessenger resolves.
			DependencyUtils.Resolve<IMvxMessenger>()?.Publish(new SubViewModelGoToAlternativeFlowMessage(this, this.Parent));

			return Task.CompletedTask;
		}

		/// <summary>
		/// Used by DeactivationView1 and QuitView2A. Only those two types send analytics here, and
		/// QuitView2A also sets the notifications label.
		/// </summary>
		private async Task OpenNotificationSettingsPage()
        {
			if( GoSettingsPopupType == GoSettingsPopupType.DeactivationView1 )
			{
			    AnalyticsService.Send( String.Join( ".", new[] { AnalyticsComponentName,AnalyticsFunctionalityDeActivate,AnalyticsControlTypeButton,AnalyticsFunctionalityManageNotifications,AnalyticsActionTypeClick } ) );
			}
			else if( GoSettingsPopupType == GoSettingsPopupType.QuitView2A )
			{
			    var analyticsKey = String.Join( ".", new[] { AnalyticsComponentName,AnalyticsFunctionalityQuit,AnalyticsControlTypeButton,AnalyticsFunctionalityManageNotifications,AnalyticsActionTypeClick } );
                AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary {
                    {AnalyticsKeyLabel, AnalyticsFunctionalityManageNotifications}
                } );
			}

			// The popup exits before the navigation is awaited, so the settings page opens after
			// the exit request has been raised.
			RaiseExit();
			await MvxNavigationService.Navigate<NotificationSettingsViewModel>();
        }

		/// <summary>
		/// Second option on DeactivationView2: reactivates the user. Success raises IsFinished;
		/// failure also raises Exit before the error is handled.
		/// </summary>
		private async Task ActivateGoFromDeactivationFlow()
		{
		    AnalyticsService.Send( String.Join( ".", new[] {AnalyticsComponentName,AnalyticsFunctionalityDeActivate,AnalyticsControlTypeButton,AnalyticsFunctionalityActivate,AnalyticsActionTypeClick} ));
			LoadingManager.ShowOverlayLoader();

			await GoRegistrationService.ActivateUser(() => 
			{
				LoadingManager.HideOverlayLoader();
				RaiseIsFinished();
				return Task.CompletedTask;
			},
			async status => 
			{
				LoadingManager.HideOverlayLoader();
				RaiseExit();
				await HandleErrorServiceResponse(status);
			});
		}

		/// <summary>
		/// First option on ActivationView. It logs the click, adding the Menu label when the menu
		/// flag is set, then exits and opens MainViewModel clean with a NavigationObject naming
		/// GoJobOverviewSubViewModel by its full type name.
		/// </summary>
		private async Task OpenGoJobsPage()
		{
		    // The trailing comma inside the array initializer is legal C# and adds no element, so
		    // the key still has five parts.
		    var analyticsKey = String.Join( ".", new[] { AnalyticsComponentName, AnalyticsFunctionalityActivate, AnalyticsControlTypeButton, AnalyticsFunctionalityFindJobs, AnalyticsActionTypeClick, } );
		    if ( _navigateRequestedFromMenu )
		    {
		        AnalyticsService.Send(analyticsKey,new AnalyticsOverrideDictionary {
		            {AnalyticsKeyLabel, AnalyticsLabelMenu}
		        });
		    }
		    else
		    {
		        AnalyticsService.Send(analyticsKey);
		    }
			
			RaiseExit();

			var securedNavigator = DependencyUtils.Resolve<ISecuredNavigator>();
			await securedNavigator.NavigateToCleanViewModel<MainViewModel, NavigationObject>( new NavigationObject { NavigateToModelType = typeof(GoJobOverviewSubViewModel).FullName } );
		}

		/// <summary>
		/// First option on both quit page-two variants.
		/// </summary>
		private async Task QuitGo()
		{
		    // Without a reason there is nothing to send, so the page exits and shows the general
		    // error text; no loader or service call happens.
		    if ( GoQuitProvidedReason == null )
		    {
		        RaiseExit();
		        AppInteraction.PopTextShort( GeneralErrorText );
		        return;
		    }
		    
			LoadingManager.ShowOverlayLoader();
		    var analyticsKey = String.Join( ".", new[] {AnalyticsComponentName,AnalyticsFunctionalityQuit,AnalyticsControlTypeButton,AnalyticsFunctionalityQuit,AnalyticsActionTypeClick} );
		    AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary {
		        {AnalyticsKeyLabel, GoQuitProvidedReason.CustomLabelAnalytics}
		    } );

		    // GetReason() supplies the reason sent to the service. On success, QuitView2A
		    // publishes the alternative-flow message, QuitView2B raises IsFinished, and any other
		    // type only hides the loader.
		    await GoRegistrationService.QuitUser(GoQuitProvidedReason.GetReason(), () => 
			{
				LoadingManager.HideOverlayLoader();

				if( GoSettingsPopupType == GoSettingsPopupType.QuitView2A)
				{
					DependencyUtils.Resolve<IMvxMessenger>()?.Publish(new SubViewModelGoToAlternativeFlowMessage(this, this.Parent));
				}
				else if( GoSettingsPopupType == GoSettingsPopupType.QuitView2B)
				{
					RaiseIsFinished();
				}
				
				return Task.CompletedTask;
			},
			async status =>
			{
				LoadingManager.HideOverlayLoader();
				RaiseExit();
				await HandleErrorServiceResponse(status);
			});
		}

		/// <summary>
		/// Done button on QuitView3: logs "gosettingspopup.quit.button.ready.click" with no label
		/// override, exits, and opens a clean MainViewModel.
		/// </summary>
		private async Task CloseQuitFlowAndGoToHome()
		{
			var analyticsKey = String.Join( ".", new[] {AnalyticsComponentName,AnalyticsFunctionalityQuit,AnalyticsControlTypeButton,AnalyticsFunctionalityReady,AnalyticsActionTypeClick} );
		    AnalyticsService.Send(analyticsKey);

			RaiseExit();
		    await DependencyUtils.Resolve<ISecuredNavigator>().NavigateToCleanViewModel<MainViewModel>();
        }

		/// <summary>
		/// Public entry that activates without any page button. It stores the menu flag for later
		/// close and find-jobs events, waits 100 ms, shows the loader, and logs
		/// "gosettingspopup.item.activate.click".
		/// </summary>
		public async Task ActivateGo(bool navigateRequestedFromMenu)
		{
		    _navigateRequestedFromMenu = navigateRequestedFromMenu;

            await Task.Delay( 100 );
			LoadingManager.ShowOverlayLoader();

            var analyticsKey = String.Join( ".", new[] { AnalyticsComponentName, AnalyticsControlTypeItem, AnalyticsFunctionalityActivate, AnalyticsActionTypeClick } );
            if ( navigateRequestedFromMenu )
            {
                AnalyticsService.Send(analyticsKey,new AnalyticsOverrideDictionary
                {
                    {AnalyticsKeyLabel, AnalyticsLabelMenu}
                } );
            }
            else
            {
                AnalyticsService.Send(analyticsKey);
            }

			// On success only the loader is hidden; no Finished or Exit is raised, so the popup
			// stays open. On failure the page exits and handles the error.
			await GoRegistrationService.ActivateUser(() => 
			{
				LoadingManager.HideOverlayLoader();
				return Task.CompletedTask;
			},
			async status =>
            {
				LoadingManager.HideOverlayLoader();
				RaiseExit();
				await HandleErrorServiceResponse(status);
			});
		}

		/// <summary>
		/// Must be called before QuitGo runs, and before the quit-view close or deactivate paths
		/// read the reason's label.
		/// </summary>
		public void SetGoQuitProvidedReason(GoQuitProvidedReason goQuitProvidedReason)
        {
			GoQuitProvidedReason = goQuitProvidedReason;
		}

		/// <summary>
		/// Stores the type first so later handlers see it, then sets texts and commands for that
		/// type. A type with no case leaves all previous values in place, and so do the other
		/// case's unset members.
		/// </summary>
		public async Task SetContent(GoSettingsPopupType goSettingsPopupType)
        {
			GoSettingsPopupType = goSettingsPopupType;

			switch(goSettingsPopupType)
            {
			case GoSettingsPopupType.DeactivationView1:
				TextTitle = DeactivationPageOneTitleText;
				TextBody = DeactivationPageOneBodyText;
                TextFirstButton = DeactivationPageOneDeactivateButtonText;
				TextSecondButton = DeactivationPageOneNotificationsButtonText;
				// The lambda and a method group such as OpenNotificationSettingsPage behave the
				// same here; both create an async command over a Task-returning method.
				FirstOptionClickedCommand = new MvxAsyncCommand( () => DeactivateGo() );
				SecondOptionClickedCommand = new MvxAsyncCommand(OpenNotificationSettingsPage);
				// Every case sets the same header image name.
				HeaderImageName = "why-quit-go";
				break;

			case GoSettingsPopupType.DeactivationView2:
				TextTitle = DeactivationPageTwoTitleText;
				TextBody = DeactivationPageTwoBodyText;
				// On this page the first button closes and the second reactivates, the reverse of
				// the activation page's order.
				TextFirstButton = DeactivationPageTwoCloseButtonText;
				TextSecondButton = DeactivationPageTwoActivateButtonText;
				FirstOptionClickedCommand = new MvxAsyncCommand(ClosePageByNormalButton);
				SecondOptionClickedCommand = new MvxAsyncCommand(ActivateGoFromDeactivationFlow);
				HeaderImageName = "why-quit-go";
				break;

			case GoSettingsPopupType.ActivationView:
				TextTitle = ActivationPageTitleText;
				TextBody = ActivationPageBodyText;
				TextFirstButton = ActivationPageFindJobsButtonText;
				TextSecondButton = ActivationPageCloseButtonText;
				FirstOptionClickedCommand = new MvxAsyncCommand(OpenGoJobsPage);
				// ClosePageByNormalButton sends the activation close key and applies the Menu
				// label when ActivateGo recorded a menu request.
				SecondOptionClickedCommand = new MvxAsyncCommand(ClosePageByNormalButton);
				HeaderImageName = "why-quit-go";
				break;

			case GoSettingsPopupType.QuitView2A:
				TextTitle = QuitPageTwoATitleText;
				TextBody = QuitPageTwoABodyText;
				TextFirstButton = QuitPageTwoAQuitGoText;
				TextSecondButton = QuitPageTwoANotificationsButtonText;
				FirstOptionClickedCommand = new MvxAsyncCommand(QuitGo);
				SecondOptionClickedCommand = new MvxAsyncCommand(OpenNotificationSettingsPage);
				HeaderImageName = "why-quit-go";
				break;

			case GoSettingsPopupType.QuitView2B:
				TextTitle = QuitPageTwoBTitleText;
                // The registration status is fetched here for the body text and again below for
                // the button visibility, so the service is asked twice. A Deactivated status picks
                // the already-deactivated body.
                var registration = await GoRegistrationService.GetRegistrationStatusAsync();
                TextBody = registration.Status == RegistrationStatusEnum.Deactivated ? QuitPageTwoBBodyTextAlreadyDeactivated : QuitPageTwoBBodyText;
				TextFirstButton = QuitPageTwoBQuitGoText;
				TextSecondButton = QuitPageTwoBDeactivateButtonText;
				FirstOptionClickedCommand = new MvxAsyncCommand(QuitGo);
				SecondOptionClickedCommand = new MvxAsyncCommand(GoIntoDeactivationFlow);
				// When already deactivated, the deactivate button is hidden, because
				// GoIntoDeactivationFlow would have nothing left to offer.
				IsSecondButtonHidden = (await GoRegistrationService.GetRegistrationStatusAsync( )).Status == RegistrationStatusEnum.Deactivated;
				HeaderImageName = "why-quit-go";
				break;

			// Only one button is configured here; the second text and command keep their previous
			// values but are hidden.
			case GoSettingsPopupType.QuitView3:
				TextTitle = QuitPageThreeTitleText;
				TextBody = QuitPageThreeBodyText;
				TextFirstButton = QuitPageThreeDoneButtonText;
				FirstOptionClickedCommand = new MvxAsyncCommand(CloseQuitFlowAndGoToHome);
				HeaderImageName = "why-quit-go";
				IsSecondButtonHidden = true;
				break;
			}
		}
	}
}
