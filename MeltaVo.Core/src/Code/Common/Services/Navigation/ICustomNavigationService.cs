/*
 * Extends MvvmCross navigation with app lifecycle hooks, token-expiry handling, app-link entry and
 * clean navigation. Foreground, background and initial-start events arrive through the async
 * hooks, while IsAppInForeground and IsTokenExpired expose foreground and token state to callers.
 */
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace MeltaVo.Core.Code.Common.Services.Navigation
{
    public interface ICustomNavigationService : IMvxNavigationService

    {
        bool IsAppInForeground { get; }
        bool IsTokenExpired { get; }

        System.Threading.Tasks.Task AppWentToForegroundAsync();
        System.Threading.Tasks.Task AppWentToBackgroundAsync();
        System.Threading.Tasks.Task AppInitiallyStarted();
        System.Threading.Tasks.Task OpenTokenExpiredPage();
        System.Threading.Tasks.Task ResetLocalTokenExpiredState();
        /// <summary>
        /// isAppStart defaults to false, so a caller at app start must pass true explicitly.
        /// </summary>
        System.Threading.Tasks.Task AppOpenedFromAppLink(Navigation.AppLinks.AppLinkInput appLinkInput, bool isAppStart = false);

        /// <summary>
        /// The CleanNavigate overloads take a view model type, a generic view model type, or a
        /// generic type with a parameter; the bundle defaults to null and the token to none.
        /// </summary>
        System.Threading.Tasks.Task<bool> CleanNavigate(System.Type viewModelType, IMvxBundle presentationBundle = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task<bool> CleanNavigate<TViewModel>(IMvxBundle presentationBundle = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken)) where TViewModel : IMvxViewModel;
        System.Threading.Tasks.Task<bool> CleanNavigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken)) where TViewModel : IMvxViewModel<TParameter>;
    }
}
