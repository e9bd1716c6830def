/*
 * Holder for one other-info group row, which contains its own nested list of info items.
 */
using Android.Views;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MeltaVo.Droid.Code.Settings.SettingsGo.Adapters;
using MileFen.Droid.Source.Molecules.ListViews;

namespace MeltaVo.Droid.Code.Settings.SettingsGo.ViewHolders
{
	public class SettingsGoOtherInfoViewHolder : ListViewViewHolder
	{
		public SettingsGoOtherInfoViewHolder(
			View view,
			IMvxAndroidBindingContext context
		) : base(view, context)
		{
			var listView = view.FindViewById<MileFen.Droid.Source.Molecules.ListViews.ListView>(Resource.Id.settings_go_other_info_item_list_view_list_items);
			// The nested adapter uses this holder's binding context, so its items are inflated
			// under the group row's context rather than the activity's.
			var infoAdapter = new SettingsGoOtherInfoItemAdapter(this.BindingContext as IMvxAndroidBindingContext);
			listView.Adapter = infoAdapter;
		}
	}
}
