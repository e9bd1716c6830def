/*
 * Abstract base adding platform type, OS version, model and device fields to the support form
 * submission bodies derived from it.
 */
namespace MeltaVo.Core.Services.Rest.Requests
{
    public abstract class BaseSubmitFormRequest
    {
        public string? platformType { get; set; }
        public string? operatingSystemVersion { get; set; }
        public string? model { get; set; }
        public string? device { get; set; }
    }
}
