/*
 * Reads and writes rows of a download register whose physical table name is looked up at run time
 * from BookName through CLS_MAESTRA.GetHeaderTableName. Reads build SQL text with String.Format,
 * run it through SqlHelper, and pass each returned row to GetEntityObject(DataRow) to build
 * CLS_RegistroComprobantesDescargados objects. Insert and Update instead hand typed column lists
 * to the book helpers in Functions. The other methods query a CFD table named in global config, a
 * table from the gMaestraSAT book, and two stored procedures keyed by a session id. Every method
 * uses the ConnectionString property, so it must be set before any call.
 */
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.PROCNASA.DataAccess;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer
{
    public class CLS_RegistroComprobantesDescargados_DAL
    {

        /// <summary>
        /// Key passed both to GetHeaderTableName and to Functions.InsertinBook/UpdateinBook; the
        /// real table name is never hard-coded here.
        /// </summary>
        public const string BookName = "RegistroDescargadosSAT";

        /// <summary>
        /// Used only in GetCancelledResults, and only for its BookName.
        /// </summary>
        private CLS_gMaestraSAT_DAL mi_CLS_gMaestraSAT_DAL;
        /// <summary>
        /// Only GetCancelledResults uses this shared instance; the other methods create a fresh
        /// CLS_MAESTRA for each call and copy this.ConnectionString into it.
        /// </summary>
        private CLS_MAESTRA mi_Maestra_DAL;
        private string mi_strConnectionString;
        public CLS_RegistroComprobantesDescargados_DAL()
        {
            // When the global string is null or empty, ConnectionString stays null until a caller
            // assigns it.
            if (!String.IsNullOrEmpty(PROCNASA.GLOBAL.CONFIG.SystemConnectionString))
                this.ConnectionString = PROCNASA.GLOBAL.CONFIG.SystemConnectionString;

            if (this.mi_CLS_gMaestraSAT_DAL == null)
                this.mi_CLS_gMaestraSAT_DAL = new CLS_gMaestraSAT_DAL();

            if (this.mi_Maestra_DAL == null)
                this.mi_Maestra_DAL = new CLS_MAESTRA();

        }

        public string ConnectionString
        {
            get { return mi_strConnectionString; }
            set { mi_strConnectionString = value; }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit between quotes in SQL text, for example
        /// O'Neil becomes O''Neil. A null passes through as null, and String.Format renders that as
        /// an empty literal.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Splits on commas, strips whitespace and any quotes around each item, escapes it, and
        /// joins the items with "', '" so the caller only adds the outer quotes. For example, "a,
        /// 'b'" becomes a', 'b, which inside ( '{0}' ) gives 'a', 'b'. An empty segment, as in
        /// "a,,b", becomes ''.
        /// </summary>
        private static string BuildSqlInListItems(string values)
        {
            string[] items = values.Split(',');
            for (int i = 0; i < items.Length; i++)
                items[i] = EscapeSqlLiteral(items[i].Trim(' ', '\t', '\r', '\n', '\''));
            return String.Join("', '", items);
        }

        /// <summary>
        /// Columns holding DBNull leave the property at whatever the new object holds by default.
        /// Any error, such as a missing column, is rethrown as a plain Exception that keeps only
        /// the message.
        /// </summary>
        public CLS_RegistroComprobantesDescargados GetEntityObject(DataRow row)
        {
            try
            {
                CLS_RegistroComprobantesDescargados info = new CLS_RegistroComprobantesDescargados();
                if (row["regdesca_iIDPK"] != DBNull.Value)
                    info.Id = Convert.ToInt32(row["regdesca_iIDPK"]);
                if (row["regdesca_vAño"] != DBNull.Value)
                    info.Año = Convert.ToInt32(row["regdesca_vAño"]);
                if (row["regdesca_vMes"] != DBNull.Value)
                    info.Mes = Convert.ToInt32(row["regdesca_vMes"]);
                if (row["regdesca_vDía"] != DBNull.Value)
                    info.Dia = Convert.ToInt32(row["regdesca_vDía"]);
                if (row["regdesca_vTotalComprobantes"] != DBNull.Value)
                    info.TotalComprobantes = Convert.ToInt32(row["regdesca_vTotalComprobantes"]);
                // Only a stored value of exactly 1 counts as downloaded; 0, 2 or any other number
                // gives false.
                if (row["regdesca_iDescargado"] != DBNull.Value)
                    info.Descargado = (Convert.ToInt32(row["regdesca_iDescargado"]) == 1);
                // A non-null but empty value maps to DateTime.MinValue. This matches Insert and
                // Update, which write MinValue as an empty string. Any other text goes through
                // Convert.ToDateTime.
                if (row["regdesca_dFechaUltimoComprobante"] != DBNull.Value)
                    if (!String.IsNullOrEmpty(row["regdesca_dFechaUltimoComprobante"].ToString()))
                        info.FechaUltimoComprobante = Convert.ToDateTime(row["regdesca_dFechaUltimoComprobante"]);
                    else
                        info.FechaUltimoComprobante = DateTime.MinValue;
                // The comprobante number column is read into SerieFolio.
                if (row["regdesca_cNumeroComprobante"] != DBNull.Value)
                    info.SerieFolio = row["regdesca_cNumeroComprobante"].ToString();
                if (row["regdesca_vTipoComprobante"] != DBNull.Value)
                    info.TipoComprobante = row["regdesca_vTipoComprobante"].ToString();
                return info;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns null when the table name cannot be resolved or no row has this id; the id is
        /// formatted into the SQL as an integer.
        /// </summary>
        public CLS_RegistroComprobantesDescargados GetEntityObject(int id)
        {
            string tableName = String.Empty;
            DataTable dt;
            try
            {
                CLS_RegistroComprobantesDescargados info = new CLS_RegistroComprobantesDescargados();
                CLS_MAESTRA maestraDal = new CLS_MAESTRA();
                maestraDal.ConnectionString = this.ConnectionString;

                tableName = maestraDal.GetHeaderTableName(CLS_RegistroComprobantesDescargados_DAL.BookName);

                if (!String.IsNullOrEmpty(tableName))
                {
                    dt = SqlHelper.ExecuteDatatable(String.Format("SELECT TOP 1 * FROM [{0}] WHERE [regdesca_iIDPK] = {1}", tableName, id), this.ConnectionString);
                    if (dt != null)
                    {
                        if (dt.Rows.Count > 0)
                        {
                            info = this.GetEntityObject(dt.Rows[0]);
                            return info;
                        }
                        else
                            return null;
                    }
                    else
                        return null;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// The subquery keeps, for each regdesca_cNumeroComprobante in that year and month, only
        /// the row with the highest id. The outer filter then drops those latest rows that are not
        /// marked downloaded. So a number whose newest row has regdesca_iDescargado = 0 is left
        /// out, even if an older row had 1. Rows come back in id order, and the method returns null
        /// rather than an empty list when nothing matches.
        /// </summary>
        public List<CLS_RegistroComprobantesDescargados> GetEntityObjectsByMesAño(int mes, int año)
        {
            string tableName = String.Empty;
            DataTable dt;
            try
            {
                CLS_MAESTRA maestraDal = new CLS_MAESTRA();
                maestraDal.ConnectionString = this.ConnectionString;

                tableName = maestraDal.GetHeaderTableName(CLS_RegistroComprobantesDescargados_DAL.BookName);

                dt = SqlHelper.ExecuteDatatable(String.Format("SELECT * FROM [{0}] WITH(NOLOCK) WHERE [regdesca_iIDPK] IN (SELECT MAX([regdesca_iIDPK]) as 'regdesca_iIDPK' FROM [{0}] WITH(NOLOCK) WHERE [regdesca_vAño] = {1} AND [regdesca_vMes] = {2} GROUP BY [regdesca_cNumeroComprobante]) AND [regdesca_iDescargado] = 1 AND [regdesca_vMes] = {2} AND [regdesca_vAño] = {1} Order By [regdesca_iIDPK]", tableName, año, mes), this.ConnectionString);
                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                    {
                        List<CLS_RegistroComprobantesDescargados> list = new List<CLS_RegistroComprobantesDescargados>();
                        foreach (DataRow row in dt.Rows)
                        {
                            list.Add(this.GetEntityObject(row));
                        }
                        return list;
                    }
                    else
                        return null;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Uses the same latest-row-per-number rule as GetEntityObjectsByMesAño, but over a date
        /// range that includes both ends at one-second precision. An fhaFin at 00:00:00 therefore
        /// leaves out later rows of that same day. The type must equal one of the two values given:
        /// with "E" and "R" the clause becomes IN ('E', 'R'). A null argument turns into ''.
        /// Returns null when no row matches.
        /// </summary>
        public List<CLS_RegistroComprobantesDescargados> GetEntityObjectsByFechaInicioYFin(DateTime fhaInicio, DateTime fhaFin, string emitidos, string recibidos)
        {
            string tableName = String.Empty;
            DataTable dt;
            try
            {
                CLS_MAESTRA maestraDal = new CLS_MAESTRA();
                maestraDal.ConnectionString = this.ConnectionString;

                tableName = maestraDal.GetHeaderTableName(CLS_RegistroComprobantesDescargados_DAL.BookName);

                dt = SqlHelper.ExecuteDatatable(String.Format(@"
                    SELECT 
	                    * 
                    FROM [{0}] WITH(NOLOCK) 
                    WHERE [regdesca_iIDPK] IN (
	                    SELECT MAX([regdesca_iIDPK]) as 'regdesca_iIDPK' 
	                    FROM [{0}] WITH(NOLOCK) 
	                    WHERE [regdesca_dFechaUltimoComprobante] >= '{1}' AND [regdesca_dFechaUltimoComprobante] <= '{2}' 		                      
	                    GROUP BY [regdesca_cNumeroComprobante]
                    ) AND 
	                    [regdesca_iDescargado] = 1 AND 
	                    [regdesca_dFechaUltimoComprobante] >= '{1}' AND [regdesca_dFechaUltimoComprobante] <= '{2}' AND 
	                    [regdesca_vTipoComprobante] IN ('{3}', '{4}') 
                    Order By [regdesca_iIDPK]", tableName, fhaInicio.ToString("yyyy-MM-dd HH:mm:ss"), fhaFin.ToString("yyyy-MM-dd HH:mm:ss"), EscapeSqlLiteral(emitidos), EscapeSqlLiteral(recibidos)), this.ConnectionString);
                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                    {
                        List<CLS_RegistroComprobantesDescargados> list = new List<CLS_RegistroComprobantesDescargados>();
                        foreach (DataRow row in dt.Rows)
                        {
                            list.Add(this.GetEntityObject(row));
                        }
                        return list;
                    }
                    else
                        return null;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// TOP 1 has no ORDER BY, so when several rows share the day, month, year and type, the
        /// server picks which one comes back. A null tipoComprobante fails at Trim, and that error
        /// is rethrown as a plain Exception.
        /// </summary>
        public CLS_RegistroComprobantesDescargados GetEntityObjectByFecha(int dia, int mes, int año, string tipoComprobante)
        {
            string tableName = String.Empty;
            DataTable dt;
            try
            {
                CLS_MAESTRA maestraDal = new CLS_MAESTRA();
                maestraDal.ConnectionString = this.ConnectionString;

                tableName = maestraDal.GetHeaderTableName(CLS_RegistroComprobantesDescargados_DAL.BookName);

                dt = SqlHelper.ExecuteDatatable(String.Format("SELECT TOP 1 * FROM [{0}] WITH(NOLOCK) WHERE [regdesca_vAño] = {1} AND [regdesca_vMes] = {2} AND [regdesca_vDía] = {3} AND [regdesca_vTipoComprobante] = '{4}'", tableName, año, mes, dia, EscapeSqlLiteral(tipoComprobante.Trim())), this.ConnectionString);
                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                    {
                        CLS_RegistroComprobantesDescargados info = this.GetEntityObject(dt.Rows[0]);
                        return info;
                    }
                    else
                        return null;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// True only when a matching row exists and its Id is positive.
        /// </summary>
        public bool FechaExists(int dia, int mes, int año, string tipoComprobante)
        {
            CLS_RegistroComprobantesDescargados info = this.GetEntityObjectByFecha(dia, mes, año, tipoComprobante);

            return (info != null && info.Id > 0);
        }

        /// <summary>
        /// Returns the value from InsertinBook, or Int32.MinValue when info is null or the table
        /// name cannot be resolved. The Id is not sent as a column; the book insert supplies it.
        /// Every value is passed as a string tagged with its field type.
        /// </summary>
        public int Insert(CLS_RegistroComprobantesDescargados info)
        {
            List<CLS_FieldValues> columns;
            int id;

            try
            {
                if (info != null)
                {
                    columns = new List<CLS_FieldValues>();

                    columns.Add(new CLS_FieldValues("regdesca_vAño", info.Año.ToString(), ModEnums.FieldType.Numeric));
                    columns.Add(new CLS_FieldValues("regdesca_iDescargado", (info.Descargado == true ? "1" : "0"), ModEnums.FieldType.Numeric));
                    columns.Add(new CLS_FieldValues("regdesca_vDía", info.Dia.ToString(), ModEnums.FieldType.Numeric));
                    // MinValue is stored as an empty string, the form GetEntityObject reads back
                    // as MinValue. Any other date is written as invariant "yyyy-MM-dd HH:mm:ss" text.
                    columns.Add(new CLS_FieldValues("regdesca_dFechaUltimoComprobante", (info.FechaUltimoComprobante > DateTime.MinValue ? info.FechaUltimoComprobante.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : String.Empty), ModEnums.FieldType.String));
                    columns.Add(new CLS_FieldValues("regdesca_vMes", info.Mes.ToString(), ModEnums.FieldType.Numeric));
                    columns.Add(new CLS_FieldValues("regdesca_cNumeroComprobante", info.SerieFolio, ModEnums.FieldType.Text));
                    columns.Add(new CLS_FieldValues("regdesca_vTotalComprobantes", info.TotalComprobantes.ToString(), ModEnums.FieldType.Numeric));
                    columns.Add(new CLS_FieldValues("regdesca_vTipoComprobante", info.TipoComprobante, ModEnums.FieldType.Text));

                    // The resolved name is only checked for being non-empty; InsertinBook is given
                    // BookName, not the table name.
                    string tableName = new CLS_MAESTRA() { ConnectionString = this.ConnectionString }.GetHeaderTableName(CLS_RegistroComprobantesDescargados_DAL.BookName);

                    if (!String.IsNullOrEmpty(tableName))
                        id = Functions.InsertinBook(CLS_RegistroComprobantesDescargados_DAL.BookName, columns, null, this.ConnectionString);
                    else
                        id = Int32.MinValue;
                }
                else
                    id = Int32.MinValue;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return id;
        }

        /// <summary>
        /// Sends the same column set as Insert and picks the row by info.Id. It returns what
        /// UpdateinBook returns, or Int32.MinValue when info is null or no table is found.
        /// </summary>
        public int Update(CLS_RegistroComprobantesDescargados info)
        {
            List<CLS_FieldValues> columns;
            int id;

            try
            {
                if (info != null)
                {
                    columns = new List<CLS_FieldValues>();

                    columns.Add(new CLS_FieldValues("regdesca_vAño", info.Año.ToString(), ModEnums.FieldType.Numeric));
                    columns.Add(new CLS_FieldValues("regdesca_iDescargado", (info.Descargado == true ? "1" : "0"), ModEnums.FieldType.Numeric));
                    columns.Add(new CLS_FieldValues("regdesca_vDía", info.Dia.ToString(), ModEnums.FieldType.Numeric));
                    // MinValue is written as an empty string, the same as in Insert.
                    columns.Add(new CLS_FieldValues("regdesca_dFechaUltimoComprobante", (info.FechaUltimoComprobante > DateTime.MinValue ? info.FechaUltimoComprobante.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : String.Empty), ModEnums.FieldType.String));
                    columns.Add(new CLS_FieldValues("regdesca_vMes", info.Mes.ToString(), ModEnums.FieldType.Numeric));
                    columns.Add(new CLS_FieldValues("regdesca_cNumeroComprobante", info.SerieFolio, ModEnums.FieldType.Text));
                    columns.Add(new CLS_FieldValues("regdesca_vTotalComprobantes", info.TotalComprobantes.ToString(), ModEnums.FieldType.Numeric));
                    columns.Add(new CLS_FieldValues("regdesca_vTipoComprobante", info.TipoComprobante, ModEnums.FieldType.Text));

                    string tableName = new CLS_MAESTRA() { ConnectionString = this.ConnectionString }.GetHeaderTableName(CLS_RegistroComprobantesDescargados_DAL.BookName);

                    if (!String.IsNullOrEmpty(tableName))
                        id = Functions.UpdateinBook(CLS_RegistroComprobantesDescargados_DAL.BookName, columns, null, info.Id, this.ConnectionString);
                    else
                        id = Int32.MinValue;
                }
                else
                    id = Int32.MinValue;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return id;
        }

        /// <summary>
        /// Returns what SqlHelper.ExecuteNonQuery returns for the DELETE, or Int32.MinValue when
        /// the table name cannot be resolved.
        /// </summary>
        public int Delete(int id)
        {
            string tableName = String.Empty;
            int retValue;
            try
            {
                tableName = new CLS_MAESTRA() { ConnectionString = this.ConnectionString }.GetHeaderTableName(CLS_RegistroComprobantesDescargados_DAL.BookName);

                if (!String.IsNullOrEmpty(tableName))
                {
                    retValue = SqlHelper.ExecuteNonQuery(String.Format("DELETE FROM [{0}] WHERE [regdesca_iIDPK] = {1}", tableName, id), this.ConnectionString);
                }
                else
                {
                    retValue = Int32.MinValue;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return retValue;
        }

        /// <summary>
        /// Takes the table name from global config, not from the book lookup. It selects a fixed
        /// column list for rows whose CFDIMPId equals SessionId. Returns null when the config name
        /// is empty.
        /// </summary>
        public DataTable GetImportedResults(int SessionId)
        {
            DataTable retValue;
            string tableName = PROCNASA.GLOBAL.CONFIG.CFDsTableName;
            DataTable dt = new DataTable();

            try
            {
                if (!string.IsNullOrEmpty(tableName))
                {
                    DataTable result = SqlHelper.ExecuteDatatable(String.Format(@"
                        SELECT [CFDId], [CFDUUIDGenerado], [CFDVersion], [CFDSerie], [CFDFmaPago], [CFDFolio], [CFDFechayHora], [CFDFechaTimbrado], [CFDMoneda], [CFDTipoCambio], [CFDTipoComprobante], [CFDFormadePago], [CFDMetododePago], [EmisorRFC], [EmisorNombre], [EmisorRegimenFiscal], [ReceptorRFC], [ReceptorNombre], [CFDTotal], [CFDTotalRetenidoIVA], [CFDTotalRetenidoISR], [CFDTotalIEPS], [CFDTotalImpuestos], [CFDTotalTrasladoIVA], [CFDTotalTrasladoIVA_Tasa0], [CFDTotalTrasladoIVA_Exento], [ArchivoNombre], [ArchivoPath], [ArchivofhaImportacion] FROM [{0}] WITH(NOLOCK) WHERE [CFDIMPId] = {1}", tableName, SessionId), this.ConnectionString, 900);

                    retValue = result;
                }
                else
                {
                    DataTable result = null;

                    retValue = result;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retValue;
        }

        /// <summary>
        /// Returns cancelled entries from the gMaestraSAT book table, optionally narrowed to a
        /// comma-separated list of STSCFDId values.
        /// </summary>
        public DataTable GetCancelledResults(DateTime StartDate, DateTime EndDate, string UUIDs)
        {
            try
            {
                string tableName = mi_Maestra_DAL.GetHeaderTableName(mi_CLS_gMaestraSAT_DAL.BookName);
                string Extra;

                // A null or empty UUIDs adds no filter, so every cancelled row in the window is
                // returned.
                if (!String.IsNullOrEmpty(UUIDs))
                {
                    Extra = String.Format("AND [STSCFDId] IN ( '{0}' )", BuildSqlInListItems(UUIDs));
                }
                else
                {
                    Extra = String.Empty;
                }

                string sDateInitial = String.Format("{0}-{1}-{2}", StartDate.Year, StartDate.Month, StartDate.Day);
                string sDateFinal = String.Format("{0}-{1}-{2}", EndDate.Year, EndDate.Month, EndDate.Day);

                // The window works on year and month only; day parts are not used. The start month
                // applies only in the start year, and the end month only in the end year. Example:
                // start year Y month 11 and end year Y+1 month 2 keep Y months 11–12 and Y+1
                // months 1–2. A row in Y month 5 fails because its year is not above Y and 5 is
                // below 11. When both dates fall in the same year, both month bounds apply.
                return SqlHelper.ExecuteDatatable(String.Format("SELECT [gSAT_vMesConsulta], [STSCFDId], [STSEstado], [STSEstatusCancelacion], [STScfdiEmisorRFC], [STScfdiReceptorRFC] FROM [{0}] WITH(NOLOCK) WHERE [gSAT_vAñoConsulta] >= {1} AND [gSAT_vAñoConsulta] <= {2} AND [STSEstado] = 'Cancelado' AND ([gSAT_vAñoConsulta] > {1} OR [gSAT_vMesConsulta] >= {3}) AND ([gSAT_vAñoConsulta] < {2} OR [gSAT_vMesConsulta] <= {4}) {5} ORDER BY [gSAT_vAñoConsulta], [gSAT_vMesConsulta]", tableName, StartDate.Year, EndDate.Year, StartDate.Month, EndDate.Month, Extra), ConnectionString, 900);
            }
            catch (Exception ex)
            {
                // The original exception's message is kept inside a fixed Spanish prefix, but its
                // type is not.
                throw new Exception(String.Format("Excepción al ejecutar consulta de los resultados cancelados. Detalles: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Runs the stored procedure SAT_ALL_ELIMINARCFDsRELACIONADOS for the session; the numeric
        /// result is ignored.
        /// </summary>
        public void DisposeTables(int SessionId)
        {
            try
            {
                int intResult = SqlHelper.ExecuteNonQuery(String.Format("EXEC [SAT_ALL_ELIMINARCFDsRELACIONADOS] {0}", SessionId), ConnectionString, 900);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the result set of SAT_ALL_GETRELACIONADOSPORIMPORTACIONTEMPC for the session
        /// as-is, with no null or row-count handling here.
        /// </summary>
        public DataTable GetReportResults(int SessionId)
        {
            DataTable retValue;
            DataTable dt = new DataTable();
            try
            {
                DataTable result = SqlHelper.ExecuteDatatable(String.Format("EXEC [SAT_ALL_GETRELACIONADOSPORIMPORTACIONTEMPC] {0}", SessionId), ConnectionString, 900);

                retValue = result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retValue;
        }
    }

}
