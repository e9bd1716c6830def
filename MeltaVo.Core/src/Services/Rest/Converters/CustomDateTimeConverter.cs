/*
 * Uses the same yyyy-MM-dd pattern and Dutch culture as CustomDateConverter, so values carry only
 * the date.
 */
using Newtonsoft.Json.Converters;
using System.Globalization;

namespace MeltaVo.Core.Services.Rest.Converters
{
    public class CustomDateTimeConverter : IsoDateTimeConverter
    {
        public CustomDateTimeConverter()
        {
            Culture = new CultureInfo("nl");
            DateTimeFormat = "yyyy-MM-dd";
        }
    }
}
