/*
 * Marks chapter title rows (view type 0) in VudListViewAdapter, which switches on the holder type;
 * it adds nothing to ListViewViewHolder.
 */
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListViews;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.VUD.Tabs
{
    public class VudItemHeaderViewHolder : ListViewViewHolder
    {
        public VudItemHeaderViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
        }
    }
}
