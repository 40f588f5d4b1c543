/*
 * Collection of TblLogger entities. It holds a single TblLoggerQuery, created on first need or
 * replaced by Load, and InitQuery makes that query's load fill this collection using the
 * collection's connection unless the query already has one. The concrete class looks up loaded
 * items by LgId.
 */
namespace Fennovik.Mobile.Data.DatabaseObjects
{
    using System.Data.Common;
    using System.Collections.Generic;
    using System.Linq;
    using EntitySpaces.Core;
    using EntitySpaces.DynamicQuery;
    using EntitySpaces.Interfaces;
    using EntitySpaces.Loader;
    using Fennovik.Mobile.Data.DatabaseObjects;
	
	public abstract class esTblLoggerCollection : esEntityCollection<TblLogger>
	{
        #region Protected properties

        override protected IMetadata Meta
        {
            get { return TblLoggerMetadata.Meta();  }
        }

		protected override string GetCollectionName()
		{
			return "TblLoggerCollection";
		}

        #endregion

        public TblLoggerQuery Query
		{
			get
			{
				if(query == null)
				{
					query = new TblLoggerQuery();
					InitQuery(query);
				}
				return this.query; 
			}
		}
	
        /// <summary>
        /// Replaces the held query, so the Query property and GetDynamicQuery return this one from
        /// now on.
        /// </summary>
        public bool Load(TblLoggerQuery query)
		{
			this.query = query;
			InitQuery(this.query );
			return this.Query.Load();
		}

		protected override esDynamicQuery GetDynamicQuery()
		{
			if(query == null)
			{
				query = new TblLoggerQuery();
				InitQuery(query);
			}
			return query;
		}
		
		protected void InitQuery(TblLoggerQuery qry)
		{
			qry.OnLoadDelegate = base.OnQueryLoaded;
			if(!qry.es2.HasConnection)
			{
				qry.es2.Connection = ((IEntityCollection)this).Connection;
			}
		}

		/// <summary>
		/// Casts to TblLoggerQuery, so passing any other query type throws InvalidCastException.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			InitQuery((TblLoggerQuery)query);
		}	
		
		#region Private Members
		
		private TblLoggerQuery query;
		#endregion
	}
	
	public class TblLoggerCollection : esTblLoggerCollection, IEnumerable<TblLogger>
	{
		/// <summary>
		/// Scans loaded items only: no match gives null, and more than one match makes
		/// SingleOrDefault throw InvalidOperationException.
		/// </summary>
		public TblLogger FindByPrimaryKey(int lgId)
		{
			return this.SingleOrDefault(e => e.LgId == lgId);
		}
	}
}
