/*
 * Concrete query over the logger columns of esTblLoggerQuery; the string constructor sets the
 * alias used when this query is joined into another.
 */
namespace Fennovik.Mobile.Data.DatabaseObjects
{
	using System.Data.Common;
	using EntitySpaces.DynamicQuery;
	using EntitySpaces.Interfaces;
	using Fennovik.Mobile.Data.DatabaseObjects;

	public class TblLoggerQuery : esTblLoggerQuery
	{
        public TblLoggerQuery()
        {
        }

        public TblLoggerQuery(string joinAlias)
            : base()
        {
            this.es.JoinAlias = joinAlias;
        }

        override protected string GetQueryName()
		{
			return "TblLoggerQuery";
		}
		
	}
}
