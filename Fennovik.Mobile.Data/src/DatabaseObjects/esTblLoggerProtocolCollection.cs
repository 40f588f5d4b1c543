/*
 * Collection of logger protocol entities, following the same pattern as the command collection.
 * One cached query is created lazily or replaced by Load, and InitQuery connects it to this
 * collection's callback and connection. Rows are identified by a three-part key of CoCode, LpCode
 * and LtType.
 */
using System.Collections.Generic;
using System.Data.Common;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	abstract public class esTblLoggerProtocolCollection : esEntityCollection<TblLoggerProtocol>
	{
		override protected IMetadata Meta
		{
			get { return TblLoggerProtocolMetadata.Meta(); }
		}
		
		override protected string GetCollectionName()
		{
			return "TblLoggerProtocolCollection";
		}
		
		public TblLoggerProtocolQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new TblLoggerProtocolQuery();
					this.InitQuery(query);
				}
				
				return this.query;
			}
		}

		/// <summary>
		/// Replaces the cached query, so Query afterwards returns the one passed in, now set up
		/// with this collection's callback and connection.
		/// </summary>
		public bool Load(TblLoggerProtocolQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);				
			return this.Query.Load();
		}
		
		protected override EntitySpaces.Interfaces.esDynamicQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new TblLoggerProtocolQuery();
				this.InitQuery(this.query);
			}
			
			return this.query;
		}
		
		private TblLoggerProtocolQuery query;
		
		protected override void HookupQuery(EntitySpaces.Interfaces.esDynamicQuery query)
		{
			// The cast throws InvalidCastException for any query type other than
			// TblLoggerProtocolQuery.
			this.InitQuery((TblLoggerProtocolQuery)query);
		}
		
		protected void InitQuery(TblLoggerProtocolQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			
			if(!query.es2.HasConnection)
			{
				query.es2.Connection = ((IEntityCollection)this).Connection;
			}
		}
	}
	

	
	public class TblLoggerProtocolCollection : esTblLoggerProtocolCollection, System.Collections.Generic.IEnumerable<TblLoggerProtocol>
	{
        /// <summary>
        /// Compares all three values against loaded entities only. It returns null when none match
        /// and throws InvalidOperationException when several do.
        /// </summary>
        public TblLoggerProtocol FindByPrimaryKey(string coCode, string lpCode, int ltType)
        {
            return System.Linq.Enumerable.SingleOrDefault(this, x => x.CoCode == coCode && x.LpCode == lpCode && x.LtType == ltType);
        }
	}
}
