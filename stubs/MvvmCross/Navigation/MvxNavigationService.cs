// Stands in for MvvmCross (MvvmCross.Navigation): the navigation service. It loads the view model
// (IoC construction, Prepare, Initialize) and hands the request to the view dispatcher; Close and
// ChangePresentation go to the dispatcher as presentation hints; navigations for a result complete
// when the view model is closed with one.
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Exceptions;
using MvvmCross.IoC;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Navigation
{
    public interface IMvxNavigationService
    {
        event EventHandler<IMvxNavigateEventArgs> WillNavigate;
        event EventHandler<IMvxNavigateEventArgs> DidNavigate;
        event EventHandler<IMvxNavigateEventArgs> WillClose;
        event EventHandler<IMvxNavigateEventArgs> DidClose;
        event EventHandler<ChangePresentationEventArgs> WillChangePresentation;
        event EventHandler<ChangePresentationEventArgs> DidChangePresentation;

        Task<bool> Navigate(IMvxViewModel viewModel, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);
        Task<bool> Navigate<TParameter>(IMvxViewModel<TParameter> viewModel, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);
        Task<TResult> Navigate<TResult>(IMvxViewModelResult<TResult> viewModel, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);
        Task<TResult> Navigate<TParameter, TResult>(IMvxViewModel<TParameter, TResult> viewModel, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);

        Task<bool> Navigate(Type viewModelType, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);
        Task<bool> Navigate(Type viewModelType, IMvxBundle presentationBundle);
        Task<bool> Navigate<TParameter>(Type viewModelType, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);

        Task<bool> Navigate(string path, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);
        Task<bool> Navigate<TParameter>(string path, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);
        Task<TResult> Navigate<TParameter, TResult>(string path, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);

        Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel;
        Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel<TParameter>;
        Task<TResult> Navigate<TViewModel, TResult>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModelResult<TResult>;
        Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel<TParameter, TResult>;

        Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default);
        Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result, CancellationToken cancellationToken = default);
        Task<bool> ChangePresentation(MvxPresentationHint hint, CancellationToken cancellationToken = default);
    }

    public class MvxNavigationService : IMvxNavigationService
    {
        public MvxNavigationService(IMvxViewModelLoader viewModelLoader, IMvxViewDispatcher viewDispatcher, IMvxIoCProvider iocProvider)
        {
            ViewModelLoader = viewModelLoader ?? throw new ArgumentNullException(nameof(viewModelLoader));
            ViewDispatcher = viewDispatcher ?? throw new ArgumentNullException(nameof(viewDispatcher));
            IocProvider = iocProvider ?? throw new ArgumentNullException(nameof(iocProvider));
        }

        public event EventHandler<IMvxNavigateEventArgs> WillNavigate;
        public event EventHandler<IMvxNavigateEventArgs> DidNavigate;
        public event EventHandler<IMvxNavigateEventArgs> WillClose;
        public event EventHandler<IMvxNavigateEventArgs> DidClose;
        public event EventHandler<ChangePresentationEventArgs> WillChangePresentation;
        public event EventHandler<ChangePresentationEventArgs> DidChangePresentation;

        protected IMvxViewModelLoader ViewModelLoader { get; }
        protected IMvxViewDispatcher ViewDispatcher { get; }
        protected IMvxIoCProvider IocProvider { get; }

        // ----- loading -----

        protected virtual MvxViewModelInstanceRequest NavigationRouteRequest(Type viewModelType, IMvxBundle presentationBundle)
        {
            return new MvxViewModelInstanceRequest(viewModelType)
            {
                PresentationValues = presentationBundle?.Data
            };
        }

        /// <summary>
        /// This stub resolves a path only as the case-insensitive full or short name of a
        /// non-abstract view model type in any loaded assembly. Leading slashes and any query part
        /// are removed first, so "/MyApp.HomeViewModel?id=3" becomes "MyApp.HomeViewModel" and
        /// matches by full name. MvvmCross instead matches paths against routes registered with
        /// MvxNavigationAttribute regular expressions.
        /// </summary>
        protected virtual Type ResolvePath(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return null;
            var name = path.Trim().TrimStart('/');
            var qm = name.IndexOf('?');
            if (qm >= 0) name = name.Substring(0, qm);
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (var type in assembly.ExceptionSafeGetTypes())
                {
                    if (!type.IsAbstract && typeof(IMvxViewModel).IsAssignableFrom(type)
                        && (string.Equals(type.FullName, name, StringComparison.OrdinalIgnoreCase) || string.Equals(type.Name, name, StringComparison.OrdinalIgnoreCase)))
                        return type;
                }
            }
            return null;
        }

        // ----- the core navigation step -----

        protected virtual async Task<bool> Navigate(MvxViewModelRequest request, IMvxViewModel viewModel, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            var args = new MvxNavigateEventArgs(viewModel, NavigationMode.Show, cancellationToken);
            OnWillNavigate(this, args);
            if (args.Cancel)
                return false;

            if (request is MvxViewModelInstanceRequest instanceRequest && instanceRequest.ViewModelInstance == null)
                instanceRequest.ViewModelInstance = viewModel;
            if (presentationBundle != null && request.PresentationValues == null)
                request.PresentationValues = presentationBundle.Data;

            var shown = await ViewDispatcher.ShowViewModel(request).ConfigureAwait(false);
            if (!shown)
                return false;

            if (viewModel?.InitializeTask?.Task != null)
                await viewModel.InitializeTask.Task.ConfigureAwait(false);

            OnDidNavigate(this, args);
            return true;
        }

        protected virtual async Task<bool> Navigate<TParameter>(MvxViewModelRequest request, IMvxViewModel<TParameter> viewModel, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            => await Navigate(request, (IMvxViewModel)viewModel, presentationBundle, cancellationToken).ConfigureAwait(false);

        protected virtual async Task<TResult> NavigateForResult<TResult>(MvxViewModelRequest request, IMvxViewModelResult<TResult> viewModel, IMvxBundle presentationBundle, CancellationToken cancellationToken)
        {
            var tcs = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            viewModel.CloseCompletionSource = tcs;
            using (cancellationToken.Register(() => tcs.TrySetCanceled()))
            {
                var shown = await Navigate(request, viewModel, presentationBundle, cancellationToken).ConfigureAwait(false);
                if (!shown)
                    return default;
                try
                {
                    var result = await tcs.Task.ConfigureAwait(false);
                    return result is TResult typed ? typed : default;
                }
                catch (OperationCanceledException)
                {
                    return default;
                }
            }
        }

        // ----- by instance -----

        public virtual Task<bool> Navigate(IMvxViewModel viewModel, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            var request = new MvxViewModelInstanceRequest(viewModel) { PresentationValues = presentationBundle?.Data };
            ViewModelLoader.ReloadViewModel(viewModel, request, null, new MvxNavigateEventArgs(viewModel, NavigationMode.Show, cancellationToken));
            return Navigate(request, viewModel, presentationBundle, cancellationToken);
        }

        public virtual Task<bool> Navigate<TParameter>(IMvxViewModel<TParameter> viewModel, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            var request = new MvxViewModelInstanceRequest(viewModel) { PresentationValues = presentationBundle?.Data };
            ViewModelLoader.ReloadViewModel(viewModel, param, request, null, new MvxNavigateEventArgs(viewModel, NavigationMode.Show, cancellationToken));
            return Navigate(request, viewModel, param, presentationBundle, cancellationToken);
        }

        public virtual Task<TResult> Navigate<TResult>(IMvxViewModelResult<TResult> viewModel, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            var request = new MvxViewModelInstanceRequest(viewModel) { PresentationValues = presentationBundle?.Data };
            ViewModelLoader.ReloadViewModel(viewModel, request, null, new MvxNavigateEventArgs(viewModel, NavigationMode.Show, cancellationToken));
            return NavigateForResult(request, viewModel, presentationBundle, cancellationToken);
        }

        public virtual Task<TResult> Navigate<TParameter, TResult>(IMvxViewModel<TParameter, TResult> viewModel, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            var request = new MvxViewModelInstanceRequest(viewModel) { PresentationValues = presentationBundle?.Data };
            ViewModelLoader.ReloadViewModel(viewModel, param, request, null, new MvxNavigateEventArgs(viewModel, NavigationMode.Show, cancellationToken));
            return NavigateForResult(request, viewModel, presentationBundle, cancellationToken);
        }

        // ----- by type -----

        public virtual Task<bool> Navigate(Type viewModelType, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            var request = NavigationRouteRequest(viewModelType, presentationBundle);
            var viewModel = ViewModelLoader.LoadViewModel(request, null, new MvxNavigateEventArgs(NavigationMode.Show, cancellationToken));
            request.ViewModelInstance = viewModel;
            return Navigate(request, viewModel, presentationBundle, cancellationToken);
        }

        /// <summary>Exact (type, bundle) form, so such a call is not ambiguous with Navigate&lt;TParameter&gt;(Type, TParameter).</summary>
        public Task<bool> Navigate(Type viewModelType, IMvxBundle presentationBundle)
            => Navigate(viewModelType, presentationBundle, default(CancellationToken));

        public virtual Task<bool> Navigate<TParameter>(Type viewModelType, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            var request = NavigationRouteRequest(viewModelType, presentationBundle);
            var viewModel = ViewModelLoader.LoadViewModel(request, param, null, new MvxNavigateEventArgs(NavigationMode.Show, cancellationToken));
            request.ViewModelInstance = viewModel;
            return Navigate(request, viewModel, presentationBundle, cancellationToken);
        }

        protected virtual Task<TResult> NavigateForResult<TResult>(Type viewModelType, IMvxBundle presentationBundle, CancellationToken cancellationToken)
        {
            var request = NavigationRouteRequest(viewModelType, presentationBundle);
            var viewModel = ViewModelLoader.LoadViewModel(request, null, new MvxNavigateEventArgs(NavigationMode.Show, cancellationToken));
            request.ViewModelInstance = viewModel;
            if (!(viewModel is IMvxViewModelResult<TResult> resultViewModel))
                throw new MvxException("{0} does not return a result of type {1}", viewModelType.FullName, typeof(TResult).FullName);
            return NavigateForResult(request, resultViewModel, presentationBundle, cancellationToken);
        }

        protected virtual Task<TResult> NavigateForResult<TParameter, TResult>(Type viewModelType, TParameter param, IMvxBundle presentationBundle, CancellationToken cancellationToken)
        {
            var request = NavigationRouteRequest(viewModelType, presentationBundle);
            var viewModel = ViewModelLoader.LoadViewModel(request, param, null, new MvxNavigateEventArgs(NavigationMode.Show, cancellationToken));
            request.ViewModelInstance = viewModel;
            if (!(viewModel is IMvxViewModelResult<TResult> resultViewModel))
                throw new MvxException("{0} does not return a result of type {1}", viewModelType.FullName, typeof(TResult).FullName);
            return NavigateForResult(request, resultViewModel, presentationBundle, cancellationToken);
        }

        // ----- by path (a view model type name) -----

        public virtual Task<bool> Navigate(string path, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            var type = ResolvePath(path);
            return type == null ? Task.FromResult(false) : Navigate(type, presentationBundle, cancellationToken);
        }

        public virtual Task<bool> Navigate<TParameter>(string path, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            var type = ResolvePath(path);
            return type == null ? Task.FromResult(false) : Navigate(type, param, presentationBundle, cancellationToken);
        }

        public virtual Task<TResult> Navigate<TParameter, TResult>(string path, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            var type = ResolvePath(path);
            return type == null ? Task.FromResult(default(TResult)) : NavigateForResult<TParameter, TResult>(type, param, presentationBundle, cancellationToken);
        }

        // ----- by generic view model type -----

        public virtual Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel
            => Navigate(typeof(TViewModel), presentationBundle, cancellationToken);

        public virtual Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel<TParameter>
            => Navigate(typeof(TViewModel), param, presentationBundle, cancellationToken);

        public virtual Task<TResult> Navigate<TViewModel, TResult>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModelResult<TResult>
            => NavigateForResult<TResult>(typeof(TViewModel), presentationBundle, cancellationToken);

        public virtual Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel<TParameter, TResult>
            => NavigateForResult<TParameter, TResult>(typeof(TViewModel), param, presentationBundle, cancellationToken);

        // ----- closing and presentation changes -----

        public virtual async Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default)
        {
            var args = new MvxNavigateEventArgs(viewModel, NavigationMode.Close, cancellationToken);
            OnWillClose(this, args);
            if (args.Cancel)
                return false;
            var closed = await ViewDispatcher.ChangePresentation(new MvxClosePresentationHint(viewModel)).ConfigureAwait(false);
            OnDidClose(this, args);
            return closed;
        }

        public virtual async Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result, CancellationToken cancellationToken = default)
        {
            var tcs = viewModel.CloseCompletionSource;
            // Taken off the view model so that the view's destruction does not cancel the awaiting navigation.
            viewModel.CloseCompletionSource = null;
            try
            {
                var closed = await Close((IMvxViewModel)viewModel, cancellationToken).ConfigureAwait(false);
                if (closed)
                {
                    tcs?.TrySetResult(result);
                    return true;
                }
                viewModel.CloseCompletionSource = tcs;
                return false;
            }
            catch (Exception ex)
            {
                tcs?.TrySetException(ex);
                return false;
            }
        }

        public virtual async Task<bool> ChangePresentation(MvxPresentationHint hint, CancellationToken cancellationToken = default)
        {
            if (hint == null)
                throw new ArgumentNullException(nameof(hint));
            var args = new ChangePresentationEventArgs(hint, cancellationToken);
            OnWillChangePresentation(this, args);
            if (args.Cancel)
                return false;
            var result = await ViewDispatcher.ChangePresentation(hint).ConfigureAwait(false);
            args.Result = result;
            OnDidChangePresentation(this, args);
            return result;
        }

        // ----- events -----

        protected virtual void OnWillNavigate(object sender, IMvxNavigateEventArgs e) => WillNavigate?.Invoke(sender, e);
        protected virtual void OnDidNavigate(object sender, IMvxNavigateEventArgs e) => DidNavigate?.Invoke(sender, e);
        protected virtual void OnWillClose(object sender, IMvxNavigateEventArgs e) => WillClose?.Invoke(sender, e);
        protected virtual void OnDidClose(object sender, IMvxNavigateEventArgs e) => DidClose?.Invoke(sender, e);
        protected virtual void OnWillChangePresentation(object sender, ChangePresentationEventArgs e) => WillChangePresentation?.Invoke(sender, e);
        protected virtual void OnDidChangePresentation(object sender, ChangePresentationEventArgs e) => DidChangePresentation?.Invoke(sender, e);
    }
}
