/*
 * Drives a language picker screen where the user chooses among localized option labels. Each
 * choice updates the title, the button text and the language to apply. Continue asks the language
 * service to switch to that language, and Close asks it to switch to Dutch. Both pass a success
 * callback, which sends an analytics event and registers the first-time-on-home setting as false,
 * and an error callback that does nothing. Either way the page then goes back. The visible
 * SelectedLanguage label and the private _language value are kept in step by
 * UpdateFieldsBasedOnSelectedLanguage.
 */
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MileFen.Core.Resources.ColorSets;
using MileFen.Core.Resources.Styles.Modals;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.Code.LanguageSelection
{
    public class LanguageSelectionViewModel : BaseViewModel
    {
        /// <summary>
        /// Analytics event keys for changing the language, pressing Continue and closing; the
        /// public component name is what GetAnalyticsComponentName reports.
        /// </summary>
        private const string _analyticsChangeLanguage = "languageselection.radiogroup.changelanguage";
        private const string _analyticsContinue = "languageselection.button.continue";
        private const string _analyticsClose = "languageselection.button.close";
        public const string AnalyticsComponentName = "languageselection";

        private readonly ILanguageService _languageService;
        private readonly IUserSettingService _userSettingService;
        /// <summary>
        /// This is the language that Continue applies. It is set only in
        /// UpdateFieldsBasedOnSelectedLanguage, so if a label matches none of the options it keeps
        /// its previous value.
        /// </summary>
        private LanguageType _language;

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        #region Texts

        /// <summary>
        /// These labels are looked up again on every read. They are both the entries shown in
        /// LanguageOptions and the keys that UpdateFieldsBasedOnSelectedLanguage compares against.
        /// </summary>
        private string _dutchOption => TextService.Get("languageselection.option.dutch.label", Common.Services.Text.TextType.Label);
        private string _englishOption => TextService.Get("languageselection.option.english.label", Common.Services.Text.TextType.Label);
        private string _polishOption => TextService.Get("languageselection.option.polish.label", Common.Services.Text.TextType.Label);

        /// <summary>
        /// Per-language titles shown once that language's label is selected.
        /// </summary>
        private string _dutchTitle => TextService.Get("languageselection.dutch.title", Common.Services.Text.TextType.Title);
        private string _englishTitle => TextService.Get("languageselection.english.title", Common.Services.Text.TextType.Title);
        private string _polishTitle => TextService.Get("languageselection.polish.title", Common.Services.Text.TextType.Title);

        /// <summary>
        /// Per-language button captions, assigned together with the title.
        /// </summary>
        private string _dutchButtonText => TextService.Get("languageselection.button.dutch.action", Common.Services.Text.TextType.Action);
        private string _englishButtonText => TextService.Get("languageselection.button.english.action", Common.Services.Text.TextType.Action);
        private string _polishButtonText => TextService.Get("languageselection.button.polish.action", Common.Services.Text.TextType.Action);

        #endregion

        #region Image 

        /// <summary>
        /// The background color of the page
        /// </summary>
        public Color PageBackgroundColor => ModalStyles.ModalStyle.BackgroundColor;

        /// <summary>
        /// The close Image (resource name syntax e.g. page_name_image_name) used for the close button 
        /// </summary>
        public string ImageResourceClose => "basic_close";

        /// <summary>
        /// The <see cref="ImageColorClose"/> color of the small image resource used for the close button
        /// </summary>
        public Color ImageColorClose => ColorSetsBrand.BrandSet45;

        /// <summary>
        /// The background Image (resource name syntax e.g. page_name_image_name) used for the background image 
        /// </summary>
        public string ImageResourceBackground => "language_selection_background";

        /// <summary>
        /// The <see cref="ImageBackgroundColor"/> color of the background image resource used for the background image
        /// </summary>
        public Color ImageBackgroundColor => ColorSetsLight.LightSet2;

        #endregion

        #region TextLabels

        private string _titleText;
        public string TitleText
        {
            get
            {
                return _titleText;
            }
            set
            {
                _titleText = value;
                RaisePropertyChanged(() => TitleText);
            }
        }

        private string _buttonText;
        public string ButtonText
        {
            get
            {
                return _buttonText;
            }
            set
            {
                _buttonText = value;
                RaisePropertyChanged(() => ButtonText);
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Command to close page 
        /// </summary>
        public IMvxAsyncCommand ClosePageCommand => new MvxAsyncCommand(ExecuteClosePageCommand);

        /// <summary>
        /// Command to continue with the selected language 
        /// </summary>
        public IMvxAsyncCommand ContinueCommand => new MvxAsyncCommand(ExecuteContinueCommand);

        /// <summary>
        /// The language options the user can choose from
        /// </summary>
        public MvxObservableCollection<string> LanguageOptions
        {
            get
            {
                // A new collection is built on each read, with two or three labels depending on
                // the company check below.
                var allItems = new MvxObservableCollection<string>();
                allItems.Add(_dutchOption);
                allItems.Add(_englishOption);

                //Yacht doesn't support this language
                if (CompanyUtils.Current != OperationCompany.YACHT)
                {
                    allItems.Add(_polishOption);
                }

                return allItems;
            }
        }

        private string _selectedLanguage;
        public string SelectedLanguage
        {
            get
            {
                return _selectedLanguage;
            }
            set
            {
                // Every assignment recomputes the title, button text and _language, even when the
                // same label is set again.
                _selectedLanguage = value;
                RaisePropertyChanged(() => SelectedLanguage);
                UpdateFieldsBasedOnSelectedLanguage();
            }
        }

        /// <summary>
        /// Command to executing the language change
        /// </summary>
        public IMvxCommand<string> LanguageClickedCommand => new MvxCommand<string>(ExecuteLanguageClickCommand);

        #endregion

        #region Lifecycle

        public LanguageSelectionViewModel(ILanguageService languageService, IUserSettingService userSettingService)
        {
            _languageService = languageService;
            _userSettingService = userSettingService;
        }

        /// <summary>
        /// Preselecting the Dutch label runs the setter, which already sets the Dutch title, button
        /// text and _language; the TitleText line after it assigns that same title again.
        /// </summary>
        public override Task Initialize()
        {
            SelectedLanguage = _dutchOption;
            TitleText = _dutchTitle;
            return base.Initialize();
        }
        #endregion

        #region Commands

        private async Task ExecuteClosePageCommand()
        {
            // The close event is labelled Dutch because closing applies Dutch whatever the user
            // had picked.
            AnalyticsService.Send(_analyticsClose, new AnalyticsOverrideDictionary{
                {"override.label", LanguageType.Dutch.ToString()}
            });

            //user closed the option so switching Dutch language default
            await _languageService.SwitchLanguageAsync(LanguageType.Dutch,
               OnSwitchLanguageSuccess,
               OnSwitchLanguageError);

            // Going back waits until the language switch call has returned, so the page stays open
            // during the switch.
            await BackCommand.ExecuteAsync();
        }

        private async Task ExecuteContinueCommand()
        {
            // Uses whichever language the most recent matching selection set, which is Dutch right
            // after Initialize.
            await _languageService.SwitchLanguageAsync(_language,
                OnSwitchLanguageSuccess,
                OnSwitchLanguageError);

            await BackCommand.ExecuteAsync();
        }

        private async Task OnSwitchLanguageSuccess()
        {
            // The analytics label is taken from _language at the time the callback runs.
            AnalyticsService.Send(_analyticsContinue, new AnalyticsOverrideDictionary{
                {"override.label", _language.ToString()}
            });

            //language selection finished for application so update the flag to false
            await _userSettingService.RegisterFirstTimeOnHome(false);
        }

        /// <summary>
        /// Errors are swallowed here, and the calling command still navigates back afterwards.
        /// </summary>
        private Task OnSwitchLanguageError(ServiceStatus status)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// SelectedLanguage is set before the analytics call because its setter updates _language.
        /// As a result the event reports the new choice; for example, tapping the English label
        /// sends English.
        /// </summary>
        private void ExecuteLanguageClickCommand(string selectedLanguage)
        {
            SelectedLanguage = selectedLanguage;
            AnalyticsService.Send(_analyticsChangeLanguage, new AnalyticsOverrideDictionary{
                {"override.label", _language.ToString()}
            });
        }

        /// <summary>
        /// Compares against the localized label strings in the order Dutch, English, Polish. A
        /// value that matches none of them, such as null, leaves the title, button text and
        /// _language unchanged.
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

        #endregion
    }
}
