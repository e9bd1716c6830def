using System;
using Newtonsoft.Json;
using MileFen.Core.Extensions;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Model.Timesheet
{
	/// <summary>
	/// Week header used to group timesheet entries; the key is passed to the base group identifier.
	/// </summary>
	public class TimesheetWeek : AbstractGroupIdentifier
	{
	    readonly ITextService _textService;
	    /// <summary>
        /// Constructor for this class
        /// </summary>
        /// <param name="key">See <see cref="AbstractGroupIdentifier"/></param>
        public TimesheetWeek(string key) : base(key)
	    {
	        // The text service is resolved at construction, so the dependency container must be
	        // set up before any week is created.
	        _textService = DependencyUtils.Resolve<ITextService>();
	    }

        /// <summary>
        /// Calendar Year for this timesheet week
        /// </summary>
		public int Year { get; set; }

        /// <summary>
        /// Calendar Week for this timesheet week
        /// </summary>
		public int Week { get; set; }

        /// <summary>
        /// Start date for this timesheet week
        /// </summary>
		public DateTime StartDate { get; set; }

        /// <summary>
        /// End date for this timesheet week
        /// </summary>
		public DateTime EndDate { get; set; }

        /// <summary>
        /// Whether or not this is the current week (ie: days that are today's date)
        /// </summary>
		public bool IsCurrent { get; set; }

        /// <summary>
        /// Day number plus abbreviated month name, as used in the week label.
        /// </summary>
        const string DayDateFormat = "d MMM";

        /// <summary>
        /// Get's a readable format for this object
        /// </summary>
		public override string ToString()
		{
			// Produces a label such as "WK 12 | 3 Mar - 9 Mar", with a trailing space, where the
			// separator comes from the localised date_fromto text.
			return $"WK {Week} | {StartDate.Convert(DayDateFormat)} {_textService.Format(MeltaVo.Core.Messages.Messages.date_fromto)} {EndDate.Convert(DayDateFormat)} ";
		}
	}
}
