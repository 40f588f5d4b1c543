/*
 * Represents one TBL_DIVER_NUMBER row and its child logger rows, which are matched on DN_NUMBER.
 * The static Delete methods remove a row when only its key is known. The child collection is built
 * on first read, loaded with the matching loggers, and registered to save after this entity. The
 * prefetch map and its delegate let a caller load those children for many parents in one joined
 * query instead of one query per parent.
 */
#region Using directives

using System;
using System.Collections.Generic;

using System.Diagnostics;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

#endregion

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	public class TblDiverNumber : esTblDiverNumber
	{	
		/// <summary>
		/// Cached child collection. It is null until the property getter first runs, and again
		/// after the setter is given null.
		/// </summary>
		private TblLoggerCollection _TblLoggerCollectionByDnNumber;

		protected override esEntityDebuggerView[] Debug { get { return base.Debug; } }

		override public esEntity CreateInstance()
		{
			return new TblDiverNumber();
		}

		/// <summary>
		/// Used to delete a row.
		/// </summary>
		public static void Delete(int dnNumber)
		{
			// Builds an entity that carries only the key. AcceptChanges marks it as an unchanged
			// existing row, so the MarkAsDeleted and Save that follow act as a delete for that
			// DnNumber.
			TblDiverNumber entity = new TblDiverNumber();
			entity.DnNumber = dnNumber;
			entity.AcceptChanges();   
			entity.MarkAsDeleted();   
			entity.Save();
		}
		
		/// <summary>
		/// Used to delete a row.
		/// </summary>
		public static void Delete(int dnNumber, esSqlAccessType sqlAccessType)
		{
			// Same key-only delete, with the caller's access type passed through to Save.
			TblDiverNumber entity = new TblDiverNumber();
			entity.DnNumber = dnNumber;
			entity.AcceptChanges();   
			entity.MarkAsDeleted();   
			entity.Save(sqlAccessType);
		}
		
		#region Collection Properties
		
		public static esPrefetchMap Prefetch_TblLoggerCollectionByDnNumber
		{
			get
			{
				esPrefetchMap map = new esPrefetchMap();
				map.PrefetchDelegate = TblLoggerCollectionByDnNumber_Delegate;
				map.PropertyName = "TblLoggerCollectionByDnNumber";
				map.MyColumnName = TblDiverNumberMetadata.ColumnNames.DnNumber;
				map.ParentColumnName = "DN_NUMBER";
				map.IsMultiPartKey = false;
				return map;
			}
		}
		
		static private void TblLoggerCollectionByDnNumber_Delegate(esPrefetchParameters data)
		{
			TblDiverNumberQuery parent = new TblDiverNumberQuery(data.NextAlias());
			// Reuses the child query from an outer prefetch level if one is passed in. At the
			// first level a fresh aliased logger query becomes the root instead. The parent query
			// is then inner-joined on DN_NUMBER, and setting data.You to the parent lets a deeper
			// prefetch level join onto this one.
			TblLoggerQuery me = data.You != null ? data.You as TblLoggerQuery : new TblLoggerQuery(data.NextAlias());
			
			if (data.Root == null) { data.Root = me; }

			data.Root.InnerJoin(parent).On(parent.DnNumber == me.DnNumber);
			data.You = parent;
		}

		public TblLoggerCollection TblLoggerCollectionByDnNumber
		{
			get
			{
				if(_TblLoggerCollectionByDnNumber == null)
				{
					_TblLoggerCollectionByDnNumber = new TblLoggerCollection();
					_TblLoggerCollectionByDnNumber.es.Connection.Name = base.es.Connection.Name;
					// Registered as a post-save so the loggers are written after this row.
					this.SetPostSave("TblLoggerCollectionByDnNumber", _TblLoggerCollectionByDnNumber);
					
					// With no DnNumber, such as on a new unsaved row, the collection stays empty
					// and gets no key hookup.
					if (this.DnNumber.HasValue)
					{	
						if(!this.es.IsLazyLoadDisabled)
						{
						// Loads only when lazy loading is on. The fks entry below is still added,
						// so loggers added to the collection receive this DN_NUMBER.
						_TblLoggerCollectionByDnNumber.Query.Where(_TblLoggerCollectionByDnNumber.Query.DnNumber == this.DnNumber);
						_TblLoggerCollectionByDnNumber.Query.Load();
						}

						// Auto-hookup Foreign Keys
						_TblLoggerCollectionByDnNumber.fks.Add("DN_NUMBER", this.DnNumber);
					}
				}

				return _TblLoggerCollectionByDnNumber;
			}

			set
			{
				// Only null is accepted. It drops the cached collection and its post-save
				// registration, so the next read builds and loads a fresh one.
				if (value != null) throw new Exception("'value' Must be null");

				if (_TblLoggerCollectionByDnNumber != null)
				{
					this.RemovePostSave("TblLoggerCollectionByDnNumber");
					_TblLoggerCollectionByDnNumber = null;
				}
			}
		}	
		
		/// <summary>
		/// Returns the child collection for the one known prefetch name, and null for any other
		/// name.
		/// </summary>
		protected override esEntityCollectionBase CreateCollectionForPrefetch(string name)
		{
			esEntityCollectionBase coll = null;
			
			switch (name)
			{
				case "TblLoggerCollectionByDnNumber":
					coll = this.TblLoggerCollectionByDnNumber;
					break;
				default:
				break;
			}
			
			return coll;
		}
		
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
				// Describes the single child collection for hierarchical binding, with a new
				// TblLogger passed as the sample item.
				props.Add(new esPropertyDescriptor(this, "TblLoggerCollectionByDnNumber", typeof(TblLoggerCollection), new TblLogger()));
			return props;
		}
		#endregion
	}
}
