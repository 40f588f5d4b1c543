/*
 * Describes the TBL_LOGGER_DATA table to EntitySpaces: its five columns, property names and SQL
 * type maps. The first use of the type runs a static field initialiser that calls
 * RegisterDelegateesDefault, which creates the single shared instance and registers its esDefault
 * method under the name "esDefault". GetProviderMetadata looks up that delegate by map name,
 * esDefault builds the provider type map once and caches it, and Meta returns the shared instance.
 */
using System;
using System.Collections.Generic;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	public class TblLoggerDataMetadata : esMetadata, IMetadata
	{
		protected TblLoggerDataMetadata()
		{

			m_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

		
			c = new esColumnMetadata("LG_ID", 0, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = TblLoggerDataMetadata.PropertyNames.LgId;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 10;
			m_columns.Add(c);
				
			c = new esColumnMetadata("LD_BLOCK_NUMBER", 1, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = TblLoggerDataMetadata.PropertyNames.LdBlockNumber;
			// LG_ID and LD_BLOCK_NUMBER together form the primary key, so each LgId and block
			// number pair is unique.
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 10;
			m_columns.Add(c);
				
			c = new esColumnMetadata("LD_DATE_READ", 2, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = TblLoggerDataMetadata.PropertyNames.LdDateRead;
			c.NumericPrecision = 23;
			c.NumericScale = 3;
			m_columns.Add(c);
				
			c = new esColumnMetadata("LD_DATA_BLOCK", 3, typeof(System.Object), esSystemType.Object);
			c.PropertyName = TblLoggerDataMetadata.PropertyNames.LdDataBlock;
			c.CharacterMaxLength = 64;
			m_columns.Add(c);
				
			c = new esColumnMetadata("LD_COMPLETE_READ", 4, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = TblLoggerDataMetadata.PropertyNames.LdCompleteRead;
			c.NumericPrecision = 1;
			m_columns.Add(c);			
		}
		
		/// <summary>
		/// The static initialisers run before any static field is read, so the instance has been
		/// created by the time it is returned here.
		/// </summary>
		static public TblLoggerDataMetadata Meta()
		{
			return meta;
		}	
		

		public Guid DataID
		{
			get { return base.m_dataID; }
		}

	    public bool MultiProviderMode
		{
			get { return false; }
		}	

		public esColumnMetadataCollection Columns
		{
			get	{ return base.m_columns; }
		}

		#region ColumnNames
		public class ColumnNames
		{ 
			public const string LgId = "LG_ID";
			public const string LdBlockNumber = "LD_BLOCK_NUMBER";
			public const string LdDateRead = "LD_DATE_READ";
			public const string LdDataBlock = "LD_DATA_BLOCK";
			public const string LdCompleteRead = "LD_COMPLETE_READ";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
			public const string LgId = "LgId";
			public const string LdBlockNumber = "LdBlockNumber";
			public const string LdDateRead = "LdDateRead";
			public const string LdDataBlock = "LdDataBlock";
			public const string LdCompleteRead = "LdCompleteRead";
		}
		#endregion		
		
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// Indexing throws KeyNotFoundException for a name with no registered delegate; here
			// only "esDefault" is registered.
			MapToMeta mapMethod = mapDelegates[mapName];

            if (mapMethod != null)
                return mapMethod(mapName);
            else 
                return null;
		}

		#region MAP esDefault
			
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(TblLoggerDataMetadata))
			{				
                if(TblLoggerDataMetadata.mapDelegates == null)
                {
                    TblLoggerDataMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }
			
				if (TblLoggerDataMetadata.meta == null)
				{
					TblLoggerDataMetadata.meta = new TblLoggerDataMetadata();
				}

			    // Binds the delegate to the shared instance, and the call below fills its map
			    // cache straight away.
			    MapToMeta mapMethod = new MapToMeta(meta.esDefault);
			    mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}	

		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// Builds the map only on the first call; the result is always stored and read under
			// the key "esDefault", whatever mapName is.
			if(!m_providerMetadataMaps.ContainsKey(mapName))
			{
		    	esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
			
		
			    meta.AddTypeMap("LgId", new esTypeMap("int", "System.Int32"));
			    meta.AddTypeMap("LdBlockNumber", new esTypeMap("int", "System.Int32"));
			    meta.AddTypeMap("LdDateRead", new esTypeMap("datetime", "System.DateTime"));
			    // LD_DATA_BLOCK is a binary column exposed as System.Object, in line with the
			    // Object type and 64-character length set on its column metadata.
			    meta.AddTypeMap("LdDataBlock", new esTypeMap("binary", "System.Object"));
			    meta.AddTypeMap("LdCompleteRead", new esTypeMap("bit", "System.Boolean"));			


				meta.Source = "TBL_LOGGER_DATA";
				meta.Destination = "TBL_LOGGER_DATA";
				
			    m_providerMetadataMaps["esDefault"] = meta;
			}

			return m_providerMetadataMaps["esDefault"];
	    }

		#endregion	
		
		/// <summary>
		/// Both statics are declared above _esDefault, so they are still null when its initialiser
		/// runs, and RegisterDelegateesDefault creates them.
		/// </summary>
		static private TblLoggerDataMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// The value is unused; the initialiser runs the registration when the type is first used.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
    }
}
