/*
 * A titled list of user documents nested inside a document group.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Code.MyAgreements.Common
{
    public class SubDocumentGroup
    {
        public string Title { get; set; }

        public List<UserDocument> UserDocuments { get; set; }
    }
}
