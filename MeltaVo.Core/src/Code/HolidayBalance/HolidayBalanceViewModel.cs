/*
 * Backs the holiday balance screen: it loads balances through the service, shows them in Items,
 * and toggles a refresh indicator and an empty view. Loading starts from Initialize and again from
 * the refresh command. Both routes go through GetHolidayBalance, whose success and failure
 * callbacks switch to the main thread before touching bound properties. ViewAppeared publishes the
 * screen title over the messenger on each appearance.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.HolidayBalance.Common;
using MeltaVo.Core.Code.HolidayBalance.Common.HolidayBalanceService;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Main.Messages;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.Code.HolidayBalance
{
    public class HolidayBalanceViewModel : BaseViewModel
    {
        private readonly IHolidayBalanceService _holidayBalanceService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly IMvxMessenger _messenger;
        
        private bool _isRefreshing;
        private bool _emptyViewEnabled;
        /// <summary>
        /// Evaluated on each access, so every published title uses the text service's current
        /// output.
        /// </summary>
        private string _headerTitle => TextService.Format(Messages.Messages.holidaybalance_title, TextType.Title);

        public string ImageResourceEmptyView => "holiday_balance_empty";
        public string EmptyViewText => TextService.Format(Messages.Messages.holidaybalance_noholidaybalances_message, TextType.Label);

        public static string AnalyticsComponentName = ScreenAnalytics.HolidayBalance;

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                _isRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing);
            }
        }

        public bool EmptyViewEnabled
        {
            get
            {
                return _emptyViewEnabled;
            }
            set 
            {
                _emptyViewEnabled = value;
                RaisePropertyChanged(() => EmptyViewEnabled);
            }
        }

        /// <summary>
        /// Expression-bodied, so each read builds a new command object.
        /// </summary>
        public IMvxAsyncCommand RefreshAsyncCommand => new MvxAsyncCommand(ExecuteRefreshCommandAsync);
        public IMvxAsyncCommand<bool> ExpansionChangedForItemCommand => new MvxAsyncCommand<bool>(ExecuteExpansionChangedForItemCommandAsync);
        public MvxObservableCollection<Common.HolidayBalance> Items { get; } = new MvxObservableCollection<Common.HolidayBalance>();

        public HolidayBalanceViewModel(IHolidayBalanceService holidayBalanceService,
            IServiceErrorHandlingService serviceErrorHandlingService,
            IMvxMessenger messenger)
        {
            _holidayBalanceService = holidayBalanceService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _messenger = messenger;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public override Task Initialize()
        {
            // Set before the fetch starts so the indicator is on from the beginning. Both
            // callbacks clear it.
            IsRefreshing = true;

            // To make sure we don't call refresh before the view is ready
            Task.Run(async () =>
            {
                await GetHolidayBalance();
            });

            return base.Initialize();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            _messenger.Publish(new MainViewModelChangeTitleMessage(this, _headerTitle));
        }

        private async Task GetHolidayBalance()
        {
            await _holidayBalanceService.GetHolidayBalanceAsync(OnSuccess, OnFailure);
        }

        private async Task OnSuccess(List<Common.HolidayBalance> items)
        {
            // Items and the flags are bound to the UI, so they are changed on the main thread.
            await InvokeOnMainThreadAsync(() =>
            {
                Items.ReplaceWith(items);

                IsRefreshing = false;
                // Zero balances enable the empty view, and any entries disable it.
                EmptyViewEnabled = Items?.Count <= 0;
            });
        }

        private async Task OnFailure(ServiceStatus serviceStatus)
        {
            // Only the refresh flag is cleared. Items and EmptyViewEnabled keep their earlier
            // values, so a list loaded before stays visible after a failed refresh.
            await InvokeOnMainThreadAsync(async () =>
            {
                IsRefreshing = false;
                // The operation name is passed to the error handler together with the status.
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, "GetHolidayBalanceAsync");
            });
        }

        /// <summary>
        /// Reuses the same load path, so the callbacks clear IsRefreshing when the refresh ends.
        /// </summary>
        private async Task ExecuteRefreshCommandAsync()
        {            
            await GetHolidayBalance();
        }


        private Task ExecuteExpansionChangedForItemCommandAsync(bool expanded)
        {
            return Task.CompletedTask;
        }
    }
}
