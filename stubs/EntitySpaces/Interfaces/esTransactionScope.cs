// Stand-in for EntitySpaces.Interfaces (EntitySpaces is served by no registry): the transaction
// scope Logger uses, and the command runner every load and save goes through.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;

namespace EntitySpaces.Interfaces
{
    public enum esTransactionScopeOption
    {
        /// <summary>The scope runs its own transaction, whatever scope encloses it.</summary>
        RequiresNew
    }

    /// <summary>
    /// Loads and saves on this thread inside the scope share one connection and one transaction;
    /// it is committed on Dispose if Complete was called, and rolled back otherwise.
    /// </summary>
    public class esTransactionScope : IDisposable
    {
        [ThreadStatic]
        private static esTransactionScope _current;

        private readonly esTransactionScope _enclosing;
        private esCommandRunner _runner;
        private string _connectionString;
        private bool _complete;
        private bool _disposed;

        public esTransactionScope(esTransactionScopeOption option)
        {
            _enclosing = _current;
            _current = this;
        }

        internal static esTransactionScope Current
        {
            get { return _current; }
        }

        public void Complete()
        {
            _complete = true;
        }

        internal esCommandRunner Enlist(esConnectionElement element, IDataProviderFactory factory)
        {
            if (_runner == null)
            {
                DbConnection connection = factory.CreateConnection(element.ConnectionString);
                connection.Open();
                _runner = new esCommandRunner(connection, connection.BeginTransaction(), factory);
                _connectionString = element.ConnectionString;
            }
            else if (_connectionString != element.ConnectionString)
            {
                throw new NotSupportedException("A transaction scope works on one database only.");
            }
            return _runner;
        }

        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            _current = _enclosing;
            if (_runner != null)
            {
                if (_complete)
                    _runner.Transaction.Commit();
                else
                    _runner.Transaction.Rollback();
                _runner.Transaction.Dispose();
                _runner.Connection.Dispose();
            }
        }
    }

    /// <summary>Runs SQL on an open connection inside a transaction.</summary>
    internal sealed class esCommandRunner
    {
        internal esCommandRunner(DbConnection connection, DbTransaction transaction, IDataProviderFactory factory)
        {
            Connection = connection;
            Transaction = transaction;
            Factory = factory;
        }

        internal DbConnection Connection { get; private set; }
        internal DbTransaction Transaction { get; private set; }
        internal IDataProviderFactory Factory { get; private set; }

        /// <summary>
        /// Runs the work in the current transaction scope, or else on a connection of its own --
        /// for writes in a transaction that is committed when the work succeeds.
        /// </summary>
        internal static void Run(esConnection connection, bool write, Action<esCommandRunner> work)
        {
            esConnectionElement element = connection.Element;
            IDataProviderFactory factory = esProviderFactory.Factory;
            if (factory == null)
                throw new InvalidOperationException("No data provider; call DatabaseConnection.ConnectToDatabase first.");

            if (esTransactionScope.Current != null)
            {
                work(esTransactionScope.Current.Enlist(element, factory));
                return;
            }
            using (DbConnection db = factory.CreateConnection(element.ConnectionString))
            {
                db.Open();
                if (!write)
                {
                    work(new esCommandRunner(db, null, factory));
                    return;
                }
                using (DbTransaction transaction = db.BeginTransaction())
                {
                    work(new esCommandRunner(db, transaction, factory));
                    transaction.Commit();
                }
            }
        }

        /// <summary>A command for the SQL, with args bound to the parameters @p0, @p1, ...</summary>
        internal DbCommand Command(string sql, IList<object> args)
        {
            DbCommand command = Connection.CreateCommand();
            command.Transaction = Transaction;
            command.CommandText = sql;
            for (int i = 0; i < args.Count; i++)
            {
                DbParameter parameter = command.CreateParameter();
                parameter.ParameterName = Parameter(i);
                parameter.Value = args[i] ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
            return command;
        }

        internal static string Parameter(int index)
        {
            return "@p" + index.ToString(CultureInfo.InvariantCulture);
        }

        internal static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>A database value in the column's declared .NET type (null for NULL).</summary>
        internal static object FromDatabase(object value, esColumnMetadata column)
        {
            if (value == null || value is DBNull)
                return null;
            if (column.Type == typeof(object) || column.Type.IsInstanceOfType(value))
                return value;
            if (column.Type == typeof(DateTime) && value is string)
                return DateTime.Parse((string)value, CultureInfo.InvariantCulture);
            return Convert.ChangeType(value, column.Type, CultureInfo.InvariantCulture);
        }
    }
}
