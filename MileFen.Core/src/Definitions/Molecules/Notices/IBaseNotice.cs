using System.Drawing;
using MileFen.Core.Colors;
using MileFen.Core.Enums;

namespace MileFen.Core.Definitions.Molecules.Notices;

/// <summary>
/// Shared look of notices; State selects among Info, Warning, Error, Success and Custom.
/// </summary>
public interface IBaseNotice
{
    NoticeState State { get; set; }
    Color ImageTintColor { get; set; }
    string ImageResource { get; set; }
    bool ShowIcon { get; set; }
    float CornerRadius { get; set; }
    /// <summary>
    /// Background and border use RgnColor; the image tint uses System.Drawing.Color.
    /// </summary>
    RgnColor BackgroundColor { get; set; }
    float BorderWidth { get; set; }
    RgnColor BorderColor { get; set; }
}
