/*
 * Concrete query over the logger-data table used by TblLoggerDataCollection; the joinAlias
 * constructor sets es.JoinAlias so the same table can appear more than once in one joined query.
 */
using System.Data.Common;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
namespace Fennovik.Mobile.Data.DatabaseObjects
{
	public class TblLoggerDataQuery : esTblLoggerDataQuery
	{
      	public TblLoggerDataQuery()
        {

        }
        
		public TblLoggerDataQuery(string joinAlias) :  base()
        {
            this.es.JoinAlias = joinAlias;
        }
		
		protected override string GetQueryName()
		{
			return "TblLoggerDataQuery";
		}
	}
}
