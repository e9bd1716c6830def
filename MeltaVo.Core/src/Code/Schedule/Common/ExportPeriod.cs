/*
 * Describes a run of whole weeks, counted from the current week, that can be picked for export.
 * Both dates are recomputed from DateTime.Now on every read.
 */
using MvvmCross.ViewModels;
using MileFen.Core.Extensions;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;
using System;

namespace MeltaVo.Core.Code.Schedule.Common
{
    public class ExportPeriod : MvxNotifyPropertyChanged
    {
        private const int _daysInWeek = 7;
        private readonly ITextService _textService;

        public int NumberOfWeeks { get; set; }

        public DateTime EndDate
        {
            get
            {
                // Covers exactly NumberOfWeeks*7 days inclusive. With 2 weeks starting on a
                // Monday, adding 13 days ends on the second Sunday.
                return StartDate.AddDays((NumberOfWeeks * _daysInWeek) - 1);
            }
        }

        public int StartWeek { get; set; }

        public DateTime StartDate
        {
            get
            {
                // StartWeek 0 gives the current week's Monday as StartOfWeek returns it, and
                // StartWeek 1 gives the Monday seven days later.
                return DateTime.Now.StartOfWeek(DayOfWeek.Monday).AddDays(StartWeek * _daysInWeek);
            }
        }

        public string Prefix
        {
            get
            {
                switch (StartWeek)
                {
                    case 0:
                        return _textService.Format(Messages.Messages.schedule_export_period_week, TextType.Title);
                    default:
                        // Any StartWeek other than 0 shows the week label followed by the week
                        // number of StartDate.
                        return _textService.Format(Messages.Messages.week, TextType.Title) + " " + StartDate.GetWeekOfYear();
                }
            }
        }

        private bool _isChecked;

        public bool IsChecked
        {
            get => _isChecked;
            set => SetProperty(ref _isChecked, value);
        }

        public ExportPeriod()
        {
            _textService = DependencyUtils.Resolve<ITextService>();
        }

        public override string ToString()
        {
            // Removes every period, including any that appear in abbreviated month names from the
            // date pattern.
            return (Prefix + " (" + StartDate.Convert("dd MMM") + ")").Replace(".", "");
        }
    }
}
