using System.Globalization;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.Utils
{
    public static class GoUtils
    {
        /// <summary>
        /// Countdown to <paramref name="expireDate"/>: more than a day shows whole days with the
        /// single/plural label ("2 days"), otherwise hh:mm:ss.
        /// </summary>
        public static string GetGoRegistrationTimerText(DateTime expireDate)
        {
            var textService = DependencyUtils.Resolve<ITextService>();
            TimeSpan timerValue = expireDate - DateTime.Now;
            if (timerValue < TimeSpan.Zero)
            {
                timerValue = TimeSpan.Zero;
            }

            if (timerValue > TimeSpan.FromDays(1))
            {
                var label = (int)timerValue.TotalDays > 1
                    ? textService?.Format(MeltaVo.Core.Messages.Messages.go_timer_plural_label, TextType.Label)
                    : textService?.Format(MeltaVo.Core.Messages.Messages.go_timer_single_label, TextType.Label);
                return ((int)timerValue.TotalDays).ToString() + " " + label;
            }

            var languageCode = DependencyUtils.Resolve<ILanguageService>()?.CurrentLanguageCode();
            return timerValue.ToString("hh\\:mm\\:ss", string.IsNullOrEmpty(languageCode) ? CultureInfo.CurrentCulture : new CultureInfo(languageCode));
        }
    }
}
