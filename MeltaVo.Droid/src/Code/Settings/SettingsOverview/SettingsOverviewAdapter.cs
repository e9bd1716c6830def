/*
 * Creates the rows of the settings overview list. Each row is inflated from the navigational list
 * item layout into its own binding context, which shares the adapter's layout inflater holder.
 * Each row is wrapped in a SettingsOverviewViewHolder.
 */
using Android.Text;
using Android.Text.Style;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListViews;

namespace MeltaVo.Droid.Code.Settings.SettingsOverview
{
    public class SettingsOverviewAdapter : ListViewAdapter
    {
        public SettingsOverviewAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext) { }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

            return new SettingsOverviewViewHolder(bindingContext.BindingInflate(Resource.Layout.listitem_navigationallistitem, parent, false), bindingContext);
        }
    }
}
