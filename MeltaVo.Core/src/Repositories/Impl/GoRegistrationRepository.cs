/*
 * Keeps one registration status row, identified by a fixed key. A read returns the first row whose
 * key is not null. An update stamps the fixed key on the given status, then inserts it when no row
 * exists, or overwrites the row only when the status or date differs.
 */
using System.Threading.Tasks;
using MeltaVo.Core.Model.Entities;
using SQLite;

namespace MeltaVo.Core.Repositories.Impl
{
    public class GoRegistrationRepository : BaseRepository<GoRegistrationStatus>, IGoRegistrationRepository
    {
        /// <summary>
        /// Every status this repository writes shares this key, so lookups and updates target one
        /// logical record.
        /// </summary>
        private const string RegistrationStatusKey = "goregistrationstatus";

        public async Task<GoRegistrationStatus> GetGoRegistrationStatusAsync()
        {
            GoRegistrationStatus result = null;
            await ExecuteAsync(async conn =>
            {
                result = await conn
                    .Table<GoRegistrationStatus>()
                    .Where(x => x.Key != null)
                    .FirstOrDefaultAsync();
            });

            return result;
        }

        /**
         * Updates the registration status. An existing status is only overwritten when its status or date differs;
         * the return value tells whether an existing status has changed.
         */
        public async Task<bool> UpdateGoRegistrationStatusAsync(GoRegistrationStatus status)
        {
            bool statusChanged = false;

            // This changes the caller's object so that its key matches the lookup below.
            status.Key = RegistrationStatusKey;

            await ExecuteAsync(async conn =>
            {
                var existingStatus = await conn.Table<GoRegistrationStatus>()
                    .Where(x => x.Key == RegistrationStatusKey)
                    .FirstOrDefaultAsync();

                // update only if it exists and has changed, otherwise insert it
                if (existingStatus != null)
                {
                    statusChanged = HasStatusChanged(existingStatus, status);
                    if (statusChanged)
                    {
                        await conn.UpdateAsync(status);
                    }
                }
                else
                {
                    // A first-time insert leaves statusChanged false, so callers see true only
                    // when a previously stored status was changed.
                    await conn.InsertAsync(status);
                }
            });

            return statusChanged;
        }

        private bool HasStatusChanged(GoRegistrationStatus existingStatus, GoRegistrationStatus newStatus)
        {
            // string.Equals compares the dates ordinally and treats two nulls as equal; for
            // example, the same Status with Date "a" against "b" reports a change.
            return existingStatus.Status != newStatus.Status || !string.Equals(existingStatus.Date, newStatus.Date);
        }
    }
}
