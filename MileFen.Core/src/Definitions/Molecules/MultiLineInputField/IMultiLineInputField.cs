/*
 * Defines a multi-line text input container with separate interaction and content states. It holds
 * typography, an initial line count, hint text, padding for each side and state-based styling,
 * plus events and methods for text and focus.
 */
using System;
using MileFen.Core.Definitions.Atoms.View;
using MileFen.Core.Definitions.Molecules.Containers;
using MileFen.Core.Enums;
using MileFen.Core.Models.Molecules.MultiLineInputFields;

namespace MileFen.Core.Definitions.Molecules.MultiLineInputField;

public interface IMultiLineInputField :
    IContainer
{
    MultiLineInputFieldInteractionState InteractionState { get; set; }
    MultiLineInputFieldContentState ContentState { get; set; }

    float LineHeight { get; set; }
    int InitialLines { get; set; }
    float Kerning { get; set; }
    FontStyle FontStyle { get; set; }
    float TextSize { get; set; }
    string Text { get; set; }
    bool AutoCorrect { get; set; }
    string HintText { get; set; }
    float InputFieldPaddingTop { get; set; }
    float InputFieldPaddingRight { get; set; }
    float InputFieldPaddingBottom { get; set; }
    float InputFieldPaddingLeft { get; set; }
    StateStyling StateStyling { get; set; }
    
    /// <summary>
    /// ValueChanged carries a string and FocusChanged a bool. InteractionStateChanged carries the
    /// same enum type that InteractionState holds.
    /// </summary>
    event EventHandler<string> ValueChanged;
    event EventHandler<bool> FocusChanged;
    event EventHandler<MultiLineInputFieldInteractionState> InteractionStateChanged;
    
    void RequestFocus();
    void ClearFocus();
    void ClearText();
}
