/*
 * Base collection for gateway protocol status rows. It supplies metadata, the collection name and
 * one lazily created query that Query, Load and GetDynamicQuery share.
 */
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.Loader;
using Fennovik.Mobile.Data;
using Fennovik.Mobile.Data.DatabaseObjects;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	abstract public class esTblGatewayProtocolStatusCollection : esEntityCollection<TblGatewayProtocolStatus>
	{
		protected override IMetadata Meta
		{
			get 
			{
				return TblGatewayProtocolStatusMetadata.Meta();
			}
		}
		
		protected override string GetCollectionName() 
		{ 
			return "TblGatewayProtocolStatusCollection";
		}

		#region Dynamic Query

		public TblGatewayProtocolStatusQuery Query
		{
			get
			{
				if (query == null)
				{
					query = new TblGatewayProtocolStatusQuery();
					this.InitQuery(query);
				}
				return query;
			}
		}

		public bool Load(TblGatewayProtocolStatusQuery query)
		{
			// Replaces the held query, so later reads of Query return this one with its filters.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		protected override esDynamicQuery GetDynamicQuery()
		{
			if (query == null)
			{
				query = new TblGatewayProtocolStatusQuery();
				this.InitQuery(query);
			}	
			return query;
		}
		
		protected void InitQuery(TblGatewayProtocolStatusQuery query)
		{
			// Hooks load results back into this collection and gives the query this collection's
			// connection only when it has none, so a preset connection is kept.
			query.OnLoadDelegate = OnQueryLoaded;
			if (!query.es2.HasConnection)
			{
				query.es2.Connection = ((IEntityCollection)this).Connection;
			}
		}

		override protected void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery((TblGatewayProtocolStatusQuery)query);
		}

		#endregion
		
		private TblGatewayProtocolStatusQuery query;
	}
}
