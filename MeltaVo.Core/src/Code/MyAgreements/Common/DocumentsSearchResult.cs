/*
 * Carries one document search outcome: the document groups to list and the external links shown
 * beside them.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Code.MyAgreements.Common
{
    public class DocumentsSearchResult
    {
        public List<DocumentGroup> DocumentGroups { get; set; }
        
        public List<ExternalLink> ExternalLinks { get; set; }
    }
}
