/*
 * Exposes each TBL_LOGGER_PROTOCOL column as a query item for building conditions, such as
 * query.CoCode == coCode in the entity's key load. Each getter returns a new esQueryItem bound to
 * this query, named by the metadata's column constant and typed with the column's system type.
 * Column metadata comes from TblLoggerProtocolMetadata.Meta().
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	public abstract class esTblLoggerProtocolQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return TblLoggerProtocolMetadata.Meta();
			}
		}
		
		#region QueryItem Properties
		public esQueryItem FtNumber
		{
			get
			{
				// A new item is created on each read, so reading the property twice gives two
				// separate objects for the same column.
				return new esQueryItem(this, TblLoggerProtocolMetadata.ColumnNames.FtNumber, esSystemType.Int32);
			}
		}
		
		public esQueryItem CoCode
		{
			get
			{
				return new esQueryItem(this, TblLoggerProtocolMetadata.ColumnNames.CoCode, esSystemType.String);
			}
		}
		
		public esQueryItem LtType
		{
			get
			{
				return new esQueryItem(this, TblLoggerProtocolMetadata.ColumnNames.LtType, esSystemType.Int32);
			}
		}
		
		public esQueryItem LpCode
		{
			get
			{
				return new esQueryItem(this, TblLoggerProtocolMetadata.ColumnNames.LpCode, esSystemType.String);
			}
		}
		
		public esQueryItem LpNumberOfData
		{
			get
			{
				return new esQueryItem(this, TblLoggerProtocolMetadata.ColumnNames.LpNumberOfData, esSystemType.Int32);
			}
		}
		
		public esQueryItem PdId
		{
			get
			{
				return new esQueryItem(this, TblLoggerProtocolMetadata.ColumnNames.PdId, esSystemType.Int32);
			}
		}
		
		public esQueryItem LpMessage
		{
			get
			{
				return new esQueryItem(this, TblLoggerProtocolMetadata.ColumnNames.LpMessage, esSystemType.String);
			}
		}
		#endregion
		
	}
}
