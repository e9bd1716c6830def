/*
 * Binding converter that hides a view when the bound flag is true: true maps to Gone and false to
 * Visible, the reverse of BooleanToVisible.
 */
using System;
using Android.Views;

using MvvmCross.Converters;

namespace MeltaVo.Droid.Code.Common.Converters
{
	public class BooleanToGoneValueConverter : MvxValueConverter<bool, ViewStates>
	{
		public static string Name
		{
			get
			{
				return "BooleanToGone";
			}
		}

		protected override ViewStates Convert(bool value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return value ? ViewStates.Gone : ViewStates.Visible;
		}
	}
}
