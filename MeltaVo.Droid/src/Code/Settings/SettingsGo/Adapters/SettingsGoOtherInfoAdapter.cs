/*
 * Builds the rows of a RecyclerView list for other information. Each row is inflated through a
 * binding context of its own and wrapped in a SettingsGoOtherInfoViewHolder. The row's background
 * container is then shifted by the left padding stored when the adapter was created.
 */
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Droid.Code.Settings.SettingsGo.ViewHolders;

namespace MeltaVo.Droid.Code.Settings.SettingsGo.Adapters;

public class SettingsGoOtherInfoAdapter : ListViewAdapter
{
    private readonly float _padding;

    public SettingsGoOtherInfoAdapter(IMvxAndroidBindingContext bindingContext, float padding) : base(bindingContext)
    {
        _padding = padding;
    }

    public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent,
        int viewType)
    {
        // A separate binding context per row keeps each row's bindings apart from the adapter's
        // context.
        var itemBindingContext =
            new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

        var itemViewHolder = new SettingsGoOtherInfoViewHolder(
            itemBindingContext.BindingInflate(Resource.Layout.fragment_settingsGoOtherInfoViewItem, parent, false),
            itemBindingContext);

        var container = itemViewHolder.ItemView.FindViewById<Container>(Resource
            .Id.fragment_settingsGoOtherInfoViewItem_container_background)!;
        // The padding is applied once, when the row is created, so recycled rows keep it.
        container.PaddingLeft = _padding;
        
        return itemViewHolder;
    }
}
