/*
 * Hosts the SettingsGo multi-page modal in a transparent-themed activity. It sets up the view
 * pager that the page fragments are placed into and routes the back button to the view model's
 * Close.
 */
using Android.App;
using Android.OS;
using MvvmCross;
using MileFen.Droid.Source.Common.Tabs;
using MeltaVo.Core.Code.Settings.SettingsGo.SettingsGoActivate;
using MeltaVo.Droid.Code.Common.Modals;

namespace MeltaVo.Droid.Code.Settings.SettingsGo.SettingsGoActivate;

[Activity(Label = "SettingsGoMainModalActivity", Theme = "@style/Theme.Transparant.Modal")]
public class SettingsGoMainModalActivity : BaseMultiPageModalActivity<SettingsGoMainModalViewModel>
{
    protected override void OnCreate(Bundle? bundle)
    {
        base.OnCreate(bundle);

        SetContentView(Resource.Layout.activity_modalMultiPage);
        // Must run after SetContentView, or this lookup finds no pager.
        ViewPager = FindViewById<LockableViewPager>(Resource.Id.vp_multimodal_container);
    }

    public override async void OnBackPressed()
    {
        // Back closes through the view model when one exists; only without one does the default
        // back handling run.
        if (ViewModel != null)
        {
            await ViewModel.Close();
        }
        else
        {
            base.OnBackPressed();
        }
    }
}
