/*
 * Drives the address tab of the signup pager. It inflates a bound layout, binds error texts, the
 * country selector button and a loader flag to the view model, and moves focus from postal code
 * through house number, suffix and street to city when the return key is pressed. Listeners are
 * attached only while this fragment is the visible page, and each visibility change removes and
 * re-adds them. A global layout listener notices the soft keyboard opening, hides the host
 * activity's bottom sheet and scrolls the active field into view. The bottom sheet is shown again
 * when no field is active or the page is left.
 */
using System.Threading.Tasks;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.Core.View;
using AndroidX.Fragment.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.InputFields;
using MeltaVo.Core.Code.GoSignup.Tabs;
using MeltaVo.Core.Code.GoSignup.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.GoSignup.TabBar;

namespace MeltaVo.Droid.Code.GoSignup.Tabs;

[Register("meltavo.droid.code.gosignup.tabs.AddressInfoTabFragment")]
[MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.goSignupTabBarActivityLockableviewPager,
    ActivityHostViewModelType = typeof(GoSignupTabBarViewModel))]
public class AddressInfoTabFragment : BaseTabFragment<AddressInfoTabViewModel>, ViewTreeObserver.IOnGlobalLayoutListener,
    View.IOnTouchListener
{
    /// <summary>
    /// Keyboard visibility seen on the previous layout pass, so OnGlobalLayout reacts only when the
    /// keyboard goes from hidden to shown, not on every pass while it stays open.
    /// </summary>
    private bool _previousKeyboardVisible;
    /// <summary>
    /// Scroll offset of the root view, recorded just before an active field is scrolled into view.
    /// </summary>
    private int _currentPos;
    private View _rootView;
    private Container _containerContent;
    private ActionInputFieldWithFeedback _actionInputFieldWithFeedbackCountry;
    private InputFieldWithFeedback _inputFieldWithFeedbackPostalCode;
    private InputFieldWithFeedback _inputFieldWithFeedbackHouseNumber;
    private InputFieldWithFeedback _inputFieldWithFeedbackSuffix;
    private InputFieldWithFeedback _inputFieldWithFeedbackStreetName;
    private InputFieldWithFeedback _inputFieldWithFeedbackCity;
    private bool _loadingNotCompleted;

    /// <summary>
    /// Bound to the loader task state in SetDataBinding. The setter forwards each value to the host
    /// activity's blocking loader, tagged with this fragment's class name. If the host is another
    /// activity type or has no presenter, the value is only stored.
    /// </summary>
    public bool LoadingNotCompleted
    {
        get => _loadingNotCompleted;
        set
        {
            _loadingNotCompleted = value;
            if (Activity is GoSignupTabBarActivity goSignupTabBarActivity)
                goSignupTabBarActivity.BlockingLoaderPresenter?.Request(_loadingNotCompleted,
                    $"{nameof(AddressInfoTabFragment)}");
        }
    }

    /// <summary>
    /// The binding context must be set before BindingInflate. Every field lookup must finish before
    /// SetBehaviour and SetDataBinding, because both dereference those fields.
    /// </summary>
    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        base.OnCreateView(inflater, container, savedInstanceState);

        this.EnsureBindingContextIsSet();

        _rootView = this.BindingInflate(Resource.Layout.fragment_signup_address, null);

        _containerContent = _rootView.FindViewById<Container>(Resource.Id.container_content);

        _actionInputFieldWithFeedbackCountry = _rootView.FindViewById<ActionInputFieldWithFeedback>(Resource.Id.input_field_with_feedback_country_selector);

        _inputFieldWithFeedbackPostalCode = _rootView.FindViewById<InputFieldWithFeedback>(Resource.Id.input_field_with_feedback_postal_code);
        _inputFieldWithFeedbackHouseNumber = _rootView.FindViewById<InputFieldWithFeedback>(Resource.Id.input_field_with_feedback_house_number);
        _inputFieldWithFeedbackSuffix = _rootView.FindViewById<InputFieldWithFeedback>(Resource.Id.input_field_with_feedback_suffix);

        _inputFieldWithFeedbackStreetName = _rootView.FindViewById<InputFieldWithFeedback>(Resource.Id.input_field_with_feedback_street);
        _inputFieldWithFeedbackCity = _rootView.FindViewById<InputFieldWithFeedback>(Resource.Id.input_field_with_feedback_city);

        SetBehaviour();
        SetDataBinding();
        SetScroll();
        SetListeners();

        return _rootView;
    }

    /// <summary>
    /// The pager calls this when the page becomes current or stops being current. Leaving the page
    /// brings back a bottom sheet that keyboard handling may have hidden. Before OnCreateView has
    /// run, _rootView is null, so SetScroll and SetListeners return early.
    /// </summary>
    public override void SetMenuVisibility(bool menuVisible)
    {
        base.SetMenuVisibility(menuVisible);

        if (!menuVisible)
            ShowBottomSheet();

        SetScroll();
        SetListeners();
    }

    /// <summary>
    /// Touching the content container clears focus from the active text field. Returning false lets
    /// the touch carry on to other handlers.
    /// </summary>
    public bool OnTouch(View view, MotionEvent e)
    {
        GetActive()?.ClearFocus();

        return false;
    }

    /// <summary>
    /// The country field is made non-focusable, so a tap raises FocusRequestedWhileNotFocusable
    /// instead of opening a keyboard. The return key types chain Next through the fields and end
    /// with Done on city, which matches the order in OnKeyboardReturnButtonClicked.
    /// </summary>
    private void SetBehaviour()
    {
        _actionInputFieldWithFeedbackCountry.IsFocusable = false;
        _inputFieldWithFeedbackHouseNumber.InputType = InputFieldInputType.Number;

        _inputFieldWithFeedbackPostalCode.KeyboardReturnButtonType = KeyboardReturnButtonType.Next;
        _inputFieldWithFeedbackHouseNumber.KeyboardReturnButtonType = KeyboardReturnButtonType.Next;
        _inputFieldWithFeedbackSuffix.KeyboardReturnButtonType = KeyboardReturnButtonType.Next;
        _inputFieldWithFeedbackStreetName.KeyboardReturnButtonType = KeyboardReturnButtonType.Next;
        _inputFieldWithFeedbackCity.KeyboardReturnButtonType = KeyboardReturnButtonType.Done;
        _inputFieldWithFeedbackPostalCode.AutoCorrect = false;
    }

    private void SetDataBinding()
    {
        MvxFluentBindingDescriptionSet<AddressInfoTabFragment, AddressInfoTabViewModel> bindingSet =
            this.CreateBindingSet<AddressInfoTabFragment, AddressInfoTabViewModel>();


        // The country selector takes its error text, icon, tint and click command from the view
        // model.
        bindingSet.Bind(_actionInputFieldWithFeedbackCountry.FeedbackTextField)
            .For(f => f.TextError).To(vm => vm.CountryErrorText);

        bindingSet.Bind(_actionInputFieldWithFeedbackCountry.ImageButton)
            .For(v => v.ImageResource).To(vm => vm.ImageResourceLocation);

        bindingSet.Bind(_actionInputFieldWithFeedbackCountry.ImageButton)
            .For(v => v.ImageTintIdle).To(vm => vm.ImageButtonColor);

        bindingSet.Bind(_actionInputFieldWithFeedbackCountry.ImageButton)
            .For(v => v.ClickCommand).To(vm => vm.OpenCountrySearchCommand);


        bindingSet.Bind(_inputFieldWithFeedbackPostalCode.FeedbackTextField).For(f => f.TextError)
            .To(vm => vm.PostalCodeErrorText);

        // The postal code return key is also bound to a view model command, in addition to the
        // focus handler that SetListeners attaches.
        bindingSet.Bind(_inputFieldWithFeedbackPostalCode).For(v => v.KeyboardReturnButtonClick)
            .To(vm => vm.KeyboardDoneButtonPostalCodeClicked);


        bindingSet.Bind(_inputFieldWithFeedbackHouseNumber.FeedbackTextField).For(f => f.TextError)
            .To(vm => vm.HouseNumberErrorText);


        bindingSet.Bind(_inputFieldWithFeedbackStreetName.FeedbackTextField).For(f => f.TextError)
            .To(vm => vm.StreetErrorText);


        bindingSet.Bind(_inputFieldWithFeedbackCity.FeedbackTextField).For(f => f.TextError)
            .To(vm => vm.CityErrorText);


        // Binds a property of the fragment itself, so changes in the loader task reach the
        // blocking loader through the LoadingNotCompleted setter.
        bindingSet.Bind(this).For(p => p.LoadingNotCompleted).To(vm => vm.LoaderTask.IsNotCompleted);

        bindingSet.Apply();
    }

    /// <summary>
    /// Registers the root view with the activity's header scroll effect, but only for the visible
    /// page and only once a view exists. It runs from OnCreateView and again on every visibility
    /// change.
    /// </summary>
    private void SetScroll()
    {
        if (!IsMenuVisible)
            return;

        if (_rootView == null)
            return;

        if (Activity is GoSignupTabBarActivity goSignupTabBarActivity)
            goSignupTabBarActivity.AddScrollEffectToHeaderContent(_rootView);
    }

    /// <summary>
    /// Every subscription is removed first and re-added only while the page is visible. Removing an
    /// event handler that is absent does nothing, so repeated calls leave at most one of each
    /// handler. City gets no return handler because no field comes after it.
    /// </summary>
    private void SetListeners()
    {
        if (_rootView == null)
            return;

        _rootView.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
        _containerContent.SetOnTouchListener(null);

        _actionInputFieldWithFeedbackCountry.FocusRequestedWhileNotFocusable -= OnCountryInputFieldFocusRequested;

        _inputFieldWithFeedbackPostalCode.KeyboardReturnButtonClicked -= OnKeyboardReturnButtonClicked;
        _inputFieldWithFeedbackHouseNumber.KeyboardReturnButtonClicked -= OnKeyboardReturnButtonClicked;
        _inputFieldWithFeedbackSuffix.KeyboardReturnButtonClicked -= OnKeyboardReturnButtonClicked;
        _inputFieldWithFeedbackStreetName.KeyboardReturnButtonClicked -= OnKeyboardReturnButtonClicked;

        if (IsMenuVisible)
        {
            _containerContent.SetOnTouchListener(this);

            _rootView.ViewTreeObserver.AddOnGlobalLayoutListener(this);

            _actionInputFieldWithFeedbackCountry.FocusRequestedWhileNotFocusable += OnCountryInputFieldFocusRequested;

            _inputFieldWithFeedbackPostalCode.KeyboardReturnButtonClicked += OnKeyboardReturnButtonClicked;
            _inputFieldWithFeedbackHouseNumber.KeyboardReturnButtonClicked += OnKeyboardReturnButtonClicked;
            _inputFieldWithFeedbackSuffix.KeyboardReturnButtonClicked += OnKeyboardReturnButtonClicked;
            _inputFieldWithFeedbackStreetName.KeyboardReturnButtonClicked += OnKeyboardReturnButtonClicked;
        }
    }

    /// <summary>
    /// Runs on each layout pass of the root view tree. With no activated field, it resets the
    /// keyboard flag and shows the bottom sheet. Otherwise it reads IME visibility from the window
    /// insets of the active field's EditText, and acts only on the change from hidden to shown.
    /// </summary>
    public void OnGlobalLayout()
    {
        if (!IsMenuVisible || _rootView == null)
            return;

        InputFieldWithFeedback active = GetActive();

        if (active == null)
        {
            _previousKeyboardVisible = false;
            ShowBottomSheet();
            return;
        }

        bool keyboardVisible = ViewCompat.GetRootWindowInsets(active.EditText)
            .IsVisible(WindowInsetsCompat.Type.Ime());

        if (keyboardVisible && !_previousKeyboardVisible)
        {
            HideBottomSheet();

            if (active.InteractionState == InputFieldInteractionState.Activate)
            {
                _currentPos = _rootView.ScrollY;

                // The rectangle is in the field's own coordinates and covers its width plus 10 px
                // below it. For example, a field 600 wide and 120 high asks for (0,0,600,130),
                // which keeps a small margin visible above the keyboard.
                var rect = new Rect(0, 0, (int)active.Width, active.Height + 10);

                active.RequestRectangleOnScreen(rect);
            }
            else
                _rootView.ScrollTo(0, _currentPos);
        }

        // Stored after handling, so the next pass can compare against it.
        _previousKeyboardVisible = keyboardVisible;
    }

    /// <summary>
    /// Checks the five text fields in form order and returns the first one whose state is Activate,
    /// or null if none is. The country selector is never returned.
    /// </summary>
    private InputFieldWithFeedback GetActive()
    {
        if (_inputFieldWithFeedbackPostalCode.InteractionState == InputFieldInteractionState.Activate)
            return _inputFieldWithFeedbackPostalCode;
        else if (_inputFieldWithFeedbackHouseNumber.InteractionState == InputFieldInteractionState.Activate)
            return _inputFieldWithFeedbackHouseNumber;
        else if (_inputFieldWithFeedbackSuffix.InteractionState == InputFieldInteractionState.Activate)
            return _inputFieldWithFeedbackSuffix;
        else if (_inputFieldWithFeedbackStreetName.InteractionState == InputFieldInteractionState.Activate)
            return _inputFieldWithFeedbackStreetName;
        else if (_inputFieldWithFeedbackCity.InteractionState == InputFieldInteractionState.Activate)
            return _inputFieldWithFeedbackCity;
        else return null;
    }

    /// <summary>
    /// Moves focus to the next field in form order. A sender that is not one of the four subscribed
    /// fields changes nothing.
    /// </summary>
    private void OnKeyboardReturnButtonClicked(object sender, System.EventArgs e)
    {
        if (sender == _inputFieldWithFeedbackPostalCode)
            _inputFieldWithFeedbackHouseNumber.RequestFocus();
        else if (sender == _inputFieldWithFeedbackHouseNumber)
            _inputFieldWithFeedbackSuffix.RequestFocus();
        else if (sender == _inputFieldWithFeedbackSuffix)
            _inputFieldWithFeedbackStreetName.RequestFocus();
        else if (sender == _inputFieldWithFeedbackStreetName)
            _inputFieldWithFeedbackCity.RequestFocus();
    }

    /// <summary>
    /// Opens the country search through the view model without awaiting it. Either the view model
    /// or the command may be null, and then nothing happens.
    /// </summary>
    private void OnCountryInputFieldFocusRequested(object sender, System.EventArgs e)
    {
        ViewModel?.OpenCountrySearchCommand?.ExecuteAsync();
    }

    /// <summary>
    /// Waits 100 ms before showing the sheet. The activity is read before the delay, so the call
    /// still goes to that activity even if the fragment detaches while waiting.
    /// </summary>
    private async void ShowBottomSheet()
    {
        FragmentActivity activity = Activity;

        if (activity is GoSignupTabBarActivity tabBarActivity)
        {
            await Task.Delay(100);
            tabBarActivity.ShowBottomSheet();
        }
    }

    /// <summary>
    /// Hides the sheet at once, with no delay, unlike ShowBottomSheet.
    /// </summary>
    private void HideBottomSheet()
    {
        if (Activity is GoSignupTabBarActivity goSignupTabBarActivity)
            goSignupTabBarActivity.HideBottomSheet();
    }
}
