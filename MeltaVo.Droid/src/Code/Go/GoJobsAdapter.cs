/*
 * Adapter for the Go jobs list that inflates each row from the go jobs view holder layout and
 * flags the row at position 0 as the first item.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Go.Common;

namespace MeltaVo.Droid.Code.Go
{
    public class GoJobsAdapter : ListViewAdapter
    {
        public GoJobsAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext) { }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each row gets its own binding context, which shares the adapter's layout inflater
            // holder, so every row binds to its own item.
            IMvxAndroidBindingContext bindingContext = new MvxAndroidBindingContext(parent.Context, base.BindingContext.LayoutInflaterHolder);
            View view = bindingContext.BindingInflate(Resource.Layout.view_go_jobs_view_holder, parent, false);
            return new GoJobsViewHolder(view, bindingContext, parent.Context);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            base.OnBindViewHolder(holder, position);

            if (holder is GoJobsViewHolder goJobsViewHolder)
            {
                // Set on every bind because holders are recycled. A holder first shown at position
                // 0 and later reused at position 5 gets false.
                goJobsViewHolder.IsFirstItem = position == 0;
            }
        }
    }
}
