/*
 * Keeps one user profile: InsertAsync deletes every stored profile before inserting, UpdateAsync
 * writes changes to the stored row, and GetUserProfileAsync returns the first row with a positive
 * Id, or null.
 */
using System.Threading.Tasks;
using MeltaVo.Core.Model.Entities;
using SQLite;

namespace MeltaVo.Core.Repositories.Impl
{
    public class UserProfileRepository : BaseRepository<UserProfile>, IUserProfileRepository
    {
        async Task<UserProfile> IUserProfileRepository.GetUserProfileAsync()
        {
            UserProfile result = null;
            await ExecuteAsync(async conn =>
            {
                result = await conn
                    .Table<UserProfile>()
                    .Where(x => x.Id > 0)
                    .FirstOrDefaultAsync();
            });

            return result;
        }

        async Task IUserProfileRepository.InsertAsync(UserProfile profile)
        {
            await ExecuteAsync(async conn =>
            {
                await conn.DeleteAllAsync<UserProfile>();
                await conn.InsertAsync(profile);
            });
        }

        async Task IUserProfileRepository.UpdateAsync(UserProfile profile)
        {
            await ExecuteAsync(async conn =>
            {
                // The row is matched by primary key with nothing cleared first, so a profile that
                // was never inserted leaves the table unchanged.
                await conn.UpdateAsync(profile);
            });
        }
    }
}
