/*
 * Holds a user's onboarding state and the due date, and turns the time left until that date into
 * localized text. GetRemainingText and IsExpired both call GetFormattedDueDate, which picks days,
 * hours or minutes and passes a rounded-up count to GetLabel; a null result means expired. The
 * text service is resolved once, in the constructor.
 */
using System;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Onboarding.Common
{
	public partial class OnboardingProcessInfo
	{
		private readonly ITextService _textService;

		public UserOnboardingStatus Status { get; set; }

		public UserOnboardingStep Step { get; set; }

		public OnlineOnboardingProcessInfo OnlineOnboardingProcess { get; set; }

		public DateTime DueDate { get; set; }

		public BankInfo SelectedBank { get; set; }

		public AdminCountry SelectedIDCountry { get; set; }

		public OnboardingProcessInfo()
		{
			_textService = DependencyUtils.Resolve<ITextService>();
		}

		public string GetRemainingText()
		{
			var formattedDueDate = GetFormattedDueDate();

			if (formattedDueDate == null)
			{
				return _textService.Format(Messages.Messages.onboarding_preboarding_remainingtext_expired, TextType.Body);
			}

			return _textService.Format(Messages.Messages.onboarding_preboarding_remainingtext, TextType.Body, formattedDueDate);
		}

		public bool IsExpired()
		{
			return GetFormattedDueDate() == null;
		}

		private string GetFormattedDueDate()
		{
			// DateTime.Now is local time, so DueDate is compared as local time; a due date in the
			// past gives a negative span.
			var remainingOnboardingDuationFromNow = DueDate - DateTime.Now;

			// Example: 25.5 hours left is more than one day and rounds up to 2 days; exactly 24
			// hours is not, so it becomes 24 hours.
			if (remainingOnboardingDuationFromNow > TimeSpan.FromDays(1))
			{
				return GetLabel((int)Math.Ceiling(remainingOnboardingDuationFromNow.TotalDays), Messages.Messages.onboarding_preboarding_day_single_label, Messages.Messages.onboarding_preboarding_day_plural_label);
			}
			else if (remainingOnboardingDuationFromNow > TimeSpan.FromHours(1))
			{
				return GetLabel((int)Math.Ceiling(remainingOnboardingDuationFromNow.TotalHours), Messages.Messages.onboarding_preboarding_hour_single_label, Messages.Messages.onboarding_preboarding_hour_plural_label);
			}

			return GetLabel((int)Math.Ceiling(remainingOnboardingDuationFromNow.TotalMinutes), Messages.Messages.onboarding_preboarding_minute_single_label, Messages.Messages.onboarding_preboarding_minute_plural_label);
		}

		private string GetLabel(int totalValue, string singleLabelKey, string pluralLabelKey)
		{
			// Only a negative count means expired; a span between minus one minute and zero rounds
			// up to 0 and still yields "0" minutes.
			if (totalValue < 0)
			{
				return null;
			}

			// Both zero and one take the singular key; only counts above one take the plural.
			var labelToShow = totalValue > 1 ? _textService.Format(pluralLabelKey, TextType.Default) : _textService.Format(singleLabelKey, TextType.Default);

			return totalValue + " " + labelToShow;
		}
	}
}
