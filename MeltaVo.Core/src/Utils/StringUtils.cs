/*
 * Small string helpers: culture-aware search that ignores case, an ASCII digit check, joining the
 * non-empty parts with a separator, and upper-casing the first character.
 */
using System;
using System.Linq;

namespace MeltaVo.Core.Utils
{
    public static class StringUtils
    {
        public static bool CaseInsensitiveContains(this string text, string value)
        {
            return text.IndexOf(value, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }


        public static bool IsDigitsOnly(string str)
        {
            // Only '0' to '9' pass. An empty string returns true, and a null string throws.
            foreach (var ch in str)
            {
                if (ch < '0' || ch > '9')
                {
                    return false;
                }
            }

            return true;
        }

        public static string ConcatStringsWithSeparator(string[] strings, string separator)
        {
            // Null and empty entries are dropped before joining, so {"a", "", null, "b"} with ", "
            // gives "a, b".
            return string.Join(separator, strings.Where(str => !string.IsNullOrEmpty(str)));
        }

        /// <summary>
        /// Null and whitespace-only input is returned unchanged. Otherwise only the first character
        /// is upper-cased, using the current culture.
        /// </summary>
        public static string FirstCharToUpper(this string input) =>
            string.IsNullOrWhiteSpace(input)
                ? input
                : input[..1].ToUpper() + input[1..];
    }
}
