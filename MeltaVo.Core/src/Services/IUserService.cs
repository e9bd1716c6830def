using MeltaVo.Core.Model.Entities;

namespace MeltaVo.Core.Services
{
    /// <summary>
    /// The registered user: credential login (register), local pincode log-on, logout and roles.
    /// </summary>
    public interface IUserService
    {
        event EventHandler OnRoleSetChanged;

        Task<ServiceStatus> RegisterUserAsync(string username, string password);

        Task UnregisterUserAsync(Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure);

        void UserRegistrationFinished();

        void SetAnonymousLoginState();

        Task<User> GetRegisteredUserAsync();

        bool HasFullyRegisteredUser();

        bool IsLoggedInAnonymous();

        bool IsValidPincode(string pincode);

        Task<bool> IsPincodeBlocked();

        Task<PincodeVerifyStatus> LoginAsync(string pincode);

        Task LoginAsync();

        Task StorePincodeAsync(string pincode);

        Task LogoutAsync();

        Task LogoutAsync(bool rememberLanguageSetting);

        void SetLoggedOut();

        bool NeedsToLogon();

        void UpdateLastVerifiedTime();

        Task UpdateUserDataAnalyticsAsync();

        Task SyncRolesAsync(bool forceSync);

        Task<List<MeltaVo.Core.Code.Common.Models.UserRole>> GetCurrentUserRolesAsync();
    }
}
