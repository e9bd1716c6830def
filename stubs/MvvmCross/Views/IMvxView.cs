// Stands in for MvvmCross (MvvmCross.Views): view, presenter and view dispatcher contracts, and
// the view ↔ view model lookup that platform presenters use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.IoC;
using MvvmCross.ViewModels;

namespace MvvmCross.Views
{
    public interface IMvxView
    {
        object DataContext { get; set; }
        IMvxViewModel ViewModel { get; set; }
    }

    public interface IMvxView<TViewModel> : IMvxView where TViewModel : class, IMvxViewModel
    {
        new TViewModel ViewModel { get; set; }
    }

    public interface IMvxViewDispatcher : IMvxMainThreadAsyncDispatcher
    {
        Task<bool> ShowViewModel(MvxViewModelRequest request);
        Task<bool> ChangePresentation(MvxPresentationHint hint);
    }

    /// <summary>Hands requests and hints to the presenter on the main thread.</summary>
    public class MvxViewDispatcher : MvxMainThreadAsyncDispatcher, IMvxViewDispatcher
    {
        private readonly IMvxMainThreadDispatcher _mainThread;

        public MvxViewDispatcher(Presenters.IMvxViewPresenter presenter, IMvxMainThreadDispatcher mainThread = null)
        {
            Presenter = presenter;
            _mainThread = mainThread;
        }

        public Presenters.IMvxViewPresenter Presenter { get; }

        public override bool IsOnMainThread => _mainThread?.IsOnMainThread ?? true;

        public override bool RequestMainThreadAction(Action action, bool maskExceptions = true)
        {
            if (_mainThread != null)
                return _mainThread.RequestMainThreadAction(action, maskExceptions);
            ExceptionMaskedAction(action, maskExceptions);
            return true;
        }

        public virtual async Task<bool> ShowViewModel(MvxViewModelRequest request)
        {
            var result = false;
            await ExecuteOnMainThreadAsync(async () => { result = await Presenter.Show(request).ConfigureAwait(true); }, false).ConfigureAwait(false);
            return result;
        }

        public virtual async Task<bool> ChangePresentation(MvxPresentationHint hint)
        {
            var result = false;
            await ExecuteOnMainThreadAsync(async () => { result = await Presenter.ChangePresentation(hint).ConfigureAwait(true); }, false).ConfigureAwait(false);
            return result;
        }
    }

    public interface IMvxViewsContainer
    {
        void Add(Type viewModelType, Type viewType);
        void AddAll(IDictionary<Type, Type> viewModelViewLookup);
        bool TryGetViewType(Type viewModelType, out Type viewType);
        Type GetViewModelType(Type viewType);
    }

    /// <summary>Maps view model types to view types; filled by scanning the view assemblies.</summary>
    public class MvxViewsContainer : IMvxViewsContainer
    {
        private readonly Dictionary<Type, Type> _viewModelToView = new Dictionary<Type, Type>();
        private readonly Dictionary<Type, Type> _viewToViewModel = new Dictionary<Type, Type>();

        public void Add(Type viewModelType, Type viewType)
        {
            _viewModelToView[viewModelType] = viewType;
            _viewToViewModel[viewType] = viewModelType;
        }

        public void AddAll(IDictionary<Type, Type> viewModelViewLookup)
        {
            foreach (var kv in viewModelViewLookup)
                Add(kv.Key, kv.Value);
        }

        public bool TryGetViewType(Type viewModelType, out Type viewType)
        {
            if (viewModelType != null && _viewModelToView.TryGetValue(viewModelType, out viewType))
                return true;
            if (viewModelType != null && viewModelType.IsGenericType && _viewModelToView.TryGetValue(viewModelType.GetGenericTypeDefinition(), out viewType))
                return true;
            viewType = null;
            return false;
        }

        public Type GetViewModelType(Type viewType)
            => viewType != null && _viewToViewModel.TryGetValue(viewType, out var vm) ? vm : MvxViewModelViewLookup.FindViewModelType(viewType, null);
    }

    /// <summary>Explicitly names the view model a view is for.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class MvxViewForAttribute : Attribute
    {
        public MvxViewForAttribute(Type viewModel)
        {
            ViewModel = viewModel;
        }

        public Type ViewModel { get; }
    }

    /// <summary>Finds the view model of a view: [MvxViewFor], else the ViewModel property type, else by name.</summary>
    public static class MvxViewModelViewLookup
    {
        private static readonly string[] Postfixes = { "View", "Activity", "Fragment", "Page", "ViewController" };

        public static IDictionary<Type, Type> Build(IEnumerable<Assembly> viewAssemblies, IEnumerable<Assembly> viewModelAssemblies)
        {
            var viewModelTypes = (viewModelAssemblies ?? Enumerable.Empty<Assembly>())
                .SelectMany(a => a.ExceptionSafeGetTypes())
                .Where(t => typeof(IMvxViewModel).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface)
                .GroupBy(t => t.Name)
                .ToDictionary(g => g.Key, g => g.First());
            var result = new Dictionary<Type, Type>();
            foreach (var viewType in (viewAssemblies ?? Enumerable.Empty<Assembly>()).SelectMany(a => a.ExceptionSafeGetTypes()))
            {
                if (viewType.IsAbstract || viewType.IsInterface || viewType.ContainsGenericParameters || !typeof(IMvxView).IsAssignableFrom(viewType))
                    continue;
                var vm = FindViewModelType(viewType, viewModelTypes);
                if (vm == null)
                    continue;
                // A view model that gets a second view only logs a warning here, and the view
                // found first is kept. MvvmCross's lookup builder instead throws an MvxException
                // naming the duplicate views.
                if (result.TryGetValue(vm, out var earlier))
                    Logging.MvxLog.Warn($"views: {vm.Name} has more than one view ({earlier.FullName}, {viewType.FullName}); using the first");
                else
                    result[vm] = viewType;
            }
            return result;
        }

        public static Type FindViewModelType(Type viewType, IDictionary<string, Type> viewModelTypesByName)
        {
            if (viewType == null)
                return null;
            var attribute = viewType.GetCustomAttribute<MvxViewForAttribute>(false);
            if (attribute != null)
                return attribute.ViewModel;
            var property = viewType.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.Name == "ViewModel" && typeof(IMvxViewModel).IsAssignableFrom(p.PropertyType)
                            && p.PropertyType != typeof(IMvxViewModel) && !p.PropertyType.IsInterface)
                .OrderBy(p => Depth(viewType, p.DeclaringType))
                .FirstOrDefault();
            if (property != null)
                return property.PropertyType;
            if (viewModelTypesByName != null)
            {
                foreach (var postfix in Postfixes)
                {
                    if (viewType.Name.EndsWith(postfix, StringComparison.Ordinal))
                    {
                        var name = viewType.Name.Substring(0, viewType.Name.Length - postfix.Length) + "ViewModel";
                        if (viewModelTypesByName.TryGetValue(name, out var vm))
                            return vm;
                    }
                }
            }
            return null;
        }

        private static int Depth(Type type, Type declaring)
        {
            var depth = 0;
            for (var t = type; t != null && t != declaring; t = t.BaseType)
                depth++;
            return depth;
        }
    }
}
