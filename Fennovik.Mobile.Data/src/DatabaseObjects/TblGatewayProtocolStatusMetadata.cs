/*
 * Describes one table for EntitySpaces. The constructor lists four columns with their ordinals,
 * types, sizes and key flags, and esDefault builds the provider map that links each property to a
 * native type and names the table. The type initializer creates the single shared instance,
 * registers esDefault under "esDefault" and calls it once, so the map exists before Meta() hands
 * the instance out. Query and entity classes read the column list through Meta(), and the provider
 * map through GetProviderMetadata.
 */
namespace Fennovik.Mobile.Data.DatabaseObjects
{
	using System;
	using System.Collections.Generic;
	using System.Data.Common;
	using EntitySpaces.Core;
	using EntitySpaces.Interfaces;
	using EntitySpaces.DynamicQuery;

	public class TblGatewayProtocolStatusMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Protected, so the only instance is the one the type initializer creates; ordinals 0 to 3
		/// follow the order in which the columns are added.
		/// </summary>
		protected TblGatewayProtocolStatusMetadata()
		{
			m_columns = new esColumnMetadataCollection();
			esColumnMetadata c;	

            // Key column whose value the database generates on insert; precision 10 covers every
            // Int32 value.
            c = new esColumnMetadata("GPS_ID", 0, typeof(System.Int32), esSystemType.Int32);
            c.PropertyName = "GpsId";
            c.IsInPrimaryKey = true;
            c.IsAutoIncrement = true;
            c.NumericPrecision = 10;
            m_columns.Add(c);

            c = new esColumnMetadata("GPS_VALUE", 1, typeof(System.Int32), esSystemType.Int32);
            c.PropertyName = "GpsValue";
            c.NumericPrecision = 10;
            m_columns.Add(c);

            c = new esColumnMetadata("GPS_CODE", 2, typeof(System.String), esSystemType.String);
            c.PropertyName = "GpsCode";
            c.CharacterMaxLength = 30;
            m_columns.Add(c);

            c = new esColumnMetadata("GPS_DESCRIPTION", 3, typeof(System.String), esSystemType.String);
            c.PropertyName = "GpsDescription";
            c.CharacterMaxLength = 255;
            c.IsNullable = true;
            m_columns.Add(c);
		}
	
		public static TblGatewayProtocolStatusMetadata Meta()
		{
			return meta;
		}	
		
		public Guid DataID
		{
			get { return m_dataID; }
		}
				
		public bool MultiProviderMode
		{
			get { return false; }
		}

        public esColumnMetadataCollection Columns
        {
            get { return m_columns; }
        }

        #region ColumnNames
        /// <summary>
        /// Database column names; entity accessors read and write values by these, while
        /// PropertyNames supplies the names raised in change notifications.
        /// </summary>
        public class ColumnNames
        { 
			public const string GpsId = "GPS_ID";
			public const string GpsValue = "GPS_VALUE";
			public const string GpsCode = "GPS_CODE";
			public const string GpsDescription = "GPS_DESCRIPTION";
		}
		#endregion
		#region PropertyNames
		public class PropertyNames
		{ 
			public const string GpsId = "GpsId";
			public const string GpsValue = "GpsValue";
			public const string GpsCode = "GpsCode";
			public const string GpsDescription = "GpsDescription";
		}
		#endregion

		/// <summary>
		/// Only "esDefault" is registered, so for any other mapName the dictionary indexer throws
		/// KeyNotFoundException.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapMethod = mapDelegates[mapName];
			
			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		#region MAP esDefault
		
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(TblGatewayProtocolStatusMetadata))
			{
                if (TblGatewayProtocolStatusMetadata.mapDelegates == null)
				{
					TblGatewayProtocolStatusMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (TblGatewayProtocolStatusMetadata.meta == null)
				{
					TblGatewayProtocolStatusMetadata.meta = new TblGatewayProtocolStatusMetadata();
				}
				
				// Calling the delegate right after registering it builds the provider map eagerly,
				// so GetProviderMetadata finds it cached.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}	
		
		/// <summary>
		/// Builds the map once and stores it under the fixed key "esDefault"; the check uses
		/// mapName, which is always "esDefault" here because that is the only registered key. The
		/// local named meta hides the static field.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!m_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();


				meta.AddTypeMap("GpsId", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("GpsValue", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("GpsCode", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("GpsDescription", new esTypeMap("nvarchar", "System.String"));
				
				
				
				meta.Source = "TBL_GATEWAY_PROTOCOL_STATUS";
				meta.Destination = "TBL_GATEWAY_PROTOCOL_STATUS";
				
				m_providerMetadataMaps["esDefault"] = meta;
			}

			return m_providerMetadataMaps["esDefault"];
		}

		#endregion

		/// <summary>
		/// Set by RegisterDelegateesDefault, which the _esDefault initializer runs when the type is
		/// first used.
		/// </summary>
		private static TblGatewayProtocolStatusMetadata meta;
		protected static Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// Static fields initialize in textual order, so meta and mapDelegates are still null when
		/// this runs, and RegisterDelegateesDefault creates both.
		/// </summary>
		private static int _esDefault = RegisterDelegateesDefault();
		
	}
}
