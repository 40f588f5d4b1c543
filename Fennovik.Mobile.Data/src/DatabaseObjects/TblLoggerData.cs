/*
 * Maps one logger-data row, keyed by block number and logger id together, onto an EntitySpaces
 * entity whose nullable properties read and write named columns. LoadByPrimaryKey picks a dynamic
 * query or a stored procedure. The dynamic path hands its query to Load, which ties it to this
 * entity's connection and load callback before running it. The str() facade converts text to and
 * from the typed columns, and SetProperty sends dictionary-style input through either that facade
 * or the typed setters. The parent TblLogger is cached in one field, loaded lazily by LgId,
 * cleared when LgId changes, and its key is copied back into LgId before a save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	public abstract class esTblLoggerData : esEntity
	{		
		/// <summary>
		/// Cached parent logger matched on LgId. It stays null until UpToTblLoggerByLgId is first
		/// read or set, and the LgId setter resets it when the value changes, so a parent for an
		/// older id is not kept.
		/// </summary>
		[CLSCompliant(false)]
		protected internal TblLogger _UpToTblLoggerByLgId;

		/// <summary>
		/// Created on the first str() call and reused afterwards; NonSerialized keeps it out of the
		/// entity's serialized state.
		/// </summary>
		[NonSerialized]
		private esTblLoggerData.esStrings esstrings = null;

		/// <summary>
		/// Query currently bound to this entity: either built lazily by the Query getter or
		/// replaced by Load. Both paths run InitQuery on it.
		/// </summary>
		TblLoggerDataQuery query;
		public esTblLoggerData()
		{
		}
		
		/// <summary>
		/// Takes the access type from the entity's connection. DynamicSQL builds a WHERE on both
		/// key columns; any other value calls the stored procedure named by es.spLoadByPrimaryKey.
		/// The bool returned is whatever the underlying load reports.
		/// </summary>
		public virtual bool LoadByPrimaryKey(int ldBlockNumber, int lgId)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(ldBlockNumber, lgId);
			else
				return LoadByPrimaryKeyStoredProcedure(ldBlockNumber, lgId);
		}

		/// <summary>
		/// Same choice as the other overload, but the caller's access type overrides the
		/// connection's setting for this one call.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, int ldBlockNumber, int lgId)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(ldBlockNumber, lgId);
			else
				return LoadByPrimaryKeyStoredProcedure(ldBlockNumber, lgId);
		}

		private bool LoadByPrimaryKeyDynamic(int ldBlockNumber, int lgId)
		{
			TblLoggerDataQuery query = new TblLoggerDataQuery();
			// Both key conditions go into one Where call, so for key (3, 7) the filter is
			// LdBlockNumber == 3 together with LgId == 7.
			query.Where(query.LdBlockNumber == ldBlockNumber, query.LgId == lgId);
			
			// Load keeps this query as the entity's current query, so later reads of Query return
			// this filtered query rather than building a new one.
			return Load(query);
		}

		private bool LoadByPrimaryKeyStoredProcedure(int ldBlockNumber, int lgId)
		{
            esParameters parms = new esParameters();
			// These parameter names are passed to the stored procedure as written, so they have to
			// match its parameter names.
			parms.Add("LdBlockNumber",ldBlockNumber);
			parms.Add("LgId",lgId);

			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);			
		}

		#region Properties
	
		public virtual System.Nullable<System.Int32> LgId
		{
			get
			{
				return base.GetSystemInt32(TblLoggerDataMetadata.ColumnNames.LgId); 
			}
			
			set
			{
				// Side effects run only when SetSystemInt32 returns true. The cached parent is
				// dropped so the next read reloads it for the new id, and listeners are told about
				// both the navigation property and LgId.
				if(base.SetSystemInt32(TblLoggerDataMetadata.ColumnNames.LgId, value))
				{
					this._UpToTblLoggerByLgId = null;
					this.OnPropertyChanged("UpToTblLoggerByLgId");
					this.OnPropertyChanged(TblLoggerDataMetadata.PropertyNames.LgId);
				}
			}
		}
		
		public virtual System.Nullable<System.Int32> LdBlockNumber
		{
			get
			{
				return base.GetSystemInt32(TblLoggerDataMetadata.ColumnNames.LdBlockNumber); 
			}
			
			set
			{
				if(base.SetSystemInt32(TblLoggerDataMetadata.ColumnNames.LdBlockNumber, value))
				{
					this.OnPropertyChanged(TblLoggerDataMetadata.PropertyNames.LdBlockNumber);
				}
			}
		}
		
		public virtual System.Nullable<System.DateTime> LdDateRead
		{
			get
			{
				return base.GetSystemDateTime(TblLoggerDataMetadata.ColumnNames.LdDateRead); 
			}
			
			set
			{
				if(base.SetSystemDateTime(TblLoggerDataMetadata.ColumnNames.LdDateRead, value))
				{
					this.OnPropertyChanged(TblLoggerDataMetadata.PropertyNames.LdDateRead);
				}
			}
		}
		
		/// <summary>
		/// Untyped column, so it has no counterpart in esStrings and no string case in SetProperty.
		/// </summary>
		public virtual System.Object LdDataBlock
		{
			get
			{
				return base.GetSystemObject(TblLoggerDataMetadata.ColumnNames.LdDataBlock); 
			}
			
			set
			{
				if(base.SetSystemObject(TblLoggerDataMetadata.ColumnNames.LdDataBlock, value))
				{
					this.OnPropertyChanged(TblLoggerDataMetadata.PropertyNames.LdDataBlock);
				}
			}
		}
		
		public virtual System.Nullable<System.Boolean> LdCompleteRead
		{
			get
			{
				return base.GetSystemBoolean(TblLoggerDataMetadata.ColumnNames.LdCompleteRead); 
			}
			
			set
			{
				if(base.SetSystemBoolean(TblLoggerDataMetadata.ColumnNames.LdCompleteRead, value))
				{
					this.OnPropertyChanged(TblLoggerDataMetadata.PropertyNames.LdCompleteRead);
				}
			}
		}
		
		
		#endregion

		#region String Properties

		/// <summary>
		/// Applies keys in the dictionary's enumeration order. A key that cannot be resolved throws
		/// at that point, and the keys already applied stay set.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Resolves the name first against property metadata, then as a raw column name through
		/// SetColumn, and throws if neither matches. Null and string values are routed to esStrings
		/// so text such as "42" gets parsed; any other value is assigned directly when its runtime
		/// type fits.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);

			if (col != null)
			{
				if (value == null || value is System.String)
				{
					// Use the strongly typed property
					switch (name)
					{
						case "LgId": this.str().LgId = (string)value; break;						
						case "LdBlockNumber": this.str().LdBlockNumber = (string)value; break;						
						case "LdDateRead": this.str().LdDateRead = (string)value; break;						
						case "LdCompleteRead": this.str().LdCompleteRead = (string)value; break;							
					}
				}
				else
				{	
					// Use the strongly typed property
					switch (name)
					{
						// Assigns only when value is a boxed Int32, so a long such as 5L is not
						// converted; the change notification is raised either way.
						case "LgId":
						
							if (value == null || value is System.Int32)
								this.LgId = (System.Nullable<System.Int32>)value;
							this.OnPropertyChanged(TblLoggerDataMetadata.PropertyNames.LgId);
							break;						
						case "LdBlockNumber":
						
							if (value == null || value is System.Int32)
								this.LdBlockNumber = (System.Nullable<System.Int32>)value;
							this.OnPropertyChanged(TblLoggerDataMetadata.PropertyNames.LdBlockNumber);
							break;						
						case "LdDateRead":
						
							if (value == null || value is System.DateTime)
								this.LdDateRead = (System.Nullable<System.DateTime>)value;
							this.OnPropertyChanged(TblLoggerDataMetadata.PropertyNames.LdDateRead);
							break;						
						case "LdDataBlock":
						
							if (value == null || value is System.Object)
								this.LdDataBlock = value;
							this.OnPropertyChanged(TblLoggerDataMetadata.PropertyNames.LdDataBlock);
							break;						
						case "LdCompleteRead":
						
							if (value == null || value is System.Boolean)
								this.LdCompleteRead = (System.Nullable<System.Boolean>)value;
							this.OnPropertyChanged(TblLoggerDataMetadata.PropertyNames.LdCompleteRead);
							break;						
						default:
					    	break;
					}
				}
			}
			else if (this.ContainsColumn(name))
			{
				// Covers names that have no property mapping but exist as columns; the value is
				// written without type conversion.
				this.SetColumn(name, value);
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		public esStrings str()
		{
			if (esstrings == null)
			{
				esstrings = new esStrings(this);
			}
			return esstrings;
		}

		/// <summary>
		/// Text view over one entity. Null and "" both clear the column, a null column reads back
		/// as "", and parsing uses System.Convert with the current culture.
		/// </summary>
		public sealed class esStrings
		{		
			public esStrings(esTblLoggerData entity)
			{
				this.entity = entity;
			}
			
			public System.String LgId
			{
				get
				{
					System.Nullable<System.Int32> data = entity.LgId;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// "12" stores 12 and "" stores null. Text that is not a number makes
					// Convert.ToInt32 throw FormatException before the entity changes.
					if(value == null || value.Length == 0) entity.LgId = null;
					else entity.LgId = System.Convert.ToInt32(value);
				}
			}
				
			public System.String LdBlockNumber
			{
				get
				{
					System.Nullable<System.Int32> data = entity.LdBlockNumber;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) entity.LdBlockNumber = null;
					else entity.LdBlockNumber = System.Convert.ToInt32(value);
				}
			}
				
			public System.String LdDateRead
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.LdDateRead;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToDateTime parses with the current culture, so the same text can
					// give different dates on machines with different regional settings.
					if(value == null || value.Length == 0) entity.LdDateRead = null;
					else entity.LdDateRead = System.Convert.ToDateTime(value);
				}
			}
				
			public System.String LdCompleteRead
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.LdCompleteRead;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToBoolean accepts "True" or "False" in any case; text such as "1"
					// throws FormatException.
					if(value == null || value.Length == 0) entity.LdCompleteRead = null;
					else entity.LdCompleteRead = System.Convert.ToBoolean(value);
				}
			}
			

			private esTblLoggerData entity;
		}
		#endregion
		
		#region Query Logic
		protected override IMetadata Meta
		{
			get
			{
				return TblLoggerDataMetadata.Meta();
			}
		}	
		
		/// <summary>
		/// Creates the query on first access and runs InitQuery once; later reads return the same
		/// object, including one installed by Load.
		/// </summary>
		public TblLoggerDataQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new TblLoggerDataQuery();
					InitQuery(this.query);
				}
				return this.query;
			}
		}
		
		/// <summary>
		/// Replaces the current query, wires it, then runs it through the Query getter, which
		/// returns this same object because the field is now set.
		/// </summary>
		public bool Load(TblLoggerDataQuery query)
		{
			this.query = query;	
			InitQuery(this.query);
			return this.Query.Load();
		}
				
		/// <summary>
		/// OnLoadDelegate routes loaded rows back into this entity. The entity's connection is
		/// copied only when the query has none, so a query that already has its own connection
		/// keeps it.
		/// </summary>
		protected void InitQuery(TblLoggerDataQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;

			if (!query.es2.HasConnection)
			{
				query.es2.Connection = ((IEntity)this).Connection;
			}
		}
		#endregion
		
		#region Query Properties
		#endregion
		
	}

	public class TblLoggerData : esTblLoggerData
	{
		#region Default Constructor
		public TblLoggerData()
		{	
		}
		#endregion

		protected override esEntityDebuggerView[] Debug
		{
			get { return base.Debug; }
		}

		public override esEntity CreateInstance()
		{
			return new TblLoggerData();
		}

		#region Static Quick Access Methods
		
		/// <summary>
		/// Deletes by key without reading the row first. AcceptChanges makes the entity with the
		/// assigned keys count as an existing, unchanged row, so MarkAsDeleted followed by Save
		/// issues a delete; without it the key assignments would leave the entity in a new-row
		/// state.
		/// </summary>
		public static void Delete(System.Int32 ldBlockNumber, System.Int32 lgId)
		{
			TblLoggerData entity = new TblLoggerData();
			entity.LdBlockNumber = ldBlockNumber;
			entity.LgId = lgId;
			entity.AcceptChanges();
			entity.MarkAsDeleted();
			entity.Save();
		}
		
		/// <summary>
		/// Same delete-by-key sequence, with the SQL access type chosen by the caller.
		/// </summary>
		public static void Delete(System.Int32 ldBlockNumber, System.Int32 lgId, esSqlAccessType sqlAccessType)
		{
			TblLoggerData entity = new TblLoggerData();
			entity.LdBlockNumber = ldBlockNumber;
			entity.LgId = lgId;
			entity.AcceptChanges();
			entity.MarkAsDeleted();
			entity.Save(sqlAccessType);
		}


		#endregion
				
		#region Parent Data Source Repository Properties
		
        /// <summary>
        /// When lazy loading is disabled this returns null, even if a parent is already cached.
        /// Otherwise the parent is loaded once for a non-null LgId and registered for pre-save;
        /// while LgId is null the field stays null.
        /// </summary>
        public TblLogger UpToTblLoggerByLgId
        {
            get
            {
				if (this.es.IsLazyLoadDisabled) return null;
				
                if(this._UpToTblLoggerByLgId == null && LgId != null)
                {
                    this._UpToTblLoggerByLgId = new TblLogger();
					// Copies the connection name so the parent loads from the same database as
					// this row.
					this._UpToTblLoggerByLgId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPreSave("UpToTblLoggerByLgId", this._UpToTblLoggerByLgId);
					this._UpToTblLoggerByLgId.Query.Where(this._UpToTblLoggerByLgId.Query.LgId == this.LgId);
                    // The result of Load is not checked, so when no logger row matches, the new
                    // empty TblLogger is still cached and returned.
                    this._UpToTblLoggerByLgId.Query.Load();
                }

                return this._UpToTblLoggerByLgId;
            }
            
            set
            {
                // Any earlier registration is removed first so a replaced parent is not saved with
                // this row.
                this.RemovePreSave("UpToTblLoggerByLgId");
				

				if(value == null)
				{
					this.LgId = null;
					this._UpToTblLoggerByLgId = null;
				}
				else
				{
					// LgId is set before the field because the LgId setter clears the cached
					// parent when the value changes; in the reverse order the new parent would be
					// wiped.
					this.LgId = value.LgId;
					this._UpToTblLoggerByLgId = value;
					this.SetPreSave("UpToTblLoggerByLgId", this._UpToTblLoggerByLgId);
				}
            }
        }
        
		#endregion
		
		#region Apply Methods 
				
		/// <summary>
		/// Before this row is saved, copies the parent's current LgId, which can differ from the
		/// value taken when the parent was attached. This is skipped for deletes.
		/// </summary>
		override protected void ApplyPreSaveKeys()
		{
			if(!this.es.IsDeleted && this._UpToTblLoggerByLgId != null)
			{
				this.LgId = this._UpToTblLoggerByLgId.LgId;
			}
		}

		#endregion		
	}
}
