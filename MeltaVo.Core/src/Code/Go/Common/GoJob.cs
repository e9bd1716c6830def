using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using MileFen.Core.Extensions;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Go.Common;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MileFen.Core.Resources.ColorSets;
using MileFen.Core.Common.Models;
using static MileFen.Core.Resources.OpcoColors;

namespace MeltaVo.Core.Code.Go.Common
{
	/// <summary>
	///     A job.
	/// </summary>
	public class GoJob : MvxNotifyPropertyChanged
	{
		/// <summary>
		/// Dates are shown as day, full month name and four-digit year, as in "3 March 2024",
		/// joined with " - " when there is an end date.
		/// </summary>
		private const string dateFormat = "d MMMM yyyy";

		private readonly ITextService    _textService;
		private readonly ILanguageService _languageService;

		/// <summary>
		///     Gets or sets the Brand name.
		/// </summary>
		/// <value>
		///     The Brand.
		/// </value>
		public string Brand { get; set; }

		/// <summary>
		///     Gets or sets the function.
		/// </summary>
		/// <value>
		///     The function.
		/// </value>
		public string Function { get; set; }

		/// <summary>
		///     Gets or sets the location.
		/// </summary>
		/// <value>
		///     The location.
		/// </value>
		public string Location { get; set; }

		/// <summary>
		///     Gets or sets the request number.
		/// </summary>
		/// <value>
		///     The request number.
		/// </value>
		public string RequestNumber { get; set; }

		/// <summary>
		///     Gets or sets the start date.
		/// </summary>
		/// <value>
		///     The start date.
		/// </value>
		public DateTime StartDate { get; set; }

		/// <summary>
		///     Gets or sets the end date.
		/// </summary>
		/// <value>
		///     The end date.
		/// </value>
		public DateTime? EndDate { get; set; }

		/// <summary>
		///     Gets or sets the time of the start.
		/// </summary>
		/// <value>
		///     The start time.
		/// </value>
		public string StartTime { get; set; }

		/// <summary>
		///     Gets or sets the time of the end.
		/// </summary>
		/// <value>
		///     The end time of date.
		/// </value>
		public string EndTime { get; set; }

		/// <summary>
		///     Gets or sets the distance in meters.
		/// </summary>
		/// <value>
		///     The distance in meters.
		/// </value>
		public long DistanceInMeters { get; set; }

		/// <summary>
		///     Gets ors set the job description.
		/// </summary>
		/// <value>
		///     The description.
		/// </value>
		public string JobDescription { get; set; }

		/// <summary>
		///     Gets or sets the practical information.
		/// </summary>
		/// <value>
		///     The practical information.
		/// </value>
		public string PracticalInformation { get; set; }

		/// <summary>
		///     Gets or sets the publication end date.
		/// </summary>
		/// <value>
		///     The publication end date.
		/// </value>
		public DateTime PublicationEndDate { get; set; }

		/// <summary>
		///     Gets or sets the status.
		/// </summary>
		/// <value>
		///     The status.
		/// </value>
		public GoJobRequestStatus Status { get; set; }

		/// <summary>
		///     Gets or sets the phone number.
		/// </summary>
		/// <value>
		///     The phone number.
		/// </value>
		public string PhoneNumber { get; set; }

		/// <summary>
		/// Gets or sets the geo location data
		/// </summary>
		public GoGeoData GeoLocation { get; set; }

		/// <summary>
		///     Gets or sets the go job type.
		/// </summary>
		/// <value>
		///     The go job type.
		/// </value>
		public GoJobType GoJobType { get; set; }

		/// <summary>
		///     Gets or sets a value to indicate if this job is the detailed job when selected job is type cluster
		/// </summary>
		public bool IsDetailJob { get; set; }

		/// <summary>
		///    Gets or sets a value to indicate if this job is a cluster job
		/// </summary>
		public bool IsClusterJob { get; set; }

		/// <summary>
		///    Gets or sets the job type cluster
		/// </summary>
		public GoJobTypeCluster TypeJobCluster { get; set; }

		/// <summary>
		///    Gets or sets the number of jobs in the cluster
		/// </summary>
		public int ClusterJobCount { get; set; }

		/// <summary>
		///    Gets or sets whether the option time slot is selected
		/// </summary>
		public bool IsOptionalTimeSlotChecked { get; set; }

