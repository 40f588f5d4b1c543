/*
 * Base dynamic query for the logger table. Each of its nine properties returns a new esQueryItem
 * bound to this query, carrying a database column name and the system type recorded for that
 * column in TblLoggerMetadata. These items build conditions such as query.LgId == id.
 */
namespace Fennovik.Mobile.Data.DatabaseObjects
{
    using System;
    using System.Data.Common;
    using EntitySpaces.DynamicQuery;
    using EntitySpaces.Interfaces;
    using Fennovik.Mobile.Data.DatabaseObjects;

	public abstract class esTblLoggerQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get { return TblLoggerMetadata.Meta(); }
		}
		
		/// <summary>
		/// The strings are database column names and match TblLoggerMetadata.ColumnNames.
		/// </summary>
		public esQueryItem LgId
		{
			get { return new esQueryItem(this, "LG_ID", esSystemType.Int32); }
		} 
		
		public esQueryItem LtType
		{
			get { return new esQueryItem(this, "LT_TYPE", esSystemType.Int32); }
		} 
		
		public esQueryItem LgMacAddress
		{
			get { return new esQueryItem(this, "LG_MAC_ADDRESS", esSystemType.String); }
		} 
		
		public esQueryItem DnNumber
		{
			get { return new esQueryItem(this, "DN_NUMBER", esSystemType.Int32); }
		} 
		
		public esQueryItem LgLocationCode
		{
			get { return new esQueryItem(this, "LG_LOCATION_CODE", esSystemType.String); }
		} 
		
		public esQueryItem LgSerialNumber
		{
			get { return new esQueryItem(this, "LG_SERIAL_NUMBER", esSystemType.String); }
		} 
		
		public esQueryItem LgInstrumentNumber
		{
			get { return new esQueryItem(this, "LG_INSTRUMENT_NUMBER", esSystemType.String); }
		} 
		
		/// <summary>
		/// The two time items are DateTime and match the datetime columns in the metadata, both of
		/// which are nullable there.
		/// </summary>
		public esQueryItem LgStartupTime
		{
			get { return new esQueryItem(this, "LG_STARTUP_TIME", esSystemType.DateTime); }
		} 
		
		public esQueryItem LgLastProcessTime
		{
			get { return new esQueryItem(this, "LG_LAST_PROCESS_TIME", esSystemType.DateTime); }
		} 
	}	
}
