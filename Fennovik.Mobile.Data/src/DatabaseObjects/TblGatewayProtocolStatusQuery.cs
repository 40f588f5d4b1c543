/*
 * Concrete query over the gateway protocol status columns of esTblGatewayProtocolStatusQuery; the
 * string constructor sets the alias used when this query is joined into another, and GetQueryName
 * returns its fixed name.
 */
namespace Fennovik.Mobile.Data.DatabaseObjects
{
	using System.Data.Common;
	using EntitySpaces.DynamicQuery;
	using EntitySpaces.Interfaces;
	using Fennovik.Mobile.Data.DatabaseObjects;

	public class TblGatewayProtocolStatusQuery : esTblGatewayProtocolStatusQuery
	{
        public TblGatewayProtocolStatusQuery()
        {
        }

        public TblGatewayProtocolStatusQuery(string joinAlias)
            : base()
        {
            this.es.JoinAlias = joinAlias;
        }

        override protected string GetQueryName()
		{
			return "TblGatewayProtocolStatusQuery";
		}
		
	}
}
