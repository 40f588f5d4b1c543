/*
 * Base entity for the command table, with columns CO_CODE and CO_DESCRIPTION. Loading by key goes
 * through either a dynamic query or a stored procedure, depending on the access type. Property
 * setters raise change notification only when the underlying setter returns true. esStrings gives
 * a string view in which null and empty text are the same. The Query property and Load(query)
 * share one cached query, which InitQuery wires to this entity's load callback and connection.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace Fennovik.Mobile.Data.DatabaseObjects
{
	abstract public class esTblCommand : esEntity
	{
		public esTblCommand()
		{
		}
		
		/// <summary>
		/// Uses the access type configured on this entity's connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.String coCode)
		{
			if(this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(coCode);
			else
				return LoadByPrimaryKeyStoredProcedure(coCode);
		}
		
		/// <summary>
		/// The access type passed in takes the place of the connection's setting.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.String coCode)
		{
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(coCode);
			else
				return LoadByPrimaryKeyStoredProcedure(coCode);
		}
		
		/// <summary>
		/// Replaces this entity's cached query with one filtered on CO_CODE and returns Load's
		/// result.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.String coCode)
		{
            TblCommandQuery query = new TblCommandQuery();
            query.Where(query.CoCode == coCode);
            return Load(query);
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.String coCode)
		{
			esParameters parms = new esParameters();
			parms.Add("CoCode",coCode);		
			// The key is passed as parameter "CoCode" to the procedure named by
			// es.spLoadByPrimaryKey.
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		

		

		#region Properties
        /// <summary>
        /// A unique identifier to a given command. Note that this the key field for table.
		/// </summary>
		virtual public System.String CoCode
		{
			get
			{
				return base.GetSystemString("CO_CODE");
			}
			
			set
			{
				// OnPropertyChanged fires only when SetSystemString returns true.
				if(base.SetSystemString("CO_CODE", value))
					OnPropertyChanged("CoCode");
			}
		}		
		
        /// <summary>
        /// Command description.
		/// </summary>
		virtual public System.String CoDescription
		{
			get
			{
				return base.GetSystemString("CO_DESCRIPTION");
			}
			
			set
			{
				if(base.SetSystemString("CO_DESCRIPTION", value))
					OnPropertyChanged("CoDescription");
			}
		}		
		#endregion
		
				
		/// <summary>
		/// Applies each dictionary key through SetProperty, so a name that matches neither a
		/// property nor a column throws partway through.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		
		public override void SetProperty(string name, object value)
		{
			// Known property names with null or string values are set through the esStrings view,
			// where empty text becomes null. Names that are only columns are set directly through
			// SetColumn.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				if (value == null || value is string)
				{
					switch (name)
					{
						case "CoCode": this.str().CoCode = (string)value; break;							
						case "CoDescription": this.str().CoDescription = (string)value; break;
						default: break;			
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
		/// Not serialized; str() recreates it on demand.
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
			public esStrings(esTblCommand entity)
			{
				this.entity = entity;
			}
	
			public System.String CoCode
			{
				get
				{
					System.String data = entity.CoCode;
					// Null reads as empty, so a null CoCode returns "".
					return (data == null) ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Empty text and null both store null. For example, after assigning "", CoCode
					// is null while str().CoCode reads "".
					if (value == null || value.Length == 0)
						entity.CoCode = null;
					else
						entity.CoCode = Convert.ToString(value);
				}
			}
				
			public System.String CoDescription
			{
				get
				{
					System.String data = entity.CoDescription;
					return (data == null) ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.CoDescription = null;
					else
						entity.CoDescription = Convert.ToString(value);
				}
			}			
			
			private esTblCommand entity;
		}
		
		override protected IMetadata Meta
		{
			get { return TblCommandMetadata.Meta(); }
		}
		
		public TblCommandQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new TblCommandQuery();
					InitQuery(this.query);
				}
				
				return this.query;
			}
		}
		
		
		public bool Load(TblCommandQuery query)
		{
			// Replaces the cached query, so Query afterwards returns the query passed here.
			this.query = query;
			InitQuery(this.query);				
			return this.Query.Load();
		}
		
		private TblCommandQuery query;
		
		/// <summary>
		/// Points the query's load callback at this entity so loaded data fills it. The query gets
		/// this entity's connection only if it has none of its own.
		/// </summary>
		protected void InitQuery(TblCommandQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			
			if(!query.es2.HasConnection)
			{
				query.es2.Connection = ((IEntity)this).Connection;
			}
		}
	}
}
