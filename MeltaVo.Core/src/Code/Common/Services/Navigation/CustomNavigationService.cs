/*
 * Wraps MvvmCross navigation so each request passes a gate. Screens marked NeverSecured go
 * straight through, an expired token redirects to the password verification screen, and a user who
 * needs to log on is redirected to the unlock screen. The blocked target is kept in a shared queue
 * of type, parameter and presentation bundle. The next navigation or close after the gate clears
 * replays that target, and the queue is cleared once the queued screen itself arrives. Close is
 * reshaped too: tab screens reopen their parent tab bar, root screens go home and modals pause
 * after closing. App links, push notifications and home-screen shortcuts map their input to a
 * screen and funnel through one helper, which can wait for a foreground signal that
 * AppWentToForegroundAsync completes and AppWentToBackgroundAsync re-arms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Maui.ApplicationModel;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using Plugin.PushNotification;
using MeltaVo.Core.Code.Account;
using MeltaVo.Core.Code.Account.CreateAccount;
using MeltaVo.Core.Code.Common.Services.BadgeCount;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Code.Common.Services.Navigation.AppLinks;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.Services.Navigation.Extensions;
using MeltaVo.Core.Code.Common.Services.Navigation.PushNotifications;
using MeltaVo.Core.Code.Finances.FinancesTabBar;
using MeltaVo.Core.Code.Finances.FinancesTabs;
using MeltaVo.Core.Code.Go.GoTabBar;
using MeltaVo.Core.Code.Go.GoTabs;
using MeltaVo.Core.Code.Go.Common.GoService;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.Inbox.InboxTabBar;
using MeltaVo.Core.Code.Inbox.InboxTabs;
using MeltaVo.Core.Code.Main;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Code.Schedule.ScheduleTabBar;
using MeltaVo.Core.Code.Schedule.ScheduleTabs;
using MeltaVo.Core.Code.Unlock;
using MeltaVo.Core.Code.Vacancies.Common;
using MeltaVo.Core.Code.Vacancies.VacanciesDetail;
using MeltaVo.Core.Code.Vacancies.VacanciesTabBar;
using MeltaVo.Core.Code.Vacancies.VacanciesTabs;
using MeltaVo.Core.Factories;
using MeltaVo.Core.Model.Messages;
using MeltaVo.Core.Services;
using MeltaVo.Core.SubViewModels.Availability;
using MeltaVo.Core.SubViewModels.TimeSheet;
using MeltaVo.Core.Utils;
using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;

namespace MeltaVo.Core.Code.Common.Services.Navigation
{
    /// <summary>
    /// The public Navigate overloads of the base class create the view model and then call the
    /// protected Navigate override below. Navigations started through base members therefore still
    /// run the gates and the replay logic.
    /// </summary>
    public class CustomNavigationService : MvxNavigationService, ICustomNavigationService
    {
        #region injection
        /// <summary>
        /// These services are resolved from the container in the constructor rather than taken as
        /// parameters, so they must already be registered when this service is built.
        /// </summary>
        private readonly IUserService _userService;
        private readonly IMvxJsonConverter _jsonConverter;
        private readonly IDeviceRegistrationService _deviceRegistrationService;
        private readonly IDeviceInfoService _deviceInfoService;
        private readonly ITemporaryDataService _temporaryDataService;
        #endregion

        #region properties
        /// <summary>
        /// Set true by AppWentToForegroundAsync and false by AppWentToBackgroundAsync.
        /// </summary>
        public bool IsAppInForeground { get; private set; }

        /// <summary>
        /// True while a token verification is pending. OpenTokenExpiredPage sets it, and
        /// ResetLocalTokenExpiredState and every CleanNavigate overload clear it. While it is true,
        /// the protected Navigate and Close redirect to the password screen.
        /// </summary>
        public bool IsTokenExpired { get; private set; }
        
        // On Android not always all pending data has to be synced. Sync relevant data before the end of OnStop cycle.
        private TaskCompletionSource<bool> _appToForegroundCompletedTaskCompletionSource = new TaskCompletionSource<bool>();
        #endregion

        #region fields

        /// <summary>
        /// Target of a navigation deferred by a gate. Together with the parameter and bundle below
        /// it forms the queue that is replayed once the user is verified; null means nothing is
        /// queued.
        /// </summary>
        private Type _queuedViewModelType;
        /// <summary>
        /// Typed parameter for the queued screen. When it is set, replay uses dynamic dispatch so
        /// the queued view model receives it through the generic Navigate overload.
        /// </summary>
        private object _queuedNavigationParameter = null;
        /// <summary>
        /// Bundle for the queued navigation. Close adds the NavigateToOrPopToPageInStack key to it
        /// before replaying, creating a bundle when this is null.
        /// </summary>
        private IMvxBundle _queuedPresentationBundle = null;
        /// <summary>
        /// Last non-tab screen that passed the protected Navigate override. OpenTokenExpiredPage
        /// queues it so the user returns to it after verifying.
        /// </summary>
        private Type _lastShownViewModelType;
        /// <summary>
        /// Cache behind the lazily resolved CustomViewPresenter property.
        /// </summary>
        private ICustomViewPresenter _customViewPresenter;

        #endregion

        public CustomNavigationService(IMvxViewModelLoader viewModelLoader, IMvxViewDispatcher viewDispatcher, IMvxIoCProvider iocProvider) : base(viewModelLoader, viewDispatcher, iocProvider)
        {
            _userService = DependencyUtils.Resolve<IUserService>();
            _jsonConverter = DependencyUtils.Resolve<IMvxJsonConverter>();
            _deviceRegistrationService = DependencyUtils.Resolve<IDeviceRegistrationService>();
            _deviceInfoService = DependencyUtils.Resolve<IDeviceInfoService>();
            _temporaryDataService = DependencyUtils.Resolve<ITemporaryDataService>();

            // Shortcut launches arrive on this event. A null event, action or id reaches
            // AppOpenedFromShortcutAsync as null, which then returns without navigating.
            AppActions.OnAppAction += async (sender, e) => await AppOpenedFromShortcutAsync(e?.AppAction?.Id);
        }

        /// <summary>
        /// Runs the gates in a fixed order: NeverSecured screens, then an expired token, then a
        /// locked user, then replay of any queued target. Returning false means nothing new was
        /// shown, for example because the gate screen is already current. Example: while locked
        /// with Unlock showing, a request for a schedule screen is queued and returns false. After
        /// unlocking, the next request for any other screen is swapped for the schedule screen.
        /// </summary>
        protected override async Task<bool> Navigate(MvxViewModelRequest request, IMvxViewModel viewModelToOpen, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = new CancellationToken())
        {
            var viewModelType = viewModelToOpen.GetType();

            var containsNeverSecuredAttribute = viewModelType.ContainsAttribute(typeof(NeverSecuredAttribute));
            if (containsNeverSecuredAttribute)
            {
                // NeverSecured screens skip every gate and the queue, but they still refresh the
                // last verified time when no logon is needed.
                ResetSetLastVerifiedTimeIfNotLocked();
                await base.Navigate(request, viewModelToOpen, presentationBundle, cancellationToken);
                return true;
            }

            if (IsTokenExpired)
            {
                if (viewModelType != typeof(PasswordVerificationViewModel))
                {
                    // The view model instance is dropped here and its parameter is not kept.
                    // Replay later creates the queued type without a parameter.
                    _queuedViewModelType = viewModelType;
                    _queuedNavigationParameter = null;
                    _queuedPresentationBundle = presentationBundle;

                    // Only the first blocked request opens the password screen. Later requests
                    // overwrite the queue and return false, so the screen is not stacked twice.
                    if (GetCurrentViewModelType() != typeof(PasswordVerificationViewModel))
                    {
                        await base.Navigate<PasswordVerificationViewModel, PasswordVerificationType>(PasswordVerificationType.TokenExpired);
                        return true;
                    }

                    return false;
                }

                // The password screen itself is let through unless it is already current, which
                // prevents a duplicate copy.
                if (GetCurrentViewModelType() == viewModelType) return false;
            }

            if (IsAppLocked)
            {
                // Same pattern for a user who needs to log on: queue the target and its bundle,
                // and open Unlock unless it is already showing.
                if (viewModelType != typeof(UnlockViewModel))
                {
                    _queuedViewModelType = viewModelType;
                    _queuedPresentationBundle = presentationBundle;
                    if (GetCurrentViewModelType() != typeof(UnlockViewModel))
                    {
                        await base.Navigate<UnlockViewModel>();
                        return true;
                    }

                    return false;
                }

                // Unlock is let through unless it is already current.
                if (GetCurrentViewModelType() == viewModelType) return false;
            }

            // Past both gates, so the last verified time is refreshed.
            ResetSetLastVerifiedTimeIfNotLocked();

            // Replay: while something is queued and no logon is needed, any navigation to a
            // different screen is replaced by the queued one. That replay re-enters this override
            // with the queued type, reaches the branch below and clears the queue, so a queued
            // target is shown once.
            if (_queuedViewModelType != null && !IsAppLocked) 
            {
                if (viewModelType != _queuedViewModelType)
                {
                    if (_queuedNavigationParameter != null)
                    {
                        // dynamic binds this call at run time to Navigate<TParameter> using the
                        // parameter's actual type, so the queued view model gets its typed
                        // parameter.
                        dynamic queuedNavigationParameter = _queuedNavigationParameter;
                        await Navigate(_queuedViewModelType, queuedNavigationParameter, presentationBundle: _queuedPresentationBundle);
                    }
                    else
                    {
                        await base.Navigate(_queuedViewModelType, _queuedPresentationBundle);
                    }
                    return true;
                }

                // The queued screen has arrived. If it is modal and Unlock is still current,
                // Unlock is closed before the modal is shown.
                var currentViewModelType = GetCurrentViewModelType();
                if (currentViewModelType == typeof(UnlockViewModel))
                {
                    var vmTypeIsModal = _queuedViewModelType.ContainsAttribute(typeof(ModalAttribute));

                    if (vmTypeIsModal)
                    {
                        // The queue is cleared before Close so that the Close override does not
                        // replay it a second time.
                        _queuedViewModelType = null;
                        _queuedPresentationBundle = null;
                        await this.Close(CustomViewPresenter?.CurrentViewModel);
                    }
                }

                _queuedViewModelType = null;
                _queuedNavigationParameter = null;
                _queuedPresentationBundle = null;
            }

            // A tab shows inside its tab bar's screen, which stays the screen shown.
            if (!typeof(BaseTabViewModel).IsAssignableFrom(viewModelType)) _lastShownViewModelType = viewModelType;
            await base.Navigate(request, viewModelToOpen, presentationBundle, cancellationToken);
            return true;
        }

        /// <summary>
        /// Entry by type with a typed parameter. Only the lock gate is checked here; the token gate
        /// and replay run afterwards in the protected override, once base has created the view
        /// model. While locked, NeverSecured screens pass, and other targets are queued with their
        /// parameter behind Unlock.
        /// </summary>
        public override Task<bool> Navigate<TParameter>(Type viewModelType, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = new CancellationToken())
        {
            if (IsAppLocked)
            {
                var containsNeverSecuredAttribute = viewModelType.ContainsAttribute(typeof(NeverSecuredAttribute));
                if (containsNeverSecuredAttribute)
                {
                    return base.Navigate(viewModelType, param, presentationBundle, cancellationToken);
                }

                if (viewModelType != typeof(UnlockViewModel))
                {
                    _queuedViewModelType = viewModelType;
                    _queuedNavigationParameter = param;
                    _queuedPresentationBundle = presentationBundle;
                    if (GetCurrentViewModelType() != typeof(UnlockViewModel))
                    {
                        return base.Navigate<UnlockViewModel>();
                    }

                    return Task.FromResult(false);
                }
            }

            return base.Navigate(viewModelType, param, presentationBundle, cancellationToken);
        }

        /// <summary>
        /// Generic twin of the overload above, with the same lock handling. Its NeverSecured path
        /// goes through that overload, which lets the screen pass again.
        /// </summary>
        public override Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = new CancellationToken())
        {
            if (IsAppLocked)
            {
                Type viewModelType = typeof(TViewModel);

                var containsNeverSecuredAttribute = viewModelType.ContainsAttribute(typeof(NeverSecuredAttribute));
                if (containsNeverSecuredAttribute)
                {
                    return Navigate(typeof(TViewModel), param, presentationBundle, cancellationToken);
                }

                if (viewModelType != typeof(UnlockViewModel))
                {
                    _queuedViewModelType = viewModelType;
                    _queuedNavigationParameter = param;
                    _queuedPresentationBundle = presentationBundle;
                    if (GetCurrentViewModelType() != typeof(UnlockViewModel))
                    {
                        return base.Navigate<UnlockViewModel>();
                    }

                    return Task.FromResult(false);
                }
            }
            
            return base.Navigate(typeof(TViewModel), param, presentationBundle, cancellationToken);
        }
        
        /// <summary>
        /// Close does not always close. With an expired token or a locked user it opens the gate
        /// screen instead. Otherwise it may replay the queue, return to a parent tab bar or go
        /// home. A null view model returns false without doing anything.
        /// </summary>
        public override async Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = new CancellationToken())
        {
            if (viewModel == null) return false;

            var viewModelType = viewModel.GetType();

            if (IsTokenExpired)
            {
                // For a tab screen, the parent tab bar and its tab parameter are queued so that
                // verification returns to that tab. The closing view model is not closed in this
                // branch.
                var parentViewModelAttName = viewModelType.GetAttributeIfExists(typeof(ParentViewModelAttribute));
                if (parentViewModelAttName is ParentViewModelAttribute parentViewModelAttribute)
                {
                    _queuedViewModelType = parentViewModelAttribute.ParentViewModelType;
                    _queuedNavigationParameter = parentViewModelAttribute.GetTabBarNavigationParameter();
                }

                // Both gate redirects in Close carry the NavigateToOrPopToPageInStack key, unlike
                // the gate redirects in Navigate.
                var passwordVerificationInputBundle = new MvxBundle().AddKeyToPresentationBundle("NavigateToOrPopToPageInStack");
                await base.Navigate<PasswordVerificationViewModel, PasswordVerificationType>(PasswordVerificationType.TokenExpired, passwordVerificationInputBundle);
                return true;
            }

            // Seems to happen when you close the app fast. Initial viewmodel is closed and lockscreen is opened
            // and unlocked when app is in background, lockscreen will get closed when it the app is back in foreground
            // so never a lockscreen stack
            if (IsAppLocked)
            {
                // A tab screen queues its parent tab bar, as in the token branch. Any other screen
                // is closed first, unless it is Main or the root page is visible. Unlock is then
                // opened.
                var parentViewModelAttName = viewModelType.GetAttributeIfExists(typeof(ParentViewModelAttribute));
                if (parentViewModelAttName is ParentViewModelAttribute parentViewModelAttribute)
                {
                    _queuedViewModelType = parentViewModelAttribute.ParentViewModelType;
                    _queuedNavigationParameter = parentViewModelAttribute.GetTabBarNavigationParameter();
                }
                else if (!CustomViewPresenter.IsRootPageVisible && viewModelType != typeof(MainViewModel))
                {
                    await base.Close(viewModel, cancellationToken);
                }

                var unlockNavigationBundle = new MvxBundle().AddKeyToPresentationBundle("NavigateToOrPopToPageInStack");
                await base.Navigate(typeof(UnlockViewModel), unlockNavigationBundle);
                return true;
            }

            ResetSetLastVerifiedTimeIfNotLocked();

            // Replay on close. The queue is not cleared here; it is cleared when the queued screen
            // reaches the protected Navigate override.
            if (_queuedViewModelType != null)
            {
                if (_queuedPresentationBundle == null)
                {
                    _queuedPresentationBundle = new MvxBundle().AddKeyToPresentationBundle("NavigateToOrPopToPageInStack");
                }
                else
                {
                    _queuedPresentationBundle.AddKeyToPresentationBundle("NavigateToOrPopToPageInStack");
                }

                // Only Unlock is actually closed before the replay. Any other closing view model
                // is left open in this branch.
                if (viewModel.GetType() == typeof(UnlockViewModel))
                {
                    await base.Close(viewModel);
                }

                if (_queuedNavigationParameter != null)
                {
                    dynamic queuedNavigationParameter = _queuedNavigationParameter;
                    await Navigate(_queuedViewModelType, queuedNavigationParameter, presentationBundle: _queuedPresentationBundle);
                }
                else
                {
                    await base.Navigate(_queuedViewModelType, _queuedPresentationBundle);
                }

                return true;
            }

            // Modal screens close through base, then the call waits 500 ms before returning true.
            var containsModal = viewModelType.ContainsAttribute(typeof(ModalAttribute));
            if (containsModal)
            {
                await base.Close(viewModel, cancellationToken);

                await Task.Delay(500);
                return true;
            }

            // A screen with ParentViewModelAttribute is not closed; its parent tab bar is opened
            // instead. The tab parameter comes from GetTabBarNavigationParameter and is passed
            // with dynamic dispatch when it is not null.
            var parentViewModelAttName2 = viewModelType.GetAttributeIfExists(typeof(ParentViewModelAttribute));

            if (parentViewModelAttName2 is ParentViewModelAttribute parentViewModelAttribute2)
            {
                var clearBackstackBundle2 = new MvxBundle().AddKeyToPresentationBundle("NavigateToOrPopToPageInStack");

                dynamic navigationParameter = parentViewModelAttribute2.GetTabBarNavigationParameter();
                if (navigationParameter != null)
                {
                    await Navigate(parentViewModelAttribute2.ParentViewModelType, navigationParameter, presentationBundle: clearBackstackBundle2);
                }
                else
                {
                    await base.Navigate(parentViewModelAttribute2.ParentViewModelType, clearBackstackBundle2);
                }
                return true;
            }

            // Closing Main, or closing any screen while the root page is visible, opens
            // HomeSubViewModel instead of closing anything.
            if (CustomViewPresenter.IsRootPageVisible || viewModelType == typeof(MainViewModel))
            {
                var homeNavigationBundle = new MvxBundle().AddKeyToPresentationBundle("NavigateToOrPopToPageInStack");
                await base.Navigate(typeof(HomeSubViewModel), homeNavigationBundle);
                return true;
            }

            // Only reached with nothing queued, for screens that are not modal, have no parent
            // attribute and are not root or Main.
            await base.Close(viewModel, cancellationToken);

            return true;

        }
        /// <summary>
        /// Refreshes the last verified time when no logon is needed, then defers to base.
        /// </summary>
        public override Task<bool> ChangePresentation(MvxPresentationHint hint, CancellationToken cancellationToken = new CancellationToken())
        {
            ResetSetLastVerifiedTimeIfNotLocked();
            return base.ChangePresentation(hint, cancellationToken);
        }


        /// <summary>
        /// Read live on every access, so its value can change between two checks in the same call.
        /// </summary>
        private bool IsAppLocked
        {
            get
            {
                return _userService.NeedsToLogon();
            }
        }


        /// <summary>
        /// Push listening is started without awaiting it, so this method returns before device
        /// registration finishes.
        /// </summary>
        public Task AppInitiallyStarted()
        {
            ListenToPushNotifications();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Completes the foreground signal that shortcut and app-link navigation may be waiting on.
        /// It is completed both on the early return for NeverSecured screens and at the end of the
        /// method.
        /// </summary>
        public async Task AppWentToForegroundAsync()
        {
            IsAppInForeground = true;


            var containsNeverSecuredAttribute = GetCurrentViewModelType().ContainsAttribute(typeof(NeverSecuredAttribute));
            if (containsNeverSecuredAttribute)
            {
                _appToForegroundCompletedTaskCompletionSource?.TrySetResult(true);
                return;
            }

            if (IsAppLocked)
            {
                var currentViewModelType = GetCurrentViewModelType();

                // When the app is coming from the background, there seems to be a change that the CurrentViewModelType is
                // set to MvxNullViewModel. When this happens, nothing seems to happen. Would very weird if
                // there would be any changes that the currentViewModelType is null, because we always have a viewModel
                // loaded. So I added a little workaround.
                if (currentViewModelType == typeof(MvxNullViewModel) || currentViewModelType == null)
                {
                    // Polls up to 19 times at 50 ms, about 950 ms in all, while the presenter
                    // reports MvxNullViewModel. The loop also stops on null, since null differs
                    // from MvxNullViewModel. If the type never settles, Unlock is still opened
                    // because neither value equals UnlockViewModel.
                    for (int i = 0; i < 19; i++)
                    {
                        await Task.Delay(TimeSpan.FromMilliseconds(50));

                        currentViewModelType = GetCurrentViewModelType();
                        if (currentViewModelType != typeof(MvxNullViewModel))
                        {
                            break;
                        }
                    }
                }

                if (currentViewModelType != typeof(UnlockViewModel))
                {
                    // this.Navigate goes through the protected override, where Unlock is allowed
                    // past the lock gate.
                    await this.Navigate<UnlockViewModel>();
                }
            }

            _appToForegroundCompletedTaskCompletionSource?.TrySetResult(true);
        }

        public Task AppWentToBackgroundAsync()
        {
            ResetSetLastVerifiedTimeIfNotLocked();
            IsAppInForeground = false;
            // A fresh, uncompleted source makes shortcut navigations that wait for the foreground
            // block until the next AppWentToForegroundAsync completes it. The field also starts
            // uncompleted, so such waits block until the first foreground call.
            _appToForegroundCompletedTaskCompletionSource = new TaskCompletionSource<bool>();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Clears the expired-token flag and tags the bundle with Clearbackstack, creating a bundle
        /// when none is given. It then navigates through base, which still calls the protected
        /// override, so the lock gate and replay still apply.
        /// </summary>
        public async Task<bool> CleanNavigate(Type viewModelType, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (presentationBundle == null)
            {
                presentationBundle = new MvxBundle();
            }
            IsTokenExpired = false;
            presentationBundle.AddKeyToPresentationBundle("Clearbackstack");
            return await base.Navigate(viewModelType, presentationBundle, cancellationToken);
        }

        /// <summary>
        /// Generic form of the Clearbackstack navigation above, with the same flag reset and bundle
        /// handling.
        /// </summary>
        public async Task<bool> CleanNavigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default(CancellationToken))
            where TViewModel : IMvxViewModel
        {
            if (presentationBundle == null)
            {
                presentationBundle = new MvxBundle();
            }
            IsTokenExpired = false;
            presentationBundle.AddKeyToPresentationBundle("Clearbackstack");
            return await base.Navigate<TViewModel>(presentationBundle, cancellationToken);
        }

        /// <summary>
        /// Same as above, with a typed parameter passed to the view model.
        /// </summary>
        public async Task<bool> CleanNavigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default(CancellationToken))
            where TViewModel : IMvxViewModel<TParameter>
        {
            if (presentationBundle == null)
            {
                presentationBundle = new MvxBundle();
            }
            IsTokenExpired = false;
            presentationBundle.AddKeyToPresentationBundle("Clearbackstack");
            return await base.Navigate<TViewModel, TParameter>(param, presentationBundle, cancellationToken);
        }

        public async Task OpenTokenExpiredPage()
        {
            // Indicate we need new verification and set a variable so that we dont do this twice
            if (IsTokenExpired)
            {
                return;
            }

            // If there is no user logged in, there is no need to verify it, this situtation could occur if applink is used when not logged in
            if (!_userService.HasFullyRegisteredUser())
            {
                IsTokenExpired = false;
                return;
            }

            IsTokenExpired = true;
            // The screen whose request found the expiry was shown before it, so it is queued here;
            // closing the password screen then returns to it instead of the password screen's parent.
            _queuedViewModelType ??= _lastShownViewModelType;
            // The password screen opens through base, which still runs the protected Navigate
            // override.
            await base.Navigate<PasswordVerificationViewModel, PasswordVerificationType>(PasswordVerificationType.TokenExpired);
        }

        /// <summary>
        /// Clears only the flag. The queue and any open password screen are left as they are.
        /// </summary>
        public Task ResetLocalTokenExpiredState()
        {
            IsTokenExpired = false;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Maps the link type to a screen and an optional parameter and sends the analytics start
        /// event. It then either queues the target behind Unlock, on app start with a locked user,
        /// or hands it to the shared helper. A null input does nothing. An unmatched UrlType leaves
        /// the type null, which the helper ignores, but the locked app-start path still opens
        /// Unlock with a null queued type.
        /// </summary>
        public async Task AppOpenedFromAppLink(AppLinkInput appLinkInput, bool isAppStart = false)
        {
            if (appLinkInput != null)
            {
                DependencyUtils.Resolve<IAnalyticsService>()?.SendAppLinkStart(appLinkInput);

                Type typeForViewModel = null;
                object navParameter = null;
                switch (appLinkInput.UrlType)
                {
                    case UrlType.DigitalOnboarding:
                        {
                            typeForViewModel = typeof(OnlineOnboardingOverviewViewModel);
                            break;
                        }
                    case UrlType.Go:
                        {
                            typeForViewModel = typeof(GoTabBarSubViewModel);

                            navParameter = new GoTabsNavigationParameter
                            {
                                Type = typeof(GoJobOverviewSubViewModel)
                            };
                            break;
                        }
                    case UrlType.AccountActivation:
                        {
                            typeForViewModel = typeof(ActivatedAccountViewModel);

                            navParameter =
                                new ActivatedActivatedNavigationParameter
                                {
                                    ActivationKey = appLinkInput.Parameter,
                                    AccountActivationState = AccountActivationState.AccountActivationConfirmation
                                };

                            break;
                        }
                    case UrlType.VacancyDetail:
                        {
                            typeForViewModel = typeof(VacanciesDetailViewModel);

                            // The link parameter becomes the Id of a VacancyItem, serialized to
                            // JSON into NavigationInfo. The other fields are fixed values.
                            navParameter =
                                new VacanciesDetailNavigationParameter
                                {
                                    ShouldLoadVacancy = true,
                                    ViewModelTypeToOpenOnPageClose = typeof(VacanciesTabBarSubViewModel),
                                    NavigationInfo =
                                        _jsonConverter.SerializeObject(new VacancyItem {Id = appLinkInput.Parameter}),
                                };
                            break;
                        }
                    case UrlType.VacancyOverview:
                        {
                            // The link parameter is stored under the
                            // OpenVacancyOverviewWithFilters key before the tab bar navigation
                            // starts.
                            await _temporaryDataService?.StoreSelection("OpenVacancyOverviewWithFilters",
                                appLinkInput.Parameter);
                            
                            typeForViewModel = typeof(VacanciesTabBarSubViewModel);

                            navParameter = new VacancyTabsNavigationParameter
                            {
                                Type = typeof(VacanciesResultSubViewModel)
                            };
                            break;
                        }
                }

                // Only will be handled if we have all data to navigate and the appRequiresToLogIn
                if (isAppStart && IsAppLocked)
                {
                    // The bundle is set to null; Close creates one with the
                    // NavigateToOrPopToPageInStack key when it replays this queue.
                    _queuedViewModelType = typeForViewModel;
                    _queuedNavigationParameter = navParameter;
                    _queuedPresentationBundle = null;
                    
                    await Navigate<UnlockViewModel>();

                    return;
                }

                // On app start the helper does not wait for the foreground signal. On other calls
                // it waits for AppWentToForegroundAsync to complete it.
                await NavigateForShortcutOrApplinkOrPushNotification(typeForViewModel, navParameter, waitUntilAppIsInForeground: !isAppStart);
            }
        }

        /// <summary>
        /// ActionId is parsed into NotificationMessageType with FreeMessage as the default. Each
        /// known type picks a tab bar and a tab, and any other type, including FreeMessage, opens
        /// the general inbox tab.
        /// </summary>
        private Task AppOpenedFromPushNotification(PushNotificationLaunchInfo pushNotificationLaunchInfo)
        {
            // If there is no actionId, there is nothing to do
            if (string.IsNullOrEmpty(pushNotificationLaunchInfo?.ActionId)) return Task.CompletedTask;

            Type typeForViewModel = null;
            object tabNavigationInfo = null;

            var pushNotificationType = EnumerableUtils.ToEnum(pushNotificationLaunchInfo.ActionId,
                NotificationMessageType.FreeMessage);

            switch (pushNotificationType)
            {
                case NotificationMessageType.EmployeeNewRosterReady:
                case NotificationMessageType.EmployeeRosterChanged:
                    {
                        typeForViewModel = typeof(ScheduleTabBarViewModel);
                        tabNavigationInfo = new ScheduleTabsNavigationParameter
                        {
                            Type = typeof(ScheduleOverviewViewModel)
                        };
                        break;
                    }
                case NotificationMessageType.StudentJobsAvailable:
                case NotificationMessageType.StudentLastMinuteJob:
                    {
                        typeForViewModel = typeof(GoTabBarSubViewModel);
                        tabNavigationInfo = new GoTabsNavigationParameter
                        {
                            Type = typeof(GoJobOverviewSubViewModel)
                        };
                        break;
                    }
                case NotificationMessageType.StudentRequestApproved:
                case NotificationMessageType.StudentRequestRejected:
                    {
                        typeForViewModel = typeof(GoTabBarSubViewModel);
                        tabNavigationInfo = new GoTabsNavigationParameter
                        {
                            Type = typeof(GoMyJobsSubViewModel)
                        };
                        break;
                    }
                case NotificationMessageType.CallUpNotification:
                    {
                        typeForViewModel = typeof(InboxTabBarViewModel);
                        tabNavigationInfo = new InboxTabsNavigationParameter
                        {
                            Type = typeof(InboxPlanningViewModel)
                        };
                        break;
                    }
                default:
                    {
                        typeForViewModel = typeof(InboxTabBarViewModel);
                        tabNavigationInfo = new InboxTabsNavigationParameter
                        {
                            Type = typeof(InboxGeneralViewModel)
                        };
                        break;
                    }

            }

            // The analytics campaign is the tab view model's type name, for example
            // ScheduleOverviewViewModel for a roster notification.
            var tabName = string.Empty;
            if (tabNavigationInfo is TabBarNavigationParameters tabNavigationParams)
            {
                tabName = tabNavigationParams.Type?.Name?.ToString();
            }

            DependencyUtils.Resolve<IAnalyticsService>()?.SendEvent(
                AnalyticsEvents.event_push_notification_app_open,
                new Dictionary<string, object>()
                {
                    {AnalyticsEvents.parameter_source, AnalyticsEvents.value_source_app},
                    {AnalyticsEvents.parameter_medium, AnalyticsEvents.value_medium_push_notification},
                    {AnalyticsEvents.parameter_campaign, tabName}
                });

            // pushNotification Navigation should not waste time on a locked app
            return NavigateForShortcutOrApplinkOrPushNotification(typeForViewModel, tabNavigationInfo, false);
        }


        /// <summary>
        /// Maps a home-screen shortcut id to a screen. Ids without a tab open the screen without a
        /// parameter. An unknown id leaves the type null, so analytics is still sent with an empty
        /// campaign but no navigation happens.
        /// </summary>
        private Task AppOpenedFromShortcutAsync(string appActionId)
        {
            if (string.IsNullOrEmpty(appActionId)) return Task.CompletedTask;

            Type typeForViewModel = null;
            object tabNavigationInfo = null;

            switch (appActionId)
            {
                case "home_schedule_shortcut":
                    typeForViewModel = typeof(ScheduleTabBarViewModel);
                    tabNavigationInfo = new ScheduleTabsNavigationParameter
                    {
                        Type = typeof(ScheduleOverviewViewModel)
                    };
                    break;
                case "home_payments_shortcut":
                    typeForViewModel = typeof(FinancesTabBarSubViewModel);
                    tabNavigationInfo = new FinancesTabsNavigationParameter
                    {
                        Type = typeof(PaymentsSubViewModel)
                    };
                    break;
                case "home_daldarengo_shortcut":
                    typeForViewModel = typeof(GoTabBarSubViewModel);
                    tabNavigationInfo = new GoTabsNavigationParameter
                    {
                        Type = typeof(GoJobOverviewSubViewModel)
                    };
                    break;
                case "home_availability_shortcut":
                    typeForViewModel = typeof(AvailabilitySubViewModel);
                    break;
                case "home_timesheetsoverview_shortcut":
                    typeForViewModel = typeof(TimeSheetOverviewSubViewModel);
                    break;
                case "home_vacancies_shortcut":
                    typeForViewModel = typeof(VacanciesTabBarSubViewModel);
                    break;
                case "inbox":
                    typeForViewModel = typeof(InboxTabBarViewModel);
                    tabNavigationInfo = new InboxTabsNavigationParameter
                    {
                        Type = typeof(InboxGeneralViewModel)
                    };
                    break;
            }

            var tabName = string.Empty;
            if (tabNavigationInfo is TabBarNavigationParameters tabNavigationParams)
            {
                tabName = tabNavigationParams.Type?.Name?.ToString();
            }

            DependencyUtils.Resolve<IAnalyticsService>()
                ?.SendEvent(AnalyticsEvents.value_nav_type_shortcut, new Dictionary<string, object>()
                {
                    {AnalyticsEvents.parameter_source, AnalyticsEvents.value_source_app},
                    {AnalyticsEvents.parameter_medium, AnalyticsEvents.value_medium_app_shortcut},
                    {AnalyticsEvents.parameter_campaign, tabName}
                });

            // Shortcuts wait for the foreground signal before navigating.
            return NavigateForShortcutOrApplinkOrPushNotification(typeForViewModel, tabNavigationInfo, true);
        }

        /// <summary>
        /// Shared end point for external entry; a null type does nothing. When no logon is needed
        /// or the target is NeverSecured, it waits 500 ms, drops any queued navigation and opens
        /// the target. Otherwise it waits 500 ms, shows Unlock if it is not current and queues the
        /// target.
        /// </summary>
        private async Task NavigateForShortcutOrApplinkOrPushNotification(Type typeOfViewModel, object navigationParameter, bool waitUntilAppIsInForeground = true)
        {
            if (typeOfViewModel != null)
            {
                if (waitUntilAppIsInForeground)
                {
                    if (_appToForegroundCompletedTaskCompletionSource != null)
                    {
                        await _appToForegroundCompletedTaskCompletionSource.Task;
                    }
                }

                var containsNeverSecuredAttribute = typeOfViewModel.ContainsAttribute(typeof(NeverSecuredAttribute));

                if (!IsAppLocked || containsNeverSecuredAttribute)
                {
                    await Task.Delay(TimeSpan.FromMilliseconds(500));
                    _queuedViewModelType = null;
                    _queuedNavigationParameter = null;
                    _queuedPresentationBundle = null;

                    if (navigationParameter != null)
                    {
                        // dynamic binds to Navigate<TParameter> with the parameter's runtime type,
                        // as in the replay code.
                        dynamic unlockPageIsShownTask = Navigate(typeOfViewModel, (dynamic)navigationParameter);
                        await unlockPageIsShownTask;
                    }
                    else
                    {
                        // Parameterless targets go to base directly; the protected override still
                        // runs its gates.
                        await base.Navigate(typeOfViewModel, null);
                    }
                }
                else
                {
                    await Task.Delay(TimeSpan.FromMilliseconds(500));
                    var currentType = this.GetCurrentViewModelType();
                    if (currentType != typeof(UnlockViewModel))
                    {
                        await this.Navigate<UnlockViewModel>();
                    }
                    // Queued after Unlock is requested. The replay happens on the first navigation
                    // or close once no logon is needed.
                    _queuedViewModelType = typeOfViewModel;
                    _queuedNavigationParameter = navigationParameter;
                    _queuedPresentationBundle = null;
                }
            }
        }

        /// <summary>
        /// Listen to push notifications, triggers device registration on first receive or refresh of token 
        /// </summary>
        private async Task ListenToPushNotifications()
        {
            // The current token, if there is one, is registered right away; later tokens arrive
            // through TokenRefreshed.
            if (!string.IsNullOrEmpty(CrossPushNotification.Current.Token))
            {
                await _deviceRegistrationService.RegisterDeviceAsync(CrossPushNotification.Current.Token);
            }

            // Handlers are removed before they are added, so repeated calls leave exactly one
            // subscription per event.
            CrossPushNotification.Current.OnTokenRefresh -= TokenRefreshed;
            CrossPushNotification.Current.OnNotificationReceived -= NotificationReceived;
            CrossPushNotification.Current.OnNotificationOpened -= NotificationOpened;

            CrossPushNotification.Current.OnTokenRefresh += TokenRefreshed;
            CrossPushNotification.Current.OnNotificationReceived += NotificationReceived;
            CrossPushNotification.Current.OnNotificationOpened += NotificationOpened;
        }

        private async void TokenRefreshed(object source, PushNotificationTokenEventArgs e)
        {
            // Each token refresh registers the device again with the new token.
            await _deviceRegistrationService.RegisterDeviceAsync(e.Token);
        }

        /// <summary>
        /// For each received notification, updates the badge count, then syncs Go registration or
        /// onboarding state when the action id matches those types. Each check converts the payload
        /// separately.
        /// </summary>
        private async void NotificationReceived(object source, PushNotificationDataEventArgs pushNotificationDataEventArgs)
        {
            await DependencyUtils.Resolve<IBadgeCountService>()?.SetBadgeCountForReceivedNotification(pushNotificationDataEventArgs?.Data);

            // Check for status changes for GoApproveRegistration and GoRejectRegistration
            await CheckIfOpenGoRegistrationStatusHasChanged(pushNotificationDataEventArgs?.ToNotificationObject());

            await CheckIfOnboardingStatusHasChanged(pushNotificationDataEventArgs?.ToNotificationObject());
        }

        private void NotificationOpened(object source, PushNotificationResponseEventArgs e)
        {
            // Don't do any navigation from Samsung browser (why not???)
            if (_deviceInfoService.RuntimePlatform == RuntimePlatform.Android)
            {
                if (e.Data.ContainsKey("profile") || e.Data.ContainsKey("com.android.browser.application_id"))
                {
                    return;
                }
            }

            var pushNotificationLaunchInfo = e.ToNotificationObject();

            // The navigation task is not awaited, so the handler returns as soon as the navigation
            // starts.
            AppOpenedFromPushNotification(pushNotificationLaunchInfo);
        }


        private async Task CheckIfOpenGoRegistrationStatusHasChanged(PushNotificationLaunchInfo pushNotificationLaunchInfo)
        {
            if (pushNotificationLaunchInfo == null) return;

            // A null ActionId gives a null type that matches neither value. Only the approved and
            // rejected Go registration types trigger a sync.
            var notificationMessageType = pushNotificationLaunchInfo.ActionId != null
                ? EnumerableUtils.ToEnum(pushNotificationLaunchInfo.ActionId, NotificationMessageType.FreeMessage)
                : (NotificationMessageType?)null;

            if (notificationMessageType == NotificationMessageType.GoRegistrationRejected
                || notificationMessageType == NotificationMessageType.GoRegistrationApproved)
            {
                var goService = DependencyUtils.Resolve<IGoRegistrationService>();
                await goService?.Sync();
            }
        }

        private async Task CheckIfOnboardingStatusHasChanged(PushNotificationLaunchInfo pushNotificationLaunchInfo)
        {
            if (pushNotificationLaunchInfo == null) return;

            var notificationMessageType = pushNotificationLaunchInfo.ActionId != null
                ? EnumerableUtils.ToEnum(pushNotificationLaunchInfo.ActionId, NotificationMessageType.FreeMessage)
                : (NotificationMessageType?)null;

            // Any of the listed onboarding types triggers one onboarding sync. Other types, and a
            // null ActionId, do nothing.
            switch (notificationMessageType)
            {
                case NotificationMessageType.OnboardingStart:
                case NotificationMessageType.OnboardingReminder:
                case NotificationMessageType.OnboardingInvalidID:
                case NotificationMessageType.OnboardingValidID:
                case NotificationMessageType.OnboardingSigningExpired:
                case NotificationMessageType.OnboardingFinalizeDelay:
                case NotificationMessageType.OnboardingMatchingInvalid:
                case NotificationMessageType.OnboardingFinished:
                case NotificationMessageType.OnboardingExpired:
                case NotificationMessageType.OnboardingRevoked:
                case NotificationMessageType.OnboardingFailed:
                    {
                        var onboardingService = DependencyUtils.Resolve<IOnboardingService>();

                        await onboardingService?.Sync();
                        break;
                    }
            }
        }

        /// <summary>
        /// Called from navigation, close, presentation changes and going to background. It updates
        /// the verified time only when no logon is needed, so the time is not refreshed while
        /// locked.
        /// </summary>
        private void ResetSetLastVerifiedTimeIfNotLocked()
        {
            if (!IsAppLocked)
            {
                _userService.UpdateLastVerifiedTime();
            }
        }

        private Type GetCurrentViewModelType()
        {
            // Null when no presenter resolves or nothing is current. Callers only compare the
            // result with types, so null matches none of them.
            return CustomViewPresenter?.CurrentViewModel?.GetType();
        }

        /// <summary>
        /// Resolved on first access when the container can provide it. Until then it returns null
        /// and tries again on each access.
        /// </summary>
        protected ICustomViewPresenter CustomViewPresenter
        {
            get
            {
                if (_customViewPresenter == null)
                {
                    if (Mvx.IoCProvider.CanResolve<ICustomViewPresenter>())
                    {
                        _customViewPresenter = Mvx.IoCProvider.Resolve<ICustomViewPresenter>();
                    }
                }
                return _customViewPresenter;
            }
        }
    }
}
