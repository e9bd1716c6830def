/*
 * Event data for a shown soft keyboard, holding the height value the detecting layout passed in.
 */
using System;

namespace MeltaVo.Droid.Source.Layouts.SoftKeyboardDetection.EventInfo
{
    public class SoftKeyboardShownEventArgs : EventArgs
    {
        public SoftKeyboardShownEventArgs(int softKeyboardHeight) {
            SoftKeyboardHeight = softKeyboardHeight;
        }

        public int SoftKeyboardHeight { get; private set; }
    }
}
