/*
 * Portrait-only screen for choosing the export schedule. OnCreate sets the layout, finds the
 * header and list, and gives the list a SettingsExportScheduleAdapter built on the activity's
 * binding context. It then binds the header's left navigation button to the view model's
 * BackCommand and its left image to ImageResourceBack.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Droid.Source.Molecules.Buttons;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Settings.SettingsSchedule;
using MeltaVo.Droid.Code.Common;

namespace MeltaVo.Droid.Code.Settings.SettingsSchedule.SettingsExportSchedule
{
    [Activity(Label = nameof(SettingsExportScheduleActivity), ScreenOrientation = ScreenOrientation.Portrait)]
    public class SettingsExportScheduleActivity : BaseActivity<SettingsExportScheduleViewModel>
    {
        Header _header;
        ListView _listview;

        /// <inheritdoc/>
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_settingsexportschedule);

            _header = FindViewById<Header>(Resource.Id.activity_settingsexportschedule_header);
            _listview = FindViewById<ListView>(Resource.Id.activity_settingsexportschedule_listview);

            // The activity's binding context is passed so the adapter can reuse its layout
            // inflater holder for the per-row contexts it creates.
            var adapter = new SettingsExportScheduleAdapter(BindingContext as IMvxAndroidBindingContext);

            _listview.Adapter = adapter;
            
            // This runs last because it dereferences _header, which stays null until the
            // FindViewById lookup above has run.
            SetBindings();
        }

        private void SetBindings()
        {
            var set = this.CreateBindingSet<SettingsExportScheduleActivity, SettingsExportScheduleViewModel>();

            set.Bind(_header.NavigationLeftImageButton).For(v => v.ClickCommand).To(vm => vm.BackCommand);
            set.Bind(_header).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceBack);

            set.Apply();
        }
    }
}
