/*
 * Contract shared by every button kind: disabled and alternative flags plus three ways to react to
 * a click (event, action or async command).
 */
using System;
using MvvmCross.Commands;

namespace MileFen.Core.Definitions.Atoms.Buttons
{
    public interface IButton
    {
        event EventHandler Clicked;

        bool IsAlternative { get; set; }

        bool IsDisabled { get; set; }

        Action ClickedAction { get; set; }

        IMvxAsyncCommand ClickCommand { get; set; }
    }
}
