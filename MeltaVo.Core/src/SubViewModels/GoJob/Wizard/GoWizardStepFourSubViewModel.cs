/*
 * Wizard step collecting a phone number into the shared GoFormData. Each edit copies the number
 * into the form data, clears any error and re-enables or disables Next. Next always logs
 * analytics, then validates. On success it publishes the form data through the messenger and
 * signals the wizard that the step is finished. Previous publishes without validating and goes
 * back. UpdateMetaData must be called before any PhoneNumber assignment, because the setter writes
 * into _formData.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Base.MvxWizards;
using MeltaVo.Core.Extensions;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Model.GoRegistration;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Go;

namespace MeltaVo.Core.SubViewModels.GoJob.Wizard
{
    public class GoWizardStepFourSubViewModel : BaseSubViewModel, IMvxWizardSubViewModel
    {
        public const string AnalyticsComponentName = "gowizardstepfour";

        private const string AnalyticsControlTypeButton = "button";
        private const string AnalyticsActionTypeClick = "click";
        private const string AnalyticsFunctionalityNextStep = "next";
        private const string AnalyticsFunctionalityPreviousStep = "previous";
        private const string AnalyticsLabelErrorInput = "invalid_phonenumber";

        private GoFormData _formData;
        private bool _buttonEnabled;
        private string _phoneNumberErrorText;
        private string _phoneNumber;

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;
        /// <summary>
        /// Always reports valid. The phone format is checked only when Next is tapped.
        /// </summary>
        public bool IsValid => true;

        private string _phoneNumberError => Text.Get("go.wizard.stepfour.phonenumber.error.text");

        public string TitleText => Text.Get("go.wizard.stepfour.title.text");
        public string BodyText => Text.Get("go.wizard.stepfour.body.text");
        public string NextButtonText => Text.Get("go.wizard.stepfour.button.next.text");
        public string PreviousButtonText => Text.Get("go.wizard.stepfour.button.previous.text");
        public string PhoneNumberHintText => Text.Get("go.wizard.stepfour.phonenumber.title.text");

        /// <summary>
        /// A new command is built on every read of the property.
        /// </summary>
        public IMvxAsyncCommand NextPageCommand => new MvxAsyncCommand(async () => await OpenNextPage());

        public IMvxAsyncCommand PreviousPageCommand => new MvxAsyncCommand(async () => await OpenPreviousPage());

        public GoFormData GoFormData
        {
            get { return _formData; }
            set
            {
                _formData = value;
                RaisePropertyChanged(() => GoFormData);
            }
        }

        public bool ButtonEnabled
        {
            get { return _buttonEnabled; }
            set
            {
                _buttonEnabled = value;
                RaisePropertyChanged(() => ButtonEnabled);
            }
        }

        public string PhoneNumberErrorText
        {
            get { return _phoneNumberErrorText; }
            set
            {
                _phoneNumberErrorText = value;
                RaisePropertyChanged(() => PhoneNumberErrorText);
            }
        }

        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set
            {
                _phoneNumber = value;
                // Dereferences _formData, so GoFormData must be set before the view binds or
                // writes the number.
                _formData.PhoneNumber = _phoneNumber;

                // Any edit hides the previous validation error until Next is tapped again.
                PhoneNumberErrorText = string.Empty;

                CheckButtonState();
                RaisePropertyChanged(() => PhoneNumber);
            }
        }

        private async Task OpenNextPage()
        {
            // Joins to "gowizardstepfour.button.next.click".
            var analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton, AnalyticsFunctionalityNextStep, AnalyticsActionTypeClick);

            // The label is "invalid_phonenumber" for a bad number and a single space otherwise.
            // hasValidInput runs here and again just below, and each failing run sets the error
            // text.
            await AnalyticsService.SendAsync(analyticsKey, new AnalyticsOverrideDictionary() { { "override.label", !hasValidInput() ? AnalyticsLabelErrorInput : " " } });

            if (hasValidInput())
            {
                var messenger = DependencyUtils.Resolve<IMvxMessenger>();
                // If no messenger resolves, nothing is published, but the step still finishes.
                messenger?.Publish(new GoFormDataChangedMessage(this, _formData));

                RaiseIsFinished();
            }
        }

        /// <summary>
        /// Only PhoneValidationResult.Success passes. Any other result shows the localized error as
        /// a side effect.
        /// </summary>
        private bool hasValidInput()
        {
            var validatePhoneNumberResult = ValidationUtils.ValidatePhoneNumber(_phoneNumber);
            if (validatePhoneNumberResult != PhoneValidationResult.Success)
            {
                PhoneNumberErrorText = _phoneNumberError;
                return false;
            }

            return true;
        }

        private async Task OpenPreviousPage()
        {
            var analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton, AnalyticsFunctionalityPreviousStep, AnalyticsActionTypeClick);
            await AnalyticsService.SendAsync(analyticsKey);

            var messenger = DependencyUtils.Resolve<IMvxMessenger>();
            // Edits travel back even when they are invalid, so the earlier step sees the current
            // number.
            messenger?.Publish(new GoFormDataChangedMessage(this, _formData));

            RaiseGoBack();
        }

        /// <summary>
        /// Routing through the PhoneNumber setter copies the number back into the form data, clears
        /// the error and recomputes the button state.
        /// </summary>
        public void UpdateMetaData(GoFormData goFormData)
        {
            GoFormData = goFormData;

            PhoneNumber = GoFormData.PhoneNumber;
        }

        public void CheckButtonState()
        {
            // Any non-empty string enables Next. For example, "1" enables it, and format errors
            // surface only on tap.
            ButtonEnabled = !string.IsNullOrEmpty(_phoneNumber) && _phoneNumber.Length > 0;
        }
    }

}
