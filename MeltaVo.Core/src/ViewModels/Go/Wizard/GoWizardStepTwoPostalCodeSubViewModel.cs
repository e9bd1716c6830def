/*
 * A wizard step that collects a postal code into the shared Go form data and moves the wizard
 * forward or back. UpdateMetaData must supply the form data before PostalCode is set, because the
 * setter writes into it. Each edit stores a copy without spaces for the location check, clears the
 * error and updates whether Next is enabled. Next validates the code, sends analytics, and on
 * success publishes the form data over the messenger and finishes the step. Previous publishes the
 * form data without validating and goes back.
 */
using MvvmCross.Commands;
using MeltaVo.Core.Base.MvxWizards;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Model.GoRegistration;
using MeltaVo.Core.SubViewModels;
using MeltaVo.Core.Utils;
using System.Threading.Tasks;
using MeltaVo.Core.Extensions;
using MileFen.Core.Utils;
using TextType = MeltaVo.Core.Code.Common.Services.Text.TextType;

namespace MeltaVo.Core.ViewModels.Go.Wizard
{
    public class GoWizardStepTwoPostalCodeSubViewModel: BaseSubViewModel, IMvxWizardSubViewModel
    {       
        public const string AnalyticsComponentName = "gowizardsteptwopostalcode";
        
        private const string AnalyticsControlTypeButton = "button";
        
        private const string AnalyticsActionTypeClick = "click";

        private const string AnalyticsFunctionalityNextStep = "next";
        private const string AnalyticsFunctionalityPreviousStep = "previous";

        /// <summary>
        /// The label sent with a failed Next; a valid Next sends a single space as the label.
        /// </summary>
        private const string AnalyticsLabelErrorInput = "invalid_postalcode";

        public string TitleText            => Text.Get("go.wizard.steptwopostalcode.title.text");
        public string BodyText             => Text.Get("go.wizard.steptwopostalcode.body.text");
        public string NextButtonText     => Text.Get("go.wizard.steptwopostalcode.next.button.text");
        public string PreviousButtonText => Text.Get("go.wizard.steptwopostalcode.previous.button.text");
        public string PostalCodeHintText     => Text.Get("go.wizard.steptwopostalcode.postalcode.hint.text");
        
        private string _errorText     => Text.Get("go.wizard.steptwopostalcode.postalcode.error.text", TextType.Default);
        
        public bool IsValid => true;

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        private bool _buttonEnabled;
        public bool ButtonEnabled
        {
            get { return _buttonEnabled; }
            set
            {
                _buttonEnabled = value;
                RaisePropertyChanged(() => ButtonEnabled);
            }
        }

        private string _postalCodeErrorText;

        public string PostalCodeErrorText
        {
            get { return _postalCodeErrorText; }
            set
            {
                _postalCodeErrorText = value;
                RaisePropertyChanged(() => PostalCodeErrorText);
            }
        }

        private string _postalCode;
        
        /// <summary>
        /// An input of "1234 AB" stores "1234AB" as the location-check value; a null input stores
        /// null.
        /// </summary>
        public string PostalCode
        {
            get { return _postalCode; }
            set
            {
                _postalCode = value;

                _formData.PostalCodeForLocationCheck = _postalCode?.Replace(" ", string.Empty);
                 
                // When the form was prefilled, only the location-check value changes and the
                // form's own PostalCode keeps its earlier value.
                if (!_formData.FormIsPrefilled)
                {
                    _formData.PostalCode = _formData.PostalCodeForLocationCheck;
                }
                
                PostalCodeErrorText = string.Empty;
                
                CheckButtonState();
                
                RaisePropertyChanged(() => PostalCode);
            }
        }
        
        private GoFormData _formData;
        public GoFormData GoFormData
        {
            get { return _formData; }
            set
            {
                _formData = value;
                RaisePropertyChanged(() => GoFormData);
            }
        }

        public IMvxAsyncCommand NextPageCommand => new MvxAsyncCommand(OpenNextPage);
        public IMvxAsyncCommand PreviousPageCommand => new MvxAsyncCommand(OpenPreviousPage);
        /// <summary>
        /// Wraps CheckButtonState so the view can update the button state when an item is selected.
        /// </summary>
        public IMvxAsyncCommand ItemSelectedCommand => MvxUtils.CreateAsyncCommand(CheckButtonState);

        public void UpdateMetaData(GoFormData goFormData)
        {
            GoFormData = goFormData;
        }

        /// <summary>
        /// HasValidInput is evaluated twice, once for the analytics label and once to decide. An
        /// invalid code sets the error text, is reported with the invalid_postalcode label, and
        /// publishes nothing.
        /// </summary>
        private async Task OpenNextPage()
        {
            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton, AnalyticsFunctionalityNextStep, AnalyticsActionTypeClick);

            await AnalyticsService.SendAsync(analyticsKey, new AnalyticsOverrideDictionary
            {
                {"override.label", HasValidInput() ? " " : AnalyticsLabelErrorInput}
            });

            // Validation checks the raw _postalCode with its spaces, not the stripped
            // location-check value.
            if (HasValidInput())
            {
                DependencyUtils.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>()?.Publish(new GoFormDataChangedMessage(this, _formData));

                // Tells the wizard host to move past this step once the updated form data has been
                // published.
                RaiseIsFinished();
            }
        }
        
        /// <summary>
        /// Publishes the current form data even when the code is invalid, so listeners get the form
        /// as typed, then steps back.
        /// </summary>
        private async Task OpenPreviousPage()
        {
            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton,
                AnalyticsFunctionalityPreviousStep, AnalyticsActionTypeClick);

            await AnalyticsService.SendAsync(analyticsKey);
            
            DependencyUtils.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>()?.Publish(new GoFormDataChangedMessage(this, _formData));
            
            RaiseGoBack();
        }

        /// <summary>
        /// Any result other than Ok counts as invalid and shows the error text.
        /// </summary>
        private bool HasValidInput()
        {
            PostalCodeValidationResult validationResult = ValidationUtils.ValidatePostalCode(_postalCode);

            if (validationResult != PostalCodeValidationResult.Ok)
            {
                ShowInvalidPostalCodeError();
                return false;
            }

            return true;
        }
        
        public void ShowInvalidPostalCodeError()
        {
            PostalCodeErrorText = _errorText;
        }

        /// <summary>
        /// Enables Next for any non-empty text, even spaces only; the format is checked only when
        /// Next is pressed.
        /// </summary>
        public void CheckButtonState()
        {
            ButtonEnabled = !string.IsNullOrEmpty(PostalCode) && PostalCode.Length > 0;
        }
    }
}
