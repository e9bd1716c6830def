/*
 * Screen for one availability request, built on an MvvmCross view model. OnCreate wires the back
 * button, the start and end fields, the all-day switch and the reason field to the view model,
 * then binds the reasons list, the selected reason, the note and a blocking loader. Start and end
 * go through PickDateTime. The reason is picked in a dialog that shares the bound adapter and
 * reports back through OnReasonSelected.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.Widget;
using MvvmCross.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.ViewModels.Availability;
using MeltaVo.Droid.Source.Utilities;
using MeltaVo.Droid.Source.Views.Availability.ReasonSelection;
using MeltaVo.Droid.Source.Widgets;
using MeltaVo.Droid.Source.Widgets.MaterialDesignInputWidgets;
using SoftInput = Android.Views.SoftInput;

namespace MeltaVo.Droid.Source.Views.Availability
{
    /// <summary>
    /// One availability or unavailability request: the type, all day or set times, the start and
    /// end picked in date and time dialogs, the reason picked from a list, the note, and save.
    /// </summary>
    [Activity(Label = @"Availability Request", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan)]
    public class AvailabilityRequestView : BaseView<AvailabilityRequestViewModel>
    {
        private AvailabilityReasonsRecyclerAdapter mReasonsAdapter;
        private AvailabilityReasonSelectionDialog mReasonDialog;

        public AvailabilityRequestView() : base(Resource.Layout.availability_request)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            var headerWidgetView = FindViewById<AutoSizingHeaderWidgetView>(Resource.Id.header_widget_view);
            headerWidgetView.OnLeftButtonClicked += async (sender, e) => await ViewModel?.BackCommand?.ExecuteAsync();

            // The text getter is passed as a function rather than a string, so the time picker's
            // title is read after the new date has been stored.
            FindViewById<ActionTextInputLayoutWidgetView>(Resource.Id.availability_request_start).ClickAction = () =>
                PickDateTime(ViewModel.StartDateTime, ViewModel.SelectStartTimeTitleText, () => ViewModel.CurrentStartDateText, value => ViewModel.StartDateTime = value);
            FindViewById<ActionTextInputLayoutWidgetView>(Resource.Id.availability_request_end).ClickAction = () =>
                PickDateTime(ViewModel.EndDateTime, ViewModel.SelectEndTimeTitleText, () => ViewModel.CurrentEndDateText, value => ViewModel.EndDateTime = value);
            // Passes the switch's new checked state to the view model command on every change.
            FindViewById<SwitchCompat>(Resource.Id.availability_request_allday).CheckedChange += (sender, e) =>
                ViewModel.AllDaySwitchClickedCommand.Execute(e.IsChecked);

            // One adapter serves both sides: the bindings below fill it, and the dialog displays
            // it.
            mReasonsAdapter = new AvailabilityReasonsRecyclerAdapter(this);
            mReasonDialog = new AvailabilityReasonSelectionDialog(this, mReasonsAdapter);
            mReasonDialog.ReasonSelected += OnReasonSelected;
            FindViewById<ActionTextInputLayoutWidgetView>(Resource.Id.availability_request_reason).ClickAction = () =>
            {
                // The title is set on each open, so it follows the view model's current label
                // text.
                mReasonDialog.SetTitle(ViewModel.SelectReasonLabelText);
                mReasonDialog.Show();
            };

            var blockingLoader = new BlockingLoader(this);
            var bindingSet = this.CreateBindingSet<AvailabilityRequestView, AvailabilityRequestViewModel>();
            bindingSet.Bind(mReasonsAdapter).For(a => a.Reasons).To(vm => vm.AvailabilityReasons);
            bindingSet.Bind(mReasonsAdapter).For(a => a.SelectedReason).To(vm => vm.SelectedReason);
            bindingSet.Bind(FindViewById<StaticTextInputLayoutWidgetView>(Resource.Id.availability_request_note).EditText).For(v => v.Text).To(vm => vm.Note);
            bindingSet.Bind(blockingLoader).For(l => l.Active).To(vm => vm.IsLoaderVisible);
            bindingSet.Apply();
        }

        /// <summary>
        /// Asks for the date, then, when times count, for the time of that day; each answer goes to
        /// the view model at once.
        /// </summary>
        private void PickDateTime(DateTime current, string title, Func<string> chosenDateText, Action<DateTime> setValue)
        {
            var theme = ThemeUtilities.ObtainSubTheme(this, Resource.Attribute.LANVEVEXTheme_PickerDialog);
            // Opens on the current value's day. Android's date picker counts months from 0, hence
            // current.Month - 1.
            var datePicker = new DatePickerDialog(this, theme, (sender, e) =>
            {
                // e.Date holds only the picked day. Adding the old time of day keeps it, so 09:30
                // stays 09:30 on the new day.
                var chosen = e.Date.Add(current.TimeOfDay);
                setValue(chosen);
                // When times are not relevant, the date alone is stored and no time picker opens.
                if (!ViewModel.TimesAreRelevant) return;
                // The picked time replaces the time of day: choosing 14:15 gives the chosen day
                // plus 14 hours and 15 minutes. Passing true selects the 24-hour clock.
                var timePicker = new TimePickerDialog(this, theme, (s, time) => setValue(chosen.Date.AddHours(time.HourOfDay).AddMinutes(time.Minute)),
                    chosen.Hour, chosen.Minute, true);
                timePicker.SetTitle(chosenDateText());
                timePicker.Show();
            }, current.Year, current.Month - 1, current.Day);
            // Blocks the picker's own text fields, so the keyboard does not open for typed input.
            datePicker.DatePicker.DescendantFocusability = DescendantFocusability.BlockDescendants;
            datePicker.SetTitle(title);
            datePicker.Show();
        }

        private void OnReasonSelected(object sender, UnAvailabilityReasonSelectedEventArgs e)
        {
            // Stored on the view model, whose SelectedReason the adapter's SelectedReason is bound
            // to.
            ViewModel.SelectedReason = e.SelectedReason;
        }

        protected override void OnDestroy()
        {
            // Unsubscribes and dismisses before the base call, so the handler no longer refers to
            // this activity and an open dialog is not left behind.
            mReasonDialog.ReasonSelected -= OnReasonSelected;
            mReasonDialog.Dismiss();
            base.OnDestroy();
        }
    }
}
