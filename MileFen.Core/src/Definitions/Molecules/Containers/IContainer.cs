/*
 * Layout container that is the base for cards, dialogs, headers and input fields. It adds
 * orientation, spacing, one overall padding plus padding for each side, corner radius, curve
 * height, masking and a border.
 */
using MileFen.Core.Colors;
using MileFen.Core.Definitions.Atoms.View;
using MileFen.Core.Enums;

namespace MileFen.Core.Definitions.Molecules.Containers
{
    public interface IContainer : IView
    {
        ViewOrientation ViewOrientation { get; set; }
        RgnColor BackgroundColor { get; set; }
        float Spacing { get; set; }
        float Padding { get; set; }
        float PaddingTop { get; set; }
        float PaddingRight { get; set; }
        float PaddingBottom { get; set; }
        float PaddingLeft { get; set; }
        float CornerRadius { get; set; }
        float CurveHeight { get; set; }
        bool HasMask { get; set; }
        RgnColor BorderColor { get; set; }
        float BorderWidth { get; set; }
    }
}
