/*
 * Overall onboarding state: status and step strings, online process and admin flow details, a due
 * time, and the selected bank and ID country.
 */
using System;

using MeltaVo.Core.Services.Rest.Converters;

using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class OnboardingStatusResponse : BaseResponse
    {
        public string onboardingStatus { get; set; }
        public string onboardingStep { get; set; }
        public OnlineProcessInfoJson onlineProcessInfo { get; set; }
        public AdminFlowInfoJson adminFlowInfo { get; set; }
        /// <summary>
        /// Read through CustomDateTimeConverter; nullable, so a reply without a due time leaves it
        /// null.
        /// </summary>
        [JsonConverter(typeof(CustomDateTimeConverter))]
        public DateTime? dueDateTime { get; set; }
        /// <summary>
        /// onlineProcessInfo carries its own selectedBank as well; the two are read independently.
        /// </summary>
        public PreboardingBankJson selectedBank { get; set; }
        public DocumentCountryJson selectedIDCountry { get; set; }
    }
}
