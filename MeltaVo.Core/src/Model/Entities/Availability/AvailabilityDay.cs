/*
 * Stored availability day with one row per day. It holds its date as text, an optional special-day
 * record and a list of intervals, all saved together through cascading relations. Display labels
 * are computed from the stored text on every read and formatted in the culture of the current app
 * language.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MileFen.Core.Extensions;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace MeltaVo.Core.Model.Entities.Availability
{
    [Table("AVDay")]
    public class AvailabilityDay
    {
        /// <summary>
        /// SetDate writes this minute-precision pattern into Date, and DtDate reads it back.
        /// </summary>
        private const string FullDateTimeFormat = "yyyy-MM-dd HH:mm";
        private const string FormatDayName = "ddd";
        private const string TitleDateFormat = "dddd dd MMMM";

        private readonly ILanguageService mLanguageService;

        /// <summary>
        /// Every instance resolves the language service here, including the ones the SQLite library
        /// builds through this parameterless constructor when it reads rows.
        /// </summary>
        public AvailabilityDay()
        {
            mLanguageService = DependencyUtils.Resolve<ILanguageService>();
        }

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        [ForeignKey(typeof(AvailabilitySpecialDay))]
        public int AvailabilitySpecialDayId { get; set; }

        [OneToOne(CascadeOperations = CascadeOperation.All)]
        public AvailabilitySpecialDay AvailabilitySpecialDay { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<AvailabilityInterval> Availabilities { get; set; }

        public string Date { get; set; }

        /// <summary>
        /// True only when the list is loaded and non-empty, so a null list counts as having no
        /// intervals.
        /// </summary>
        [Ignore]
        public bool HasAvailabilities => Availabilities != null && Availabilities.Count > 0;

        [Ignore]
        public DateTime DtDate => Date.Convert();

        [Ignore]
        public string DayLabel => DtDate.Convert(FormatDayName, new CultureInfo(mLanguageService.CurrentLanguageCode()));

        [Ignore]
        public string DayTitleLabel => DtDate.Convert(TitleDateFormat, new CultureInfo(mLanguageService.CurrentLanguageCode()));

        public void SetDate(DateTime date)
        {
            Date = date.Convert(FullDateTimeFormat);
        }
    }
}
