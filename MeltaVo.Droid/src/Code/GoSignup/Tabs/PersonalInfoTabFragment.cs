/*
 * Runs the personal-info page of the sign-up pager: first name, initials, preposition, surname and
 * date of birth. The keyboard return key moves focus along the text fields in that order, and the
 * bound view model error texts appear under three of them. While the page is visible, a global
 * layout listener notices when the keyboard appears for a focused field. It then hides the host
 * activity's bottom sheet and scrolls that field into view. When no field is focused, it shows the
 * sheet again. The listener and the touch and return-key handlers are attached only while the page
 * is visible, and SetListeners rebuilds them on each visibility change.
 */
using System.Linq.Expressions;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using AndroidX.Core.View;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MileFen.Core.Definitions.Atoms.FeedbackTextFields;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.DatePickers;
using MileFen.Droid.Source.Molecules.InputFields;
using MeltaVo.Core.Code.GoSignup.Tabs;
using MeltaVo.Core.Code.GoSignup.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.GoSignup.TabBar;

namespace MeltaVo.Droid.Code.GoSignup.Tabs
{
    [MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.goSignupTabBarActivityLockableviewPager, ActivityHostViewModelType = typeof(GoSignupTabBarViewModel))]
    public class PersonalInfoTabFragment : BaseTabFragment<PersonalInfoTabViewModel>, ViewTreeObserver.IOnGlobalLayoutListener, View.IOnTouchListener
    {
        /// <summary>
        /// Keyboard visibility from the previous layout pass while a field was focused. The
        /// hide-and-scroll step runs only on a false-to-true change, not on every layout pass.
        /// </summary>
        private bool _previousKeyboardVisible;
        /// <summary>
        /// Root scroll position saved just before a focused field is scrolled into view. It is the
        /// target of ScrollTo in OnGlobalLayout.
        /// </summary>
        private int _currentPos;

        private View _rootView;
        private Container _containerContent;
        private InputFieldWithFeedback _inputFieldWithFeedbackFirstName;
        private InputFieldWithFeedback _inputFieldWithFeedbackInitials;
        private InputFieldWithFeedback _inputFieldWithFeedbackPreposition;
        private InputFieldWithFeedback _inputFieldWithFeedbackSurname;
        private DatePicker _datePickerDateOfBirth;
        private bool _loadingNotCompleted;

        /// <summary>
        /// Bound to LoaderTask.IsNotCompleted and forwarded to the activity's blocking loader. Here
        /// the tag is the fragment's type name, not the view model's.
        /// </summary>
        public bool LoadingNotCompleted
        {
            get => _loadingNotCompleted;
            set
            {
                _loadingNotCompleted = value;

                if (Activity is GoSignupTabBarActivity goSignupTabBarActivity)
                {
                    goSignupTabBarActivity.BlockingLoaderPresenter?.Request(_loadingNotCompleted, nameof(PersonalInfoTabFragment));
                }
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Must precede BindingInflate so the layout's bindings have a context.
            this.EnsureBindingContextIsSet();

            _rootView = this.BindingInflate(Resource.Layout.view_personalinfo_tab, null);

            _containerContent = _rootView.FindViewById<Container>(Resource.Id.container_content);
            _inputFieldWithFeedbackFirstName = _rootView.FindViewById<InputFieldWithFeedback>(Resource.Id.inputFieldWithFeedbackFirstName);
            _inputFieldWithFeedbackInitials = _rootView.FindViewById<InputFieldWithFeedback>(Resource.Id.inputFieldWithFeedbackInitials);
            _inputFieldWithFeedbackPreposition = _rootView.FindViewById<InputFieldWithFeedback>(Resource.Id.inputFieldWithFeedbackPreposition);
            _inputFieldWithFeedbackSurname = _rootView.FindViewById<InputFieldWithFeedback>(Resource.Id.inputFieldWithFeedbackSurname);
            _datePickerDateOfBirth = _rootView.FindViewById<DatePicker>(Resource.Id.datePickerDateOfBirth);

            // Configures the fields before bindings and listeners are attached to them.
            SetBehaviour();
            SetDataBinding();
            SetScroll();
            SetListeners();

            return _rootView;
        }

        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);

            // Leaving the page requests the bottom sheet that OnGlobalLayout may have hidden for
            // the keyboard.
            if (!menuVisible)
            {
                ShowBottomSheet();
            }

            SetScroll();
            SetListeners();
        }

        /// <summary>
        /// A touch on the content container clears focus from the focused text field, if any.
        /// Returning false lets the touch continue.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            GetActive()?.ClearFocus();

            return false;
        }

        private void SetBehaviour()
        {
            // The first three fields show Next, matching the focus chain in
            // OnKeyboardReturnButtonClicked. Surname shows Done and has no handler.
            _inputFieldWithFeedbackFirstName.KeyboardReturnButtonType = KeyboardReturnButtonType.Next;
            _inputFieldWithFeedbackInitials.KeyboardReturnButtonType = KeyboardReturnButtonType.Next;
            _inputFieldWithFeedbackPreposition.KeyboardReturnButtonType = KeyboardReturnButtonType.Next;
            _inputFieldWithFeedbackSurname.KeyboardReturnButtonType = KeyboardReturnButtonType.Done;
            // When the date picker requests focus, OnDatePickerDateOfBirthFocusRequested drops
            // focus from the text field.
            _datePickerDateOfBirth.FocusRequested = OnDatePickerDateOfBirthFocusRequested;

            _inputFieldWithFeedbackInitials.AutoCorrect = false;
        }

        private void SetDataBinding()
        {
            var set = this.CreateBindingSet<PersonalInfoTabFragment, PersonalInfoTabViewModel>();

            // Only first name, initials and surname get error text; preposition has none bound.
            set.Bind(_inputFieldWithFeedbackFirstName.FeedbackTextField).For(f => f.TextError).To(vm => vm.FirstNameErrorText);
            set.Bind(_inputFieldWithFeedbackInitials.FeedbackTextField).For(f => f.TextError).To(vm => vm.InitialsErrorText);
            set.Bind(_inputFieldWithFeedbackSurname.FeedbackTextField).For(f => f.TextError).To(vm => vm.SurnameErrorText);

            set.Bind(this).For(p => p.LoadingNotCompleted).To(vm => vm.LoaderTask.IsNotCompleted);

            set.Apply();
        }

        private void SetScroll()
        {
            if (!IsMenuVisible || _rootView == null)
            {
                return;
            }

            if (Activity is GoSignupTabBarActivity goSignupTabBarActivity)
            {
                goSignupTabBarActivity.AddScrollEffectToHeaderContent(_rootView);
            }
        }

        /// <summary>
        /// Removes the layout listener, the touch listener and the three return-key handlers, then
        /// adds them back only while visible. Calls on every visibility change therefore leave
        /// exactly one set attached to the visible page and none to hidden pages.
        /// </summary>
        private void SetListeners()
        {
            if (_rootView is null)
            {
                return;
            }

            _rootView.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
            _containerContent.SetOnTouchListener(null);
            _inputFieldWithFeedbackFirstName.KeyboardReturnButtonClicked -= OnKeyboardReturnButtonClicked;
            _inputFieldWithFeedbackInitials.KeyboardReturnButtonClicked -= OnKeyboardReturnButtonClicked;
            _inputFieldWithFeedbackPreposition.KeyboardReturnButtonClicked -= OnKeyboardReturnButtonClicked;

            if (IsMenuVisible)
            {
                _rootView.ViewTreeObserver.AddOnGlobalLayoutListener(this);
                _containerContent.SetOnTouchListener(this);
                _inputFieldWithFeedbackFirstName.KeyboardReturnButtonClicked += OnKeyboardReturnButtonClicked;
                _inputFieldWithFeedbackInitials.KeyboardReturnButtonClicked += OnKeyboardReturnButtonClicked;
                _inputFieldWithFeedbackPreposition.KeyboardReturnButtonClicked += OnKeyboardReturnButtonClicked;
            }
        }

        /// <summary>
        /// Runs on every layout pass of the root view's tree while registered. With no focused
        /// field, it clears the keyboard flag and requests the bottom sheet. With a focused field,
        /// it reads keyboard (IME) visibility from the field's window insets. Only when that is
        /// true and was false on the last pass does it hide the sheet, save the scroll position and
        /// request the field plus 20 px below it. For a field 200 px tall, the rectangle is (0, 0,
        /// width, 220).
        /// </summary>
        public void OnGlobalLayout()
        {
            if (!IsMenuVisible || _rootView is null)
                return;

            var activeInputField = GetActive();

            if (activeInputField is not null)
            {
                bool isKeyboardVisible = ViewCompat.GetRootWindowInsets(activeInputField.EditText).IsVisible(WindowInsetsCompat.Type.Ime());

                if (isKeyboardVisible && _previousKeyboardVisible == false)
                {
                    HideBottomSheet();

                    if (activeInputField.InteractionState == InputFieldInteractionState.Focused)
                    {
                        _currentPos = _rootView.ScrollY;
                        Rect scrollBounds = new Rect(0, 0, (int)activeInputField.Width, (int)(activeInputField.Height + 20f));
                        activeInputField.RequestRectangleOnScreen(scrollBounds);
                    }
                    else
                    {
                        _rootView.ScrollTo(0, _currentPos);
                    }
                }
                // Updated while a field is focused; with no focused field it is reset to false.
                _previousKeyboardVisible = isKeyboardVisible;
            }
            else
            {
                _previousKeyboardVisible = false;
                ShowBottomSheet();
            }
        }

        /// <summary>
        /// Checks the fields in screen order and returns the first in the Focused state. It returns
        /// null when none is focused; the date picker is never returned.
        /// </summary>
        private InputFieldWithFeedback GetActive()
        {
            if (_inputFieldWithFeedbackFirstName.InteractionState == InputFieldInteractionState.Focused)
            {
                return _inputFieldWithFeedbackFirstName;
            }
            else if (_inputFieldWithFeedbackInitials.InteractionState == InputFieldInteractionState.Focused)
            {
                return _inputFieldWithFeedbackInitials;
            }
            else if (_inputFieldWithFeedbackPreposition.InteractionState == InputFieldInteractionState.Focused)
            {
                return _inputFieldWithFeedbackPreposition;
            }
            else if (_inputFieldWithFeedbackSurname.InteractionState == InputFieldInteractionState.Focused)
            {
                return _inputFieldWithFeedbackSurname;
            }
            else
                return null;
        }

        /// <summary>
        /// Matches the sender by reference and moves focus to the next field. Surname is not
        /// subscribed, and any other sender is ignored.
        /// </summary>
        private void OnKeyboardReturnButtonClicked(object sender, EventArgs e)
        {
            if (sender == _inputFieldWithFeedbackFirstName)
            {
                _inputFieldWithFeedbackInitials.RequestFocus();
            }
            else if (sender == _inputFieldWithFeedbackInitials)
            {
                _inputFieldWithFeedbackPreposition.RequestFocus();
            }
            else if (sender == _inputFieldWithFeedbackPreposition)
            {
                _inputFieldWithFeedbackSurname.RequestFocus();
            }
        }

        /// <summary>
        /// async void, so callers do not wait; the sheet is shown about 100 ms after the call.
        /// </summary>
        private async void ShowBottomSheet()
        {
            if (Activity is GoSignupTabBarActivity tabBarActivity)
            {
                // Added a delay, because there was a small delay showing the bottom sheet.
                // Whenever we click on the next button on the keyboard, the bottom sheet isn't showing up immediately.
                await Task.Delay(100);
                tabBarActivity.ShowBottomSheet();
            }
        }

        /// <summary>
        /// Hides the sheet at once, unlike ShowBottomSheet.
        /// </summary>
        private void HideBottomSheet()
        {
            if (Activity is GoSignupTabBarActivity goSignupTabBarActivity)
            {
                goSignupTabBarActivity.HideBottomSheet();
            }
        }

        /// <summary>
        /// Clears focus from the focused text field so the date picker can take over. Does nothing
        /// when no text field is focused.
        /// </summary>
        private void OnDatePickerDateOfBirthFocusRequested()
        {
            var activeInputField = GetActive();

            if (activeInputField is null)
            {
                return;
            }

            if (activeInputField.InteractionState == InputFieldInteractionState.Focused)
            {
                activeInputField.ClearFocus();
            }
        }
    }
}
