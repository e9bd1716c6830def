/*
 * Builds the health information form. It finds the widgets in the root view, wires a type spinner
 * that can show a hint row, and creates date and time picker dialogs seeded from the view model.
 * Picker callbacks write the chosen start date, end date, hour and minute back into the view
 * model, and the spinner passes the chosen type to SetSicknessType. The end-date field shows a
 * clear button only while it holds text. Clearing empties both the field and the view model's end
 * date text. The dialogs are created once per view creation, and the click handlers reuse them.
 */
namespace MeltaVo.Droid.Source.Fragments.Health
{
    using System;
    using Android.App;
    using Android.OS;
    using Android.Runtime;
    using AndroidX.AppCompat.Widget;
    using Android.Text;
    using Android.Views;
    using Android.Widget;
    using MeltaVo.Core.SubViewModels.Health.Wizard;
    using MeltaVo.Droid.Source.Base.MvxFragments;
    using MeltaVo.Droid.Source.Controls;
    using MeltaVo.Droid.Source.Widgets.MaterialDesignInputWidgets;
    using MeltaVo.Droid.Source.Widgets.SpinnerWithHint;

    [Register( "meltavo.droid.source.fragments.health.HealthInformationFragment" )]
    public class HealthInformationFragment : MvxBaseFragment<HealthInformationSubViewModel>
    {
        private ActionTextInputLayoutWidgetView mStartDateInputView;
        private ActionTextInputLayoutWidgetView mStartTimeInputView;
        private ActionTextInputLayoutWidgetView mEndDateInputView;
        private StaticTextInputLayoutWidgetView mPhoneNumberInputView;
        private DropdownTextInputLayoutWidgetView mTypeSpinner;
        private OverlayCheckboxView mTermsCheckbox;
        private TextView mTermsTextView;

        private DatePickerDialog mStartDatePicker;
        private TimePickerDialog mTimePicker;
        private DatePickerDialog mEndDatePicker;
        private AppCompatButton mClearDateButton;
        public override int LayoutResource => Resource.Layout.fragment_health_information;

