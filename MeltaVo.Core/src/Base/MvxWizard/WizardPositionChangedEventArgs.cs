/*
 * Carries the from, to and maximum positions of a wizard move; they are set in the constructor and
 * cannot be set from outside the class.
 */
using System;

namespace MeltaVo.Core.Base.MvxWizard
{
    public class WizardPositionChangedEventArgs : EventArgs
    {
        public WizardPositionChangedEventArgs(int fromPosition, int toPosition, int maxPosition)
        {
            FromPosition = fromPosition;
            ToPosition = toPosition;
            MaxPosition = maxPosition;
        }

        public int MaxPosition { get; private set; }
        public int FromPosition { get; private set; }
        public int ToPosition { get; private set; }
    }
}
