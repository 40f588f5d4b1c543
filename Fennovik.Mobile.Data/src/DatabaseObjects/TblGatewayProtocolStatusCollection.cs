using System;
using System.Collections.Generic;
using System.Linq;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.Loader;
using Fennovik.Mobile.Data;
using Fennovik.Mobile.Data.DatabaseObjects;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	public class TblGatewayProtocolStatusCollection : esTblGatewayProtocolStatusCollection, IEnumerable<TblGatewayProtocolStatus>
	{
		public TblGatewayProtocolStatusCollection()
		{
		}

	#region FindByPrimaryKey
		
		/// <summary>
		/// Gets a TblGatewayProtocolStatus object from the collection via it's PRIMARY KEY
		/// </summary>
		/// <returns>
		/// Returns a TblGatewayProtocolStatus if found, otherwise returns null.
		/// </returns>
		public TblGatewayProtocolStatus FindByPrimaryKey(System.Int32 gpsId)
		{	
			// SingleOrDefault throws if more than one loaded row has this GpsId. It returns null
			// when no loaded row matches, and the database is not queried.
			return this.SingleOrDefault(e => e.GpsId == gpsId);
		}
		#endregion
	}
}
