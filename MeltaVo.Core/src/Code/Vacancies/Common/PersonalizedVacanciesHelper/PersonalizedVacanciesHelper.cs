using Microsoft.Maui.ApplicationModel;
using MvvmCross.ViewModels;
using MileFen.Core.Enums;
using MeltaVo.Core.Code.Common.Extensions;
using MeltaVo.Core.Code.Common.Services.Location;
using MeltaVo.Core.Code.Common.Services.Location.Model;
using MeltaVo.Core.Code.Common.Services.Permissions;
using MeltaVo.Core.Code.Common.Services.Permissions.Model;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Services.Toast;
using MeltaVo.Core.Code.Unlock;
using MeltaVo.Core.Code.Vacancies.Common.VacanciesSavedVacanciesStatusService;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Vacancies;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Vacancies.Common.VacanciesService;

namespace MeltaVo.Core.Code.Vacancies.Common.PersonalizedVacanciesHelper
{
    public class PersonalizedVacanciesHelper
    {
        #region Services

        private readonly IVacancyService _vacancyService;
        private readonly IAppToastService _appToastService;
        private readonly ITextService _textService;
        private readonly IAnalyticsService _analyticsService;
        private readonly ISavedVacanciesStatusService _savedVacanciesStatusService;
        private readonly IUserSettingService _userSettingService;
        private readonly IPermissionsService _permissionsService;
        private readonly ILocationService _locationService;

        #endregion

        #region Private properties

        private readonly ScreenType _screen;
        private readonly MvxObservableCollection<PersonalizedVacancySection> _sections;
        private bool _hasLoadedPersonalizedVacanciesBefore;
        private bool _hasFullyCompletedLoading;
        private readonly Func<ServiceStatus, Task> _onFailureAsync;
        private readonly string _viewModelAnalyticsComponentName;
        private readonly string _undoToastText;
        private readonly string _undoToastActionText;
        private readonly string? _locationPermissionTitleText;
        private readonly string? _locationPermissionMessagetext;
        private readonly string? _locationPermissionButtonText;
        private CancellationTokenSource? _cancellationTokenSource;

        private PersonalizedVacancySection? _savedSection;
        private int _savedSectionIndex;
        private GeoLocation? _geoLocation;
        #endregion

        #region Public methods

        public PersonalizedVacanciesHelper(ScreenType screen, MvxObservableCollection<PersonalizedVacancySection> resultItems, Func<ServiceStatus, Task> onFailureAsync, string viewModelAnalyticsComponentName)
        {
            _vacancyService = DependencyUtils.Resolve<IVacancyService>();
            _appToastService = DependencyUtils.Resolve<IAppToastService>();
            _textService = DependencyUtils.Resolve<ITextService>();
            _analyticsService = DependencyUtils.Resolve<IAnalyticsService>();
            _savedVacanciesStatusService = DependencyUtils.Resolve<ISavedVacanciesStatusService>();
            _userSettingService = DependencyUtils.Resolve<IUserSettingService>();
            _permissionsService = DependencyUtils.Resolve<IPermissionsService>();
            _locationService = DependencyUtils.Resolve<ILocationService>();

            _screen = screen;
            _sections = resultItems;
            _onFailureAsync = onFailureAsync;
            _viewModelAnalyticsComponentName = viewModelAnalyticsComponentName;
            _undoToastText = _textService.Format(Messages.Messages.vacancies_personalized_undotoast_label, TextType.Label);
            _undoToastActionText = _textService.Format(Messages.Messages.actions_undo_action, TextType.Action);
            _locationPermissionTitleText = _textService.Format(Messages.Messages.vacancies_personalized_dialog_location_permission_title, TextType.Default);
            _locationPermissionMessagetext = string.Format(_textService.Format(Messages.Messages.vacancies_personalized_dialog_location_permission_body, TextType.Default), _textService.Format(Messages.Messages.main_app_name, TextType.Default));
            _locationPermissionButtonText = _textService.Format(Messages.Messages.vacancies_personalized_dialog_location_permission_button_accept_action, TextType.Default);
        }

