/*
 * Pairs an IdentificationDocumentType with a bool marking whether it is selected.
 */
namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public class IdentificationDocumentTypeOption
        {
            public IdentificationDocumentType DocumentType { get; set; }
            public bool IsSelected { get; set; }
        }
}
