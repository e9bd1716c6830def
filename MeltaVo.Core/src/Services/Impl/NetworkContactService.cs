/*
 * Connects the app to the remote network API and to the locally stored contacts. Each public
 * operation gets or posts a resource through MobileApiService and reports back through an
 * onSuccess or onFailure callback, after the private Create overloads turn JSON responses into
 * model objects. Converting a remote contact also calls the contact repository, which refreshes a
 * matching local row and decides the contact's IsLocal flag. The signed-in state is kept as a
 * "True" or "False" user setting, written by SignIn, SignOut and DoSync and read by
 * IsSignedInAsync.
 */
using MvvmCross.IoC;
using RestSharp.Portable;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Responses.Network;
using MeltaVo.Core.Model.Network;
using MeltaVo.Core.Utils;
using MeltaVo.Core.Model.Network.Enums;
using MvvmCross.Plugin.File;
using MvvmCross.Commands;
using Xamarin.Essentials;
using Plugin.Calendars.Abstractions;
using MeltaVo.Core.Code.Common.Services.BackgroundServiceControl;
using MeltaVo.Core.Services.Rest.Requests.Network;
using MeltaVo.Core.Repositories;
using MeltaVo.Core.Factories;

namespace MeltaVo.Core.Services.Impl
{
    public class NetworkContactService : AbstractSyncableRegisteredUserService, INetworkContactService
    {
        /// <summary>
        /// Created on first use by GetContactColorFactory and reused afterwards.
        /// </summary>
        private INetworkContactColorFactory _contactColorFactory;

        /// <summary>
        /// Resource paths handed to MobileApiService for each remote call.
        /// </summary>
        private const string GetNetworkResource = "network/get";
        private const string GetProfileResource = "network/profile/get";
        private const string SaveProfileResource = "network/profile/save";
        private const string GetCompanyResource = "network/company/get";
        private const string FindContactsResource = "network/contact/find";
        private const string SignInResource = "network/signin";
        private const string SignOutResource = "network/signout";
        private const string IsSignedInResource = "network/isSignedIn";

        private const string SettingKeyLastSigninSync = "last_networksignin_sync";
        private const string SettingKeySignedIn = "signed_in_to_network";
        /// <summary>
        /// Query parameter names sent with the company lookup and the contact search requests.
        /// </summary>
        private const string IdentifierParam = "identifier";
        private const string SearchNameParam = "searchName";

        [MvxInject]
        public IUserSettingService UserSettingsService { get; set; }
        [MvxInject]
        public ILanguageService LanguageService { get; set; }
        [MvxInject]
        public IMobileApiService MobileApiService { get; set; }
        [MvxInject]
        public INetworkContactRepository NetworkContactRepository { get; set; }
        [MvxInject]
        public IEnvironmentService EnvironmentService { get; set; }

        private INetworkContactColorFactory ContactColorFactory { get; set; }

        /// <summary>
        /// Builds the color factory lazily from the injected EnvironmentService, so it only exists
        /// once a local contact has been added.
        /// </summary>
        private INetworkContactColorFactory GetContactColorFactory()
        {
            if (_contactColorFactory == null)
                _contactColorFactory = new NetworkContactColorFactory(EnvironmentService);

            return _contactColorFactory;
        }

        /// <summary>
        /// On success the signed-in setting is stored before RegisterNetworkVisited and onSuccess
        /// run; any other status is passed to onFailure and leaves the setting as it was.
        /// </summary>
        async Task INetworkContactService.SignIn(Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var result = await MobileApiService.ExecutePostAsync<NetworkSignInResponse>(SignInResource, null);

            if (result.Status == ServiceStatus.Success)
            {
                await SetSignedIn(true);
                await UserSettingsService.RegisterNetworkVisited(force: false);

                await onSuccess?.Invoke();
                return;
            }

            await onFailure?.Invoke(result.Status);
        }

        /// <summary>
        /// Mirrors SignIn, storing false instead of true once the server confirms the sign-out.
        /// </summary>
        async Task INetworkContactService.SignOut(Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var result = await MobileApiService.ExecutePostAsync<NetworkSignOutResponse>(SignOutResource, null);

            if (result.Status == ServiceStatus.Success)
            {
                await SetSignedIn(false);
                await UserSettingsService.RegisterNetworkVisited(force: false);

                await onSuccess?.Invoke();
                return;
            }

            await onFailure?.Invoke(result.Status);
        }

