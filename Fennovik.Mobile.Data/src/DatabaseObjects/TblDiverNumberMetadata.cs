/*
 * Describes TBL_DIVER_NUMBER to the data layer: its two columns, with DN_NUMBER as the only key,
 * and a default provider map that names the table and each column's database type. One instance is
 * created during static initialization, when the _esDefault field initializer registers the
 * esDefault map and builds it once. Meta() hands out that instance, and GetProviderMetadata looks
 * up maps by name.
 */
using System;
using System.Collections.Generic;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	public class TblDiverNumberMetadata : esMetadata, IMetadata
	{
		protected TblDiverNumberMetadata()
		{
			m_columns = new esColumnMetadataCollection();
			
			esColumnMetadata c;
			
			
			// Ordinal 0 and the sole primary key column. DN_NAME at ordinal 1 holds up to 255
			// characters.
			c = new esColumnMetadata("DN_NUMBER", 0, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.DnNumber;
			c.IsInPrimaryKey = true;	
			c.NumericPrecision = 10;
			m_columns.Add(c);
			
			c = new esColumnMetadata("DN_NAME", 1, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.DnName;
			c.CharacterMaxLength = 255;
			m_columns.Add(c);
				

		}

		#region Singleton
		public static TblDiverNumberMetadata Meta()
		{
			return meta;
		}
		#endregion
		
		public Guid DataID { get { return base.m_dataID; } }
		public bool MultiProviderMode { get { return false; } }
		public esColumnMetadataCollection  Columns { get { return base.m_columns; } }

		#region ColumnNames
		public class ColumnNames
		{ 
			public const string DnNumber = "DN_NUMBER";
			public const string DnName = "DN_NAME";
		}
		#endregion	
		
		#region PropertyNames
		public class PropertyNames
		{ 
			public const string DnNumber = "DnNumber";
			public const string DnName = "DnName";
		}
		#endregion
		
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// Only esDefault is registered. The dictionary indexer throws KeyNotFoundException for
			// any other name.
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
			lock (typeof(TblDiverNumberMetadata))
			{
				if(TblDiverNumberMetadata.mapDelegates == null)
				{
					TblDiverNumberMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (TblDiverNumberMetadata.meta == null)
				{
					TblDiverNumberMetadata.meta = new TblDiverNumberMetadata();
				}
				
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				// Called once here so the map is built during registration rather than on the
				// first lookup.
				mapMethod("esDefault");
			}
			return 0;
		}		
		
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// Builds the map on the first call and stores it under esDefault. Later calls return
			// that stored instance.
			if(!m_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
					meta.AddTypeMap("DnNumber", new esTypeMap("int", "System.Int32"));			
					meta.AddTypeMap("DnName", new esTypeMap("nvarchar", "System.String"));			
				meta.Source = "TBL_DIVER_NUMBER";
				meta.Destination = "TBL_DIVER_NUMBER";
				
				this.m_providerMetadataMaps["esDefault"] = meta;
			}

			return this.m_providerMetadataMaps["esDefault"];
		}
		#endregion
		
		private static TblDiverNumberMetadata meta;
		protected static Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// Declared after meta and mapDelegates, which have no initializers. Its initializer runs
		/// the registration during type initialization, before Meta() can return the instance.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
