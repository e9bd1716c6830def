/*
 * Display model for one external link: DocumentMapper fills the name and identifier, while the
 * icon names and colors are fixed values.
 */
namespace MeltaVo.Core.Code.MyAgreements.Common
{
    using System.Drawing;

    using MileFen.Core.Common.Models;
    using MileFen.Core.Resources.ColorSets;
    using static MileFen.Core.Resources.OpcoColors;

    public class ExternalLink
    {
        public string Name { get; set; }

        public string Identifier { get; set; }

        public string ImageResourceLink => "basic_link";

        /// <summary>
        /// Each override takes three values in the same per-brand order used by LeftImageTintColor
        /// (Solneria, Ralrenor, Prinora). The new object is converted implicitly to string, and a
        /// new one is built on every read.
        /// </summary>
        public string ImageResourceRight => new OpcoOverrideString("arrows_chevron_right","basic_external", "arrows_chevron_right");

        /// <summary>
        /// The first two brands share the title text color.
        /// </summary>
        public Color TextColor => new OpcoOverrideColor(
                                      ColorSets.TitleText,
                                      ColorSets.TitleText,
                                      PrinoraColors.Grey80);
        
        public Color LeftImageTintColor => new OpcoOverrideColor(
                                               SolneriaColors.BrandSecondary,
                                               RalrenorColors.BrandPrimary1,
                                               PrinoraColors.BrandPrimary4Shade20);
    }
}
