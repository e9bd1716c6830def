/*
 * Extends the MvvmCross Android presenter for this app's activities and fragments. Showing a
 * view-pager fragment tolerates MvvmCross failures and reports success. The view-pager lookup
 * returns null when the host fragment, its view or the current activity is missing. Showing
 * activities raises OnViewChanged, and closing an activity finishes it only when its view model
 * matches. Fragment transitions adjust the back stack for cacheable fragments and for the home
 * fragment, then pass each step to the current activity when it implements
 * IFragmentInstantiationObservingActivity.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Runtime;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using MvvmCross.Exceptions;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Source.Fragments.Home;

namespace MeltaVo.Droid.Source.Presenter
{    
    /// <summary>
    /// Carries no data; handlers learn only that the shown view changed.
    /// </summary>
    public class ViewChangedEventArgs
    {
        public ViewChangedEventArgs()
        {
            
        }
    }
    
    public class CustomFragmentsPresenter : MvxAndroidViewPresenter, ICustomFragmentsPresenter
    {
        private Type _currentSubViewModel;

        public CustomFragmentsPresenter(IEnumerable<Assembly> androidViewAssemblies) : base(androidViewAssemblies)
        {
        }

        /// <summary>
        /// Raised before a new activity is shown and after a host activity is shown. Handlers run
        /// synchronously on the caller's thread, with this presenter as sender.
        /// </summary>
        public event EventHandler<ViewChangedEventArgs> OnViewChanged;

        private void RaiseViewChanged()
        {            
            OnViewChanged?.Invoke(this, new ViewChangedEventArgs());
        }

        // AndroidFragmentPresenter overrides
        /// <summary>
        /// Needed because the nested fragment may not yet have been loaded.
        /// </summary>
        protected override Task<bool> ShowViewPagerFragment(Type view, MvxViewPagerFragmentPresentationAttribute attribute,
            MvxViewModelRequest request)
        {
            // Only exceptions thrown before the base method returns its task are caught; a task
            // that faults later is returned unchanged. Returning true reports success to the
            // caller, so navigation carries on.
            try
            {
                return base.ShowViewPagerFragment(view, attribute, request);
            }
            catch (MvxException e1)
            {
                LogTrace.TaggedTrace("CustomFragmentsPresenter", $"ShowViewPagerFragment exception. view: {view} attribute: {attribute} attribute.FragmentHostViewType: {attribute?.FragmentHostViewType} attribute.FragmentHostViewType.Name: {attribute?.FragmentHostViewType?.Name}", e1);
                
                // last resort: done return here with an error. For android, we need this "ShowViewPagerFragment fix".
                return Task.FromResult(true);
            }
        }
        
        //--- HANDLING NESTED FRAGMENTS ---    /////////////// 
        
        protected override ViewPager FindViewPagerInFragmentPresentation(MvxViewPagerFragmentPresentationAttribute pagerFragmentAttribute)
        {            
            // Each early null tells the base presenter there is no pager to use. The cases are: no
            // attribute, a named host fragment that is not found or has no view yet, or no current
            // activity.
            if (pagerFragmentAttribute == null)
            {
                return null;
            }

            if (pagerFragmentAttribute.FragmentHostViewType != null)
            {
                var hostFragment = GetFragmentByViewType(pagerFragmentAttribute.FragmentHostViewType);
                
                if (hostFragment == null || hostFragment.View == null) 
                {
                    return null;
                }
            }

            // LATEST FIX FOR SHOWING ERROR ON APP LIFECYCLE: 
            // return null because reference object key still null (object reference not set to an instance of an object)
            // It means that the mCurrentActivity is null? Referring to custom Activities, in code IMvxPresentableActivity<CustomFragmentsPresenter>
            if (CurrentActivity == null)
            {
                // no current activity known - can't do any UI operations now!
                return null;
            }

            return base.FindViewPagerInFragmentPresentation(pagerFragmentAttribute);
        }
        
        ////// SHOW AND CLOSE VIEWS OVERRIDES ///////
        protected override Task<bool> ShowActivity(Type view, MvxActivityPresentationAttribute attribute, 
            MvxViewModelRequest request)
        {
            // Switching main page. Clear navigation history.
            _currentSubViewModel = null;
            
            // Listeners are told before the base presenter starts the activity, whereas
            // ShowHostActivity tells them after.
            RaiseViewChanged();
            return base.ShowActivity(view, attribute, request);
        }
        
        protected override void ShowHostActivity(MvxFragmentPresentationAttribute attribute)
        {
            base.ShowHostActivity(attribute);
            
            RaiseViewChanged();
        }    
        
        protected override Task<bool> ShowFragment(Type view, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            return base.ShowFragment(view, attribute, request);
        }
        
        /// <summary>
        /// History is cleared before any check, so it is reset even when the close is ignored.
        /// </summary>
        protected override Task<bool> CloseActivity(IMvxViewModel viewModel, MvxActivityPresentationAttribute attribute)
        {
            // Closing main page. Clear navigation history.
            ClearLastNavigationHistory();
            
            // With no attribute, nothing is finished, yet true is returned as if the close
            // succeeded.
            if (attribute == null)
            {
                return Task.FromResult(true);
            }

            // An activity is finished only when it is an MvvmCross view whose ViewModel is the one
            // being closed. For example, closing a view model while another screen is on top
            // returns false and leaves both open.
            if (!(CurrentActivity is IMvxView currentView))
            {
                LogTrace.TaggedTrace("CustomFragmentsPresenter", "Ignoring close for viewmodel - rootframe has no current page");
                return Task.FromResult(false);
            }

            if (currentView.ViewModel != viewModel)
            {
                LogTrace.TaggedTrace("CustomFragmentsPresenter", "Ignoring close for viewmodel - rootframe's current page is not the view for the requested viewmodel");
                return Task.FromResult(false);
            }
            
            if (CurrentActivity != null)
            {
                ((Android.App.Activity) CurrentActivity).Finish();
            }
            
            return Task.FromResult(true);
        }

        protected override Task<bool> CloseFragment(IMvxViewModel viewModel, MvxFragmentPresentationAttribute attribute)
        {                        
            ClearLastNavigationHistory();
            
            // A null attribute is reported as closed without asking the base presenter.
            if (attribute == null)
            {
                return Task.FromResult(true);
            }
            
            return base.CloseFragment(viewModel, attribute);
        }

        public void ClearLastNavigationHistory()
        {
            _currentSubViewModel = null;
        }
        
        /// <summary>
        /// Base handling runs first; activities that do not implement the observer interface are
        /// skipped without notice.
        /// </summary>
        protected override void OnFragmentChanged(FragmentTransaction ft, Fragment fragment, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            base.OnFragmentChanged(ft, fragment, attribute, request);

            if (!(CurrentActivity is IFragmentInstantiationObservingActivity fragmentObservingActivity)) return;
            fragmentObservingActivity.OnFragmentChanged(fragment, attribute);
        }
        
        protected override void OnBeforeFragmentChanging(FragmentTransaction ft, Fragment fragment, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            // If a cacheable fragment with the same tag is already visible, it is not added to the
            // back stack again. Showing it again then adds no extra back stack entry.
            if (attribute.IsCacheableFragment)
            {
                var tag = GetFragmentTag(fragment.GetType());
                var presentedFragment = CurrentFragmentManager.FindFragmentByTag(tag);
                if (presentedFragment != null && presentedFragment.IsVisible)
                {
                    attribute.AddToBackStack = false;
                }
            }

            // Showing HomeFragment pops every back stack entry, because a null name with the
            // inclusive flag pops all of them. Android queues the pop rather than running it at
            // once.
            if (fragment.GetType() == typeof(HomeFragment))
            {
                // Clear backstack when opening home.
                if(CurrentFragmentManager.BackStackEntryCount > 0)
                    CurrentFragmentManager.PopBackStack(null, FragmentManager.PopBackStackInclusive);
            }
            
            // The base hook runs before the activity is notified, so the activity sees the
            // attribute after any AddToBackStack change above.
            base.OnBeforeFragmentChanging(ft, fragment, attribute, request);

            if (!(CurrentActivity is IFragmentInstantiationObservingActivity fragmentObservingActivity)) return;
            fragmentObservingActivity.OnBeforeFragmentChanging(fragment, attribute);
        }

        /// <summary>
        /// Tags are the fragment type's Java name. The tag lookup in OnBeforeFragmentChanging
        /// depends on this matching the tag used when the fragment was added.
        /// </summary>
        public string GetFragmentTag(Type fragmentType)
        {
            return fragmentType.FragmentJavaName();
        }

        protected override void OnFragmentChanging(FragmentTransaction ft, Fragment fragment, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            base.OnFragmentChanging(ft, fragment, attribute, request); 
            
            if (!(CurrentActivity is IFragmentInstantiationObservingActivity fragmentObservingActivity)) return;
            fragmentObservingActivity.OnFragmentChanging(fragment, attribute);
        }        
    }

    /// <summary>
    /// Exposes the view-change event, the fragment tag rule and the history reset to code that
    /// holds only the interface.
    /// </summary>
    public interface ICustomFragmentsPresenter
    {
        event EventHandler<ViewChangedEventArgs> OnViewChanged;

        string GetFragmentTag(Type fragmentType);

        void ClearLastNavigationHistory();
    }

    /// <summary>
    /// Implemented by activities that want to follow fragment transitions. The presenter calls each
    /// member only when that activity is CurrentActivity at the time of the call.
    /// </summary>
    public interface IFragmentInstantiationObservingActivity
    {
        void OnBeforeFragmentChanging(Fragment fragment, MvxFragmentPresentationAttribute attribute);

        void OnFragmentChanging(Fragment fragment, MvxFragmentPresentationAttribute attribute);

        void OnFragmentChanged(Fragment fragment, MvxFragmentPresentationAttribute attribute);
    }
}
