/*
 * Lets a Health user report recovery from sickness or maternity leave by choosing a date and a
 * time. Prepare fills the selections with the current moment and defaults the type to maternity,
 * and the parameterised Prepare replaces that type with the navigation argument. Each picker
 * setter marks its field as chosen, refreshes its display text and re-evaluates the submit button,
 * which is enabled only once date, hour and minute have all been set through the setters.
 * SubmitCommand sends the date and the formatted time to the health service. The result callback
 * either closes the screen with a toast and publishes the finished message, or shows a dialog, a
 * date-field error or a toast. An analytics event is sent for every outcome, including service
 * failures.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MeltaVo.Core.Extensions;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Model.Health;
using MeltaVo.Core.Model.Health.Enums;
using MeltaVo.Core.Plugins.AppInteraction;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.ViewModels.Health
{
    [AllowedUserRole(UserRole.Health)]
    public class HealthRecoveryViewModel : BaseViewModel, IMvxViewModel<SicknessType>
    {
        public const string AnalyticsComponentName = "healthrecovery";

        private const string AnalyticsControlType = "button";

        private const string AnalyticsActionType = "click";
        
        private const string AnalyticsFunctionalityContinue = "continue";

        /// <summary>
        /// Day without a leading zero, full month name and four-digit year, formatted with _culture
        /// when DateText is built in the SelectedDate setter.
        /// </summary>
        private const string DateFormat = "d MMMM yyyy";
        private const string TimeFormat = "HH:mm";

        private CultureInfo _culture;

        private DateTime mSelectedDate;
        private int mSelectedHour;
        private int mSelectedMinute;

        public override void Prepare()
        {
            base.Prepare();

            // These write the fields directly and bypass the setters, so the selected flags stay
            // false, DateText and TimeText stay empty, and submit stays disabled until the user
            // picks each value.
            mSelectedDate = DateTime.Now;
            mSelectedHour = DateTime.Now.Hour;
            mSelectedMinute = DateTime.Now.Minute;

            // Built from the current language code so that month names in DateText follow the app
            // language.
            _culture = new CultureInfo(LanguageService.CurrentLanguageCode());

            // Default sicknesstype maternity
            SicknessType = SicknessType.MaternityLeave;
        }

        /// <summary>
        /// Sets the sickness type passed in at navigation, in place of the maternity default from
        /// Prepare().
        /// </summary>
        public void Prepare(SicknessType sicknessType)
        {
            SicknessType = sicknessType;
        }

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        [MvxInject]
        public IHealthService HealthService { get; set; }

        public SicknessType SicknessType { get; set; }


        public override string ScreenTitle => Text.Get("health.reportrecovery.screentitle");

        public string ViewTitleText
        {
            get
            {
                // Every SicknessType other than MaternityLeave gets the "sick" wording. The same
                // two-way split is used for the date title, the success toast and the error texts
                // below.
                if(SicknessType == SicknessType.MaternityLeave)
                {
                    return Text.Get("health.reportrecovery.steptitle.maternity.message");
                }
                else
                {
                    return Text.Get("health.reportrecovery.steptitle.sick.message");
                }
            }
        }

        public string DateHintText
        {
            get
            {
                return Text.Get("health.reportrecovery.datehint.message");
            }
        }

        public string DateTitleText
        {
            get
            {
                if (SicknessType == SicknessType.MaternityLeave)
                {
                    return Text.Get("health.reportrecovery.datetitle.maternity.message");
                }

                else
                {
                    return Text.Get("health.reportrecovery.datetitle.sick.message");
                }
            }
        }

        public string TimeTitleText
        {
            get
            {
                return Text.Get("health.reportrecovery.timetitle.message");
            }
        }

        public string TimeHintText
        {
            get
            {
                return Text.Get("health.reportrecovery.timehint.message");
            }
        }

        public string ButtonText
        {
            get
            {
                return Text.Get("health.reportrecovery.submitbutton.message");
            }
        }

        public string SuccessToastText
        {
            get
            {
                if (SicknessType == SicknessType.MaternityLeave)
                {
                    return Text.Get("health.reportrecovery.servicestatus.success.maternity.message");
                }
                else
                {
                    return Text.Get("health.reportrecovery.servicestatus.success.sick.message");
                }
            }
        }

        /// <summary>
        /// Set to true only by the matching setters. Together they gate SubmitButtonEnabled in
        /// UpdateSubmitButtonState.
        /// </summary>
        bool mHourSelected = false;
        bool mMinuteSelected = false;
        bool mDateSelected = false;

        #region Properties for ViewModel

        public bool DateFieldHasError
        {
            get
            {
                // Derived from DateFieldError, whose setter raises change notifications for both
                // properties.
                return !string.IsNullOrEmpty(DateFieldError);
            }
        }

        public string DateFieldError
        {
            get
            {
                return mDateFieldError;
            }

            set
            {
                mDateFieldError = value;
                RaisePropertyChanged(() => DateFieldError);
                RaisePropertyChanged(() => DateFieldHasError);
            }
        }

        private string mDateFieldError = string.Empty;

        public string DateText
        {
            get
            {
                return mDateText;
            }

            private set
            {
                mDateText = value;
                RaisePropertyChanged(() => DateText);
            }
        }

        private string mDateText = string.Empty;

        public DateTime SelectedDate
        {
            get
            {
                return mSelectedDate;
            }

            set
            {
                mSelectedDate = value;
                RaisePropertyChanged(() => SelectedDate);
                // DateText is reformatted on every set. UpdateSubmitButtonState then clears any
                // earlier date error.
                DateText = SelectedDate.Convert(DateFormat, _culture);
                mDateSelected = true;
                UpdateSubmitButtonState();
            }
        }

        public string TimeText
        {
            get
            {
                return mTimeText;
            }

            private set
            {
                mTimeText = value;
                RaisePropertyChanged(() => TimeText);
            }
        }

        private string mTimeText = string.Empty;

        public int SelectedHour
        {
            get
            {
                return mSelectedHour;
            }

            set
            {
                // Out-of-range values are ignored. For example, 24 leaves the hour unchanged, not
                // marked as selected, and the button state untouched. Minutes accept 0 to 59 the
                // same way.
                if (value >= 0 && value < 24)
                {
                    mSelectedHour = value;
                    RaisePropertyChanged(() => SelectedHour);
                    UpdateTimeText();
                    mHourSelected = true;
                    UpdateSubmitButtonState();
                }
            }
        }

        public int SelectedMinute
        {
            get
            {
                return mSelectedMinute;
            }

            set
            {
                if (value >= 0 && value < 60)
                {
                    mSelectedMinute = value;
                    RaisePropertyChanged(() => SelectedMinute);
                    UpdateTimeText();
                    mMinuteSelected = true;
                    UpdateSubmitButtonState();
                }
            }
        }

        private void UpdateTimeText()
        {
            // Both parts are zero-padded to two digits, so hour 7 and minute 5 give "07:05". The
            // text always uses both current values, so choosing only the hour shows the minute
            // taken from Prepare.
            string hourText = (SelectedHour < 10) ? "0" + SelectedHour.ToString() : SelectedHour.ToString();
            string minuteText = (SelectedMinute < 10) ? "0" + SelectedMinute.ToString() : SelectedMinute.ToString();

            TimeText = string.Format("{0}:{1}", hourText, minuteText);
        }

        public bool SubmitButtonEnabled
        {
            get
            {
                return mSubmitButtonEnabled;
            }

            set
            {
                mSubmitButtonEnabled = value;
                RaisePropertyChanged(() => SubmitButtonEnabled);
            }
        }

        private void UpdateSubmitButtonState()
        {
            // Any new date, hour or minute clears a server-side date error, so the error stays
            // visible only until the user changes a selection.
            DateFieldError = string.Empty;
            SubmitButtonEnabled = mDateSelected && mHourSelected && mMinuteSelected;
        }

        private bool mSubmitButtonEnabled;

        public IMvxCommand SubmitCommand
        {
            get
            {
                // Created once and reused. The lambda awaits the whole submit flow.
                return mSubmitCommand ?? (mSubmitCommand = new MvxCommand(async () => await ExecuteButtonCommand()));
            }
        }

        private MvxCommand mSubmitCommand;
        private async Task ExecuteButtonCommand()
        {
            // The overlay is hidden again in OnSuccess or in HandleLoadingError, whichever
            // callback the service calls.
            LoadingManager.ShowOverlayLoader();

            BetterData data = new BetterData();
            data.BetterDay = SelectedDate;
            // The time is sent as the formatted "HH:mm" text, not as the hour and minute numbers.
            data.BetterTime = TimeText;

            await HealthService.ReportBetter(data, OnSuccess, HandleLoadingError);
        }

        private async Task OnSuccess(ReportBetterResult result)
        {
            LoadingManager.HideOverlayLoader();

            if (result == ReportBetterResult.Success)
            {
                // Order on success: close the screen, show the toast, wait 500 ms, then publish
                // the finished message and send analytics.
                await MvxNavigationService.Close(this);

                AppInteraction.PopTextShort(SuccessToastText);

                await Task.Delay(500);

                DependencyUtils.Resolve<IMvxMessenger>()?.Publish(new HealthCallingSickFinishedMessage(this));

                // SEND IT OK
                var analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlType, AnalyticsFunctionalityContinue, 
                    AnalyticsActionType, SicknessType.ToString());
                AnalyticsService.Send(analyticsKey);

            }
            else
            {
                // SEND IT NOK
                var analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlType, AnalyticsFunctionalityContinue,
                    AnalyticsActionType, SicknessType.ToString());
                // The failure key is identical to the success key. The result name, passed under
                // "override.label", is what tells the outcomes apart.
                AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary { { "override.label", result.ToString() } });
                switch (result)
                {
                    case ReportBetterResult.AlreadyClosed:

                        // The screen closes both through the dialog's button and through the
                        // action passed as the last argument of ShowActionBox.
                        MessageOption option = new MessageOption(Text.Get("health.reportrecovery.servicestatus.alreadyclosed.button.message"), async () => await MvxNavigationService.Close(this));

                        string title;
                        string body;

                        if (SicknessType == SicknessType.MaternityLeave)
                        {
                            title = Text.Get("health.reportrecovery.servicestatus.alreadyclosed.title.maternity.message");
                            body = Text.Get("health.reportrecovery.servicestatus.alreadyclosed.body.maternity.message");
                        }
                        else
                        {
                            title = Text.Get("health.reportrecovery.servicestatus.alreadyclosed.title.sick.message");
                            body = Text.Get("health.reportrecovery.servicestatus.alreadyclosed.body.sick.message");
                        }

                        AppInteraction.ShowActionBox(title, body, option, async () => await MvxNavigationService.Close(this));
                        break;
                    // The screen stays open and the message appears on the date field, so the user
                    // can pick another date and resubmit.
                    case ReportBetterResult.RecoveryDateBeforeStartSickness:
                        if(SicknessType == SicknessType.MaternityLeave)
                        {
                            DateFieldError = Text.Get("health.reportrecovery.servicestatus.error.recoverydatebeforestart.maternity.message");
                        }
                        else
                        {
                            DateFieldError = Text.Get("health.reportrecovery.servicestatus.error.recoverydatebeforestart.sick.message");
                        }
                        
                        break;
                    case ReportBetterResult.RecoveryDateMoreThenOneWorkingdayInFuture:
                        // One message for both sickness types.
                        DateFieldError = Text.Get("health.reportrecovery.servicestatus.error.recoverydateinfuture.message");
                        break;
                    // Error and any unlisted result show the same general error toast.
                    case ReportBetterResult.Error:
                        AppInteraction.PopTextShort(Text.Get(TranslatedGeneralErrorMessage));
                        break;
                    default:
                        AppInteraction.PopTextShort(Text.Get(TranslatedGeneralErrorMessage));
                        break;
                }
            }
        }

        /// <summary>
        /// Called when the request itself fails, rather than returning a result. The analytics
        /// label is the ServiceStatus name, and the base handler then reacts to the status.
        /// </summary>
        private async Task HandleLoadingError(ServiceStatus status)
        {
            // SEND IT NOK
            var analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlType, AnalyticsFunctionalityContinue,
                AnalyticsActionType, SicknessType.ToString());
            AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary { { "override.label", status.ToString() } });

            LoadingManager.HideOverlayLoader();
            await HandleErrorServiceResponse(status);
        }
        #endregion

    }
}
