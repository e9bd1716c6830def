/*
 * A titled subgroup inside a DocumentGroupJson that lists documents directly, with no deeper
 * groups.
 */
using System.Collections.Generic;

using MeltaVo.Core.Services.Rest.Converters;

namespace MeltaVo.Core.Services.Rest.Responses.Documents
{
    public class SubDocumentGroupJson
    {
        public string title { get; set; }
        public List<UserDocumentJson> userDocuments { get; set; }
    }
}
