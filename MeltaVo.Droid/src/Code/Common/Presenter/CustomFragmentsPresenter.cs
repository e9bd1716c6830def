/*
 * MvvmCross presenter that adds back-stack jumps and parent tracking to normal Android navigation.
 * When an activity is shown while another is current, SetParentActivity stores the current
 * activity type and its visible fragment view model types as JSON in the new activity's extras. A
 * later request carrying NavigateToOrPopToPageInStack reads those keys back and, if the target
 * matches a recorded parent, finishes the current activity instead of opening a new one. Before an
 * activity is shown, a visible activity whose view model has ModalAttribute is closed.
 * Clearbackstack requests get task-resetting intent flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

using Android.OS;
using Android.Content;
using Android.App;

using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;

using MvvmCross.Exceptions;
using MvvmCross.ViewModels;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Views;
using MeltaVo.Core.Utils;

using MeltaVo.Core.Code.Common.Modals;
using MeltaVo.Core.Code.Common.TabBar;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.Services.Navigation.Extensions;
using MeltaVo.Droid.Code.Common.Modals;
using MeltaVo.Core.Code.Common.Utils;

namespace MeltaVo.Droid.Code.Common.Presenter
{
    public class CustomFragmentsPresenter : MvxAndroidViewPresenter, ICustomViewPresenter
    {
        #region Fields

        /// <summary>
        /// Gate for LogNavigation; while it is false, the navigation trace lines are not written.
        /// </summary>
        const bool _enableDebugLogging = false;

        /// <summary>
        /// Extras keys written by SetParentActivity and read back by the three GetTypeOf helpers;
        /// writer and reader must use the same key or the pop checks find nothing.
        /// </summary>
        const string _keyParentActivity = "parent_activity";
        const string _keyParentActiveFragmentViewModelType = "parent_fragment";
        const string _keyParentActiveTabBarFragmentViewModelType = "parent_tabbar_fragment";

        #endregion

        #region Properties

        /// <summary>
        /// View model of the current activity, or null when there is no activity or it is not an
        /// MvxActivity.
        /// </summary>
        public IMvxViewModel CurrentViewModel
        {
            get
            {
                var mvxActivity = GetCurrentActivity() as MvxActivity;

                if (mvxActivity != null)
                    return mvxActivity.ViewModel;

                return null;
            }
        }

        /// <summary>
        /// Raised with null event args from ShowActivity before the base show and from
        /// ShowHostActivity after it.
        /// </summary>
        public event EventHandler OnViewChanged;

        /// <summary>
        /// With no tracked activity this reports true, so the app counts as being at its root;
        /// otherwise it reports whether the current activity is the first in its task.
        /// </summary>
        public bool IsRootPageVisible
        {
            get
            {
                var currentActivity = GetCurrentActivity();

                if (currentActivity == null)
                {
                    return true;
                }

                return currentActivity.IsTaskRoot;
            }
        }

        #endregion

        #region Constructors

        public CustomFragmentsPresenter(IEnumerable<Assembly> androidViewAssemblies)
            : base(androidViewAssemblies)
        {
        }

        #endregion

        #region ICustomViewPresenter implementation

        /// <summary>
        /// Only the presence of the NavigateToOrPopToPageInStack key matters, not its value; all
        /// other requests take the normal MvvmCross path.
        /// </summary>
        public override Task<bool> Show(MvxViewModelRequest request)
        {
            LogNavigation($"^^^^^^^^^^^^^^^^^^^Show: {request.ViewModelType}");

            if (request.PresentationValues != null
                && request.PresentationValues.ContainsKey("NavigateToOrPopToPageInStack"))
            {
                return ShowOrFinishCurrentActivity(request);
            }
            else
            {
                return base.Show(request);
            }
        }

        /// <summary>
        /// Returns false when it pops by finishing the current activity and true after falling back
        /// to a normal show. It compares the requested view model type with types recorded in the
        /// current activity's extras, in order: parent activity, parent tab-bar view model, then
        /// the active tab or fragment view model; the first match wins.
        /// </summary>
        Task<bool> ShowOrFinishCurrentActivity(MvxViewModelRequest request)
        {
            var currentActivity = GetCurrentActivity();

            // Without a view model type none of the checks can match, so the request goes straight
            // to the fallback show.
            if (request.ViewModelType != null)
            {
                // Scenario 1) PopToPage p1
                // current = CA -> VM:Parent -> VM:Current -> FA
                // target  = CA -> VM:Parent
                //  lets just close current activity
                Type typeOfParent = GetTypeOfParentFromCurrentActivity(currentActivity);
                if (typeOfParent != null && typeOfParent == request.ViewModelType)
                {
                    LogNavigation($"^^^^^^^^^^^^^^^^^^^Show: just close current activity scenario 1");

                    currentActivity?.Finish();
                    // False tells the caller nothing new was shown; finishing reveals the parent
                    // that is already underneath.
                    return Task.FromResult(false);
                }

                // Scenario 2)
                // current = CA -> VM:TabBarCollectionViewModel [0] TabBarViewModel -> VM:TabRequestsListViewModel[0] -> VM:RequestDetailConfirmViewModel
                // target  = CA -> VM:TabBarCollectionViewModel [0] TabBarViewModel
                //  lets just close current activity
                Type typeOfParentTabBarFragment = GetTypeOfParentTabBarFragmentViewModelFromCurrentActivity(currentActivity);
                if (typeOfParentTabBarFragment != null && typeOfParentTabBarFragment == request.ViewModelType)
                {
                    LogNavigation($"^^^^^^^^^^^^^^^^^^^Show: just close current activity scenario 2");

                    currentActivity?.Finish();
                    return Task.FromResult(false);
                }

                // Scenario 3)
                // current = CA -> VM:Parent -> VM:TabBarCollectionViewModel [0] TabBarViewModel -> VM:TabRequestsListViewModel[0] -> VM:RequestDetailConfirmViewModel
                // target  = CA -> VM:Parent -> VM:TabBarCollectionViewModel
                //  lets just close current activity
                Type typeOfParentFragment = GetTypeOfParentFragmentViewModelFromCurrentActivity(currentActivity);
                if (typeOfParentFragment != null && typeOfParentFragment == request.ViewModelType)
                {
                    LogNavigation($"^^^^^^^^^^^^^^^^^^^Show: just close current activity scenario 3");

                    currentActivity?.Finish();
                    return Task.FromResult(false);
                }
            }

            // Scenario 4)  In other cases just base.Show
            base.Show(request);
            // The slide animation goes through the activity captured before the show began.
            currentActivity?.OverridePendingTransition(MileFen.Droid.Resource.Animation.slide_in, MileFen.Droid.Resource.Animation.slide_out);
            return Task.FromResult(true);
        }

        /// <summary>
        /// Listeners hear the change first, then any visible modal is closed and given 400 ms to
        /// leave, and only then is the activity started, either through the pop logic or after
        /// SetParentActivity has stamped the parent into the attribute's extras.
        /// </summary>
        protected override async Task<bool> ShowActivity(Type view, MvxActivityPresentationAttribute attribute, MvxViewModelRequest request)
        {
            LogNavigation($"^^^^^^^^^^^^^^^^^^^ShowActivity: {attribute.ViewModelType}");
            RaiseViewChanged();

            await HideVisibleModalsBeforeShowingActivity();

            bool result = false;
            if (request.PresentationValues != null
                && request.PresentationValues.ContainsKey("NavigateToOrPopToPageInStack"))
            {
                // The pop path calls SetParentActivity itself when it falls back to starting an
                // activity, so it returns here before the call below.
                result = await ShowActivityOrFinishCurrentActivity(view, attribute, request);
                return result;
            }

            SetParentActivity(attribute);
            result = await base.ShowActivity(view, attribute, request);
            return result;
        }

        /// <summary>
        /// Compares the activity type being opened with the recorded parent activity type: with
        /// page B opened from A, a request for A finishes B and returns false, while a request for
        /// C stamps B as C's parent and starts C.
        /// </summary>
        async Task<bool> ShowActivityOrFinishCurrentActivity(Type activityTypeToNavigateTo, MvxActivityPresentationAttribute attribute, MvxViewModelRequest request)
        {
            var currentActivity = GetCurrentActivity();

            Type typeOfParent = GetTypeOfParentFromCurrentActivity(currentActivity);
            if (typeOfParent != null && typeOfParent == activityTypeToNavigateTo)
            {
                currentActivity?.OverridePendingTransition(MileFen.Droid.Resource.Animation.slide_in, MileFen.Droid.Resource.Animation.slide_out);
                // delayed to be in the ui thread again to prevent a race condition with the transition animation
                // without delay currentActivity sometimes returns null and the logic skips to the base implementation which only finishes the current activity
                await Task.Delay(100);
                currentActivity.Finish(); // activity stack was reset to activityTypeToNavigateTo, because of newTask flag in the strategy
                return false;
            }

            SetParentActivity(attribute);
            //can also start new activities here, even if the one we want to jump to, is not alive anymore
            var result = false;
            result = await base.ShowActivity(activityTypeToNavigateTo, attribute, request);
            // The animation is set on the activity that was current before the new one started,
            // once the base start has completed.
            currentActivity?.OverridePendingTransition(MileFen.Droid.Resource.Animation.slide_in, MileFen.Droid.Resource.Animation.slide_out);
            return result;
        }

        protected override void ShowHostActivity(MvxFragmentPresentationAttribute attribute)
        {
            LogNavigation($"^^^^^^^^^^^^^^^^^^^ShowHostActivity: {attribute.ViewModelType}");

            base.ShowHostActivity(attribute);
            RaiseViewChanged();
        }

        /// <summary>
        /// An MvxException from the base is logged with the view and its host type and then
        /// swallowed; the call still reports true. Other exception types still propagate.
        /// </summary>
        protected override Task<bool> ShowViewPagerFragment(Type view, MvxViewPagerFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            try
            {
                return base.ShowViewPagerFragment(view, attribute, request);
            }
            catch (MvxException e)
            {
                string tag = "CustomFragmentsPresenter";
                LogTrace.TaggedTrace(tag, $"ShowViewPagerFragment exception. view: {view} attribute: {attribute} attribute.FragmentHostViewType: {attribute?.FragmentHostViewType} attribute.FragmentHostViewType.Name: {attribute?.FragmentHostViewType?.Name}", e);

                return Task.FromResult(true);
            }
        }

        /// <summary>
        /// Only the presence of the Clearbackstack key matters. SetFlags replaces any flags the
        /// base set, and ClearTask with NewTask starts the target as the only activity in a fresh
        /// task.
        /// </summary>
        protected override Intent CreateIntentForRequest(MvxViewModelRequest request)
        {
            var intent = base.CreateIntentForRequest(request);

            LogNavigation($"^^^^^^^^^^^^^^^^^^^CreateIntentForRequest: {intent}");

            if (request.PresentationValues != null
                && request.PresentationValues.ContainsKey("Clearbackstack"))
            {
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.ClearTask | ActivityFlags.NewTask);
            }

            return intent;
        }

        /// <summary>
        /// Finishes the current activity only when it is an MvvmCross view whose view model has the
        /// same runtime type as the one being closed; otherwise it logs and returns false so the
        /// caller learns nothing was closed.
        /// </summary>
        protected override Task<bool> CloseActivity(IMvxViewModel viewModel, MvxActivityPresentationAttribute attribute)
        {
            LogNavigation($"^^^^^^^^^^^^^^^^^^^CloseActivity: {viewModel.GetType()}");

            // A null attribute returns success without finishing anything.
            if (attribute == null)
                return Task.FromResult(true);

            var currentActivity = GetCurrentActivity();
            var mvxView = currentActivity as IMvxView;

            if (mvxView == null)
            {
                LogTrace.TaggedTrace("CustomFragmentsPresenter", "Ignoring close for viewmodel - rootframe has no current page");
                return Task.FromResult(false);
            }

            if (mvxView.ViewModel?.GetType() != viewModel?.GetType())
            {
                string tag = "CustomFragmentsPresenter";
                LogTrace.TaggedTrace(tag, $"Ignoring close for viewmodel {viewModel?.GetType()}- rootframe's current page is not the view for the requested viewmodel {mvxView.ViewModel?.GetType()}");
                return Task.FromResult(false);
            }

            currentActivity?.Finish();
            return Task.FromResult(true);
        }

        protected override Task<bool> ShowFragment(Type view, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            LogNavigation($"^^^^^^^^^^^^^^^^^^^ShowFragment: {view}");

            return base.ShowFragment(view, attribute, request);
        }

        protected override void OnBeforeFragmentChanging(AndroidX.Fragment.App.FragmentTransaction ft, AndroidX.Fragment.App.Fragment fragment, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            LogNavigation($"^^^^^^^^^^^^^^^^^^^OnBeforeFragmentChanging: {fragment.GetType()}");

            // Looks up an existing instance by the fragment's Java class name; if one is already
            // visible, this transaction is kept off the back stack.
            if (attribute.IsCacheableFragment)
            {
                var tag = MvxFragmentExtensions.FragmentJavaName(fragment.GetType());

                var visibleFragment = CurrentFragmentManager.FindFragmentByTag(tag);

                // When rotating the screen:
                // There are cached fragments from the last backstack, their AddToBackStack flag must be false, otherwise they will create an infinite loop
                // see http://stackoverflow.com/questions/13591048/infinite-loop-after-rotate-while-adding-fragment-to-backstack
                if (visibleFragment != null && visibleFragment.IsVisible)
                {
                    attribute.AddToBackStack = false;
                }
            }

            base.OnBeforeFragmentChanging(ft, fragment, attribute, request);
        }

        protected override Task<bool> CloseViewPagerFragment(IMvxViewModel viewModel, MvxViewPagerFragmentPresentationAttribute attribute)
        {
            LogNavigation($"^^^^^^^^^^^^^^^^^^^CloseViewPagerFragment: {viewModel.GetType()}");

            return base.CloseViewPagerFragment(viewModel, attribute);
        }

        /// <summary>
        /// A null attribute is treated as already closed and is not logged.
        /// </summary>
        protected override Task<bool> CloseFragment(IMvxViewModel viewModel, MvxFragmentPresentationAttribute attribute)
        {
            if (attribute == null)
                return Task.FromResult(true);

            LogNavigation($"^^^^^^^^^^^^^^^^^^^CloseFragment: {viewModel.GetType()}");

            return base.CloseFragment(viewModel, attribute);
        }

        /// <summary>
        /// Any exception from the base lookup is logged and turned into null, so callers get null
        /// instead of an exception when no ViewPager is found.
        /// </summary>
        protected override ViewPager FindViewPagerInFragmentPresentation(MvxViewPagerFragmentPresentationAttribute pagerFragmentAttribute)
        {
            try
            {
                return base.FindViewPagerInFragmentPresentation(pagerFragmentAttribute);
            }
            catch (Exception ex)
            {
                LogTrace.TaggedTrace("CustomFragmentsPresenter", "FindViewPagerInFragmentPresentation exception", ex);
                return null;
            }
        }

        #endregion ICustomViewPresenter implementation

        #region Helper

        /// <summary>
        /// Only an MvxActivity whose view model type carries ModalAttribute is closed. A new empty
        /// attribute is passed so CloseActivity does not take its null-attribute early return, and
        /// the 400 ms wait lets the modal finish before the next activity starts.
        /// </summary>
        async Task HideVisibleModalsBeforeShowingActivity()
        {
            var currentActivity = GetCurrentActivity();

            var mvxActivity = currentActivity as MvxActivity;
            if (mvxActivity != null)
            {
                bool containsModalAttribrute = mvxActivity.ViewModel?.GetType().ContainsAttribute(typeof(ModalAttribute)) ?? false;
                LogNavigation($"^^^^^^^^^^^^^^^^^^^HideVisibleModalsBeforeShowingActivity: {mvxActivity.GetType()} contains Modal Attribute: {containsModalAttribrute}");

                if (containsModalAttribrute)
                {
                    await CloseActivity(mvxActivity.ViewModel, new MvxActivityPresentationAttribute());
                    await Task.Delay(400);
                }
            }
        }

        /// <summary>
        /// Fills attribute.Extras, which the GetTypeOf helpers later read from the new activity's
        /// intent. The fragment keys are removed first so no entry from an earlier parent survives.
        /// Then each MvxFragment with a view model and IsMenuVisible true is recorded: a
        /// BaseTabBarViewModel sets the tab-bar key and, when CurrentIndex is in range, the
        /// fragment key with its current tab; any other fragment sets the fragment key. With
        /// several matches, the last fragment in the list wins for each key.
        /// </summary>
        void SetParentActivity(MvxActivityPresentationAttribute attribute)
        {
            var currentActivity = GetCurrentActivity();

            if (currentActivity == null)
            {
                return;
            }

            // set parent activity in the forthcoming presentation values
            if (attribute?.Extras == null)
            {
                attribute.Extras = new Bundle();
            }

            var bundle = attribute.Extras;

            if (bundle != null)
            {
                var parentType = currentActivity.GetType();
                // The Type is stored as a JSON string so it fits in a Bundle and can be turned
                // back into a Type by the readers.
                bundle.PutString(_keyParentActivity, Newtonsoft.Json.JsonConvert.SerializeObject(parentType));

                bundle.Remove(_keyParentActiveTabBarFragmentViewModelType);
                bundle.Remove(_keyParentActiveFragmentViewModelType);

                try
                {
                    var appCompatActivity = currentActivity as AppCompatActivity;
                    if (appCompatActivity != null)
                    {
                        if (appCompatActivity.SupportFragmentManager.Fragments?.Count > 0)
                        {
                            foreach (var f in appCompatActivity.SupportFragmentManager.Fragments)
                            {
                                var fragment = f as MvxFragment;
                                if (fragment != null)
                                {
                                    if (fragment.ViewModel != null)
                                    {
                                        if (fragment.IsMenuVisible)
                                        {
                                            var vmType = fragment.ViewModel.GetType();
                                            var tabBarFragment = fragment.ViewModel as BaseTabBarViewModel;
                                            if (tabBarFragment != null)
                                            {
                                                bundle.PutString(_keyParentActiveTabBarFragmentViewModelType, Newtonsoft.Json.JsonConvert.SerializeObject(vmType));

                                                // Guards the index: with 3 tabs, CurrentIndex 2 is
                                                // recorded, while 3 skips the fragment key and
                                                // leaves only the tab-bar key.
                                                if (tabBarFragment.Tabs.Count > tabBarFragment.CurrentIndex)
                                                {
                                                    var currentTabType = tabBarFragment.Tabs[tabBarFragment.CurrentIndex];
                                                    bundle.PutString(_keyParentActiveFragmentViewModelType, Newtonsoft.Json.JsonConvert.SerializeObject(currentTabType));
                                                }
                                            }
                                            else
                                            {
                                                bundle.PutString(_keyParentActiveFragmentViewModelType, Newtonsoft.Json.JsonConvert.SerializeObject(vmType));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // A failure while walking fragments is only logged; the parent activity key
                    // written above stays in place.
                    LogTrace.TaggedTrace("CustomFragmentsPresenter", "SetParentActivity exception", ex);
                }
            }
        }

        /// <summary>
        /// Returns null when the activity, intent or extras are missing, the key is absent or the
        /// stored string is empty; otherwise it turns the JSON back into a Type. The two helpers
        /// below follow the same steps for the tab-bar and fragment keys.
        /// </summary>
        Type GetTypeOfParentFromCurrentActivity(Activity currentActivity)
        {
            var intent = currentActivity?.Intent;
            var bundle = intent?.Extras;

            if (bundle != null
                && !bundle.IsEmpty
                && bundle.ContainsKey(_keyParentActivity))
            {
                var parentTypeString = bundle.GetString(_keyParentActivity);

                if (!string.IsNullOrEmpty(parentTypeString))
                {
                    var parentType = Newtonsoft.Json.JsonConvert.DeserializeObject<Type>(parentTypeString);
                    return parentType;
                }
            }

            return null;
        }

        Type GetTypeOfParentTabBarFragmentViewModelFromCurrentActivity(Activity currentActivity)
        {
            var intent = currentActivity?.Intent;
            var bundle = intent?.Extras;

            if (bundle != null
                && !bundle.IsEmpty
                && bundle.ContainsKey(_keyParentActiveTabBarFragmentViewModelType))
            {
                var parentViewModelString = bundle.GetString(_keyParentActiveTabBarFragmentViewModelType);

                if (!string.IsNullOrEmpty(parentViewModelString))
                {
                    var parentViewModelType = Newtonsoft.Json.JsonConvert.DeserializeObject<Type>(parentViewModelString);
                    return parentViewModelType;
                }
            }

            return null;
        }

        Type GetTypeOfParentFragmentViewModelFromCurrentActivity(Activity currentActivity)
        {
            var intent = currentActivity?.Intent;
            var bundle = intent?.Extras;

            if (bundle != null
                && !bundle.IsEmpty
                && bundle.ContainsKey(_keyParentActiveFragmentViewModelType))
            {
                var parentViewModelString = bundle.GetString(_keyParentActiveFragmentViewModelType);

                if (!string.IsNullOrEmpty(parentViewModelString))
                {
                    var parentViewModelType = Newtonsoft.Json.JsonConvert.DeserializeObject<Type>(parentViewModelString);
                    return parentViewModelType;
                }
            }

            return null;
        }

        /// <summary>
        /// Uses MAUI's Platform.CurrentActivity when that activity derives from either modal base
        /// class, and the presenter's own CurrentActivity otherwise.
        /// </summary>
        Activity GetCurrentActivity()
        {
            bool isBaseSinglePageModalActivity = ClassUtils.IsSubclassOfRawGeneric(typeof(BaseSinglePageModalActivity<>), Microsoft.Maui.ApplicationModel.Platform.CurrentActivity?.GetType());
            bool isBaseMultiPageModalActivity = ClassUtils.IsSubclassOfRawGeneric(typeof(BaseMultiPageModalActivity<>), Microsoft.Maui.ApplicationModel.Platform.CurrentActivity?.GetType());

            if (isBaseSinglePageModalActivity || isBaseMultiPageModalActivity)
            {
                return Microsoft.Maui.ApplicationModel.Platform.CurrentActivity;
            }

            return CurrentActivity;
        }

        void RaiseViewChanged()
        {
            OnViewChanged?.Invoke(this, null);
        }

        /// <summary>
        /// Writes under the PreNavigationStartupService tag, and only when _enableDebugLogging is
        /// true.
        /// </summary>
        void LogNavigation(string valueToLog)
        {
            if (_enableDebugLogging)
            {
                LogTrace.TaggedTrace("PreNavigationStartupService", valueToLog);
            }
        }
        #endregion
    }
}
