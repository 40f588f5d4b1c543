// Stand-in for EntitySpaces.Interfaces (EntitySpaces is served by no registry): the metadata the
// generated *Metadata classes build, from which the stand-in takes table, column and key names
// and the .NET type of each column.
using System;
using System.Collections;
using System.Collections.Generic;

namespace EntitySpaces.Interfaces
{
    /// <summary>The .NET type of a column, as the generated classes name it.</summary>
    public enum esSystemType
    {
        Boolean,
        Byte,
        DateTime,
        Int32,
        Object,
        String
    }

    public interface IColumnMetadata
    {
    }

    public class esColumnMetadata : IColumnMetadata
    {
        public esColumnMetadata(string name, int ordinal, Type type, esSystemType esType)
        {
            Name = name;
            Ordinal = ordinal;
            Type = type;
            this.esType = esType;
        }

        /// <summary>The column name in the database.</summary>
        public string Name { get; private set; }
        public int Ordinal { get; private set; }
        /// <summary>The type values of this column are handed out in.</summary>
        public Type Type { get; private set; }
        public esSystemType esType { get; private set; }
        public string PropertyName { get; set; }
        public bool IsInPrimaryKey { get; set; }
        public bool IsAutoIncrement { get; set; }
        public bool IsNullable { get; set; }
        public int CharacterMaxLength { get; set; }
        public int NumericPrecision { get; set; }
        public int NumericScale { get; set; }
    }

    public class esColumnMetadataCollection : IEnumerable<esColumnMetadata>
    {
        private readonly List<esColumnMetadata> _columns = new List<esColumnMetadata>();

        public void Add(esColumnMetadata column)
        {
            _columns.Add(column);
        }

        /// <summary>The column with this property name, or null.</summary>
        public esColumnMetadata FindByPropertyName(string propertyName)
        {
            return _columns.Find(c => c.PropertyName == propertyName);
        }

        /// <summary>The column with this database name (any case), or null.</summary>
        public esColumnMetadata FindByColumnName(string columnName)
        {
            return _columns.Find(c => string.Equals(c.Name, columnName, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator<esColumnMetadata> GetEnumerator()
        {
            return _columns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>A column's type in the original database and in .NET.</summary>
    public class esTypeMap
    {
        public esTypeMap(string nativeType, string systemType)
        {
            NativeType = nativeType;
            SystemType = systemType;
        }

        public string NativeType { get; private set; }
        public string SystemType { get; private set; }
    }

    /// <summary>The table behind an entity for one provider map: where rows are read and written.</summary>
    public class esProviderSpecificMetadata
    {
        private readonly Dictionary<string, esTypeMap> _typeMaps = new Dictionary<string, esTypeMap>();

        /// <summary>The table (or view) rows are read from.</summary>
        public string Source { get; set; }
        /// <summary>The table rows are written to.</summary>
        public string Destination { get; set; }

        public string spInsert { get; set; }
        public string spUpdate { get; set; }
        public string spDelete { get; set; }
        public string spLoadAll { get; set; }
        public string spLoadByPrimaryKey { get; set; }

        public void AddTypeMap(string propertyName, esTypeMap typeMap)
        {
            _typeMaps[propertyName] = typeMap;
        }
    }

    public interface IMetadata
    {
        esColumnMetadataCollection Columns { get; }
        Guid DataID { get; }
        bool MultiProviderMode { get; }
        esProviderSpecificMetadata GetProviderMetadata(string mapName);
    }

    /// <summary>Base of the generated metadata classes.</summary>
    public abstract class esMetadata
    {
        public delegate esProviderSpecificMetadata MapToMeta(string mapName);

        protected esColumnMetadataCollection m_columns;
        protected Guid m_dataID = Guid.NewGuid();
        protected Dictionary<string, esProviderSpecificMetadata> m_providerMetadataMaps = new Dictionary<string, esProviderSpecificMetadata>();
    }
}
