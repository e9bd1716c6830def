/*
 * A portrait screen shows the view model's week items as check-mark rows that are built once in
 * code and then kept in step with the model. OnCreate binds the header's left button to
 * BackCommand, subscribes to PropertyChanged and then creates one ListItemWidgetView for each
 * NumberOfWeekItems entry, keeping the rows in _weekViews in the same order. When
 * NumberOfWeekItems is raised again, only each row's ItemOn state is copied from the entry at the
 * same index; titles, icons and the number of rows are not rebuilt.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using AndroidX.AppCompat.Widget;
using MeltaVo.Core.ViewModels.ScheduleSettings;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Widgets;
using static MeltaVo.Droid.Source.Widgets.ListItemWidget;

namespace MeltaVo.Droid.Source.Views.ScheduleSettings
{
    [Activity(Label = "Account Settings",
            ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
            WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateHidden)]
    public class ScheduleWeekSettingsActivity : BaseView<ScheduleWeekSettingsViewModel>
    {
        private LinearLayout _listItemWrapper;
        /// <summary>
        /// Rows in the same order as NumberOfWeekItems, so index i here matches index i in the
        /// view-model collection.
        /// </summary>
        private List<ListItemWidgetView> _weekViews = new List<ListItemWidgetView>();

        public ScheduleWeekSettingsActivity() : base (Resource.Layout.activity_schedule_week_settings) {}

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            AutoSizingHeaderWidgetView headerWidget = FindViewById<AutoSizingHeaderWidgetView>(Resource.Id.schedule_number_of_week_settings_widget);
            headerWidget.TitleViewGravity = GravityFlags.Center;

            _listItemWrapper = FindViewById<LinearLayout>(Resource.Id.filter_list_items_wrapper);

            var set = this.CreateBindingSet<ScheduleWeekSettingsActivity, ScheduleWeekSettingsViewModel>();
            set.Bind(headerWidget.LeftIconButton).For("Click").To(vm => vm.BackCommand);
            set.Apply();

            ViewModel.PropertyChanged += OnViewModelPropertyChanged;
            CreateItems();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _weekViews.Clear();

            if (ViewModel != null)
            {
                ViewModel.PropertyChanged -= OnViewModelPropertyChanged;
            }
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.NumberOfWeekItems))
            {
                // Expects NumberOfWeekItems to hold at least as many entries as rows were created;
                // a shorter collection throws on the index, and extra entries are ignored.
                for (int i = 0; i < _weekViews.Count; i++)
                {
                    _weekViews[i].ItemOn = ViewModel.NumberOfWeekItems[i].ItemOn;
                }
            }
        }

        private void CreateItems()
        {
            // Empties the wrapper first so new rows are not appended after views already inside
            // it.
            _listItemWrapper.RemoveAllViews();

            foreach (var item in ViewModel.NumberOfWeekItems)
            {
                var listItem = new ListItemWidgetView(this)
                {
                    Id = Resource.Id.schedule_settings_item,
                    Orientation = Orientation.Vertical,
                    Type = ListItemType.CheckMark,
                    TitleText = item.TitleText,
                    ControlClickedAction = item.ControlClickedCommand,
                    Enabled = item.ItemEnabled,
                    LeftIconDrawableName = item.LeftIconName,
                    ItemOn = item.ItemOn
                };
                _weekViews.Add(listItem);
                _listItemWrapper.AddView(listItem);
            }
        }
    }
}
