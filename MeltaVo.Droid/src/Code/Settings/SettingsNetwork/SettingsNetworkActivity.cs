/*
 * Shows the network settings screen in portrait and binds its header to the view model. The left
 * navigation button's click runs BackCommand, and its image comes from ImageResourceBack. The
 * header is looked up after SetContentView so that SetBindings has a view to bind to.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using MvvmCross.Binding.BindingContext;
using MileFen.Core.Definitions.Atoms.Buttons;
using MileFen.Droid.Source.Molecules.Headers;
using MeltaVo.Core.Code.Settings.SettingsNetwork;
using MeltaVo.Droid.Code.Common;

namespace MeltaVo.Droid.Code.Settings.SettingsNetwork
{
    [Activity(Label = "SettingsNetworkActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SettingsNetworkActivity : BaseActivity<SettingsNetworkViewModel>
    {
        private Header _header;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_network_settings);

            _header = FindViewById<Header>(Resource.Id.header);

            SetBindings();

        }

        private void SetBindings()
        {
            var bindingSet = this.CreateBindingSet<SettingsNetworkActivity, SettingsNetworkViewModel>();
            // Click is bound by event name as a string. None of these bindings take effect until
            // Apply is called.
            bindingSet.Bind(_header.NavigationLeftImageButton).For("Click").To(vm => vm.BackCommand);
            bindingSet.Bind(_header).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceBack);
            bindingSet.Apply();
        }
    }
}
