using System;
using System.Data.Common;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;
using Fennovik.Mobile.Data.DatabaseObjects;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	/// <summary>
	/// Column accessors for building dynamic queries over log entries.
	/// </summary>
	public abstract class esTblLoggingQuery : esDynamicQuery
	{
		#region IMetadata Members

		protected override IMetadata Meta
		{
			get
			{
				return TblLoggingMetadata.Meta();
			}
		}	

		#endregion

		#region QueryItemFromName Methods

		/// <returns>An esQueryItem object that refers to the specified database column.</returns>
		public esQueryItem LogId
		{
			// Each access returns a new item bound to this query, so conditions built from it
			// apply to this query's alias.
			get { return new esQueryItem(this, TblLoggingMetadata.ColumnNames.LogId, esSystemType.Int32); }
		} 
		
		/// <returns>An esQueryItem object that refers to the specified database column.</returns>
		public esQueryItem LogMessage
		{
			get { return new esQueryItem(this, TblLoggingMetadata.ColumnNames.LogMessage, esSystemType.String); }
		} 
		
		/// <returns>An esQueryItem object that refers to the specified database column.</returns>
		public esQueryItem LogStacktrace
		{
			get { return new esQueryItem(this, TblLoggingMetadata.ColumnNames.LogStacktrace, esSystemType.String); }
		} 
		
		/// <returns>An esQueryItem object that refers to the specified database column.</returns>
		public esQueryItem LogMethodname
		{
			get { return new esQueryItem(this, TblLoggingMetadata.ColumnNames.LogMethodname, esSystemType.String); }
		} 
		
		/// <returns>An esQueryItem object that refers to the specified database column.</returns>
		public esQueryItem LogDatetime
		{
			// Typed as DateTime so comparisons against LogDatetime are sent as date values.
			get { return new esQueryItem(this, TblLoggingMetadata.ColumnNames.LogDatetime, esSystemType.DateTime); }
		} 
		
		/// <returns>An esQueryItem object that refers to the specified database column.</returns>
		public esQueryItem LogType
		{
			get { return new esQueryItem(this, TblLoggingMetadata.ColumnNames.LogType, esSystemType.String); }
		} 
		
		#endregion
    }
	
	
	/// <summary>
	/// Concrete query; use the alias constructor when the same table appears more than once in a
	/// join.
	/// </summary>
	public class TblLoggingQuery : esTblLoggingQuery
	{
		/// <summary>
		/// Used internally by the framework.
		/// </summary>
		/// <exclude></exclude>		
		public TblLoggingQuery(string joinAlias)
		{
			// The alias distinguishes this query's columns from other tables in a join.
			this.es.JoinAlias = joinAlias;
		}		

		/// <summary>
		/// Initializes a new instance of the <see cref="TblLoggingQuery"/> class.
		/// </summary>
		public TblLoggingQuery()
		{
		}

		#region Private Methods
		/// <summary>
		/// Used internally by the framework.
		/// </summary>
		/// <exclude></exclude>				
		protected override string GetQueryName()
		{
			// The framework uses this name to identify the query type.
			return "TblLoggingQuery";
		}
		#endregion
	}

}
