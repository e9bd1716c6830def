/*
 * Holds one holiday balance (hours, amount, hourly tariff, reference date and administration name)
 * and turns it into display strings and colors for a card. Numbers are formatted with a fixed
 * nl-NL culture, while the reference date follows the current app language. Labels come from
 * message resources passed through the text service. HolidayBalanceType is derived from which of
 * hours and amount are zero, and it decides whether the amount explanation is added to the
 * more-information text. The constructor resolves its services, so the dependency container must
 * be ready before an instance is created.
 */
using Newtonsoft.Json;
using MileFen.Core.Common.Models;
using MileFen.Core.Extensions;
using MileFen.Core.Resources;
using MileFen.Core.Resources.ColorSets;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using MileFen.Core.Colors;

namespace MeltaVo.Core.Code.HolidayBalance.Common;

public class HolidayBalance
{
    private readonly ILanguageService _languageService;
    private readonly CultureInfo _dutchCultureInfo;
    private readonly ITextService _textService;
    private const string DateFormat = "dd MMM yyyy";
    private const string CurrencyFormat = "C";
    /// <summary>
    /// Stored raw, and the getter applies title formatting on every read, so readers of the
    /// property always get the formatted form.
    /// </summary>
    private string _namePaymentAdministration;

    public HolidayBalance()
    {
        _languageService = DependencyUtils.Resolve<ILanguageService>();
        _dutchCultureInfo = new CultureInfo("nl-NL");
        _textService = DependencyUtils.Resolve<ITextService>();
    }

    public DateTime ReferenceDate { get; set; }
    public decimal HolidayHours { get; set; }
    public decimal HolidayAmount { get; set; }
    public decimal HourTariff { get; set; }

    public string NamePaymentAdministration
    {
        get => _textService.Format(_namePaymentAdministration, TextType.Title);
        set { _namePaymentAdministration = value; }
    }

    public HolidayBalanceType HolidayBalanceType
    {
        get
        {
            if (HolidayHours == 0 && HolidayAmount != 0)
            {
                return HolidayBalanceType.Amount;
            }
            else if (HolidayHours != 0 && HolidayAmount != 0)
            {
                return HolidayBalanceType.HoursAndAmount;
            }
            else
            {
                return HolidayBalanceType.Hours;
            }
        }
    }

    public string HolidayAmountText
    {
        get
        {
            var currencyText = HolidayAmount.ToString(CurrencyFormat, _dutchCultureInfo);
            // A zero amount is shown on its own, without the approximate-hours suffix.
            if (HolidayAmount == 0)
            {
                return currencyText;
            }

            // Whole hours the amount would buy, truncated toward zero: amount 250 with tariff 20
            // gives 12.5, shown as 12. A zero tariff yields 0 instead of dividing by zero.
            var approximately = HourTariff == 0 ? 0 : (int)(HolidayAmount / HourTariff);
            return currencyText + " (" + _textService.Format(Messages.Messages.holidaybalance_card_approximately_message, TextType.Default) + " " + approximately + " " + _textService.Format(Messages.Messages.holidaybalance_card_hour_message, TextType.Default) + ")";
        }
    }
    /// <summary>
    /// A new culture is built from the current language code on each read, so the date text follows
    /// language changes without recreating the object.
    /// </summary>
    public string ReferenceDateText => _textService.Format(Messages.Messages.holidaybalance_card_referencedate_message, TextType.Title) + " " + ReferenceDate.ToString(DateFormat, new CultureInfo(_languageService.CurrentLanguageCode()));
    public string HourTariffText => HourTariff.ToString(CurrencyFormat, _dutchCultureInfo);
    /// <summary>
    /// G29 drops the decimal's trailing zeros, so 8.50 hours prints as "8,5" with the nl-NL comma.
    /// </summary>
    public string HolidayHoursText => HolidayHours.ToString("G29", _dutchCultureInfo) + " " + _textService.Format(Messages.Messages.holidaybalance_card_hour_message, TextType.Default);
    public string HolidayAmountLabelText => "*" + _textService.Format(Messages.Messages.holidaybalance_card_amountlabel_message, TextType.Title);
    public string HolidayHoursLabelText => "*" + _textService.Format(Messages.Messages.holidaybalance_card_hourslabel_message, TextType.Title);
    public string MoreInformationText => "*" + _textService.Format(Messages.Messages.holidaybalance_card_moreinfo_message, TextType.Title);
    public string MoreInformationExplanationText
    {
        get
        {
            var sb = new StringBuilder();
            sb.Append(_textService.Format(Messages.Messages.holidaybalance_card_moreinfo_explanation_message, TextType.Default));
            // The Hours type adds nothing. Amount and HoursAndAmount append a second message
            // filled with the formatted administration name and the formatted tariff.
            switch (HolidayBalanceType)
            {
                case HolidayBalanceType.Hours:
                    break;
                default:
                    sb.Append(_textService.Format(Messages.Messages.holidaybalance_card_moreinfo_explanation_amount_message, TextType.Default, NamePaymentAdministration, HourTariffText));
                    break;
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Excluded from Newtonsoft.Json serialization.
    /// </summary>
    [JsonIgnore]
    public bool IsExtended { get; set; }
    /// <summary>
    /// Each read builds a new OpcoOverrideColor from three per-variant colors and returns it as a
    /// System.Drawing.Color.
    /// </summary>
    public System.Drawing.Color CardBackgroundColor => new OpcoOverrideColor(OpcoColors.SolneriaColors.UIWhite, OpcoColors.RalrenorColors.UIWhite, OpcoColors.PrinoraColors.UIWhite);
    public System.Drawing.Color NamePaymentAdministrationTextColor => MileFen.Core.Resources.ColorSets.ColorSets.BodyText;
    public System.Drawing.Color HolidayAmountTextColor => new OpcoOverrideColor(ColorSets.BrandColor, ColorSets.BrandColor, OpcoColors.PrinoraColors.BrandPrimary4Shade20);
    public System.Drawing.Color MoreInformationExplanationTextColor => ColorSets.SubtleBodyText;
}
