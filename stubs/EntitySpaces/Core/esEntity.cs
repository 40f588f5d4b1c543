// Stand-in for EntitySpaces.Core (EntitySpaces is served by no registry): the entity the generated
// classes derive from. It holds one row's values by column name, keeps track of whether the row
// is new, changed or to be deleted, and saves it with INSERT, UPDATE or DELETE built from the
// metadata, the values going as parameters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Text;
using EntitySpaces.Interfaces;

namespace EntitySpaces.Core
{
    public abstract class esEntity : IEntity, INotifyPropertyChanged
    {
        private enum RowState
        {
            Added,
            Unchanged,
            Modified,
            Deleted,
            Detached
        }

        private readonly Dictionary<string, object> _values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, object> _originalValues = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> _changed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private RowState _state = RowState.Added;
        private readonly EntityProperties _es;
        private readonly esConnection _connection = new esConnection();

        protected esEntity()
        {
            _es = new EntityProperties(this);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected abstract IMetadata Meta { get; }

        public abstract esEntity CreateInstance();

        public abstract void SetProperties(IDictionary values);

        public abstract void SetProperty(string name, object value);

        public EntityProperties es
        {
            get { return _es; }
        }

        esConnection IEntity.Connection
        {
            get { return _connection; }
        }

        public class EntityProperties
        {
            private readonly esEntity _entity;

            internal EntityProperties(esEntity entity)
            {
                _entity = entity;
            }

            public esConnection Connection
            {
                get { return _entity._connection; }
            }

            /// <summary>New: saving inserts it.</summary>
            public bool IsAdded
            {
                get { return _entity._state == RowState.Added; }
            }

            /// <summary>Marked deleted: saving deletes it.</summary>
            public bool IsDeleted
            {
                get { return _entity._state == RowState.Deleted; }
            }

            public bool IsLazyLoadDisabled { get; set; }

            public string spLoadByPrimaryKey
            {
                get { return _entity.ProviderMetadata().spLoadByPrimaryKey; }
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Column values

        private object GetValue(string columnName)
        {
            object value;
            _values.TryGetValue(columnName, out value);
            return value;
        }

        /// <summary>Sets a column; true if the value changed.</summary>
        private bool SetValue(string columnName, object value, bool markChanged)
        {
            object old;
            if (_values.TryGetValue(columnName, out old) && Equals(old, value))
                return false;
            _values[columnName] = value;
            if (markChanged)
            {
                _changed.Add(columnName);
                if (_state == RowState.Unchanged)
                    _state = RowState.Modified;
            }
            return true;
        }

        protected System.Int32? GetSystemInt32(string columnName)
        {
            object value = GetValue(columnName);
            return value == null ? (System.Int32?)null : Convert.ToInt32(value);
        }

        protected bool SetSystemInt32(string columnName, System.Int32? value)
        {
            return SetValue(columnName, value, true);
        }

        protected System.String GetSystemString(string columnName)
        {
            object value = GetValue(columnName);
            return value == null ? null : Convert.ToString(value);
        }

        protected bool SetSystemString(string columnName, System.String value)
        {
            return SetValue(columnName, value, true);
        }

        protected System.DateTime? GetSystemDateTime(string columnName)
        {
            object value = GetValue(columnName);
            return value == null ? (System.DateTime?)null : Convert.ToDateTime(value);
        }

        protected bool SetSystemDateTime(string columnName, System.DateTime? value)
        {
            return SetValue(columnName, value, true);
        }

        protected System.Boolean? GetSystemBoolean(string columnName)
        {
            object value = GetValue(columnName);
            return value == null ? (System.Boolean?)null : Convert.ToBoolean(value);
        }

        protected bool SetSystemBoolean(string columnName, System.Boolean? value)
        {
            return SetValue(columnName, value, true);
        }

        protected System.Byte? GetSystemByte(string columnName)
        {
            object value = GetValue(columnName);
            return value == null ? (System.Byte?)null : Convert.ToByte(value);
        }

        protected bool SetSystemByte(string columnName, System.Byte? value)
        {
            return SetValue(columnName, value, true);
        }

        protected System.Object GetSystemObject(string columnName)
        {
            return GetValue(columnName);
        }

        protected bool SetSystemObject(string columnName, System.Object value)
        {
            return SetValue(columnName, value, true);
        }

        /// <summary>True if the name is a column of the table or of what was loaded.</summary>
        protected bool ContainsColumn(string columnName)
        {
            return _values.ContainsKey(columnName) || Meta.Columns.FindByColumnName(columnName) != null;
        }

        /// <summary>Sets a column by column or property name, converted to the column's type.</summary>
        public void SetColumn(string name, object value)
        {
            SetColumn(name, value, true);
        }

        /// <summary>As SetColumn; with markChanged false the row does not count as changed by it.</summary>
        public void SetColumn(string name, object value, bool markChanged)
        {
            esColumnMetadata column = Meta.Columns.FindByColumnName(name) ?? Meta.Columns.FindByPropertyName(name);
            if (column == null)
                SetValue(name, value, markChanged);
            else
                SetValue(column.Name, esCommandRunner.FromDatabase(value, column), markChanged);
        }

        #endregion

        #region Loading

        /// <summary>Takes the first loaded row as this entity's values; false when none was loaded.</summary>
        protected bool OnQueryLoaded(DataTable table)
        {
            if (table.Rows.Count == 0)
                return false;
            Fill(table.Rows[0]);
            return true;
        }

        internal void Fill(DataRow row)
        {
            _values.Clear();
            foreach (DataColumn column in row.Table.Columns)
                _values[column.ColumnName] = row.IsNull(column) ? null : row[column];
            _state = RowState.Unchanged;
            AcceptChanges();
        }

        protected bool Load(esQueryType queryType, string query, esParameters parameters)
        {
            // In this stub every query type throws. EntitySpaces itself runs the given query or
            // stored procedure and loads the entity from its result.
            throw new NotSupportedException("Stored procedures are not supported.");
        }

        #endregion

        #region Saving

        /// <summary>Takes the current values as saved: nothing is left to write.</summary>
        public void AcceptChanges()
        {
            if (_state == RowState.Deleted || _state == RowState.Detached)
                _state = RowState.Detached;
            else
                _state = RowState.Unchanged;
            _originalValues = new Dictionary<string, object>(_values, StringComparer.OrdinalIgnoreCase);
            _changed.Clear();
        }

        /// <summary>Deleted, or dropped before it was ever saved.</summary>
        internal bool IsDetached
        {
            get { return _state == RowState.Detached; }
        }

        /// <summary>Saving then deletes the row; a row never saved is just dropped.</summary>
        public void MarkAsDeleted()
        {
            _state = _state == RowState.Added || _state == RowState.Detached ? RowState.Detached : RowState.Deleted;
        }

        public void Save()
        {
            if (_state == RowState.Added && _values.Count == 0)
                return;
            esCommandRunner.Run(_connection, true, runner => WriteRow(runner));
            AcceptChanges();
        }

        public void Save(esSqlAccessType sqlAccessType)
        {
            // Only DynamicSQL saves in this stub. EntitySpaces also saves through the table's
            // insert, update and delete stored procedures when given StoredProcedure.
            if (sqlAccessType != esSqlAccessType.DynamicSQL)
                throw new NotSupportedException("Stored procedures are not supported.");
            Save();
        }

        private esProviderSpecificMetadata ProviderMetadata()
        {
            return Meta.GetProviderMetadata(_connection.Element.ProviderMetadataKey);
        }

        /// <summary>Writes this row's pending change (if any) with the runner's connection.</summary>
        internal void WriteRow(esCommandRunner runner)
        {
            switch (_state)
            {
                case RowState.Added:
                    if (_values.Count > 0)
                        Insert(runner);
                    break;
                case RowState.Modified:
                    Update(runner);
                    break;
                case RowState.Deleted:
                    Delete(runner);
                    break;
            }
        }

        private void Insert(esCommandRunner runner)
        {
            var names = new StringBuilder();
            var parameters = new StringBuilder();
            var args = new List<object>();
            esColumnMetadata autoIncrement = null;
            foreach (esColumnMetadata column in Meta.Columns)
            {
                if (column.IsAutoIncrement)
                    autoIncrement = column;
                else if (_values.ContainsKey(column.Name))
                {
                    names.Append(args.Count == 0 ? "" : ", ").Append(esCommandRunner.Quote(column.Name));
                    parameters.Append(args.Count == 0 ? "" : ", ").Append(esCommandRunner.Parameter(args.Count));
                    args.Add(_values[column.Name]);
                }
            }

            string table = esCommandRunner.Quote(ProviderMetadata().Destination);
            string sql = args.Count == 0
                ? "INSERT INTO " + table + " DEFAULT VALUES"
                : "INSERT INTO " + table + " (" + names + ") VALUES (" + parameters + ")";
            using (DbCommand command = runner.Command(sql, args))
                command.ExecuteNonQuery();

            if (autoIncrement != null)
            {
                using (DbCommand command = runner.Command(runner.Factory.LastInsertedKeySql, new object[0]))
                    _values[autoIncrement.Name] = esCommandRunner.FromDatabase(command.ExecuteScalar(), autoIncrement);
            }
        }

        private void Update(esCommandRunner runner)
        {
            var args = new List<object>();
            var sql = new StringBuilder("UPDATE ").Append(esCommandRunner.Quote(ProviderMetadata().Destination)).Append(" SET ");
            foreach (esColumnMetadata column in Meta.Columns)
            {
                if (_changed.Contains(column.Name))
                {
                    sql.Append(args.Count == 0 ? "" : ", ").Append(esCommandRunner.Quote(column.Name)).Append(" = ").Append(esCommandRunner.Parameter(args.Count));
                    args.Add(_values[column.Name]);
                }
            }
            if (args.Count == 0)
                return;
            AppendKey(sql, args);
            using (DbCommand command = runner.Command(sql.ToString(), args))
                command.ExecuteNonQuery();
        }

        private void Delete(esCommandRunner runner)
        {
            var args = new List<object>();
            var sql = new StringBuilder("DELETE FROM ").Append(esCommandRunner.Quote(ProviderMetadata().Destination));
            AppendKey(sql, args);
            using (DbCommand command = runner.Command(sql.ToString(), args))
                command.ExecuteNonQuery();
        }

        /// <summary>WHERE on the primary key, with the key as it was loaded.</summary>
        private void AppendKey(StringBuilder sql, List<object> args)
        {
            bool first = true;
            foreach (esColumnMetadata column in Meta.Columns)
            {
                if (!column.IsInPrimaryKey)
                    continue;
                object value;
                if (!_originalValues.TryGetValue(column.Name, out value) || value == null)
                    throw new InvalidOperationException("The key column " + column.Name + " has no value.");
                sql.Append(first ? " WHERE " : " AND ").Append(esCommandRunner.Quote(column.Name)).Append(" = ").Append(esCommandRunner.Parameter(args.Count));
                args.Add(value);
                first = false;
            }
            if (first)
                throw new InvalidOperationException("The table " + ProviderMetadata().Destination + " has no primary key.");
        }

        #endregion

        #region Members of the generated code the program does not use

        // Hierarchical saves, prefetch and debugger views: only what lets the generated code
        // compile. Related rows are saved by the program itself, one after another.

        protected virtual esEntityDebuggerView[] Debug
        {
            get { return new esEntityDebuggerView[0]; }
        }

        protected virtual List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            return new List<esPropertyDescriptor>();
        }

        protected virtual esEntityCollectionBase CreateCollectionForPrefetch(string name)
        {
            return null;
        }

        protected void SetPreSave(string name, esEntity entity)
        {
        }

        protected void RemovePreSave(string name)
        {
        }

        protected void SetPostSave(string name, esEntityCollectionBase collection)
        {
        }

        protected void RemovePostSave(string name)
        {
        }

        protected virtual void ApplyPreSaveKeys()
        {
        }

        protected virtual void ApplyPostSaveKeys()
        {
        }

        #endregion
    }

    public class esEntityDebuggerView
    {
    }

    public class esPropertyDescriptor
    {
        public esPropertyDescriptor(object containingObject, string name, Type propertyType, object item)
        {
        }
    }
}
