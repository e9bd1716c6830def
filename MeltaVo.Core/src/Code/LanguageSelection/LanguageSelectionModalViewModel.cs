/*
 * Runs a modal where the user picks Dutch, English or Polish; Polish is offered only when the
 * current operating company is not YACHT. Tapping an entry passes its label through
 * LanguageClickedCommand into SelectedLanguage. That setter matches the label against the
 * localized option strings and sets the title, the button text and the LanguageType kept in
 * _language. Continue sends an analytics event, switches the language through ILanguageService
 * while IsLoading is set, navigates back, and then publishes
 * LanguageChangedInLanguageSelectionModal for any choice other than Dutch. Close switches to Dutch
 * and navigates back. In both paths, a successful switch registers first-time-on-home as false.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using MileFen.Core.Common.Models;
using MileFen.Core.Colors;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Resources.Styles.Modals;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.MvxPubslishes;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace MeltaVo.Core.Code.LanguageSelection
{
    [Modal]
    [NeverSecured]
    public class LanguageSelectionModalViewModel : BaseViewModel
    {
        private readonly ILanguageService _languageService;
        private readonly IUserSettingService _userSettingService;
        private readonly IMvxMessenger _messenger;

        /// <summary>
        /// Only UpdateFieldsBasedOnSelectedLanguage writes this field. Initialize selects the Dutch
        /// label, so the field holds Dutch until another label is matched.
        /// </summary>
        private LanguageType _language;

        private string _titleText;
        private string _buttonText;

        private bool _isLoading;

        private string _selectedLanguage;

        public static string AnalyticsComponentName => ScreenAnalytics.LanguageSelection;

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }


        /// <summary>
        /// These labels are re-read from TextService on every access. Selection strings must equal
        /// them exactly for UpdateFieldsBasedOnSelectedLanguage to match.
        /// </summary>
        private string _dutchOption => TextService.Format(Messages.Messages.languageselection_option_dutch_label, TextType.Label);
        private string _englishOption => TextService.Format(Messages.Messages.languageselection_option_english_label, TextType.Label);
        private string _polishOption => TextService.Format(Messages.Messages.languageselection_option_polish_label, TextType.Label);

        private string _dutchTitle => TextService.Format(Messages.Messages.languageselection_dutch_title, TextType.Title);
        private string _englishTitle => TextService.Format(Messages.Messages.languageselection_english_title, TextType.Title);
        private string _polishTitle => TextService.Format(Messages.Messages.languageselection_polish_title, TextType.Title);

        private string _dutchButtonText => TextService.Format(Messages.Messages.languageselection_button_dutch_action, TextType.Action);
        private string _englishButtonText => TextService.Format(Messages.Messages.languageselection_button_english_action, TextType.Action);
        private string _polishButtonText => TextService.Format(Messages.Messages.languageselection_button_polish_action, TextType.Action);

        public Color ImageBackgroundColor => ColorSets.Background;
        public Color PageBackgroundColor => ModalStyles.ModalStyle.BackgroundColor;
        public Color ImageColorClose => new OpcoOverrideColor(SolneriaColors.UIWhite, RalrenorColors.UIWhite, PrinoraColors.UIWhite);

        public float PaddingTop => 50.0f;
        public float PaddingRight => 20.0f;
        public float PaddingBottom => 50.0f;
        public float PaddingLeft => 20.0f;
        public string ImageResourceClose => "basic_close";
        public string ImageResourceBackground => "language_selection_background";
        public bool HasCurve => new OpcoOverrideBool(false, true, false);

        public string TitleText
        {
            get => _titleText;
            // Raises the change notification on every assignment, even when the value is
            // unchanged, unlike IsLoading, which goes through SetProperty.
            set
            {
                _titleText = value;
                RaisePropertyChanged(() => TitleText);
            }
        }

        public string ButtonText
        {
            get => _buttonText;
            set
            {
                _buttonText = value;
                RaisePropertyChanged(() => ButtonText);
            }
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public IMvxAsyncCommand ClosePageCommand => new MvxAsyncCommand(ExecuteClosePageCommand);
        public IMvxAsyncCommand ContinueCommand => new MvxAsyncCommand(ExecuteContinueCommand);


        /// <summary>
        /// Builds a new collection on each read, with Dutch and English first. Polish is appended
        /// unless the company is YACHT, so YACHT gets 2 entries and any other company gets 3.
        /// </summary>
        public MvxObservableCollection<string> LanguageOptions
        {
            get
            {
                var languageOptions = new MvxObservableCollection<string>
                {
                    _dutchOption,
                    _englishOption,
                };
                if (CompanyUtils.Current != OperationCompany.YACHT)
                {
                    languageOptions.Add(_polishOption);
                }

                return languageOptions;
            }
        }

        /// <summary>
        /// The change is raised before the dependent fields are recomputed. A string that matches
        /// no option leaves the title, the button text and _language as they were.
        /// </summary>
        public string SelectedLanguage
        {
            get => _selectedLanguage;
            set
            {
                _selectedLanguage = value;
                RaisePropertyChanged(() => SelectedLanguage);
                UpdateFieldsBasedOnSelectedLanguage();
            }
        }

        /// <summary>
        /// The view passes an object parameter. ExecuteLanguageClickCommand ignores anything that
        /// is not a string.
        /// </summary>
        public IMvxAsyncCommand<object> LanguageClickedCommand => new MvxAsyncCommand<object>(async str =>
        {
            await ExecuteLanguageClickCommand(str);
        });


        public LanguageSelectionModalViewModel(ILanguageService languageService, IUserSettingService userSettingService, IMvxMessenger messenger)
        {
            _languageService = languageService;
            _userSettingService = userSettingService;
            _messenger = messenger;
        }

        /// <summary>
        /// Assigning SelectedLanguage already sets TitleText, ButtonText and _language to the Dutch
        /// values through UpdateFieldsBasedOnSelectedLanguage.
        /// </summary>
        public override Task Initialize()
        {
            SelectedLanguage = _dutchOption;
            TitleText = _dutchTitle;

            return base.Initialize();
        }

        /// <summary>
        /// Dismissing without Continue switches to Dutch whatever was selected, and sends no
        /// analytics and no message.
        /// </summary>
        private async Task ExecuteClosePageCommand()
        {
            await _languageService.SwitchLanguageAsync(LanguageType.Dutch, OnSwitchLanguageSuccess, OnSwitchLanguageError);
            await BackCommand.ExecuteAsync();
        }

        /// <summary>
        /// The analytics event records the enum name of the language that is about to be applied,
        /// for example "English" after the English label is selected.
        /// </summary>
        private async Task ExecuteContinueCommand()
        {
            SendAnalytics(AnalyticsEvents.event_set_language, new Dictionary<string, object>
            {
                    {AnalyticsEvents.parameter_language, _language.ToString()},
            });

            IsLoading = true;
            await _languageService.SwitchLanguageAsync(_language, OnSwitchLanguageSuccess, OnSwitchLanguageError);
            IsLoading = false;

            await BackCommand.ExecuteAsync();
            // Runs after navigating back. Only a non-Dutch choice publishes the message, so the
            // Dutch default needs no follow-up from subscribers.
            if (_language != LanguageType.Dutch)
            {
                _messenger?.Publish(new LanguageChangedInLanguageSelectionModal(this));
            }
        }

        /// <summary>
        /// Both the Close and Continue paths pass this callback, so any successful switch resets
        /// the first-time-on-home setting to false.
        /// </summary>
        private async Task OnSwitchLanguageSuccess()
        {
            await _userSettingService.RegisterFirstTimeOnHome(false);
        }

        private Task OnSwitchLanguageError(Services.ServiceStatus status)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Non-string parameters return a completed task without changing the selection.
        /// </summary>
        private Task ExecuteLanguageClickCommand(object language)
        {
            if (language is not string str)
            {
                return Task.CompletedTask;
            }

            SelectedLanguage = str;

            return Task.CompletedTask;
        }

        /// <summary>
        /// The checks run in the order Dutch, English, Polish. Selecting the English label sets the
        /// English title, the English action text and LanguageType.English. If two localized labels
        /// were identical, the earlier branch would win.
        /// </summary>
        private void UpdateFieldsBasedOnSelectedLanguage()
        {
            if (SelectedLanguage == _dutchOption)
            {
                TitleText = _dutchTitle;
                ButtonText = _dutchButtonText;
                _language = LanguageType.Dutch;
            }
            else if (SelectedLanguage == _englishOption)
            {
                TitleText = _englishTitle;
                ButtonText = _englishButtonText;
                _language = LanguageType.English;
            }
            else if (SelectedLanguage == _polishOption)
            {
                TitleText = _polishTitle;
                ButtonText = _polishButtonText;
                _language = LanguageType.Polish;
            }
        }
    }
}
