/*
 * Saves serialized navigation arguments in SQLite, keyed by a string. InsertAsync overwrites the
 * value for an existing key or adds a new row. LoadAsync reads a value once and then empties the
 * whole table.
 */
using System;
using System.Threading.Tasks;
using MeltaVo.Core.Model.NavigationInfo;
using SQLite;

namespace MeltaVo.Core.Repositories.Impl
{
    public class NavigationInfoRepository: BaseRepository<NavigationArgument>, INavigationInfoRepository
    {
        async Task INavigationInfoRepository.InsertAsync(string key, string info)
        {
            await ExecuteAsync(async conn =>
            {
                var existing = await conn
                    .Table<NavigationArgument>()
                    .Where(x => x.Key == key)
                    .FirstOrDefaultAsync();
                
                if(existing != null)
                {
                    existing.SerializedValue = info;
                    await conn.UpdateAsync(existing);
                }
                else
                {
                    var newArgument = new NavigationArgument()
                    {
                        Key = key,
                        SerializedValue = info
                    };
                    await conn.InsertAsync(newArgument);
                }
            });
        }

        async Task<string> INavigationInfoRepository.LoadAsync(string key)
        {
            NavigationArgument existing = null;
            await ExecuteAsync(async conn =>
            {
                existing = await conn
                    .Table<NavigationArgument>()
                    .Where(item => item.Key == key)
                    .FirstOrDefaultAsync();

                if (existing != null)
                {
                    // This deletes every stored argument, not only the matched one; for example,
                    // with keys "a" and "b" stored, loading "a" returns its value, and a later
                    // load of "b" returns an empty string.
                    await conn.DeleteAllAsync<NavigationArgument>();
                }
            });

            // A missing key yields string.Empty rather than null.
            return existing != null ? existing.SerializedValue : string.Empty;
        }
    }
}
