/*
 * Single-value slider variant with one input field and a current value.
 */
using MileFen.Core.Definitions.Molecules.InputFields;

namespace MileFen.Core.Definitions.Molecules.Sliders;

public interface ISliderSingle : ISlider
{
    public IBaseInputField InputField { get; }
    public double CurrentValue { get; set; }
}
