/*
 * Manages the signed-in user's record in a local table and treats the first row with Id greater
 * than zero as the current user. Token, pincode, retry counter and role fields are changed by
 * reading that row, editing it and writing it back with UpdateAsync inside one ExecuteAsync call.
 * Each of these methods does nothing when no such row exists. Inserting a user clears the table
 * first, so this repository keeps at most one user row.
 */
using System;
using System.Threading.Tasks;
using MeltaVo.Core.Model;
using MeltaVo.Core.Model.Entities;
using MeltaVo.Core.Utils;
using System.Linq;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.Repositories.Impl
{
    public class UserRepository : BaseRepository<User>, IUserRepository
    {
        public async Task StoreTokenAsync(string token)
        {
            await ExecuteAsync(async conn =>
            {
                var currentUser = await conn.Table<User>().Where(x => x.Id > 0).FirstOrDefaultAsync();
                if (currentUser != null)
                {
                    currentUser.Token = token;
                    await conn.UpdateAsync(currentUser);
                }
            });
        }

        public async Task StorePincodeAsync(string pincode)
        {
            await ExecuteAsync(async conn =>
            {
                var currentUser = await conn.Table<User>().Where(x => x.Id > 0).FirstOrDefaultAsync();
                if (currentUser != null)
                {
                    currentUser.Pincode = pincode;
                    // Setting a new pincode also restarts the retry counter, which is stored as
                    // text.
                    currentUser.PincodeRetryCount = 0.ToString();
                    await conn.UpdateAsync(currentUser);
                }
            });
        }

        public async Task<User> IncrementPincodeRetryCountAsync()
        {
            User currentUser = null;

            await ExecuteAsync(async conn =>
            {
                currentUser = await conn.Table<User>().Where(x => x.Id > 0).FirstOrDefaultAsync();
                if (currentUser != null)
                {
                    // The counter is text, so it is parsed, incremented and written back; "2"
                    // becomes "3".
                    currentUser.PincodeRetryCount = (NumberUtils.ParseInt(currentUser.PincodeRetryCount) + 1).ToString();
                    await conn.UpdateAsync(currentUser);
                }
            });

            // Returns the updated user so the caller can read the new count, or null when no user
            // row exists.
            return currentUser;
        }

        public async Task ResetPincodeDataAsync()
        {
            await ExecuteAsync(async conn =>
            {
                var currentUser = await conn.Table<User>().Where(x => x.Id > 0).FirstOrDefaultAsync();
                if (currentUser != null)
                {
                    currentUser.PincodeRetryCount = 0.ToString();
                    await conn.UpdateAsync(currentUser);
                }
            });
        }

        public async Task<bool> UpdateRoleInformationAsync(RoleInformation roleInformation)
        {
            var rolesAreChanged = false;
            await ExecuteAsync(async conn =>
            {
                var currentUser = await conn.Table<User>().Where(x => x.Id > 0).FirstOrDefaultAsync();
                // A null user yields false here, so the assignments below never run on a missing
                // row.
                rolesAreChanged = RolesAreChanged(currentUser, roleInformation);
                if (rolesAreChanged)
                {
                    // IsContact, AccountType, IplanType, EmployeeType and Working are not compared
                    // in RolesAreChanged, so a change in only those fields is not written and the
                    // method returns false.
                    currentUser.IsContact = roleInformation.IsContact;
                    currentUser.IsEmployee = roleInformation.IsEmployee;
                    currentUser.IsGo = roleInformation.IsGo;
                    // Derived the same way as in the comparison: a null or empty IplanAccountType
                    // gives false and any other value gives true, so a repeat call with the same
                    // data reports no change.
                    currentUser.IsPlanned = !string.IsNullOrEmpty(roleInformation.IplanAccountType);
                    currentUser.HasHealth = roleInformation.HasHealth;
                    currentUser.HasAdministrative = roleInformation.HasAdministrative;
                    currentUser.HasExtraShifts = roleInformation.HasExtraShifts;
                    currentUser.HasDORVIMEX = roleInformation.HasDORVIMEX;
                    currentUser.AccountType = roleInformation.AccountType;
                    currentUser.IplanType = roleInformation.IplanType;
                    currentUser.EmployeeType = roleInformation.EmployeeType;
                    currentUser.Working = roleInformation.Working;
                    currentUser.TalentIdentifier = roleInformation.TalentIdentifier;
                    await conn.UpdateAsync(currentUser);
                }
            });
            return rolesAreChanged;
        }

        private static bool RolesAreChanged(User user, RoleInformation roleInformation)
        {
            if (user == null)
            {
                return false;
            }

            // True when any compared flag or the talent identifier differs. For example, a user
            // with IsGo false and input IsGo true gives true even if everything else matches.
            return !(
                       user.IsGo == roleInformation.IsGo
                       && user.IsEmployee == roleInformation.IsEmployee
                       && user.IsPlanned == !string.IsNullOrEmpty(roleInformation.IplanAccountType)
                       && user.HasHealth == roleInformation.HasHealth
                       && user.HasAdministrative == roleInformation.HasAdministrative
                       && user.HasDORVIMEX == roleInformation.HasDORVIMEX
                       && user.HasExtraShifts == roleInformation.HasExtraShifts
                   )
                   || user.TalentIdentifier != roleInformation.TalentIdentifier;
        }

        public async Task InsertAsync(User user)
        {
            await ExecuteAsync(async conn =>
            {
                // Deleting all rows first replaces any earlier user row instead of adding a second
                // one.
                await conn.DeleteAllAsync<User>();
                await conn.InsertAsync(user);
            });
        }

        public async Task UpdateAsync(User user)
        {
            await ExecuteAsync(async conn =>
            {
                // Writes by the object's primary key and, unlike InsertAsync, leaves the other
                // rows alone.
                await conn.UpdateAsync(user);
            });
        }

        public async Task<User> GetUserAsync()
        {
            User result = null;

            await ExecuteAsync(async conn =>
            {
                // Null when no row with a positive Id exists.
                result = await conn.Table<User>().Where(x => x.Id > 0).FirstOrDefaultAsync();
            });

            return result;
        }
    }
}
