    /*
     * Describes the TBL_LOGGER_TYPE table to EntitySpaces with four columns: an int primary key
     * LT_TYPE, a required LT_NAME and a nullable LT_DESCRIPTION of up to 255 characters each, and
     * a byte LT_CHANNEL. During type initialization RegisterDelegateesDefault creates the single
     * instance returned by Meta(), adds the esDefault delegate to mapDelegates and runs it once so
     * the provider map is ready. GetProviderMetadata finds that delegate by map name. The type
     * maps it builds are keyed by the PropertyNames spellings, while ColumnNames holds the
     * matching database names.
     */
    using System;
    using System.Collections.Generic;
    using EntitySpaces.Core;
    using EntitySpaces.Interfaces;
    using EntitySpaces.DynamicQuery;
    namespace Fennovik.Mobile.Data.DatabaseObjects
    {
        /// <summary>
        /// Encapsulates the 'TBL_LOGGER_TYPE' table
        /// </summary>
        [Serializable]
        public class TblLoggerTypeMetadata :  esMetadata, IMetadata
        {
		    /// <summary>
		    /// Shared instance, assigned once during type initialization.
		    /// </summary>
		    private static TblLoggerTypeMetadata meta;
            /// <summary>
            /// Only "esDefault" is ever registered, so it is the only name GetProviderMetadata
            /// accepts.
            /// </summary>
            protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;
		    protected TblLoggerTypeMetadata()
		    {
				 
				// Column ordinals 0 to 3 give the table order; LT_NAME sets no IsNullable, unlike
				// LT_DESCRIPTION, so it is treated as required.
				m_columns = new esColumnMetadataCollection();

				esColumnMetadata c = new esColumnMetadata("LT_TYPE", 0, typeof(int), esSystemType.Int32);
				c.PropertyName = TblLoggerTypeMetadata.PropertyNames.LtType;
				c.IsInPrimaryKey = true;
				// Ten digits covers every Int32, whose largest value 2147483647 has ten digits.
				c.NumericPrecision = 10;
				m_columns.Add(c);

				c = new esColumnMetadata("LT_NAME", 1, typeof(string), esSystemType.String);
				c.PropertyName = TblLoggerTypeMetadata.PropertyNames.LtName;
				c.CharacterMaxLength = 255;
				m_columns.Add(c);

				c = new esColumnMetadata("LT_DESCRIPTION", 2, typeof(string), esSystemType.String);
				c.PropertyName = TblLoggerTypeMetadata.PropertyNames.LtDescription;
				c.CharacterMaxLength = 255;
				c.IsNullable = true;
				m_columns.Add(c);

				c = new esColumnMetadata("LT_CHANNEL", 3, typeof(byte), esSystemType.Byte);
				c.PropertyName = TblLoggerTypeMetadata.PropertyNames.LtChannel;
				// Three digits covers the byte range 0 to 255.
				c.NumericPrecision = 3;
				m_columns.Add(c);
		    }
		 
            static public TblLoggerTypeMetadata Meta()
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
		 
            public esProviderSpecificMetadata GetProviderMetadata(string mapName)
            {
                // An unknown map name throws KeyNotFoundException here instead of returning null.
                MapToMeta mapMethod = mapDelegates[mapName];
                if (mapMethod != null)
                    return mapMethod(mapName);
                else
                    return null;
            }
            
            /// <summary>
            /// Runs from the _esDefault field initializer; calling it again would fail on the
            /// duplicate "esDefault" key in Add.
            /// </summary>
            static private int RegisterDelegateesDefault()
            {
				// This is only executed once per the life of the application
				lock (typeof(TblLoggerTypeMetadata))
                {
                    if (TblLoggerTypeMetadata.mapDelegates == null)
                    {
                        TblLoggerTypeMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                    }
                    
					if (TblLoggerTypeMetadata.meta == null)
                    {
                        TblLoggerTypeMetadata.meta = new TblLoggerTypeMetadata();
                    }

                    // The delegate is bound to the shared instance, so every lookup builds into
                    // that instance's m_providerMetadataMaps.
                    MapToMeta mapMethod = new MapToMeta(meta.esDefault);
                    mapDelegates.Add("esDefault", mapMethod);
                    mapMethod("esDefault");
                }
                return 0;
            }
            
            /// <summary>
			/// Reference the different provider types with delegate functions
			/// </summary>
            private esProviderSpecificMetadata esDefault(string mapName)
            {
                // Builds the map only on the first call; later calls return the cached object
                // stored under "esDefault".
                if (!m_providerMetadataMaps.ContainsKey(mapName))
                {
                    esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
                    
					
					meta.AddTypeMap("LtType", new esTypeMap("int", "System.Int32"));
					meta.AddTypeMap("LtName", new esTypeMap("nvarchar", "System.String"));
					meta.AddTypeMap("LtDescription", new esTypeMap("nvarchar", "System.String"));
					// Pairs each property with its database type and .NET type, e.g. LtChannel
					// with tinyint and System.Byte.
					meta.AddTypeMap("LtChannel", new esTypeMap("tinyint", "System.Byte"));

                    

					meta.Source = "TBL_LOGGER_TYPE";
					meta.Destination = "TBL_LOGGER_TYPE";

                    m_providerMetadataMaps["esDefault"] = meta;
                }

                return m_providerMetadataMaps["esDefault"];
            }

			/// <summary>
			/// Forces registration during type initialization; the stored 0 is only the method's
			/// return value.
			/// </summary>
			static private int _esDefault = RegisterDelegateesDefault();

			public class ColumnNames
			{
				public const string LtType = "LT_TYPE";
				public const string LtName = "LT_NAME";
				public const string LtDescription = "LT_DESCRIPTION";
				public const string LtChannel = "LT_CHANNEL";
			}
			
			public class PropertyNames
			{
				public const string LtType = "LtType";
				public const string LtName = "LtName";
				public const string LtDescription = "LtDescription";
				public const string LtChannel = "LtChannel";
			}
	    }
}
