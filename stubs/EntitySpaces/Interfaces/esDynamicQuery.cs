// Stand-in for EntitySpaces.Interfaces (EntitySpaces is served by no registry): the dynamic query
// the generated *Query classes derive from. Load builds a SELECT from the metadata and the
// Select/Where/OrderBy/Top given, runs it with the values as parameters and hands the rows to
// the entity or collection that owns the query.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using EntitySpaces.DynamicQuery;

namespace EntitySpaces.Interfaces
{
    /// <summary>Receives the rows a query loaded; returns whether there were any.</summary>
    public delegate bool esQueryLoadedHandler(DataTable table);

    public abstract class esDynamicQuery
    {
        private readonly List<esQueryItem> _select = new List<esQueryItem>();
        private readonly List<esComparison> _where = new List<esComparison>();
        private readonly List<esOrderByItem> _orderBy = new List<esOrderByItem>();
        private readonly QueryProperties _es = new QueryProperties();
        private readonly QueryConnection _es2 = new QueryConnection();

        protected abstract IMetadata Meta { get; }

        protected abstract string GetQueryName();

        /// <summary>Where the loaded rows go (the owning entity or collection).</summary>
        public esQueryLoadedHandler OnLoadDelegate { get; set; }

        public QueryProperties es
        {
            get { return _es; }
        }

        public QueryConnection es2
        {
            get { return _es2; }
        }

        public class QueryProperties
        {
            internal QueryProperties()
            {
                Top = -1;
            }

            public string JoinAlias { get; set; }

            /// <summary>At most this many rows are loaded; -1 for all.</summary>
            public int Top { get; set; }
        }

        public class QueryConnection
        {
            internal QueryConnection()
            {
            }

            public esConnection Connection { get; set; }

            public bool HasConnection
            {
                get { return Connection != null; }
            }
        }

        /// <summary>Loads only these columns; the others stay null in what is loaded.</summary>
        public esDynamicQuery Select(params esQueryItem[] columns)
        {
            _select.AddRange(columns);
            return this;
        }

        /// <summary>Adds conditions; all conditions of all calls have to hold.</summary>
        public esDynamicQuery Where(params esComparison[] conditions)
        {
            _where.AddRange(conditions);
            return this;
        }

        public esDynamicQuery OrderBy(params esOrderByItem[] items)
        {
            _orderBy.AddRange(items);
            return this;
        }

        public esJoinItem InnerJoin(esDynamicQuery query)
        {
            throw new NotSupportedException("Joins are not supported.");
        }

        /// <summary>Runs the query and hands the rows to OnLoadDelegate; true when rows were found.</summary>
        public bool Load()
        {
            esConnection connection = _es2.Connection ?? new esConnection();
            esProviderSpecificMetadata map = Meta.GetProviderMetadata(connection.Element.ProviderMetadataKey);

            var columns = new List<esColumnMetadata>();
            if (_select.Count == 0)
                columns.AddRange(Meta.Columns);
            else
                foreach (esQueryItem item in _select)
                    columns.Add(Column(item));

            var args = new List<object>();
            var sql = new StringBuilder("SELECT ");
            for (int i = 0; i < columns.Count; i++)
                sql.Append(i == 0 ? "" : ", ").Append(esCommandRunner.Quote(columns[i].Name));
            sql.Append(" FROM ").Append(esCommandRunner.Quote(map.Source));
            for (int i = 0; i < _where.Count; i++)
            {
                esComparison condition = _where[i];
                sql.Append(i == 0 ? " WHERE " : " AND ").Append(esCommandRunner.Quote(Column(condition.Item).Name));
                if (condition.Value == null)
                {
                    sql.Append(condition.NotEqual ? " IS NOT NULL" : " IS NULL");
                }
                else
                {
                    sql.Append(condition.NotEqual ? " <> " : " = ").Append(esCommandRunner.Parameter(args.Count));
                    args.Add(condition.Value);
                }
            }
            for (int i = 0; i < _orderBy.Count; i++)
            {
                sql.Append(i == 0 ? " ORDER BY " : ", ").Append(esCommandRunner.Quote(Column(_orderBy[i].Item).Name));
                sql.Append(_orderBy[i].Descending ? " DESC" : " ASC");
            }
            if (_es.Top >= 0)
                sql.Append(" LIMIT ").Append(_es.Top);

            var table = new DataTable(map.Source);
            foreach (esColumnMetadata column in columns)
                table.Columns.Add(column.Name, column.Type);

            esCommandRunner.Run(connection, false, runner =>
            {
                using (DbCommand command = runner.Command(sql.ToString(), args))
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        DataRow row = table.NewRow();
                        for (int i = 0; i < columns.Count; i++)
                            row[i] = esCommandRunner.FromDatabase(reader.GetValue(i), columns[i]) ?? DBNull.Value;
                        table.Rows.Add(row);
                    }
                }
            });

            return OnLoadDelegate != null ? OnLoadDelegate(table) : table.Rows.Count > 0;
        }

        private esColumnMetadata Column(esQueryItem item)
        {
            esColumnMetadata column = Meta.Columns.FindByColumnName(item.ColumnName);
            if (column == null)
                throw new ArgumentException("Column " + item.ColumnName + " is not in " + GetQueryName() + ".");
            return column;
        }
    }

    /// <summary>The connection an entity or collection reads and writes through.</summary>
    public interface IEntity
    {
        esConnection Connection { get; }
    }

    public interface IEntityCollection
    {
        esConnection Connection { get; }
    }

    public enum esQueryType
    {
        StoredProcedure
    }

    /// <summary>Named values for a stored procedure.</summary>
    public class esParameters
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void Add(string name, object value)
        {
            _values.Add(name, value);
        }
    }

    public delegate void esPrefetchDelegate(esPrefetchParameters data);

    /// <summary>Named by the generated prefetch code only, which the program never runs.</summary>
    public class esPrefetchMap
    {
        public esPrefetchDelegate PrefetchDelegate { get; set; }
        public string PropertyName { get; set; }
        public string MyColumnName { get; set; }
        public string ParentColumnName { get; set; }
        public bool IsMultiPartKey { get; set; }
    }

    public class esPrefetchParameters
    {
        private int _aliases;

        public esDynamicQuery Root { get; set; }
        public esDynamicQuery You { get; set; }

        public string NextAlias()
        {
            return "p" + (++_aliases);
        }
    }
}
