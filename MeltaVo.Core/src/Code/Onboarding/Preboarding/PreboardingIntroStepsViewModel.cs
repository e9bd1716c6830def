/*
 * Drives the preboarding intro screen, which lists the onboarding steps and offers a help menu, a
 * quick-support popup and a way onward. Prepare stores the navigation parameter. Initialize turns
 * its JSON into OnboardingProcessInfo and builds the three action-menu entries, and the
 * save/reload pair keeps that info across state restoration. The help entry asks the support
 * service for a shortcut step, and its success callback stores the replies, turns them into
 * buttons and hands them to the view through an event. A tapped button is matched back to its
 * reply by FlowId and sent to the support screen.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Drawing;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Services;
using static MeltaVo.Core.Messages.Messages;
using MeltaVo.Core.Code.Onboarding.Common;
using MeltaVo.Core.Model.Support;
using System;
using MeltaVo.Core.ViewModels.Support;
using MeltaVo.Core.Utils;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Model.Support.Enums;
using MileFen.Core.Services.ActionMenus;
using MileFen.Core.Models.Molecules.ActionMenus;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MileFen.Core.Resources.Utils;
using MileFen.Core.Utils;
using MileFen.Core.Common.Models;
using MeltaVo.Core.Code.Onboarding.Preboarding.TabBar;
using static MileFen.Core.Resources.OpcoColors;
using System.Text.Json;
using MeltaVo.Core.Code.Common.Services.Text;
using OpcoColors = MileFen.Core.Resources.OpcoColors;

namespace MeltaVo.Core.Code.Onboarding.Preboarding
{
    public class PreboardingIntroStepsViewModel : BaseViewModel, IMvxViewModel<PreboardingIntroNavigationParameter>
    {
        private readonly IActionMenuService _actionMenuService;
        private readonly ISupportService _supportService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

        private PreboardingIntroNavigationParameter _navigationParameter;
        private List<SupportUserReply> _userReplies;

        /// <summary>
        /// Static and public, so other code can read or replace the screen name that
        /// GetAnalyticsComponentName returns and the onboarding-step event sends.
        /// </summary>
        public static string AnalyticsComponentName = ScreenAnalytics.PreboardingIntroSteps;

        /// <summary>
        /// Set from the navigation parameter's JSON in Initialize or from saved state; its Step
        /// decides where the online-onboarding command navigates.
        /// </summary>
        private OnboardingProcessInfo _onboardingProcessInfo;
        public OnboardingProcessInfo OnboardingProcessInfo
        {
            get => _onboardingProcessInfo;
            set
            {
                _onboardingProcessInfo = value;
                RaisePropertyChanged(() => OnboardingProcessInfo);
            }
        }

        private string _quickSupportTitleText;
        public string QuickSupportTitleText
        {
            get => _quickSupportTitleText;
            set
            {
                _quickSupportTitleText = value;
                RaisePropertyChanged(() => QuickSupportTitleText);
            }
        }

        #region Loading Tasks

        /// <summary>
        /// Built in Initialize in the order help, contact, close; ShowActionMenu passes this list
        /// to the menu service as it is.
        /// </summary>
        private List<ActionMenuItem> _actionMenuItems;
        public List<ActionMenuItem> ActionMenuItems
        {
            get => _actionMenuItems;
            set
            {
                _actionMenuItems = value;
                RaisePropertyChanged(nameof(ActionMenuItems));
            }
        }

        /// <summary>
        /// Replaced on each run of OpenQuickSupportCommand, so the view can bind to the state of
        /// the latest support request.
        /// </summary>
        private MvxNotifyTask _loadingQuickSupportTask;
        public MvxNotifyTask LoadingQuickSupportTask
        {
            get => _loadingQuickSupportTask;
            private set => SetProperty(ref _loadingQuickSupportTask, value);
        }

        /// <summary>
        /// Anchor rectangle handed to the action-menu service: x 100, y 100, width 30, height 30;
        /// nothing in this class changes it.
        /// </summary>
        public Rectangle CoordinatesAndSizeTriggeringView = new(100, 100, 30, 30);

        #endregion

        #region Events

        /// <summary>
        /// Raised from the support success callback with one button per reply, or an empty list
        /// when the replies are null or empty.
        /// </summary>
        public event EventHandler<List<SupportUserReplyButton>> OnOpenQuickSupportCommandSuccess;
        /// <summary>
        /// Raised with null event args before the support screen is opened, so the view can react
        /// before navigation starts.
        /// </summary>
        public event EventHandler WillNavigateToSupportView;
        #endregion

        #region UI Properties

        /// <summary>
        /// Each read picks one of three colours through OpcoOverrideColor, one from each of three
        /// palettes, and converts it to Color.
        /// </summary>
        public override Color PageBackgroundColor =>
            new OpcoOverrideColor(
                OpcoColors.SolneriaColors.BrandSenary,
                OpcoColors.RalrenorColors.UIGrey10,
                ColorUtils.UndefinedColor);

        public Color TitleTextColor =>
            new OpcoOverrideColor(
                OpcoColors.SolneriaColors.BrandSecondary,
                OpcoColors.RalrenorColors.UIGrey60,
                OpcoColors.PrinoraColors.UIWhite);

        public Color BodyTextColor =>
            new OpcoOverrideColor(
                OpcoColors.SolneriaColors.BrandSecondary,
                OpcoColors.RalrenorColors.UIGrey60,
                OpcoColors.PrinoraColors.UIWhite);

        public Color ListItemIconTintColor =>
            new OpcoOverrideColor(
                OpcoColors.SolneriaColors.BrandSecondary,
                OpcoColors.RalrenorColors.UIGrey60,
                OpcoColors.PrinoraColors.BrandPrimary1);

        /// <summary>
        /// Uses the same three-way override as the colours; only the first choice yields true.
        /// </summary>
        public bool IsAlternative =>
            new OpcoOverrideBool(
                true,
                false,
                false);

        public string TitleText => TextService.Format(preboarding_intro_steps_title,TextType.Title);
        public string IdCheckTitleText => TextService.Format(preboarding_intro_steps_idcheck_title_label, TextType.Label);
        public string IdCheckBodyText => TextService.Format(preboarding_intro_steps_idcheck_body_label,TextType.Body);
        public string TermsTitleText => TextService.Format(preboarding_intro_steps_terms_title_label,  TextType.Label);
        public string TermsBodyText => TextService.Format(preboarding_intro_steps_terms_body_label,  TextType.Body);
        public string SignTitleText => TextService.Format(preboarding_intro_steps_sign_title_label,  TextType.Label);
        public string SignBodyText => TextService.Format(preboarding_intro_steps_sign_body_label,  TextType.Body);

        public string ButtonText => TextService.Format(preboarding_intro_steps_button_text,  TextType.Action);

        public string ActionMenuHelpText => TextService.Format(actions_menu_help_action, TextType.Action);
        public string ActionMenuContactText => TextService.Format(actions_menu_contact_action, TextType.Action);
        public string ActionMenuCloseText => TextService.Format(actions_menu_close_action, TextType.Action);
        #endregion

        #region Imagery

        public string ImageResourceHelp => "basic_help";
        public string ImageResourceIDCheck => "basic_account_check";
        public string ImageResourceTerms => "docs_document_check";
        public string ImageResourceSign => "basic_edit";
        #endregion

        #region Commands

        /// <summary>
        /// Each execution wraps ExecuteSupportCommand in a new MvxNotifyTask and assigns it to
        /// LoadingQuickSupportTask, whose setter raises the change notification.
        /// </summary>
        public IMvxAsyncCommand OpenQuickSupportCommand => MvxUtils.CreateAsyncCommand(() => LoadingQuickSupportTask = MvxNotifyTask.Create(async () => await ExecuteSupportCommand()));
        public IMvxAsyncCommand CloseQuickSupportCommand => new MvxAsyncCommand(async () => await ExecuteCloseQuickSupportCommand());
        public IMvxAsyncCommand ContactCommand => new MvxAsyncCommand(async () => await ExecuteContactCommand());
        public IMvxAsyncCommand CommandShowActionMenu => new MvxAsyncCommand(ShowActionMenu);
        /// <summary>
        /// Shared by every reply button that CreateReplyButtons makes; the tapped button is the
        /// command parameter, so its FlowId picks the reply.
        /// </summary>
        public IMvxAsyncCommand<SupportUserReplyButton> SupportUserReplyButtonCommand => new MvxAsyncCommand<SupportUserReplyButton>(HandleSupportUserReplyButtonClickCommand);
        public IMvxAsyncCommand CloseCommand => new MvxAsyncCommand(ExecuteCloseCommandAsync);
        public IMvxAsyncCommand OnlineOnboardingCommand => new MvxAsyncCommand(ExecuteOnlineOnboardingCommandAsync);

        #endregion

        #region Base / Initialize

        public PreboardingIntroStepsViewModel(IActionMenuService actionMenuService, ISupportService supportService, IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _actionMenuService = actionMenuService;
            _supportService = supportService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// Only stores the parameter for Initialize to read; a null parameter leaves
        /// OnboardingProcessInfo untouched there.
        /// </summary>
        public void Prepare(PreboardingIntroNavigationParameter parameter)
        {
            _navigationParameter = parameter;
        }

        public override Task Initialize()
        {
            if (_navigationParameter != null)
            {
                OnboardingProcessInfo = JsonConverter.DeserializeObject<OnboardingProcessInfo>(_navigationParameter.OnboardingInfoAsJson);
            }

            // Each entry captures a command instance at this point, so the menu keeps these exact
            // objects.
            this.ActionMenuItems = new List<ActionMenuItem>
            {
                new() { Text = ActionMenuHelpText, ClickCommand = this.OpenQuickSupportCommand },
                new() { Text = ActionMenuContactText, ClickCommand = this.ContactCommand },
                new() { Text = ActionMenuCloseText, ClickCommand = this.CloseCommand }
            };

            return base.Initialize();
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            // Both this and ReloadFromBundle use nameof(OnboardingProcessInfo) as the key, so the
            // two must stay in step for the state to come back.
            SaveStateToBundle(bundle, nameof(OnboardingProcessInfo), OnboardingProcessInfo);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            // The restored value is assigned through the property setter, so bound views get the
            // change notification.
            OnboardingProcessInfo = ReloadFromBundle(state, nameof(OnboardingProcessInfo), OnboardingProcessInfo);
        }
        #endregion

        #region Command Methods
        /// <summary>
        /// Tags onboarding step "1.2", then navigates: a Step of Online or Finished goes to the
        /// online onboarding overview, and any other step goes to the preboarding tab bar.
        /// </summary>
        private async Task ExecuteOnlineOnboardingCommandAsync()
        {
            // Analytics Tagging
            AnalyticsUtils.SendOnboardingStep(
                AnalyticsComponentName,
                "1.2",
                AnalyticsEvents.value_step_flow_name_preboarding,
                null);


            // Reads the backing field directly; with no navigation parameter and no restored state
            // it is null and the user goes to the preboarding tab bar.
            if (this._onboardingProcessInfo?.Step == UserOnboardingStep.Online ||
                this._onboardingProcessInfo?.Step == UserOnboardingStep.Finished)
            {
                await NavigationService.Navigate<OnlineOnboardingOverviewViewModel>();
            }
            else
            {
                await NavigationService.Navigate<PreboardingTabBarViewModel>();
            }
        }

        private async Task ExecuteContactCommand()
        {
            SendAnalytics(AnalyticsEvents.event_tap_to_onboarding_contact, null);
            // Opens the offline screen in Contact mode, which shows the admin title and body and
            // fetches the consultant contact without selecting the offline process.
            await NavigationService.Navigate<PreboardingOfflineViewModel, OnboardingOfflineProcessType>(OnboardingOfflineProcessType.Contact);
        }

        private async Task ExecuteCloseCommandAsync()
        {
            // Analytics Tagging
            SendAnalytics(AnalyticsEvents.event_tap_onboarding_cancel, null);

            // Close sends the cancel analytics event first, then navigates to the home sub-screen.
            await this.NavigationService.Navigate<HomeSubViewModel>();
        }

        private Task ExecuteCloseQuickSupportCommand()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Never returns null: a null or empty list yields an empty list, otherwise one button per
        /// reply in the same order, e.g. two replies give two buttons carrying their ActionText and
        /// FlowId.
        /// </summary>
        private List<SupportUserReplyButton> CreateReplyButtons(List<SupportUserReply> replies)
        {
            var replyButtons = new List<SupportUserReplyButton>();
            if (replies?.Count > 0)
            {
                foreach (var userReply in replies)
                {
                    replyButtons.Add(new SupportUserReplyButton
                    {
                        ActionText = userReply.ActionText,
                        FlowId = userReply.FlowId,
                        ClickCommand = SupportUserReplyButtonCommand
                    });
                }
            }

            return replyButtons;
        }
        private async Task ExecuteSupportCommand()
        {
            // The service reports through the callbacks rather than a return value: success goes
            // to GetSupportShortcutStepSuccess, failure to GetSupportShortcutStepFailure.
            await _supportService.GetShortcutStepAsync(SupportShortcutType.Onboarding_General, GetSupportShortcutStepSuccess, GetSupportShortcutStepFailure);
        }

        private async Task GetSupportShortcutStepFailure(ServiceStatus status)
        {
            // The string passed with the status names the service call that failed.
            await _serviceErrorHandlingService.HandleErrorServiceResponse(status, "GetShortcutStepAsync");
        }

        private async Task HandleSupportUserReplyButtonClickCommand(SupportUserReplyButton button)
        {
            WillNavigateToSupportView?.Invoke(this, null);
            // Looks up the replies kept by the latest success callback; with duplicate FlowIds the
            // first match wins.
            var reply = _userReplies?.FirstOrDefault(r => r.FlowId == button.FlowId);

            SendAnalytics(AnalyticsEvents.event_tap_onboarding_help_question, new Dictionary<string, object>
            {
                { AnalyticsEvents.parameter_link_title, reply.ActionText}
            });

            // The whole reply is serialised to JSON with the MvvmCross converter and passed to
            // SupportViewModel as a string parameter.
            var navigationObject = DependencyUtils.Resolve<MvvmCross.Base.IMvxJsonConverter>().SerializeObject(reply);
            await NavigationService.Navigate<SupportViewModel, string>(navigationObject);
        }


        private Task ShowActionMenu()
        {
            SendAnalytics(AnalyticsEvents.event_tap_onboarding_help_menu, null);

            // ActionMenuItems is the list built in Initialize, so the menu shows help, contact and
            // close in that order.
            this._actionMenuService.ShowActionMenu(CoordinatesAndSizeTriggeringView, this.ActionMenuItems);
            return Task.CompletedTask;
        }

        private Task GetSupportShortcutStepSuccess(SupportAppReply result)
        {
            // A null result sets the title and the stored replies to null, which yields an empty
            // button list; the event is still raised.
            this.QuickSupportTitleText = result?.MessageText;
            _userReplies = result?.UserReplies;

            var replyButtons = CreateReplyButtons(_userReplies);
            this.OnOpenQuickSupportCommandSuccess?.Invoke(this, replyButtons); // This triggers the event for the Activity to invoke the popup menu         

            return Task.CompletedTask;
        }

        #endregion

    }
}
