/*
 * Populates a settings list with four fixed terms-and-conditions entries, plus a
 * digital-onboarding entry when the environment service enables it, and opens the matching URL in
 * the system-preferred browser when an entry is tapped. Initialize fills the shared SettingsItems
 * collection that the view binds to, and the click command later reads each item's type to choose
 * the URL from the environment service. Any tap that does not end with the browser reporting
 * success shows a general error toast tagged with this screen's analytics name and the handler's
 * name.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Environment;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Messages;

namespace MeltaVo.Core.Code.Settings.SettingsTermsAndConditions
{
    public class SettingsTermsAndConditionsViewModel : BaseViewModel
    {
        private readonly IEnvironmentService _environmentService;

        /// <summary>
        /// Bound list for the view; it stays empty until Initialize runs, and its order is the
        /// display order.
        /// </summary>
        public MvxObservableCollection<TermsAndConditionsSettingsItem> SettingsItems { get; } = new MvxObservableCollection<TermsAndConditionsSettingsItem>();

        public static string AnalyticsComponentName { get => ScreenAnalytics.SettingsTermsAndConditions; }

        public string ScreenTitle => TextService.Format(Messages.Messages.settingstermsconditions_screentitle_title, TextType.Title);

        public IMvxAsyncCommand<TermsAndConditionsSettingsItem> ItemClickCommand => new MvxAsyncCommand<TermsAndConditionsSettingsItem>(ExecuteMenuItemClickCommandAsync);

        public SettingsTermsAndConditionsViewModel(IEnvironmentService environmentService)
        {
            _environmentService = environmentService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public override System.Threading.Tasks.Task Initialize()
        {
            var items = new System.Collections.Generic.List<TermsAndConditionsSettingsItem>()
            {
                new TermsAndConditionsSettingsItem { TermsAndConditionsType = TermsAndConditionsType.General },
                new TermsAndConditionsSettingsItem { TermsAndConditionsType = TermsAndConditionsType.Employee },
                new TermsAndConditionsSettingsItem { TermsAndConditionsType = TermsAndConditionsType.App },
                new TermsAndConditionsSettingsItem { TermsAndConditionsType = TermsAndConditionsType.PrivacyStatement }
            };

            // The onboarding entry is appended last, so it is the fifth item only when the flag is
            // on; otherwise the list has four.
            if (_environmentService.DigitalOnboardingEnabled)
            {
                items.Add(new TermsAndConditionsSettingsItem { TermsAndConditionsType = TermsAndConditionsType.DigitalOnboarding });
            }

            // ReplaceWith swaps the whole contents, so a repeated Initialize does not duplicate
            // entries.
            SettingsItems.ReplaceWith(items);

            return base.Initialize();
        }

        private async System.Threading.Tasks.Task ExecuteMenuItemClickCommandAsync(TermsAndConditionsSettingsItem item)
        {
            // A null item returns silently, without the error toast below.
            if (item is null)
            {
                return;
            }

            // Starts false so that any path that skips a browser call, such as an unhandled type
            // in the default branch, still reaches the toast.
            bool urlSuccessfullyOpened = false;
            switch (item.TermsAndConditionsType)
            {
                case TermsAndConditionsType.General:
                    urlSuccessfullyOpened = await BrowserUtils.OpenAsync(_environmentService.GeneralTermsUrl, item.Title, Microsoft.Maui.ApplicationModel.BrowserLaunchMode.SystemPreferred);
                    break;
                case TermsAndConditionsType.Employee:
                    urlSuccessfullyOpened = await BrowserUtils.OpenAsync(_environmentService.EmployeeTermsUrl, item.Title, Microsoft.Maui.ApplicationModel.BrowserLaunchMode.SystemPreferred);
                    break;
                case TermsAndConditionsType.App:
                    urlSuccessfullyOpened = await BrowserUtils.OpenAsync(_environmentService.AppTermsUrl, item.Title, Microsoft.Maui.ApplicationModel.BrowserLaunchMode.SystemPreferred);
                    break;
                case TermsAndConditionsType.PrivacyStatement:
                    urlSuccessfullyOpened = await BrowserUtils.OpenAsync(_environmentService.PrivacyStatementUrl, item.Title, Microsoft.Maui.ApplicationModel.BrowserLaunchMode.SystemPreferred);
                    break;
                case TermsAndConditionsType.DigitalOnboarding:
                    urlSuccessfullyOpened = await BrowserUtils.OpenAsync(_environmentService.DigitalOnboardingTermsUrl, item.Title, Microsoft.Maui.ApplicationModel.BrowserLaunchMode.SystemPreferred);
                    break;

                default:
                    break;
            }

            // A false result from BrowserUtils.OpenAsync, or an unmatched item type, both lead to
            // the same general error toast.
            if (!urlSuccessfullyOpened)
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ExecuteMenuItemClickCommandAsync));
            }
        }
    }
}
