/*
 * Lets the user choose Dutch, English or Polish as the app language, either inside a setup wizard
 * or from the settings screen. Prepare picks the mode from the navigation parameter. Outside
 * setup, LoadInitialData reads the current language, sets its flag and builds a three-row list
 * whose rows are bound to the per-language select commands. A tap outside setup moves the check
 * mark at once and asks for confirmation. Confirming hands the change to ChangeLanguage, which on
 * success navigates to a clean MainViewModel; cancelling or dismissing puts the flags and check
 * mark back on SelectedLanguage. In setup mode a tap changes the language straight away.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MeltaVo.Core.Base.MvxWizards;
using MeltaVo.Core.Extensions;
using MeltaVo.Core.Model.AppSettings;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Plugins.AppInteraction;
using MeltaVo.Core.Plugins.Security;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Main;
using TextType = MeltaVo.Core.Code.Common.Services.Text.TextType;

namespace MeltaVo.Core.ViewModels.LanguageSettings
{
    /// <summary>
    /// Language selection view model
    /// </summary>
    [AllowedUserRole(UserRole.All)]
    public class LanguageSettingsViewModel : BaseViewModel, IMvxWizardSubViewModel, IMvxViewModel<string>
    {
        /// <summary>
        /// Analytics keys are these parts joined with dots, e.g. component, control type,
        /// functionality and action give "languagesettings.item.changelanguage.click".
        /// </summary>
        public const string AnalyticsComponentName = "languagesettings";
        private const string AnalyticsControlTypeItem = "item";
        private const string AnalyticsControlTypeSlidingAlert = "slidingalert";
        private const string AnalyticsActionType = "click";
        private const string AnalyticsFunctionalityChangeLanguage = "changelanguage";
        private const string AnalyticsFunctionalityCancelChangeLanguage = "cancelchangelanguage";
        private const string AnalyticsFunctionalityCloseChangeLanguage = "closechangelanguage";

        /// <summary>
        /// Bundle key under which the setup-mode flag survives state saving and restoring.
        /// </summary>
        private const string KeyIsSetup = "IsSetup";

        /// <summary>
        /// Language picked in the confirmation flow; it labels the close and success analytics
        /// events while the dialog is open or the change runs.
        /// </summary>
        private LanguageType selectedLanguageType;

        /// <summary>
        /// A navigation parameter equal to ValueSetup puts the screen into setup mode; any other
        /// value, null or empty leaves it in settings mode.
        /// </summary>
        public const string ParamSetup = "setupState";
        public const string ValueSetup = "setup";


        /// <summary>
        /// Row order matters: ClearAndSetCorrectCheckMark addresses Dutch, English and Polish by
        /// index 0, 1 and 2.
        /// </summary>
        private List<AllAppSettingItem> mSettingsItems = new List<AllAppSettingItem>();
        private bool mIsSetupView;
        private bool mDutchSelected;
        private bool mEnglishSelected;
        private bool mPolishSelected;

        public override string ScreenTitle => Text.Get("settings.language.title");

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        public event EventHandler DataChanged;

        /// <summary>
        /// Tells listeners that row check marks changed in place, since ItemOn edits do not replace
        /// the list and so raise no SettingsItems property change.
        /// </summary>
        private void RaiseDataChanged()
        {
            DataChanged?.Invoke(this, EventArgs.Empty);
        }

        public List<AllAppSettingItem> SettingsItems
        {
            get => mSettingsItems;
            private set
            {
                mSettingsItems = value;
                RaisePropertyChanged(() => SettingsItems);
            }
        }

        /// <summary>
        /// Replaces the list, raising SettingsItems changed once, and then adds the rows in the
        /// index order that ClearAndSetCorrectCheckMark relies on.
        /// </summary>
        private void GenerateSettingsItems()
        {
            SettingsItems = new List<AllAppSettingItem>();
            SettingsItems.Add(new AllAppSettingItem(DutchTitle, true, DutchSelected, null, DutchLanguageSelected, null, null));
            SettingsItems.Add(new AllAppSettingItem(EnglishTitle, true, EnglishSelected, null, EnglishLanguageSelected, null, null));
            SettingsItems.Add(new AllAppSettingItem(PolishTitle, true, PolishSelected, null, PolishLanguageSelected, null, null));
        }

        /// <summary>
        /// Runs before LoadInitialData, so the mode is known when deciding whether to build the
        /// list.
        /// </summary>
        public void Prepare(string setupState)
        {
            mIsSetupView = !string.IsNullOrEmpty(setupState) && setupState.Equals(ValueSetup);
        }

        /// <summary>
        /// Used by the wizard to decide whether this step is complete; it becomes true once
        /// SelectedLanguage holds a value.
        /// </summary>
        public bool IsValid => SelectedLanguage != null;

        /// <summary>
        /// In setup mode nothing is loaded, so SettingsItems stays empty and the per-language flags
        /// stay false.
        /// </summary>
        protected override Task LoadInitialData()
        {
            if (!mIsSetupView)
            {
                SelectedLanguage = LanguageService.CurrentLanguage();
                SetCurrentLanguage(SelectedLanguage, true);
                GenerateSettingsItems();
            }

            return MeltaVo.Core.Extensions.TaskExtensions.CompletedTask;
        }

        public bool IsSetupView => mIsSetupView;

        public string DutchTitle => DutchText;

        public bool DutchSelected
        {
            get => mDutchSelected;
            private set
            {
                mDutchSelected = value;
                RaisePropertyChanged(() => DutchSelected);
            }
        }

        /// <summary>
        /// Each select command is created on first access and then reused, so bindings always see
        /// the same instance.
        /// </summary>
        private IMvxAsyncCommand mDutchSelectedCommand;

        /// <summary>
        /// Dutch language has been selected
        /// </summary>
        public IMvxAsyncCommand DutchLanguageSelected =>
            mDutchSelectedCommand ?? (mDutchSelectedCommand = new MvxAsyncCommand(() => SelectLanguage(LanguageType.Dutch)));

        public bool EnglishSelected
        {
            get => mEnglishSelected;
            private set
            {
                mEnglishSelected = value;
                RaisePropertyChanged(() => EnglishSelected);
            }
        }

        public string EnglishTitle => EnglishText;

        private IMvxAsyncCommand mEnglishSelectedCommand;

        /// <summary>
        /// English language has been selected
        /// </summary>
        public IMvxAsyncCommand EnglishLanguageSelected =>
            mEnglishSelectedCommand ?? (mEnglishSelectedCommand = new MvxAsyncCommand(() => SelectLanguage(LanguageType.English)));

        public string PolishTitle => PolishText;

        public bool PolishSelected
        {
            get => mPolishSelected;
            private set
            {
                mPolishSelected = value;
                RaisePropertyChanged(() => PolishSelected);
            }
        }

        private IMvxAsyncCommand mPolishSelectedCommand;

        /// <summary>
        /// Polish language has been selected
        /// </summary>
        public IMvxAsyncCommand PolishLanguageSelected =>
            mPolishSelectedCommand ?? (mPolishSelectedCommand = new MvxAsyncCommand(() => SelectLanguage(LanguageType.Polish)));

        /// <summary>
        /// Select the specified language and navigate to the correct view
        /// </summary>
        /// <param name="lang"></param>
        protected virtual async Task SelectLanguage(LanguageType lang)
        {
            // Outside setup, the tap only previews the choice: flags and SelectedLanguage stay
            // unchanged until the user confirms, so cancel and close can restore the previous
            // state.
            var analyticsKey = string.Empty;
            if (!mIsSetupView)
            {
                analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeItem, AnalyticsFunctionalityChangeLanguage, AnalyticsActionType);
                AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary() { { "override.label", lang.ToString() } });

                // Stored for CloseSlidingAlert and SwitchLanguageSuccess, which have no lang
                // argument in their analytics labels.
                selectedLanguageType = lang;
                // Moves the visible check mark to the tapped row before the dialog opens; e.g.
                // current English, tap Polish: rows 0 and 1 go off and row 2 goes on.
                ClearAndSetCorrectCheckMark(lang);
                var changeLanguageOption = new MessageOption(Text.Get("language.selection.confirm.text"),
                    async () =>
                    {
                        await DoSelectLanguage(lang);
                    });
                // On cancel, clearing the tapped language's flag before setting SelectedLanguage's
                // keeps the right flag true even when both are the same language.
                var cancelOption = new MessageOption(Text.Get("actions.cancel.message"),
                    () =>
                    {
                        analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeSlidingAlert, AnalyticsFunctionalityCancelChangeLanguage, AnalyticsActionType);
                        AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary() { { "override.label", lang.ToString() } });

                        // Set the wrong one to false to preven unnecessary checks
                        SetCurrentLanguage(lang, false);
                        // Reset the selection back to the selected language
                        SetCurrentLanguage(SelectedLanguage, true);
                        // Also redraw the list
                        ClearAndSetCorrectCheckMark(SelectedLanguage);
                        return Task.CompletedTask;
                    });

                // The message text is built from a per-language key, e.g. Polish looks up
                // "language.Polish.text" and passes it into "language.selection.message".
                AppInteraction.ShowActionBox(title: Text.Get("language.selection.title"),
                    message: Text.Get("language.selection.message", TextType.Default, Text.Get(string.Format("language.{0}.text", lang.ToString()))),
                    positiveAction: changeLanguageOption,
                    negativeAction: cancelOption,
                    onIgnoreAction: () => CloseSlidingAlert(lang));
            }
            else
            {
                // In setup mode there is no confirmation dialog and no check-mark preview, because
                // no list rows were built.
                await DoSelectLanguage(lang);
            }
        }

        /// <summary>
        /// Runs when the dialog is dismissed without a choice and undoes the preview the same way
        /// cancel does, using the stored selectedLanguageType as the analytics label.
        /// </summary>
        private Task CloseSlidingAlert(LanguageType lang)
        {
            var analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeSlidingAlert, AnalyticsFunctionalityCloseChangeLanguage, AnalyticsActionType);
            AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary() { { "override.label", selectedLanguageType.ToString() } });

            // Set the wrong one to false to preven unnecessary checks
            SetCurrentLanguage(lang, false);
            // Reset the selection back to the selected language
            SetCurrentLanguage(SelectedLanguage, true);
            // Also redraw the list
            ClearAndSetCorrectCheckMark(SelectedLanguage);
            return Task.CompletedTask;
        }

        /// <summary>
        /// A null language changes nothing and raises no DataChanged. Otherwise every row is
        /// cleared first, so exactly one row is on for the three known languages.
        /// </summary>
        private void ClearAndSetCorrectCheckMark(LanguageType? lang)
        {
            if (lang != null)
            {
                foreach (var item in SettingsItems)
                {
                    item.ItemOn = false;
                }
                // The index for each case must match the row order in GenerateSettingsItems.
                switch (lang)
                {
                    case LanguageType.Dutch:
                        SettingsItems[0].ItemOn = true;
                        break;
                    case LanguageType.English:
                        SettingsItems[1].ItemOn = true;
                        break;
                    case LanguageType.Polish:
                        SettingsItems[2].ItemOn = true;
                        break;
                    default:
                        break;
                }

                RaiseDataChanged();
            }
        }

        /// <summary>
        /// ChangeLanguage comes from the base view model and reports its result through the success
        /// or error callback.
        /// </summary>
        private async Task DoSelectLanguage(LanguageType lang)
        {
            await ChangeLanguage(lang, SwitchLanguageSuccess, SwitchLanguageError);
        }

        /// <summary>
        /// Navigating to a clean MainViewModel rebuilds the main stack, so screens already created
        /// are shown again in the new language.
        /// </summary>
        protected async Task SwitchLanguageSuccess()
        {
            var analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeSlidingAlert, AnalyticsFunctionalityChangeLanguage, AnalyticsActionType);
            AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary() { { "override.label", selectedLanguageType.ToString() }, { "override.category", GetAnalyticsComponentName() } });
            await DependencyUtils.Resolve<ISecuredNavigator>().NavigateToCleanViewModel<MainViewModel>();
        }

        /// <summary>
        /// Only records the failure status as the analytics label; the check mark and flags are
        /// left as they were.
        /// </summary>
        protected Task SwitchLanguageError(ServiceStatus status)
        {
            var analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeSlidingAlert, AnalyticsFunctionalityChangeLanguage, AnalyticsActionType);
            AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary() { { "override.label", status.ToString() } });
            return Task.CompletedTask;
        }

        /// <summary>
        /// Stored as "True" or "False", which ReloadFromBundle parses back.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            bundle.Data.Add(KeyIsSetup, IsSetupView.ToString());
            base.SaveStateToBundle(bundle);
        }

        /// <summary>
        /// A bundle without the key leaves mIsSetupView as set by Prepare or the field default.
        /// </summary>
        protected override void ReloadFromBundle(IMvxBundle state)
        {
            if (state.Data.ContainsKey(KeyIsSetup))
            {
                mIsSetupView = BooleanUtils.ParseBool(state.Data[KeyIsSetup]);
            }
            base.ReloadFromBundle(state);
        }

        /// <summary>
        /// Sets or clears the flag of one language; it does nothing while SelectedLanguage is null
        /// or when languageType is null or unknown.
        /// </summary>
        private void SetCurrentLanguage(LanguageType? languageType, bool value)
        {
            if (SelectedLanguage != null)
            {
                switch (languageType)
                {
                    case LanguageType.Dutch:
                        DutchSelected = value;
                        break;
                    case LanguageType.English:
                        EnglishSelected = value;
                        break;
                    case LanguageType.Polish:
                        PolishSelected = value;
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
