/*
 * Hosts the postal-code step of the signup tab pager and ties the postal code field's error text
 * to its view model. While this tab is the visible one, it adds the host activity's header scroll
 * effect and attaches a touch listener and a focus handler. Focusing the field hides the host's
 * bottom sheet and scrolls the field into view. Losing focus, or leaving the tab, brings the sheet
 * back. SetMenuVisibility runs these setup steps again each time the tab's visibility changes.
 */
using System;
using System.Threading.Tasks;
using Android.Graphics;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MeltaVo.Core.Code.GoSignup.Tabs;
using MeltaVo.Core.Code.GoSignup.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.GoSignup.TabBar;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.InputFields;

namespace MeltaVo.Droid.Code.GoSignup.Tabs
{
    /// <summary>
    /// Puts this fragment into the pager with the given resource id, inside the activity whose view
    /// model is GoSignupTabBarViewModel.
    /// </summary>
    [MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.goSignupTabBarActivityLockableviewPager, ActivityHostViewModelType = typeof(GoSignupTabBarViewModel))]
    public class RegionSelectionTabFragment : BaseTabFragment<RegionSelectionTabViewModel>, View.IOnTouchListener
    {
        #region - Variables -

        /// <summary>
        /// Null until OnCreateView runs, which is why SetScroll and SetListeners check it:
        /// SetMenuVisibility can be called before the view exists.
        /// </summary>
        View _rootView;

        // Views
        InputFieldWithFeedback _inputFieldWithFeedbackPostalCode;
        Container _containerContent;

        #endregion

        #region - Lifecycle -

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The binding context must exist before BindingInflate and CreateBindingSet are used
            // below.
            this.EnsureBindingContextIsSet();

            // Inflate root view
            _rootView = this.BindingInflate(Resource.Layout.fragment_tab_region_selection, null);
            // These lookups must come before SetBehaviour and SetListeners, which use both views
            // directly.
            _containerContent = _rootView.FindViewById<Container>(Resource.Id.containerContent);
            _inputFieldWithFeedbackPostalCode = _rootView.FindViewById<InputFieldWithFeedback>(Resource.Id.inputFieldWithFeedbackPostalCode);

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

        /// <summary>
        /// The pager calls this when the current tab changes, so the scroll effect and listeners
        /// are re-applied or dropped to match the new visibility.
        /// </summary>
        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);

            if (menuVisible == false)
            {
                // Brings the bottom sheet back if the field still had focus and had hidden it when
                // the user left the tab.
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
            // A touch can arrive before the view model is attached.
            if (ViewModel == null)
                return false;

            // Any touch on the content container resets the field's state to Normal; returning
            // false lets the touch carry on to other handlers.
            ViewModel.PostalCodeInputFieldInteractionState = InputFieldInteractionState.Normal;

            return false;
        }

        #endregion

        #region - Private Helper Functions -

        /// <summary>
        /// Sets the behaviour
        /// </summary>
        void SetBehaviour()
        {
            _inputFieldWithFeedbackPostalCode.AutoCorrect = false;
            _inputFieldWithFeedbackPostalCode.KeyboardReturnButtonType = KeyboardReturnButtonType.Go;
        }

        /// <summary>
        /// Sets the data binding
        /// </summary>
        void SetDataBinding()
        {
            var bindingSet = this.CreateBindingSet<RegionSelectionTabFragment, RegionSelectionTabViewModel>();

            // Input Fields
            bindingSet.Bind(_inputFieldWithFeedbackPostalCode.FeedbackTextField).For(v => v.TextError).To(vm => vm.PostalCodeErrorText);

            // Nothing is bound until Apply is called on the set.
            bindingSet.Apply();
        }

        /// <summary>
        /// Sets the scroll
        /// </summary>
        void SetScroll()
        {
            // Only the visible tab adds its root view to the header scroll effect, so the effect
            // follows the current tab.
            if (IsMenuVisible == false)
                return;

            if (_rootView == null)
                return;

            if (Activity is not GoSignupTabBarActivity tabBarActivity)
                return;

            tabBarActivity.AddScrollEffectToHeaderContent(_rootView);
        }

        /// <summary>
        /// Sets the listeners
        /// </summary>
        void SetListeners()
        {
            if (_rootView == null)
                return;

            // Listeners are detached first so that repeated calls cannot stack handlers; removing
            // a handler that was never added does nothing.
            _containerContent.SetOnTouchListener(null);
            _inputFieldWithFeedbackPostalCode.FocusChanged -= OnInputFieldFocusChanged;

            // A hidden tab stays detached after the reset above.
            if (IsMenuVisible == false)
                return;

            _containerContent.SetOnTouchListener(this);
            _inputFieldWithFeedbackPostalCode.FocusChanged += OnInputFieldFocusChanged;
        }

        /// <summary>
        /// When focus changed on input field
        /// </summary>
        void OnInputFieldFocusChanged(object sender, bool focused)
        {
            // On lost focus
            if (focused == false || _inputFieldWithFeedbackPostalCode == null)
            {
                // A null field is handled the same way as lost focus.
                ShowBottomSheet();
                return;
            }

            HideBottomSheet();

            // The rectangle is in the field's own coordinates and has 10 extra pixels below it.
            // For example, a field 300 wide and 50 high gives (0, 0, 300, 60), so the field and a
            // small margin scroll into view.
            var rect = new Rect(0, 0, (int)_inputFieldWithFeedbackPostalCode.Width, _inputFieldWithFeedbackPostalCode.Height + 10);
            _inputFieldWithFeedbackPostalCode.RequestRectangleOnScreen(rect);
        }

        /// <summary>
        /// Shows the go tab bar activity view
        /// </summary>
        async void ShowBottomSheet()
        {
            if (Activity is not GoSignupTabBarActivity tabBarActivity)
                return;

            // The activity is captured before the 100 ms wait, so the sheet is shown on that
            // activity after the delay.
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