        /// <summary>
        /// Gives the contact a newly picked random color before saving; since the repository
        /// upserts, adding a contact that is already stored replaces its color as well.
        /// </summary>
        async Task INetworkContactService.AddLocalContact(NetworkContact contact)
        {
            var contactColor = GetContactColorFactory().LoadRandomHexColorCode();
            contact.LocalColorHexCode = contactColor;

            await NetworkContactRepository.AddLocalContactAsync(contact);
        }

        async Task INetworkContactService.DeleteLocalContact(NetworkContact contact)
        {
            await NetworkContactRepository.DeleteLocalContactAsync(contact);
        }

        async Task<List<NetworkContact>> INetworkContactService.FindLocalContacts(string searchName)
        {
            return await NetworkContactRepository.FindLocalContacts(searchName);
        }

        /// <summary>
        /// Unlike the contact-based calls, the network overview is converted synchronously and does
        /// not touch the local contacts.
        /// </summary>
        async Task INetworkContactService.GetNetwork(Func<NetworkData, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var result = await MobileApiService.ExecuteGetAsync<GetNetworkResponse>(GetNetworkResource, null);

            if (result.Status == ServiceStatus.Success)
            {
                await onSuccess?.Invoke(Create(result.Data));
            }
            else
            {
                await onFailure?.Invoke(result.Status);
            }
        }

        /// <summary>
        /// Merges local and remote matches: the local list is read first, then the remote results
        /// are converted, which refreshes matching local rows and marks those contacts local.
        /// Remote contacts marked local are dropped so each stored contact appears once. Example:
        /// with A stored locally and the server returning A and B, the result is the local A
        /// followed by B.
        /// </summary>
        async Task INetworkContactService.FindContacts(string searchName, Func<List<NetworkContact>, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var searchResult = new List<NetworkContact>();

            // This list is read before the remote conversion refreshes the rows, so its entries
            // carry the stored values from before this search.
            var localContacts = await NetworkContactRepository.FindLocalContacts(searchName);
            searchResult.AddRange(localContacts);

            var parameters = new Dictionary<string, string> { { SearchNameParam, searchName } };
            var result = await MobileApiService.ExecuteGetAsync<FindContactsResponse>(FindContactsResource, parameters);

            if (result.Status == ServiceStatus.Success)
            {
                var contacts = await Create(result.Data);

                searchResult.AddRange(contacts.FindAll(c => !c.IsLocal));

                await onSuccess?.Invoke(searchResult);
            }
            else
            {
                // When the remote call fails the caller still receives the local matches through
                // onSuccess, followed by onFailure with the status.
                await onSuccess?.Invoke(searchResult);
                await onFailure?.Invoke(result.Status);
            }
        }

        /// <summary>
        /// The company's current and past contacts are converted through the repository, so
        /// matching local rows are refreshed and flagged IsLocal.
        /// </summary>
        async Task INetworkContactService.GetCompanyNetwork(string companyIdentifier, Func<CompanyNetwork, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var parameters = new Dictionary<string, string> { { IdentifierParam,  companyIdentifier } };
            var result = await MobileApiService.ExecuteGetAsync<GetCompanyResponse>(GetCompanyResource, parameters);

            if (result.Status == ServiceStatus.Success)
            {
                await onSuccess?.Invoke(await Create(result.Data));
            }
            else
            {
                await onFailure?.Invoke(result.Status);
            }
        }

        /// <summary>
        /// The request carries the account identifier and the description text of the current
        /// language enum value, obtained through EnumerableUtils.
        /// </summary>
        async Task INetworkContactService.GetProfileData(Func<ProfileData, Task> onSuccess, Func<ServiceStatus, Task> onFailure, string accountIdentifier)
        {
            GetProfileRequest request = new GetProfileRequest
            {
                identifier = accountIdentifier,
                languageType = EnumerableUtils.GetDescriptionFromEnumValue(GetLanguageType())
            };

            var result = await MobileApiService.ExecutePostAsync<GetProfileResponse>(GetProfileResource, request);

            if (result.Status == ServiceStatus.Success)
            {
                await onSuccess?.Invoke(await Create(result.Data));
            }
            else
            {
                await onFailure?.Invoke(result.Status);
            }
        }

