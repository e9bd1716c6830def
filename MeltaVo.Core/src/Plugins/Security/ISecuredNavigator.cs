/*
 * Navigation entry point tied to app lifecycle and account state. It starts the app at a view
 * model, optionally with navigation values, and navigates to view models using a presentation
 * bundle or a typed navigation object. It is told about app launch, account activation,
 * registration and unregistration, background and foreground changes, and language changes. It
 * also holds the push-notification launch info and whether the screen is hidden while the app is
 * inactive.
 */
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using MeltaVo.Core.Base;
using MeltaVo.Core.ViewModels;

namespace MeltaVo.Core.Plugins.Security
{
    public interface ISecuredNavigator
    {
        bool IsAppInForeground { get; }
        bool HideScreenWhenInActive { get; set; }

        void StartAppSecured<T>()
            where T : IMvxViewModel;

        void StartAppSecuredWithParameterValues<T>(NavigationObject parameterValuesObject)
            where T : IMvxViewModel<NavigationObject>;

        Task NavigateToCleanViewModel<T>()
            where T : IMvxViewModel;

        Task NavigateToCleanViewModel<T>(IMvxBundle presentationBundle)
            where T : IMvxViewModel;

        Task NavigateToCleanViewModel<T, N>(N navigationObject)
            where T : IMvxViewModel<N>;

        void OnUserUnregistered();

        void OnUserRegistered();

        void AppLaunched();

        Task ActivateAccount(string activationKey);

        void AppWentToBackground();

        void AppWentToForeground();

        void OnLanguageChanged();

        PushNotificationLaunchInfo CurrentPushnotificationLaunchInfo { get; set; }
    }
}
