/*
 * Wraps one health report for display. The report time, the recovery and expected recovery times
 * and the sickness type are set from outside, and the computed properties turn them into localized
 * labels, status text, formatted date lines and tint colours. The text comes from the ITextService
 * resolved in the constructor, so the dependency container must be ready before a report is
 * created. Whether RecoveryDateTime is set decides most outputs: it switches the status label and
 * the status colour, picks which date RecoveryDateText shows, and decides whether that date
 * carries a time.
 */
using System;
using System.Drawing;
using System.Text;
using MileFen.Core.Extensions;
using MileFen.Core.Resources.ColorSets;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Health.Common
{
    public class HealthReport
    {
        /// <summary>
        /// Day without padding, full month name and four-digit year; the time part uses a 24-hour
        /// clock with two-digit hours and minutes.
        /// </summary>
        private const string _healthReportDateFormat = "d MMMM yyyy";
        private const string _healthReportTimeFormat = "HH:mm";
        
        //*** DI ***
        private readonly ITextService _textService;
        
        /// <summary>
        /// Resolves the text service itself instead of taking it as a parameter, so reports can be
        /// built with a plain new.
        /// </summary>
        public HealthReport()
        {
            _textService = DependencyUtils.Resolve<ITextService>();
        }
        
        public DateTime ReportDateTime { get; set; }
        public DateTime? RecoveryDateTime { get; set; }
        public DateTime? ExpectedRecoveryDateTime { get; set; }
        public SicknessType SicknessType { get; set; }
        
        //*** Computed properties **
        
        public bool HasRecoveryDate => RecoveryDateTime != null;

        /// <summary>
        /// Any type other than Sickness gets the maternity label.
        /// </summary>
        public string ReportTypeText => SicknessType == SicknessType.Sickness ? _textService.Format(Messages.Messages.health_report_type_sick_label, TextType.Label) : _textService.Format(Messages.Messages.health_report_type_maternity_label, TextType.Label);
        
        /// <summary>
        /// Picks one of four labels: recovered or still open, crossed with sickness or the other
        /// type.
        /// </summary>
        public string ReportStatusText
        {
            get
            {
                if (HasRecoveryDate)
                {
                    if (SicknessType == SicknessType.Sickness)
                    {
                        return _textService.Format(Messages.Messages.health_report_status_notsick_label, TextType.Label);
                    }
                    
                    return _textService.Format(Messages.Messages.health_report_status_notmaternity_label, TextType.Label);
                }
                
                if (SicknessType == SicknessType.Sickness)
                {
                    return _textService.Format(Messages.Messages.health_report_status_sick_label, TextType.Label);
                }
                
                return _textService.Format(Messages.Messages.health_report_status_maternity_label, TextType.Label);
            }
        }
        
        /// <summary>
        /// A recovered report shows its actual recovery date, and an open one shows the expected
        /// return date, which may be null.
        /// </summary>
        public string RecoveryDateText => HasRecoveryDate ? CreateRecoveryDateTimeString(RecoveryDateTime) : CreateRecoveryDateTimeString(ExpectedRecoveryDateTime);
        
        public string ReportDateText => CreateReportDateTimeString(ReportDateTime, includeTime: true);
        
        //*** Colors ***
        public Color ReportTypeTextTintColor => ColorSets.SubtleBodyText;
        
        /// <summary>
        /// Recovered reports tint the status as positive, and open ones as negative.
        /// </summary>
        public Color ReportStatusTextTintColor => HasRecoveryDate ? ColorSets.Positive : ColorSets.Negative;
        
        public Color ReportDateTextTintColor => ColorSets.BodyText;
        
        //*** Private methods ***
        private string CreateReportDateTimeString(DateTime dateTime, bool includeTime)
        {
            // Both parts are always formatted, but the time is only appended when includeTime is
            // true, giving "date - time".
            string date = dateTime.Convert(_healthReportDateFormat);
            string time = dateTime.Convert(_healthReportTimeFormat);

            StringBuilder builder = new StringBuilder();
            builder.Append(date);
            if (includeTime)
            {
                builder.Append(" - ");
                builder.Append(time);
            }
            return builder.ToString();
        }
        
        /// <summary>
        /// The label and whether a time is shown follow HasRecoveryDate, not the argument, so
        /// callers must pass the date that matches that state, as RecoveryDateText does.
        /// </summary>
        private string CreateRecoveryDateTimeString(DateTime? dateTime)
        {
            string descriptiveText = string.Empty;
            if (HasRecoveryDate)
            {
                descriptiveText = _textService.Format(Messages.Messages.health_report_recoverydate_description_default_label, TextType.Label);
            }
            else
            {
                // Here only MaternityLeave gets the maternity wording; every other type falls
                // through to the sick wording.
                if (SicknessType == SicknessType.MaternityLeave)
                {
                    descriptiveText = _textService.Format(Messages.Messages.health_report_expectedreturndate_description_maternity_label, TextType.Label);
                }
                else
                {
                    descriptiveText = _textService.Format(Messages.Messages.health_report_expectedreturndate_description_sick_label, TextType.Label);
                }
            }

            StringBuilder builder = new StringBuilder();
            builder.Append(descriptiveText);
            builder.Append(": ");
            
            if (dateTime.HasValue)
            {
                // The time is included only for an actual recovery; an expected return date is
                // shown as a date alone.
                builder.Append(CreateReportDateTimeString((DateTime)dateTime, HasRecoveryDate));
            }
            else
            {
                // A missing date yields "<label>: <unknown text>", and that text is formatted as
                // Default instead of Label.
                builder.Append(_textService.Format(Messages.Messages.health_report_expectedreturndate_description_unknown_label, TextType.Default));
            }
            return builder.ToString();
        }
    }
}
