/*
 * Decides what the user sees first after startup. It initializes the app manager, tells the
 * navigation service the app has started and updates the version history. It then makes sure a
 * user who has not registered is in the anonymous login state. If an app link was stored in
 * AppLinkInputToStartApp before start, that link is opened once and then cleared; otherwise the
 * home screen is shown. On iOS the initialization runs on a pool task that the caller blocks on,
 * and the navigation calls are not awaited. On other platforms every step is awaited.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Code.Common.Services.Navigation.AppLinks;
using MeltaVo.Core.Code.Common.Services.AppSettings;
using MeltaVo.Core.Managers;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MeltaVo.Core.Code.Home;
using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;
using IAppSettingService = MeltaVo.Core.Code.Common.Services.AppSettings.IAppSettingService;

namespace MeltaVo.Core
{
    public class AppStart : MvxAppStart
    {
        /// <summary>
        /// Set outside this class before startup; NavigateToFirstViewModel reads it once and then
        /// resets it to null.
        /// </summary>
        public static AppLinkInput AppLinkInputToStartApp;
        public static bool NavigationStackCleared { get; set; }

        private readonly ICustomNavigationService _customNavigationService;
        /// <summary>
        /// Backing field for VersionHistoryService; it stays null until the property is first read.
        /// </summary>
        private IVersionHistoryService _versionHistoryService;

        [MvxInject]
        public IAppManager AppManager { get; set; }

        [MvxInject]
        public IUserService UserService { get; set; }

        [MvxInject]
        public IDeviceRegistrationService DeviceRegistrationService { get; set; }

        [MvxInject]
        public IDeviceInfoService DeviceInfoService { get; set; }

        [MvxInject]
        public IAppSettingService AppSettingService { get; set; }

        /// <summary>
        /// Resolved from the container on first use instead of being injected, then cached in
        /// _versionHistoryService.
        /// </summary>
        protected IVersionHistoryService VersionHistoryService
        {
            get
            {
                if (_versionHistoryService == null)
                {
                    _versionHistoryService = DependencyUtils.Resolve<IVersionHistoryService>();
                }
                return _versionHistoryService;
            }
        }

        public AppStart(IMvxApplication mvxApplication, IMvxNavigationService navigationService, ICustomNavigationService customNavigationService)
            : base(mvxApplication, navigationService)
        {
            _customNavigationService = customNavigationService;
        }

        protected override async Task NavigateToFirstViewModel(object hint = null)
        {
            // On iOS the three initialization steps run inside Task.Run and Wait blocks until they
            // finish. Any exception is logged and swallowed, so startup still goes on to
            // navigation even if initialization failed part way.
            if (DeviceInfoService.RuntimePlatform == RuntimePlatform.iOS)
            {
                Task.Run(async () =>
                {
                    try
                    {
                        //Perform initialization, but doesn't sync yet since user needs to be logged in first.
                        await AppManager.InitAsync();
                        await _customNavigationService.AppInitiallyStarted();

                        await VersionHistoryService.UpdateVersionHistoryAsync();
                    }
                    catch (Exception ex)
                    {
                        // Just catch any exceptions
                        LogTrace.TaggedTrace(nameof(AppStart), nameof(NavigateToFirstViewModel), ex);
                    }
                }).Wait();
            }
            else
            {
                    //Perform initialization, but doesn't sync yet since user needs to be logged in first.
                    await AppManager.InitAsync();
                    // On this path nothing is caught, so an exception from any of the three steps
                    // ends NavigateToFirstViewModel before any navigation happens.
                    await _customNavigationService.AppInitiallyStarted();

                    await VersionHistoryService.UpdateVersionHistoryAsync();
            }

            // Runs only after initialization, and only for a user who is neither registered nor
            // already in the anonymous state.
            if (!AppSettingService.HasRegisteredUser && !UserService.IsLoggedInAnonymous())
            {
                // Perform anonymous login again to make sure the user gets it
                UserService.SetAnonymousLoginState();
            }

            if (AppLinkInputToStartApp != null)
            {
                // On iOS the returned task is not awaited, so the method goes on while the link is
                // still being opened.
                if (DeviceInfoService.RuntimePlatform == RuntimePlatform.iOS)
                {
                    _customNavigationService.AppOpenedFromAppLink(AppLinkInputToStartApp, true);
                }
                else
                {
                    await _customNavigationService.AppOpenedFromAppLink(AppLinkInputToStartApp, true);
                }
               
                // Clearing the link stops a later start from opening it again; the return skips
                // the home screen.
                AppLinkInputToStartApp = null;
                return;
            }

            // Start the app always on the home page
            if (DeviceInfoService.RuntimePlatform == RuntimePlatform.iOS)
            {
                // Not awaited on iOS, matching the app-link branch above.
                _customNavigationService.Navigate<HomeSubViewModel>(null,CancellationToken.None);
            }
            else
            {
                await _customNavigationService.Navigate<HomeSubViewModel>(null, CancellationToken.None);
            }
        }
    }
}
