/*
 * Range slider variant that adds input fields and current values for both the minimum and the
 * maximum.
 */
using MileFen.Core.Definitions.Molecules.InputFields;

namespace MileFen.Core.Definitions.Molecules.Sliders;

public interface ISliderDouble : ISlider
{
    public IBaseInputField InputFieldMinValue { get; }
    public IBaseInputField InputFieldMaxValue { get; }

    public double CurrentMinValue { get; set; }
    public double CurrentMaxValue { get; set; }
}
