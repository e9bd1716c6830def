/*
 * Carries one payment's date, amount, description, beneficiary and bank number, and derives from
 * them the texts and labels a payment row shows. Labels come from the text service resolved at
 * construction, and the derived texts are computed on each read. Only IsExpanded raises a property
 * change, so the view can toggle the expand state while the payment data is set once.
 */
using System;
using System.Drawing;
using System.Globalization;
using MileFen.Core.Extensions;
using MileFen.Core.Resources.ColorSets;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Finances.Common
{
    public class Payment : MvvmCross.ViewModels.MvxNotifyPropertyChanged
    {
        private readonly ITextService _textService;
        private readonly CultureInfo _dutchCultureInfo;

        /// <summary>
        /// Day-of-week, day and month pattern handed to the Convert extension for PayDateText.
        /// </summary>
        private const string _payDateFormat = "ddd d MMM";

        private bool _isExpanded;

        public Color TextColor => ColorSets.BodyText;

        public Payment()
        {
            _textService = DependencyUtils.Resolve<ITextService>();
            _dutchCultureInfo = new CultureInfo("nl");
        }

        public DateTime PayDate { get; set; }
        public decimal Amount { get; set; }
        public string Description { get; set; }
        public string Benificiant { get; set; }
        public string BankNumber { get; set; }

        public string PayDateText => PayDate.Convert(_payDateFormat);
        /// <summary>
        /// Uses the Dutch culture's general format, so 1234.5m becomes "1234,5", with a comma
        /// separator and no grouping.
        /// </summary>
        public string AmountText => Amount.ToString(_dutchCultureInfo);
        public string FullPayDateText => $"{_textService.Format(Messages.Messages.payments_offered_label, TextType.Label)} {PayDateText}";
        public string BenificiantLabel => _textService.Format(Messages.Messages.payments_benificiant_label, TextType.Label);
        public string BanknumberLabel => _textService.Format(Messages.Messages.payments_bank_label, TextType.Default);
        public string DescriptionLabel => _textService.Format(Messages.Messages.payments_description_label, TextType.Label);

        public bool IsExpanded { get => _isExpanded; set => SetProperty(ref _isExpanded, value); }

        public Color PageBackgroundColor => new MileFen.Core.Common.Models.OpcoOverrideColor(MileFen.Core.Resources.OpcoColors.SolneriaColors.UIWhite, MileFen.Core.Resources.OpcoColors.RalrenorColors.UIWhite, MileFen.Core.Resources.OpcoColors.PrinoraColors.UIWhite);
    }
}