        public async Task GetAllPersonalizedVacanciesAsync(CancellationTokenSource cancellationTokenSource, bool hasLoadedPersonalizedVacanciesBefore, Func<PersonalizedVacancySection, Task>? onSearchSuccess = null, string? currentVacancyId = null)
        {
            if (_cancellationTokenSource != null)
            {
                _cancellationTokenSource.Cancel();
            }

            _cancellationTokenSource = cancellationTokenSource;
            var token = _cancellationTokenSource.Token;

            _hasLoadedPersonalizedVacanciesBefore = hasLoadedPersonalizedVacanciesBefore;

            if (!_hasFullyCompletedLoading && !_sections.Any(x => x.IsLoading))
            {
                await MainThread.InvokeOnMainThreadAsync(() =>
                {
                    _sections.Add(new PersonalizedVacancySection { IsLoading = true });
                });
                await Task.Delay(TimeSpan.FromSeconds(0.5)); // for better UX (ui sitll loading is shown)
            }

            //Check and ask for location permission here to avoid issues with the first api call
            LocationServiceResult? location = await RequestLocationPermissionWhenNotGrantedYet();
            if (location?.Address != null)
            {
                _geoLocation = new GeoLocation
                {
                    Latitude = location.Address.Latitude,
                    Longitude = location.Address.Longitude
                };
            }

            var personalizedVacancyType = PersonalizedVacancyType.Unknown;
            if (!_hasFullyCompletedLoading && _hasLoadedPersonalizedVacanciesBefore)
                personalizedVacancyType = _sections.LastOrDefault(x => !x.IsLoading)?.PersonalizedVacancyType ?? PersonalizedVacancyType.Unknown;
            else if (_hasFullyCompletedLoading && _hasLoadedPersonalizedVacanciesBefore)
            {
                await SyncVisibleDataWithLocalStates();
            }

            await _vacancyService.GetPersonalizedVacanciesAsync(_screen, personalizedVacancyType, currentVacancyId, _geoLocation,
                           (PersonalizedVacancySection result) => OnSearchSuccessAsync(result, onSearchSuccess, token), (ServiceStatus status) => OnSearchErrorAsync(status, token));
        }

        public Task SyncVisibleDataWithLocalStates()
        {
            if (_hasFullyCompletedLoading)
            {
                UpdateVacanciesWithLatestSavedStatus();
                InsertOrRemoveSavedSection();
                UpdateSavedStateForVacancyItemsInOtherSections();
            }
            return Task.CompletedTask;
        }

