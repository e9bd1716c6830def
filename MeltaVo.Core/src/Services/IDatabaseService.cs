using System;
using System.Threading.Tasks;
using SQLite;

namespace MeltaVo.Core.Services
{
    /**
     * Access the data storage to perform database related actions at once.
     */
    public interface IDatabaseService : IDisposable
    {
        /**
         * Executes an <code>Action</code> at once.
         * The implementation is responsible to eventually create the database and table layout.
         * 
         * @param asyncAction The asynchronous action to perform once the database was created.
         * @typeparam T Initial table type.
         */
        Task ExecuteAsync<T>(Func<SQLiteAsyncConnection, Task> asyncAction);

        /**
        * Executes an <code>Action</code> at once.
        * The implementation is responsible to eventually create the database and table layout.
        *
        * @param asyncAction The asynchronous action to perform once the database was created.
        * @typeparam T Initial table type.
        * @typeparam T2 Additional table type.
        */
        Task ExecuteAsync<T, T2>(Func<SQLiteAsyncConnection, Task> asyncAction);

        /**
        * Executes an <code>Action</code> at once.
        * The implementation is responsible to eventually create the database and table layout.
        *
        * @param asyncAction The asynchronous action to perform once the database was created.
        * @typeparam T Initial table type.
        * @typeparam T2 Additional table type.
        * @typeparam T3 Additional table type.
        */
        Task ExecuteAsync<T, T2, T3>(Func<SQLiteAsyncConnection, Task> asyncAction);

        /**
        * Executes an <code>Action</code> at once.
        * The implementation is responsible to eventually create the database and table layout.
        *
        * @param asyncAction The asynchronous action to perform once the database was created.
        * @typeparam T Initial table type.
        * @typeparam T2 Additional table type.
        * @typeparam T3 Additional table type.
        * @typeparam T4 Additional table type.
        */
        Task ExecuteAsync<T, T2, T3, T4>(Func<SQLiteAsyncConnection, Task> asyncAction);

        /**
        * Executes an <code>Action</code> at once.
        * The implementation is responsible to eventually create the database and table layout.
        *
        * @param asyncAction The asynchronous action to perform once the database was created.
        * @typeparam T Initial table type.
        * @typeparam T2 Additional table type.
        * @typeparam T3 Additional table type.
        * @typeparam T4 Additional table type.
        * @typeparam T5 Additional table type.
        */
        Task ExecuteAsync<T, T2, T3, T4, T5>(Func<SQLiteAsyncConnection, Task> asyncAction);
    }
}
