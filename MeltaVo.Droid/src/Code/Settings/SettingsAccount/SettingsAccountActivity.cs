/*
 * Account settings screen bound to SettingsAccountViewModel. OnCreate inflates the layout, finds
 * the header and divider views and creates a blocking loader, then applies padding and bindings in
 * that order, since the bindings target the loader and header found just before. The view model
 * drives the loader's visibility, the back button's command and image, and the edit-profile
 * command of the second right header button.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MileFen.Core.Common.Models;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Droid.Source.Atoms.Dividers;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Code.Settings.SettingsAccount;
using MeltaVo.Droid.Code.Common;

namespace MeltaVo.Droid.Code.Settings.SettingsAccount
{
    [Activity(
        Label = "Account settings",
        ScreenOrientation = ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateAlwaysHidden)]
    public class SettingsAccountActivity : BaseActivity<SettingsAccountViewModel>
    {
        private IBlockingLoader _blockingLoader;
        private Header _header;
        private DefaultDivider _divider;
        private Container _containerDivider;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.fragment_settings_account);
        
            _header = FindViewById<Header>(Resource.Id.header);
            _divider = FindViewById<DefaultDivider>(Resource.Id.divider);
            _containerDivider = FindViewById<Container>(Resource.Id.container_divider);
            
            _blockingLoader = new BlockingLoader(this);
            
            SetStyling();
            SetDataBinding();
        }

        private void SetStyling()
        {
            // The left and right padding of the divider container come from the same
            // OpcoOverrideDimension arguments, cast to float.
            _containerDivider.PaddingLeft = (float)new OpcoOverrideDimension(20d, 0d, 20d);
            _containerDivider.PaddingRight = (float)new OpcoOverrideDimension(20d, 0d, 20d);
            
            // The birthday, phone number and delete account containers all get the same padding
            // reset.
            UpdateContainerWrapper(FindViewById<Container>(Resource.Id.container_birthday));
            UpdateContainerWrapper(FindViewById<Container>(Resource.Id.container_phone_number));
            UpdateContainerWrapper(FindViewById<Container>(Resource.Id.container_delete_account));
        }

        private void UpdateContainerWrapper(Container container)
        {
            // All padding is cleared first, and then the left side alone is set from
            // OpcoOverrideDimension.
            container.Padding = 0f;
            container.PaddingLeft = (float)new OpcoOverrideDimension(10d, 10d, 10d);
        }

        private void SetDataBinding()
        {
            var set = this.CreateBindingSet<SettingsAccountActivity, SettingsAccountViewModel>();

            set.Bind(_blockingLoader)
                .For(v => v.Active)
                .To(vm => vm.ShowBlockingLoader);
            
            // Back navigation runs through the view model's BackCommand, not through the activity
            // closing itself.
            set.Bind(_header.NavigationLeftImageButton)
                .For(v => v.ClickCommand)
                .To(vm => vm.BackCommand);
            set.Bind(_header)
                .For(v => v.LeftImageButtonResource)
                .To(vm => vm.ImageResourceBack);

            // The second right header button opens profile editing through EditProfileCommand.
            set.Bind(_header.NavigationSecondRightImageButton)
                .For(v => v.ClickCommand)
                .To(vm => vm.EditProfileCommand);

            set.Apply();
        }
    }
}
