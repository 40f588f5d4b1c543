/*
 * Base query for the logger-data table. Each property builds a new esQueryItem naming one column
 * and its type, which callers compare to build Where and join conditions such as query.LgId == 5.
 * Meta ties the query to TblLoggerDataMetadata so results map onto that table's columns.
 */
using System;
using System.Data.Common;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
namespace Fennovik.Mobile.Data.DatabaseObjects
{
	abstract public class esTblLoggerDataQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return TblLoggerDataMetadata.Meta();
			}
		}

		#region QueryItem Properties

		/// <summary>
		/// A new item is created on every read, so two reads of LgId are separate objects naming
		/// the same column.
		/// </summary>
		public esQueryItem LgId
		{
		 	get { return new esQueryItem(this, "LG_ID", esSystemType.Int32); }
		}


		public esQueryItem LdBlockNumber
		{
		 	get { return new esQueryItem(this, "LD_BLOCK_NUMBER", esSystemType.Int32); }
		}


		public esQueryItem LdDateRead
		{
		 	get { return new esQueryItem(this, "LD_DATE_READ", esSystemType.DateTime); }
		}


		public esQueryItem LdDataBlock
		{
		 	// Typed as Object, so the query does not treat this column as a number, text or date.
		 	get { return new esQueryItem(this, "LD_DATA_BLOCK", esSystemType.Object); }
		}


		public esQueryItem LdCompleteRead
		{
		 	// Boolean column, compared against true or false in conditions.
		 	get { return new esQueryItem(this, "LD_COMPLETE_READ", esSystemType.Boolean); }
		}

		#endregion
	}
}
