/*
 * Preboarding tab that asks whether the user meets the minimum age. Yes sends its own analytics
 * key and publishes a message asking for the next tab step. No sends a different key and shows a
 * two-button dialog. The dialog's positive button navigates to the offline preboarding screen with
 * the offline process type. Its negative button publishes a message asking for the previous tab
 * step. All texts are read from fixed keys through TextService.Get.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MileFen.Core.Services.Dialogs;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Onboarding.Online.Common;

namespace MeltaVo.Core.Code.Onboarding.Preboarding.Tabs
{
    /// <summary>
    /// Tab step asking whether the user has the minimum age for the online onboarding: yes
    /// advances, no opens a dialog that leads to the offline process or back one step (as the
    /// identity ownership check does).
    /// </summary>
    public class PreboardingMinimumAgeCheckViewModel : BaseTabViewModel
    {
        /// <summary>
        /// Event keys sent when the yes or no button is tapped, before any navigation.
        /// </summary>
        private const string _analyticsKeyMinimumAge = "preboardingminimumagecheck.button.click.yes";
        private const string _analyticsKeyUnderMinimumAge = "preboardingminimumagecheck.button.click.no";

        public const string AnalyticsComponentName = "preboardingminimumagecheck";

        private readonly IMvxMessenger _mvxMessenger;
        private readonly IDialogService _dialogService;

        /// <summary>
        /// Each text is fetched again by its key on every read, including the dialog texts used
        /// when the dialog is built.
        /// </summary>
        public string BodyText => TextService.Get("preboarding.minimum.age.body", TextType.Body);
        public string ButtonNoText => TextService.Get("preboarding.minimum.age.button.no", TextType.Action);
        public string ButtonYesText => TextService.Get("preboarding.minimum.age.button.yes", TextType.Action);
        public string DialogTitle => TextService.Get("preboarding.minimum.age.dialog.title", TextType.Title);
        public string DialogBody => TextService.Get("preboarding.minimum.age.dialog.body", TextType.Body);
        public string DialogPositiveButton => TextService.Get("preboarding.minimum.age.dialog.positive.action", TextType.Action);
        public string DialogNegativeButton => TextService.Get("preboarding.minimum.age.dialog.negative.action", TextType.Action);

        /// <summary>
        /// Both command properties build a new command on every read.
        /// </summary>
        public IMvxAsyncCommand ButtonNoClickedCommand => new MvxAsyncCommand(ExecuteButtonNoClickedCommandAsync);
        public IMvxAsyncCommand ButtonYesClickedCommand => new MvxAsyncCommand(ExecuteButtonYesClickedCommandAsync);

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public PreboardingMinimumAgeCheckViewModel(IMvxMessenger mvxMessenger, IDialogService dialogService)
        {
            _mvxMessenger = mvxMessenger;
            _dialogService = dialogService;
        }

        private async Task ExecuteButtonNoClickedCommandAsync()
        {
            AnalyticsService.Send(_analyticsKeyUnderMinimumAge);
            // The command stays running until the dialog call's task finishes. The button handlers
            // are passed as callbacks, so what follows depends on the button chosen.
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
            AnalyticsService.Send(_analyticsKeyMinimumAge);
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this)
            {
                NavigationType = OnlineOnboardingTabNavigationType.NextStep
            });
            return Task.CompletedTask;
        }

        /// <summary>
        /// The bool from the dialog callback is ignored. The offline process type is passed as the
        /// navigation parameter to PreboardingOfflineViewModel.
        /// </summary>
        private Task OnDialogPositiveButtonClicked(bool arg)
        {
            return NavigationService.Navigate<PreboardingOfflineViewModel, OnboardingOfflineProcessType>(OnboardingOfflineProcessType.OfflineProcess);
        }

        /// <summary>
        /// The negative choice moves the tab flow one step back instead of leaving it.
        /// </summary>
        private Task OnDialogNegativeButtonClicked(bool arg)
        {
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this)
            {
                NavigationType = OnlineOnboardingTabNavigationType.PreviousStep
            });
            return Task.CompletedTask;
        }
    }
}
