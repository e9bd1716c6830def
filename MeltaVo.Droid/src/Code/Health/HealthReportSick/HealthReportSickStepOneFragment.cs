/*
 * First step of the sick report, shown as a page inside the view pager of the activity that hosts
 * HealthReportSickTabBarViewModel. OnCreateView inflates a bound layout, caches its views, binds
 * the time picker, loader and bottom sheet to HealthReportSickStepOneViewModel, then sets
 * behaviour for the phone field. Touching the scroll view or focusing the date picker clears the
 * phone field's focus, so both paths share ClearFocusOfPhoneField.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.BottomSheets;
using MileFen.Droid.Source.Molecules.DatePickers;
using MileFen.Droid.Source.Molecules.InputFields;
using MileFen.Droid.Source.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.TimePickers;
using MeltaVo.Core.Code.Health.HealthReportSick;
using MeltaVo.Droid.Code.Common;
using MeltaVo.Droid.Code.Common.Converters;
using MeltaVo.Droid.Code.Common.TabBar;
using TimePicker = MileFen.Droid.Source.Molecules.TimePickers.TimePicker;
using DatePicker = MileFen.Droid.Source.Molecules.DatePickers.DatePicker;

namespace MeltaVo.Droid.Code.Health.HealthReportSick;

[Register("meltavo.droid.code.health.healthreportsick.HealthReportSickStepOneFragment")]
[MvxViewPagerFragmentPresentation(
    ViewPagerResourceId = Resource.Id.HealthReportSickumActivity_LockableViewPager,
    ActivityHostViewModelType = typeof(HealthReportSickTabBarViewModel))]
public class HealthReportSickStepOneFragment : BaseTabFragment<HealthReportSickStepOneViewModel>, View.IOnTouchListener
{
    private View _rootView;
    private TimePicker _timePicker;
    private InputFieldWithFeedback _inputFieldPhone;
    private SingleTextButtonBottomSheet _bottomSheet;
    private ScrollView _scrollView;
    private DatePicker _datePicker;

    public override View OnCreateView(
        LayoutInflater inflater,
        ViewGroup container,
        Bundle savedInstanceState)
    {
        base.OnCreateView(inflater, container, savedInstanceState);

        // The binding context must exist before BindingInflate, which uses it to attach the
        // layout's bindings.
        this.EnsureBindingContextIsSet();
        // Inflated with no parent, so the returned view is the layout root that OnCreateView hands
        // back.
        _rootView = this.BindingInflate(
            Resource.Layout.HealthReportSickStepOneFragment,
            null);
        _scrollView = _rootView.FindViewById<ScrollView>(Resource.Id.HealthReportSickStepOneFragment_ScrollView);
        _datePicker = _rootView.FindViewById<DatePicker>(Resource.Id.HealthReportSickStepOneFragment_DatePicker);
        _bottomSheet = _rootView.FindViewById<SingleTextButtonBottomSheet>(Resource.Id.HealthReportSickStepOneFragment_BottomSheet);
        _timePicker = _rootView.FindViewById<TimePicker>(Resource.Id.HealthReportSickStepOne_TimePicker);
        _inputFieldPhone = _rootView.FindViewById<InputFieldWithFeedback>(Resource.Id.HealthReportSickStepOneFragment_InputPhone);

        SetDataBinding();
        SetBehaviour();

        return _rootView;
    }
    
    private void SetBehaviour()
    {
        _inputFieldPhone.InputType = InputFieldInputType.Numeric;
        // The fragment itself is the touch listener, so OnTouch runs for touches on the scroll
        // view.
        _scrollView.SetOnTouchListener(this);
        // When the date picker asks for focus, the phone field gives up its own focus first.
        _datePicker.FocusRequested = ClearFocusOfPhoneField;
    }
    
    public bool OnTouch(View v, MotionEvent e)
    {
        // A null view is ignored and the touch is reported as unhandled.
        if (v == null) { return false; }

        // The check compares exact types, so any view whose type is not exactly
        // InputFieldWithFeedback clears the phone field's focus, a subclass included.
        if (v.GetType() != typeof(InputFieldWithFeedback))
        {
            ClearFocusOfPhoneField();
        }
            
        
        // Returning false leaves the event unconsumed, so the scroll view still handles the touch
        // and scrolls normally.
        return false;
    }
    
    private void ClearFocusOfPhoneField()
    {
        // Focus is cleared only when the field reports it is focussed, so repeated touches do
        // nothing extra.
        if (_inputFieldPhone.InteractionState == InputFieldInteractionState.Focussed)
        {
            _inputFieldPhone.ClearFocus();
        }
    }

    private void SetDataBinding()
    {
        // Created from the fragment's Context; Active follows
        // ContinueTaskNotCompleted.IsNotCompleted, so the loader is on while the continue task is
        // unfinished.
        BlockingLoader blockingLoader = new BlockingLoader(Context);
        var set = this.CreateBindingSet<HealthReportSickStepOneFragment, HealthReportSickStepOneViewModel>();
        set.Bind(_timePicker.ButtonClose)
            .For(v => v.Text)
            .To(vm => vm.DateTimeDialogCloseButtonText);
        set.Bind(_timePicker.ButtonConfirm)
            .For(v => v.Text)
            .To(vm => vm.DateTimeDialogConfirmButtonText);
        set.Bind(blockingLoader)
            .For(v => v.Active)
            .To(vm => vm.ContinueTaskNotCompleted.IsNotCompleted);
        set.Bind(_bottomSheet.FirstTextButton)
            .For(v => v.Text)
            .To(vm => vm.ContinueButtonText);
        // The command is bound on the bottom sheet's FirstTextButtonCommand, while the text and
        // disabled state are bound on the button itself.
        set.Bind(_bottomSheet)
            .For(v => v.FirstTextButtonCommand)
            .To(vm => vm.ContinueCommand);
        set.Bind(_bottomSheet.FirstTextButton)
            .For(v => v.IsDisabled)
            .To(vm => vm.IsButtonDisabled);
        set.Apply();
    }
}
