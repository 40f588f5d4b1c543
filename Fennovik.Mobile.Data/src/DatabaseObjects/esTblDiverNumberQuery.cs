/*
 * Base query with DN_NUMBER as an Int32 item and DN_NAME as a string item, for conditions such as
 * query.DnNumber == value.
 */
namespace Fennovik.Mobile.Data.DatabaseObjects
{
    using System;
    using EntitySpaces.DynamicQuery;
    using EntitySpaces.Interfaces;

	public abstract class esTblDiverNumberQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get { return TblDiverNumberMetadata.Meta(); }
		}
		
		public esQueryItem DnNumber
		{
			get { return new esQueryItem(this, "DN_NUMBER", esSystemType.Int32); }
		} 
		
		public esQueryItem DnName
		{
			get { return new esQueryItem(this, "DN_NAME", esSystemType.String); }
		} 
	}	
}
