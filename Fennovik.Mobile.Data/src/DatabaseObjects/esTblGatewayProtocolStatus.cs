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
	/// Base class for a Tbl_GatewayProtocolStatus row. It holds the typed column properties, their
	/// text forms, and the query that loads the row.
	/// </summary>
	public abstract class esTblGatewayProtocolStatus : esEntity
	{		
	#region Consructors
		public esTblGatewayProtocolStatus()
		{
		}
		
		/// <summary>
		/// Loads a single row of entity data from the database using the 
		/// passed expression.
		/// </summary>
		/// <param name="gpsId">System.Int32 primary key value.</param>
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
		public virtual bool LoadByPrimaryKey(System.Int32 gpsId)
		{
			// The connection's access type decides the path. Stored procedures are used only if
			// they already exist in the database.
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(gpsId);
			else
				return LoadByPrimaryKeyStoredProcedure(gpsId);
		}

		/// <summary>
		/// Loads a single row of entity data from the database using the 
		/// passed expression.
		/// </summary>
		/// <param name="sqlAccessType">An enum designating the access method to use, if DynamicSQL a SQL statement is sent to the database 
		/// otherwise a stored procedure is used. To use Stored Procedures, they must be pre-built.
		/// Expression is not supported for Stored Procedures</param>
		/// <param name="gpsId">System.Int32 primary key value.</param>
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
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Int32 gpsId)
		{
			// The caller chooses the access path here, and the connection setting is ignored.
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(gpsId);
			else
				return LoadByPrimaryKeyStoredProcedure(gpsId);
		}

		/// <summary>
		/// Loads by a WHERE GPS_ID = gpsId query. Load returns false when no row matches.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Int32 gpsId)
		{
			TblGatewayProtocolStatusQuery query = new TblGatewayProtocolStatusQuery();
			query.Where(query.GpsId == gpsId);
			return this.Load(query);
		}

		/// <summary>
		/// The parameter name "GpsId" has to match the one the pre-built stored procedure expects.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Int32 gpsId)
		{
			esParameters parms = new esParameters();
			parms.Add("GpsId", gpsId);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

	#endregion
		
		#region Properties
		
			
		/// <summary>
		/// Maps to Tbl_GatewayProtocolStatus.GPS_ID
		/// </summary>
		virtual public System.Int32? GpsId
		{
			get
			{
				return base.GetSystemInt32("GPS_ID");
			}
			
			set
			{
				// SetSystemInt32 returns true only when the stored value changes. Setting the same
				// value again raises no event.
				if(base.SetSystemInt32("GPS_ID", value))
				{
					OnPropertyChanged("GpsId");
				}
			}
		}
		
			
		/// <summary>
		/// Maps to Tbl_GatewayProtocolStatus.GPS_VALUE
		/// </summary>
		virtual public System.Int32? GpsValue
		{
			get
			{
				return base.GetSystemInt32("GPS_VALUE");
			}
			
			set
			{
				if(base.SetSystemInt32("GPS_VALUE", value))
				{
					OnPropertyChanged("GpsValue");
				}
			}
		}
		
			
		/// <summary>
		/// Maps to Tbl_GatewayProtocolStatus.GPS_CODE
		/// </summary>
		virtual public System.String GpsCode
		{
			get
			{
				return base.GetSystemString("GPS_CODE");
			}
			
			set
			{
				if(base.SetSystemString("GPS_CODE", value))
				{
					OnPropertyChanged("GpsCode");
				}
			}
		}
		
			
		/// <summary>
		/// Maps to Tbl_GatewayProtocolStatus.GPS_DESCRIPTION
		/// </summary>
		virtual public System.String GpsDescription
		{
			get
			{
				return base.GetSystemString("GPS_DESCRIPTION");
			}
			
			set
			{
				if(base.SetSystemString("GPS_DESCRIPTION", value))
				{
					OnPropertyChanged("GpsDescription");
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
		/// Strings and null go through the esStrings parsers. Int32 values are assigned to GpsId or
		/// GpsValue. Names that are not mapped properties are written raw when they are columns;
		/// any other name throws.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null also takes this branch, so null clears the column through the string
				// setter.
				if (value == null || value is System.String)
				{
					// Use the strongly typed property
					switch (name)
					{						
						case "GpsId": this.str().GpsId = (string)value; break;							
						case "GpsValue": this.str().GpsValue = (string)value; break;							
						case "GpsCode": this.str().GpsCode = (string)value; break;							
						case "GpsDescription": this.str().GpsDescription = (string)value; break;
					}
				}
				else
				{	
					switch (name)
					{						
						// A value that is not Int32 leaves the column unchanged. The change event
						// is raised anyway.
						case "GpsId":
							if (value == null || value is System.Int32)
								this.GpsId = (System.Int32?)value;
							OnPropertyChanged("GpsId");
							break;						
						case "GpsValue":
							if (value == null || value is System.Int32)
								this.GpsValue = (System.Int32?)value;
							OnPropertyChanged("GpsValue");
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
		/// null. For example, "7" sets GpsValue to 7.
		/// </summary>
		public sealed class esStrings
		{
			public esStrings(esTblGatewayProtocolStatus entity)
			{
				this.entity = entity;
			}
			
			public System.String GpsId
			{
				get
				{
					System.Int32? data = entity.GpsId;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToInt32 uses the current culture. Non-numeric text throws
					// FormatException, and anything outside the Int32 range throws
					// OverflowException.
					if(value == null || value.Length == 0)
						entity.GpsId = null;
					else
						entity.GpsId = Convert.ToInt32(value);
				}
			}
			
			public System.String GpsValue
			{
				get
				{
					System.Int32? data = entity.GpsValue;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.GpsValue = null;
					else
						entity.GpsValue = Convert.ToInt32(value);
				}
			}
			
			public System.String GpsCode
			{
				get
				{
					System.String data = entity.GpsCode;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.GpsCode = null;
					else
						entity.GpsCode = Convert.ToString(value);
				}
			}
			
			public System.String GpsDescription
			{
				get
				{
					System.String data = entity.GpsDescription;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.GpsDescription = null;
					else
						entity.GpsDescription = Convert.ToString(value);
				}
			}
			

			private esTblGatewayProtocolStatus entity;
		}
		#endregion

		#region IEsEntity attributes

		protected override IMetadata Meta
		{
			get 
			{
				return TblGatewayProtocolStatusMetadata.Meta();
			}
		}

		#endregion

		#region Dynamic Query

		/// <summary>
		/// Created on first access and reused after that, so any Where clauses added to it build
		/// up.
		/// </summary>
		public TblGatewayProtocolStatusQuery Query
		{
			get
			{
				if (query == null)
				{
					query = new TblGatewayProtocolStatusQuery();
					this.InitQuery(query);
				}
				return query;
			}
		}

		/// <summary>
		/// Replaces the stored query with the caller's query. Query then returns this one.
		/// </summary>
		public bool Load(TblGatewayProtocolStatusQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		/// <summary>
		/// Routes load results back into this entity. A connection is attached only when the query
		/// has none.
		/// </summary>
		protected void InitQuery(TblGatewayProtocolStatusQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			if (!query.es2.HasConnection)
			{
				query.es2.Connection = ((IEntity)this).Connection;
			}
		}

		#endregion
		
		private TblGatewayProtocolStatusQuery query;
	}
}
