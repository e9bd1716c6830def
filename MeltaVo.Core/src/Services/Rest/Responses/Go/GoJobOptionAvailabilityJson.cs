
/*
 * Response pairing a job option with its availability status string.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Go
{
    public class GoJobOptionAvailabilityJson
    {
       public string availabilityStatus { get; set; }

       public GoJobOptionJson jobOption { get; set; }
    }
}
