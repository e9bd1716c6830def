/*
 * Collects the details of a sickness or maternity-leave report in one wizard step and sends them
 * to the health service. Prepare fills the type list and sets the date and time to the current
 * moment. The bound setters then update the display text, mark their field as chosen and re-raise
 * Ready. FinishCommand builds a SickData from this shared state and passes it to ReportSick with
 * two callbacks. OnSuccess either ends the wizard and publishes the chosen type, or turns the
 * returned result into a toast or a field error. OnFailure passes the status to the base error
 * handling, and each path logs an analytics key built from the constants and the current sickness
 * type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Globalization;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Base.MvxWizards;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Extensions;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Model.Health;
using MeltaVo.Core.Model.Health.Enums;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.SubViewModels.Health.Wizard
{
    /// <summary>
    /// Ready is driven by private selection flags rather than by the stored values, because the
    /// values always hold defaults from Prepare or from the visibility handler.
    /// </summary>
    [AllowedUserRole(UserRole.Health)]
    public class HealthInformationSubViewModel : BaseSubViewModel, IMvxWizardSubViewModel
    {
        /// <summary>
        /// The analytics key joins the component, control, functionality and action parts with dots
        /// and adds the sickness type name, for example
        /// "healthinformation.button.continue1.click.Sickness".
        /// </summary>
        public const string AnalyticsComponentName = "healthinformation";
        private const string AnalyticsControlType = "button";
        private const string AnalyticsActionType = "click";
        private const string AnalyticsFunctionalityContinueOne = "continue1";
        /// <summary>
        /// Renders the day without a leading zero, the full month name in mCulture, and a
        /// four-digit year.
        /// </summary>
        private const string DateFormat = "d MMMM yyyy";
        private const string TimeFormat = "HH:mm";

        /// <summary>
        /// Created in Prepare from the current language code; both date setters format with it, so
        /// Prepare has to run before a date is set.
        /// </summary>
        private CultureInfo mCulture;
        private MvxCommand mFinishCommand;
        /// <summary>
        /// The position of each entry matters: SetSicknessType maps index 0 to Sickness and index 1
        /// to MaternityLeave.
        /// </summary>
        private List<string> types;

        private string mStartDateText = string.Empty;
        private string mTimeText = string.Empty;
        private string mEndDateText = string.Empty;
        private string mSicknessTypeText = string.Empty;
        private string mPhoneNumber = string.Empty;
        private string mFirstDateFieldError = string.Empty;
        private string mRecoveryDateFieldError = string.Empty;

        /// <summary>
        /// Default picker values; Prepare and the visibility handler write them directly, so they
        /// raise no notifications.
        /// </summary>
        private DateTime mSelectedStartDate;
        private int mSelectedHour;
        private int mSelectedMinute;
        private DateTime mSelectedEndDate;
        private SicknessType mSicknessType;
        private bool mConditionsCheck = false;

        /// <summary>
        /// Each flag turns true only through a user-facing setter and nothing here resets it, so a
        /// field stays "chosen" for the rest of this instance's life.
        /// </summary>
        private bool mTimeSelected;
        private bool mStartDateSelected;
        private bool mEndDateSelected;
        private bool mSicknessTypeSelected;

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        [MvxInject]
        public IHealthService HealthService { get; set; }

        /// <summary>
        /// Fills the type list in the order SetSicknessType depends on and sets defaults through
        /// the fields, not the setters, so the flags stay false and Ready stays false until the
        /// user picks values.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();

            types = new List<string>();
            types.Add(Text.Get("health.callinsick.type.illness"));
            types.Add(Text.Get("health.callinsick.type.pregnant"));
            mSelectedStartDate = DateTime.Now;
            mSelectedEndDate = DateTime.Now;

            mSelectedHour = DateTime.Now.Hour;
            mSelectedMinute = DateTime.Now.Minute;

            mCulture = new CultureInfo(LanguageService.CurrentLanguageCode());

            ClearErrors();
        }

        [SuppressMessage("ReSharper", "MemberCanBePrivate.Global", Justification = "View Model Format")]
        public bool IsValid => true;

        /// <summary>
        /// The command is created on first access and reused afterwards.
        /// </summary>
        public IMvxCommand FinishCommand => mFinishCommand ?? (mFinishCommand = new MvxCommand(async () => await Finish()));

        /// <summary>
        /// Does not check Ready itself and relies on the bound button to respect it.
        /// </summary>
        private async Task Finish()
        {
            // ExpectedRecoveryDate is sent only when the user picked an end date, because the
            // field otherwise just holds the default of now.
            var sickData =
                new SickData
                {
                    FirstSicknessDay = SelectedStartDate,
                    ExpectedRecoveryDate = mEndDateSelected ? SelectedEndDate : (DateTime?)null,
                    FirstSicknessTime = TimeText,
                    PhoneNumber = PhoneNumber,
                    SicknessType = mSicknessType,
                };

            // The overlay is shown before the call, and both OnSuccess and OnFailure hide it
            // again.
            LoadingManager.ShowOverlayLoader();
            await this.HealthService.ReportSick(sickData, OnSuccess, OnFailure);
        }
        /// <summary>
        /// Called with the outcome of a completed request; errors from an earlier attempt are
        /// cleared first, so only the current result's message is shown.
        /// </summary>
        private Task OnSuccess(ReportSickResult reportSickResult)
        {
            LoadingManager.HideOverlayLoader();
            ClearErrors();

            if (reportSickResult == ReportSickResult.Success)
            {
                // Built the same way as in the failure branches, which differ only in adding an
                // override label.
                var analyticsKey = $"{AnalyticsComponentName}.{AnalyticsControlType}.{AnalyticsFunctionalityContinueOne}.{AnalyticsActionType}.{mSicknessType}";
                AnalyticsService.Send(analyticsKey);

                // Publishes the chosen type before the toast and before RaiseIsFinished ends the
                // step.
                PublishSicknessType();
                AppInteraction.PopTextShort(SuccessToastText);
                RaiseIsFinished();
            }
            else
            {
                var analyticsKey = $"{AnalyticsComponentName}.{AnalyticsControlType}.{AnalyticsFunctionalityContinueOne}.{AnalyticsActionType}.{mSicknessType}";
                // The label carries the enum name of the result, for example
                // "OverlapWithOtherSickness".
                var analyticsOverrideData = new AnalyticsOverrideDictionary { { "override.label", reportSickResult.ToString() } };
                AnalyticsService.Send(analyticsKey, analyticsOverrideData);

                // Error and MissingSocialNumber only show a toast, while the date-related results
                // set an error under the matching date field; a result not listed here only gets
                // logged.
                switch (reportSickResult)
                {
                    case ReportSickResult.Error:
                        AppInteraction.PopTextShort(Text.Get(TranslatedGeneralErrorMessage));
                        break;
                    case ReportSickResult.MissingSocialNumber:
                        AppInteraction.PopTextShort(Text.Get("health.callinsick.error.missing.bsn"));
                        break;
                    case ReportSickResult.OverlapWithOtherSickness:
                        FirstDateFieldError = Text.Get("health.callinsick.error.overlap");
                        break;
                    case ReportSickResult.ExpectedRecoveryDateBeforeStartSickness:
                        RecoveryDateFieldError = Text.Get("health.callinsick.error.recoverydate");
                        break;
                    case ReportSickResult.FirstdaySicknessOlderThenOneWeek:
                        FirstDateFieldError = Text.Get("health.callinsick.error.startdatepast");
                        break;
                    case ReportSickResult.FirstdaySicknessMoreThenOneWorkingdayInFuture:
                        FirstDateFieldError = Text.Get("health.callinsick.error.startdatefuture");
                        break;
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Clears no field errors: a transport or status failure leaves any earlier date messages
        /// in place and only hides the loader after logging.
        /// </summary>
        private async Task OnFailure(ServiceStatus status)
        {
            var analyticsKey = $"{AnalyticsComponentName}.{AnalyticsControlType}.{AnalyticsFunctionalityContinueOne}.{AnalyticsActionType}.{mSicknessType}";
            var analyticsOverrideData = new AnalyticsOverrideDictionary { { "override.label", status.ToString() } };
            AnalyticsService.Send(analyticsKey, analyticsOverrideData);

            LoadingManager.HideOverlayLoader();
            await HandleErrorServiceResponse(status);
        }

        private void ClearErrors()
        {
            FirstDateFieldError = string.Empty;
            RecoveryDateFieldError = string.Empty;
        }

        /// <summary>
        /// Replacing the list changes which text maps to which SicknessType, since SetSicknessType
        /// works by index.
        /// </summary>
        [SuppressMessage("ReSharper", "MemberCanBePrivate.Global", Justification = "View Model Format")]
        public List<string> Types
        {
            get => this.types;
            set
            {
                this.types = value;
                RaisePropertyChanged(() => Types);
            }
        }

        [SuppressMessage("ReSharper", "MemberCanBePrivate.Global", Justification = "View Model Format")]
        public string ScreenTitle => Text.Get("health.callinsick.screentitle");

        public string TitleText => Text.Get("health.callinsick.information.steptitle");

        public string TypeTitleText => Text.Get("health.callinsick.information.typetitle");

        public string TypeHintText => Text.Get("health.callinsick.information.typehint");

        public string FirstDateTitleText => Text.Get("health.callinsick.information.firstdatetitle");

        public string FirstDateHintText => Text.Get("health.callinsick.information.firstdatehint");

        public string TimeTitleText => Text.Get("health.callinsick.information.timetitle");

        public string TimeHintText => Text.Get("health.callinsick.information.timehint");

        public string ExpectedLastDateTitleText => Text.Get("health.callinsick.information.recoverydatetitle");

        public string ExpectedLastDateHintText => Text.Get("health.callinsick.information.recoverydatehint");

        public string PhonenumberTitleText => Text.Get("health.callinsick.information.phonetitle");

        public string PhonenumberHintText => Text.Get("health.callinsick.information.phonehint");

        public string ConditionsTitleText => Text.Get("health.callinsick.information.conditiontitle");

        public string ConditionsText => Text.Get("health.callinsick.information.conditiontext");

        public string ContinueButtonText => Text.Get("health.callinsick.information.continue");

        /// <summary>
        /// Chooses the maternity message only for MaternityLeave; every other type gets the
        /// sickness message.
        /// </summary>
        public string SuccessToastText
        {
            get
            {
                if (this.mSicknessType == SicknessType.MaternityLeave)
                {
                    return Text.Get("health.callinsick.success.maternity.message");
                }

                return Text.Get("health.callinsick.success.sick.message");
            }
        }

        public string StartDateText
        {
            get => mStartDateText;
            private set
            {
                mStartDateText = value;
                RaisePropertyChanged(() => StartDateText);
            }
        }

        public string TimeText
        {
            get => mTimeText;
            private set
            {
                mTimeText = value;
                RaisePropertyChanged(() => TimeText);
            }
        }

        public string EndDateText
        {
            get => mEndDateText;
            set
            {
                mEndDateText = value;
                RaisePropertyChanged(() => EndDateText);
            }
        }

        public string SicknessTypeText
        {
            get => mSicknessTypeText;
            private set
            {
                mSicknessTypeText = value;
                RaisePropertyChanged(() => SicknessTypeText);
            }
        }

        /// <summary>
        /// Ready needs a non-empty number, so every change re-raises it.
        /// </summary>
        public string PhoneNumber
        {
            get => mPhoneNumber;
            set
            {
                mPhoneNumber = value;
                RaisePropertyChanged(() => PhoneNumber);
                RaisePropertyChanged(() => Ready);
            }
        }

        /// <summary>
        /// Derived from the error text, which is why the error setter raises both properties.
        /// </summary>
        public bool FirstDayFieldHasError => !string.IsNullOrEmpty(FirstDateFieldError);

        public string FirstDateFieldError
        {
            get => mFirstDateFieldError;
            set
            {
                mFirstDateFieldError = value;
                RaisePropertyChanged(() => FirstDateFieldError);
                RaisePropertyChanged(() => FirstDayFieldHasError);
            }
        }

        public bool RecoveryDateFieldHasError => !string.IsNullOrEmpty(RecoveryDateFieldError);

        public string RecoveryDateFieldError
        {
            get => mRecoveryDateFieldError;
            set
            {
                mRecoveryDateFieldError = value;
                RaisePropertyChanged(() => RecoveryDateFieldError);
                RaisePropertyChanged(() => RecoveryDateFieldHasError);
            }
        }
        /// <summary>
        /// Setting any value, even the default date, marks the start date as chosen and refreshes
        /// its text.
        /// </summary>
        public DateTime SelectedStartDate
        {
            get => mSelectedStartDate;
            set
            {
                mSelectedStartDate = value;
                RaisePropertyChanged(() => SelectedStartDate);
                StartDateText = mSelectedStartDate.Convert(DateFormat, mCulture);
                this.mStartDateSelected = true;
                RaisePropertyChanged(() => Ready);
            }
        }

        [SuppressMessage("ReSharper", "MemberCanBePrivate.Global", Justification = "View Model Format")]
        public int SelectedHour
        {
            get => mSelectedHour;
            set
            {
                // Values from 0 to 24 are stored and marked as chosen; anything else is dropped
                // without a notification, leaving the previous hour.
                if (value >= 0 && value <= 24)
                {
                    mSelectedHour = value;
                    RaisePropertyChanged(() => SelectedHour);
                    UpdateTimeText();
                    this.mTimeSelected = true;
                    RaisePropertyChanged(() => Ready);
                }
            }
        }

        [SuppressMessage("ReSharper", "MemberCanBePrivate.Global", Justification = "View Model Format")]
        public int SelectedMinute
        {
            get => mSelectedMinute;
            set
            {
                // Values from 0 to 60 are stored and marked as chosen; anything else is dropped
                // without a notification.
                if (value >= 0 && value <= 60)
                {
                    mSelectedMinute = value;
                    RaisePropertyChanged(() => SelectedMinute);
                    UpdateTimeText();
                    this.mTimeSelected = true;
                    RaisePropertyChanged(() => Ready);
                }
            }
        }

        /// <summary>
        /// Does not raise Ready, because the recovery date is optional; the flag only makes Finish
        /// send the date.
        /// </summary>
        public DateTime SelectedEndDate
        {
            get => mSelectedEndDate;
            set
            {
                mSelectedEndDate = value;
                RaisePropertyChanged(() => SelectedEndDate);
                EndDateText = mSelectedEndDate.Convert(DateFormat, mCulture);
                this.mEndDateSelected = true;
            }
        }

        /// <summary>
        /// Matches the display text against Types to pick the enum value; text not found in the
        /// list leaves the earlier sickness type unchanged but still sets the text and the chosen
        /// flag.
        /// </summary>
        public void SetSicknessType(string type)
        {
            if (this.Types.Contains(type))
            {
                var index = this.Types.IndexOf(type);
                switch (index)
                {
                    case 0:
                        mSicknessType = SicknessType.Sickness;
                        break;
                    case 1:
                        mSicknessType = SicknessType.MaternityLeave;
                        break;
                }
            }

            SicknessTypeText = type;
            this.mSicknessTypeSelected = true;
            RaisePropertyChanged(() => Ready);
        }

        /// <summary>
        /// The end date is left out on purpose, since ExpectedRecoveryDate may be null.
        /// </summary>
        public bool Ready =>
            this.mTimeSelected &&
            this.mStartDateSelected &&
            this.mSicknessTypeSelected &&
            this.ConditionsCheck &&
            !string.IsNullOrEmpty(this.PhoneNumber);

        /// <summary>
        /// Only Ready is raised here; the check's own value is not re-announced.
        /// </summary>
        public bool ConditionsCheck
        {
            get => mConditionsCheck;
            set
            {
                mConditionsCheck = value;
                RaisePropertyChanged(() => Ready);
            }
        }

        /// <summary>
        /// Pads each part to two digits, so hour 7 and minute 5 give "07:05" and hour 14 and minute
        /// 30 give "14:30".
        /// </summary>
        private void UpdateTimeText()
        {
            var hours = SelectedHour < 10 ? "0" + SelectedHour :
                SelectedHour.ToString();

            var minutes = SelectedMinute < 10 ? "0" + SelectedMinute :
                SelectedMinute.ToString();

            TimeText = $"{hours}:{minutes}";
        }

        /// <summary>
        /// Each time the step becomes visible, fields the user has not touched are moved to the
        /// current time, writing the fields directly so the chosen flags and Ready stay unchanged.
        /// </summary>
        protected override void ExecuteOnVisibilityChangedCommand(bool visible)
        {
            base.ExecuteOnVisibilityChangedCommand(visible);

            if (visible)
            {
                if (!mTimeSelected)
                {
                    mSelectedHour = DateTime.Now.Hour;
                    mSelectedMinute = DateTime.Now.Minute;
                }

                if (!mStartDateSelected)
                {
                    mSelectedStartDate = DateTime.Now;
                }

                if (!mEndDateSelected)
                {
                    mSelectedEndDate = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Resolves the messenger on every call, and the null-conditional skips publishing when
        /// none is registered.
        /// </summary>
        protected void PublishSicknessType()
        {
            var messenger = DependencyUtils.Resolve<IMvxMessenger>();
            messenger?.Publish(new SicknessTypeChangedMessage(this, this.mSicknessType));
        }

        /// <summary>
        /// Publishes a message saying this sub view model has exited, with itself as the sender.
        /// </summary>
        protected void RaiseClosed()
        {
            var messenger = DependencyUtils.Resolve<IMvxMessenger>();
            messenger?.Publish(new SubViewModelExittedMessage(this));
        }
    }
    /// <summary>
    /// Message carrying the sender and the reported sickness type; the type is set only in the
    /// constructor.
    /// </summary>
    public class SicknessTypeChangedMessage : MvxMessage
    {
        public SicknessTypeChangedMessage(object sender, SicknessType type) : base(sender)
        {
            this.Type = type;
        }

        public SicknessType Type { get; private set; }
    }
}
