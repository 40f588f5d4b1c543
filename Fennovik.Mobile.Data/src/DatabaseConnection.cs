/*
 * Sets up data access for the EntitySpaces library: ConnectToDatabase builds one SQL Server CE
 * connection entry from the two static properties, adds it to the global connection list, makes it
 * the default and installs the provider factory.
 */
namespace Fennovik.Mobile.Data
{
    public class DatabaseConnection
    {
        /// <summary>
        /// Read only when ConnectToDatabase runs, so both properties must be set before that call;
        /// changing them afterwards does not alter the entry already registered.
        /// </summary>
        public static string ConnectionString { get; set; }
        public static string DatabaseName { get; set; }

        /// <summary>
        /// Call before any data access; a second call replaces the connection of the same name.
        /// </summary>
        public static void ConnectToDatabase()
        {
            EntitySpaces.Interfaces.esConnectionElement connection = new EntitySpaces.Interfaces.esConnectionElement();
            connection.ConnectionString = ConnectionString;
            connection.DatabaseVersion = "2005";
            connection.Name = DatabaseName;
            connection.Provider = "EntitySpaces.SqlServerCeProvider.CF";
            connection.ProviderClass = "DataProvider";
            connection.ProviderMetadataKey = "esDefault";
            connection.SqlAccessType = EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL;
            EntitySpaces.Interfaces.esConfigSettings.ConnectionInfo.Connections.Add(connection);
            EntitySpaces.Interfaces.esConfigSettings.ConnectionInfo.Default = DatabaseName;
            EntitySpaces.Interfaces.esProviderFactory.Factory = new EntitySpaces.Loader.esDataProviderFactory();
        }
    }
}
