/*
 * Shows a portrait screen for reporting recovery, binding a header, a time picker's buttons and a
 * bottom sheet button to HealthReportRecoveryViewModel. OnCreate sets the layout and caches the
 * three views before binding, because each binding dereferences them. A blocking loader is active
 * while the recovery send task has not completed.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using MvvmCross.Binding.BindingContext;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Droid.Source.Molecules.BottomSheets;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.TimePickers;
using MeltaVo.Core.Code.Health.HealthReportRecovery;
using MeltaVo.Droid.Code.Common;

namespace MeltaVo.Droid.Code.Health.HealthReportSick;

[Activity(
    Label = "HealthReportRecoveryActivity", 
    ScreenOrientation = ScreenOrientation.Portrait)]
public class HealthReportRecoveryActivity : BaseActivity<HealthReportRecoveryViewModel>
{
    private Header _header;
    private TimePicker _timePicker;
    private SingleTextButtonBottomSheet _bottomSheet;
    
    protected override void OnCreate(Bundle bundle)
    {
        base.OnCreate(bundle);
        
        SetContentView(Resource.Layout.HealthReportRecoveryActivity);
        _bottomSheet = FindViewById<SingleTextButtonBottomSheet>(Resource.Id.HealthReportRecoveryActivity_BottomSheet);
        _header = FindViewById<Header>(Resource.Id.HealthReportRecoveryActivity_Header);
        _timePicker = FindViewById<TimePicker>(Resource.Id.HealthReportRecoveryActivity_TimePicker);
        
        SetDataBinding();
    }

    private void SetDataBinding()
    {
        // The loader is created here only as a binding target; its Active flag follows
        // SendRecoveryTaskNotCompleted.IsNotCompleted, so it is on while that task is unfinished
        // and off once it completes.
        BlockingLoader blockingLoader = new BlockingLoader(this);
        var set = this.CreateBindingSet<HealthReportRecoveryActivity, HealthReportRecoveryViewModel>();
        // The back command goes to the header's left image button directly, while the image for
        // that button is set through the header below.
        set.Bind(_header.NavigationLeftImageButton)
            .For(v => v.ClickCommand)
            .To(vm => vm.BackCommand);
        set.Bind(_header)
            .For(v => v.LeftImageButtonResource)
            .To(vm => vm.ImageResourceBack);
        set.Bind(_timePicker.ButtonClose)
            .For(v => v.Text)
            .To(vm => vm.DateTimeDialogCloseButtonText);
        set.Bind(_timePicker.ButtonConfirm)
            .For(v => v.Text)
            .To(vm => vm.DateTimeDialogConfirmButtonText);
        set.Bind(_bottomSheet.FirstTextButton)
            .For(v => v.Text)
            .To(vm => vm.ButtonText);
        set.Bind(_bottomSheet.FirstTextButton)
            .For(v => v.ClickCommand)
            .To(vm => vm.SendCommand);
        // The button's disabled state follows IsButtonDisabled, so the view model controls when
        // SendCommand can be triggered from it.
        set.Bind(_bottomSheet.FirstTextButton)
            .For(v => v.IsDisabled)
            .To(vm => vm.IsButtonDisabled);
        set.Bind(blockingLoader)
            .For(v => v.Active)
            .To(vm => vm.SendRecoveryTaskNotCompleted.IsNotCompleted);
        set.Apply();
    }
}
