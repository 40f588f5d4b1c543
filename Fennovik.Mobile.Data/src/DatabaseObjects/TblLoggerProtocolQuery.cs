/*
 * Concrete query over TBL_LOGGER_PROTOCOL. The alias constructor lets it take part in joins, and
 * GetQueryName reports its fixed name.
 */
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	public class TblLoggerProtocolQuery : esTblLoggerProtocolQuery
	{
		public TblLoggerProtocolQuery()
		{

		}
		
		public TblLoggerProtocolQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}

		#region Overrides
		override protected string GetQueryName()
		{
			return "TblLoggerProtocolQuery";
		}
		
		#endregion
	}
}
