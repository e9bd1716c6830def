/*
 * Registration status and registration date, both as unparsed strings.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Go
{
    public class GoRegistrationStatusJson
    {
        public string registrationStatus { get; set; }
        public string registrationDate { get; set; }
    }
}
