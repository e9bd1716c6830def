/*
 * Types for registration results and registration metadata. GoRegisterResultJson holds a status
 * string and a list of field names. GoRegistrationMetadataJson bundles the selectable countries,
 * job options, experiences and educations, plus the employee's current person and address data.
 * The four select-value subclasses add no members, so each is a code, description and subtitle
 * triple. They stay separate only so that each list in the metadata has its own element type.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses.Go
{
    public class GoRegisterResultJson
    {
        public string status { get; set; }
        public List<GoRegisterFieldNameJson> fieldNames { get; set; }
    }

    public class GoRegisterFieldNameJson
    {
        public string fieldName { get; set; }
    }

    public class GoRegistrationMetadataJson
    {
        public List<GoJobCountryJson> countries { get; set; }
        public List<GoJobOptionJson> jobOptions { get; set; }
        public List<GoJobExperienceJson> experiences { get; set; }
        public List<GoJobEducationJson> educations { get; set; }
        public GoRegistrationEmployeeJson employee { get; set; }
    }

    public class GoJobEducationJson : GoSelectValueJson
    {

    }
    public class GoJobExperienceJson : GoSelectValueJson
    {

    }

    public class GoJobCountryJson : GoSelectValueJson
    {

    }

    public class GoJobOptionJson : GoSelectValueJson
    {

    }

    /// <summary>
    /// Shared base of the four select types. The code is what other types store and match on, such
    /// as a job option's Code or a selected experience code. Description and subtitle are display
    /// text.
    /// </summary>
    public class GoSelectValueJson
    {
        public string code { get; set; }
        public string description { get; set; }
        public string subtitle { get; set; }
    }

    public class GoRegistrationEmployeeJson
    {
        /// <summary>
        /// This reuses the request-side person and address types, so the same JSON shape serves as
        /// metadata input and as registration data.
        /// </summary>
        public MeltaVo.Core.Services.Rest.Requests.Go.GoPersonDataJson person { get; set; }
        public MeltaVo.Core.Services.Rest.Requests.Go.GoAddressJson address { get; set; }
    }




}
