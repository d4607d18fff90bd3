/*
 * Contract for a named database with its server, connection string and table names.
 */
namespace LanviVex.Database
{
        public interface IDatabase<T>
        {
                IDatabaseServer<T> Server {get;}

                string Name {get;}

                string ConnectionString {get;}

                string[] Tables {get;}
        }
}
