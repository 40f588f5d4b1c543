/*
 * Maps rows of the TBL_GATEWAY_PROTOCOL table onto EntitySpaces objects: a single-row entity, a
 * collection, a dynamic query type and a metadata singleton. The entity and the collection each
 * keep one lazily created query that is wired to their load callback and connection before it
 * runs. Column values live in the base entity and are read and written through typed helpers keyed
 * by the metadata column names, with a string view for data binding. Two many-to-one links, to a
 * command by CoCode and to protocol data by PdId, are cached in fields. Changing the matching
 * foreign-key column clears the cached link, and linked entities are registered for pre-save so
 * their keys can be copied back before saving.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace Fennovik.Mobile.Data.DatabaseObjects
{

	#region esTblGatewayProtocol

	/// <summary>
	/// Column names passed to the base getters and setters come from
	/// TblGatewayProtocolMetadata.ColumnNames, so a renamed column has to change there.
	/// </summary>
	public abstract class esTblGatewayProtocol : esEntity
	{
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PreSave.
		/// </summary>
		/// 
		[CLSCompliant(false)]
		protected internal TblCommand _UpToTblCommandByCoCode;
		
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PreSave.
		/// </summary>
		/// 
		[CLSCompliant(false)]
		protected internal TblProtocolData _UpToTblProtocolDataByPdId;
		
		public esTblGatewayProtocol()
		{

		}
	
		#region LoadByPrimaryKey
		public virtual bool LoadByPrimaryKey(System.Int32 gpId)
		{
			// The connection's access type decides between a generated WHERE on GpId and the
			// stored procedure named by es.spLoadByPrimaryKey.
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(gpId);
			else
				return LoadByPrimaryKeyStoredProcedure(gpId);
		}

		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Int32 gpId)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)			
				return LoadByPrimaryKeyDynamic(gpId);
			else
				return LoadByPrimaryKeyStoredProcedure(gpId);
		}

		private bool LoadByPrimaryKeyDynamic(System.Int32 gpId)
		{
			TblGatewayProtocolQuery query = new TblGatewayProtocolQuery();
		    // Filters on the primary key only; Load then binds this query to the entity's
		    // connection and load callback through InitQuery.
		    query.Where(query.GpId == gpId);
			return Load(query);
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Int32 gpId)
		{
			esParameters parms = new esParameters();
			// The parameter name "GpId" has to match what the stored procedure expects.
			parms.Add("GpId", gpId);
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion		
		
		#region Properties	
	
		public override void SetProperties(IDictionary values)
		{
			// Each key goes through SetProperty, so an unknown name throws and stops the loop;
			// keys set before it stay set.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		
		public override void SetProperty(string name, object value)
		{
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string values go through the str() view, which turns an empty string
				// into null and parses numbers, e.g. "17" becomes GpId = 17 and "" clears it.
				if (value == null || value is System.String)
				{
					// Use the strongly typed property
					switch (name)
					{
						case "GpId": this.str().GpId = (string)value; break; 							
						case "GpMessage": this.str().GpMessage = (string)value; break; 							
						case "CoCode": this.str().CoCode = (string)value; break; 							
						case "PdId": this.str().PdId = (string)value; break; 							
						default: break;
					}
				}
				else
				{
					// Non-string values reach this switch. Only the two Int32 columns are handled
					// here; a non-string value for GpMessage or CoCode is ignored.
					switch (name)
					{
						// The type test is an exact match, so a boxed Int64 or Int16 is not
						// assigned. OnPropertyChanged on the next line is raised whether or not
						// the assignment happened.
						case "GpId":			if(value == null || value.GetType().ToString() == "System.Int32")
													this.GpId = (System.Nullable<Int32>)value;
							OnPropertyChanged("GpId");
							break;
						case "PdId":			if(value == null || value.GetType().ToString() == "System.Int32")
													this.PdId = (System.Nullable<Int32>)value;
							OnPropertyChanged("PdId"); 
							break; 							
						default: break;
					}
				}
			}
			else if (this.ContainsColumn(name))
			{
				base.SetColumn(name, value);
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}		
	
		/// <summary>
		/// Gets or sets the primary key GP_ID.
		/// </summary>
		virtual public System.Nullable<System.Int32> GpId
		{
			get
			{
				return base.GetSystemInt32(TblGatewayProtocolMetadata.ColumnNames.GpId);
			}
			
			set
			{
				// The change event is raised only when SetSystemInt32 returns true.
				if(base.SetSystemInt32(TblGatewayProtocolMetadata.ColumnNames.GpId, value))
					this.OnPropertyChanged("GpId");
			}
		}		
		
		/// <summary>
		/// Gets or sets the GP_MESSAGE column value.
		/// Maps to TBL_GATEWAY_PROTOCOL.GP_MESSAGE
		/// </summary>
		virtual public System.String GpMessage
		{
			get
			{
				return base.GetSystemString(TblGatewayProtocolMetadata.ColumnNames.GpMessage);
			}
			
			set
			{
				if(base.SetSystemString(TblGatewayProtocolMetadata.ColumnNames.GpMessage, value))
					this.OnPropertyChanged("GpMessage");
			}
		}		
		
		/// <summary>
		/// Gets or sets the CO_CODE column value.
		/// Maps to TBL_GATEWAY_PROTOCOL.CO_CODE
		/// </summary>
		virtual public System.String CoCode
		{
			get
			{
				return base.GetSystemString(TblGatewayProtocolMetadata.ColumnNames.CoCode);
			}
			
			set
			{
				if(base.SetSystemString(TblGatewayProtocolMetadata.ColumnNames.CoCode, value))
				{
					// Dropping the cached command forces the UpToTblCommandByCoCode getter to
					// reload it for the new code. Listeners are told that both the link and the
					// column changed.
					this._UpToTblCommandByCoCode = null;
					this.OnPropertyChanged("UpToTblCommandByCoCode");
					this.OnPropertyChanged("CoCode");
				}
			}
		}		
		
		/// <summary>
		/// Gets or sets the PD_ID column value.
		/// Maps to TBL_GATEWAY_PROTOCOL.PD_ID
		/// </summary>
		virtual public System.Nullable<System.Int32> PdId
		{
			get
			{
				return base.GetSystemInt32(TblGatewayProtocolMetadata.ColumnNames.PdId);
			}
			
			set
			{
				if(base.SetSystemInt32(TblGatewayProtocolMetadata.ColumnNames.PdId, value))
				{
					// Dropping the cached protocol data makes the UpToTblProtocolDataByPdId getter
					// query again with the new PdId.
					this._UpToTblProtocolDataByPdId = null;
					this.OnPropertyChanged("UpToTblProtocolDataByPdId");
					this.OnPropertyChanged("PdId");
				}
			}
		}		
		#endregion

		#region String Properties

		/// <summary>
		/// Created on first call and then reused, so every caller shares one esStrings bound to
		/// this entity.
		/// </summary>
		public esStrings str()
		{
			if (esstrings == null)
			{
				esstrings = new esStrings(this);
			}

			return esstrings;
		}
		/// <summary>
		/// Excluded from serialization; after deserialization the field is null and str() builds a
		/// new wrapper.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings = null;
		
		/// <summary>
		/// Encapsulates the column value as a string, allows for NULL values.
		/// Useful for databinding.
		/// </summary>
		public sealed class esStrings
		{
			public esStrings(esTblGatewayProtocol entity)
			{
				this.entity = entity;
			}
			
			private esTblGatewayProtocol entity;
			
			/// <summary>
			/// Gets or sets the primary key GP_ID.
			/// </summary>
			public System.String GpId
			{
				get
				{
					System.Nullable<System.Int32> data = entity.GpId;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.GpId = null;
					else
						entity.GpId = System.Convert.ToInt32(value);
				}
			}			
			
			/// <summary>
			/// Gets or sets the GP_MESSAGE column value.
			/// Maps to TBL_GATEWAY_PROTOCOL.GP_MESSAGE
			/// </summary> 			
			public System.String GpMessage
			{
				get
				{
					System.String data = entity.GpMessage;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.GpMessage = null;
					else
						entity.GpMessage = System.Convert.ToString(value);
				}
			}			
			
			/// <summary>
			/// Gets or sets the CO_CODE column value.
			/// Maps to TBL_GATEWAY_PROTOCOL.CO_CODE
			/// </summary> 			
			public System.String CoCode
			{
				get
				{
					System.String data = entity.CoCode;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.CoCode = null;
					else
						entity.CoCode = System.Convert.ToString(value);
				}
			}			
			
			/// <summary>
			/// Gets or sets the PD_ID column value.
			/// Maps to TBL_GATEWAY_PROTOCOL.PD_ID
			/// </summary>
			public System.String PdId
			{
				get
				{
					System.Nullable<System.Int32> data = entity.PdId;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.PdId = null;
					else
						entity.PdId = System.Convert.ToInt32(value);
				}
			}			
			
		}

		#endregion		
		
		#region Query Logic		

		/// <summary>
		/// Every instance returns the same static metadata object built in
		/// TblGatewayProtocolMetadata.
		/// </summary>
		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{

				return TblGatewayProtocolMetadata.Meta();
			}
		}
		
		public TblGatewayProtocolQuery Query
		{
			get
			{
				// Built once and then reused, so Where clauses added through Query pile up until
				// Load replaces the query.
				if (this.query == null)
				{
					this.query = new TblGatewayProtocolQuery();
					this.InitQuery(query);
				}
				return this.query;
			}
		}
		
		public bool Load(TblGatewayProtocolQuery query)
		{
			// The passed query replaces any stored one and is hooked up again before loading, so
			// it reports to this entity and uses its connection.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		
		protected void InitQuery(TblGatewayProtocolQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			// A connection already set on the query is kept; only a query without one gets the
			// entity's connection.
			if (!query.es2.HasConnection)
			{
				query.es2.Connection = ((IEntity)this).Connection;
			}
		}
		

		private TblGatewayProtocolQuery query;
		#endregion
		
	}
	

	#endregion

	#region TblGatewayProtocol

	public class TblGatewayProtocol : esTblGatewayProtocol
	{
		protected override esEntityDebuggerView[] Debug
		{
			get { return base.Debug; }
		}

		public override EntitySpaces.Core.esEntity CreateInstance()
		{
			return new TblGatewayProtocol();
		}
		
		static public void Delete(System.Int32 gpId)
		{
			// The entity is built in memory with only its key set, so no row is read before the
			// delete.
			TblGatewayProtocol entity = new TblGatewayProtocol();
			entity.GpId = gpId;
			// Accepting changes first makes the entity count as an existing, unmodified row, so
			// that MarkAsDeleted and Save produce a delete rather than an insert.
			entity.AcceptChanges();
			entity.MarkAsDeleted();
			entity.Save();
		}	
		
		static public void Delete(System.Int32 gpId, esSqlAccessType sqlAccessType)
		{
			TblGatewayProtocol entity = new TblGatewayProtocol();
			entity.GpId = gpId;
			entity.AcceptChanges();
			entity.MarkAsDeleted();
			entity.Save(sqlAccessType);
		}	

		#region Explicit TblGatewayProtocol Associations		
		#region UpToTblCommandByCoCode - FK_TBL_GATEWAY_PROTOCOL_COMMAND
		/// <summary>
		/// Many-To-One
		/// </summary>
		
		public TblCommand UpToTblCommandByCoCode
		{
			get
			{
				// With lazy loading disabled the getter returns null even when a command was
				// cached or assigned earlier.
				if(this.es.IsLazyLoadDisabled) return null;
				
				// The command is loaded only once, and only when a CoCode is set; a null CoCode
				// returns null.
				if(this._UpToTblCommandByCoCode == null && CoCode != null)
				{
					this._UpToTblCommandByCoCode = new TblCommand();
					// The related entity uses the same named connection as this one, and it is
					// registered for pre-save before its query runs.
					this._UpToTblCommandByCoCode.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToTblCommandByCoCode", this._UpToTblCommandByCoCode);
					this._UpToTblCommandByCoCode.Query.Where(this._UpToTblCommandByCoCode.Query.CoCode == this.CoCode);
					this._UpToTblCommandByCoCode.Query.Load();
				}

				return this._UpToTblCommandByCoCode;
			}
			
			set
			{
				// The old pre-save registration is removed first so that a replaced or cleared
				// link is not saved with this entity.
				this.RemovePreSave("UpToTblCommandByCoCode");
				if(value == null) // Setting to null? Then remove the FK and the local instance
				{
					this.CoCode = null;
					this._UpToTblCommandByCoCode = null;
				}
				else // Set the FK along with updating the local instance
				{
					// CoCode must be assigned before the field, because the CoCode setter clears
					// _UpToTblCommandByCoCode when the value changes.
					this.CoCode = value.CoCode;
					this._UpToTblCommandByCoCode = value;
					this.SetPreSave("UpToTblCommandByCoCode", this._UpToTblCommandByCoCode);
				}
			}
		}
		#endregion
		

		#region UpToTblProtocolDataByPdId - FK_TBL_GATEWAY_PROTOCOL_PROTOCOL_DATA
		/// <summary>
		/// Many-To-One
		/// </summary>
		
		public TblProtocolData UpToTblProtocolDataByPdId
		{
			get
			{
				// Same lazy-load rule as UpToTblCommandByCoCode: nothing is returned while lazy
				// loading is disabled.
				if(this.es.IsLazyLoadDisabled) return null;
				
				if(this._UpToTblProtocolDataByPdId == null && PdId != null)
				{
					this._UpToTblProtocolDataByPdId = new TblProtocolData();
					this._UpToTblProtocolDataByPdId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToTblProtocolDataByPdId", this._UpToTblProtocolDataByPdId);
					this._UpToTblProtocolDataByPdId.Query.Where(this._UpToTblProtocolDataByPdId.Query.PdId == this.PdId);
					this._UpToTblProtocolDataByPdId.Query.Load();
				}

				return this._UpToTblProtocolDataByPdId;
			}
			
			set
			{
				this.RemovePreSave("UpToTblProtocolDataByPdId");
				if(value == null) // Setting to null? Then remove the FK and the local instance
				{
					this.PdId = null;
					this._UpToTblProtocolDataByPdId = null;
				}
				else // Set the FK along with updating the local instance
				{
					// Order matters here too: the PdId setter nulls the cached field, so the field
					// is set only after PdId.
					this.PdId = value.PdId;
					this._UpToTblProtocolDataByPdId = value;
					this.SetPreSave("UpToTblProtocolDataByPdId", this._UpToTblProtocolDataByPdId);
				}
			}
		}
		#endregion
		

		// Update the Key of the PreSave entities with the AutoIncrement ID
		protected override void ApplyPreSaveKeys()
		{
			// Only the PdId link is refreshed from its pre-saved parent, e.g. a new
			// TblProtocolData saved first with PdId 42 makes this row's PdId 42. CoCode is copied
			// only when the command link is assigned.
			if (!this.es.IsDeleted && this._UpToTblProtocolDataByPdId != null)
			{
				this.PdId = this._UpToTblProtocolDataByPdId.PdId;
			}
		}
					
					
		#endregion	
	}
	

	#endregion
	
	#region TblGatewayProtocolCollection

	/// <summary>
	/// The collection keeps its own query, separate from any entity's.
	/// </summary>
	public abstract class esTblGatewayProtocolCollection : esEntityCollection<TblGatewayProtocol>
	{
		#region Protected abstract Properties
		
		protected override string GetCollectionName()
		{
			return "TblGatewayProtocolCollection";
		}
	
		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get { return TblGatewayProtocolMetadata.Meta(); }
		}
		
		protected override esDynamicQuery GetDynamicQuery()
		{
			// GetDynamicQuery and Query share the one stored field, so the base class and callers
			// build on the same query.
			if (this.query == null)
			{
				this.query = new TblGatewayProtocolQuery();
				this.InitQuery(query);
			}
			return this.query;
		}		

		#endregion			

		#region Query Logic
		public bool Load(TblGatewayProtocolQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}  
		
		protected void InitQuery(TblGatewayProtocolQuery query)
		{
			// Rows loaded by the query are passed to this collection's OnQueryLoaded, and a query
			// without a connection takes the collection's connection.
			query.OnLoadDelegate = this.OnQueryLoaded;
			if (!query.es2.HasConnection)
			{
				query.es2.Connection = ((IEntityCollection)this).Connection;
			}
		}
		
		protected override void HookupQuery(EntitySpaces.Interfaces.esDynamicQuery query)
		{
			// The cast throws InvalidCastException for any query that is not a
			// TblGatewayProtocolQuery.
			this.InitQuery((TblGatewayProtocolQuery)query);
		}
		
		public TblGatewayProtocolQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new TblGatewayProtocolQuery();
					this.InitQuery(query);
				}
				return this.query;
			}
		}
		
		private TblGatewayProtocolQuery query;
		#endregion	
				
	}



	public class TblGatewayProtocolCollection : esTblGatewayProtocolCollection
	{  
		#region LINQ Load Methods

		public TblGatewayProtocol FindByPrimaryKey(System.Int32 gpId)
		{
			// Searches only rows already loaded into the collection. It returns null when none
			// matches and throws InvalidOperationException when more than one does.
			return this.SingleOrDefault(e => e.GpId == gpId);
		}		

		#endregion			
		
	}
	

	#endregion
	
	#region TblGatewayProtocolQuery

	public abstract class esTblGatewayProtocolQuery : esDynamicQuery
	{ 
		#region Protected abstract Properties
		
		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get { return TblGatewayProtocolMetadata.Meta(); }
		}
		#endregion	

		#region TableMembers

		/// <summary>
		/// Each access builds a new esQueryItem tied to this query for use in Where, Select or
		/// OrderBy expressions.
		/// </summary>
		public esQueryItem GpId
		{
			get
			{
				return new esQueryItem(this, TblGatewayProtocolMetadata.ColumnNames.GpId, esSystemType.Int32);
			}
		}		

		public esQueryItem GpMessage
		{
			get
			{
				return new esQueryItem(this, TblGatewayProtocolMetadata.ColumnNames.GpMessage, esSystemType.String);
			}
		}		

		public esQueryItem CoCode
		{
			get
			{
				return new esQueryItem(this, TblGatewayProtocolMetadata.ColumnNames.CoCode, esSystemType.String);
			}
		}		

		public esQueryItem PdId
		{
			get
			{
				return new esQueryItem(this, TblGatewayProtocolMetadata.ColumnNames.PdId, esSystemType.Int32);
			}
		}			
		#endregion
		
	}



	public class TblGatewayProtocolQuery : esTblGatewayProtocolQuery
	{
		public TblGatewayProtocolQuery()
		{
			
		}
		
		/// <summary>
		/// The alias identifies this query's table when it takes part in a join with other queries.
		/// </summary>
		public TblGatewayProtocolQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}

		protected override string GetQueryName()
		{
			return "TblGatewayProtocolQuery";
		}
	}
	

	#endregion
	
	#region TblGatewayProtocolMetadata
	
	/// <summary>
	/// Encapsulates the 'TBL_GATEWAY_PROTOCOL' table
	/// </summary>
	
	public class TblGatewayProtocolMetadata : esMetadata, IMetadata
	{
		#region ColumnNames
		public class ColumnNames
		{
			public const string GpId = "GP_ID";
			public const string GpMessage = "GP_MESSAGE";
			public const string CoCode = "CO_CODE";
			public const string PdId = "PD_ID";
		}
		#endregion

		#region PropertyNames
		public class PropertyNames
		{
			public const string GpId = "GpId";
			public const string GpMessage = "GpMessage";
			public const string CoCode = "CoCode";
			public const string PdId = "PdId";
		}
		#endregion
		
		/// <summary>
		/// The ordinals 0 to 3 give the column order. GpId is the auto-increment primary key, PdId
		/// is marked nullable, and the string columns allow 255 and 30 characters.
		/// </summary>
		protected TblGatewayProtocolMetadata()
		{
			m_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
			
			c = new esColumnMetadata(ColumnNames.GpId, 0, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.GpId;
			c.IsInPrimaryKey = true;
			c.IsAutoIncrement = true;
			c.NumericPrecision = 10;
			m_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.GpMessage, 1, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.GpMessage;
			c.CharacterMaxLength = 255;
			m_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.CoCode, 2, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.CoCode;
			c.CharacterMaxLength = 30;
			m_columns.Add(c);
			
			c = new esColumnMetadata(ColumnNames.PdId, 3, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.PdId;
			c.NumericPrecision = 10;
			c.IsNullable = true;
			m_columns.Add(c);
		}
		
		/// <summary>
		/// Returns the instance built by RegisterDelegateesDefault while the static field
		/// _esDefault is initialized.
		/// </summary>
		public static TblGatewayProtocolMetadata Meta()
		{
			return meta;
		}	

		public Guid DataID
		{
			get { return base.m_dataID; }
		}

		public bool MultiProviderMode
		{
			// Always false: only the single "esDefault" map is registered.
			get { return false; }
		}

		public esColumnMetadataCollection Columns
		{
			get	{ return base.m_columns; }
		}
		
		#region ProviderMetadataMaps

		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// The dictionary indexer throws KeyNotFoundException for a map name that was never
			// registered, so the null branch covers only a name registered with a null delegate.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		#region MAP esDefault
		
		private static int RegisterDelegateesDefault()
		{
			// Creation of the delegate table, the singleton and the map entry happens under a lock
			// on the type. Dictionary.Add would throw if "esDefault" were registered a second
			// time.
			lock (typeof(TblGatewayProtocolMetadata))
			{
				if(TblGatewayProtocolMetadata.mapDelegates == null)
				{
					TblGatewayProtocolMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if(TblGatewayProtocolMetadata.meta == null)
				{
					TblGatewayProtocolMetadata.meta = new TblGatewayProtocolMetadata();
				}
				
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				// Calling the delegate once builds and caches the provider map at type
				// initialization, so GetProviderMetadata later returns the cached object.
				mapMethod("esDefault");
			}
			// The return value exists only so the method can initialize the static field
			// _esDefault.
			return 0;
		}	
		
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// The check uses mapName but the result is stored and read under "esDefault", so any
			// name passed in returns that one map.
			if(!m_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				// Maps each property to its database type and CLR type; the table serves as both
				// source and destination.
				meta.AddTypeMap("GpId", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("GpMessage", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("CoCode", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("PdId", new esTypeMap("int", "System.Int32"));			
				

				meta.Source = "TBL_GATEWAY_PROTOCOL";
				meta.Destination = "TBL_GATEWAY_PROTOCOL";
				
				m_providerMetadataMaps["esDefault"] = meta;
			}
			
			return m_providerMetadataMaps["esDefault"];
		}
		
		#endregion
		
		#endregion
		
		/// <summary>
		/// Shared by every entity, collection and query of this table through their Meta
		/// properties.
		/// </summary>
		static private TblGatewayProtocolMetadata meta;
		/// <summary>
		/// Maps a provider map name to the delegate that builds its metadata; it holds only
		/// "esDefault".
		/// </summary>
		static protected Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// Static initializer builds the singleton metadata and registers the "esDefault" map on
		/// first use of the type.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
		
	}
	#endregion
}
