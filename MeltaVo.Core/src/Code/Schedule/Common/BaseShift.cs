/*
 * Holds one shift's schedule data and derives the localized strings and visibility flags that a
 * shift view binds to. Every derived string is recomputed on each read from the current field
 * values, so a change to Company, Task, Location, EventName or the dates shows up on the next
 * read. Derived members are marked JsonIgnore, so only the raw data is serialized. Only Confirmed
 * and IsChecked raise change notifications.
 */
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using MileFen.Core.Extensions;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;
using System;

namespace MeltaVo.Core.Code.Schedule.Common
{
    public abstract class BaseShift : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// Resolved from the dependency container when any subclass is constructed, so ITextService
        /// must be registered before a shift is created.
        /// </summary>
        protected readonly ITextService TextService;

        /// <summary>
        /// Field labels are formatted again on every read.
        /// </summary>
        private string _companyTextText => TextService.Format(Messages.Messages.baseshift_company_text, TextType.Label);
        private string _taskTextKey => TextService.Format(Messages.Messages.baseshift_task_text, TextType.Label);
        private string _locationTextKey => TextService.Format(Messages.Messages.baseshift_location_text, TextType.Label);

        public long Id { get; set; }

        public long CallUpId { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public string Company { get; set; }

        public string Task { get; set; }

        public string Location { get; set; }

        public string EventName { get; set; }

        public bool Confirmed { get => _confirmed; set => SetProperty(ref _confirmed, value); }

        public bool IsChecked { get => _isChecked; set => SetProperty(ref _isChecked, value); }

        private const string longDateFormat = "dddd dd MMM yyyy";
        private const string hourMinuteFormat = "HH:mm";

        /// <summary>
        /// Both flags start true, so a new shift counts as confirmed and checked until something
        /// assigns false.
        /// </summary>
        private bool _confirmed = true;
        private bool _isChecked = true;

        protected BaseShift()
        {
            TextService = DependencyUtils.Resolve<ITextService>();
        }

        [JsonIgnore] public string FormattedDate => TextService.Format(StartDate.Convert(longDateFormat), TextType.Title);
        /// <summary>
        /// Joins the start and end clock times, e.g. 09:00 and 17:30 give "09:00 - 17:30".
        /// </summary>
        [JsonIgnore] public string FormattedTime => (StartDate.Convert(hourMinuteFormat)) + " - " + (EndDate.Convert(hourMinuteFormat));
        /// <summary>
        /// Always lists all three fields, writing "-" for a null or empty value and putting the
        /// location after a newline, e.g. "Company: A. Task: -." then "Location: B.", with the
        /// labels as formatted.
        /// </summary>
        [JsonIgnore] public string FormattedSummary
        {
            get
            {
                string formattedSummary = string.Empty;

                if (!string.IsNullOrEmpty(Company))
                { formattedSummary += $"{_companyTextText}: {Company}. "; }
                else
                { formattedSummary += $"{_companyTextText}: -. "; }

                if (!string.IsNullOrEmpty(Task))
                { formattedSummary += $"{_taskTextKey}: {Task}. "; }
                else
                { formattedSummary += $"{_taskTextKey}: -. "; }

                if (!string.IsNullOrEmpty(Location))
                { formattedSummary += $"\n{_locationTextKey}: {Location}."; }
                else
                { formattedSummary += $"\n{_locationTextKey}: -."; }

                return formattedSummary;
            }
        }

        [JsonIgnore]
        public string FormattedEventName
        {
            get
            {
                if (string.IsNullOrEmpty(EventName))
                {
                    return string.Empty;
                }
                else
                {
                    // Looks up a title under the prefix plus the raw name; when the lookup returns
                    // the key itself, that is treated as no translation and the raw EventName is
                    // shown.
                    const string prefixKey = "baseshift_eventname_";
                    var key = prefixKey + EventName;
                    var text = TextService.Get(key, TextType.Title);

                    return key == text ? EventName : text;
                }
            }
        }

        [JsonIgnore]
        public bool EventNameHidden
        {
            get
            {
                return string.IsNullOrEmpty(EventName);
            }
        }

        [JsonIgnore]
        public bool TaskHidden
        {
            get
            {
                return string.IsNullOrEmpty(Task);
            }
        }

        [JsonIgnore]
        public bool CompanyHidden
        {
            get
            {
                return string.IsNullOrEmpty(Company);
            }
        }
    }
}
