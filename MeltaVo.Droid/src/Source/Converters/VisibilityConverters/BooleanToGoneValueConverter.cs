using System;
using Android.Views;
using MvvmCross.Converters;

namespace MeltaVo.Droid.Source.Converters.VisibilityConverters
{
    /// <summary>
    /// Class that inherits <see cref="MvxValueConverter{TSource,TTarget}"/>.
    /// This class is used for the visibility state when value is true.
    /// </summary>
    public class BooleanToGoneValueConverter : MvxValueConverter<Boolean, ViewStates>
    {
        public static String Name => "BooleanToGone";

        /// <summary>
        /// Converts to type of.
        /// </summary>
        /// <param name="value">Current value on binding.</param>
        /// <param name="targetType">Target type of binding.</param>
        /// <param name="parameter">The command parameter.</param>
        /// <param name="culture">The culture info.</param>
        /// <returns>
        /// <see cref="ViewStates"/> Gone.
        /// </returns>
        protected override ViewStates Convert(Boolean value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // True hides the view and removes it from layout; false shows it.
            return value ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
