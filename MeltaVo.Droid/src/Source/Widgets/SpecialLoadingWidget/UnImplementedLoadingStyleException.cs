/*
 * Argument exception for a SpecialLoadingStyle that has no implementation; the style constructor
 * puts the style's name into a fixed message.
 */
using System;

namespace MeltaVo.Droid.Source.Widgets.SpecialLoadingWidget
{
    public class UnImplementedLoadingStyleException : ArgumentException
    {

        public UnImplementedLoadingStyleException(SpecialLoadingStyle style)
            : this($"Loading style '{style.ToString()}' is not implemented yet")
        {

        }



        public UnImplementedLoadingStyleException(string msg) : base(msg)
        {

        }

    }
}
