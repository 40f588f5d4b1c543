/*
 * Concrete entity for one protocol frame type row, keyed by FtNumber. Static Delete methods remove
 * a row by key without loading it first. The entity exposes a lazily loaded child collection of
 * TblLoggerProtocol rows sharing its FT_NUMBER. Prefetch_TblLoggerProtocolCollectionByFtNumber and
 * its delegate let a query join parent to child for prefetching, and CreateCollectionForPrefetch
 * hands that same child collection back by name.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Diagnostics;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;
namespace Fennovik.Mobile.Data.DatabaseObjects
{
	public class TblProtocolFrameType : esTblProtocolFrameType
	{
				
		#region Protected Methods
		
		protected override esEntityDebuggerView[] Debug
		{
			get
			{

				return base.Debug;
			}
		}

		#endregion
		
		#region Public Methods

		public override esEntity CreateInstance()
		{
			return new TblProtocolFrameType();
		}
				
		#region Static Quick Access Methods

		/// <summary>
		/// Builds an entity holding only the key; AcceptChanges makes it count as an existing
		/// unchanged row, so MarkAsDeleted then Save target the stored row with that FtNumber.
		/// </summary>
		static public void Delete(System.Int32 ftNumber)
		{
			var obj = new TblProtocolFrameType();
			obj.FtNumber = ftNumber;
			obj.AcceptChanges();
			obj.MarkAsDeleted();
			obj.Save();
		}
        
		static public void Delete(System.Int32 ftNumber, esSqlAccessType sqlAccessType)
		{
			var obj = new TblProtocolFrameType();
			obj.FtNumber = ftNumber;
			obj.AcceptChanges();
			obj.MarkAsDeleted();
			obj.Save(sqlAccessType);
		}
		
		#endregion
		#endregion
					
		#region TblLoggerProtocolCollectionByFtNumber - Zero To Many
		
		/// <summary>
		/// Returns a fresh map on each read; the single FT_NUMBER column on each side is why
		/// IsMultiPartKey is false.
		/// </summary>
		static public esPrefetchMap Prefetch_TblLoggerProtocolCollectionByFtNumber
		{
			get
			{	
                esPrefetchMap map = new esPrefetchMap();
				map.PrefetchDelegate = TblLoggerProtocolCollectionByFtNumber_Delegate;
				map.PropertyName = "TblLoggerProtocolCollectionByFtNumber";
				map.MyColumnName = "FT_NUMBER";
				map.ParentColumnName = "FT_NUMBER";
				map.IsMultiPartKey = false;
				return map;
			}
		}
		
		/// <summary>
		/// Each call joins one level: the child query (data.You, or a new aliased one) is joined to
		/// a newly aliased parent query on FtNumber, and data.You then becomes the parent so a
		/// following step joins from it.
		/// </summary>
		static private void TblLoggerProtocolCollectionByFtNumber_Delegate(esPrefetchParameters data)
		{			
			TblProtocolFrameTypeQuery parent = new TblProtocolFrameTypeQuery(data.NextAlias());
			TblLoggerProtocolQuery me = data.You != null ? data.You as TblLoggerProtocolQuery : new TblLoggerProtocolQuery(data.NextAlias());
							
			// The first child query becomes the root that all later joins hang from.
			if (data.Root == null)
			{
				data.Root = me;
			}
						
			data.Root.InnerJoin(parent).On(parent.FtNumber == me.FtNumber);
			data.You = parent;
		}
				
		public TblLoggerProtocolCollection TblLoggerProtocolCollectionByFtNumber
		{
			get
			{
				// The collection is built and cached on first read only, so a later change to
				// FtNumber does not reload it until the setter clears it.
				if (_TblLoggerProtocolCollectionByFtNumber == null)
				{
					_TblLoggerProtocolCollectionByFtNumber = new TblLoggerProtocolCollection();
					_TblLoggerProtocolCollectionByFtNumber.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("TblLoggerProtocolCollectionByFtNumber", _TblLoggerProtocolCollectionByFtNumber);
				
		 			// With no key value the collection stays empty and gets no foreign key entry;
		 			// with lazy load disabled it gets the foreign key but no query.
		 			if (this.FtNumber.HasValue)
		 			{
						if (!this.es.IsLazyLoadDisabled)
						{
							_TblLoggerProtocolCollectionByFtNumber.Query.Where(_TblLoggerProtocolCollectionByFtNumber.Query.FtNumber == this.FtNumber);
							_TblLoggerProtocolCollectionByFtNumber.Query.Load();
						}
					
						// Auto hookup Foreign Keys
						_TblLoggerProtocolCollectionByFtNumber.fks.Add("FT_NUMBER", FtNumber);

					}
				}

				return _TblLoggerProtocolCollectionByFtNumber;
			}
		
			set
			{
                // Only null is accepted; it drops the cached collection and its post-save
                // registration so the next read builds a fresh one.
                if (value != null) throw new Exception("'value' Must be null");
                if (_TblLoggerProtocolCollectionByFtNumber != null)
                {
                    this.RemovePostSave("TblLoggerProtocolCollectionByFtNumber");
                    _TblLoggerProtocolCollectionByFtNumber = null;
                }
			} 
		}
		
		/// <summary>
		/// Returns the child collection for a known prefetch property name and null for any other
		/// name.
		/// </summary>
		protected override esEntityCollectionBase CreateCollectionForPrefetch(string name)
		{
			esEntityCollectionBase coll = null;
		
			switch (name)
			{
				case "TblLoggerProtocolCollectionByFtNumber":
					coll = this.TblLoggerProtocolCollectionByFtNumber;
					break;				
                default:
                    break;
			}
        
			return coll;
		}

		#endregion

		private TblLoggerProtocolCollection _TblLoggerProtocolCollectionByFtNumber;

		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			// Describes the one child collection for hierarchical binding, with a blank
			// TblLoggerProtocol as the item template.
			props.Add(new esPropertyDescriptor(this, "TblLoggerProtocolCollectionByFtNumber", typeof(TblLoggerProtocolCollection), new TblLoggerProtocol()));
			return props;
		}
	}
}
