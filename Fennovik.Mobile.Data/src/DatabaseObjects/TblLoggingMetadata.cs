/*
 * Describes the TBL_LOGGING table to EntitySpaces: its six columns with their database names,
 * entity property names, .NET types and sizes, and a provider map that ties each property to a
 * database type and names the table to read and write. One instance is kept in a static field.
 * When the type is first touched, RegisterDelegateesDefault creates that instance, registers its
 * esDefault method under the name "esDefault" and calls it once so the map is built and cached.
 * Meta() then hands out that instance, and GetProviderMetadata finds the map method by name.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Interfaces;

namespace Fennovik.Mobile.Data.DatabaseObjects
{

	#region TblLoggingMetadata
	
	/// <summary>
	/// Encapsulates the 'TBL_LOGGING' table
	/// </summary>
	
	public class TblLoggingMetadata : esMetadata, IMetadata
	{
		#region ColumnNames
		/// <summary>
		/// Database column names. The constructor pairs each of them with the PropertyNames entry
		/// of the same member name.
		/// </summary>
		public class ColumnNames
		{
			public const string LogId = "LOG_ID";
			public const string LogMessage = "LOG_MESSAGE";
			public const string LogStacktrace = "LOG_STACKTRACE";
			public const string LogMethodname = "LOG_METHODNAME";
			public const string LogDatetime = "LOG_DATETIME";
			public const string LogType = "LOG_TYPE";
		}
		#endregion

		#region PropertyNames
		public class PropertyNames
		{
			public const string LogId = "LogId";
			public const string LogMessage = "LogMessage";
			public const string LogStacktrace = "LogStacktrace";
			public const string LogMethodname = "LogMethodname";
			public const string LogDatetime = "LogDatetime";
			public const string LogType = "LogType";
		}
		#endregion
		
		/// <summary>
		/// Each column gets an ordinal that matches its position, 0 to 5. Only
		/// RegisterDelegateesDefault calls this, so one instance exists.
		/// </summary>
		protected TblLoggingMetadata()
		{
			m_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
			
			c = new esColumnMetadata(ColumnNames.LogId, 0, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.LogId;
			// LOG_ID alone is the primary key, and its value comes from the database's
			// auto-increment rather than from the entity.
			c.IsInPrimaryKey = true;
			c.IsAutoIncrement = true;
			c.NumericPrecision = 10;
			m_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.LogMessage, 1, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.LogMessage;
			c.CharacterMaxLength = 255;
			m_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.LogStacktrace, 2, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.LogStacktrace;
			c.CharacterMaxLength = 536870911;
			c.IsNullable = true;
			m_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.LogMethodname, 3, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.LogMethodname;
			c.CharacterMaxLength = 255;
			c.IsNullable = true;
			m_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.LogDatetime, 4, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = PropertyNames.LogDatetime;
			// Precision 23 and scale 3 describe a datetime value with three digits of fractional
			// seconds.
			c.NumericPrecision = 23;
			c.NumericScale = 3;
			m_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.LogType, 5, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.LogType;
			// LOG_TYPE holds exactly one character, mapped to nchar below.
			c.CharacterMaxLength = 1;
			m_columns.Add(c);
		}
		
		/// <summary>
		/// This is never null once the static initializer has run, since RegisterDelegateesDefault
		/// creates the instance when it is missing.
		/// </summary>
		public static TblLoggingMetadata Meta()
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
		
		#region ProviderMetadataMaps

		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// Only "esDefault" is registered, so any other name makes the dictionary indexer throw
			// KeyNotFoundException before the null check is reached.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		#region MAP esDefault
		
		private static int RegisterDelegateesDefault()
		{
			// Locking on the type object serializes access to the static meta and mapDelegates
			// while they are being created and filled.
			lock (typeof(TblLoggingMetadata))
			{
				if(TblLoggingMetadata.mapDelegates == null)
				{
					TblLoggingMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if(TblLoggingMetadata.meta == null)
				{
					TblLoggingMetadata.meta = new TblLoggingMetadata();
				}
				
				// The delegate is bound to the single instance, so every call through it fills and
				// reads that instance's m_providerMetadataMaps.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				// Dictionary.Add throws on a second "esDefault" key, so registration must run only
				// once, as the static initializer ensures.
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}	
		
		/// <summary>
		/// Builds the map on the first call and afterwards returns the cached one. Source and
		/// Destination are both TBL_LOGGING, so reads and writes use the same table.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!m_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				meta.AddTypeMap("LogId", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("LogMessage", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("LogStacktrace", new esTypeMap("ntext", "System.String"));
				meta.AddTypeMap("LogMethodname", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("LogDatetime", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("LogType", new esTypeMap("nchar", "System.String"));			
				

				meta.Source = "TBL_LOGGING";
				meta.Destination = "TBL_LOGGING";
				
				m_providerMetadataMaps["esDefault"] = meta;
			}
			
			return m_providerMetadataMaps["esDefault"];
		}
		
		#endregion
		
		#endregion
		
		static private TblLoggingMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// Static initializer runs RegisterDelegateesDefault when the type is first touched, so
		/// meta and mapDelegates exist before Meta() or GetProviderMetadata can be called.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
		
	}
	#endregion
}
