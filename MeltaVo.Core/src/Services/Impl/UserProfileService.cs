/*
 * Keeps the user's profile in a memory cache, backed by a local repository and refreshed from the
 * mobile API's "profile" resource. Sync runs as a pull sync only while the app is in the
 * foreground and a registered user exists. A successful fetch replaces the cached profile and
 * stores it in the repository. An Error status hands the caller the cached profile instead, and
 * any other status goes to the failure callback. ResetCache clears the memory copy, and the async
 * getter reloads it from the repository when it is empty.
 */
using System;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Common.Services.Text;
using TextType = MeltaVo.Core.Code.Common.Services.Text.TextType;
using MeltaVo.Core.Model.Entities;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Responses;
using MeltaVo.Core.Utils;
using MvvmCross.IoC;
using MeltaVo.Core.Code.Common.Services.AppSettings;
using MeltaVo.Core.Code.Common.Syncing.Interfaces;
using MeltaVo.Core.Code.Common.Services.Navigation;


#pragma warning disable VSTHRD200 // Use "Async" suffix for async methods
namespace MeltaVo.Core.Services.Impl
{
    using IAppSettingService = MeltaVo.Core.Code.Common.Services.AppSettings.IAppSettingService;
    public class UserProfileService : AbstractCacheable, IUserProfileService, IPullSyncable
    {
        public event EventHandler OnProfilePictureUpdated;

        [MvxInject]
        public IMobileApiService MobileApiService { get; set; }

        [MvxInject]
        public IAppSettingService AppSettingService { get; set; }

        

        private const string LogTag = "UserProfileService";
        private const string GetProfileResource = "profile";

        private readonly object thisLock = new object();
        private readonly AsyncLock _asyncLock = new AsyncLock();
        private Repositories.IUserProfileRepository _userProfileRepository;
        /// <summary>
        /// The repository is resolved from the container on first access and reused after that.
        /// </summary>
        protected  Repositories.IUserProfileRepository UserProfileRepository
        {
            get
            {
                if (_userProfileRepository == null)
                {
                    _userProfileRepository = DependencyUtils.Resolve<Repositories.IUserProfileRepository>();
                }
                return _userProfileRepository;
            }
        }
        /// <summary>
        /// Null means nothing is cached. CurrentUserProfile then returns an empty profile, while
        /// CurrentUserProfileAsync queries the repository.
        /// </summary>
        private UserProfile _currentUserProfile = null;

        

        public async Task<bool> Sync()
        {
            // Nur syncen wenn App im Vordergrund ist
            var navService = DependencyUtils.Resolve<ICustomNavigationService>();
            // In the background it returns true without calling the API, so the caller counts the
            // sync as done.
            if (!navService.IsAppInForeground)
                return true;

            // If AppSettingService was not injected (null), this check is skipped and the profile
            // is loaded anyway.
            if (AppSettingService != null && !AppSettingService.HasRegisteredUser)
            {
                return true; // Trotzdem true zurückgeben, da kein Fehler vorliegt
            }

            // The success callback does nothing because the profile is already cached and stored
            // by then. A failure status is only written to the trace log.
            await LoadUserProfileAsync(
                r => Task.CompletedTask,
                s => { LogTrace.TaggedTrace(LogTag, $"call failed {s}"); return Task.CompletedTask; },
                false
            );

            // Sync returns true on every path, including a failed load.
            return true;
        }
        
        public override void ResetCache()
        {
            _currentUserProfile = null;
        }

        public override async Task UpdateCacheAsync()
        {
            _currentUserProfile = await UserProfileRepository.GetUserProfileAsync();
        }

        public UserProfile CurrentUserProfile()
        {
            lock (thisLock)
            {
                // Returns a fresh empty profile instead of null so that callers can read its
                // fields directly. That empty profile is not stored in the cache.
                return _currentUserProfile ?? new UserProfile();
            }
        }
		
		/// <summary>
        /// Liefert gecachtes Profil falls vorhanden. Falls kein Profil gecachted ist lädt es die Daten aus der Datenbank.
        /// </summary>
        public async Task<UserProfile> CurrentUserProfileAsync()
        {
            // If the repository returns null, the cache stays null and the next call queries the
            // repository again.
            if (_currentUserProfile == null)
            {
                // Cache neu laden aus DB
                _currentUserProfile = await UserProfileRepository.GetUserProfileAsync();
            }
            return _currentUserProfile;
        }

        public async Task LoadUserProfileAsync(Func<UserProfile, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
           
            // The public overload always passes true for the UI-update flag, while Sync passes
            // false.
            await LoadUserProfileAsync(onSuccess, onFailure, true);
            
        }
        private async Task LoadUserProfileAsync(Func<UserProfile, Task> onSuccess, Func<ServiceStatus, Task> onFailure, bool sendUpdateUIEvent)
        {
            
            DataServiceResult<ProfileResponse> result = await MobileApiService.ExecuteGetAsync<ProfileResponse>(GetProfileResource, null);


            if (result.Status == ServiceStatus.Success)
            {
                // Null-conditional reads mean that a response without Data or profile still
                // produces a profile, with null fields. That profile replaces the cache and is
                // stored.
                _currentUserProfile = new UserProfile()
                {
                    Email = result.Data?.profile?.email,
                    Telephone = result.Data?.profile?.telephone,
                    FirstName = result.Data?.profile?.firstName,
                    Name = result.Data?.profile?.name,
                };
                // The profile is stored before onSuccess runs. If the insert throws, the callback
                // is never called.
                await UserProfileRepository.InsertAsync(_currentUserProfile);
                if (onSuccess != null)
                {
                    await onSuccess(_currentUserProfile);
                }
            }
            // Bei Fehlern: keine Fehleranzeige, stattdessen Daten aus lokalem Cache liefern.
            else if (result.Status == ServiceStatus.Error)
            {
                if (onSuccess != null)
                {
                    // With an Error status, the caller gets the cached profile, or an empty one if
                    // nothing is cached, through onSuccess. onFailure is not called.
                    await onSuccess(CurrentUserProfile());
                }
            }
            else
            {
                // Only statuses other than Success and Error reach onFailure, which receives the
                // status itself.
                if (onFailure != null)
                {
                    await onFailure(result.Status);
                }
            }
        }
    }
}
