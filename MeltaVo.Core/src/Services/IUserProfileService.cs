using MeltaVo.Core.Model.Entities;

namespace MeltaVo.Core.Services
{
    public interface IUserProfileService
    {
        event EventHandler OnProfilePictureUpdated;

        UserProfile CurrentUserProfile();

        Task<UserProfile> CurrentUserProfileAsync();

        Task LoadUserProfileAsync(Func<UserProfile, Task> onSuccess = null, Func<ServiceStatus, Task> onFailure = null);
    }
}
