using System;
using System.Threading.Tasks;
using Android.OS;
using Android.Text;
using Android.Views;
using AndroidX.Core.Widget;
using MeltaVo.Core.Code.GoSignup.Tabs;
using MeltaVo.Core.Code.GoSignup.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.GoSignup.TabBar;
using MeltaVo.Droid.Source.Utilities;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.DropDowns;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Molecules.MultiLineInputFields;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace MeltaVo.Droid.Code.GoSignup.Tabs
{
    /// <summary>
    /// Work experience page of the sign-up ViewPager; acts as touch listener for its content to
    /// drop focus and close the keyboard.
    /// </summary>
    [MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.goSignupTabBarActivityLockableviewPager, ActivityHostViewModelType = typeof(GoSignupTabBarViewModel))]
    public class WorkExperienceTabFragment : BaseTabFragment<WorkExperienceTabViewModel>, View.IOnTouchListener
    {
        #region - Variables -

        View _rootView;

        // Views
        ListView _listView;
        WorkExperienceListViewAdapter _adapter;
        Container _containerContent;

        bool _loadingNotCompleted;

        #endregion

        #region - Properties -

        public bool LoadingNotCompleted
        {
            get => _loadingNotCompleted;
            set
            {
                _loadingNotCompleted = value;

                if (Activity is GoSignupTabBarActivity tabBarActivity)
                {
                    // Requests or releases the shared blocking loader under this fragment's name;
                    // does nothing if the activity is not the tab bar activity or has no
                    // presenter.
                    tabBarActivity.BlockingLoaderPresenter?.Request(_loadingNotCompleted, nameof(WorkExperienceTabFragment));
                }
            }
        }

        #endregion

        #region - Lifecycle -

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            this.EnsureBindingContextIsSet();

            // Inflate root view
            _rootView = this.BindingInflate(Resource.Layout.fragment_tab_work_experience, null);
            _containerContent = _rootView.FindViewById<Container>(Resource.Id.containerContent);
            _listView = _rootView.FindViewById<ListView>(Resource.Id.listView);

            // Set behaviour
            SetBehaviour();

            // Set data binding
            SetDataBinding();

            // Set scroll
            SetScroll();

            // Set listeners
            SetListeners();

            return _rootView;
        }

        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);

            if (menuVisible == false)
            {
                ShowBottomSheet();
            }

            // Set scroll
            SetScroll();

            // Set listeners
            SetListeners();
        }

        #endregion

        #region - Event Handlers -

        /// <summary>
        /// When user touches the screen
        /// </summary>
        /// <param name="v"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool OnTouch(View v, MotionEvent e)
        {
            // A touch outside the fields ends editing: the focused field is reset, the keyboard
            // hidden and focus moved to the container.
            var currentFocus = Activity?.CurrentFocus;
            if (currentFocus != null)
            {
                // If current focus is multiline input field, directly change the interaction state.
                // The idea is we force the lose of focus. By doing this we prevent quick fire events when multiple changes to input fields are made.
                // eg.: Say we have first name and a last name input field, and user taps on "first name", types in something, then taps on last name, the first 'currentFocus' local variable will refer the the 'first name' input field, but soon after it will be 'last name'.
                if (currentFocus.Parent?.Parent is MultiLineInputField multiLineInputField)
                {
                    // currentFocus is the inner edit text; its grandparent is the
                    // MultiLineInputField, whose state is reset directly.
                    multiLineInputField.InteractionState = MileFen.Core.Enums.MultiLineInputFieldInteractionState.Normal;
                }

                // Hide keyboard
                KeyboardUtilities.HideKeyboard(currentFocus, currentFocus.Context);

                // Request focus on scrollView
                _containerContent.RequestFocus();
            }

            // Returning false leaves the touch unconsumed so scrolling and other views still
            // receive it.
            return false;
        }

        #endregion

        #region - Private Helper Functions -

        /// <summary>
        /// Sets the behaviour
        /// </summary>
        void SetBehaviour()
        {
            // Needs ViewModel and _listView to be set, so it must run after inflation and before
            // SetDataBinding binds to _adapter.
            _adapter = new WorkExperienceListViewAdapter(BindingContext as IMvxAndroidBindingContext,
                                                         ViewModel.InputChangedCommand,
                                                         new MvxAsyncCommand<Tuple<bool, MeltaVo.Core.Code.Go.Common.GoJobOption>>(ExecuteMultiLineInputFieldFocusChanged),
                                                         new MvxAsyncCommand(ExecuteScrollToBottom));

            _listView.Adapter = _adapter;
            _listView.OverScrollMode = OverScrollMode.Never;
        }

        /// <summary>
        /// Sets the data binding
        /// </summary>
        protected void SetDataBinding()
        {
            var bindingSet = this.CreateBindingSet<WorkExperienceTabFragment, WorkExperienceTabViewModel>();

            //ListView
            bindingSet.Bind(_adapter).For(v => v.Experiences).To(vm => vm.Experiences);

            // Loading Not Completed
            bindingSet.Bind(this).For(p => p.LoadingNotCompleted).To(vm => vm.LoaderTask.IsNotCompleted);

            bindingSet.Apply();
        }

        /// <summary>
        /// Sets the scroll
        /// </summary>
        void SetScroll()
        {
            if (_rootView == null)
                return;

            // On invisible
            if (IsMenuVisible == false)
            {
                // Hide keyboard
                var currentFocus = Activity?.CurrentFocus;
                if (currentFocus != null)
                {
                    KeyboardUtilities.HideKeyboard(currentFocus, currentFocus.Context);
                }

                return;
            }

            // On visible
            if (Activity is not GoSignupTabBarActivity tabBarActivity)
                return;

            tabBarActivity.AddScrollEffectToHeaderContent(_rootView);
        }

        /// <summary>
        /// Sets the listeners
        /// </summary>
        void SetListeners()
        {
            if (_containerContent == null)
                return;

            // Cleared first so repeated visibility changes never add the listener twice; hidden
            // pages keep none.
            _containerContent.SetOnTouchListener(null);

            if (IsMenuVisible == false)
                return;

            _containerContent.SetOnTouchListener(this);
        }

        /// <summary>
        /// When multiline input field focus has been changed
        /// </summary>
        /// <param name="tuple"></param>
        async Task ExecuteMultiLineInputFieldFocusChanged(Tuple<bool, MeltaVo.Core.Code.Go.Common.GoJobOption> tuple)
        {
            var focused = tuple.Item1;
            var goJobOption = tuple.Item2;

            // On focused
            if (focused)
            {
                // The bottom sheet is hidden while a field is edited so it does not cover the
                // field or keyboard.
                HideBottomSheet();
                return;
            }

            // On lost focus 
            ShowBottomSheet();
            // The view model is told which job option lost focus; the null-conditional skips the
            // call when no command is set.
            await ViewModel.MultiLineInputFieldFocusLostCommand?.ExecuteAsync(goJobOption);
        }

        /// <summary>
        /// Scrolls to bottom
        /// </summary>
        Task ExecuteScrollToBottom()
        {
            var currentFocus = _rootView.FindFocus();

            // Check if current focus is not edit text input field
            if (currentFocus is AndroidX.AppCompat.Widget.AppCompatEditText)
            {
                return Task.CompletedTask;
            }

            // Check if current focus is not drop down
            if (currentFocus is DropDown dropDown)
            {
                // An open drop down is left in place; a closed one does not block scrolling.
                if (dropDown.IsExpanded)
                {
                    return Task.CompletedTask;
                }
            }

            // On user is not editing, scroll it to bottom
            if (_rootView is NestedScrollView nestedScrollView)
            {
                // Only scrolls when the root view is a NestedScrollView; any other root leaves the
                // position unchanged.
                nestedScrollView?.FullScroll(FocusSearchDirection.Down);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Shows the tab bar activity view
        /// </summary>
        async void ShowBottomSheet()
        {
            if (Activity is not GoSignupTabBarActivity tabBarActivity)
                return;

            // Waits 100 ms before showing the sheet; the activity is captured before the delay.
            await Task.Delay(100);
            tabBarActivity.ShowBottomSheet();
        }

        /// <summary>
        /// Hides the bottom sheet view
        /// </summary>
        void HideBottomSheet()
        {
            if (Activity is not GoSignupTabBarActivity tabBarActivity)
                return;

            tabBarActivity.HideBottomSheet();
        }

        #endregion
    }
}
