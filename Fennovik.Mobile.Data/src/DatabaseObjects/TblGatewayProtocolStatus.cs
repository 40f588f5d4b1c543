/*
 * Concrete gateway protocol status entity built on the generated base class. It adds a factory for
 * new instances and static deletes that remove a row by GpsId without loading it first.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.Loader;
using Fennovik.Mobile.Data;
using Fennovik.Mobile.Data.DatabaseObjects;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	public class TblGatewayProtocolStatus : esTblGatewayProtocolStatus
	{
		public TblGatewayProtocolStatus()
		{
		}	
	
		protected override esEntityDebuggerView[] Debug { get { return base.Debug; } }
	
		public override esEntity CreateInstance()
		{
			return new TblGatewayProtocolStatus();
		}


	#region Static Quick Access Methods

		static public void Delete(System.Int32 gpsId)
		{
			TblGatewayProtocolStatus entity = new TblGatewayProtocolStatus();
			entity.GpsId = gpsId;
			// AcceptChanges makes the new key-only entity count as an existing unchanged row, so
			// MarkAsDeleted and Save issue a delete for that GpsId rather than treat it as an
			// unsaved addition.
			entity.AcceptChanges();
			entity.MarkAsDeleted();
			entity.Save();
		}

		static public void Delete(System.Int32 gpsId, esSqlAccessType sqlAccessType)
		{
			TblGatewayProtocolStatus entity = new TblGatewayProtocolStatus();
			entity.GpsId = gpsId;
			entity.AcceptChanges();
			entity.MarkAsDeleted();
			entity.Save(sqlAccessType);
		}	
	#endregion
	}
}
