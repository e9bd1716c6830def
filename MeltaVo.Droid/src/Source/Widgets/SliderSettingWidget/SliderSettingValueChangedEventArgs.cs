/*
 * Event data holding the slider setting's new value as a string, set once in the constructor.
 */
using System;

namespace MeltaVo.Droid.Source.Widgets.SliderSettingWidget
{
    public class SliderSettingValueChangedEventArgs
        : EventArgs
    {

        public SliderSettingValueChangedEventArgs(string value) : base()
        {
            Value = value;
        }

        public string Value { get; private set; }
    }
}
