/*
 * Contract for a named database server with a connection string and its databases. Databases are
 * created through a creator and deleted by predicate.
 */
using System;

namespace LanviVex.Database
{
        public interface IDatabaseServer<T>
        {
                IDatabase<T>[] Databases {get;}

                string Name {get;}

                string ConnectionString {get;}

                IDatabase<T> CreateDatabase(string name, IDatabaseCreator<T> creator);

                void DeleteDatabases(Func<IDatabase<T>, bool> predicate);
        }
}
