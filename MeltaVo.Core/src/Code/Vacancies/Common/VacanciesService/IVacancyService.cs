using MeltaVo.Core.Model;
using MeltaVo.Core.Model.Vacancies;
using MeltaVo.Core.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Vacancies.Common.VacanciesService;
/// <summary>
/// Like the shifts service, most calls report results through success and failure callbacks rather
/// than return values.
/// </summary>
public interface IVacancyService
{
    /// <summary>
    /// Retrieves search facets for the vacancy search
    /// </summary>
    Task GetSearchFacetsAsync(Func<List<SearchFacet>, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync);

    /// <summary>
    /// Finds a geolocation based on a partial city name or postal code
    /// </summary>
    /// <param name="searchValue">Partial city name or postal code</param>
    /// <returns>List of GeoLocations</returns>
    Task<VacancyLocationResult> FindCitiesAsync(string searchValue);

    /// <summary>
    /// Performs a vacancy search
    /// </summary>
    /// <param name="search">Search model with all search parameters</param>
    Task SearchVacanciesAsync(VacancySearch search, Func<VacancySearchResult, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync);

    /// <summary>
    /// Converts a queryString to a valid vacancy search
    /// </summary>
    Task ConvertQueryStringAsync(string queryString, Func<VacancySearch, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync);

    /// <summary>
    /// Retrieves related vacancies
    /// </summary>
    Task GetRelatedVacanciesAsync(string vacancyId, Func<VacancySearchResult, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync);

    /// <summary>
    /// Retrieves personalized vacancies for the specified screen
    /// </summary>
    /// <param name="screen">Specified screen</param>
    /// <param name="currentPersonalizedType">Current personalized type of the screen</param>
    /// <param name="currentVacancyId">Current vacancy of the screen</param>
    Task GetPersonalizedVacanciesAsync(ScreenType screen, PersonalizedVacancyType currentPersonalizedType, string currentVacancyId, GeoLocation geoLocation, Func<PersonalizedVacancySection, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync);

    /// <summary>
    /// Retrieves the vacancy with the specified identifier
    /// </summary>
    Task GetVacancyByIdentifierAsync(string id, Func<VacancyItem, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync);

    /// <summary>
    /// Retrieves the apply url for the vacancy with the specified identifier and tags
    /// </summary>
    Task GetVacancyApplyUrlAsync(string id, Dictionary<string,string> utmTags, Func<VacancyApplyInfo, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync);

    /// <summary>
    /// Retrieves the available apply options for the vacancy with the specified identifier
    /// </summary>
    Task GetVacancyApplyOptionsAsync(string id, Func<VacancyApplyOptions, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync);

    /// <summary>
    /// Indicates if the user is able to apply to the specified vacancy
    /// </summary>
    Task GetVacancyCanApplyAsync(string id, Func<VacancyCanApply, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync);

    /// <summary>
    /// Applies to a vacancy directly via the app with a small application form instead of redirecting the user to the website and apply via the web page
    /// </summary>
    Task DirectApplyAsync(string id, string email, string phoneNumber, string motivation, Func<DirectApplyResultType, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync);

    /// <summary>
    /// Retrieves an overview of the applications for the user's vacancies
    /// </summary>
    Task GetMyApplicationsAsync(Func<List<JobApplication>, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync);

    /// <summary>
    /// Retrieves the user's saved vacancies
    /// </summary>
    Task GetSavedVacanciesAsync(Func<List<VacancyItem>, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync);

    /// <summary>
    /// Saves the specified vacancy
    /// </summary>
    Task AddSavedVacancyAsync(VacancyItem vacancyItem);

    /// <summary>
    /// Adds the specified vacancy to viewed vacancies
    /// </summary>
    Task AddViewedVacancyAsync(VacancyItem vacancyItem);

    /// <summary>
    /// Removes a saved vacancy
    /// </summary>
    Task DeleteSavedVacancyAsync(VacancyItem vacancyItem);

    /// <summary>
    /// Removes a saved vacancy
    /// </summary>
    Task DeleteSavedVacancyWithUndoAsync(VacancyItem vacancyItem, TimeSpan undoWindow);

    /// <summary>
    /// Undo the remove of a saved vacancy
    /// </summary>
    Task UndoDeleteSavedVacancyAsync(VacancyItem vacancyItem);
}
