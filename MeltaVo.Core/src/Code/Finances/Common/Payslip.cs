/*
 * Model of one payslip that also supplies display text, image resource names and colours for
 * presenting it. FinanceMapper fills the data properties, while the label properties are
 * recomputed on every read through an ITextService resolved from the dependency container in the
 * constructor. PeriodvalueLabel joins a localized period-type word with the period number and
 * fiscal year, and UpdatedPayslipText yields text only for updated payslips.
 */
using System.Drawing;
using System;
using MileFen.Core.Colors;
using MileFen.Core.Common.Models;
using MileFen.Core.Extensions; 
using MileFen.Core.Resources.ColorSets; 
using MeltaVo.Core.Code.Common.Services.Text;
using static MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;
using System.Text;
using DateTimeExtensions = MileFen.Core.Extensions.DateTimeExtensions;

namespace MeltaVo.Core.Code.Finances.Common
{
    public class Payslip
    {
        private readonly ITextService _textService;
        private const string PayDateFormat = "d MMMM yyyy";

        public Payslip()
        {
            // Resolving in the constructor means every Payslip, including those FinanceMapper
            // creates, needs ITextService registered beforehand.
            _textService = DependencyUtils.Resolve<ITextService>();
        }

        public long DocumentId { get; set; }
        public int FiscalYear { get; set; }
        public int Period { get; set; }
        public DateTime CreationDate { get; set; }
        public int CreationWeek { get; set; }
        public PeriodType PeriodType { get; set; }
        public PayslipStatus PayslipStatus { get; set; }
        public string DocumentAsBase64String { get; set; }

        public string DatevalueLabel => CreationDate.Convert(PayDateFormat);

        public string PeriodLabel => _textService.Format(Messages.Messages.period, TextType.Default);
        public string MaandLabel => _textService.Format(Messages.Messages.month, TextType.Default);
        public string WeekLabel => _textService.Format(Messages.Messages.week, TextType.Default);

        public string PeriodvalueLabel
        {
            get
            {
                //Payment Period Format = #PP (PerioderType) #Periode# #JaarcodeFiscaalJaar#
                var stringBuilder = new StringBuilder();

                // A PeriodType outside these three cases adds no prefix, leaving just period and
                // year. Example: Week, Period 12, FiscalYear Y gives the localized week text, a
                // space, 12, a space, then Y.
                switch (PeriodType)
                {
                    case PeriodType.Month:
                        stringBuilder.Append(MaandLabel);
                        stringBuilder.Append(" ");
                        break;
                    case PeriodType.Week:
                        stringBuilder.Append(WeekLabel);
                        stringBuilder.Append(" ");
                        break;
                    case PeriodType.Period:
                        stringBuilder.Append(PeriodLabel);
                        stringBuilder.Append(" ");
                        break;
                }

                stringBuilder.Append(Period);
                stringBuilder.Append(" ");
                stringBuilder.Append(FiscalYear);
                return stringBuilder.ToString();
            }
        }

        public string UpdatedPayslipText
        {
            get
            {
                // New and any unlisted status both give an empty string, so only Update yields the
                // localized updated notice.
                switch (PayslipStatus)
                {
                    case PayslipStatus.New:
                        return string.Empty;
                    case PayslipStatus.Update:
                        return _textService.Format(Messages.Messages.payslips_period_updated_label, TextType.Default);
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Fixed image resource names, the same for every payslip.
        /// </summary>
        public string ImageResourceDocument => "docs_document";
        public string ImageResourceDownload => "docs_document_preview";
        public string ImageResourceShare => "basic_share";

        /// <summary>
        /// Each read creates a new OpcoOverrideColor from three colour options and converts it to
        /// Color.
        /// </summary>
        public Color ListItemTintColor => new OpcoOverrideColor(ColorSets.TitleText,ColorSets.TitleText, PrinoraColors.Grey80);

        public Color ImageButtonColorIdle => new OpcoOverrideColor(SolneriaColors.UISecondaryTint60, RalrenorColors.UIGrey50, PrinoraColors.Grey40); 

        /// <summary>
        /// The pressed state carries no visible tint.
        /// </summary>
        public Color ImageButtonColorPressed => Color.Transparent;
    }
}
