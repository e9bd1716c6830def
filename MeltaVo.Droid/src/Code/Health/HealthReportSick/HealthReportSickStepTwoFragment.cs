/*
 * Shows the second step of the sick report flow as a page in the host activity's view pager. It
 * inflates its layout through the MvvmCross binding inflater, centres the description text and
 * binds the bottom sheet's button to the step-two view model. Styling and binding both need the
 * views found from the inflated root, so they run only after inflation.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.BottomSheets;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Code.Health.HealthReportSick;
using MeltaVo.Droid.Code.Common;
using MeltaVo.Droid.Code.Common.Converters;
using MeltaVo.Droid.Code.Common.TabBar;
using TextAlignment = MileFen.Core.Enums.TextAlignment;

namespace MeltaVo.Droid.Code.Health.HealthReportSick;

/// <summary>
/// The view pager id in the presentation attribute has to match the pager the host activity
/// assigns, or the fragment cannot be placed.
/// </summary>
[Register("meltavo.droid.code.health.healthreportsick.HealthReportSickStepTwoFragment")]
[MvxViewPagerFragmentPresentation(
    ViewPagerResourceId = Resource.Id.HealthReportSickumActivity_LockableViewPager,
    ActivityHostViewModelType = typeof(HealthReportSickTabBarViewModel))]
public class HealthReportSickStepTwoFragment : BaseTabFragment<HealthReportSickStepTwoViewModel>
{
    private View _rootView;
    private SingleTextButtonBottomSheet _bottomSheet;
    private BodyMTextField _textFieldDescription;

    public override View OnCreateView(
        LayoutInflater inflater,
        ViewGroup container,
        Bundle savedInstanceState)
    {
        // The base call must run first so the binding context is ready for BindingInflate.
        base.OnCreateView(inflater, container, savedInstanceState);

        this.EnsureBindingContextIsSet();
        // The root is not attached to a parent here because the view pager adds the returned view.
        _rootView = this.BindingInflate(
            Resource.Layout.HealthReportSickStepTwoFragment,
            null);
        // The lookups go through _rootView because the view is not yet attached to the activity; a
        // missing id would give null and make the styling or binding calls throw.
        _bottomSheet = _rootView.FindViewById<SingleTextButtonBottomSheet>(Resource.Id.HealthReportSickStepTwoFragment_Bottomsheet);
        _textFieldDescription = _rootView.FindViewById<BodyMTextField>(Resource.Id.HealthReportSickStepTwoFragment_TextFieldDescription);

        // Styling runs before binding, which only sets text and the command and leaves the
        // alignment alone.
        SetStyling();
        SetDataBinding();

        return _rootView;
    }

    private void SetStyling()
    {
        _textFieldDescription.TextAlignment = TextAlignment.Center;
    }
    
    private void SetDataBinding()
    {
        var set = this.CreateBindingSet<HealthReportSickStepTwoFragment, HealthReportSickStepTwoViewModel>();
        // The label is bound on the button itself, while the tap command below is bound on the
        // bottom sheet.
        set.Bind(_bottomSheet.FirstTextButton)
            .For(v => v.Text)
            .To(vm => vm.ButtonContinueText);
        // Unlike step one, no IsDisabled binding is made here, so this set never disables the
        // button.
        set.Bind(_bottomSheet)
            .For(v => v.FirstTextButtonCommand)
            .To(vm => vm.ContinueCommand);
        // None of the bindings take effect until Apply runs.
        set.Apply();
    }
}
