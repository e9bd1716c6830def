/*
 * Result of a document search: document groups plus a separate list of named external links, on
 * top of BaseResponse.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses.Documents
{
    public class DocumentsSearchResponse : BaseResponse
    {
        public List<DocumentGroupJson> documentGroups { get; set; }
        public List<ExternalLinkJson> externalLinks { get; set; }
    }
}
