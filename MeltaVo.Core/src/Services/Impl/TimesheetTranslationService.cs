/*
 * Supplies timesheet texts by key. The seven day-label keys become weekday names formatted in the
 * current app language, and every other key is looked up through the text service.
 */
using System;
using System.Globalization;
using System.Text;
using MvvmCross.IoC;
using MileFen.Core.Extensions;
using MeltaVo.Core.Code.Common.Services.Text;
using TextType = MeltaVo.Core.Code.Common.Services.Text.TextType;
using MeltaVo.Core.Messages;

namespace MeltaVo.Core.Services.Impl
{
    public class TimesheetTranslationService : ITimesheetTranslationService
    {
        /// <summary>
        /// ".NET custom date pattern for the abbreviated day name, for example "Mon" under an
        /// English culture.
        /// </summary>
        private const string FormatDayName = "ddd";

        [MvxInject]
        public ITextService TextService { get; set; }

        [MvxInject]
        public ILanguageService LanguageService { get; set; }

        string ITimesheetTranslationService.Get(TimesheetTextKey key)
        {
            switch (key)
            {
                case TimesheetTextKey.DayLabelMonday:
                    return GetDayLabel(DayOfWeek.Monday);
                case TimesheetTextKey.DayLabelTuesday:
                    return GetDayLabel(DayOfWeek.Tuesday);
                case TimesheetTextKey.DayLabelWednesday:
                    return GetDayLabel(DayOfWeek.Wednesday);
                case TimesheetTextKey.DayLabelThursday:
                    return GetDayLabel(DayOfWeek.Thursday);
                case TimesheetTextKey.DayLabelFriday:
                    return GetDayLabel(DayOfWeek.Friday);
                case TimesheetTextKey.DayLabelSaturday:
                    return GetDayLabel(DayOfWeek.Saturday);
                case TimesheetTextKey.DayLabelSunday:
                    return GetDayLabel(DayOfWeek.Sunday);
                default:
                    // Any key other than the seven day labels is resolved by MessageUtils with the
                    // Default text type.
                    return MessageUtils.GetText(key, TextService, TextType.Default);
            }
        }

        private string GetDayLabel(DayOfWeek dayOfWeek)
        {
            // Only the weekday of this date is used. The label comes from formatting the date, not
            // from the text service.
            DateTime day = DateTime.Today.StartOfWeek(dayOfWeek);
            // A new CultureInfo is built from the current language code on each call. A code the
            // platform does not recognise makes the constructor throw CultureNotFoundException.
            return day.Convert(FormatDayName, new CultureInfo(LanguageService.CurrentLanguageCode()));
        }
    }
}
