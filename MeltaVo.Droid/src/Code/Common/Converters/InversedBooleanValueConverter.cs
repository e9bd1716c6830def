/*
 * Binding converter that negates a bool, so a true source gives false on the target and false
 * gives true, under the key InversedBoolean.
 */
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace MeltaVo.Droid.Code.Common.Converters
{
    public class InversedBooleanValueConverter : MvxValueConverter<bool, bool>
    {
        public static string ConverterName { get { return "InversedBoolean"; } }

        protected override bool Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return !value;
        }
    }
}
