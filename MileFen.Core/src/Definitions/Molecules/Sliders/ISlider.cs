/*
 * Slider contract shared by the single and double sliders. It holds disabled and dragging flags,
 * text fields for the min and max values, and the value range with its increment. It also sets the
 * colors and sizes of the background divider, the active-range divider and the dot, each with a
 * disabled color.
 */
using System.Drawing;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Atoms.View;

namespace MileFen.Core.Definitions.Molecules.Sliders;

public interface ISlider
{
    /// <summary>
    /// These members carry explicit public modifiers, which interface members allow; they are
    /// public either way.
    /// </summary>
    public bool IsDisabled { get; set; }
    public bool IsDragging { get; set; }

    public float InputFieldWidth { get; set; }
    public Color TextFieldTextColor { get; set; }
    public ITextField TextFieldMinValue { get; }
    public ITextField TextFieldMaxValue { get; }

    public double IncrementInterval { get; set; }
    public double MinimumValue { get; set; }
    public double MaximumValue { get; set; }

    public Color DividerBackgroundColor { get; set; }
    public Color DividerBackgroundColorDisabled { get; set; }
    public float HeightDividerBackground { get; set; }

    public Color DividerActiveRangeColor { get; set; }
    public Color DividerActiveRangeColorDisabled { get; set; }
    public float HeightDividerActiveRange { get; set; }

    public Color DotColor { get; set; }
    public Color DotColorDisabled { get; set; }
    public float DiameterDot { get; set; }
}