        public override View OnCreateView( LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState )
        {
            // The base result is not kept; the method returns RootView at the end instead.
            base.OnCreateView( inflater, container, savedInstanceState );

            var wrapper = this.RootView.FindViewById<LinearLayout>( Resource.Id.wrapper );
            // Tapping empty space in the wrapper moves focus onto it, taking focus away from any
            // input field.
            wrapper.Click += delegate
            {
                wrapper.RequestFocus();
            };

            this.mTypeSpinner = this.RootView.FindViewById<DropdownTextInputLayoutWidgetView>( Resource.Id.spinner_health_type );
            var adapter = new SpinnerWithOptionalHintAdapter(
                this.Context,
                this.ViewModel.Types,
                Resource.Layout.spinner_item_dashboard_editor,
                Resource.Drawable.health_type_spinner_label,
                Resource.Drawable.health_type_spinner_hint_label,
                Resource.Drawable.health_type_spinner_hint_indicator );
            // With the hint on, the adapter's rows are offset by one, so the handler below has to
            // shift positions back.
            adapter.UseHint = true;
            adapter.HintText = this.ViewModel.TypeHintText;
            this.mTypeSpinner.Spinner.Adapter = adapter;
            // Android raises ItemSelected once for the initial selection without any user action,
            // so that first event is skipped and does not reach the view model.
            bool firstTimeSelection = true;
            this.mTypeSpinner.Spinner.ItemSelected += ( s, a ) =>
            {
                if ( firstTimeSelection )
                {
                    firstTimeSelection = false;
                    return;
                }

                // The hint is switched off on the first real pick. While it was on, row 0 was the
                // hint, so the item index is Position - 1, and the selection is moved back by one
                // to match the list without the hint. For example, picking Position 2 reads item 1
                // and reselects position 1. That reselection can raise ItemSelected again, now
                // with the hint off, which reads the same item.
                bool useHint = adapter.UseHint;
                adapter.UseHint = false;

                string selectedItem = adapter.GetItem( a.Position - ( useHint ? 1 : 0 ) );
                if ( useHint )
                {
                    this.mTypeSpinner.Spinner.SetSelection( a.Position - 1 );
                }

                // Empty items are not sent to the view model.
                if ( !string.IsNullOrEmpty( selectedItem ) )
                {
                    this.ViewModel.SetSicknessType( selectedItem );
                }
            };

            this.mStartDateInputView = this.RootView.FindViewById<ActionTextInputLayoutWidgetView>( Resource.Id.edittext_health_start_date );
            this.mStartTimeInputView = this.RootView.FindViewById<ActionTextInputLayoutWidgetView>( Resource.Id.edittext_health_start_time );
            this.mEndDateInputView = this.RootView.FindViewById<ActionTextInputLayoutWidgetView>( Resource.Id.edittext_health_end_date );
            this.mPhoneNumberInputView = this.RootView.FindViewById<StaticTextInputLayoutWidgetView>( Resource.Id.edittext_health_phone_number );
            this.mTermsCheckbox = this.RootView.FindViewById<OverlayCheckboxView>( Resource.Id.checkbox_health_terms );
            this.mTermsTextView = this.RootView.FindViewById<TextView>( Resource.Id.textview_health_terms );
            this.mClearDateButton = this.RootView.FindViewById<AppCompatButton>( Resource.Id.button_health_clear_end_date );

            // Tapping the terms text toggles the checkbox, so the label works as part of the
            // checkbox.
            this.mTermsTextView.Click += delegate
            {
                this.mTermsCheckbox.Checked = !this.mTermsCheckbox.Checked;
            };

            // Brings up a phone-number keyboard for this field.
            this.mPhoneNumberInputView.EditText.InputType = InputTypes.ClassPhone;

            var currentStartDate = this.ViewModel.SelectedStartDate;
            var currentEndDate = this.ViewModel.SelectedEndDate;
            int currentHour = this.ViewModel.SelectedHour;
            int currentMinute = this.ViewModel.SelectedMinute;

            // The dialog counts months from zero, while the view model's dates count from one, so
            // a March date (Month 3) is passed as 2.
            this.mStartDatePicker = new DatePickerDialog(
                this.Context,
                Utilities.ThemeUtilities.ObtainSubTheme( this.Context, Resource.Attribute.MvxPickerDialogTheme ),
                this.OnStartDateSelected,
                currentStartDate.Year,
                currentStartDate.Month - 1,
                currentStartDate.Day );
            this.mEndDatePicker = new DatePickerDialog(
                this.Context,
                Utilities.ThemeUtilities.ObtainSubTheme( this.Context, Resource.Attribute.MvxPickerDialogTheme ),
                this.OnEndDateSelected,
                currentEndDate.Year,
                currentEndDate.Month - 1,
                currentEndDate.Day );
            // The last argument puts the dialog in 24-hour mode. Hour and minute are read only
            // here, so unlike the date dialogs, the time dialog is not refreshed from the view
            // model before it is shown.
            this.mTimePicker = new TimePickerDialog( this.Context, Utilities.ThemeUtilities.ObtainSubTheme( this.Context, Resource.Attribute.MvxPickerDialogTheme ), this.OnTimeSelected, currentHour, currentMinute, true );

            this.mTimePicker.SetTitle( string.Empty );
            // Stops the picker's inner fields from taking focus, so the soft keyboard does not
            // open inside the date dialogs.
            this.mStartDatePicker.DatePicker.DescendantFocusability = DescendantFocusability.BlockDescendants;
            this.mEndDatePicker.DatePicker.DescendantFocusability = DescendantFocusability.BlockDescendants;

            this.mStartDateInputView.ClickAction = this.StartDateClicked;
            this.mEndDateInputView.ClickAction = this.EndDateClicked;
            this.mStartTimeInputView.ClickAction = this.TimeClicked;
            this.mClearDateButton.Click += this.ClearDateClicked;
            // Hidden at first; the TextChanged handler below shows it once the end date has text.
            this.mClearDateButton.Visibility = ViewStates.Gone;

            this.mEndDateInputView.EditText.TextChanged += ( o, a ) =>
            {
                if ( !string.IsNullOrEmpty( this.mEndDateInputView.EditText.Text ) )
                {
                    this.mClearDateButton.Visibility = ViewStates.Visible;
                }
                else
                {
                    this.mClearDateButton.Visibility = ViewStates.Gone;
                }
            };

            return this.RootView;
        }

        private void StartDateClicked()
        {
            // Refreshes the reused dialog to the view model's current start date, which may have
            // changed since the dialog was created.
            this.mStartDatePicker.UpdateDate( this.ViewModel.SelectedStartDate );
            this.mStartDatePicker.SetTitle( string.Empty );
            this.mStartDatePicker.Show();
        }

        private void EndDateClicked()
        {
            // Same refresh as for the start date, but using the end date.
            this.mEndDatePicker.UpdateDate( this.ViewModel.SelectedEndDate );
            this.mEndDatePicker.SetTitle( string.Empty );
            this.mEndDatePicker.Show();
        }

        private void TimeClicked()
        {
            // Opens at whatever time the dialog last held.
            this.mTimePicker.Show();
        }

        private void OnStartDateSelected( object sender, DatePickerDialog.DateSetEventArgs e )
        {
            // The dialog's date is stored in the view model as is.
            this.ViewModel.SelectedStartDate = e.Date;
        }

        private void OnTimeSelected( object sender, TimePickerDialog.TimeSetEventArgs e )
        {
            // Hour arrives in 0–23 form, matching the 24-hour dialog.
            this.ViewModel.SelectedHour = e.HourOfDay;
            this.ViewModel.SelectedMinute = e.Minute;
        }

        private void OnEndDateSelected( object sender, DatePickerDialog.DateSetEventArgs e )
        {
            this.ViewModel.SelectedEndDate = e.Date;
        }

        private void ClearDateClicked( object sender, EventArgs e )
        {
            // Emptying the field raises TextChanged, which hides this clear button again.
            this.mEndDateInputView.Text = string.Empty;
            // The view model's end date text is cleared as well; SelectedEndDate is not changed
            // here.
            this.ViewModel.EndDateText = string.Empty;
        }
    }
}
