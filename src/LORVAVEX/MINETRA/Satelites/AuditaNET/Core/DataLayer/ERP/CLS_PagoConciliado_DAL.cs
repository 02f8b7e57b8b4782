/*
 * Stores and reconciles payment records kept as a header/detail book. Insert and Update map entity
 * objects to eBOOK field lists, while the other methods build T-SQL against the header and detail
 * tables resolved in the constructor. Reconciliation runs usp_CONCILIACIONPAGOSERP_CONCILIAR once
 * per date window. _Validate2 classifies each returned invoice row, _ConvertToRelation and
 * _GroupPagos split the rows into one header per payment key plus its invoice details, and
 * _SaveConciliacionPagos bulk-copies them in batches of up to 1000 payments. CallBack must be set
 * before reconciling, because the reconciliation methods report progress through it.
 * Caller-supplied strings spliced into SQL text pass through _EscapeSql or _ToSqlLiteralList.
 */
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Data.SqlClient;
using System;

using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ERP;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties;


namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.ERP
{
    using Resources = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources;
    public class CLS_PagoConciliado_DAL
    {
        private String _Tablename = String.Empty;
        private String _DetailTablename = String.Empty;

        /// <summary>
        /// Book name passed to InsertinBook, UpdateinBook, the folio and schema lookups and
        /// GetBook, and used by MaestraDAL to resolve this book's two physical table names.
        /// </summary>
        public const String BookName = "PagosConciliados";

        /// <summary>
        /// Created only when the constructor finds a connection string. Besides this book's tables,
        /// it also resolves the header table of the PAGOSERP book, which the delete, verification
        /// and month queries read.
        /// </summary>
        public CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA MaestraDAL;

        /// <summary>
        /// Physical header and detail table names for BookName, resolved once in the constructor
        /// and written between square brackets in the hand-built SQL. Several methods skip their
        /// work entirely when either name is empty.
        /// </summary>
        private String _HeaderTableNameBookPago;
        private String _DetailTableNameBookPago;
        /// <summary>
        /// Created in the constructor but replaced by _GDiasRangosNA at the start of every
        /// validation, so _Validate2 reads DiferenciaCantidades and FechaEntradaVigor from the
        /// freshly loaded configuration rather than this first instance.
        /// </summary>
        private CLS_ConfigERPInfo _ConfigERP;
        /// <summary>
        /// Progress sink for the reconciliation methods. FireEvent is called on it directly, so it
        /// must be assigned before ConciliarPagos, ConciliarPagosByMonths, or a Conciliar call that
        /// returns rows.
        /// </summary>
        private  PROCNASA.BackgroundTask.CLS_BackgroundCallBack _CallBack;

        /// <summary>
        /// Used by every query in this class except the stored-procedure runs in Conciliar and
        /// ConciliarPagos, which go to the global system connection string directly.
        /// </summary>
        private String _ConnectionString;

        /// <summary>
        /// The backing field is still null when the constructor runs, so the global system
        /// connection string is copied in whenever it is non-empty. Only then are MaestraDAL, both
        /// table names and _ConfigERP set. With no connection string they stay null, and methods
        /// that call MaestraDAL, such as DeleteNoDocumentoPago, throw a NullReferenceException,
        /// which they rewrap.
        /// </summary>
        public CLS_PagoConciliado_DAL()
        {
            if (String.IsNullOrEmpty(ConnectionString))
            {
                if (!String.IsNullOrEmpty(PROCNASA.GLOBAL.CONFIG.SystemConnectionString))
                {
                    ConnectionString = PROCNASA.GLOBAL.CONFIG.SystemConnectionString;
                }
            }
            if (!String.IsNullOrEmpty(ConnectionString))
            {
                MaestraDAL = new CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA();
                // Both table names are looked up once here. Setting ConnectionString later does
                // not refresh them or MaestraDAL.
                _HeaderTableNameBookPago = MaestraDAL.GetHeaderTableName(BookName);
                _DetailTableNameBookPago = MaestraDAL.GetDetailTableName(BookName);
                _ConfigERP = new CLS_ConfigERPInfo();
            }
        }

        public  PROCNASA.BackgroundTask.CLS_BackgroundCallBack CallBack
        {
            get { return _CallBack; }
            set { _CallBack = value; }
        }

        /// <summary>
        /// Can be reassigned after construction to send the queries elsewhere, but the cached table
        /// names keep the values resolved by the constructor.
        /// </summary>
        public String ConnectionString
        {
            get { return _ConnectionString; }
            set { _ConnectionString = value; }
        }

        /// <summary>
        /// Maps the entity to one header field list and, when it carries at least one invoice, one
        /// field list per invoice, then hands both lists to InsertinBook with BookName and returns
        /// the id it produces. A null entity returns 0 without touching the database. Any failure
        /// is rethrown as a new Exception holding only the original message text.
        /// </summary>
        public int Insert(CLS_PagoConciliado_Info PagoConciliadoInfo)
        {
            int newid = 0;
            try
            {

                if (PagoConciliadoInfo != null)
                {
                    List<List<CLS_FieldValues>> FieldValuesDetailList = null;
                    List<CLS_FieldValues> FieldValuesList = new List<CLS_FieldValues>();
                    // Field names must match the book's header columns. Each value goes in as
                    // text, paired with a FieldType.
                    FieldValuesList.Add(new CLS_FieldValues("NoDocumentoPago", PagoConciliadoInfo.NoDocumentopago, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("RFCEmpresa", PagoConciliadoInfo.RFCEmpresa, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("Clave", PagoConciliadoInfo.Clave, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("RFC", PagoConciliadoInfo.RFC, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("RazonSocial", PagoConciliadoInfo.RazonSocial, ModEnums.FieldType.LONGTEXT_FIELD));
                    // DateTime and decimal values are turned into text with the parameterless
                    // ToString(), that is, in the current culture's format.
                    FieldValuesList.Add(new CLS_FieldValues("FechaPago", PagoConciliadoInfo.FechaPago.ToString(), ModEnums.FieldType.DATETIME_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("FormaPago", PagoConciliadoInfo.FormaPago, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("Moneda", PagoConciliadoInfo.Moneda, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("TipoComprobante", PagoConciliadoInfo.TipoComprobante, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("TipoCambio", PagoConciliadoInfo.TipoCambio.ToString(), ModEnums.FieldType.DECIMAL_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("MontoPago", PagoConciliadoInfo.MontoPago.ToString(), ModEnums.FieldType.DECIMAL_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("SeriePago", PagoConciliadoInfo.SeriePago, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("FolioPago", PagoConciliadoInfo.FolioPago, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("UUIDPago", PagoConciliadoInfo.UUIDPago, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("RFCReceptorSAT", PagoConciliadoInfo.RFCReceptorSAT, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("RFCEmisorSAT", PagoConciliadoInfo.RFCEmisorSAT, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("NombreEmisorSAT", PagoConciliadoInfo.NombreEmisorSAT, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("UUIDPagoSAT", PagoConciliadoInfo.UUIDPagoSAT, ModEnums.FieldType.LONGTEXT_FIELD));
                    // FechaPagoSAT, FechaFacturacionSAT and FechaTimbradoSAT are sent as LONGTEXT
                    // rather than DATETIME, so they are stored as the culture-formatted text of
                    // their values.
                    FieldValuesList.Add(new CLS_FieldValues("FechaPagoSAT", PagoConciliadoInfo.FechaPagoSAT.ToString(), ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("FechaFacturacionSAT", PagoConciliadoInfo.FechaFacturacionSAT.ToString(), ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("FechaTimbradoSAT", PagoConciliadoInfo.FechaTimbradoSAT.ToString(), ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("MonedaSAT", PagoConciliadoInfo.MonedaSAT.ToString(), ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("MontoPagoSAT", PagoConciliadoInfo.MontoPagoSAT.ToString(), ModEnums.FieldType.DECIMAL_FIELD));
                    // bool.ToString() yields True or False, which is the text sent with each
                    // BOOLEAN_FIELD.
                    FieldValuesList.Add(new CLS_FieldValues("ExisteSAT", PagoConciliadoInfo.ExisteSAT.ToString(), ModEnums.FieldType.BOOLEAN_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("DatosCorrectos", PagoConciliadoInfo.DatosCorrectos.ToString(), ModEnums.FieldType.BOOLEAN_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("ExisteEmpresa", PagoConciliadoInfo.ExisteEmpresa.ToString(), ModEnums.FieldType.BOOLEAN_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("Notificar", PagoConciliadoInfo.Notificar.ToString(), ModEnums.FieldType.BOOLEAN_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("CorreoProveedor", PagoConciliadoInfo.CorreoProveedor, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("Plantillas", PagoConciliadoInfo.Plantillas, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("Mensajes", PagoConciliadoInfo.Mensajes, ModEnums.FieldType.LONGTEXT_FIELD));

                    // The detail list stays null unless Facturas is non-null and non-empty. A
                    // payment without invoices therefore passes null, not an empty list, to
                    // InsertinBook.
                    if (PagoConciliadoInfo.Facturas != null)
                    {
                        if (PagoConciliadoInfo.Facturas.Count > 0)
                        {
                            FieldValuesDetailList = new List<List<CLS_FieldValues>>();
                            foreach (CLS_PagoConciliado_Info.CLS_FacturaConcliada_Info Factura in PagoConciliadoInfo.Facturas)
                            {
                                List<CLS_FieldValues> FieldValuesDetailtLst = new List<CLS_FieldValues>();
                                // One list per invoice, appended in Facturas order. Each list uses
                                // the same field names as the detail columns of the book.
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("IdPagoERP", Factura.IdPagoERP.ToString(), ModEnums.FieldType.INT_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("SerieFactura", Factura.SerieFactura, ModEnums.FieldType.LONGTEXT_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("FolioFactura", Factura.FolioFactura, ModEnums.FieldType.LONGTEXT_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("UUIDFactura", Factura.UUIDFactura, ModEnums.FieldType.LONGTEXT_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("MonedaDR", Factura.MonedaDR, ModEnums.FieldType.LONGTEXT_FIELD));
                                // TipoCambioDR is formatted from a number but sent as LONGTEXT,
                                // unlike the DECIMAL amount fields.
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("TipoCambioDR", Factura.TipoCambioDR.ToString(), ModEnums.FieldType.LONGTEXT_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("MetodoPago", Factura.MetodoPago, ModEnums.FieldType.LONGTEXT_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("Parcialidad", Factura.Parcialidad, ModEnums.FieldType.LONGTEXT_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("Departamento", Factura.Departamento, ModEnums.FieldType.LONGTEXT_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("ReferenciaERP", Factura.ReferenciaERP, ModEnums.FieldType.LONGTEXT_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("FechaRegistro", Factura.FechaRegistro.ToString(), ModEnums.FieldType.DATETIME_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("FechaFacturacion", Factura.FechaFacturacion.ToString(), ModEnums.FieldType.DATETIME_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("ImporteFactura", Factura.ImporteFactura.ToString(), ModEnums.FieldType.DECIMAL_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("ImportePagado", Factura.ImportePagado.ToString(), ModEnums.FieldType.DECIMAL_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("SaldoFactura", Factura.SaldoFactura.ToString(), ModEnums.FieldType.DECIMAL_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("Comentarios", Factura.Comentarios, ModEnums.FieldType.LONGTEXT_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("UUIDFacturaSAT", Factura.UUIDFacturaSAT, ModEnums.FieldType.LONGTEXT_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("MetodoPagoSAT", Factura.MetodoPagoSAT, ModEnums.FieldType.LONGTEXT_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("MonedaDRSAT", Factura.MonedaDRSAT, ModEnums.FieldType.LONGTEXT_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("ImportePagadoSAT", Factura.ImportePagadoSAT.ToString(), ModEnums.FieldType.DECIMAL_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("ImporteFacturaSAT", Factura.ImporteFacturaSAT.ToString(), ModEnums.FieldType.DECIMAL_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("DiferenciaFactura", Factura.DiferenciaFactura.ToString(), ModEnums.FieldType.DECIMAL_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("DiferenciaPago", Factura.DiferenciaPago.ToString(), ModEnums.FieldType.DECIMAL_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("ExisteSAT", Factura.ExisteSAT.ToString(), ModEnums.FieldType.BOOLEAN_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("DatosCorrectos", Factura.DatosCorrectos.ToString(), ModEnums.FieldType.BOOLEAN_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("ExisteEmpresa", Factura.ExisteEmpresa.ToString(), ModEnums.FieldType.BOOLEAN_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("Mensajes", Factura.Mensajes, ModEnums.FieldType.LONGTEXT_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("Errores", Factura.Errores, ModEnums.FieldType.LONGTEXT_FIELD));
                                FieldValuesDetailList.Add(FieldValuesDetailtLst);


                            }
                        }
                    }
                    // InsertinBook receives the header list, the possibly null detail list and
                    // this instance's ConnectionString, and its return value becomes the method's
                    // result.
                    newid = CoreFoundation.eBOOK.DataLayer.Functions.InsertinBook(BookName, FieldValuesList, FieldValuesDetailList, ConnectionString);


                }
                else
                {
                    newid = 0;
                }




            }
            catch (Exception ex)
            {
                // The new Exception carries only ex.Message, so the inner exception and its stack
                // trace are not kept.
                throw new Exception(String.Format("Error al momento de insertar el registro: {0}", ex.Message));
            }

            return newid;
        }

        /// <summary>
        /// Builds the same header and per-invoice field lists as Insert and passes them to
        /// UpdateinBook, with PagoConciliadoInfo.Id selecting the record. Returns UpdateinBook's
        /// result, or 0 for a null entity. A field added or changed in Insert must be repeated
        /// here, or the two mappings drift apart.
        /// </summary>
        public int Update(CLS_PagoConciliado_Info PagoConciliadoInfo)
        {
            int Updated = 0;
            try
            {

                if (PagoConciliadoInfo != null)
                {
                    List<List<CLS_FieldValues>> FieldValuesDetailList = null;
                    List<CLS_FieldValues> FieldValuesList = new List<CLS_FieldValues>();
                    FieldValuesList.Add(new CLS_FieldValues("NoDocumentoPago", PagoConciliadoInfo.NoDocumentopago, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("RFCEmpresa", PagoConciliadoInfo.RFCEmpresa, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("Clave", PagoConciliadoInfo.Clave, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("RFC", PagoConciliadoInfo.RFC, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("RazonSocial", PagoConciliadoInfo.RazonSocial, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("FechaPago", PagoConciliadoInfo.FechaPago.ToString(), ModEnums.FieldType.DATETIME_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("FormaPago", PagoConciliadoInfo.FormaPago, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("Moneda", PagoConciliadoInfo.Moneda, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("TipoComprobante", PagoConciliadoInfo.TipoComprobante, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("TipoCambio", PagoConciliadoInfo.TipoCambio.ToString(), ModEnums.FieldType.DECIMAL_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("MontoPago", PagoConciliadoInfo.MontoPago.ToString(), ModEnums.FieldType.DECIMAL_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("SeriePago", PagoConciliadoInfo.SeriePago, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("FolioPago", PagoConciliadoInfo.FolioPago, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("UUIDPago", PagoConciliadoInfo.UUIDPago, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("RFCReceptorSAT", PagoConciliadoInfo.RFCReceptorSAT, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("RFCEmisorSAT", PagoConciliadoInfo.RFCEmisorSAT, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("NombreEmisorSAT", PagoConciliadoInfo.NombreEmisorSAT, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("UUIDPagoSAT", PagoConciliadoInfo.UUIDPagoSAT, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("FechaPagoSAT", PagoConciliadoInfo.FechaPagoSAT.ToString(), ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("FechaFacturacionSAT", PagoConciliadoInfo.FechaFacturacionSAT.ToString(), ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("FechaTimbradoSAT", PagoConciliadoInfo.FechaTimbradoSAT.ToString(), ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("MonedaSAT", PagoConciliadoInfo.MonedaSAT.ToString(), ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("MontoPagoSAT", PagoConciliadoInfo.MontoPagoSAT.ToString(), ModEnums.FieldType.DECIMAL_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("ExisteSAT", PagoConciliadoInfo.ExisteSAT.ToString(), ModEnums.FieldType.BOOLEAN_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("DatosCorrectos", PagoConciliadoInfo.DatosCorrectos.ToString(), ModEnums.FieldType.BOOLEAN_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("ExisteEmpresa", PagoConciliadoInfo.ExisteEmpresa.ToString(), ModEnums.FieldType.BOOLEAN_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("Notificar", PagoConciliadoInfo.Notificar.ToString(), ModEnums.FieldType.BOOLEAN_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("CorreoProveedor", PagoConciliadoInfo.CorreoProveedor, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("Plantillas", PagoConciliadoInfo.Plantillas, ModEnums.FieldType.LONGTEXT_FIELD));
                    FieldValuesList.Add(new CLS_FieldValues("Mensajes", PagoConciliadoInfo.Mensajes, ModEnums.FieldType.LONGTEXT_FIELD));

                    // As in Insert, a null or empty Facturas passes a null detail list to
                    // UpdateinBook.
                    if (PagoConciliadoInfo.Facturas != null)
                    {
                        if (PagoConciliadoInfo.Facturas.Count > 0)
                        {
                            FieldValuesDetailList = new List<List<CLS_FieldValues>>();
                            foreach (CLS_PagoConciliado_Info.CLS_FacturaConcliada_Info Factura in PagoConciliadoInfo.Facturas)
                            {
                                List<CLS_FieldValues> FieldValuesDetailtLst = new List<CLS_FieldValues>();
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("IdPagoERP", Factura.IdPagoERP.ToString(), ModEnums.FieldType.INT_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("SerieFactura", Factura.SerieFactura, ModEnums.FieldType.LONGTEXT_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("FolioFactura", Factura.FolioFactura, ModEnums.FieldType.LONGTEXT_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("UUIDFactura", Factura.UUIDFactura, ModEnums.FieldType.LONGTEXT_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("MonedaDR", Factura.MonedaDR, ModEnums.FieldType.LONGTEXT_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("TipoCambioDR", Factura.TipoCambioDR.ToString(), ModEnums.FieldType.LONGTEXT_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("MetodoPago", Factura.MetodoPago, ModEnums.FieldType.LONGTEXT_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("Parcialidad", Factura.Parcialidad, ModEnums.FieldType.LONGTEXT_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("Departamento", Factura.Departamento, ModEnums.FieldType.LONGTEXT_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("ReferenciaERP", Factura.ReferenciaERP, ModEnums.FieldType.LONGTEXT_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("FechaRegistro", Factura.FechaRegistro.ToString(), ModEnums.FieldType.DATETIME_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("FechaFacturacion", Factura.FechaFacturacion.ToString(), ModEnums.FieldType.DATETIME_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("ImporteFactura", Factura.ImporteFactura.ToString(), ModEnums.FieldType.DECIMAL_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("ImportePagado", Factura.ImportePagado.ToString(), ModEnums.FieldType.DECIMAL_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("SaldoFactura", Factura.SaldoFactura.ToString(), ModEnums.FieldType.DECIMAL_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("Comentarios", Factura.Comentarios, ModEnums.FieldType.LONGTEXT_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("UUIDFacturaSAT", Factura.UUIDFacturaSAT, ModEnums.FieldType.LONGTEXT_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("MetodoPagoSAT", Factura.MetodoPagoSAT, ModEnums.FieldType.LONGTEXT_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("MonedaDRSAT", Factura.MonedaDRSAT, ModEnums.FieldType.LONGTEXT_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("ImportePagadoSAT", Factura.ImportePagadoSAT.ToString(), ModEnums.FieldType.DECIMAL_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("ImporteFacturaSAT", Factura.ImporteFacturaSAT.ToString(), ModEnums.FieldType.DECIMAL_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("DiferenciaFactura", Factura.DiferenciaFactura.ToString(), ModEnums.FieldType.DECIMAL_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("DiferenciaPago", Factura.DiferenciaPago.ToString(), ModEnums.FieldType.DECIMAL_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("ExisteSAT", Factura.ExisteSAT.ToString(), ModEnums.FieldType.BOOLEAN_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("DatosCorrectos", Factura.DatosCorrectos.ToString(), ModEnums.FieldType.BOOLEAN_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("ExisteEmpresa", Factura.ExisteEmpresa.ToString(), ModEnums.FieldType.BOOLEAN_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("Mensajes", Factura.Mensajes, ModEnums.FieldType.LONGTEXT_FIELD));
                                FieldValuesDetailtLst.Add(new CLS_FieldValues("Errores", Factura.Errores, ModEnums.FieldType.LONGTEXT_FIELD));
                                FieldValuesDetailList.Add(FieldValuesDetailtLst);


                            }
                        }
                    }
                    // The record is chosen by Id alone; none of the field values act as a key.
                    Updated = CoreFoundation.eBOOK.DataLayer.Functions.UpdateinBook(BookName, FieldValuesList, FieldValuesDetailList, PagoConciliadoInfo.Id, ConnectionString);
                }
                else
                {
                    Updated = 0;
                }




            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Error al momento de insertar el registro: {0}", ex.Message));
            }

            return Updated;
        }

        /// <summary>
        /// Asks SQL Server whether a user-defined procedure (is_ms_shipped = 0) with the given name
        /// exists. The batch always selects exactly one value, 1 or 0, which Convert.ToBoolean
        /// turns into true or false. The name is matched without a schema, so a procedure of that
        /// name in any schema of the database counts.
        /// </summary>
        private bool _VerifyIfProcedureExist(String SpName)
        {
            bool result = false;
            try
            {
                StringBuilder sBuilder = new StringBuilder();
                // The name is embedded as a quoted literal after _EscapeSql doubles its single
                // quotes; for example, a'b becomes 'a''b'.
                sBuilder.AppendLine("IF EXISTS (SELECT 1 FROM sys.procedures sp WHERE sp.is_ms_shipped = 0 AND sp.name = '" + _EscapeSql(SpName) + "')");
                sBuilder.AppendLine("BEGIN  SELECT 1");
                sBuilder.AppendLine("END");
                sBuilder.AppendLine("ELSE");
                sBuilder.AppendLine("BEGIN  SELECT 0");
                sBuilder.AppendLine("END");

                // Runs on this instance's ConnectionString, so the check looks at whichever
                // database that string points to.
                result = Convert.ToBoolean(PROCNASA.DataAccess.SqlHelper.ExecuteScalar(sBuilder.ToString(), ConnectionString));

            }
            catch (Exception ex)
            {
                // Rethrows with only the message, so the original exception type and stack are not
                // kept.
                throw new Exception(ex.Message);
            }


            return result;
        }

        /// <summary>
        /// Installs or refreshes a procedure from the script in Resources.sp_PAGOSERP_CONCILIAR.
        /// When usp_CONCILIACIONPAGOSERP_CONCILIAR already exists, the script's CREATE PROCEDURE
        /// text is rewritten to ALTER PROCEDURE, so it replaces the body instead of failing on the
        /// existing name. The name checked is the one Conciliar and ConciliarPagos execute.
        /// </summary>
        public void VerifyStoredProcedureConciliacionPagosSAT()
        {
            try
            {
                if (_VerifyIfProcedureExist("usp_CONCILIACIONPAGOSERP_CONCILIAR"))
                {
                    // String.Replace is case-sensitive and replaces every occurrence, so the ALTER
                    // path depends on the script spelling CREATE PROCEDURE exactly this way.
                    PROCNASA.DataAccess.SqlHelper.ExecuteNonQuery(Resources.sp_PAGOSERP_CONCILIAR.ToString().Replace("CREATE PROCEDURE", "ALTER PROCEDURE"), ConnectionString);
                }
                else
                {
                    PROCNASA.DataAccess.SqlHelper.ExecuteNonQuery(Resources.sp_PAGOSERP_CONCILIAR.ToString(), ConnectionString);
                }
            }
            catch (Exception ex)
            {

                throw new Exception(string.Format("Error al crear Stored Procedure 'sp_PAGOSERP_CONCILIAR': {0}", ex.Message));
            }
        }

        /// <summary>
        /// Applies the same create-or-alter step to three procedures in a fixed order. Each step is
        /// a separate call, so if one throws, the later ones are not applied and the earlier ones
        /// stay in place.
        /// </summary>
        public void VerifyStoredProcedureConciliacionManual()
        {
            try
            {
                // Each existence check runs just before its own script, so the choice between
                // CREATE and ALTER reflects the database at that moment.
                if (_VerifyIfProcedureExist("usp_CONCILIACIONMANUAL_GETPENDIENTES"))
                {
                    PROCNASA.DataAccess.SqlHelper.ExecuteNonQuery(Resources.usp_CONCILIACIONMANUAL_GETPENDIENTES.ToString().Replace("CREATE PROCEDURE", "ALTER PROCEDURE"), ConnectionString);
                }
                else
                {
                    PROCNASA.DataAccess.SqlHelper.ExecuteNonQuery(Resources.usp_CONCILIACIONMANUAL_GETPENDIENTES.ToString(), ConnectionString);
                }
                if (_VerifyIfProcedureExist("usp_CONCILIACIONMANUAL_GETSUGERENCIAS"))
                {
                    PROCNASA.DataAccess.SqlHelper.ExecuteNonQuery(Resources.usp_CONCILIACIONMANUAL_GETSUGERENCIAS.ToString().Replace("CREATE PROCEDURE", "ALTER PROCEDURE"), ConnectionString);
                }
                else
                {
                    PROCNASA.DataAccess.SqlHelper.ExecuteNonQuery(Resources.usp_CONCILIACIONMANUAL_GETSUGERENCIAS.ToString(), ConnectionString);
                }
                if (_VerifyIfProcedureExist("usp_CONCILIACIONMANUAL_MAKECONCILIACION"))
                {
                    PROCNASA.DataAccess.SqlHelper.ExecuteNonQuery(Resources.usp_CONCILIACIONMANUAL_MAKECONCILIACION.ToString().Replace("CREATE PROCEDURE", "ALTER PROCEDURE"), ConnectionString);
                }
                else
                {
                    PROCNASA.DataAccess.SqlHelper.ExecuteNonQuery(Resources.usp_CONCILIACIONMANUAL_MAKECONCILIACION.ToString(), ConnectionString);
                }
            }
            catch (Exception ex)
            {

                throw new Exception(string.Format("Error al crear Stored Procedure 'sp_PAGOSERP_CONCILIAR': {0}", ex.Message));
            }
        }

        /// <summary>
        /// Deletes the stored payments whose NoDocumentoPago appears in a comma-separated list,
        /// together with their invoice rows. Nothing is deleted when either table name is empty or
        /// the list is null or empty. A malformed quoted item makes _ToSqlLiteralList throw
        /// ArgumentException, which is rewrapped below.
        /// </summary>
        public void DeleteByNoDocumentoPago(String listNoDocumentos)
        {
            try
            {
                PROCNASA.BusinessLayer.CLS_FileAccess.WriteTextFile("Resources/DeleteByNoDocumentoPago.sql", listNoDocumentos);

                if (!String.IsNullOrEmpty(_HeaderTableNameBookPago) && !String.IsNullOrEmpty(_DetailTableNameBookPago) && !String.IsNullOrEmpty(listNoDocumentos))
                {
                    // Rebuilds the caller's list as quoted, escaped literals; for example, A,
                    // 'B''C' ,D becomes 'A','B''C','D'.
                    String literalList = _ToSqlLiteralList(listNoDocumentos);
                    // Runs two detail deletes in one batch: first the rows carrying a listed
                    // document number, then every detail row whose IdPago has no header. In the
                    // format, slot {0} is the detail table, {1} the header table, {2} the column
                    // name and {3} the literal list.
                    PROCNASA.DataAccess.SqlHelper.ExecuteScalar(String.Format("DELETE [{0}] WHERE [{2}] in ({3}) " +
                    "DELETE [{0}] where [IdPago] NOT IN (SELECT [IdPago] from [{1}])", _DetailTableNameBookPago, _HeaderTableNameBookPago, "NoDocumentoPago", literalList), ConnectionString, 0);

                    // Header rows go last, matched by the same literal list.
                    PROCNASA.DataAccess.SqlHelper.ExecuteScalar(String.Format("DELETE [{0}] WHERE [{1}] in ({2})"
                    , _HeaderTableNameBookPago, "NoDocumentoPago", literalList), ConnectionString, 0);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Error al eliminar los pagos conciliados:{0}", ex.Message));
            }
        }

        /// <summary>
        /// Keeps only the rows whose header Tipo equals tipo. Every other header is deleted along
        /// with its detail rows, with the details going first through a join on IdPago. Headers
        /// whose Tipo is NULL survive, because NULL != 'x' is not true in SQL. For example, with
        /// tipo EMITIDO, a RECIBIDO header and its invoices are removed. Nothing happens when
        /// either table name is empty.
        /// </summary>
        public void DeleteALL(String tipo)
        {
            try
            {
                if (!String.IsNullOrEmpty(_HeaderTableNameBookPago) && !String.IsNullOrEmpty(_DetailTableNameBookPago))
                {
                    PROCNASA.DataAccess.SqlHelper.ExecuteScalar(String.Format("DELETE A" +
                    " FROM [{0}] A INNER JOIN [{2}] B ON A.[IdPago] = B.[IdPago] where B.[Tipo] != '{1}'", _DetailTableNameBookPago, _EscapeSql(tipo), _HeaderTableNameBookPago), ConnectionString, 0);

                    PROCNASA.DataAccess.SqlHelper.ExecuteScalar(String.Format("DELETE [{0}] WHERE [Tipo] != '{1}'" +
                   "", _HeaderTableNameBookPago, _EscapeSql(tipo)), ConnectionString, 0);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Error al eliminar los pagos conciliados:{0}", ex.Message));
            }
        }

        /// <summary>
        /// Deletes detail rows of payments of one Tipo whose FechaPago date lies from inicio to
        /// final inclusive, then the headers whose NoDocumentoPago was captured from those deleted
        /// rows. Tipo sits inside IN ('...') as a single literal, so it matches one value. inicio
        /// and final are compared as text that SQL Server converts to date, so they must be in a
        /// form the server reads as a date.
        /// </summary>
        public void DeleteNoDocumentoPago(String inicio, String final, String Tipo)
        {
            try
            {
                // Header table of the PAGOSERP book. A detail row is deleted only when its
                // NoDocumentoPago still exists there.
                String sTablename = MaestraDAL.GetHeaderTableName("PAGOSERP");
                if (!String.IsNullOrEmpty(_HeaderTableNameBookPago) && !String.IsNullOrEmpty(_DetailTableNameBookPago))
                {
                    StringBuilder sqlDelete = new StringBuilder();
                    // The OUTPUT clause copies each deleted detail row's NoDocumentoPago into the
                    // @Eliminados table variable, which the header delete at the end of the same
                    // batch reads.
                    sqlDelete.AppendLine(String.Format("DECLARE @Eliminados AS TABLE ([NoDocumentoPago] VARCHAR(MAX)) DELETE A OUTPUT DELETED.[NoDocumentoPago] INTO @Eliminados FROM [{0}] A", _DetailTableNameBookPago));
                    // Although written as a LEFT JOIN, the WHERE conditions on B's Tipo and
                    // FechaPago drop detail rows with no matching header, so it behaves as an
                    // inner join.
                    sqlDelete.AppendLine(String.Format("LEFT JOIN [{0}] B ON A.[NoDocumentoPago] = B.[NoDocumentoPago]", _HeaderTableNameBookPago));
                    sqlDelete.AppendLine(String.Format("WHERE B.[Tipo] in ('{0}') and CONVERT(date,B.[FechaPago]) >= '{1}' AND CONVERT(date,B.[FechaPago]) <= '{2}'", _EscapeSql(Tipo), _EscapeSql(inicio), _EscapeSql(final)));
                    sqlDelete.AppendLine(String.Empty);
                    sqlDelete.AppendLine(String.Format("and A.[NoDocumentoPago] IN (select [NoDocumentoPago] FROM [{0}])", sTablename));
                    // A already joins B on NoDocumentoPago, so this subquery always returns B's
                    // NoDocumentoPago. As a result, only rows whose Huerfano is non-null and
                    // differs from their own payment's document number are deleted; a NULL
                    // Huerfano fails NOT IN against a non-empty list.
                    sqlDelete.AppendLine(String.Format("and A.[Huerfano] NOT IN (select D.[NoDocumentoPago] FROM [{0}] D", _DetailTableNameBookPago));
                    sqlDelete.AppendLine("WHERE D.[NoDocumentoPago] = B.[NoDocumentoPago]");
                    sqlDelete.AppendLine(String.Format("and B.[Tipo] in ('{0}') and CONVERT(date,B.[FechaPago]) >= '{1}' AND CONVERT(date,B.[FechaPago]) <= '{2}')", _EscapeSql(Tipo), _EscapeSql(inicio), _EscapeSql(final)));
                    // A header is removed only if at least one of its detail rows was deleted
                    // above. A header whose details all failed the filter stays.
                    sqlDelete.AppendLine(String.Format("DELETE [{0}]", _HeaderTableNameBookPago));
                    sqlDelete.AppendLine("WHERE [NoDocumentoPago] IN (SELECT [NoDocumentoPago] FROM @Eliminados)");
                    PROCNASA.DataAccess.SqlHelper.ExecuteScalar(sqlDelete.ToString(), ConnectionString, 0);
                }
            }
            catch (Exception ex)
            {

                throw new Exception(String.Format("Error al eliminar los pagos conciliados:{0}", ex.Message));
            }
        }

        /// <summary>
        /// Loads every header row as table HEADER and every detail row as DETAILS, and links them
        /// on IdPago with a relation named DETAILS, so GetChildRows("DETAILS") on a header row
        /// lists its invoices. The relation is created with createConstraints false, so orphan
        /// details or repeated header IdPago values do not raise constraint errors.
        /// </summary>
        public DataSet GetConciliacionPagos(String inicio, String final, String Tipo)
        {
            try
            {
                DataSet Datos = new DataSet();

                String sql = (String.Format(@"SELECT * FROM [{0}]", _HeaderTableNameBookPago));
                // The header table is added first, so index 0 is HEADER and index 1 is DETAILS
                // when they are renamed below.
                Datos.Tables.Add(PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(sql, ConnectionString));
                Datos.Tables[0].TableName = "HEADER";
                sql = (String.Format(@"SELECT * FROM [{0}]", _DetailTableNameBookPago));
                Datos.Tables.Add(PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(sql, ConnectionString));
                Datos.Tables[1].TableName = "DETAILS";

                DataRelation Relacion = new DataRelation("DETAILS", Datos.Tables["HEADER"].Columns["IdPago"], Datos.Tables["DETAILS"].Columns["IdPago"], false);
                Datos.Relations.Add(Relacion);

                return Datos;

            }
            catch (Exception ex)
            {

                throw new Exception(String.Format("Error al obtener el reporte de pagos: {0} ", ex.Message));
            }

        }

        /// <summary>
        /// Returns the distinct Huerfano values of detail rows in the given Tipo and FechaPago
        /// window that match no NoDocumentoPago in the PAGOSERP header table. Each value is paired
        /// with a bit column Marcar fixed at 0. The filter mirrors DeleteNoDocumentoPago, except
        /// that it requires Huerfano to be absent from PAGOSERP, where the delete requires
        /// NoDocumentoPago to be present.
        /// </summary>
        public DataTable VerificarPagosNoConciliados(string Tipo, string fInicio, string fFin)
        {
            DataTable column = null;
            try
            {
                String Tablename = MaestraDAL.GetHeaderTableName("PAGOSERP");
                StringBuilder sBuilder = new StringBuilder();
                sBuilder.AppendLine(String.Format("SELECT DISTINCT [A].[Huerfano], CONVERT (bit, 0) AS [Marcar] FROM [{0}] A", _DetailTableNameBookPago));
                sBuilder.AppendLine(String.Format("LEFT JOIN [{0}] B ON A.[NoDocumentoPago] = B.[NoDocumentoPago]", _HeaderTableNameBookPago));
                sBuilder.AppendLine(String.Format("WHERE B.[Tipo] in ('{0}') and CONVERT(date,B.[FechaPago]) >= '{1}' AND CONVERT(date,B.[FechaPago]) <= '{2}'", _EscapeSql(Tipo), _EscapeSql(fInicio), _EscapeSql(fFin)));
                sBuilder.AppendLine(String.Empty);
                // A NULL NoDocumentoPago in the PAGOSERP table makes this NOT IN unknown for every
                // row, so the query then returns nothing. A NULL Huerfano is excluded as well.
                sBuilder.AppendLine(String.Format("and A.[Huerfano] NOT IN (select [NoDocumentoPago] FROM [{0}])", Tablename));
                // Because A joins B on NoDocumentoPago, this subquery returns B's NoDocumentoPago
                // whenever it returns anything. Rows whose Huerfano equals their own payment's
                // document number are therefore excluded.
                sBuilder.AppendLine(String.Format("and A.[Huerfano] NOT IN (select D.[NoDocumentoPago] FROM [{0}] D", _DetailTableNameBookPago));
                sBuilder.AppendLine(String.Format("WHERE D.[NoDocumentoPago] = B.[NoDocumentoPago]"));
                sBuilder.AppendLine(String.Format("and B.[Tipo] in ('{0}') and CONVERT(date,B.[FechaPago]) >= '{1}' AND CONVERT(date,B.[FechaPago]) <= '{2}')", _EscapeSql(Tipo), _EscapeSql(fInicio), _EscapeSql(fFin)));

                column = PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(sBuilder.ToString(), ConnectionString, 0);

            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Error al verificar Pagos no conciliados: {0}", ex.Message));

            }

            return column;
        }

        /// <summary>
        /// Lists the distinct month and year pairs of FechaPago in the PAGOSERP header table for
        /// one Tipo, as integer columns MES and AÑO, newest year first. The query does not set the
        /// order of months within a year. Returns null when the PAGOSERP table name cannot be
        /// resolved. ConciliarPagosByMonths uses it to reconcile month by month when no date range
        /// is given.
        /// </summary>
        public DataTable GetAllMonthsPagosERP(string Tipo)
        {

            DataTable result = null;

            try
            {

                string strTablename = MaestraDAL.GetHeaderTableName("PAGOSERP");
                if (!string.IsNullOrEmpty(strTablename))
                {
                    // Slots {1} and {2} are both FechaPago and {3} is Tipo. Grouping by Tipo and
                    // then keeping one Tipo with HAVING leaves exactly one row per month and year.
                    DataTable dtPagosMensuales = PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(string.Format(
                                                    @"SELECT DATEPART(m, [{1}]) 'MES', DATEPART(YYYY, [{1}]) 'AÑO'
                                                    FROM [{0}] 
                                                    GROUP BY DATEPART(m, [{1}]), DATEPART(YYYY, [{2}]), [{3}]
                                                    HAVING [{3}] in ('{4}')
                                                    ORDER BY DATEPART(YYYY, [{1}]) DESC", strTablename, "FechaPago", "FechaPago", "Tipo", _EscapeSql(Tipo)), ConnectionString);
                    result = dtPagosMensuales;
                }
                else
                {
                    result = null;
                }



            }
            catch (Exception ex)
            {

                throw new Exception(String.Format("Error al obtener el reporte de pagos: {0} ", ex.Message));
            }

            return result;
        }

        /// <summary>
        /// Returns endPeriod stepped back by gap, gap−1, …, 1 months, where gap is the number of
        /// whole months between the two dates. If the arguments come in reverse order, the
        /// recursive call swaps them. For 15 Jan to 10 Apr the raw gap is 3; 15 Jan plus 3 months
        /// passes 10 Apr, so the gap drops to 2 and the list is 10 Feb, 10 Mar.
        /// </summary>
        private List<DateTime> GetMonthsBetween(DateTime initialPeriod, DateTime endPeriod)
        {
            if (initialPeriod > endPeriod) return GetMonthsBetween(endPeriod, initialPeriod);

            // Counts months as year*12 + month−1. For a year Y, January is Y*12 and April is
            // Y*12+3, giving a raw gap of 3.
            int monthsGap = Math.Abs((((endPeriod.Year * 12) + (endPeriod.Month - 1)) - ((initialPeriod.Year * 12) + (initialPeriod.Month - 1))));
            // Drops one month when the last month is not complete, that is, when adding the gap to
            // initialPeriod overshoots endPeriod or endPeriod's day is earlier. Only one month is
            // removed, even when both hold. With 1 Jan and 31 Mar neither holds, and the gap stays
            // 2.
            if (initialPeriod.AddMonths(monthsGap) > endPeriod || endPeriod.Day < initialPeriod.Day)
            {
                monthsGap--;
            }

            List<DateTime> periodsbetween = new List<DateTime>();
            // Builds the list oldest first. For 1 Jan to 31 Mar it is 31 Jan and then the last day
            // of February, because AddMonths clamps to the shorter month. A gap of 0 yields an
            // empty list.
            for (var i = monthsGap; i >= 1; i--)
            {
                periodsbetween.Add(endPeriod.AddMonths(-i));
            }

            return periodsbetween;
        }

        /// <summary>
        /// Runs usp_CONCILIACIONPAGOSERP_CONCILIAR for one parameter set, validates the returned
        /// rows with _Validate2 and saves them with _SaveConciliacionPagos. Parameters must contain
        /// a Tipo entry, read through ToString(). The procedure runs on the global system
        /// connection string, not ConnectionString. A null or empty result saves nothing and fires
        /// no progress events.
        /// </summary>
        public void Conciliar(Hashtable Parameters)
        {
            DataTable Datos = null;
            DataSet DataSetValidacion = null;
            try
            {


                DataTable valDataTable = PROCNASA.DataAccess.SqlHelper.GetTableFromStoredProcedure("usp_CONCILIACIONPAGOSERP_CONCILIAR", Parameters, PROCNASA.GLOBAL.CONFIG.SystemConnectionString, 3600);
                if (valDataTable != null)
                {
                    Datos = valDataTable;
                }


                #region VALIDAR ERRORES REGRESADOS EN EL SP DE CONCILIAR


                if (Datos != null)
                {
                    // DataColumnCollection.Contains ignores case, so a column spelled ErrorMessage
                    // is caught too. Only the first row's message is reported, and the whole batch
                    // is abandoned.
                    if (Datos.Columns.Contains("ErrorMEssage") && Datos.Rows.Count > 0)
                    {
                        throw new Exception(String.Format("Error al realizar el proceso de conciliacion: {0}", Datos.Rows[0]["ErrorMEssage"].ToString()));
                    }
                }

                #endregion

                if (Datos != null && Datos.Rows.Count > 0)
                {

                    // Each phase sends a STEP event with a detail text and a GRID event with a
                    // general text. In a month-by-month run, the sequence repeats for every month
                    // that returns rows.
                    CallBack.FireEvent(new PROCNASA.BackgroundTask.CLS_BackgroundResponseInfo()
                    {
                        StepCustom = "STEP",
                        MssgGral = "AVANCE",
                        MssgDet = "Verificando y organizando los resultados... Espere un momento por favor :)"
                    });

                    CallBack.FireEvent(new PROCNASA.BackgroundTask.CLS_BackgroundResponseInfo()
                    {
                        StepCustom = "GRID",
                        MssgGral = "Validando información.."
                    });
                    // Datos is handed over by reference, and _ConvertToRelation removes
                    // invoice-level columns from that same table, so it does not keep its original
                    // shape afterwards.
                    DataSetValidacion = _Validate2(ref Datos, Parameters[("Tipo")].ToString());

                    CallBack.FireEvent(new PROCNASA.BackgroundTask.CLS_BackgroundResponseInfo()
                    {
                        StepCustom = "STEP",
                        MssgGral = "AVANCE",
                        MssgDet = "Guardando información... Espere por favor :)"
                    });
                    CallBack.FireEvent(new PROCNASA.BackgroundTask.CLS_BackgroundResponseInfo()
                    {
                        StepCustom = "GRID",
                        MssgGral = "Guardando información.."
                    });
                    // Saving happens inside each call, so in ConciliarPagosByMonths every month's
                    // results are written before the next month is queried.
                    _SaveConciliacionPagos(DataSetValidacion);
                }

            }
            catch (Exception ex)
            {

                throw new Exception(String.Format("Error al momento de conciliar los pagos ({0})", ex.Message));
            }

        }

        /// <summary>
        /// Reconciles a date range in windows of about a month each. When either date is empty, it
        /// instead reconciles every month that has PAGOSERP payments of the Tipo, calling Conciliar
        /// once per window. PROCESS is fired before the run and END after it. If any window throws,
        /// the run stops there without END, while windows already processed stay saved.
        /// </summary>
        public void ConciliarPagosByMonths(String inicio, String final, String Tipo, String RFCs)
        {
            try
            {
                CallBack.FireEvent(new PROCNASA.BackgroundTask.CLS_BackgroundResponseInfo()
                {
                    StepCustom = "PROCESS"
                });

                CallBack.FireEvent(new PROCNASA.BackgroundTask.CLS_BackgroundResponseInfo()
                {
                    StepCustom = "STEP",
                    MssgGral = "AVANCE",
                    MssgDet = "Iniciando proceso"
                });

                CallBack.FireEvent(new PROCNASA.BackgroundTask.CLS_BackgroundResponseInfo()
                {
                    StepCustom = "GRID",
                    MssgGral = "Buscando información de Pagos de ERP en la base de datos.."
                });
                DataTable Datos = new DataTable();

                //CREAR DATES INICIO Y FIN
                if (!String.IsNullOrEmpty(inicio) && !String.IsNullOrEmpty(final))
                {

                    // Both dates are parsed with Convert.ToDateTime under the current culture. An
                    // unreadable string throws and is wrapped below.
                    List<DateTime> periodsbetween = GetMonthsBetween(Convert.ToDateTime(inicio), Convert.ToDateTime(final));


                    if (periodsbetween != null && periodsbetween.Count > 0)
                    {

                        // Worked for 15 Jan to 10 Apr, where the list is 10 Feb and 10 Mar: window
                        // 0 runs from 15 Jan to the last day of February, and window 1 from 1 Mar
                        // to 10 Apr. The first window starts at inicio, the last ends at final,
                        // and together they cover the range.
                        for (int i = 0; i < periodsbetween.Count; i++)
                        {

                            CallBack.FireEvent(new PROCNASA.BackgroundTask.CLS_BackgroundResponseInfo()
                            {
                                StepCustom = "STEP",
                                MssgGral = "AVANCE",
                                MssgDet = string.Format("Conciliando pagos del año {0} del mes {1}", periodsbetween[i].Year, periodsbetween[i].Month)
                            });

                            Hashtable Parameters = new Hashtable();
                            // The first window keeps the caller's start day; later windows start
                            // on the 1st of their month.
                            if (i == 0)
                            {
                                // Inicio and Fin go to the procedure as yyyyMMdd, eight digits
                                // without separators, unlike the longer format used by
                                // ConciliarPagos.
                                Parameters.Add(("Inicio"), Convert.ToDateTime(inicio).ToString("yyyyMMdd"));
                            }
                            else
                            {
                                Parameters.Add(("Inicio"), new DateTime(periodsbetween[i].Year, periodsbetween[i].Month, 1).ToString("yyyyMMdd"));
                            }
                            // The last window ends on the caller's end date. Earlier windows end
                            // on the last day of their month, taken from DaysInMonth (for example,
                            // 30 for April).
                            if (i == periodsbetween.Count - 1)
                            {
                                Parameters.Add(("Fin"), Convert.ToDateTime(final).ToString("yyyyMMdd"));
                            }
                            else
                            {
                                int days = DateTime.DaysInMonth(periodsbetween[i].Year, periodsbetween[i].Month);
                                Parameters.Add(("Fin"), new DateTime(periodsbetween[i].Year, periodsbetween[i].Month, days).ToString("yyyyMMdd"));
                            }

                            Parameters.Add(("Tipo"), Tipo);
                            Parameters.Add(("RFCs"), RFCs);
                            // IdPago is always sent as an empty string, as in the other callers of
                            // the procedure.
                            Parameters.Add(("IdPago"), String.Empty);

                            Conciliar(Parameters);


                        }
                    }
                    else
                    {
                        // An empty month list means a gap of 0, as for two dates in the same month
                        // or 20 Mar to 5 Apr. The whole range is then reconciled in one call.
                        CallBack.FireEvent(new PROCNASA.BackgroundTask.CLS_BackgroundResponseInfo()
                        {
                            StepCustom = "STEP",
                            MssgGral = "AVANCE",
                            MssgDet = "Iniciando proceso"
                        });
                        Hashtable Parameters = new Hashtable();
                        Parameters.Add(("Inicio"), Convert.ToDateTime(inicio).ToString("yyyyMMdd"));
                        Parameters.Add(("Fin"), Convert.ToDateTime(final).ToString("yyyyMMdd"));
                        Parameters.Add(("Tipo"), Tipo);
                        Parameters.Add(("RFCs"), RFCs);
                        Parameters.Add(("IdPago"), String.Empty);
                        Conciliar(Parameters);
                    }
                }
                else //CONCILIAR TODOS SIN FECHAS.
                {
                    // With no dates, each MES and AÑO pair from GetAllMonthsPagosERP becomes a
                    // window from the 1st to the last day of that month. A null or empty result
                    // goes straight to the END event.
                    DataTable dtPeriods = GetAllMonthsPagosERP(Tipo);

                    if (dtPeriods != null && dtPeriods.Rows.Count > 0)
                    {
                        foreach (DataRow Row in dtPeriods.Rows)
                        {
                            CallBack.FireEvent(new PROCNASA.BackgroundTask.CLS_BackgroundResponseInfo()
                            {
                                StepCustom = "STEP",
                                MssgGral = "AVANCE",
                                MssgDet = String.Format("Conciliando los pagos del año {0} del mes {1}", Row["MES"].ToString(), Row["AÑO"].ToString())
                            });
                            Hashtable Parameters = new Hashtable();
                            // MES and AÑO are read back through ToString and Convert.ToInt32 to
                            // build the first and last day of the window.
                            Parameters.Add(("Inicio"), new DateTime(Convert.ToInt32(Row["AÑO"].ToString()), Convert.ToInt32(Row["MES"].ToString()), 1).ToString("yyyyMMdd"));

                            int days = DateTime.DaysInMonth(Convert.ToInt32(Row["AÑO"].ToString()), Convert.ToInt32(Row["MES"].ToString()));
                            Parameters.Add(("Fin"), new DateTime(Convert.ToInt32(Row["AÑO"].ToString()), Convert.ToInt32(Row["MES"].ToString()), days).ToString("yyyyMMdd"));
                            Parameters.Add(("Tipo"), Tipo);
                            Parameters.Add(("RFCs"), RFCs);
                            Parameters.Add(("IdPago"), String.Empty);
                            Conciliar(Parameters);
                        }
                    }
                }

                CallBack.FireEvent(new PROCNASA.BackgroundTask.CLS_BackgroundResponseInfo()
                {
                    StepCustom = "END"
                });

            }
            catch (Exception ex)
            {

                throw new Exception(String.Format("Error al momento de los pagos: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Runs the reconciliation as a single call over the whole range instead of month windows.
        /// Dates are sent as yyyy-MM-dd HH:mm:ss.fff, or both bounds as empty strings when either
        /// date is missing. Unlike Conciliar, it goes on to _Validate2 and the save without
        /// checking for rows; an empty result reaches a save loop that writes nothing. It fires
        /// PROCESS and END itself.
        /// </summary>
        public void ConciliarPagos(String inicio, String final, String Tipo, string RFC)
        {
            DataTable Datos = null;
            DataSet DataSetValidacion = null;
            try
            {
                CallBack.FireEvent(new PROCNASA.BackgroundTask.CLS_BackgroundResponseInfo()
                {
                    StepCustom = "PROCESS"
                });
                CallBack.FireEvent(new PROCNASA.BackgroundTask.CLS_BackgroundResponseInfo()
                {
                    StepCustom = "STEP",
                    MssgGral = "AVANCE",
                    MssgDet = "Iniciando proceso"
                });
                CallBack.FireEvent(new PROCNASA.BackgroundTask.CLS_BackgroundResponseInfo()
                {
                    StepCustom = "GRID",
                    MssgGral = "Buscando información de Pagos de ERP en la base de datos.."
                });

                //OBTENIENDO DATOS DE ERP PAGOS - CON O SIN FECHAS
                Hashtable Parameters = new Hashtable();
                // Both dates must be present; if only one is given, both bounds are sent empty.
                if (!String.IsNullOrEmpty(inicio) && !String.IsNullOrEmpty(final))
                {
                    DateTime initial = Convert.ToDateTime(inicio);
                    DateTime end = Convert.ToDateTime(final);
                    // The time of day is kept to milliseconds, so a date-only input is sent with
                    // 00:00:00.000.
                    Parameters.Add(("Inicio"), initial.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                    Parameters.Add(("Fin"), end.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                }
                else
                {
                    Parameters.Add(("Inicio"), String.Empty);
                    Parameters.Add(("Fin"), String.Empty);
                }

                Parameters.Add(("Tipo"), Tipo);
                Parameters.Add(("RFCs"), RFC);
                Parameters.Add(("IdPago"), String.Empty);


                // Uses the global system connection string, as Conciliar does, rather than this
                // instance's ConnectionString.
                DataTable valDataTable = PROCNASA.DataAccess.SqlHelper.GetTableFromStoredProcedure("usp_CONCILIACIONPAGOSERP_CONCILIAR", Parameters, PROCNASA.GLOBAL.CONFIG.SystemConnectionString, 3600);
                if (valDataTable != null)
                {
                    Datos = valDataTable;
                }


                #region VALIDAR ERRORES REGRESADOS EN EL SP DE CONCILIAR


                if (Datos != null)
                {
                    if (Datos.Columns.Contains("ErrorMEssage") && Datos.Rows.Count > 0)
                    {
                        throw new Exception(String.Format("Error al realizar el proceso de conciliacion: {0}", Datos.Rows[0]["ErrorMEssage"].ToString()));
                    }
                }

                #endregion
                CallBack.FireEvent(new PROCNASA.BackgroundTask.CLS_BackgroundResponseInfo()
                {
                    StepCustom = "STEP",
                    MssgGral = "AVANCE",
                    MssgDet = "Verificando y organizando los resultados... Espere un momento por favor :)"
                });
                CallBack.FireEvent(new PROCNASA.BackgroundTask.CLS_BackgroundResponseInfo()
                {
                    StepCustom = "GRID",
                    MssgGral = "Validando información.."
                });
                // Tipo here is the method argument; Conciliar reads the same value from its
                // Hashtable.
                DataSetValidacion = _Validate2(ref Datos, Tipo);

                CallBack.FireEvent(new PROCNASA.BackgroundTask.CLS_BackgroundResponseInfo()
                {
                    StepCustom = "STEP",
                    MssgGral = "AVANCE",
                    MssgDet = "Guardando información... Espere por favor :)"
                });
                CallBack.FireEvent(new PROCNASA.BackgroundTask.CLS_BackgroundResponseInfo()
                {
                    StepCustom = "GRID",
                    MssgGral = "Guardando información.."
                });
                _SaveConciliacionPagos(DataSetValidacion);

                CallBack.FireEvent(new PROCNASA.BackgroundTask.CLS_BackgroundResponseInfo()
                {
                    StepCustom = "END"
                });

            }
            catch (Exception ex)
            {

                throw new Exception(String.Format("Error al momento de conciliar los pagos ({0})", ex.Message));
            }
        }

        /// <summary>
        /// Adds working columns to the stored procedure's rows, then walks each row comparing ERP
        /// values with SAT values. For every row it builds a short classification for Mensajes, a
        /// full text for Errores, suggested fixes in SugerenciaSolucion and status flags through
        /// _SetStatusRowError. It finally splits the table into payments and invoices via
        /// _ConvertToRelation. Tipo decides which RFC pairs are compared. Any missing source column
        /// or unconvertible value aborts the whole batch.
        /// </summary>
        private DataSet _Validate2(ref DataTable Datos, String Tipo)
        {

            try
            {
                /*RECOPILANDO DATOS*/
                int[][] Rangos = _GDiasRangosNA();
                // Rangos, loaded just above, also reloads _ConfigERP, which is why the tolerance
                // and the cut-over date are read after it. Rangos[3], [4] and [5] are indexed
                // below, so the configuration needs at least six plantillas.
                decimal Diferencia = 0.0m;
                // DateTime.MinValue means no cut-over date. In that case every payment missing
                // from SAT is handled as current, never as PERIODO ANTERIOR.
                DateTime FechaEntradaVigor = DateTime.MinValue;
                if (_ConfigERP != null)
                {
                    Diferencia = _ConfigERP.DiferenciaCantidades;
                    FechaEntradaVigor = _ConfigERP.FechaEntradaVigor;
                }

                // None of these nine columns may already come from the stored procedure, since
                // adding an existing name throws DuplicateNameException. DatosCorrectos, Notificar
                // and Plantillas start as DBNull and get their values from _SetStatusRowError,
                // which every path below calls once per row before they are read.
                Datos.Columns.Add("IdPago", typeof(int));
                Datos.Columns.Add("Notificar", typeof(bool));
                Datos.Columns.Add("Mensajes");
                Datos.Columns.Add("DatosCorrectos", typeof(bool));
                Datos.Columns.Add("Plantillas", typeof(string));
                Datos.Columns.Add("Errores", typeof(string));
                Datos.Columns.Add("SugerenciaSolucion", typeof(string));
                Datos.Columns.Add("Seleccionado", typeof(bool));
                Datos.Columns.Add("LlavePago", typeof(string));

                // Identity numbers the rows 0, 1, 2, … in IdPago. The grouping and save steps
                // later overwrite these with their own values.
                Int32 Identity = 0;
                foreach (DataRow Row in Datos.Rows)
                {
                    // CONVERIFICANDO PRIMERO ALGUNOS VALORES.
                    if (Row["NoDocumentoPago"] == DBNull.Value || String.IsNullOrEmpty(Row["NoDocumentoPago"].ToString()))
                    {
                        // An empty document number becomes a fixed placeholder so that it shows in
                        // LlavePago. _SaveConciliacionPagos turns it back into an empty string
                        // before writing.
                        Row["NoDocumentoPago"] = "NoDocumentoPago VACIO";
                    }
                    Row["IdPago"] = Identity;
                    String Mensaje = String.Empty;
                    String Tipoadvertencia = String.Empty;
                    // Every row starts selected; only the PERIODO ANTERIOR branch clears it.
                    Row["Seleccionado"] = true;
                    // ExisteSAT must not be DBNull, since Convert.ToBoolean cannot convert it.
                    // True leads to the field-by-field comparison; false leads to the not-in-SAT
                    // handling.
                    if (Convert.ToBoolean(Row["ExisteSAT"])) //EL PAGO EXISTE EN EL SAT
                    {
                        #region Conciliación

                        DateTime valDateTime;
                        // Unreadable invoice, payment and registration dates are overwritten with
                        // a fixed 1900 value, so the later Convert.ToDateTime on FechaPago for the
                        // day count has a date to work with.
                        if (!DateTime.TryParse(Row["FechaFacturacion"].ToString(), out valDateTime))
                        {
                            Row["FechaFacturacion"] = Convert.ToDateTime("1/JAN/1900");
                        }
                        if (!DateTime.TryParse(Row["FechaPago"].ToString(), out valDateTime))
                        {
                            Row["FechaPago"] = Convert.ToDateTime("1/JAN/1900");
                        }
                        if (!DateTime.TryParse(Row["FechaRegistro"].ToString(), out valDateTime))
                        {
                            Row["FechaRegistro"] = Convert.ToDateTime("1/JAN/1900");
                        }

                        // DiferenciaPago is the absolute gap between the ERP and SAT paid amounts;
                        // for example, 1000.00 against 998.50 gives 1.50. It is left unset when
                        // either side is DBNull.
                        if (Row["ImportePagado"] != DBNull.Value && Row["ImportePagadoSAT"] != DBNull.Value)
                        {
                            Decimal TotalCP = Convert.ToDecimal(Row["ImportePagado"].ToString());
                            Decimal TotalPago = Convert.ToDecimal(Row["ImportePagadoSAT"].ToString());
                            Row["DiferenciaPago"] = Math.Abs((TotalCP - TotalPago));
                        }

                        if (Row["ImporteFactura"] != DBNull.Value && Row["ImporteFacturaSAT"] != DBNull.Value)
                        {
                            Decimal ImporteFactura = Convert.ToDecimal(Row["ImporteFactura"].ToString());
                            Decimal ImporteFacturaSat = Convert.ToDecimal(Row["ImporteFacturaSAT"].ToString());
                            Row["DiferenciaFactura"] = Math.Abs(ImporteFactura - ImporteFacturaSat);
                        }

                        // For EMITIDO, the company RFC is matched with the SAT receptor and the
                        // counterpart RFC with the SAT emitter; every other Tipo matches them the
                        // other way round. Comparisons ignore surrounding spaces and letter case,
                        // and each mismatch appends its own message, so both can appear on one
                        // row.
                        if (Tipo == "EMITIDO")
                        {
                            if (Row["RFCEmpresa"].ToString().Trim().ToUpper() != Row["RFCReceptorSAT"].ToString().Trim().ToUpper())
                            {
                                Tipoadvertencia = "NO COINCIDENTE";
                                Mensaje += "\nEL RFC DE LA EMPRESA NO COINCIDE CON EL RFC RECEPTOR DEL PAGO";
                                Row["SugerenciaSolucion"] = Row["SugerenciaSolucion"] + "\r\nNO COINCIDE EL RFC DE LA EMPRESA CON EL RFC RECEPTOR.";
                            }

                            if (Row["RFC"].ToString().Trim().ToUpper() != Row["RFCEmisorSAT"].ToString().Trim().ToUpper())
                            {
                                Tipoadvertencia = "NO COINCIDENTE";
                                Mensaje += "\nEL RFC DEL PROVEEDOR NO COINCIDE CON EL RFC EMISOR DEL PAGO";
                                Row["SugerenciaSolucion"] = Row["SugerenciaSolucion"] + "\r\nNO COINCIDE EL RFC DEL PROVEEDOR CON EL RFC EMISOR.";
                            }
                        }
                        else
                        {
                            if (Row["RFCEmpresa"].ToString().Trim().ToUpper() != Row["RFCEmisorSAT"].ToString().Trim().ToUpper())
                            {
                                Tipoadvertencia = "NO COINCIDENTE";
                                Mensaje += "\nEL RFC DE LA EMPRESA NO COINCIDE CON EL RFC EMISOR DEL PAGO";
                                Row["SugerenciaSolucion"] = Row["SugerenciaSolucion"] + "\r\nNO COINCIDE EL RFC DE LA EMPRESA CON EL RFC EMISOR.";
                            }

                            if (Row["RFC"].ToString().Trim().ToUpper() != Row["RFCReceptorSAT"].ToString().Trim().ToUpper())
                            {
                                Tipoadvertencia = "NO COINCIDENTE";
                                Mensaje += "\nEL RFC DEL PROVEEDOR NO COINCIDE CON EL RFC RECEPTOR DEL PAGO";
                                Row["SugerenciaSolucion"] = Row["SugerenciaSolucion"] + "\r\nNO COINCIDE EL RFC DEL PROVEEDOR CON EL RFC RECEPTOR.";
                            }
                        }

                        // The invoice-level checks run only when SAT returned an invoice UUID;
                        // otherwise the row is classified as an invoice not found in SAT.
                        if (Row["UUIDFacturaSAT"] != DBNull.Value && !String.IsNullOrEmpty(Row["UUIDFacturaSAT"].ToString()))
                        {
                            String Mensajes = String.Empty;
                            String Sugerencias = String.Empty;

                            // A currency mismatch only fills the local Mensajes and Sugerencias,
                            // without setting NO COINCIDENTE. They are merged into the row after
                            // the amount check below, which may clear them first.
                            if (Row["MonedaDR"].ToString().Trim().ToUpper() != Row["MonedaDRSAT"].ToString().Trim().ToUpper())
                            {
                                Mensajes = "LAS MONEDAS NO COINCIDEN EN EL DOCUMENTO RELACIONADO.";
                                Sugerencias += String.Format("EDITAR SU [{0}],", "MonedaDR");
                            }

                            // Paid amounts are first compared as trimmed text, so 100.00 against
                            // 100 counts as different and goes on to the numeric check.
                            if (Row["ImportePagado"].ToString().Trim() != Row["ImportePagadoSAT"].ToString().Trim())
                            {
                                if (String.IsNullOrEmpty(Row["ImportePagado"].ToString()))
                                {
                                    Mensaje += "\nNo se proporciono el campo [ImportePagado]";
                                }
                                if (String.IsNullOrEmpty(Row["ImportePagadoSAT"].ToString()))
                                {
                                    Mensaje += "\nNo se proporciono el campo [ImportePagadoSAT]";
                                }
                                if (!String.IsNullOrEmpty(Row["ImportePagado"].ToString()) && !String.IsNullOrEmpty(Row["ImportePagadoSAT"].ToString()))
                                {
                                    Decimal valueImportePagado = Convert.ToDecimal(Row["ImportePagado"].ToString().Trim());
                                    Decimal valueImportePagadoSAT = Convert.ToDecimal(Row["ImportePagadoSAT"].ToString().Trim());
                                    Decimal TipoCambioDr = Convert.ToDecimal(Row["TipoCambioDR"].ToString().Trim());
                                    Decimal TipoCambioDrSAT = String.IsNullOrEmpty(Row["TipoCambioDRSAT"].ToString()) ? 1 : Convert.ToDecimal(Row["TipoCambioDRSAT"].ToString().Trim());
                                    DateTime FechaPago = Convert.ToDateTime(Row["FechaPago"].ToString());
                                    Decimal Dif = Math.Abs(valueImportePagado - valueImportePagadoSAT);
                                    Row["DiferenciaFactura"] = Dif;
                                    // The difference is tested against the configured tolerance
                                    // Diferencia. With a tolerance of 0.50, 100.00 against 100.30
                                    // differs by 0.30, so no warning is raised, and the else
                                    // branch also discards any currency message gathered above.
                                    // 100.00 against 101.00 raises NO COINCIDENTE.
                                    if (valueImportePagado != valueImportePagadoSAT && Dif > Diferencia)
                                    {
                                        Mensaje += "\nVERIFIQUE QUE EL [ImportePagado] SEA EL MISMO EN EL PAGO DEL CFDI DE COMPLEMENTO DE PAGO Y LA FACTURA.";
                                        Row["SugerenciaSolucion"] = Row["SugerenciaSolucion"] + string.Format("\r\nVERIFIQUE QUE EL [{0}] SEA EL MISMO EN EL PAGO DEL CFDI DE COMPLEMENTO DE PAGO Y LA FACTURA.", "ImportePagado");
                                        Tipoadvertencia = "NO COINCIDENTE";
                                    }
                                    else
                                    {
                                        Mensajes = String.Empty;
                                        Sugerencias = String.Empty;
                                    }
                                }
                            }

                            /*Mensajes y Sugerencias de Uso de CFDI Relacionados*/
                            Mensaje += Mensajes;
                            // Local messages and suggestions are merged only here, after the
                            // amount check has had the chance to clear them.
                            Row["SugerenciaSolucion"] = Row["SugerenciaSolucion"] + Sugerencias;

                            /*Comparando importe de la factura para mostrar mas informacion*/
                            if (Row["ImporteFactura"].ToString().Trim() != Row["ImporteFacturaSAT"].ToString().Trim()
                                && !String.IsNullOrEmpty(Row["ImporteFactura"].ToString())
                                && !String.IsNullOrEmpty(Row["ImporteFacturaSAT"].ToString()) &&
                                Convert.ToDecimal(Row["ImporteFactura"].ToString()) > 0)
                            {
                                // Reached only when the amounts differ as text, both are present,
                                // and the ERP amount is above 0. Each amount is multiplied by its
                                // own exchange rate when that rate is positive, and an empty SAT
                                // rate counts as 1. For example, 100 at an ERP rate of 20 against
                                // a SAT amount of 2000 with no SAT rate gives 2000 on both sides,
                                // so no warning follows.
                                Decimal ImporteFactura = Convert.ToDecimal(Row["ImporteFactura"].ToString().Trim());
                                Decimal ImporteFacturaSat = Convert.ToDecimal(Row["ImporteFacturaSAT"].ToString().Trim());
                                Decimal TipoCambioDr = Convert.ToDecimal(Row["TipoCambioDR"].ToString().Trim());
                                Decimal TipoCambioDrSAT = String.IsNullOrEmpty(Row["TipoCambioDRSAT"].ToString()) ? 1 : Convert.ToDecimal(Row["TipoCambioDRSAT"].ToString().Trim());
                                Decimal ConvertedToPesos = TipoCambioDr > 0 ? (TipoCambioDr * ImporteFactura) : ImporteFactura;
                                Decimal ConvertedToPesosISAT = TipoCambioDrSAT > 0 ? (TipoCambioDrSAT * ImporteFacturaSat) : ImporteFacturaSat;

                                if (ConvertedToPesos != ConvertedToPesosISAT && Math.Abs(ConvertedToPesos - ConvertedToPesosISAT) > Diferencia)
                                {
                                    Tipoadvertencia = "NO COINCIDENTE";
                                    Mensaje += "\nEL IMPORTE DE LA FACTURA NO COINCIDE CON EL DEL PORTAL DEL SAT.";
                                    Row["SugerenciaSolucion"] = Row["SugerenciaSolucion"] + string.Format("\r\nVERIFIQUE QUE EL [{0}] SEA EL MISMO QUE EN EL PORTAL DEL SAT.", "ImporteFactura");
                                }
                            }

                            // Checked only when SAT gives a payment method. A blank ERP MetodoPago
                            // is taken as PPD, and the comparison is case-sensitive after
                            // trimming, so ppd against PPD counts as a mismatch.
                            if (Row["MetodoPagoSAT"] != DBNull.Value && !String.IsNullOrEmpty(Row["MetodoPagoSAT"].ToString()))
                            {
                                String metodoPagoDoctoRel = "PPD";
                                if (Row["MetodoPago"] != DBNull.Value && !String.IsNullOrWhiteSpace(Row["MetodoPago"].ToString()))
                                {
                                    metodoPagoDoctoRel = Convert.ToString(Row["MetodoPago"]).Trim();
                                }
                                if (metodoPagoDoctoRel != Convert.ToString(Row["MetodoPagoSAT"]).Trim())
                                {
                                    Tipoadvertencia = "NO COINCIDENTE";
                                    Mensaje += "\nEL [MetodoPago] DEL CFDI NO CORRESPONDE";
                                    Row["SugerenciaSolucion"] = Row["SugerenciaSolucion"] + string.Format("\r\nVERIFIQUE QUE EL [{0}] SEA EL MISMO EN AMBOS CFDI", "MetodoPago");
                                }

                            }
                        }
                        else
                        {
                            // No SAT invoice UUID: the row is classified as not coincident, with a
                            // single message and no suggestion.
                            Tipoadvertencia = "NO COINCIDENTE";
                            Mensaje += "\nLA FACTURA NO SE ENCONTRO EN EL SAT";
                        }

                        // Any message so far marks a discrepancy, and the status depends on the
                        // days since FechaPago compared with Rangos[4]. A maximum of 0 means no
                        // upper limit: with Rangos[4] = {31, 0}, a payment 40 days old gets status
                        // 5 and one 10 days old gets status 2.
                        if (!String.IsNullOrEmpty(Mensaje))
                        {
                            #region verificando dias de las diferencias

                            // TimeSpan.Days counts whole days, so a payment dated yesterday gives
                            // 1. The date used is FechaPago, possibly replaced by the 1900 value
                            // above.
                            TimeSpan ts = DateTime.Today - Convert.ToDateTime(Row["FechaPago"].ToString());
                            int Dias = ts.Days;

                            if (Dias >= Rangos[4][0] && (Dias <= Rangos[4][1] || Rangos[4][1] == 0))
                            {
                                _SetStatusRowError(Row, 5);
                            }
                            else
                            {
                                _SetStatusRowError(Row, 2);
                            }

                            #endregion

                            // NotificarEmisor replaces the classification but keeps the
                            // accumulated text destined for Errores.
                            if (Convert.ToBoolean(Row["NotificarEmisor"]))
                            {
                                Tipoadvertencia = "NOTIFICAR EMISOR";
                                Mensaje += "\nSE NOTIFICARA AL EMISOR PARA QUE CORRIJA ESTE CFDI";
                            }
                        }
                        else
                        {
                            /*validando UUIDS de facturas*/
                            if (!Row["UUIDFactura"].ToString().Trim().ToUpper().Equals(Row["UUIDFacturaSAT"].ToString().Trim().ToUpper()))
                            {
                                // Reached only when no discrepancy has been found so far. A UUID
                                // mismatch, ignoring case and surrounding spaces, is the one
                                // remaining check.
                                Tipoadvertencia = "NO COINCIDENTE";
                                Mensaje += "\nVERIFIQUE QUE EL [UUID] SEA EL MISMO EN LAS COLUMNAS";
                                Row["SugerenciaSolucion"] = Row["SugerenciaSolucion"] + string.Format("\r\n[{0}] NO COINCIDE.", "UUIDFactura");
                            }

                            // Still no message: RequiereAccion gives status 4, which also sets
                            // ExisteSAT false. Otherwise the row is NA with status 0, which keeps
                            // the defaults ExisteSAT true, DatosCorrectos true and Notificar
                            // false.
                            if (String.IsNullOrEmpty(Mensaje))
                            {
                                if (Convert.ToBoolean(Row["RequiereAccion"]))
                                {
                                    Tipoadvertencia = "REQUIERE ACCION";
                                    Mensaje = Tipoadvertencia;
                                    _SetStatusRowError(Row, 4);
                                }
                                else
                                {
                                    Tipoadvertencia = "NA";
                                    Mensaje = Tipoadvertencia;
                                    _SetStatusRowError(Row, 0);
                                }

                                // Importado appends IMPORTADO after a carriage return and copies
                                // the whole text into the classification, giving for example
                                // NA\rIMPORTADO.
                                if (Convert.ToBoolean(Row["Importado"]))
                                {
                                    Mensaje += "\rIMPORTADO";
                                    Tipoadvertencia = Mensaje;
                                }
                            }
                            else
                            {
                                #region verificando dias de las diferencias

                                // Same day-count rule as above, but with Rangos[5], choosing
                                // status 6 inside the range and 3 outside it.
                                TimeSpan ts = DateTime.Today - Convert.ToDateTime(Row["FechaPago"].ToString());
                                int Dias = ts.Days;

                                if (Dias >= Rangos[5][0] && (Dias <= Rangos[5][1] || Rangos[5][1] == 0))
                                {
                                    _SetStatusRowError(Row, 6);
                                }
                                else
                                {
                                    _SetStatusRowError(Row, 3);
                                }

                                #endregion
                            }
                        }

                        #endregion
                    }
                    else //EL PAGO NO SE ENCONTRO EN EL SAT
                    {
                        // Payment missing from SAT. FechaFacturacion is converted here without the
                        // 1900 fallback used in the other branch, so a value Convert.ToDateTime
                        // cannot read aborts the batch.
                        DateTime Fechedata = Convert.ToDateTime(Row["FechaFacturacion"].ToString());

                        // Invoices dated on or after FechaEntradaVigor, or all invoices when it is
                        // unset, are reported as not found in SAT: status 4 inside the Rangos[3]
                        // day range and 1 outside it. Older invoices become PERIODO ANTERIOR, are
                        // unselected, and get status 999, which adds no template and leaves
                        // Notificar false.
                        if (FechaEntradaVigor == DateTime.MinValue || Fechedata >= FechaEntradaVigor)
                        {
                            Tipoadvertencia = "NO SE ENCONTRO EN EL SAT";
                            Mensaje = Tipoadvertencia;

                            TimeSpan ts = DateTime.Today - Fechedata;
                            int Dias = ts.Days;

                            if (Dias >= Rangos[3][0] && (Dias <= Rangos[3][1] || Rangos[3][1] == 0))
                            {
                                _SetStatusRowError(Row, 4);
                            }
                            else
                            {
                                _SetStatusRowError(Row, 1);
                            }

                            if (Convert.ToBoolean(Row["RequiereAccion"]))
                            {
                                Tipoadvertencia = "REQUIERE ACCION";
                                Mensaje += "\rSE REQUIERE ACCION DEL EMISOR";

                                // Written after _SetStatusRowError, which has already set
                                // ExisteSAT false for both codes 1 and 4.
                                Row["ExisteSAT"] = 0;
                            }
                        }
                        else
                        {
                            Row["Seleccionado"] = false;
                            Mensaje = "PERIODO ANTERIOR";
                            Tipoadvertencia = Mensaje;
                            _SetStatusRowError(Row, 999);

                            if (Convert.ToBoolean(Row["RequiereAccion"]))
                            {
                                Mensaje += "\rSE REQUIERE ACCION DEL EMISOR";
                                Tipoadvertencia = "REQUIERE ACCION";
                            }
                        }
                        

                        // When SAT has a payment UUID but the ERP payment UUID or invoice UUID is
                        // blank, a note that UUID validation was skipped is added. Only the first
                        // blank value is reported.
                        if (Row["UUIDPagoSAT"] != DBNull.Value && !String.IsNullOrEmpty(Row["UUIDPagoSAT"].ToString()))
                        {
                            if (Row["UUIDPago"] == DBNull.Value || String.IsNullOrEmpty(Row["UUIDPago"].ToString()))
                            {
                                Mensaje += "\nOmitida validación de [UUID] por que no proporciono su campo.";
                            }
                            else if (Row["UUIDFactura"] == DBNull.Value || String.IsNullOrEmpty(Row["UUIDFactura"].ToString()))
                            {
                                Mensaje += "\nOmitida validación de [UUID] por que no proporciono su campo.";
                            }
                        }

                        if (Convert.ToBoolean(Row["NotificarEmisor"]))
                        {
                            Mensaje += "\nSE NOTIFICARA AL EMISOR PARA QUE GENERE ESTE CFDI";
                        }
                    }


                    // LlavePago combines UUIDPagoSAT and NoDocumentoPago. _GroupPagos groups on it
                    // and _SaveConciliacionPagos relates on it, so rows sharing both values become
                    // one payment with several invoices.
                    Row["LlavePago"] = String.Format("SE REALIZO LA COMPROBACION DEL PAGO [{1}] - [{0}]", Row["NoDocumentoPago"].ToString(), Row["UUIDPagoSAT"].ToString());
                    // A row already marked Conciliado keeps its earlier result. With incorrect
                    // data it is shown only as information and its suggestions are cleared. With
                    // correct data, the record GetEntityObjectByNoDocumentoPago returns for the
                    // document number, SAT payment UUID and MUY AUTO RELACIONADO is deleted and
                    // inserted again with Id 0 and a new Accion text.
                    if (!Convert.ToBoolean(Row["DatosCorrectos"]) && Convert.ToBoolean(Row["Conciliado"]))
                    {
                        Tipoadvertencia = "SOLO INFORMACION";
                        Mensaje = "NA";
                        Row["SugerenciaSolucion"] = string.Empty;
                    }
                    else if (Convert.ToBoolean(Row["DatosCorrectos"]) && Convert.ToBoolean(Row["Conciliado"]))
                    {
                        CLS_ConciliacionManualREP_DAL ConciliacionManualREP_DAL = new CLS_ConciliacionManualREP_DAL();
                        CLS_ConciliacionManualREP_Info ConciliacionManualREPInfo = ConciliacionManualREP_DAL
                            .GetEntityObjectByNoDocumentoPago(Convert.ToString(Row["NoDocumentoPago"]), Convert.ToString(Row["UUIDPagoSAT"]), "MUY AUTO RELACIONADO");
                        if (ConciliacionManualREPInfo != null && ConciliacionManualREPInfo.Id > 0)
                        {
                            ConciliacionManualREP_DAL.Delete(ConciliacionManualREPInfo.Id);
                            ConciliacionManualREPInfo.Id = 0;
                            ConciliacionManualREPInfo.Accion = "INSERTADO POR PROCESO EN CONCILIACION AUTOMATICA";
                            ConciliacionManualREP_DAL.Insert(ConciliacionManualREPInfo);
                        }
                    }

                    // Mensajes receives the short classification and Errores the accumulated
                    // detail text. _GroupPagos later joins the distinct values of both for each
                    // payment.
                    Row["Mensajes"] = Tipoadvertencia;
                    Row["Errores"] = Mensaje;
                    Identity++;
                }




                /*DIVIDIENDO EL DATATABLE Y RETORNANDO DATERELATIONS*/
                DataSet QValidacion = _ConvertToRelation(Datos);                
                // The returned set holds ConciliacionPagos, one row per payment key, at index 0,
                // and ConciliacionPagosDetalle, one row per invoice, at index 1.
                return QValidacion;

            }
            catch (Exception ex)
            {

                throw new Exception(String.Format("Ocurrió un error al validar los datos ({0})", ex.Message));
            }
        }

        /// <summary>
        /// Writes the validated set to the book's header and detail tables. Each payment row and
        /// its invoice rows get audit columns and an IdPago derived from the book's folio counter,
        /// and are copied into schema tables. Every 1000 payments, or at the last one, the folio
        /// counter is advanced and both tables are bulk-copied, headers before details, each in its
        /// own transaction.
        /// </summary>
        private void _SaveConciliacionPagos(DataSet DataSetValidated)
        {
            try
            {
                // Batch size in payment rows. With 2,500 payments the copies run after the
                // 1,000th, the 2,000th and the 2,500th row.
                const int LimitRowsForInsertFirst = 1000;
                int countLimit = 0;
                // The control columns let the rows carry IdERP, the audit values and estado into
                // the schema tables. Calling this twice on the same table would throw
                // DuplicateNameException.
                _AddControlColumns(DataSetValidated.Tables[0]);
                _AddControlColumns(DataSetValidated.Tables[1]);


                /*Creando la relacion*/
                DataRelation DetailRelation = new DataRelation("DETAILS", DataSetValidated.Tables[0].Columns["LlavePago"], DataSetValidated.Tables[1].Columns["LlavePago"]);
                // The relation links payments to invoices by LlavePago with constraints, which
                // requires LlavePago to be unique among payments; _GroupPagos ensures this by
                // grouping on it.
                DataSetValidated.Relations.Add(DetailRelation);


                CLS_gMaestraSAT_DAL gMaestraSAT_DAL_id = new CLS_gMaestraSAT_DAL();
                // The first batch's IdPago values start at the book's current folio value.
                int Folio = gMaestraSAT_DAL_id.GetFolioOnly(BookName);

                CLS_gMaestraSAT_BAL GMaestra_BAL = new CLS_gMaestraSAT_BAL();
                // Headers and Details take the book's column layout. ImportRow keeps only the
                // values of columns that share a name with them, so a working column reaches the
                // database only when the schema has it.
                DataTable Headers = GMaestra_BAL.GetTableSchema(BookName, "HEADER");
                DataTable Details = GMaestra_BAL.GetTableSchema(BookName, "DETAIL");


                // The book's Id becomes IdERP on every payment and invoice row.
                CoreFoundation.eBook.EntityObjects.CLS_BookInfo PagosBook = new CoreFoundation.eBook.BusinessLayer.CLS_Book().GetBook(BookName);

                for (int i = 0; i < DataSetValidated.Tables["ConciliacionPagos"].Rows.Count; i++)
                {
                    DataRow Pago = DataSetValidated.Tables["ConciliacionPagos"].Rows[i];
                    // The counter shown is the zero-based index i, so the first payment is
                    // reported as 0 of n.
                    CallBack.FireEvent(new PROCNASA.BackgroundTask.CLS_BackgroundResponseInfo()
                    {
                        StepCustom = "STEP",
                        MssgGral = "AVANCE",
                        MssgDet = string.Format("Guardando registro {0} de {1} registros ", i, DataSetValidated.Tables["ConciliacionPagos"].Rows.Count)
                    });

                    // Always true when reached, because the counter is reset to 0 as soon as it
                    // reaches the limit.
                    if (countLimit < LimitRowsForInsertFirst)
                    {

                        // Restores the empty document number that _Validate2 replaced with a
                        // placeholder.
                        if (Convert.ToString(Pago["NoDocumentoPago"]) == "NoDocumentoPago VACIO")
                        {
                            Pago["NoDocumentoPago"] = String.Empty;
                        }

                        Pago["IdERP"] = PagosBook.Id;
                        Pago["UsrFechaCre"] = DateTime.Now;
                        Pago["UsrCR"] = PROCNASA.GLOBAL.gUsuario.Iniciales;
                        // UsrFechaUact and UsrActu start at 0 and estado at 1.
                        // GetStatusProveedorByRFC counts only rows whose UsrFechaUact is 0.
                        Pago["UsrFechaUact"] = 0;
                        Pago["UsrActu"] = 0;
                        Pago["estado"] = 1;

                        // Within a batch, IdPago runs Folio, Folio+1, …; a folio of 500 gives 500
                        // to 1499 for a full batch of 1000.
                        Pago["IdPago"] = Folio + countLimit;
                        Headers.ImportRow(Pago);
                        int countChild = 0;
                        // Children are found through the LlavePago relation and take the parent's
                        // new IdPago, replacing the row number set in _Validate2, so the stored
                        // header and invoices join on IdPago.
                        foreach (DataRow Child in Pago.GetChildRows(DetailRelation))
                        {
                            // countChild is incremented inside the format call, so invoices are
                            // reported as 1, 2, 3, … within each payment.
                            CallBack.FireEvent(new PROCNASA.BackgroundTask.CLS_BackgroundResponseInfo()
                            {
                                StepCustom = "STEP",
                                MssgGral = string.Format("AVANCE - REGISTRO {0} de {1} registros ", i, DataSetValidated.Tables["ConciliacionPagos"].Rows.Count),
                                MssgDet = string.Format("GUARDANDO FACTURA {0}", countChild = countChild + 1)
                            });
                            Child["IdERP"] = PagosBook.Id;
                            Child["UsrFechaCre"] = DateTime.Now;
                            Child["UsrCR"] = PROCNASA.GLOBAL.gUsuario.Iniciales;
                            Child["UsrFechaUact"] = 0;
                            Child["UsrActu"] = 0;
                            Child["estado"] = 1;
                            Child["IdPago"] = Pago["IdPago"];
                            Details.ImportRow(Child);
                            System.Threading.Thread.Sleep(1);
                        }
                        System.Threading.Thread.Sleep(1);
                        countLimit += 1;

                    }
                    // Flushes when the batch is full or this is the last payment row.
                    if (countLimit == LimitRowsForInsertFirst || DataSetValidated.Tables["ConciliacionPagos"].Rows.Count == i + 1)
                    {

                        /*ACTUALIZANDO EL FOLIO DEL CONTROL DE FOLIOS DE GMAESTRA SAT*/
                        Folio = countLimit;
                        // GetFolio receives the number of payments in this batch, and GetFolioOnly
                        // then rereads the counter, so the next batch's IdPago values start from
                        // the refreshed value.
                        gMaestraSAT_DAL_id.GetFolio(BookName, Folio);
                        Folio = gMaestraSAT_DAL_id.GetFolioOnly(BookName);

                        // Headers are copied before Details, each in its own transaction, and each
                        // copy clears its table so the next batch starts empty. If the detail copy
                        // fails, the batch's headers are already committed.
                        CallBack.FireEvent(new PROCNASA.BackgroundTask.CLS_BackgroundResponseInfo()
                        {
                            StepCustom = "STEP",
                            MssgGral = "AVANCE",
                            MssgDet = string.Format("Guardando registro(s)...")
                        });
                        /*##### ENVIANDO EL BULK COPY A SQL_SERVER ##############    Enviando datos a la tabla ConciliacionPagos....*/
                        _CopyDatatablesToSqlServer(ref Headers, Headers, _HeaderTableNameBookPago);

                        CallBack.FireEvent(new PROCNASA.BackgroundTask.CLS_BackgroundResponseInfo()
                        {
                            StepCustom = "STEP",
                            MssgGral = "AVANCE",
                            MssgDet = string.Format("Guardando registro(s)...")
                        });
                        /*##### ENVIANDO EL BULK COPY A SQL_SERVER ##############    Enviando datos a la tabla ConciliacionPagosDetalle....*/
                        _CopyDatatablesToSqlServer(ref Details, Details, _DetailTableNameBookPago);


                        // Resetting the counter starts the next batch; Headers and Details were
                        // already emptied by the copies.
                        countLimit = 0;

                    }


                }


            }
            catch (Exception ex)
            {

                throw new Exception(String.Format("Error al guardar conciliación de pagos: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Runs any named stored procedure with the given parameters on this instance's
        /// ConnectionString and returns its table. A null or empty name returns null without a
        /// call.
        /// </summary>
        public DataTable GetDatatableStoreProcedure(String Procedure, Hashtable Parameters)
        {
            try
            {
                if (!String.IsNullOrEmpty(Procedure))
                {
                    return PROCNASA.DataAccess.SqlHelper.GetTableFromStoredProcedure(Procedure, Parameters, ConnectionString, 3600);
                }

                return null;
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Error al ejecutar el procedimiento almacenado: {0}", ex.Message));
            }
        }

        #region METODOS PRIVATE

        /// <summary>
        /// Splits the validated rows into a payment-level and an invoice-level table. Datos itself
        /// loses the invoice columns listed below, except Mensajes, Errores and SugerenciaSolucion,
        /// and is then grouped by _GroupPagos. A copy keeps only the invoice columns plus the
        /// identifying and flag columns named in the second test. Datos is a reference, so the
        /// caller's table is changed too.
        /// </summary>
        private DataSet _ConvertToRelation(DataTable Datos)
        {
            try
            {
                DataSet valDataSetValidacion = new DataSet();
                // The copy is taken before any removal, so the invoice table still has every
                // column to choose from.
                DataTable valDataTable = Datos.Copy();

                // Invoice-level columns. Names that Datos does not have never match, so no removal
                // is attempted for them.
                List<String> columns = new List<string>();
                columns.Add("SerieFactura");
                columns.Add("FolioFactura");
                columns.Add("UUIDFactura");
                columns.Add("MonedaDR");
                columns.Add("TipoCambioDR");
                columns.Add("Parcialidad");
                columns.Add("Departamento");
                columns.Add("ReferenciaERP");
                columns.Add("FechaRegistro");
                columns.Add("FechaFacturacion");
                columns.Add("ImporteFactura");
                columns.Add("ImportePagado");
                columns.Add("SaldoFactura");
                columns.Add("UUIDFacturaSAT");
                columns.Add("MonedaDRSAT");
                columns.Add("TipoCambioDRSAT");
                columns.Add("ImportePagadoSAT");
                columns.Add("ImporteFacturaSAT");
                columns.Add("DiferenciaFactura");
                columns.Add("DiferenciaPago");
                columns.Add("Mensajes");
                columns.Add("Errores");
                columns.Add("SugerenciaSolucion");
                columns.Add("MetodoPago");
                columns.Add("MetodoPagoSAT");
                columns.Add("xFacturaRel");
                columns.Add("NotificarEmisor");
                columns.Add("NumParcialidad2");

                // Columns are iterated through a copied array, because removing from Datos.Columns
                // while enumerating it would throw.
                DataColumn[] valDataColumnColumnas = new DataColumn[Datos.Columns.Count];
                Datos.Columns.CopyTo(valDataColumnColumnas, 0);
                for (int i = 0; i < valDataColumnColumnas.Length; i++)
                {
                    DataColumn valDataColumnColumna = valDataColumnColumnas[i];
                    if (columns.Contains(valDataColumnColumna.ColumnName))
                    {
                        // Mensajes and Errores are read by _GroupPagos on the payment side, and
                        // all three columns stay in the invoice table for per-invoice text.
                        if (valDataColumnColumna.ColumnName != "Mensajes"
                            && valDataColumnColumna.ColumnName != "Errores"
                            && valDataColumnColumna.ColumnName != "SugerenciaSolucion")
                        {
                            Datos.Columns.Remove(valDataColumnColumna.ColumnName);
                        }
                    }
                    else
                    {
                        if (valDataColumnColumna.ColumnName != "IdPagoERP"
                            && valDataColumnColumna.ColumnName != "IdPago"
                            && valDataColumnColumna.ColumnName != "Seleccionado"
                            && valDataColumnColumna.ColumnName != "NoDocumentoPago"
                            && valDataColumnColumna.ColumnName != "Comentarios"
                            && valDataColumnColumna.ColumnName != "ExisteSAT"
                            && valDataColumnColumna.ColumnName != "DatosCorrectos"
                            && valDataColumnColumna.ColumnName != "ExisteEmpresa"
                            && valDataColumnColumna.ColumnName != "RequiereAccion"
                            && valDataColumnColumna.ColumnName != "FacturaNoMatch"
                            && valDataColumnColumna.ColumnName != "Enviado"
                            && valDataColumnColumna.ColumnName != "Importado"
                            && valDataColumnColumna.ColumnName != "LlavePago"
                            && valDataColumnColumna.ColumnName != "Conciliado")
                        {
                            valDataTable.Columns.Remove(valDataColumnColumna.ColumnName);
                        }
                    }
                }

                // The grouped payment table is added first, so index 0 holds the payments and
                // index 1 the invoices, the order _SaveConciliacionPagos relies on.
                valDataSetValidacion.Tables.Add(_GroupPagos(Datos));
                valDataSetValidacion.Tables.Add(valDataTable);


                valDataSetValidacion.Tables[0].TableName = "ConciliacionPagos";
                valDataSetValidacion.Tables[1].TableName = "ConciliacionPagosDetalle";

                return valDataSetValidacion;
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Ocurrió un error al separar los pagos de sus facturas ({0})", ex.Message));
            }
        }

        /// <summary>
        /// Collapses invoice rows into one row per LlavePago. Payment fields come from the first
        /// row of each group, and flags combine over the group: Min of booleans is true only if all
        /// rows are true, while Max is true if any row is. A group with incorrect data but some row
        /// already reconciled becomes SOLO INFORMACION, with Errores NA and DatosCorrectos true;
        /// otherwise the distinct Mensajes and Errores are joined with CRLF.
        /// </summary>
        private DataTable _GroupPagos(DataTable Datos)
        {
            try
            {
                // RowIndex is captured by the Select lambda and advanced as groups are enumerated.
                // _ToDataTable enumerates once, and GroupBy yields groups in order of first
                // appearance, so IdPago runs 1, 2, 3, … in input order.
                int RowIndex = 1;

                var Pagos = Datos.AsEnumerable()
                    .GroupBy(Row => new { LlavePago = Row.Field<string>("LlavePago") })
                    .Select(Grupo =>
                    {
                        DataRow Primero = Grupo.First();
                        // Example: a payment with two invoices, one with DatosCorrectos false and
                        // one with Conciliado true, gives SoloInformacion true.
                        bool SoloInformacion = !Grupo.Min(Row => Row.Field<bool>("DatosCorrectos")) && Grupo.Max(Row => Row.Field<bool>("Conciliado"));
                        int IdPago = RowIndex++;

                        // Field<T> throws on DBNull for value types and on a column of another
                        // type. TipoCambio, MontoPago and MontoPagoSAT must therefore come back as
                        // float columns, FechaPago as a date, and the boolean flags without nulls.
                        // Plantillas and Notificar are taken from the first row only, although
                        // each invoice row got its own values.
                        return new
                        {
                            RFCEmpresa = Primero.Field<string>("RFCEmpresa"),
                            Tipo = Primero.Field<string>("Tipo"),
                            TipoComprobante = Primero.Field<string>("TipoComprobante"),
                            NoDocumentoPago = Primero.Field<string>("NoDocumentoPago"),
                            FolioPago = Primero.Field<string>("FolioPago"),
                            SeriePago = Primero.Field<string>("SeriePago"),
                            UUIDPago = Primero.Field<string>("UUIDPago"),
                            Clave = Primero.Field<string>("Clave"),
                            RFC = Primero.Field<string>("RFC"),
                            RazonSocial = Primero.Field<string>("RazonSocial"),
                            FormaPago = Primero.Field<string>("FormaPago"),
                            Moneda = Primero.Field<string>("Moneda"),
                            FechaPago = Convert.ToDateTime(Primero.Field<DateTime>("FechaPago").ToString()),
                            FechaTimbradoSAT = Primero["FechaTimbradoSAT"].ToString(),
                            FechaFacturacionSAT = Primero["FechaFacturacionSAT"].ToString(),
                            TipoCambio = Convert.ToDouble(Primero.Field<double>("TipoCambio")),
                            MontoPago = Convert.ToDouble(Primero.Field<double>("MontoPago")),
                            ExisteEmpresa = Convert.ToBoolean(Primero["ExisteEmpresa"]),
                            UUIDPagoSAT = Primero["UUIDPagoSAT"].ToString(),
                            FechaPagoSAT = Primero["FechaPagoSAT"].ToString(),
                            RFCEmisorSAT = Primero.Field<string>("RFCEmisorSAT"),
                            NombreEmisorSAT = Primero.Field<string>("NombreEmisorSAT"),
                            RFCReceptorSAT = Primero.Field<string>("RFCReceptorSAT"),
                            MonedaSAT = Primero.Field<string>("MonedaSAT"),
                            TipoCambioPagoSAT = Convert.ToDouble(Primero["TipoCambioPagoSAT"]),
                            MontoPagoSAT = Primero.Field<double>("MontoPagoSAT"),
                            CorreoProveedor = Primero.Field<string>("CorreoProveedor"),
                            Mensajes = SoloInformacion ? "SOLO INFORMACION" : String.Join("\r\n", Grupo.Select(Row => Row.Field<string>("Mensajes")).Distinct()),
                            Errores = SoloInformacion ? "NA" : String.Join("\r\n", Grupo.Select(Row => Row.Field<string>("Errores")).Distinct()),
                            DatosCorrectos = SoloInformacion ? true : Grupo.Min(Row => Row.Field<bool>("DatosCorrectos")),
                            Conciliado = Grupo.Max(Row => Row.Field<bool>("Conciliado")),
                            IdPago = IdPago,
                            ExisteSAT = Grupo.Max(Row => Row.Field<bool>("ExisteSAT")),
                            Plantillas = Primero.Field<string>("Plantillas"),
                            Notificar = Primero.Field<bool>("Notificar"),
                            Seleccionado = Grupo.Min(Row => Row.Field<bool>("Seleccionado")),
                            RequiereAccion = Grupo.Max(Row => Row.Field<bool>("RequiereAccion")),
                            FacturaNoMatch = Grupo.Max(Row => Row.Field<bool>("FacturaNoMatch")),
                            Importado = Grupo.Max(Row => Row.Field<bool>("Importado")),
                            LlavePago = Primero.Field<string>("LlavePago")
                        };
                    });

                return _ToDataTable(Pagos);
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Error al agrupar los pagos: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Turns a sequence of objects into a DataTable with one column per public property, named
        /// and typed after it, and one row per item. Columns and row values come from the same
        /// PropertyInfo array, so they line up in whatever order reflection returns the properties.
        /// </summary>
        private DataTable _ToDataTable<TSource>(IEnumerable<TSource> Items)
        {
            PropertyInfo[] Properties = typeof(TSource).GetProperties();
            DataTable Table = new DataTable();
            Table.Columns.AddRange(Properties.Select(Property => new DataColumn(Property.Name, Property.PropertyType)).ToArray());
            Items.ToList().ForEach(Item => Table.Rows.Add(Properties.Select(Property => Property.GetValue(Item, null)).ToArray()));
            return Table;
        }

        /// <summary>
        /// Adds ten control columns. _SaveConciliacionPagos fills IdERP, UsrFechaCre, UsrCR,
        /// UsrFechaUact, UsrActu and estado on every row before import.
        /// </summary>
        private void _AddControlColumns(DataTable Tabla)
        {
            Tabla.Columns.Add("Folio", typeof(int));
            Tabla.Columns.Add("IdERP", typeof(int));
            Tabla.Columns.Add("UsrFechaCre", typeof(DateTime));
            Tabla.Columns.Add("UsrFechaMod", typeof(DateTime));
            Tabla.Columns.Add("UsrCR", typeof(string));
            Tabla.Columns.Add("UsrMod", typeof(string));
            Tabla.Columns.Add("Bloqueado", typeof(bool));
            Tabla.Columns.Add("UsrFechaUact", typeof(int));
            Tabla.Columns.Add("UsrActu", typeof(int));
            Tabla.Columns.Add("estado", typeof(int));
        }

        /// <summary>
        /// Bulk-copies a DataTable into databasetable inside one transaction on a new connection,
        /// mapping each column of dtSchema to the destination column of the same name. On success
        /// the table is cleared, and because it is passed by reference, the caller's accumulator is
        /// emptied for the next batch. Any failure rolls back and is rethrown wrapped. Returns an
        /// empty string.
        /// </summary>
        private String _CopyDatatablesToSqlServer(ref DataTable dataTable, DataTable dtSchema, string databasetable)
        {
            String resp = String.Empty;

            try
            {
                using (SqlConnection MyConnection = new SqlConnection(ConnectionString))
                {
                    MyConnection.Open();

                    using (SqlTransaction MyTrans = MyConnection.BeginTransaction())
                    {
                        using (SqlBulkCopy Myckl_Imp = new SqlBulkCopy(MyConnection, SqlBulkCopyOptions.Default, MyTrans))
                        {
                            Myckl_Imp.DestinationTableName = databasetable;
                            // All rows go in one batch; for an empty table the size is 0, which
                            // SqlBulkCopy also treats as a single batch.
                            Myckl_Imp.BatchSize = dataTable.Rows.Count;
                            // BulkCopyTimeout is in seconds, so 9999 allows close to three hours.
                            Myckl_Imp.BulkCopyTimeout = 9999;

                            foreach (DataColumn col in dtSchema.Columns)
                            {
                                Myckl_Imp.ColumnMappings.Add(col.ColumnName, col.ColumnName);

                                // Missing source columns are added with the schema's type, so
                                // every mapping finds a source column. When both arguments are the
                                // same table, as in _SaveConciliacionPagos, no column is missing.
                                if (!dataTable.Columns.Contains(col.ColumnName))
                                {
                                    dataTable.Columns.Add(col.ColumnName, col.DataType);
                                }
                            }

                            try
                            {
                                Myckl_Imp.WriteToServer(dataTable);
                                // The commit happens only after WriteToServer succeeds; a failure
                                // rolls back the whole copy.
                                MyTrans.Commit();
                            }
                            catch (Exception ex)
                            {
                                MyTrans.Rollback();
                                throw new Exception(string.Format("Error al poblar la tabla:\r{0}", ex.Message));

                            }

                            Myckl_Imp.Close();


                        }
                    }
                    MyConnection.Close();
                }
                // Clear removes the rows but keeps the columns, so the same table can collect the
                // next batch.
                dataTable.Clear();

                resp = String.Empty;

            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Error al poblar la tabla:\r{0}", ex.Message));

            }

            return resp;
        }

        /// <summary>
        /// Reloads the ERP configuration into _ConfigERP and returns one {DiasMinimo, DiasMaximo}
        /// pair per plantilla, in configuration order. _Validate2 uses index 3 for payments missing
        /// from SAT, 4 for discrepancies and 5 for UUID mismatches, and treats a maximum of 0 as no
        /// upper bound. Any failure, including a null configuration or Plantillas list, is replaced
        /// by a generic message without the original error.
        /// </summary>
        private int[][] _GDiasRangosNA()
        {

            int[][] Rango;

            try
            {
                _ConfigERP = new ErpConfigDataAccess().GetConfig();

                Rango = new int[_ConfigERP.Plantillas.Count][];


                for (int i = 0; i < _ConfigERP.Plantillas.Count; i++)
                {

                    // The days compared with each pair are whole days from the relevant date to
                    // today, as computed in _Validate2.
                    Rango[i] = new int[] { _ConfigERP.Plantillas[i].DiasMinimo, _ConfigERP.Plantillas[i].DiasMaximo };
                }


            }
            catch (Exception)
            {
                throw new Exception("Error en dias plantillas");
            }


            return Rango;
        }

        /// <summary>
        /// Sets a row's status flags and template list for one outcome code. Every call first
        /// resets Notificar to false, ExisteSAT to true and DatosCorrectos to true. Codes 1 to 6
        /// then append one template name, set Notificar and clear DatosCorrectos, and codes 1 and 4
        /// also clear ExisteSAT. Code 999 clears ExisteSAT and DatosCorrectos without a template,
        /// while 0 or any other code keeps the defaults.
        /// </summary>
        private void _SetStatusRowError(DataRow Row, int TypeOfError)
        {
            try
            {
                Row["Notificar"] = false;
                Row["ExisteSAT"] = true;
                Row["DatosCorrectos"] = 1;
                switch (TypeOfError)
                {
                    case 1:
                        // Template names are appended with a leading space and a trailing comma
                        // onto whatever Plantillas held. DBNull concatenates as empty, so code 2
                        // on a fresh row gives " Conciliacion_Datos,".
                        Row["Plantillas"] = String.Concat(Row["Plantillas"], " Plantilla_No_Tolerada,");
                        Row["Notificar"] = true;
                        Row["ExisteSAT"] = false;
                        Row["DatosCorrectos"] = false;
                        break;
                    case 2:
                        Row["Plantillas"] = String.Concat(Row["Plantillas"], " Conciliacion_Datos,");
                        Row["Notificar"] = true;
                        Row["DatosCorrectos"] = false;
                        break;
                    case 3:
                        Row["Plantillas"] = String.Concat(Row["Plantillas"], " Plantilla_Error_Datos,");
                        Row["Notificar"] = true;
                        Row["DatosCorrectos"] = false;
                        break;
                    case 4:
                        Row["Plantillas"] = String.Concat(Row["Plantillas"], " Plantilla_No_RFC,");
                        Row["Notificar"] = true;
                        Row["ExisteSAT"] = false;
                        Row["DatosCorrectos"] = false;
                        break;
                    case 5:
                        Row["Plantillas"] = String.Concat(Row["Plantillas"], " Conciliacion_Datos_Tolerada,");
                        Row["Notificar"] = true;
                        Row["DatosCorrectos"] = false;
                        break;
                    case 6:
                        Row["Plantillas"] = String.Concat(Row["Plantillas"], " Plantilla_Error_Datos_T,");
                        Row["Notificar"] = true;
                        Row["DatosCorrectos"] = false;
                        break;
                    case 999:
                        Row["ExisteSAT"] = false;
                        Row["DatosCorrectos"] = false;
                        break;
                    default:
                        break;
                }

                // Removes the last character, the trailing comma from the case above, leaving for
                // example " Conciliacion_Datos" with its leading space. An empty or DBNull value
                // is left as it is.
                if (!string.IsNullOrEmpty(Row["Plantillas"].ToString()))
                {
                    Row["Plantillas"] = Row["Plantillas"].ToString().Remove(Row["Plantillas"].ToString().Length - 1, 1);
                }

            }
            catch (Exception ex)
            {

                throw new Exception(String.Format("Ocurrió un error al cambiar el Seleccionado de la fila: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Doubles every single quote so the value stays inside a T-SQL string literal; for
        /// example, a'b becomes a''b. Null is returned as null, which String.Format writes as
        /// nothing, giving an empty literal.
        /// </summary>
        private static String _EscapeSql(String value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Parses a comma-separated list whose items are either bare text, which is trimmed, or
        /// single-quoted text with '' standing for a quote, and rebuilds it as quoted, escaped
        /// literals joined by commas. Whitespace before an item is skipped. Any text other than a
        /// comma after a closing quote, or a missing closing quote, throws ArgumentException.
        /// </summary>
        private static String _ToSqlLiteralList(String list)
        {
            List<String> items = new List<String>();
            int i = 0;
            // Running while i equals the length processes one more item at the end, so a trailing
            // comma adds an empty literal: A, gives 'A','', and an empty string gives ''.
            while (i <= list.Length)
            {
                StringBuilder item = new StringBuilder();
                while (i < list.Length && Char.IsWhiteSpace(list[i])) i++;
                if (i < list.Length && list[i] == '\'')
                {
                    for (i++; ; i++)
                    {
                        if (i >= list.Length) throw new ArgumentException("Lista de documentos mal formada.");
                        if (list[i] == '\'')
                        {
                            // Two quotes in a row inside a quoted item stand for one literal
                            // quote; a single quote ends the item.
                            if (i + 1 < list.Length && list[i + 1] == '\'') { item.Append('\''); i++; continue; }
                            i++;
                            break;
                        }
                        item.Append(list[i]);
                    }
                    while (i < list.Length && Char.IsWhiteSpace(list[i])) i++;
                    if (i < list.Length && list[i] != ',') throw new ArgumentException("Lista de documentos mal formada.");
                    // The item holds unescaped text at this point, so _EscapeSql doubles its
                    // quotes again: 'B''C' is read as B'C and written back as 'B''C'.
                    items.Add("'" + _EscapeSql(item.ToString()) + "'");
                }
                else
                {
                    while (i < list.Length && list[i] != ',') item.Append(list[i++]);
                    // Bare items keep inner spaces but lose leading and trailing ones, and any
                    // quote inside them is doubled.
                    items.Add("'" + _EscapeSql(item.ToString().Trim()) + "'");
                }
                // Steps past the comma that ended the item.
                i++;
            }
            return String.Join(",", items);
        }

        #endregion

        /// <summary>
        /// Returns NoDocumentoPago, UUIDPagoSAT, Mensajes and Errores of stored payment headers
        /// with a positive IdPago that match both the document number and the SAT payment UUID. A
        /// blank document number returns null without a query. A null UUIDPago becomes an empty
        /// literal and matches only an empty UUIDPagoSAT.
        /// </summary>
        public DataTable getPago(string NoDocumentoPago, string UUIDPago)
        {
            try
            {
                

            if (string.IsNullOrWhiteSpace(NoDocumentoPago))
                {
                    return null;
                }

                StringBuilder sB = new StringBuilder();
                sB.AppendLine(string.Format("SELECT [{0}],[{1}],[{2}],[{3}] ", "NoDocumentoPago", "UUIDPagoSAT", "Mensajes", "Errores"));
                sB.AppendLine(string.Format("FROM [{0}]", _HeaderTableNameBookPago));
                sB.AppendLine(string.Format("WHERE [{0}] > 0 and [{1}] = '{2}' and [{3}] = '{4}'", "IdPago", "NoDocumentoPago", _EscapeSql(NoDocumentoPago), "UUIDPagoSAT", _EscapeSql(UUIDPago)));

                return PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(sB.ToString(), ConnectionString);

            }
            catch (Exception ex)
            {

                throw new Exception(String.Format("Error al obtener los datos del pago conciliado[vacío]: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Returns the invoice rows of the matching payment, joined to its header on IdPago. They
        /// are ordered by the invoice's DatosCorrectos, so rows with value 0 come before rows with
        /// 1. A blank document number returns null without a query.
        /// </summary>
        public DataTable getFacturasPago(string NoDocumentoPago, string UUIDPago)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(NoDocumentoPago))
                {
                    return null;
                }

                StringBuilder sB = new StringBuilder();
                sB.AppendLine(string.Format("SELECT D.[{0}],D.[{1}],D.[{2}],D.[{3}],D.[{4}] ", "NoDocumentoPago", "UUIDFactura", "Mensajes", "Errores", "SugerenciaSolucion"));
                sB.AppendLine(string.Format("FROM [{0}] P", _HeaderTableNameBookPago));
                sB.AppendLine(string.Format("INNER JOIN [{0}] D", _DetailTableNameBookPago));
                sB.AppendLine(string.Format("ON D.[{0}] = P.[{1}] WHERE P.[{2}] = '{3}' and P.[{4}] = '{5}' ORDER BY D.[{6}]", "IdPago", "IdPago", "NoDocumentoPago", _EscapeSql(NoDocumentoPago), "UUIDPagoSAT", _EscapeSql(UUIDPago), "DatosCorrectos"));

                return PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(sB.ToString(), ConnectionString);

            }
            catch (Exception ex)
            {

                throw new Exception(String.Format("Error al obtener los datos del pago conciliado[vacío]: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Overwrites Mensajes, Errores, ExisteSAT and DatosCorrectos of the matching payment
        /// headers and sets Aprobado to 0. Every value is written as a quoted literal, so the two
        /// status strings must be text SQL Server can convert to those columns' types. Returns 1
        /// whether or not any row matched.
        /// </summary>
        public int ActualizarMensajesREPConciliado(string NoDocumentoPago, string UUIDPago,string Mensaje, string Errores, string EstatusSAT, string EstatusDatosCorrectos)
        {
            try
            {

                StringBuilder sB = new StringBuilder();
                sB.AppendLine(string.Format("UPDATE [{0}] SET",_HeaderTableNameBookPago));
                sB.AppendLine(string.Format("[{0}]='{1}',", "Mensajes", _EscapeSql(Mensaje)));
                sB.AppendLine(string.Format("[{0}]='{1}',", "Errores", _EscapeSql(Errores)));
                sB.AppendLine(string.Format("[{0}]='{1}',", "ExisteSAT", _EscapeSql(EstatusSAT)));
                sB.AppendLine(string.Format("[{0}]='{1}',", "DatosCorrectos", _EscapeSql(EstatusDatosCorrectos)));
                sB.AppendLine(string.Format("[{0}]='0'", "Aprobado"));
                sB.AppendLine(string.Format("WHERE [{0}] > 0 and [{1}] = '{2}' and [{3}] = '{4}'", "IdPago", "NoDocumentoPago", _EscapeSql(NoDocumentoPago), "UUIDPagoSAT", _EscapeSql(UUIDPago)));

                PROCNASA.DataAccess.SqlHelper.ExecuteScalar(sB.ToString(), ConnectionString);

                return 1;

            }
            catch (Exception ex)
            {

                throw new Exception(String.Format("Error al momento de ACTUALIZAR el mensaje del pago conciliado: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Updates the invoice rows for one invoice UUID of the matching payment. It writes the
        /// messages and statuses, sets SugerenciaSolucion to SIN CAMBIOS and sets Conciliado to 0.
        /// Returns 1 regardless of how many rows changed.
        /// </summary>
        public int ActualizarMensajesFacturaREPConciliado(string NoDocumentoPago, string UUIDPago, string UUIDFactura, string Mensaje, string Errores, string EstatusSAT, string EstatusDatosCorrectos)
        {
            try
            {

                // UPDATE D with a FROM and an INNER JOIN is the T-SQL form that updates detail
                // rows selected through their header. AppendLine() puts the SET list on the next
                // line.
                StringBuilder sB = new StringBuilder(@"UPDATE D SET");
                sB.AppendLine();
                sB.AppendLine(string.Format("[{0}]='{1}',", "Mensajes", _EscapeSql(Mensaje)));
                sB.AppendLine(string.Format("[{0}]='{1}',", "Errores", _EscapeSql(Errores)));
                sB.AppendLine(string.Format("[{0}]='SIN CAMBIOS',", "SugerenciaSolucion"));
                sB.AppendLine(string.Format("[{0}]='{1}',", "DatosCorrectos", _EscapeSql(EstatusDatosCorrectos)));
                sB.AppendLine(string.Format("[{0}]='{1}',", "ExisteSAT", _EscapeSql(EstatusSAT)));
                sB.AppendLine(string.Format("[{0}]='0'", "Conciliado"));
                sB.AppendLine(string.Format("FROM [{0}] P", _HeaderTableNameBookPago));
                sB.AppendLine(string.Format("INNER JOIN [{0}] D ON D.[{1}] = P.[{2}]", _DetailTableNameBookPago, "IdPago", "IdPago"));
                // The string reads slots {1}, {2}, {3}, {5}, {6}, {7} and {8}, so the filter is
                // D.IdPago > 0 plus the header's NoDocumentoPago, the detail's UUIDFactura and the
                // header's UUIDPagoSAT.
                sB.AppendLine(string.Format("WHERE D.[{1}] > 0 AND P.[{2}] = '{3}' AND D.[{5}] = '{6}' AND P.[{7}] = '{8}'",
                    "IdPago", "IdPago", "NoDocumentoPago", _EscapeSql(NoDocumentoPago), "DatosCorrectos", "UUIDFactura", _EscapeSql(UUIDFactura),
                    "UUIDPagoSAT", _EscapeSql(UUIDPago)));

                PROCNASA.DataAccess.SqlHelper.ExecuteScalar(sB.ToString(), ConnectionString);

                return 1;

            }
            catch (Exception ex)
            {

                throw new Exception(String.Format("Error al momento de ACTUALIZAR el mensaje del pago conciliado: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Builds a status summary for one counterpart RFC in a table variable. A fixed Pendientes
        /// de Conciliar row counts its payments with UsrFechaUact 0 and DatosCorrectos 0. Then one
        /// row per header Estado counts the invoice rows that pass the state filters and the
        /// exchange-rate tolerance. Per-state rows (Seleccion 1) come back before the pending row
        /// (Seleccion 0). Throws when the header table name is unknown.
        /// </summary>
        public DataTable GetStatusProveedorByRFC(String RFC, Decimal tolerancia)
        {
            try
            {
                if (String.IsNullOrEmpty(_HeaderTableNameBookPago))
                {
                    throw new Exception(String.Format("Error al verificar si la tabla no tiene data: [{0}]", BookName));
                }

                StringBuilder sBuilder = new StringBuilder(@"DECLARE @TablaTemp AS TABLE ([Estado] VARCHAR(150)," +
                    "[NoCorrectos] INT," +
                    "[Seleccion] BIT);" +
                    "");
                sBuilder.AppendLine();
                sBuilder.AppendLine(@"INSERT INTO @TablaTemp ");
                // COUNT without GROUP BY always yields exactly one row, so the pending row appears
                // even with a count of 0. The one-row derived table F carries the RFC to join on.
                sBuilder.AppendLine(string.Format("SELECT 'Pendientes de Conciliar' AS [Estado], COUNT(P.[IdPago]) AS [NoCorrectos], 0 AS [Seleccion] FROM (SELECT '{0}' AS [RFC]) F", _EscapeSql(RFC)));
                sBuilder.AppendLine(string.Format("INNER JOIN [{0}] P ON P.[RFC] = F.[RFC]", _HeaderTableNameBookPago));
                sBuilder.AppendLine("WHERE P.[UsrFechaUact] = 0");
                sBuilder.AppendLine("AND P.[DatosCorrectos] = 0");
                sBuilder.AppendLine(string.Format("INSERT INTO @TablaTemp SELECT [TablaInnerJoin].[Estado], COUNT([TablaInnerJoin].[NoCorrectos]) AS [NoCorrectos], 1 AS [Seleccion] FROM (SELECT P.[Estado], CONVERT(INT,D.[IdPago]) AS [NoCorrectos] FROM [{0}] P", _HeaderTableNameBookPago));
                sBuilder.AppendLine(string.Format("INNER JOIN [{0}] D ON D.[IdPago] = P.[IdPago]", _DetailTableNameBookPago));
                sBuilder.AppendLine("WHERE P.[UsrFechaUact] = 0 AND D.[UsrFechaUact] = 0");
                sBuilder.AppendLine(string.Format("AND P.[RFC] = '{0}'", _EscapeSql(RFC)));
                // Keeps rows whose DatosCorrectos is 0 or 1 and leaves out NULLs.
                sBuilder.AppendLine("AND (D.[DatosCorrectos] = 1 OR D.[DatosCorrectos] = 0)");
                sBuilder.AppendLine("AND P.[Estado] != 'Esperando Corrección de RFCComprobacion'");
                // In LIKE, each _ in Marcados_Siguientes_Lotes matches any single character, and %
                // matches any ending.
                sBuilder.AppendLine("AND (P.[Estado] LIKE 'Por Conciliar%'");
                sBuilder.AppendLine("OR P.[Estado] LIKE 'Marcados_Siguientes_Lotes%'");
                sBuilder.AppendLine("OR P.[Estado] LIKE 'Conciliado%'");
                sBuilder.AppendLine("OR P.[Estado] LIKE 'Resuelto%'");
                sBuilder.AppendLine("OR P.[Estado] LIKE 'Esperando Corrección%')");
                // tolerancia is written into the SQL by String.Format, that is, by
                // decimal.ToString in the current culture. Only invoices whose SAT exchange rate
                // lies within it of the payment's SAT rate are counted; for example, 0.01 admits
                // 20.005 against 20.000.
                sBuilder.AppendLine(string.Format("AND (ABS(P.[TipoCambioPagoSAT] - D.[TipoCambioDRSAT]) < {0})", tolerancia));
                sBuilder.AppendLine(") AS [TablaInnerJoin]");
                sBuilder.AppendLine("GROUP BY [TablaInnerJoin].[Estado]");
                sBuilder.AppendLine("HAVING (SUM([TablaInnerJoin].[NoCorrectos]) >= 0)");
                sBuilder.AppendLine("");
                sBuilder.AppendLine("SELECT [Estado],[NoCorrectos],[Seleccion] FROM @TablaTemp");
                sBuilder.AppendLine("ORDER BY [Seleccion] DESC");

                return PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(sBuilder.ToString(), ConnectionString);
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Error al hacer la validación de CFDI's {0}", ex.Message));
            }


        }
    }
}
