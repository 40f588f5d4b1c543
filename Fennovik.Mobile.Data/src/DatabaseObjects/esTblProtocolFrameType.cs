/*
 * Base entity for one protocol frame type row. LoadByPrimaryKey loads by FtNumber either through a
 * dynamic query or a stored procedure, depending on the access type. Typed properties read and
 * write column values by their ColumnNames spelling and raise OnPropertyChanged only on change.
 * SetProperty accepts untyped values, sending strings through the esStrings wrapper from str() for
 * parsing. The entity keeps one TblProtocolFrameTypeQuery, made lazily or passed to Load, and
 * InitQuery routes its results back into this entity.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;
namespace Fennovik.Mobile.Data.DatabaseObjects
{	
	/// <summary>
	/// Encapsulates the 'TBL_PROTOCOL_FRAME_TYPE' table
	/// </summary>
	
	[Serializable]
	public abstract class esTblProtocolFrameType : esEntity
	{
		public esTblProtocolFrameType()
		{
		}
		
		/// <summary>
		/// Uses the connection's configured SqlAccessType: DynamicSQL builds a Where query, any
		/// other value calls the stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Int32 ftNumber)
		{
			return esSqlAccessType.DynamicSQL == this.es.Connection.SqlAccessType ? 
                LoadByPrimaryKeyDynamic(ftNumber):
                LoadByPrimaryKeyStoredProcedure(ftNumber);
		}
        
		/// <summary>
		/// The explicit sqlAccessType overrides the connection setting for this call only.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Int32 ftNumber)
		{
			return esSqlAccessType.DynamicSQL == sqlAccessType ? 
                this.LoadByPrimaryKeyDynamic(ftNumber) :
                this.LoadByPrimaryKeyStoredProcedure(ftNumber);
		}
        
		private bool LoadByPrimaryKeyDynamic(System.Int32 ftNumber)
		{
            TblProtocolFrameTypeQuery query = new TblProtocolFrameTypeQuery();
			query.Where(query.FtNumber == ftNumber);
			// Load stores this query as the entity's Query, replacing any earlier one.
			return Load(query);
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Int32 ftNumber)
		{
		    esParameters parms = new esParameters();
			// The parameter name "FtNumber" must match what the stored procedure named by
			// es.spLoadByPrimaryKey expects.
			parms.Add("FtNumber", ftNumber);       
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);  			  
		}

		#region Properties	
			
		public virtual System.Int32? FtNumber
		{
			get
			{
				return base.GetSystemInt32(TblProtocolFrameTypeMetadata.ColumnNames.FtNumber);
			}
			
			set
			{
				// OnPropertyChanged is raised only when SetSystemInt32 returns true.
				if(base.SetSystemInt32(TblProtocolFrameTypeMetadata.ColumnNames.FtNumber, value))
					OnPropertyChanged("FtNumber");
			}
		}
		
		public virtual System.String FtDescription
		{
			get
			{
				return base.GetSystemString(TblProtocolFrameTypeMetadata.ColumnNames.FtDescription);
			}
			
			set
			{
				if(base.SetSystemString(TblProtocolFrameTypeMetadata.ColumnNames.FtDescription, value))
					OnPropertyChanged("FtDescription");
			}
		}
		
		#endregion
		
		#region String Properties
		
		#region SetProperties
		public override void SetProperties(IDictionary values)
		{
		    // Every key is cast to string by the foreach, so a non-string key throws
		    // InvalidCastException.
		    foreach (string propertyName in values.Keys)
            {
			    this.SetProperty(propertyName, values[propertyName]);
            }
		}
		#endregion
		
		#region SetProperty
		public override void SetProperty(string name, object value)
		{
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{			
				// Null and string values go through str(), which parses text: "42" sets FtNumber
				// to 42, "" sets it to null, and non-numeric text makes Convert.ToInt32 throw
				// FormatException.
				if (value == null || value is string)
				{
                    switch(name)
					{
					    case "FtNumber" :
						    this.str().FtNumber = (string)value; break;
					    case "FtDescription" :
						    this.str().FtDescription = (string)value; break;
                        default: break;
                    }
				}
				else
				{
                    switch (name)
					{
                    	case "FtNumber" :
						   // Only an exact Int32 is assigned; a long 42L, for example, leaves
						   // FtNumber as it was, while OnPropertyChanged("FtNumber") runs in both
						   // cases.
						   if (value == null || value.GetType().ToString() == "System.Int32")
						     	   this.FtNumber = (System.Nullable<System.Int32>)value;
							OnPropertyChanged("FtNumber");
							break;
						// A non-string value for FtDescription reaches this default and is
						// ignored.
						default:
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
		#endregion
		
		/// <summary>
		/// Not serialized, so after deserialization str() finds null and builds a new wrapper.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;
		public esStrings str()
		{
			if (esstrings == null)
			{
				esstrings = new esStrings(this);
			}
			return esstrings;
		}

		public sealed class esStrings
		{
			public esStrings(esTblProtocolFrameType entity)
			{
				this.entity = entity;
			}
			
			public System.String FtNumber
			{
				get
				{
					System.Int32? data = entity.FtNumber;
					// Null becomes an empty string; otherwise the number is converted to text,
					// e.g. 7 becomes "7".
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
                    // Null or empty text clears the property to null rather than failing to parse.
                    if(value == null || value.Length == 0) 
						entity.FtNumber = null;
					else 
						entity.FtNumber = System.Convert.ToInt32(value);

				}
			}
			
			public System.String FtDescription
			{
				get
				{
					System.String data = entity.FtDescription;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
                    if(value == null || value.Length == 0) 
						entity.FtDescription = null;
					else 
						entity.FtDescription = System.Convert.ToString(value);

				}
			}
		
			private esTblProtocolFrameType entity;
		}
        #endregion
        
		override protected IMetadata Meta
		{
			get
			{
				return TblProtocolFrameTypeMetadata.Meta();
			}
		}
		
		#region Query Logic		
		public TblProtocolFrameTypeQuery Query
		{
			get
			{
				// Created on first read and reused afterwards until Load supplies a different
				// query.
				if (query == null)
				{
					query = new TblProtocolFrameTypeQuery();
					InitQuery(query);
				}

				return query;
			}
		}

		public bool Load(TblProtocolFrameTypeQuery query)
		{
			this.query = query;
			InitQuery(this.query);
			return Query.Load();
		}
		
        protected void InitQuery(TblProtocolFrameTypeQuery query)
        {
			// Routes loaded rows into this entity; the entity's connection is applied only when
			// the query has none.
			query.OnLoadDelegate = this.OnQueryLoaded;
			
            if (!query.es2.HasConnection)
            {
                query.es2.Connection = ((IEntity)this).Connection;
            }
        }
		#endregion

        private TblProtocolFrameTypeQuery query;
	}
}
