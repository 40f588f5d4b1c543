/*
 * Exposes the FT_NUMBER and FT_DESCRIPTION frame type columns as query items, with metadata from
 * TblProtocolFrameTypeMetadata.Meta(). The column names are written here as literals rather than
 * taken from metadata constants.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	public abstract class esTblProtocolFrameTypeQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return TblProtocolFrameTypeMetadata.Meta();
			}
		}
		
		#region QueryItem Properties
		public esQueryItem FtNumber
		{
			get
			{
				return new esQueryItem(this, "FT_NUMBER", esSystemType.Int32);
			}
		}
		
		public esQueryItem FtDescription
		{
			get
			{
				return new esQueryItem(this, "FT_DESCRIPTION", esSystemType.String);
			}
		}
		#endregion
		
	}
}
