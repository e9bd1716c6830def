/*
 * Creates list rows for a health overview by inflating a bound layout for each row and wrapping it
 * in a HealthOverviewViewHolder.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListViews;

namespace MeltaVo.Droid.Code.Health.HealthOverview;

public class HealthOverviewAdapter : ListViewAdapter
{
    public HealthOverviewAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
    {
    }

    public override RecyclerView.ViewHolder OnCreateViewHolder(
        ViewGroup parent,
        int viewType)
    {
        // Each row gets its own binding context, built from the parent's context and the adapter's
        // shared inflater holder, so its bindings stay separate from other rows.
        var bindingContext = new MvxAndroidBindingContext(
            parent.Context,
            BindingContext.LayoutInflaterHolder);
        var itemBindingContext = bindingContext;

        // attachToRoot is false because the RecyclerView attaches the row itself.
        var view = bindingContext.BindingInflate(
            Resource.Layout.HealthOverviewAdapter,
            parent,
            false);

        return new HealthOverviewViewHolder(view, itemBindingContext)
        {
            Id = Resource.Layout.HealthOverviewAdapter
        };
    }
}
