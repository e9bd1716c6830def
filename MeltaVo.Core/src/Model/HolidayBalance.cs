/*
 * Models one holiday balance and exposes display strings for it. Labels come from a localized text
 * service, amounts use Dutch culture, and dates follow the current app language. Services are
 * resolved in the constructor, so the dependency container must be ready before an instance is
 * created. The balance type, derived from hours and amount, decides whether the explanation
 * includes the administration name and tariff.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Extensions;
using System.Globalization;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Model
{
    public class HolidayBalance
    {
        private readonly ILanguageService _languageService;
        private readonly CultureInfo _dutchCultureInfo;
        private readonly ITextService _textService;

        public HolidayBalance()
        {
            _languageService = DependencyUtils.Resolve<ILanguageService>();
            _dutchCultureInfo = new CultureInfo("nl");
            _textService = DependencyUtils.Resolve<ITextService>();
        }

        const string DateFormat = "dd MMM yyyy";
        const string CurrencyFormat = "C";

        public DateTime ReferenceDate { get; set; }
        public string Key { get; set; }
        public decimal HolidayHours { get; set; }
        public decimal HolidayAmount { get; set; }
        public decimal HourTariff { get; set; }
        public string NamePaymentAdministration { get; set; }
        public HolidayBalanceType HolidayBalanceType
        {
            get
            {
                // Only a zero hour count with a nonzero amount gives Amount, and both nonzero
                // gives HoursAndAmount. Every other case, including both zero, gives Hours.
                if (HolidayHours == 0 && HolidayAmount != 0)
                {
                    return HolidayBalanceType.Amount;
                }
                else if (HolidayHours != 0 && HolidayAmount != 0)
                {
                    return HolidayBalanceType.HoursAndAmount;
                }
                return HolidayBalanceType.Hours;
            }
        }

        /// <summary>
        /// Unlike the amounts, the date uses a culture built from the current language code on each
        /// read.
        /// </summary>
        public string ReferenceDateText => _textService.Get("holidaybalance.card.referencedate.message") + " " + ReferenceDate.ToString(DateFormat, new CultureInfo(_languageService.CurrentLanguageCode()));
        public string HolidayAmountText
        {
            get
            {
                var holidayAmount = HolidayAmount.ToString(CurrencyFormat, _dutchCultureInfo);
                // A zero amount is shown on its own, with no hour estimate.
                if (HolidayAmount == 0)
                {
                    return holidayAmount;
                }
                // Counts the whole hours the amount buys, truncated: 250 at a tariff of 20 gives
                // 12.5, shown as 12. A zero tariff gives 0 instead of a decimal division by zero.
                var hours = HourTariff == 0 ? 0 : (int)(HolidayAmount / HourTariff);
                return holidayAmount + " | " + _textService.Get("holidaybalance.card.approximately.message") + " " + hours.ToString() + " " + _textService.Get("holidaybalance.card.hour.message");
            }
        }

        public string HourTariffText => HourTariff.ToString(CurrencyFormat, _dutchCultureInfo);
        /// <summary>
        /// G29 drops trailing zeros, so 8.50 hours reads as 8,5 with the Dutch comma.
        /// </summary>
        public string HolidayHoursText => HolidayHours.ToString("G29", _dutchCultureInfo) + " " + _textService.Get("holidaybalance.card.hour.message");
        public string HolidayAmountLabelText => _textService.Get("holidaybalance.card.amountlabel.message");
        public string HolidayHoursLabelText => _textService.Get("holidaybalance.card.hourslabel.message");
        public string MoreInformationText => _textService.Get("holidaybalance.card.moreinfo.message");
        public string MoreInformationExplanationText
        {
            get
            {
                var info = new StringBuilder();
                info.Append(_textService.Get("holidaybalance.card.moreinfo.explanation.message"));
                // The amount part, filled with the administration name and the formatted tariff,
                // is appended only when the derived type is not the enum's zero value.
                if (HolidayBalanceType != default(HolidayBalanceType))
                {
                    info.Append(_textService.Get("holidaybalance.card.moreinfo.explanation.amount.message", Code.Common.Services.Text.TextType.Default, NamePaymentAdministration, HourTariffText));
                }
                return info.ToString();
            }
        }

        /// <summary>
        /// Left out of Newtonsoft JSON, so it is neither read from nor written to the payload.
        /// </summary>
        [JsonIgnore]
        public bool IsExtended { get; set; }
    }
}
