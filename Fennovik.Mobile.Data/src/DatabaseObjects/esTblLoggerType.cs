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
	/// Base entity for one logger-type row; concrete behaviour lives in TblLoggerType, which
	/// derives from this.
	/// </summary>
	public abstract class esTblLoggerType : esEntity
	{
		[NonSerialized]
		private esStrings esstrings;

		private TblLoggerTypeQuery query;

		/// <summary>
		/// Initializes a new instance of the <see cref="esTblLoggerType"/> class.
		/// </summary>
		public esTblLoggerType()
		{
		}

		/// <summary>
		/// Loads an instance of <see cref="TblLoggerType"/>.
		/// </summary>
		/// <param name="ltType">Primary Key Property.</param>
		/// <returns>Returns true on success, false on failure.</returns>
		public virtual bool LoadByPrimaryKey(int ltType)
		{
			// The connection's configured access type picks the load path; any value other than
			// DynamicSQL falls through to the stored procedure.
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(ltType);
			else
				return LoadByPrimaryKeyStoredProcedure(ltType);
		}

		/// <summary>
		/// Loads an instance of <see cref="TblLoggerType"/>.
		/// </summary>
		/// <param name="sqlAccessType">
		/// 	Overrides the sql access type provided from <see cref="esDataProvider.SqlAccessType"/>.
		/// </param>
		/// <param name="ltType">Primary Key Property.</param>
		/// <returns>Returns true on success, false on failure.</returns>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, int ltType)
		{
			// Same dispatch as above, but the caller's access type overrides the connection
			// setting for this one load.
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(ltType);
			else
				return LoadByPrimaryKeyStoredProcedure(ltType);
		}

		/// <summary>
		/// Loads an instance of <see cref="TblLoggerType"/> using dynamic SQL.
		/// </summary>
		/// <param name="ltType">Primary Key Property.</param>
		/// <returns>Returns true on success, false on failure.</returns>
		private bool LoadByPrimaryKeyDynamic(int ltType)
		{
			// A fresh query is built per call, and Load then replaces the entity's cached Query
			// with it.
			TblLoggerTypeQuery query = new TblLoggerTypeQuery();
			query.Where(query.LtType == ltType);

			return this.Load(query);
		}

		/// <summary>
		/// Loads an instance of <see cref="TblLoggerType"/> using a stored procedure.
		/// </summary>
		/// <param name="ltType">Primary Key Property.</param>
		/// <returns>Returns true on success, false on failure.</returns>
		private bool LoadByPrimaryKeyStoredProcedure(int ltType)
		{
			esParameters parms = new esParameters();
			// The parameter name must match the stored procedure's parameter for the key.
			parms.Add("LtType", ltType);

			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		
		/// <summary>
		/// Nullable because a new or unloaded entity has no key yet; the setter raises
		/// PropertyChanged only when the stored value actually changes.
		/// </summary>
		public virtual System.Nullable<System.Int32> LtType
		{
			get
			{
				return base.GetSystemInt32(TblLoggerTypeMetadata.ColumnNames.LtType);
			}
			
			set
			{
				if(base.SetSystemInt32(TblLoggerTypeMetadata.ColumnNames.LtType, value))
				{
					OnPropertyChanged("LtType");
				}
			}
		}
		
		public virtual System.String LtName
		{
			get
			{
				return base.GetSystemString(TblLoggerTypeMetadata.ColumnNames.LtName);
			}
			
			set
			{
				if(base.SetSystemString(TblLoggerTypeMetadata.ColumnNames.LtName, value))
				{
					OnPropertyChanged("LtName");
				}
			}
		}
		
		public virtual System.String LtDescription
		{
			get
			{
				return base.GetSystemString(TblLoggerTypeMetadata.ColumnNames.LtDescription);
			}
			
			set
			{
				if(base.SetSystemString(TblLoggerTypeMetadata.ColumnNames.LtDescription, value))
				{
					OnPropertyChanged("LtDescription");
				}
			}
		}
		
		public virtual System.Nullable<System.Byte> LtChannel
		{
			get
			{
				return base.GetSystemByte(TblLoggerTypeMetadata.ColumnNames.LtChannel);
			}
			
			set
			{
				if(base.SetSystemByte(TblLoggerTypeMetadata.ColumnNames.LtChannel, value))
				{
					OnPropertyChanged("LtChannel");
				}
			}
		}

		/// <summary>
		/// Sets the associated <see cref="esTblLoggerType" />Property.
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
				// Each key goes through SetProperty, so one unknown name throws partway and leaves
				// earlier keys already applied.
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
					// A name not listed here is ignored silently even though the column was found.
					switch (name)
					{
						case "LtType": this.str().LtType = (string)value; break; 							
						case "LtName": this.str().LtName = (string)value; break; 							
						case "LtDescription": this.str().LtDescription = (string)value; break; 							
						case "LtChannel": this.str().LtChannel = (string)value; break; 							
					}
				}
				else
				{
					switch (name)
					{
						// A value of the wrong type is not assigned, but PropertyChanged is still
						// raised.
						case "LtType":
							if (value == null || value is System.Int32)
								this.LtType = (System.Nullable<System.Int32>)value; 
							OnPropertyChanged("LtType");
							break;							
						// LtName and LtDescription have no case in this branch, so a non-string
						// value for them is dropped without an error.
						case "LtChannel":
							if (value == null || value is System.Byte)
								this.LtChannel = (System.Nullable<System.Byte>)value; 
							OnPropertyChanged("LtChannel");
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
		    // Created on first use and reused afterwards; the field is NonSerialized, so after
		    // deserialization it is rebuilt on demand.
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
			public esStrings(esTblLoggerType entity)
			{
				this.entity = entity;
			}

			public System.String LtType
			{
				get
				{
					System.Int32? data = entity.LtType;
					// Null is shown as an empty string, so reading cannot tell null apart from a
					// stored empty string.
					return data == null ? System.String.Empty : data.Value.ToString();
				}

				set
				{
					// Null or empty input clears the column; other text is parsed and throws on
					// non-numeric input.
					if(value == null || value.Length == 0)
						entity.LtType = null;
					else
						entity.LtType = Convert.ToInt32( value );
				}
			}	

			public System.String LtName
			{
				get
				{
					System.String data = entity.LtName;
					return data == null ? System.String.Empty : data.ToString();
				}

				set
				{
					if(value == null || value.Length == 0)
						entity.LtName = null;
					else
						entity.LtName = Convert.ToString( value );
				}
			}	

			public System.String LtDescription
			{
				get
				{
					System.String data = entity.LtDescription;
					return data == null ? System.String.Empty : data.ToString();
				}

				set
				{
					if(value == null || value.Length == 0)
						entity.LtDescription = null;
					else
						entity.LtDescription = Convert.ToString( value );
				}
			}	

			public System.String LtChannel
			{
				get
				{
					System.Byte? data = entity.LtChannel;
					return data == null ? System.String.Empty : data.Value.ToString();
				}

				set
				{
					// Convert.ToByte only accepts 0 to 255, so "300" throws OverflowException.
					if(value == null || value.Length == 0)
						entity.LtChannel = null;
					else
						entity.LtChannel = Convert.ToByte( value );
				}
			}

			private esTblLoggerType entity;
		}
		#endregion		

		#region IMetadata Members

		protected override IMetadata Meta
		{
			get
			{
				return TblLoggerTypeMetadata.Meta();
			}
		}	

		#endregion
		
		#region Query Logic		

		/// <summary>
		/// Initializes the associated <see cref="TblLoggerTypeQuery"/>
		/// </summary>
		public TblLoggerTypeQuery Query
		{
			get
			{
				// Built lazily and wired to this entity's load callback and connection before
				// first use.
				if (this.query == null)
				{
					this.query = new TblLoggerTypeQuery();
					this.InitQuery(this.query);
				}

				return this.query;
			}
		}

		/// <summary>
		/// Loads a single row of into the entity based on the <see cref="TblLoggerTypeQuery"/> instance provided.
		/// </summary>
		/// <remarks>The first row of the query results will be loaded into the entity, if the query
		/// returns more than 1 row, all but the first row will be discarded.
		/// </remarks>
		/// <returns>Returns true on success, false if no rows loaded.</returns>
		/// <param name='query'>A valid instance of <see cref="TblLoggerTypeQuery"/></param>
		public bool Load(TblLoggerTypeQuery query)
		{
			// The supplied query replaces any earlier one, so later Query access returns this
			// query with its conditions.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		
		/// <param name='query'>A valid instance of <see cref="TblLoggerTypeQuery"/></param>
		protected void InitQuery(TblLoggerTypeQuery query)
		{
			// Rows loaded by the query are passed back into this entity through the delegate.
			query.OnLoadDelegate = this.OnQueryLoaded;
			
			// A connection already set on the query is kept; only a query without one gets the
			// entity's connection.
			if(!query.es2.HasConnection)
			{
				query.es2.Connection = ((IEntity)this).Connection;
			}
		}
		#endregion

	}
}
