// Stands in for MvvmCross's Android fragments (MvvmCross.Platforms.Android.Views.Fragments, .EventSource, .ViewPager):
// MvxFragment(<TViewModel>) on the AndroidX fragment with binding context, DataContext and view model lifecycle,
// EnsureBindingContextIsSet, and the caching fragment-state pager adapter that view-pager presentations fill.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Logging;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Views.Fragments.EventSource;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android.Views.Fragments.EventSource
{
    /// <summary>The AndroidX fragment the MvvmCross fragments derive from.</summary>
    public class MvxEventSourceFragment : Fragment
    {
        /// <summary>
        /// Unlike MvvmCross's MvxEventSourceFragment, which overrides the fragment lifecycle
        /// methods and raises an event around each call, this stub overrides nothing and raises no
        /// events.
        /// </summary>
        public MvxEventSourceFragment()
        {
        }
    }
}

namespace MvvmCross.Platforms.Android.Views.Fragments
{
    public interface IMvxFragmentView : IMvxBindingContextOwner, IMvxView
    {
    }

    public interface IMvxFragmentView<TViewModel> : IMvxFragmentView, IMvxView<TViewModel> where TViewModel : class, IMvxViewModel
    {
    }

    public class MvxFragment : MvxEventSourceFragment, IMvxFragmentView, IMvxLayoutInflaterHolder
    {
        public MvxFragment()
        {
            BindingContext = new MvxAndroidBindingContext(null, this);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get => BindingContext?.DataContext;
            set
            {
                if (BindingContext != null)
                    BindingContext.DataContext = value;
            }
        }

        public virtual IMvxViewModel ViewModel
        {
            get => DataContext as IMvxViewModel;
            set
            {
                DataContext = value;
                OnViewModelSet();
            }
        }

        LayoutInflater IMvxLayoutInflaterHolder.LayoutInflater => Activity?.LayoutInflater ?? (Context == null ? null : LayoutInflater.From(Context));

        public virtual void OnViewModelSet()
        {
        }

        protected virtual Type ViewModelType
        {
            get
            {
                if (Mvx.IoCProvider.TryResolve<IMvxViewsContainer>(out var views))
                {
                    var type = views.GetViewModelType(GetType());
                    if (type != null)
                        return type;
                }
                return MvxViewModelViewLookup.FindViewModelType(GetType(), null);
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (ViewModel == null)
                ViewModel = LoadDefaultViewModel(savedInstanceState);
            ViewModel?.ViewCreated();
        }

        private IMvxViewModel LoadDefaultViewModel(Bundle savedInstanceState)
        {
            var type = ViewModelType;
            if (type == null || type.IsAbstract || type.IsInterface || type.ContainsGenericParameters || !Mvx.IoCProvider.TryResolve<IMvxViewModelLoader>(out var loader))
                return null;
            try
            {
                IMvxBundle savedState = null;
                if (savedInstanceState != null && Mvx.IoCProvider.TryResolve<IMvxSavedStateConverter>(out var converter))
                    savedState = converter.Read(savedInstanceState);
                return loader.LoadViewModel(new MvxViewModelRequest(type), savedState);
            }
            catch (Exception ex)
            {
                MvxLog.Error($"loading the view model of {GetType().Name} failed: {ex}");
                return null;
            }
        }

        public override void OnStart()
        {
            base.OnStart();
            ViewModel?.ViewAppearing();
        }

        public override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppeared();
        }

        public override void OnPause()
        {
            ViewModel?.ViewDisappearing();
            base.OnPause();
        }

        public override void OnStop()
        {
            ViewModel?.ViewDisappeared();
            base.OnStop();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            BindingContext?.ClearAllBindings();
        }

        public override void OnDestroy()
        {
            ViewModel?.ViewDestroy(Activity?.IsFinishing ?? true);
            base.OnDestroy();
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            var viewModel = ViewModel;
            if (viewModel == null || outState == null)
                return;
            var state = new MvxBundle();
            viewModel.SaveState(state);
            if (Mvx.IoCProvider.TryResolve<IMvxSavedStateConverter>(out var converter))
                converter.Write(outState, state);
        }
    }

