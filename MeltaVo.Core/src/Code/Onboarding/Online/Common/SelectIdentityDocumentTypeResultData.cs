/*
 * Carries the outcome of choosing an identity document type, together with the file upload
 * requirements that come with it.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Code.Onboarding.Online.Common;

public class SelectIdentityDocumentTypeResultData
{
    public SelectIdentityDocumentTypeResult SelectIdentityDocumentTypeResult { get; set; }

    public List<IdentificationFileRequirement> FileRequirements { get; set; }

    /// <summary>
    /// The JSON key result fills this property, not SelectIdentityDocumentTypeResult, so the two
    /// can hold different values.
    /// </summary>
    [JsonProperty("result")]
    public SelectIdentityDocumentTypeResult Result { get; set; }
}
