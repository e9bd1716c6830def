/*
 * SQLite row for one cached shift, linked to its week through WeekEntityIdentifier. Dates are
 * stored as strings. The ignored DateTime properties parse them on each read and are not persisted
 * as columns.
 */
using MileFen.Core.Extensions;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace MeltaVo.Core.Code.Schedule.Entities
{
    [Table("ShiftEntity")]
    public class ShiftEntity
    {
        /// <summary>
        /// Local row key assigned on insert. It is separate from the stored Id and CallUpId values.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Identifier { get; set; }

        [ForeignKey(typeof(WeekEntity))]
        public int WeekEntityIdentifier { get; set; }

        public int Id { get; set; }

        public int CallUpId { get; set; }

        public string StartDate { get; set; }

        public string EndDate { get; set; }

        public string Company { get; set; }

        public string Task { get; set; }

        public string Location { get; set; }
        
        public bool Confirmed { get; set; }

        public string EventName { get; set; }

        public string ShiftTitleStatus { get; set; }

        public bool ConfirmButtonHidden { get; set; }

        public bool IsOffered { get; set; }

        public bool AcceptAndRejectButtonsHidden { get; set; }

        /// <summary>
        /// Kept as separate string columns alongside StartDate and EndDate.
        /// </summary>
        public string OriginalStartDate { get; set; }

        public string OriginalEndDate { get; set; }

        [Ignore]
        public DateTime DateTimeStartDate => StartDate.Convert();

        [Ignore]
        public DateTime DateTimeEndDate => EndDate.Convert();
    }
}
