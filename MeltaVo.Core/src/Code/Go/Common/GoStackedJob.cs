/*
 * Represents a selectable job entry whose request number and start and end times are stored as
 * strings. Each setter goes through SetProperty, so bound views are notified of changes. The
 * combined time range is left out of JSON serialization and is also what ToString returns for
 * display.
 */
using MvvmCross.ViewModels;
using Newtonsoft.Json;

namespace MeltaVo.Core.Code.Go.Common
{
    public class GoStackedJob : MvxNotifyPropertyChanged
    {
        private string _requestNumber;
        private string _startTime;
        private string _endTime;
        private bool _selected;

        public string RequestNumber { get => _requestNumber; set => SetProperty(ref _requestNumber, value); }
        public string StartTime { get => _startTime; set => SetProperty(ref _startTime, value); }
        public string EndTime { get => _endTime; set => SetProperty(ref _endTime, value); }
        public bool Selected { get => _selected; set => SetProperty(ref _selected, value); }

        [JsonIgnore]
        public string FormattedStartEndTime
        {
            get
            {
                // The range is built only when both times are non-empty. For example, "08:00" with
                // an empty end time gives "" rather than a dangling "08:00 - ".
                if (!string.IsNullOrEmpty(StartTime) && !string.IsNullOrEmpty(EndTime))
                {
                    return $"{StartTime} - {EndTime}";
                }

                return string.Empty;
            }
        }

        public override string ToString()
        {
            return FormattedStartEndTime;
        }
    }
}
