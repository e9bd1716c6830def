/*
 * Stored details of one availability entry: free-text fields about the task, place, customer,
 * approval and creation, plus the original start and end times kept as text.
 */
using System;
using MileFen.Core.Extensions;
using SQLite;

namespace MeltaVo.Core.Model.Entities.Availability
{
    [Table("AVInfo")]
    public class AvailabilityInfo
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string Note { get; set; }

        /// <summary>
        /// StartOriginal and EndOriginal hold text that DtStartDate and DtEndDate parse on every
        /// read; the parsed values are never stored.
        /// </summary>
        public string StartOriginal { get; set; }

        public string EndOriginal { get; set; }

        public string Task { get; set; }

        public string Location { get; set; }

        public string Customer { get; set; }

        public string SpecialAvailabilityReason { get; set; }

        public string Approval { get; set; }

        public string EventName { get; set; }

        public string CreationBy { get; set; }

        public string CreationTime { get; set; }

        public string CreationSource { get; set; }

        public string ApprovalBy { get; set; }

        public string ApprovalTime { get; set; }

        public string ApprovalSource { get; set; }

        public string TotalText { get; set; }

        /// <summary>
        /// [Ignore] keeps these computed values out of the table.
        /// </summary>
        [Ignore]
        public DateTime DtStartDate => StartOriginal.Convert();

        [Ignore]
        public DateTime DtEndDate => EndOriginal.Convert();
    }
}
