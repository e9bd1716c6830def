/*
 * Builds the rows of a RecyclerView list by inflating each row layout with its own binding context
 * and wrapping it in a SettingsGoOtherInfoItemViewHolder. Unlike the two adapters above, it
 * applies no padding.
 */
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Droid.Code.Settings.SettingsGo.ViewHolders;

namespace MeltaVo.Droid.Code.Settings.SettingsGo.Adapters;

public class SettingsGoOtherInfoItemAdapter : ListViewAdapter
{
    public SettingsGoOtherInfoItemAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
    {
    }

    public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent,
        int viewType)
    {
        // The new context is built on the parent's Android context and the adapter's inflater
        // holder.
        var itemBindingContext =
            new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

        return new SettingsGoOtherInfoItemViewHolder(
            itemBindingContext.BindingInflate(Resource.Layout.fragment_settingsGoOtherInfoItemViewItem, parent, false),
            itemBindingContext);
    }
}
