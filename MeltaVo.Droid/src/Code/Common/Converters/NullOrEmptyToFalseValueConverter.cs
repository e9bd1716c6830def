/*
 * Binding converter that turns any value into a "has content" bool: a non-empty string or any
 * other non-null object gives true, while null or an empty string gives false.
 */
using MvvmCross.Converters;
using System;

namespace MeltaVo.Droid.Code.Common.Converters
{
    public class NullOrEmptyToFalseValueConverter : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            switch (value)
            {
                case string s:
                    return !string.IsNullOrEmpty(s);
                case null:
                    return false;
                // Only non-null, non-string values reach this branch, so it yields true, e.g. a
                // boxed 0 or false.
                default:
                    return value != null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public static string ConverterName { get => "NullOrEmptyToFalse"; }
    }
}
