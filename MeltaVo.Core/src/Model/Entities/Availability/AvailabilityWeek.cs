/*
 * A stored week of availability in the AVWeek table, linking one AvailabilityDay per weekday
 * through a foreign-key id and a cascading one-to-one relation. Dates are kept as strings written
 * in FullDateTimeFormat by the setters and turned back into DateTime by ignored properties, while
 * the last update is a number read through FromUnixTime. Ignored properties also build display
 * labels with the language and text services resolved in the constructor, and report whether any
 * day has availabilities or a special day. CreateMockFor builds an unsaved week of seven empty
 * days around a given date.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MileFen.Core.Extensions;
using SQLite;
using SQLiteNetExtensions.Attributes;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;
using ForeignKeyAttribute = SQLiteNetExtensions.Attributes.ForeignKeyAttribute;
using OneToOneAttribute = SQLiteNetExtensions.Attributes.OneToOneAttribute;
using PrimaryKeyAttribute = SQLite.PrimaryKeyAttribute;
using services=MeltaVo.Core.Services;

namespace MeltaVo.Core.Model.Entities.Availability
{
    
    [Table("AVWeek")]
    public class AvailabilityWeek
    {
        /// <summary>
        /// Storage format for StartDate and EndDate, and the label format when the last update
        /// falls in another year.
        /// </summary>
        private const string FullDateTimeFormat="yyyy-MM-dd HH:mm";

        /// <summary>
        /// The label formats narrow as the update gets nearer to now: month-day for this year, day
        /// and month name for this month, and time only for today.
        /// </summary>
        private const string MonthOnlyDateTimeFormat="MM-dd HH:mm";

        private const string DayOnlyDateTimeFormat="dd MMM HH:mm";
        
        private const string TimeOnlyDateTimeFormat="HH:mm";

        private const string WeekLabelMonthFormat = "MMMM";
        
        private readonly services.ILanguageService mLanguageService;
        
        private readonly ITextService mText;

        /// <summary>
        /// Services are resolved per instance, including for each row the database layer builds.
        /// </summary>
        public AvailabilityWeek()
        {
            mLanguageService = DependencyUtils.Resolve<services.ILanguageService>();
            mText = DependencyUtils.Resolve<ITextService>();
        }
        
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }
        
        /// <summary>
        /// Week and Year are week-numbering values that CreateMockFor fills from GetWeekOfYear and
        /// GetYearOfWeek.
        /// </summary>
        public long Year { get; set; }
        
        public long Week { get; set; }
        
        public string StartDate { get; set; }
        
        public string EndDate { get; set; }
        
        /// <summary>
        /// HasRefreshDateTime and LastUpdateLabel treat any value of zero or below as no refresh
        /// recorded.
        /// </summary>
        public long LastUpdateDate { get; set; }
        
        [ForeignKey(typeof(AvailabilityDay))]
        public int AvailabilityMondayId { get; set; }
        
        /// <summary>
        /// The id property is named explicitly because seven relations share the AvailabilityDay
        /// type, so the key cannot be inferred by type alone. Cascade all carries reads, writes and
        /// deletes on to the day.
        /// </summary>
        [OneToOne(nameof(AvailabilityMondayId), CascadeOperations = CascadeOperation.All)]
        public AvailabilityDay AvailabilityMonday { get; set; }
        
        [ForeignKey(typeof(AvailabilityDay))]
        public int AvailabilityTuesdayId { get; set; }
        
        [OneToOne(nameof(AvailabilityTuesdayId), CascadeOperations = CascadeOperation.All)]
        public AvailabilityDay AvailabilityTuesday { get; set; }
        
        [ForeignKey(typeof(AvailabilityDay))]
        public int AvailabilityWednesdayId { get; set; }
        
        [OneToOne(nameof(AvailabilityWednesdayId), CascadeOperations = CascadeOperation.All)]
        public AvailabilityDay AvailabilityWednesday { get; set; }
        
        [ForeignKey(typeof(AvailabilityDay))]
        public int AvailabilityThursdayId { get; set; }
        
        [OneToOne(nameof(AvailabilityThursdayId), CascadeOperations = CascadeOperation.All)]
        public AvailabilityDay AvailabilityThursday { get; set; }
        
        
        [ForeignKey(typeof(AvailabilityDay))]
        public int AvailabilityFridayId { get; set; }
        
        [OneToOne(nameof(AvailabilityFridayId), CascadeOperations = CascadeOperation.All)]
        public AvailabilityDay AvailabilityFriday { get; set; }
        
        
        [ForeignKey(typeof(AvailabilityDay))]
        public int AvailabilitySaturdayId { get; set; }
        
        [OneToOne(nameof(AvailabilitySaturdayId), CascadeOperations = CascadeOperation.All)]
        public AvailabilityDay AvailabilitySaturday { get; set; }
        
        
        [ForeignKey(typeof(AvailabilityDay))]
        public int AvailabilitySundayId { get; set; }
        
        [OneToOne(nameof(AvailabilitySundayId), CascadeOperations = CascadeOperation.All)]
        public AvailabilityDay AvailabilitySunday { get; set; }
        
        [Ignore]
        public DateTime DtLastUpdateDate => LastUpdateDate.FromUnixTime();
        
        [Ignore]
        public bool HasRefreshDateTime => LastUpdateDate > 0;
        
        [Ignore]
        public string LastUpdateLabel
        {
            get
            {
                // When no refresh is recorded, the label is empty instead of showing a zero-time
                // text.
                if (!HasRefreshDateTime)
                {
                    return string.Empty;
                }

                // Trace: an update earlier today uses HH:mm, such as "09:15". Another day this
                // month gives "dd MMM HH:mm", and another month this year gives "MM-dd HH:mm".
                // Another year keeps the full format. Days are compared only once year and month
                // match.
                var format = FullDateTimeFormat;
                if (DtLastUpdateDate.Year == DateTime.Now.Year)
                {
                    if (DtLastUpdateDate.Month == DateTime.Now.Month)
                    {
                        format = DtLastUpdateDate.Day == DateTime.Now.Day ? TimeOnlyDateTimeFormat : DayOnlyDateTimeFormat;
                    }
                    else
                    {
                        format = MonthOnlyDateTimeFormat;
                    }
                }
                
                // Month names in the day format follow the current language through this culture.
                // The prefix text comes from the text service, followed by one space.
                var culture = new CultureInfo(mLanguageService.CurrentLanguageCode());
                return mText.Format(MeltaVo.Core.Messages.Messages.availability_lastrefreshed_text) + " " + DtLastUpdateDate.ToString(format, culture);
            }
        }

        [Ignore]
        public DateTime DtStartDate => StartDate.Convert();

        [Ignore]
        public DateTime DtEndDate => EndDate.Convert();
        
        [Ignore]
        public string WeekLabel
        {
            get
            {
                // Takes the month name, in the current language, of the date that GetWeekDateTime
                // returns for the week start. The label is then capitalised, so "april wk 14"
                // becomes "April wk 14".
                var monthOfStartDate = DtStartDate.GetWeekDateTime().Convert(WeekLabelMonthFormat, new CultureInfo(mLanguageService.CurrentLanguageCode()));
                return ToCapital($"{monthOfStartDate} wk {Week.ToString()}");
            }
        }
        
        [Ignore]
        public bool HasIntervals
        {
            get
            {
                // Checks the days from Monday to Sunday and returns true at the first present day
                // that has availabilities; null days count as empty.
                if (AvailabilityMonday != null && AvailabilityMonday.HasAvailabilities)
                {
                    return true;
                }
                
                if (AvailabilityTuesday != null && AvailabilityTuesday.HasAvailabilities)
                {
                    return true;
                }
                
                if (AvailabilityWednesday != null && AvailabilityWednesday.HasAvailabilities)
                {
                    return true;
                }
                
                if (AvailabilityThursday != null && AvailabilityThursday.HasAvailabilities)
                {
                    return true;
                }
                
                if (AvailabilityFriday != null && AvailabilityFriday.HasAvailabilities)
                {
                    return true;
                }
                
                if (AvailabilitySaturday != null && AvailabilitySaturday.HasAvailabilities)
                {
                    return true;
                }
                
                if (AvailabilitySunday != null && AvailabilitySunday.HasAvailabilities)
                {
                    return true;
                }

                return false;
            }
        }
        
        [Ignore]
        public bool HasSpecialDays
        {
            get
            {
                // True as soon as any present day has an AvailabilitySpecialDay linked;
                // IsSpecialDay treats null days as false.
                if (IsSpecialDay(AvailabilityMonday))
                {
                    return true;
                }
                
                if (IsSpecialDay(AvailabilityMonday))
                {
                    return true;
                }
                
                if (IsSpecialDay(AvailabilityTuesday))
                {
                    return true;
                }
                
                if (IsSpecialDay(AvailabilityWednesday))
                {
                    return true;
                }
                
                if (IsSpecialDay(AvailabilityThursday))
                {
                    return true;
                }
               
                
                if (IsSpecialDay(AvailabilityFriday))
                {
                    return true;
                }
                
                if (IsSpecialDay(AvailabilitySaturday))
                {
                    return true;
                }
                
                if (IsSpecialDay(AvailabilitySunday))
                {
                    return true;
                }

                return false;
            }
        }

        public void SetStartDate(DateTime date)
        {
            // Stores the date as text using FullDateTimeFormat; DtStartDate converts it back
            // through the Convert extension.
            StartDate = date.Convert(FullDateTimeFormat);
        }

        public void SetEndDate(DateTime date)
        {
            EndDate = date.Convert(FullDateTimeFormat);
        }

        private static bool IsSpecialDay(AvailabilityDay? day)
        {
            return day?.AvailabilitySpecialDay != null;
        }

        private static string? ToCapital(string? input)
        {
            // Upper-cases only the first character; null or empty input is returned unchanged.
            return !string.IsNullOrEmpty(input) ? input.Substring(0, 1).ToUpper() + input.Substring(1) : input;
        }
        
        public static AvailabilityWeek CreateMockFor(DateTime dateTime)
        {
            // Builds a week that is never saved: all Ids stay zero and each of the seven days gets
            // an empty interval list.
            var week = new AvailabilityWeek();
            week.Week = dateTime.GetWeekOfYear();
            week.Year = dateTime.GetYearOfWeek();
            // Start is StartOfWeek(Monday) of the given date and end is six days after it, so days
            // 0 to 6 below run from Monday to Sunday.
            var startDate = dateTime.StartOfWeek(DayOfWeek.Monday);
            var endDate = startDate.AddDays(6);
            week.SetStartDate(startDate);
            week.SetEndDate(endDate);
            
            var days = new Dictionary<int, AvailabilityDay>();
                
            // Day i gets the date start plus i days and is stored under key i. The assignments
            // below map key 0 to Monday through key 6 to Sunday.
            for (int i = 0; i < 7; i++)
            {
                var day = new AvailabilityDay();
                day.Availabilities = new List<AvailabilityInterval>();
                day.SetDate(startDate.AddDays(i));
                days.Add(i, day);
            }
                
            week.AvailabilityMonday = days[0];
            week.AvailabilityTuesday = days[1];
            week.AvailabilityWednesday = days[2];
            week.AvailabilityThursday = days[3];
            week.AvailabilityFriday = days[4];
            week.AvailabilitySaturday = days[5];
            week.AvailabilitySunday = days[6];

            return week;
        }
    }
}
