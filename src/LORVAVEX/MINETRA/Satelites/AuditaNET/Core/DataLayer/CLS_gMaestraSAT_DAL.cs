/*
 * Reads audit records for the book named "AUDITA" from SQL Server and returns them either as
 * DataTables or as CLS_gMaestraInfo entities that the base class builds. Methods tied to a book
 * first ask CLS_MAESTRA, using this object's ConnectionString, for that book's header table name.
 * They then either splice that name into SQL text or call a stored procedure. Entity methods pass
 * each DataRow to base.GetEntityObjects with a CLS_gMaestraSATFieldNames column mapping. Each
 * method catches any failure inside its try and throws a new plain Exception that carries only the
 * message, so callers lose the original exception type and stack trace.
 */
#region << USINGS >>

using System;
using System.Collections;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

using LORVAVEX.PROCNASA;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.PROCNASA.GLOBAL;
using LORVAVEX.PROCNASA.BackgroundTask;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;

using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;

using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

#endregion

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer
{
    public partial class CLS_gMaestraSAT_DAL : CLS_gMaestraDAL
    {
        #region VARIABLES

        /// <summary>
        /// Column mapping returned by FieldName. GetEntityObjectsbyMesAñoNewSP reads this shared
        /// instance through FieldName, while GetEntityObjects and GetEntityObjectsNoContablilizadas
        /// create a fresh CLS_gMaestraSATFieldNames instead.
        /// </summary>
        private CLS_gMaestraSATFieldNames fieldNames = new CLS_gMaestraSATFieldNames();
        /// <summary>
        /// Working slot for the resolved header table name. Each method that reads it assigns it
        /// first from GetHeaderTableName(BookName), so between calls it holds the result of the
        /// most recent lookup.
        /// </summary>
        private string headerTableName = string.Empty;
        /// <summary>
        /// Backing field for IsMISATIX. It stays false until a caller sets the property.
        /// </summary>
        private bool misatixFlag = false;

        #endregion
        #region PROPIEDADES

        /// <summary>
        /// Fixed book key that the entity methods pass to GetHeaderTableName, so they all query the
        /// header table registered for "AUDITA".
        /// </summary>
        public override string BookName
        {
            get { return "AUDITA"; }
        }

        /// <summary>
        /// Hands the SAT column mapping to base-class routines under the base FieldNames type.
        /// </summary>
        public override CLS_gMaestraInfo.FieldNames FieldName
        {
            get
            {
                return this.fieldNames;
            }
        }

        public bool IsMISATIX
        {
            get
            {
                return this.misatixFlag;
            }
            set
            {
                this.misatixFlag = value;
            }
        }

        #endregion
        #region CONSTRUCTORES

        /// <summary>
        /// Takes no arguments. ConnectionString must be assigned before any method here is called,
        /// because every method reads it.
        /// </summary>
        public CLS_gMaestraSAT_DAL()
        {
        }

        #endregion
        #region METODOS
        /// <summary>
        /// Returns a single column, EncabezadoId, of distinct payment-link ids in ascending order.
        /// It covers printed, uncancelled comprobantes issued in month MES of year ANIO whose
        /// payment or related-document date also falls in ANIO. The CFD and PAGOS header table
        /// names are resolved first and spliced into the SQL under the aliases Relacionado and
        /// TM_Pago.
        /// </summary>
        public DataTable GetComprobantesConPagosNotas(int ANIO, int MES, System.DateTime DateDay)
        {
            StringBuilder oStringBuilder = new StringBuilder();

            CLS_MAESTRA oMaestra = new CLS_MAESTRA();
            oMaestra.ConnectionString = this.ConnectionString;
            // These lookups run before the try, so a failure here reaches the caller with its
            // original exception rather than the rewrapped one.
            var cfdTablename = oMaestra.GetHeaderTableName("CFD");
            var paymentTablename = oMaestra.GetHeaderTableName("PAGOS");

            try
            {
                // The payment-date filter below removes comprobantes that have no
                // TC_PagoComprobante row. For such rows both dates inside its ISNULL are null, and
                // a null comparison is not true, so every returned id is non-null.
                oStringBuilder.AppendLine(@"select distinct TC_PagoComprobante.EncabezadoId EncabezadoId");
                oStringBuilder.AppendLine(@"      From TM_Comprobante");
                oStringBuilder.AppendLine(@"      left join TC_PagoComprobante");
                oStringBuilder.AppendLine(@"          on TM_Comprobante.EncabezadoId = TC_PagoComprobante.EncabezadoId");
                // Giving the resolved payment table the alias TM_Pago lets the remaining clauses
                // use one fixed name, whatever table the PAGOS book maps to. It is matched on
                // TC_PagoComprobante.PagoId, not on the comprobante's own id.
                oStringBuilder.AppendLine(@"      left Join " + paymentTablename + " TM_Pago");
                oStringBuilder.AppendLine(@"          On TM_Pago.EncabezadoId = TC_PagoComprobante.PagoId");
                oStringBuilder.AppendLine(@"      left Join Mx_Catalogo TipoComprobanteRelacionado");
                oStringBuilder.AppendLine(@"          On TipoComprobanteRelacionado.Catalogo = 'TipoComprobanteRelacionado'");
                oStringBuilder.AppendLine(@"             And TipoComprobanteRelacionado.Nombre = TM_Comprobante.TipoRelacion");
                // Two-step catalog lookup: the TipoComprobanteRelacionado row found by the
                // relation type supplies, in its Content column, the catalog name used for the
                // second lookup by the same relation type.
                oStringBuilder.AppendLine(@"      left join Mx_Catalogo DocumentoRelacionado");
                oStringBuilder.AppendLine(@"          On DocumentoRelacionado.Catalogo = TipoComprobanteRelacionado.Content");
                oStringBuilder.AppendLine(@"             And DocumentoRelacionado.Nombre = TM_Comprobante.TipoRelacion");
                // Related CFD header rows are matched by UUID against the comprobante's UUIDPago.
                oStringBuilder.AppendLine(@"      left join " + cfdTablename + " Relacionado");
                oStringBuilder.AppendLine(@"          On Relacionado.UUID = TM_Comprobante.UUIDPago");
                oStringBuilder.AppendLine(@"      left join TM_PagoDocRelacionado");
                oStringBuilder.AppendLine(@"          on TM_PagoDocRelacionado.EncabezadoId = TC_PagoComprobante.EncabezadoId");
                oStringBuilder.AppendLine(@"      Where TM_Comprobante.Imprimir = 1");
                oStringBuilder.AppendLine(@"          and TM_Comprobante.Cancelado = 0");
                // ANIO and MES are written into the SQL as plain integers. For example, MES = 4
                // keeps only comprobantes whose FechaEmision month is 4.
                oStringBuilder.AppendLine(string.Format(@"          and YEAR(TM_Comprobante.FechaEmision) = {0}", ANIO));
                oStringBuilder.AppendLine(string.Format(@"          and MONTH(TM_Comprobante.FechaEmision) = {0}", MES));
                // Style 112 renders a date as fixed-width yyyyMMdd text, so comparing it as a
                // string orders the same as comparing dates. The bounds come from ANIO, not
                // from the server clock. For year N the accepted range is the text N0101
                // through N1231. The payment date comes from TM_Pago.Fecha, or from the related
                // document's FechaEmision when there is no TM_Pago row.
                oStringBuilder.AppendLine(string.Format(@"          and Convert(varchar(max),isnull(TM_PAGO.Fecha,TM_PagoDocRelacionado.FechaEmision),112) >=(Convert(varchar(max),{0})+'0101')", ANIO));
                oStringBuilder.AppendLine(string.Format(@"          and Convert(varchar(max),isnull(TM_PAGO.Fecha,TM_PagoDocRelacionado.FechaEmision),112) <=(Convert(varchar(max),{0})+'1231')", ANIO));
                // AND binds tighter than OR, so this reads as (both E_Trasladado and E_Retenido
                // below 1) or Tipo is 'PAGOS' or TipoComprobante is 'PAGOS'.
                oStringBuilder.AppendLine(@"          and(E_Trasladado < 1 And E_Retenido < 1 Or Tipo = 'PAGOS' Or TipoComprobante = 'PAGOS')");
                // The null alternatives keep rows that have no matching payment row. A payment row
                // must belong to book PAGOS and have DescargarXMLSAT equal to 1 or unset.
                oStringBuilder.AppendLine(string.Format(@"          and(TM_Pago.BookName = 'PAGOS' or TM_Pago.BookName is null)
                                                            and (TM_Pago.DescargarXMLSAT = 1 OR TM_Pago.DescargarXMLSAT is NULL)"));
                oStringBuilder.AppendLine(@"      Order By TC_PagoComprobante.EncabezadoId");

                DataTable dtResult = SqlHelper.ExecuteDatatable(oStringBuilder.ToString(), this.ConnectionString, 0);
                return dtResult;
            }
            catch (System.Exception ex)
            {
                // Only the message survives the rewrap. The SqlException type and its error number
                // are not passed on.
                throw new System.Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns payroll receipts with a UUID whose stamp date lies between FistDate and LastDate
        /// and in FistDate's month and year, oldest stamp first. Each row combines TM_Nomina
        /// columns with the same table read again under the alias TIMBRADO, plus an employee link
        /// taken from a catalog.
        /// </summary>
        public DataTable GetRecibosNomina(DateTime FistDate, DateTime LastDate, DateTime DayDate)
        {
            StringBuilder oStringBuilder = new StringBuilder();

            CLS_MAESTRA oMaestra = new CLS_MAESTRA();
            oMaestra.ConnectionString = this.ConnectionString;
            var cfdTablename = oMaestra.GetHeaderTableName("CFD");
            var nominaTablename = oMaestra.GetHeaderTableName("NOMINA");

            try
            {
                oStringBuilder.AppendLine(@"SELECT");
                oStringBuilder.AppendLine(@"    TM_Nomina.EncabezadoId EncabezadoId,");
                oStringBuilder.AppendLine(@"    TIMBRADO.Comprobante Comprobante,");
                oStringBuilder.AppendLine(@"    TM_Nomina.IdNomOrigen IdNomOrigen,");
                oStringBuilder.AppendLine(@"    TIMBRADO.UUID UUID,");
                oStringBuilder.AppendLine(@"    TM_Nomina.FechaPago FechaPago,");
                oStringBuilder.AppendLine(@"    TM_Nomina.Emisor_Nombre Emisor_Nombre,");
                oStringBuilder.AppendLine(@"    TM_Nomina.Emisor_Rfc Emisor_Rfc,");
                oStringBuilder.AppendLine(@"    TM_Nomina.Receptor_Nombre Receptor_Nombre,");
                oStringBuilder.AppendLine(@"    TM_Nomina.Receptor_Rfc Receptor_Rfc,");
                oStringBuilder.AppendLine(@"    TM_Nomina.Receptor_CURP Receptor_CURP,");
                // The catalog text is a template in which '@IdEmpleado' is replaced by the
                // employee id. For example, Texto "emp/@IdEmpleado" with IdEmpleado 15 gives
                // "emp/15". When no catalog row matches, Texto is null and so is UEmpleado.
                oStringBuilder.AppendLine(@"    REPLACE(UEmpleado.Texto, '@IdEmpleado',TM_Nomina.IdEmpleado) UEmpleado,");
                oStringBuilder.AppendLine(@"    TIMBRADO.Moneda Moneda,");
                oStringBuilder.AppendLine(@"    TIMBRADO.Impuestos_Retenciones_Total Impuestos_Retenciones_Total,");
                oStringBuilder.AppendLine(@"    TIMBRADO.Impuestos_Traslados_Total Impuestos_Traslados_Total,");
                oStringBuilder.AppendLine(@"    TIMBRADO.Subtotal Subtotal,");
                oStringBuilder.AppendLine(@"    TIMBRADO.Total Total,");
                oStringBuilder.AppendLine(@"    TM_Nomina.FechaTimbrado FechaTimbrado,");
                oStringBuilder.AppendLine(@"    TM_Nomina.UUID_Relacionados UUID_Relacionados,");
                oStringBuilder.AppendLine(@"    TM_Nomina.Request_TrackingID TrackingID,");
                oStringBuilder.AppendLine(@"    TM_Nomina.Referencia Referencia,");
                oStringBuilder.AppendLine(@"    TM_Nomina.UsuarioID UsuarioID,");
                oStringBuilder.AppendLine(@"    TM_Nomina.Imprimir Imprimir,");
                // The result column named FechaEmision carries the stamp date, while
                // FechaComprobante below carries the issue date. Callers reading these names must
                // not swap them.
                oStringBuilder.AppendLine(@"    TIMBRADO.FechaTimbrado FechaEmision,");
                oStringBuilder.AppendLine(@"    TIMBRADO.Cancelado Cancelado,");
                oStringBuilder.AppendLine(@"    TIMBRADO.EstatusCancelacion EstatusCancelacion,");
                oStringBuilder.AppendLine(@"    TIMBRADO.Origen Origen,");
                oStringBuilder.AppendLine(@"    TIMBRADO.TipoComprobante TipoComprobante,");
                oStringBuilder.AppendLine(@"    TIMBRADO.Xml_Comprobante Xml_Comprobante,");
                oStringBuilder.AppendLine(@"    TM_Nomina.FileXml FileXml,");
                oStringBuilder.AppendLine(@"    TIMBRADO.Serie Serie,");
                oStringBuilder.AppendLine(@"    TIMBRADO.Folio Folio,");
                oStringBuilder.AppendLine(@"    TIMBRADO.TipoCambio TipoCambio,");
                oStringBuilder.AppendLine(@"    TIMBRADO.MetodoPago MetodoPago,");
                oStringBuilder.AppendLine(@"    TIMBRADO.FormaPago FormaPago,");
                oStringBuilder.AppendLine(@"    TIMBRADO.TipoRelacion TipoRelacion,");
                oStringBuilder.AppendLine(@"    TIMBRADO.LugarExpedicion LugarExpedicion,");
                oStringBuilder.AppendLine(@"    TIMBRADO.E_Trasladado E_Trasladado,");
                oStringBuilder.AppendLine(@"    TIMBRADO.E_Retenido E_Retenido,");
                oStringBuilder.AppendLine(@"    TM_Nomina.Habil Habil,");
                oStringBuilder.AppendLine(@"    TM_Nomina.Descuento Descuento,");
                oStringBuilder.AppendLine(@"    TM_Nomina.TotalOtrosPagos TotalOtrosPagos,");
                oStringBuilder.AppendLine(@"    TM_Nomina.TotalPercepciones TotalPercepciones,");
                oStringBuilder.AppendLine(@"    TM_Nomina.BookName BookName,");
                oStringBuilder.AppendLine(@"    TIMBRADO.Version Version,");
                // A constant label that every returned row carries.
                oStringBuilder.AppendLine(@"    'Recibo de Nomina' CFDTipoComprobante,");
                oStringBuilder.AppendLine(@"    TIMBRADO.Tipo Tipo,");
                oStringBuilder.AppendLine(@"    TIMBRADO.FechaEmision FechaComprobante,");
                oStringBuilder.AppendLine(@"    TIMBRADO.UsoCFDI UsoCFDI,");
                oStringBuilder.AppendLine(@"    TIMBRADO.MotCancel MotCancel");
                oStringBuilder.AppendLine(@"FROM TM_Nomina");
                // TM_Nomina is joined to itself on its own EncabezadoId. This join mainly drops
                // rows whose UUID is null, and both aliases read rows with the same key.
                oStringBuilder.AppendLine(@"INNER JOIN TM_Nomina TIMBRADO");
                oStringBuilder.AppendLine(@"    ON TIMBRADO.EncabezadoId = TM_Nomina.EncabezadoId");
                oStringBuilder.AppendLine(@"        And TIMBRADO.UUID Is Not NULL");
                oStringBuilder.AppendLine(@"LEFT JOIN Mx_Catalogo UEmpleado");
                oStringBuilder.AppendLine(@"    On UEmpleado.Catalogo = 'Empleados - Link'");
                // IdEmpleado is converted to text so that it can be compared with the catalog's
                // Nombre column.
                oStringBuilder.AppendLine(@"        And UEmpleado.Nombre = CONVERT(VARCHAR(MAX), TM_Nomina.IdEmpleado)");
                // The time of day is dropped from both bounds, and each bound is written as
                // yyyyMMdd text plus a clock time, making the range cover whole days from start to
                // end.
                oStringBuilder.AppendLine(@" WHERE TIMBRADO.FechaTimbrado >= '" + FistDate.Date.ToString("yyyyMMdd") + " 00:00:00.000'");
                oStringBuilder.AppendLine(@" AND TIMBRADO.FechaTimbrado <= '" + LastDate.Date.ToString("yyyyMMdd") + " 23:59:59.999'");
                // The format order {2:0000}{1:00}{0:00} puts the year, then the month, then the
                // day, producing yyyyMMdd. For example, day 5 of month 3 ends in "0305". Cancelled
                // stamps are kept only when they were cancelled on or after DayDate.
                oStringBuilder.AppendLine(string.Format(@" AND (TIMBRADO.Cancelado IN(0) OR (TIMBRADO.Cancelado = 1 AND TIMBRADO.FechaCancelacion >= '{2:0000}{1:00}{0:00} 00:00:00.000'))", DayDate.Date.Day, DayDate.Date.Month, DayDate.Date.Year));
                oStringBuilder.AppendLine(@" AND TM_Nomina.Cancelado IN(0)");
                // This also limits the results to FistDate's month and year. If FistDate is in
                // month 3 and LastDate is in month 5, only the month-3 part of the range is
                // returned.
                oStringBuilder.AppendLine(@" AND MONTH(TIMBRADO.FechaTimbrado) = " + FistDate.Date.Month.ToString());
                oStringBuilder.AppendLine(@" AND YEAR(TIMBRADO.FechaTimbrado) = " + FistDate.Date.Year.ToString());
                // Rows from book NOMINA or with no book set pass. Both aliases must have
                // DescargarXMLSAT equal to 1 or unset.
                oStringBuilder.AppendLine(@"    AND (TM_Nomina.BookName = 'NOMINA'");
                oStringBuilder.AppendLine(@"    OR TM_Nomina.BookName is NULL)");           
                oStringBuilder.AppendLine(@" And(TM_Nomina.DescargarXMLSAT = 1 OR TM_Nomina.DescargarXMLSAT Is NULL)");
                oStringBuilder.AppendLine(@" And(TIMBRADO.DescargarXMLSAT = 1 OR TIMBRADO.DescargarXMLSAT Is Null)");                
                oStringBuilder.AppendLine(@"ORDER BY TIMBRADO.FechaTimbrado Asc");
                DataTable dtResult = SqlHelper.ExecuteDatatable(oStringBuilder.ToString(), this.ConnectionString, 0);
                return dtResult;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
        }

        /// <summary>
        /// Calls SP_CON_NOMI_EXCEL with the two dates, the page number, the page size and a record
        /// count, and returns its first result set. The command timeout is 999 seconds.
        /// </summary>
        public DataTable GetNomiExcelPaginado(DateTime Fecha_inicial, DateTime fecha_final, int Numero_pagina, int TamañoPagina, int Count)
        {
            DataTable objTabla;
            try
            {
                SqlConnection oConn;
                oConn = new SqlConnection(this.ConnectionString);
                SqlCommand objCommand = new SqlCommand("SP_CON_NOMI_EXCEL", oConn);
                DataSet objDataset = new DataSet();

                objCommand.CommandType = CommandType.StoredProcedure;
                objCommand.CommandTimeout = 999;

                oConn.Open();

                objCommand.Parameters.Clear();

                objCommand.CommandType = CommandType.StoredProcedure;
                // Both dates are sent as yyyyMMdd strings, not as DateTime values, so the
                // procedure receives no time of day.
                objCommand.Parameters.AddWithValue("@Fecha_inicial", Fecha_inicial.ToString("yyyyMMdd"));
                objCommand.Parameters.AddWithValue("@fecha_final", fecha_final.ToString("yyyyMMdd"));
                objCommand.Parameters.AddWithValue("@Numero_pagina", Numero_pagina);
                objCommand.Parameters.AddWithValue("@TamañoPagina", TamañoPagina);
                objCommand.Parameters.AddWithValue("@RecordCount", Count);

                SqlDataAdapter objAdapter = new SqlDataAdapter(objCommand);
                // The connection was opened beforehand, so Fill leaves it open, and it is closed
                // explicitly next.
                objAdapter.Fill(objDataset);

                oConn.Close();

                // When the procedure returns no result set, Tables is empty and the method returns
                // null rather than an empty table.
                if (objDataset != null && objDataset.Tables.Count > 0)
                {
                    objTabla = objDataset.Tables[0];
                }
                else
                {
                    objTabla = null;
                }
            }
            catch (Exception Objerr)
            {
                throw new Exception(Objerr.Message);
            }

            return objTabla;
        }

        /// <summary>
        /// Calls SP_CON_XMLTable with a date range sent as yyyyMMdd strings plus the origin,
        /// document type and the two RFC filters, all passed as given. It returns the first result
        /// set or null, with a command timeout of 99999 seconds.
        /// </summary>
        public DataTable GetEncabezadoComprobantesSAT(DateTime Fecha_inicial, DateTime fecha_final, string origen, string TDocumento, string RFCEmisor, string RFCReceptor)
        {
            DataTable objTabla;
            try
            {
                SqlConnection oConn;
                oConn = new SqlConnection(this.ConnectionString);
                SqlCommand objCommand = new SqlCommand("SP_CON_XMLTable", oConn);
                DataSet objDataset = new DataSet();

                objCommand.CommandType = CommandType.StoredProcedure;
                objCommand.CommandTimeout = 99999;

                oConn.Open();

                objCommand.Parameters.Clear();

                objCommand.CommandType = CommandType.StoredProcedure;
                objCommand.Parameters.AddWithValue("@Fecha_inicial", Fecha_inicial.ToString("yyyyMMdd"));
                objCommand.Parameters.AddWithValue("@fecha_final", fecha_final.ToString("yyyyMMdd"));
                objCommand.Parameters.AddWithValue("@origen", origen);
                objCommand.Parameters.AddWithValue("@TDocumento", TDocumento);
                objCommand.Parameters.AddWithValue("@RFCEmisor", RFCEmisor);
                objCommand.Parameters.AddWithValue("@RFCReceptor", RFCReceptor);

                SqlDataAdapter objAdapter = new SqlDataAdapter(objCommand);
                objAdapter.Fill(objDataset); 

                oConn.Close();

                if (objDataset != null && objDataset.Tables.Count > 0)
                {
                    objTabla = objDataset.Tables[0];
                }
                else
                {
                    objTabla = null;
                }
            }
            catch (Exception Objerr)
            {
                throw new Exception(Objerr.Message);
            }

            return objTabla;
        }

        /// <summary>
        /// Same inputs, flow and null-on-no-result behaviour as GetEncabezadoComprobantesSAT. The
        /// only difference is that this method calls SP_CON_XMLTableExcel.
        /// </summary>
        public DataTable GetDetalleComprobantesSAT(DateTime Fecha_inicial, DateTime fecha_final, string origen, string TDocumento, string RFCEmisor, string RFCReceptor)
        {
            DataTable objTabla;
            try
            {
                SqlConnection oConn;
                oConn = new SqlConnection(this.ConnectionString);
                SqlCommand objCommand = new SqlCommand("SP_CON_XMLTableExcel", oConn);
                DataSet objDataset = new DataSet();

                objCommand.CommandType = CommandType.StoredProcedure;
                objCommand.CommandTimeout = 99999;

                oConn.Open();

                objCommand.Parameters.Clear();

                objCommand.CommandType = CommandType.StoredProcedure;
                objCommand.Parameters.AddWithValue("@Fecha_inicial", Fecha_inicial.ToString("yyyyMMdd"));
                objCommand.Parameters.AddWithValue("@fecha_final", fecha_final.ToString("yyyyMMdd"));
                objCommand.Parameters.AddWithValue("@origen", origen);
                objCommand.Parameters.AddWithValue("@TDocumento", TDocumento);
                objCommand.Parameters.AddWithValue("@RFCEmisor", RFCEmisor);
                objCommand.Parameters.AddWithValue("@RFCReceptor", RFCReceptor);

                SqlDataAdapter objAdapter = new SqlDataAdapter(objCommand);
                objAdapter.Fill(objDataset);

                oConn.Close();

                if (objDataset != null && objDataset.Tables.Count > 0)
                {
                    objTabla = objDataset.Tables[0];
                }
                else
                {
                    objTabla = null;
                }
            }
            catch (Exception Objerr)
            {
                throw new Exception(Objerr.Message);
            }

            return objTabla;
        }

        /// <summary>
        /// Loads one header row of the AUDITA book by EncabezadoId and maps it with a new SAT field
        /// mapping. Returns null when no header table name is registered or no row matches.
        /// </summary>
        public override CLS_gMaestraInfo GetEntityObjects(int Id)
        {
            try
            {
                CLS_gMaestraInfo EntityObject = new CLS_gMaestraInfo();

                CLS_MAESTRA oMaestra = new CLS_MAESTRA();
                oMaestra.ConnectionString = this.ConnectionString;

                this.headerTableName = oMaestra.GetHeaderTableName(BookName);

                DataTable Table = null;

                // With a blank table name the query is skipped, Table stays null, and the method
                // falls through to return null.
                if (!string.IsNullOrEmpty(headerTableName))
                    Table = SqlHelper.ExecuteDatatable(string.Format(@"SELECT * FROM {0} WHERE {0}.EncabezadoId = {1}", headerTableName, Id), this.ConnectionString, 0);

                if (Table != null)
                {
                    if (Table.Rows.Count > 0)
                    {
                        // Only the first row is mapped, so any further rows with the same id are
                        // ignored.
                        return base.GetEntityObjects(Table.Rows[0], new CLS_gMaestraSATFieldNames());
                    }
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Delegates the lookup to the base class with a new SAT field mapping and returns its
        /// result unchanged, including null.
        /// </summary>
        public CLS_gMaestraInfo GetEntityObjectsByUUID(string UUID, string conn)
        {
            try
            {
                CLS_gMaestraInfo EntityObject = base.GetEntityObjectsByUUID(UUID, new CLS_gMaestraSATFieldNames());

               if(EntityObject!=null)
                {
                    return EntityObject;
                }
               else
                {
                    return null;
                }               

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Fetches one page of AUDITA entities through SP_GET_BOVEDA_MASIVO. The comma-separated
        /// Origen text and AgrupacionIdList are turned into single-column DataTables and sent with
        /// the scalar filters. Each returned row is mapped through FieldName. Returns an empty
        /// list, never null, when no header table is registered or the procedure returns no rows.
        /// </summary>
        public List<CLS_gMaestraInfo> GetEntityObjectsbyMesAñoNewSP(string Mes, int Anio, bool IncludeXML, string USUARIO, DateTime pFrom, DateTime pTo, bool pPorFechas, int pPagina, int pRows, string Origen, List<int> AgrupacionIdList, bool IsCancelledVisible, ref CLS_BackgroundCallBack BackgroundCallBack, string pRFCReceptor, string pRFCEmisor, string pUUID)
        {
            try
            {                
                CLS_MAESTRA oMaestra = new CLS_MAESTRA();
                oMaestra.ConnectionString = this.ConnectionString;

                this.headerTableName = oMaestra.GetHeaderTableName(BookName);

                // The header table name only decides whether the procedure runs. It is not passed
                // to the procedure.
                if (!string.IsNullOrWhiteSpace(this.headerTableName))
                {
                    DataTable OrigenIdTable = new DataTable();

                    OrigenIdTable.Columns.Add("OrigenId");
                    // Pieces that are empty or whitespace are dropped, and every '[' is removed.
                    // For example, "[3,,[7" yields the rows "3" and "7". A null Origen throws
                    // here, and the exception is rewrapped below.
                    string[] origenes = Origen.Split(',');
                    string itemTmp = "";
                    
                    for (int i = 0; i < origenes.Length; i++)
                    {
                        itemTmp = origenes[i];
                        if (!string.IsNullOrWhiteSpace(itemTmp))
                        {
                            DataRow rw = OrigenIdTable.NewRow();
                            rw["OrigenId"] = itemTmp.Replace("[", string.Empty);
                            OrigenIdTable.Rows.Add(rw);
                        }
                    }

                    DataTable dtAgrupacion = new DataTable();

                    dtAgrupacion.Columns.Add("AgrupacionId");

                    // An int's text is never blank, so every id in the list becomes a row,
                    // duplicates included.
                    foreach (int item in AgrupacionIdList)
                    {
                        if (!string.IsNullOrWhiteSpace(item.ToString()))
                        {
                            DataRow rw = dtAgrupacion.NewRow();
                            rw["AgrupacionId"] = item;
                            dtAgrupacion.Rows.Add(rw);
                        }
                    }

                    // Keys must match the procedure's parameter names. Boolean flags are sent as 1
                    // or 0, and the two DataTables are sent as table values.
                    Hashtable parametersCS = new Hashtable();

                    parametersCS.Add("@ANIO", Anio);
                    parametersCS.Add("@MES", Mes);
                    parametersCS.Add("@IncludeXML", IncludeXML ? 1 : 0);
                    parametersCS.Add("@USUARIO", USUARIO);
                    parametersCS.Add("@From", pFrom);
                    parametersCS.Add("@To", pTo);
                    parametersCS.Add("@PorFechas", pPorFechas ? 1 : 0);
                    parametersCS.Add("@Pagina", pPagina);
                    parametersCS.Add("@Rows", pRows);
                    parametersCS.Add("@Origen", OrigenIdTable);
                    parametersCS.Add("@AgrupacionTable", dtAgrupacion);
                    parametersCS.Add("@IsCancelledVisible", IsCancelledVisible ? 1 : 0);
                    parametersCS.Add("@RFCReceptor", pRFCReceptor);
                    parametersCS.Add("@RFCEmisor", pRFCEmisor);
                    parametersCS.Add("@UUIDReq", pUUID);

                    // The procedure runs on CONFIG.SystemConnectionString, while the header table
                    // lookup above used this.ConnectionString. The command timeout is 900 seconds.
                    DataTable Table = SqlHelper.GetTableFromStoredProcedure("SP_GET_BOVEDA_MASIVO", parametersCS, LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString, 900);

                    if (Table != null && Table.Rows.Count > 0)
                    {
                        List<CLS_gMaestraInfo> Items = new List<CLS_gMaestraInfo>();

                        foreach (DataRow Row in Table.Rows)
                        {
                            // Unlike the other entity methods, rows here are mapped with the
                            // shared fieldNames instance obtained through FieldName.
                            Items.Add(base.GetEntityObjects(Row, FieldName));
                        }

                        return Items;
                    }
                    return new List<CLS_gMaestraInfo>();
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
            // Reached when the header table name is blank.
            return new List<CLS_gMaestraInfo>();
        }

        /// <summary>
        /// Returns comprobantes joined to their branch and stamping parameters where the stamping
        /// provider is 50, there is no UUID yet, the cancellation status is '201' or '202', and the
        /// comprobante is neither cancelled nor in error. RequestXML is returned as text in column
        /// XCMA, and every row gets AutoTimbrado = 1. WITH(NOLOCK) lets the read see uncommitted
        /// rows.
        /// </summary>
        public DataTable GetDTComprobantesAutotimbrados()
        {
            try
            {
                DataTable dtResult = SqlHelper.ExecuteDatatable("SELECT TM_Comprobante.EncabezadoId, sucursales.id, TM_Comprobante.IdFiscal, CAST(TM_Comprobante.RequestXML AS VARCHAR(MAX)) XCMA, 1 AutoTimbrado, ParametrosTimbrado.ProveedorTimbrado ProveedorTimbrado FROM TM_Comprobante WITH(NOLOCK) INNER JOIN Sucursales WITH(NOLOCK) ON Sucursales.id = TM_Comprobante.SucursalId INNER JOIN ParametrosTimbrado WITH(NOLOCK) ON ParametrosTimbrado.Id = Sucursales.IDTIMBRADO WHERE ProveedorTimbrado = 50 AND TM_Comprobante.UUID IS NULL AND TM_Comprobante.EstatusCancelacion IN ('201', '202') AND TM_Comprobante.Cancelado IN (0) AND TM_Comprobante.EsError = 0;", this.ConnectionString);
                return dtResult;

            }
            catch (Exception ex)
            {
                // Unlike the other methods, the rewrapped message is prefixed with "Error de query
                // :".
                throw new Exception("Error de query :" + ex.Message);
            }
        }

        /// <summary>
        /// Returns every AUDITA header row with EstadoConta = 1 that is printed, not cancelled and
        /// not in error, each mapped with a new SAT field mapping. Returns null, not an empty list,
        /// when no header table is registered or no row matches.
        /// </summary>
        public override List<CLS_gMaestraInfo> GetEntityObjectsNoContablilizadas()
        {
            try
            {
                DataTable Table  = null;

                CLS_MAESTRA oMaestra = new CLS_MAESTRA();
                oMaestra.ConnectionString = this.ConnectionString;

                this.headerTableName = oMaestra.GetHeaderTableName(BookName);

                if (!string.IsNullOrEmpty(headerTableName))
                {
                    StringBuilder oSBQuery = new StringBuilder();
                    oSBQuery.AppendLine(string.Format(@"
                    SELECT A.* 
                    FROM {0} A WITH (NOLOCK)
                    WHERE (A.EstadoConta = 1) 
                        AND (A.Cancelado = 0) 
                        AND (A.Imprimir = 1) 
                        AND A.EsError = 0", this.headerTableName));

                    Table = SqlHelper.ExecuteDatatable(oSBQuery.ToString(), this.ConnectionString);
                }

                if (Table != null)
                {
                    if (Table.Rows.Count > 0)
                    {
                        List<CLS_gMaestraInfo> Items = new List<CLS_gMaestraInfo>();

                        foreach (DataRow Row in Table.Rows)
                        {
                            Items.Add(base.GetEntityObjects(Row, new CLS_gMaestraSATFieldNames()));
                        }

                        return Items;
                    }
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            // Null covers both a blank header table name and an empty result, so callers must
            // check for null before iterating.
            return null;
        }
        #endregion

    }
}
