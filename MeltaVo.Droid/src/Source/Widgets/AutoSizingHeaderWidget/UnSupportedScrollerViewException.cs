/*
 * Thrown by ScrollListenerFactory when it is given a view type it doesn't handle.
 */
using System;

namespace MeltaVo.Droid.Source.Widgets.AutoSizingHeaderWidget
{
    public class UnSupportedScrollerViewException : ArgumentException
    {
        public UnSupportedScrollerViewException(string message) : base(message)
        {
        }
    }
}
