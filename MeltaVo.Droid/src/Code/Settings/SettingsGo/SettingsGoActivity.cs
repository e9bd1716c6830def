/*
 * Builds the Go settings screen: after inflating the layout it finds the header, two lists and a
 * divider, gives each list its own adapter, pads the divider and binds the view model. Styling and
 * bindings run last because they touch views that must already be looked up. A blocking loader
 * covers the screen while the view model initializes.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using AndroidX.Core.Content.Resources;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MeltaVo.Core.Code.Settings.SettingsGo;
using MeltaVo.Droid.Code.Common;
using MeltaVo.Droid.Code.Settings.SettingsGo.Adapters;
using MileFen.Core.Common.Models;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.ListViews;

namespace MeltaVo.Droid.Code.Settings.SettingsGo
{
	[Activity(
		Label = "Go settings",
		ScreenOrientation = ScreenOrientation.Portrait,
		WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden
	)]
	public class SettingsGoActivity : BaseActivity<SettingsGoViewModel>
	{
		/// <summary>
		/// Shared item padding handed to both list adapters, so location rows and other-info rows
		/// get the same spacing.
		/// </summary>
		private readonly float listItemPadding = 30f;

		private IBlockingLoader _blockingLoader;
		
		private ListView _listViewLocations;
		private ListView _listViewOtherInfo;
		private Header _header;
		private Container _containerDivider;

		protected override void OnCreate(global::Android.OS.Bundle bundle)
		{
			base.OnCreate(bundle);
			// Must come before every FindViewById call, which would otherwise return null because
			// no layout is set yet.
			SetContentView(Resource.Layout.settings_go);

			_blockingLoader = new BlockingLoader(this);
			
			_header = FindViewById<Header>(Resource.Id.settings_go_header);
			
			_listViewLocations = FindViewById<ListView>(Resource.Id.settings_go_locations_list_view_list_items);
			_listViewOtherInfo = FindViewById<ListView>(Resource.Id.settings_go_other_info_list_view_list_items);

			_containerDivider = FindViewById<Container>(Resource.Id.settings_go_divider);
			
			// Both adapters are built on the activity's binding context and the same padding; the
			// list contents themselves are not assigned here.
			var locationsAdapter = new SettingsGoLocationsAdapter(this.BindingContext as IMvxAndroidBindingContext, listItemPadding);
			_listViewLocations.Adapter = locationsAdapter;
			
			var infoAdapter = new SettingsGoOtherInfoAdapter(this.BindingContext as IMvxAndroidBindingContext, listItemPadding);
			_listViewOtherInfo.Adapter = infoAdapter;

			SetStyling();
			SetDataBinding();
		}

		private void SetStyling()
		{
			// Left and right padding come from the same dimension value, so the divider is inset
			// equally on both sides.
			_containerDivider.PaddingLeft = (float)new OpcoOverrideDimension(20, 0, 20);
			_containerDivider.PaddingRight = (float)new OpcoOverrideDimension(20, 0, 20);
		}

		private void SetDataBinding()
		{
			var bindingSet = this.CreateBindingSet<SettingsGoActivity, SettingsGoViewModel>();

			// Active follows IsNotCompleted, so the loader shows while InitializeTask runs and
			// hides once it ends, whether it succeeded or failed.
			bindingSet.Bind(_blockingLoader)
				.For(v => v.Active)
				.To(vm => vm.InitializeTask.IsNotCompleted);
			
			bindingSet.Bind(_header.NavigationLeftImageButton)
				.For(v => v.ClickCommand)
				.To(vm => vm.BackCommand);
			bindingSet.Bind(_header)
				.For(v => v.LeftImageButtonResource)
				.To(vm => vm.ImageResourceBack);

			bindingSet.Bind(_header.NavigationSecondRightImageButton)
				.For(v => v.ClickCommand)
				.To(vm => vm.EditGoCommand);
			
			bindingSet.Apply();
		}
	}
}
