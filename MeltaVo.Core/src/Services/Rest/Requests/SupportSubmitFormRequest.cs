/*
 * Support form submission that adds label, unit, job name, related flow id, description, contact
 * type, subject and email to the device fields inherited from the base form request.
 */
namespace MeltaVo.Core.Services.Rest.Requests
{
    public class SupportSubmitFormRequest : BaseSubmitFormRequest
    {
        public string? labelCode { get; set; }
        public string? unitCode { get; set; }
        public string? jobName { get; set; }
        public int relatedFlowId { get; set; }
        public string? description { get; set; }
        public string? contactType { get; set; }
        public string? subject { get; set; }
        public string? email { get; set; }
    }
}
