/*
 * Sorts documents into PDF, image or unsupported kinds.
 */
namespace MeltaVo.Core.Code.MyAgreements.Common
{
    public enum DocumentFileType
    {
        Unsupported,
        Pdf,
        Image
    }
}
