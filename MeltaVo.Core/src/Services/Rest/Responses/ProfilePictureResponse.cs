
/*
 * Response wrapping a profile picture whose content is carried as a single string.
 */
namespace MeltaVo.Core.Services.Rest.Responses
{
    public class ProfilePictureResponse : BaseResponse
    {
        public ProfilePicture profilePicture { get; set; }
    }

    public class ProfilePicture
    {
        public string data { get; set; }
    }

}
