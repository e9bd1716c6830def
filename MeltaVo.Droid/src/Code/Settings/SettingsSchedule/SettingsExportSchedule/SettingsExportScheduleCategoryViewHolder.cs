/*
 * Category row of the export schedule list. It adds nothing to ListViewViewHolder, which handles
 * its binding.
 */
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListViews;

namespace MeltaVo.Droid.Code.Settings.SettingsSchedule.SettingsExportSchedule
{
    public class SettingsExportScheduleCategoryViewHolder : ListViewViewHolder
    {
        public SettingsExportScheduleCategoryViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context) { }
    }
}
