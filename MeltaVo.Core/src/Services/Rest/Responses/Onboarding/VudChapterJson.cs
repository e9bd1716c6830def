/*
 * One chapter with a title and its explanation text.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class VudChapterJson
    {
        public string title { get; set; }
        public string explanation { get; set; }
    }
}
