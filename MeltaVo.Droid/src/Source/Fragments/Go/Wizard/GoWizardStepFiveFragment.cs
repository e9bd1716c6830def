/*
 * Drives one step of a registration wizard in which the user enters personal details, date of
 * birth, country and address, all bound through MvvmCross to GoWizardStepFiveSubViewModel.
 * OnCreateView looks up the views, builds the date picker and radio-group holders, and applies the
 * bindings. The Countries and IsFormPrefilled setters fill the country dropdown or lock the
 * prefilled fields. OnResume attaches the event handlers that OnPause removes. When the view model
 * reports a missing field, the next global layout pass measures each field's vertical position and
 * scrolls there. Form data and date of birth go through the saved-state bundle as JSON strings.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using Google.Android.Material.TextField;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Model.GoRegistration;
using MeltaVo.Core.SubViewModels.GoJob.Wizard;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Code.Common.Services.SaveAndRestore;
using MeltaVo.Droid.Source.Base.Droid.TextStyle;
using MeltaVo.Droid.Source.Base.MvxFragments;
using MeltaVo.Droid.Source.Converters.VisibilityConverters;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Fragments.Go.ViewHolders;
using MeltaVo.Droid.Source.Utilities;
using MeltaVo.Droid.Source.Views.Go;
using MeltaVo.Droid.Source.Widgets.MaterialDesignInputWidgets;
using MeltaVo.Droid.Source.Widgets.SpinnerWithHint;
using GoRegisterMissingDataEnum = MeltaVo.Core.Code.Go.Common.GoRegisterMissingDataEnum;

namespace MeltaVo.Droid.Source.Fragments.Go.Wizard
{
    /// <summary>
    /// Screen for step five; the view model is the source of truth for every value, and the
    /// fragment only relays user input and view-model events.
    /// </summary>
    public class GoWizardStepFiveFragment : MvxBaseFragment<GoWizardStepFiveSubViewModel>
    {
        private ActionTextInputLayoutWidgetView dateOfBirthInputView;
        private DropdownTextInputLayoutWidgetView countrySpinner;
        private DatePickerDialog dateOfBirthPicker;
        private LinearLayout wrapper;
        private TextInputLayout firstNameLayout;
        private TextInputLayout initialsLayout;
        private TextInputLayout prepositionLayout;
        private TextInputLayout surnameLayout;
        private TextInputLayout postalCodeLayout;
        private TextInputLayout houseNumberLayout;
        private TextInputLayout houseNumberSuffixLayout;
        private TextInputLayout streetLayout;
        private TextInputLayout placeLayout;
        private TextInputEditText postalCodeInputField;
        private AppCompatTextView genderErrorView;
        private AppCompatTextView userTypeErrorView;
        private ScrollView scrollView;
        private GenderViewHolder genderViewHolder;
        private UserTypeViewHolder userTypeViewHolder;
        private SpinnerWithOptionalHintAdapter adapter;
        /// <summary>
        /// Vertical scroll target per missing-data value, rebuilt from scratch on each scroll
        /// request so positions reflect the current layout.
        /// </summary>
        private Dictionary<GoRegisterMissingDataEnum, int> fieldYPositions;
        /// <summary>
        /// Set when the view model asks for a scroll; the global layout handler only measures and
        /// scrolls while it is true, and the measuring clears it.
        /// </summary>
        private bool fillFieldPositions;
        /// <summary>
        /// The field to scroll to once positions are measured; it is read only after
        /// fillFieldPositions has been set alongside it.
        /// </summary>
        private GoRegisterMissingDataEnum missingFieldToScrollTo;
        private TextView labelPrivacyStatement;
        /// <summary>
        /// Blocking overlay whose Active state follows the view model's IsLoaderVisible through the
        /// binding set.
        /// </summary>
        private IBlockingLoader _blockingLoader;
        private List<string> countries;
        /// <summary>
        /// Mirrors the bound IsFormPrefilled value; OnCreateView reads it after the bindings are
        /// applied to decide whether the date field opens the picker.
        /// </summary>
        private bool isFormPrefilled;

        public override int LayoutResource => Resource.Layout.fragment_go_wizard_step_five;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            if (savedInstanceState != null)
            {
                // Restoring runs before the bindings are created, so restored form data is already
                // on the view model when the bound properties first push values to the view.
                RestoreInstanceState(RestoredData);
            }

            _blockingLoader = new BlockingLoader(Context);

            dateOfBirthInputView = RootView.FindViewById<ActionTextInputLayoutWidgetView>(Resource.Id.gofragmentwizardstepfive_dobinputview);
            countrySpinner = RootView.FindViewById<DropdownTextInputLayoutWidgetView>(Resource.Id.gofragmentwizardstepfive_countryspinner);
            wrapper = RootView.FindViewById<LinearLayout>(Resource.Id.gofragmentwizardstepfive_scrollview_wrapper);
            firstNameLayout = RootView.FindViewById<TextInputLayout>(Resource.Id.gofragmentwizardstepfive_firstName_layout);
            initialsLayout = RootView.FindViewById<TextInputLayout>(Resource.Id.gofragmentwizardstepfive_initials_layout);
            prepositionLayout = RootView.FindViewById<TextInputLayout>(Resource.Id.gofragmentwizardstepfive_preposition_layout);
            surnameLayout = RootView.FindViewById<TextInputLayout>(Resource.Id.gofragmentwizardstepfive_surname_layout);
            postalCodeLayout = RootView.FindViewById<TextInputLayout>(Resource.Id.gofragmentwizardstepfive_postalcode_layout);
            postalCodeInputField = RootView.FindViewById<TextInputEditText>(Resource.Id.gofragmentwizardstepfive_postalcode_inputfield);
            houseNumberLayout = RootView.FindViewById<TextInputLayout>(Resource.Id.gofragmentwizardstepfive_housenumber_layout);
            houseNumberSuffixLayout = RootView.FindViewById<TextInputLayout>(Resource.Id.gofragmentwizardstepfive_housenumbersuffix_layout);
            streetLayout = RootView.FindViewById<TextInputLayout>(Resource.Id.gofragmentwizardstepfive_street_layout);
            placeLayout = RootView.FindViewById<TextInputLayout>(Resource.Id.gofragmentwizardstepfive_place_layout);
            genderErrorView = RootView.FindViewById<AppCompatTextView>(Resource.Id.gofragmentwizardstepfive_gender_error);
            userTypeErrorView = RootView.FindViewById<AppCompatTextView>(Resource.Id.gofragmentwizardstepfive_usertype_error);
            scrollView = RootView.FindViewById<ScrollView>(Resource.Id.gofragmentwizardstepfive_scrollview);
            labelPrivacyStatement = RootView.FindViewById<TextView>(Resource.Id.gofragmentwizardstepfive_labelprivacystatement);

            // The dimension is read in pixels, so the size is applied with the Px unit to avoid
            // scaling it a second time; the title labels use a fixed 10dp.
            dateOfBirthInputView.EditText.SetTextSize(ComplexUnitType.Px, Resources.GetDimensionPixelSize(Resource.Dimension.dropdown_text));
            dateOfBirthInputView.TitleLabel.SetTextSize(ComplexUnitType.Dp, 10);

            countrySpinner.EditText.SetTextSize(ComplexUnitType.Px, Resources.GetDimensionPixelSize(Resource.Dimension.dropdown_text));
            countrySpinner.TitleLabel.SetTextSize(ComplexUnitType.Dp, 10);

            fieldYPositions = new Dictionary<GoRegisterMissingDataEnum, int>();

            DateTime now = DateTime.Now;
            // Android date pickers count months from zero, so in March (Month 3) the dialog starts
            // on index 2; it opens on today's date.
            dateOfBirthPicker = new DatePickerDialog(RootView.Context, ThemeUtilities.ObtainSubTheme(RootView.Context, Resource.Attribute.subAppTheme), OnStartDateSelected, now.Year, now.Month - 1, now.Day);
            // Keeps the picker's inner fields from taking focus, so the date cannot be typed
            // through the keyboard.
            dateOfBirthPicker.DatePicker.DescendantFocusability = DescendantFocusability.BlockDescendants;

            // Stays hidden until either the Countries setter or DisablePrefilledFields has given
            // it content and made it visible.
            countrySpinner.Visibility = ViewStates.Invisible;

            genderViewHolder = new GenderViewHolder(RootView.FindViewById<RadioGroup>(Resource.Id.gofragmentwizardstepfive_gender_radiogroup), Activity);
            userTypeViewHolder = new UserTypeViewHolder(RootView.FindViewById<RadioGroup>(Resource.Id.gofragmentwizardstepfive_usertype_radiogroup), Activity);

            MvxFluentBindingDescriptionSet<GoWizardStepFiveFragment, GoWizardStepFiveSubViewModel> set = this.CreateBindingSet<GoWizardStepFiveFragment, GoWizardStepFiveSubViewModel>();
            set.Bind(genderViewHolder).For(vh => vh.GenderOptions).To(vm => vm.GenderOptions);
            set.Bind(userTypeViewHolder).For(vh => vh.UserTypeOptions).To(vm => vm.UserTypeOptions);
            set.Bind(genderErrorView).For(x => x.Visibility).To(vm => vm.HasGenderError).WithConversion(BooleanToVisibleValueConverter.Name);
            set.Bind(userTypeErrorView).For(x => x.Visibility).To(vm => vm.HasUserTypeError).WithConversion(BooleanToVisibleValueConverter.Name);
            // Countries and IsFormPrefilled bind to this fragment's own properties, whose setters
            // do the view work instead of a direct view binding.
            set.Bind(this).For(x => x.Countries).To(vm => vm.Countries);
            set.Bind(this).For(x => x.IsFormPrefilled).To(vm => vm.IsFormPrefilled);
            set.Bind(_blockingLoader).For(x => x.Active).To(vm => vm.IsLoaderVisible);
            set.Apply();

            // Read after set.Apply(), so a form that is already prefilled never gets the click
            // action; if it becomes prefilled later, DisablePrefilledFields clears it.
            if (!isFormPrefilled)
            {
                dateOfBirthInputView.ClickAction = () => OnDateOfBirthClicked();
            }

            Android.Graphics.Color color = ThemeUtilities.ObtainThemeColor(Activity, Resource.Attribute.colorPrimary);
            // Hands the privacy label the title text to make tappable and a span that runs
            // ExecutePrivacyStatementClickedCommand, using the theme's primary color for both
            // color arguments.
            labelPrivacyStatement.CreateClickableString(new[] { ViewModel.PrivacyStatementUrlTitle }, new ClickableSpan[] { new MvxClickableTextSpan(ViewModel.ExecutePrivacyStatementClickedCommand) }, color, color);

            return RootView;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            // If no JSON converter resolves, both values are null; RestoreInstanceState skips null
            // or empty strings, so nothing is restored.
            string serializedFormData = DependencyUtils.Resolve<IMvxJsonConverter>()?.SerializeObject(ViewModel.GoFormData);
            string serializedDateOfBirthDate = DependencyUtils.Resolve<IMvxJsonConverter>()?.SerializeObject(ViewModel.DateOfBirthDate);

            // These keys must match the ones RestoreInstanceState reads back.
            outState.PutString("GoFormData", serializedFormData);
            outState.PutString("DateOfBirthDate", serializedDateOfBirthDate);

            base.OnSaveInstanceState(outState);
        }

        /// <summary>
        /// Reads the two JSON strings back and pushes them into the view model; it returns without
        /// effect when the data, the view model or the converter is missing.
        /// </summary>
        private void RestoreInstanceState(RestoredData restoredData)
        {
            if (restoredData is null || ViewModel is null)
            {
                return;
            }

            IMvxJsonConverter service = DependencyUtils.Resolve<IMvxJsonConverter>();

            if (service is null)
            {
                return;
            }

            string formData = restoredData.GetString("GoFormData");

            if (!string.IsNullOrEmpty(formData))
            {
                GoFormData data = service.DeserializeObject<GoFormData>(formData);

                if (data != null)
                {
                    // Form data goes through UpdateMetaData instead of a plain assignment, so the
                    // view model applies it itself.
                    ViewModel.UpdateMetaData(data);
                }
            }

            string dateOfBirthDate = restoredData.GetString("DateOfBirthDate");

            if (!string.IsNullOrEmpty(dateOfBirthDate))
            {
                DateTime? dob = service.DeserializeObject<DateTime?>(dateOfBirthDate);

                // A saved null date leaves the view model's current date unchanged instead of
                // clearing it.
                if (dob.HasValue)
                {
                    ViewModel.DateOfBirthDate = dob;
                }
            }
        }

        public override void OnViewModelSet()
        {
            base.OnViewModelSet();

            // Only when the host is the wizard activity is it told about this sub view model;
            // under any other host this is skipped.
            if (Activity is GoWizardView wizardView)
            {
                wizardView.SubViewModelChanged(ViewModel);
            }
        }

        /// <summary>
        /// Bound to the view model's list. Any assignment shows the dropdown, but only a non-empty
        /// list builds a new adapter, so null or empty keeps whatever adapter was set before.
        /// </summary>
        public List<string> Countries
        {
            get => countries;
            set
            {
                countries = value;

                countrySpinner.Visibility = ViewStates.Visible;

                if (value?.Count > 0)
                {
                    adapter = new SpinnerWithOptionalHintAdapter(Activity, value, Resource.Layout.item_spinner_dropdown, Resource.Id.itemspinner_label, Resource.Id.itemspinner_hintlabel, Resource.Id.itemspinner_hintindicator);
                    countrySpinner.Spinner.Adapter = adapter;
                }
            }
        }

        /// <summary>
        /// Only a true value acts: it locks the prefilled fields. Setting it back to false stores
        /// the flag but does not re-enable anything.
        /// </summary>
        public bool IsFormPrefilled
        {
            get => isFormPrefilled;
            set
            {
                isFormPrefilled = value;

                if (value)
                {
                    DisablePrefilledFields();
                }
            }
        }

        /// <summary>
        /// Locks every prefilled input, disables both the dropdown widget and its inner spinner,
        /// greys the text, and replaces the country list with the account's single country.
        /// </summary>
        private void DisablePrefilledFields()
        {
            /*----------Fields----------*/
            firstNameLayout.Enabled = false;
            initialsLayout.Enabled = false;
            prepositionLayout.Enabled = false;
            surnameLayout.Enabled = false;

            /*---------Gender Radio Buttons---------*/
            genderViewHolder.SetDisabled();

            /*---------Date of Birth---------*/
            dateOfBirthInputView.ClickAction = null;
            // The click action is cleared as well as the view disabled, so the date picker cannot
            // open through either path.
            dateOfBirthInputView.Enabled = false;

            /*--------Country---------*/
            countrySpinner.Enabled = false;
            countrySpinner.Spinner.Enabled = false;

            /*---------Address----------*/
            postalCodeLayout.Enabled = false;
            houseNumberLayout.Enabled = false;
            houseNumberSuffixLayout.Enabled = false;
            streetLayout.Enabled = false;
            placeLayout.Enabled = false;

            firstNameLayout.EditText.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.colorGoTextDisabled)));
            initialsLayout.EditText.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.colorGoTextDisabled)));
            prepositionLayout.EditText.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.colorGoTextDisabled)));
            surnameLayout.EditText.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.colorGoTextDisabled)));
            dateOfBirthInputView.EditText.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.colorGoTextDisabled)));
            countrySpinner.EditText.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.colorGoTextDisabled)));
            postalCodeLayout.EditText.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.colorGoTextDisabled)));
            houseNumberLayout.EditText.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.colorGoTextDisabled)));
            houseNumberSuffixLayout.EditText.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.colorGoTextDisabled)));
            streetLayout.EditText.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.colorGoTextDisabled)));
            placeLayout.EditText.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.colorGoTextDisabled)));

            // Clear set Item, and fill only predefined.
            // Only shows country that is saved in account.
            adapter = new SpinnerWithOptionalHintAdapter(Activity, new List<string> { ViewModel.Country }, Resource.Layout.item_spinner_dropdown_disabled, Resource.Id.itemspinner_label, Resource.Id.itemspinner_hintlabel, Resource.Id.itemspinner_hintindicator);
            // Shown here because the spinner starts invisible and the Countries setter may not
            // have made it visible yet.
            countrySpinner.Spinner.Adapter = adapter;
            countrySpinner.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Measures each field's on-screen Y position, maps it to a missing-data value, and
        /// smooth-scrolls to the requested one.
        /// </summary>
        private void FillFieldYPositionsAndScrollToMissingField()
        {
            // Cleared first so the layout passes caused by this scroll do not measure and scroll
            // again.
            fillFieldPositions = false;
            // The dictionary is emptied before the Add calls, which would throw on a key that was
            // already present.
            fieldYPositions.Clear();

            int[] posFirstName = new int[2];
            int[] posInitials = new int[2];
            int[] posSurname = new int[2];
            int[] posGenderError = new int[2];
            int[] posDateOfBirth = new int[2];
            int[] posPostalCode = new int[2];
            int[] posHouseNumber = new int[2];
            int[] posStreet = new int[2];
            int[] posPlace = new int[2];
            int[] posCountry = new int[2];
            int[] posUserTypeError = new int[2];

            // Index 1 of each two-element array receives the view's Y position on screen.
            firstNameLayout.GetLocationOnScreen(posFirstName);
            initialsLayout.GetLocationOnScreen(posInitials);
            surnameLayout.GetLocationOnScreen(posSurname);
            genderErrorView.GetLocationOnScreen(posGenderError);
            userTypeErrorView.GetLocationOnScreen(posUserTypeError);
            dateOfBirthInputView.GetLocationOnScreen(posDateOfBirth);
            postalCodeLayout.GetLocationOnScreen(posPostalCode);
            houseNumberLayout.GetLocationOnScreen(posHouseNumber);
            streetLayout.GetLocationOnScreen(posStreet);
            placeLayout.GetLocationOnScreen(posPlace);
            countrySpinner.GetLocationOnScreen(posCountry);

            int[] offset = new int[2];
            int fixOutsideScreenOffset = 0;

            // When the form is scrolled so the first name is above the top, every Y is shifted
            // down by that amount; with first name at -300 and postal code at 500, postal code is
            // stored as 800.
            if (posFirstName[1] < 0)
            {
                // Offset the fields if the first field lies above the top of the screen
                fixOutsideScreenOffset = Math.Abs(posFirstName[1]);
            }

            fieldYPositions.Add(GoRegisterMissingDataEnum.MissingFirstName, posFirstName[1] - offset[1] + fixOutsideScreenOffset);
            fieldYPositions.Add(GoRegisterMissingDataEnum.MissingInitials, posInitials[1] - offset[1] + fixOutsideScreenOffset);
            fieldYPositions.Add(GoRegisterMissingDataEnum.MissingSurname, posSurname[1] - offset[1] + fixOutsideScreenOffset);
            fieldYPositions.Add(GoRegisterMissingDataEnum.MissingGender, posGenderError[1] - offset[1] + fixOutsideScreenOffset);
            fieldYPositions.Add(GoRegisterMissingDataEnum.MissingDateOfBirth, posDateOfBirth[1] - offset[1] + fixOutsideScreenOffset);
            fieldYPositions.Add(GoRegisterMissingDataEnum.MissingPostalCode, posPostalCode[1] - offset[1] + fixOutsideScreenOffset);
            fieldYPositions.Add(GoRegisterMissingDataEnum.MissingHouseNumber, posHouseNumber[1] - offset[1] + fixOutsideScreenOffset);
            fieldYPositions.Add(GoRegisterMissingDataEnum.MissingStreetName, posStreet[1] - offset[1] + fixOutsideScreenOffset);
            fieldYPositions.Add(GoRegisterMissingDataEnum.MissingPlaceName, posPlace[1] - offset[1] + fixOutsideScreenOffset);
            fieldYPositions.Add(GoRegisterMissingDataEnum.MissingCountry, posCountry[1] - offset[1] + fixOutsideScreenOffset);
            fieldYPositions.Add(GoRegisterMissingDataEnum.MissingStudent, posUserTypeError[1] - offset[1] + fixOutsideScreenOffset);

            // missingFieldToScrollTo must be one of the eleven keys added above; any other value
            // makes the indexer throw KeyNotFoundException.
            scrollView.SmoothScrollTo(0, fieldYPositions[missingFieldToScrollTo]);
        }

        #region Life Cycle

        /// <summary>
        /// Each handler attached here is detached in OnPause, so repeated pause and resume cycles
        /// never stack duplicate handlers.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            genderViewHolder.OnGenderSelected += OnGenderSelected;
            RootView.ViewTreeObserver.GlobalLayout += OnGlobalLayoutChange;
            countrySpinner.Spinner.ItemSelected += OnCountrySpinnerItemSelected;
            postalCodeInputField.FocusChange += OnPostalCodeInputFieldFocusChanged;
            ViewModel.ScrollToMissingFieldWithError += OnViewModelScrollToMissingFieldWithError;
            wrapper.Click += OnWrapperClicked;
            wrapper.FocusChange += OnWrapperFocusChanged;
        }

        public override void OnPause()
        {
            base.OnPause();
            genderViewHolder.OnGenderSelected -= OnGenderSelected;
            RootView.ViewTreeObserver.GlobalLayout -= OnGlobalLayoutChange;
            countrySpinner.Spinner.ItemSelected -= OnCountrySpinnerItemSelected;
            postalCodeInputField.FocusChange -= OnPostalCodeInputFieldFocusChanged;
            ViewModel.ScrollToMissingFieldWithError -= OnViewModelScrollToMissingFieldWithError;
            wrapper.Click -= OnWrapperClicked;
            wrapper.FocusChange -= OnWrapperFocusChanged;
        }

        #endregion

        #region Private Methods

        private void CreateClickableString(TextView textView, string[] links, ClickableSpan[] clickableSpans)
        {
            var spannableString = new Android.Text.SpannableString(textView.Text);
            for (var i = 0; i < links.Length; i++)
            {
                var clickableSpan = clickableSpans[i];
                var text = links[i];
                var indexOfLink = textView.Text.IndexOf(text);
                spannableString.SetSpan(clickableSpan, indexOfLink, indexOfLink + text.Length, Android.Text.SpanTypes.ExclusiveExclusive);
            }

            textView.MovementMethod = Android.Text.Method.LinkMovementMethod.Instance;
            textView.SetText(spannableString, TextView.BufferType.Spannable);
        }

        #endregion

        #region Callbacks

        private void OnGlobalLayoutChange(object sender, EventArgs e)
        {
            // Runs on every layout pass of the root view, but does work only while a scroll
            // request is pending.
            if (fillFieldPositions)
            {
                FillFieldYPositionsAndScrollToMissingField();
            }
        }

        private void OnViewModelScrollToMissingFieldWithError(object sender, GoRegisterMissingDataEnum e)
        {
            // The actual scroll waits for the next global layout, when field positions are
            // current.
            fillFieldPositions = true;
            missingFieldToScrollTo = e;

            // After ReEnabling the scrollview, the globallayout listener will be triggered, calculate positions and scroll automatically to the first error
            if (e == GoRegisterMissingDataEnum.MissingCountry || e == GoRegisterMissingDataEnum.MissingPostalCode)
            {
                // Hiding and reshowing the scroll view forces a new layout pass, which fires the
                // global layout handler for these two cases.
                scrollView.Visibility = ViewStates.Gone;
                scrollView.Visibility = ViewStates.Visible;
            }

            if (e == GoRegisterMissingDataEnum.MissingPostalCode)
            {
                // Focus on the postal code also means that leaving it later triggers
                // FinishPostalCodeCommand through the focus handler.
                postalCodeLayout.RequestFocus();
            }
        }

        private void OnWrapperClicked(object sender, EventArgs e)
        {
            // Taking focus onto the wrapper pulls it away from whichever input had it; this also
            // runs the postal-code focus-loss handler and the wrapper focus handler that hides the
            // keyboard.
            wrapper.RequestFocus();
        }

        private void OnPostalCodeInputFieldFocusChanged(object sender, View.FocusChangeEventArgs e)
        {
            // Only losing focus finishes the postal code entry. The returned task is not awaited,
            // and the call does nothing when the view model or command is null.
            if (!e.HasFocus)
            {
                ViewModel?.FinishPostalCodeCommand?.ExecuteAsync();
            }
        }

        private void OnWrapperFocusChanged(object sender, View.FocusChangeEventArgs e)
        {
            // Runs on both gaining and losing focus, since the event's HasFocus is not checked.
            KeyboardUtilities.HideKeyboard(wrapper, RootView.Context);
        }

        private void OnGenderSelected(object sender, GoGenderEnum genderEnum)
        {
            // Forwards the radio choice to the view model, which owns the gender value and its
            // error state.
            ViewModel.GenderChangedCommand?.ExecuteAsync(genderEnum);
        }

        private void OnDateOfBirthClicked()
        {
            // The title is blanked before each showing of the single reused dialog.
            dateOfBirthPicker.SetTitle(string.Empty);
            dateOfBirthPicker.Show();
        }

        private void OnStartDateSelected(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // The picked date goes straight to the view model, which is also what
            // OnSaveInstanceState serializes.
            ViewModel.DateOfBirthDate = e.Date;
        }

        private void OnCountrySpinnerItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            if (adapter != null)
            {
                // Once the user picks an item, the hint display is turned off.
                adapter.UseHint = false;

                // The position indexes whichever adapter is current; in the prefilled case that
                // list holds only the account's country, so the same value is written back.
                string country = adapter.GetItem(e.Position);
                ViewModel.Country = country;
            }
        }

        #endregion
    }
}
