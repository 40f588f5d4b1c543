/*
 * Collection of TblLoggerType entities. It keeps one TblLoggerTypeQuery, created lazily by Query
 * or GetDynamicQuery or replaced by Load, and each query is wired so that its load fills this
 * collection over the collection's connection. The concrete class finds loaded items by LtType.
 */
namespace Fennovik.Mobile.Data.DatabaseObjects
{
	using System.Data.Common;
	using System.Collections.Generic;	
	using System.Linq;
	using EntitySpaces.Interfaces;
	using EntitySpaces.DynamicQuery;
	using EntitySpaces.Loader;
	using EntitySpaces.Core;
	using Fennovik.Mobile.Data.DatabaseObjects;
	
	public abstract class esTblLoggerTypeCollection : esEntityCollection<TblLoggerType>
	{
        #region Protected properties

        override protected IMetadata Meta
        {
            get { return TblLoggerTypeMetadata.Meta();  }
        }

		protected override string GetCollectionName()
		{
			return "TblLoggerTypeCollection";
		}

        #endregion

        public TblLoggerTypeQuery Query
		{
			get
			{
				if(query == null)
				{
					query = new TblLoggerTypeQuery();
					InitQuery(query);
				}
				return this.query; 
			}
		}
	
        /// <summary>
        /// The passed query becomes the held one; a connection it already has is kept, and
        /// otherwise it gets the collection's connection.
        /// </summary>
        public bool Load(TblLoggerTypeQuery query)
		{
			this.query = query;
			InitQuery(this.query );
			return this.Query.Load();
		}

		protected override esDynamicQuery GetDynamicQuery()
		{
			if(query == null)
			{
				query = new TblLoggerTypeQuery();
				InitQuery(query);
			}
			return query;
		}
		
		/// <summary>
		/// Copying the connection only when the query lacks one lets a caller aim a query at
		/// another connection before loading.
		/// </summary>
		protected void InitQuery(TblLoggerTypeQuery qry)
		{
			qry.OnLoadDelegate = base.OnQueryLoaded;
			if(!qry.es2.HasConnection)
			{
				qry.es2.Connection = ((IEntityCollection)this).Connection;
			}
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			InitQuery((TblLoggerTypeQuery)query);
		}	
		
		#region Private Members
		
		private TblLoggerTypeQuery query;
		#endregion
	}
	
	public class TblLoggerTypeCollection : esTblLoggerTypeCollection, IEnumerable<TblLoggerType>
	{
		/// <summary>
		/// Looks only at loaded items: null if none matches, and InvalidOperationException from
		/// SingleOrDefault if two or more share the LtType.
		/// </summary>
		public TblLoggerType FindByPrimaryKey(int ltType)
		{
			return this.SingleOrDefault(e => e.LtType == ltType);
		}
	}
}
