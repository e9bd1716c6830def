/*
 * Runs a modal screen where the user enters a city or postal code, sees city suggestions while
 * typing, and confirms a location. Each change to LocationUserInput cancels the previous lookup
 * and starts a new background search, whose results replace LocationSuggestions on the main thread
 * and set the input field's hint state. The user confirms with the return key, by tapping a
 * suggestion or through the device location. Confirming writes the city into the navigation
 * parameter, stores it under StorageKeyVacancySearchCity and closes the page. Prepare must run
 * before Initialize, which guarantees a non-null parameter for that final write.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Vacancies.Common.VacanciesService;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MileFen.Core.Common.Models;
using MileFen.Core.Enums;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core.Code.Common.Services.Location;
using OpcoColors = MileFen.Core.Resources.OpcoColors;

namespace MeltaVo.Core.Code.Vacancies.VacanciesLocationSearch
{
    /// <summary>
    /// Carries the city into the screen and is the same object written back and stored when a
    /// location is confirmed.
    /// </summary>
    public class VacanciesLocationSearchNavigationParameter
    {
        public string City { get; set; }
    }

    /// <summary>
    /// One row of the suggestion list, wrapping a city string returned by FindCitiesAsync.
    /// </summary>
    public class VacanciesLocationSearchResult
    {
        public string Text { get; }

        public VacanciesLocationSearchResult(string text)
        {
            Text = text;
        }

        /// <summary>
        /// OpcoOverride picks one of three palette entries, one per palette set, and a new override
        /// is built on every read.
        /// </summary>
        public Color TextTintColor => 
            new OpcoOverride<Color>(
                    OpcoColors.SolneriaColors.UISecondaryTint60,
                    OpcoColors.RalrenorColors.UIGrey60,
                    OpcoColors.PrinoraColors.Grey80);
    }

    /// <summary>
    /// Shown modally and receives its navigation parameter through Prepare before Initialize runs.
    /// </summary>
    [Modal]
    public class VacanciesLocationSearchViewModel : BaseViewModel, IMvxViewModel<VacanciesLocationSearchNavigationParameter>
    {
        /// <summary>
        /// Key passed to StoreSelection when a location is confirmed.
        /// </summary>
        public const string StorageKeyVacancySearchCity = "StorageKeyVacancySearchCity";
        public static string AnalyticsComponentName => ScreenAnalytics.VacanciesLocationSearch;
        public string ScreenTitle => TextService.Format(Messages.Messages.vacancies_locationsearch_title, TextType.Title);
        public string LocationHintText => TextService.Format(Messages.Messages.vacancies_locationsearch_location_hint_label, TextType.Label);
        public string InvalidLocationText => TextService.Format(Messages.Messages.vacancies_locationsearch_location_invalid_label, TextType.Label);

        public string ImageResourceClose => "basic_close";
        public string ImageResourceLocation => "basic_current_location";

        public Color LocationImageColor => ColorSets.BrandColor;

        /// <summary>
        /// Bound list of suggestions, changed only inside InvokeOnMainThreadAsync callbacks.
        /// </summary>
        public MvxObservableCollection<VacanciesLocationSearchResult> LocationSuggestions { get; } = new MvxObservableCollection<VacanciesLocationSearchResult>();

        #region Services
        private readonly ITemporaryDataService _temporaryDataService;
        private readonly IVacancyService _vacancyService;
        private readonly ILocationService _locationService;
        #endregion

        public VacanciesLocationSearchViewModel(ITemporaryDataService temporaryDataService, IVacancyService vacancyService, ILocationService locationService)
        {
            _temporaryDataService = temporaryDataService;
            _vacancyService = vacancyService;
            _locationService = locationService;
        }

        /// <summary>
        /// Belongs to the most recent search and is replaced on every input change, so only the
        /// latest search may publish results.
        /// </summary>
        private CancellationTokenSource _updateSuggestionsCancellationTokenSource;

        private VacanciesLocationSearchNavigationParameter _navigationParameter;

        /// <summary>
        /// Stays Normal until a lookup reports the input as not a valid city or postal code;
        /// HintMessageNegative stops StoreLocationAndClosePageAsync from closing.
        /// </summary>
        private InputFieldContentState _contentStateInputFieldLocation = InputFieldContentState.Normal;

        private string _locationUserInput;
        public string LocationUserInput
        {
            get => _locationUserInput;
            set
            {
                _locationUserInput = value;
                RaisePropertyChanged(() => LocationUserInput);

                // Cancelling the older search keeps a slow earlier response from overwriting newer
                // suggestions; typing "Am" then "Ams" cancels the "Am" token, and if its
                // FindCitiesAsync call returns later, the check after the await throws and that
                // result is dropped.
                _updateSuggestionsCancellationTokenSource?.Cancel();
                _updateSuggestionsCancellationTokenSource = new CancellationTokenSource();
                var token = _updateSuggestionsCancellationTokenSource.Token;
                // Passing the token to Task.Run as well means a search cancelled before it starts
                // never runs; every assignment, including those from Initialize, ReloadFromBundle,
                // a suggestion tap and the device location, starts a search.
                Task.Run(async () =>
                    {
                        try
                        {
                            await SearchLocationsAsync(token);
                        }
                        catch (OperationCanceledException)
                        {
                            // ignored because we don't care about updating search results for a previous search once a new one has started
                        }
                    },
                    token);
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

        public void Prepare(VacanciesLocationSearchNavigationParameter parameter)
        {
            _navigationParameter = parameter;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // StoreLocationAndClosePageAsync writes City into this object, so it must never be
            // null.
            if (_navigationParameter == null)
                _navigationParameter = new VacanciesLocationSearchNavigationParameter();

            // Pre-filling through the property setter also starts a suggestion search for the
            // passed city.
            if (!string.IsNullOrEmpty(_navigationParameter?.City))
                LocationUserInput = _navigationParameter.City;
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            SaveStateToBundle(bundle, nameof(_navigationParameter), _navigationParameter);
            SaveStateToBundle(bundle, nameof(LocationUserInput), LocationUserInput);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            _navigationParameter = ReloadFromBundle(state, nameof(_navigationParameter), _navigationParameter);
            // Assigning through the property restarts a suggestion search for the restored text.
            LocationUserInput = ReloadFromBundle(state, nameof(LocationUserInput), LocationUserInput);
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// Queries the service only for input of at least two characters; shorter or empty input
        /// clears the suggestions instead, and cancellation surfaces as OperationCanceledException
        /// to the setter's catch.
        /// </summary>
        private async Task SearchLocationsAsync(CancellationToken token)
        {
            // Checked before the service call so an already superseded search makes no request.
            token.ThrowIfCancellationRequested();

            if (!string.IsNullOrEmpty(LocationUserInput) && LocationUserInput.Length > 1)
            {
                var vacancyLocationResult = await _vacancyService.FindCitiesAsync(LocationUserInput);
                // Checked again after the await so a result arriving after newer input is
                // discarded.
                token.ThrowIfCancellationRequested();

                // A null result or null city list leaves the suggestions and field state
                // untouched.
                if (vacancyLocationResult is {cities: not null})
                {
                    await InvokeOnMainThreadAsync(() =>
                    {
                        LocationSuggestions.ReplaceWith( vacancyLocationResult.cities.Select(s => new VacanciesLocationSearchResult(s)));
                        // An empty list shows the negative hint only when the service also says
                        // the input is not valid, so "zz" with no cities and
                        // isValidCityOrPostalCode false becomes HintMessageNegative, while any
                        // non-empty list resets the field to Normal.
                        if (vacancyLocationResult.cities == null || vacancyLocationResult.cities.Count == 0)
                            ContentStateInputFieldLocation = vacancyLocationResult.isValidCityOrPostalCode == true
                                ? InputFieldContentState.Normal
                                : InputFieldContentState.HintMessageNegative;
                        else
                            ContentStateInputFieldLocation = InputFieldContentState.Normal;
                    });
                }
            }
            else
            {
                // Clearing an earlier invalid hint when the text is shortened or emptied keeps the
                // page from staying blocked from closing.
                if (ContentStateInputFieldLocation == InputFieldContentState.HintMessageNegative)
                {
                    ContentStateInputFieldLocation = InputFieldContentState.Normal;
                }
                
                await InvokeOnMainThreadAsync(() =>
                {
                    LocationSuggestions.Clear();
                });

                token.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// Validates with its own FindCitiesAsync call, independent of the suggestion search: a
        /// valid input is stored and the page closes, otherwise the negative hint is shown and the
        /// page stays open. Any exception, including one from storing or closing, shows a general
        /// error toast.
        /// </summary>
        public async Task UseCurrentUserInputIfValidAsync()
        {
            try
            {
                var vacancyLocationResult = await _vacancyService.FindCitiesAsync(LocationUserInput);
                // A null flag counts as invalid.
                if (vacancyLocationResult.isValidCityOrPostalCode == true)
                {
                    await StoreLocationAndClosePageAsync();
                }
                else
                {
                    ContentStateInputFieldLocation = InputFieldContentState.HintMessageNegative;
                }
            }
            catch
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(UseCurrentUserInputIfValidAsync));
            }
        }

        #region Commands
        /// <summary>
        /// Each read of these properties builds a new command instance.
        /// </summary>
        public IMvxAsyncCommand LocationInputFieldImageButtonClickCommand => new MvxAsyncCommand(ExecuteLocationInputFieldImageButtonClickCommandAsync);

        public IMvxAsyncCommand LocationInputFieldKeyboardReturnButtonClickCommand =>
            new MvxAsyncCommand(ExecuteLocationInputFieldKeyboardReturnButtonClickCommandAsync);

        public IMvxAsyncCommand<VacanciesLocationSearchResult> LocationSuggestionClickCommand =>
            new MvxAsyncCommand<VacanciesLocationSearchResult>(ExecuteLocationSuggestionClickCommandAsync);

        private async Task ExecuteLocationInputFieldImageButtonClickCommandAsync()
        {
            await GetLocationAsync();
        }

        /// <summary>
        /// Empty input is confirmed without a service call, storing the empty value as the city and
        /// closing, unless the field currently shows the negative hint.
        /// </summary>
        private async Task ExecuteLocationInputFieldKeyboardReturnButtonClickCommandAsync()
        {
            if (!string.IsNullOrEmpty(LocationUserInput))
            {
                await UseCurrentUserInputIfValidAsync();
            }
            else
            {
                await StoreLocationAndClosePageAsync();
            }
        }
        
        /// <summary>
        /// A tapped suggestion comes from the service, so it is accepted without validation, and
        /// the state is forced to Normal so closing is not blocked; setting the text still starts
        /// one more background search.
        /// </summary>
        private async Task ExecuteLocationSuggestionClickCommandAsync(VacanciesLocationSearchResult result)
        {
            LocationUserInput = result.Text;
            ContentStateInputFieldLocation = InputFieldContentState.Normal;

            await StoreLocationAndClosePageAsync();
        }
        #endregion Commands

        /// <summary>
        /// A null city from the location service leaves the input unchanged and does nothing else.
        /// </summary>
        private async Task GetLocationAsync()
        {
            string city = await _locationService.GetCityAsync();
            if (city != null)
            {
                LocationUserInput = city;

                await UseCurrentUserInputIfValidAsync();
            }
        }

        /// <summary>
        /// Does nothing while the negative hint is showing; otherwise it mutates the parameter
        /// object received in Prepare (or created in Initialize), stores it, and then closes.
        /// </summary>
        private async Task StoreLocationAndClosePageAsync()
        {
            if (ContentStateInputFieldLocation != InputFieldContentState.HintMessageNegative)
            {
                _navigationParameter.City = LocationUserInput;
                await _temporaryDataService?.StoreSelection(StorageKeyVacancySearchCity, _navigationParameter);
                await NavigationService.Close(this);
            }
        }
    }
}
