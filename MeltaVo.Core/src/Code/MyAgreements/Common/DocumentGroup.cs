/*
 * Holds one named group of user documents with its type string and nested subgroups. The title
 * goes through the text service with title formatting each time it is set. That service is
 * resolved in the constructor.
 */
using System.Collections.Generic;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.MyAgreements.Common
{
    public class DocumentGroup
    {
        private readonly ITextService _textService;

        private string _title;
        public string Title
        {
            get => _title;
            set => _title = _textService.Format(value, TextType.Title);
        }
        
        public string DocumentGroupType { get; set; }
        
        public List<UserDocument> UserDocuments { get; set; }
        
        public List<SubDocumentGroup> SubGroups { get; set; }

        public DocumentGroup()
        {
            _textService = DependencyUtils.Resolve<ITextService>();
        }
    }
}
