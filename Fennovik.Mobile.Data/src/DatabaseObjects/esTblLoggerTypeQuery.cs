/*
 * Query base for the logger type table, with items for LT_TYPE (Int32), LT_NAME and LT_DESCRIPTION
 * (String) and LT_CHANNEL (Byte). Each item is created fresh on access and bound to this query for
 * building conditions.
 */
using System;
using System.Data.Common;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	abstract public class esTblLoggerTypeQuery : esDynamicQuery
	{
		#region Overrides

		/// <summary>
		/// Column metadata comes from the logger type metadata singleton.
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				return TblLoggerTypeMetadata.Meta();
			}
		}
		#endregion

		#region QueryItems	

		public esQueryItem LtType
		{
			get { return new esQueryItem(this, "LT_TYPE", esSystemType.Int32); }
		}
		
		public esQueryItem LtName
		{
			get { return new esQueryItem(this, "LT_NAME", esSystemType.String); }
		}
		
		public esQueryItem LtDescription
		{
			get { return new esQueryItem(this, "LT_DESCRIPTION", esSystemType.String); }
		}
		
		public esQueryItem LtChannel
		{
			get { return new esQueryItem(this, "LT_CHANNEL", esSystemType.Byte); }
		}
				
		#endregion
		
	}
}
