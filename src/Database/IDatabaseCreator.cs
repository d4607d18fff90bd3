/*
 * Contract for building a named database on a given server.
 */
namespace LanviVex.Database
{
        public interface IDatabaseCreator<T>
        {
                IDatabase<T> Create(string name, IDatabaseServer<T> server);
        }
}
