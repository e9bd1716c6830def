/*
 * Builds the schedule settings screen: a centred header whose left icon runs the view model's
 * BackCommand, and a column of list rows, one per entry in ViewModel.ScheduleItems. OnCreate finds
 * the views and applies the binding, then calls CreateItems, which needs _listItemWrapper already
 * found. Each row copies its title, left icon, enabled flag and navigate action from its item.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Widgets;
using MeltaVo.Droid.Source.Widgets.Mvx;
using static MeltaVo.Droid.Source.Widgets.ListItemWidget;
using AndroidX.AppCompat.Widget;
using MeltaVo.Core.ViewModels.ScheduleSettings;

namespace MeltaVo.Droid.Source.Views.ScheduleSettings
{
    [Activity(Label = "Account Settings",
            ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
            WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateHidden)]
    public class ScheduleSettingsActivity : BaseView<ScheduleSettingsViewModel>
    {
        /// <summary>
        /// Holds the generated rows; it is assigned in OnCreate and must be set before CreateItems
        /// runs.
        /// </summary>
        private LinearLayout _listItemWrapper;

        public ScheduleSettingsActivity() : base(Resource.Layout.activity_schedule_settings) {}

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            AutoSizingHeaderWidgetView headerWidget = FindViewById<AutoSizingHeaderWidgetView>(Resource.Id.schedule_settings_widget);
            headerWidget.TitleViewGravity = GravityFlags.Center;

            _listItemWrapper = FindViewById<LinearLayout>(Resource.Id.schedule_list_items_wrapper_layout);

            var set = this.CreateBindingSet<ScheduleSettingsActivity, ScheduleSettingsViewModel>();
            // Binds the left icon's click to BackCommand; the binding takes effect only after
            // Apply.
            set.Bind(headerWidget.LeftIconButton).For("Click").To(vm => vm.BackCommand);
            set.Apply();

            // Rows are built once from ScheduleItems; later changes to that collection do not
            // rebuild them.
            CreateItems();
        }

        private void CreateItems()
        {
            // Clears the wrapper first so calling this again does not append duplicate rows.
            _listItemWrapper.RemoveAllViews();

            // Rows are added in the collection's order, so the screen order matches ScheduleItems.
            // An empty collection leaves the wrapper with no rows.
            foreach (var item in ViewModel.ScheduleItems)
            {
                // Every row gets the same Id, so FindViewById on it returns only the first row.
                var listItem = new ListItemWidgetView(this)
                {
                    Id = Resource.Id.schedule_settings_item,
                    Orientation = Orientation.Vertical,
                    Type = ListItemType.Normal,
                    TitleText = item.TitleText,
                    NavigateAction = item.NavigateCommand,
                    Enabled = item.ItemEnabled,
                    LeftIconDrawableName = item.LeftIconName
                };

                _listItemWrapper.AddView(listItem);
            }
        }
    }
}
