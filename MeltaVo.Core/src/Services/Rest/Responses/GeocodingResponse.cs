/*
 * Models a geocoding reply: a status string plus a list of results, each with address components,
 * a formatted address, types and a geometry holding a point and a viewport box. Lowercase and
 * snake_case property names match the JSON keys directly, so renaming one stops that key from
 * being read.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses
{
    public class GeocodingResponse : BaseResponse
    {
        public List<Result> results { get; set; }
        /// <summary>
        /// This string status sits beside the int StatusCode from BaseResponse; the two are read
        /// from separate JSON keys.
        /// </summary>
        public string status { get; set; }
    }

    public class AddressComponent
    {
        public string long_name { get; set; }
        public string short_name { get; set; }
        public List<string> types { get; set; }
    }

    public class Result
    {
        public List<AddressComponent> address_components { get; set; }
        public string formatted_address { get; set; }
        public Geometry geometry { get; set; }
        public List<string> types { get; set; }
    }

    public class Location
    {
        /// <summary>
        /// With nulls ignored, a JSON null leaves lat or lng at 0 rather than failing on a
        /// non-nullable double; the same holds for the Northeast and Southwest coordinates.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double lat { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double lng { get; set; }
    }

    public class Northeast
    {
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double lat { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double lng { get; set; }
    }

    public class Southwest
    {
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double lat { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double lng { get; set; }
    }

    public class Viewport
    {
        /// <summary>
        /// Northeast and Southwest share one shape but are separate types, each read from its own
        /// key.
        /// </summary>
        public Northeast northeast { get; set; }
        public Southwest southwest { get; set; }
    }

    public class Geometry
    {
        public Location location { get; set; }
        public string location_type { get; set; }
        public Viewport viewport { get; set; }
    }
}
