using MeltaVo.Core.Model.Network;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MeltaVo.Core.Services
{
    /// <summary>
    /// This interface defines the functions for Contacts.
    /// </summary>
    public interface INetworkContactService
    {
        /// <summary>
        /// This methods searches for matching network contacts in all updated crews.
        /// </summary>
        /// <param name="searchName">The search query.</param>
        /// <param name="onSuccess">Success callback handler.</param>
        /// <param name="onFailure">Failure callback handler.</param>
        Task FindContacts(
                string searchName,
                Func<List<NetworkContact>, Task> onSuccess,
                Func<ServiceStatus, Task> onFailure);

        /// <summary>
        /// Fetches the user's online contact list
        /// </summary>
        ///
        /// <param name="onSuccess">Success callback handler. This contains a list of each crew, each holding the user's contacts.</param>
        /// <param name="onFailure">Failure callback handler.</param>
        Task GetNetwork(
            Func<NetworkData, Task> onSuccess,
            Func<ServiceStatus, Task> onFailure);

        /// <summary>
        /// Fetches the network list for a certain company.
        /// </summary>
        ///
        /// <param name="companyIdentifier">The company identifier.</param>
        /// <param name="onSuccess">Success callback handler. This will contain the company's network.</param>
        /// <param name="onFailure">Failure callback handler.</param>
        Task GetCompanyNetwork(
                string companyIdentifier,
                Func<CompanyNetwork, Task> onSuccess,
                Func<ServiceStatus, Task> onFailure);

        /// <summary>
        /// Obtains the profile data of current user (if accountIdentifier is null)
        /// or of the user with the specified accountIdentifier.
        /// </summary>
        ///
        /// <param name="accountIdentifier">Account for requested profile. Null if not applicable.</param>
        /// <param name="onSuccess">Success callback handler. This contains the requested profile data.</param>
        /// <param name="onFailure">Failure callback handler.</param>
        Task GetProfileData(
                Func<ProfileData, Task> onSuccess,
                Func<ServiceStatus, Task> onFailure,
                string accountIdentifier = null);

        /// <summary>
        /// This method saves changes to the user's network profile.
        /// </summary>
        /// <param name="profile">The network profile to save changes to.</param>
        /// <param name="onSuccess">Success callback handler.</param>
        /// <param name="onFailure">Failure callback handler.</param>
        Task SaveProfile(NetworkProfile profile,
                         Func<Task> onSuccess,
                         Func<ServiceStatus, Task> onFailure);

        /// <summary>
        /// Adds a contact to the local database. Will also create and/or update crews associated with it.
        /// </summary>
        /// <param name="contact">Contact to add</param>
        Task AddLocalContact(NetworkContact contact);

        /// <summary>
        /// Removes a contact from the local database.
        /// </summary>
        /// <param name="contact">Contact to remove</param>
        Task DeleteLocalContact(NetworkContact contact);

        /// <summary>
        /// Returns local contacts matching the search name. Unlike FindContacts it returns the list
        /// directly instead of reporting through success and failure callbacks, so callers must
        /// handle thrown exceptions themselves.
        /// </summary>
        Task<List<NetworkContact>> FindLocalContacts(string searchName);

        /// <summary>
        /// Tries to log in by using credentials saved on the device.
        /// </summary>
        Task SignIn(Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure);

        /// <summary>
        /// Sets the user to be signed out
        /// </summary>
        Task SignOut(Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure);

        /// <summary>
        /// Returns true if user is logged in.
        /// </summary>
        Task<bool> IsSignedInAsync();

        /// <summary>
        /// Force update if local sigin state is changed
        /// </summary>
        Task UpdateSignedInState();
    }
}
