/*
 * Loads a batch of imported comprobante, tax, payment, log and receipt tables into the database,
 * and exposes a set of DAL queries. Processdts is the main path: it gets a folio from the DAL for
 * each table, shifts every local id and parent reference by those folios, bulk-loads the tables in
 * a fixed order, and then calls UpdateLock once for each load. If a load fails, it logs the
 * failing table and rethrows. Most other methods create a fresh CLS_gMaestraSAT_DAL and return its
 * result unchanged, while the index overrides go through the inherited gMaestraDAL.
 * UpdateCalendarioPago and GetEntityObjectsByUUIDFenreVik wrap any failure in a new exception that
 * carries only the original message, and GetOrCreateReporteComprobantesConPagoLineal reuses or
 * builds the payments report definition.
 */
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Complementos.Pagos;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.Utilities;
using LORVAVEX.MINETRA.CoreFoundation.Data.ConnectionInfoFactory;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.PROCNASA.GLOBAL;
using System;
using System.Collections.Generic;
using System.Data;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties;
using DevExpress.XtraSplashScreen;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    using Resources = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources;
    public partial class CLS_gMaestraSAT_BAL : CLS_gMaestraBAL
    {
        
        /// <summary>
        /// Renumbers the imported rows from local ids to ids taken from the DAL folios, then
        /// bulk-loads every table and calls UpdateLock on each. The id columns must hold integer
        /// text. An empty or DBNull cell gives an empty string, and Convert.ToInt32 then throws
        /// before anything is inserted. A load failure is logged and thrown again to the caller.
        /// </summary>
        public void Processdts(DataTable dtGmaestrasat, DataTable dtComprobantesH, DataTable dtComprobantesD,DataTable dtImpuestosTras, DataTable dtImpuestosRet, DataTable dtPagos, DataTable dtPagosDocs, DataTable dtPagosImpuestos, DataTable dtPagosTraslados, DataTable dtPagosRetenciones, DataTable dtBitacora, DataTable dtRecibos, int idmaestra, int idcomprob, int idimptras, int idimpret, int idpago, int idpagodoc, int idpagoimp, int idpagoimpret, int idpagoimptras, int idbitacora, int idrecibo)
        {
            // One DAL instance serves the folio lookups, every bulk load and every UpdateLock, so
            // all of them go through the same object.
            CLS_gMaestraSAT_DAL dal = new CLS_gMaestraSAT_DAL();

            // Each id parameter is overwritten by the folio that GetFolio returns for its table
            // and the passed value. All eleven are fetched before any row changes, because parent
            // and child tables must be shifted by the same offsets.
            idmaestra = dal.GetFolio(CLS_gMaestraSAT_DAL.TN.MAESTRA, idmaestra);
            idcomprob = dal.GetFolio(CLS_gMaestraSAT_DAL.TN.COMPROB, idcomprob);
            idimptras = dal.GetFolio(CLS_gMaestraSAT_DAL.TN.IMPUESTOSTRAS, idimptras);
            idimpret = dal.GetFolio(CLS_gMaestraSAT_DAL.TN.IMPUESTOSRET, idimpret);
            idpago = dal.GetFolio(CLS_gMaestraSAT_DAL.TN.PAGO, idpago);
            idpagodoc = dal.GetFolio(CLS_gMaestraSAT_DAL.TN.PAGODOC, idpagodoc);
            idpagoimp = dal.GetFolio(CLS_gMaestraSAT_DAL.TN.PAGOIMPUESTOS, idpagoimp);
            idpagoimpret = dal.GetFolio(CLS_gMaestraSAT_DAL.TN.PAGOIMPUESTOSRET, idpagoimpret);
            idpagoimptras = dal.GetFolio(CLS_gMaestraSAT_DAL.TN.PAGOIMPUESTOSTRAS, idpagoimptras);
            idbitacora = dal.GetFolio(CLS_gMaestraSAT_DAL.TN.BITACORA, idbitacora);
            idrecibo = dal.GetFolio(CLS_gMaestraSAT_DAL.TN.RECIBOIMPORT, idrecibo);

            //corregir idmaestra
            foreach (DataRow dtr in dtGmaestrasat.Rows)
                dtr[0] = idmaestra + Convert.ToInt32(dtr[0].ToString());
            // Column 0 is the header's own id and column 25 points at its maestra row, shifted by
            // the same idmaestra used for dtGmaestrasat. Example: if idmaestra became 1000 and
            // idcomprob 500, a header holding "7" in column 0 and "3" in column 25 becomes 507 and
            // 1003, so it still matches the maestra row that went from 3 to 1003.
            foreach (DataRow dtr in dtComprobantesH.Rows)
            {
                dtr[0] = idcomprob + Convert.ToInt32(dtr[0].ToString());
                dtr[25] = idmaestra + Convert.ToInt32(dtr[25].ToString());
            }
            // Detail rows shift column 0 by idcomprob, the same offset the headers use, so a
            // detail whose column 0 equalled a header id still equals it after the shift.
            foreach (DataRow dtr in dtComprobantesD.Rows)
                dtr[0] = idcomprob + Convert.ToInt32(dtr[0].ToString());
            // Transferred and withheld tax rows both carry their maestra reference in column 18,
            // so both use idmaestra there.
            foreach (DataRow dtr in dtImpuestosTras.Rows)
            {
                dtr[0] = idimptras + Convert.ToInt32(dtr[0].ToString());
                dtr[18] = idmaestra + Convert.ToInt32(dtr[18].ToString());
            }
            foreach (DataRow dtr in dtImpuestosRet.Rows)
            {
                dtr[0] = idimpret + Convert.ToInt32(dtr[0].ToString());
                dtr[18] = idmaestra + Convert.ToInt32(dtr[18].ToString());
            }
            // Payments link to maestra through column 3. The payment tables below also use column
            // 3: documents and taxes point to idpago, and transfers and withholdings point to
            // idpagoimp, so these offsets must match the ones applied to the parent rows.
            foreach (DataRow dtr in dtPagos.Rows)
            {
                dtr[0] = idpago + Convert.ToInt32(dtr[0].ToString());
                dtr[3] = idmaestra + Convert.ToInt32(dtr[3].ToString());
            }
            foreach (DataRow dtr in dtPagosDocs.Rows)
            {
                dtr[0] = idpagodoc + Convert.ToInt32(dtr[0].ToString());
                dtr[3] = idpago + Convert.ToInt32(dtr[3].ToString());
            }
            foreach (DataRow dtr in dtPagosImpuestos.Rows)
            {
                dtr[0] = idpagoimp + Convert.ToInt32(dtr[0].ToString());
                dtr[3] = idpago + Convert.ToInt32(dtr[3].ToString());
            }
            foreach (DataRow dtr in dtPagosTraslados.Rows)
            {
                // Transfers take idpagoimptras and retentions take idpagoimpret, but the signature
                // lists idpagoimpret first, so callers must pass the two in that order.
                dtr[0] = idpagoimptras + Convert.ToInt32(dtr[0].ToString());
                dtr[3] = idpagoimp + Convert.ToInt32(dtr[3].ToString());
            }
            foreach (DataRow dtr in dtPagosRetenciones.Rows)
            {
                dtr[0] = idpagoimpret + Convert.ToInt32(dtr[0].ToString());
                dtr[3] = idpagoimp + Convert.ToInt32(dtr[3].ToString());
            }
            // Log rows have no parent reference, so only their own id moves.
            foreach (DataRow dtr in dtBitacora.Rows)
                dtr[0] = idbitacora + Convert.ToInt32(dtr[0].ToString());
            foreach(DataRow dtr in dtRecibos.Rows)
            {
                // Receipts reference comprobante headers in column 17, shifted by idcomprob so
                // they match the renumbered headers.
                dtr[0] = idrecibo + Convert.ToInt32(dtr[0].ToString());
                dtr[17] = idcomprob + Convert.ToInt32(dtr[17].ToString());
            }

            // origen is set before each load, so the catch block can name the table whose load
            // threw.
            string origen = string.Empty;
            try
            {
                origen = CLS_gMaestraSAT_DAL.TN.BITACORA;
                // Each parent table is loaded before the tables that point at it: maestra before
                // comprobantes, taxes and payments; payments before their documents and taxes;
                // comprobantes before receipts. A throw stops the sequence, skipping the later
                // loads and every UpdateLock call.
                dal.BulkIns(CLS_gMaestraSAT_DAL.TN.BITACORA, CLS_gMaestraSAT_DAL.TN.TEMP, dtBitacora);
                origen = CLS_gMaestraSAT_DAL.TN.MAESTRA;
                dal.BulkIns(CLS_gMaestraSAT_DAL.TN.MAESTRA, CLS_gMaestraSAT_DAL.TN.MAESTRATMP,dtGmaestrasat);
                origen = CLS_gMaestraSAT_DAL.TN.COMPROB;
                dal.BulkIns(CLS_gMaestraSAT_DAL.TN.COMPROB, CLS_gMaestraSAT_DAL.TN.TEMP,dtComprobantesH);
                // For the detail table, origen holds COMPROBDETALLE while BulkIns receives COMPROB
                // with the COMPROBDETTMP temp name, so the log entry names COMPROBDETALLE.
                origen = CLS_gMaestraSAT_DAL.TN.COMPROBDETALLE;
                dal.BulkIns(CLS_gMaestraSAT_DAL.TN.COMPROB, CLS_gMaestraSAT_DAL.TN.COMPROBDETTMP,dtComprobantesD);
                origen = CLS_gMaestraSAT_DAL.TN.IMPUESTOSTRAS;
                dal.BulkIns(CLS_gMaestraSAT_DAL.TN.IMPUESTOSTRAS, CLS_gMaestraSAT_DAL.TN.TEMP,dtImpuestosTras);
                origen = CLS_gMaestraSAT_DAL.TN.IMPUESTOSRET;
                dal.BulkIns(CLS_gMaestraSAT_DAL.TN.IMPUESTOSRET, CLS_gMaestraSAT_DAL.TN.TEMP,dtImpuestosRet);
                origen = CLS_gMaestraSAT_DAL.TN.PAGO;
                dal.BulkIns(CLS_gMaestraSAT_DAL.TN.PAGO, CLS_gMaestraSAT_DAL.TN.TEMP, dtPagos);
                origen = CLS_gMaestraSAT_DAL.TN.PAGODOC;
                dal.BulkIns(CLS_gMaestraSAT_DAL.TN.PAGODOC, CLS_gMaestraSAT_DAL.TN.TEMP, dtPagosDocs);
                origen = CLS_gMaestraSAT_DAL.TN.PAGOIMPUESTOS;
                dal.BulkIns(CLS_gMaestraSAT_DAL.TN.PAGOIMPUESTOS, CLS_gMaestraSAT_DAL.TN.TEMP, dtPagosImpuestos);
                origen = CLS_gMaestraSAT_DAL.TN.PAGOIMPUESTOSRET;
                dal.BulkIns(CLS_gMaestraSAT_DAL.TN.PAGOIMPUESTOSRET, CLS_gMaestraSAT_DAL.TN.TEMP, dtPagosRetenciones);
                origen = CLS_gMaestraSAT_DAL.TN.PAGOIMPUESTOSTRAS;
                dal.BulkIns(CLS_gMaestraSAT_DAL.TN.PAGOIMPUESTOSTRAS, CLS_gMaestraSAT_DAL.TN.TEMP, dtPagosTraslados);


                origen = CLS_gMaestraSAT_DAL.TN.RECIBOIMPORT;
                dal.BulkIns(CLS_gMaestraSAT_DAL.TN.RECIBOIMPORT, CLS_gMaestraSAT_DAL.TN.TEMP, dtRecibos);

                // UpdateLock runs only after all twelve loads succeed, once per load, using the
                // same table and temp-name pair that load used.
                dal.UpdateLock(CLS_gMaestraSAT_DAL.TN.BITACORA, CLS_gMaestraSAT_DAL.TN.TEMP);
                dal.UpdateLock(CLS_gMaestraSAT_DAL.TN.MAESTRA, CLS_gMaestraSAT_DAL.TN.MAESTRATMP);
                dal.UpdateLock(CLS_gMaestraSAT_DAL.TN.COMPROB, CLS_gMaestraSAT_DAL.TN.TEMP);
                dal.UpdateLock(CLS_gMaestraSAT_DAL.TN.COMPROB, CLS_gMaestraSAT_DAL.TN.COMPROBDETTMP);
                dal.UpdateLock(CLS_gMaestraSAT_DAL.TN.IMPUESTOSTRAS, CLS_gMaestraSAT_DAL.TN.TEMP);
                dal.UpdateLock(CLS_gMaestraSAT_DAL.TN.IMPUESTOSRET, CLS_gMaestraSAT_DAL.TN.TEMP);
                dal.UpdateLock(CLS_gMaestraSAT_DAL.TN.PAGO, CLS_gMaestraSAT_DAL.TN.TEMP);
                dal.UpdateLock(CLS_gMaestraSAT_DAL.TN.PAGODOC, CLS_gMaestraSAT_DAL.TN.TEMP);
                dal.UpdateLock(CLS_gMaestraSAT_DAL.TN.PAGOIMPUESTOS, CLS_gMaestraSAT_DAL.TN.TEMP);
                dal.UpdateLock(CLS_gMaestraSAT_DAL.TN.PAGOIMPUESTOSRET, CLS_gMaestraSAT_DAL.TN.TEMP);
                dal.UpdateLock(CLS_gMaestraSAT_DAL.TN.PAGOIMPUESTOSTRAS, CLS_gMaestraSAT_DAL.TN.TEMP);
                dal.UpdateLock(CLS_gMaestraSAT_DAL.TN.RECIBOIMPORT, CLS_gMaestraSAT_DAL.TN.TEMP);
            }
            catch(Exception)
            {
                // The log entry carries no file data; it records only the failing table, the
                // current time and the login from gUsuario. If Save itself throws, that exception
                // replaces the load error.
                CLS_Bitacora_BAL BITACORA_BAL = new CLS_Bitacora_BAL();

                CLS_BitacoraInfo BITACORAINFO = new CLS_BitacoraInfo();
                BITACORAINFO.FileName = string.Empty;
                BITACORAINFO.FechaImportacion = System.DateTime.Now;
                BITACORAINFO.XML = string.Empty;
                BITACORAINFO.FullFileName = string.Empty;
                BITACORAINFO.Origen = origen;
                BITACORAINFO.FechaDeEvento = System.DateTime.Now;
                BITACORAINFO.Usuario = gUsuario.Login;
                BITACORAINFO.Evento = "El Origen Tuvo error al guardar";
                BITACORA_BAL.Save(BITACORAINFO);
                // A bare throw rethrows the original exception with its stack trace, so the caller
                // sees the real load failure rather than the logging step.
                throw;
            }
        }

        /// <summary>
        /// Runs the given SQL text through a new DAL; nothing here checks or alters it.
        /// </summary>
        public void ExecImport(string sql)
        {
            CLS_gMaestraSAT_DAL DAL = new CLS_gMaestraSAT_DAL();
            DAL.ExecImport(sql);
        }

        /// <summary>
        /// Returns the DAL's result directly.
        /// </summary>
        public bool SetCodesToProducts()
        {
            CLS_gMaestraSAT_DAL DAL = new CLS_gMaestraSAT_DAL();
            return DAL.SetCodeToProduct();
        }

        /// <summary>
        /// This and the query methods that follow each create their own CLS_gMaestraSAT_DAL and
        /// return its result as is, so no state carries between calls.
        /// </summary>
        public DataTable GetTableSchema(string Book, string tipo)
        {
            CLS_gMaestraSAT_DAL DAL = new CLS_gMaestraSAT_DAL();
            DataTable dt = DAL.GetTableSchema(Book, tipo);
            return dt;
        }

        public List<string> getuuids(string fecha)
        {
            CLS_gMaestraSAT_DAL DAL = new CLS_gMaestraSAT_DAL();
            List<string> list = DAL.getuuids(fecha);
            return list;
        }

        public DataTable GetResumenAnualPagosG(int Anio, string Origen, string FechaPago)
        {
            CLS_gMaestraSAT_DAL DAL = new CLS_gMaestraSAT_DAL();
            DataTable dtResult = DAL.GetResumenAnualPagosG(Anio, Origen, FechaPago);

            return dtResult;
        }

        /// <summary>
        /// The index overrides delegate to the inherited gMaestraDAL instead of a new DAL. The
        /// Create methods return its bool, and the Build methods return its query text.
        /// </summary>
        public override bool CreateAnioMesOrigenIndex()
        {
            return gMaestraDAL.CreateAnioMesOrigenIndex();
        }

        public override string BuidQueryAnioMesOrigenIndex()
        {
            return gMaestraDAL.BuidQueryAnioMesOrigenIndex();
        }

        public override bool CreateResumenAnualIndex()
        {
            return gMaestraDAL.CreateResumenAnualIndex();
        }

        public override string BuildQueryResumenAnualIndex()
        {
            return gMaestraDAL.BuildQueryResumenAnualIndex();
        }

        public override bool CreateComprobantesImportadosIndex()
        {
            return gMaestraDAL.CreateComprobantesImportadosIndex();
        }

        public override string BuildQueryComprobantesImportadosIndex()
        {
            return gMaestraDAL.BuildQueryComprobantesImportadosIndex();
        }

        public override bool CreateComprobantesConPagoIndex()
        {
            return gMaestraDAL.CreateComprobantesConPagoIndex();
        }

        public override string BuildQueryComprobantesConPagoIndex()
        {
            return gMaestraDAL.BuildQueryComprobantesConPagoIndex();
        }

        public DataTable GetFacturasPagosGeneric(Int32 satellite, string UUID, CLS_Pago.FieldNames FieldsPagosPago, CLS_DoctoRelacionado.FieldNames FieldsDocRel, CLS_gMaestraInfo.FieldNames FieldsMaestra)
        {
            CLS_gMaestraSAT_DAL DAL = new CLS_gMaestraSAT_DAL();
            DataTable dt = DAL.GetFacturasPagosGeneric(satellite, UUID, FieldsPagosPago, FieldsDocRel, FieldsMaestra);
            return dt;
        }
        public DataTable GetComprobantesRechazados(int ANIO, int MES, int FILTROFECHA, string ORIGEN)
        {
            CLS_gMaestraSAT_DAL DAL = new CLS_gMaestraSAT_DAL();
            return DAL.GetComprobantesRechazados(ANIO, MES, FILTROFECHA, ORIGEN);
        }

        /// <summary>
        /// All arguments, including the connection name and configuration id, pass to the DAL
        /// unchanged.
        /// </summary>
        public DataTable GetFacturasCanceladasFenreVik(string FHAINI, string FHAFIN, bool Verificar, string TipoComprobante, string RFCEmpresa, string ConexionExporacion, int IdConf)
        {
            CLS_gMaestraSAT_DAL DAL = new CLS_gMaestraSAT_DAL();
            return DAL.GetFacturasCanceladasFenreVik(FHAINI, FHAFIN, Verificar, TipoComprobante, RFCEmpresa, ConexionExporacion, IdConf);
        }

        /// <summary>
        /// Connection details, the UUID list, the audit table, the splash screen manager and the
        /// cancellations table name all go to the DAL as given.
        /// </summary>
        public DataTable GetCanceladosOracle(string m_Servidor, string m_protocolo, string m_puerto, string m_Service_Name, string m_database, string m_usuario, string m_password, string ListaUUIDs, DataTable DT_Aud, SplashScreenManager SP, string TablaCancelaciones)
        {
            CLS_gMaestraSAT_DAL DAL = new CLS_gMaestraSAT_DAL();
            return DAL.GetCanceladosOracle(m_Servidor, m_protocolo, m_puerto, m_Service_Name, m_database, m_usuario, m_password, ListaUUIDs, DT_Aud, SP, TablaCancelaciones);

        }

        public DataTable GetStructureFenreVik()
        {
            CLS_gMaestraSAT_DAL DAL = new CLS_gMaestraSAT_DAL();
            return DAL.GetStructureFenreVik();
        }


        /// <summary>
        /// Updates the row whose id is found for gMaestraInfo.uuid and returns that id. If the
        /// lookup gives zero or less, it returns 0 without updating anything.
        /// </summary>
        public int UpdateCalendarioPago(CLS_gMaestraInfo gMaestraInfo, string Conn)
        {
            try
            {
                if (gMaestraInfo != null)
                {
                    CLS_gMaestraSAT_DAL OBJ_GMAESTRA_DAL = new CLS_gMaestraSAT_DAL();
                    // Conn is set on the DAL for the id lookup and is also passed to
                    // UpdateCalendarioPago itself.
                    OBJ_GMAESTRA_DAL.ConnectionString = Conn;

                    // The caller's object has its ID overwritten by the lookup result, even when
                    // the method ends up returning 0.
                    gMaestraInfo.ID = OBJ_GMAESTRA_DAL.GetIDByUUID(gMaestraInfo.uuid);
                    if (gMaestraInfo.ID > 0)
                    {
                        OBJ_GMAESTRA_DAL.UpdateCalendarioPago(gMaestraInfo, Conn);
                        return gMaestraInfo.ID;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    // This exception is caught by the catch below, so a null argument reaches the
                    // caller wrapped in the calendar-update message.
                    throw new Exception(Resources.MsgNoControlEnviarEntityObjects);
                }
            }
            catch (Exception ex)
            {
                // Only ex.Message is kept; the original exception is not attached as
                // InnerException, so its type and stack trace are lost.
                throw new Exception(String.Format(Resources.MsgErrorAlActualizarDesdeCalendarioPagoLinea, ex.Message));
            }
        }

        public CLS_gMaestraInfo GetEntityObjectsByUUIDFenreVik(String UUID, string conn)
        {
            try
            {
                CLS_gMaestraSAT_DAL OBJ_GMAESTRA_DAL = new CLS_gMaestraSAT_DAL();
                // Whatever the DAL returns, including null, is passed back. A failure is rewrapped
                // with only the original message text.
                CLS_gMaestraInfo gMaestraInfo = OBJ_GMAESTRA_DAL.GetEntityObjectsByUUIDFenreVik(UUID, conn);

                return gMaestraInfo;
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format(Resources.MsgErrorEnGMaestra, ex.Message));
            }
        }

        /// <summary>
        /// Looks the report up by the COMPROBANTES_CON_PAGO name and returns its Id, building it
        /// through CreateReportComprobantes_de_Pago only when no report comes back.
        /// </summary>
        public int GetOrCreateReporteComprobantesConPagoLineal()
        {
            CLS_ReportBAL OBJ_REPORTE_BAL = new CLS_ReportBAL();
            CLS_ReportInfo OBJ_REPORT_INFO_MAESTRA = OBJ_REPORTE_BAL.GetReport(Variables.COMPROBANTES_CON_PAGO);
            if (OBJ_REPORT_INFO_MAESTRA == null)
            {
                return this.CreateReportComprobantes_de_Pago();
            }
            else
            {
                return OBJ_REPORT_INFO_MAESTRA.Id;
            }
        }

        public int CreateReportComprobantes_de_Pago()
        {
            CLS_ReportInfo _objReport;
            CLS_ReportQuestionInfo _objReportQuestionTipo;
            CLS_ReportQuestionInfo _objReportQuestionFechaPago;
            int _resultado = 0;
            List<CLS_ReportQuestionInfo> _lstReportQuestions;

            CLS_ReportBAL _bal = new CLS_ReportBAL();

            CLS_Book _bBook = new CLS_Book();



            // An existing report with a positive Id is reused and its fields are overwritten;
            // otherwise a new info object is filled in.
            _objReport = _bal.GetReport(Variables.COMPROBANTES_CON_PAGO);
            if (_objReport == null || _objReport.Id <= 0)
                _objReport = new CLS_ReportInfo();
            _objReport.Name = Variables.COMPROBANTES_CON_PAGO;
            _objReport.Description = "Reporte de comprobantes que se relacionan con algún pago";
            _objReport.ReportType = CLS_ReportInfo.eReportType.reporteGeneric;



            //SQl
            CLS_BookInfo BOOK_FILE_INFO = _bBook.GetBook(new CLS_ComplementosPagosSATDAL().BookName3);

            // The BookName3 book is required. Without it the method throws with that book's name
            // before any report is saved.
            if (BOOK_FILE_INFO == null)
            {
                throw new Exception(String.Format(Resources.MsgExceptionReporteNecesitaGAnualPago, new CLS_ComplementosPagosSATDAL().BookName3));
            }

            string ANUALPAGO_TABLE = BOOK_FILE_INFO.HeaderTableName;
            string IMPUESTOS_PAGO_TABLE = _bBook.GetBook(new CLS_ComplementosPagosSATDAL().BookName2).HeaderTableName;

            // Every occurrence of the tokens GMAESTRANUEVA and IMPUESTOSPAGO in the stored SQL
            // template is replaced with the header table names of the BookName3 and BookName2
            // books.
            _objReport.SQLStatement = Resources.Auditanet_ComprobanteConPagoLineal.Replace("GMAESTRANUEVA", ANUALPAGO_TABLE).Replace("IMPUESTOSPAGO", IMPUESTOS_PAGO_TABLE);


            //Preguntas
            _lstReportQuestions = new List<CLS_ReportQuestionInfo>();

            // _objReportQuestionTipo holds the FECHAPAGO filter and _objReportQuestionFechaPago
            // holds the OrigenPago filter. Both are string comparisons marked mandatory, with a
            // {0} placeholder in the filter text.
            _objReportQuestionTipo = new CLS_ReportQuestionInfo();
            _objReportQuestionTipo.FilterName = "GMAESTRANUEVA.FECHAPAGO = '{0}'";
            _objReportQuestionTipo.FilterPrompt = Resources.MsgFiltroFechaPago;
            _objReportQuestionTipo.FieldType = "string";
            _objReportQuestionTipo.CompareOperator = "=";
            _objReportQuestionTipo.Obligatorio = true;
            _lstReportQuestions.Add(_objReportQuestionTipo);


            _objReportQuestionFechaPago = new CLS_ReportQuestionInfo();
            _objReportQuestionFechaPago.FilterName = "GMAESTRANUEVA.OrigenPago = '{0}'";
            _objReportQuestionFechaPago.FilterPrompt = Resources.MsgPreguntarSistemaOrigen;
            _objReportQuestionFechaPago.FieldType = "string";
            _objReportQuestionFechaPago.CompareOperator = "=";
            _objReportQuestionFechaPago.Obligatorio = true;
            _lstReportQuestions.Add(_objReportQuestionFechaPago);

            // The report and its questions are saved only when ActualizarPorChk is true; otherwise
            // _resultado stays 0.
            if (_objReport.ActualizarPorChk)

                _resultado = _bal.Save(_objReport, _lstReportQuestions);

            // A positive Id on the report object replaces the value from Save. Otherwise the
            // method returns the Save value, or 0 when Save was skipped.
            if (_objReport.Id > 0)
                _resultado = _objReport.Id;


            return _resultado;
        }
    }

}
