/*
 * Handles one availability week. It is built from any date, storing the Monday that starts its
 * week plus the week number and year. The constructor subscribes to
 * PresentAndRefreshAvailabilityWeekMessage and re-raises every such message as
 * OnReceiveRefreshMessage until Dispose ends the subscription. Data comes from
 * IAvailabilityService, either the cached week or a refresh driven by caller callbacks. On a
 * refresh failure it builds a localized error text and publishes an
 * MvxServiceResponseStatusMessage, which AvailabilitySubViewModel passes to its error handling.
 * The services are resolved from DependencyUtils on first use.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Plugin.Messenger;
using MileFen.Core.Extensions;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Entities.Availability;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.MvxPubslishes;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.SubViewModels.Availability
{
    /// <summary>
    /// Published to ask views to present and refresh a given week; every live
    /// AvailabilityWeekManager and AvailabilitySubViewModel receives it.
    /// </summary>
    public class PresentAndRefreshAvailabilityWeekMessage : MvxMessage
    {
        public PresentAndRefreshAvailabilityWeekMessage(object sender, int year, int week) : base(sender)
        {
            Year = year;
            Week = week;
        }

        public int Year { get; private set; }
        public int Week { get; private set; }
    }

    public class AvailabilityWeekManager : IDisposable
    {
        /// <summary>
        /// Monday of the week that contains the constructor's date.
        /// </summary>
        public DateTime DateTime { get; private set; }

        private IAvailabilityService _mAvailabilityService;
        /// <summary>
        /// Resolved on first access and then reused; the text and analytics services below follow
        /// the same pattern.
        /// </summary>
        private IAvailabilityService AvailabilityService
        {
            get
            {
                if (_mAvailabilityService == null)
                {
                    _mAvailabilityService = DependencyUtils.Resolve<IAvailabilityService>();
                }
                return _mAvailabilityService;
            }
        }

        private ITextService _mTextService;
        private ITextService TextService
        {
            get
            {
                if (_mTextService == null)
                {
                    _mTextService = DependencyUtils.Resolve<ITextService>();
                }
                return _mTextService;
            }
        }
        private IAnalyticsService _mAnalyticsService;
        private IAnalyticsService AnalyticsService
        {
            get
            {
                if (_mAnalyticsService == null)
                {
                    _mAnalyticsService = DependencyUtils.Resolve<IAnalyticsService>();
                }
                return _mAnalyticsService;
            }
        }

        /// <summary>
        /// Week and Year are computed from the original dateTime argument, not from the Monday
        /// stored in DateTime.
        /// </summary>
        public AvailabilityWeekManager(DateTime dateTime)
        {
            DateTime = dateTime.StartOfWeek(DayOfWeek.Monday);
            Week = dateTime.GetWeekOfYear();
            Year = dateTime.GetYearOfWeek();
            // Subscribing here means every instance must be disposed to stop receiving refresh
            // messages.
            ListenForRefreshEvents();
        }

        /// <summary>
        /// Holding the token keeps the messenger subscription active; Dispose releases it.
        /// </summary>
        private IDisposable mRefreshToken;

        private void ListenForRefreshEvents()
        {
            mRefreshToken = DependencyUtils.Resolve<IMvxMessenger>()
                .Subscribe<PresentAndRefreshAvailabilityWeekMessage>(OnRefreshMessageReceived);
        }

        /// <summary>
        /// The message's Year and Week are ignored, so a refresh for any week notifies every live
        /// manager.
        /// </summary>
        private void OnRefreshMessageReceived(PresentAndRefreshAvailabilityWeekMessage message)
        {
            RaiseRefreshMessage();
        }
        public event EventHandler OnReceiveRefreshMessage;

        private void RaiseRefreshMessage()
        {
            OnReceiveRefreshMessage?.Invoke(this, new EventArgs());
        }

        public int Week { get; private set; }
        public int Year { get; private set; }

        /// <summary>
        /// Each text property formats anew on every read, so it follows the current language.
        /// </summary>
        public string LoadingText => TextService.Format(Messages.Messages.actions_loading_message, TextType.Default);
        public string ReloadingText => TextService.Format(Messages.Messages.availabilityweek_reloading_message, TextType.Default);
        public string NoAvailabilityText => TextService.Format(Messages.Messages.availability_week_nointervals_message, TextType.Default);
        /// <summary>
        /// Joins the no-availability text and the pull-to-refresh text with one space.
        /// </summary>
        public string NoAvailabilityWithSwipeText => NoAvailabilityText + " " + TextService.Format(Messages.Messages.actions_pulltorefresh_message, TextType.Default);
        public string SwipeDownToRefreshText => TextService.Format(Messages.Messages.actions_pulltorefresh_message, TextType.Default);

        /// <summary>
        /// Returns what the service has cached for this Year and Week, without starting a refresh.
        /// </summary>
        public async Task<AvailabilityWeek> GetCachedWeekAsync()
        {
            return await AvailabilityService.GetCachedAvailabilityAsync(Year, Week);
        }

        /// <summary>
        /// Awaits onStartLoading first, then runs the service refresh for this Year and Week. Any
        /// callback may be null and is then skipped. userTriggered is not read in this method.
        /// </summary>
        public async Task RefreshWeek(Func<Task> onStartLoading, Func<string, Task> onError, Func<AvailabilityWeek, Task> onSuccess, bool userTriggered)
        {
            if (onStartLoading != null)
            {
                await onStartLoading();
            }

            await AvailabilityService.RefreshAvailabilityAsync(
                                                async (refreshedWeek) =>
                                                {
                                                    if (onSuccess != null)
                                                    {
                                                        await onSuccess(refreshedWeek);
                                                    }
                                                },
                                                (status) =>
                                                {
                                                    if (onError != null)
                                                    {
                                                        // The status message is published only when an
                                                        // onError callback was given. onError's returned
                                                        // task is not awaited, so the lambda completes
                                                        // immediately.
                                                        DependencyUtils.Resolve<IMvxMessenger>()?.Publish(new MvxServiceResponseStatusMessage(this, status));
                                                        onError(CreateErrorMessage(status));
                                                    }
                                                    return Task.CompletedTask;
                                                },
                                                Year,
                                                Week
                                               );
        }

        /// <summary>
        /// For example, if the failed text is "Refresh failed" and the status is NoInternet, the
        /// result is "Refresh failed: " followed by the no-internet text.
        /// </summary>
        private string CreateErrorMessage(ServiceStatus status)
        {
            var message = TextService.Format(Messages.Messages.availabilityweek_refresh_failed_message, TextType.Default);
            return $"{message}: {MessageForStatus(status)}";
        }

        /// <summary>
        /// Maps each known failure status to its translated text; any status not listed falls to
        /// the general error text.
        /// </summary>
        private string MessageForStatus(ServiceStatus status)
        {
            switch (status)
            {
                case ServiceStatus.NoInternet:
                    return TranslatedNoInternetMessage;
                case ServiceStatus.AccountLocked:
                    return TranslatedAccountLockedMessage;
                case ServiceStatus.NotActivated:
                    return TranslatedAccountNotActivatedMessage;
                case ServiceStatus.RequestedNewPassword:
                    return TranslatedNewPasswordRequestedMessage;
                case ServiceStatus.NewVersionRequired:
                    return TranslatedNewVersionRequiredMessage;
                case ServiceStatus.InvalidToken:
                    return TranslatedSessionExpiredMessage;
                case ServiceStatus.ServiceUnavailable:
                    return TranslatedServiceUnavailableMessage;
                default:
                    return TranslatedGeneralErrorMessage;
            }
        }

        /// <summary>
        /// These translated texts are read on demand; several are used by MessageForStatus, the
        /// rest are public for callers.
        /// </summary>
        public string TranslatedGeneralErrorMessage => TextService.Format(Messages.Messages.service_generalerror_message, TextType.Default);
        public string TranslatedSessionExpiredMessage => TextService.Format(Messages.Messages.service_sessionexpired_message, TextType.Default);
        public string TranslatedNoInternetMessage => TextService.Format(Messages.Messages.service_nointernet_message, TextType.Default);
        public string TranslatedServiceUnavailableMessage => TextService.Format(Messages.Messages.service_serviceunavailable_message, TextType.Default);
        public string TranslatedWrongCredentialsTitle => TextService.Format(Messages.Messages.service_wrongcredentials_title, TextType.Default);
        public string TranslatedWrongCredentialsMessage => TextService.Format(Messages.Messages.service_wrongcredentials_message, TextType.Default);
        public string TranslatedNewVersionRequiredMessage => TextService.Format(Messages.Messages.service_newversionrequired_message, TextType.Default);
        public string TranslatedPasswordExpiredMessage => TextService.Format(Messages.Messages.service_passwordexpired_message, TextType.Default);
        public string TranslatedAccountLockedMessage => TextService.Format(Messages.Messages.service_accountlocked_message, TextType.Default);
        public string TranslatedAccountNotActivatedMessage => TextService.Format(Messages.Messages.service_accountnotactivated_message, TextType.Default);
        public string TranslatedNewPasswordRequestedMessage => TextService.Format(Messages.Messages.service_newpasswordrequested_message, TextType.Default);

        /// <summary>
        /// Ends the refresh subscription; null-conditional in case no token was stored.
        /// </summary>
        public void Dispose()
        {
            mRefreshToken?.Dispose();
        }
    }

    /// <summary>
    /// Immutable year and week pair, used as the parameter for the week-level commands in
    /// AvailabilitySubViewModel.
    /// </summary>
    public class WeekInfo
    {
        public WeekInfo(int year, int week)
        {
            Year = year;
            Week = week;
        }
        public int Year { get; private set; }

        public int Week { get; private set; }
    }
}
