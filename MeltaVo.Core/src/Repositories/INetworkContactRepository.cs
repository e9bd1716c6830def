/*
 * Local store for network contacts: add, update, delete, and search by name, all asynchronous.
 * Update reports a bool, while add and delete return nothing.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MeltaVo.Core.Model.Network;

namespace MeltaVo.Core.Repositories
{
    public interface INetworkContactRepository
    {
        Task AddLocalContactAsync(NetworkContact networkContact);
        Task<bool> UpdateLocalContactAsync(NetworkContact networkContact);
        Task DeleteLocalContactAsync(NetworkContact networkContact);
        Task<List<NetworkContact>> FindLocalContacts(string searchName);
    }
}
