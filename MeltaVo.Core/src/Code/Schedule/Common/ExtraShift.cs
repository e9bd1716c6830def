/*
 * Holds one extra shift offer and derives the text, countdown and colours a view shows for it.
 * Times arrive as strings and are turned into DateTime values by Convert on every read. Dates and
 * times are formatted with a CultureInfo built from the current language code at that moment, so
 * the output follows a language change without rebuilding the object. The text and language
 * services are resolved in the constructor, so the dependency container must be ready before an
 * instance is created. No derived property is cached; each one is recomputed on access.
 */
using Newtonsoft.Json;
using MileFen.Core.Extensions;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using System;
using System.Globalization;
using Color = System.Drawing.Color;
using MeltaVo.Core.Messages;
using MileFen.Core.Common.Models;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;

namespace MeltaVo.Core.Code.Schedule.Common
{
    public class ExtraShift
    {
        /// <summary>
        /// These are the patterns passed to Convert: hours.minutes for clock times, a long weekday
        /// date for the schedule line, and day month year for analytics.
        /// </summary>
        private const string WeekDayTimeFormat = "HH.mm";
        private const string WeekDayFormat = "dddd d MMM yyyy";
        private const string AnalyticsTimeFormat = "dd MM yyyy";

        /// <summary>
        /// These are message keys, not display text; FormattedSummary passes them through the text
        /// service on each read.
        /// </summary>
        private static readonly string _companyTextText = Messages.Messages.baseshift_company_text;
        private static readonly string _taskTextKey = Messages.Messages.baseshift_task_text;
        private static readonly string _locationTextKey = Messages.Messages.baseshift_location_text;

        private readonly ITextService _textService;
        private readonly ILanguageService _languageService;

        public ExtraShift()
        {
            _textService = DependencyUtils.Resolve<ITextService>();
            _languageService = DependencyUtils.Resolve<ILanguageService>();
        }

        public int ShiftId { get; set; }

        public string PublicationEndTime { get; set; }

        public string StartTime { get; set; }

        public string EndTime { get; set; }

        public string CustomerName { get; set; }

        public string TaskName { get; set; }

        public bool Accepted { get; set; }

        public string Location { get; set; }

        public string PhoneNumber { get; set; }

        public string Weburl { get; set; }

        public string Videourl { get; set; }

        public ShiftAddress Address { get; set; }

        /// <summary>
        /// This is null when no address is set, which is the same case that makes AddressHidden
        /// true.
        /// </summary>
        public string ShiftAddressText => Address?.ToString();

        public DateTime StartDate => StartTime.Convert();

        public DateTime EndDate => EndTime.Convert();

        public DateTime PublicationEndDate => PublicationEndTime.Convert();

        public string ScheduleDate => StartDate.Convert(WeekDayFormat, new CultureInfo(_languageService.CurrentLanguageCode()));

        public string AnalyticsStartDate => StartDate.Convert(AnalyticsTimeFormat, new CultureInfo(_languageService.CurrentLanguageCode()));

        public string ScheduleTime
        {
            get
            {
                string start = StartDate.Convert(WeekDayTimeFormat, new CultureInfo(_languageService.CurrentLanguageCode()));
                string end = EndDate.Convert(WeekDayTimeFormat, new CultureInfo(_languageService.CurrentLanguageCode()));

                return $"{start} - {end}";
            }
        }

        /// <summary>
        /// The comparison is against local DateTime.Now, so the same object flips to expired over
        /// time and callers must read it again.
        /// </summary>
        public bool IsExpired => PublicationEndDate < DateTime.Now;

        public string CountdownTitle => _textService.Format(Messages.Messages.shift_extrashift_timer_closes_message, TextType.Title) + " " + FormattedTimerInformation;

        /// <summary>
        /// There are three outcomes. An expired offer gives a fixed zero clock. More than a day
        /// left gives whole days plus a singular or plural word, so 1.6 days gives "1" with the
        /// singular text and 2.3 days gives "2" with the plural text. Anything else gives the
        /// remaining time as hh:mm:ss.
        /// </summary>
        public string FormattedTimerInformation
        {
            get
            {
                if (IsExpired)
                {
                    return "00:00:00";
                }

                TimeSpan timeLeft = PublicationEndDate - DateTime.Now;
                if (timeLeft > TimeSpan.FromDays(1))
                {
                    string days = (int)timeLeft.TotalDays > 1 ? _textService.Format(Messages.Messages.shift_extrashift_timer_plural_message, TextType.Default) : _textService.Format(Messages.Messages.shift_extrashift_timer_single_message, TextType.Default);
                    days = " " + days;

                    // The cast truncates, so 2.9 days is shown as 2.
                    return ((int)timeLeft.TotalDays) + days;
                }

                return timeLeft.ToString(@"hh\:mm\:ss", new CultureInfo(_languageService.CurrentLanguageCode()));
            }
        }

        /// <summary>
        /// Company and task go on one line and location on a second, each written as label, colon
        /// and value; an empty or null value is shown as a dash. With CustomerName "A", no TaskName
        /// and Location "B", the result is the company label and ": A. ", the task label and ": -.
        /// ", a newline, then the location label and ": B.".
        /// </summary>
        public string FormattedSummary
        {
            get
            {
                var titleText = string.Empty;

                if (!string.IsNullOrEmpty(CustomerName))
                {
                    titleText += _textService.Format(_companyTextText, TextType.Label) + ": " + CustomerName + ". ";
                }
                else
                {
                    titleText += _textService.Format(_companyTextText, TextType.Label) + ": -. ";
                }

                if (!string.IsNullOrEmpty(TaskName))
                {
                    titleText += _textService.Format(_taskTextKey, TextType.Label) + ": " + TaskName + ". ";
                }
                else
                {
                    titleText += _textService.Format(_taskTextKey, TextType.Label) + ": -. ";
                }

                if (!string.IsNullOrEmpty(Location))
                {
                    titleText += $"\n{_textService.Format(_locationTextKey, TextType.Label)}: {Location}.";
                }
                else
                {
                    titleText += "\n" + _textService.Format(_locationTextKey, TextType.Label) + ": -.";
                }

                return titleText;
            }
        }

        /// <summary>
        /// Each Hidden flag lets a view drop a row when its source value is null or empty.
        /// </summary>
        public bool PhoneNumberHidden => string.IsNullOrEmpty(PhoneNumber);

        public bool AddressHidden => Address == null;

        public bool WebUrlHidden => string.IsNullOrEmpty(Weburl);

        public bool VideUrlHidden => string.IsNullOrEmpty(Videourl);

        public Color TextTintColor => ColorSets.BodyText;

        /// <summary>
        /// The colour is built from three palette colours; the image tint below follows the same
        /// OpcoOverrideColor pattern.
        /// </summary>
        public Color TimeTextTintColor => new OpcoOverrideColor(ColorSets.BrandColor, ColorSets.BrandColor, PrinoraColors.BrandPrimary1);

        public Color ImageTintColor => new OpcoOverrideColor(SolneriaColors.UISecondaryTint60, RalrenorColors.UIGrey60, PrinoraColors.Grey50);
    }
}
