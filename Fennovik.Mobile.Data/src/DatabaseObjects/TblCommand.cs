/*
 * Entity for a command row keyed by CO_CODE that exposes two child collections, gateway protocols
 * and logger protocols, which share that key. Each child collection is built on first read, loaded
 * by matching CO_CODE when possible, cached in a private field and registered for post-save so it
 * is saved along with the entity. Assigning null drops the cached collection. The static prefetch
 * maps and their delegates let the framework build joins from child queries back to this table,
 * and CreateCollectionForPrefetch routes prefetched rows into the same cached collections. The
 * static Delete overloads remove a row by key without loading it first.
 */
using System;
using System.Collections.Generic;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	public class TblCommand : esTblCommand
	{
		/// <summary>
		/// Describes the one-to-many link for prefetching: the framework calls the delegate to
		/// extend a join, then fills the named property by matching the child's CO_CODE to this
		/// table's CO_CODE on a single-column key.
		/// </summary>
		public static EntitySpaces.Interfaces.esPrefetchMap Prefetch_TblGatewayProtocolCollectionByCoCode
		{
			get
			{
				EntitySpaces.Interfaces.esPrefetchMap map = new EntitySpaces.Interfaces.esPrefetchMap();
				map.PrefetchDelegate = TblGatewayProtocolCollectionByCoCode_Delegate;
				map.PropertyName = "TblGatewayProtocolCollectionByCoCode";
				map.MyColumnName = "CO_CODE";
				map.ParentColumnName = "CO_CODE";
				map.IsMultiPartKey = false;
				
				return map;
			}
		}
		
		/// <summary>
		/// Adds one hop to the prefetch join chain. The child query is the one handed in as You, or
		/// a new one with a fresh alias on the first hop, and the first child query becomes Root.
		/// Root is then inner-joined to a new command query on CO_CODE, and that command query
		/// becomes You so a further hop can join onto it.
		/// </summary>
		static private void TblGatewayProtocolCollectionByCoCode_Delegate(EntitySpaces.Interfaces.esPrefetchParameters data)
		{
            TblCommandQuery parent = new TblCommandQuery(data.NextAlias());
            TblGatewayProtocolQuery me = (data.You != null) ? data.You as TblGatewayProtocolQuery : new TblGatewayProtocolQuery(data.NextAlias());
			
			if (data.Root == null)
            {
				data.Root = me;
			}
			
			data.Root.InnerJoin(parent).On(parent.CoCode == me.CoCode);
			data.You = parent;
		}

        public TblGatewayProtocolCollection TblGatewayProtocolCollectionByCoCode
		{
			get
			{
                // Built only once per entity; later reads return the same collection, including
                // rows added to it, until the setter clears it.
                if (this._TblGatewayProtocolCollectionByCoCode == null)
				{
                    this._TblGatewayProtocolCollectionByCoCode = new TblGatewayProtocolCollection();
                    // The child collection uses the same named connection as this entity.
                    this._TblGatewayProtocolCollectionByCoCode.es.Connection.Name = this.es.Connection.Name;
                    // Registered so that saving this entity also saves the collection afterwards;
                    // the setter removes this registration.
                    this.SetPostSave("TblGatewayProtocolCollectionByCoCode", this._TblGatewayProtocolCollectionByCoCode);
					
					// With no key yet, the collection stays empty and gets no foreign-key value.
					if (this.CoCode != null)
					{
						// When lazy loading is disabled the collection is not queried, but it
						// still receives the key below.
						if (!this.es.IsLazyLoadDisabled)
						{
                            this._TblGatewayProtocolCollectionByCoCode.Query.Where(this._TblGatewayProtocolCollectionByCoCode.Query.CoCode == this.CoCode);
                            this._TblGatewayProtocolCollectionByCoCode.Query.Load();
						}

                        // Records this entity's key under CO_CODE for the framework to apply to
                        // rows in the child collection.
                        this._TblGatewayProtocolCollectionByCoCode.fks.Add("CO_CODE", this.CoCode);
					}
				}
				
				return this._TblGatewayProtocolCollectionByCoCode;
			}

			// Only null is accepted. It discards the cached collection, so the next read builds a
			// new one and queries it again.
			set
			{
				if (value != null) throw new Exception("'value' Must be null");
				
				if (this._TblGatewayProtocolCollectionByCoCode != null)
				{
					this.RemovePostSave("TblGatewayProtocolCollectionByCoCode");
					this._TblGatewayProtocolCollectionByCoCode = null;
				}
			}
		} 		
		
		private TblGatewayProtocolCollection _TblGatewayProtocolCollectionByCoCode;
		
		/// <summary>
		/// Prefetch map for logger protocols, linked on CO_CODE in the same way as the gateway map.
		/// </summary>
		public static EntitySpaces.Interfaces.esPrefetchMap Prefetch_TblLoggerProtocolCollectionByCoCode
		{
			get
			{
				EntitySpaces.Interfaces.esPrefetchMap map = new EntitySpaces.Interfaces.esPrefetchMap();
				map.PrefetchDelegate = TblLoggerProtocolCollectionByCoCode_Delegate;
				map.PropertyName = "TblLoggerProtocolCollectionByCoCode";
				map.MyColumnName = "CO_CODE";
				map.ParentColumnName = "CO_CODE";
				map.IsMultiPartKey = false;
				
				return map;
			}
		}
		
		/// <summary>
		/// Same join step as the gateway delegate, with a logger protocol query as the child.
		/// </summary>
		static private void TblLoggerProtocolCollectionByCoCode_Delegate(EntitySpaces.Interfaces.esPrefetchParameters data)
		{
            TblCommandQuery parent = new TblCommandQuery(data.NextAlias());
            TblLoggerProtocolQuery me = (data.You != null) ? data.You as TblLoggerProtocolQuery : new TblLoggerProtocolQuery(data.NextAlias());
			
			if (data.Root == null)
            {
				data.Root = me;
			}
			
			data.Root.InnerJoin(parent).On(parent.CoCode == me.CoCode);
			data.You = parent;
		}

        public TblLoggerProtocolCollection TblLoggerProtocolCollectionByCoCode
		{
			get
			{
                // Same lazy build, load and key registration as the gateway collection, using the
                // metadata constant for the CO_CODE column name.
                if (this._TblLoggerProtocolCollectionByCoCode == null)
				{
                    this._TblLoggerProtocolCollectionByCoCode = new TblLoggerProtocolCollection();
                    this._TblLoggerProtocolCollectionByCoCode.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("TblLoggerProtocolCollectionByCoCode", this._TblLoggerProtocolCollectionByCoCode);
					
					if (this.CoCode != null)
					{
						if (!this.es.IsLazyLoadDisabled)
						{
                            this._TblLoggerProtocolCollectionByCoCode.Query.Where(this._TblLoggerProtocolCollectionByCoCode.Query.CoCode == this.CoCode);
                            this._TblLoggerProtocolCollectionByCoCode.Query.Load();
						}

                        this._TblLoggerProtocolCollectionByCoCode.fks.Add(TblLoggerProtocolMetadata.ColumnNames.CoCode, this.CoCode);
					}
				}
				
				return this._TblLoggerProtocolCollectionByCoCode;
			}

			set
			{
				if (value != null) throw new Exception("'value' Must be null");
				
				if (this._TblLoggerProtocolCollectionByCoCode != null)
				{
					this.RemovePostSave("TblLoggerProtocolCollectionByCoCode");
					this._TblLoggerProtocolCollectionByCoCode = null;
				}
			}
		} 						

		private TblLoggerProtocolCollection _TblLoggerProtocolCollectionByCoCode;
		
		#region Protected Methods
		
		protected override esEntityDebuggerView[] Debug
		{ 
			get	{ return base.Debug; }
		}
		
		/// <summary>
		/// Maps a prefetch property name to its collection through the getters above, which creates
		/// the collection if needed; an unknown name returns null.
		/// </summary>
		override protected esEntityCollectionBase CreateCollectionForPrefetch(string name)
		{
			esEntityCollectionBase coll = null;

			switch (name)
			{
                case "TblGatewayProtocolCollectionByCoCode":
                    coll = this.TblGatewayProtocolCollectionByCoCode;
					break;				
				case "TblLoggerProtocolCollectionByCoCode":
                    coll = this.TblLoggerProtocolCollectionByCoCode;
					break;
				default:
					break;
			}
			
			return coll;					
		}
		
		/// <summary>
		/// Lists both child collections, each with a prototype entity that identifies its element
		/// type.
		/// </summary>
		override protected List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
				
			props.Add(new esPropertyDescriptor(this, "TblGatewayProtocolCollectionByCoCode", typeof(TblGatewayProtocolCollection), new TblGatewayProtocol()));
			props.Add(new esPropertyDescriptor(this, "TblLoggerProtocolCollectionByCoCode", typeof(TblLoggerProtocolCollection), new TblLoggerProtocol()));
			return props;
		}		
		
		override public esEntity CreateInstance()
		{
			return new TblCommand();
		}
		
		#endregion
		
		#region Static Methods
		
		/// <summary>
		/// Deletes by key without reading the row. The key is set first, AcceptChanges then makes
		/// the entity count as an existing unchanged row, and MarkAsDeleted followed by Save sends
		/// the delete.
		/// </summary>
		static public void Delete(System.String coCode)
		{
			TblCommand obj = new TblCommand();
			obj.CoCode = coCode;
			obj.AcceptChanges();
			obj.MarkAsDeleted();
			obj.Save();
		}		
		
		/// <summary>
		/// Same steps as the overload above, with the save run through the given SQL access type.
		/// </summary>
		static public void Delete(System.String coCode, esSqlAccessType sqlAccessType)
		{
			TblCommand obj = new TblCommand();
			obj.CoCode = coCode;
			obj.AcceptChanges();
			obj.MarkAsDeleted();
			obj.Save(sqlAccessType);
		}
		#endregion
	}
}
