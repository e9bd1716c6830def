/*
 * Binding converter that maps a value to view visibility: null or an empty string gives Invisible,
 * which hides the view but keeps its layout space, and any other value, even false, gives Visible.
 */
using MvvmCross.Converters;
using System;
using Android.Views;

namespace MeltaVo.Droid.Code.Common.Converters
{
    public class NullOrEmptyToInvisibleValueConverter : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // null/empty strings become hidden
            if (value is string string_value)
            {
                // A string of only spaces is not empty, so it stays Visible.
                return string.IsNullOrEmpty(string_value) ? ViewStates.Invisible : ViewStates.Visible;
            }

            // any other non-null objects become visible
            return value == null ? ViewStates.Invisible : ViewStates.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public static string ConverterName { get => "NullOrEmptyToInvisible"; }
    }
}
