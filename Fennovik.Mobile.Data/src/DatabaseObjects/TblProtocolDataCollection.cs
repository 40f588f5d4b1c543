/*
 * Holds a set of protocol-data entities bound to one TblProtocolDataQuery. The query is built
 * lazily or supplied through Load, and each path runs it through InitQuery so results flow back
 * via OnQueryLoaded on the collection's connection. The framework reaches the same query through
 * GetDynamicQuery and HookupQuery.
 */
using System.Collections.Generic;
using System.Linq;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	public abstract class esTblProtocolDataCollection : esEntityCollection<TblProtocolData>
	{
		private TblProtocolDataQuery query;

		override protected IMetadata Meta
		{
			get
			{
				return TblProtocolDataMetadata.Meta();
			}
		}	
		
		/// <summary>
		/// Name the framework uses to identify this collection type.
		/// </summary>
		override protected string GetCollectionName()
		{
			return "TblProtocolDataCollection";
		}
		
		#region Query Logic
		
		public TblProtocolDataQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new TblProtocolDataQuery();
					InitQuery(this.query);
				}
				return this.query;
			}
		}
		
		public bool Load(TblProtocolDataQuery query)
		{
			this.query = query;	
			InitQuery(this.query);
			return this.Query.Load();
		}

		override protected esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new TblProtocolDataQuery();
				InitQuery(this.query);
			}
			return this.query;
		}

				
		protected void InitQuery(TblProtocolDataQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;

			if (!query.es2.HasConnection)
			{
				query.es2.Connection = ((IEntityCollection)this).Connection;
			}
		}
		
		override protected void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery((TblProtocolDataQuery)query);
		}
		#endregion
	}
	
	public class TblProtocolDataCollection : esTblProtocolDataCollection, IEnumerable<TblProtocolData>
	{
		public TblProtocolData FindByPrimaryKey(int pdId)
		{
            // Searches only rows already loaded in memory. It returns null when no row matches and
            // throws when two loaded rows share the id.
            return this.SingleOrDefault(e => e.PdId == pdId);
		}
	}
}
