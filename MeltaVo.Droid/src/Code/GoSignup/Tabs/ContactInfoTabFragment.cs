/*
 * Drives the phone number tab of the signup pager, following the same lifecycle as the address
 * tab. It inflates a bound layout, binds the error text and a loader flag, and attaches listeners
 * only while this page is visible. Focus changes on the phone field control the host activity's
 * bottom sheet: gaining focus hides it and scrolls the field into view, and losing focus shows it
 * again after a short delay. Touching the content container sets the view model's field state back
 * to Idle.
 */
using System.Threading.Tasks;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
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

[Register("meltavo.droid.code.gosignup.tabs.ContactInfoTabFragment")]
[MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.goSignupTabBarActivityLockableviewPager,
    ActivityHostViewModelType = typeof(GoSignupTabBarViewModel))]
public class ContactInfoTabFragment : BaseTabFragment<ContactInfoTabViewModel>, View.IOnTouchListener
{
    private View _rootView;
    private Container _containerContent;
    private InputFieldWithFeedback _inputFieldWithFeedbackPhoneNumber;
    private bool _loadingNotCompleted;

    /// <summary>
    /// The setter forwards each value to the host activity's blocking loader, tagged with this
    /// fragment's class name. If the host is another activity type or has no presenter, the value
    /// is only stored.
    /// </summary>
    public bool LoadingNotCompleted
    {
        get => _loadingNotCompleted;
        set
        {
            _loadingNotCompleted = value;
            if (Activity is GoSignupTabBarActivity goSignupTabBarActivity)
                goSignupTabBarActivity.BlockingLoaderPresenter?.Request(_loadingNotCompleted,
                    $"{nameof(ContactInfoTabFragment)}");
        }
    }

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        base.OnCreateView(inflater, container, savedInstanceState);

        this.EnsureBindingContextIsSet();

        _rootView = this.BindingInflate(Resource.Layout.fragment_signup_contact, null);

        _containerContent = _rootView.FindViewById<Container>(Resource.Id.container_content);
        _inputFieldWithFeedbackPhoneNumber =
            _rootView.FindViewById<InputFieldWithFeedback>(Resource.Id.input_field_with_feedback_phone_number);

        SetBehaviour();
        SetDataBinding();
        SetScroll();
        SetListeners();

        return _rootView;
    }

    /// <summary>
    /// Leaving the page brings back the bottom sheet. Scroll and listener setup then run again, and
    /// both return early before the view exists.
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
    /// Resets the interaction state through the view model instead of clearing view focus directly.
    /// It returns false so the touch keeps propagating.
    /// </summary>
    public bool OnTouch(View v, MotionEvent e)
    {
        if (ViewModel == null)
            return false;

        ViewModel.PhoneNumberInteractionState = InputFieldInteractionState.Idle;
        return false;
    }

    private void SetBehaviour()
    {
        // The only field, so its return key is Done and it accepts numeric input.
        _inputFieldWithFeedbackPhoneNumber.KeyboardReturnButtonType = KeyboardReturnButtonType.Done;
        _inputFieldWithFeedbackPhoneNumber.InputType = InputFieldInputType.Number;
    }

    private void SetDataBinding()
    {
        MvxFluentBindingDescriptionSet<ContactInfoTabFragment, ContactInfoTabViewModel> bindingSet =
            this.CreateBindingSet<ContactInfoTabFragment, ContactInfoTabViewModel>();

        bindingSet.Bind(_inputFieldWithFeedbackPhoneNumber.FeedbackTextField).For(p => p.TextError)
            .To(vm => vm.ErrorText);

        bindingSet.Bind(this).For(p => p.LoadingNotCompleted).To(vm => vm.LoaderTask.IsNotCompleted);

        bindingSet.Apply();
    }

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
    /// The touch listener and focus handler are removed first and re-added only while visible, so
    /// repeated calls never attach duplicates.
    /// </summary>
    private void SetListeners()
    {
        if (_rootView == null)
            return;

        _containerContent.SetOnTouchListener(null);
        _inputFieldWithFeedbackPhoneNumber.FocusChanged -= OnInputFieldFocusChanged;

        if (IsMenuVisible)
        {
            _containerContent.SetOnTouchListener(this);

            _inputFieldWithFeedbackPhoneNumber.FocusChanged += OnInputFieldFocusChanged;
        }
    }

    /// <summary>
    /// Losing focus, or a missing field, shows the bottom sheet again. Gaining focus hides it and
    /// asks for the field's area to be brought on screen.
    /// </summary>
    private void OnInputFieldFocusChanged(object sender, bool focused)
    {
        if (!focused || _inputFieldWithFeedbackPhoneNumber == null)
        {
            ShowBottomSheet();
            return;
        }

        HideBottomSheet();

        // Covers the full width and adds 10 px below the field; a 120 px high field asks for a 130
        // px tall rectangle.
        var rect = new Rect(0, 0, (int)_inputFieldWithFeedbackPhoneNumber.Width,
            _inputFieldWithFeedbackPhoneNumber.Height + 10);

        _inputFieldWithFeedbackPhoneNumber.RequestRectangleOnScreen(rect);
    }

    /// <summary>
    /// The activity is captured before the 100 ms delay, so the sheet is shown on that activity
    /// even if the fragment detaches meanwhile.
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

    private void HideBottomSheet()
    {
        if (Activity is GoSignupTabBarActivity goSignupTabBarActivity)
            goSignupTabBarActivity.HideBottomSheet();
    }
}