        /// <summary>
        /// Lookup lists in the profile are sent as lists of their codes only; a null list becomes
        /// an empty one.
        /// </summary>
        async Task INetworkContactService.SaveProfile(NetworkProfile profile, Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            SaveProfileRequest request = new SaveProfileRequest
            {
                description = profile.Description,
                disciplineCodes = GetCodes(profile.Disciplines),
                email = profile.Email,
                expectFromNetworkCodes = GetCodes(profile.ExpectFromNetwork),
                function = profile.Function,
                linkedIn = profile.LinkedIn,
                mobile = profile.Mobile,
                offerToNetworkCodes = GetCodes(profile.OfferToNetwork)
            };

            var result = await MobileApiService.ExecutePostAsync<SaveProfileResponse>(SaveProfileResource, request);

            if (result.Status == ServiceStatus.Success)
            {
                await onSuccess?.Invoke();
                return;
            }

            await onFailure?.Invoke(result.Status);
        }

        /// <summary>
        /// Runs the signed-in check of DoSync on demand and discards its result.
        /// </summary>
        async Task INetworkContactService.UpdateSignedInState()
        {
            await DoSync();
        }

        /// <summary>
        /// Returns true without calling the server when the network feature is off. A successful
        /// response with data stores the reported signed-in state; an Error status returns true
        /// without touching the setting; InvalidToken stops the background service when that
        /// control service resolves. Any other outcome, including Success with null Data, returns
        /// false.
        /// </summary>
        protected override async Task<bool> DoSync()
        {
            if (!EnvironmentService.NetworkEnabled)
                return true;
            
            var result = await MobileApiService.ExecuteGetAsync<NetworkSignedInResponse>(IsSignedInResource, null);

            if (result.Status == ServiceStatus.Success && result.Data != null)
            {
                await SetSignedIn(result.Data.isSignedIn);

                return true;
            }
            else if (result.Status == ServiceStatus.Error)
            {
                return true;
            }
            else if (result.Status == ServiceStatus.InvalidToken)
            {
                DependencyUtils.Resolve<IBackgroundServiceControlService>()?.StopBackgroundService();

                return true;
            }

            return false;
        }

        private List<string> GetCodes(List<NetworkLookupData> data)
        {
            var codes = new List<string>();

            if (data == null)
                return codes;

            foreach (var lookupData in data)
            {
                codes.Add(lookupData.Code);
            }

            return codes;
        }

        /// <summary>
        /// When LanguageService was not injected, a LanguageService singleton is registered with
        /// the IoC container and resolved before use.
        /// </summary>
        private NetworkLanguageType GetLanguageType()
        {
            if (LanguageService == null)
            {
                MvxIoCProvider.Instance.RegisterSingleton<ILanguageService>(() =>
                {
                    return MvvmCross.Mvx.IoCProvider.IoCConstruct<LanguageService>();
                });

                LanguageService = DependencyUtils.Resolve<ILanguageService>();
            }

            var languageType = LanguageService.CurrentLanguage();

            // Only Dutch and English map directly; any other current language falls back to Dutch.
            switch (languageType)
            {
                case LanguageType.Dutch:
                    return NetworkLanguageType.Dutch;
                case LanguageType.English:
                    return NetworkLanguageType.English;
            }

            return NetworkLanguageType.Dutch;
        }

        /// <summary>
        /// The profile is awaited because converting it goes through the contact repository; the
        /// three lookup lists convert synchronously.
        /// </summary>
        private async Task<ProfileData> Create(GetProfileResponse response)
        {
            var profileData = new ProfileData
            {
                Profile = await Create(response.profile),
                Disciplines = Create(response.disciplines),
                ExpectFromNetwork = Create(response.expectFromNetwork),
                OfferToNetwork = Create(response.offerToNetwork)
            };

            return profileData;
        }

        private async Task<List<NetworkContact>> Create(FindContactsResponse response)
        {
            return await Create(response.contacts);
        }

        private async Task<CompanyNetwork> Create(GetCompanyResponse response)
        {
            var companyNetwork = new CompanyNetwork
            {
                Name = response.name,
                CurrentWorkingContacts = await Create(response.currentWorkingContacts),
                PastWorkingContacts = await Create(response.pastWorkingContacts)
            };

            return companyNetwork;
        }

        private NetworkData Create(GetNetworkResponse response)
        {
            var result = new NetworkData
            {
                IsSignedIn = response.isSignedIn,
                Locations = Create(response.locations)
            };

            return result;
        }

        /// <summary>
        /// Returns an empty list for null input and skips entries that convert to null, so the list
        /// never holds a null contact.
        /// </summary>
        private async Task<List<NetworkContact>> Create(List<NetworkContactJson> networkContacts)
        {
            var result = new List<NetworkContact>();
            
            if (networkContacts == null)
                return result;

            foreach (var networkContactJson in networkContacts)
            {
                var contact = await Create<NetworkContact>(networkContactJson);

                if(contact != null)
                    result.Add(contact);
            }

            return result;
        }

