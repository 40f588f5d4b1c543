/*
 * Represents one TBL_LOGGER_PROTOCOL row, identified by CoCode, LpCode and LtType together. It
 * links the row to four parent rows: a command by CoCode, a logger type by LtType, protocol data
 * by PdId and a frame type by FtNumber. Each parent is loaded the first time it is read and
 * registered as a pre-save, so it is written before this row. Assigning a parent copies its key
 * into this row's foreign key column. ApplyPreSaveKeys then refreshes PdId from its parent just
 * before saving.
 */
#region Using directives


using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

#endregion

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	public class TblLoggerProtocol : esTblLoggerProtocol
	{		
		protected override esEntityDebuggerView[] Debug { get { return base.Debug; } }

		override public esEntity CreateInstance()
		{
			return new TblLoggerProtocol();
		}

		/// <summary>
		/// Used to delete a row.
		/// </summary>
		public static void Delete(string coCode, string lpCode, int ltType)
		{
			// Sets only the three key columns. AcceptChanges marks the entity as an existing
			// unchanged row, so the MarkAsDeleted and Save that follow act as a delete by that
			// key.
			TblLoggerProtocol entity = new TblLoggerProtocol();
			entity.CoCode = coCode;
			entity.LpCode = lpCode;
			entity.LtType = ltType;
			entity.AcceptChanges();   
			entity.MarkAsDeleted();   
			entity.Save();
		}
		
		/// <summary>
		/// Used to delete a row.
		/// </summary>
		public static void Delete(string coCode, string lpCode, int ltType, esSqlAccessType sqlAccessType)
		{
			// Same key-only delete, with the caller's access type passed through to Save.
			TblLoggerProtocol entity = new TblLoggerProtocol();
			entity.CoCode = coCode;
			entity.LpCode = lpCode;
			entity.LtType = ltType;
			entity.AcceptChanges();   
			entity.MarkAsDeleted();   
			entity.Save(sqlAccessType);
		}
		
		#region Parent Properties
		public TblCommand UpToTblCommandByCoCode
		{
			get
			{
				// Returns null whenever lazy loading is disabled, even if a parent was assigned or
				// loaded earlier.
				if(es.IsLazyLoadDisabled) return null;

				// Loads once, and only when CoCode is set. The new object is cached and returned
				// whether or not the query found a row.
				if(this._UpToTblCommandByCoCode == null && this.CoCode != null)
				{
					this._UpToTblCommandByCoCode = new TblCommand();
					this._UpToTblCommandByCoCode.es.Connection.Name = base.es.Connection.Name;
					this.SetPreSave("UpToTblCommandByCoCode", this._UpToTblCommandByCoCode);
					this._UpToTblCommandByCoCode.Query.Where(this._UpToTblCommandByCoCode.Query.CoCode == this.CoCode);
					this._UpToTblCommandByCoCode.Query.Load();
				}
				return this._UpToTblCommandByCoCode;
			}
			set
			{
				// The old pre-save registration is dropped first, so only the new parent, if any,
				// is saved ahead of this row.
				this.RemovePreSave("UpToTblCommandByCoCode");
				if(value == null)
				{
					// Clearing the parent also clears CoCode, which is part of this row's key.
					this.CoCode = null;
					this._UpToTblCommandByCoCode = null;
				}
				else
				{
					// CoCode is set before the cache because the CoCode setter clears
					// _UpToTblCommandByCoCode when the value changes. In the reverse order the new
					// parent would be wiped.
					this.CoCode = value.CoCode;
					this._UpToTblCommandByCoCode = value;
					this.SetPreSave("UpToTblCommandByCoCode", this._UpToTblCommandByCoCode);
				}
			}
		}
		
		public TblLoggerType UpToTblLoggerTypeByLtType
		{
			get
			{
				// Follows the same rules as UpToTblCommandByCoCode: null when lazy loading is off,
				// loaded once when LtType is set, and saved before this row.
				if(es.IsLazyLoadDisabled) return null;

				if(this._UpToTblLoggerTypeByLtType == null && this.LtType != null)
				{
					this._UpToTblLoggerTypeByLtType = new TblLoggerType();
					this._UpToTblLoggerTypeByLtType.es.Connection.Name = base.es.Connection.Name;
					this.SetPreSave("UpToTblLoggerTypeByLtType", this._UpToTblLoggerTypeByLtType);
					this._UpToTblLoggerTypeByLtType.Query.Where(this._UpToTblLoggerTypeByLtType.Query.LtType == this.LtType);
					this._UpToTblLoggerTypeByLtType.Query.Load();
				}
				return this._UpToTblLoggerTypeByLtType;
			}
			set
			{
				this.RemovePreSave("UpToTblLoggerTypeByLtType");
				if(value == null)
				{
					this.LtType = null;
					this._UpToTblLoggerTypeByLtType = null;
				}
				else
				{
					// Set before the cache, since the LtType setter clears
					// _UpToTblLoggerTypeByLtType on a change.
					this.LtType = value.LtType;
					this._UpToTblLoggerTypeByLtType = value;
					this.SetPreSave("UpToTblLoggerTypeByLtType", this._UpToTblLoggerTypeByLtType);
				}
			}
		}
		
		public TblProtocolData UpToTblProtocolDataByPdId
		{
			get
			{
				if(es.IsLazyLoadDisabled) return null;

				if(this._UpToTblProtocolDataByPdId == null && this.PdId != null)
				{
					this._UpToTblProtocolDataByPdId = new TblProtocolData();
					this._UpToTblProtocolDataByPdId.es.Connection.Name = base.es.Connection.Name;
					this.SetPreSave("UpToTblProtocolDataByPdId", this._UpToTblProtocolDataByPdId);
					this._UpToTblProtocolDataByPdId.Query.Where(this._UpToTblProtocolDataByPdId.Query.PdId == this.PdId);
					this._UpToTblProtocolDataByPdId.Query.Load();
				}
				return this._UpToTblProtocolDataByPdId;
			}
			set
			{
				this.RemovePreSave("UpToTblProtocolDataByPdId");
				if(value == null)
				{
					this.PdId = null;
					this._UpToTblProtocolDataByPdId = null;
				}
				else
				{
					// Set before the cache, since the PdId setter clears
					// _UpToTblProtocolDataByPdId on a change.
					this.PdId = value.PdId;
					this._UpToTblProtocolDataByPdId = value;
					this.SetPreSave("UpToTblProtocolDataByPdId", this._UpToTblProtocolDataByPdId);
				}
			}
		}
		
		public TblProtocolFrameType UpToTblProtocolFrameTypeByFtNumber
		{
			get
			{
				if(es.IsLazyLoadDisabled) return null;

				if(this._UpToTblProtocolFrameTypeByFtNumber == null && this.FtNumber != null)
				{
					this._UpToTblProtocolFrameTypeByFtNumber = new TblProtocolFrameType();
					this._UpToTblProtocolFrameTypeByFtNumber.es.Connection.Name = base.es.Connection.Name;
					this.SetPreSave("UpToTblProtocolFrameTypeByFtNumber", this._UpToTblProtocolFrameTypeByFtNumber);
					this._UpToTblProtocolFrameTypeByFtNumber.Query.Where(this._UpToTblProtocolFrameTypeByFtNumber.Query.FtNumber == this.FtNumber);
					this._UpToTblProtocolFrameTypeByFtNumber.Query.Load();
				}
				return this._UpToTblProtocolFrameTypeByFtNumber;
			}
			set
			{
				this.RemovePreSave("UpToTblProtocolFrameTypeByFtNumber");
				if(value == null)
				{
					this.FtNumber = null;
					this._UpToTblProtocolFrameTypeByFtNumber = null;
				}
				else
				{
					// Set before the cache, since the FtNumber setter clears
					// _UpToTblProtocolFrameTypeByFtNumber on a change.
					this.FtNumber = value.FtNumber;
					this._UpToTblProtocolFrameTypeByFtNumber = value;
					this.SetPreSave("UpToTblProtocolFrameTypeByFtNumber", this._UpToTblProtocolFrameTypeByFtNumber);
				}
			}
		}
		#endregion
		
		#region Foreign Key Pre Save
		protected override void ApplyPreSaveKeys()
		{
			// Skipped for rows being deleted. Of the four parents, only the protocol data's key is
			// copied here. For example, if that parent now holds PdId 12, this row's PdId becomes
			// 12 before it is written.
			if(!this.es.IsDeleted)
			{
				if(this._UpToTblProtocolDataByPdId != null)
				{
					this.PdId = this._UpToTblProtocolDataByPdId.PdId;
				}
			}
		}
		#endregion
		
	}
}