		/// <summary>
		///    Gets or sets the cluster weeks
		/// </summary>
		public List<GoClusterWeek> ClusterWeeks { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="GoJob"/> class.
		/// </summary>
		public GoJob()
		{
			// Services are resolved in the parameterless constructor, so the container has to be
			// ready before any job is created, including jobs built by JSON deserialisation.
			_textService = DependencyUtils.Resolve<ITextService>();
			_languageService = DependencyUtils.Resolve<ILanguageService>();
		}

		/// <summary>
		/// Gets the appropriate image resource status icon.
		/// </summary>
		[JsonIgnore]
		public string ImageResourceStatus => GoJobType == GoJobType.JobOverview ? "basic_pen_nib" : "basic_task_check";

		/// <summary>Gets the color of the status dot.</summary>
		/// <value>
		///     The color of the status dot.
		/// </value>
		[JsonIgnore]
		public Color StatusColor
		{
			// The JobOverview type takes priority over Status, so an overview card always gets the
			// timer colour whatever the application status is.
			get
			{
				if (GoJobType == GoJobType.JobOverview)
				{
					return new OpcoOverrideColor(
                            SolneriaColors.BrandQuaternary,
                            RalrenorColors.BrandPrimary1Shade30,
                            PrinoraColors.BrandPrimary1
                        );
				}

				switch (Status)
				{
					case GoJobRequestStatus.Pending:
						return new OpcoOverrideColor(
                            SolneriaColors.BrandPrimary,
                            RalrenorColors.BrandPrimary1,
                            PrinoraColors.BrandPrimary1
                        );
					case GoJobRequestStatus.Approved:
						return ColorSets.Positive;
					case GoJobRequestStatus.Rejected:
						return ColorSets.Negative;
				}

				// A status outside the three handled cases falls back to the positive colour, the
				// same as Approved.
				return ColorSets.Positive;
			}
		}

		/// <summary>
		/// Gets the status title text.
		/// </summary>
		[JsonIgnore]
		public string StatusTitleText
		{
			get
			{
				// For JobOverview the title is the timer label plus the countdown, which changes
				// every second; UpdateTimerText raises the change so the view re-reads it.
				if (GoJobType == GoJobType.JobOverview)
				{
					return _textService.Format(
                            Core.Messages.Messages.go_timer_label,
                            TextType.Label
                        ) + " " + GetFormattedTimer();
				}

				switch (Status)
				{
					case GoJobRequestStatus.Pending:
						return _textService.Format(
                            Core.Messages.Messages.go_status_pending_label,
                            TextType.Label
                        );
					case GoJobRequestStatus.Approved:
						return _textService.Format(
                            Core.Messages.Messages.go_status_approved_label,
                            TextType.Label
                        );
					case GoJobRequestStatus.Rejected:
						return _textService.Format(
                            Core.Messages.Messages.go_status_rejected_label,
                            TextType.Label
                        );
				}

				// A status outside the three handled cases gives an empty title rather than null.
				return string.Empty;
			}
		}

		/// <summary>
		/// Gets the status body text.
		/// </summary>
		[JsonIgnore]
		public string StatusBodyText
		{
			get
			{
				if (GoJobType == GoJobType.JobOverview)
				{
					return _textService.Format(
                        Core.Messages.Messages.go_timer_body,
                        TextType.Body
                    );
				}

				switch (Status)
				{
					case GoJobRequestStatus.Pending:
						return _textService.Format(
                            Core.Messages.Messages.go_status_pending_body,
                            TextType.Body
                        );
					case GoJobRequestStatus.Approved:
						return _textService.Format(
                            Core.Messages.Messages.go_status_approved_body,
                            TextType.Body
                        );
					case GoJobRequestStatus.Rejected:
						// A rejected application shows the job's practical information as its body
						// instead of a translated message, so it can be null.
						return PracticalInformation;
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the publication end date has passed.
		/// </summary>
		/// <value>
		/// <c>true</c> if expired; otherwise, <c>false</c>.
		/// </value>
		[JsonIgnore]
		public bool IsExpired => PublicationEndDate < DateTime.Now;

		/// <summary>
		/// Gets a value to indicate if the count pill should be visible
		/// </summary>
		[JsonIgnore]
		public bool IsCountPillVisible => IsClusterJob && GoJobType == GoJobType.JobOverview;

		/// <summary>
		/// Gets the formatted timer.
		/// </summary>
		/// <returns></returns>
		private string GetFormattedTimer()
		{
			// The remaining time is measured against the local clock, the same as IsExpired, and
			// is held at zero once the publication end date has passed.
			TimeSpan timerValue = PublicationEndDate - DateTime.Now;
			if (timerValue < TimeSpan.Zero) timerValue = TimeSpan.Zero;
			// Only a span of more than a full day is shown in days; exactly one day or less falls
			// through to the hh:mm:ss form.
			if (timerValue > TimeSpan.FromDays(1))
			{
				// The whole-day count picks the label, so 1 day 5 h shows "1" with the single
				// label and 2 days 3 h shows "2" with the plural label.
				string timepartLabel = (int)timerValue.TotalDays > 1
						? _textService
						.Format(
							Core.Messages.Messages.go_timer_plural_label,
							TextType.Label
						)
						: _textService
						.Format(
							Core.Messages.Messages.go_timer_single_label,
							TextType.Label
						);
				timepartLabel = " " + timepartLabel;

				// Days are truncated rather than rounded, so 2.9 days reads as 2.
				return (
					(int)timerValue
					.TotalDays).ToString() +
					timepartLabel;
			}
			else
			{
				// The "hh" format gives only the hours part of the span, from 0 to 23. A span of
				// one full day or less, such as 5 h 3 min 7 s, shows as "05:03:07".
				return timerValue.ToString(
							"hh\\:mm\\:ss",
							new CultureInfo(
								_languageService
								.CurrentLanguageCode()));
			}

		}

		[JsonIgnore]
		public string FormattedDate
		{
			get
			{
				// A detail job in a cluster overview takes its date range from the cluster weeks
				// instead of from its own StartDate and EndDate.
				if (IsClusterJob && IsDetailJob && GoJobType == GoJobType.JobOverview)
				{
					return GetClusterFormattedDate();
				}

				// Jobs without an EndDate show only their start date.
				return GetFormattedDate(StartDate, EndDate);
			}
		}

		private string GetFormattedDate(DateTime startDate, DateTime? endDate)
		{
			var formattedDate = startDate.Convert(dateFormat);

			if (endDate.HasValue)
			{
				formattedDate += $" - {endDate.Value.Convert(dateFormat)}";
			}

			return formattedDate;
		}

		private string GetClusterFormattedDate()
		{
			// The range runs from the StartDate of the first job on the first day of the first
			// week to the EndDate of the last job on the last day of the last week. The week, day
			// and job lists are expected to be in date order.
			DateTime? startDate = null, endDate = null;

			var firstWeek = ClusterWeeks.FirstOrDefault();
			if (firstWeek != null)
			{
				var firstDay = firstWeek.ClusterDays.FirstOrDefault();
				if (firstDay != null)
				{
					var firstJob = firstDay.ClusterJobs.FirstOrDefault();
					startDate = firstJob?.StartDate;
				}
			}

			var lastWeek = ClusterWeeks.LastOrDefault();
			if (lastWeek != null)
			{
				var lastDay = lastWeek.ClusterDays.LastOrDefault();
				if (lastDay != null)
				{
					var lastJob = lastDay.ClusterJobs.LastOrDefault();
					endDate = lastJob?.EndDate;
				}
			}

			// startDate stays null when the first week, its first day or that day's first job is
			// missing, and the job's own StartDate is used then. An empty end only leaves the range open.
			return GetFormattedDate(startDate ?? StartDate, endDate);
		}


		/// <summary>
		///     Gets the formatted time.
		/// </summary>
		/// <value>
		///     The formatted time.
		/// </value>
		[JsonIgnore]
		public string FormattedTime
		{
			get
			{
				// A cluster detail job in the overview shows no time, which also sets
				// IsTimeHidden.
				if(IsClusterJob && IsDetailJob && GoJobType == GoJobType.JobOverview)
				{
					return null;
				}

				// Times are shown only for jobs without an EndDate, so multi-day jobs have their
				// time hidden.
				if (!EndDate.HasValue)
				{
					// With no EndTime only the StartTime is shown, without a trailing " - ".
					return string.IsNullOrEmpty(EndTime) ?
						StartTime :
						StartTime + " - " + EndTime;
				}

				return null;
			}
		}

		/// <summary>
		///		Get if the time is hidden
		/// </summary>
		[JsonIgnore]
		public bool IsTimeHidden => string.IsNullOrEmpty(FormattedTime);


		/// <summary>
		///     Gets the formatted location.
		/// </summary>
		/// <value>
		///     The formatted location.
		/// </value>
		[JsonIgnore]
		public string FormattedLocationAndDistance
		{
			get
			{
				var metersText = _textService.Format(Core.Messages.Messages.go_distance_label, TextType.Default);
				// The integer division truncates toward zero, so 1999 m reads as "1km" and
				// anything under 1000 m reads as "0km".
				return Location + " | " + (DistanceInMeters / 1000) + "km " + metersText;
			}
		}

		/// <summary>
		/// Gets the request number in case of needing to track through analytics.
		/// </summary>
		/// <returns>The request number.</returns>
		[JsonIgnore]
		public string AnalyticsCustomDimensionRequestNumber => RequestNumber;

		/// <summary>
		///     Gets or sets the image resource calendar icon
		/// </summary>
		[JsonIgnore]
		public string ImageResourceCalendar => "basic_calendar";

        /// <summary>
        ///     Gets or sets the image resource time icon
        /// </summary>
        [JsonIgnore]
        public string ImageResourceTime => "basic_clock";

		/// <summary>
		///     Gets or sets the image resource location icon
		/// </summary>
		[JsonIgnore]
		public string ImageResourceLocation => "basic_marker";

        /// <summary>
        ///     Gets or sets the selected color
        /// </summary>
        [JsonIgnore]
        public Color SelectedColor => new OpcoOverrideColor
		    (SolneriaColors.UIWhite, RalrenorColors.UIWhite, PrinoraColors.UIWhite);

		/// <summary>
		///     Gets or sets the non-selected color
		/// </summary>
		[JsonIgnore]
		public Color UnSelectedColor => new OpcoOverrideColor
            (SolneriaColors.UIWhite, RalrenorColors.UIWhite, PrinoraColors.UIWhite);

		/// <summary>
		///     Gets or sets the color of the text and image
		/// </summary>
		[JsonIgnore]
		public Color TextAndImageColor => new OpcoOverrideColor
            (SolneriaColors.BrandSecondary, RalrenorColors.UIGrey60, PrinoraColors.Grey80);

        /// <summary>
        ///		Gets or sets the pill cluster count color
        /// </summary>
        [JsonIgnore]
        public Color PillClusterCountColor
        {
            get
            {
                // The third brand gets Color.Empty here and in the other pill colours, so it has
                // no specific colour for these pills.
                var colorStorage = new OpcoOverrideColor
                    (SolneriaColors.UIGrey20, RalrenorColors.UIGrey30, Color.Empty);
                return colorStorage;
            }
        }

        /// <summary>
        ///		Gets or sets the pill cluster type color
        /// </summary>
        [JsonIgnore]
        public Color PillClusterTypeColor
        {
            get
            {
                // Any cluster type other than MultipleJobs uses the same quaternary colour as the
                // overview status dot.
                var colorStorage = TypeJobCluster == GoJobTypeCluster.MultipleJobs ?
                    new OpcoOverrideColor(SolneriaColors.BrandSenary, RalrenorColors.BrandPrimary2Shade20, Color.Empty) :
                    new OpcoOverrideColor(SolneriaColors.BrandQuaternary, RalrenorColors.BrandPrimary1Shade30, Color.Empty);
                return colorStorage;
            }
        }

		/// <summary>
		///		Gets or sets the pill cluster count text color
		/// </summary>
		[JsonIgnore]
		public Color PillClusterCountTextColor
		{
			get
			{
				// Every branch here returns the same colours. Only the second brand's colour
				// differs by cluster type, and only in PillClusterTypeTextColor.
				switch (TypeJobCluster)
				{
					case GoJobTypeCluster.MultipleJobs:
						return new OpcoOverrideColor(
                            SolneriaColors.BrandSecondary, 
                            RalrenorColors.UIGrey60, 
                            Color.Empty
                        );
					case GoJobTypeCluster.LongJobs:
						return new OpcoOverrideColor(
                            SolneriaColors.BrandSecondary, 
                            RalrenorColors.UIGrey60, 
                            Color.Empty
                        );
				}
				return new OpcoOverrideColor(
                    SolneriaColors.BrandSecondary, 
                    RalrenorColors.UIGrey60, 
                    Color.Empty
                );
			}
		}

        /// <summary>
        ///		Gets or sets the pill cluster type text color
        /// </summary>
        [JsonIgnore]
        public Color PillClusterTypeTextColor
        {
			get
			{
				switch (TypeJobCluster)
				{
					case GoJobTypeCluster.MultipleJobs:
						return new OpcoOverrideColor(
                            SolneriaColors.BrandSecondary, 
                            RalrenorColors.UIGrey60, 
                            Color.Empty
                        );
					case GoJobTypeCluster.LongJobs:
						return new OpcoOverrideColor(
                            SolneriaColors.BrandSecondary, 
                            RalrenorColors.UIWhite, 
                            Color.Empty
                        );
				}
				return new OpcoOverrideColor(
                    SolneriaColors.BrandSecondary, 
                    RalrenorColors.UIWhite, 
                    Color.Empty
                );
			}
		}

        /// <summary>
        ///		Gets or sets the pill cluster with the job count title text
        /// </summary>
        [JsonIgnore]
        public string PillClusterCountTitle =>
            _textService.Format(
                Core.Messages.Messages.go_jobMetaData_tag_cluster_size_label,
                TextType.Label,
                ClusterJobCount
            );

        /// <summary>
        ///		Gets or sets the pill cluster with the job type title text
        /// </summary>
        [JsonIgnore]
        public string PillClusterTypeTitle =>
            MessageUtils.GetText(TypeJobCluster, _textService, TextType.Label);

        /// <summary>
        ///     Update the timer text on the view
        /// </summary>
        public void UpdateTimerText()
        {
            // Only the title is raised because the countdown appears only there. The colour and
            // body for JobOverview do not depend on time.
            RaisePropertyChanged(() => StatusTitleText);
        }
	}
}
