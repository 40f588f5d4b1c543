using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;
using Fennovik.Mobile.Data.DatabaseObjects;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	/// <summary>
	/// Base entity for one log entry row; TblLogging derives from this.
	/// </summary>
	public abstract class esTblLogging : esEntity
	{
		[NonSerialized]
		private esStrings esstrings;

		private TblLoggingQuery query;

		/// <summary>
		/// Initializes a new instance of the <see cref="esTblLogging"/> class.
		/// </summary>
		public esTblLogging()
		{
		}

		/// <summary>
		/// Loads an instance of <see cref="TblLogging"/>.
		/// </summary>
		/// <param name="logId">Primary Key Property.</param>
		/// <returns>Returns true on success, false on failure.</returns>
		public virtual bool LoadByPrimaryKey(int logId)
		{
			// Any access type other than DynamicSQL uses the stored procedure path.
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(logId);
			else
				return LoadByPrimaryKeyStoredProcedure(logId);
		}

		/// <summary>
		/// Loads an instance of <see cref="TblLogging"/>.
		/// </summary>
		/// <param name="sqlAccessType">
		/// 	Overrides the sql access type provided from <see cref="esDataProvider.SqlAccessType"/>.
		/// </param>
		/// <param name="logId">Primary Key Property.</param>
		/// <returns>Returns true on success, false on failure.</returns>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, int logId)
		{
			// The caller's access type overrides the connection setting for this call only.
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(logId);
			else
				return LoadByPrimaryKeyStoredProcedure(logId);
		}

		/// <summary>
		/// Loads an instance of <see cref="TblLogging"/> using dynamic SQL.
		/// </summary>
		/// <param name="logId">Primary Key Property.</param>
		/// <returns>Returns true on success, false on failure.</returns>
		private bool LoadByPrimaryKeyDynamic(int logId)
		{
			// A fresh query per call; Load replaces the cached Query with it.
			TblLoggingQuery query = new TblLoggingQuery();
			query.Where(query.LogId == logId);

			return this.Load(query);
		}

		/// <summary>
		/// Loads an instance of <see cref="TblLogging"/> using a stored procedure.
		/// </summary>
		/// <param name="logId">Primary Key Property.</param>
		/// <returns>Returns true on success, false on failure.</returns>
		private bool LoadByPrimaryKeyStoredProcedure(int logId)
		{
			esParameters parms = new esParameters();
			// The name must match the stored procedure's key parameter.
			parms.Add("LogId", logId);

			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		
		/// <summary>
		/// Nullable so an unsaved entry can exist without a key.
		/// </summary>
		public virtual System.Nullable<System.Int32> LogId
		{
			get
			{
				return base.GetSystemInt32(TblLoggingMetadata.ColumnNames.LogId);
			}
			
			set
			{
				if(base.SetSystemInt32(TblLoggingMetadata.ColumnNames.LogId, value))
				{
					OnPropertyChanged("LogId");
				}
			}
		}
		
		public virtual System.String LogMessage
		{
			get
			{
				return base.GetSystemString(TblLoggingMetadata.ColumnNames.LogMessage);
			}
			
			set
			{
				if(base.SetSystemString(TblLoggingMetadata.ColumnNames.LogMessage, value))
				{
					OnPropertyChanged("LogMessage");
				}
			}
		}
		
		public virtual System.String LogStacktrace
		{
			get
			{
				return base.GetSystemString(TblLoggingMetadata.ColumnNames.LogStacktrace);
			}
			
			set
			{
				if(base.SetSystemString(TblLoggingMetadata.ColumnNames.LogStacktrace, value))
				{
					OnPropertyChanged("LogStacktrace");
				}
			}
		}
		
		public virtual System.String LogMethodname
		{
			get
			{
				return base.GetSystemString(TblLoggingMetadata.ColumnNames.LogMethodname);
			}
			
			set
			{
				if(base.SetSystemString(TblLoggingMetadata.ColumnNames.LogMethodname, value))
				{
					OnPropertyChanged("LogMethodname");
				}
			}
		}
		
		public virtual System.Nullable<System.DateTime> LogDatetime
		{
			get
			{
				return base.GetSystemDateTime(TblLoggingMetadata.ColumnNames.LogDatetime);
			}
			
			set
			{
				if(base.SetSystemDateTime(TblLoggingMetadata.ColumnNames.LogDatetime, value))
				{
					OnPropertyChanged("LogDatetime");
				}
			}
		}
		
		public virtual System.String LogType
		{
			get
			{
				return base.GetSystemString(TblLoggingMetadata.ColumnNames.LogType);
			}
			
			set
			{
				if(base.SetSystemString(TblLoggingMetadata.ColumnNames.LogType, value))
				{
					OnPropertyChanged("LogType");
				}
			}
		}

		/// <summary>
		/// Sets the associated <see cref="esTblLogging" />Property.
		/// </summary>
		/// <param name="values">A <see cref="System.Collections.IDictionary"/> with key/value 
		/// pairs used to set multiple properties at once. The key is the name of the property
		/// to set, and the value is the value to set. 
		/// <seealso cref="esEntity.SetProperties"/>
		/// </param>
		public override void SetProperties(System.Collections.IDictionary values)
		{
			IDictionaryEnumerator iter = values.GetEnumerator();
			while (iter.MoveNext())
			{
				// Keys are applied in dictionary order; an unknown name throws after earlier ones
				// are already set.
				this.SetProperty((string)iter.Key, iter.Value);
			}
		}

		/// <summary>
		/// Sets the property value based on database's column name.
		/// </summary>
		/// <param name="name">
		/// The name of the property, the name of the column as defined
		/// in the database. You may also use EntitySpacesSchema.PropertyNames
		/// [PropertyName] or EntitySpacesSchema.ColumnNames.[ColumnName]
		/// </param>
		/// <param name="value">The value to set.</param>
		public override void SetProperty(string name, object value)
		{
			IColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);

			if (col != null)
			{
				// convert strings to the proper system type
				if (value == null || value is System.String)
				{
					switch (name)
					{
						case "LogId": this.str().LogId = (string)value; break; 							
						case "LogMessage": this.str().LogMessage = (string)value; break; 							
						case "LogStacktrace": this.str().LogStacktrace = (string)value; break; 							
						case "LogMethodname": this.str().LogMethodname = (string)value; break; 							
						case "LogDatetime": this.str().LogDatetime = (string)value; break; 							
						case "LogType": this.str().LogType = (string)value; break; 							
					}
				}
				else
				{
					switch (name)
					{
						// A non-int value is not assigned, yet PropertyChanged is still raised.
						case "LogId":
							if (value == null || value is System.Int32)
								this.LogId = (System.Nullable<System.Int32>)value; 
							OnPropertyChanged("LogId");
							break;							
						// String columns have no case here, so a non-string value for them is
						// silently ignored.
						case "LogDatetime":
							if (value == null || value is System.DateTime)
								this.LogDatetime = (System.Nullable<System.DateTime>)value; 
							OnPropertyChanged("LogDatetime");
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

		#region esStrings

		/// <exclude></exclude>
		public esStrings str()
		{
		    // Created once per entity and reused; not serialized, so it is rebuilt after
		    // deserialization.
		    if (esstrings == null)
			{
				esstrings = new esStrings(this);
			}
			
			return esstrings;	
		}

		/// <exclude></exclude>
		public sealed class esStrings
		{		
			/// <exclude></exclude>
			public esStrings(esTblLogging entity)
			{
				this.entity = entity;
			}

			public System.String LogId
			{
				get
				{
					System.Int32? data = entity.LogId;
					return data == null ? System.String.Empty : data.Value.ToString();
				}

				set
				{
					if(value == null || value.Length == 0)
						entity.LogId = null;
					else
						entity.LogId = Convert.ToInt32( value );
				}
			}	

			public System.String LogMessage
			{
				get
				{
					System.String data = entity.LogMessage;
					return data == null ? System.String.Empty : data.ToString();
				}

				set
				{
					if(value == null || value.Length == 0)
						entity.LogMessage = null;
					else
						entity.LogMessage = Convert.ToString( value );
				}
			}	

			public System.String LogStacktrace
			{
				get
				{
					System.String data = entity.LogStacktrace;
					return data == null ? System.String.Empty : data.ToString();
				}

				set
				{
					if(value == null || value.Length == 0)
						entity.LogStacktrace = null;
					else
						entity.LogStacktrace = Convert.ToString( value );
				}
			}	

			public System.String LogMethodname
			{
				get
				{
					System.String data = entity.LogMethodname;
					return data == null ? System.String.Empty : data.ToString();
				}

				set
				{
					if(value == null || value.Length == 0)
						entity.LogMethodname = null;
					else
						entity.LogMethodname = Convert.ToString( value );
				}
			}	

			public System.String LogDatetime
			{
				get
				{
					System.DateTime? data = entity.LogDatetime;
					// Formatted with the current culture, and the setter parses with the current
					// culture too, so the round trip depends on culture settings.
					return data == null ? System.String.Empty : data.Value.ToString();
				}

				set
				{
					// Null or empty clears the value; unparseable text throws FormatException.
					if(value == null || value.Length == 0)
						entity.LogDatetime = null;
					else
						entity.LogDatetime = Convert.ToDateTime( value );
				}
			}	

			public System.String LogType
			{
				get
				{
					System.String data = entity.LogType;
					return data == null ? System.String.Empty : data.ToString();
				}

				set
				{
					if(value == null || value.Length == 0)
						entity.LogType = null;
					else
						entity.LogType = Convert.ToString( value );
				}
			}

			private esTblLogging entity;
		}
		#endregion		

		#region IMetadata Members

		protected override IMetadata Meta
		{
			get
			{
				return TblLoggingMetadata.Meta();
			}
		}	

		#endregion
		
		#region Query Logic		

		/// <summary>
		/// Initializes the associated <see cref="TblLoggingQuery"/>
		/// </summary>
		public TblLoggingQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new TblLoggingQuery();
					this.InitQuery(this.query);
				}

				return this.query;
			}
		}

		/// <summary>
		/// Loads a single row of into the entity based on the <see cref="TblLoggingQuery"/> instance provided.
		/// </summary>
		/// <remarks>The first row of the query results will be loaded into the entity, if the query
		/// returns more than 1 row, all but the first row will be discarded.
		/// </remarks>
		/// <returns>Returns true on success, false if no rows loaded.</returns>
		/// <param name='query'>A valid instance of <see cref="TblLoggingQuery"/></param>
		public bool Load(TblLoggingQuery query)
		{
			// Replaces any earlier query, so later Query access returns this one.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		
		/// <param name='query'>A valid instance of <see cref="TblLoggingQuery"/></param>
		protected void InitQuery(TblLoggingQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			
			// Keeps a connection already set on the query; otherwise uses the entity's connection.
			if(!query.es2.HasConnection)
			{
				query.es2.Connection = ((IEntity)this).Connection;
			}
		}
		#endregion

	}
}
