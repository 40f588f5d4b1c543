// Stand-in for EntitySpaces.Loader (EntitySpaces is served by no registry): the provider factory
// DatabaseConnection installs. It hands on to SQLite through Mono.Data.Sqlite.
using System.Data.Common;
using EntitySpaces.Interfaces;
using Mono.Data.Sqlite;

namespace EntitySpaces.Loader
{
    public class esDataProviderFactory : IDataProviderFactory
    {
        public DbConnection CreateConnection(string connectionString)
        {
            return new SqliteConnection(connectionString);
        }

        public string LastInsertedKeySql
        {
            get { return "SELECT last_insert_rowid()"; }
        }
    }
}
