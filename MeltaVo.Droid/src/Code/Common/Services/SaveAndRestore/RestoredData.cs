/*
 * String-keyed bag of restored values whose typed getters never throw on a missing key. A missing
 * entry gives null, or 0 and false for the int and boolean readers, which parse the value's text
 * form.
 */
using System.Collections.Generic;

namespace MeltaVo.Droid.Code.Common.Services.SaveAndRestore
{
    public class RestoredData : Dictionary<string, object>
    {
        public object Get(string key)
        {
            TryGetValue(key, out var output);
            return output;
        }

        public string GetString(string key)
        {
            TryGetValue(key, out var output);
            return output?.ToString();
        }

        public int GetInt(string key)
        {
            TryGetValue(key, out var output);
            // Parsing goes through ToString, so a stored 42 or "42" both give 42, while "abc" or a
            // missing key gives 0.
            var isParseable = !string.IsNullOrEmpty(output?.ToString());

            int.TryParse(output?.ToString(), out var outputInt);
            return isParseable ? outputInt : 0;
        }

        public bool GetBoolean(string key)
        {
            TryGetValue(key, out var output);
            var isParseable = !string.IsNullOrEmpty(output?.ToString());

            bool.TryParse(output?.ToString(), out var outputBool);
            return isParseable ? outputBool : false;
        }
    }
}
