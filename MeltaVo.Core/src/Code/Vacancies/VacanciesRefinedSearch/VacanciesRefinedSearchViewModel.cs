/*
 * Backs the refined vacancy search screen. It holds the filter the user edits (keywords, location,
 * radius, hours per week, facet selections) and turns it into a VacancySearch. Almost every edit
 * starts a background count search, and the result is shown in the search button text. The
 * starting filter comes from the navigation JSON in Prepare or from a saved bundle, and the input
 * setters are muted while it is applied. The search button runs a full search, stores the request
 * and result under StorageKeySelectedSearchCriteria, sends analytics and closes the screen. One
 * shared _vacancySearch instance is rewritten in place by GetLatestVacancySearchFromUserInput each
 * time a request is built.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

using MileFen.Core.Enums;
using MileFen.Core.Utils;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Code.Common.Services.Location;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Vacancies.Common.VacanciesService;
using MeltaVo.Core.Code.Vacancies.VacanciesLocationSearch;
using MeltaVo.Core.Code.Vacancies.VacanciesTabs;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Vacancies;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;

using Text = MeltaVo.Core.Code.Common.Services.Text;
using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;

namespace MeltaVo.Core.Code.Vacancies.VacanciesRefinedSearch
{
    /// <summary>
    /// Implements IMvxViewModel with a navigation parameter, so MvvmCross calls Prepare with that
    /// parameter before Initialize.
    /// </summary>
    public class VacanciesRefinedSearchViewModel : BaseViewModel, IMvxViewModel<VacanciesRefinedSearchNavigationParameter>
    {
        /// <summary>
        /// Facet codes compared with SearchFacet.Code in UpdateFacetsSelectedStatus to send each
        /// facet to its bound list; facets with other codes are not shown.
        /// </summary>
        public const string SearchFacetCodeDisciplines = "di";
        public const string SearchFacetCodeEducationLevels = "el";
        public const string SearchFacetCodeEmploymentTypes = "te";
        /// <summary>
        /// Radius in the slider's unit that applies whenever no location is entered; the analytics
        /// call reports the radius in km.
        /// </summary>
        private const int defaultRadius = 10;

        /// <summary>
        /// Key under which the search request and its result are stored in ITemporaryDataService
        /// before this screen closes.
        /// </summary>
        public const string StorageKeySelectedSearchCriteria = "VacanciesCurrentSearchCriteria";

        public static string AnalyticsComponentName => ScreenAnalytics.VacanciesRefinedSearch;

        private readonly IVacancyService _vacancyService;
        private readonly ITemporaryDataService _temporaryDataService;
        private readonly ILocationService _locationService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly IDeviceInfoService _deviceInfoService;
        /// <summary>
        /// Whether the location text is accepted. It is set by the FindCitiesAsync check, by a
        /// stored IsInvalidCity flag and by a newly stored location selection, and it is read when
        /// the location search page is opened.
        /// </summary>
        private bool _isValidCityOrPostalCode = true;

        /// <summary>
        /// Working search object. Prepare or the bundle fill it, and
        /// GetLatestVacancySearchFromUserInput later overwrites its fields from the inputs instead
        /// of creating a new one.
        /// </summary>
        private VacancySearch _vacancySearch;
        private VacancySearchResult _vacancySearchResult;
        /// <summary>
        /// Count shown in the idle button text; it starts from the stored ResultsCount and is
        /// replaced by each successful count search.
        /// </summary>
        private int _totalVacanciesFound;
        private InputFieldContentState _contentStateInputFieldLocation = InputFieldContentState.Normal;
        private string _showMoreImageResource = "basic_add_circle";

        /// <summary>
        /// While true, UpdateJobCountForFilterAsync returns at once, so a batch of property
        /// assignments does not start one count request per setter.
        /// </summary>
        private bool _preventUpdatingButtonCount;

        private MvxNotifyTask _openResultPageNotifyTask;

        /// <summary>
        /// Discipline values are split: the first five go here and the rest go to
        /// JobDisciplinesPartTwo, which the view can expand and collapse.
        /// </summary>
        public MvxObservableCollection<SearchFacetValue> JobDisciplinesPartOne { get; } = new MvxObservableCollection<SearchFacetValue>();
        public MvxObservableCollection<SearchFacetValue> JobDisciplinesPartTwo { get; } = new MvxObservableCollection<SearchFacetValue>();

        public MvxObservableCollection<SearchFacetValue> EducationLevels { get; } = new MvxObservableCollection<SearchFacetValue>();
        public MvxObservableCollection<SearchFacetValue> EmploymentTypes { get; } = new MvxObservableCollection<SearchFacetValue>();

        #region Texts

        private string _searchButtonCountText => TextService.Format(Messages.Messages.vacancies_refinedsearch_button_text_action, Text.TextType.Action);
        private string _searchButtonLoadingText => TextService.Format(Messages.Messages.vacancies_refinedsearch_button_loading_action, Text.TextType.Action);
        public string ScreenTitle => TextService.Format(Messages.Messages.vacancies_refinedsearch_title, Text.TextType.Title);
        public string ResetFilterText => TextService.Format(Messages.Messages.vacancies_refinedsearch_filter_reset_action, Text.TextType.Action);
        public string FunctionOrKeywordsHintText => TextService.Format(Messages.Messages.vacancies_refinedsearch_search_hint_label, Text.TextType.Label);
        public string LocationHintText => TextService.Format(Messages.Messages.vacancies_refinedsearch_location_hint_label, Text.TextType.Label);
        public string DistanceTitle => TextService.Format(Messages.Messages.vacancies_refinedsearch_filter_radius_label, Text.TextType.Label);
        public string HoursPerWeekTitle => TextService.Format(Messages.Messages.vacancies_refinedsearch_filter_hoursperweek_label, Text.TextType.Label);
        public string DistanceMinimumHintText => TextService.Format(Messages.Messages.vacancies_refinedsearch_filter_distance_minimum_label, Text.TextType.Label);
        public string DistanceMaximumHintText => TextService.Format(Messages.Messages.vacancies_refinedsearch_filter_distance_maximum_label, Text.TextType.Label);
        public string HoursPerWeekMinimumHintText => TextService.Format(Messages.Messages.vacancies_refinedsearch_filter_hoursperweek_minimum_label, Text.TextType.Label);
        public string HoursPerWeekMaximumHintText => TextService.Format(Messages.Messages.vacancies_refinedsearch_filter_hoursperweek_maximum_label, Text.TextType.Label);
        public string JobDisciplineCollapsedText => TextService.Format(Messages.Messages.vacancies_refinedsearch_extraoptions_button_text_action, Text.TextType.Action);
        public string JobDisciplineExpandedText => TextService.Format(Messages.Messages.vacancies_refinedsearch_lessoptions_button_text_action, Text.TextType.Action);
        public string InvalidLocationText => TextService.Format(Messages.Messages.vacancies_refinedsearch_location_invalid_label, Text.TextType.Label);
        #endregion


        #region Values


        /// <summary>
        /// Slider bounds. The hours bounds are also the reset values, and 60 stands in for a stored
        /// MaxHours of 0.
        /// </summary>
        public int DistanceMinimumValue => 0;
        public int DistanceMaximumValue => 150;
        public int HoursPerWeekMinimumValue => 0;
        public int HoursPerWeekMaximumValue => 60;

        #endregion

        #region Bindings

        /// <summary>
        /// Holds the notify task of the last result-page search so the view can bind to its running
        /// or faulted state.
        /// </summary>
        public MvxNotifyTask OpenResultPageNotifyTask
        {
            get => _openResultPageNotifyTask;
            private set => SetProperty(ref _openResultPageNotifyTask, value);
        }

        private bool _isDistanceSliderDisabled;

        /// <summary>
        /// Disabling the slider (done whenever the location is empty) forces the radius back to
        /// defaultRadius, and that assignment starts a count update through DistanceMaxUserInput.
        /// </summary>
        public bool IsDistanceSliderDisabled
        {
            get => _isDistanceSliderDisabled;
            set
            {
                _isDistanceSliderDisabled = value;
                RaisePropertyChanged(() => IsDistanceSliderDisabled);

                if (_isDistanceSliderDisabled)
                {
                    DistanceMaxUserInput = defaultRadius;
                }
            }
        }

        private bool _isDraggingDistanceSlider;

        /// <summary>
        /// The count is held back while the slider is being dragged. On release, the setter is
        /// synchronous, so it queues the update with Task.Run instead of awaiting it.
        /// </summary>
        public bool IsDraggingDistanceSlider
        {
            get => _isDraggingDistanceSlider;
            set
            {
                _isDraggingDistanceSlider = value;
                RaisePropertyChanged(() => IsDraggingDistanceSlider);

                if (!_isDraggingDistanceSlider)
                {
                    Task.Run(OnDraggingDistanceSliderCompleted);
                }
            }
        }

        private bool _isDraggingHoursPerWeekSlider;

        /// <summary>
        /// Same release handling as the distance slider, for the hours-per-week range.
        /// </summary>
        public bool IsDraggingHoursPerWeekSlider
        {
            get => _isDraggingHoursPerWeekSlider;
            set
            {
                _isDraggingHoursPerWeekSlider = value;
                RaisePropertyChanged(() => IsDraggingHoursPerWeekSlider);

                if (!_isDraggingHoursPerWeekSlider)
                {
                    Task.Run(OnDraggingHoursPerWeekSliderCompleted);
                }
            }
        }

        private string _functionOrKeywordsUserInput;

        public string FunctionOrKeywordsUserInput
        {
            get => _functionOrKeywordsUserInput;
            set
            {
                _functionOrKeywordsUserInput = value;
                RaisePropertyChanged(() => FunctionOrKeywordsUserInput);
                UpdateJobCountForFilterAsync();
            }
        }

        private string _locationUserInput;

        /// <summary>
        /// An empty or null location disables the distance slider before the count update runs, so
        /// that request already carries the reset radius.
        /// </summary>
        public string LocationUserInput
        {
            get => _locationUserInput;
            set
            {
                _locationUserInput = value;
                RaisePropertyChanged(() => LocationUserInput);
                IsDistanceSliderDisabled = string.IsNullOrEmpty(LocationUserInput);
                UpdateJobCountForFilterAsync();
            }
        }

        private double _distanceMaxUserInput;

        public double DistanceMaxUserInput
        {
            get => _distanceMaxUserInput;
            set
            {
                _distanceMaxUserInput = value;
                RaisePropertyChanged(() => DistanceMaxUserInput);
                UpdateJobCountForFilterAsync();
            }
        }

        private double _hoursPerWeekMinUserInput;

        public double HoursPerWeekMinUserInput
        {
            get => _hoursPerWeekMinUserInput;
            set
            {
                _hoursPerWeekMinUserInput = value;
                RaisePropertyChanged(() => HoursPerWeekMinUserInput);
                UpdateJobCountForFilterAsync();
            }
        }

        private double _hoursPerWeekMaxUserInput;

        public double HoursPerWeekMaxUserInput
        {
            get => _hoursPerWeekMaxUserInput;
            set
            {
                _hoursPerWeekMaxUserInput = value;
                RaisePropertyChanged(() => HoursPerWeekMaxUserInput);
                UpdateJobCountForFilterAsync();
            }
        }

        private string _jobDisciplineTitle;

        public string JobDisciplineTitle
        {
            get => _jobDisciplineTitle;
            set
            {
                _jobDisciplineTitle = value;
                RaisePropertyChanged(() => JobDisciplineTitle);
            }
        }

        private string _educationLevelTitle;

        public string EducationLevelTitle
        {
            get => _educationLevelTitle;
            set
            {
                _educationLevelTitle = value;
                RaisePropertyChanged(() => EducationLevelTitle);
            }
        }

        private string _employmentTypeTitle;

        public string EmploymentTypeTitle
        {
            get => _employmentTypeTitle;
            set
            {
                _employmentTypeTitle = value;
                RaisePropertyChanged(() => EmploymentTypeTitle);
            }
        }

        public InputFieldContentState ContentStateInputFieldLocation
        {
            get => _contentStateInputFieldLocation;
            set
            {
                _contentStateInputFieldLocation = value;
                RaisePropertyChanged(() => ContentStateInputFieldLocation);
            }
        }

        private string _searchButtonText;

        public string SearchButtonText
        {
            get => _searchButtonText;
            set
            {
                _searchButtonText = value;
                RaisePropertyChanged(() => SearchButtonText);
            }
        }

        private bool _isSearchButtonDisabled;

        public bool IsSearchButtonDisabled
        {
            get => _isSearchButtonDisabled;
            set
            {
                _isSearchButtonDisabled = value;
                RaisePropertyChanged(() => IsSearchButtonDisabled);
            }
        }

        private List<SearchFacet> _searchFacets;
        /// <summary>
        /// Assigning a list rebuilds the bound discipline, education and employment collections and
        /// their titles before the change is raised.
        /// </summary>
        public List<SearchFacet> SearchFacets
        {
            get => _searchFacets;
            set
            {
                _searchFacets = value;
                UpdateFacetsSelectedStatus();
                RaisePropertyChanged(() => SearchFacets);
            }
        }

        public string ShowMoreImageResource
        {
            get => _showMoreImageResource;
            set
            {
                _showMoreImageResource = value;
                RaisePropertyChanged(() => ShowMoreImageResource);
            }
        }

        private bool _listViewDisciplinesIsExpandable;
        public bool ListViewDisciplinesIsExpandable
        {
            get => _listViewDisciplinesIsExpandable;
            set
            {
                _listViewDisciplinesIsExpandable = value;
                RaisePropertyChanged(() => ListViewDisciplinesIsExpandable);
            }
        }

        private bool _listViewDisciplinesIsExpanded;

        /// <summary>
        /// Also switches the expand icon between the plus and minus resources listed under Images.
        /// </summary>
        public bool ListViewDisciplinesIsExpanded
        {
            get => _listViewDisciplinesIsExpanded;
            set
            {
                _listViewDisciplinesIsExpanded = value;
                ShowMoreImageResource = value ? "basic_minus_circle" : "basic_add_circle";
                RaisePropertyChanged(() => ListViewDisciplinesIsExpanded);
            }
        }

        #endregion

        #region Images

        public string ImageResourceLocation => "basic_current_location";
        public string ImageResourceLeftImageInvertedExpansionPanelDisciplinesExpand => "basic_add_circle";
        public string ImageResourceLeftImageInvertedExpansionPanelDisciplinesCollapse => "basic_minus_circle";

        #endregion

        #region Colors

        public Color PageBackgroundColor => MileFen.Core.Resources.ColorSets.ColorSets.Background;
        public Color ListViewExpansionColor => MileFen.Core.Resources.ColorSets.ColorSets.BrandColor;

        #endregion

        #region Commands

        /// <summary>
        /// These properties build a new command object on each read.
        /// </summary>
        public IMvxAsyncCommand ResetSearchFilterCommand => new MvxAsyncCommand(ExecuteResetSearchFilterCommand);

        public IMvxAsyncCommand UseCurrentLocationCommand => new MvxAsyncCommand(ExecuteUseCurrentLocationCommandAsync);

        /// <summary>
        /// The search is wrapped in an MvxNotifyTask and published through OpenResultPageNotifyTask
        /// rather than awaited directly.
        /// </summary>
        public IMvxAsyncCommand OpenVacanciesResultPageCommand => MvxUtils.CreateAsyncCommand(() => OpenResultPageNotifyTask = MvxNotifyTask.Create(ExecuteOpenVacanciesResultPageCommandAsync));

        /// <summary>
        /// Wraps the synchronous handler so it fits the async command type; the awaited completed
        /// task adds no delay.
        /// </summary>
        public IMvxAsyncCommand<SearchFacetValue> SearchFacetValueSelectionChangedCommand => new MvxAsyncCommand<SearchFacetValue>(async arg =>
        {
            ExecuteSearchFacetValueSelectionChangedCommand(arg);
            await Task.CompletedTask;
        });

        public IMvxAsyncCommand OpenLocationSearchPageCommand => new MvxAsyncCommand(ExecuteOpenLocationSearchPageCommandAsync);

        #endregion

        #region Constructors

        public VacanciesRefinedSearchViewModel(IVacancyService vacancyService, ITemporaryDataService temporaryDataService, ILocationService locationService, IServiceErrorHandlingService serviceErrorHandlingService, IDeviceInfoService deviceInfoService)
        {
            _vacancyService = vacancyService;
            _temporaryDataService = temporaryDataService;
            _locationService = locationService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _deviceInfoService = deviceInfoService;
        }

        #endregion

        /// <summary>
        /// A null parameter or empty JSON leaves _vacancySearch null, and Initialize then skips the
        /// prefill and the facet load.
        /// </summary>
        public void Prepare(VacanciesRefinedSearchNavigationParameter parameters)
        {
            if (parameters == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(parameters.VacancySearchAsJson))
            {
                _vacancySearch = JsonConverter.DeserializeObject<VacancySearch>(parameters.VacancySearchAsJson);
            }
        }

        #region Base implementation

        /// <summary>
        /// Sets the mute flag first so each prefill assignment's setter returns without searching.
        /// After the facets are loaded and marked, one count search runs with the full filter.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            _preventUpdatingButtonCount = true;

            if (_vacancySearch != null)
            {
                FunctionOrKeywordsUserInput = _vacancySearch.Text;
                LocationUserInput = _vacancySearch.City;
                // The stored radius applies only when a city is present. For example, City "" with
                // Radius 25 gives 10, while a non-empty city with Radius 25 gives 25.
                DistanceMaxUserInput = !string.IsNullOrEmpty(LocationUserInput) ? _vacancySearch.Radius : defaultRadius;
                HoursPerWeekMinUserInput = _vacancySearch.MinHours;
                // A stored MaxHours of 0 is read as no upper limit and shown as 60; any other
                // value, such as 32, is kept.
                HoursPerWeekMaxUserInput = _vacancySearch.MaxHours != 0 ? _vacancySearch.MaxHours : HoursPerWeekMaximumValue;

                // Shown in the button text by UpdateSearchButtonStatusAndText(false) until the
                // fresh count search replies.
                _totalVacanciesFound = _vacancySearch.ResultsCount;

                if (_vacancySearch.IsInvalidCity)
                {
                    _isValidCityOrPostalCode = false;
                    ContentStateInputFieldLocation = InputFieldContentState.Invalid;
                }

                await GetSearchFacetsAsync();

                UpdateSearchButtonStatusAndText(false);
                _preventUpdatingButtonCount = false;
                await UpdateJobCountForFilterAsync();
            }
            else
            {
                _preventUpdatingButtonCount = false;
            }
        }

        /// <summary>
        /// iOS picks up a location chosen on the location search page while the view is appearing;
        /// Android does it in ViewAppeared. The returned task is not awaited.
        /// </summary>
        public override void ViewAppearing()
        {
            base.ViewAppearing();

            if (_deviceInfoService.RuntimePlatform == RuntimePlatform.iOS)
            {
                LoadCurrentSearchFilter();
            }
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            if (_deviceInfoService.RuntimePlatform == RuntimePlatform.Android)
            {
                LoadCurrentSearchFilter();
            }
        }

        /// <summary>
        /// Rebuilds _vacancySearch from the current inputs before saving, so the bundle holds the
        /// edited filter and not the one the screen opened with.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            _vacancySearch = GetLatestVacancySearchFromUserInput();
            SaveStateToBundle(bundle, nameof(_vacancySearch), _vacancySearch);
            SaveStateToBundle(bundle, nameof(SearchFacets), SearchFacets);
            SaveStateToBundle(bundle, nameof(ListViewDisciplinesIsExpandable), ListViewDisciplinesIsExpandable);
        }

        /// <summary>
        /// Restoring SearchFacets rebuilds the bound lists through its setter. The stored value
        /// codes are then marked as selected on those facet objects, and the button is refreshed
        /// from the stored count.
        /// </summary>
        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            _vacancySearch = ReloadFromBundle(state, nameof(_vacancySearch), _vacancySearch);
            SearchFacets = ReloadFromBundle(state, nameof(SearchFacets), SearchFacets);
            ListViewDisciplinesIsExpandable = ReloadFromBundle(state, nameof(ListViewDisciplinesIsExpandable), false);

            if (_vacancySearch != null)
            {
                FunctionOrKeywordsUserInput = _vacancySearch.Text;
                LocationUserInput = _vacancySearch.City;
                DistanceMaxUserInput = !string.IsNullOrEmpty(LocationUserInput) ? _vacancySearch.Radius : defaultRadius;
                HoursPerWeekMinUserInput = _vacancySearch.MinHours;
                HoursPerWeekMaxUserInput = _vacancySearch.MaxHours != 0 ? _vacancySearch.MaxHours : HoursPerWeekMaximumValue;
                _totalVacanciesFound = _vacancySearch.ResultsCount;

                if (_vacancySearch.IsInvalidCity)
                {
                    _isValidCityOrPostalCode = false;
                    ContentStateInputFieldLocation = InputFieldContentState.Invalid;
                }

                SetSelectedSearchFacetsBasedOnCurrentFilter();
                UpdateSearchButtonStatusAndText(false);
                _preventUpdatingButtonCount = false;
                UpdateJobCountForFilterAsync();
            }
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        #endregion



        #region Helpers

        /// <summary>
        /// Reads the location selection stored under the city key on a worker thread. When one
        /// exists, the location is marked valid and assigned, which re-evaluates the slider and
        /// starts a count.
        /// </summary>
        private Task LoadCurrentSearchFilter()
        {
            return Task.Run(async () =>
            {
                var storedLocationSearchParameter = await _temporaryDataService.LoadSelection<VacanciesLocationSearchNavigationParameter>("StorageKeyVacancySearchCity");

                if (storedLocationSearchParameter != null)
                {
                    _isValidCityOrPostalCode = true;
                    ContentStateInputFieldLocation = InputFieldContentState.Normal;
                    LocationUserInput = storedLocationSearchParameter.City;
                }
            });
        }

        #endregion

        #region Command Executions

        private async Task ExecuteResetSearchFilterCommand()
        {
            await ResetFilterAsync();
        }

        /// <summary>
        /// When GetCityAsync returns null, the inputs are left as they are. Otherwise the city
        /// becomes the location text (which starts a count) and is then checked with
        /// FindCitiesAsync.
        /// </summary>
        private async Task ExecuteUseCurrentLocationCommandAsync()
        {
            var userLocation = await _locationService.GetCityAsync();

            if (userLocation != null)
            {
                LocationUserInput = userLocation;
                await UseCurrentUserInputIfValidAsyc();
            }
        }

        private async Task ExecuteOpenLocationSearchPageCommandAsync()
        {
            // Shows the invalid state again before leaving, in case the field state was reset
            // since the last failed check.
            if (!_isValidCityOrPostalCode)
            {
                ContentStateInputFieldLocation = InputFieldContentState.Invalid;
            }

            // The current text is passed on so the location search page starts from it. The chosen
            // city returns through temporary storage and is read in LoadCurrentSearchFilter.
            await NavigationService.Navigate<VacanciesLocationSearchViewModel, VacanciesLocationSearchNavigationParameter>(new VacanciesLocationSearchNavigationParameter
            {
                City = LocationUserInput
            });
        }

        /// <summary>
        /// The result comes back through the success or error callback, not through the return
        /// value.
        /// </summary>
        private async Task ExecuteOpenVacanciesResultPageCommandAsync()
        {
            await _vacancyService.SearchVacanciesAsync(GetLatestVacancySearchFromUserInput(), OnOpenVacanciesResultPageSuccessAsync, OnOpenVacanciesResultPageError);
        }

        /// <summary>
        /// Sets both the validity flag and the field state from FindCitiesAsync. If that call
        /// throws, the exception is only traced and the previous validity stays.
        /// </summary>
        private async Task UseCurrentUserInputIfValidAsyc()
        {
            try
            {
                var result = await _vacancyService.FindCitiesAsync(LocationUserInput);

                if (!result.isValidCityOrPostalCode)
                {
                    _isValidCityOrPostalCode = false;
                    ContentStateInputFieldLocation = InputFieldContentState.Invalid;
                }
                else
                {
                    _isValidCityOrPostalCode = true;
                    ContentStateInputFieldLocation = InputFieldContentState.Normal;
                }
            }
            catch (Exception ex)
            {
                LogTrace.TaggedTrace(nameof(VacanciesRefinedSearchViewModel), nameof(UseCurrentUserInputIfValidAsyc), ex);
            }
        }

        /// <summary>
        /// The argument is not read, because selection is already stored in the value's Selected
        /// flag. The recount collects the flags through GetFacetSearchValuesForSelectedItems.
        /// </summary>
        private void ExecuteSearchFacetValueSelectionChangedCommand(SearchFacetValue searchFacetValue)
        {
            UpdateJobCountForFilterAsync();
        }

        private async Task ResetFilterAsync()
        {
            // Waits 100 ms before clearing anything.
            await Task.Delay(100);

            // Setting the location to empty also disables the slider, which sets the radius to 10.
            // With the flag set, none of these setters searches, and one count runs at the end.
            _preventUpdatingButtonCount = true;
            FunctionOrKeywordsUserInput = string.Empty;
            LocationUserInput = string.Empty;
            HoursPerWeekMinUserInput = HoursPerWeekMinimumValue;
            HoursPerWeekMaxUserInput = HoursPerWeekMaximumValue;
            _isValidCityOrPostalCode = true;
            ContentStateInputFieldLocation = InputFieldContentState.Normal;

            if (SearchFacets != null)
            {
                foreach (var facet in SearchFacets)
                {
                    if (facet.Values == null)
                    {
                        continue;
                    }

                    foreach (var value in facet.Values)
                    {
                        value.Selected = false;
                    }
                }
            }

            // The return value is not used. The call rewrites the shared _vacancySearch with the
            // cleared inputs and an empty facet selection.
            GetLatestVacancySearchFromUserInput();

            UpdateSearchButtonStatusAndText(false);
            _preventUpdatingButtonCount = false;
            await UpdateJobCountForFilterAsync();
        }

        private async Task GetSearchFacetsAsync()
        {
            await _vacancyService.GetSearchFacetsAsync(OnSearchFacetsSuccess, OnSearchFacetsError);
        }

        /// <summary>
        /// Assigns on the main thread because the SearchFacets setter replaces collections the view
        /// is bound to. Stored selections are then reapplied to the new value objects.
        /// </summary>
        private Task OnSearchFacetsSuccess(List<SearchFacet> searchFacets)
        {
            InvokeOnMainThread(() =>
            {
                SearchFacets = searchFacets;
                SetSelectedSearchFacetsBasedOnCurrentFilter();
            });

            return Task.CompletedTask;
        }

        /// <summary>
        /// Copies the selected value codes from _vacancySearch onto the loaded facet values by
        /// matching facet code, then value code. Codes with no match are ignored. Values are only
        /// ever set to selected here, never cleared.
        /// </summary>
        private void SetSelectedSearchFacetsBasedOnCurrentFilter()
        {
            if (_vacancySearch?.FacetValues == null || SearchFacets == null)
            {
                return;
            }

            void SetValueCodes()
            {
                foreach (var facet in _vacancySearch?.FacetValues)
                {
                    var newFacet = SearchFacets.Find(p => p.Code == facet.FacetCode);

                    if (newFacet != null && facet.ValueCodes != null)
                    {
                        foreach (var code in facet.ValueCodes)
                        {
                            var newValue = newFacet.Values.FirstOrDefault(p => p.Code == code);

                            if (newValue != null)
                            {
                                newValue.Selected = true;
                            }
                        }
                    }
                }
            }

            InvokeOnMainThread(SetValueCodes);
        }

        /// <summary>
        /// Errors are handed to the shared error handler on the main thread, tagged with the
        /// GetSearchFacetsAsync name.
        /// </summary>
        private async Task OnSearchFacetsError(ServiceStatus serviceStatus)
        {
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(GetSearchFacetsAsync));
            });
        }

        /// <summary>
        /// Walks the facets and fills the title and list bound to each known code. Disciplines also
        /// set whether the list may expand.
        /// </summary>
        private void UpdateFacetsSelectedStatus()
        {
            if (SearchFacets == null)
            {
                return;
            }

            for (var i = 0; i < SearchFacets.Count; i++)
            {
                var facet = SearchFacets[i];

                if (facet.Values == null)
                {
                    return;
                }

                if (facet.Code.Equals(SearchFacetCodeDisciplines))
                {
                    JobDisciplineTitle = facet.Label;
                    ListViewDisciplinesIsExpandable = facet.Expandable;

                    // Up to five disciplines all go in the first part. With 8 values, Take(5)
                    // gives values 0 to 4 and Skip(5).Take(3) gives values 5 to 7.
                    if (facet.Values.Count <= 5)
                    {
                        JobDisciplinesPartOne.ReplaceWith(facet.Values);
                        JobDisciplinesPartTwo.Clear();
                    }
                    else
                    {
                        JobDisciplinesPartOne.ReplaceWith(facet.Values.Take(5));
                        JobDisciplinesPartTwo.ReplaceWith(facet.Values.Skip(5).Take(facet.Values.Count - 5));

                        var selected = _vacancySearch?.FacetValues;

                        if (selected != null && selected.Count > 0)
                        {
                            // Opens the list at the start when any value in the second part has
                            // its code in the stored selection. The check looks at the ValueCodes
                            // of every stored facet, not only the discipline facet.
                            ListViewDisciplinesIsExpanded = JobDisciplinesPartTwo.Any(f => selected.Any(a => a.ValueCodes.Contains(f.Code)));
                        }
                    }
                }
                else if (facet.Code.Equals(SearchFacetCodeEducationLevels))
                {
                    EducationLevelTitle = facet.Label;
                    EducationLevels.ReplaceWith(facet.Values);
                }
                else if (facet.Code.Equals(SearchFacetCodeEmploymentTypes))
                {
                    EmploymentTypeTitle = facet.Label;
                    EmploymentTypes.ReplaceWith(facet.Values);
                }
            }
        }

        /// <summary>
        /// Copies every input into the shared VacancySearch and resets paging to the first page of
        /// default size. The object is created on first use.
        /// </summary>
        private VacancySearch GetLatestVacancySearchFromUserInput()
        {
            _vacancySearch ??= new VacancySearch();

            _vacancySearch.Text = string.IsNullOrEmpty(FunctionOrKeywordsUserInput) ? string.Empty : FunctionOrKeywordsUserInput;
            _vacancySearch.City = string.IsNullOrEmpty(LocationUserInput) ? string.Empty : LocationUserInput;
            // The radius is 0 whenever the slider is disabled. Otherwise the slider value is
            // truncated, so 12.7 becomes 12; the hours values below are cast the same way.
            _vacancySearch.Radius = IsDistanceSliderDisabled ? 0 : (int)DistanceMaxUserInput;
            _vacancySearch.MinHours = (int)HoursPerWeekMinUserInput;
            _vacancySearch.MaxHours = (int)HoursPerWeekMaxUserInput;
            _vacancySearch.Size = VacanciesResultSubViewModel.DefaultSearchSize;
            _vacancySearch.From = 0;
            // An invalid location state is saved with the search so it can be shown again when the
            // search is restored.
            _vacancySearch.IsInvalidCity = ContentStateInputFieldLocation == InputFieldContentState.Invalid;

            // Facet values are rebuilt from the Selected flags once facets are loaded, or when
            // none exist yet. Before facets load, a selection that came from navigation or the
            // bundle is kept as it is.
            if (SearchFacets != null || _vacancySearch.FacetValues == null)
            {
                _vacancySearch.FacetValues = GetFacetSearchValuesForSelectedItems();
            }

            return _vacancySearch;
        }

        /// <summary>
        /// Returns one entry per facet with at least one selected value. For example, facet "el"
        /// with only value b selected gives FacetCode "el" and ValueCodes ["b"]. When facets are
        /// not loaded, the list is empty.
        /// </summary>
        private List<FacetSearchValues> GetFacetSearchValuesForSelectedItems()
        {
            var searchFacetValues = new List<FacetSearchValues>();

            if (SearchFacets == null)
            {
                return searchFacetValues;
            }

            searchFacetValues.AddRange(SearchFacets.Select(facet => new
            {
                facet,
                values = facet.Values?.FindAll(v => v.Selected)
            })
                .Where(a => a.values?.Count > 0)
                .Select(a => new FacetSearchValues
                {
                    FacetCode = a.facet.Code,
                    ValueCodes = a.values.Select(v => v.Code).ToList()
                })
                .ToList()
           );

            return searchFacetValues;
        }

        /// <summary>
        /// Puts the button into its disabled loading state, then runs a search with the current
        /// filter on the thread pool. OnUpdateJobCountSuccess or OnUpdateJobCountError later puts
        /// the button back.
        /// </summary>
        private Task UpdateJobCountForFilterAsync()
        {
            if (_preventUpdatingButtonCount || IsDraggingDistanceSlider || IsDraggingHoursPerWeekSlider)
            {
                return Task.CompletedTask;
            }

            UpdateSearchButtonStatusAndText(true);

            return Task.Run(async () =>
            {
                await _vacancyService.SearchVacanciesAsync(GetLatestVacancySearchFromUserInput(), OnUpdateJobCountSuccess, OnUpdateJobCountError);
            });
        }

        /// <summary>
        /// Runs on the main thread because the view binds to both properties. The idle text passes
        /// _totalVacanciesFound as the first format argument of the localized template.
        /// </summary>
        private void UpdateSearchButtonStatusAndText(bool isLoadingNewData)
        {
            InvokeOnMainThread(() =>
            {
                if (isLoadingNewData)
                {
                    IsSearchButtonDisabled = true;
                    SearchButtonText = _searchButtonLoadingText;
                }
                else
                {
                    IsSearchButtonDisabled = false;
                    SearchButtonText = string.Format(_searchButtonCountText, _totalVacanciesFound);
                }
            });
        }

        /// <summary>
        /// With no search or no result, shows a general error toast and closes. Otherwise paging is
        /// reset to the first page and the request and result are stored together before the
        /// analytics event is sent and the screen closes.
        /// </summary>
        private async Task OnOpenVacanciesResultPageSuccessAsync(VacancySearchResult vacancySearchResult)
        {
            if (_vacancySearch == null || vacancySearchResult == null)
            {
                await AppToastService.ShowToastForGeneralError(VacanciesResultSubViewModel.AnalyticsComponentName, nameof(OnOpenVacanciesResultPageSuccessAsync));
                await NavigationService.Close(this);
                return;
            }

            _vacancySearch.From = 0;

            VacancyNavigationInfo vacancyNavigationInfo = new()
            {
                SearchRequest = _vacancySearch,
                SearchResult = vacancySearchResult
            };

            await _temporaryDataService?.StoreSelection(StorageKeySelectedSearchCriteria, vacancyNavigationInfo);

            // Distance is reported only when a location was entered, for example "25km". Hours
            // reports only the maximum. Industry joins the selected disciplines from both parts of
            // the list.
            SendAnalytics(AnalyticsEvents.event_view_search_results, new Dictionary<string, object>
            {
                { AnalyticsEvents.parameter_search_query_city, LocationUserInput },
                { AnalyticsEvents.parameter_search_query_distance, string.IsNullOrEmpty(LocationUserInput) ? string.Empty : $"{(int)DistanceMaxUserInput}km" },
                { AnalyticsEvents.parameter_search_query_education, String.Join(",", EducationLevels.Where(w => w.Selected).Select(x => x.Value)) },
                { AnalyticsEvents.parameter_search_query_employment_type,  String.Join(",", EmploymentTypes.Where(w => w.Selected).Select(x => x.Value)) },
                { AnalyticsEvents.parameter_search_query_hours, $"{(int)HoursPerWeekMaxUserInput}" },
                { AnalyticsEvents.parameter_search_query_industry,  String.Join(",", JobDisciplinesPartOne.Where(w => w.Selected).Select(x => x.Value).Concat(JobDisciplinesPartTwo.Where(w => w.Selected).Select(x => x.Value))) },
                { AnalyticsEvents.parameter_search_query_keyword, FunctionOrKeywordsUserInput },
                { AnalyticsEvents.parameter_search_query_results, vacancySearchResult.Total.ToString()}
            });

            await NavigationService.Close(this);
        }

        private async Task OnOpenVacanciesResultPageError(ServiceStatus serviceStatus)
        {
            await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_vacancyService.SearchVacanciesAsync));
        }

        /// <summary>
        /// A null result keeps the previous count, but the button is still enabled again with that
        /// count.
        /// </summary>
        private Task OnUpdateJobCountSuccess(VacancySearchResult vacancySearchResult)
        {
            InvokeOnMainThread(() =>
            {
                if (vacancySearchResult != null)
                {
                    _vacancySearchResult = vacancySearchResult;
                    _totalVacanciesFound = _vacancySearchResult.Total;
                }

                UpdateSearchButtonStatusAndText(false);
            });

            return Task.CompletedTask;
        }

        /// <summary>
        /// On error the button simply returns to its idle text with the last known count, so it
        /// does not stay disabled.
        /// </summary>
        private Task OnUpdateJobCountError(ServiceStatus serviceStatus)
        {
            InvokeOnMainThread(() =>
            {
                UpdateSearchButtonStatusAndText(false);
            });

            return Task.CompletedTask;
        }

        /// <summary>
        /// Queued when the slider is released; IsDraggingDistanceSlider is then false, so the
        /// dragging check in UpdateJobCountForFilterAsync no longer skips the request.
        /// </summary>
        private async Task OnDraggingDistanceSliderCompleted()
        {
            await UpdateJobCountForFilterAsync();
        }

        private async Task OnDraggingHoursPerWeekSliderCompleted()
        {
            await UpdateJobCountForFilterAsync();
        }

        #endregion
    }
}
