/*
 * Concrete query over the columns of esTblDiverNumberQuery; the string constructor sets the alias
 * this query carries when it is joined into another query.
 */
namespace Fennovik.Mobile.Data.DatabaseObjects
{
	using EntitySpaces.DynamicQuery;
	using EntitySpaces.Interfaces;

	public class TblDiverNumberQuery : esTblDiverNumberQuery
	{
        public TblDiverNumberQuery()
        {
        }

        public TblDiverNumberQuery(string joinAlias)
            : base()
        {
            this.es.JoinAlias = joinAlias;
        }

        override protected string GetQueryName()
		{
			return "TblDiverNumberQuery";
		}
		
	}
}
