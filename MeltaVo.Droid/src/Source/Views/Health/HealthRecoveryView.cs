/*
 * Lets the user choose a recovery date and time and writes the choices into the view model. Date
 * and time dialogs are made once in OnCreate, seeded from the view model's selected date, hour and
 * minute, and opened by taps on the two input fields. The dialogs' callbacks write the chosen
 * values back to the view model, and the header's back button runs the back command.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.OS;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Health;
using MeltaVo.Droid.Source.Utilities;
using MeltaVo.Droid.Source.Widgets;
using MeltaVo.Droid.Source.Widgets.MaterialDesignInputWidgets;
using Color = Android.Graphics.Color;

namespace MeltaVo.Droid.Source.Views.Health
{
    [Activity(Label = "Health Recovery",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class HealthRecoveryView : BaseView<HealthRecoveryViewModel>
    {
        private ActionTextInputLayoutWidgetView mDateInputView;
        private ActionTextInputLayoutWidgetView mTimeInputView;
        private DatePickerDialog mDatePicker;
        private TimePickerDialog mTimePicker;
        AutoSizingHeaderWidgetView HeaderWidgetView;

        public HealthRecoveryView()
          : base(Resource.Layout.HealthRecovery)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            mDateInputView = FindViewById<ActionTextInputLayoutWidgetView>(Resource.Id.health_recovery_date);
            mTimeInputView = FindViewById<ActionTextInputLayoutWidgetView>(Resource.Id.health_recovery_time);
            HeaderWidgetView = FindViewById<AutoSizingHeaderWidgetView>(Resource.Id.healthRecoveryWidgetHeaderView);
            // The starting values are read once here, so the dialogs open on the view model's
            // current selection.
            var today = ViewModel.SelectedDate;
            var hour = ViewModel.SelectedHour;
            var minute = ViewModel.SelectedMinute;

            // Android date pickers count months from zero, so the month is lowered by one; for
            // example, March (Month 3) is passed as 2.
            mDatePicker = new DatePickerDialog(this, ThemeUtilities.ObtainSubTheme(this, Resource.Attribute.LANVEVEXTheme_PickerDialog), OnStartDateSelected,
                today.Year, today.Month - 1, today.Day);
            // The last argument shows the clock in 24-hour format.
            mTimePicker = new TimePickerDialog(this, ThemeUtilities.ObtainSubTheme(this, Resource.Attribute.LANVEVEXTheme_PickerDialog), OnTimeSelected, hour, minute, true);

            // Blocking focus on the picker's children keeps its text fields from taking focus, so
            // the keyboard does not open inside the dialog.
            mDatePicker.DatePicker.DescendantFocusability = Android.Views.DescendantFocusability.BlockDescendants;
            mDateInputView.ClickAction = StartDateClicked;
            mTimeInputView.ClickAction = TimeClicked;
            SetClickHandlers();
        }

        private void StartDateClicked()
        {
            // The date is read from the view model again on each opening, so the dialog shows the
            // latest selection rather than the value from OnCreate.
            mDatePicker.UpdateDate(ViewModel.SelectedDate);
            mDatePicker.SetTitle(string.Empty);
            mDatePicker.Show();
        }

        private void TimeClicked()
        {
            // The time dialog is not reset from the view model, so it keeps the hour and minute it
            // was created with or last set to.
            mTimePicker.SetTitle(string.Empty);
            mTimePicker.Show();
        }

        private void OnStartDateSelected(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            ViewModel.SelectedDate = e.Date;
        }

        private void OnTimeSelected(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Hour and minute are stored as separate view model values, the hour in 24-hour form.
            ViewModel.SelectedHour = e.HourOfDay;
            ViewModel.SelectedMinute = e.Minute;
        }

        public void SetStyling()
        {
            var color = ThemeUtilities.ObtainThemeColor(this, Resource.Attribute.LANVEVEXTextColor_Primary);
            // Mutate gives this button its own copy of the drawable state, so the colour filter
            // does not change other views that share the drawable.
            HeaderWidgetView.LeftIconButton.Background.Mutate().SetColorFilter(color, PorterDuff.Mode.SrcIn);
        }

        private void SetClickHandlers()
        {
            HeaderWidgetView.OnLeftButtonClicked += async (sender, e) =>
            {
                await ViewModel?.BackCommand?.ExecuteAsync();
            };
        }
    }
}
