/*
 * Defines the typed query for protocol-data rows. Each column getter returns a new esQueryItem
 * tied to this query and its column, for use in Where and join conditions. The alias constructor
 * lets this table appear more than once in a join, as the prefetch delegates do.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Interfaces;

namespace Fennovik.Mobile.Data.DatabaseObjects
{	
	public abstract class esTblProtocolDataQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return TblProtocolDataMetadata.Meta();
			}
		}	
		
		#region QueryItem Members
		
		public esQueryItem PdId
		{
			get
			{
				return new esQueryItem(this, TblProtocolDataMetadata.ColumnNames.PdId, esSystemType.Int32);
			}
		} 
		
		public esQueryItem PdMask
		{
			get
			{
				return new esQueryItem(this, TblProtocolDataMetadata.ColumnNames.PdMask, esSystemType.String);
			}
		} 
		
		#endregion
		
	}


	public class TblProtocolDataQuery : esTblProtocolDataQuery
	{
		public TblProtocolDataQuery()
		{
		}
		
		public TblProtocolDataQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
		
		override protected string GetQueryName()
		{
			return "TblProtocolDataQuery";
		}
	}
	
}
