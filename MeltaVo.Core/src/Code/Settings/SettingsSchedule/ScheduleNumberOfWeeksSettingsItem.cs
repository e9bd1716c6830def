/*
 * Turns a schedule length in weeks into a localized action label. The label text comes from a text
 * service that is resolved from the dependency container when the item is built.
 */
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Settings.Common.Models;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Settings.SettingsSchedule
{
    public class ScheduleNumberOfWeeksSettingsItem
    {
        private readonly ITextService _textService;   
        
        public ScheduleNumberOfWeeksSettingsItem()
        {
            // The service is resolved in the parameterless constructor, so the container must be
            // set up before any instance is created.
            _textService = DependencyUtils.Resolve<ITextService>();
        }
        public int ScheduleNumberOfWeeks { get; set; }

        public override string ToString()
        {
            // Only 1, 2, 4 and 6 have labels. Any other count, such as 0 or 3, skips every case
            // and yields an empty string.
            switch (ScheduleNumberOfWeeks)
            {
                case 1:
                    return _textService.Format(Messages.Messages.settingsschedule_week_oneweek_action, TextType.Action);
                case 2:
                    return _textService.Format(Messages.Messages.settingsschedule_week_twoweeks_action, TextType.Action);
                case 4:
                    return _textService.Format(Messages.Messages.settingsschedule_week_fourweeks_action, TextType.Action);
                case 6:
                    return _textService.Format(Messages.Messages.settingsschedule_week_sixweeks_action, TextType.Action);
            }

            return string.Empty;
        }
    }
}
