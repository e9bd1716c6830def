/*
 * Portrait-only week schedule screen. OnCreate sets the activity_settingsscheduleweek layout,
 * finds its header and wires the header's back navigation. It binds the left button's ClickCommand
 * to the view model's BackCommand and the left image to ImageResourceBack.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Settings.Common.Models;
using MeltaVo.Core.Code.Settings.SettingsSchedule;
using MeltaVo.Droid.Code.Common;

namespace MeltaVo.Droid.Code.Settings.SettingsSchedule
{
    [Activity(Label = nameof(SettingsScheduleWeekActivity), ScreenOrientation = ScreenOrientation.Portrait)]
    public class SettingsScheduleWeekActivity : BaseActivity<SettingsScheduleWeekViewModel>
    {
        Header _header;

        /// <inheritdoc/>
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The content view must be set before FindViewById, which searches this layout.
            SetContentView(Resource.Layout.activity_settingsscheduleweek);

            _header = FindViewById<Header>(Resource.Id.activity_settingsscheduleweek_header);

            SetBindings();
        }

        private void SetBindings()
        {
            var set = this.CreateBindingSet<SettingsScheduleWeekActivity, SettingsScheduleWeekViewModel>();

            set.Bind(_header.NavigationLeftImageButton).For(v => v.ClickCommand).To(vm => vm.BackCommand);
            set.Bind(_header).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceBack);
            
            // Apply activates the two bindings declared in the set.
            set.Apply();
        }
    }
}
