using System;
using Android.Views;
using MvvmCross.Converters;

namespace MeltaVo.Droid.Source.Converters.VisibilityConverters
{
    /// <summary>
    /// Class that inherits <see cref="MvxValueConverter{TSource,TTarget}"/>.
    /// This class is used for the visibility state when value is empty.
    /// </summary>
    public class EmptyToGoneValueConverter : MvxValueConverter<String, ViewStates>
    {
        /// <summary>
        /// Converts to type of.
        /// </summary>
        /// <param name="value">Current value on binding.</param>
        /// <param name="targetType">Target type of binding.</param>
        /// <param name="parameter">The command parameter.</param>
        /// <param name="culture">The culture info.</param>
        /// <returns>
        /// <see cref="ViewStates"/> Gone when empty, otherwise Visible.
        /// </returns>
        protected override ViewStates Convert(String value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Both null and an empty string hide the view; whitespace counts as content and keeps
            // it visible.
            return String.IsNullOrEmpty(value) ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
