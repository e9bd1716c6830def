/*
 * Hosts the multi-page Go stop modal: it inflates the modal layout over a transparent theme and
 * hands the pager found there to the base class, the same pager id the stop fragments name in
 * their presentation attributes.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using MileFen.Droid.Source.Common.Tabs;
using MeltaVo.Core.Code.Settings.SettingsGo.SettingsGoStop;
using MeltaVo.Droid.Code.Common.Modals;

namespace MeltaVo.Droid.Code.Settings.SettingsGo.SettingsGoStop
{
	[Activity(
		Label = nameof(SettingsGoStopModalActivity),
		Theme = "@style/Theme.Transparant.Modal",
		WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateHidden
	)]
	public class SettingsGoStopModalActivity : BaseMultiPageModalActivity<SettingsGoStopModalViewModel>
	{
		protected override void OnCreate(global::Android.OS.Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.settings_go_stop_modal);
			
			ViewPager = FindViewById<LockableViewPager>(Resource.Id.settings_go_stop_modal_pager);
		}
	}
}
