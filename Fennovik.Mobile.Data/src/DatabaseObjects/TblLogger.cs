/*
 * Concrete logger entity. It adds key-only static deletes and two lazily loaded parents, looked up
 * by DnNumber and LtType, which are registered with SetPreSave. It also adds a lazily loaded child
 * collection keyed by LG_ID, registered with SetPostSave. ApplyPostSaveKeys copies LgId into newly
 * added children. The prefetch map and delegate let a query reach child rows through an inner join
 * up to this table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.Loader;
using Fennovik.Mobile.Data;
using Fennovik.Mobile.Data.DatabaseObjects;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	public class TblLogger : esTblLogger
	{
		public TblLogger()
		{
		}	
	
		protected override esEntityDebuggerView[] Debug { get { return base.Debug; } }
	
		public override esEntity CreateInstance()
		{
			return new TblLogger();
		}


	#region Static Quick Access Methods

		static public void Delete(System.Int32 lgId)
		{
			TblLogger entity = new TblLogger();
			entity.LgId = lgId;
			// Marked unchanged before deletion so Save sends a delete for LgId instead of dropping
			// an unsaved addition.
			entity.AcceptChanges();
			entity.MarkAsDeleted();
			entity.Save();
		}

		/// <summary>
		/// Same delete, but Save uses the given access type instead of the connection's setting.
		/// </summary>
		static public void Delete(System.Int32 lgId, esSqlAccessType sqlAccessType)
		{
			TblLogger entity = new TblLogger();
			entity.LgId = lgId;
			entity.AcceptChanges();
			entity.MarkAsDeleted();
			entity.Save(sqlAccessType);
		}	
	#endregion
	
		#region Related Entities

		public TblDiverNumber UpToTblDiverNumberByDnNumber
		{
			get
			{
				// With lazy loading off this returns null even when a parent is cached or was
				// assigned through the setter.
				if (this.es.IsLazyLoadDisabled) return null;
				
				// Loads at most once per key: the DnNumber setter clears the cache on change. With
				// no DnNumber, no query runs and null is returned.
				if (_UpToTblDiverNumberByDnNumber == null && DnNumber != null)
				{
					_UpToTblDiverNumberByDnNumber = new TblDiverNumber();
					_UpToTblDiverNumberByDnNumber.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToTblDiverNumberByDnNumber", _UpToTblDiverNumberByDnNumber);
					_UpToTblDiverNumberByDnNumber.Query.Where(_UpToTblDiverNumberByDnNumber.Query.DnNumber == this.DnNumber);
					_UpToTblDiverNumberByDnNumber.Query.Load();
				}
	
				return _UpToTblDiverNumberByDnNumber;
			}
			
			set
			{
				// The old pre-save entry goes first, so a cleared or replaced parent is no longer
				// saved with this row.
				this.RemovePreSave("UpToTblDiverNumberByDnNumber");
				

				if (value == null)
				{
					this.DnNumber = null;
					this._UpToTblDiverNumberByDnNumber = null;
				}
				else
				{
					// The DnNumber setter nulls the cached parent, so the field must be assigned
					// after it; reversing these lines would lose the value.
					this.DnNumber = value.DnNumber;
					this._UpToTblDiverNumberByDnNumber = value;
					this.SetPreSave("UpToTblDiverNumberByDnNumber", _UpToTblDiverNumberByDnNumber);
				}
				
			}
		}

		public TblLoggerType UpToTblLoggerTypeByLtType
		{
			get
			{
				if (this.es.IsLazyLoadDisabled) return null;
				
				// Same lazy pattern keyed by LtType, whose setter also clears this cache.
				if (_UpToTblLoggerTypeByLtType == null && LtType != null)
				{
					_UpToTblLoggerTypeByLtType = new TblLoggerType();
					_UpToTblLoggerTypeByLtType.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToTblLoggerTypeByLtType", _UpToTblLoggerTypeByLtType);
					_UpToTblLoggerTypeByLtType.Query.Where(_UpToTblLoggerTypeByLtType.Query.LtType == this.LtType);
					_UpToTblLoggerTypeByLtType.Query.Load();
				}
	
				return _UpToTblLoggerTypeByLtType;
			}
			
			set
			{
				this.RemovePreSave("UpToTblLoggerTypeByLtType");
				

				if (value == null)
				{
					this.LtType = null;
					this._UpToTblLoggerTypeByLtType = null;
				}
				else
				{
					this.LtType = value.LtType;
					this._UpToTblLoggerTypeByLtType = value;
					this.SetPreSave("UpToTblLoggerTypeByLtType", _UpToTblLoggerTypeByLtType);
				}
				
			}
		}
		
		private TblLoggerDataCollection _TblLoggerDataCollectionByLgId;
		
		public static esPrefetchMap Prefetch_TblLoggerDataCollectionByLgId
		{
			get
			{
				esPrefetchMap map = new esPrefetchMap();
				map.PrefetchDelegate = TblLoggerDataCollectionByLgId_Delegate;
				map.PropertyName = "TblLoggerDataCollectionByLgId";
				map.MyColumnName = "LG_ID";
				map.ParentColumnName = "LG_ID";
				map.IsMultiPartKey = false;
				return map;
			}	
		}
		
		/// <summary>
		/// Builds one prefetch step. The child query, or the one handed on from a deeper step,
		/// becomes the root if none exists. A new parent alias is then inner-joined on LgId and
		/// passed on as You for the next step up.
		/// </summary>
		static private void TblLoggerDataCollectionByLgId_Delegate(esPrefetchParameters data)
		{			
			TblLoggerQuery parent = new TblLoggerQuery(data.NextAlias());
			TblLoggerDataQuery me = data.You != null ? data.You as TblLoggerDataQuery : new TblLoggerDataQuery(data.NextAlias());
				
			if (data.Root == null)
			{
				data.Root = me;
			}
			
			data.Root.InnerJoin(parent).On(parent.LgId == me.LgId);
			data.You = parent;
		}
		
		public TblLoggerDataCollection TblLoggerDataCollectionByLgId
		{
			get
			{
				if(_TblLoggerDataCollectionByLgId == null)
				{
					_TblLoggerDataCollectionByLgId = new TblLoggerDataCollection();
					_TblLoggerDataCollectionByLgId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("TblLoggerDataCollectionByLgId", _TblLoggerDataCollectionByLgId);
					
					// A logger without LgId gets an empty collection with no query and no
					// foreign-key default. Added children then get the key from ApplyPostSaveKeys.
					if (this.LgId.HasValue)
					{
						if(!this.es.IsLazyLoadDisabled)
						{					
							_TblLoggerDataCollectionByLgId.Query.Where(_TblLoggerDataCollectionByLgId.Query.LgId == this.LgId);
							_TblLoggerDataCollectionByLgId.Query.Load();
						}
						
						// Auto-hookup Foreign Keys
						_TblLoggerDataCollectionByLgId.fks.Add("LG_ID", this.LgId);
					
					}
				}
				
				return _TblLoggerDataCollectionByLgId;
			}
			
			set
			{
				// Only null is accepted: it drops the collection and its post-save entry, so the
				// next read builds and reloads a fresh one.
				if (value != null) throw new Exception("'value' Must be null");
				
				if(_TblLoggerDataCollectionByLgId != null)
				{
					this.RemovePostSave("TblLoggerDataCollectionByLgId");
					_TblLoggerDataCollectionByLgId = null;
				}
			}
		}

		/// <summary>
		/// Any name other than the one prefetch property returns null.
		/// </summary>
		protected override esEntityCollectionBase CreateCollectionForPrefetch(string name)
		{
			esEntityCollectionBase coll = null;

			switch (name)
			{
				case "TblLoggerDataCollectionByLgId":
					coll = this.TblLoggerDataCollectionByLgId;
					break;
			}

			return coll;
		}
		
		/// <summary>
		/// Used internally by the entity's hierarchical properties.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();

			props.Add(new esPropertyDescriptor(this, "TblLoggerDataCollectionByLgId", typeof(TblLoggerDataCollection), new TblLoggerData()));

			return props;
		}
				
	#endregion
	
	
		#region Data Properties
		
		#endregion
		
		#region Foreign Key Post Save Properties
				
		/// <summary>
		/// Called internally to apply post save key values.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
			if(_TblLoggerDataCollectionByLgId != null)
			{
				// Runs after this row is saved, so the saved LgId reaches children added before it
				// existed.
				Apply(_TblLoggerDataCollectionByLgId, "LG_ID", this.LgId);
			}
		}

		/// <summary>
		/// Only newly added children get the key. SetColumn is called with false, so setting it does
		/// not mark the child as changed.
		/// </summary>
		private void Apply(esEntityCollectionBase coll, string key, object value)
		{
			foreach (esEntity e in coll)
			{
				if (e.es.IsAdded)
				{
					e.SetColumn(key, value, false);
				}
			}
		}
		#endregion
	}
}
