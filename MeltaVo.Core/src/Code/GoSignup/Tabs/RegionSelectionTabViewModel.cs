/*
 * Runs the region step of the signup flow, where the user enters a postal code. Each change to the
 * code writes its space-stripped form into the shared CurrentFormData.PostalCodeForLocationCheck
 * and publishes a Next-button state based only on non-emptiness. The full format check through
 * ValidationUtils runs when the field loses focus and when Next is pressed. That check sets the
 * field's content state and republishes the button state. A valid code on Next sends analytics and
 * publishes a forward navigation message.
 */
using MileFen.Core.Enums;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.GoSignup.TabBar;
using MeltaVo.Core.Code.GoSignup.Tabs.Messages;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.GoSignup.Tabs
{
    public class RegionSelectionTabViewModel : BaseTabViewModel
    {
        /// <summary>
        /// Static name, used as the analytics step name for this tab.
        /// </summary>
        public static string AnalyticsComponentName = ScreenAnalytics.RegionSelectionTabGoRegistration;

        private readonly IMvxMessenger _mvxMessenger;

        public string TitleText => TextService.Format(Core.Messages.Messages.go_registration_location_title, TextType.Title);

        public string BodyText => TextService.Format(Core.Messages.Messages.go_registration_location_body, TextType.Body, CompanyUtils.CompanyName);

        public string PostalCodeHintText => TextService.Format(Core.Messages.Messages.go_registration_location_input_placeholder_label, TextType.Label);

        public string PostalCodeErrorText => TextService.Format(Core.Messages.Messages.go_registration_location_input_error_invalid_label, TextType.Label);

        private string _postalCode;
        /// <summary>
        /// The setter does not compare old and new values. Every assignment, including the restore
        /// from the bundle, raises the change and republishes the button state.
        /// </summary>
        public string PostalCode
        {
            get => _postalCode;
            set
            {
                _postalCode = value;
                RaisePropertyChanged(() => PostalCode);
                UpdateNextButtonDisabledState();
            }
        }

        /// <summary>
        /// Tracks how the field is shown: Default, Valid after a passing check, or Error after a
        /// failing one.
        /// </summary>
        private InputFieldContentState _postalCodeInputFieldContentState = InputFieldContentState.Default;
        public InputFieldContentState PostalCodeInputFieldContentState
        {
            get => _postalCodeInputFieldContentState;
            set
            {
                _postalCodeInputFieldContentState = value;
                RaisePropertyChanged(() => PostalCodeInputFieldContentState);
            }
        }

        private InputFieldInteractionState _postalCodeInputFieldInteractionState;
        public InputFieldInteractionState PostalCodeInputFieldInteractionState
        {
            get => _postalCodeInputFieldInteractionState;
            set
            {
                _postalCodeInputFieldInteractionState = value;

                // For example, when an errored field gains focus it returns to Default, so the
                // error clears while the user edits.
                if (PostalCodeInputFieldInteractionState == InputFieldInteractionState.Focused && PostalCodeInputFieldContentState == InputFieldContentState.Error)
                {
                    PostalCodeInputFieldContentState = InputFieldContentState.Default;
                }

                if (PostalCodeInputFieldInteractionState == InputFieldInteractionState.Unfocused)
                {
                    // The return value is ignored; the call is made for its effect on the content
                    // state and the Next button.
                    IsValidPostalCode();
                }

                RaisePropertyChanged(() => PostalCodeInputFieldInteractionState);
            }
        }

        private MvxSubscriptionToken _tokenNextButtonClicked;

        public RegionSelectionTabViewModel(IMvxMessenger mvxMessenger) : base()
        {
            _mvxMessenger = mvxMessenger;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public override void TabAppeared()
        {
            base.TabAppeared();
            UpdateNextButtonDisabledState();
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            // The code and its content state are persisted, but the interaction state is not. On
            // reload the PostalCode setter runs UpdateNextButtonDisabledState again.
            SaveStateToBundle(bundle, nameof(PostalCode), PostalCode);
            SaveStateToBundle(bundle, nameof(PostalCodeInputFieldContentState), PostalCodeInputFieldContentState);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            PostalCode = ReloadFromBundle(state, nameof(PostalCode), PostalCode);
            PostalCodeInputFieldContentState = ReloadFromBundle(state, nameof(PostalCodeInputFieldContentState), PostalCodeInputFieldContentState);
        }

        public override async void ViewAppeared()
        {
            base.ViewAppeared();
            await SubscribeToTabBarMessages();
        }

        public override void ViewDisappeared()
        {
            UnsubscribeFromTabBarMessages();
            base.ViewDisappeared();
        }

        private Task SubscribeToTabBarMessages()
        {
            _tokenNextButtonClicked ??= _mvxMessenger.Subscribe<NextButtonClickedMessage>(OnNextButtonClickedMessageReceived);

            return Task.CompletedTask;
        }

        private Task UnsubscribeFromTabBarMessages()
        {
            if (_tokenNextButtonClicked != null)
            {
                _mvxMessenger.Unsubscribe<NextButtonClickedMessage>(_tokenNextButtonClicked);
                _tokenNextButtonClicked = null;
            }

            return Task.CompletedTask;
        }

        private void OnNextButtonClickedMessageReceived(NextButtonClickedMessage message)
        {
            // Messages meant for other tabs are ignored, because every subscribed tab receives
            // each Next press.
            if (message.ForTabType != GetType())
            {
                return;
            }

            // Forcing Unfocused runs validation through the setter. The check below then validates
            // once more to decide whether to move on.
            PostalCodeInputFieldInteractionState = InputFieldInteractionState.Unfocused;

            if (IsValidPostalCode())
            {
                if (GoSignupTabBarViewModel.CurrentFormData != null)
                {
                    // Spaces are removed before storing, so "1234 AB" becomes "1234AB".
                    GoSignupTabBarViewModel.CurrentFormData.PostalCodeForLocationCheck = PostalCode?.Replace(" ", string.Empty);
                }

                var eventParameters = new Dictionary<string, object>
                {
                    { AnalyticsEvents.parameter_step_number, "4" },
                    { AnalyticsEvents.parameter_step_name, AnalyticsComponentName }
                };
                SendAnalytics(AnalyticsEvents.event_go_signup_step_area, eventParameters);
                _mvxMessenger.Publish(new TabNavigationMessage(this, GoSignupTabNavigationType.NextStep));
            }
        }

        private void UpdateNextButtonDisabledState()
        {
            // Runs on every code change, so the shared form data follows the field even before any
            // format check.
            if (GoSignupTabBarViewModel.CurrentFormData != null)
            {
                GoSignupTabBarViewModel.CurrentFormData.PostalCodeForLocationCheck = PostalCode?.Replace(" ", string.Empty);
            }

            _mvxMessenger.Publish(new ChangeNextButtonDisabledStateMessage(this, !IsButtonEnabled()));
        }

        private bool IsButtonEnabled()
        {
            // This check is weaker than IsValidPostalCode because it needs only a non-empty code.
            // A partial entry keeps the button enabled until the field loses focus or Next is
            // pressed.
            return GoSignupTabBarViewModel.CurrentFormData != null &&
                   !string.IsNullOrEmpty(PostalCode);
        }

        private bool IsValidPostalCode()
        {
            // Without form data, the step cannot continue whatever was typed.
            if (GoSignupTabBarViewModel.CurrentFormData == null)
            {
                _mvxMessenger.Publish(new ChangeNextButtonDisabledStateMessage(this, true));
                return false;
            }
            if (string.IsNullOrEmpty(PostalCode))
            {
                // Empty input is not shown as an error; the field goes back to Default and the
                // button stays disabled.
                PostalCodeInputFieldContentState = InputFieldContentState.Default;
                _mvxMessenger.Publish(new ChangeNextButtonDisabledStateMessage(this, true));
                return false;
            }

            var validationResult = ValidationUtils.ValidatePostalCode(PostalCode);

            // Any result other than Success marks the field as Error and disables Next.
            if (validationResult == PostalCodeValidationResult.Success)
            {
                PostalCodeInputFieldContentState = InputFieldContentState.Valid;
                _mvxMessenger.Publish(new ChangeNextButtonDisabledStateMessage(this, false));
                return true;
            }
            else
            {
                PostalCodeInputFieldContentState = InputFieldContentState.Error;
                _mvxMessenger.Publish(new ChangeNextButtonDisabledStateMessage(this, true));
                return false;
            }
        }
    }
}
