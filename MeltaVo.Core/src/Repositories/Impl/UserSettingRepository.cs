/*
 * Stores string key/value settings and answers whether notifications need a resync. InsertAsync
 * acts as an upsert on Key. IsOutOfSyncAsync reads two counters and a force flag in one
 * ExecuteAsync call, then fills in defaults for any missing row before comparing them.
 */
using MeltaVo.Core.Model.Entities;
using System.Linq;
using System.Threading.Tasks;
using MeltaVo.Core.Services;
using SQLite;

namespace MeltaVo.Core.Repositories.Impl
{
    public class UserSettingRepository : BaseRepository<UserSetting>, IUserSettingRepository
    {
        private bool SettingToBool(string setting)
        {
            // Matches only the exact text of true.ToString(), which is "True", using an ordinal
            // comparison, so "true" or "1" read as false.
            return !string.IsNullOrEmpty(setting) && setting.Equals(true.ToString());
        }

        public async Task InsertAsync(UserSetting entry)
        {
            await ExecuteAsync(async conn =>
            {
                // When a row with the same Key exists, only Value is copied onto it; the passed
                // entry object itself is inserted only when the key is new.
                var setting = await conn.Table<UserSetting>().Where(x => x.Key == entry.Key).FirstOrDefaultAsync();
                if (setting != null)
                {
                    setting.Value = entry.Value;
                    await conn.UpdateAsync(setting);
                }
                else
                {
                    await conn.InsertAsync(entry);
                }
            });
        }

        public async Task DeleteAsync(UserSetting entry)
        {
            await ExecuteAsync(async conn =>
            {
                // Removes the row that matches the entry's primary key.
                await conn.DeleteAsync(entry);
            });
        }

        public async Task<UserSetting> GetSettingAsync(string key)
        {
            UserSetting result = null;
            // A null or empty key returns null without calling ExecuteAsync.
            if (string.IsNullOrEmpty(key))
                return result;

            await ExecuteAsync(async conn =>
            {
                result = await GetSettingAsync(conn, key);
            });

            return result;
        }

        private async Task<UserSetting> GetSettingAsync(SQLiteAsyncConnection conn, string key)
        {
            return await conn.Table<UserSetting>().Where(x => x.Key == key).FirstOrDefaultAsync();
        }

        public async Task<bool> IsOutOfSyncAsync()
        {
            UserSetting oldSetting = null;
            UserSetting newSetting = null;
            UserSetting forceSyncSetting = null;

            await ExecuteAsync(async conn =>
            {
                oldSetting = await GetSettingAsync(conn, UserSettings.NotificationCounterOld.ToString());
                newSetting = await GetSettingAsync(conn, UserSettings.NotificationCounterNew.ToString());
                forceSyncSetting = await GetSettingAsync(conn, UserSettings.NotificationForceSyncSetting.ToString());

            });

            // These defaults are local and are not saved. A missing counter counts as "0" and a
            // missing force flag as "False", so with no rows at all the result is false.
            if (oldSetting == null)
            {
                oldSetting = new UserSetting
                {
                    Key = UserSettings.NotificationCounterOld.ToString(),
                    Value = "0",
                };
            }

            if (newSetting == null)
            {
                newSetting = new UserSetting
                {
                    Key = UserSettings.NotificationCounterNew.ToString(),
                    Value = "0",
                };
            }

            if (forceSyncSetting == null)
            {
                forceSyncSetting = new UserSetting
                {
                    Key = UserSettings.NotificationForceSyncSetting.ToString(),
                    Value = false.ToString(),
                };
            }

            // A counter that is not an integer makes the result false even when the force flag is
            // set, because these checks run before the flag is read.
            if (!int.TryParse(oldSetting.Value, out int oldCounter))
            {
                return false;
            }

            if (!int.TryParse(newSetting.Value, out int newCounter))
            {
                return false;
            }

            // For example, old "3" and new "5" give true, while old "5" and new "5" give false
            // unless the force flag is "True".
            return SettingToBool(forceSyncSetting.Value) || newCounter > oldCounter;
        }
    }
}
