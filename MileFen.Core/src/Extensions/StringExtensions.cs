/*
 * Substring test whose default comparison ignores case under the current culture; null or empty
 * text returns false.
 */
using System;

namespace MileFen.Core.Extensions
{
	public static class StringExtensions
	{
		public static bool ContainsCaseInsensitive(this string text, string value,
			StringComparison stringComparison = StringComparison.CurrentCultureIgnoreCase)
		{
			if (string.IsNullOrEmpty(text))
				return false;

			return text.IndexOf(value, stringComparison) >= 0;
		}
	}
}
