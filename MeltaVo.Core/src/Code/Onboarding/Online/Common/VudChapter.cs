/*
 * A list header whose title, explanation and stickiness are set by callers, while both colours are
 * read-only and derived from theme values.
 */
using System.Drawing;
using MileFen.Core.Common.Models;
using MileFen.Core.Definitions.Molecules.ListView;
using MileFen.Core.Resources;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;

namespace MeltaVo.Core.Code.Onboarding.Online.Common;

/// <summary>
/// Sticky list header; the text colour is the only per-label override.
/// </summary>
public partial class VudChapter : IListHeader
{
    public string Title { get; set; }

    public string Explanation { get; set; }

    public bool Sticky { get; set; }

    public Color HeaderBackgroundColor => ColorSets.BrandColor;

    /// <summary>
    /// A new OpcoOverrideColor is created on every get, from three colours in this fixed order.
    /// </summary>
    public Color TextFieldTextTintColor => new OpcoOverrideColor(SolneriaColors.BrandTertiary, RalrenorColors.UIWhite, PrinoraColors.UIWhite);
}
