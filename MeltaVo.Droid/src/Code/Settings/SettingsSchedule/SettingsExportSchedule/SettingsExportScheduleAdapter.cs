using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.Extensions;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Settings.Common.Models;

namespace MeltaVo.Droid.Code.Settings.SettingsSchedule.SettingsExportSchedule
{
    /// <summary>
    /// Picks a category header or a radio-button row for each entry in the export list.
    /// </summary>
    public class SettingsExportScheduleAdapter : ListViewAdapter
    {
        public SettingsExportScheduleAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext) { }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // We can't use the base.BindingContext because that's the one from the activity.
            // Don't set the DataContext in the BindingContext because at initial pairing the ItemSource is set afterwards
            // and then it's too late for the DataContext to be picked up
            // https://github.com/MvvmCross/MvvmCross/issues/2382
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

            // View type equals position, so viewType is an index into ItemsSource; for example,
            // viewType 3 reads the fourth item. This means each position gets its own holder type,
            // and rows are never recycled across positions.
            var item = ItemsSource.ElementAt(GetItemViewType(viewType));

            if (item is AppSettingCategory)
            {
                return new SettingsExportScheduleCategoryViewHolder(bindingContext.BindingInflate(Resource.Layout.listitem_settingsexportschedulecategory, parent, false), bindingContext);
            }

            return new SettingsExportScheduleItemViewHolder(bindingContext.BindingInflate(Resource.Layout.listitem_settingsexportscheduleitem, parent, false), bindingContext);
        }

        /// <summary>
        /// Returning the position makes every row its own view type, which lets OnCreateViewHolder
        /// pick the layout from the item at that index.
        /// </summary>
        public override int GetItemViewType(int position) => position;
    }
}
