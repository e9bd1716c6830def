/*
 * Amount entry built from two inner input fields. Each field has its own state styling, and both
 * share one interaction state. The amount is a decimal, with a separate MaxDigits setting.
 */
using MileFen.Core.Enums;
using MileFen.Core.Models.Molecules.MultiLineInputFields;

namespace MileFen.Core.Definitions.Molecules.InputFields
{
    public interface IFinanceInputField
    {
        int MaxDigits { get; set; }
        StateStyling LeftStateStyling { get; }
        StateStyling RightStateStyling { get; }
        decimal Amount { get; set; }
        IInputField LeftInputField { get; }
        IInputField RightInputField { get; }
        InputFieldInteractionState InteractionState { get; set; }
    }
}
