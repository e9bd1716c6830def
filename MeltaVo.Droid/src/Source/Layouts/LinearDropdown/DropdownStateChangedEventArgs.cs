using System;

namespace MeltaVo.Droid.Source.Layouts.LinearDropdown
{
    /// <summary>
    /// Raised by a LinearDropdownLayout when its state changes.
    /// </summary>
    public class DropdownStateChangedEventArgs : EventArgs
    {
        public DropdownStateChangedEventArgs(LinearDropdownLayout dropdown, LinearDropdownState newState)
        {
            Dropdown = dropdown;
            NewState = newState;
        }

        public LinearDropdownLayout Dropdown { get; }

        public LinearDropdownState NewState { get; }
    }
}
