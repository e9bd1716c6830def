/*
 * Binds a boolean to its negation, and ConverterName supplies the "InversedBoolean" name string.
 */
using System;
using MvvmCross.Converters;

namespace MeltaVo.Droid.Source.Converters.BooleanConverters
{
    public class InversedBooleanValueConverter : MvxValueConverter<Boolean, Boolean>
    {
        protected override Boolean Convert(Boolean value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !value;
        }

        public static String ConverterName => "InversedBoolean";
    }
}
