using System.Collections.Generic;
using Newtonsoft.Json;

namespace MeltaVo.Core.Model.Timesheet
{
    /// <summary>
    /// Main timesheet data class. Contains an array of placements for a specific timesheet
    /// </summary>
    public class TimesheetData
    {
        /// <summary>
        /// Calendar Year for this timesheet.
        /// </summary>
        public int Year { get; set; }

        /// <summary>
        /// Calendar week number for this timesheet
        /// </summary>
        public int Week { get; set; }

        /// <summary>
        /// Collection of placements for this timesheet 
        /// </summary>
        public List<Placement> Placements { get; set; }

		/// <summary>
		/// Helper method to check if this object is not null and contains placements
		/// </summary>
		[JsonIgnore]
        public bool HasPlacements => Placements != null && Placements.Count > 0;

        /// <summary>
        /// Helper method to check if this object, contains placements and if all placements have a submitted timesheet
        /// </summary>
        public bool HasSubmittedTimesheets()
        {
            // With no placements this reports true, so a caller that waits for every timesheet to
            // be submitted stops instead of looping on an empty or null list.
            if (!HasPlacements)
            {
                return true; //returns true as to prevent a possible endless loop
            }

            // A placement counts as submitted only when it has an overview whose status is
            // anything other than Draft; a missing overview counts as not submitted.
            foreach (var placement in Placements)
            {
                if (placement.HoursOverview != null && placement.HoursOverview.Status != HoursSubmitStatus.Draft) 
                    continue;

                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks if a timesheet is final
        /// </summary>
        [JsonIgnore]
        public bool IsFinal
        {
            get
            {
                // Unlike HasSubmittedTimesheets this does not guard against a null Placements
                // list, so reading it before placements are set throws.
                foreach (var placement in Placements)
                {
                    if (placement.HoursOverview != null && placement.HoursOverview.Status != HoursSubmitStatus.Draft)
                        continue;

                    return false;
                }

                return true;
            }
        }
    }
}
