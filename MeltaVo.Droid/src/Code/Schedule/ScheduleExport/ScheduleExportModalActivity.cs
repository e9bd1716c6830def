/*
 * Shows the schedule export flow as a transparent modal activity typed to its view model. OnCreate
 * inflates the export layout and passes its lockable pager to the base class through ViewPager.
 */
using Android.App;
using Android.Runtime;
using MeltaVo.Droid.Code.Common.Modals;
using MileFen.Droid.Source.Common.Tabs;
using MeltaVo.Core.Code.Schedule.ScheduleExport;
using MvvmCross;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace MeltaVo.Droid.Code.Schedule.ScheduleExport
{
    [Activity(
        Label = "ScheduleExportModalActivity",
        Theme = "@style/Theme.Transparant.Modal"

    )]
    public class ScheduleExportModalActivity : BaseMultiPageModalActivity<ScheduleExportModalViewModal>
    {
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            // The base call comes first, before this activity builds its own layout.
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_schedule_export_modal);

            // The pager is assigned after SetContentView, because before that FindViewById cannot
            // find it.
            ViewPager = FindViewById<LockableViewPager>(Resource.Id.containerViewPager);
        }
    }
}
