/*
 * Binding converter that maps a value to view visibility: null or an empty string gives Gone,
 * which also frees the view's layout space, and anything else, including a boxed zero or false,
 * gives Visible.
 */
using MvvmCross.Converters;
using System;
using Android.Views;

namespace MeltaVo.Droid.Code.Common.Converters
{
    public class NullOrEmptyToGoneValueConverter : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // null/empty strings become hidden
            if (value is string string_value)
            {
                // Whitespace is not empty here, so a string of spaces stays Visible.
                return string.IsNullOrEmpty(string_value) ? ViewStates.Gone : ViewStates.Visible;
            }

            // any other non-null objects become visible
            return value == null ? ViewStates.Gone : ViewStates.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public static string ConverterName { get => "NullOrEmptyToGone"; }
    }
}
