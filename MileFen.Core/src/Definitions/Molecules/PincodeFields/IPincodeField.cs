/*
 * Describes a pincode entry field: the code string, an error-state duration, keyboard-hiding and
 * input-blocking flags, a content state, dot, digit and border colors, a completion command, and
 * focus control.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Atoms.View;
using MileFen.Core.Enums;

namespace MileFen.Core.Definitions.Molecules.PincodeFields;

public interface IPincodeField
{
    string Pincode { get; set; }
    int ErrorStateDuration { get; set; }
    bool ShouldHideKeyboard { get; set; }
    bool BlockInput { get; set; }
    PincodeFieldContentState ContentState { get; set; }
    
    Color DotEmptyColor { get; set; }
    Color DotFilledColor { get; set; }
    Color DotErrorColor { get; set; }
    Color DigitBackgroundColor { get; set; }
    Color BorderIdleColor { get; set; }
    Color BorderActiveColor { get; set; }
    
    /// <summary>
    /// The command takes no argument, so within this contract the entered code is read through
    /// Pincode.
    /// </summary>
    IMvxAsyncCommand PincodeCompleteCommand { get; set; }
    
    void RequestFocus();
    void ClearFocus();
}
