/*
 * Base entity for one diver-number row, exposing DnNumber and DnName as typed properties over
 * column values held by esEntity. A load goes either through a dynamic query filtered on DnNumber
 * or through a stored procedure; the connection's access type picks the path unless the caller
 * passes one. SetProperty sends null and text through the esStrings wrapper, which parses strings
 * into the typed properties, and sends other values to the typed setters. The entity keeps one
 * query object, which InitQuery wires so that a load reports back to this entity over its
 * connection.
 */
namespace Fennovik.Mobile.Data.DatabaseObjects
{
	using System;
	using System.Data;
	using System.Collections;
	using System.Collections.Generic;
	using EntitySpaces.Interfaces;
	using EntitySpaces.Core;
	using EntitySpaces.DynamicQuery;
	using Fennovik.Mobile.Data.DatabaseObjects;
		
	public abstract class esTblDiverNumber : esEntity
	{
		public esTblDiverNumber()
		{
			
		}
	
		/// <summary>
		/// Any access type other than DynamicSQL takes the stored-procedure path; the result is
		/// whatever the chosen Load call returns.
		/// </summary>
		public virtual bool LoadByPrimaryKey(int dnNumber)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(dnNumber);
			else
				return LoadByPrimaryKeyStoredProcedure(dnNumber);
		}

		/// <summary>
		/// Same choice, but the caller's access type overrides the connection's setting.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, int dnNumber)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(dnNumber);
			else
				return LoadByPrimaryKeyStoredProcedure(dnNumber);
		}

		private bool LoadByPrimaryKeyDynamic(int dnNumber)
		{
			TblDiverNumberQuery query = new TblDiverNumberQuery();
			// Load(query) binds this query to the entity before running it, so the matching row
			// fills this object.
			query.Where(query.DnNumber == dnNumber);
			return Load(query);
		}

		private bool LoadByPrimaryKeyStoredProcedure(int dnNumber)
		{
			esParameters parms = new esParameters();
 			// The parameter is named after the property, and the procedure name comes from
 			// es.spLoadByPrimaryKey.
 			parms.Add("DnNumber", dnNumber);
			return Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		
				
		#region Columns Properties

        
        virtual public System.Nullable<System.Int32> DnNumber
        {
			get { return base.GetSystemInt32(TblDiverNumberMetadata.ColumnNames.DnNumber); }
			// Read and write use the column name, and the change notification uses the property
			// name; it is raised only when SetSystemInt32 returns true.
			set { if (base.SetSystemInt32(TblDiverNumberMetadata.ColumnNames.DnNumber, value))OnPropertyChanged(TblDiverNumberMetadata.PropertyNames.DnNumber); }
		}
        
        virtual public System.String DnName
        {
			get { return base.GetSystemString(TblDiverNumberMetadata.ColumnNames.DnName); }
			set { if (base.SetSystemString(TblDiverNumberMetadata.ColumnNames.DnName, value))OnPropertyChanged(TblDiverNumberMetadata.PropertyNames.DnName); }
		}

		#endregion

		#region String Properties
		
		public override void SetProperties(IDictionary values)
		{
            foreach (string propertyName in values.Keys)
            {
                this.SetProperty(propertyName, values[propertyName]);
            }
		}
		
		public override void SetProperty( string name, object value )
		{		
			// Lookup is by property name, so a column name such as "DN_NUMBER" falls through to
			// the ContainsColumn check.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{			
				// SetProperty("DnNumber", "42") parses to 42 through str(); null or "" sets
				// DnNumber to null, and text that is not a number makes Convert.ToInt32 throw
				// FormatException.
				if (value == null || value is System.String)
				{
					switch (name)
            		{ 
						case "DnNumber": 			this.str().DnNumber = (string)value; break;							
						case "DnName": 			this.str().DnName = (string)value; break;
						
						default:
							break;
					}
				}
				else
				{
					switch (name)
            		{ 
						// A boxed Int32 is assigned; for any other type the value stays as it was,
						// but OnPropertyChanged is still raised. DnName has no case here, so a
						// value for it that is not a string is ignored.
						case "DnNumber": 			if (value == null || value is System.Int32)
												this.DnNumber = (System.Nullable<System.Int32>)value;
											OnPropertyChanged(TblDiverNumberMetadata.PropertyNames.DnNumber);
											break;
						
						default:
							break;
					}
				}			
			}
			else if (base.ContainsColumn(name))
			{
				base.SetColumn(name, value);
			}
			else
			{
				// A name that is neither a property nor a column raises a plain Exception that
				// names it.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		/// <summary>
		/// Created on first use and then reused; the field is NonSerialized, so after
		/// deserialization it is null and is rebuilt here.
		/// </summary>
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
            private esTblDiverNumber entity;
			public esStrings(esTblDiverNumber entity)
            {
                this.entity = entity;
            }
			
			
			/// <summary>
			/// Null reads as string.Empty; on write, null and "" both become null.
			/// </summary>
			public System.String DnNumber
			{
				get 
				{ 
					System.Nullable<System.Int32> data = entity.DnNumber;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				set { entity.DnNumber = value == null || value.Length == 0 ? (System.Nullable<System.Int32>)null  : System.Convert.ToInt32(value); }
			}
						
			public System.String DnName
			{
				get 
				{ 
					System.String data = entity.DnName;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				set { entity.DnName = value == null || value.Length == 0 ? null: System.Convert.ToString(value); }
			}			
		}
		
		[NonSerialized]
		private esStrings esstrings;
		
		override protected IMetadata Meta
		{
			get { return TblDiverNumberMetadata.Meta(); }
		}	
		#endregion

		#region Query Logic
				
		/// <summary>
		/// Created and wired on first access; after Load(query), it returns the query that was
		/// passed in.
		/// </summary>
		public TblDiverNumberQuery Query
		{
			get
			{
				if(query == null)
				{
					query = new TblDiverNumberQuery();
					InitQuery(query);
				}
				return this.query; 
			}
		}
		
		public bool Load(TblDiverNumberQuery query)
		{
			this.query = query;
			InitQuery(this.query );
			return this.Query.Load();
	    }
		
		/// <summary>
		/// OnLoadDelegate sends loaded data back to this entity; the entity's connection is copied
		/// only when the query has none, so a connection set earlier on the query is kept.
		/// </summary>
		protected void InitQuery(TblDiverNumberQuery qry)
		{
			qry.OnLoadDelegate = base.OnQueryLoaded;
			
			if(!qry.es2.HasConnection)
			{
				qry.es2.Connection = ((IEntity)this).Connection;
			}
		}	
		
		private TblDiverNumberQuery query;
		#endregion
	}
}
