/*
 * Maps a protocol-data row keyed by PdId onto an EntitySpaces entity with a numeric id and a text
 * mask, loaded by primary key through either a dynamic query or a stored procedure. It exposes two
 * child collections, gateway-protocol and logger-protocol rows linked by PD_ID. Each is created on
 * first read, filtered by this row's PdId, and registered for post-save so that new children
 * receive the parent's key. Static prefetch maps build join chains that let callers fetch these
 * children together with their parents. String access, SetProperty routing and query wiring follow
 * the same pattern as TblLoggerData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	public abstract class esTblProtocolData : esEntity
	{		
		/// <summary>
		/// Created on the first str() call; NonSerialized keeps it out of serialized state.
		/// </summary>
		[NonSerialized]
		private esTblProtocolData.esStrings esstrings = null;

		/// <summary>
		/// Current query, built lazily by Query or replaced by Load, and run through InitQuery on
		/// either path.
		/// </summary>
		TblProtocolDataQuery query;
		public esTblProtocolData()
		{
		}
		
		/// <summary>
		/// DynamicSQL on the connection selects a WHERE on PdId; any other access type calls the
		/// stored procedure named by es.spLoadByPrimaryKey.
		/// </summary>
		public virtual bool LoadByPrimaryKey(int pdId)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(pdId);
			else
				return LoadByPrimaryKeyStoredProcedure(pdId);
		}

		/// <summary>
		/// Lets the caller override the connection's access type for this one load.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, int pdId)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(pdId);
			else
				return LoadByPrimaryKeyStoredProcedure(pdId);
		}

		private bool LoadByPrimaryKeyDynamic(int pdId)
		{
			TblProtocolDataQuery query = new TblProtocolDataQuery();
			query.Where(query.PdId == pdId);
			
			// Installs this filtered query as the entity's current query before running it.
			return Load(query);
		}

		private bool LoadByPrimaryKeyStoredProcedure(int pdId)
		{
            esParameters parms = new esParameters();
			// Parameter name passed to the stored procedure as written.
			parms.Add("PdId",pdId);

			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);			
		}

		#region Properties
	
		public virtual System.Nullable<System.Int32> PdId
		{
			get
			{
				return base.GetSystemInt32(TblProtocolDataMetadata.ColumnNames.PdId); 
			}
			
			set
			{
				if(base.SetSystemInt32(TblProtocolDataMetadata.ColumnNames.PdId, value))
				{
					this.OnPropertyChanged(TblProtocolDataMetadata.PropertyNames.PdId);
				}
			}
		}
		
		public virtual System.String PdMask
		{
			get
			{
				return base.GetSystemString(TblProtocolDataMetadata.ColumnNames.PdMask); 
			}
			
			set
			{
				if(base.SetSystemString(TblProtocolDataMetadata.ColumnNames.PdMask, value))
				{
					this.OnPropertyChanged(TblProtocolDataMetadata.PropertyNames.PdMask);
				}
			}
		}
		
		
		#endregion

		#region String Properties

		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Looks names up in property metadata first, then as raw columns, and otherwise throws.
		/// The non-string switch has a case only for PdId, so a non-string value for PdMask reaches
		/// default and changes nothing.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);

			if (col != null)
			{
				// Null and strings go through esStrings, so "" or null clears the column and "15"
				// is parsed to 15.
				if (value == null || value is System.String)
				{
					// Use the strongly typed property
					switch (name)
					{
						case "PdId": this.str().PdId = (string)value; break;						
						case "PdMask": this.str().PdMask = (string)value; break;							
					}
				}
				else
				{	
					// Use the strongly typed property
					switch (name)
					{
						case "PdId":
						
							// Assigns only when value is a boxed Int32; the change notification is
							// raised whether or not the assignment happened.
							if (value == null || value is System.Int32)
								this.PdId = (System.Nullable<System.Int32>)value;
							this.OnPropertyChanged(TblProtocolDataMetadata.PropertyNames.PdId);
							break;						
						default:
					    	break;
					}
				}
			}
			else if (this.ContainsColumn(name))
			{
				// Columns without a property mapping are written raw through SetColumn.
				this.SetColumn(name, value);
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		public esStrings str()
		{
			if (esstrings == null)
			{
				esstrings = new esStrings(this);
			}
			return esstrings;
		}

		public sealed class esStrings
		{		
			public esStrings(esTblProtocolData entity)
			{
				this.entity = entity;
			}
			
			public System.String PdId
			{
				get
				{
					System.Nullable<System.Int32> data = entity.PdId;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) entity.PdId = null;
					else entity.PdId = System.Convert.ToInt32(value);
				}
			}
				
			public System.String PdMask
			{
				get
				{
					System.String data = entity.PdMask;
					// A null mask reads back as "", so callers of the string view cannot tell an
					// empty mask from a missing one.
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Both null and "" store null, so setting an empty mask through this view
					// clears the column.
					if(value == null || value.Length == 0) entity.PdMask = null;
					else entity.PdMask = System.Convert.ToString(value);
				}
			}
			

			private esTblProtocolData entity;
		}
		#endregion
		
		#region Query Logic
		protected override IMetadata Meta
		{
			get
			{
				return TblProtocolDataMetadata.Meta();
			}
		}	
		
		/// <summary>
		/// Creates and wires the query once; later reads return the same instance, including one
		/// installed by Load.
		/// </summary>
		public TblProtocolDataQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new TblProtocolDataQuery();
					InitQuery(this.query);
				}
				return this.query;
			}
		}
		
		/// <summary>
		/// Stores and wires the supplied query, then runs it through the Query getter, which now
		/// returns that same object.
		/// </summary>
		public bool Load(TblProtocolDataQuery query)
		{
			this.query = query;	
			InitQuery(this.query);
			return this.Query.Load();
		}
				
		/// <summary>
		/// Load results flow back through OnQueryLoaded. The entity's connection is applied only
		/// when the query has none of its own.
		/// </summary>
		protected void InitQuery(TblProtocolDataQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;

			if (!query.es2.HasConnection)
			{
				query.es2.Connection = ((IEntity)this).Connection;
			}
		}
		#endregion
		
		#region Query Properties
		#endregion
		
	}

	public class TblProtocolData : esTblProtocolData
	{
		#region Default Constructor
		public TblProtocolData()
		{	
		}
		#endregion

		protected override esEntityDebuggerView[] Debug
		{
			get { return base.Debug; }
		}

		/// <summary>
		/// Lets the framework create new entities of this concrete type.
		/// </summary>
		public override esEntity CreateInstance()
		{
			return new TblProtocolData();
		}

		#region Static Quick Access Methods
		
		/// <summary>
		/// Delete by key without a read: AcceptChanges makes the entity count as an existing row,
		/// so MarkAsDeleted followed by Save issues a delete for this PdId.
		/// </summary>
		public static void Delete(System.Int32 pdId)
		{
			TblProtocolData entity = new TblProtocolData();
			entity.PdId = pdId;
			entity.AcceptChanges();
			entity.MarkAsDeleted();
			entity.Save();
		}
		
		public static void Delete(System.Int32 pdId, esSqlAccessType sqlAccessType)
		{
			TblProtocolData entity = new TblProtocolData();
			entity.PdId = pdId;
			entity.AcceptChanges();
			entity.MarkAsDeleted();
			entity.Save(sqlAccessType);
		}


		#endregion
				
		#region Collection Property
		/// <summary>
		/// Describes the single-column link between PD_ID on the child gateway-protocol rows and
		/// PD_ID on this table. A new map is built on every read.
		/// </summary>
		public static esPrefetchMap Prefetch_TblGatewayProtocolCollectionByPdId
		{
			get
			{
				esPrefetchMap map = new esPrefetchMap();
				map.PrefetchDelegate = TblGatewayProtocolCollectionByPdId_Delegate;
				map.PropertyName = "TblGatewayProtocolCollectionByPdId";
				map.MyColumnName = "PD_ID";
				map.ParentColumnName = "PD_ID";
				map.IsMultiPartKey = false;
				return map;		
			}
		}
		
		/// <summary>
		/// Adds one join step to a prefetch chain. On the first step, data.You is null, so a new
		/// gateway-protocol query is created and becomes Root. A later step reuses the query left
		/// in data.You. Each step joins a freshly aliased protocol-data query on PdId.
		/// </summary>
		static private void TblGatewayProtocolCollectionByPdId_Delegate(esPrefetchParameters data)
		{
			TblProtocolDataQuery parent = new TblProtocolDataQuery(data.NextAlias());
			TblGatewayProtocolQuery me = data.You != null ? data.You as TblGatewayProtocolQuery : new TblGatewayProtocolQuery(data.NextAlias());

			if (data.Root == null)
			{
				data.Root = me;
			}

			// The join is always added to Root, so every step of a chain extends the one query
			// that will finally be run.
			data.Root.InnerJoin(parent).On(parent.PdId == me.PdId);

			// Leaves the parent query in data.You so that the next step of the chain joins from
			// it.
			data.You = parent;
		}
		
		private TblGatewayProtocolCollection _TblGatewayProtocolCollectionByPdId;
		/// <summary>
		/// Created once, given this row's connection name and registered for post-save. Rows are
		/// loaded only when PdId is set and lazy loading is enabled. While PdId is null, the
		/// collection stays empty and no foreign key is recorded.
		/// </summary>
		public TblGatewayProtocolCollection TblGatewayProtocolCollectionByPdId
		{
			get
			{
				if(this._TblGatewayProtocolCollectionByPdId == null)
				{
                    this._TblGatewayProtocolCollectionByPdId = new TblGatewayProtocolCollection();
					this._TblGatewayProtocolCollectionByPdId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("TblGatewayProtocolCollectionByPdId", this._TblGatewayProtocolCollectionByPdId);
				
					if (this.PdId != null)
					{
						if (!es.IsLazyLoadDisabled) 
						{
                         this._TblGatewayProtocolCollectionByPdId.Query.Where(this._TblGatewayProtocolCollectionByPdId.Query.PdId == this.PdId);
                         this._TblGatewayProtocolCollectionByPdId.Query.Load();
						}
                        // Auto-hook up Foreign Keys
                        this._TblGatewayProtocolCollectionByPdId.fks.Add(TblGatewayProtocolMetadata.ColumnNames.PdId, this.PdId);
					}
				}

				return this._TblGatewayProtocolCollectionByPdId;
			}
			
			// Only null is accepted. Clearing drops the cached collection and its post-save
			// registration, so the next read builds and loads a fresh collection.
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				if(this._TblGatewayProtocolCollectionByPdId != null) 
				{ 				
					this.RemovePostSave("TblGatewayProtocolCollectionByPdId"); 
					this._TblGatewayProtocolCollectionByPdId = null;
					
				} 
				
			} 			
		}

		public static esPrefetchMap Prefetch_TblLoggerProtocolCollectionByPdId
		{
			get
			{
				esPrefetchMap map = new esPrefetchMap();
				map.PrefetchDelegate = TblLoggerProtocolCollectionByPdId_Delegate;
				map.PropertyName = "TblLoggerProtocolCollectionByPdId";
				map.MyColumnName = "PD_ID";
				map.ParentColumnName = "PD_ID";
				map.IsMultiPartKey = false;
				return map;		
			}
		}
		
		/// <summary>
		/// Same join step as the gateway delegate, with logger-protocol queries on the child side.
		/// </summary>
		static private void TblLoggerProtocolCollectionByPdId_Delegate(esPrefetchParameters data)
		{
			TblProtocolDataQuery parent = new TblProtocolDataQuery(data.NextAlias());
			TblLoggerProtocolQuery me = data.You != null ? data.You as TblLoggerProtocolQuery : new TblLoggerProtocolQuery(data.NextAlias());

			if (data.Root == null)
			{
				data.Root = me;
			}

			data.Root.InnerJoin(parent).On(parent.PdId == me.PdId);

			data.You = parent;
		}
		
		private TblLoggerProtocolCollection _TblLoggerProtocolCollectionByPdId;
		/// <summary>
		/// Same lifecycle as the gateway collection: built once, registered for post-save, and
		/// loaded only when PdId is set and lazy loading is enabled.
		/// </summary>
		public TblLoggerProtocolCollection TblLoggerProtocolCollectionByPdId
		{
			get
			{
				if(this._TblLoggerProtocolCollectionByPdId == null)
				{
                    this._TblLoggerProtocolCollectionByPdId = new TblLoggerProtocolCollection();
					this._TblLoggerProtocolCollectionByPdId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("TblLoggerProtocolCollectionByPdId", this._TblLoggerProtocolCollectionByPdId);
				
					if (this.PdId != null)
					{
						if (!es.IsLazyLoadDisabled) 
						{
                         this._TblLoggerProtocolCollectionByPdId.Query.Where(this._TblLoggerProtocolCollectionByPdId.Query.PdId == this.PdId);
                         this._TblLoggerProtocolCollectionByPdId.Query.Load();
						}
                        // Auto-hook up Foreign Keys
                        this._TblLoggerProtocolCollectionByPdId.fks.Add(TblLoggerProtocolMetadata.ColumnNames.PdId, this.PdId);
					}
				}

				return this._TblLoggerProtocolCollectionByPdId;
			}
			
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				if(this._TblLoggerProtocolCollectionByPdId != null) 
				{ 				
					this.RemovePostSave("TblLoggerProtocolCollectionByPdId"); 
					this._TblLoggerProtocolCollectionByPdId = null;
					
				} 
				
			} 			
		}

		/// <summary>
		/// Maps a prefetch property name to its collection getter, which creates and registers the
		/// collection if needed; names without a case give null.
		/// </summary>
		protected override esEntityCollectionBase CreateCollectionForPrefetch(string name)
		{
			esEntityCollectionBase coll = null;

			switch (name)
			{
				case "TblGatewayProtocolCollectionByPdId":
					coll = this.TblGatewayProtocolCollectionByPdId;
					break;		
				case "TblLoggerProtocolCollectionByPdId":
					coll = this.TblLoggerProtocolCollectionByPdId;
					break;					
				default:
					break;
			}

			return coll;
		}

		/// <summary>
		/// Lists both child collections, each with its collection type and a sample element, for
		/// hierarchical binding.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			
			props.Add(new esPropertyDescriptor(this, "TblGatewayProtocolCollectionByPdId", typeof(TblGatewayProtocolCollection), new TblGatewayProtocol()));
			props.Add(new esPropertyDescriptor(this, "TblLoggerProtocolCollectionByPdId", typeof(TblLoggerProtocolCollection), new TblLoggerProtocol()));
		
			return props;
		}
		#endregion
		
		#region Private Methods
		
		/// <summary>
		/// Writes the key only into children marked as added, so children that already exist keep
		/// their stored PD_ID.
		/// </summary>
		private void Apply(esEntityCollectionBase coll, string key, object value)
		{
            foreach (esEntity obj in coll)
			{
				if (obj.es.IsAdded)
				{
					obj.SetColumn(key, value, false);
				}	
			}
		}
		
        /// <summary>
        /// This method handles EntitySpaces Hierarchical Save Keys
        /// </summary>
        override protected void ApplyPostSaveKeys()
        {
			// Runs after this row's save and copies PdId as it then stands into the new children
			// of each collection. Collections that were never read stay null and are skipped.
			if (this._TblGatewayProtocolCollectionByPdId != null)
			{
				Apply(this._TblGatewayProtocolCollectionByPdId, "PD_ID", this.PdId);  				
			}
			if (this._TblLoggerProtocolCollectionByPdId != null)
			{
				Apply(this._TblLoggerProtocolCollectionByPdId, "PD_ID", this.PdId);  				
			}
        }
		#endregion		
	}
}
