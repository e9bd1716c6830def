using System;
using System.Timers;
using MileFen.Core.Definitions.Molecules.Common;
using MileFen.Core.Enums;

namespace MileFen.Core.Definitions.Molecules.TimePickers;

/// <summary>
/// A TimePicker is a input element that provides the user with a interface for selecting a time
///
/// Refer to the MD3 spec https://m3.material.io/components/date-pickers/overview
/// </summary>
public interface ITimePicker :
    IDepthOverlay
{
    /// <summary>
    /// Fully qualified names, because MileFen.Core.Enums is also in scope.
    /// </summary>
    System.Drawing.Color HintTextColor { get; set; }
    System.Drawing.Color ImageButtonTintColor { get; set; }
    
    string ImageResourceClearValue { get; set; }
    string ImageResourceSelectValue { get; set; }
    string HintText { get; set; }
    string TextError { get; set; }
    string TextSuccess { get; set; }

    /// <summary>
    /// Null means no time has been chosen; the date part of the DateTime is not the point.
    /// </summary>
    DateTime? SelectedTime { get; set; }
    /// <summary>
    /// None, Success or Error; TextError and TextSuccess give the matching messages.
    /// </summary>
    TimePickerContentState ContentState { get; set; }

    /// <summary>
    /// A plain delegate rather than a command; it may be null if nothing is attached.
    /// </summary>
    Action FocusRequested { get; set; }
}
