/*
 * One dated entry in a shift's history, which ToString renders as the localized label of its type,
 * a colon and the date.
 */
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;
using MileFen.Core.Extensions;

namespace MeltaVo.Core.Code.Schedule.Common
{
    public class ShiftHistoryItem
    {
        /// <summary>
        /// Full weekday name, two-digit day, full month name, four-digit year and 24-hour time.
        /// </summary>
        private const    string           dateTimeFormat = "dddd dd MMMM yyyy, HH:mm";
        protected readonly ITextService   TextService;

        public DateTime                 HistoryDate     { get; set; }
        public ShiftHistoryType         HistoryType     { get; set; }

        public ShiftHistoryItem()
        {
            TextService    = DependencyUtils.Resolve<ITextService>();
        }

        public override string  ToString()
        {
            return MessageUtils.GetText(HistoryType, TextService, TextType.Label) + ": " + HistoryDate.Convert(dateTimeFormat);
        }
    }
}
