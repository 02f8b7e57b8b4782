// Stand-in for Oracle.ManagedDataAccess.Client (Oracle's net48 client is not served here): the
// connection, command, adapter, command builder and transaction members the code calls. There is no
// Oracle client in this build, so the connection refuses to open and nothing reaches a server.
using System;
using System.Data;

namespace Oracle.ManagedDataAccess.Client
{
    /// <summary>Conexión a Oracle: guarda la cadena de conexión; Open lanza porque no hay cliente de Oracle.</summary>
    public class OracleConnection : IDisposable
    {
        public OracleConnection(string connectionString) { ConnectionString = connectionString; }

        public string ConnectionString { get; }

        internal static NotSupportedException SinCliente()
        {
            return new NotSupportedException("No Oracle client in this build: the connection to Oracle cannot be opened.");
        }

        public void Open() { throw SinCliente(); }

        public OracleTransaction BeginTransaction(IsolationLevel isolationLevel) { throw SinCliente(); }

        public void Close() { }

        public void Dispose() { }
    }

    public class OracleCommand
    {
        public OracleConnection Connection { get; set; }
        public string CommandText { get; set; }
        public CommandType CommandType { get; set; }
        public OracleTransaction Transaction { get; set; }
    }

    /// <summary>Adaptador: Fill y Update abren la conexión del comando, y por tanto lanzan.</summary>
    public class OracleDataAdapter
    {
        public OracleCommand SelectCommand { get; set; }
        public OracleCommand InsertCommand { get; set; }

        public int Fill(DataSet dataSet, string srcTable) { SelectCommand.Connection.Open(); return 0; }

        public int Update(DataSet dataSet, string srcTable) { InsertCommand.Connection.Open(); return 0; }
    }

    public class OracleCommandBuilder
    {
        private readonly OracleDataAdapter adapter;

        public OracleCommandBuilder(OracleDataAdapter adapter) { this.adapter = adapter; }

        /// <summary>El INSERT se arma del esquema leído del servidor, que aquí no hay.</summary>
        public OracleCommand GetInsertCommand() { adapter.SelectCommand.Connection.Open(); return null; }
    }

    public class OracleTransaction
    {
        private OracleTransaction() { }

        public void Commit() { throw OracleConnection.SinCliente(); }

        public void Rollback() { throw OracleConnection.SinCliente(); }
    }
}
