/*
 * Static metadata for the TBL_PROTOCOL_DATA table, which has an auto-increment integer key PD_ID
 * and a string column PD_MASK. A single instance is built during type initialization, when the
 * static field initializer registers an "esDefault" delegate and calls it once to build and cache
 * the provider map with database type names and the table source. Meta() returns that instance,
 * and GetProviderMetadata looks up delegates by map name.
 */
using System;
using System.Collections.Generic;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	public class TblProtocolDataMetadata : esMetadata, IMetadata
	{
		private static TblProtocolDataMetadata meta;
		protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;

		#region Protected Constructor

		/// <summary>
		/// Columns are added at ordinals 0 and 1, each tied to its property name.
		/// </summary>
		protected TblProtocolDataMetadata()
		{
			m_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			c = new esColumnMetadata("PD_ID", 0, typeof(System.Int32), esSystemType.Int32);	
			c.PropertyName = "PdId";
			c.IsInPrimaryKey = true;		
			c.IsAutoIncrement = true;		
			c.NumericPrecision = 10;
			m_columns.Add(c);
				
			c = new esColumnMetadata("PD_MASK", 1, typeof(System.String), esSystemType.String);	
			c.PropertyName = "PdMask";
			c.CharacterMaxLength = 536870911;		
			m_columns.Add(c);
				
		}
		#endregion
		
		static public TblProtocolDataMetadata Meta()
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
            public const string PdId = "PD_ID";
            public const string PdMask = "PD_MASK";
		}
		#endregion	
		
		#region PropertyNames
		public class PropertyNames
		{ 
            public const string PdId = "PdId";
            public const string PdMask = "PdMask";
		}
		#endregion		
	
		#region MAP esDefault
		
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// The dictionary indexer throws KeyNotFoundException for a name that was never
			// registered, so only "esDefault" resolves.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		/// <summary>
		/// Called with "esDefault", it builds the map on the first call and stores it; every later
		/// call returns the stored map.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!base.m_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				meta.AddTypeMap("PdId", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("PdMask", new esTypeMap("ntext", "System.String"));
				meta.Source = "TBL_PROTOCOL_DATA";
				meta.Destination = "TBL_PROTOCOL_DATA";
				
				base.m_providerMetadataMaps["esDefault"] = meta;
			}

			return base.m_providerMetadataMaps["esDefault"];
		}

		#endregion
		
		/// <summary>
		/// Runs from the static field initializer below, so it executes during type initialization.
		/// Under the lock it creates the dictionary and the singleton first, then registers the
		/// delegate bound to that singleton and invokes it to build the map. The returned 0 exists
		/// only so the method can initialize a field.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(TblProtocolDataMetadata))
			{
                if(TblProtocolDataMetadata.mapDelegates == null)
                {
					TblProtocolDataMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }
                
                if (TblProtocolDataMetadata.meta == null)
                {
                    TblProtocolDataMetadata.meta = new TblProtocolDataMetadata();
                }
                
                MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}
		
		 static private int _esDefault = RegisterDelegateesDefault();
	}
}
