/*
 * Query over the command table; the alias constructor names this table instance in a join, as the
 * prefetch delegates do with fresh aliases.
 */
using System.Data.Common;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	public class TblCommandQuery : esTblCommandQuery
	{
		public TblCommandQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}

		protected override string GetQueryName()
		{
			return "TblCommandQuery";
		}
		
		public TblCommandQuery()
		{
		}

	}
}
