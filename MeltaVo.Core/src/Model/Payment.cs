/*
 * Represents one offered payment and its display strings. The pay date uses a short day-and-month
 * pattern, the amount uses the Dutch currency format, and the labels come from a text service
 * resolved at construction.
 */
using System;
using System.Globalization;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Extensions;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Model
{
	public class Payment
	{
		private readonly ITextService _textService;
	    private readonly ILanguageService _languageService;
	    private readonly CultureInfo _dutchCultureInfo;

		private const string _payDateFormat = "ddd d MMM";
	    private const string CurrencyFormat = "C";

		public Payment()
		{
			_textService = DependencyUtils.Resolve<ITextService>();
		    _languageService = DependencyUtils.Resolve<ILanguageService>();
		    _dutchCultureInfo = new CultureInfo("nl");
		}
		
		#region "Public Propreties"

		public DateTime PayDate { get; set; }
		public decimal Amount { get; set; }
		public string Description { get; set; }
		public string Benificiant { get; set; }
		public string BankNumber { get; set; }
		/// <summary>
		/// Formats through the Convert extension with the ddd d MMM pattern, which contains no
		/// year.
		/// </summary>
		public string PayDateText => PayDate.Convert(_payDateFormat);
	    public string AmountText => Amount.ToString(CurrencyFormat, _dutchCultureInfo);
		/// <summary>
		/// Puts the offered label and a space before the short pay date.
		/// </summary>
		public string FullPayDateText => _textService.Get("payments.offered.text") + " " + PayDateText;
		public string BenificiantLabel => _textService.Get("payments.benificiant.label.text");
		public string BanknumberLabel => _textService.Get("payments.bank.label.text");
		public string DescriptionLabel => _textService.Get("payments.description.label.text");

		#endregion
	}
}
