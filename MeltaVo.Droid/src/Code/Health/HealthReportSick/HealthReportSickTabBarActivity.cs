/*
 * Hosts the steps of the sick report in a lockable view pager with a header above it, in portrait
 * only. After the layout is set, the pager is handed to the base tab bar activity, which places
 * the step fragments. The header's back button image and click command are then bound to the tab
 * bar view model.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Common.Tabs;
using MileFen.Droid.Source.Molecules.Buttons;
using MileFen.Droid.Source.Molecules.Headers;
using MeltaVo.Core.Code.Health.HealthReportSick;
using MeltaVo.Droid.Code.Common;
using MeltaVo.Droid.Code.Common.Converters;
using MeltaVo.Droid.Code.Common.TabBar;

namespace MeltaVo.Droid.Code.Health.HealthReportSick;

[Activity(
    Label = "HealthReportSickTabBarActivity", 
    ScreenOrientation = ScreenOrientation.Portrait)]
public class HealthReportSickTabBarActivity : BaseTabBarActivity<HealthReportSickTabBarViewModel>
{
    private Header _header;

    protected override void OnCreate(Bundle bundle)
    {
        base.OnCreate(bundle);
        
        SetContentView(Resource.Layout.HealthReportSickTabBarActivity);
        // ViewPager is assigned to the base property so the base tab bar activity can place the
        // step fragments; the id must match the one in the fragments' attributes.
        ViewPager = FindViewById<LockableViewPager>(Resource.Id.HealthReportSickumActivity_LockableViewPager);
        _header = FindViewById<Header>(Resource.Id.HealthReportSickTabBarActivity_Header);

        var set = this.CreateBindingSet<HealthReportSickTabBarActivity, HealthReportSickTabBarViewModel>();
        // The back command is bound on the header's left image button rather than on the header
        // itself.
        set.Bind(_header.NavigationLeftImageButton)
            .For(p => p.ClickCommand)
            .To(vm => vm.BackCommand);
        set.Bind(_header)
            .For(p => p.LeftImageButtonResource)
            .To(vm => vm.ImageResourceBack);
        // The header shows no back image or command until Apply runs.
        set.Apply();
    }
}
