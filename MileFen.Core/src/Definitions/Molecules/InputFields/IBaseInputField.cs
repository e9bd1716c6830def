/*
 * Core input field on top of IContainer. It holds text, hint, typography, colors, inner padding
 * and keyboard settings, with separate interaction and content states and a read-only styling
 * model. It offers focus and clear methods and events for value, focus, state and return-key
 * changes.
 */
using System;
using System.Drawing;
using MileFen.Core.Enums;
using MileFen.Core.Models.Molecules.MultiLineInputFields;
using MileFen.Core.Definitions.Atoms.View;
using MileFen.Core.Definitions.Molecules.Containers;
using MvvmCross.Commands;

namespace MileFen.Core.Definitions.Molecules.InputFields
{
    public interface IBaseInputField : IContainer
    {
        StateStyling StateStyling { get; }

        InputFieldInteractionState InteractionState { get; set; }

        InputFieldContentState ContentState { get; set; }

        InputFieldInputType InputType { get; set; }

        KeyboardReturnButtonType KeyboardReturnButtonType { get; set; }

        Color TextColor { get; set; }
        Color HintTextColor { get; set; }
        Color CursorColor { get; set; }

        bool ShouldHideKeyboard { get; set; }
        bool IsFocusable { get; set; }

        /// <summary>
        /// Settable here, unlike the read-only LineHeight on ITextField.
        /// </summary>
        float LineHeight { get; set; }
        float Kerning { get; set; }
        FontStyle FontStyle { get; set; }

        float Width { get; set; }
        float TextSize { get; set; }
        string Text { get; set; }

        string HintText { get; set; }

        bool AutoCorrect { get; set; }
        bool ShowHintTextForActiveState { get; set; }

        /// <summary>
        /// Padding of the inner input area, kept separate from the container padding inherited from
        /// IContainer.
        /// </summary>
        float InputFieldPaddingTop { get; set; }
        float InputFieldPaddingRight { get; set; }
        float InputFieldPaddingBottom { get; set; }
        float InputFieldPaddingLeft { get; set; }

        event EventHandler<string> ValueChanged;

        event EventHandler<bool> FocusChanged;
        /// <summary>
        /// Goes with IsFocusable and reports a focus request made while the field is not focusable.
        /// </summary>
        event EventHandler FocusRequestedWhileNotFocusable;

        event EventHandler<InputFieldInteractionState> InteractionStateChanged;
        event EventHandler<InputFieldContentState> ContentStateChanged;

        event EventHandler KeyboardReturnButtonClicked;
        /// <summary>
        /// The return key is exposed as both an event and an async command, so handlers can attach
        /// either way.
        /// </summary>
        IMvxAsyncCommand KeyboardReturnButtonClick { get; set; }

        void RequestFocus();
        void ClearFocus();

        void ClearText();
    }
}
