/*
 * Drives a preboarding tab that asks whether the user can log in with their bank. Its body text is
 * rebuilt each time the tab appears, using the bank name held statically on
 * OnlineOnboardingOverviewViewModel. Answering yes publishes a tab navigation message requesting
 * the next step. Answering no opens a two-button dialog, whose positive choice publishes a message
 * requesting a return to home. The actual navigation is left to whichever subscriber handles
 * OnlineOnboardingTabNavigationMessage, and each user choice sends its own analytics key first.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MileFen.Core.Services.Dialogs;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Onboarding.Common;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Preboarding.TabBar;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Model.Analytics;

namespace MeltaVo.Core.Code.Onboarding.Preboarding.Tabs
{
    public class PreboardingBankLoginPossibilityViewModel : BaseTabViewModel
    {
        private const string _analyticsKeyBankLoginYes = "preboardingbankloginpossibility.button.click.yes";
        private const string _analyticsKeyBankLoginNo = "preboardingbankloginpossibility.button.click.no";
        private const string _analyticsKeyDialogNegativeButton = "preboardingbankloginpossibility.dialog.negative.click";
        private const string _analyticsKeyDialogPositiveButton = "preboardingbankloginpossibility.dialog.positive.click";
        
        public const string AnalyticsComponentName = "preboardingbankloginpossibility";
        
        private readonly IMvxMessenger _mvxMessenger;
        private readonly IDialogService _dialogService;
        
        /// <summary>
        /// Backing field for BodyText. It stays null until TabAppeared runs for the first time.
        /// </summary>
        private string _bodyText;

        public string BodyText
        {
            get => _bodyText;
            // SetProperty raises change notification only when the value actually differs. If the
            // tab reappears with the same bank name, no refresh is triggered.
            set => SetProperty(ref _bodyText, value);
        }

        public string ButtonNoText =>
            TextService.Get("preboarding.bank.login.possiblility.button.no", TextType.Action);

        public string ButtonYesText =>
            TextService.Get("preboarding.bank.login.possiblility.button.yes", TextType.Action);

        public IMvxAsyncCommand ButtonNoClickedCommand => new MvxAsyncCommand(ExecuteButtonNoClickedCommandAsync);
        public IMvxAsyncCommand ButtonYesClickedCommand => new MvxAsyncCommand(ExecuteButtonYesClickedCommandAsync);

        public PreboardingBankLoginPossibilityViewModel(IMvxMessenger mvxMessenger, 
            IDialogService dialogService)
        {
            _mvxMessenger = mvxMessenger;
            _dialogService = dialogService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public override void TabAppeared()
        {
            base.TabAppeared();

            // Null and empty both collapse to string.Empty, so TextService.Get below never
            // receives null as its extra argument.
            var bankName = !string.IsNullOrEmpty(OnlineOnboardingOverviewViewModel.BankName)
                ? OnlineOnboardingOverviewViewModel.BankName
                : string.Empty;

            // Recomputed on every appearance, so a change to the static BankName shows up the next
            // time the tab is shown.
            BodyText = TextService.Get("preboarding.bank.login.possiblility.body", TextType.Body, bankName);
        }

        private async Task ExecuteButtonNoClickedCommandAsync()
        {
            AnalyticsService.Send(_analyticsKeyBankLoginNo);
            
            // The list item shows the static remaining-process text, or an empty string when that
            // text is null or empty. The third callback argument is null, so no handler is
            // supplied for that slot. OnDialogNeutralButtonClicked in the last slot records the
            // dialog's negative analytics key.
            await _dialogService.ShowDoubleButtonDialog(
                new DialogSettings
                {
                    TitleText = TextService.Get("preboarding.bank.login.possiblility.dialog.title",
                        TextType.Title),
                    BodyText = TextService.Get("preboarding.bank.login.possiblility.dialog.body", TextType.Body),
                    PositiveButtonText = TextService.Get("preboarding.bank.login.possiblility.dialog.positive.action",
                        TextType.Action),
                    NegativeButtonText = TextService.Get("preboarding.bank.login.possiblility.dialog.negative.action",
                        TextType.Action),
                    HasListItem = true,
                    ListItemText = !string.IsNullOrEmpty(OnlineOnboardingOverviewViewModel.OnboardingProcessRemainingText)
                        ? OnlineOnboardingOverviewViewModel.OnboardingProcessRemainingText
                        : string.Empty
                },
                OnDialogPositiveButtonClicked, 
                null, 
                OnDialogNeutralButtonClicked);
        }

        private Task ExecuteButtonYesClickedCommandAsync()
        {
            AnalyticsService.Send(_analyticsKeyBankLoginYes);
            
            // Publishes a message instead of navigating directly, with this view model as the
            // sender. The subscriber to OnlineOnboardingTabNavigationMessage decides how NextStep
            // moves the flow.
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this)
            {
                NavigationType = OnlineOnboardingTabNavigationType.NextStep
            });
            
            return Task.CompletedTask;
        }
        
        /// <summary>
        /// The bool argument is ignored. Choosing the positive action sends its analytics event and
        /// then publishes a BackToHome navigation request.
        /// </summary>
        private Task OnDialogPositiveButtonClicked(bool arg)
        {
            AnalyticsService.Send(_analyticsKeyDialogPositiveButton);
            
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this)
            {
                NavigationType = OnlineOnboardingTabNavigationType.BackToHome
            });
            
            return Task.CompletedTask;
        }

        private Task OnDialogNeutralButtonClicked()
        {
            AnalyticsService.Send(_analyticsKeyDialogNegativeButton);
            return Task.CompletedTask;
        }
    }
}