    public class MvxFragment<TViewModel> : MvxFragment, IMvxFragmentView<TViewModel> where TViewModel : class, IMvxViewModel
    {
        public MvxFragment()
        {
        }

        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }

        protected override Type ViewModelType => typeof(TViewModel);
    }

    public static class MvxFragmentExtensions
    {
        /// <summary>Gives the fragment a binding context that inflates with its activity's inflater and holds its view model.</summary>
        public static void EnsureBindingContextIsSet(this IMvxFragmentView fragment, LayoutInflater inflater = null)
        {
            if (fragment.BindingContext is MvxAndroidBindingContext android)
            {
                if (inflater != null)
                    android.LayoutInflaterHolder = new MvxSimpleLayoutInflaterHolder(inflater);
                if (android.Context == null && fragment is Fragment f)
                    android.Context = f.Activity;
            }
            else if (fragment.BindingContext == null)
            {
                var f = fragment as Fragment;
                fragment.BindingContext = new MvxAndroidBindingContext(f?.Activity,
                    inflater != null ? new MvxSimpleLayoutInflaterHolder(inflater) : fragment as IMvxLayoutInflaterHolder);
            }
            if (fragment.BindingContext.DataContext == null && fragment.ViewModel != null)
                fragment.BindingContext.DataContext = fragment.ViewModel;
        }

        public static string FragmentJavaName(Type fragmentType) => MvxFragmentTypeExtensions.FragmentJavaName(fragmentType);
    }
}

namespace MvvmCross.Platforms.Android.Views.ViewPager
{
    using MvvmCross.Platforms.Android.Views.Fragments;

    /// <summary>One page of a view-pager presentation: title, tag, fragment type and the request of its view model.</summary>
    public class MvxViewPagerFragmentInfo
    {
        public MvxViewPagerFragmentInfo(string title, string tag, Type fragmentType, MvxViewModelRequest request)
        {
            Title = title;
            Tag = tag ?? fragmentType?.FragmentJavaName();
            FragmentType = fragmentType;
            Request = request;
            ViewModelType = request?.ViewModelType;
        }

        public string Title { get; set; }
        public string Tag { get; set; }
        public Type FragmentType { get; set; }
        public Type ViewModelType { get; set; }
        public MvxViewModelRequest Request { get; set; }
        public Fragment CachedFragment { get; set; }
    }

    /// <summary>Pages built from MvxViewPagerFragmentInfo: each page's fragment is created once, with its view model loaded from the request.</summary>
    public class MvxCachingFragmentStatePagerAdapter : FragmentStatePagerAdapter
    {
        public MvxCachingFragmentStatePagerAdapter(Context context, FragmentManager fragmentManager, List<MvxViewPagerFragmentInfo> fragmentsInfo) : base(fragmentManager)
        {
            Context = context;
            FragmentsInfo = fragmentsInfo ?? new List<MvxViewPagerFragmentInfo>();
        }

        protected Context Context { get; }

        public List<MvxViewPagerFragmentInfo> FragmentsInfo { get; }

        public override int Count => FragmentsInfo.Count;

        public override Fragment GetItem(int position)
        {
            var info = FragmentsInfo[position];
            if (info.CachedFragment != null)
                return info.CachedFragment;
            var fragment = (Fragment)Activator.CreateInstance(info.FragmentType);
            if (fragment is IMvxView view && view.ViewModel == null)
                view.ViewModel = LoadViewModel(info.Request);
            info.CachedFragment = fragment;
            return fragment;
        }

        protected virtual IMvxViewModel LoadViewModel(MvxViewModelRequest request)
        {
            if (request is MvxViewModelInstanceRequest instance && instance.ViewModelInstance != null)
                return instance.ViewModelInstance;
            return request != null && Mvx.IoCProvider.TryResolve<IMvxViewModelLoader>(out var loader) ? loader.LoadViewModel(request, null) : null;
        }

        /// <summary>Pages whose info was removed are dropped from the pager; the others keep their position.</summary>
        public override int GetItemPosition(Java.Lang.Object @object)
        {
            var index = FragmentsInfo.FindIndex(f => ReferenceEquals(f.CachedFragment, @object));
            return index >= 0 ? index : PositionNone;
        }

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
            => new Java.Lang.String(FragmentsInfo[position].Title ?? string.Empty);
    }
}
