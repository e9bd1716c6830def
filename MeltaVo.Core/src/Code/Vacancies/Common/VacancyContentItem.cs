/*
 * One entry inside a vacancy content block; its colors come from fixed brand and override values
 * rather than from its data, and LastItemInList is set by whoever builds the list.
 */
using System.Drawing;

using MileFen.Core.Common.Models;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;

namespace MeltaVo.Core.Code.Vacancies.Common
{
    public class VacancyContentItem
    {
        public VacancyContentItemType Type { get; set; }
        public string Description { get; set; }
        public string ImageUrl { get; set; }
        public Color ImageColor => ColorSets.BrandColor;
        public Color BackgroundColor => new OpcoOverrideColor(ColorSets.Background, ColorSets.Background, PrinoraColors.UIWhite);
        public bool LastItemInList { get; set; }
    }
}
