// Stands in for SQLiteNetExtensionsAsync.Extensions (ReadOperations, WriteOperations): the *WithChildren calls of the
// repositories on a SQLiteAsyncConnection, run on its underlying connection under its lock (writes in a transaction).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using SQLite;
using SQLiteNetExtensions.Extensions;

namespace SQLiteNetExtensionsAsync.Extensions
{
    internal static class Locked
    {
        public static Task<T> Run<T>(SQLiteAsyncConnection asyncConnection, Func<SQLiteConnection, T> work, bool write, CancellationToken cancellationToken = default)
        {
            return Task.Run(() =>
            {
                cancellationToken.ThrowIfCancellationRequested();
                var connection = asyncConnection.GetConnection();
                using (connection.Lock())
                {
                    if (!write) return work(connection);
                    var result = default(T);
                    connection.RunInTransaction(() => result = work(connection));
                    return result;
                }
            }, cancellationToken);
        }
    }

    public static class ReadOperations
    {
        public static Task<T> GetWithChildrenAsync<T>(this SQLiteAsyncConnection conn, object pk, bool recursive = false, CancellationToken cancellationToken = default)
            where T : new()
        {
            return Locked.Run(conn, c =>
            {
                var element = c.Get<T>(pk);
                Relations.GetChildren(c, element, recursive);
                return element;
            }, false, cancellationToken);
        }

        public static Task<List<T>> GetAllWithChildrenAsync<T>(this SQLiteAsyncConnection conn, Expression<Func<T, bool>> filter = null, bool recursive = false, CancellationToken cancellationToken = default)
            where T : new()
        {
            return Locked.Run(conn, c =>
            {
                var query = c.Table<T>();
                var elements = (filter == null ? query : query.Where(filter)).ToList();
                foreach (var element in elements)
                    Relations.GetChildren(c, element, recursive);
                return elements;
            }, false, cancellationToken);
        }
    }

    public static class WriteOperations
    {
        public static Task InsertWithChildrenAsync(this SQLiteAsyncConnection conn, object element, bool recursive = false)
        {
            return Locked.Run(conn, c => { Relations.InsertWithChildren(c, element, false, recursive); return 0; }, true);
        }

        public static Task InsertAllWithChildrenAsync(this SQLiteAsyncConnection conn, IEnumerable elements, bool recursive = false)
        {
            return Locked.Run(conn, c =>
            {
                foreach (var element in elements.Cast<object>())
                    Relations.InsertWithChildren(c, element, false, recursive);
                return 0;
            }, true);
        }

        public static Task InsertOrReplaceAllWithChildrenAsync(this SQLiteAsyncConnection conn, IEnumerable elements, bool recursive = false)
        {
            return Locked.Run(conn, c =>
            {
                foreach (var element in elements.Cast<object>())
                    Relations.InsertWithChildren(c, element, true, recursive);
                return 0;
            }, true);
        }

        public static Task DeleteAsync(this SQLiteAsyncConnection conn, object element, bool recursive)
        {
            return Locked.Run(conn, c => { Relations.Delete(c, element, recursive); return 0; }, true);
        }
    }
}
