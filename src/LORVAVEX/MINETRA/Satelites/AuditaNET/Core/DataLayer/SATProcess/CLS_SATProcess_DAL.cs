/*
 * Stores and reads the records of a search, download and import run: one SATProcess row per run
 * plus its SATProcessCFDI and SATProcessCANC child rows, which point to the run through ProcessId.
 * InsertProcess creates the run and returns its new Id. Child rows arrive in bulk through
 * InsertCFDI, InsertCANC or InsertTable. The status methods then count pending child rows, and the
 * setters update cookie, comments, end time and CFDI status for that Id. Everything except
 * InsertTable uses the book connection string from configuration. Most methods catch their own
 * errors and return 0, false, an empty string or null instead of throwing.
 */
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATProcess;
using LORVAVEX.PROCNASA.DataAccess;
using static LORVAVEX.PROCNASA.Funciones;
using Procnasa = LORVAVEX.PROCNASA;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.SATProcess
{
    public partial class CLS_SATProcess_DAL
    {
        /// <summary>
        /// Several queries build the child table names by appending CFDI or CANC to
        /// ProcessTableName, and InsertCFDI and InsertCANC write the names out in full. All of
        /// these must keep naming the same three tables.
        /// </summary>
        public const string ProcessTableName = "SATProcess";
        public const string CANCTableName = "SATProcessCANC";
        public const string CFDITableName = "SATProcessCFDI";

        private List<SATBooks> BookList;
        private int idMaestra;
        private int idComprobante;
        private int idImpuestoTras;
        private int idImpuestoRet;
        private int idPago;
        private int idPagoDocto;
        private int idPagoImpuesto;
        private int idPagoTras;
        private int idPagoRet;
        private int idRecibo;
        private int idBitacora;
        private int idComercioExteriorSAT;
        private int idComercioExteriorMercanciaSAT;
        private int idMercanciaDescripcionEspecificaSAT;
        private int idImpuestoProducto;
        private int idDetalleComprobante;
        private int idNumOrden;
        private int idValesDeDespensa;
        private int idValesDeDespensaDET;
        private int cveMaestra;
        private int cveComprobante;
        private int cveImpuestoTras;
        private int cveImpuestoRet;
        private int cvePago;
        private int cvePagoDocto;
        private int cvePagoImpuesto;
        private int cvePagoTras;
        private int cvePagoRet;
        private int cveRecibo;
        private int cveBitacora;
        private int cveComercioExteriorSAT;
        private int cveComercioExteriorMercanciaSAT;
        private int cveMercanciaDescripcionEspecificaSAT;
        private int cveImpuestoProducto;
        private int cveNumOrden;
        private int cveValesDeDespensa;
        private int cveValesDeDespensaDET;
        private string maestraTableName;
        private string comprobanteTableName;
        private string comprobanteDETTableName;
        private string impuestoTrasTableName;
        private string impuestoRetTableName;
        private string pagoTableName;
        private string pagoDoctoTableName;
        private string pagoImpuestoTableName;
        private string pagoTrasTableName;
        private string pagoRetTableName;
        private string reciboTableName;
        private string bitacoraTableName;
        private string comercioExteriorSATTableName;
        private string comercioExteriorMercanciaSATTableName;
        private string mercanciaDescripcionEspecificaSATTableName;
        private string impuestoProductoTableName;
        private string numOrdenTableNameValue;
        private string valesDeDespensaTableName;
        private string valesDeDespensaDETTableName;
        private bool isMISATIX;

        public static CLS_SATProcess_Info GetEntiyObject(int Id)
        {
            // Reads with the nolock table hint, so the row can reflect changes not yet committed
            // by another session. Only the first returned row is mapped.
            DataTable dtRes = SqlHelper.ExecuteDatatable(string.Format("SELECT * FROM SATProcess with(nolock) WHERE Id = {0};", Id), Procnasa.GLOBAL.CONFIG.CONN_STRING_BOOK);

            if (dtRes != null)
            {
                if (dtRes.Rows.Count > 0)
                    return GetEntiyObject(dtRes.Rows[0]);
            }

            // Reached both when the helper returns no table and when no row has this Id, so
            // callers must check for null.
            return null;
        }

        public static CLS_SATProcess_Info GetEntiyObject(DataRow rw)
        {
            // The row must contain every column read below, or the DataRow indexer throws. A
            // DBNull column falls back to 0, an empty string, false or DateTime.Today.
            CLS_SATProcess_Info res = new CLS_SATProcess_Info();

            res.Id = rw["Id"] == DBNull.Value ? 0 : Convert.ToInt32(rw["Id"].ToString());
            res.ProcessUser = rw["ProcessUser"] == DBNull.Value ? string.Empty : rw["ProcessUser"].ToString();
            // Date values pass through ToString and back through Convert.ToDateTime, which parses
            // with the current culture.
            res.InitialDate = rw["InitialDate"] == DBNull.Value ? DateTime.Today : Convert.ToDateTime(rw["InitialDate"].ToString());
            res.FinalDate = rw["FinalDate"] == DBNull.Value ? DateTime.Today : Convert.ToDateTime(rw["FinalDate"].ToString());
            res.StartOn = rw["StartOn"] == DBNull.Value ? DateTime.Today : Convert.ToDateTime(rw["StartOn"].ToString());
            res.EndOn = rw["EndOn"] != DBNull.Value ? Convert.ToDateTime(rw["EndOn"].ToString()) : DateTime.Today;
            res.SaveInvoice = rw["SaveInvoice"] != DBNull.Value ? Convert.ToBoolean(rw["SaveInvoice"]) : false;
            res.SaveReceived = rw["SaveReceived"] != DBNull.Value ? Convert.ToBoolean(rw["SaveReceived"]) : false;
            res.Complement = rw["Complement"] != DBNull.Value ? rw["Complement"].ToString() : string.Empty;
            res.SearchFinished = rw["SearchFinished"] != DBNull.Value ? Convert.ToBoolean(rw["SearchFinished"]) : false;
            res.DownloadFinished = rw["DownloadFinished"] != DBNull.Value ? Convert.ToBoolean(rw["DownloadFinished"]) : false;
            res.ImportFinished = rw["ImportFinished"] != DBNull.Value ? Convert.ToBoolean(rw["ImportFinished"]) : false;
            res.ImportFinished2 = rw["ImportFinished2"] != DBNull.Value ? Convert.ToBoolean(rw["ImportFinished2"]) : false;
            res.AmountFind = rw["AmountFind"] != DBNull.Value ? Convert.ToInt32(rw["AmountFind"].ToString()) : 0;
            res.AmountDownload = rw["AmountDownload"] != DBNull.Value ? Convert.ToInt32(rw["AmountDownload"].ToString()) : 0;
            res.AmountImport = rw["AmountImport"] != DBNull.Value ? Convert.ToInt32(rw["AmountImport"].ToString()) : 0;
            res.Overwrite = rw["Overwrite"] != DBNull.Value ? Convert.ToBoolean(rw["Overwrite"]) : false;
            res.ImportClients = rw["ImportClients"] != DBNull.Value ? Convert.ToBoolean(rw["ImportClients"]) : false;
            res.ImportSuppliers = rw["ImportSuppliers"] != DBNull.Value ? Convert.ToBoolean(rw["ImportSuppliers"]) : false;
            res.ImportEmployes = rw["ImportEmployes"] != DBNull.Value ? Convert.ToBoolean(rw["ImportEmployes"]) : false;
            res.ImportProducts = rw["ImportProducts"] != DBNull.Value ? Convert.ToBoolean(rw["ImportProducts"]) : false;
            res.ImportSuplierProduct = rw["ImportSuplierProduct"] != DBNull.Value ? Convert.ToBoolean(rw["ImportSuplierProduct"]) : false;
            res.ImportEmployesProduct = rw["ImportEmployesProduct"] != DBNull.Value ? Convert.ToBoolean(rw["ImportEmployesProduct"]) : false;
            res.Cookie = rw["Cookie"] != DBNull.Value ? rw["Cookie"].ToString() : string.Empty;
            res.KeepFiles = rw["KeepFiles"] != DBNull.Value ? Convert.ToBoolean(rw["KeepFiles"]) : false;
            res.RetryImport = rw["RetryImport"] != DBNull.Value ? Convert.ToInt32(rw["RetryImport"].ToString()) : 0;
            res.RetryImportReceived = rw["RetryImportReceived"] != DBNull.Value ? Convert.ToInt32(rw["RetryImportReceived"].ToString()) : 0;
            return res;
        }

        public static bool CanRetryProcess(int id)
        {
            // GetEntiyObject returns null for an unknown id, so the first property read below then
            // throws NullReferenceException.
            CLS_SATProcess_Info entity = GetEntiyObject(id);
            // A flag counts only when its retry counter is positive. For example, SaveInvoice
            // false, SaveReceived true and RetryImportReceived 2 give true, and with both flags
            // false the result is false whatever the counters hold.
            if (entity.SaveInvoice)
            {
                if (entity.RetryImport > 0)
                    return true;
            }
            if (entity.SaveReceived)
            {
                if (entity.RetryImportReceived > 0)
                    return true;
            }
            return false;
        }

        public static void InsertCFDI(DataTable dt)
        {
            // The constructor takes the connection string, so the bulk copy opens its own
            // connection for this write.
            SqlBulkCopy bulkCopy = new SqlBulkCopy(Procnasa.GLOBAL.CONFIG.CONN_STRING_BOOK);
            try
            {
                bulkCopy.DestinationTableName = "SATProcessCFDI"; // Destination Table  
                // Without ColumnMappings, SqlBulkCopy matches the DataTable columns to the table
                // columns by position, so the DataTable must list them in table order.
                bulkCopy.WriteToServer(dt);
                bulkCopy.Close();
            }
            catch (Exception e)
            {
                // The exception reaches the caller unchanged. The finally block still disposes the
                // bulk copy.
                throw;
            }
            finally
            {
                ((IDisposable)bulkCopy).Dispose();
            }
        }

        public static void InsertCANC(DataTable dt)
        {
            SqlBulkCopy bulkCopy = new SqlBulkCopy(Procnasa.GLOBAL.CONFIG.CONN_STRING_BOOK);
            try
            {
                bulkCopy.DestinationTableName = "SATProcessCANC"; // Destination Table  
                bulkCopy.WriteToServer(dt); //Write the rows in datatable to the database  
                bulkCopy.Close();
            }
            catch (SqlException e)
            {
                // Only SqlException is caught here and rethrown. Any other exception also reaches
                // the caller, and the finally block disposes in both cases.
                throw;
            }
            finally
            {
                ((IDisposable)bulkCopy).Dispose();
            }
        }

        /// <summary>
        /// Inserta el proceso base para la busqueda
        /// </summary>
        /// <param name="SATProcess"></param>
        /// <returns></returns>
        public static int InsertProcess(CLS_SATProcess_Info SATProcess)
        {
            // Stays 0 whenever anything fails, so callers read 0 as "no process created".
            int ProccesId = 0;

            try
            {
                // A null result ends the method with 0 before any SQL is built.
                PropertyInfo[] props = GetPropertyInfos(SATProcess);
                if (props == null)
                    return 0;

                string strIn = string.Empty;
                string strValue = string.Empty;

                // Id is skipped so the database assigns it. Each remaining property must be
                // DateTime, string, bool or int, so that every name added to strIn gets a matching
                // value in strValue.
                foreach (var item in props)
                {
                    if (item.Name != "Id")
                    {
                        strIn += string.Format("{0},", item.Name);

                        if (item.PropertyType == typeof(DateTime))
                            strValue += string.Format("'{0}',", ((DateTime)item.GetValue(SATProcess, null)).ToString("yyyy-MM-dd HH:mm:ss"));

                        if (item.PropertyType == typeof(string))
                            strValue += string.Format("'{0}',", Convert.ToString(item.GetValue(SATProcess, null)).Replace("'", "''"));

                        if (item.PropertyType == typeof(bool))
                            strValue += string.Format("{0},", item.GetValue(SATProcess, null).ToString().ToUpper() == "TRUE" ? "1" : "0");

                        if (item.PropertyType == typeof(int))
                            strValue += string.Format("{0},", item.GetValue(SATProcess, null).ToString());

                    }
                }

                // Removes the trailing comma from each list, turning "ProcessUser,SaveInvoice,"
                // into "ProcessUser,SaveInvoice". If no property besides Id is found, the list is
                // empty, Substring gets -1 and throws, and the catch returns 0.
                strIn = strIn.Substring(0, strIn.Length - 1);
                strValue = strValue.Substring(0, strValue.Length - 1);

                string query = string.Format("INSERT into [{0}] ({1}) values ({2});", ProcessTableName, strIn, strValue);
                query += string.Format("SELECT @@IDENTITY FROM [{0}] WHERE [{0}].Id = @@IDENTITY; ", ProcessTableName);
                // The second statement of the batch returns the identity value, so the first cell
                // of the resulting table holds the new Id.
                ProccesId = Convert.ToInt32(SqlHelper.ExecuteDatatable(query, Procnasa.GLOBAL.CONFIG.CONN_STRING_BOOK).Rows[0][0].ToString());
            }
            catch
            {
                ProccesId = 0;
            }

            return ProccesId;
        }

        public static string InsertTable(DataTable dt, string DestinationTable, ref SqlConnection connection)
        {
            // A null table or an empty destination name writes nothing and returns an empty
            // string, the same value as a successful write.
            if (dt == null)
                return string.Empty;
            if (string.IsNullOrEmpty(DestinationTable))
                return string.Empty;

            // The caller supplies and owns the connection, so several tables can be written on one
            // connection.
            SqlBulkCopy bulkCopy = new SqlBulkCopy(connection);
            try
            {
                bulkCopy.DestinationTableName = DestinationTable; // Destination Table  
                bulkCopy.WriteToServer(dt);
                bulkCopy.Close();
                return string.Empty;
            }
            catch (Exception e)
            {
                // The error comes back as text instead of being thrown. An empty return means
                // success and any other text is the failure message.
                return e.Message;
            }
            finally
            {
                ((IDisposable)bulkCopy).Dispose();
            }
        }

        #region Escritura de archivo de resultados

        public static bool CanLaunchResult(int ProccesId)
        {
            bool Resultado = false;
            try
            {
                // True once the run has at least one CFDI row. A query error also gives false, so
                // an error cannot be told apart from a run with no rows.
                Resultado = Convert.ToInt32(SqlHelper.ExecuteScalar(string.Format("select count(Id) from [{0}CFDI] where ProcessId = {1}", ProcessTableName, ProccesId), Procnasa.GLOBAL.CONFIG.CONN_STRING_BOOK)) > 0;
            }
            catch (Exception err)
            {
                Resultado = false;
            }
            return Resultado;
        }

        //Buscar si termino de descargar
        public static bool IsDownloadFinished(int ProccesId)
        {
            bool Resultado = false;
            try
            {
                // Counts CFDI rows of the run whose Exist is 0. The result is true while at least
                // one such row remains and false when none do or the query fails.
                Resultado = Convert.ToInt32(SqlHelper.ExecuteScalar(string.Format("select count(Id) from [{0}CFDI] where Exist = 0 AND ProcessId = {1}", ProcessTableName, ProccesId), Procnasa.GLOBAL.CONFIG.CONN_STRING_BOOK)) > 0;
            }
            catch (Exception err)
            {
                Resultado = false;
            }
            return Resultado;
        }

        //Buscar en si termino de importar
        public static bool IsImportFinished(int ProccesId)
        {
            bool Resultado = false;
            try
            {
                // True while at least one CFDI row of the run still has FinishedImport = 0. After
                // SetEndTimeToProcces has run, no such row remains, so this returns false.
                Resultado = Convert.ToInt32(SqlHelper.ExecuteScalar(string.Format("select count(Id) from [{0}CFDI] where FinishedImport = 0 AND ProcessId = {1}", ProcessTableName, ProccesId), Procnasa.GLOBAL.CONFIG.CONN_STRING_BOOK)) > 0;
            }
            catch (Exception err)
            {
                Resultado = false;
            }
            return Resultado;
        }

        //Buscar en si termino de importar los recibidos
        public static bool IsImportReceivedFinished(int ProccesId)
        {
            bool Resultado = false;
            try
            {
                // Same check as IsImportFinished, but over the CANC table, which is named by
                // appending CANC to ProcessTableName.
                Resultado = Convert.ToInt32(SqlHelper.ExecuteScalar(string.Format("select count(Id) from [{0}CANC] where FinishedImport = 0 AND ProcessId = {1}", ProcessTableName, ProccesId), Procnasa.GLOBAL.CONFIG.CONN_STRING_BOOK)) > 0;
            }
            catch (Exception err)
            {
                Resultado = false;
            }

            return Resultado;
        }

        #endregion

        #region Messages

        public static string GetCommentsProcess(int ProcessId)
        {
            string Comments;
            try
            {
                // An unknown Id, a NULL LastComments and a query error all yield an empty string.
                DataTable dtSessions = SqlHelper.ExecuteDatatable(string.Format("SELECT LastComments from [{0}] where Id = {1}", ProcessTableName, ProcessId), Procnasa.GLOBAL.CONFIG.CONN_STRING_BOOK);
                Comments = string.Empty;
                if (dtSessions != null)
                {
                    if (dtSessions.Rows.Count > 0)
                        Comments = dtSessions.Rows[0]["LastComments"] != DBNull.Value ? dtSessions.Rows[0]["LastComments"].ToString() : string.Empty;
                }
            }
            catch (Exception err)
            {
                Comments = string.Empty;
            }

            return Comments;
        }

        public static DataTable GetFinishStatus(int ProccesId)
        {
            DataTable dtFinish;
            try
            {
                // Returns every column of the process row. The table is empty for an unknown Id
                // and null on error, so callers must handle both.
                dtFinish = SqlHelper.ExecuteDatatable(string.Format("select * from [{0}] where Id = {1}", ProcessTableName, ProccesId), Procnasa.GLOBAL.CONFIG.CONN_STRING_BOOK);
            }
            catch (Exception err)
            {
                dtFinish = null;
            }

            return dtFinish;
        }

        public static string SetCookieToProcces(int ProccesId, string cookie)
        {
            string WordBook = string.Empty;
            DataTable dtBook;
            try
            {
                string Query = string.Empty;
                Query += string.Format("BEGIN TRANSACTION; ", ProcessTableName);
                // A null cookie is stored as an empty string, and single quotes are doubled.
                Query += string.Format("UPDATE [{1}] set [Cookie] = '{3}' WHERE Id = {2}; ", ProcessTableName, ProcessTableName, ProccesId, (cookie ?? string.Empty).Replace("'", "''"));
                // The update returns no result set, so the table returned by the helper comes from
                // this SELECT and holds the run's ProcessUser.
                Query += string.Format("SELECT ProcessUser From [{0}] WHERE Id = {1}; ", ProcessTableName, ProccesId);
                Query += string.Format("COMMIT; ", ProcessTableName);
                dtBook = SqlHelper.ExecuteDatatable(Query, Procnasa.GLOBAL.CONFIG.CONN_STRING_BOOK);
                if (dtBook != null)
                {
                    if (dtBook.Rows.Count > 0)
                    {
                        WordBook = dtBook.Rows[0]["ProcessUser"] == DBNull.Value ? string.Empty : dtBook.Rows[0]["ProcessUser"].ToString();
                    }

                }
            }
            catch (Exception ex)
            {
                // On failure the message goes to the console and the method returns an empty
                // string, as it also does for an unknown Id.
                Console.WriteLine(string.Format("NO se pudo actualizar el procesID: {0}", ex.Message));
                WordBook = string.Empty;
            }
            return WordBook;
        }

        public static bool SetFinishSearchToProcces(int ProccesId, string comments)
        {
            bool WordBook = false;
            try
            {
                // ExecuteScalar returns the first cell of the first result set, which is the
                // SELECT 1, so the result is true even when the update matched no row. The comment
                // text is cut through StringLimit with a limit of 100.
                bool Resultado = Convert.ToBoolean(SqlHelper.ExecuteScalar(string.Concat(
                        string.Format("BEGIN TRANSACTION; ", ProcessTableName),
                        string.Format("Update [{1}] set [SearchFinished] = 1, LastComments = '{3}' WHERE Id = {2}; ", ProcessTableName, ProcessTableName, ProccesId, (StringLimit(comments, 100, "") ?? string.Empty).Replace("'", "''")),
                        string.Format("SELECT 1; ", ProcessTableName),
                        string.Format("COMMIT; ", ProcessTableName)), Procnasa.GLOBAL.CONFIG.CONN_STRING_BOOK));
                WordBook = Resultado;
            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format("NO se pudo actualizar el procesID: {0}", ex.Message));
                WordBook = false;
            }
            return WordBook;
        }

        public static bool SetEndTimeToProcces(int ProccesId, DateTime EndTime)
        {
            bool WordBook = false;
            try
            {
                // All steps run in one transaction: the end time is set, every pending CFDI row is
                // marked as downloaded and imported, the pending CANC rows are marked as imported,
                // and both import flags on the process are set. EndOn is written to whole seconds.
                bool Resultado = Convert.ToBoolean(SqlHelper.ExecuteScalar(string.Format("BEGIN TRANSACTION; ", ProcessTableName)
                        + string.Format("Update [{0}] set [EndOn] = '{2}' WHERE Id = {1}; ", ProcessTableName, ProccesId, EndTime.ToString("yyyy-MM-dd HH:mm:ss"))
                        + string.Format("Update [{3}] set [DownloadFinished] = 1 WHERE ProcessId = {1} AND [DownloadFinished] = 0; ", ProcessTableName, ProccesId, ProcessTableName, CFDITableName)
                        + string.Format("Update [{3}] set [FinishedImport] = 1 WHERE ProcessId = {1} AND [FinishedImport] = 0; ", ProcessTableName, ProccesId, ProcessTableName, CFDITableName)
                        + string.Format("Update [{0}CANC] set [FinishedImport] = 1 WHERE ProcessId = {1} AND [FinishedImport] = 0; ", ProcessTableName, ProccesId, ProcessTableName, CFDITableName)
                        + string.Format("Update [{0}] set [ImportFinished] = 1, ImportFinished2 = 1 WHERE Id = {1}; ", ProcessTableName, ProccesId, ProcessTableName)
                        + string.Format("SELECT 1; ", ProcessTableName)
                        + string.Format("COMMIT; ", ProcessTableName), Procnasa.GLOBAL.CONFIG.CONN_STRING_BOOK));
                // True comes from the trailing SELECT 1, not from the number of rows updated.
                WordBook = Resultado;
            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format("NO se pudo actualizar el procesID: {0}", ex.Message));
                WordBook = false;
            }
            return WordBook;
        }

        public static bool AddMssgToProcess(int ProccesId, string Mssg)
        {
            bool WordBook = false;
            try
            {
                // Replaces LastComments instead of appending to it, with the message cut through
                // StringLimit with a limit of 400, a larger limit than SetFinishSearchToProcces
                // uses.
                bool Resultado = Convert.ToBoolean(SqlHelper.ExecuteScalar(string.Concat(
                        string.Format("BEGIN TRANSACTION; ", ProcessTableName),
                        string.Format("UPDATE [{1}] set [LastComments] = '{3}' WHERE Id = {2}; ", ProcessTableName, ProcessTableName, ProccesId, (StringLimit(Mssg, 400, "") ?? string.Empty).Replace("'", "''")),
                        string.Format("SELECT 1; ", ProcessTableName),
                        string.Format("COMMIT; ", ProcessTableName)), Procnasa.GLOBAL.CONFIG.CONN_STRING_BOOK));
                WordBook = Resultado;
            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format("NO se pudo actualizar el procesID: {0}", ex.Message));
                WordBook = false;
            }
            return WordBook;
        }


        #endregion


        /// <summary>
        /// Establece el Estatus del CFDI para saber si se genero o no
        /// </summary>
        /// <param name="SessionId"></param>
        /// <param name="UUID"></param>
        /// <param name="Status"></param>
        /// <returns></returns>
        public static bool SetCFDIStatus(int SessionId, string UUID, string Status)
        {
            // With an empty UUID this filter stays empty, and the update changes the Status of
            // every CFDI row of the run.
            string sUUID = string.Empty;
            bool WordBook;

            try
            {
                if (!string.IsNullOrEmpty(UUID))
                {
                    // Matches a UUID stored either exactly as given or with its hyphens removed. A
                    // stored value "AB-CD" matches the argument "ABCD", but a stored "ABCD" does
                    // not match the argument "AB-CD".
                    sUUID = string.Format(" AND (UUID = '{0}' or replace(UUID, '-', '') = '{0}') ", UUID.Replace("'", "''"));
                }

                // SessionId is compared with the ProcessId column. The boolean comes from
                // Convert.ToBoolean on the count ExecuteNonQuery returns, so zero means false and
                // any other count means true.
                bool Resultado = Convert.ToBoolean(SqlHelper.ExecuteNonQuery(string.Concat(
                        string.Format("BEGIN TRANSACTION; ", ProcessTableName),
                        string.Format("Update [{1}] set [Status] = '{4}' WHERE ProcessId = {2} {3}; ", ProcessTableName, CFDITableName, SessionId, sUUID, (Status ?? string.Empty).Replace("'", "''")),
                        string.Format("COMMIT; ", ProcessTableName)), Procnasa.GLOBAL.CONFIG.CONN_STRING_BOOK));
                WordBook = Resultado;
            }
            catch (Exception ex)
            {
                // On failure the message goes to the console and the result is false, the same as
                // when no row matched.
                Console.WriteLine(string.Format("NO se pudo actualizar el cfdi: {0}", ex.Message));
                WordBook = false;
            }
            return WordBook;
        }
    }
}
