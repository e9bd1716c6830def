/*
 * Shows a disclaimer screen as four tappable entries (general terms, app terms, employee terms,
 * privacy statement), each of which sends an analytics event and then opens a web page. Prepare
 * builds the entry list and copies the four URLs from EnvironmentService into fields. The entries
 * hold lazily created async commands whose handlers read those fields only when tapped, so Prepare
 * must have run before any tap. Every handler builds a dot-joined analytics key, sends it, then
 * opens its URL in the system-preferred browser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Model.AppSettings;
using MeltaVo.Core.Services;
using Xamarin.Essentials;

namespace MeltaVo.Core.ViewModels.Disclaimer
{
    [AllowedUserRole(UserRole.All)]
    public class DisclaimerViewModel : BaseViewModel
    {
        public override string ScreenTitle => Text.Get("navigation.general.disclaimer.message");

        public override void Prepare()
        {
            base.Prepare();
            // Building the items reads the four command getters, which creates every command here;
            // the link fields are filled only afterwards, which works because the handlers read
            // them at execution time, not at creation.
            GenerateSettingsItems();

            // The links are read once per Prepare, so a different URL in EnvironmentService is
            // picked up only when Prepare runs again.
            _generalTermsLink = EnvironmentService.GeneralTermsUrl;
            _appTermsLink     = EnvironmentService.AppTermsUrl;
            _employeeTermsLink = EnvironmentService.EmployeeTermsUrl;
            _privacyStatementLink = EnvironmentService.PrivacyStatementUrl;
        }

        /// <summary>
        /// The field initializer starts this as an empty list, so bindings read before Prepare see
        /// no entries rather than null; the private setter raises change notification so the view
        /// redraws when GenerateSettingsItems replaces the list.
        /// </summary>
        public List<AllAppSettingItem> SettingsItems
        {
            get { return _settingsItems; }
            private set
            {
                _settingsItems = value;
                RaisePropertyChanged(()=>SettingsItems);
            }
        }

        /// <summary>
        /// Each command getter creates its MvxAsyncCommand on first access and returns that same
        /// instance afterwards, so the item list and any binding share one command per entry.
        /// </summary>
        public IMvxAsyncCommand ExecuteGeneralTermsClickedCommand
        {
            get { return _generalTermsClickedCommand ?? (_generalTermsClickedCommand = new MvxAsyncCommand(GeneralTermsClicked)); }
        }
        public IMvxAsyncCommand ExecuteAppTermsClickedCommand
        {
            get { return _appTermsClickedCommand ?? (_appTermsClickedCommand = new MvxAsyncCommand(AppTermsClicked)); }
        }
        public IMvxAsyncCommand ExecuteEmployeeTermsClickedCommand
        {
            get { return _employeeTermsClickedCommand ?? (_employeeTermsClickedCommand = new MvxAsyncCommand(EmployeeTermsClicked)); }
        }
        public IMvxAsyncCommand ExecutePrivacyStatementClickedCommand
        {
            get { return _privateStatementClickedCommand ?? (_privateStatementClickedCommand = new MvxAsyncCommand(PrivacyStatementClicked)); }
        }

        private void GenerateSettingsItems()
        {
            SettingsItems = new List<AllAppSettingItem>
            {
                new AllAppSettingItem(Text.Get("aboutapp.settings.generalterms"), true, false, ExecuteGeneralTermsClickedCommand),
                new AllAppSettingItem(Text.Get("aboutapp.settings.appterms"), true, false, ExecuteAppTermsClickedCommand),
                new AllAppSettingItem(Text.Get("aboutapp.settings.employeeterms"), true, false, ExecuteEmployeeTermsClickedCommand),
                new AllAppSettingItem(Text.Get("aboutapp.settings.privacystatement"), true, false, ExecutePrivacyStatementClickedCommand)
            };
        }

        private async Task GeneralTermsClicked()
        {
            // Example key: disclaimer.item.navigatetoweb.click.generalterms. The event is sent
            // before the browser is opened.
            var analyticsKey = string.Join(".", new List<string> { AnalyticsComponentName, AnalyticsControlTypeItem, AnalyticsFunctionalityNavigateToWeb, AnalyticsActionTypeClick, AnalyticsGeneralTerms });
            AnalyticsService.Send(analyticsKey);
            await Browser.OpenAsync(_generalTermsLink, BrowserLaunchMode.SystemPreferred);
        }

        private async Task AppTermsClicked()
        {
            var analyticsKey = string.Join(".", new List<string> { AnalyticsComponentName, AnalyticsControlTypeItem, AnalyticsFunctionalityNavigateToWeb, AnalyticsActionTypeClick, AnalyticsAppTerms });
            AnalyticsService.Send(analyticsKey);
            await Browser.OpenAsync(_appTermsLink, BrowserLaunchMode.SystemPreferred);
        }

        private async Task EmployeeTermsClicked()
        {
            // The last key segment here is userterms, not employeeterms, so analytics report this
            // entry under that name.
            var analyticsKey = string.Join(".", new List<string> { AnalyticsComponentName, AnalyticsControlTypeItem, AnalyticsFunctionalityNavigateToWeb, AnalyticsActionTypeClick, AnalyticsUserTerms });
            AnalyticsService.Send(analyticsKey);
            await Browser.OpenAsync(_employeeTermsLink, BrowserLaunchMode.SystemPreferred);
        }

        private async Task PrivacyStatementClicked()
        {
            var analyticsKey = string.Join(".", new List<string> { AnalyticsComponentName, AnalyticsControlTypeItem, AnalyticsFunctionalityNavigateToWeb, AnalyticsActionTypeClick, AnalyticsPrivacyStatement });
            AnalyticsService.Send(analyticsKey);
            await Browser.OpenAsync(_privacyStatementLink, BrowserLaunchMode.SystemPreferred);
        }

        private List<AllAppSettingItem> _settingsItems = new List<AllAppSettingItem>();
        private MvxAsyncCommand _generalTermsClickedCommand;
        private MvxAsyncCommand _appTermsClickedCommand;
        private MvxAsyncCommand _employeeTermsClickedCommand;
        private MvxAsyncCommand _privateStatementClickedCommand;

        private string _generalTermsLink;
        private string _appTermsLink;
        private string _employeeTermsLink;
        private string _privacyStatementLink;

        private const string GANavigateCategory = "SettingsDisclaimer";

        /// <summary>
        /// Public, unlike the other key parts, and also returned by GetAnalyticsComponentName as
        /// this screen's component name.
        /// </summary>
        public const string AnalyticsComponentName = "disclaimer";
        private const string AnalyticsControlTypeItem = "item";
        private const string AnalyticsFunctionalityNavigateToWeb = "navigatetoweb";
        private const string AnalyticsActionTypeClick = "click";
        private const string AnalyticsGeneralTerms = "generalterms";
        private const string AnalyticsAppTerms = "appterms";
        private const string AnalyticsUserTerms = "userterms";
        private const string AnalyticsPrivacyStatement = "privacystatement";

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }
    }
}
