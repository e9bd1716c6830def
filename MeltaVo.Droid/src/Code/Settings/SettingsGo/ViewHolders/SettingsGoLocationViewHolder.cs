/*
 * Holder for location rows that only passes the view and binding context to the base list holder.
 */
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListViews;

namespace MeltaVo.Droid.Code.Settings.SettingsGo.ViewHolders
{
	public class SettingsGoLocationViewHolder : ListViewViewHolder
	{
		public SettingsGoLocationViewHolder(
			View view,
			IMvxAndroidBindingContext context
		) : base(view, context)
		{
		}
	}
}