        /// <summary>
        /// Generic so NetworkProfile can reuse the shared contact fields. Before returning, the
        /// contact goes to UpdateLocalContactAsync, which writes these remote values into a
        /// matching local row while keeping its color, and its boolean result becomes IsLocal.
        /// </summary>
        private async Task<C> Create<C>(NetworkContactJson networkContact) where C : NetworkContact, new()
        {
            if (networkContact == null)
                return null;

            C result = new C
            {
                Identifier = networkContact.identifier,
                Name = networkContact.name,
                Surname = networkContact.surname,
                Insertion = networkContact.insertion,
                Function = networkContact.function,
                IsSelf = networkContact.isSelf
            };

            result.IsLocal = await NetworkContactRepository.UpdateLocalContactAsync(result);

            return result;
        }

        /// <summary>
        /// networkProfile is passed as contact JSON to fill the shared fields and the IsLocal flag,
        /// then the profile-only fields are added on top.
        /// </summary>
        private async Task<NetworkProfile> Create(NetworkProfileJson networkProfile)
        {
            if (networkProfile == null)
                return null;

            var result = await Create<NetworkProfile>(networkProfile);

            result.Description = networkProfile.description;
            result.Disciplines = Create(networkProfile.disciplines);
            result.Email = networkProfile.email;
            result.ExpectFromNetwork = Create(networkProfile.expectFromNetwork);
            result.Function = networkProfile.function;
            result.LinkedIn = networkProfile.linkedIn;
            result.Mobile = networkProfile.mobile;
            result.OfferToNetwork = Create(networkProfile.offerToNetwork);
            result.WorkExperienceCurrent = networkProfile.workExperienceCurrent;
            result.WorkExperiencePast = networkProfile.workExperiencePast;

            return result;
        }

        /// <summary>
        /// A null list yields an empty list; each element is mapped to its code and description.
        /// </summary>
        private List<NetworkLookupData> Create(List<NetworkLookupDataJson> lookups)
        {
            var result = new List<NetworkLookupData>();

            if (lookups != null)
            {
                foreach (var lookup in lookups)
                {
                    result.Add(Create(lookup));
                }
            }

            return result;
        }

        private NetworkLookupData Create(NetworkLookupDataJson lookupData)
        {
            return new NetworkLookupData
            {
                Code = lookupData.code,
                Description = lookupData.description
            };
        }

        /// <summary>
        /// Each location carries its own list of companies, converted by the overload below; a null
        /// list at either level becomes empty.
        /// </summary>
        private List<CompanyLocation> Create(List<CompanyLocationJson> companyLocations)
        {
            var result = new List<CompanyLocation>();

            if (companyLocations != null)
            {
                foreach (var companyLocation in companyLocations)
                {
                    var location = new CompanyLocation
                    {
                        Active = companyLocation.active,
                        Companies = Create(companyLocation.companies),
                        Latitude = companyLocation.latitude,
                        Longitude = companyLocation.longitude
                    };

                    result.Add(location);
                }
            }

            return result;
        }

        private List<Company> Create(List<CompanyJson> companies)
        {
            var result = new List<Company>();

            if (companies != null)
            {
                foreach (var companyJson in companies)
                {
                    var company = new Company
                    {
                        Active = companyJson.active,
                        HeadOffice = companyJson.headOffice,
                        CompanyIdentifier = companyJson.companyIdentifier,
                        CurrentWorking = companyJson.currentWorking,
                        Name = companyJson.name,
                        WorkingHasBeenWorking = companyJson.workingHasBeenWorking
                    };

                    result.Add(company);
                }
            }

            return result;
        }

        /// <summary>
        /// Stored as the strings "True" and "False", which IsSignedInAsync parses back with
        /// BooleanUtils.ParseBool.
        /// </summary>
        private async Task SetSignedIn(bool signedIn)
        {
            await UserSettingsService.SetAsync(UserSettings.SignedIntoTheNetwork, signedIn ? "True" : "False");
        }

        /// <summary>
        /// Reports false whenever the network feature is off, regardless of the stored setting;
        /// otherwise the setting is read back as a boolean.
        /// </summary>
        async Task<bool> INetworkContactService.IsSignedInAsync()
        {
            if (!EnvironmentService.NetworkEnabled)
            {
                return false;
            }

            var signedInSetting = await UserSettingsService.GetAsync(UserSettings.SignedIntoTheNetwork);
            return BooleanUtils.ParseBool(signedInSetting);
        }
    }
}
