/*
 * Holds the stored user profile: insert, update and read it, plus the inherited delete-all.
 */
using System.Threading.Tasks;
using MeltaVo.Core.Model.Entities;

namespace MeltaVo.Core.Repositories
{
    public interface IUserProfileRepository : IBaseRepository
    {
        Task InsertAsync(UserProfile profile);

        Task UpdateAsync(UserProfile profile);

        Task<UserProfile> GetUserProfileAsync();
    }
}
