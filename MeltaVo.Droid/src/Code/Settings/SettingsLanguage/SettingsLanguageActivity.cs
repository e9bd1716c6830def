/*
 * Shows the language settings screen: it inflates the layout, creates a blocking loader and binds
 * it and the header's back button to SettingsLanguageViewModel. The loader is disposed when the
 * activity is destroyed.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MeltaVo.Core.Code.Settings.SettingsAccount;
using MeltaVo.Droid.Code.Common;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.Loaders;

namespace MeltaVo.Droid.Code.Settings.SettingsLanguage
{
	[Activity(
		Label = "Language settings",
		ScreenOrientation = ScreenOrientation.Portrait,
		WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden
	)]
	public class SettingsLanguageActivity : BaseActivity<SettingsLanguageViewModel>
	{
		private IBlockingLoader _blockingLoader;

		protected override void OnCreate(global::Android.OS.Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.settings_language);

			var header = FindViewById<Header>(Resource.Id.settings_language_header);

			_blockingLoader = new BlockingLoader(this);

			var bindingSet = this.CreateBindingSet<SettingsLanguageActivity, SettingsLanguageViewModel>();
			
			// The loader stays active while LoaderTask is running and turns off once it completes,
			// whether it succeeded or faulted.
			bindingSet.Bind(_blockingLoader)
				.For(v => v.Active)
				.To(vm => vm.LoaderTask.IsNotCompleted);

			bindingSet.Bind(header.NavigationLeftImageButton)
				.For(p => p.ClickCommand)
				.To(vm => vm.BackCommand);
			bindingSet.Bind(header)
				.For(p => p.LeftImageButtonResource)
				.To(vm => vm.ImageResourceBack);

			bindingSet.Apply();
		}

		protected override void OnDestroy()
		{
			// The null check and reset make any later pass skip disposal; disposal happens before
			// base.OnDestroy so the loader is released before the activity finishes tearing down.
			if (_blockingLoader != null)
			{
				_blockingLoader.Dispose();
				_blockingLoader = null;
			}
			
			base.OnDestroy();
		}
	}

}
