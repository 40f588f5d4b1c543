using System;
using System.Collections.Generic;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	/// <summary>
	/// Column and provider metadata for TBL_LOGGER_PROTOCOL, held in one static instance.
	/// </summary>
	public class TblLoggerProtocolMetadata : esMetadata, IMetadata
	{
		private static TblLoggerProtocolMetadata meta;
		protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;

		#region Protected Constructor

		protected TblLoggerProtocolMetadata()
		{
			m_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			c = new esColumnMetadata("FT_NUMBER", 0, typeof(System.Int32), esSystemType.Int32);	
			c.PropertyName = "FtNumber";
			c.NumericPrecision = 10;
			m_columns.Add(c);
				
			c = new esColumnMetadata("CO_CODE", 1, typeof(System.String), esSystemType.String);	
			c.PropertyName = "CoCode";
			// CO_CODE, LT_TYPE and LP_CODE together form the primary key. CO_CODE is the link used
			// by TblCommand's child collection.
			c.IsInPrimaryKey = true;		
			c.CharacterMaxLength = 30;		
			m_columns.Add(c);
				
			c = new esColumnMetadata("LT_TYPE", 2, typeof(System.Int32), esSystemType.Int32);	
			c.PropertyName = "LtType";
			c.IsInPrimaryKey = true;		
			c.NumericPrecision = 10;
			m_columns.Add(c);
				
			c = new esColumnMetadata("LP_CODE", 3, typeof(System.String), esSystemType.String);	
			c.PropertyName = "LpCode";
			c.IsInPrimaryKey = true;		
			// Single-character code, mapped to nchar below.
			c.CharacterMaxLength = 1;		
			m_columns.Add(c);
				
			c = new esColumnMetadata("LP_NUMBER_OF_DATA", 4, typeof(System.Int32), esSystemType.Int32);	
			c.PropertyName = "LpNumberOfData";
			c.NumericPrecision = 10;
			m_columns.Add(c);
				
			// Nullable, so a logger protocol need not reference a protocol data row.
			c = new esColumnMetadata("PD_ID", 5, typeof(System.Int32), esSystemType.Int32);	
			c.PropertyName = "PdId";
			c.NumericPrecision = 10;			
			c.IsNullable = true;
			m_columns.Add(c);
				
			c = new esColumnMetadata("LP_MESSAGE", 6, typeof(System.String), esSystemType.String);	
			c.PropertyName = "LpMessage";
			c.CharacterMaxLength = 255;		
			c.IsNullable = true;
			m_columns.Add(c);
				
		}
		#endregion
		
		static public TblLoggerProtocolMetadata Meta()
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
	
		#region MAP esDefault
		
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// An unregistered map name throws KeyNotFoundException here instead of returning null.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// Only the "esDefault" entry is stored, whatever name is passed in.
			if(!base.m_providerMetadataMaps.ContainsKey(mapName))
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
				
				base.m_providerMetadataMaps["esDefault"] = meta;
			}

			return base.m_providerMetadataMaps["esDefault"];
		}

		#endregion
		
		/// <summary>
		/// Runs once through the static field initializer; a second Add of "esDefault" would throw.
		/// </summary>
		static private int RegisterDelegateesDefault()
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
				mapMethod("esDefault");
			}
			return 0;
		}
		
		 /// <summary>
		 /// Exists only to trigger registration; its value is always 0.
		 /// </summary>
		 static private int _esDefault = RegisterDelegateesDefault();
	}
}