        public async Task SaveVacancyAsync(PersonalizedVacancyItemActionParameter parameter)
        {
            if (parameter == null
          || parameter.Item == null)
            {
                return;
            }

            if (parameter.Item.Saved)
            {
                await _vacancyService.AddSavedVacancyAsync(parameter.Item);
                _analyticsService.SendEvent(AnalyticsEvents.event_add_to_wishlist, parameter.Item.GetEcommmerceForVacancy());
            }
            else
            {
                await _vacancyService.DeleteSavedVacancyAsync(parameter.Item);
                _analyticsService.SendEvent(AnalyticsEvents.event_remove_from_wishlist, parameter.Item.GetEcommmerceForVacancy());
            }

            //We no saved section available. Only items in other sections need to be tagged.
            if (_savedSection == null)
            {
                return;
            }

            // In the case of "remove save" we shave the index of the item to restore the item in the same position
            if (!parameter.Item.Saved && parameter.VacancyType == PersonalizedVacancyType.Saved)
            {
                var index = _savedSection.Items.ToList().FindIndex(x => x.Id == parameter.Item.Id);

                await _appToastService.ShowToastWithAction(_undoToastText, _undoToastActionText,
                    async () => await UndoDeleteVacancy(parameter, index), _viewModelAnalyticsComponentName,
                    ToastState.Info, ToastDuration.Default);
            }

            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                var savedVacancy = _savedSection.Items.FirstOrDefault(x => x.Id == parameter.Item.Id);

                if (savedVacancy == null && parameter.Item.Saved)
                {
                    _savedSection.Items.Insert(0, parameter.Item);
                }
                else if (savedVacancy != null && !parameter.Item.Saved)
                {
                    _savedSection.Items.Remove(savedVacancy);
                }

                InsertOrRemoveSavedSection();
                UpdateSavedStateForVacancyItemsInOtherSections();
            });
        }
        #endregion

        #region Private methods
        private async Task<LocationServiceResult?> RequestLocationPermissionWhenNotGrantedYet()
        {
            PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
            if (status == PermissionStatus.Granted)
            {
                LocationServiceResult? serviceResult = await _locationService.GetAddressAsync();
                return serviceResult;
            }

            //If the user has had at least one previous possibility of checking the address, no new dialog is shown
            if (_hasLoadedPersonalizedVacanciesBefore)
            {
                return null;
            }

            var userSetting = GetUserSettingsForScreen();
            var existingUserSetting = await _userSettingService.GetAsync(userSetting);

            if (string.IsNullOrEmpty(existingUserSetting))
            {
                await _userSettingService.SetAsync(userSetting, true.ToString());
                AppPermissionStatus? permissionResult = await _permissionsService.RequestPermissionAsync(AppPermission.LocationWhenInUse,
                    _locationPermissionTitleText,
                    _locationPermissionMessagetext,
                    _locationPermissionButtonText);
                if (permissionResult == AppPermissionStatus.Granted)
                {
                    LocationServiceResult? serviceResult = await _locationService.GetAddressAsync();
                    return serviceResult;
                }
            }
            return null;
        }

        private UserSettings GetUserSettingsForScreen()
        {
            return _screen switch
            {
                ScreenType.JobsForYou => UserSettings.LocationPermissionRequestedForJobsForYou,
                ScreenType.ThankYouPage => UserSettings.LocationPermissionForThankYou,
                ScreenType.ExpiredVacancyDetail => UserSettings.LocationPermissionRequestedForExpiredVacancy,
                ScreenType.VacancyDetail => UserSettings.LocationPermissionRequestedForNoVacancyData,
                _ => UserSettings.LocationPermissionRequestedForJobsForYou
            };
        }

        private async Task UndoDeleteVacancy(PersonalizedVacancyItemActionParameter parameter, int index)
        {
            // If personalized vacancymanager has saved the vacancy then do not undoDelete
            if (_savedSection != null && _savedSection.Items.Any(x => x.Id == parameter.Item.Id))
            {
                return;
            }

            parameter.Item.Saved = true;

            await _vacancyService.UndoDeleteSavedVacancyAsync(parameter.Item);

            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                if (_savedSection != null)
                {
                    if (index < 0)
                    {
                        index = 0;
                    }
                    _savedSection.Items.Insert(index, parameter.Item);
                    InsertOrRemoveSavedSection();
                }
                UpdateSavedStateForVacancyItemsInOtherSections();
            });
        }

        private void InsertOrRemoveSavedSection()
        {
            if (_savedSection == null)
            {
                return;
            }

            // Make sure this code is executed in the main thread
            MainThread.BeginInvokeOnMainThread(() =>
            {
                var emptyVacanciesSectionExists = _sections.Any(x => x.PersonalizedVacancyType == PersonalizedVacancyType.Saved);

                if (_savedSection.Items.Count == 0 && emptyVacanciesSectionExists)
                {
                    _sections.Remove(_savedSection);
                }
                else if (_savedSection.Items.Count > 0 && !emptyVacanciesSectionExists)
                {
                    _sections.Insert(_savedSectionIndex, _savedSection);
                }
            });
        }

        private void UpdateSavedStateForVacancyItemsInOtherSections()
        {
            if (_sections == null)
            {
                return;
            }

            foreach (var section in _sections)
            {
                if (section.PersonalizedVacancyType == PersonalizedVacancyType.Saved || section.Items == null)
                {
                    continue;
                }
                _savedVacanciesStatusService.UpdateSavedStatusForVacancies(section.Items);
            }
        }

        private async Task OnSearchSuccessAsync(PersonalizedVacancySection result, Func<PersonalizedVacancySection, Task>? onSearchSuccess, CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }
            if (result.PersonalizedVacancyType != PersonalizedVacancyType.Unknown)
            {
                if (result.Items.Count == 0 && result.PersonalizedVacancyType != PersonalizedVacancyType.Saved)
                {
                    return;
                }

                if (!_hasFullyCompletedLoading || !_hasLoadedPersonalizedVacanciesBefore)
                {
                    await MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            return;
                        }
                        var indexOfItemToUpdate = 0;

                        for (int i = _sections.Count - 1; i >= 0; i--)
                        {
                            if (_sections[i].IsLoading)
                            {
                                indexOfItemToUpdate = i;
                                break;
                            }
                        }

                        if (result.PersonalizedVacancyType == PersonalizedVacancyType.Saved)
                        {
                            _savedSection = result;
                            _savedSectionIndex = indexOfItemToUpdate;
                        }

                        if (result.Items.Count > 0)
                        {
                            if (_sections.Count > indexOfItemToUpdate)
                            {
                                _sections[indexOfItemToUpdate] = result;
                            }
                            else
                            {
                                _sections.Add(result);
                            }
                            if (result.HasMore)
                            {
                                _sections.Add(new PersonalizedVacancySection { IsLoading = true });
                            }
                        }
                        else
                        {
                            if (!result.HasMore)
                            {
                                _sections.RemoveAt(indexOfItemToUpdate);
                            }
                        }

                        if (onSearchSuccess != null)
                        {
                            await onSearchSuccess(result);
                        }
                    });
                }
                else
                {
                    // We merge the result with the existing data (aka., we only update the collections with the differences,
                    await MainThread.InvokeOnMainThreadAsync(async () =>
                    { if (cancellationToken.IsCancellationRequested)
                        {
                            return;
                        }
                        HandleDifferencesWithSections(result);

                        if (onSearchSuccess != null)
                        {
                            await onSearchSuccess(result);
                        }
                    });
                }
            }

            if (result.HasMore && !cancellationToken.IsCancellationRequested)
            {
                await _vacancyService.GetPersonalizedVacanciesAsync(_screen, result.PersonalizedVacancyType, null, _geoLocation,
                                    (PersonalizedVacancySection x) => OnSearchSuccessAsync(x, onSearchSuccess, cancellationToken), (ServiceStatus status) => OnSearchErrorAsync(status, cancellationToken));
            }
            else
            { //End-of-loading-process
                RemoveLoadingItems();
                _hasFullyCompletedLoading = true;
                SendAnalyticsForFinishedLoading(_sections);
            }
        }

        private void SendAnalyticsForFinishedLoading(MvxObservableCollection<PersonalizedVacancySection>? sections)
        {
#if !DEBUG
            try
            {
                var sectionTypes = string.Empty;
                if (sections != null)
                {
                    foreach (var section in sections)
                    {
                        sectionTypes += section.PersonalizedVacancyType.ToString().ToLower() + " ";
                    }
                }
            }
            catch (Exception) { }
#endif
        }

        private async Task OnSearchErrorAsync(ServiceStatus status, CancellationToken cancellationToken)
        {
            RemoveLoadingItems();
            _hasFullyCompletedLoading = true;
            SendAnalyticsForFinishedLoading(_sections);

            if (!cancellationToken.IsCancellationRequested)
            {
                await _onFailureAsync(status);
            }
        }

        // When the PersonalizedVacanciesHelper is reused (e.g., the one in Jobs For You),
        // and the user taps on a vacancy item, the tap action is executed for a period in the background (calls to api, navigate)
        // If the user sets the vacancy as saved, the saved status is correctly stored (in the database)
        // However, when the user returns to the view with the personalized sections, the saved status needs to be updated anyway,
        // since personalized search updated the database and updating the "Saved" status of the vacancy during the api call in GetAllPersoanlizedVacanciesAsync - OnSearchSuccessAsync
        private void UpdateVacanciesWithLatestSavedStatus()
        {
            if (_savedSection != null)
            {
                _savedVacanciesStatusService.UpdateSavedStatusForVacancies(_savedSection.Items);

                // We handle here the difference in the saved vacancies
                List<VacancyItem> deleted = _savedSection.Items.Where(x => x.Saved == false).ToList();
                foreach (VacancyItem vacancy in deleted)
                {
                    _savedSection.Items.Remove(vacancy);
                }

                // We handle here the new Saved vacancies that are not in the saved list
                List<VacancyItem> newVacancies = _savedVacanciesStatusService.GetNewSavedVacancies(_savedSection.Items);
                foreach (VacancyItem vacancy in newVacancies)
                {
                    _savedSection.Items.Insert(0,vacancy);
                }
            }
            UpdateSavedStateForVacancyItemsInOtherSections();
        }

        // This is called when navigating from the detail or the thankYou page to the view with the personalized vacancy sections
        // There may be differences between the retrieved vacancies in the visible dataset and the ones retrieved from the personalized search
        private void HandleDifferencesWithSections(PersonalizedVacancySection section)
        {
            if (!_hasLoadedPersonalizedVacanciesBefore)
            {
                return;
            }
            var existingSection = _sections.FirstOrDefault(x => x.PersonalizedVacancyType == section.PersonalizedVacancyType);

            if (existingSection != null)
            {
                // First, we handle the difference
                // If the data has changes from the persoanlized search, we update the vacancy
                // If the vacancy does not exists anymore, we remove it
                foreach (var vacancy in existingSection.Items.Reverse())
                {
                    if (!section.Items.Any(x => x.Id == vacancy.Id))
                    {
                        existingSection.Items.Remove(vacancy);
                    }
                }

                foreach (var vacancy in section.Items)
                {
                    if (!existingSection.Items.Any(x => x.Id == vacancy.Id))
                    {
                        existingSection.Items.Insert(0, vacancy);
                    }
                }
            }
            // We are handling a case when the user saves a vacancy for the first time since the user did not save any vacancy before.
            else
            {
                if (section.Items.Count > 0)
                {
                    if (section.PersonalizedVacancyType == PersonalizedVacancyType.Saved)
                    {
                        _savedSection = section;
                        if (_savedSectionIndex == -1)
                        {
                            _savedSectionIndex = _sections.Count - 1;
                        }
                        _sections.Insert(Math.Clamp(_savedSectionIndex, 0, _sections.Count), _savedSection);
                        InsertOrRemoveSavedSection();
                    }
                    else
                    {
                        _sections.Add(section);
                    }
                }
            }
        }

        private void RemoveLoadingItems()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Remove the last item when it is a loading item
                foreach (var item in _sections.Reverse())
                {
                    if (item.IsLoading)
                    {
                        _sections.Remove(item);
                    }
                    break;
                }
            });
        }
        #endregion
    }
}
