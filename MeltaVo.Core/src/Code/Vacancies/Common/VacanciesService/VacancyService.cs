/*
 * Talks to the mobile REST API for vacancy search, details, apply flows and applications, and
 * keeps the user's saved and unsaved vacancy choices locally until they are pushed to the server.
 * Most public operations build a request, await IMobileApiService, and on Success map the response
 * with VacancyMapper and hand it to onSuccessAsync; any other status goes to onFailureAsync. Save
 * and delete actions write entities keyed by vacancy identifier with Unix-millisecond timestamps,
 * either to the permanent repository or, for undoable deletes, to the temporary repository with
 * the timestamp moved forward by the undo window. Sync first promotes temporary entries whose time
 * has passed, then posts each permanent entry to the server and removes those that succeeded.
 * Server results get their Saved flag overlaid from these repositories and the saved-status
 * service before delivery.
 */
using MvvmCross.Base;
using MeltaVo.Core.Code.Common.Services.BackgroundServiceControl;
using MeltaVo.Core.Code.Common.Syncing.Interfaces;
using MeltaVo.Core.Code.Vacancies.Common.SavedVacanciesRepository;
using MeltaVo.Core.Code.Vacancies.Common.VacanciesSavedVacanciesStatusService;
using MeltaVo.Core.Model.Support.Enums;
using MeltaVo.Core.Model.Vacancies;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Requests.Vacancy;
using MeltaVo.Core.Services.Rest.Responses;
using MeltaVo.Core.Services.Rest.Responses.Vacancy;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Vacancies.Common.VacanciesService
{
    /// <summary>
    /// All members are explicit interface implementations, so callers reach them only through an
    /// IVacancyService or IPushSyncable reference.
    /// </summary>
    public class VacancyService : IVacancyService, IPushSyncable
    {
        /// <summary>
        /// Used when a search asks for size 0, and passed to the mapper when a query string is
        /// converted into a search.
        /// </summary>
        private const int _defaultSearchSize = 20;
        /// <summary>
        /// Applied only when a city is given and the requested radius is 0.
        /// </summary>
        private const int _defaultSearchRadius = 10;

        /// <summary>
        /// Endpoints ending in "=" get the vacancy id or search value appended as is; this class
        /// does no URL encoding.
        /// </summary>
        private const string _urlFindCities = "vacancy/cities/find?searchValue=";
        private const string _urlGetSearchFacets = "vacancy/facets/get";
        private const string _urlGetVacancies = "vacancy/searchV2";
        private const string _urlGetVacancy = "vacancy/getV2?vacancyId=";
        private const string _urlGetRelatedVacancies = "vacancy/relatedV2?vacancyId=";
        private const string _urlGetPersonalizedVacancies = "vacancy/personalizedV2";
        private const string _urlGetApplyOptions = "vacancy/applyOptions?vacancyId=";
        private const string _urlCanApply = "vacancy/canApplyV2?vacancyId=";
        private const string _urlDirectApplyToVacancy = "vacancy/directApply";
        private const string _urlGetMyApplications = "vacancy/applicationsV2";
        private const string _urlGetSavedVacancies = "vacancy/savedV2";
        private const string _urlAddSavedVacancy = "vacancy/saved/add?vacancyId=";
        private const string _urlAddViewedVacancy = "vacancy/viewed/add?vacancyId=";
        private const string _urlDeleteSavedVacancy = "vacancy/saved/delete?vacancyId=";
        private const string _urlCreateVacancyApplyUrl = "vacancy/createApplyUrl";
        private const string _urlConvertQueryUrl = "vacancy/convertQueryUrl";

        private readonly IMobileApiService _mobileApiService;
        private readonly ILanguageService _languageService;
        private readonly ISavedVacanciesRepository _savedVacanciesRepository;
        private readonly ITemporarySavedVacanciesRepository _temporarySavedVacanciesRepository;
        private readonly ISavedVacanciesStatusService _savedVacanciesStatusService;
        private readonly IMvxJsonConverter _jsonConverter;

        public VacancyService(
            IMobileApiService mobileApiService,
            ISavedVacanciesRepository savedVacanciesRepository,
            ITemporarySavedVacanciesRepository temporarySavedVacanciesRepository,
            ILanguageService languageService,
            ISavedVacanciesStatusService savedVacanciesStatusService,
            IMvxJsonConverter jsonConverter)
        {
            _mobileApiService = mobileApiService;
            _savedVacanciesRepository = savedVacanciesRepository;
            _temporarySavedVacanciesRepository = temporarySavedVacanciesRepository;
            _languageService = languageService;
            _savedVacanciesStatusService = savedVacanciesStatusService;
            _jsonConverter = jsonConverter;
        }

        /// <summary>
        /// Returns true unless some entry failed with a status other than Success or InvalidToken.
        /// </summary>
        async Task<bool> IPushSyncable.Sync()
        {
            return await SyncSavedVacancies();
        }

        /// <summary>
        /// Each permanent entry becomes one POST, sent one after another: Saved true goes to the
        /// add endpoint, Saved false to the delete endpoint, with the identifier in the query
        /// string.
        /// </summary>
        private async Task<bool> SyncSavedVacancies()
        {
            await MoveSavedVacanciesFromTemporaryToNormalRepository(); // Before syncing, first move the temporary saved vacancies to the normal (permanent) repository

            var savedVacancies = await _savedVacanciesRepository.GetAllAsync();
            var successfullySyncedSavedVacancies = new List<string>();

            bool allSucceeded = true;

            foreach (var savedVacancy in savedVacancies)
            {
                string url = savedVacancy.Saved ? _urlAddSavedVacancy + savedVacancy.VacancyIdentifier : _urlDeleteSavedVacancy + savedVacancy.VacancyIdentifier;
                // These endpoints take no body; only the status of the BaseResponse is used.
                var result = await _mobileApiService.ExecutePostAsync<BaseResponse>(url, null);

                if (result.Status == ServiceStatus.Success)
                {
                    successfullySyncedSavedVacancies.Add(savedVacancy.VacancyIdentifier);
                }
                else if (result.Status == ServiceStatus.InvalidToken)
                {
                    // An InvalidToken entry is neither counted as a failure nor removed, so it
                    // stays for a later sync; the loop still goes on with the remaining entries.
                    DependencyUtils.Resolve<IBackgroundServiceControlService>()?.StopBackgroundService();
                }
                else
                {
                    allSucceeded = false;
                }
            }

            // Clean up all successfully synced saved vacancies, so the ones that failed can be re-attempted next sync
            foreach (string vacancyIdentifier in successfullySyncedSavedVacancies)
            {
                // Deletion happens after the loop, and only for identifiers that got Success, so
                // failed and InvalidToken entries are retried on the next sync.
                await _savedVacanciesRepository.DeleteAsync(vacancyIdentifier);
            }

            return allSucceeded;
        }

        #region IVacancyService

        /// <summary>
        /// The server's result string is matched to DirectApplyResultType by its description, with
        /// Error passed as the fallback value.
        /// </summary>
        async Task IVacancyService.DirectApplyAsync(string id, string email, string phoneNumber, string motivation, Func<DirectApplyResultType, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new VacancyDirectApplyRequest
            {
                email = email,
                motivation = motivation,
                phoneNumber = phoneNumber,
                vacancyId = id
            };

            var result = await _mobileApiService.ExecutePostAsync<VacancyDirectApplyResponse>(_urlDirectApplyToVacancy, request);

            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(result.Data.directApplyResult.ToEnumFromDescription(DirectApplyResultType.Error));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Failures are not reported to the caller: a failed lookup returns no cities with
        /// isValidCityOrPostalCode true, so the entered value is not marked invalid because the
        /// call failed.
        /// </summary>
        async Task<VacancyLocationResult> IVacancyService.FindCitiesAsync(string searchValue)
        {
            var result = await _mobileApiService.ExecuteGetAsync<FindCitiesResponse>(_urlFindCities + searchValue, null);

            if (result.Status == ServiceStatus.Success)
            {
                var data = new VacancyLocationResult
                {
                    cities = result.Data.cities,
                    isValidCityOrPostalCode = result.Data.isValidCityOrPostalCode
                };
                return data;
            }
            else
            {
                var data = new VacancyLocationResult
                {
                    cities = new List<string>(),
                    isValidCityOrPostalCode = true
                };
                return data;
            }
        }

        /// <summary>
        /// On success the raw application list is mapped to JobApplication objects before the
        /// callback runs.
        /// </summary>
        async Task IVacancyService.GetMyApplicationsAsync(Func<List<JobApplication>, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var result = await _mobileApiService.ExecuteGetAsync<VacancyApplicationsResponse>(_urlGetMyApplications, null);

            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(VacancyMapper.CreateJobApplications(result.Data.applications));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// The server list is merged with local changes before delivery, so unsaves not yet synced
        /// disappear and local saves not yet synced appear.
        /// </summary>
        async Task IVacancyService.GetSavedVacanciesAsync(Func<List<VacancyItem>, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var result = await _mobileApiService.ExecuteGetAsync<SavedVacanciesResponse>(_urlGetSavedVacancies, null);

            if (result.Status == ServiceStatus.Success)
            {
                List<VacancyItem> vacancyItems = VacancyMapper.CreateVacancyItems(result.Data.items);
                vacancyItems = CombineRemoteSavedVacanciesWithLocalSavedVacancies(vacancyItems);

                await onSuccessAsync(vacancyItems);
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Any temporary entry is deleted first because its timestamp includes an undo window and
        /// would otherwise outrank this save when sync promotes it or when saved status is read.
        /// </summary>
        async Task IVacancyService.AddSavedVacancyAsync(VacancyItem vacancyItem)
        {
            // The status service is updated before anything is persisted, so the in-memory state
            // changes even if a repository call later fails.
            _savedVacanciesStatusService.SetSavedStatusForVacancy(vacancyItem);

            await _temporarySavedVacanciesRepository.DeleteAsync(vacancyItem.Id); // In case there is a temporary item, delete it
            SavedVacancyEntity savedVacancyEntity = VacancyMapper.MapVacancyItemToSavedVacancyEntity(vacancyItem, GetCurrentTimestamp(), _jsonConverter);
            // The entity is stamped with the current time; sync later posts add or delete
            // according to the Saved value mapped from the item.
            await _savedVacanciesRepository.InsertAsync(savedVacancyEntity); // Save the new vacancy with identifier as primary key. So this overwrites an old entity, when there was one.
        }

        async Task IVacancyService.AddViewedVacancyAsync(VacancyItem vacancyItem)
        {
            // A null item or an item without an id is skipped with no request.
            if (vacancyItem == null || string.IsNullOrEmpty(vacancyItem.Id))
            {
                return;
            }

            string url = _urlAddViewedVacancy + vacancyItem.Id;
            // The response is not checked; a failed call is not reported or retried.
            await _mobileApiService.ExecutePostAsync<BaseResponse>(url, null);
        }

        /// <summary>
        /// Uses the same insert path as adding, with no undo window and no clearing of a temporary
        /// entry, so the Saved value mapped from the item decides what sync sends.
        /// </summary>
        async Task IVacancyService.DeleteSavedVacancyAsync(VacancyItem vacancyItem)
        {
            _savedVacanciesStatusService.SetSavedStatusForVacancy(vacancyItem);

            SavedVacancyEntity savedVacancyEntity = VacancyMapper.MapVacancyItemToSavedVacancyEntity(vacancyItem, GetCurrentTimestamp(), _jsonConverter);
            await _savedVacanciesRepository.InsertAsync(savedVacancyEntity); // Save vacancy as locally removed, to be synced with the backend in the background
        }

        /// <summary>
        /// The temporary entry is stamped now plus undoWindow; promotion only happens after that.
        /// Example: a 5 s window at time T gives stamp T+5000, a sync at T+3000 leaves it
        /// (difference -2000), and a sync at T+6000 promotes it.
        /// </summary>
        async Task IVacancyService.DeleteSavedVacancyWithUndoAsync(VacancyItem vacancyItem, TimeSpan undoWindow)
        {
            _savedVacanciesStatusService.SetSavedStatusForVacancy(vacancyItem);

            TemporarySavedVacancyEntity temporarySavedVacancyEntity = VacancyMapper.MapVacancyItemToTemporarySavedVacancyEntity(vacancyItem, GetCurrentTimestamp(undoWindow), _jsonConverter);
            await _temporarySavedVacanciesRepository.InsertAsync(temporarySavedVacancyEntity); // Save vacancy as locally removed, to be synced with the backend in the background
        }

        /// <summary>
        /// Removing the temporary entry cancels the pending delete only while it has not been
        /// promoted yet; after promotion the permanent entry is left unchanged.
        /// </summary>
        async Task IVacancyService.UndoDeleteSavedVacancyAsync(VacancyItem vacancyItem)
        {
            await _temporarySavedVacanciesRepository.DeleteAsync(vacancyItem.Id);
            _savedVacanciesStatusService.SetSavedStatusForVacancy(vacancyItem);
        }

        /// <summary>
        /// The current personalized type is sent only when it is not Unknown, and geolocation only
        /// when one is given; otherwise those request fields keep their defaults.
        /// </summary>
        async Task IVacancyService.GetPersonalizedVacanciesAsync(ScreenType screen, PersonalizedVacancyType currentPersonalizedType, string currentVacancyId, GeoLocation geoLocation, Func<PersonalizedVacancySection, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new VacancyPersonalizedRequest
            {
                screenType = screen.GetDescriptionFromEnumValue(),
                languageType = (await GetLanguageTypeAsync()).GetDescriptionFromEnumValue(),
                currentVacancyId = currentVacancyId
            };

            if (currentPersonalizedType != PersonalizedVacancyType.Unknown)
            {
                request.currentPersonalizedVacancyType = currentPersonalizedType.GetDescriptionFromEnumValue();
            }

            if (geoLocation != null)
            {
                request.geolocation = new GeoLocationJson
                {
                    latitude = geoLocation.Latitude,
                    longitude = geoLocation.Longitude
                };
            }

            var result = await _mobileApiService.ExecutePostAsync<VacancyPersonalizedResponse>(_urlGetPersonalizedVacancies, request);

            if (result.Status == ServiceStatus.Success)
            {
                // A null mapping result passes through as null; otherwise local saved state is
                // applied before the callback.
                PersonalizedVacancySection updatedData = UpdateSectionWithLocalState(VacancyMapper.CreatePersonalizedVacancyResult(result.Data));
                await onSuccessAsync(updatedData);
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        async Task IVacancyService.GetRelatedVacanciesAsync(string vacancyId, Func<VacancySearchResult, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            // Handled like a search: items are mapped, then each gets its saved status from the
            // local repositories.
            var result = await _mobileApiService.ExecuteGetAsync<VacancySearchResponse>(_urlGetRelatedVacancies + vacancyId, null);

            if (result.Status == ServiceStatus.Success)
            {
                var data = new VacancySearchResult
                {
                    Total = result.Data.total,
                    Items = VacancyMapper.CreateVacancyItems(result.Data.items)
                };
                data.Items = await UpdateVacanciesSavedStatus(data.Items);
                await onSuccessAsync(data);
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        async Task IVacancyService.GetSearchFacetsAsync(Func<List<SearchFacet>, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new SearchFacetsRequest
            {
                languageType = (await GetLanguageTypeAsync()).GetDescriptionFromEnumValue()
            };

            var result = await _mobileApiService.ExecutePostAsync<SearchFacetsResponse>(_urlGetSearchFacets, request);

            if (result.Status == ServiceStatus.Success)
            {
                // Data is read with ?., so a successful response without data passes null facets
                // to the mapper.
                await onSuccessAsync(VacancyMapper.CreateSearchFacets(result.Data?.facets));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        async Task IVacancyService.GetVacancyApplyOptionsAsync(string id, Func<VacancyApplyOptions, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var result = await _mobileApiService.ExecuteGetAsync<VacancyApplyOptionsResponse>(_urlGetApplyOptions + id, null);

            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(VacancyMapper.CreateVacancyApplyOptions(result.Data));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// The UTM tag dictionary is turned into the request's tags JSON by the mapper.
        /// </summary>
        async Task IVacancyService.GetVacancyApplyUrlAsync(string id, Dictionary<string, string> utmTags, Func<VacancyApplyInfo, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new VacancyApplyUrlRequest
            {
                vacancyId = id,
                tags = VacancyMapper.CreateVacancyTagsJson(utmTags)
            };

            var result = await _mobileApiService.ExecutePostAsync<VacancyApplyUrlResponse>(_urlCreateVacancyApplyUrl, request);

            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(VacancyMapper.CreateVacancyApplyInfo(result.Data));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }


        async Task IVacancyService.GetVacancyByIdentifierAsync(string id, Func<VacancyItem, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var result = await _mobileApiService.ExecuteGetAsync<VacancyGetResponse>(_urlGetVacancy + id, null);

            if (result.Status == ServiceStatus.Success)
            {
                VacancyItem vacancyItem = VacancyMapper.CreateVacancyItem(result.Data.vacancy);

                // The local saved status is applied to the single item before it is handed to the
                // callback.
                await UpdateVacancySavedStatus(vacancyItem);

                await onSuccessAsync(vacancyItem);
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        async Task IVacancyService.GetVacancyCanApplyAsync(string id, Func<VacancyCanApply, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            // Maps the server's can-apply response to VacancyCanApply on success.
            var result = await _mobileApiService.ExecuteGetAsync<VacancyCanApplyResponse>(_urlCanApply + id, null);

            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(VacancyMapper.CreateVacancyCanApply(result.Data));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        async Task IVacancyService.SearchVacanciesAsync(VacancySearch search, Func<VacancySearchResult, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            // Defaults traced: Size 0 becomes 20; city "Utrecht" with radius 0 becomes radius 10;
            // no city with radius 0 stays 0; city with radius 25 stays 25.
            var request = new VacancySearchRequest
            {
                start = search.From,
                size = search.Size == 0 ? _defaultSearchSize : search.Size,
                text = search.Text,
                city = search.City,
                radius = !string.IsNullOrEmpty(search.City) && search.Radius == 0 ? _defaultSearchRadius : search.Radius,
                minHours = search.MinHours,
                maxHours = search.MaxHours,
                facetValues = VacancyMapper.CreateFacetSearchValuesJson(search.FacetValues)
            };

            var result = await _mobileApiService.ExecutePostAsync<VacancySearchResponse>(_urlGetVacancies, request);

            if (result.Status == ServiceStatus.Success)
            {
                var data = new VacancySearchResult
                {
                    Total = result.Data.total,
                    Items = VacancyMapper.CreateVacancyItems(result.Data.items)
                };
                data.Items = await UpdateVacanciesSavedStatus(data.Items);
                await onSuccessAsync(data);
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        async Task IVacancyService.ConvertQueryStringAsync(string queryString, Func<VacancySearch, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new ConvertQueryUrlRequest
            {
                queryString = queryString
            };

            var result = await _mobileApiService.ExecutePostAsync<ConvertQueryUrlResponse>(_urlConvertQueryUrl, request);

            if (result.Status == ServiceStatus.Success)
            {
                // The default size is passed so the converted search has a page size even when the
                // query string gives none.
                await onSuccessAsync(VacancyMapper.CreateVacancySearch(result.Data, _defaultSearchSize));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        #endregion

        /// <summary>
        /// Maps the app language to the value the server expects; any language other than Dutch,
        /// English or Polish falls back to Dutch.
        /// </summary>
        private async Task<SupportLanguageType> GetLanguageTypeAsync()
        {
            var language = await _languageService.CurrentLanguageAsync();

            switch (language)
            {
                case LanguageType.Dutch:
                    return SupportLanguageType.Dutch;

                case LanguageType.English:
                    return SupportLanguageType.English;

                case LanguageType.Polish:
                    return SupportLanguageType.Polish;

                default:
                    return SupportLanguageType.Dutch;
            }
        }

        /// <summary>
        /// Returns null for a null section. For a Saved section the item collection is cleared and
        /// refilled rather than replaced, so the same collection object holds the merged result.
        /// </summary>
        private PersonalizedVacancySection UpdateSectionWithLocalState(PersonalizedVacancySection sectionToSyncWithLocalState)
        {
            if (sectionToSyncWithLocalState == null)
            {
                return null;
            }

            _savedVacanciesStatusService.UpdateSavedStatusForVacancies(sectionToSyncWithLocalState.Items);

            if (sectionToSyncWithLocalState.PersonalizedVacancyType == PersonalizedVacancyType.Saved)
            {
                // ToList takes a copy first, because the Clear below would otherwise empty the
                // list being merged.
                var combinedList = CombineRemoteSavedVacanciesWithLocalSavedVacancies(sectionToSyncWithLocalState.Items.ToList());
                sectionToSyncWithLocalState.Items.Clear();
                foreach (var savedVacancy in combinedList)
                {
                    sectionToSyncWithLocalState.Items.Add(savedVacancy);
                }
            }

            return sectionToSyncWithLocalState;
        }

        /// <summary>
        /// The newer of the permanent and temporary entries decides Saved. Example: permanent stamp
        /// 1000 with Saved true and temporary stamp 6000 with Saved false gives false. With neither
        /// entry, the server's value stays, and the status service is updated in every case.
        /// </summary>
        private async Task UpdateVacancySavedStatus(VacancyItem vacancyItem)
        {
            if (vacancyItem == null)
            {
                return;
            }

            SavedVacancyEntity savedVacancy = await _savedVacanciesRepository.GetAsync(vacancyItem.Id);
            TemporarySavedVacancyEntity temporarySavedVacancy = await _temporarySavedVacanciesRepository.GetAsync(vacancyItem.Id);


            bool nothingInRepositories = false;
            if (temporarySavedVacancy == null && savedVacancy == null)
            {
                nothingInRepositories = true;
            }

            if (!nothingInRepositories)
            {
                SavedVacancyEntity latestSavedVacancy = null;

                if (savedVacancy != null)
                {
                    latestSavedVacancy = savedVacancy;
                }

                // The temporary entry wins only when strictly newer; the ?? 0 lets it win when no
                // permanent entry exists.
                if (temporarySavedVacancy != null && temporarySavedVacancy.TimeStamp > (latestSavedVacancy?.TimeStamp ?? 0))
                {
                    latestSavedVacancy = temporarySavedVacancy;
                }

                vacancyItem.Saved = latestSavedVacancy.Saved;
            }

            _savedVacanciesStatusService.SetSavedStatusForVacancy(vacancyItem);
        }

        /// <summary>
        /// Items are handled one at a time, with two repository reads each; the same list is
        /// changed in place and returned.
        /// </summary>
        private async Task<List<VacancyItem>> UpdateVacanciesSavedStatus(List<VacancyItem> vacancyItems)
        {
            foreach (var vacancyItem in vacancyItems)
            {
                await UpdateVacancySavedStatus(vacancyItem);
            }

            return vacancyItems;
        }

        /// <summary>
        /// Changes the given list in place: refresh statuses, remove items no longer saved, then
        /// put locally saved items from the status service at the front.
        /// </summary>
        private List<VacancyItem> CombineRemoteSavedVacanciesWithLocalSavedVacancies(List<VacancyItem> vacancyItems)
        {
            _savedVacanciesStatusService.UpdateSavedStatusForVacancies(vacancyItems);

            // Items to remove are copied into a separate list first, because removing from
            // vacancyItems while enumerating a Where over it would throw.
            List<VacancyItem> vacanciesToRemove = vacancyItems.Where(x => x.Saved == false).ToList();
            foreach (VacancyItem vacancyToRemove in vacanciesToRemove)
            {
                vacancyItems.Remove(vacancyToRemove);
            }

            List<VacancyItem> newSavedVacancies = _savedVacanciesStatusService.GetNewSavedVacancies(vacancyItems);
            foreach (VacancyItem newSavedVacancy in newSavedVacancies)
            {
                // Inserting each at index 0 reverses their order: new items [A, B] end up as B, A
                // ahead of the rest.
                vacancyItems.Insert(0, newSavedVacancy);
            }

            return vacancyItems;
        }

        /// <summary>
        /// Permanent entries are read once before the loop, so each comparison uses the state from
        /// before this pass, not entries inserted during it.
        /// </summary>
        private async Task MoveSavedVacanciesFromTemporaryToNormalRepository()
        {
            List<TemporarySavedVacancyEntity> temporarySavedVacancies = await _temporarySavedVacanciesRepository.GetAllAsync();
            List<SavedVacancyEntity> savedVacancies = await _savedVacanciesRepository.GetAllAsync();

            foreach (TemporarySavedVacancyEntity temporarySavedVacancy in temporarySavedVacancies)
            {
                // Now is read again for each entry; an entry is promoted only when now is strictly
                // past its stamp, which already includes the undo window.
                long deleteTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

                if (deleteTime - temporarySavedVacancy.TimeStamp > 0)
                {
                    // The temporary entry is removed whether or not it replaces the permanent one,
                    // so an older temporary entry is simply dropped.
                    await _temporarySavedVacanciesRepository.DeleteAsync(temporarySavedVacancy.VacancyIdentifier);

                    SavedVacancyEntity savedVacancy = savedVacancies.FirstOrDefault(x => x.VacancyIdentifier == temporarySavedVacancy.VacancyIdentifier);
                    // An existing permanent entry is overwritten only when the temporary one is
                    // newer.
                    if (savedVacancy == null || temporarySavedVacancy.TimeStamp > savedVacancy.TimeStamp)
                    {
                        await _savedVacanciesRepository.InsertAsync(VacancyMapper.MapTemporarySavedVacancyEntityToSavedVacancyEntity(temporarySavedVacancy));
                    }
                }
            }
        }

        /// <summary>
        /// Returns UTC Unix milliseconds plus the optional window; a 2 s window adds 2000, and no
        /// window adds nothing.
        /// </summary>
        private long GetCurrentTimestamp(TimeSpan? undoWindow = null)
        {
            if (undoWindow == null)
            {
                undoWindow = TimeSpan.Zero;
            }

            return (DateTimeOffset.UtcNow + undoWindow.Value).ToUnixTimeMilliseconds();
        }
    }
}
