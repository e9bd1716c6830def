/*
 * Marks the leading body-text row at position 0 in VudListViewAdapter, whose bind step matches on
 * this type to set that row's text.
 */
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListViews;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.VUD.Tabs
{
    public class VudListViewHeaderViewHolder : ListViewViewHolder
    {
        public VudListViewHeaderViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
            
        }
    }
}
