    /*
     * Describes the TBL_COMMAND table to EntitySpaces. It has a text primary key CO_CODE of up to
     * 30 characters and a nullable CO_DESCRIPTION of up to 255. During type initialization a
     * static initializer builds one shared instance, registers its esDefault delegate in
     * mapDelegates and calls it once, so the column list and provider map exist before Meta()
     * hands the instance out. Callers reach provider data through GetProviderMetadata, which looks
     * the delegate up by map name. ColumnNames and PropertyNames hold the database and entity
     * spellings that the column list and type maps pair up.
     */
    using System;
    using System.Collections.Generic;
    using EntitySpaces.Core;
    using EntitySpaces.Interfaces;
    using EntitySpaces.DynamicQuery;
    namespace Fennovik.Mobile.Data.DatabaseObjects
    {
        /// <summary>
        /// Encapsulates the 'TBL_COMMAND' table
        /// </summary>
        [Serializable]
        public class TblCommandMetadata :  esMetadata, IMetadata
        {
		    /// <summary>
		    /// Single shared instance, assigned only inside RegisterDelegateesDefault and handed
		    /// out by Meta().
		    /// </summary>
		    private static TblCommandMetadata meta;
            /// <summary>
            /// Maps a provider map name to the delegate that builds its metadata; the only key
            /// added in this class is "esDefault".
            /// </summary>
            protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;
		    protected TblCommandMetadata()
		    {
				 
				// The ordinals passed below (0, 1) follow the table's column order, and
				// PropertyName links each database column to the entity property spelled in
				// PropertyNames.
				m_columns = new esColumnMetadataCollection();

				esColumnMetadata c = new esColumnMetadata("CO_CODE", 0, typeof(string), esSystemType.String);
				c.PropertyName = TblCommandMetadata.PropertyNames.CoCode;
				c.IsInPrimaryKey = true;
				c.CharacterMaxLength = 30;
				m_columns.Add(c);

				c = new esColumnMetadata("CO_DESCRIPTION", 1, typeof(string), esSystemType.String);
				c.PropertyName = TblCommandMetadata.PropertyNames.CoDescription;
				c.CharacterMaxLength = 255;
				c.IsNullable = true;
				m_columns.Add(c);
		    }
		 
            /// <summary>
            /// Reading meta here runs the type's static initialization first, so the instance
            /// already exists when it is returned.
            /// </summary>
            static public TblCommandMetadata Meta()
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
		 
            /// <summary>
            /// A name other than "esDefault" makes the dictionary indexer throw
            /// KeyNotFoundException before the null check is reached.
            /// </summary>
            public esProviderSpecificMetadata GetProviderMetadata(string mapName)
            {
                MapToMeta mapMethod = mapDelegates[mapName];
                if (mapMethod != null)
                    return mapMethod(mapName);
                else
                    return null;
            }
            
            /// <summary>
            /// Runs from the _esDefault initializer; a second call would throw ArgumentException
            /// when Add meets the existing "esDefault" key.
            /// </summary>
            static private int RegisterDelegateesDefault()
            {
				// This is only executed once per the life of the application
				lock (typeof(TblCommandMetadata))
                {
                    if (TblCommandMetadata.mapDelegates == null)
                    {
                        TblCommandMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                    }
                    
					if (TblCommandMetadata.meta == null)
                    {
                        TblCommandMetadata.meta = new TblCommandMetadata();
                    }

                    MapToMeta mapMethod = new MapToMeta(meta.esDefault);
                    mapDelegates.Add("esDefault", mapMethod);
                    // Calling the delegate here builds and caches the provider map eagerly instead
                    // of on first use.
                    mapMethod("esDefault");
                }
                return 0;
            }
            
            /// <summary>
			/// Reference the different provider types with delegate functions
			/// </summary>
            private esProviderSpecificMetadata esDefault(string mapName)
            {
                // The result is cached in m_providerMetadataMaps, so later calls return the same
                // object; the local meta below hides the static field of the same name.
                if (!m_providerMetadataMaps.ContainsKey(mapName))
                {
                    esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
                    
					
					meta.AddTypeMap("CoCode", new esTypeMap("nvarchar", "System.String"));
					meta.AddTypeMap("CoDescription", new esTypeMap("nvarchar", "System.String"));

                    

					meta.Source = "TBL_COMMAND";
					meta.Destination = "TBL_COMMAND";

                    m_providerMetadataMaps["esDefault"] = meta;
                }

                return m_providerMetadataMaps["esDefault"];
            }

			/// <summary>
			/// The initializer exists to run RegisterDelegateesDefault during type initialization;
			/// the returned 0 only gives the field a value.
			/// </summary>
			static private int _esDefault = RegisterDelegateesDefault();

			public class ColumnNames
			{
				public const string CoCode = "CO_CODE";
				public const string CoDescription = "CO_DESCRIPTION";
			}
			
			public class PropertyNames
			{
				public const string CoCode = "CoCode";
				public const string CoDescription = "CoDescription";
			}
	    }
}
