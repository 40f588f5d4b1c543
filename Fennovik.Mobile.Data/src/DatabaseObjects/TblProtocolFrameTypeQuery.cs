/*
 * Concrete frame type query. The alias constructor lets it take part in joins, and GetQueryName
 * reports its fixed name.
 */
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	public class TblProtocolFrameTypeQuery : esTblProtocolFrameTypeQuery
	{
		public TblProtocolFrameTypeQuery()
		{

		}
		
		public TblProtocolFrameTypeQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}

		#region Overrides
		override protected string GetQueryName()
		{
			return "TblProtocolFrameTypeQuery";
		}
		
		#endregion
	}
}
