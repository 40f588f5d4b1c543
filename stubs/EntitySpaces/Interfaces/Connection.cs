// Stand-in for EntitySpaces.Interfaces (EntitySpaces is served by no registry): the connection
// settings DatabaseConnection.ConnectToDatabase fills and the provider factory it installs.
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace EntitySpaces.Interfaces
{
    /// <summary>How rows are read and written: by SQL built at run time or by stored procedures.</summary>
    public enum esSqlAccessType
    {
        DynamicSQL,
        StoredProcedure
    }

    /// <summary>One named database connection.</summary>
    public class esConnectionElement
    {
        public string Name { get; set; }
        public string ConnectionString { get; set; }
        public string DatabaseVersion { get; set; }
        public string Provider { get; set; }
        public string ProviderClass { get; set; }
        /// <summary>The map name the metadata classes are asked for (their table names).</summary>
        public string ProviderMetadataKey { get; set; }
        public esSqlAccessType SqlAccessType { get; set; }
    }

    /// <summary>The named connections; adding one with a name already there replaces it.</summary>
    public class esConnectionElementCollection
    {
        private readonly Dictionary<string, esConnectionElement> _connections = new Dictionary<string, esConnectionElement>();

        public void Add(esConnectionElement connection)
        {
            lock (_connections)
            {
                _connections[connection.Name ?? string.Empty] = connection;
            }
        }

        /// <summary>The connection with this name, or null.</summary>
        public esConnectionElement this[string name]
        {
            get
            {
                lock (_connections)
                {
                    esConnectionElement connection;
                    _connections.TryGetValue(name ?? string.Empty, out connection);
                    return connection;
                }
            }
        }
    }

    public class esConnectionSettings
    {
        private readonly esConnectionElementCollection _connections = new esConnectionElementCollection();

        public esConnectionElementCollection Connections
        {
            get { return _connections; }
        }

        /// <summary>Name of the connection used by objects that name none.</summary>
        public string Default { get; set; }
    }

    public static class esConfigSettings
    {
        private static readonly esConnectionSettings _connectionInfo = new esConnectionSettings();

        public static esConnectionSettings ConnectionInfo
        {
            get { return _connectionInfo; }
        }
    }

    /// <summary>The database-specific part: connections and the generated-key query.</summary>
    public interface IDataProviderFactory
    {
        /// <summary>A new, closed connection for the connection string.</summary>
        DbConnection CreateConnection(string connectionString);

        /// <summary>SQL returning the auto-increment key of the last row inserted on a connection.</summary>
        string LastInsertedKeySql { get; }
    }

    public static class esProviderFactory
    {
        public static IDataProviderFactory Factory { get; set; }
    }

    /// <summary>
    /// The connection an entity, collection or query uses, by name; without a name it is the default
    /// connection. The name is looked up each time it is used, so objects made before the connection
    /// was set up still work.
    /// </summary>
    public class esConnection
    {
        private string _name;

        public string Name
        {
            get { return _name ?? esConfigSettings.ConnectionInfo.Default; }
            set { _name = value; }
        }

        public esSqlAccessType SqlAccessType
        {
            get { return Element.SqlAccessType; }
        }

        internal esConnectionElement Element
        {
            get
            {
                esConnectionElement element = esConfigSettings.ConnectionInfo.Connections[Name];
                if (element == null)
                    throw new InvalidOperationException("No database connection named '" + Name + "'; call DatabaseConnection.ConnectToDatabase first.");
                return element;
            }
        }
    }
}
