/*
 * Image toggle button with a size, image padding, an alternative flag, one image resource for each
 * checked or unchecked and idle, pressed or disabled pair, and four tint colors.
 */
using System.Drawing;
using MileFen.Core.Definitions.Atoms.View;

namespace MileFen.Core.Definitions.Molecules.ToggleButtons;

public interface IImageToggleButton: IToggleButton
{
    float Width { get; set; }
    float Height { get; set; }
    float PaddingImage { get; set; }
    bool IsAlternative { get; set; }
    string ImageResourceUncheckedIdle { get; set; }
    string ImageResourceCheckedIdle { get; set; }
    string ImageResourceUncheckedPressed { get; set; }
    string ImageResourceCheckedPressed { get; set; }
    string ImageResourceUncheckedDisabled { get; set; }
    string ImageResourceCheckedDisabled { get; set; }
    Color ImageTintIdleUnchecked { get; set; }
    Color ImageTintIdleChecked { get; set; }
    /// <summary>
    /// Only the idle tints are split by checked state; pressed and disabled use one tint each.
    /// </summary>
    Color ImageTintPressed { get; set; }
    Color ImageTintDisabled { get; set; }
}
