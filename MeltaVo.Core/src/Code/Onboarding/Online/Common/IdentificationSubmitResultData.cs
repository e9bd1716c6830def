/*
 * Submit outcome with the missing file types; only Result is bound to the JSON key result, while
 * IdentificationSubmitResult relies on default name matching.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Code.Onboarding.Online.Common;

public class IdentificationSubmitResultData
{
    public IdentificationSubmitResult IdentificationSubmitResult { get; set; }

    public List<IdentificationFileType> MissingFileTypes { get; set; }

    [JsonProperty("result")]
    public IdentificationSubmitResult Result { get; set; }
}
