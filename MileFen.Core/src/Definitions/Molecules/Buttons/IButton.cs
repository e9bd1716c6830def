/*
 * Base button contract with three ways to react to a click: an async command, an event and a plain
 * Action.
 */
using System;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Atoms.View;

namespace MileFen.Core.Definitions.Molecules.Buttons
{
    public interface IButton : IView
    {
        IMvxAsyncCommand ClickCommand { get; set; }
        event EventHandler Clicked;
        Action ClickedAction { get; set; }
    }
}
