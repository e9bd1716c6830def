/*
 * Event data holding the new page position passed to the constructor.
 */
using System;


namespace MeltaVo.Droid.Source.Widgets.ViewPagerTabStripWidget
{
    public class PageChangedEventArgs
        : EventArgs
    {

        public PageChangedEventArgs(int position)
            : base()
        {
            NewPosition = position;
        }

        public int NewPosition { get; private set; }
    }
}
