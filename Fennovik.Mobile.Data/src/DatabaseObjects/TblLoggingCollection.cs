using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Collections.Generic;
using System.Linq;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Fennovik.Mobile.Data.DatabaseObjects;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	/// <summary>
	/// Base collection of log entries; its query feeds rows into the collection through
	/// OnQueryLoaded.
	/// </summary>
	public abstract class esTblLoggingCollection : esEntityCollection<TblLogging>
	{
		#region IMetadata Members

		protected override IMetadata Meta
		{
			get
			{
				return TblLoggingMetadata.Meta();
			}
		}

		protected override string GetCollectionName()
		{
			// The framework uses this name to identify the collection type.
			return "TblLoggingCollection";
		}	
		
		#endregion
		
		#region Query Logic		

		private TblLoggingQuery query;
		
		/// <summary>
		/// Initializes the associated <see cref="TblLoggingQuery"/>
		/// </summary>
		public TblLoggingQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new TblLoggingQuery();
					this.InitQuery(this.query);
				}
				
				return this.query;
			}
		}
		
		/// <summary>
		/// Loads an <see cref="TblLoggingCollection"/> with an 
		/// instance of <see cref="TblLoggingQuery"/>.
		/// </summary>
		/// <returns>Returns true on success, false on failure.</returns>
		/// <seealso cref="TblLoggingQuery"/>
		public bool Load(TblLoggingQuery query)
		{
			// The given query replaces any earlier one, so later Query access returns it.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();			
		}
		
		/// <summary>
		/// Creates and returns a new <see cref="TblLoggingQuery"/> object. Called internally
		/// by the framework.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
		{
			// Lazily builds the query the framework asks for, wired the same way as Query.
			if (this.query == null)
			{
				this.query = new TblLoggingQuery();	
				this.InitQuery(this.query);
			}
			
			return this.query;
		}
		
		/// <summary>
		/// Used internally by the framework, initializes the <see cref="TblLoggingQuery" />.
		/// </summary>
		/// <exclude>
		/// Used internally by the <see cref="TblLoggingCollection" /> class.
		/// </exclude>
		protected void InitQuery(TblLoggingQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			
			// Keeps a connection already set on the query; otherwise uses the collection's
			// connection.
			if(!query.es2.HasConnection)
			{
				query.es2.Connection = ((IEntityCollection)this).Connection;
			}
		}


		/// <summary>
		/// Used internally by the framework.
		/// </summary>
		/// <param name='query'>A valid <see cref="EntitySpaces.Interfaces.esDynamicQuery"/> object.</param>
		/// <exclude></exclude>
		protected override void HookupQuery(esDynamicQuery query)
		{
			// The cast throws InvalidCastException if the framework passes a query of another
			// type.
			this.InitQuery((TblLoggingQuery)query);
		}
		#endregion
	}
	
	
	public class TblLoggingCollection : esTblLoggingCollection, IEnumerable<TblLogging>
	{
		public TblLogging FindByPrimaryKey(int logId)
		{
			// Searches only rows already loaded, with no database call; SingleOrDefault returns
			// null when none match and throws if two rows share the key.
			return this.SingleOrDefault(e => e.LogId == logId);
		}
	}
}
