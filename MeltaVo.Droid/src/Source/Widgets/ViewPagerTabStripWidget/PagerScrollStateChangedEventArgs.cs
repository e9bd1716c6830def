/*
 * Event data holding the new scroll state as an int, set once in the constructor.
 */
using System;


namespace MeltaVo.Droid.Source.Widgets.ViewPagerTabStripWidget
{
    public class PagerScrollStateChangedEventArgs
        : EventArgs
    {

        public PagerScrollStateChangedEventArgs(int newState)
            : base()
        {

            State = newState;
        }

        public int State { get; private set; }
    }
}
