namespace MeltaVo.Core.Utils
{
    public static class BooleanUtils
    {
        /// <summary>
        /// Reads "true"/"false" in any case; any other text, null included, gives false.
        /// </summary>
        public static bool ParseBool(string value)
        {
            return bool.TryParse(value?.Trim(), out var result) && result;
        }
    }
}
