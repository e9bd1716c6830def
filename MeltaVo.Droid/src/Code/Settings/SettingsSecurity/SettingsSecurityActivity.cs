/*
 * Portrait-only security settings screen. OnCreate inflates the layout and looks up the header and
 * the divider container. SetStyling then sets the divider's side padding, and SetDataBinding binds
 * the header's back button command and left image to the view model. Both helpers use fields
 * filled by those lookups, so they must run after them.
 */
using Android.App;
using Android.Content.PM;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MileFen.Core.Common.Models;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Code.Settings.SettingsSecurity;
using MeltaVo.Droid.Code.Common;

namespace MeltaVo.Droid.Code.Settings.SettingsSecurity
{
    [Activity(Label = nameof(SettingsSecurityActivity), ScreenOrientation = ScreenOrientation.Portrait)]
    public class SettingsSecurityActivity : BaseActivity<SettingsSecurityViewModel>
    {
        Header _header;
        Container _containerDivider;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_settingssecurity);
            _header = FindViewById<Header>(Resource.Id.activity_settingssecurity_header);
            _containerDivider = FindViewById<Container>(Resource.Id.activity_settingssecurity_container_divider);

            SetStyling();
            SetDataBinding();
        }

        private void SetStyling()
        {
            // Left and right padding get the same value: the float cast of an
            // OpcoOverrideDimension built from 20, 0 and 20.
            _containerDivider.PaddingLeft = (float)new OpcoOverrideDimension(20, 0, 20);
            _containerDivider.PaddingRight = (float)new OpcoOverrideDimension(20, 0, 20);
        }

        private void SetDataBinding()
        {
            var set = this.CreateBindingSet<SettingsSecurityActivity, SettingsSecurityViewModel>();
            
            // Tapping the header's left button runs the view model's BackCommand.
            set.Bind(_header.NavigationLeftImageButton)
                .For(v => v.ClickCommand)
                .To(vm => vm.BackCommand);
            set.Bind(_header)
                .For(v => v.LeftImageButtonResource)
                .To(vm => vm.ImageResourceBack);

            set.Apply();
        }
    }
}
