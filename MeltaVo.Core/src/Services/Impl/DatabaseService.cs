/*
 * Gives callers serialized access to one shared, encrypted SQLite connection and makes sure the
 * tables for the entity types they name exist before their action runs. Each ExecuteAsync overload
 * takes the async lock and lazily opens the connection through CreateAsyncConnection. It then runs
 * CreateTableIfNotExist for every type argument in order, and finally runs the caller's action,
 * with table creation and the action each retried on SQLiteException with exponential backoff. A
 * "database is locked" failure that survives the retries is logged and swallowed, so the returned
 * task completes normally, while other exceptions reach the caller. The connection field is read
 * and written only under the lock, and closing it nulls the field so the next call reopens.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using SQLite;
using MeltaVo.Core.Utils;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Model.Entities;
using MeltaVo.Core.Services.Rest;
using Polly;
using System.Linq;

namespace MeltaVo.Core.Services.Impl
{
    using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;
    public class DatabaseService : IDatabaseService, IDisposable
    {
        /// <summary>
        /// Matched case-insensitively against exception messages in CreateAsyncConnection to detect
        /// a file that cannot be opened as a database, which triggers the delete-and-recreate path.
        /// </summary>
        private const string ErrorMessageFileIsNotADatabase = "file is not a database";
        private const string ErrorMessageNonDBFile = "NonDBFile";
        /// <summary>
        /// Matched case-insensitively in every ExecuteAsync overload; a matching failure left after
        /// the retries is logged instead of rethrown.
        /// </summary>
        private const string ErrorMessageDBLocked = "database is locked";

        /// <summary>
        /// Default file name; GetDatabaseName returns it for any OperationCompany value other than
        /// the three mapped to the names below.
        /// </summary>
        private const string DatabaseName = "rgnapp.db";
        private const string DatabaseNameSOLNERIA = "rnlapp.db";
        private const string DatabaseNameRALRENOR = "ttgapp.db";
        private const string DatabaseNamePRINORA = "ygnapp.db";

        /// <summary>
        /// Created by the first GetAsyncConnection call and reset to null by CloseAsyncConnection;
        /// both run only while _asyncLock is held.
        /// </summary>
        private SQLiteAsyncConnection _asyncConnection;

        /// <summary>
        /// Serializes every ExecuteAsync call and the close in Dispose, so table creation, the
        /// caller's action and closing never overlap. The lock stays held through retry waits, so a
        /// caller that is backing off blocks all others.
        /// </summary>
        private readonly AsyncLock _asyncLock = new AsyncLock();

        /// <summary>
        /// The delay before retry n is 2^n seconds, giving waits of 2, 4 and 8 seconds for the
        /// default three retries, or 14 seconds before the last failure is rethrown.
        /// </summary>
        private readonly Func<int, TimeSpan> _pollyRetryAttempt = attemptNumber => TimeSpan.FromSeconds(Math.Pow(2, attemptNumber));

        /// <summary>
        /// Queues the close on the thread pool without awaiting it, so Dispose returns before the
        /// connection is closed. The close first waits for any ExecuteAsync currently holding the
        /// lock.
        /// </summary>
        void IDisposable.Dispose()
        {
            Task.Run(async () =>
            {
                using (await _asyncLock.LockAsync())
                {
                    await CloseAsyncConnection();
                }
            });
        }

        /// <summary>
        /// The type argument names the entity whose table must exist before asyncAction runs.
        /// asyncAction can run up to four times (one attempt plus three retries on
        /// SQLiteException), so its work must tolerate being repeated. After a swallowed locked
        /// error the action may not have completed, yet the task still succeeds.
        /// </summary>
        async Task IDatabaseService.ExecuteAsync<T>(Func<SQLiteAsyncConnection, Task> asyncAction)
        {
            using (await _asyncLock.LockAsync())
            {
                try
                {
                    var asynConnection = await GetAsyncConnection<T>();
                    await AttemptAndRetry(() => asyncAction(asynConnection));
                }
                catch (SQLiteException e) when (StringUtils.CaseInsensitiveContains(e.Message, ErrorMessageDBLocked))
                {
                    LogTrace.TaggedTrace(nameof(DatabaseService), "Database locked error", e);
                }
                catch (Exception e) when (e.GetBaseException() is SQLiteException
                                          && StringUtils.CaseInsensitiveContains(e.Message, ErrorMessageDBLocked))
                {
                    LogTrace.TaggedTrace(nameof(DatabaseService), "Database locked error", e);
                }
            }
        }

        /// <summary>
        /// Same flow as the single-type overload, ensuring the tables for T and then T2 before the
        /// action runs.
        /// </summary>
        async Task IDatabaseService.ExecuteAsync<T, T2>(Func<SQLiteAsyncConnection, Task> asyncAction)
        {
            using (await _asyncLock.LockAsync())
            {
                try
                {
                    var asynConnection = await GetAsyncConnection<T, T2>();
                    await AttemptAndRetry(() => asyncAction(asynConnection));
                }
                catch (SQLiteException e) when (StringUtils.CaseInsensitiveContains(e.Message, ErrorMessageDBLocked))
                {
                    LogTrace.TaggedTrace(nameof(DatabaseService), "Database locked error", e);
                }
                catch (Exception e) when (e.GetBaseException() is SQLiteException
                                          && StringUtils.CaseInsensitiveContains(e.Message, ErrorMessageDBLocked))
                {
                    LogTrace.TaggedTrace(nameof(DatabaseService), "Database locked error", e);
                }
            }
        }

        /// <summary>
        /// Same flow with three tables, ensured in type-argument order.
        /// </summary>
        async Task IDatabaseService.ExecuteAsync<T, T2, T3>(Func<SQLiteAsyncConnection, Task> asyncAction)
        {
            using (await _asyncLock.LockAsync())
            {
                try
                {
                    var asynConnection = await GetAsyncConnection<T, T2, T3>();
                    await AttemptAndRetry(() => asyncAction(asynConnection));
                }
                catch (SQLiteException e) when (StringUtils.CaseInsensitiveContains(e.Message, ErrorMessageDBLocked))
                {
                    LogTrace.TaggedTrace(nameof(DatabaseService), "Database locked error", e);
                }
                catch (Exception e) when (e.GetBaseException() is SQLiteException
                                          && StringUtils.CaseInsensitiveContains(e.Message, ErrorMessageDBLocked))
                {
                    LogTrace.TaggedTrace(nameof(DatabaseService), "Database locked error", e);
                }
            }
        }

        /// <summary>
        /// Same flow with four tables, ensured in type-argument order.
        /// </summary>
        async Task IDatabaseService.ExecuteAsync<T, T2, T3, T4>(Func<SQLiteAsyncConnection, Task> asyncAction)
        {
            using (await _asyncLock.LockAsync())
            {
                try
                {
                    var asynConnection = await GetAsyncConnection<T, T2, T3, T4>();
                    await AttemptAndRetry(() => asyncAction(asynConnection));
                }
                catch (SQLiteException e) when (StringUtils.CaseInsensitiveContains(e.Message, ErrorMessageDBLocked))
                {
                    LogTrace.TaggedTrace(nameof(DatabaseService), "Database locked error", e);
                }
                catch (Exception e) when (e.GetBaseException() is SQLiteException
                                          && StringUtils.CaseInsensitiveContains(e.Message, ErrorMessageDBLocked))
                {
                    LogTrace.TaggedTrace(nameof(DatabaseService), "Database locked error", e);
                }
            }
        }

        /// <summary>
        /// Same flow with five tables, ensured in type-argument order.
        /// </summary>
        async Task IDatabaseService.ExecuteAsync<T, T2, T3, T4, T5>(Func<SQLiteAsyncConnection, Task> asyncAction)
        {
            using (await _asyncLock.LockAsync())
            {
                try
                {
                    var asynConnection = await GetAsyncConnection<T, T2, T3, T4, T5>();
                    await AttemptAndRetry(() => asyncAction(asynConnection));
                }
                catch (SQLiteException e) when (StringUtils.CaseInsensitiveContains(e.Message, ErrorMessageDBLocked))
                {
                    LogTrace.TaggedTrace(nameof(DatabaseService), "Database locked error", e);
                }
                catch (Exception e) when (e.GetBaseException() is SQLiteException
                                          && StringUtils.CaseInsensitiveContains(e.Message, ErrorMessageDBLocked))
                {
                    LogTrace.TaggedTrace(nameof(DatabaseService), "Database locked error", e);
                }
            }
        }

        /// <summary>
        /// Builds a fresh Polly policy that retries only on SQLiteException, numRetries times, with
        /// _pollyRetryAttempt delays. Any other exception, or a SQLiteException on the final
        /// attempt, propagates. Example: with the default 3, a persistent lock error is tried at 0,
        /// 2, 6 and 14 seconds.
        /// </summary>
        private Task AttemptAndRetry(Func<Task> action, int numRetries = 3)
        {
            return Policy.Handle<SQLiteException>().WaitAndRetryAsync(numRetries, _pollyRetryAttempt).ExecuteAsync(action);
        }

        /// <summary>
        /// Runs only under _asyncLock, so the null check and the assignment cannot race with
        /// another ExecuteAsync.
        /// </summary>
        private async Task<SQLiteAsyncConnection> GetAsyncConnection<T>()
        {
            if (_asyncConnection == null)
            {
                _asyncConnection = await CreateAsyncConnection();
            }

            // If an exception happens during migration retry it 3 times. This is probably caused by
            // multiple connections creating the table at the same time.
            await AttemptAndRetry(async () => 
            { 
                await CreateTableIfNotExist<T>(); 
            });

            return _asyncConnection;
        }

        /// <summary>
        /// Tables are ensured one after another, each in its own retry scope, so a retry for T2
        /// does not re-run T. If T2 exhausts its retries, T's table already exists.
        /// </summary>
        private async Task<SQLiteAsyncConnection> GetAsyncConnection<T, T2>()
        {
            if (_asyncConnection == null)
            {
                _asyncConnection = await CreateAsyncConnection();
            }

            // If an exception happens during migration retry it 3 times. This is probably caused by
            // multiple connections creating the table at the same time.
            await AttemptAndRetry(async () => 
            { 
                await CreateTableIfNotExist<T>(); 
            });
            await AttemptAndRetry(async () => 
            { 
                await CreateTableIfNotExist<T2>(); 
            });

            return _asyncConnection;
        }

        private async Task<SQLiteAsyncConnection> GetAsyncConnection<T, T2, T3>()
        {
            if (_asyncConnection == null)
            {
                _asyncConnection = await CreateAsyncConnection();
            }

            // If an exception happens during migration retry it 3 times. This is probably caused by
            // multiple connections creating the table at the same time.
            await AttemptAndRetry(async () => 
            { 
                await CreateTableIfNotExist<T>(); 
            });
            await AttemptAndRetry(async () => 
            { 
                await CreateTableIfNotExist<T2>(); 
            });
            await AttemptAndRetry(async () => 
            { 
                await CreateTableIfNotExist<T3>(); 
            });

            return _asyncConnection;
        }

        private async Task<SQLiteAsyncConnection> GetAsyncConnection<T, T2, T3, T4>()
        {
            if (_asyncConnection == null)
            {
                _asyncConnection = await CreateAsyncConnection();
            }

            // If an exception happens during migration retry it 3 times. This is probably caused by
            // multiple connections creating the table at the same time.
            await AttemptAndRetry(async () => 
            { 
                await CreateTableIfNotExist<T>(); 
            });
            await AttemptAndRetry(async () => 
            { 
                await CreateTableIfNotExist<T2>(); 
            });
            await AttemptAndRetry(async () => 
            { 
                await CreateTableIfNotExist<T3>(); 
            });
            await AttemptAndRetry(async () => 
            { 
                await CreateTableIfNotExist<T4>(); 
            });

            return _asyncConnection;
        }

        private async Task<SQLiteAsyncConnection> GetAsyncConnection<T, T2, T3, T4, T5>()
        {
            if (_asyncConnection == null)
            {
                _asyncConnection = await CreateAsyncConnection();
            }

            // If an exception happens during migration retry it 3 times. This is probably caused by
            // multiple connections creating the table at the same time.
            await AttemptAndRetry(async () => 
            { 
                await CreateTableIfNotExist<T>(); 
            });
            await AttemptAndRetry(async () => 
            { 
                await CreateTableIfNotExist<T2>(); 
            });
            await AttemptAndRetry(async () => 
            { 
                await CreateTableIfNotExist<T3>(); 
            });
            await AttemptAndRetry(async () => 
            { 
                await CreateTableIfNotExist<T4>(); 
            });
            await AttemptAndRetry(async () => 
            { 
                await CreateTableIfNotExist<T5>(); 
            });

            return _asyncConnection;
        }

        private async Task CreateTableIfNotExist<T>()
        {
            // Checks the connection's in-memory mapping list rather than the database schema,
            // matching on the simple type name. A type not yet mapped on this connection therefore
            // reaches CreateTablesAsync, which in sqlite-net creates a missing table or adds
            // missing columns to an existing one.
            var tableExist = _asyncConnection.TableMappings.Any(x => x.MappedType.Name == typeof(T).Name);
            if (!tableExist)
            {
                // Switches the journal to write-ahead logging on the not-yet-mapped path only, not
                // on every call.
                await _asyncConnection.EnableWriteAheadLoggingAsync().ConfigureAwait(false);
                await _asyncConnection.CreateTablesAsync(CreateFlags.None, typeof(T)).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Close errors are logged and swallowed, and the field is nulled either way, so a later
        /// ExecuteAsync opens a new connection instead of reusing the old one.
        /// </summary>
        private async Task CloseAsyncConnection()
        {
            if (_asyncConnection != null)
            {
                try
                {
                    await _asyncConnection.CloseAsync();
                }
                catch (Exception e)
                {
                    LogTrace.TaggedTrace(nameof(DatabaseService), "Error occurred when closing the connection", e);
                }

                _asyncConnection = null;
            }
        }

        /// <summary>
        /// Reads CompanyUtils.Current each time a connection is opened. The three mapped
        /// OperationCompany values each get a separate file, and all other values share
        /// DatabaseName.
        /// </summary>
        private string GetDatabaseName()
        {
             var currentCompany = CompanyUtils.Current;
            switch(currentCompany){
                case OperationCompany.DALDAREN:
                    return DatabaseNameSOLNERIA;
                case OperationCompany.TALDEVEX:
                    return DatabaseNameRALRENOR;
                case OperationCompany.YACHT:
                    return DatabaseNamePRINORA;
                default:
                    return DatabaseName;
            }
        }

        private async Task<SQLiteAsyncConnection> CreateAsyncConnection()
        {
            // Resolved from the container on every open. A key that differs from the one the file
            // was created with typically surfaces as "file is not a database", which leads to the
            // delete path below.
            var encryptionKey = DependencyUtils.Resolve<IDeviceInfoService>().EncryptionKey;
            var databasePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), GetDatabaseName());

            var connectionString = new SQLiteConnectionString(
                databasePath: databasePath,
                openFlags: SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex,
                storeDateTimeAsTicks: true,
                key: encryptionKey,
                preKeyAction: db => db.Execute("PRAGMA cipher_default_use_hmac = OFF;"),
                postKeyAction: db => db.Execute("PRAGMA kdf_iter = 128000;"),
                dateTimeStringFormat: "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff",
                storeTimeSpanAsTicks: true
            );

            var asyncConnection = new SQLiteAsyncConnection(connectionString);
            try
            {
                // This first statement forces the file to be opened and keyed, so an unreadable
                // file fails here. It also ensures the UserSetting table exists on every new
                // connection.
                await asyncConnection.CreateTableAsync<UserSetting>().ConfigureAwait(false);
            }
            catch (Exception e) when (e.GetBaseException() is SQLiteException
                                      && (StringUtils.CaseInsensitiveContains(e.Message, ErrorMessageFileIsNotADatabase)
                                          || StringUtils.CaseInsensitiveContains(e.Message, ErrorMessageNonDBFile)))
            {
                // The unreadable file is closed and deleted, then a new empty database is created
                // at the same path, so all stored data is lost. Failures other than the two
                // matched messages propagate, and a failure of this second attempt is not caught
                // here.
                await asyncConnection.CloseAsync().ConfigureAwait(false);
                if (File.Exists(databasePath))
                {
                    File.Delete(databasePath);
                }

                asyncConnection = new SQLiteAsyncConnection(connectionString);
                await asyncConnection.CreateTableAsync<UserSetting>().ConfigureAwait(false);
            }

            return asyncConnection;
        }
    }
}
