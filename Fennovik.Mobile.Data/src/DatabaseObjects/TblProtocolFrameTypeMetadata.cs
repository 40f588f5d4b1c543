/*
 * Describes the TBL_PROTOCOL_FRAME_TYPE table to EntitySpaces: an int primary key FT_NUMBER and a
 * nullable FT_DESCRIPTION of up to 255 characters. Type initialization runs
 * RegisterDelegateesDefault, which creates the single instance returned by Meta(), registers its
 * esDefault delegate and calls it once to build the provider map. GetProviderMetadata then returns
 * that cached map, and ColumnNames and PropertyNames give the database and property spellings used
 * by the entity and query classes.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Core;
namespace Fennovik.Mobile.Data.DatabaseObjects
{
	/// <summary>
	/// Encapsulates the 'TBL_PROTOCOL_FRAME_TYPE' table
	/// </summary>
	[Serializable]
	public class TblProtocolFrameTypeMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Shared instance read by the entity, collection and query classes through Meta().
		/// </summary>
		private static TblProtocolFrameTypeMetadata meta;
		protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;
		protected TblProtocolFrameTypeMetadata()
		{
			// Column ordinals 0 and 1 follow the table order; PropertyName ties each column to the
			// entity property of the same name in PropertyNames.
			m_columns = new esColumnMetadataCollection();

			esColumnMetadata c = new esColumnMetadata("FT_NUMBER", 0, typeof(int), esSystemType.Int32);
			c.PropertyName = TblProtocolFrameTypeMetadata.PropertyNames.FtNumber;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 10;
			m_columns.Add(c);

			c = new esColumnMetadata("FT_DESCRIPTION", 1, typeof(string), esSystemType.String);
			c.PropertyName = TblProtocolFrameTypeMetadata.PropertyNames.FtDescription;
			c.CharacterMaxLength = 255;
			c.IsNullable = true;
			m_columns.Add(c);
		}

		static public TblProtocolFrameTypeMetadata Meta()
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
			get { return base.m_columns; }
		}

		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// Only "esDefault" is registered, so any other name throws KeyNotFoundException from
			// the indexer.
			MapToMeta mapMethod = mapDelegates[mapName];
			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		/// <summary>
		/// Runs once from the _esDefault initializer; a repeat call would throw on the duplicate
		/// "esDefault" key.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(TblProtocolFrameTypeMetadata))
			{
				if (TblProtocolFrameTypeMetadata.mapDelegates == null)
				{
					TblProtocolFrameTypeMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}

				if (TblProtocolFrameTypeMetadata.meta == null)
				{
					TblProtocolFrameTypeMetadata.meta = new TblProtocolFrameTypeMetadata();
				}

				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				// Builds the provider map now so later lookups only read the cache.
				mapMethod("esDefault");
			}
			return 0;
		}

		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// The local meta hides the static field; the map is cached under "esDefault" and
			// reused by every later call.
			if (!m_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

				meta.AddTypeMap("FtNumber", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("FtDescription", new esTypeMap("nvarchar", "System.String"));

				meta.Source = "TBL_PROTOCOL_FRAME_TYPE";
				meta.Destination = "TBL_PROTOCOL_FRAME_TYPE";

				m_providerMetadataMaps["esDefault"] = meta;
			}

			return m_providerMetadataMaps["esDefault"];
		}

		/// <summary>
		/// Assigning this field is what triggers registration during type initialization.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();

		public class ColumnNames
		{
			public const string FtNumber = "FT_NUMBER";
			public const string FtDescription = "FT_DESCRIPTION";
		}
		
		public class PropertyNames
		{
			public const string FtNumber = "FtNumber";
			public const string FtDescription = "FtDescription";
		}
	}
}
