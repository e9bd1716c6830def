/*
 * Drives the vacancy detail screen. Prepare stores a navigation parameter, and Initialize
 * deserializes the vacancy and any job application from JSON, starts loading the apply options
 * and, when asked, fetches the full vacancy by id. Assigning VacancyItem is the central step: its
 * setter recomputes the visibility flags, header color and titles, starts a job-count search for
 * expired vacancies, and rebuilds the PersonalizedVacanciesHelper that is handed
 * PersonalizedVacancyResultItems. Service calls report back through success and error callbacks
 * that update bindable properties, several of them through the main thread. Commands lead to the
 * apply flows, sharing, contact actions, saved vacancies and other vacancy lists, and the
 * close-page subscription lasts from ViewCreated to ViewDestroy.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Colors;
using MileFen.Core.Common.Models;
using MileFen.Core.Enums;
using MileFen.Core.Extensions;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core.Base.MvxMessages;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Extensions;
using MeltaVo.Core.Code.Common.Services.Environment;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Common.Services.Navigation.Extensions;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Vacancies.Common;
using MeltaVo.Core.Code.Vacancies.Common.PersonalizedVacanciesHelper;
using MeltaVo.Core.Code.Vacancies.Common.VacanciesSavedVacanciesStatusService;
using MeltaVo.Core.Code.Vacancies.Common.VacanciesService;
using MeltaVo.Core.Code.Vacancies.VacanciesDirectApplyForm;
using MeltaVo.Core.Code.Vacancies.VacanciesApply;
using MeltaVo.Core.Code.Vacancies.VacanciesMyApplicationsMotivation;
using MeltaVo.Core.Code.Vacancies.VacanciesSavedVacancies;
using MeltaVo.Core.Code.Vacancies.VacanciesTabBar;
using MeltaVo.Core.Code.Vacancies.VacanciesTabs;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Vacancies;
using MeltaVo.Core.Services;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using IEnvironmentService = MeltaVo.Core.Code.Common.Services.Environment.IEnvironmentService;


namespace MeltaVo.Core.Code.Vacancies.VacanciesDetail {
    /// <summary>
    /// Implements IMvxViewModel with VacanciesDetailNavigationParameter, so MvvmCross hands the
    /// parameter to Prepare before it calls Initialize.
    /// </summary>
    public class VacanciesDetailViewModel : BaseViewModel, IMvxViewModel<VacanciesDetailNavigationParameter> {
        #region Constants

        /// <summary>
        /// Date pattern passed to Convert for the applied-on button text: a two-digit day, month
        /// and year separated by hyphens.
        /// </summary>
        private const string _appliedOnFormat = "dd-MM-yy";

        /// <summary>
        /// Key that ExecuteVacancyExpiredShowMoreVacanciesCommandAsync reads from the temporary
        /// data service before it stores the new criteria under the separate
        /// "VacanciesCurrentSearchCriteria" key.
        /// </summary>
        public const string StorageKeyExpiredVacancySearchCriteria = "VacanciesDetailExpiredVacancySearchCriteria";
        #endregion

        #region Fields

        /// <summary>
        /// Injected services, assigned once in the constructor and never replaced afterwards.
        /// </summary>
        private readonly IVacancyService _vacancyService;
        private readonly IMvxMessenger _messenger;
        private readonly IEnvironmentService _environmentService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly ISavedVacanciesStatusService _savedVacanciesStatusService;

        /// <summary>
        /// Maps each personalized vacancy type to the ids already reported in a view_item_list
        /// analytics event. ExecuteVacancyItemsViewedCommand uses it so that each id is reported at
        /// most once per type for the life of this view model.
        /// </summary>
        private readonly Dictionary<PersonalizedVacancyType, List<string>> _viewedVacancies = new Dictionary<PersonalizedVacancyType, List<string>>();

        private readonly ITemporaryDataService _temporaryDataService;
        /// <summary>
        /// Rebuilt on every VacancyItem assignment so that its screen type matches the current
        /// expired state. It is null until VacancyItem is first set, so every caller checks it
        /// first.
        /// </summary>
        private PersonalizedVacanciesHelper _personalizedVacanciesHelper;
        /// <summary>
        /// A new source is created for each personalized-vacancy fetch, and ViewDisappeared cancels
        /// it. Only the latest source is kept.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        #endregion

        #region Variables

        /// <summary>
        /// Set by Prepare and persisted by SaveStateToBundle, so ReloadFromBundle can restore it
        /// and run Initialize again.
        /// </summary>
        private VacanciesDetailNavigationParameter _navigationParameter;

        private MvxSubscriptionToken _requestToClosePage;
        /// <summary>
        /// When true the detail is fetched by id after initialization. The viewed-vacancy record
        /// and the early view analytics are then skipped, and the personalized fetch moves from
        /// ViewAppeared to OnGetVacancyDetailsSuccess.
        /// </summary>
        private bool _shouldLoadVacancy;
        /// <summary>
        /// Id captured before the by-id fetch, so the not-found analytics event can still carry it
        /// after VacancyItem has been cleared.
        /// </summary>
        private string _vacancyIdForItemToLoad;

        /// <summary>
        /// Set only when navigation supplied JobApplicationJson. It hides the bottom bar and
        /// supplies the applied-on and motivation texts.
        /// </summary>
        private JobApplication _jobApplication;

        private string _sourceListName;

        /// <summary>
        /// When set, the back command navigates to this view model type instead of doing a normal
        /// back.
        /// </summary>
        private Type _viewModelTypeToOpenOnPageClose;

        /// <summary>
        /// Last result of the expired-vacancy job-count search. It is passed on as SearchResult
        /// when the user asks to see more vacancies.
        /// </summary>
        private VacancySearchResult _vacancySearchResult;

        /// <summary>
        /// Set from the apply options. It is true only when the vacancy can be applied to directly
        /// and the user has not applied yet. It selects between the in-app direct apply form and
        /// the web apply page, and it tags the apply analytics.
        /// </summary>
        private bool _shouldNavigateToDirectApply;

        /// <summary>
        /// Total copied from the job-count search result and inserted into the button and body
        /// texts.
        /// </summary>
        private int _totalVacanciesFound;

        #endregion

        #region Properties

        public static string AnalyticsComponentName => ScreenAnalytics.VacanciesDetail;

        private MvxNotifyTask _getVacancyDetailsNotifyTask;

        /// <summary>
        /// Bindable wrappers around background loads, so the view can observe whether each task is
        /// running, completed or faulted.
        /// </summary>
        public MvxNotifyTask GetVacancyDetailsNotifyTask {
            get => _getVacancyDetailsNotifyTask;
            private set => SetProperty(ref _getVacancyDetailsNotifyTask, value);
        }
        private MvxNotifyTask _getApplyOptionsNotifyTask;

        public MvxNotifyTask GetApplyOptionsNotifyTask {
            get => _getApplyOptionsNotifyTask;
            private set => SetProperty(ref _getApplyOptionsNotifyTask, value);
        }

        private MvxNotifyTask _getCanApplyNotifyTask;

        public MvxNotifyTask GetCanApplyNotifyTask {
            get => _getCanApplyNotifyTask;
            private set => SetProperty(ref _getCanApplyNotifyTask, value);
        }

        private VacancyItem _vacancyItem;

        public VacancyItem VacancyItem {
            get => _vacancyItem;
            // Setting this is more than a plain assignment. It raises change notification,
            // recomputes the metadata and contact visibility flags, applies the not-found, expired
            // or live layout (which may start a search), and replaces the personalized helper.
            // Assigning null on purpose switches the screen to its not-found state.
            set {
                _vacancyItem = value;
                RaisePropertyChanged(() => VacancyItem);
                UpdateVisibilityFields();
                // SetViewBasedOnVacancyItemState is async void, so the setter goes on before any
                // job-count search it started has finished.
                SetViewBasedOnVacancyItemState();

                // IsExpiredVacancy has just been updated by the previous call, so this helper gets
                // the right screen type only because these steps run in this order. The same
                // PersonalizedVacancyResultItems collection is passed every time.
                _personalizedVacanciesHelper = new PersonalizedVacanciesHelper(
                   IsExpiredVacancy ? ScreenType.ExpiredVacancyDetail : ScreenType.VacancyDetail,
                   PersonalizedVacancyResultItems,
                   OnGetAllPersonalizedVacanciesErrorAsync,
                   AnalyticsComponentName);
            }
        }

        /// <summary>
        /// Default header before any vacancy is applied. Each of the three gradients repeats a
        /// single color in both color arguments.
        /// </summary>
        private RgnGradientColor _headerBackgroundColor = new OpcoOverrideGradientColor(
                new RgnGradientColor(SolneriaColors.BrandPrimary, SolneriaColors.BrandPrimary, 180.0f),
                RalrenorColors.BrandPrimaryGradient1,
                new RgnGradientColor(PrinoraColors.BrandPrimary1, PrinoraColors.BrandPrimary1, 180.0f));

        public RgnGradientColor HeaderBackgroundColor {
            get => _headerBackgroundColor;
            set {
                _headerBackgroundColor = value;
                RaisePropertyChanged(() => HeaderBackgroundColor);
            }
        }

        /// <summary>
        /// Evaluated from the localized messages on every read rather than cached.
        /// </summary>
        private string _expiredVacancyTitleText => 
            TextService.Format(Messages.Messages.vacancies_detail_vacancy_notavailable_label, TextType.Label);

        private string _expiredVacancyMoreVacanciesButtonText;
        /// <summary>
        /// Holds the loading text while the job-count search runs, and the formatted count once it
        /// succeeds.
        /// </summary>
        public string ExpiredVacancyMoreVacanciesButtonText {
            get => _expiredVacancyMoreVacanciesButtonText;
            set {
                _expiredVacancyMoreVacanciesButtonText = value;
                RaisePropertyChanged(() => ExpiredVacancyMoreVacanciesButtonText);
            }
        }

        /// <summary>
        /// Title shown only after a job-count search has returned a result.
        /// </summary>
        private string _expiredVacancyFoundMoreVacanciesTitleText =>
            TextService.Format(Messages.Messages.vacancies_detail_more_vacancies_title, TextType.Title);

        private string _expiredVacancyMoreVacanciesTitleText;
        public string ExpiredVacancyMoreVacanciesTitleText {
            get => _expiredVacancyMoreVacanciesTitleText;
            set {
                _expiredVacancyMoreVacanciesTitleText = value;
                RaisePropertyChanged(() => ExpiredVacancyMoreVacanciesTitleText);
            }
        }

        /// <summary>
        /// Format string whose placeholder receives the total number of vacancies found.
        /// </summary>
        private string _expiredVacancyFoundMoreVacanciesBodyText =>
            TextService.Format(Messages.Messages.vacancies_detail_more_vacancies_body, TextType.Body);

        private string _expiredVacancyMoreVacanciesBodyText;
        public string ExpiredVacancyMoreVacanciesBodyText {
            get => _expiredVacancyMoreVacanciesBodyText;
            set {
                _expiredVacancyMoreVacanciesBodyText = value;
                RaisePropertyChanged(() => ExpiredVacancyMoreVacanciesBodyText);
            }
        }

        private bool _isNonExpiredVacancy;
        /// <summary>
        /// Together with IsExpiredVacancy: both are false in the not-found state; otherwise exactly
        /// one of them is true.
        /// </summary>
        public bool IsNonExpiredVacancy {
            get => _isNonExpiredVacancy;
            set {
                _isNonExpiredVacancy = value;
                RaisePropertyChanged(() => IsNonExpiredVacancy);
            }
        }

        private bool _vacancyNotFound;
        /// <summary>
        /// True only when VacancyItem is null, whether deserialization, the by-id fetch or a
        /// missing id led there.
        /// </summary>
        public bool VacancyNotFound {
            get => _vacancyNotFound;
            set {
                _vacancyNotFound = value;
                RaisePropertyChanged(() => VacancyNotFound);
            }
        }

        private bool _isExpiredVacancy;
        public bool IsExpiredVacancy {
            get => _isExpiredVacancy;
            set {
                _isExpiredVacancy = value;
                RaisePropertyChanged(() => IsExpiredVacancy);
            }
        }

        private bool _showContentBlocks;
        /// <summary>
        /// Whenever a vacancy is present, one of the expiry flags is true, so this is false only in
        /// the not-found state.
        /// </summary>
        public bool ShowContentBlocks {
            get => _showContentBlocks;
            set {
                _showContentBlocks = value;
                RaisePropertyChanged(() => ShowContentBlocks);
            }
        }

        private bool _shareButtonIsHidden;
        public bool ShareButtonIsHidden {
            get => _shareButtonIsHidden;
            set {
                _shareButtonIsHidden = value;
                RaisePropertyChanged(() => ShareButtonIsHidden);
            }
        }

        private string _contentTitle;
        public string ContentTitle {
            get => _contentTitle;
            set {
                _contentTitle = value;
                RaisePropertyChanged(() => ContentTitle);
            }
        }

        private string _applyButtonText;
        public string ApplyButtonText {
            get => _applyButtonText;
            set {
                _applyButtonText = value;
                RaisePropertyChanged(() => ApplyButtonText);
            }
        }

        private bool _isApplyButtonEnabled;
        /// <summary>
        /// Set true together with the loading text before the apply options arrive, and kept true
        /// once the user has applied.
        /// </summary>
        public bool IsApplyButtonDisabled {
            get => _isApplyButtonEnabled;
            set {
                _isApplyButtonEnabled = value;
                RaisePropertyChanged(() => IsApplyButtonDisabled);
            }
        }

        private bool _isBottomBarHidden;
        /// <summary>
        /// Hidden for expired and not-found vacancies, and also when a job application was passed
        /// in through navigation.
        /// </summary>
        public bool IsBottomBarHidden {
            get => _isBottomBarHidden;
            set {
                _isBottomBarHidden = value;
                RaisePropertyChanged(() => IsBottomBarHidden);
            }
        }

        private bool _isShowAllVacanciesButtonHidden;
        /// <summary>
        /// Shown only for expired vacancies; hidden for live and not-found ones.
        /// </summary>
        public bool IsShowAllVacanciesButtonHidden {
            get => _isShowAllVacanciesButtonHidden;
            set {
                _isShowAllVacanciesButtonHidden = value;
                RaisePropertyChanged(() => IsShowAllVacanciesButtonHidden);
            }
        }

        private bool _hideExpiredVacancyMoreVacancies;
        /// <summary>
        /// Set to false when the job-count search returns a result, and to true when it fails.
        /// </summary>
        public bool HideExpiredVacancyMoreVacancies
        {
            get => _hideExpiredVacancyMoreVacancies;
            set
            {
                _hideExpiredVacancyMoreVacancies = value;
                RaisePropertyChanged(() => HideExpiredVacancyMoreVacancies);
            }
        }

        /// <summary>
        /// Starts true, so the show-more button stays disabled until a job count has arrived.
        /// </summary>
        private bool _isButtonVacancyExpiredShowMoreVacanciesDisabled = true;
        public bool IsButtonVacancyExpiredShowMoreVacanciesDisabled
        {
            get => _isButtonVacancyExpiredShowMoreVacanciesDisabled;
            set
            {
                _isButtonVacancyExpiredShowMoreVacanciesDisabled = value;
                RaisePropertyChanged(() => IsButtonVacancyExpiredShowMoreVacanciesDisabled);
            }
        }

        /// <summary>
        /// Each of these hidden flags starts true, so its element stays hidden until
        /// UpdateVisibilityFields or Initialize sets the flag to false.
        /// </summary>
        private bool _isVacancyImageHidden = true;
        public bool IsVacancyImageHidden {
            get => _isVacancyImageHidden;
            set {
                _isVacancyImageHidden = value;
                RaisePropertyChanged(() => IsVacancyImageHidden);
            }
        }

        private bool _isCompanyNameHidden = true;
        public bool IsCompanyNameHidden {
            get => _isCompanyNameHidden;
            set {
                _isCompanyNameHidden = value;
                RaisePropertyChanged(() => IsCompanyNameHidden);
            }
        }

        private bool _isContactDescriptionHidden = true;
        public bool IsContactDescriptionHidden {
            get => _isContactDescriptionHidden;
            set {
                _isContactDescriptionHidden = value;
                RaisePropertyChanged(() => IsContactDescriptionHidden);
            }
        }

        private bool _isContactFunctionHidden = true;
        public bool IsContactFunctionHidden {
            get => _isContactFunctionHidden;
            set {
                _isContactFunctionHidden = value;
                RaisePropertyChanged(() => IsContactFunctionHidden);
            }
        }

        private bool _isLocationHidden = true;
        public bool IsLocationHidden {
            get => _isLocationHidden;
            set {
                _isLocationHidden = value;
                RaisePropertyChanged(() => IsLocationHidden);
            }
        }

        private bool _isSalaryHidden = true;
        public bool IsSalaryHidden {
            get => _isSalaryHidden;
            set {
                _isSalaryHidden = value;
                RaisePropertyChanged(() => IsSalaryHidden);
            }
        }

        private bool _isHoursPerWeekHidden = true;
        public bool IsHoursPerWeekHidden {
            get => _isHoursPerWeekHidden;
            set {
                _isHoursPerWeekHidden = value;
                RaisePropertyChanged(() => IsHoursPerWeekHidden);
            }
        }

        private bool _isEducationHidden = true;
        public bool IsEducationHidden {
            get => _isEducationHidden;
            set {
                _isEducationHidden = value;
                RaisePropertyChanged(() => IsEducationHidden);
            }
        }

        private bool _isPhoneHidden = true;
        public bool IsPhoneHidden {
            get => _isPhoneHidden;
            set {
                _isPhoneHidden = value;
                RaisePropertyChanged(() => IsPhoneHidden);
            }
        }

        private bool _isEmailHidden = true;
        public bool IsEmailHidden {
            get => _isEmailHidden;
            set {
                _isEmailHidden = value;
                RaisePropertyChanged(() => IsEmailHidden);
            }
        }

        private bool _isViewMotivationHidden = true;
        public bool IsViewMotivationHidden {
            get => _isViewMotivationHidden;
            set {
                _isViewMotivationHidden = value;
                RaisePropertyChanged(() => IsViewMotivationHidden);
            }
        }

        private bool _isAppliedOnHidden = true;
        public bool IsAppliedOnHidden {
            get => _isAppliedOnHidden;
            set {
                _isAppliedOnHidden = value;
                RaisePropertyChanged(() => IsAppliedOnHidden);
            }
        }

        /// <summary>
        /// Placeholder shown on the apply button and the show-more button while their requests are
        /// pending.
        /// </summary>
        private string _buttonLoadingText =>
            TextService.Format(Messages.Messages.vacancies_detail_button_loading_action, TextType.Action);

        /// <summary>
        /// Format string whose placeholder receives the total count; a total of 42 fills it with
        /// 42.
        /// </summary>
        private string _showXAmountOfVacanciesText =>
            TextService.Format(Messages.Messages.vacancies_detail_more_vacancies_button_action, TextType.Action);

        /// <summary>
        /// Returns an empty string when no job application was passed in, so bindings never receive
        /// null.
        /// </summary>
        public string AppliedOnText {
            get {
                return _jobApplication?.FormattedAppliedOn ?? string.Empty;
            }
        }

        public string ViewMotivationText {
            get {
                return _jobApplication?.ViewMotivationText ?? string.Empty;
            }
        }

        /// <summary>
        /// Always reports VacancyDetail, even for an expired vacancy; the helper is given
        /// ExpiredVacancyDetail separately in the VacancyItem setter.
        /// </summary>
        public ScreenType ScreenType => ScreenType.VacancyDetail;

        public string ScreenTitle => TextService.Format(Messages.Messages.vacancies_detail_title, TextType.Title);
        public string JobDescriptionTitle => TextService.Format(Messages.Messages.vacancies_detail_description_title, TextType.Title);
        public string JobShareTitle => TextService.Format(Messages.Messages.vacancies_detail_share_title, TextType.Title);
        public string JobShareDescription => TextService.Format(Messages.Messages.vacancies_detail_share_body, TextType.Body);

        /// <summary>
        /// Toast texts used by OnGetVacancyCanApplySuccesAsync: this one for CanNotApply, the next
        /// for AlreadyAppliedOtherVacancy and the third for AlreadyApplied.
        /// </summary>
        public string DirectApplyGeneralError => TextService.Format(Messages.Messages.vacancies_directapplyform_error_label, TextType.Label);
        public string DirectApplyAlreadyAppliedError => TextService.Format(Messages.Messages.vacancies_directapplyform_error_label_already_applied_label, TextType.Label);
        public string DirectApplyAlreadyAppliedSameJobError => TextService.Format(Messages.Messages.vacancies_directapplyform_error_label_already_applied_label_same_job_label, TextType.Label);

        /// <summary>
        /// Image resource names exposed for binding.
        /// </summary>
        public string ImageResourceVacancyPlaceholder => "placeholder_image";
        public string ImageResourceShare => "basic_share";
        public string ImageResourceLocation => "basic_marker";
        public string ImageResourceSalary => "currency_euro";
        public string ImageResourceHoursPerWeek => "basic_clock";
        public string ImageResourceEducation => "basic_education";
        public string ImageResourceCalendar => "basic_calendar";
        public string ImageResourceViewMotivation => "arrows_chevron_right";
        public string ImageResourceAppliedOnCheck = "basic_check";
        public string ImageResourceMotivation = "docs_document";
        public string ImageResourceFavouriteIdle => "favourite_normal_big_idle";
        public string ImageResourceFavouriteChecked => "favourite_normal_big_active";
        public string ImageResourceContactPhone => "contact_phone";
        public string ImageResourceContactEmail => "contact_email";

        public string ShowAllVacanciesButtonText => TextService.Format(Messages.Messages.vacancies_detail_vacancy_showallvacancies_button_action, TextType.Action);

        /// <summary>
        /// Each color either comes from the shared ColorSets or is an OpcoOverrideColor built from
        /// three values, one from each brand color class.
        /// </summary>
        public Color CompanyNameTextColor => ColorSets.SubtleBodyText;
        public Color JobSpecificationsTextColor => ColorSets.SubtleBodyText;
        public Color ExpiredVacancyJobSpecificationsTextColor => new OpcoOverrideColor(SolneriaColors.UIWhite, RalrenorColors.UIWhite, PrinoraColors.UIWhite);
        public Color JobSpecificationsImageTintColor => ColorSets.SubtleBodyText;
        public Color ContactTitleTextColor => ColorSets.TitleText;
        public Color ContactNameTextColor => ColorSets.TitleText;
        public Color ViewMotivationTextColor => ColorSets.BrandColor;
        public Color ViewMotivationImageColor => ColorSets.SubtleBodyText;
        public Color TitleTextTintColor => new OpcoOverrideColor(SolneriaColors.BrandTertiary, RalrenorColors.UIWhite, PrinoraColors.BrandSecondary1);
        public Color MetaDataItemsColor => new OpcoOverrideColor(SolneriaColors.BrandTertiary, RalrenorColors.UIWhite, PrinoraColors.UIWhite);
        public Color AppliedOnColor => new OpcoOverrideColor(SolneriaColors.BrandSenary, RalrenorColors.BrandPrimary2, PrinoraColors.Grey80);
        public Color TextTintColor => ColorSets.SubtleBodyText;
        public Color ImageTintColor => ColorSets.BrandColor;
        public Color ImageLinkListTintColor => new OpcoOverrideColor(ColorSets.BrandColor, ColorSets.BrandColor, PrinoraColors.BrandPrimary4Shade20);

        public override Color PageBackgroundColor => new OpcoOverrideColor(ColorSets.Background, RalrenorColors.UIWhite, PrinoraColors.UIWhite);

        /// <summary>
        /// Only the second of the three values is true; CurveHeight gives the fixed height that
        /// goes with the curve.
        /// </summary>
        public bool HeaderHasCurve => new OpcoOverrideBool(false, true, false);
        public float CurveHeight => 20.0f;

        /// <summary>
        /// Handed to every new PersonalizedVacanciesHelper. The collection instance itself is never
        /// replaced, so bindings to it stay valid.
        /// </summary>
        public MvxObservableCollection<PersonalizedVacancySection> PersonalizedVacancyResultItems { get; } = new MvxObservableCollection<PersonalizedVacancySection>();

        #endregion

        #region Constructors

        /// <summary>
        /// Only stores the dependencies. Loading waits for Prepare and Initialize.
        /// </summary>
        public VacanciesDetailViewModel(
            IVacancyService vacancyService,
            IMvxMessenger messenger,
            IEnvironmentService environmentService,
            IServiceErrorHandlingService serviceErrorHandlingService,
            ISavedVacanciesStatusService savedVacanciesStatusService,
            ITemporaryDataService temporaryDataService
            ) {
            _vacancyService = vacancyService;
            _messenger = messenger;
            _environmentService = environmentService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _savedVacanciesStatusService = savedVacanciesStatusService;

            _temporaryDataService = temporaryDataService;
        }

        /// <summary>
        /// Only stores the parameter. Initialize reads it later, so Prepare has to run first.
        /// </summary>
        public void Prepare(VacanciesDetailNavigationParameter parameter) {
            _navigationParameter = parameter;
        }

        #endregion

        #region Common.BaseViewModel

        /// <summary>
        /// Without an override type this is the normal back. Otherwise it navigates to the stored
        /// type, with a presentation bundle key asking to navigate to that page or pop back to it
        /// if it is already in the stack.
        /// </summary>
        protected override Task ExecuteBackCommand() {
            if (_viewModelTypeToOpenOnPageClose == null) {
                return base.ExecuteBackCommand();
            }

            return NavigationService.Navigate(_viewModelTypeToOpenOnPageClose,
                new MvxBundle().AddKeyToPresentationBundle("NavigateToOrPopToPageInStack"));
        }

        #endregion

        #region IMvxViewModel

        /// <summary>
        /// Does nothing when no parameter arrived. A failed vacancy deserialization is swallowed;
        /// the setter then never runs from here, and VacancyItem stays null. The job application
        /// and the apply-options load are processed only when NavigationInfo is not empty.
        /// </summary>
        public override async Task Initialize() {
            if (_navigationParameter != null) {
                _shouldLoadVacancy = _navigationParameter.ShouldLoadVacancy;
                _viewModelTypeToOpenOnPageClose = _navigationParameter.ViewModelTypeToOpenOnPageClose;
                _sourceListName = _navigationParameter.SourceListName;

                if (!string.IsNullOrEmpty(_navigationParameter.NavigationInfo)) {
                    try {
                        // Assigning through the property triggers the full layout update and
                        // helper creation done in the setter.
                        VacancyItem = JsonConverter.DeserializeObject<VacancyItem>(_navigationParameter.NavigationInfo);
                    } catch (Exception) {
                        // unable to convert, everything will be at default
                    }

                    if (!String.IsNullOrEmpty(_navigationParameter.JobApplicationJson)) {
                        _jobApplication = JsonConverter.DeserializeObject<JobApplication>(_navigationParameter.JobApplicationJson);
                    }

                    if (_jobApplication != null) {
                        IsBottomBarHidden = true;
                        IsAppliedOnHidden = false;

                        if (!String.IsNullOrEmpty(_jobApplication.Motivation)) {
                            IsViewMotivationHidden = false;
                        }
                    }

                    // The button is disabled with loading text before the options request starts,
                    // so it cannot be tapped before the options choose between direct and web
                    // apply.
                    IsApplyButtonDisabled = true;
                    ApplyButtonText = _buttonLoadingText;
                    // Not awaited. The notify task runs it and exposes its state. It reads the Id
                    // of the vacancy deserialized just above.
                    GetApplyOptionsNotifyTask = MvxNotifyTask.Create(GetVacancyApplyOptionsAsync);
                    // For a vacancy passed in full, it is recorded as viewed and the view
                    // analytics are sent here. A by-id load sends its analytics in
                    // OnGetVacancyDetailsSuccess instead.
                    if (!_shouldLoadVacancy && VacancyItem != null) {
                        await _vacancyService.AddViewedVacancyAsync(VacancyItem);

                        if (VacancyItem.Expired) {
                            SendAnalytics(AnalyticsEvents.event_view_item_expired, VacancyItem.GetEcommmerceForVacancy());
                        } else {
                            SendAnalytics(AnalyticsEvents.event_view_item, VacancyItem.GetEcommmerceForVacancy());
                        }
                    }
                }

                // Also runs when NavigationInfo was empty. GetVacancyDetailsAsync then finds no
                // vacancy, shows a toast and resets navigation to the overview.
                if (_shouldLoadVacancy) {
                    GetVacancyDetailsNotifyTask = MvxNotifyTask.Create(GetVacancyDetailsAsync);
                }
            }
        }

        /// <summary>
        /// Only the navigation parameter is persisted; every other piece of state is rebuilt from
        /// it by Initialize.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle) {
            base.SaveStateToBundle(bundle);

            SaveStateToBundle(bundle, nameof(_navigationParameter), _navigationParameter);
        }

        /// <summary>
        /// async void because the overridden method returns void. Initialize repeats the full load,
        /// including requests and analytics, after a reload.
        /// </summary>
        protected override async void ReloadFromBundle(IMvxBundle state) {
            base.ReloadFromBundle(state);

            _navigationParameter = ReloadFromBundle(state, nameof(_navigationParameter), _navigationParameter);

            await Initialize();
        }

        #endregion

        #region IMvxViewModel - Lifecycle

        /// <summary>
        /// The ??= keeps a single subscription if ViewCreated runs again. The token is held in a
        /// field because MvvmCross messenger subscriptions are weak by default and would otherwise
        /// be collected.
        /// </summary>
        public override void ViewCreated() {
            _requestToClosePage ??= _messenger
                    .Subscribe<RequestNavigateToVacanciesListPageMessage>(async m => await OnClosePageAsync(m));
        }

        /// <summary>
        /// Refreshes the saved flag of the vacancy every time the page appears. Vacancies passed in
        /// full fetch their personalized lists here, while by-id loads wait for the details to
        /// arrive. If a helper exists, its visible data is then synced with the local states.
        /// </summary>
        public override async void ViewAppeared() {
            base.ViewAppeared();

            _savedVacanciesStatusService.UpdateSavedStatusForVacancy(VacancyItem);

            if (!_shouldLoadVacancy) {
                await GetPersonalizedVacanciesAsync();
            }

            if (_personalizedVacanciesHelper != null) {
                await _personalizedVacanciesHelper.SyncVisibleDataWithLocalStates();
            }
        }

        /// <summary>
        /// Cancels the latest personalized fetch, if one was started, before the base handling
        /// runs.
        /// </summary>
        public override void ViewDisappeared() {
            if (_cancellationTokenSource != null) {
                _cancellationTokenSource.Cancel();
            }

            base.ViewDisappeared();
        }

        /// <summary>
        /// Unsubscribes and clears the token, so a later ViewCreated would subscribe again.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true) {
            if (_requestToClosePage != null) {
                _messenger.Unsubscribe<RequestNavigateToVacanciesListPageMessage>(_requestToClosePage);
                _requestToClosePage = null;
            }
        }

        #endregion

        #region Other methods

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// Each metadata row is hidden when there is no vacancy or it lacks that metadata type.
        /// Each contact row is hidden when its text is null or empty, and the null-conditional
        /// chain also hides it when ContactContent or ContactPerson is missing.
        /// </summary>
        private void UpdateVisibilityFields() {
            IsLocationHidden = VacancyItem == null || !VacancyItem.HasMetadata(VacancyMetadataItemType.Location);
            IsCompanyNameHidden = VacancyItem == null || !VacancyItem.HasMetadata(VacancyMetadataItemType.Company);
            IsSalaryHidden = VacancyItem == null || !VacancyItem.HasMetadata(VacancyMetadataItemType.Salary);
            IsHoursPerWeekHidden = VacancyItem == null || !VacancyItem.HasMetadata(VacancyMetadataItemType.Time);
            IsEducationHidden = VacancyItem == null || !VacancyItem.HasMetadata(VacancyMetadataItemType.Education);

            IsContactDescriptionHidden = string.IsNullOrEmpty(VacancyItem?.ContactContent?.Description);
            IsContactFunctionHidden = string.IsNullOrEmpty(VacancyItem?.ContactContent?.ContactPerson?.Function);
            IsPhoneHidden = string.IsNullOrEmpty(VacancyItem?.ContactContent?.ContactPerson?.PhoneNumber);
            IsEmailHidden = string.IsNullOrEmpty(VacancyItem?.ContactContent?.ContactPerson?.Email);
        }

        /// <summary>
        /// async void, started by the VacancyItem setter. A null vacancy gives the not-found
        /// layout, an expired one the expired layout plus a job-count search, and any other the
        /// live layout.
        /// </summary>
        private async void SetViewBasedOnVacancyItemState() {
            if (VacancyItem == null) {
                // The not-found event carries ecommerce data for a stub vacancy holding only the
                // last requested id, or null when no id was ever requested.
                SendAnalytics(AnalyticsEvents.event_view_item_not_found, !string.IsNullOrEmpty(_vacancyIdForItemToLoad) ? new VacancyItem() { Id = _vacancyIdForItemToLoad }.GetEcommmerceForVacancy() : null);
                VacancyNotFound = true;
                IsExpiredVacancy = false;
                IsNonExpiredVacancy = false;

                ShowContentBlocks = false;

                // Not-found uses the same quaternary Solneria header as an expired vacancy. The
                // Ralrenor and Prinora values match the live header.
                HeaderBackgroundColor = new OpcoOverrideGradientColor(new RgnGradientColor(SolneriaColors.BrandQuaternary, SolneriaColors.BrandQuaternary, 180.0f),
                    RalrenorColors.BrandPrimaryGradient1,
                    new RgnGradientColor(PrinoraColors.BrandPrimary1, PrinoraColors.BrandPrimary1, 180.0f));
                ContentTitle = _expiredVacancyTitleText;

                IsShowAllVacanciesButtonHidden = true;

                IsBottomBarHidden = true;
                ShareButtonIsHidden = true;
            } else {
                VacancyNotFound = false;

                IsExpiredVacancy = VacancyItem.Expired;
                IsNonExpiredVacancy = !VacancyItem.Expired;

                // Always true on this branch, because exactly one of the two expiry flags is set.
                ShowContentBlocks = IsExpiredVacancy || IsNonExpiredVacancy;

                // Only the Solneria value depends on expiry; Ralrenor and Prinora keep one
                // gradient.
                var solneriaHeaderBackgroundColor = VacancyItem.Expired
                    ? new RgnGradientColor(SolneriaColors.BrandQuaternary, SolneriaColors.BrandQuaternary, 180.0f)
                    : new RgnGradientColor(SolneriaColors.BrandPrimary, SolneriaColors.BrandPrimary, 180.0f);

                HeaderBackgroundColor = new OpcoOverrideGradientColor(solneriaHeaderBackgroundColor,
                    RalrenorColors.BrandPrimaryGradient1,
                    new RgnGradientColor(PrinoraColors.BrandPrimary1, PrinoraColors.BrandPrimary1, 180.0f));

                // Expired vacancies show the not-available label in place of their own title.
                ContentTitle = VacancyItem.Expired ? _expiredVacancyTitleText : VacancyItem.Title;

                IsShowAllVacanciesButtonHidden = !IsExpiredVacancy;

                // Expired vacancies hide both the bottom bar and the share button; live ones show
                // them.
                IsBottomBarHidden = IsExpiredVacancy;
                ShareButtonIsHidden = IsExpiredVacancy;

                if (IsExpiredVacancy) {
                    // Keeps the loading text until OnUpdateJobCountSuccess replaces it. On an
                    // error the text is left as it is and the block is hidden.
                    ExpiredVacancyMoreVacanciesButtonText = _buttonLoadingText;

                    // Searches with the location and facets of the vacancy, built by
                    // GetLatestVacancySearchFromUserInput. Control only returns to the setter's
                    // caller once this await yields.
                    await _vacancyService.SearchVacanciesAsync(GetLatestVacancySearchFromUserInput(), OnUpdateJobCountSuccess, OnUpdateJobCountError);
                }
            }
        }

        /// <summary>
        /// A null result is ignored, leaving the loading text and the disabled button as they are.
        /// Otherwise, on the main thread, it stores the result and inserts the total into the
        /// button and body formats; a total of 42 fills both placeholders with 42.
        /// </summary>
        private async Task OnUpdateJobCountSuccess(VacancySearchResult vacancySearchResult) {
            if (vacancySearchResult == null) return;
            
            await InvokeOnMainThreadAsync(() => {
                _vacancySearchResult = vacancySearchResult;
                _totalVacanciesFound = _vacancySearchResult.Total;

                HideExpiredVacancyMoreVacancies = false;
                IsButtonVacancyExpiredShowMoreVacanciesDisabled = false;

                ExpiredVacancyMoreVacanciesButtonText = string.Format(_showXAmountOfVacanciesText, _totalVacanciesFound);
                ExpiredVacancyMoreVacanciesTitleText =
                    _expiredVacancyFoundMoreVacanciesTitleText;
                ExpiredVacancyMoreVacanciesBodyText = string.Format(
                    _expiredVacancyFoundMoreVacanciesBodyText, _totalVacanciesFound);
            });
        }

        /// <summary>
        /// Hides the more-vacancies block. Unlike the success path it runs on whatever thread the
        /// service calls back on, and the button keeps its loading text.
        /// </summary>
        private Task OnUpdateJobCountError(ServiceStatus serviceStatus) {
            HideExpiredVacancyMoreVacancies = true;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Builds the search from the vacancy: its location as City (with an empty string in place
        /// of null or empty), Radius 15, the same FacetValues, and the first page (From 0) of 20
        /// results. It returns null when there is no vacancy.
        /// </summary>
        private VacancySearch GetLatestVacancySearchFromUserInput() {
            if (VacancyItem == null) {
                return null;
            }
            
            return new VacancySearch() {
                City = string.IsNullOrEmpty(VacancyItem.Location) ? string.Empty : VacancyItem.Location,
                Radius = 15,
                FacetValues = VacancyItem.FacetValues,
                Size = 20,
                From = 0
            };
        }

        /// <summary>
        /// Expects VacancyItem to hold at least the id from the navigation info. Without an id,
        /// clearing VacancyItem switches to the not-found state, a general error toast is shown
        /// under the result sub view model's component name, and navigation is reset to the
        /// vacancies overview.
        /// </summary>
        private async Task GetVacancyDetailsAsync() {
            if (VacancyItem == null || string.IsNullOrEmpty(VacancyItem.Id)) {
                VacancyItem = null;

                await AppToastService.ShowToastForGeneralError(VacanciesResultSubViewModel.AnalyticsComponentName, nameof(GetVacancyDetailsAsync));
                await NavigateBackToVacanciesOverviewPage();
            } else {
                // Remembered so that a null or failed result can still report the requested id in
                // the not-found analytics.
                _vacancyIdForItemToLoad = VacancyItem.Id;

                await _vacancyService.GetVacancyByIdentifierAsync(VacancyItem.Id, OnGetVacancyDetailsSuccess, OnGetVacancyDetailsError);
            }
        }

        /// <summary>
        /// Assigns on the main thread because the setter raises property changes. A null result
        /// leads to the not-found layout with no analytics. The personalized fetch happens here
        /// because ViewAppeared skipped it for by-id loads.
        /// </summary>
        private async Task OnGetVacancyDetailsSuccess(VacancyItem vacancyItem) {
            await InvokeOnMainThreadAsync(async () => {
                VacancyItem = vacancyItem;

                if (VacancyItem != null) {
                    if (VacancyItem.Expired) {
                        SendAnalytics(AnalyticsEvents.event_view_item_expired, VacancyItem.GetEcommmerceForVacancy());
                    } else {
                        SendAnalytics(AnalyticsEvents.event_view_item, VacancyItem.GetEcommmerceForVacancy());
                    }
                    await GetPersonalizedVacanciesAsync();
                }
            });
        }

        /// <summary>
        /// Clearing VacancyItem shows the not-found state before the status goes to the shared
        /// error handler.
        /// </summary>
        private async Task OnGetVacancyDetailsError(ServiceStatus serviceStatus) {
            await InvokeOnMainThreadAsync(async () => {
                VacancyItem = null;

                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_vacancyService.GetVacancyByIdentifierAsync));
            });
        }

        /// <summary>
        /// Needs both a vacancy id and a helper. Each call replaces the token source, so
        /// ViewDisappeared cancels the most recent fetch. The false flag and the id are passed to
        /// the helper unchanged.
        /// </summary>
        private async Task GetPersonalizedVacanciesAsync() {
            if (!string.IsNullOrEmpty(VacancyItem?.Id) && _personalizedVacanciesHelper != null) {

                _cancellationTokenSource = new CancellationTokenSource();

                await _personalizedVacanciesHelper.GetAllPersonalizedVacanciesAsync(_cancellationTokenSource, false, OnGetAllPersonalizedVacanciesSuccess, VacancyItem?.Id);
            }
        }

        /// <summary>
        /// The section result is not used here.
        /// </summary>
        private Task OnGetAllPersonalizedVacanciesSuccess(PersonalizedVacancySection result) {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Passes the status to the shared error handler and returns a completed task right away.
        /// </summary>
        private Task OnGetAllPersonalizedVacanciesErrorAsync(ServiceStatus status) {
            _serviceErrorHandlingService.HandleErrorServiceResponse(status, nameof(GetPersonalizedVacanciesAsync));

            return Task.CompletedTask;
        }

        /// <summary>
        /// Skipped without an id; the apply button then keeps its loading text and stays disabled.
        /// </summary>
        private async Task GetVacancyApplyOptionsAsync() {
            if (!string.IsNullOrEmpty(VacancyItem?.Id)) {
                await _vacancyService.GetVacancyApplyOptionsAsync(VacancyItem.Id, OnGetVacancyApplyOptionsSucces, OnGetVacancyApplyOptionsError);
            }
        }

        /// <summary>
        /// Three outcomes. Already applied: the button is disabled and shows the applied-on date
        /// when AppliedOn has a value. Direct apply allowed: the button is enabled with direct text
        /// and the flag set. Otherwise the button is enabled for web apply.
        /// </summary>
        private Task OnGetVacancyApplyOptionsSucces(VacancyApplyOptions options) {
            if (options.HasApplied) {
                if (options.AppliedOn != null) {
                    // AppliedOn is formatted with _appliedOnFormat and inserted into the
                    // applied-on message.
                    ApplyButtonText = TextService.Format(Messages.Messages.vacancies_detail_direct_apply_applied_on_button_action, TextType.Action, options.AppliedOn.Value.Convert(_appliedOnFormat));
                } else {
                    ApplyButtonText = TextService.Format(Messages.Messages.vacancies_detail_direct_apply_applied_button_action, TextType.Action);
                }
                _shouldNavigateToDirectApply = false;
                IsApplyButtonDisabled = true;
            } else if (options.CanApplyDirectly) {
                ApplyButtonText = TextService.Format(Messages.Messages.vacancies_detail_direct_apply_button_action, TextType.Action);
                _shouldNavigateToDirectApply = true;
                IsApplyButtonDisabled = false;
            } else {
                ApplyButtonText = TextService.Format(Messages.Messages.vacancies_detail_apply_button_action, TextType.Action);
                _shouldNavigateToDirectApply = false;
                IsApplyButtonDisabled = false;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Falls back to web apply, so the user can still apply when the options request fails.
        /// </summary>
        private Task OnGetVacancyApplyOptionsError(ServiceStatus serviceStatus) {
            ApplyButtonText = TextService.Format(Messages.Messages.vacancies_detail_apply_button_action, TextType.Action);
            _shouldNavigateToDirectApply = false;
            IsApplyButtonDisabled = false;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Opens the motivation page only for a non-empty motivation, the same rule Initialize uses
        /// to reveal the link.
        /// </summary>
        private async Task ExecuteViewMotivationCommandAsync() {
            if (!string.IsNullOrEmpty(_jobApplication?.Motivation)) {
                await NavigationService.Navigate<VacanciesMyApplicationsMotivationViewModel, JobApplication>(_jobApplication);
            }
        }

        /// <summary>
        /// Saved is treated as the new state: true sends add_to_wishlist and stores the vacancy,
        /// false sends remove_from_wishlist and deletes it.
        /// </summary>
        private async Task ExecuteVacancySavedCommandAsync() {
            if (VacancyItem.Saved) {
                SendAnalytics(AnalyticsEvents.event_add_to_wishlist, VacancyItem.GetEcommmerceForVacancy());
                await _vacancyService.AddSavedVacancyAsync(VacancyItem);
            } else {
                SendAnalytics(AnalyticsEvents.event_remove_from_wishlist, VacancyItem.GetEcommmerceForVacancy());
                await _vacancyService.DeleteSavedVacancyAsync(VacancyItem);
            }
        }

        /// <summary>
        /// The same choice appears inline in ExecuteApplyCommandAsync.
        /// </summary>
        private string GetApplType() => _shouldNavigateToDirectApply ? AnalyticsEvents.value_appl_type_direct : AnalyticsEvents.value_appl_type_web;

        /// <summary>
        /// Packs the search built from this vacancy with the last job-count result, stores them
        /// under the current-search key, and then resets navigation to the tab bar on the results
        /// tab.
        /// </summary>
        private async Task ExecuteVacancyExpiredShowMoreVacanciesCommandAsync() {
            VacancyNavigationInfo vacancyNavigationInfo = new VacancyNavigationInfo() {
                SearchRequest = GetLatestVacancySearchFromUserInput(),
                SearchResult = _vacancySearchResult
            };

            // Reads the expired-vacancy entry before the new criteria are stored.
            await _temporaryDataService?.LoadSelection<VacancyNavigationInfo>(StorageKeyExpiredVacancySearchCriteria);
            await _temporaryDataService?.StoreSelection<VacancyNavigationInfo>("VacanciesCurrentSearchCriteria", vacancyNavigationInfo);

            await NavigationService.CleanNavigate<VacanciesTabBarSubViewModel, VacancyTabsNavigationParameter>(new VacancyTabsNavigationParameter() {
                Type = typeof(VacanciesResultSubViewModel)
            });
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each getter builds a new MvxAsyncCommand on every read.
        /// </summary>
        public IMvxAsyncCommand ApplyCommand => new MvxAsyncCommand(ExecuteApplyCommandAsync);

        public IMvxAsyncCommand ExpiredVacancyShowAllVacanciesCommand => new MvxAsyncCommand(ExecuteExpiredVacancyShowAllVacanciesCommandAsync);

        public IMvxAsyncCommand VacancyNotFoundShowAllVacanciesCommand => new MvxAsyncCommand(ExecuteVacancyNotFoundShowAllVacanciesCommandAsync);

        public IMvxAsyncCommand VacancySavedCommand => new MvxAsyncCommand(ExecuteVacancySavedCommandAsync);

        public IMvxAsyncCommand VacancyExpiredShowMoreVacanciesCommand => new MvxAsyncCommand(ExecuteVacancyExpiredShowMoreVacanciesCommandAsync);

        public IMvxAsyncCommand ContactPersonPhoneNumberClickedCommand => new MvxAsyncCommand(ExecuteContactPersonPhoneNumberClickedCommand);



        public IMvxAsyncCommand ContactPersonEmailClickedCommand => new MvxAsyncCommand(ExecuteContactEmailClickedCommand);

        public IMvxAsyncCommand ShareCommand => new MvxAsyncCommand(ExecuteShareCommand);

        public IMvxAsyncCommand ViewMotivationCommand => new MvxAsyncCommand(ExecuteViewMotivationCommandAsync);

        public IMvxAsyncCommand<PersonalizedVacancyItemActionParameter> PersonalizedVacancySavedCommand => new MvxAsyncCommand<PersonalizedVacancyItemActionParameter>(ExecutePersonalizedVacancySavedCommandAsync);

        public IMvxAsyncCommand<List<PersonalizedVacancyItemActionParameter>> VacancyItemsViewedCommand => new MvxAsyncCommand<List<PersonalizedVacancyItemActionParameter>>(ExecuteVacancyItemsViewedCommand);

        public IMvxAsyncCommand<PersonalizedVacancyItemActionParameter> VacancyItemClickCommand => new MvxAsyncCommand<PersonalizedVacancyItemActionParameter>(ExecuteVacancyItemClickCommandAsync);

        public IMvxAsyncCommand ViewAllSavedVacanciesCommand => new MvxAsyncCommand(ExecuteViewAllSavedVacanciesCommandAsync);

        /// <summary>
        /// Same clean navigation to the results tab as the two show-all commands, used when a by-id
        /// load has no id.
        /// </summary>
        private async Task NavigateBackToVacanciesOverviewPage() {
            await NavigationService.CleanNavigate<VacanciesTabBarSubViewModel, VacancyTabsNavigationParameter>(new VacancyTabsNavigationParameter() {
                Type = typeof(VacanciesResultSubViewModel)
            });
        }

        /// <summary>
        /// Any RequestNavigateToVacanciesListPageMessage closes this page; the content of the
        /// message is ignored.
        /// </summary>
        private async Task OnClosePageAsync(RequestNavigateToVacanciesListPageMessage _) {
            await NavigationService.Close(this);
        }

        /// <summary>
        /// Sends add_to_cart tagged as direct or web. Web apply opens the apply page with the
        /// vacancy id. Direct apply first checks eligibility through GetVacancyCanApplyAsync,
        /// wrapped in a notify task the view can observe.
        /// </summary>
        private async Task ExecuteApplyCommandAsync() {
            if (VacancyItem == null) {
                return;
            }

            SendAnalytics(AnalyticsEvents.event_add_to_cart, VacancyItem.GetEcommmerceForVacancy(_shouldNavigateToDirectApply? AnalyticsEvents.value_appl_type_direct: AnalyticsEvents.value_appl_type_web));
            if (!_shouldNavigateToDirectApply) {
                VacanciesApplyNavigationParameter navigationParameter = new VacanciesApplyNavigationParameter() {
                    VacancyId = VacancyItem.Id
                };

                await NavigationService.Navigate<VacanciesApplyViewModel, VacanciesApplyNavigationParameter>(navigationParameter);
            } else {
                GetCanApplyNotifyTask = MvxNotifyTask.Create(GetVacancyCanApplyAsync);
            }
        }

        private async Task ExecuteExpiredVacancyShowAllVacanciesCommandAsync() {
            await NavigationService.CleanNavigate<VacanciesTabBarSubViewModel, VacancyTabsNavigationParameter>(new VacancyTabsNavigationParameter() {
                Type = typeof(VacanciesResultSubViewModel)
            });
        }

        private async Task ExecuteVacancyNotFoundShowAllVacanciesCommandAsync() {
            await NavigationService.CleanNavigate<VacanciesTabBarSubViewModel, VacancyTabsNavigationParameter>(new VacancyTabsNavigationParameter() {
                Type = typeof(VacanciesResultSubViewModel)
            });
        }

        /// <summary>
        /// Returns without a vacancy; otherwise the eligibility result arrives through the success
        /// or error callback.
        /// </summary>
        private async Task GetVacancyCanApplyAsync() {
            if (VacancyItem == null) {
                return;
            }

            await _vacancyService.GetVacancyCanApplyAsync(VacancyItem.Id, OnGetVacancyCanApplySuccesAsync, OnGetVacancyCanApplyError);
        }

        /// <summary>
        /// Both already-applied results and CanNotApply show an information toast. CanApply
        /// serializes the vacancy and any previous motivations to JSON and opens the direct apply
        /// form with the returned email, phone number and source list name. Any result not listed
        /// does nothing.
        /// </summary>
        private async Task OnGetVacancyCanApplySuccesAsync(VacancyCanApply vacancyCanApply) {
            switch (vacancyCanApply.CanApplyResult) {
                case CanApplyResultType.AlreadyApplied:
                    await AppToastService?.ShowToast(DirectApplyAlreadyAppliedSameJobError, AnalyticsComponentName, ToastState.Information, ToastDuration.Short, nameof(OnGetVacancyCanApplySuccesAsync));
                    break;
                case CanApplyResultType.AlreadyAppliedOtherVacancy:
                    await AppToastService?.ShowToast(DirectApplyAlreadyAppliedError, AnalyticsComponentName, ToastState.Information, ToastDuration.Short, nameof(OnGetVacancyCanApplySuccesAsync));
                    break;
                case CanApplyResultType.CanApply:
                    string serializeVacancyItem = JsonConverter.SerializeObject(VacancyItem);

                    string serializePreviousMotivations = null;

                    // Previous motivations stay null in the parameter when the service returned
                    // none.
                    if (vacancyCanApply?.PreviousMotivations != null) {
                        serializePreviousMotivations = JsonConverter.SerializeObject(vacancyCanApply.PreviousMotivations);
                    }

                    VacanciesDirectApplyNavigationParameter parameter = new VacanciesDirectApplyNavigationParameter() {
                        VacancyItem = serializeVacancyItem,
                        PreviousMotivations = serializePreviousMotivations,
                        Email = vacancyCanApply.Email,
                        PhoneNumber = vacancyCanApply.PhoneNumber,
                        SourceListName = _sourceListName
                    };

                    await NavigationService.Navigate<VacanciesDirectApplyFormViewModel, VacanciesDirectApplyNavigationParameter>(parameter);
                    break;
                case CanApplyResultType.CanNotApply:
                    await AppToastService?.ShowToast(DirectApplyGeneralError, AnalyticsComponentName, ToastState.Information, ToastDuration.Short, nameof(OnGetVacancyCanApplySuccesAsync));
                    break;
            }
        }

        /// <summary>
        /// Passes the status to the shared error handler, tagged with the service method name.
        /// </summary>
        private async Task OnGetVacancyCanApplyError(ServiceStatus serviceStatus) {
            await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_vacancyService.GetVacancyCanApplyAsync));
        }

        /// <summary>
        /// The share URL is the environment's format string with the vacancy id inserted. An empty
        /// URL or title, or an empty formatted title or description, shows a general error toast.
        /// Otherwise the share analytics go out and the MAUI share sheet opens.
        /// </summary>
        private async Task ExecuteShareCommand() {
            if (VacancyItem == null) {
                return;
            }

            string shareUrl = string.Format(_environmentService.VacancyShareUrl, VacancyItem?.Id);
            if (string.IsNullOrEmpty(shareUrl) || string.IsNullOrEmpty(VacancyItem.Title)) {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ExecuteShareCommand));
                return;
            }

            // The title takes the company name and the description takes the vacancy title, each
            // through its localized format string.
            string title = string.Format(JobShareTitle, CompanyUtils.CompanyName);
            string description = string.Format(JobShareDescription, VacancyItem.Title);
            if (string.IsNullOrEmpty(title) || string.IsNullOrEmpty(description)) {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ExecuteShareCommand));
                return;
            }

            SendAnalytics(AnalyticsEvents.event_share_vacancy, VacancyItem.GetEcommmerceForVacancy());

            await Microsoft.Maui.ApplicationModel.DataTransfer.Share.RequestAsync(new ShareTextRequest {
                Title = title,
                Text = description,
                Uri = shareUrl
            });
        }

        /// <summary>
        /// Does nothing without a phone number. A toast is shown when PhoneUtils reports that the
        /// call could not be started.
        /// </summary>
        private async Task ExecuteContactPersonPhoneNumberClickedCommand() {
            if (string.IsNullOrEmpty(VacancyItem?.ContactContent?.ContactPerson.PhoneNumber)) {
                return;
            }

            if (!PhoneUtils.MakePhoneCall(VacancyItem.ContactContent.ContactPerson.PhoneNumber, false, nameof(ExecuteContactPersonPhoneNumberClickedCommand))) {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ExecuteContactPersonPhoneNumberClickedCommand));
            }
        }

        /// <summary>
        /// Does nothing without an email address. A toast is shown when composing the email returns
        /// false.
        /// </summary>
        private async Task ExecuteContactEmailClickedCommand() {
            if (string.IsNullOrEmpty(VacancyItem?.ContactContent?.ContactPerson.Email)) {
                return;
            }

            EmailMessage emailMsg = new EmailMessage {
                To = new List<string>() { VacancyItem?.ContactContent?.ContactPerson.Email }
            };

            if (!await PhoneUtils.ComposeEmailAsync(emailMsg, nameof(ExecuteContactEmailClickedCommand)))
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ExecuteContactEmailClickedCommand));

        }

        /// <summary>
        /// Ignores a null parameter or item; saving is left to the helper when one exists.
        /// </summary>
        private async Task ExecutePersonalizedVacancySavedCommandAsync(PersonalizedVacancyItemActionParameter parameter) {
            if (parameter == null || parameter.Item == null) {
                return;
            }

            if (_personalizedVacanciesHelper != null) {
                await _personalizedVacanciesHelper.SaveVacancyAsync(parameter);
            }
        }

        /// <summary>
        /// Reports only ids not yet seen for their type. For one type, ids A and B followed later
        /// by B and C send A and B first, then only C. No event is sent when nothing is new.
        /// </summary>
        private Task ExecuteVacancyItemsViewedCommand(List<PersonalizedVacancyItemActionParameter> vacancyItemParameters) {

            if (vacancyItemParameters == null || vacancyItemParameters.Count < 1) {
                return Task.CompletedTask;
            }

            List<Dictionary<string, object>> items = new List<Dictionary<string, object>>();

            foreach (PersonalizedVacancyItemActionParameter parameter in vacancyItemParameters) {
                if (!_viewedVacancies.ContainsKey(parameter.VacancyType)) {
                    _viewedVacancies[parameter.VacancyType] = new List<string>();
                }

                if (!_viewedVacancies[parameter.VacancyType].Contains(parameter.Item.Id)) {
                    _viewedVacancies[parameter.VacancyType].Add(parameter.Item.Id);

                    items.Add(parameter.Item.GetEcommmerceForVacancy());
                }
            }

            if (items.Count > 0) {
                // The list id is the detail title message with spaces replaced by underscores; the
                // list name is the same message unchanged.
                SendAnalytics(AnalyticsEvents.event_view_item_list, new Dictionary<string, object> {
                    { AnalyticsEvents.parameter_item_list_id, Messages.Messages.vacancies_detail_title.Replace(" ", "_")},
                    { AnalyticsEvents.parameter_item_list_name, Messages.Messages.vacancies_detail_title},
                    { AnalyticsEvents.parameter_items, items}
                });
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Opens another detail page for a personalized item, passing it in full so no by-id fetch
        /// happens. No back override or source list name is given.
        /// </summary>
        private async Task ExecuteVacancyItemClickCommandAsync(PersonalizedVacancyItemActionParameter parameter) {
            if (parameter == null || parameter.Item == null) {
                return;
            }

            string jsonData = JsonConverter.SerializeObject(parameter.Item);

            VacanciesDetailNavigationParameter navigationParameter = new VacanciesDetailNavigationParameter() {
                NavigationInfo = jsonData,
                ShouldLoadVacancy = false
            };

            await NavigationService.Navigate<VacanciesDetailViewModel, VacanciesDetailNavigationParameter>(navigationParameter);
        }

        /// <summary>
        /// Opens the saved vacancies page without a parameter.
        /// </summary>
        private async Task ExecuteViewAllSavedVacanciesCommandAsync() {
            await NavigationService.Navigate<VacanciesSavedVacanciesViewModel>();
        }

        #endregion
    }
}
