/*
 * A list item that asks for more shifts, showing a localized action title and a reload icon with a
 * palette-dependent tint. Its display values are computed and marked JsonIgnore, so serialization
 * leaves them out. The text service is resolved when the item is constructed, so the dependency
 * container must be ready first.
 */
using System;
using Newtonsoft.Json;
using MileFen.Core.Common.Models;
using MileFen.Core.Extensions;
using MileFen.Core.Definitions.Molecules.ListView;
using static MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;
using Color = System.Drawing.Color;

namespace MeltaVo.Core.Code.Schedule.Common
{
    public class LoadMore
    {
        protected readonly ITextService TextService;

        public LoadMore()
        {
            TextService = DependencyUtils.Resolve<ITextService>();
        }

        [JsonIgnore] public string Title => TextService.Format(Messages.Messages.shiftloadmoreitem_action, TextType.Action);

        [JsonIgnore] public string ImageResource => "basic_reload";

        [JsonIgnore] public Color ImageTintColor => new OpcoOverrideColor(SolneriaColors.UISecondaryTint60, RalrenorColors.UIGrey50, PrinoraColors.Grey80);
    }
}
