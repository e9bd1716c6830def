/*
 * Gives criteria rows a holder type of their own, with all binding and view handling taken
 * unchanged from the list view holder it extends.
 */
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListViews;

namespace MileFen.Droid.Source.Molecules.InputFields.ViewHolders
{
    public class CriteriaItemViewHolder : ListViewViewHolder
    {
        public CriteriaItemViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
        }
    }
}
