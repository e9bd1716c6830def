/*
 * A titled group of user documents with a group type and subgroups; nesting stops at
 * SubDocumentGroupJson, which has documents but no further subgroups.
 */
using System.Collections.Generic;

using MeltaVo.Core.Services.Rest.Converters;

using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses.Documents
{
    public class DocumentGroupJson
    {
        public string title { get; set; }
        public string documentGroupType { get; set; }
        public List<UserDocumentJson> userDocuments { get; set; }
        public List<SubDocumentGroupJson> subGroups { get; set; }
    }
}
