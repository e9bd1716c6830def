/*
 * SQLite row for one cached year and week, holding its date range, last update time and a
 * changed-shifts flag. Its date strings are parsed on read by the ignored properties.
 */
using MileFen.Core.Extensions;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;
using System.Collections.Generic;

namespace MeltaVo.Core.Code.Schedule.Entities
{
    [Table("WeekEntity")]
    public class WeekEntity
    {
        [PrimaryKey, AutoIncrement]
        public int Identifier { get; set; }

        public int Year { get; set; }

        public int Week { get; set; }

        public string StartDate { get; set; }

        public string EndDate { get; set; }

        public string LastUpdateDate { get; set; }

        public bool HasChangedShifts { get; set; }

        /// <summary>
        /// With the extension library's cascading calls, inserting, reading or deleting a week does
        /// the same for its shift rows.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.CascadeInsert | CascadeOperation.CascadeRead | CascadeOperation.CascadeDelete)]
        public List<ShiftEntity> ShiftEntities { get; set; }

        [Ignore]
        public DateTime DateTimeStartDate => StartDate.Convert();

        [Ignore]
        public DateTime DateTimeEndDate => EndDate.Convert();

        [Ignore]
        public DateTime DateTimeLastUpdateDate => LastUpdateDate.Convert();
    }
}
