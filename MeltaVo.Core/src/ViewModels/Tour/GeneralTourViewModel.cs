/*
 * Builds the general app tour. Prepare turns the navigation parameters into setup and finish
 * flags, and Initialize uses them to build the page list. GetTourPages picks content pages by
 * operating company, adds a finish page in setup mode and sets CloseText to a skip or close label.
 * Each page getter refills its text from the text service, so calling GetTourPages again after a
 * language switch gives pages in the new language. The finish page offers login, account creation
 * and anonymous login commands that navigate on from the tour.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Account;
using MeltaVo.Core.Code.Account.CreateAccount;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Environment;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Messages;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace MeltaVo.Core.ViewModels.Tour
{
    public class GeneralTourViewModel : BaseTourViewModel, IMvxViewModel<GeneralTourNavParams>
    {
        public static string AnalyticsComponentName = ScreenAnalytics.GeneralTour;
        /// <summary>
        /// ParamViewValue is the ViewState value that turns setup mode off.
        /// </summary>
        public const string ParamView = "viewState";
        public const string ParamViewValue = "inAppView";

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        /// <summary>
        /// Static and filled in Prepare, so the content page getters of every instance share the
        /// label last formatted there.
        /// </summary>
        private static string TranslationKeyNextButton;

        /// <summary>
        /// MvvmCross calls Prepare before Initialize, so both flags are set before GetTourPages
        /// reads them.
        /// </summary>
        public void Prepare(GeneralTourNavParams parameters)
        {
            // Setup mode is off only when ViewState equals "inAppView". Null parameters, a null or
            // empty ViewState, or any other value keep it on.
            mIsSetupView = (parameters != null
                && !string.IsNullOrEmpty(parameters.ViewState))
                    ? !parameters.ViewState.Equals(ParamViewValue)
                    : true;
            mNavigateToFinish = parameters != null && parameters.NavigateToFinish;
            TranslationKeyNextButton = Text.Format(Messages.Messages.actions_next_message, TextType.Default);
        }

        public override async Task Initialize()
        {
            TourPages = GetTourPages();
            await base.Initialize();
        }

        /// <summary>
        /// Starts true, so setup mode also holds when Prepare was given nothing to change it.
        /// </summary>
        private bool mIsSetupView = true;
        public bool IsSetupView => mIsSetupView;

        private bool mNavigateToFinish = false;

        private string mCloseText;

        public string CloseText
        {
            get => mCloseText;
            private set
            {
                mCloseText = value;
                RaisePropertyChanged(() => CloseText);
            }
        }

        /// <summary>
        /// Pages three and four are left out for YACHT, and page six is added only for DALDAREN.
        /// NavigateToFinish drops all content pages; outside setup mode that leaves the list empty.
        /// </summary>
        protected override List<TourPage> GetTourPages()
        {
            // The order in which pages are added here is the order in which they are shown.
            List<TourPage> tourPages = new List<TourPage>();
            tourPages.Add(TourStap1);
            tourPages.Add(TourStap2);
            if (CompanyUtils.Current != OperationCompany.YACHT)
            {
                tourPages.Add(TourStap3);
                tourPages.Add(TourStap4);
            }

            tourPages.Add(TourStap5);
            if (CompanyUtils.Current == OperationCompany.DALDAREN)
            {
                tourPages.Add(TourStap6);
            }

            // A separate list lets NavigateToFinish drop every content page while the finish page
            // can still be added below. In setup mode with NavigateToFinish the result is one
            // page, the finish page. In setup mode without it, and with neither company matched,
            // the result is pages one to five plus the finish page, six in all.
            List<TourPage> filteredTourPages = new List<TourPage>();
            if (!mNavigateToFinish)
            {
                filteredTourPages.AddRange(tourPages);
            }

            if (IsSetupView)
            {
                filteredTourPages.Add(TourFinishStap);
            }

            // Set here as a side effect, so CloseText follows IsSetupView and the current language
            // each time the pages are rebuilt.
            CloseText = IsSetupView
                ? Text.Format(Messages.Messages.generaltour_skip_text, TextType.Default)
                : Text.Format(Messages.Messages.generaltour_close_text, TextType.Default);
            return filteredTourPages;
        }

        private TourPage _tourStap1;

        private TourPage TourStap1
        {
            get
            {
                // The same page object is reused across calls, while its text fields are
                // reassigned each time so they follow the current language.
                _tourStap1 = _tourStap1 ?? new TourPage();
                _tourStap1.Title = Text.Format(Messages.Messages.generaltour_page1_title, TextType.Default);
                // Takes the shared static label set in Prepare rather than formatting a fresh one.
                _tourStap1.NextButtonText = TranslationKeyNextButton;
                _tourStap1.BodyText1 = Text.Format(Messages.Messages.generaltour_page1_body, TextType.Default);
                _tourStap1.AnimationName = "animTourGeneralPageOne";
                return _tourStap1;
            }
        }

        private TourPage _tourStap2;

        private TourPage TourStap2
        {
            get
            {
                _tourStap2 = _tourStap2 ?? new TourPage();
                _tourStap2.Title = Text.Format(Messages.Messages.generaltour_page2_title, TextType.Default);
                _tourStap2.NextButtonText = TranslationKeyNextButton;
                _tourStap2.BodyText1 = Text.Format(Messages.Messages.generaltour_page2_body, TextType.Default);
                _tourStap2.AnimationName = "animTourGeneralPageTwo";
                return _tourStap2;
            }
        }

        private TourPage _tourStap3;

        private TourPage TourStap3
        {
            get
            {
                _tourStap3 = _tourStap3 ?? new TourPage();
                _tourStap3.Title = Text.Format(Messages.Messages.generaltour_page3_title, TextType.Default);
                _tourStap3.NextButtonText = TranslationKeyNextButton;
                _tourStap3.BodyText1 = Text.Format(Messages.Messages.generaltour_page3_body, TextType.Default);
                _tourStap3.AnimationName = "animTourGeneralPageThree";
                return _tourStap3;
            }
        }

        private TourPage _tourStap4;

        private TourPage TourStap4
        {
            get
            {
                _tourStap4 = _tourStap4 ?? new TourPage();
                _tourStap4.Title = Text.Format(Messages.Messages.generaltour_page4_title, TextType.Default);
                _tourStap4.NextButtonText = TranslationKeyNextButton;
                _tourStap4.BodyText1 = Text.Format(Messages.Messages.generaltour_page4_body, TextType.Default);
                _tourStap4.AnimationName = "animTourGeneralPageFour";
                return _tourStap4;
            }
        }

        private TourPage _tourStap5;

        private TourPage TourStap5
        {
            get
            {
                _tourStap5 = _tourStap5 ?? new TourPage();
                _tourStap5.Title = Text.Format(Messages.Messages.generaltour_page5_title, TextType.Default);
                _tourStap5.NextButtonText = TranslationKeyNextButton;
                _tourStap5.BodyText1 = Text.Format(Messages.Messages.generaltour_page5_body, TextType.Default);
                // Unlike pages one to four, this page also names a rounded image.
                _tourStap5.RoundedImageName1 = "tour_stap5";
                _tourStap5.AnimationName = "animTourGeneralPageFive";
                return _tourStap5;
            }
        }

        private TourPage _tourStap6;

        private TourPage TourStap6
        {
            get
            {
                _tourStap6 = _tourStap6 ?? new TourPage();
                _tourStap6.Title = Text.Format(Messages.Messages.generaltour_page6_title, TextType.Default);
                _tourStap6.NextButtonText = TranslationKeyNextButton;
                _tourStap6.BodyText1 = Text.Format(Messages.Messages.generaltour_page6_body, TextType.Default);
                _tourStap6.RoundedImageName1 = "tour_stap6";
                _tourStap6.AnimationName = "animTourGeneralPageSix";
                return _tourStap6;
            }
        }

        private TourPage _tourFinishStap;

        private TourPage TourFinishStap
        {
            get
            {
                _tourFinishStap = _tourFinishStap ?? new TourPage();
                // The finish page has no body text or next-button label. Its title and subtitle
                // come from the welcome texts, and IsFinishPage sets it apart from the content
                // pages.
                _tourFinishStap.Title = Text.Format(Messages.Messages.generaltour_welcome_text, TextType.Default);
                _tourFinishStap.SecondTitle = Text.Format(Messages.Messages.generaltour_subtitle_text, TextType.Default);
                _tourFinishStap.RoundedImageName1 = "ic_flat_rounded";
                _tourFinishStap.IsFinishPage = true;
                // Only the finish page loads the button labels. On other pages LoginButtonText,
                // NewAccountButtonText and GuestButtonText stay null.
                _tourFinishStap.LoadTextTranslations();
                return _tourFinishStap;
            }
        }

        private IMvxAsyncCommand _loginCommand;
        private IMvxAsyncCommand _createAccountCommand;
        private IMvxAsyncCommand _loginAnonymousCommand;
        private IMvxAsyncCommand _skipCommand;

        /// <summary>
        /// Each command is created on first access and reused afterwards.
        /// </summary>
        public IMvxAsyncCommand LoginCommand => _loginCommand ?? (_loginCommand = new MvxAsyncCommand(ExecuteLoginCommand));

        public IMvxAsyncCommand CreateAccountCommand => _createAccountCommand ?? (_createAccountCommand = new MvxAsyncCommand(ExecuteCreateAccountCommand));

        public IMvxAsyncCommand LoginAnonymousCommand => _loginAnonymousCommand ?? (_loginAnonymousCommand = new MvxAsyncCommand(ExecuteLoginAnonymousCommand));

        public IMvxAsyncCommand SkipCommand => _skipCommand ?? (_skipCommand = new MvxAsyncCommand(async () => await ExecuteSkipCommand()));

        private Task ExecuteSkipCommand()
        {
            return Task.CompletedTask;
        }

        private async Task ExecuteLoginCommand()
        {
            await NavigationService.Navigate<LoginViewModel>();
        }

        private async Task ExecuteCreateAccountCommand()
        {
            await NavigationService.Navigate<CreateAccountFormViewModel>();
        }

        /// <summary>
        /// The anonymous login state is set and shortcuts are updated first; then CleanNavigate is
        /// awaited to open HomeSubViewModel.
        /// </summary>
        private async Task ExecuteLoginAnonymousCommand()
        {
            UserService.SetAnonymousLoginState();
            await ShortcutUtils.SetShortcutsAsync();
            await NavigationService.CleanNavigate<HomeSubViewModel>(default, CancellationToken.None);
        }

        /// <summary>
        /// Rebuilding the list after a language switch refills every page's text and CloseText in
        /// the new language. The base hook only returns a completed task.
        /// </summary>
        protected override Task LanguageChangedSuccess()
        {
            base.LanguageChangedSuccess();

            TourPages = GetTourPages();
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Navigation parameters for the tour. When none are passed, Prepare treats the tour as setup
    /// mode without jumping to the finish page.
    /// </summary>
    public class GeneralTourNavParams
    {
        public string ViewState { get; set; }
        public bool NavigateToFinish { get; set; } = false;
    }

    /// <summary>
    /// Data for one tour page. Its services are resolved in the constructor, and the finish-page
    /// button labels stay null until LoadTextTranslations runs.
    /// </summary>
    public class TourPage
    {

        public ITextService Text { get; set; }
        public IEnvironmentService EnvironmentService { get; set; }

        public TourPage()
        {
            Text = DependencyUtils.Resolve<ITextService>();
            EnvironmentService = DependencyUtils.Resolve<IEnvironmentService>();
        }

        private string mWelcomeText;
        private string mLoginButtonText;
        private string mNewAccountButtonText;
        private string mGuestButtonText;

        public void LoadTextTranslations()
        {
            mWelcomeText = Text.Format(Messages.Messages.generaltour_welcome_text, TextType.Default);
            mLoginButtonText = Text.Format(Messages.Messages.generaltour_button_login_text, TextType.Default);
            mNewAccountButtonText = Text.Format(Messages.Messages.generaltour_button_newaccount_text, TextType.Default);
            mGuestButtonText = Text.Format(Messages.Messages.generaltour_button_guest_text, TextType.Default);
        }

        public string LoginButtonText => mLoginButtonText;
        public string NewAccountButtonText => mNewAccountButtonText;
        public string GuestButtonText => mGuestButtonText;

        public string Title { get; set; }

        public string SecondTitle { get; set; }

        public string RoundedImageName1 { get; set; }

        public string BodyText1 { get; set; }

        public string NextButtonText { get; set; }

        public bool IsFinishPage { get; set; }

        /// <summary>
        /// Read from the environment service on each access; the value is not cached.
        /// </summary>
        public bool EnableNewAccount
        {
            get
            {
                return EnvironmentService.NewAccountEnabled;
            }
        }

        public bool EnableGuestMode
        {
            get
            {
                return EnvironmentService.GuestModeEnabled;
            }
        }

        public string AnimationName { get; set; }
    }
}
