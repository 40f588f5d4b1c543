/*
 * Collection of TblDiverNumber entities. It keeps one TblDiverNumberQuery, which is created lazily
 * or replaced by Load, and wires it so that its load fills this collection over the collection's
 * connection. The concrete class adds an in-memory lookup by key.
 */
namespace Fennovik.Mobile.Data.DatabaseObjects
{
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Linq;
    using EntitySpaces.Core;
    using EntitySpaces.DynamicQuery;
    using EntitySpaces.Interfaces;
    using Fennovik.Mobile.Data.DatabaseObjects;

	public abstract class esTblDiverNumberCollection : esEntityCollection<TblDiverNumber>
	{
        #region Protected properties

        override protected IMetadata Meta
        {
            get { return TblDiverNumberMetadata.Meta();  }
        }

		protected override string GetCollectionName()
		{
			return "TblDiverNumberCollection";
		}

        #endregion

        public TblDiverNumberQuery Query
		{
			get
			{
				if(query == null)
				{
					query = new TblDiverNumberQuery();
					InitQuery(query);
				}
				return this.query; 
			}
		}
	
        public bool Load(TblDiverNumberQuery query)
		{
			this.query = query;
			InitQuery(this.query );
			return this.Query.Load();
		}

		/// <summary>
		/// The base collection calls this when it needs a query; it returns the same lazily created
		/// instance as the Query property.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
		{
			if(query == null)
			{
				query = new TblDiverNumberQuery();
				InitQuery(query);
			}
			return query;
		}
		
		protected void InitQuery(TblDiverNumberQuery qry)
		{
			qry.OnLoadDelegate = base.OnQueryLoaded;
			if(!qry.es2.HasConnection)
			{
				qry.es2.Connection = ((IEntityCollection)this).Connection;
			}
		}

		/// <summary>
		/// The cast throws InvalidCastException if any other query type is passed in.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			InitQuery((TblDiverNumberQuery)query);
		}	
		
		#region Private Members
		
		private TblDiverNumberQuery query;
		#endregion
	}
	
	public class TblDiverNumberCollection : esTblDiverNumberCollection, IEnumerable<TblDiverNumber>
	{
		/// <summary>
		/// Searches only the items already loaded; no match gives null, a null DnNumber never
		/// matches, and more than one match makes SingleOrDefault throw InvalidOperationException.
		/// </summary>
		public TblDiverNumber FindByPrimaryKey(int dnNumber)
		{
			return this.SingleOrDefault(e => e.DnNumber == dnNumber);
		}
	}

}
