/*
 * Presentation model for one health report that turns its dates and sickness type into localized
 * display strings. Texts come from ITextService by key and are rebuilt on every property read, so
 * they follow the current values of the date properties and SicknessType. Whether a recovery date
 * is set decides both which date RecoveryDateText shows and which prefix
 * CreateRecoveryDateTimeString puts before it.
 */
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Extensions;
using MeltaVo.Core.Model.Health.Enums;
using MeltaVo.Core.Utils;
using System;
using System.Text;

namespace MeltaVo.Core.Model.Health
{
    public class HealthReport
    {
        private readonly ITextService _textService;
        private DateTime mReportDateTime;
        private SicknessType mSicknessType;
        /// <summary>
        /// Day without leading zero, full month name and four-digit year; the time format uses
        /// 24-hour hours and minutes.
        /// </summary>
        private const string HealthReportDateFormat = "d MMMM yyyy";

        private const string HealthReportTimeFormat = "HH:mm";

        /// <summary>
        /// The text service is resolved at construction, so the dependency container must be set up
        /// before any HealthReport is created.
        /// </summary>
        public HealthReport()
        {
            _textService = DependencyUtils.Resolve<ITextService>();
        }

        public DateTime ReportDateTime
        {
            get => mReportDateTime;
            set => mReportDateTime = value;
        }
        public DateTime? RecoveryDateTime { get; set; }
        public DateTime? ExpectedRecoveryDateTime { get; set; }

        public string ReportTypeText
        {
            get
            {
                // Any type other than Sickness, including Following and YourOwn, gets the
                // maternity text.
                return (SicknessType == SicknessType.Sickness ? _textService.Get("health.home.report.type.sick") : _textService.Get("health.home.report.type.maternity"));
            }
        }

        public string ReportStatusText
        {
            get
            {
                // Picks one of four keys from two checks: recovered or not, and Sickness or any
                // other type.
                if (HasRecoveryDate)
                {
                    if (SicknessType == SicknessType.Sickness)
                    {
                        return _textService.Get("health.home.report.status.notsick");
                    }
                    else
                    {
                        return _textService.Get("health.home.report.status.notmaternity");
                    }
                }
                else
                {
                    if (SicknessType == SicknessType.Sickness)
                    {
                        return _textService.Get("health.home.report.status.sick");
                    }
                    else
                    {
                        return _textService.Get("health.home.report.status.maternity");
                    }
                }
            }
        }

        public string RecoveryDateText
        {
            get
            {
                // Shows the actual recovery date once set, otherwise the expected one, which may
                // itself be null and then reads as unknown.
                if (HasRecoveryDate)
                {
                    return CreateRecoveryDateTimeString(RecoveryDateTime);
                }
                else
                {
                    return CreateRecoveryDateTimeString(ExpectedRecoveryDateTime);
                }
            }
        }

        public string ReportDateText
        {
            get
            {
                return CreateReportDateTimeString(ReportDateTime);
            }
        }

        public SicknessType SicknessType
        {
            get => mSicknessType;
            set => mSicknessType = value;
        }

        public bool HasRecoveryDate => RecoveryDateTime.HasValue;

        public string CreateReportDateTimeString(DateTime dateTime)
        {
            // Joins the date and time parts as "date - time", each produced by the Convert
            // extension with its own format.
            string dateString = dateTime.Convert(HealthReportDateFormat);
            string timeString = dateTime.Convert(HealthReportTimeFormat);

            StringBuilder sb = new StringBuilder();
            sb.Append(dateString);
            sb.Append(" - ");
            sb.Append(timeString);

            return sb.ToString();
        }

        public string CreateRecoveryDateTimeString(DateTime? dateTime)
        {
            string prefixText = string.Empty;
            // The prefix follows HasRecoveryDate, not the argument, so a caller passing
            // ExpectedRecoveryDateTime while a recovery date is set still gets the default
            // recovery prefix.
            if (HasRecoveryDate)
            {
                prefixText = _textService.Get("health.home.report.recoverydate.description.default");
            }
            else
            {
                // Unlike ReportTypeText, only MaternityLeave gets the maternity prefix here;
                // Following and YourOwn fall to the sick prefix.
                if (SicknessType == SicknessType.MaternityLeave)
                {
                    prefixText = _textService.Get("health.home.report.expectedreturndate.description.maternity");
                }
                else
                {
                    prefixText = _textService.Get("health.home.report.expectedreturndate.description.sick");
                }
            }

            StringBuilder sb = new StringBuilder();
            sb.Append(prefixText);
            sb.Append(": ");
            // Example: no recovery date, MaternityLeave and a null expected date give the
            // maternity prefix, then ": ", then the unknown text.
            if (dateTime.HasValue)
            {

                sb.Append(CreateReportDateTimeString(dateTime.Value));
            }
            else
            {
                sb.Append(_textService.Get("health.home.report.expectedreturndate.description.unknown"));
            }

            return sb.ToString();
        }
    }
}
