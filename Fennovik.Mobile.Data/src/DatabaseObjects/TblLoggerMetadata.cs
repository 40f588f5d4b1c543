/*
 * Describes the logger table for EntitySpaces. The constructor lists nine columns with ordinals,
 * types, lengths, precisions and nullability, and esDefault builds the provider map that links
 * each property to a native type and names the source and destination table. The type initializer
 * creates the one shared instance, registers esDefault under "esDefault" and runs it at once, so
 * the map is cached before anyone asks. Entities, collections and queries reach the columns
 * through Meta() and the map through GetProviderMetadata.
 */
namespace Fennovik.Mobile.Data.DatabaseObjects
{
    using System;
    using System.Collections.Generic;
    using System.Data.Common;
    using EntitySpaces.Core;
    using EntitySpaces.DynamicQuery;
    using EntitySpaces.Interfaces;

	public class TblLoggerMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Only the type initializer creates an instance; the ordinals 0 to 8 follow the order in
		/// which the columns are added.
		/// </summary>
		protected TblLoggerMetadata()
		{
			m_columns = new esColumnMetadataCollection();
			esColumnMetadata c;	
		
			// Key column whose value the database generates on insert; precision 10 covers every
			// Int32 value.
			c = new esColumnMetadata("LG_ID", 0, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = "LgId";
			c.IsInPrimaryKey = true;
			c.IsAutoIncrement = true;
			c.NumericPrecision = 10;
			m_columns.Add(c);
		
			c = new esColumnMetadata("LT_TYPE", 1, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = "LtType";
			c.NumericPrecision = 10;
			m_columns.Add(c);
		
			c = new esColumnMetadata("LG_MAC_ADDRESS", 2, typeof(System.String), esSystemType.String);
			c.PropertyName = "LgMacAddress";
			c.CharacterMaxLength = 23;
			m_columns.Add(c);
		
			// Required Int32 column with the same name and type as the key column of the
			// diver-number query.
			c = new esColumnMetadata("DN_NUMBER", 3, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = "DnNumber";
			c.NumericPrecision = 10;
			m_columns.Add(c);
		
			// This column, the next two string columns and both time columns are the only nullable
			// ones; LG_ID, LT_TYPE, LG_MAC_ADDRESS and DN_NUMBER are not marked nullable.
			c = new esColumnMetadata("LG_LOCATION_CODE", 4, typeof(System.String), esSystemType.String);
			c.PropertyName = "LgLocationCode";
			c.CharacterMaxLength = 20;
			c.IsNullable = true;
			m_columns.Add(c);
		
			c = new esColumnMetadata("LG_SERIAL_NUMBER", 5, typeof(System.String), esSystemType.String);
			c.PropertyName = "LgSerialNumber";
			c.CharacterMaxLength = 16;
			c.IsNullable = true;
			m_columns.Add(c);
		
			c = new esColumnMetadata("LG_INSTRUMENT_NUMBER", 6, typeof(System.String), esSystemType.String);
			c.PropertyName = "LgInstrumentNumber";
			c.CharacterMaxLength = 20;
			c.IsNullable = true;
			m_columns.Add(c);
		
			// Both time columns record precision 23 and scale 3 and are mapped to the native
			// datetime type in esDefault.
			c = new esColumnMetadata("LG_STARTUP_TIME", 7, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = "LgStartupTime";
			c.NumericPrecision = 23;
			c.NumericScale = 3;
			c.IsNullable = true;
			m_columns.Add(c);
		
			c = new esColumnMetadata("LG_LAST_PROCESS_TIME", 8, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = "LgLastProcessTime";
			c.NumericPrecision = 23;
			c.NumericScale = 3;
			c.IsNullable = true;
			m_columns.Add(c);
		}
	
		/// <summary>
		/// Accessing the type runs its static initializer first, so callers outside it get the
		/// instance that RegisterDelegateesDefault created.
		/// </summary>
		public static TblLoggerMetadata Meta()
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
        public class ColumnNames
        { 
			public const string LgId = "LG_ID";
			public const string LtType = "LT_TYPE";
			public const string LgMacAddress = "LG_MAC_ADDRESS";
			public const string DnNumber = "DN_NUMBER";
			public const string LgLocationCode = "LG_LOCATION_CODE";
			public const string LgSerialNumber = "LG_SERIAL_NUMBER";
			public const string LgInstrumentNumber = "LG_INSTRUMENT_NUMBER";
			public const string LgStartupTime = "LG_STARTUP_TIME";
			public const string LgLastProcessTime = "LG_LAST_PROCESS_TIME";
		}
		#endregion
		
		#region PropertyNames
		/// <summary>
		/// Entity property names; each must equal the PropertyName set on the matching column and
		/// the key used in esDefault's type maps.
		/// </summary>
		public class PropertyNames
		{ 
			public const string LgId = "LgId";
			public const string LtType = "LtType";
			public const string LgMacAddress = "LgMacAddress";
			public const string DnNumber = "DnNumber";
			public const string LgLocationCode = "LgLocationCode";
			public const string LgSerialNumber = "LgSerialNumber";
			public const string LgInstrumentNumber = "LgInstrumentNumber";
			public const string LgStartupTime = "LgStartupTime";
			public const string LgLastProcessTime = "LgLastProcessTime";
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
			lock (typeof(TblLoggerMetadata))
			{
				// When run from the type initializer, both fields are still null, so both are
				// created here.
				if(TblLoggerMetadata.mapDelegates == null)
				{
					TblLoggerMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (TblLoggerMetadata.meta == null)
				{
					TblLoggerMetadata.meta = new TblLoggerMetadata();
				}
				
				// Running the delegate once at registration builds and caches the provider map
				// before any caller needs it.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}	
		
		/// <summary>
		/// Builds the map on the first call and stores it under the fixed key "esDefault"; later
		/// calls return the cached object. The local named meta hides the static field of that
		/// name.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!m_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

				// The keys are property names, not column names, and each pairs a native column
				// type with a .NET type.
				meta.AddTypeMap("LgId", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("LtType", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("LgMacAddress", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("DnNumber", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("LgLocationCode", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("LgSerialNumber", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("LgInstrumentNumber", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("LgStartupTime", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("LgLastProcessTime", new esTypeMap("datetime", "System.DateTime"));
				
				// Source and Destination name the same table, so reads and writes both go to
				// TBL_LOGGER.
				meta.Source = "TBL_LOGGER";
				meta.Destination = "TBL_LOGGER";
				
				m_providerMetadataMaps["esDefault"] = meta;
			}

			return m_providerMetadataMaps["esDefault"];
		}

		#endregion

		/// <summary>
		/// Set by RegisterDelegateesDefault, which the _esDefault initializer runs when the type is
		/// first used.
		/// </summary>
		private static TblLoggerMetadata meta;
		protected static Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// Static fields initialize in textual order, so this runs after meta and mapDelegates are
		/// declared but while both are still null.
		/// </summary>
		private static int _esDefault = RegisterDelegateesDefault();
	}
}
