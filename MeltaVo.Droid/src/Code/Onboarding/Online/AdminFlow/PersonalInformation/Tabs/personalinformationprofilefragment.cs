/*
 * Shows the profile tab of the personal information pager, a scrollable form whose first-name and
 * BSN fields get Done keys, error texts bound to PersonalInformationProfileSubViewModel and focus
 * clearing on outside touches. Its main extra job is keeping a focused field visible when the soft
 * keyboard opens: SetMenuVisibility attaches a global layout listener to the scroll view only
 * while the pager shows this tab, and OnGlobalLayout reacts to the keyboard going from hidden to
 * shown by bringing the focused field, plus room below it, on screen. The scroll offset reached is
 * remembered and restored when the keyboard opens with neither field focused.
 */
using System;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.View;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MileFen.Core.Common.Models;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.InputFields;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.Tabs;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.PersonalInformation.TabBar;
using Orientation = Android.Widget.Orientation;
using View = Android.Views.View;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.PersonalInformation.Tabs
{
    [MvxViewPagerFragmentPresentation(
        ViewPagerResourceId = Resource.Id.pager,
        ActivityHostViewModelType = typeof(PersonalInformationTabBarViewModel))]
    [Register("meltavo.droid.code.onboarding.online.adminflow.personalinformation.tabs.PersonalInformationProfileFragment")]
    public class PersonalInformationProfileFragment :
        BaseTabFragment
            <PersonalInformationProfileSubViewModel>,
        View.IOnTouchListener,
        ViewTreeObserver.IOnGlobalLayoutListener
    {
        #region FIELDS

        /// <summary>
        /// Keyboard visibility seen on the previous layout pass, so OnGlobalLayout acts only on the
        /// hidden-to-shown change rather than on every layout.
        /// </summary>
        private Boolean _previousKeyboardVisible;
        /// <summary>
        /// Scroll offset saved after the last scroll to a focused field; restored when the keyboard
        /// opens with neither tracked field focused, and 0 (the top) until first set.
        /// </summary>
        private Int32 _currentPos;
        private View _rootView;
        private ScrollView _scrollView;

        /// <summary>
        /// Bound to LoaderTask.IsNotCompleted, so it is true while the view model's loader task
        /// runs; each set forwards the flag, tagged with the sub view model's type name, to the
        /// blocking loader of a hosting PersonalInformationTabBarActivity.
        /// </summary>
        public Boolean LoadingNotCompleted
        {
            get => _loadingNotCompleted;
            set
            {
                _loadingNotCompleted = value;
                if (Activity is PersonalInformationTabBarActivity currentActivity)
                    currentActivity.BlockingLoaderPresenter?.Request(_loadingNotCompleted, nameof(PersonalInformationProfileSubViewModel));
            }
        }

        private Boolean _loadingNotCompleted;

        private InputFieldWithFeedback _inputFieldWithFeedbackTextBsn;
        private InputFieldWithFeedback _inputFieldWithFeedbackTextFirstNameValue;
        private Container _containerFirstName;
        private Container _containerInit;
        private Container _containerLastName;
        private Container _containerBsn;
        private Container _containerNat;
        private Container _containerGender;
        private Container _containerBirth;

        #endregion

        #region IMPLEMENTED

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The binding context is set for the Fragment as the ViewModel is already initialized
            this.EnsureBindingContextIsSet();
            // Retrieve the actual root view to bind with the Fragment
            _rootView = this.BindingInflate(Resource.Layout.fragment_administration_information_tab_profile, null);

            // Restore bindings that are used within this Fragment to manipulate the layout
            _inputFieldWithFeedbackTextFirstNameValue = _rootView.FindViewById<InputFieldWithFeedback>(Resource.Id.AdministrationInfoFirstName);
            _inputFieldWithFeedbackTextBsn = _rootView.FindViewById<InputFieldWithFeedback>(Resource.Id.AdministrationInfoBSN);
            _scrollView = _rootView.FindViewById<ScrollView>(Resource.Id.PersonalInformationProfileScrollView);
            _containerFirstName = _rootView.FindViewById<Container>(Resource.Id.AdministrationInfoFormInputFirstName);
            _containerInit = _rootView.FindViewById<Container>(Resource.Id.AdministrationInfoFormInputInit);
            _containerLastName = _rootView.FindViewById<Container>(Resource.Id.AdministrationInfoFormInputLastname);
            _containerBsn = _rootView.FindViewById<Container>(Resource.Id.AdministrationInfoFormInputBSN);
            _containerNat = _rootView.FindViewById<Container>(Resource.Id.AdministrationInfoFormInputNat);
            _containerGender =
                _rootView.FindViewById<Container>(Resource.Id.AdministrationInfoFormInputGender);
            _containerBirth = _rootView.FindViewById<Container>(Resource.Id.AdministrationInfoFormInputBirth);

            // All three rely on the lookups above; a null from any lookup would make them throw.
            SetBehaviour();
            SetDataBinding();
            SetStyling();

            return _rootView;
        }

        public override void SetMenuVisibility(Boolean menuVisible)
        {
            // Method that is called when the view pager swipes to this fragment. (semi visible)
            base.SetMenuVisibility(menuVisible);
            // The scroll view only exists after OnCreateView, and the pager can call this earlier;
            // returning leaves the listener unregistered until a later call finds the view.
            if (_scrollView?.ViewTreeObserver == null)
            {
                return;
            }

            if (menuVisible)
            {
                // remove first before adding -> prevents adding multiple on same object 
                _scrollView.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
                _scrollView.ViewTreeObserver.AddOnGlobalLayoutListener(this);
            }
            else
            {
                /*
                 When fragment is not visible -> remove keyboard listener. Else it picks up
                 too many changes when the viewPager is being swiped.
                 */
                _scrollView.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
            }
        }

        #endregion

        #region PRIVATE

        /// <summary>
        /// Error texts under the first-name and BSN fields follow FirstNameErrorText and
        /// BSNLabelError; unlike the contact tab, no Done-key commands are bound here.
        /// </summary>
        private void SetDataBinding()
        {
            MvxFluentBindingDescriptionSet
                <PersonalInformationProfileFragment,
                    PersonalInformationProfileSubViewModel> bindingSet =
                this.CreateBindingSet<PersonalInformationProfileFragment,
                PersonalInformationProfileSubViewModel>();

            bindingSet.Bind(_inputFieldWithFeedbackTextFirstNameValue.FeedbackTextField)
                .For(v => v.TextError)
                .To(vm => vm.FirstNameErrorText);

            bindingSet.Bind(_inputFieldWithFeedbackTextBsn.FeedbackTextField)
                .For(v => v.TextError)
                .To(vm => vm.BSNLabelError);
            
            // Locale Loading bindings
            bindingSet.Bind(this)
                .For(v => v.LoadingNotCompleted)
                .To(vm => vm.LoaderTask.IsNotCompleted);

            bindingSet.Apply();
        }

        /// <summary>
        /// Both fields show a Done key, BSN uses number input, and the root view forwards its
        /// touches to OnTouch.
        /// </summary>
        private void SetBehaviour()
        {
            _inputFieldWithFeedbackTextFirstNameValue.KeyboardReturnButtonType = KeyboardReturnButtonType.Done;
            _inputFieldWithFeedbackTextBsn.KeyboardReturnButtonType = KeyboardReturnButtonType.Done;
            _inputFieldWithFeedbackTextBsn.InputType = InputFieldInputType.Number;
            _rootView.SetOnTouchListener(this);
        }

        private void SetStyling()
        {
            // The same spacing (5 for solneria and taldeVex, 10 for yacht) is applied to every listed container.
            // The initials container is looked up but is not given these values.
            OpcoOverrideDimension overrideDimensions = new (
                solneriaDimension: 5,
                taldeVexDimension: 5,
                yachtDimension: 10);
            
            _containerFirstName.Spacing = overrideDimensions;
            _containerLastName.Spacing = overrideDimensions;
            _containerBsn.Spacing = overrideDimensions;
            _containerNat.Spacing = overrideDimensions;
            _containerGender.Spacing = overrideDimensions;
            _containerBirth.Spacing = overrideDimensions;
        }

        #endregion

        #region IMPLEMENTED

        /// <summary>
        /// Only touches that reach the root view arrive here. The else-if means at most one field
        /// loses focus per touch, the first-name field first if both report focus. No validation
        /// runs, unlike the contact tab; returning false leaves the touch unconsumed.
        /// </summary>
        public Boolean OnTouch(View? v, MotionEvent e)
        {
            // If not tapped on inputfield => verify inline errors and unfocus field
            if (v.GetType() != typeof(InputFieldWithFeedback))
            {
                if (_inputFieldWithFeedbackTextFirstNameValue is { InteractionState: InputFieldInteractionState.Focused })
                {
                    _inputFieldWithFeedbackTextFirstNameValue?.ClearFocus();
                }
                else if (_inputFieldWithFeedbackTextBsn is { InteractionState: InputFieldInteractionState.Focused })
                {
                    _inputFieldWithFeedbackTextBsn?.ClearFocus();
                }
            }

            return false;
        }

        /// <summary>
        /// Called on each layout pass of the scroll view's tree while registered, which includes
        /// the passes caused by the keyboard opening and closing.
        /// </summary>
        public void OnGlobalLayout()
        {
            // ViewPager fragment has entered not visible -> disables.
            if (!IsMenuVisible)
            {
                return;
            }
            
            // The fields' EditText views are needed for the inset query below; if any is missing
            // the pass is skipped without updating _previousKeyboardVisible.
            if (_scrollView is null || _inputFieldWithFeedbackTextFirstNameValue?.EditText is null || _inputFieldWithFeedbackTextBsn?.EditText is null)
            {
                return;
            }

            // The IME inset is read from the root window insets of each field's EditText; either
            // one reporting the keyboard counts as shown.
            Boolean isKeyboardVisible =
                ViewCompat.GetRootWindowInsets(_inputFieldWithFeedbackTextFirstNameValue.EditText)!.IsVisible(WindowInsetsCompat.Type.Ime()) ||
                ViewCompat.GetRootWindowInsets(_inputFieldWithFeedbackTextBsn.EditText)!.IsVisible(WindowInsetsCompat.Type.Ime());


            // Acts only on the hidden-to-shown edge: while the keyboard stays open, or when it
            // closes, nothing scrolls.
            if (isKeyboardVisible && !_previousKeyboardVisible)
            {
                if (_inputFieldWithFeedbackTextBsn is { InteractionState: InputFieldInteractionState.Focused })
                {
                    // Asks for a rectangle starting at the field's top-left, as wide as the field
                    // and three field heights tall, to be brought on screen; for a 60-pixel field
                    // that is 180 pixels, so space below the field shows too. ScrollY is then
                    // saved for later restores.
                    Rect test = new Rect(0, 0, (int)_inputFieldWithFeedbackTextBsn.Width, _inputFieldWithFeedbackTextBsn.Height * 3);
                    _inputFieldWithFeedbackTextBsn.RequestRectangleOnScreen(test);
                    _currentPos = _scrollView.ScrollY;
                }
                else if (_inputFieldWithFeedbackTextFirstNameValue is { InteractionState: InputFieldInteractionState.Focused })
                {
                    Rect test = new Rect(0, 0, (int)_inputFieldWithFeedbackTextFirstNameValue.Width,_inputFieldWithFeedbackTextFirstNameValue.Height * 3);
                    _inputFieldWithFeedbackTextFirstNameValue.RequestRectangleOnScreen(test);
                    _currentPos = _scrollView.ScrollY;
                }else
                {
                    // Keyboard opened with neither field focused: return to the offset saved after
                    // the last focused-field scroll, or to the top if none was saved.
                    _scrollView.ScrollTo(0, _currentPos);    
                }

                
            }

            // Stored on every pass that gets this far so the next hidden-to-shown change can be
            // detected.
            _previousKeyboardVisible = isKeyboardVisible;
        }

        #endregion
    }
}
