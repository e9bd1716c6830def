/*
 * Base toggle button view with checked and disabled flags, an async click command and an event
 * that carries a bool when the checked state changes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Atoms.View;

namespace MileFen.Core.Definitions.Molecules.ToggleButtons;

public interface IToggleButton: IView
{
    public bool IsChecked { get; set; }
    bool IsDisabled { get; set; }
    public IMvxAsyncCommand ClickCommand { get; set; }
    
    public event EventHandler<bool> CheckedStateChanged;
}
