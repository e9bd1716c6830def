/*
 * The full admin profile: first name and social security number from AdminUpdateProfileJson, plus
 * last name, initials, nationality, gender and birth date.
 */
using System;

using MeltaVo.Core.Services.Rest.Converters;

using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class AdminProfileJson : AdminUpdateProfileJson
    {
        public string lastName { get; set; }
        public string initials { get; set; }
        public string nationality { get; set; }
        public string gender { get; set; }
        /// <summary>
        /// Read through CustomDateTimeConverter; nullable, so an absent birth date stays null.
        /// </summary>
        [JsonConverter(typeof(CustomDateTimeConverter))]
        public DateTime? dateOfBirth { get; set; }
    }
}
