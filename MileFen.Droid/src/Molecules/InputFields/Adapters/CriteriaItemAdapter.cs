/*
 * Builds recycler rows by inflating each one through an MvvmCross binding context, and forwards
 * taps on a row to the parent of the view group given to the constructor, so tapping an item acts
 * like tapping that container.
 */
using System;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.InputFields.ViewHolders;
using MileFen.Droid.Source.Molecules.ListViews;

namespace MileFen.Droid.Source.Molecules.InputFields.Adapters
{
    public class CriteriaItemAdapter : ListViewAdapter
    {
        private readonly ViewGroup _viewGroupComponent;

        public CriteriaItemAdapter(ViewGroup component)
        {
            this._viewGroupComponent = component;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            MvxAndroidBindingContext context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            // The view is inflated unattached because RecyclerView attaches holder views itself.
            return new CriteriaItemViewHolder(context.BindingInflate(Resource.Layout.CriteriaItemViewHolder, parent, false), context);
        }

        /// <summary>
        /// Returning the position as the view type gives each row its own type, so holders are not
        /// shared between positions.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            return position;
        }

        /// <summary>
        /// A null component or a parent that is not a ViewGroup drops the click without effect.
        /// </summary>
        protected override void OnItemViewClick(object sender, EventArgs e)
        {
            (this._viewGroupComponent?.Parent as ViewGroup)?.CallOnClick();
        }

        protected override void OnItemViewLongClick(object sender, EventArgs e)
        {
            (this._viewGroupComponent?.Parent as ViewGroup)?.PerformLongClick();
        }
    }
}
