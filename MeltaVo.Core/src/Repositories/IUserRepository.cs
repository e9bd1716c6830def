/*
 * Manages the stored user record, including its role information, pincode storage and retry
 * counting, and the token.
 */
using System.Threading.Tasks;
using MeltaVo.Core.Model;
using MeltaVo.Core.Model.Entities;

namespace MeltaVo.Core.Repositories
{
    public interface IUserRepository : IBaseRepository
    {
        Task InsertAsync(User user);

        Task UpdateAsync(User user);

        Task<User> GetUserAsync();

        Task<bool> UpdateRoleInformationAsync(RoleInformation roleInformation);

        Task ResetPincodeDataAsync();

        /// <summary>
        /// Returns a User, so callers can read the new retry count without a separate GetUserAsync.
        /// </summary>
        Task<User> IncrementPincodeRetryCountAsync();

        Task StorePincodeAsync(string pincode);

        Task StoreTokenAsync(string token);
    }
}
