/*
 * Shows the user's saved vacancies and keeps the list in step with saves made elsewhere.
 * Initialize turns on the refresh indicator and asks the vacancy service for the saved list; the
 * service answers through a success or an error callback, which updates the collection, empty-view
 * text and indicator on the main thread. Each later appearance asks the saved-status service to
 * refresh the Saved flags, drops items no longer saved and prepends newly saved ones. Unsaving an
 * item removes it at once, shows an undo toast and hands deletion to the service with a
 * three-second undo window. Viewed items are reported to analytics at most once per item id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Enums;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Extensions;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Vacancies.Common;
using MeltaVo.Core.Code.Vacancies.Common.VacanciesService;
using MeltaVo.Core.Code.Vacancies.Common.VacanciesSavedVacanciesStatusService;
using MeltaVo.Core.Code.Vacancies.VacanciesDetail;
using MeltaVo.Core.Code.Vacancies.VacanciesTabBar;
using MeltaVo.Core.Code.Vacancies.VacanciesTabs;
using MeltaVo.Core.Messages;

namespace MeltaVo.Core.Code.Vacancies.VacanciesSavedVacancies;

public class VacanciesSavedVacanciesViewModel : BaseViewModel
{
    private readonly IVacancyService _vacancyService;
    private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
    private readonly IMvxJsonConverter _jsonConverter;
    private readonly ISavedVacanciesStatusService _savedVacanciesStatusService;
    private readonly IMvxMessenger _messenger;

    public static string AnalyticsComponentName => ScreenAnalytics.VacanciesSavedVacancies;

    private string _noVacanciesEmptyViewText => TextService.Format(Messages.Messages.vacancies_savedvacancies_emptyview_explanation_label, TextType.Label);
    private string _undoToastText => TextService.Format(Messages.Messages.vacancies_savedvacancies_undotoast_label, TextType.Label);
    private string _undoToastActionText => TextService.Format(Messages.Messages.actions_undo_action, TextType.Action);

    public string ScreenTitle => TextService.Format(Messages.Messages.vacancies_savedvacancies_title, TextType.Title);
    public string EmptyViewButtonText => TextService.Format(Messages.Messages.vacancies_savedvacancies_emptyview_button_text, TextType.Default);

    /// <summary>
    /// Each command property is expression-bodied, so every read creates a new command instance.
    /// </summary>
    public IMvxAsyncCommand<VacancyItem> VacancySavedCommand => new MvxAsyncCommand<VacancyItem>(ExecuteVacancySavedCommandAsync);
    public IMvxAsyncCommand<IList> VacancyItemsViewedCommand => new MvxAsyncCommand<IList>(ExecuteVacancyItemsViewedCommand);
    public IMvxAsyncCommand LoadDataCommand => new MvxAsyncCommand(ExecuteLoadDataCommandAsync);
    public IMvxAsyncCommand RefreshAsyncCommand => new MvxAsyncCommand(ExecuteRefreshCommandAsync);
    public IMvxAsyncCommand<VacancyItem> VacancyItemClickCommand => new MvxAsyncCommand<VacancyItem>(ExecuteVacancyItemClickCommandAsync);
    public IMvxAsyncCommand EmptyViewClickedCommand => new MvxAsyncCommand(ExecuteEmptyViewClickedCommandAsync);

    private bool _enableEmptyView;
    public bool EnableEmptyView
    {
        get => _enableEmptyView;
        set
        {
            _enableEmptyView = value;
            RaisePropertyChanged(() => EnableEmptyView);
        }
    }

    private string _emptyViewMessageText;
    public string EmptyViewMessageText
    {
        get => _emptyViewMessageText;
        private set => SetProperty(ref _emptyViewMessageText, value);
    }

    private bool _isRefreshing;
    public bool IsRefreshing
    {
        get => _isRefreshing;
        set
        {
            _isRefreshing = value;
            RaisePropertyChanged(() => IsRefreshing);
        }
    }

    public MvxObservableCollection<VacancyItem> VacancyItems { get; } = new();
    /// <summary>
    /// Ids already sent to analytics; entries are only added, never removed, so an id is reported
    /// once for the life of this view model.
    /// </summary>
    private readonly List<string> _viewedVacancies = new();

    public VacanciesSavedVacanciesViewModel(IVacancyService vacancyService,
        IServiceErrorHandlingService serviceErrorHandlingService,
        IMvxJsonConverter jsonConverter,
        ISavedVacanciesStatusService savedVacanciesStatusService,
        IMvxMessenger messenger)
    {
        _vacancyService = vacancyService;
        _serviceErrorHandlingService = serviceErrorHandlingService;
        _jsonConverter = jsonConverter;
        _savedVacanciesStatusService = savedVacanciesStatusService;
        _messenger = messenger;
    }

    public override string GetAnalyticsComponentName() => AnalyticsComponentName;

    public override async Task Initialize()
    {
        await base.Initialize();
        // Set before loading so the indicator shows; both service callbacks set it back to false.
        IsRefreshing = true;
        await ExecuteLoadDataCommandAsync();
    }

    /// <summary>
    /// True until the first appearance, which skips the sync because Initialize has just loaded
    /// fresh data.
    /// </summary>
    private bool _initializing = true;
    public override void ViewAppeared()
    {
        base.ViewAppeared();

        if (_initializing)
        {
            _initializing = false;
        }
        else
        {
            InvokeOnMainThread(() =>
            {
                // Flags must be refreshed before filtering, so items unsaved on another screen now
                // have Saved false and are removed below.
                _savedVacanciesStatusService.UpdateSavedStatusForVacancies(VacancyItems);

                // ToList copies the matches first, because removing items while enumerating the
                // same collection would throw.
                var vacanciesToRemove = VacancyItems.Where(x => x.Saved == false).ToList();

                foreach (var vacancy in vacanciesToRemove)
                {
                    VacancyItems.Remove(vacancy);
                }

                var newVacancies = _savedVacanciesStatusService.GetNewSavedVacancies(VacancyItems);

                foreach (var vacancy in newVacancies)
                {
                    // Inserting each at index 0 reverses the returned order: new items [A, B] end
                    // up as B, A, followed by the existing items.
                    VacancyItems.Insert(0, vacancy);
                }
            });
        }
    }

    private async Task LoadDataAsync()
    {
        // The service delivers the result by invoking one of the two callbacks rather than by
        // returning it.
        await _vacancyService.GetSavedVacanciesAsync(OnGetMyApplicationsSuccess, OnGetMyApplicationsError);
    }

    private async Task ExecuteLoadDataCommandAsync()
    {
        await LoadDataAsync();
    }

    private async Task ExecuteRefreshCommandAsync()
    {
        await LoadDataAsync();
    }

    private async Task ExecuteVacancySavedCommandAsync(VacancyItem vacancyItem)
    {
        // The Saved flag picks the branch: true re-adds the vacancy through the service, false
        // runs the remove-with-undo path.
        if (vacancyItem.Saved)
        {
            await _vacancyService.AddSavedVacancyAsync(vacancyItem);
        }
        else
        {
            // Looking for the vacancy index in the recyclerview
            var listIndex = 0;
            // The position is found by Id and captured so the undo callback can put the item back
            // where it was.
            for (int i = 0; i < VacancyItems.Count; i++)
            {
                if (vacancyItem.Id == VacancyItems[i].Id)
                {
                    listIndex = i;
                    break;
                }
            }

            await AppToastService.ShowToastWithAction(_undoToastText, _undoToastActionText,
                () => UndoDeleteVacancy(vacancyItem, listIndex),
                AnalyticsComponentName);

            // The bounds check stops RemoveAt from throwing if the list changed while the toast
            // call was awaited.
            if (listIndex >= 0 && listIndex < VacancyItems.Count)
            {
                VacancyItems.RemoveAt(listIndex);
            }

            // Deletion goes through the service with a three-second window, during which the
            // toast's undo can restore the item.
            await _vacancyService.DeleteSavedVacancyWithUndoAsync(vacancyItem, TimeSpan.FromSeconds(3));
        }
    }

    private Task UndoDeleteVacancy(VacancyItem vacancyItem, int listIndex)
    {
        // If the item is already back in the list, for example after being prepended by
        // ViewAppeared, nothing is done, so no duplicate is inserted.
        if (VacancyItems.Any(x => x.Id == vacancyItem.Id))
        {
            return Task.CompletedTask;
        }

        vacancyItem.Saved = true;
        // The service call is started without being awaited, so the list is restored at once and
        // this callback returns immediately.
        Task.Run(async () => { await _vacancyService.UndoDeleteSavedVacancyAsync(vacancyItem); });

        // The check uses <= because Insert at Count appends. Example: the item was fifth of five;
        // after removal Count is 4, and index 4 is still valid.
        if (listIndex >= 0 && listIndex <= VacancyItems.Count)
        {
            // Insert the vacancy back into the saved vacancies list
            VacancyItems.Insert(listIndex, vacancyItem);
        }

        return Task.CompletedTask;
    }

    private async Task ExecuteEmptyViewClickedCommandAsync()
    {
        // Asks the tab bar to switch to the results tab on its next appearance, then closes this
        // screen so that appearance happens.
        _messenger?.Publish(new VacanciesTabBarNavigateMessage(this, typeof(VacanciesResultSubViewModel)));
        await NavigationService.Close(this);
    }

    private async Task ExecuteVacancyItemClickCommandAsync(VacancyItem item)
    {
        // The item is passed whole as JSON, with ShouldLoadVacancy false.
        var jsonData = _jsonConverter.SerializeObject(item);
        var navigationParameter = new VacanciesDetailNavigationParameter
        {
            NavigationInfo = jsonData,
            ShouldLoadVacancy = false
        };
        await NavigationService.Navigate<VacanciesDetailViewModel, VacanciesDetailNavigationParameter>(navigationParameter);
    }

    private async Task OnGetMyApplicationsSuccess(List<VacancyItem> vacancyItems)
    {
        // The collection and the bound properties change together on the main thread, because the
        // UI observes them.
        await InvokeOnMainThreadAsync(() =>
        {
            EmptyViewMessageText = _noVacanciesEmptyViewText;
            VacancyItems.ReplaceWith(vacancyItems);
            EnableEmptyView = true;
            IsRefreshing = false;
        });
    }

    private async Task OnGetMyApplicationsError(Services.ServiceStatus serviceStatus)
    {
        await InvokeOnMainThreadAsync(async () =>
        {
            await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_vacancyService.GetSavedVacanciesAsync));
            IsRefreshing = false;
        });
        // The error message replaces the empty-view text, so the empty view explains the failure
        // instead of showing the no-vacancies text.
        EmptyViewMessageText = _serviceErrorHandlingService.GetMessageForServiceError(serviceStatus);
        EnableEmptyView = true;
    }

    private Task ExecuteVacancyItemsViewedCommand(IList vacancyItems)
    {
        // A null or empty batch returns without sending anything.
        if (vacancyItems == null || vacancyItems.Count < 1)
        {
            return Task.CompletedTask;
        }

        var items = new List<Dictionary<string, object>>();

        foreach (var item in vacancyItems)
        {
            // Entries that are not VacancyItem are skipped.
            if (item is VacancyItem vacancyItem)
            {
                if (!_viewedVacancies.Contains(vacancyItem.Id))
                {
                    _viewedVacancies.Add(vacancyItem.Id);
                    items.Add(vacancyItem.GetEcommmerceForVacancy());
                }
            }
        }

        // The event is sent only if the batch held at least one id not reported before. The list
        // id is the title with spaces turned into underscores, for example "a b" becomes "a_b".
        if (items.Count > 0)
        {
            SendAnalytics(AnalyticsEvents.event_view_item_list, new Dictionary<string, object>
            {
                { AnalyticsEvents.parameter_item_list_id, Messages.Messages.vacancies_savedvacancies_title.Replace(" ", "_") },
                { AnalyticsEvents.parameter_item_list_name, Messages.Messages.vacancies_savedvacancies_title },
                { AnalyticsEvents.parameter_items, items }
            });
        }

        return Task.CompletedTask;
    }
}
