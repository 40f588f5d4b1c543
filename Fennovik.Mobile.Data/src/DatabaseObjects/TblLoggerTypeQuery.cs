/*
 * Query over the logger type table; the alias constructor serves joins, and GetQueryName reports
 * the query's type name.
 */
using System.Data.Common;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	public class TblLoggerTypeQuery : esTblLoggerTypeQuery
	{
		public TblLoggerTypeQuery()
		{

		}
		public TblLoggerTypeQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}

		protected override string GetQueryName()
		{
			return "TblLoggerTypeQuery";
		}

	}
}
