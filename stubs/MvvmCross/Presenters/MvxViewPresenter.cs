// Stands in for MvvmCross (MvvmCross.Presenters): presenter contracts, presentation attributes and
// the attribute-driven presenter base that platform presenters build on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using MvvmCross.Exceptions;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Presenters
{
    public interface IMvxViewPresenter
    {
        Task<bool> Show(MvxViewModelRequest request);
        Task<bool> ChangePresentation(MvxPresentationHint hint);
        Task<bool> Close(IMvxViewModel viewModel);
        void AddPresentationHintHandler<THint>(Func<THint, Task<bool>> action) where THint : MvxPresentationHint;
    }

    public abstract class MvxViewPresenter : IMvxViewPresenter
    {
        private readonly Dictionary<Type, Func<MvxPresentationHint, Task<bool>>> _presentationHintHandlers = new Dictionary<Type, Func<MvxPresentationHint, Task<bool>>>();

        public void AddPresentationHintHandler<THint>(Func<THint, Task<bool>> action) where THint : MvxPresentationHint
            => _presentationHintHandlers[typeof(THint)] = hint => action((THint)hint);

        /// <summary>Runs the handler registered for the hint's type (or a base type); false when none.</summary>
        protected async Task<bool> HandlePresentationChange(MvxPresentationHint hint)
        {
            // Walks from the hint's own type up through its base types, whereas MvvmCross looks up
            // only the exact hint type; a null hint simply gives false.
            for (var type = hint?.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                if (_presentationHintHandlers.TryGetValue(type, out var handler))
                    return await handler(hint).ConfigureAwait(true);
            }
            return false;
        }

        public abstract Task<bool> Show(MvxViewModelRequest request);
        public abstract Task<bool> ChangePresentation(MvxPresentationHint hint);
        public abstract Task<bool> Close(IMvxViewModel viewModel);
    }

    public interface IMvxPresentationAttribute
    {
        Type ViewType { get; set; }
        Type ViewModelType { get; set; }
    }

    public interface IMvxOverridePresentationAttribute
    {
        MvxBasePresentationAttribute PresentationAttribute(MvxViewModelRequest request);
    }

    public class MvxPresentationAttributeAction
    {
        public Func<Type, IMvxPresentationAttribute, MvxViewModelRequest, Task<bool>> ShowAction { get; set; }
        public Func<IMvxViewModel, IMvxPresentationAttribute, Task<bool>> CloseAction { get; set; }
    }

    public interface IMvxAttributeViewPresenter : IMvxViewPresenter
    {
        IMvxViewsContainer ViewsContainer { get; set; }
        IDictionary<Type, MvxPresentationAttributeAction> AttributeTypesToActionsDictionary { get; }
        void RegisterAttributeTypes();
        MvxBasePresentationAttribute GetPresentationAttribute(MvxViewModelRequest request);
        MvxBasePresentationAttribute CreatePresentationAttribute(Type viewModelType, Type viewType);
        MvxBasePresentationAttribute GetOverridePresentationAttribute(MvxViewModelRequest request, Type viewType);
    }

    /// <summary>
    /// Chooses how to show a view model from the presentation attribute on its view (or a default
    /// one), and dispatches to the show/close actions registered for that attribute type.
    /// </summary>
    public abstract class MvxAttributeViewPresenter : MvxViewPresenter, IMvxAttributeViewPresenter
    {
        private IMvxViewsContainer _viewsContainer;
        private Dictionary<Type, MvxPresentationAttributeAction> _attributeTypesActionsDictionary;

        public virtual IMvxViewsContainer ViewsContainer
        {
            get
            {
                if (_viewsContainer == null)
                    Mvx.IoCProvider.TryResolve(out _viewsContainer);
                return _viewsContainer;
            }
            set => _viewsContainer = value;
        }

        public virtual IDictionary<Type, MvxPresentationAttributeAction> AttributeTypesToActionsDictionary
        {
            get
            {
                if (_attributeTypesActionsDictionary == null)
                {
                    _attributeTypesActionsDictionary = new Dictionary<Type, MvxPresentationAttributeAction>();
                    RegisterAttributeTypes();
                }
                return _attributeTypesActionsDictionary;
            }
        }

        public abstract void RegisterAttributeTypes();

        public abstract MvxBasePresentationAttribute CreatePresentationAttribute(Type viewModelType, Type viewType);

        public virtual MvxBasePresentationAttribute GetOverridePresentationAttribute(MvxViewModelRequest request, Type viewType)
        {
            if (viewType == null || !typeof(IMvxOverridePresentationAttribute).IsAssignableFrom(viewType))
                return null;
            // The view itself decides: a throw-away instance of it is asked for the attribute.
            IMvxOverridePresentationAttribute instance = null;
            try
            {
                // A view without a parameterless constructor, or whose constructor throws, just
                // yields no override here; MvvmCross creates the view without these guards, so
                // such failures surface as exceptions there.
                if (viewType.GetConstructor(Type.EmptyTypes) != null)
                    instance = Activator.CreateInstance(viewType) as IMvxOverridePresentationAttribute;
            }
            catch (Exception)
            {
                instance = null;
            }
            var attribute = instance?.PresentationAttribute(request);
            (instance as IDisposable)?.Dispose();
            if (attribute != null)
            {
                attribute.ViewType ??= viewType;
                attribute.ViewModelType ??= request.ViewModelType;
            }
            return attribute;
        }

        public virtual MvxBasePresentationAttribute GetPresentationAttribute(MvxViewModelRequest request)
        {
            var viewType = GetViewType(request.ViewModelType);
            var overrideAttribute = GetOverridePresentationAttribute(request, viewType);
            if (overrideAttribute != null)
                return overrideAttribute;
            var attribute = viewType?.GetCustomAttributes(typeof(MvxBasePresentationAttribute), true)
                .OfType<MvxBasePresentationAttribute>()
                .FirstOrDefault();
            if (attribute != null)
            {
                attribute.ViewType ??= viewType;
                attribute.ViewModelType ??= request.ViewModelType;
                return attribute;
            }
            return CreatePresentationAttribute(request.ViewModelType, viewType);
        }

        protected virtual Type GetViewType(Type viewModelType)
        {
            if (viewModelType == null)
                return null;
            var container = ViewsContainer;
            if (container != null && container.TryGetViewType(viewModelType, out var viewType))
                return viewType;
            throw new MvxException("No view found for view model {0}", viewModelType.FullName);
        }

        protected virtual MvxPresentationAttributeAction GetPresentationAttributeAction(MvxViewModelRequest request, out MvxBasePresentationAttribute attribute)
        {
            attribute = GetPresentationAttribute(request);
            attribute.ViewModelType ??= request.ViewModelType;
            // Also matches actions registered for a base attribute type; MvvmCross looks up only
            // the attribute's exact type, so there a derived attribute without its own entry
            // throws.
            for (var type = attribute.GetType(); type != null; type = type.BaseType)
            {
                if (AttributeTypesToActionsDictionary.TryGetValue(type, out var action))
                    return action;
            }
            throw new KeyNotFoundException($"The type {attribute.GetType().Name} is not configured in the presenter dictionary");
        }

        public override async Task<bool> ChangePresentation(MvxPresentationHint hint)
        {
            if (await HandlePresentationChange(hint).ConfigureAwait(true))
                return true;
            if (hint is MvxClosePresentationHint closeHint)
                return await Close(closeHint.ViewModelToClose).ConfigureAwait(true);
            return false;
        }

        public override Task<bool> Close(IMvxViewModel viewModel)
        {
            var request = new MvxViewModelInstanceRequest(viewModel);
            var action = GetPresentationAttributeAction(request, out var attribute);
            return action.CloseAction.Invoke(viewModel, attribute);
        }

        public override Task<bool> Show(MvxViewModelRequest request)
        {
            var action = GetPresentationAttributeAction(request, out var attribute);
            return action.ShowAction.Invoke(attribute.ViewType, attribute, request);
        }
    }
}

namespace MvvmCross.Presenters.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public abstract class MvxBasePresentationAttribute : Attribute, IMvxPresentationAttribute
    {
        public Type ViewType { get; set; }
        public Type ViewModelType { get; set; }
    }
}
