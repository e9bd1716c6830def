using MeltaVo.Core.Repositories.Impl;
using MileFen.Core.Repositories.DontAskAgain;
using SQLite;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Common.Repositories.DontAskAgain;

/// <summary>
/// Репозиторій для Don't Ask Again значень.
/// </summary>
/// <remarks>
/// Клас наслідується від <see cref="BaseRepository"/> та імплементує
/// <see cref="IDontAskAgainRepository"/> з бібліотеки <see cref="MileFen"/>.
/// </remarks>
public class DontAskAgainRepository : BaseRepository<DontAskAgainValue>, IDontAskAgainRepository
{
    /// <summary>
    /// Метод, що повертає Don't Ask Again значення для ключу.
    /// </summary>
    /// <param name="key">Ключ значення. Використовується для зберігання та пошуку значень.</param>
    /// <returns>Повертається Don't Ask Again значення для ключу.</returns>
    public async Task<bool> GetDontAskAgainForKey(string key)
    {
        // An empty table or an unknown key returns false. The flag is presence only, with no
        // stored true or false.
        var result = false;
        await ExecuteAsync(async conn =>
        {
            var existingDontAskAgainValueForKey = await conn
                .Table<DontAskAgainValue>()
                .Where(x => x.Key == key)
                .FirstOrDefaultAsync();
            result = existingDontAskAgainValueForKey != null;
        });
        return result;
    }

    /// <summary>
    /// Метод, що встановлює Don't Ask Again значення для ключу.
    /// </summary>
    /// <param name="key">Ключ значення. Використовується для зберігання та пошуку значень.</param>
    public async Task SetDontAskAgainForKey(string key)
    {
        // Check-then-insert keeps the method idempotent, since Key is the primary key and a second
        // insert of the same key would fail.
        await ExecuteAsync(async conn =>
        {
            var existingDontAskAgainValueForKey = await conn
                .Table<DontAskAgainValue>()
                .Where(x => x.Key == key)
                .FirstOrDefaultAsync();

            if (existingDontAskAgainValueForKey == null)
            {
                // Only the key is stored, and nothing ever removes it here, so once set the choice
                // stays for that key.
                await conn.InsertAsync(new DontAskAgainValue { Key = key });
            }
        });
    }
}

/// <summary>
/// Клас для зберігання Don't Ask Again значень у локальному сховищі.
/// </summary>
/// <remarks>
/// Зберігається лише той факт, що значення присутнє в локальній БД як правило в момент,
/// коли користувач переходить на Don't Ask Again з модалки в майбутньому.
/// Тому змінна <c>DontAskAgain</c> не включена в <c>DontAskAgainValue</c>.
/// </remarks>
public class DontAskAgainValue
{
    /// <summary>
    /// Первинний ключ. Використовується для пошуку та оновлення Don't Ask Again значень.
    /// </summary>
    [PrimaryKey]
    public string Key { get; set; }
}
