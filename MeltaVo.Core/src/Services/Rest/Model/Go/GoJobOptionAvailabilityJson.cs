/*
 * JSON pair of a job option and its availability status string.
 */
namespace MeltaVo.Core.Services.Rest.Model.Go
{
    public class GoJobOptionAvailabilityJson
    {
        public string availabilityStatus { get; set; }

        public GoJobOptionJson jobOption { get; set; }
    }
}
