/*
 * Collection side of the logger-data entity. One TblLoggerDataQuery is bound to the collection,
 * either created lazily by Query or GetDynamicQuery or supplied through Load. Rows it loads flow
 * back through OnQueryLoaded into this collection, and FindByPrimaryKey then searches those loaded
 * rows by the two-part key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;
namespace Fennovik.Mobile.Data.DatabaseObjects
{
	[Serializable]
	abstract public class esTblLoggerDataCollection : esEntityCollection<TblLoggerData>
	{
		#region Protected Methods
		
		override protected IMetadata Meta
		{
			get
			{
				return TblLoggerDataMetadata.Meta();
			}
		}
		
		override protected string GetCollectionName()
		{
			return "TblLoggerDataCollection";
		}

		#endregion
		
		#region Query Logic

		/// <summary>
		/// Routes loaded rows back into this collection; the collection's connection is applied
		/// only when the query has none of its own.
		/// </summary>
		protected void InitQuery(TblLoggerDataQuery query)
		{		
			query.OnLoadDelegate = this.OnQueryLoaded;
			if (!query.es2.HasConnection)
			{
				query.es2.Connection = ((IEntityCollection)this).Connection;
			}
		}
		
		private TblLoggerDataQuery query;

		public  TblLoggerDataQuery Query
		{
		  get
		  {
				if (query == null)
				{
					query = new TblLoggerDataQuery();					
					this.InitQuery(query);
				}

				return query;
		  }
		}
		
		/// <summary>
		/// Replaces any query built earlier, so later reads of Query return this one.
		/// </summary>
		public bool Load(TblLoggerDataQuery query)
		{
		 	this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		
		override protected esDynamicQuery GetDynamicQuery()
		{
			if (query == null)
			{
				query = new TblLoggerDataQuery();				
				this.InitQuery(query);
			}
						
			return query;
		}
		
		override protected void HookupQuery(esDynamicQuery query)
		{
            // The cast throws InvalidCastException for any other query type.
            InitQuery((TblLoggerDataQuery)query);
		}

		#endregion
		
	}
	
	[Serializable]
	public class TblLoggerDataCollection : esTblLoggerDataCollection, IEnumerable<TblLoggerData>
	{
		public TblLoggerData FindByPrimaryKey(System.Int32 ldBlockNumber, System.Int32 lgId)
		{
			// Searches only entities already loaded, with no database call; returns null when
			// nothing matches and throws InvalidOperationException if several entities share both
			// key values.
			return this.SingleOrDefault(e => (e.LdBlockNumber == ldBlockNumber) && (e.LgId == lgId));
		}
	}
}
