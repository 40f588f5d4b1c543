/*
 * Holds the column-level logic for a TBL_LOGGER_PROTOCOL row: typed properties for each column,
 * loading by the three-part key, and string-based setters. Changing a foreign key column through
 * its property drops the matching cached parent, so the next read of that parent reloads it.
 * SetProperty routes values by property name and sends strings through esStrings for conversion.
 * The entity keeps one query object, created on demand or replaced by Load, and InitQuery wires
 * each such query to fill this entity and share its connection.
 */
using System;
using System.Collections;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	public abstract class esTblLoggerProtocol : esEntity
	{
		/// <summary>
		/// Cached parent rows used by the parent properties in TblLoggerProtocol. Each one is
		/// cleared when its foreign key column changes.
		/// </summary>
		[CLSCompliant(false)]
		internal protected TblCommand _UpToTblCommandByCoCode;
		[CLSCompliant(false)]
		internal protected TblLoggerType _UpToTblLoggerTypeByLtType;
		[CLSCompliant(false)]
		internal protected TblProtocolData _UpToTblProtocolDataByPdId;
		[CLSCompliant(false)]
		internal protected TblProtocolFrameType _UpToTblProtocolFrameTypeByFtNumber;

		public esTblLoggerProtocol()
		{

		}
		
		public virtual bool LoadByPrimaryKey(System.String coCode, System.String lpCode, System.Int32 ltType)
		{
			// Chooses dynamic SQL or the load-by-key stored procedure according to the
			// connection's access type. The overload below takes the access type from the caller
			// instead.
			if(this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(coCode, lpCode, ltType);
			else
				return LoadByPrimaryKeyStoredProcedure(coCode, lpCode, ltType);
		}
		
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.String coCode, System.String lpCode, System.Int32 ltType)
		{
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(coCode, lpCode, ltType);
			else
				return LoadByPrimaryKeyStoredProcedure(coCode, lpCode, ltType);
		}

		private bool LoadByPrimaryKeyDynamic(System.String coCode, System.String lpCode, System.Int32 ltType)
		{
			TblLoggerProtocolQuery query = new TblLoggerProtocolQuery();
			
			// All three conditions must match, so a full key loads at most one row.
			query.Where(query.CoCode == coCode, query.LpCode == lpCode, query.LtType == ltType);
			
			return Load(query);
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.String coCode, System.String lpCode, System.Int32 ltType)
		{
			// Parameters are passed by name to the procedure given by es.spLoadByPrimaryKey.
			esParameters parms = new esParameters();
			parms.Add("CoCode",coCode);
			parms.Add("LpCode",lpCode);
			parms.Add("LtType",ltType);
			return Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		
		#region Properties
		
		public virtual System.Int32? FtNumber
		{
			get
			{
				return base.GetSystemInt32(TblLoggerProtocolMetadata.ColumnNames.FtNumber);
			}
			
			set
			{
				// Runs only when SetSystemInt32 reports a change. It drops the cached frame type
				// and raises change events for both the parent property and FtNumber.
				if(base.SetSystemInt32(TblLoggerProtocolMetadata.ColumnNames.FtNumber, value))
				{
					this._UpToTblProtocolFrameTypeByFtNumber = null;
					this.OnPropertyChanged("UpToTblProtocolFrameTypeByFtNumber");
					this.OnPropertyChanged(TblLoggerProtocolMetadata.PropertyNames.FtNumber);
				}
			}
		}		
		
		public virtual System.String CoCode
		{
			get
			{
				return base.GetSystemString(TblLoggerProtocolMetadata.ColumnNames.CoCode);
			}
			
			set
			{
				// On a change, the cached command is dropped so UpToTblCommandByCoCode reloads
				// with the new code.
				if(base.SetSystemString(TblLoggerProtocolMetadata.ColumnNames.CoCode, value))
				{
					this._UpToTblCommandByCoCode = null;
					this.OnPropertyChanged("UpToTblCommandByCoCode");
					this.OnPropertyChanged(TblLoggerProtocolMetadata.PropertyNames.CoCode);
				}
			}
		}		
		
		public virtual System.Int32? LtType
		{
			get
			{
				return base.GetSystemInt32(TblLoggerProtocolMetadata.ColumnNames.LtType);
			}
			
			set
			{
				if(base.SetSystemInt32(TblLoggerProtocolMetadata.ColumnNames.LtType, value))
				{
					this._UpToTblLoggerTypeByLtType = null;
					this.OnPropertyChanged("UpToTblLoggerTypeByLtType");
					this.OnPropertyChanged(TblLoggerProtocolMetadata.PropertyNames.LtType);
				}
			}
		}		
		
		public virtual System.String LpCode
		{
			get
			{
				return base.GetSystemString(TblLoggerProtocolMetadata.ColumnNames.LpCode);
			}
			
			set
			{
				// LpCode has no parent, so only its own change event is raised.
				if(base.SetSystemString(TblLoggerProtocolMetadata.ColumnNames.LpCode, value))
				{
					this.OnPropertyChanged(TblLoggerProtocolMetadata.PropertyNames.LpCode);
				}
			}
		}		
		
		public virtual System.Int32? LpNumberOfData
		{
			get
			{
				return base.GetSystemInt32(TblLoggerProtocolMetadata.ColumnNames.LpNumberOfData);
			}
			
			set
			{
				if(base.SetSystemInt32(TblLoggerProtocolMetadata.ColumnNames.LpNumberOfData, value))
				{
					this.OnPropertyChanged(TblLoggerProtocolMetadata.PropertyNames.LpNumberOfData);
				}
			}
		}		
		
		public virtual System.Int32? PdId
		{
			get
			{
				return base.GetSystemInt32(TblLoggerProtocolMetadata.ColumnNames.PdId);
			}
			
			set
			{
				if(base.SetSystemInt32(TblLoggerProtocolMetadata.ColumnNames.PdId, value))
				{
					this._UpToTblProtocolDataByPdId = null;
					this.OnPropertyChanged("UpToTblProtocolDataByPdId");
					this.OnPropertyChanged(TblLoggerProtocolMetadata.PropertyNames.PdId);
				}
			}
		}		
		
		public virtual System.String LpMessage
		{
			get
			{
				return base.GetSystemString(TblLoggerProtocolMetadata.ColumnNames.LpMessage);
			}
			
			set
			{
				if(base.SetSystemString(TblLoggerProtocolMetadata.ColumnNames.LpMessage, value))
				{
					this.OnPropertyChanged(TblLoggerProtocolMetadata.PropertyNames.LpMessage);
				}
			}
		}
		#endregion
		
		#region String Properties

		public override void SetProperties(IDictionary values)
		{
			// Applies each dictionary key in turn through SetProperty. An unknown name throws
			// partway through, and values set before it stay set.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// Matches by property name, such as FtNumber, not by column name such as FT_NUMBER.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string values go through the esStrings converters. For FtNumber, "42"
				// becomes 42, an empty string or null becomes null, and text that is not a number
				// makes Convert.ToInt32 throw FormatException.
				if (value == null || value is System.String)
				{
					// Use the strongly typed property
					switch (name)
					{
						
					case "FtNumber":				
					
						this.str().FtNumber = (string)value;
						break;
							
					
						
					case "CoCode":				
					
						this.str().CoCode = (string)value;
						break;
							
					
						
					case "LtType":				
					
						this.str().LtType = (string)value;
						break;
							
					
						
					case "LpCode":				
					
						this.str().LpCode = (string)value;
						break;
							
					
						
					case "LpNumberOfData":				
					
						this.str().LpNumberOfData = (string)value;
						break;
							
					
						
					case "PdId":				
					
						this.str().PdId = (string)value;
						break;
							
					
						
					case "LpMessage":				
					
						this.str().LpMessage = (string)value;
						break;
						
						default:
							break;
					}
				}
				else
				{
					// Non-string values are assigned only when they are Int32. The named change
					// event is raised after that check.
					switch (name)
					{
						
					case "FtNumber":
						
						if (value == null || value is System.Int32)
							this.FtNumber = (System.Int32?)value;
						this.OnPropertyChanged("FtNumber");
						break;
						
					case "LtType":
						
						if (value == null || value is System.Int32)
							this.LtType = (System.Int32?)value;
						this.OnPropertyChanged("LtType");
						break;
						
					case "LpNumberOfData":
						
						if (value == null || value is System.Int32)
							this.LpNumberOfData = (System.Int32?)value;
						this.OnPropertyChanged("LpNumberOfData");
						break;
						
					case "PdId":
						
						if (value == null || value is System.Int32)
							this.PdId = (System.Int32?)value;
						this.OnPropertyChanged("PdId");
						break;
						
						default:
							break;
					}
				}
			}
			else if (this.ContainsColumn(name))
			{
				// A name with no matching property but with a column of that name is written
				// straight to the column.
				this.SetColumn(name, value);
			}
			else
			{
				// Any other name is rejected.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		public esStrings str()
		{
			// Created on first use. The field is not serialized, so a deserialized entity builds a
			// new wrapper here.
			if (esstrings == null)
			{
				esstrings = new esStrings(this);
			}
			
			return esstrings;
		}
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId="string")]
		public sealed class esStrings
		{
			public esStrings(esTblLoggerProtocol entity)
			{
				// Each property reads and writes the wrapped entity's typed property, so that
				// property's change handling still runs.
				this.entity = entity;
			}
			public System.String FtNumber
			{
				get
				{
					System.Int32? data = entity.FtNumber;
					// Null reads as an empty string. For example, FtNumber 7 reads as "7".
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Null or empty text clears the column. Any other text is parsed by
					// Convert.ToInt32.
					if(value == null || value.Length == 0)
						entity.FtNumber = null;
					else
						entity.FtNumber = Convert.ToInt32(value);
				}
			}
			public System.String CoCode
			{
				get
				{
					System.String data = entity.CoCode;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// String columns treat an empty string like null, so "" is stored as null.
					if(value == null || value.Length == 0)
						entity.CoCode = null;
					else
						entity.CoCode = Convert.ToString(value);
				}
			}
			public System.String LtType
			{
				get
				{
					System.Int32? data = entity.LtType;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.LtType = null;
					else
						entity.LtType = Convert.ToInt32(value);
				}
			}
			public System.String LpCode
			{
				get
				{
					System.String data = entity.LpCode;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.LpCode = null;
					else
						entity.LpCode = Convert.ToString(value);
				}
			}
			public System.String LpNumberOfData
			{
				get
				{
					System.Int32? data = entity.LpNumberOfData;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.LpNumberOfData = null;
					else
						entity.LpNumberOfData = Convert.ToInt32(value);
				}
			}
			public System.String PdId
			{
				get
				{
					System.Int32? data = entity.PdId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.PdId = null;
					else
						entity.PdId = Convert.ToInt32(value);
				}
			}
			public System.String LpMessage
			{
				get
				{
					System.String data = entity.LpMessage;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.LpMessage = null;
					else
						entity.LpMessage = Convert.ToString(value);
				}
			}			
			private esTblLoggerProtocol entity;
		}
		#endregion
		
		#region Query Logic
		protected void InitQuery(TblLoggerProtocolQuery query)
		{
			// Loaded rows reach this entity through OnQueryLoaded. A query that already has a
			// connection keeps it; any other query takes the entity's connection.
			query.OnLoadDelegate = this.OnQueryLoaded;
			
			if (!query.es2.HasConnection)
			{
				query.es2.Connection = ((IEntity)this).Connection;
			}
		}
		#endregion
		
		[NonSerialized]
		private esTblLoggerProtocol.esStrings esstrings;
		
		override protected IMetadata Meta
		{
			get
			{
				return TblLoggerProtocolMetadata.Meta();
			}
		}
		
		public TblLoggerProtocolQuery Query
		{
			get
			{
				// Created on first read and reused afterwards, so conditions added through Query
				// accumulate until Load replaces the query.
				if (this.query == null)
				{
					this.query = new TblLoggerProtocolQuery();
					this.InitQuery(this.query);
				}
				
				return this.query;
			}
		}
		
		public bool Load(TblLoggerProtocolQuery query)
		{
			// The given query replaces the stored one, and Query returns it from then on. The
			// result is whatever that query's Load returns.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		private TblLoggerProtocolQuery query;
	}
}
