// Stand-in for the host platform's LORVAVEX.PROCNASA.DataAccess assembly (SqlHelper and the
// install-time connection context), written on System.Data.SqlClient: every call really runs its SQL.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace LORVAVEX.PROCNASA.DataAccess
{
    /// <summary>
    /// Acceso a datos de SQL Server: consultas, comandos y procedimientos almacenados.
    /// Mientras un contexto de instalacion (CHKConnections) esta abierto, los comandos sobre su
    /// cadena de conexion corren en su conexion y su transaccion.
    /// </summary>
    public static class SqlHelper
    {
        /// <summary>Contexto de conexiones y transacciones abierto por la instalacion, o null.</summary>
        public static CLS_CHKConnections CHKConnections { get; set; }

        public static DataTable ExecuteDatatable(string query, string connectionString)
        {
            return ExecuteDatatable(query, connectionString, 30);
        }

        public static DataTable ExecuteDatatable(string query, string connectionString, int tOut)
        {
            return Run(connectionString, tOut, cmd =>
            {
                cmd.CommandText = query;
                return Fill(cmd);
            });
        }

        /// <summary>Ejecuta un texto SQL con parametros (llave del Hashtable = nombre, con o sin '@').</summary>
        public static DataTable ExecuteDatatable(string query, Hashtable parameters, string connectionString, int tOut)
        {
            return Run(connectionString, tOut, cmd =>
            {
                cmd.CommandText = query;
                AddParameters(cmd, parameters);
                return Fill(cmd);
            });
        }

        public static int ExecuteNonQuery(string query, string connectionString)
        {
            return ExecuteNonQuery(query, connectionString, 30);
        }

        public static int ExecuteNonQuery(string query, string connectionString, int timeout)
        {
            return Run(connectionString, timeout, cmd =>
            {
                cmd.CommandText = query;
                return cmd.ExecuteNonQuery();
            });
        }

        public static object ExecuteScalar(string query, string connectionString)
        {
            return ExecuteScalar(query, connectionString, 30);
        }

        public static object ExecuteScalar(string query, string connectionString, int timeout)
        {
            return Run(connectionString, timeout, cmd =>
            {
                cmd.CommandText = query;
                return cmd.ExecuteScalar();
            });
        }

        public static DataTable GetTableFromStoredProcedure(string procedure, Hashtable parameters, string connectionString)
        {
            return GetTableFromStoredProcedure(procedure, parameters, connectionString, 30);
        }

        /// <summary>
        /// Ejecuta un procedimiento almacenado; las llaves del Hashtable son los nombres de los
        /// parametros, con o sin '@'. Un DataTable se pasa como parametro de tipo tabla.
        /// </summary>
        public static DataTable GetTableFromStoredProcedure(string procedure, Hashtable parameters, string connectionString, int timeout)
        {
            return Run(connectionString, timeout, cmd =>
            {
                cmd.CommandText = procedure;
                cmd.CommandType = CommandType.StoredProcedure;
                AddParameters(cmd, parameters);
                return Fill(cmd);
            });
        }

        private static void AddParameters(SqlCommand cmd, Hashtable parameters)
        {
            if (parameters == null)
                return;
            foreach (DictionaryEntry entry in parameters)
            {
                string name = entry.Key.ToString();
                SqlParameter parameter = cmd.Parameters.AddWithValue(name.StartsWith("@") ? name : "@" + name, entry.Value ?? DBNull.Value);
                if (entry.Value is DataTable)
                    parameter.SqlDbType = SqlDbType.Structured;
            }
        }

        /// <summary>Indica si la base de datos de la cadena de conexion responde.</summary>
        public static bool VerifyDatabaseConnection(string connectionString)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool TableExists(string tableName, string connectionString)
        {
            object result = ExecuteScalar("SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = '" + Funciones.sqlEscape(tableName) + "'", connectionString);
            return Convert.ToInt32(result) > 0;
        }

        private static DataTable Fill(SqlCommand cmd)
        {
            DataTable table = new DataTable();
            using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                adapter.Fill(table);
            return table;
        }

        private static T Run<T>(string connectionString, int timeout, Func<SqlCommand, T> action)
        {
            SqlTransaction transaction = CHKConnections == null ? null : CHKConnections.GetTransaction(connectionString);
            if (transaction != null)
            {
                using (SqlCommand cmd = new SqlCommand { Connection = transaction.Connection, Transaction = transaction, CommandTimeout = timeout })
                    return action(cmd);
            }
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand { Connection = connection, CommandTimeout = timeout })
            {
                connection.Open();
                return action(cmd);
            }
        }
    }

    /// <summary>
    /// Conexiones y transacciones de la instalacion de un ensamblado: la del sistema, la de
    /// passwords y la de Estuder. Todo lo que se ejecute mientras esta abierto se confirma o se
    /// deshace junto.
    /// </summary>
    public class CLS_CHKConnections
    {
        public SqlTransaction SystemTransaction { get; private set; }
        public SqlTransaction PassTransaction { get; private set; }
        public SqlTransaction EstuderTransaction { get; private set; }

        public void StartConnectionsAndTransactions()
        {
            SystemTransaction = Begin(GLOBAL.CONFIG.SystemConnectionString);
            PassTransaction = Begin(GLOBAL.CONFIG.PassConnectionString);
            EstuderTransaction = Begin(GLOBAL.CONFIG.EstuderConnectionString);
        }

        internal SqlTransaction GetTransaction(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
                return null;
            if (connectionString == GLOBAL.CONFIG.SystemConnectionString) return SystemTransaction;
            if (connectionString == GLOBAL.CONFIG.PassConnectionString) return PassTransaction;
            if (connectionString == GLOBAL.CONFIG.EstuderConnectionString) return EstuderTransaction;
            return null;
        }

        public void CloseWithCommit()
        {
            Close(true);
        }

        public void CloseWithRollBack()
        {
            Close(false);
        }

        private void Close(bool commit)
        {
            foreach (SqlTransaction transaction in new[] { SystemTransaction, PassTransaction, EstuderTransaction })
            {
                if (transaction == null || transaction.Connection == null)
                    continue;
                SqlConnection connection = transaction.Connection;
                if (commit) transaction.Commit(); else transaction.Rollback();
                connection.Close();
            }
            SystemTransaction = PassTransaction = EstuderTransaction = null;
            if (SqlHelper.CHKConnections == this)
                SqlHelper.CHKConnections = null;
        }

        private static SqlTransaction Begin(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
                return null;
            SqlConnection connection = new SqlConnection(connectionString);
            connection.Open();
            return connection.BeginTransaction();
        }
    }

    /// <summary>Comando con su transaccion, para guardar un comprobante dentro de una transaccion del llamador.</summary>
    public class CLS_SqlCommandWithTransaction
    {
    }
}
