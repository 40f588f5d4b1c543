using System;
using System.Collections;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Interfaces;
using EntitySpaces.Loader;
using Fennovik.Mobile.Data;
using Fennovik.Mobile.Data.DatabaseObjects;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	/// <summary>
	/// Base class for a Tbl_Logger row. It holds the typed column properties, their text forms, and
	/// the query that loads the row. The cached parent entities are held here so that the key
	/// setters can clear them.
	/// </summary>
	public abstract class esTblLogger : esEntity
	{		
		/// <summary>
		/// Cached parent row for DnNumber. The DnNumber setter clears it so that the next read
		/// reloads it.
		/// </summary>
		[CLSCompliant(false)]
		protected internal TblDiverNumber _UpToTblDiverNumberByDnNumber;
		/// <summary>
		/// Cached parent row for LtType. The LtType setter clears it so that the next read reloads
		/// it.
		/// </summary>
		[CLSCompliant(false)]
		protected internal TblLoggerType _UpToTblLoggerTypeByLtType;
	#region Consructors
		public esTblLogger()
		{
		}
		
		/// <summary>
		/// Loads a single row of entity data from the database using the 
		/// passed expression.
		/// </summary>
		/// <param name="lgId">System.Int32 primary key value.</param>
		/// <returns>
		///	Returns true upon successful completion, false if no row has this key; otherwise an exception is thrown.
		/// </returns>
		/// <remarks>
		///	Loads a single row of entity data from the database using the passed expression
		///	using the ExecuteReader method of the current esDataProvider. 
		///	Loading an entity does not cause the entity collection this entity 
		///	belongs to, if any, to be loaded.
		///<para>
		///	The DataID property is a shortcut to the primary key of the loaded  
		///	entity which is useful when performing deep save operations. 
		///</para>
		///<example>
		///[ C# ]<br></br>
		///EntityClass entity = new EntityClass()<br></br>
		///entity.LoadByPrimaryKey(1001);<br></br>
		///if(entity.IsLoaded) { }<br></br>
		///</example>
		/// </remarks>
		/// <exception cref="esDataProviderException">
		///	Thrown when the underlying data provider throws an Exception. Use the InnerException property
		///	for additional information from data provider.
		///	</exception>
		public virtual bool LoadByPrimaryKey(System.Int32 lgId)
		{
			// The connection's access type decides the path. Stored procedures are used only if
			// they already exist in the database.
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(lgId);
			else
				return LoadByPrimaryKeyStoredProcedure(lgId);
		}

		/// <summary>
		/// Loads a single row of entity data from the database using the 
		/// passed expression.
		/// </summary>
		/// <param name="sqlAccessType">An enum designating the access method to use, if DynamicSQL a SQL statement is sent to the database 
		/// otherwise a stored procedure is used. To use Stored Procedures, they must be pre-built.
		/// Expression is not supported for Stored Procedures</param>
		/// <param name="lgId">System.Int32 primary key value.</param>
		/// <returns>
		///	Returns true upon success, false if no row has this key; otherwise an exception is thrown.
		/// </returns>
		/// <remarks>
		///	Loads a single row of entity data from the database using the passed expression
		///	using the ExecuteReader method of the current esDataProvider. 
		///	Loading an entity does not cause the entity collection this entity 
		///	belongs to, if any, to be loaded.
		///	The DataID property is a shortcut to the primary key of the loaded  
		///	entity which is useful when performing deep save operations. 
		///</remarks>
		/// <exception cref="esDataProviderException">
		///	Thrown when the underlying data provider throws an Exception. Use the InnerException property
		///	for additional information from data provider.
		///	</exception>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Int32 lgId)
		{
			// The caller chooses the access path here, and the connection setting is ignored.
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(lgId);
			else
				return LoadByPrimaryKeyStoredProcedure(lgId);
		}

		/// <summary>
		/// Loads by a WHERE LG_ID = lgId query. Load returns false when no row matches.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Int32 lgId)
		{
			TblLoggerQuery query = new TblLoggerQuery();
			query.Where(query.LgId == lgId);
			return this.Load(query);
		}

		/// <summary>
		/// The parameter name "LgId" has to match the one the pre-built stored procedure expects.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Int32 lgId)
		{
			esParameters parms = new esParameters();
			parms.Add("LgId", lgId);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

	#endregion
		
		#region Properties
		
			
		/// <summary>
		/// Maps to Tbl_Logger.LG_ID
		/// </summary>
		virtual public System.Int32? LgId
		{
			get
			{
				return base.GetSystemInt32("LG_ID");
			}
			
			// SetSystemInt32 returns true only when the stored value changes. Setting the same
			// value again raises no event.
			set
			{
				if(base.SetSystemInt32("LG_ID", value))
				{
					OnPropertyChanged("LgId");
				}
			}
		}
		
			
		/// <summary>
		/// Maps to Tbl_Logger.LT_TYPE
		/// </summary>
		virtual public System.Int32? LtType
		{
			get
			{
				return base.GetSystemInt32("LT_TYPE");
			}
			
			// Changing the key makes the cached logger-type parent stale. The cache is dropped and
			// its change event is raised before the LtType event.
			set
			{
				if(base.SetSystemInt32("LT_TYPE", value))
				{
					this._UpToTblLoggerTypeByLtType = null;
					this.OnPropertyChanged("UpToTblLoggerTypeByLtType");
					OnPropertyChanged("LtType");
				}
			}
		}
		
			
		/// <summary>
		/// Maps to Tbl_Logger.LG_MAC_ADDRESS
		/// </summary>
		virtual public System.String LgMacAddress
		{
			get
			{
				return base.GetSystemString("LG_MAC_ADDRESS");
			}
			
			set
			{
				if(base.SetSystemString("LG_MAC_ADDRESS", value))
				{
					OnPropertyChanged("LgMacAddress");
				}
			}
		}
		
			
		/// <summary>
		/// Maps to Tbl_Logger.DN_NUMBER
		/// </summary>
		virtual public System.Int32? DnNumber
		{
			get
			{
				return base.GetSystemInt32("DN_NUMBER");
			}
			
			// Same as LtType: a new DnNumber drops the cached diver-number parent, so the parent
			// is loaded again for the new key.
			set
			{
				if(base.SetSystemInt32("DN_NUMBER", value))
				{
					this._UpToTblDiverNumberByDnNumber = null;
					this.OnPropertyChanged("UpToTblDiverNumberByDnNumber");
					OnPropertyChanged("DnNumber");
				}
			}
		}
		
			
		/// <summary>
		/// Maps to Tbl_Logger.LG_LOCATION_CODE
		/// </summary>
		virtual public System.String LgLocationCode
		{
			get
			{
				return base.GetSystemString("LG_LOCATION_CODE");
			}
			
			set
			{
				if(base.SetSystemString("LG_LOCATION_CODE", value))
				{
					OnPropertyChanged("LgLocationCode");
				}
			}
		}
		
			
		/// <summary>
		/// Maps to Tbl_Logger.LG_SERIAL_NUMBER
		/// </summary>
		virtual public System.String LgSerialNumber
		{
			get
			{
				return base.GetSystemString("LG_SERIAL_NUMBER");
			}
			
			set
			{
				if(base.SetSystemString("LG_SERIAL_NUMBER", value))
				{
					OnPropertyChanged("LgSerialNumber");
				}
			}
		}
		
			
		/// <summary>
		/// Maps to Tbl_Logger.LG_INSTRUMENT_NUMBER
		/// </summary>
		virtual public System.String LgInstrumentNumber
		{
			get
			{
				return base.GetSystemString("LG_INSTRUMENT_NUMBER");
			}
			
			set
			{
				if(base.SetSystemString("LG_INSTRUMENT_NUMBER", value))
				{
					OnPropertyChanged("LgInstrumentNumber");
				}
			}
		}
		
			
		/// <summary>
		/// Maps to Tbl_Logger.LG_STARTUP_TIME
		/// </summary>
		virtual public System.DateTime? LgStartupTime
		{
			get
			{
				return base.GetSystemDateTime("LG_STARTUP_TIME");
			}
			
			set
			{
				if(base.SetSystemDateTime("LG_STARTUP_TIME", value))
				{
					OnPropertyChanged("LgStartupTime");
				}
			}
		}
		
			
		/// <summary>
		/// Maps to Tbl_Logger.LG_LAST_PROCESS_TIME
		/// </summary>
		virtual public System.DateTime? LgLastProcessTime
		{
			get
			{
				return base.GetSystemDateTime("LG_LAST_PROCESS_TIME");
			}
			
			set
			{
				if(base.SetSystemDateTime("LG_LAST_PROCESS_TIME", value))
				{
					OnPropertyChanged("LgLastProcessTime");
				}
			}
		}
		
		#endregion

		#region String Properties

		/// <summary>
		/// Applies each entry in turn through SetProperty. An unknown key throws partway through,
		/// and the entries applied before it stay set.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		
		/// <summary>
		/// Strings and null go through the esStrings parsers. Other values are assigned only when
		/// their runtime type matches the column. A name that is not a mapped property but is a
		/// column is written raw. Any other name throws.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null also takes this branch, so null clears the column through the string
				// setter, which turns null into null.
				if (value == null || value is System.String)
				{
					// Use the strongly typed property
					switch (name)
					{						
						case "LgId": this.str().LgId = (string)value; break;							
						case "LtType": this.str().LtType = (string)value; break;							
						case "LgMacAddress": this.str().LgMacAddress = (string)value; break;							
						case "DnNumber": this.str().DnNumber = (string)value; break;							
						case "LgLocationCode": this.str().LgLocationCode = (string)value; break;							
						case "LgSerialNumber": this.str().LgSerialNumber = (string)value; break;							
						case "LgInstrumentNumber": this.str().LgInstrumentNumber = (string)value; break;							
						case "LgStartupTime": this.str().LgStartupTime = (string)value; break;							
						case "LgLastProcessTime": this.str().LgLastProcessTime = (string)value; break;
					}
				}
				else
				{	
					switch (name)
					{						
						// A value of another type, such as a long, leaves the column unchanged.
						// The change event is raised anyway.
						case "LgId":
							if (value == null || value is System.Int32)
								this.LgId = (System.Int32?)value;
							OnPropertyChanged("LgId");
							break;						
						case "LtType":
							if (value == null || value is System.Int32)
								this.LtType = (System.Int32?)value;
							OnPropertyChanged("LtType");
							break;						
						case "DnNumber":
							if (value == null || value is System.Int32)
								this.DnNumber = (System.Int32?)value;
							OnPropertyChanged("DnNumber");
							break;						
						case "LgStartupTime":
							if (value == null || value is System.DateTime)
								this.LgStartupTime = (System.DateTime?)value;
							OnPropertyChanged("LgStartupTime");
							break;						
						case "LgLastProcessTime":
							if (value == null || value is System.DateTime)
								this.LgLastProcessTime = (System.DateTime?)value;
							OnPropertyChanged("LgLastProcessTime");
							break;
					}
				}
			}
			else if (this.ContainsColumn(name))
			{
				this.SetColumn(name, value);
			}	
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}

		/// <summary>
		/// Created on first use and reused after that. It is marked NonSerialized, so after
		/// deserialization it is built again on demand.
		/// </summary>
		public esStrings str()
		{
			if (esstrings == null)
			{
				esstrings = new esStrings(this);
			}
			return esstrings;
		}

		[NonSerialized] private esStrings esstrings;

		/// <summary>
		/// Text view of the columns. Null reads as the empty string, and both null and "" write
		/// null. For example, "" makes LgId null and "42" sets it to 42.
		/// </summary>
		public sealed class esStrings
		{
			public esStrings(esTblLogger entity)
			{
				this.entity = entity;
			}
			
			public System.String LgId
			{
				get
				{
					System.Int32? data = entity.LgId;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToInt32 uses the current culture. Non-numeric text throws
					// FormatException, and anything outside the Int32 range throws
					// OverflowException.
					if(value == null || value.Length == 0)
						entity.LgId = null;
					else
						entity.LgId = Convert.ToInt32(value);
				}
			}
			
			public System.String LtType
			{
				get
				{
					System.Int32? data = entity.LtType;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.LtType = null;
					else
						entity.LtType = Convert.ToInt32(value);
				}
			}
			
			public System.String LgMacAddress
			{
				get
				{
					System.String data = entity.LgMacAddress;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.LgMacAddress = null;
					else
						entity.LgMacAddress = Convert.ToString(value);
				}
			}
			
			public System.String DnNumber
			{
				get
				{
					System.Int32? data = entity.DnNumber;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.DnNumber = null;
					else
						entity.DnNumber = Convert.ToInt32(value);
				}
			}
			
			public System.String LgLocationCode
			{
				get
				{
					System.String data = entity.LgLocationCode;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.LgLocationCode = null;
					else
						entity.LgLocationCode = Convert.ToString(value);
				}
			}
			
			public System.String LgSerialNumber
			{
				get
				{
					System.String data = entity.LgSerialNumber;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.LgSerialNumber = null;
					else
						entity.LgSerialNumber = Convert.ToString(value);
				}
			}
			
			public System.String LgInstrumentNumber
			{
				get
				{
					System.String data = entity.LgInstrumentNumber;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.LgInstrumentNumber = null;
					else
						entity.LgInstrumentNumber = Convert.ToString(value);
				}
			}
			
			public System.String LgStartupTime
			{
				get
				{
					System.DateTime? data = entity.LgStartupTime;
					// Convert.ToString formats with the current culture. A value written here may
					// fail to parse back on a machine with a different culture.
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				// Convert.ToDateTime parses with the current culture and throws FormatException on
				// text it cannot read.
				set
				{
					if(value == null || value.Length == 0)
						entity.LgStartupTime = null;
					else
						entity.LgStartupTime = Convert.ToDateTime(value);
				}
			}
			
			public System.String LgLastProcessTime
			{
				get
				{
					System.DateTime? data = entity.LgLastProcessTime;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.LgLastProcessTime = null;
					else
						entity.LgLastProcessTime = Convert.ToDateTime(value);
				}
			}
			

			private esTblLogger entity;
		}
		#endregion

		#region IEsEntity attributes

		protected override IMetadata Meta
		{
			get 
			{
				return TblLoggerMetadata.Meta();
			}
		}

		#endregion

		#region Dynamic Query

		/// <summary>
		/// Created on first access and bound to this entity's connection. Later reads return the
		/// same query, so any Where clauses added to it build up.
		/// </summary>
		public TblLoggerQuery Query
		{
			get
			{
				if (query == null)
				{
					query = new TblLoggerQuery();
					this.InitQuery(query);
				}
				return query;
			}
		}

		/// <summary>
		/// Replaces the stored query with the caller's query. Query then returns this one, so later
		/// reads see its conditions.
		/// </summary>
		public bool Load(TblLoggerQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		/// <summary>
		/// Routes load results back into this entity. A connection is attached only when the query
		/// has none, so a connection the caller set is kept.
		/// </summary>
		protected void InitQuery(TblLoggerQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			if (!query.es2.HasConnection)
			{
				query.es2.Connection = ((IEntity)this).Connection;
			}
		}

		#endregion
		
		private TblLoggerQuery query;
	}
}
