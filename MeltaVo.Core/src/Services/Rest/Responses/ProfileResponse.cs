/*
 * Response wrapping one profile whose fields are all plain strings; a missing profile key leaves
 * the profile null.
 */
namespace MeltaVo.Core.Services.Rest.Responses
{
    public class ProfileResponse : BaseResponse
    {
        public Profile profile { get; set; }
    }

    public class Profile
    {
        public string profileType { get; set; }
        public string telephone { get; set; }
        public string email { get; set; }
        public string name { get; set; }
        public string username { get; set; }
        public string accountIdentifier { get; set; }
        public string firstName { get; set; }
    }
}
