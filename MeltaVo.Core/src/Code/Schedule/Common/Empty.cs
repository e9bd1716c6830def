/*
 * Placeholder item for an empty schedule list. It supplies a localized label and a fixed image
 * name, and it records whether the list was loaded from cache.
 */
using Newtonsoft.Json;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Schedule.Common
{
    public class Empty
    {
        protected readonly ITextService TextService;

        public bool LoadedFromCache { get; set; }

        public Empty()
        {
            TextService = DependencyUtils.Resolve<ITextService>();
        }

        [JsonIgnore]
        public string Text => TextService.Format(Messages.Messages.shiftemptyitem_title, TextType.Label);

        [JsonIgnore]
        public string ImageResource => "schedule_overview_empty";
    }
}
