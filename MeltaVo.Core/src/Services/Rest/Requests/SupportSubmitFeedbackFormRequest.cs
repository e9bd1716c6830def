/*
 * Feedback form submission that adds a short description, a long description and a suggestion type
 * to the device fields inherited from its base.
 */
namespace MeltaVo.Core.Services.Rest.Requests
{
    public class SupportSubmitFeedbackFormRequest : BaseSubmitFormRequest
    {
        public string? shortDescription { get; set; }
        public string? longDescription { get; set; }
        public string? suggestionType { get; set; }
    }
}
