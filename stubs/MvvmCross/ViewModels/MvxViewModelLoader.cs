// Stands in for MvvmCross (MvvmCross.ViewModels.IMvxViewModelLoader): builds view models through
// the IoC container and runs their start-up lifecycle (Init, ReloadState, Start, Prepare, Initialize).
using MvvmCross.Logging;
using System;
using MvvmCross.Base;
using MvvmCross.Exceptions;
using MvvmCross.IoC;
using MvvmCross.Navigation.EventArguments;

namespace MvvmCross.ViewModels
{
    public interface IMvxViewModelLoader
    {
        IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null);
        IMvxViewModel LoadViewModel<TParameter>(MvxViewModelRequest request, TParameter param, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null);
        IMvxViewModel ReloadViewModel(IMvxViewModel viewModel, MvxViewModelRequest request, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null);
        IMvxViewModel ReloadViewModel<TParameter>(IMvxViewModel<TParameter> viewModel, TParameter param, MvxViewModelRequest request, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null);
    }

    public class MvxViewModelLoader : IMvxViewModelLoader
    {
        private readonly IMvxIoCProvider _iocProvider;

        public MvxViewModelLoader() : this(null)
        {
        }

        public MvxViewModelLoader(IMvxIoCProvider iocProvider)
        {
            _iocProvider = iocProvider;
        }

        protected IMvxIoCProvider IoCProvider => _iocProvider ?? Mvx.IoCProvider;

        public IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null)
        {
            if (request is MvxViewModelInstanceRequest instanceRequest && instanceRequest.ViewModelInstance != null)
                return ReloadViewModel(instanceRequest.ViewModelInstance, request, savedState, navigationArgs);
            var viewModel = Construct(request);
            RunLifecycle(viewModel, request, savedState);
            viewModel.Prepare();
            StartInitialize(viewModel);
            return viewModel;
        }

        public IMvxViewModel LoadViewModel<TParameter>(MvxViewModelRequest request, TParameter param, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null)
        {
            if (request is MvxViewModelInstanceRequest instanceRequest && instanceRequest.ViewModelInstance is IMvxViewModel<TParameter> existing)
                return ReloadViewModel(existing, param, request, savedState, navigationArgs);
            var viewModel = Construct(request);
            RunLifecycle(viewModel, request, savedState);
            viewModel.Prepare();
            if (viewModel is IMvxViewModel<TParameter> withParameter)
                withParameter.Prepare(param);
            else
                throw new MvxException("View model {0} does not take a parameter of type {1}", viewModel.GetType().FullName, typeof(TParameter).FullName);
            StartInitialize(viewModel);
            return viewModel;
        }

        public IMvxViewModel ReloadViewModel(IMvxViewModel viewModel, MvxViewModelRequest request, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null)
        {
            RunLifecycle(viewModel, request, savedState);
            viewModel.Prepare();
            StartInitialize(viewModel);
            return viewModel;
        }

        public IMvxViewModel ReloadViewModel<TParameter>(IMvxViewModel<TParameter> viewModel, TParameter param, MvxViewModelRequest request, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null)
        {
            RunLifecycle(viewModel, request, savedState);
            viewModel.Prepare();
            viewModel.Prepare(param);
            StartInitialize(viewModel);
            return viewModel;
        }

        protected virtual IMvxViewModel Construct(MvxViewModelRequest request)
        {
            if (request?.ViewModelType == null)
                throw new MvxException("A view model request without a view model type");
            if (request.ViewModelType == typeof(MvxNullViewModel))
                return new MvxNullViewModel();
            try
            {
                return (IMvxViewModel)IoCProvider.IoCConstruct(request.ViewModelType);
            }
            catch (Exception ex) when (!(ex is MvxException))
            {
                throw new MvxException(ex, "Failed to construct and initialize view model {0}: {1}", request.ViewModelType.FullName, ex.Message);
            }
        }

        protected virtual void RunLifecycle(IMvxViewModel viewModel, MvxViewModelRequest request, IMvxBundle savedState)
        {
            viewModel.Init(new MvxBundle(request?.ParameterValues));
            if (savedState != null)
                viewModel.ReloadState(savedState);
            viewModel.Start();
        }

        protected virtual void StartInitialize(IMvxViewModel viewModel)
        {
            viewModel.InitializeTask = MvxNotifyTask.Create(() => viewModel.Initialize(),
                ex => MvxLog.Error($"Initialize of {viewModel.GetType().Name} failed: {ex}"));
        }
    }
}
