/*
 * An activity that builds privacy and security rows by hand in two LinearLayouts, with no list
 * adapter. OnCreate reads the stored screenshot flag and seeds PrivacyItems with a screenshot
 * switch that calls SetScreenShotSetting. It then loads the view model's data on a background
 * thread. When the view model raises OnDataLoaded, CreateListItems rebuilds both sections on the
 * UI thread. Toggling the switch updates the view model, stores the flag through the settings
 * manager and sends a local broadcast with the new value.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.Core.Content;
using Android.Views;
using Android.Widget;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Views;
using MeltaVo.Core.Model.AppSettings;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.SecuritySettings;
using MeltaVo.Droid.Source.Broadcasts.SettingChanges;
using MeltaVo.Droid.Source.Plugins.Droid;
using MeltaVo.Droid.Source.Widgets;
using AndroidX.LocalBroadcastManager.Content;
using SoftInput = Android.Views.SoftInput;

namespace MeltaVo.Droid.Source.Views.SecuritySettings
{
	[Activity(Label = @"Account Settings", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan)]
	public class SecuritySettingsView : BaseView<SecuritySettingsViewModel>
	{
		private LinearLayout securityListItemWrapper;
		private LinearLayout privacyListItemWrapper;
		private AutoSizingHeaderWidgetView HeaderWidgetView;

		/// <summary>
		/// Kept in a field and given to the screenshot item as its control-clicked command. The
		/// bool it receives becomes the stored screenshot setting.
		/// </summary>
		private MvxCommand<bool> mScreenshotSwitchClicked;

		public SecuritySettingsView() : base(Resource.Layout.SecuritySettingsView)
		{
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			privacyListItemWrapper = FindViewById<LinearLayout>(Resource.Id.privacyListItemWrapper);
			securityListItemWrapper = FindViewById<LinearLayout>(Resource.Id.securityListItemWrapper);

            HeaderWidgetView = FindViewById<AutoSizingHeaderWidgetView>(Resource.Id.header_widget_view);
            HeaderWidgetView.TitleViewGravity = GravityFlags.Center;
            HeaderWidgetView.OnLeftButtonClicked += async (sender, e) => await ViewModel?.BackCommand?.ExecuteAsync();

			// Read once here, so the switch item starts from the stored flag and not from a value
			// in the view model.
			var screenshotsEnabled = DependencyUtils.Resolve<IDroidSettingsManager>().ScreenshotsEnabled;
			mScreenshotSwitchClicked = new MvxCommand<bool>(SetScreenShotSetting);
			// Subscribed before the load starts so this load's OnDataLoaded is not missed.
			// OnDestroy removes the handler again.
			ViewModel.OnDataLoaded += OnModelPropertyChange;

			Task.Run(async () =>
			{
				// Clearing and then inserting at index 0 puts the screenshot switch first. It
				// happens before LoadDataAsync is awaited, so it is already in place when the load
				// runs.
				ViewModel.PrivacyItems.Clear();
				ViewModel.PrivacyItems.Insert(0, new AllAppSettingItem(
																	  ViewModel.ScreenShotTitleText,
																	  true,
                                                                      screenshotsEnabled,
																	  null,
																	  mScreenshotSwitchClicked,
																	  null,
																	  ViewModel.ScreenShotSubtitleText,
																	  null,
																	  AppSettingItemType.Switch));

				await ViewModel.LoadDataAsync();
			});
		}

		/// <summary>
		/// The load runs inside Task.Run, so OnDataLoaded may arrive off the UI thread.
		/// RunOnUiThread moves the rebuild onto the UI thread.
		/// </summary>
		private void OnModelPropertyChange(object sender, EventArgs e) => RunOnUiThread(CreateListItems);

		private void CreateListItems()
		{
			// Each rebuild removes the old rows first, so repeated OnDataLoaded events replace the
			// rows and do not duplicate them.
			privacyListItemWrapper.RemoveAllViews();

			foreach (var item in ViewModel.PrivacyItems)
			{
				ListItemWidgetView privacyItemView = new ListItemWidgetView(this);
				// An item with a null Type, or a Type not matched below, keeps the widget's
				// default ListItemType.
				if (item.Type != null)
				{
					switch (item.Type)
					{
						case AppSettingItemType.Switch:
							privacyItemView.Type = ListItemWidget.ListItemType.WithSwitch;
							break;
						case AppSettingItemType.CheckBox:
							privacyItemView.Type = ListItemWidget.ListItemType.CheckBox;
							break;
						case AppSettingItemType.CheckMark:
							privacyItemView.Type = ListItemWidget.ListItemType.CheckMark;
							break;
					}
				}
				privacyItemView.Orientation = Android.Widget.Orientation.Vertical;
				privacyItemView.TitleText = item.TitleText;
				privacyItemView.SubTitleText = item.SubTitleText;
				privacyItemView.Enabled = item.ItemEnabled;
				privacyItemView.ItemOn = item.ItemOn;
				privacyItemView.NavigateAction = item.NavigateCommand;
				privacyItemView.ControlClickedAction = item.ControlClickedCommand;

                // If adding a privacy row fails, the error is logged and that row is skipped while
                // the loop goes on with the rest. The security loop below adds its rows without
                // this guard.
                try
                {
                    privacyListItemWrapper.AddView(privacyItemView);
                }
                catch (Exception ex)
                {
                    LogTrace.TaggedTrace(nameof(SecuritySettingsView), "Add list item to view error", ex);
                }
			}

			securityListItemWrapper.RemoveAllViews();
			foreach (var item in ViewModel.SecurityItems)
			{
				ListItemWidgetView securityItemView = new ListItemWidgetView(this);
				securityItemView.Orientation = Android.Widget.Orientation.Vertical;
				// Security rows start as Normal and change only when the item's Type matches a
				// case below. ItemOn is applied once the type is settled.
				securityItemView.Type = ListItemWidget.ListItemType.Normal;
				securityItemView.TitleText = item.TitleText;
				securityItemView.SubTitleText = item.SubTitleText;
				securityItemView.Enabled = item.ItemEnabled;
				securityItemView.NavigateAction = item.NavigateCommand;
				securityItemView.ControlClickedAction = item.ControlClickedCommand;
				if (item.Type != null)
				{
					switch (item.Type)
					{
						case AppSettingItemType.Switch:
							securityItemView.Type = ListItemWidget.ListItemType.WithSwitch;
							break;
						case AppSettingItemType.CheckBox:
							securityItemView.Type = ListItemWidget.ListItemType.CheckBox;
							break;
						case AppSettingItemType.CheckMark:
							securityItemView.Type = ListItemWidget.ListItemType.CheckMark;
							break;
					}
				}
				securityItemView.ItemOn = item.ItemOn;

				securityListItemWrapper.AddView(securityItemView);
			}
		}

		/// <summary>
		/// The order is the view model first (when present), then the stored setting, then the
		/// broadcast. The setting is still stored and broadcast when ViewModel is null.
		/// </summary>
		private void SetScreenShotSetting(bool itemOn)
		{
			if (ViewModel != null)
			{
				ViewModel.ScreenshotSwitchClickedCommand.Execute(itemOn);
			}

			DependencyUtils.Resolve<IDroidSettingsManager>().StoreScreenshotsEnabled(itemOn);
			BroadcastScreenshotSettingChange(itemOn);
		}

		private void BroadcastScreenshotSettingChange(bool enableScreenshots)
		{
			var intent = new Android.Content.Intent(ScreenshotSettingChangedBroadcastReceiver.BroadcastIdentifier);
			intent.PutExtra(ScreenshotSettingChangedBroadcastReceiver.BroadcastParamScreenshotEnabled, enableScreenshots);
			// LocalBroadcastManager delivers only inside this app's process, to receivers
			// registered for the same action.
			LocalBroadcastManager.GetInstance(Application.Context).SendBroadcast(intent);
		}

		protected override void OnDestroy()
		{
			// The handler is removed only when a view model exists, which matches where it was
			// added in OnCreate.
			if (ViewModel != null)
			{
				ViewModel.OnDataLoaded -= OnModelPropertyChange;
			}

			base.OnDestroy();
		}
	}
}
