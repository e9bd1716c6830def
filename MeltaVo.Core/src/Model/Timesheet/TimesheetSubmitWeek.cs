using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Model.Timesheet
{
	/// <summary>
	/// A week in the submit flow; its status and totals are all derived from the placements, so
	/// Placements must be set before any of them are read.
	/// </summary>
	public class TimesheetSubmitWeek : TimesheetWeek
	{
        readonly ITextService _textService;
        /// <summary>
        /// Constructor for this class
        /// </summary>
        /// <param name="key">See <see cref="AbstractGroupIdentifier"/></param>
        public TimesheetSubmitWeek(string key) : base(key)
	    {
	        _textService = DependencyUtils.Resolve<ITextService>();
	    }

		/// <summary>
		/// List of placements associated with this week
		/// </summary>
		public List<Placement> Placements { get; set; }

		/// <summary>
		/// Get's the timesheet status text as it should be shown in the UI
		/// </summary>
		[JsonIgnore]
		public string StatusText
		{
			get
			{
				// An error status takes precedence over draft, so a week that is both shows only
				// the error text.
				if (IsFout)
				{
					return _textService.Format(MeltaVo.Core.Messages.Messages.timesheet_status_error_message);
				}
                // A final week yields an empty string rather than null.
                return IsDraft ? _textService.Format(MeltaVo.Core.Messages.Messages.timesheet_status_draft_message) : string.Empty;
			}
		}

		/// <summary>
		/// Get's the timesheet status description text as it should be shown in the UI
		/// </summary>
		[JsonIgnore]
		public string StatusDescriptionText
		{
			get
			{
				if (IsFout)
				{
					return _textService.Format(MeltaVo.Core.Messages.Messages.timesheet_status_error_description_message);
				}

			    return IsDraft ? _textService.Format(MeltaVo.Core.Messages.Messages.timesheet_status_draft_description_message) : string.Empty;
			}
		}

		/// <summary>
		/// Get's the timesheet more info text as it should be shown in the UI
		/// </summary>
		[JsonIgnore]
		public string MoreInfoText
		{
			get { return _textService.Format(MeltaVo.Core.Messages.Messages.timesheet_moreinfo_message); }
		}

		/// <summary>
		/// Check if timesheet is in draft mode
		/// </summary>
		[JsonIgnore]
		public bool IsDraft
		{
			// Any single draft placement makes the whole week a draft; an empty list is never
			// draft.
			get { return Placements.Any(l => l.IsDraft()); }
		}

		/// <summary>
		/// Check if timesheet is not submitted
		/// </summary>
		[JsonIgnore]
		public bool IsFout
		{
			get
			{
				// Any single placement in error marks the whole week as in error.
				return Placements.Any(l => l.IsFout());
			}
		}

	    /// <summary>
	    /// Check if timesheet is in final mode
	    /// </summary>
	    [JsonIgnore]
	    public bool IsFinal => !IsFout && !IsDraft;

        /// <summary>
        /// Get's the total number of hours for the week (sum over all placements)
        /// </summary>
        [JsonIgnore]
		public int TotalHours
		{
			// Hours and minutes are summed separately, so TotalMinutes can exceed 59; combine them
			// with HoursLine.GetTotalHoursText to display.
			get { return Placements.Sum(l => l.TotalHours); }
		}

        /// <summary>
        /// Get's the total number of minutes for the week (sum over all placements)
        /// </summary>
        [JsonIgnore]
        public int TotalMinutes
        {
            get { return Placements.Sum(l => l.TotalMinutes); }
        }
    }
}
