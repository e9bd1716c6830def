/*
 * Drives a preboarding tab that asks whether the user owns a valid identity document. Yes sends
 * analytics and publishes a next-step message to the tab navigation. No sends analytics and opens
 * a two-button dialog. That dialog's positive button navigates to the offline preboarding process,
 * and its negative button publishes a previous-step message instead. The view model holds no state
 * beyond its injected messenger and dialog service.
 */
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Common.Services.Text;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MileFen.Core.Services.Dialogs;
using System;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Onboarding.Preboarding.Tabs
{
    public class PreboardingIdentityOwnershipCheckViewModel : BaseTabViewModel
    {
        /// <summary>
        /// Only the Yes and No button taps are tracked; the dialog buttons send no analytics here.
        /// </summary>
        private const string _analyticsKeyValidIdentificationDocument = "preboardingidentityownershipcheck.button.click.yes";
        private const string _analyticsKeyInvalidIdentificationDocument = "preboardingidentityownershipcheck.button.click.no";

        /// <summary>
        /// Returned by GetAnalyticsComponentName as this screen's analytics tag.
        /// </summary>
        public const string AnalyticsComponentName = "preboardingidentityownershipcheck";

        private readonly IMvxMessenger _mvxMessenger;
        private readonly IDialogService _dialogService;

        public string BodyText => TextService.Get("preboarding.identity.ownership.body", TextType.Body);
        public string ButtonNoText => TextService.Get("preboarding.identity.ownership.button.no", TextType.Action);
        public string ButtonYesText => TextService.Get("preboarding.identity.ownership.button.yes", TextType.Action);
        public string DialogTitle => TextService.Get("preboarding.identity.ownership.dialog.title", TextType.Title);
        public string DialogBody => TextService.Get("preboarding.identity.ownership.dialog.body", TextType.Body);
        public string DialogPositiveButton => TextService.Get("preboarding.identity.ownership.dialog.positive.action", TextType.Action);
        /// <summary>
        /// Fetched on each read and copied into the dialog settings when No is tapped.
        /// </summary>
        public string DialogNegativeButton => TextService.Get("preboarding.identity.ownership.negative.action", TextType.Action);

        public IMvxAsyncCommand ButtonNoClickedCommand => new MvxAsyncCommand(ExecuteButtonNoClickedCommandAsync);
        public IMvxAsyncCommand ButtonYesClickedCommand => new MvxAsyncCommand(ExecuteButtonYesClickedCommandAsync);

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public PreboardingIdentityOwnershipCheckViewModel(IMvxMessenger mvxMessenger, IDialogService dialogService)
        {
            _mvxMessenger = mvxMessenger;
            _dialogService = dialogService;
        }

        private async Task ExecuteButtonNoClickedCommandAsync()
        {
            AnalyticsService.Send(_analyticsKeyInvalidIdentificationDocument);
            // The user's choice is acted on in the callbacks; the final argument is false here,
            // where the bank selection tab passes true.
            await _dialogService.ShowDoubleButtonDialog(new DialogSettings
            {
                TitleText = DialogTitle,
                BodyText = DialogBody,
                PositiveButtonText = DialogPositiveButton,
                NegativeButtonText = DialogNegativeButton

            }, OnDialogPositiveButtonClicked, OnDialogNegativeButtonClicked, null, false);
        }

        private Task ExecuteButtonYesClickedCommandAsync()
        {
            AnalyticsService.Send(_analyticsKeyValidIdentificationDocument);
            // Moving on is requested through the messenger, so this view model does not navigate
            // to the next tab itself.
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this)
            {
                NavigationType = OnlineOnboardingTabNavigationType.NextStep
            });
            return Task.CompletedTask;
        }

        private async Task OnDialogPositiveButtonClicked(bool arg)
        {
            // Leaves the tab flow for the offline preboarding screen, passing the OfflineProcess
            // type.
            await NavigationService.Navigate<PreboardingOfflineViewModel, OnboardingOfflineProcessType>(OnboardingOfflineProcessType.OfflineProcess);
        }

        private Task OnDialogNegativeButtonClicked(bool arg)
        {
            // Declining the offline route sends the user one step back rather than leaving them on
            // this tab.
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this)
            {
                NavigationType = OnlineOnboardingTabNavigationType.PreviousStep
            });


            return Task.CompletedTask;
        }
    }
}
