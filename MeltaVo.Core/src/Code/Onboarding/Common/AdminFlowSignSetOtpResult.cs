/*
 * Lists four outcomes, each tagged with an upper-case Display description; StringEnumConverter
 * makes JSON carry the member name, not the description or number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Onboarding.Common
{
    /// <summary>
    /// StringEnumConverter serializes this enum by its member name.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum AdminFlowSignSetOtpResult
    {
        [Display(Description = "SUCCESS")]
        Success,
        
        [Display(Description = "FIELD_MISSING")]
        FieldMissing,

        [Display(Description = "ERROR")]
        Error,

        /// <summary>
        /// The description spells PHONENUMBER as one word.
        /// </summary>
        [Display(Description = "INVALID_PHONENUMBER")]
        InvalidPhoneNumber
    }
}
