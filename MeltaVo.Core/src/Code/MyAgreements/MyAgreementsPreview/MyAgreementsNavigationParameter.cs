/*
 * Carries the screen title, JSON-serialized document data and group category from the overview to
 * the preview.
 */
namespace MeltaVo.Core.Code.MyAgreements.MyAgreementsPreview
{
    public class MyAgreementsNavigationParameter
    {
        public string ScreenTitle { get; set; }
        public string UserDocumentDataSerialized { get; set; }
        public string CategoryNameForDocument { get; set; }
    }
}
