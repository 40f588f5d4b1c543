/*
 * Collection side of the protocol frame type entity. It keeps one TblProtocolFrameTypeQuery, made
 * lazily by Query or GetDynamicQuery or taken from Load. InitQuery routes loaded rows into this
 * collection through OnQueryLoaded and supplies the collection's connection when the query lacks
 * one. FindByPrimaryKey searches what has been loaded.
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
	abstract public class esTblProtocolFrameTypeCollection : esEntityCollection<TblProtocolFrameType>
	{
		#region Protected Methods
		
		override protected IMetadata Meta
		{
			get
			{
				return TblProtocolFrameTypeMetadata.Meta();
			}
		}
		
		override protected string GetCollectionName()
		{
			return "TblProtocolFrameTypeCollection";
		}

		#endregion
		
		#region Query Logic

		protected void InitQuery(TblProtocolFrameTypeQuery query)
		{		
			// Without this delegate the query's rows would not land in this collection.
			query.OnLoadDelegate = this.OnQueryLoaded;
			if (!query.es2.HasConnection)
			{
				query.es2.Connection = ((IEntityCollection)this).Connection;
			}
		}
		
		private TblProtocolFrameTypeQuery query;

		public  TblProtocolFrameTypeQuery Query
		{
		  get
		  {
				if (query == null)
				{
					query = new TblProtocolFrameTypeQuery();					
					this.InitQuery(query);
				}

				return query;
		  }
		}
		
		/// <summary>
		/// Any query built earlier is replaced; Query returns this one afterwards.
		/// </summary>
		public bool Load(TblProtocolFrameTypeQuery query)
		{
		 	this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		
		override protected esDynamicQuery GetDynamicQuery()
		{
			if (query == null)
			{
				query = new TblProtocolFrameTypeQuery();				
				this.InitQuery(query);
			}
						
			return query;
		}
		
		override protected void HookupQuery(esDynamicQuery query)
		{
            // Throws InvalidCastException if handed another query type.
            InitQuery((TblProtocolFrameTypeQuery)query);
		}

		#endregion
		
	}
	
	[Serializable]
	public class TblProtocolFrameTypeCollection : esTblProtocolFrameTypeCollection, IEnumerable<TblProtocolFrameType>
	{
		public TblProtocolFrameType FindByPrimaryKey(System.Int32 ftNumber)
		{
			// Searches loaded entities in memory only; null when none matches,
			// InvalidOperationException when more than one does.
			return this.SingleOrDefault(e => e.FtNumber == ftNumber);
		}
	}
}
