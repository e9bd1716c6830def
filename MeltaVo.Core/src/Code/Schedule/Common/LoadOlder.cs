/*
 * A list header that asks for older shifts. Its localized action title, reload icon and tint are
 * built like LoadMore's, apart from the message key and the third palette colour. Display values
 * are marked JsonIgnore, and the text service is resolved at construction.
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
    public class LoadOlder : IListHeader
    {
        /// <summary>
        /// This defaults to true unless a caller sets it otherwise.
        /// </summary>
        public bool Sticky { get; set; } = true;

        protected readonly ITextService TextService;

        public LoadOlder()
        {
            TextService = DependencyUtils.Resolve<ITextService>();
        }

        [JsonIgnore] public string Title => TextService.Format(Messages.Messages.shiftloadolderitem_action, TextType.Action);

        [JsonIgnore] public string ImageResource => "basic_reload";

        [JsonIgnore] public Color ImageTintColor => new OpcoOverrideColor(SolneriaColors.UISecondaryTint60, RalrenorColors.UIGrey50, PrinoraColors.Grey50);
    }
}
