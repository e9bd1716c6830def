/*
 * Lenient parsers that turn text into an int, long or float. They return 0 for null, empty or
 * unparsable input, so a real zero cannot be told apart from a failure.
 */
namespace MeltaVo.Core.Utils
{
    public static class NumberUtils
    {
        public static int ParseInt(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return 0;
            }

            // TryParse uses the current culture. Input that is too large, such as "99999999999",
            // fails and falls through to 0.
            if (int.TryParse(value, out var result))
            {
                return result;
            }

            return 0;
        }

        public static long ParseLong(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return 0;
            }

            if (long.TryParse(value, out var result))
            {
                return result;
            }

            return 0;
        }

        public static float ParseFloat(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return 0;
            }

            // The decimal separator follows the current culture, so whether "1.5" or "1,5" parses
            // depends on the device settings.
            if (float.TryParse(value, out var result))
            {
                return result;
            }

            return 0;
        }
    }
}
