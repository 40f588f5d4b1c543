/*
 * Query base for the command table. Its items CO_CODE and CO_DESCRIPTION, both strings, build
 * conditions such as query.CoCode == code.
 */
using System;
using System.Data.Common;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	abstract public class esTblCommandQuery : esDynamicQuery
	{
		#region Overrides

		override protected IMetadata Meta
		{
			get
			{
				return TblCommandMetadata.Meta();
			}
		}
		#endregion

		#region QueryItems	

		/// <summary>
		/// Each access creates a new item bound to this query instance.
		/// </summary>
		public esQueryItem CoCode
		{
			get { return new esQueryItem(this, "CO_CODE", esSystemType.String); }
		}
		
		public esQueryItem CoDescription
		{
			get { return new esQueryItem(this, "CO_DESCRIPTION", esSystemType.String); }
		}
				
		#endregion
		
	}
}
