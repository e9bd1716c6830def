/*
 * Drives the language settings screen: it lists three language names, marks the current one, and
 * asks the user to confirm before switching to a picked one. Clicks arrive as strings through
 * ItemClickCommand, or as fixed languages through the three per-language commands, and both paths
 * lead to SelectLanguage, which shows a two-button dialog. Confirming runs the switch in a
 * LoaderTask; on success it logs an analytics event and navigates home. The other dialog callbacks
 * reset SelectedItem so the list does not stay on an unconfirmed choice. Two GetLanguageType
 * overloads translate between the display strings and LanguageType.
 */
using System.Threading.Tasks;
using MileFen.Core.Resources.ColorSets;
using MileFen.Core.Services.Dialogs;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System.Drawing;
using System.Collections.Generic;

namespace MeltaVo.Core.Code.Settings.SettingsAccount
{
    using AnalyticsEvents = MeltaVo.Core.Code.Common.AnalyticsEvents;
    public class SettingsLanguageViewModel : BaseViewModel
    {
        private readonly ILanguageService _languageService;
        private readonly IDialogService _dialogService;

        public Color BrandColor => ColorSets.BrandColor;
        public string ScreenTitle => TextService.Format(Messages.Messages.settings_language_title,
            TextType.Title);

        /// <summary>
        /// These lowercase strings are both the list entries and the keys GetLanguageType matches
        /// on, so editing one changes both what is shown and what is recognised.
        /// </summary>
        protected const string DutchText = "nederlands";
        public string DutchTitle => DutchText;

        protected const string EnglishText = "english";
        public string EnglishTitle => EnglishText;

        protected const string PolishText = "polski";
        public string PolishTitle => PolishText;

        private string _selectedItem;

        public static string AnalyticsComponentName = ScreenAnalytics.LanguageSettings;
        public MvxObservableCollection<string> Items { get; private set; }
        /// <summary>
        /// A new command instance is created on each read of this property; the same holds for the
        /// three language commands below.
        /// </summary>
        public IMvxAsyncCommand<object> ItemClickCommand => new MvxAsyncCommand<object>(ExecuteLanguageClickCommand);

        public IMvxAsyncCommand DutchLanguageSelected => new MvxAsyncCommand(() => SelectLanguage(LanguageType.Dutch));
        public IMvxAsyncCommand EnglishLanguageSelected => new MvxAsyncCommand(() => SelectLanguage(LanguageType.English));
        public IMvxAsyncCommand PolishLanguageSelected => new MvxAsyncCommand(() => SelectLanguage(LanguageType.Polish));

        public string SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                RaisePropertyChanged(() => SelectedItem);
            }
        }

        private MvxNotifyTask _loaderTask;

        public MvxNotifyTask LoaderTask
        {
            get => _loaderTask;
            set => SetProperty(ref _loaderTask, value);
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public SettingsLanguageViewModel(ILanguageService languageService, IDialogService dialogService)
        {
            _languageService = languageService;
            _dialogService = dialogService;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Items is filled before SelectedItem is set, so the selected string already exists in
            // the list when its change is raised.
            GenerateItems();
            SelectedItem = GetLanguageType(await _languageService.CurrentLanguageAsync());
        }

        private void GenerateItems()
        {
            Items = new MvxObservableCollection<string> { DutchText, EnglishText };
            Items.Add(PolishText);
        }

        private async Task ExecuteLanguageClickCommand(object language)
        {
            // Parameters that are not strings are ignored.
            if (language is not string selectedLanguage)
                return;

            var currentLang = GetLanguageType(await _languageService.CurrentLanguageAsync());
            // Choosing the language already in use does nothing and shows no dialog; for example,
            // tapping english while English is active returns here.
            if (selectedLanguage != currentLang)
            {
                await SelectLanguage(GetLanguageType(selectedLanguage));
            }
        }

        protected virtual async Task SelectLanguage(LanguageType lang)
        {
            await _dialogService.ShowDoubleButtonDialog(
                new DialogSettings
                {
                    TitleText = TextService.Format(Messages.Messages.language_selection_title, TextType.Default),
                    BodyText = TextService.Format(Messages.Messages.language_selection_message, TextType.Default,
                        MessageUtils.GetText(lang, TextService, TextType.Default)),
                    PositiveButtonText =
                        TextService.Format(Messages.Messages.language_selection_confirm_text, TextType.Default),
                    NegativeButtonText =
                        TextService.Format(Messages.Messages.actions_cancel_message, TextType.Default),
                },
                async ignore => await DoSelectLanguage(lang),
                async ignore => await InvokeOnMainThreadAsync(async () =>
                {
                    // In the negative callback, the selection snaps back to SelectedLanguage when
                    // it has a value, otherwise to the language the service reports.
                    if (SelectedLanguage.HasValue)
                    {
                        SelectedItem = GetLanguageType(SelectedLanguage.Value);
                    }
                    else
                    {
                        SelectedItem = GetLanguageType(await _languageService.CurrentLanguageAsync());
                    }
                }),
                async () => await InvokeOnMainThreadAsync(async () =>
                {
                    // The last callback always re-reads the service's language and selects it.
                    SelectedItem = GetLanguageType(await _languageService.CurrentLanguageAsync());
                })
            );
        }

        public LanguageType? SelectedLanguage;
        private LanguageType _selectedLanguageType;

        private async Task DoSelectLanguage(LanguageType lang)
        {
            // Stored so OnSwitchLanguageSuccess can report which language was chosen, since that
            // callback receives no argument.
            _selectedLanguageType = lang;
            // Wrapping the switch in an MvxNotifyTask exposes its running state through LoaderTask
            // to the view. Awaiting its Task keeps the dialog callback pending until the switch
            // finishes.
            LoaderTask = MvxNotifyTask.Create(async () =>
            {
                await _languageService.SwitchLanguageAsync(lang,
                    OnSwitchLanguageSuccess,
                    OnSwitchLanguageError);
            });

            await LoaderTask.Task;
        }

        private async Task OnSwitchLanguageSuccess()
        {
            // The language is sent as its enum name, for example Polish for LanguageType.Polish.
            SendAnalytics(AnalyticsEvents.event_reset_language,
                new Dictionary<string, object>() { { AnalyticsEvents.parameter_language, _selectedLanguageType.ToString() } });

            await NavigationService.CleanNavigate<HomeSubViewModel>();
        }

        private Task OnSwitchLanguageError(ServiceStatus status)
        {
            return Task.CompletedTask;
        }

        private static LanguageType GetLanguageType(string lang)
        {
            switch (lang)
            {
                case DutchText:
                    return LanguageType.Dutch;
                case EnglishText:
                    return LanguageType.English;
                case PolishText:
                    return LanguageType.Polish;
            }

            // Any unrecognised string, including null, falls back to Dutch.
            return LanguageType.Dutch;
        }

        private static string GetLanguageType(LanguageType lang)
        {
            switch (lang)
            {
                case LanguageType.Dutch:
                    return DutchText;
                case LanguageType.English:
                    return EnglishText;
                case LanguageType.Polish:
                    return PolishText;
            }

            // Enum values outside the three cases also map to the Dutch text.
            return DutchText;
        }
    }
}
