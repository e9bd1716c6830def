/*
 * Binding converter that yields true when a value is missing: null or an empty string gives true,
 * and any other value, such as "a" or a boxed 0, gives false.
 */
using MvvmCross.Converters;
using System;

namespace MeltaVo.Droid.Code.Common.Converters
{
    public class NullOrEmptyToTrueValueConverter : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            switch (value)
            {
                case string s:
                    return string.IsNullOrEmpty(s);
                case null:
                    return true;
                default:
                    // Only non-null, non-string values reach this branch, so the comparison gives
                    // false.
                    return value == null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public static string ConverterName { get => "NullOrEmptyToTrue"; }
    }
}
