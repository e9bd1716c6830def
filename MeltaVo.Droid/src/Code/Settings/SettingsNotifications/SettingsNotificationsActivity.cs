/*
 * Sets up the notification settings screen. OnCreate creates a blocking loader, inflates the
 * layout, finds the header and list, and gives the list an adapter that uses the activity's
 * binding context. It then binds the loader to the view model's initialize task and binds the
 * header's left button to the back command and its icon.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Code.Settings.SettingsNotifications;
using MeltaVo.Droid.Code.Common;

namespace MeltaVo.Droid.Code.Settings.SettingsNotifications
{
    /// <summary>
    /// Portrait notification settings; the soft keyboard starts hidden and the window resizes when
    /// it appears.
    /// </summary>
    [Activity(Label = "Notifications settings", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize)]
    public class SettingsNotificationsActivity : BaseActivity<SettingsNotificationsViewModel>
    {
        private IBlockingLoader _blockingLoader;

        private ListView _listview;

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            // The loader is created before the binding set is applied, because that binding
            // targets it.
            _blockingLoader = new BlockingLoader(this);

            // The FindViewById calls below only return views once this layout is set, so it must
            // come before them.
            SetContentView(Resource.Layout.activity_settingsnotifications);

            var header = FindViewById<Header>(Resource.Id.activity_settingsnotifications_header);
            _listview = FindViewById<ListView>(Resource.Id.activity_settingsnotifications_listview);

            var adapter = new SettingsNotificationsAdapter(BindingContext as IMvxAndroidBindingContext);
            _listview.Adapter = adapter;

            var set = this.CreateBindingSet<SettingsNotificationsActivity, SettingsNotificationsViewModel>();

            // A blocking loader covers the screen until the initialize task completes.
            set.Bind(_blockingLoader).For(v => v.Active).To(vm => vm.InitializeTask.IsNotCompleted);

            // The header's left button runs the view model's back command, and its image comes
            // from the view model's back image resource.
            set.Bind(header.NavigationLeftImageButton)
                .For(v => v.ClickCommand)
                .To(vm => vm.BackCommand);
            set.Bind(header)
                .For(v => v.LeftImageButtonResource)
                .To(vm => vm.ImageResourceBack);

            // Nothing set up on this binding set takes effect until Apply, so it has to run after
            // every Bind call.
            set.Apply();
        }
    }
}
