/*
 * Stores network contacts locally, keyed by their Identifier, through the database connection that
 * the base repository's ExecuteAsync passes to each delegate. Every operation first looks up the
 * row with a matching Identifier, then inserts, updates, deletes or reads it. Map copies a
 * NetworkContact onto a stored row and Create builds a NetworkContact from one, so the same
 * fields, the color code included, cross in both directions.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MeltaVo.Core.Model.Entities.Network;
using MeltaVo.Core.Model.Network;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Repositories.Impl
{
    public class NetworkContactRepository : BaseRepository<Model.Entities.Network.Contact>, INetworkContactRepository
    {
        /// <summary>
        /// Acts as an upsert: with no row for the Identifier a new one is inserted, otherwise the
        /// existing row is overwritten with the values of networkContact, including its color code.
        /// </summary>
        async Task INetworkContactRepository.AddLocalContactAsync(NetworkContact networkContact)
        {
            await ExecuteAsync(async conn =>
            {
                var existingContact = await conn.Table<Model.Entities.Network.Contact>().Where(x => x.Identifier == networkContact.Identifier).FirstOrDefaultAsync();

                if (existingContact == null)
                {
                    var newContact = new Model.Entities.Network.Contact();
                    Map(newContact, networkContact);

                    await conn.InsertAsync(newContact);
                }
                else
                {
                    Map(existingContact, networkContact);
                    await conn.UpdateAsync(existingContact);
                }
            });
        }

        /// <summary>
        /// Refreshes a stored row only when one already exists and reports whether it did; with no
        /// matching row nothing is written and the result stays false. The service uses this result
        /// as the IsLocal flag of contacts that come from the server.
        /// </summary>
        async Task<bool> INetworkContactRepository.UpdateLocalContactAsync(NetworkContact networkContact)
        {
            var result = false;
            await ExecuteAsync(async conn =>
            {
                var existingContact = await conn.Table<Model.Entities.Network.Contact>().Where(x => x.Identifier == networkContact.Identifier).FirstOrDefaultAsync();

                if (existingContact == null)
                {
                    result = false;
                }
                else
                {
                    // Copies the stored color onto the incoming contact first, so the Map below
                    // writes the row's own color back instead of whatever color the incoming
                    // contact carries; the caller's object is changed as a side effect.
                    networkContact.LocalColorHexCode = existingContact.HexColorCode;
                    Map(existingContact, networkContact);
                    await conn.UpdateAsync(existingContact);
                    result = true;
                }
            });
            return result;
        }

        async Task INetworkContactRepository.DeleteLocalContactAsync(NetworkContact networkContact)
        {
            await ExecuteAsync(async conn =>
            {
                var existingContact = await conn.Table<Model.Entities.Network.Contact>().Where(x => x.Identifier == networkContact.Identifier).FirstOrDefaultAsync();
                if (existingContact != null)
                {
                    await conn.DeleteAsync(existingContact);
                }
            });
        }

        /// <summary>
        /// Returns every stored contact when searchName is null or empty, otherwise only those
        /// whose full name starts with searchName, compared after lowering both sides.
        /// </summary>
        async Task<List<NetworkContact>> INetworkContactRepository.FindLocalContacts(string searchName)
        {
            var result = new List<NetworkContact>();

            await ExecuteAsync(async conn =>
            {
                // All rows are loaded sorted by name, insertion and surname, and the name filter
                // is applied in memory, so the results keep this order.
                var localContacts = await conn.Table<Model.Entities.Network.Contact>().OrderBy(c => c.Name).ThenBy(c => c.Insertion).ThenBy(c => c.Surname).ToListAsync();
                foreach (var contact in localContacts)
                {
                    if (string.IsNullOrEmpty(searchName) || NetworkContact.CreateFullName(contact.Name, contact.Insertion, contact.Surname).ToLower().StartsWith(searchName.ToLower()))
                    {
                        result.Add(Create(contact));
                    }
                }
            });
            return result;

        }

        /// <summary>
        /// Marks every contact built from a stored row as local, which the service relies on to
        /// tell local matches from remote ones.
        /// </summary>
        private NetworkContact Create(Model.Entities.Network.Contact contact)
        {
            var networkContact = new NetworkContact
            {
                Function = contact.Function,
                Identifier = contact.Identifier,
                Insertion = contact.Insertion,
                Name = contact.Name,
                Surname = contact.Surname,
                IsLocal = true,
                LocalColorHexCode = contact.HexColorCode
            };

            return networkContact;
        }

        /// <summary>
        /// Copies the Identifier along with the other fields, so the row keeps matching the contact
        /// it was written from in later lookups.
        /// </summary>
        private void Map(Model.Entities.Network.Contact contact, NetworkContact networkContact)
        {
            contact.Function = networkContact.Function;
            contact.Identifier = networkContact.Identifier;
            contact.Insertion = networkContact.Insertion;
            contact.Name = networkContact.Name;
            contact.Surname = networkContact.Surname;
            contact.HexColorCode = networkContact.LocalColorHexCode;
        }
    }
}
