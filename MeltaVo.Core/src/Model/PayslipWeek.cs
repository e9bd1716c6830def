/*
 * One week's group of payslips, keyed through AbstractGroupIdentifier, with the localized header
 * and message texts a week section shows. Payslips starts as an empty list and grows only through
 * AddPayslip, while the date range and week number are set from outside.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Extensions;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Model
{
    public class PayslipWeek : AbstractGroupIdentifier
    {
        private readonly ITextService _textService;
        private readonly ILanguageService _languageService;

        public PayslipWeek(string key) : base(key)
        {
            Payslips = new List<Payslip>();
            _textService = DependencyUtils.Resolve<ITextService>();
            _languageService = DependencyUtils.Resolve<ILanguageService>();
        }

        public int Year { get; set; }
        public int Week { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }

        public List<Payslip> Payslips { get; private set; }

        public int PayslipCount => Payslips.IsNullOrEmpty() ? 0 : Payslips.Count;

        public void AddPayslip(Payslip payslip)
        {
            Payslips.Add(payslip);
        }

        /// <summary>
        /// True once at least one payslip has been added.
        /// </summary>
        public bool PayslipDocumentAvailable => !Payslips.IsNullOrEmpty();

        /// <summary>
        /// Week 7 gives "WK 7"; FullHeaderText then appends " | " and HeaderText.
        /// </summary>
        public string WeekText => "WK " + Week;

        public string FullHeaderText => WeekText + " | " + HeaderText;

        private const string StartDateFormat = "d MMM";
        private const string EndDateFormat = "d MMM yyyy";

        /// <summary>
        /// Start date without year, the localized "to" text, then the end date with year; a new
        /// CultureInfo from the current language code is built for each date on every read.
        /// </summary>
        public string HeaderText =>
            $"{StartDate.ToString(StartDateFormat, new CultureInfo(_languageService.CurrentLanguageCode()))} {_textService.Get("finance.to.text")} {EndDate.ToString(EndDateFormat, new CultureInfo(_languageService.CurrentLanguageCode()))}";

        public string NoPayslipsText => _textService.Get("payments.no.payslips.text");

        public string ShowPayslipsText => _textService.Get("payments.show.payslips.text");

        /// <summary>
        /// HeaderText is passed to the text lookup as an extra argument together with
        /// TextType.Default.
        /// </summary>
        public string NoPaymentsInWeekText =>
            _textService.Get("payments.paymentweek.no.payments.text", TextType.Default, HeaderText);

        public string HeaderTitle => _textService.Get("payments.paymentweek.header.title");

        public string ExplanationText => _textService.Get("payments.paymentweek.explanation.text");
    }
}
