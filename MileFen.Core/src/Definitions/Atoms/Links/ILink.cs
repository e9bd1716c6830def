/*
 * Declares a text view with two separately clickable parts of text. Each part has its own command
 * and event, and all clickable text shares one color. It also carries the hidden flag from IView.
 */
using System;
using System.Drawing;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Atoms.View;
using MileFen.Core.Enums;

namespace MileFen.Core.Definitions.Atoms.Links
{
    public interface ILink : IView
    {
        string Text { get; set; }
        string ClickableTextOne { get; set; }
        string ClickableTextTwo { get; set; }
        float TextSize { get; set; }
        float LineHeightScaleForTextSize { get; set; }
        /// <summary>
        /// Get-only, unlike TextSize and the scale factor beside it, so callers cannot assign a
        /// line height through this contract.
        /// </summary>
        float LineHeight { get; }
        float Kerning { get; set; }
        bool MultipleLines { get; set; }
        FontStyle FontStyle { get; set; }
        Color TextColor { get; set; }
        Color ClickableTextColor { get; set; }
        IMvxAsyncCommand ClickableTextOneClick { get; set; }
        IMvxAsyncCommand ClickableTextTwoClick { get; set; }

        event EventHandler ClickableTextOneClicked;
        event EventHandler ClickableTextTwoClicked;
    }
}
