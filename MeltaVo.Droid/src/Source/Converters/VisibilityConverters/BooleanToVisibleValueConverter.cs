using System;
using Android.Views;
using MvvmCross.Converters;

namespace MeltaVo.Droid.Source.Converters.VisibilityConverters
{
    /// <summary>
    /// Class that inherits <see cref="MvxValueConverter{TSource,TTarget}"/>.
    /// This class is used for the visibility state when value is false.
    /// </summary>
    public class BooleanToVisibleValueConverter : MvxValueConverter<Boolean, ViewStates>
    {
        public static String Name => "BooleanToVisible";

        /// <summary>
        /// Converts to type of.
        /// </summary>
        /// <param name="value">Current value on binding.</param>
        /// <param name="targetType">Target type of binding.</param>
        /// <param name="parameter">The command parameter.</param>
        /// <param name="culture">The culture info.</param>
        /// <returns>
        /// <see cref="ViewStates"/> Visible.
        /// </returns>
        protected override ViewStates Convert(Boolean value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // True shows the view; false hides it and removes it from layout.
            return value ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
