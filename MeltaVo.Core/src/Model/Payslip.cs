/*
 * Payslip record plus the enums it uses, with properties that format its creation date and period
 * for display. Label texts come from ITextService and the date culture from ILanguageService, both
 * resolved when the object is created, so the dependency container must be ready first.
 */
using System;
using System.Text;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Model
{
    public enum PayslipStatus
    {
        New,
        Update
    }

    public enum PeriodType
    {
        Week,
        Month,
        Period
    }

    public class Payslip
    {
        private readonly ITextService _textService;
        private readonly ILanguageService _languageService;

        public Payslip()
        {
            _textService = DependencyUtils.Resolve<ITextService>();
            _languageService = DependencyUtils.Resolve<ILanguageService>();
        }

        public long DocumentId { get; set; }
        public int FiscalYear { get; set; }
        public int Period { get; set; }
        public DateTime CreationDate { get; set; }
        public int CreationWeek { get; set; }
        public PeriodType PeriodType { get; set; }
        public PayslipStatus PayslipStatus { get; set; }        

        private const string PayDateFormat = "d MMMM yyyy";

        /// <summary>
        /// Builds a new CultureInfo from the current language code on every read; a code the
        /// runtime does not recognise throws CultureNotFoundException.
        /// </summary>
        public string DatevalueLabel => (CreationDate.ToString(PayDateFormat,
            new System.Globalization.CultureInfo(_languageService.CurrentLanguageCode())));

        public string PeriodLabel => _textService.Get("period");
        /// <summary>
        /// MaandLabel reads the "month" key and is the label used for PeriodType.Month.
        /// </summary>
        public string MaandLabel => _textService.Get("month");
        public string WeekLabel => _textService.Get("week");

        public string PeriodvalueLabel
        {
            get
            {
                var sb = new StringBuilder();
                // Example: PeriodType Week, Period 12 and FiscalYear N give the week label, then
                // "12 N". The switch has no default, so an undefined PeriodType yields just "12
                // N".
                switch (PeriodType)
                {
                    case PeriodType.Month:
                        sb.Append(MaandLabel);
                        sb.Append(" ");
                        break;
                    case PeriodType.Week:
                        sb.Append(WeekLabel);
                        sb.Append(" ");
                        break;
                    case PeriodType.Period:
                        sb.Append(PeriodLabel);
                        sb.Append(" ");
                        break;
                }

                sb.Append(Period);
                sb.Append(" ");
                sb.Append(FiscalYear);

                return sb.ToString();
            }
        }
    }
}
