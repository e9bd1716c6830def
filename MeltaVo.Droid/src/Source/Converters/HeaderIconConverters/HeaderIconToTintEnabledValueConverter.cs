/*
 * Decides whether a header icon should be tinted; tinting stays enabled for every name except
 * "ic_flat".
 */
using System;
using MvvmCross.Converters;

namespace MeltaVo.Droid.Source.Converters.HeaderIconConverters
{
    public class HeaderIconToTintEnabledValueConverter : MvxValueConverter<string, bool>
    {
        protected override bool Convert(string value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool tintEnabled = true;
            switch (value)
            {
                // Null and unmatched names skip this case and keep the default of true.
                case "ic_flat":
                    tintEnabled = false;
                    break;
            }
            return tintEnabled;
        }
    }
}
