/*
 * Event data carrying whether the selection is checked now, as CheckActivated, fixed when the
 * event is created.
 */
using System;


namespace MeltaVo.Droid.Source.Widgets.SelectionWidget
{
    public class SelectionCheckedActiveChangedEventArgs
       : EventArgs
    {

        public SelectionCheckedActiveChangedEventArgs(bool isCheckedNow)
            : base()
        {
            CheckActivated = isCheckedNow;
        }

        public bool CheckActivated { get; private set; }
    }
}
