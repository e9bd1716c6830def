/*
 * Portrait-only schedule settings screen. It inflates its layout and looks up the header. It then
 * binds the header's left navigation button to BackCommand and its left image resource to
 * ImageResourceBack on the view model.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Droid.Source.Molecules.Headers;
using MeltaVo.Core.Code.Settings.SettingsSchedule;
using MeltaVo.Droid.Code.Common;

namespace MeltaVo.Droid.Code.Settings.SettingsSchedule
{
    /// <summary>
    /// The Label is the class name, and the orientation is locked to portrait.
    /// </summary>
    [Activity(Label = nameof(SettingsScheduleActivity), ScreenOrientation = ScreenOrientation.Portrait)]
    public class SettingsScheduleActivity : BaseActivity<SettingsScheduleViewModel>
    {
        Header _header;

        /// <inheritdoc/>
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_settingsschedule);

            // SetBindings relies on this lookup; calling it earlier would bind against a null
            // header.
            _header = FindViewById<Header>(Resource.Id.activity_settingsschedule_header);

            SetBindings();
        }

        private void SetBindings()
        {
            var set = this.CreateBindingSet<SettingsScheduleActivity, SettingsScheduleViewModel>();

            set.Bind(_header.NavigationLeftImageButton).For(v => v.ClickCommand).To(vm => vm.BackCommand);
            set.Bind(_header).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceBack);

            set.Apply();
        }
    }
}
