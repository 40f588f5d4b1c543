using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Fennovik.Mobile.Data.DatabaseObjects;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	/// <summary>
	/// Concrete log entry entity used by collections and the static delete helpers.
	/// </summary>
	public class TblLogging : esTblLogging
	{
		#region Custom Property Hookups

		/// <summary>
		/// Used internally by the framework for databinding.
		/// </summary>
		/// <exclude></exclude>
		protected override esEntityDebuggerView[] Debug
		{
			get
			{
				return base.Debug;
			}
		}

		#endregion

		#region Static Quick Access Methods

		static public void Delete(int logId)
		{
			// A throwaway entity carries only the key; nothing is read from the database first.
			TblLogging entity = new TblLogging();
			entity.LogId = logId;
			// Marks the key as unchanged so the entity counts as existing and MarkAsDeleted gives
			// a delete rather than an insert.
			entity.AcceptChanges();
			entity.MarkAsDeleted();
			entity.Save();
		}

		static public void Delete(int logId, esSqlAccessType sqlAccessType)
		{
			// Same as above, with the access type chosen by the caller for the save.
			TblLogging entity = new TblLogging();
			entity.LogId = logId;
			entity.AcceptChanges();
			entity.MarkAsDeleted();
			entity.Save(sqlAccessType);
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="TblLogging"/> class.
		/// </summary>
		public TblLogging()
		{		
		}
		#endregion
		
		#region Implementation of ICloneable

		/// <summary>
		/// Create a new instance of <see cref="TblLogging"/>
		/// based on this instance of <see cref="TblLogging"/>.
		/// </summary>
		/// <returns>A new instance of <see cref="TblLogging"/>.</returns>
		/// <exclude></exclude>
		public override esEntity CreateInstance()
		{
			return new TblLogging();
		}
		#endregion
	}
}
