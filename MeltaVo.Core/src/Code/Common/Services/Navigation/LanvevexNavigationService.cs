/*
 * Extends the MvvmCross navigation service with two behaviours. Close asks the screen tracker and
 * user service whether to really close the view model or to navigate instead, so the app lands on
 * the unlock or home screen when there is nothing suitable to go back to. Each explicit
 * CleanNavigate overload first marks the presentation bundle with a clear-backstack key, then
 * passes its arguments unchanged to the matching base Navigate overload. The two services are
 * resolved from the container on first use and cached in fields.
 */
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.LanguageSelection;
using MeltaVo.Core.Code.Unlock;
using MeltaVo.Core.Plugins.ScreenTracking;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Common.Services.Navigation
{
    public class LanvevexNavigationService : MvxNavigationService, ILanvevexNavigationService
    {
        /// <summary>
        /// Filled in by the ScreenTracker property and null until Close first reads it.
        /// </summary>
        private IScreenTracker _screenTracker;
        /// <summary>
        /// Filled in by the UserService property and null until a Close branch asks whether a logon
        /// is needed.
        /// </summary>
        private IUserService _userService;

        /// <summary>
        /// Only the MvvmCross dependencies come in through the constructor; the app services are
        /// looked up lazily instead.
        /// </summary>
        public LanvevexNavigationService(IMvxViewModelLoader viewModelLoader, IMvxViewDispatcher viewDispatcher,
            IMvxIoCProvider iocProvider) : base(viewModelLoader, viewDispatcher, iocProvider)
        {
        }

        /// <summary>
        /// Returns the base Close result only for a language selection modal, or when a previous
        /// screen exists and the logon redirect does not apply. Otherwise it returns the result of
        /// a replacement navigation, and this call does not close the view model.
        /// </summary>
        public override async Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default(CancellationToken))  
        {
            // Name of the screen before the current one; null or empty means there is no screen to
            // return to.
            string previousViewModel = ScreenTracker.PreviousViewModelAnalyticsComponentName();

            // The language selection modal skips both redirect checks, so it is closed normally
            // even when no previous screen is recorded.
            if (viewModel is LanguageSelectionModalViewModel)
            {
            }
            else if (string.IsNullOrEmpty(previousViewModel))
            {
                // With no previous screen, closing would leave nothing to show, so this goes to
                // unlock while a logon is still required and to home otherwise.
                return UserService.NeedsToLogon() ? await base.Navigate<UnlockViewModel>() : await base.Navigate<HomeSubViewModel>();
            }
            else if (previousViewModel.Equals("unlock") && !UserService.NeedsToLogon())
            {
                // Closing would return to the unlock screen after the user has already logged on,
                // so this goes home instead. Example: previous is "unlock" and NeedsToLogon is
                // false, so HomeSubViewModel is shown. The string comparison is case-sensitive.
                return await base.Navigate<HomeSubViewModel>();
            }

            // ConfigureAwait(false) lets the continuation resume off the captured context; nothing
            // runs after it except returning the result.
            return await base.Close(viewModel, cancellationToken).ConfigureAwait(false);
        }
        
        /// <summary>
        /// Every CleanNavigate overload follows the same two steps: tag the bundle, then call the
        /// base Navigate overload with the same arguments. Results and cancellation therefore
        /// behave as in a plain Navigate.
        /// </summary>
        async Task<bool> ILanvevexNavigationService.CleanNavigate(IMvxViewModel viewModel, IMvxBundle presentationBundle, CancellationToken cancellationToken)
        {
            presentationBundle = AddClearBackstackKeysToPresentationBundle(presentationBundle);
            return await base.Navigate(viewModel, presentationBundle, cancellationToken);
        }

        async Task<bool> ILanvevexNavigationService.CleanNavigate<TParameter>(IMvxViewModel<TParameter> viewModel, TParameter param,
            IMvxBundle presentationBundle, CancellationToken cancellationToken)
        {
            presentationBundle = AddClearBackstackKeysToPresentationBundle(presentationBundle);
            return await base.Navigate(viewModel, param, presentationBundle, cancellationToken);
        }

        async Task<TResult> ILanvevexNavigationService.CleanNavigate<TParameter, TResult>(IMvxViewModel<TParameter, TResult> viewModel, TParameter param,
            IMvxBundle presentationBundle, CancellationToken cancellationToken)
        {
            presentationBundle = AddClearBackstackKeysToPresentationBundle(presentationBundle);
            return await base.Navigate(viewModel, param, presentationBundle, cancellationToken);
        }

        async Task<bool> ILanvevexNavigationService.CleanNavigate(System.Type viewModelType, IMvxBundle presentationBundle, CancellationToken cancellationToken)
        {
            presentationBundle = AddClearBackstackKeysToPresentationBundle(presentationBundle);
            return await base.Navigate(viewModelType, presentationBundle, cancellationToken);
        }

        async Task<bool> ILanvevexNavigationService.CleanNavigate<TParameter>(System.Type viewModelType, TParameter param, IMvxBundle presentationBundle, CancellationToken cancellationToken)
        {
            presentationBundle = AddClearBackstackKeysToPresentationBundle(presentationBundle);
            return await base.Navigate(viewModelType, param, presentationBundle, cancellationToken);
        }

        async Task<bool> ILanvevexNavigationService.CleanNavigate(string path, IMvxBundle presentationBundle, CancellationToken cancellationToken)
        {
            presentationBundle = AddClearBackstackKeysToPresentationBundle(presentationBundle);
            return await base.Navigate(path, presentationBundle, cancellationToken);
        }

        async Task<bool> ILanvevexNavigationService.CleanNavigate<TParameter>(string path, TParameter param, IMvxBundle presentationBundle, CancellationToken cancellationToken)
        {
            presentationBundle = AddClearBackstackKeysToPresentationBundle(presentationBundle);
            return await base.Navigate(path, param, presentationBundle, cancellationToken);
        }

        async Task<TResult> ILanvevexNavigationService.CleanNavigate<TParameter, TResult>(string path, TParameter param, IMvxBundle presentationBundle, CancellationToken cancellationToken)
        {
            presentationBundle = AddClearBackstackKeysToPresentationBundle(presentationBundle);
            return await base.Navigate<TParameter, TResult>(path, param, presentationBundle, cancellationToken);
        }

        async Task<bool> ILanvevexNavigationService.CleanNavigate<TViewModel>(IMvxBundle presentationBundle, CancellationToken cancellationToken)
        {
            presentationBundle = AddClearBackstackKeysToPresentationBundle(presentationBundle);
            return await base.Navigate<TViewModel>(presentationBundle, cancellationToken);
        }

        async Task<bool> ILanvevexNavigationService.CleanNavigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle, CancellationToken cancellationToken)
        {
            presentationBundle = AddClearBackstackKeysToPresentationBundle(presentationBundle);
            return await base.Navigate<TViewModel, TParameter>(param, presentationBundle, cancellationToken);
        }

        async Task<TResult> ILanvevexNavigationService.CleanNavigate<TViewModel, TResult>(IMvxBundle presentationBundle, CancellationToken cancellationToken)
        {
            presentationBundle = AddClearBackstackKeysToPresentationBundle(presentationBundle);
            return await base.Navigate<TViewModel, TResult>(presentationBundle, cancellationToken);
        }

        async Task<TResult> ILanvevexNavigationService.CleanNavigate<TViewModel, TParameter, TResult>(TParameter param, IMvxBundle presentationBundle, CancellationToken cancellationToken)
        {
            presentationBundle = AddClearBackstackKeysToPresentationBundle(presentationBundle);
            return await base.Navigate<TViewModel, TParameter, TResult>(param, presentationBundle, cancellationToken);
        }

        async Task<TResult> ILanvevexNavigationService.CleanNavigate<TResult>(IMvxViewModelResult<TResult> viewModel, IMvxBundle presentationBundle, CancellationToken cancellationToken)
        {
            presentationBundle = AddClearBackstackKeysToPresentationBundle(presentationBundle);
            return await base.Navigate(viewModel, presentationBundle, cancellationToken);
        }

        /// <summary>
        /// A null argument becomes a new MvxBundle; otherwise the caller's own bundle is changed in
        /// place and returned. The key is added with an empty value only if it is absent, so an
        /// existing entry keeps its value. Only the key's presence is set here.
        /// </summary>
        private IMvxBundle AddClearBackstackKeysToPresentationBundle (IMvxBundle presentationBundle)
        {
            if (presentationBundle == null)
            {
                presentationBundle = new MvxBundle();
            }

            // When Data is null nothing is added, and the bundle goes out without the key.
            if (presentationBundle.Data != null && !presentationBundle.Data.ContainsKey("Clearbackstack"))
            {
                presentationBundle.Data.Add("Clearbackstack", string.Empty);
            }

            return presentationBundle;
        }

        /// <summary>
        /// Resolved through DependencyUtils on first access and reused afterwards; if the lookup
        /// returns null, the next access looks it up again.
        /// </summary>
        private IScreenTracker ScreenTracker
        {
            get
            {
                if (_screenTracker == null)
                {
                    _screenTracker = DependencyUtils.Resolve<IScreenTracker>();
                }

                return _screenTracker;
            }
        }

        /// <summary>
        /// Uses the same lazy lookup-and-cache pattern as ScreenTracker.
        /// </summary>
        private IUserService UserService
        {
            get
            {
                if (_userService == null)
                {
                    _userService = DependencyUtils.Resolve<IUserService>();
                }

                return _userService;
            }
        }
    }
}
