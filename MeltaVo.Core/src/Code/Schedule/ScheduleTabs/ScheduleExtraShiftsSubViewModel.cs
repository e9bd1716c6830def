/*
 * Shows a list of extra shifts in a tab and loads them through the shifts service each time the
 * tab appears, unless state was just restored from a bundle. Results come back through success and
 * error callbacks. These clear IsLoading, then replace or clear the observable collection on the
 * main thread, and the success path also sets the empty-view flag. A timer command and bundle
 * restore both remove expired shifts, and clicking an item navigates to its detail view model.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Schedule.Common;
using MeltaVo.Core.Code.Schedule.Common.ShiftsService;
using MeltaVo.Core.Code.Schedule.ExtraShiftDetail;
using MeltaVo.Core.Services;
using MileFen.Core.Common.Models;
using MileFen.Core.Utils;
using MvvmCross.Commands;

namespace MeltaVo.Core.Code.Schedule.ScheduleTabs
{
    public class ScheduleExtraShiftsSubViewModel : BaseTabViewModel
    {
        #region Fields

        private readonly IShiftsService _shiftsService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        /// <summary>
        /// Set by ReloadFromBundle and consumed by the next TabAppeared, so restored items are not
        /// overwritten by an immediate reload.
        /// </summary>
        private bool _isRestored;
        private bool _emptyViewEnabled;
        private bool _isLoading;

        #endregion

        #region Properties

        public static string AnalyticsComponentName => ScreenAnalytics.ExtraShifts;

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public string NoResultMessage => TextService.Format(Messages.Messages.shift_extrashift_noresult_label, TextType.Label);

        /// <summary>
        /// Each read of these command properties builds a new command instance.
        /// </summary>
        public IMvxAsyncCommand RefreshAsyncCommand => new MvxAsyncCommand(LoadExtraShiftDataAsync);

        public IMvxAsyncCommand<ExtraShift> ItemClickCommand => new MvxAsyncCommand<ExtraShift>(ExtraShiftItemClickedAsync);

        /// <summary>
        /// Each execution runs FilterExpiredExtraShifts, which drops items whose IsExpired has
        /// become true since the last load or filter.
        /// </summary>
        public IMvxAsyncCommand TimerElapsedCommand => MvxUtils.CreateAsyncCommand(FilterExpiredExtraShifts);

        public bool EmptyViewEnabled
        {
            get => _emptyViewEnabled;
            set
            {
                _emptyViewEnabled = value;
                RaisePropertyChanged(() => EmptyViewEnabled);
            }
        }

        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }

            set
            {
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        public string EmptyViewImageResource => (string)new OpcoOverrideString(
            "schedule_overview_empty",
            string.Empty,
            "schedule_overview_empty"
        );

        public MvxObservableCollection<ExtraShift> ExtraShiftItems { get; } = new MvxObservableCollection<ExtraShift>();

        #endregion

        #region Constructor

        public ScheduleExtraShiftsSubViewModel(IShiftsService shiftsService, IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _shiftsService = shiftsService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        #endregion

        #region ViewModelLifeCycle

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            SaveStateToBundle(bundle, nameof(ExtraShiftItems), ExtraShiftItems);
            IsLoading = false;
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            // Must be set before the tab appears, so the first appearance after a restore skips
            // the service call.
            _isRestored = true;
            this.ReloadFromBundle(state, nameof(ExtraShiftItems), ExtraShiftItems);
            // Saved items may have expired while the state was stored, so they are filtered right
            // after restore.
            FilterExpiredExtraShifts();
        }

        #endregion

        #region ITabViewModel

        public override void TabAppeared()
        {
            base.TabAppeared();

            // One-shot flag: it is reset here so every later appearance reloads from the service.
            if (_isRestored)
            {
                _isRestored = false;
                return;
            }

            // The load runs on a thread-pool task and is not awaited, which is why the callbacks
            // marshal collection updates back to the main thread.
            _ = Task.Run(async () =>
            {
                await LoadExtraShiftDataAsync();
            });
        }

        #endregion

        #region Private Methods

        private void FilterExpiredExtraShifts()
        {
            if (ExtraShiftItems != null)
            {
                InvokeOnMainThread(() =>
                {
                    List<ExtraShift> nonExpiredList = ExtraShiftItems.Where(x => !x.IsExpired).ToList();
                    // The collection is replaced only when something expired, so no change
                    // notifications fire otherwise; for example, 5 items with 2 expired become 3.
                    if (nonExpiredList.Count != ExtraShiftItems.Count)
                    {
                        ExtraShiftItems.ReplaceWith(nonExpiredList);
                        // Since expired items were just removed, this is true when no items
                        // remain; it is not recomputed when nothing was removed.
                        EmptyViewEnabled = !(ExtraShiftItems?.Count > 0) || ExtraShiftItems.All(x => x.IsExpired);
                    }
                });
            }
        }

        private async Task ExtraShiftItemClickedAsync(ExtraShift item)
        {
            _ = await NavigationService.Navigate<ExtraShiftDetailViewModel, ExtraShift>(item);
        }

        private async Task LoadExtraShiftDataAsync()
        {
            IsLoading = true;
            await _shiftsService.GetExtraShiftsAsync(OnGetExtraShiftsSuccess, OnGetExtraShiftsError);
        }

        private Task OnGetExtraShiftsSuccess(List<ExtraShift> extraShifts)
        {
            // If the list is null, only the loading flag changes, and the existing items and
            // empty-view state stay as they were.
            IsLoading = false;
            if (extraShifts != null)
            {
                InvokeOnMainThread(() =>
                {
                    ExtraShiftItems.ReplaceWith(extraShifts);
                    // Expired items are kept here and removed only by the next filter, so 3 items
                    // that are all expired still enable the empty view while staying in the
                    // collection.
                    EmptyViewEnabled = !(ExtraShiftItems?.Count > 0) || ExtraShiftItems.All(x => x.IsExpired);
                });
            }
            return Task.CompletedTask;
        }

        private Task OnGetExtraShiftsError(ServiceStatus status)
        {
            IsLoading = false;
            InvokeOnMainThread(() =>
            {
                _serviceErrorHandlingService.HandleErrorServiceResponse(status, nameof(_shiftsService.GetExtraShiftsAsync));
                // The list is emptied on error, but EmptyViewEnabled keeps its previous value.
                ExtraShiftItems.Clear();
            });
            return Task.CompletedTask;
        }

        #endregion

    }
}
