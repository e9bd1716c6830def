using System;
using Android.Views;

namespace MeltaVo.Droid.Source.Layouts.LinearDropdown.Exceptions
{
    /// <summary>
    /// Thrown when a view that is not clickable is set as the trigger of a dropdown.
    /// </summary>
    public class UnclickableTriggerException : Exception
    {
        public UnclickableTriggerException(View trigger) : base("The trigger view of a dropdown must be clickable.")
        {
            Trigger = trigger;
        }

        public View Trigger { get; }
    }
}
