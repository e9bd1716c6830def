/*
 * Builds the rows of a RecyclerView list of locations. Each row layout is inflated through its own
 * MvvmCross binding context and wrapped in a SettingsGoLocationViewHolder. Its background
 * container is then given the left padding that was passed to the adapter's constructor.
 */
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Droid.Code.Settings.SettingsGo.ViewHolders;

namespace MeltaVo.Droid.Code.Settings.SettingsGo.Adapters;

public class SettingsGoLocationsAdapter : ListViewAdapter
{
    private readonly float _padding;

    public SettingsGoLocationsAdapter(IMvxAndroidBindingContext bindingContext, float padding) : base(bindingContext)
    {
        _padding = padding;
    }

    public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent,
        int viewType)
    {
        // Each row gets a new binding context on the parent's Android context, sharing the
        // adapter's inflater holder instead of reusing the adapter's own context.
        var itemBindingContext =
            new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

        var itemViewHolder =
            new SettingsGoLocationViewHolder(
                itemBindingContext.BindingInflate(Resource.Layout.fragment_settingsGoLocationViewItem, parent, false),
                itemBindingContext);

        // The ! assumes the row layout always contains this container id. Every row receives the
        // same padding value.
        var container = itemViewHolder.ItemView.FindViewById<Container>(Resource
            .Id.fragment_settingsGoLocationViewItem_container_background)!;
        container.PaddingLeft = _padding;

        return itemViewHolder;
    }
}
