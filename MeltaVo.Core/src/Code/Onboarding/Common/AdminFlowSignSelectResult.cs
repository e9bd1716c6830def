/*
 * Outcomes of choosing a signing method, delivered to SelectSignMethodAsync's success callback.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Onboarding.Common
{
    /// <summary>
    /// StringEnumConverter reads and writes member names such as "BanksNotAvailable"; it does not
    /// use the Display descriptions.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum AdminFlowSignSelectResult
    {
        [Display(Description = "SUCCESS")]
        Success,

        [Display(Description = "BANKS_NOT_AVAILABLE")]
        BanksNotAvailable,

        [Display(Description = "ERROR")]
        Error,

        [Display(Description = "SIGNMETHOD_NOT_ALLOWED")]
        SignMethodNotAllowed
    }
}
