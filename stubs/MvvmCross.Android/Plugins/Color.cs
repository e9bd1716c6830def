// Stands in for the Android side of MvvmCross's Color plugin (MvvmCross.Plugin.Color.Platforms.Android):
// System.Drawing.Color / MvxColor → Android.Graphics.Color, and the value converter doing the same in bindings.
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace MvvmCross.Plugin.Color.Platforms.Android
{
    public static class MvxColorExtensions
    {
        public static global::Android.Graphics.Color ToNativeColor(this System.Drawing.Color color)
            => new global::Android.Graphics.Color(color.R, color.G, color.B, color.A);
    }

    public class MvxNativeColorValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is System.Drawing.Color color ? color.ToNativeColor() : value;
    }
}
