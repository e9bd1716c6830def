/*
 * Marks chapter body rows in VudListViewAdapter, whose bind step matches on this type to fill the
 * row's web view.
 */
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListViews;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.VUD.Tabs
{
    public class VudItemViewHolder : ListViewViewHolder
    {
        public VudItemViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
        }
    }
}
