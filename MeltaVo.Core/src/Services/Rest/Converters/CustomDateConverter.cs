/*
 * Newtonsoft converter that writes and parses dates in the yyyy-MM-dd pattern with Dutch culture,
 * so no time of day is written.
 */
using System.Globalization;
using Newtonsoft.Json.Converters;

namespace MeltaVo.Core.Services.Rest.Converters
{
    public class CustomDateConverter : IsoDateTimeConverter
    {
        public CustomDateConverter()
        {
            DateTimeFormat = "yyyy-MM-dd";
            Culture = new CultureInfo("nl");
        }
    }
}
