/*
 * Describes TBL_LOGGER_PROTOCOL to the data layer: seven columns in ordinal order and a three-part
 * key of CO_CODE, LT_TYPE and LP_CODE. It also defines one default provider map that names the
 * table, each column's database type, and the stored procedures for insert, update, delete,
 * load-all and load by key. A single instance is built during static initialization through the
 * _esDefault initializer, which also registers and builds the esDefault map. Meta() returns that
 * instance to the entity and query classes, and GetProviderMetadata returns a map by name.
 */
using System;
using System.Collections.Generic;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	public class TblLoggerProtocolMetadata : esMetadata, IMetadata
	{
		protected TblLoggerProtocolMetadata()
		{
			m_columns = new esColumnMetadataCollection();
			
			esColumnMetadata c;
			
			
			// Not part of the key. The entity uses it to find its frame type row.
			c = new esColumnMetadata("FT_NUMBER", 0, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.FtNumber;
			c.NumericPrecision = 10;
			m_columns.Add(c);
			
			// CO_CODE, LT_TYPE and LP_CODE together form the primary key, matching the three
			// arguments of LoadByPrimaryKey and Delete.
			c = new esColumnMetadata("CO_CODE", 1, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.CoCode;
			c.IsInPrimaryKey = true;
			c.CharacterMaxLength = 30;
			m_columns.Add(c);
			
			c = new esColumnMetadata("LT_TYPE", 2, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.LtType;
			c.IsInPrimaryKey = true;	
			c.NumericPrecision = 10;
			m_columns.Add(c);
			
			// Holds a single character and maps to nchar in the provider map.
			c = new esColumnMetadata("LP_CODE", 3, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.LpCode;
			c.IsInPrimaryKey = true;
			c.CharacterMaxLength = 1;
			m_columns.Add(c);
			
			c = new esColumnMetadata("LP_NUMBER_OF_DATA", 4, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.LpNumberOfData;
			c.NumericPrecision = 10;
			m_columns.Add(c);
			
			// PD_ID and LP_MESSAGE are the only columns explicitly marked nullable here. PD_ID
			// links to a protocol data row.
			c = new esColumnMetadata("PD_ID", 5, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.PdId;
			c.NumericPrecision = 10;
			c.IsNullable = true;
			m_columns.Add(c);
			
			c = new esColumnMetadata("LP_MESSAGE", 6, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.LpMessage;
			c.CharacterMaxLength = 255;
			c.IsNullable = true;
			m_columns.Add(c);
				

		}

		#region Singleton
		public static TblLoggerProtocolMetadata Meta()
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
			public const string FtNumber = "FT_NUMBER";
			public const string CoCode = "CO_CODE";
			public const string LtType = "LT_TYPE";
			public const string LpCode = "LP_CODE";
			public const string LpNumberOfData = "LP_NUMBER_OF_DATA";
			public const string PdId = "PD_ID";
			public const string LpMessage = "LP_MESSAGE";
		}
		#endregion	
		
		#region PropertyNames
		public class PropertyNames
		{ 
			public const string FtNumber = "FtNumber";
			public const string CoCode = "CoCode";
			public const string LtType = "LtType";
			public const string LpCode = "LpCode";
			public const string LpNumberOfData = "LpNumberOfData";
			public const string PdId = "PdId";
			public const string LpMessage = "LpMessage";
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
			lock (typeof(TblLoggerProtocolMetadata))
			{
				if(TblLoggerProtocolMetadata.mapDelegates == null)
				{
					TblLoggerProtocolMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (TblLoggerProtocolMetadata.meta == null)
				{
					TblLoggerProtocolMetadata.meta = new TblLoggerProtocolMetadata();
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
				
				
					meta.AddTypeMap("FtNumber", new esTypeMap("int", "System.Int32"));			
					meta.AddTypeMap("CoCode", new esTypeMap("nvarchar", "System.String"));			
					meta.AddTypeMap("LtType", new esTypeMap("int", "System.Int32"));			
					meta.AddTypeMap("LpCode", new esTypeMap("nchar", "System.String"));			
					meta.AddTypeMap("LpNumberOfData", new esTypeMap("int", "System.Int32"));			
					meta.AddTypeMap("PdId", new esTypeMap("int", "System.Int32"));			
					meta.AddTypeMap("LpMessage", new esTypeMap("nvarchar", "System.String"));			
				meta.Source = "TBL_LOGGER_PROTOCOL";
				meta.Destination = "TBL_LOGGER_PROTOCOL";
				
				// Procedure names for stored-procedure access. The entity passes the parameters
				// CoCode, LpCode and LtType to the load-by-key procedure.
				meta.spInsert = "proc_TblLoggerProtocolInsert";				
				meta.spUpdate = "proc_TblLoggerProtocolUpdate";		
				meta.spDelete = "proc_TblLoggerProtocolDelete";
				meta.spLoadAll = "proc_TblLoggerProtocolLoadAll";
				meta.spLoadByPrimaryKey = "proc_TblLoggerProtocolLoadByPrimaryKey";
				
				this.m_providerMetadataMaps["esDefault"] = meta;
			}

			return this.m_providerMetadataMaps["esDefault"];
		}
		#endregion
		
		private static TblLoggerProtocolMetadata meta;
		protected static Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// Declared after meta and mapDelegates, which have no initializers. Its initializer runs
		/// the registration during type initialization, before Meta() can return the instance.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
