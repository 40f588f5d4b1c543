// Stand-in for EntitySpaces.DynamicQuery (EntitySpaces is served by no registry): the pieces of a
// dynamic query the callers build -- columns, comparisons and sort orders.
using System;
using EntitySpaces.Interfaces;

namespace EntitySpaces.DynamicQuery
{
    /// <summary>A column of the table a query reads, used in Select, Where and OrderBy.</summary>
    public class esQueryItem
    {
        public esQueryItem(esDynamicQuery query, string columnName, esSystemType datatype)
        {
            Query = query;
            ColumnName = columnName;
            DataType = datatype;
        }

        internal esDynamicQuery Query { get; private set; }
        internal string ColumnName { get; private set; }
        internal esSystemType DataType { get; private set; }

        /// <summary>Column equals value; a null value means IS NULL.</summary>
        public static esComparison operator ==(esQueryItem item, object value)
        {
            return new esComparison(item, value, false);
        }

        /// <summary>Column differs from value; a null value means IS NOT NULL.</summary>
        public static esComparison operator !=(esQueryItem item, object value)
        {
            return new esComparison(item, value, true);
        }

        public esOrderByItem Ascending
        {
            get { return new esOrderByItem(this, false); }
        }

        public esOrderByItem Descending
        {
            get { return new esOrderByItem(this, true); }
        }

        public override bool Equals(object obj)
        {
            return ReferenceEquals(this, obj);
        }

        public override int GetHashCode()
        {
            return ColumnName.GetHashCode();
        }
    }

    /// <summary>A condition on one column; conditions given to Where all have to hold.</summary>
    public class esComparison
    {
        internal esComparison(esQueryItem item, object value, bool notEqual)
        {
            Item = item;
            Value = value;
            NotEqual = notEqual;
        }

        internal esQueryItem Item { get; private set; }
        internal object Value { get; private set; }
        internal bool NotEqual { get; private set; }
    }

    public class esOrderByItem
    {
        internal esOrderByItem(esQueryItem item, bool descending)
        {
            Item = item;
            Descending = descending;
        }

        internal esQueryItem Item { get; private set; }
        internal bool Descending { get; private set; }
    }

    /// <summary>Joins are only named by the generated prefetch code, which the program never runs.</summary>
    public class esJoinItem
    {
        internal esJoinItem()
        {
        }

        public esDynamicQuery On(esComparison condition)
        {
            throw new NotSupportedException("Joins are not supported.");
        }
    }
}
