/*
 * Shared badge shape: an RgnColor background, a corner radius, a diameter and its own IsVisible
 * flag rather than IView's IsHidden.
 */
using MileFen.Core.Colors;

namespace MileFen.Core.Definitions.Molecules.Badges
{
    public interface IBaseBadge
    {   
        RgnColor BackgroundColor { get; set; }
        float CornerRadius { get; set; }
        float Diameter { get; set; }
        bool IsVisible { get; set; }
    }
}
