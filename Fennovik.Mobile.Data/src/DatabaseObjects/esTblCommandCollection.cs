/*
 * Collection of command entities that share one cached TblCommandQuery. The query is created on
 * first use by Query or GetDynamicQuery, or replaced by Load, and InitQuery wires it to this
 * collection's load callback and connection. FindByPrimaryKey searches only the rows already in
 * memory.
 */
using System.Collections.Generic;
using System.Data.Common;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	abstract public class esTblCommandCollection : esEntityCollection<TblCommand>
	{
		override protected IMetadata Meta
		{
			get { return TblCommandMetadata.Meta(); }
		}
		
		override protected string GetCollectionName()
		{
			return "TblCommandCollection";
		}
		
		public TblCommandQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new TblCommandQuery();
					this.InitQuery(query);
				}
				
				return this.query;
			}
		}

		public bool Load(TblCommandQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);				
			return this.Query.Load();
		}
		
		protected override EntitySpaces.Interfaces.esDynamicQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new TblCommandQuery();
				this.InitQuery(this.query);
			}
			
			return this.query;
		}
		
		private TblCommandQuery query;
		
		protected override void HookupQuery(EntitySpaces.Interfaces.esDynamicQuery query)
		{
			// The cast throws InvalidCastException for any other query type.
			this.InitQuery((TblCommandQuery)query);
		}
		
		protected void InitQuery(TblCommandQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			
			if(!query.es2.HasConnection)
			{
				// Only fills in a missing connection, so a query that already has its own keeps
				// it.
				query.es2.Connection = ((IEntityCollection)this).Connection;
			}
		}
	}
	

	
	public class TblCommandCollection : esTblCommandCollection, System.Collections.Generic.IEnumerable<TblCommand>
	{
        /// <summary>
        /// Searches loaded entities only. It returns null when none has the key and throws
        /// InvalidOperationException if more than one does.
        /// </summary>
        public TblCommand FindByPrimaryKey(string coCode)
        {
            return System.Linq.Enumerable.SingleOrDefault(this, x => x.CoCode == coCode);
        }
	}
}
