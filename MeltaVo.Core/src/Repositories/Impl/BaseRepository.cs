/*
 * Generic base for the repositories: each operation wraps its SQLite work in a callback and hands
 * it to the injected database service, typed by the entity T.
 */
using System;
using System.Threading.Tasks;
using MeltaVo.Core.Services;
using SQLite;
using MvvmCross.IoC;

namespace MeltaVo.Core.Repositories.Impl
{
    public class BaseRepository<T>: IBaseRepository where T: new()
    {
        /// <summary>
        /// MvvmCross fills this through property injection; until then it is null, and any
        /// ExecuteAsync call throws NullReferenceException.
        /// </summary>
        [MvxInject]
        public IDatabaseService DatabaseService {get;set;} = null;

        public virtual async Task CreateTableAsync()
        {
            await ExecuteAsync(async conn =>
            {
                await conn.CreateTableAsync<T>();
            });
        }

        public virtual async Task DeleteAllAsync()
        {
            await ExecuteAsync(async conn =>
            {
                await conn.DeleteAllAsync<T>();
            });
        }

        /// <summary>
        /// Virtual so that repositories spanning several tables can pass more entity types, as the
        /// week and schedule repositories do.
        /// </summary>
        protected virtual async Task ExecuteAsync(Func<SQLiteAsyncConnection, Task> asyncAction)
        {
            await DatabaseService.ExecuteAsync<T>(asyncAction);
        }
    }
}
