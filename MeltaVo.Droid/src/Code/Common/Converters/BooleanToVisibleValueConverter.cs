/*
 * Binding converter that shows a view only when the bound flag is true: true maps to Visible and
 * false to Gone, which also frees its layout space.
 */
using System;
using Android.Views;

using MvvmCross.Converters;

namespace MeltaVo.Droid.Code.Common.Converters
{
	public class BooleanToVisibleValueConverter : MvxValueConverter<bool, ViewStates>
	{
		public static string Name
		{
			get
			{
				return "BooleanToVisible";
			}
		}

		protected override ViewStates Convert(bool value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return value ? ViewStates.Visible : ViewStates.Gone;
		}
	}
}
