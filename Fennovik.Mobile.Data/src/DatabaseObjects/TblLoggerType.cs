/*
 * Represents one row of the logger-type table as an EntitySpaces entity. It can delete a row by
 * key without loading it, and it exposes two lazily built child collections, logger-protocol rows
 * and logger rows, each filtered by the LT_TYPE column. Static prefetch maps and their callbacks
 * chain inner joins from a child query up to this table. Each collection is cached in a field,
 * registered for post-save on first access, and dropped again only through its setter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Fennovik.Mobile.Data.DatabaseObjects;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	public class TblLoggerType : esTblLoggerType
	{
		#region Custom Property Hookups

		/// <summary>
		/// Used internally by the framework for databinding.
		/// </summary>
		/// <exclude></exclude>
		protected override esEntityDebuggerView[] Debug
		{
			get
			{
				return base.Debug;
			}
		}

		#endregion

		#region Static Quick Access Methods

		/// <summary>
		/// Builds an entity holding only the key. AcceptChanges makes that key the row's committed
		/// state, so MarkAsDeleted treats it as an existing row and Save issues the delete without
		/// a prior load.
		/// </summary>
		static public void Delete(int ltType)
		{
			TblLoggerType entity = new TblLoggerType();
			entity.LtType = ltType;
			entity.AcceptChanges();
			entity.MarkAsDeleted();
			entity.Save();
		}

		/// <summary>
		/// Same as the overload above, but Save uses the given access type instead of the
		/// connection's.
		/// </summary>
		static public void Delete(int ltType, esSqlAccessType sqlAccessType)
		{
			TblLoggerType entity = new TblLoggerType();
			entity.LtType = ltType;
			entity.AcceptChanges();
			entity.MarkAsDeleted();
			entity.Save(sqlAccessType);
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="TblLoggerType"/> class.
		/// </summary>
		public TblLoggerType()
		{
		}
		#endregion

		#region Implementation of ICloneable

		/// <summary>
		/// Create a new instance of <see cref="TblLoggerType"/>
		/// based on this instance of <see cref="TblLoggerType"/>.
		/// </summary>
		/// <returns>A new instance of <see cref="TblLoggerType"/>.</returns>
		/// <exclude></exclude>
		public override esEntity CreateInstance()
		{
			return new TblLoggerType();
		}
		#endregion

		#region Predefined Prefetch Helpers - LazyLoading

		/// <summary>
		/// Gets the prefetch logic for the <see cref="TblLoggerProtocol"/> associated
		/// with <see cref="TblLoggerType.TblLoggerProtocolCollectionByLtType"/>.
		/// </summary>
		static public esPrefetchMap Prefetch_TblLoggerProtocolCollectionByLtType
		{
			// Builds a new map on each get. It ties the callback to the property name and matches
			// LT_TYPE on the child to LT_TYPE here as a single-column key.
			get
			{
				esPrefetchMap map = new esPrefetchMap();
				map.PrefetchDelegate = TblLoggerProtocolCollectionByLtType_Delegate;
				map.PropertyName = "TblLoggerProtocolCollectionByLtType";
				map.MyColumnName = "LT_TYPE";
				map.ParentColumnName = "LT_TYPE";
				map.IsMultiPartKey = false;
				return map;
			}
		}	
		
		/// <summary>
		/// Gets the prefetch logic for the <see cref="TblLogger"/> associated
		/// with <see cref="TblLoggerType.TblLoggerCollectionByLtType"/>.
		/// </summary>
		static public esPrefetchMap Prefetch_TblLoggerCollectionByLtType
		{
			get
			{
				esPrefetchMap map = new esPrefetchMap();
				map.PrefetchDelegate = TblLoggerCollectionByLtType_Delegate;
				map.PropertyName = "TblLoggerCollectionByLtType";
				map.MyColumnName = "LT_TYPE";
				map.ParentColumnName = "LT_TYPE";
				map.IsMultiPartKey = false;
				return map;
			}
		}	
		
		#endregion
		
		#region Predefined Prefetch Callbacks
		
		/// <summary>
		/// The first call in a chain has no data.You, so it creates an aliased child query and
		/// makes it the root. Every call then joins a freshly aliased query for this table to the
		/// root on LtType and stores it in You, so the next level joins from here.
		/// </summary>
		static private void TblLoggerProtocolCollectionByLtType_Delegate(esPrefetchParameters data)
		{
			TblLoggerTypeQuery parent = new TblLoggerTypeQuery(data.NextAlias());
			TblLoggerProtocolQuery me = data.You != null ? data.You as TblLoggerProtocolQuery : new TblLoggerProtocolQuery(data.NextAlias());
			
			if (data.Root == null)
			{
				data.Root = me;	
			}

			data.Root.InnerJoin(parent).On(parent.LtType == me.LtType);

			data.You = parent;
		}	
		
		/// <summary>
		/// Same join chaining as the protocol callback, starting from a logger query.
		/// </summary>
		static private void TblLoggerCollectionByLtType_Delegate(esPrefetchParameters data)
		{
			TblLoggerTypeQuery parent = new TblLoggerTypeQuery(data.NextAlias());
			TblLoggerQuery me = data.You != null ? data.You as TblLoggerQuery : new TblLoggerQuery(data.NextAlias());
			
			if (data.Root == null)
			{
				data.Root = me;	
			}

			data.Root.InnerJoin(parent).On(parent.LtType == me.LtType);

			data.You = parent;
		}	
		
		#endregion
		
		#region TblLoggerProtocolCollectionByLtType - Zero To Many
		
		/// <summary>
		/// Null until first read; the setter resets it so the next read rebuilds and reloads.
		/// </summary>
		private TblLoggerProtocolCollection _TblLoggerProtocolCollectionByLtType;
		
		/// <summary>
		/// Represents a collection of <see cref="TblLoggerProtocol" />
		/// with a Zero To Many relationship. 
		/// </summary>
		public TblLoggerProtocolCollection TblLoggerProtocolCollectionByLtType
		{
			// On first read, creates the collection on this entity's named connection and
			// registers it for post-save. If LtType is set, it loads matching rows unless lazy
			// loading is disabled, and records the key so rows added to the collection get this
			// LtType. With a null key the collection stays empty without that hookup, and later
			// key changes don't reload it.
			get
			{
				if(_TblLoggerProtocolCollectionByLtType == null)
				{
					_TblLoggerProtocolCollectionByLtType = new TblLoggerProtocolCollection();
					_TblLoggerProtocolCollectionByLtType.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("TblLoggerProtocolCollectionByLtType", _TblLoggerProtocolCollectionByLtType);
				
					if (this.LtType != null)
					{
						if (!this.es.IsLazyLoadDisabled)
						{					
							_TblLoggerProtocolCollectionByLtType.Query.Where(_TblLoggerProtocolCollectionByLtType.Query.LtType == this.LtType);
							_TblLoggerProtocolCollectionByLtType.Query.Load();
						}

						// Auto-hookup Foreign Keys
						_TblLoggerProtocolCollectionByLtType.fks.Add(TblLoggerProtocolMetadata.ColumnNames.LtType, this.LtType);
					}
				}
			
				return _TblLoggerProtocolCollectionByLtType;
			}
			
			set
			{ 
				// Only null is accepted; it clears the cache rather than replacing it.
				if (value != null) throw new Exception("'value' Must be null");
			
				if (_TblLoggerProtocolCollectionByLtType != null)
				{
					// Unregisters post-save before dropping the field, so a discarded collection
					// is not saved with this entity.
					this.RemovePostSave("TblLoggerProtocolCollectionByLtType");
					_TblLoggerProtocolCollectionByLtType = null;
				}
			} 
		}
		#endregion
		
		#region TblLoggerCollectionByLtType - Zero To Many
		
		/// <summary>
		/// Cache for the logger rows, handled the same way as the protocol collection.
		/// </summary>
		private TblLoggerCollection _TblLoggerCollectionByLtType;
		
		/// <summary>
		/// Represents a collection of <see cref="TblLogger" />
		/// with a Zero To Many relationship. 
		/// </summary>
		public TblLoggerCollection TblLoggerCollectionByLtType
		{
			// Same lazy creation, load and key hookup as the protocol getter, against the logger
			// table.
			get
			{
				if(_TblLoggerCollectionByLtType == null)
				{
					_TblLoggerCollectionByLtType = new TblLoggerCollection();
					_TblLoggerCollectionByLtType.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("TblLoggerCollectionByLtType", _TblLoggerCollectionByLtType);
				
					if (this.LtType != null)
					{
						if (!this.es.IsLazyLoadDisabled)
						{					
							_TblLoggerCollectionByLtType.Query.Where(_TblLoggerCollectionByLtType.Query.LtType == this.LtType);
							_TblLoggerCollectionByLtType.Query.Load();
						}

						// Auto-hookup Foreign Keys
						_TblLoggerCollectionByLtType.fks.Add(TblLoggerMetadata.ColumnNames.LtType, this.LtType);
					}
				}
			
				return _TblLoggerCollectionByLtType;
			}
			
			set
			{ 
				// As above, only null is accepted, to discard the cached collection.
				if (value != null) throw new Exception("'value' Must be null");
			
				if (_TblLoggerCollectionByLtType != null)
				{
					this.RemovePostSave("TblLoggerCollectionByLtType");
					_TblLoggerCollectionByLtType = null;
				}
			} 
		}
		#endregion
		
		#region Utility Properties, Methods - Internal Use Only
		
		/// <summary>
		/// Used internally by EntitySpaces.
		/// </summary>
		/// <exclude></exclude>
		/// <param name="name">One of the defined property names.</param>
		/// <returns>A valid <see cref="esEntityCollectionBase" /> instance.</returns>
		protected override esEntityCollectionBase CreateCollectionForPrefetch(string name)
		{
			// Resolves a prefetch property name through the getters, which creates the collection
			// if needed. An unmatched name returns null.
			esEntityCollectionBase coll = null;
			
			switch (name)
			{
				case "TblLoggerProtocolCollectionByLtType":
					coll = this.TblLoggerProtocolCollectionByLtType;
					break;
				case "TblLoggerCollectionByLtType":
					coll = this.TblLoggerCollectionByLtType;
					break;
			}
					
			return coll;
		}	

		/// <summary>
		/// Used internally by EntitySpaces.
		/// </summary>
		/// <remarks>
		/// Do NOT call this method yourself!
		/// </remarks>	
		/// <exclude></exclude>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			// Lists both child collections, each with a blank element instance for its descriptor.
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			props.Add(new esPropertyDescriptor(this, "TblLoggerProtocolCollectionByLtType", typeof(TblLoggerProtocolCollection), new TblLoggerProtocol()));
			props.Add(new esPropertyDescriptor(this, "TblLoggerCollectionByLtType", typeof(TblLoggerCollection), new TblLogger()));			
			return props;
		}
		
		#endregion
	}
}
