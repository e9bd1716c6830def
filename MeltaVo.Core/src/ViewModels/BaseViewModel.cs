/*
 * Base for screen view models: it reports analytics and switches the app language. A picker string
 * is mapped to a LanguageType and the language service is asked to switch. After a successful
 * switch the subclass hook runs and LanguageChangedEvent fires. SelectedLanguage holds the
 * requested language between calls, so a repeated request for it is skipped. ChangeLanguage
 * brackets the service call with ToggleLoadingState(true) and ToggleLoadingState(false).
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MileFen.Core;
using MeltaVo.Core.Base;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MeltaVo.Core.ViewModels
{
    public abstract class BaseViewModel : AbstractBaseViewModel
    {
        private const string AnalyticsControlTypeDropdown = "dropdown";
        private const string AnalyticsActionTypeDropdown = "select";
        private const string AnalyticsFunctionalityNameChangeLanguage = "changelanguage";
        private const string AnalyticsValuePolish = "polish";
        private const string AnalyticsValueEnglish = "english";
        private const string AnalyticsValueDutch = "dutch";

        public abstract string ScreenTitle { get; }

        public static string AnalyticsComponentName => "baseviewmodel";

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        /// <summary>
        /// When AnalyticsService is null the event is dropped without an error.
        /// </summary>
        internal void SendAnalytics(string eventName, Dictionary<string, object> parameters = null)
        {
            AnalyticsService?.SendEvent(eventName, parameters);
        }

        /// <summary>
        /// Raised only after a successful switch, once the LanguageChangedSuccess hook has
        /// completed, and with null event args.
        /// </summary>
        public event EventHandler LanguageChangedEvent;

        /// <summary>
        /// Override to refresh language-dependent content; the default does nothing.
        /// </summary>
        protected virtual Task LanguageChangedSuccess()
        {
            return Task.CompletedTask;
        }

        protected virtual Task LanguageChangedFailure(ServiceStatus obj)
        {
            return Task.CompletedTask;
        }

        private void RaiseLanguageChanged()
        {
            LanguageChangedEvent?.Invoke(this, null);
        }

        /// <summary>
        /// Blocks on the language service to read the current language and returns its numeric enum
        /// value.
        /// </summary>
        public int CurrentLanguageIndex
        {
            get
            {
                LanguageType x = LanguageService.CurrentLanguageAsync().Result;
                return (int)x;
            }
        }

        #region ChangeLanguage

        protected const string DutchText = "nederlands";
        protected const string EnglishText = "english";
        protected const string PolishText = "polski";

        public LanguageType? SelectedLanguage;
        /// <summary>
        /// The entries are the strings ExecuteChangeLanguageCommand recognises, so a picker bound
        /// to this array can pass its selected item straight to ChangeLanguageCommand.
        /// </summary>
        public readonly string[] Languages = new[] { DutchText, EnglishText, PolishText };

        private MvxAsyncCommand<string> mChangeLanguageCommand;
        /// <summary>
        /// The command is created on first access and reused afterwards.
        /// </summary>
        public MvxAsyncCommand<string> ChangeLanguageCommand => mChangeLanguageCommand ?? (mChangeLanguageCommand = new MvxAsyncCommand<string>(ExecuteChangeLanguageCommand));

        private async Task ExecuteChangeLanguageCommand(string lang)
        {
            LanguageType languageType;
            // Only "english" and "polski" are matched. Every other value falls to Dutch, including
            // "nederlands", null and any unknown string.
            switch (lang)
            {
                case EnglishText:
                    languageType = LanguageType.English;
                    break;
                case PolishText:
                    languageType = LanguageType.Polish;
                    break;
                default:
                    languageType = LanguageType.Dutch;
                    break;
            }

            await SetLanguage(languageType);
        }

        public Task SetLanguage(LanguageType lang)
        {
            return ChangeLanguage(lang, LanguageChangedSuccess, LanguageChangedFailure);
        }

        protected async Task ChangeLanguage(LanguageType lang, Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            // A pending SelectedLanguage wins over the service's value, so a request for a
            // language already recorded returns at once. Before the first switch SelectedLanguage
            // is null and the service is asked.
            LanguageType currentSelectedLanguage = SelectedLanguage ?? await LanguageService.CurrentLanguageAsync();

            // The early return happens before the loading state is touched, so a request for the
            // language already in use changes nothing on screen.
            if (currentSelectedLanguage == lang)
            {
                return;
            }

            // SelectedLanguage is set before the switch finishes and is set back on failure, so a
            // later request for the same language is tried again.
            ToggleLoadingState(true);
            LanguageType? previousLanguage = SelectedLanguage;
            SelectedLanguage = lang;
            // The success callback awaits onSuccess and then raises LanguageChangedEvent. The
            // failure callback restores SelectedLanguage and calls onFailure when one is given.
            await LanguageService.SwitchLanguageAsync(lang, async () => await OnLanguageChangedSucces(onSuccess), async status =>
            {
                SelectedLanguage = previousLanguage;
                if (onFailure != null)
                {
                    await onFailure(status);
                }
            });
            // Reached once SwitchLanguageAsync returns, whichever callback it chose.
            ToggleLoadingState(false);
        }

        #endregion ChangeLanguage

        private async Task OnLanguageChangedSucces(Func<Task> onSuccess)
        {
            await onSuccess?.Invoke();
            RaiseLanguageChanged();
        }
    }
}
