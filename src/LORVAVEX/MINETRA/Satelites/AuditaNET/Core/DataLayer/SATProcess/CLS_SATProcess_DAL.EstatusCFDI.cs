/*
 * Reads and updates CFDI records stored in the book database through SqlHelper, using the
 * connection string CONFIG.CONN_STRING_BOOK. The lookups read the first t_CFDIMetaData row for a
 * UUID. The status setters build a single SQL batch and send it in one call. Each batch first
 * deletes from t_BOOK_DTLS, then applies its own updates, then runs the same closing updates on
 * t_CFDIMetaData. Values placed inside quoted literals go through EscapeSqlText first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.Sockets;

using LORVAVEX.MINETRA.Data.Common;
using LORVAVEX.PROCNASA.GLOBAL;
using LORVAVEX.PROCNASA.Tools;

using LORVAVEX.PROCNASA.DataAccess;


namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.SATProcess
{
    public partial class CLS_SATProcess_DAL
    {
        /// <summary>
        /// Returns the ProcessId of the first t_CFDIMetaData row whose XMLUUID matches. It returns
        /// 0 when the table is null, when no row matches, or when the column is DBNull. Any error
        /// is rethrown as a new Exception that carries only the original message.
        /// </summary>
        public int GetIdMaestra(string UUID)
        {
            int ProcessId = 0;
            DataTable dataTable = null;

            try
            {
                dataTable = SqlHelper.ExecuteDatatable(String.Format("SELECT ProcessId FROM t_CFDIMetaData WHERE XMLUUID = '{0}'", EscapeSqlText(UUID)), CONFIG.CONN_STRING_BOOK);

                if (dataTable != null)
                {
                    if (dataTable.Rows.Count == 0)
                        return ProcessId;

                    if (dataTable.Rows[0]["ProcessId"] == DBNull.Value)
                        return 0;

                    // The value is converted through its string form, so a non-numeric value fails
                    // here and is rewrapped by the catch below.
                    ProcessId = Convert.ToInt32(dataTable.Rows[0]["ProcessId"].ToString());
                }
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Error al consultar el ID del proceso, Error: {0}", ex.Message));
            }
            return ProcessId;
        }
        /// <summary>
        /// Método que indica si existe la referencia XML en la tabla t_CFDIMetaData para el UUID
        /// </summary>
        /// <param name="UUID">UUID</param>
        /// <returns>True si existe la referencia XML, false si no existe o no existía registro</returns>
        public static bool ExistXMLgMaestraSAT(string UUID)
        {
            // Only the first matching row is checked. A DBNull path and an empty-string path both
            // count as "no XML".
            DataTable dataTable = null;
            try
            {
                dataTable = SqlHelper.ExecuteDatatable(String.Format("SELECT XMLFilePath FROM t_CFDIMetaData WHERE XMLUUID = '{0}'", EscapeSqlText(UUID)), CONFIG.CONN_STRING_BOOK);

                if (dataTable != null)
                {
                    if (dataTable.Rows.Count == 0)
                        return false;

                    if (dataTable.Rows[0]["XMLFilePath"] == DBNull.Value)
                        return false;

                    if (String.IsNullOrEmpty(dataTable.Rows[0]["XMLFilePath"].ToString()))
                        return false;    
                    
                    return true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Error al consultar el ID del proceso, Error: {0}", ex.Message));
            }
            return false;
        }
        /// <summary>
        /// Each array holds the UUID at index 0 and an optional validation date at index 1. An
        /// empty list returns true without contacting the database. Any failure is written to the
        /// console and returns false, so callers never see an exception.
        /// </summary>
        public static bool SetStatusByUUIDs(List<string[]> UUIDs, string Mssg)
        {
            string strQuery = String.Empty;

            try
            {
                if (UUIDs.Count == 0)
                    return true;

                strQuery += String.Format("DELETE FROM t_BOOK_DTLS WHERE XMLUUID = '{0}';", "@UUID");
                strQuery += String.Format("DELETE FROM t_BOOK_DTLS WHERE XMLUUID = ' {0}';", "@UUID");
                foreach (string[] UUID in UUIDs)
                {
                    // A blank date adds no filter. A date such as "2020-01-31" adds " AND
                    // Validacion <='...'" formatted with GlobalProperty.FormatDateTime. A null
                    // UUID[1] or an unparsable date throws, which the catch turns into false.
                    string strDateValida = (!String.IsNullOrEmpty(UUID[1].ToString().Trim())) ? String.Format(" AND Validacion <='{0}'", Convert.ToDateTime(UUID[1].ToString().Trim()).ToString(GlobalProperty.FormatDateTime)) : String.Empty;
                    // Index 0 is the UUID and Mssg becomes Observaciones. Both are quote-escaped,
                    // and the update time is the local DateTime.Now.
                    strQuery += String.Format("UPDATE SAT_Books_XML SET Actualizacion = '{1}', Observaciones = '{2}' WHERE XMLUUID = '{0}' {3}", EscapeSqlText(UUID[0]), DateTime.Now.ToString(GlobalProperty.FormatDateTime), EscapeSqlText(Mssg), strDateValida);
                }

                // The closing updates run in this order. Validity and XMLFilePathBak follow
                // whether EmissionConfirmationBytes is empty. XMLFilePath is cleared for NULL
                // ProcessID before 0 is turned into NULL, so rows that had 0 keep their path in
                // this batch. The "@UUID" argument fills no placeholder in these strings.
                strQuery += String.Format("UPDATE t_CFDIMetaData SET IsValid = 0, XMLFilePathBak = '' WHERE EmissionConfirmationBytes = ''; ", "@UUID");
                strQuery += String.Format("UPDATE t_CFDIMetaData SET IsValid = 1, XMLFilePathBak = XMLFilePath WHERE EmissionConfirmationBytes <> ''; ", "@UUID");
                strQuery += String.Format("UPDATE t_CFDIMetaData SET XMLFilePath = '' WHERE ProcessID IS NULL; ", "@UUID");
                strQuery += String.Format("UPDATE t_CFDIMetaData SET ProcessID = NULL WHERE ProcessID = 0; ", "@UUID");
                strQuery += String.Format(StringResources.a(87675050), "@UUID");

                // 900 is passed as the third argument, which SetStatusByUUID omits. The integer
                // result becomes a bool, so nonzero gives true and zero gives false.
                return Convert.ToBoolean(SqlHelper.ExecuteNonQuery(strQuery, CONFIG.CONN_STRING_BOOK, 900));
            }
            catch (Exception ex)
            {
                Console.WriteLine(String.Format("SPProcnasaWCF.SetStatusByUUIDs Qry: {0}", ex.Message));
                return false;
            }
        }
        /// <summary>
        /// Same flow as SetStatusByUUIDs, but each DataRow supplies its UUID and date through
        /// columns named by StringResources.a. A DBNull or unparsable date throws inside the loop,
        /// and the catch turns that into false.
        /// </summary>
        public static bool SetStatusByUUID(DataTable dt)
        {
            string strQuery = String.Empty;

            try
            {
                if (dt.Rows.Count == 0)
                    return true;

                strQuery += String.Format("DELETE FROM t_BOOK_DTLS WHERE XMLUUID = '{0}';", "@UUID");
                strQuery += String.Format("DELETE FROM t_BOOK_DTLS WHERE XMLUUID = ' {0}';", "@UUID");
                foreach (DataRow row in dt.Rows)
                {
                    strQuery += String.Format(StringResources.a(87818135), StringResources.a(87595847), EscapeSqlText(row[StringResources.a(87612991)].ToString()), Convert.ToDateTime(row[StringResources.a(87657059)]).ToString(GlobalProperty.FormatDateTime), DateTime.Now.ToString(GlobalProperty.FormatDateTime));
                }

                strQuery += String.Format("UPDATE t_CFDIMetaData SET IsValid = 0, XMLFilePathBak = '' WHERE EmissionConfirmationBytes = ''; ", "@UUID");
                strQuery += String.Format("UPDATE t_CFDIMetaData SET IsValid = 1, XMLFilePathBak = XMLFilePath WHERE EmissionConfirmationBytes <> ''; ", "@UUID");
                strQuery += String.Format("UPDATE t_CFDIMetaData SET XMLFilePath = '' WHERE ProcessID IS NULL; ", "@UUID");
                strQuery += String.Format("UPDATE t_CFDIMetaData SET ProcessID = NULL WHERE ProcessID = 0; ", "@UUID");
                strQuery += String.Format(StringResources.a(87675050), "@UUID");

                return Convert.ToBoolean(SqlHelper.ExecuteNonQuery(strQuery, CONFIG.CONN_STRING_BOOK));
            }
            catch (Exception ex)
            {
                Console.WriteLine(String.Format(StringResources.a(87817404), ex.Message));
                return false;
            }
        }
        /// <summary>
        /// Prefixes a comma before every item and then drops the first character. For ["a","b"],
        /// joined goes ",a" then ",a,b", and the result is "a,b". An empty list returns an empty
        /// string.
        /// </summary>
        private static string JoinNames(List<string> values)
        {
            string joined = string.Empty;
            if (values.Count == 0)
            {
                return string.Empty;
            }
            foreach (string item in values)
            {
                joined = string.Format("{0},{1}", joined, item);
            }
            return joined.Substring(1, joined.Length - 1);
        }
        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted SQL literal, for example
        /// O'Neil becomes O''Neil. Null is returned unchanged, and String.Format then renders it as
        /// an empty value.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// Método que cambia el último status al que se realizó el último procesos en el server (Extracción, Cálculo, Server)
        /// </summary>
        /// <param name="CFDIType">Tipo CFDI</param>
        /// <param name="ProcessId">Id de Proceso</param>
        /// <param name="estatus">True: OK, False: error</param>
        public static void SetStatusImport(int CFDIType, int ProcessId, bool estatus)
        {
            // A CFDIType of 0 maps to "RECEIVED" and every other value maps to "ISSUED". The
            // estatus flag is written as 1 or 0. The scalar returned by ExecuteScalar is
            // discarded.
            try
            {
                SqlHelper.ExecuteScalar(String.Empty +
                                        String.Format("DELETE FROM t_BOOK_DTLS WHERE XMLUUID = '{0}';", "@UUID") +
                                        String.Format("DELETE FROM t_BOOK_DTLS WHERE XMLUUID = ' {0}';", "@UUID") +
                                        String.Format(StringResources.a(87817361), StringResources.a(87675680), ((CFDIType == 0) ? "RECEIVED" : "ISSUED"), (estatus ? 1 : 0)) +
                                        String.Format(StringResources.a(87817441), ProcessId) +
                                        String.Format("UPDATE t_CFDIMetaData SET IsValid = 0, XMLFilePathBak = '' WHERE EmissionConfirmationBytes = ''; ", "@UUID") +
                                        String.Format("UPDATE t_CFDIMetaData SET IsValid = 1, XMLFilePathBak = XMLFilePath WHERE EmissionConfirmationBytes <> ''; ", "@UUID") +
                                        String.Format("UPDATE t_CFDIMetaData SET XMLFilePath = '' WHERE ProcessID IS NULL; ", "@UUID") +
                                        String.Format("UPDATE t_CFDIMetaData SET ProcessID = NULL WHERE ProcessID = 0; ", "@UUID") +
                                        String.Format(StringResources.a(87675050), "@UUID"),
                                         CONFIG.CONN_STRING_BOOK);
            }
            catch (Exception ex)
            {
                // Errors are printed to the console and swallowed, so the caller gets no
                // indication that the status update failed.
                string msj = String.Format("Error en SetStatusImport {0}", ex.Message);
                Console.WriteLine(msj);
                return;
            }
        }
    }
}
