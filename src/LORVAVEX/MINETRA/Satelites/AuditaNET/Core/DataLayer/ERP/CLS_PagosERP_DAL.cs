/*
 * Stores, imports and reports ERP payment records of the PagosERP book, and compares them with the
 * SAT-side values that the report procedures return. The constructor resolves the header table,
 * the book info and the connection string from the global CONFIG, and the record methods build
 * field lists or SQL from AuditaNetFilters templates against that table. An import first deletes
 * earlier copies through InitConsole or InitConsoleOfSQL. InsertConsole then fills a schema table
 * numbered from the shared FolioActual counter, and BulkCopy writes it in blocks of up to 1000
 * rows. CargarReporte runs the report procedure, CargarDatosconfigPagos marks each row's status,
 * errors and aging flags from the tolerance and day windows that LoadParamConfig loads, and
 * CargarTodasTablasDataSet splits the rows into general, grouped-payment and document tables
 * linked by NoDocumentoPago. Some methods also rewrite global CONFIG connection settings that
 * later calls and new instances read.
 */
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ERP;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Linq;
using System.Reflection;
using System.Data.SqlClient;
using System.Threading;
using SpreadsheetGear;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.PROCNASA.BackgroundTask;
using LORVAVEX.MINETRA.CoreFoundation.CHK_NET.EntityObjects;
using LORVAVEX.PROCNASA.GLOBAL;
using LORVAVEX.PROCNASA.BusinessLayer;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.ERP;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer;
using eBOOK = LORVAVEX.MINETRA.CoreFoundation.eBOOK;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.ERP
{
    /// <summary>
    /// Instances carry run state: FolioActual, ConfigERP and ParamConfigERP are rewritten by the
    /// import and report methods, and CallBack must be set by the caller. The result of a call can
    /// therefore depend on earlier calls made on the same instance.
    /// </summary>
    public class CLS_PagosERP_DAL
    {
        /// <summary>
        /// Used only to resolve the header table and BookInfo in the constructor and in one error
        /// message. Book inserts, updates, folio calls and schema lookups name the book through
        /// AuditaNetMessages.BookPagosERP instead of this constant.
        /// </summary>
        public const string BookName = "PagosERP";
        /// <summary>
        /// Created in the constructor only when a system connection string exists; otherwise it
        /// stays null.
        /// </summary>
        public CLS_MAESTRA MaestraDAL;
        #region Atributes

        /// <summary>
        /// Name of the book's header table, looked up once in the constructor. It stays null when
        /// no system connection string was set. The delete, find and get methods test it before
        /// building SQL and then return 0, return int.MinValue or throw instead of querying.
        /// </summary>
        string HeaderTableName;
        /// <summary>
        /// Supplies the amount tolerance (DiferenciaCantidades) and the cutoff date
        /// (FechaEntradaVigor) read by CargarDatosconfigPagos. The empty object made by the
        /// constructor is replaced by LoadParamConfig on every report run.
        /// </summary>
        CLS_ConfigERPInfo ConfigERP;
        /// <summary>
        /// One two-element array per configuration template: [0] is the minimum day count and [1]
        /// the maximum, and a maximum of 0 means no upper limit in the window tests.
        /// CargarDatosconfigPagos reads templates 3, 4 and 5, so the configuration must supply at
        /// least six templates for rows that reach those tests.
        /// </summary>
        int[][] ParamConfigERP;
        CLS_Book BookBAL = null;
        /// <summary>
        /// Its Id is stamped into every imported row as _Identifier by InsertConsole, so an import
        /// needs the constructor to have loaded it.
        /// </summary>
        CLS_BookInfo BookInfo = null;
        /// <summary>
        /// Base Num_doc for the block currently being built. InsertConsole numbers each row as
        /// FolioActual plus its position in the block, and the import loops reload the value from
        /// the folio store after each bulk copy.
        /// </summary>
        int FolioActual=0;
        string connectionString;
        /// <summary>
        /// Backing field for CallBack. ImportBulkERP, ImportBulkERPOfSQL and both InitConsole
        /// methods call FireEvent on it directly, so it must be set before an import starts.
        /// </summary>
        CLS_BackgroundCallBack backgroundEvent;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public CLS_PagosERP_DAL()
        {
            // Initialisation depends on the global CONFIG.SystemConnectionString. When it is empty
            // the object is still created, but it has no connection string, header table name or
            // book info, and later calls take their empty-table-name paths.
            if (!String.IsNullOrEmpty(CONFIG.SystemConnectionString))
            {
                // Captured once. A later change to CONFIG.SystemConnectionString, for example by
                // CargarReporteEjecutivo or VerifySelectProject, does not update this instance's
                // ConnectionString.
                ConnectionString = CONFIG.SystemConnectionString;
                MaestraDAL = new CLS_MAESTRA();
                // Maps BookName to the physical header table that every hand-built SQL statement
                // and BulkCopy target.
                HeaderTableName = MaestraDAL.GetHeaderTableName(BookName);
                ConfigERP = new CLS_ConfigERPInfo();
                BookBAL = new CLS_Book();
                BookInfo = BookBAL.GetBook(BookName);
            }
        }

        #region Properties

        /// <summary>
        /// Used by Insert, Update, the delete, find and Verify methods, and
        /// getPagosERPSoloAuditaNET. The report loaders and BulkCopy read
        /// CONFIG.SystemConnectionString directly, so setting only this property does not redirect
        /// them.
        /// </summary>
        public string ConnectionString { get { return connectionString; } set { connectionString = value; } }
        public CLS_BackgroundCallBack CallBack { get { return backgroundEvent; } set { backgroundEvent = value; } }

        #endregion

        #region Metodos

        #region Metodos basicos "CRUD"

        /// <summary>
        /// Insertar los registros del sistema contable en la tabla de "IngresosERP".
        /// </summary>
        /// <param name="PagosERPInfo">Informacion del ingreso a insertar</param>
        /// <returns>Id del registro insertado</returns>
        public int Insert(CLS_PagosERPInfo PagosERPInfo)
        {
            // Copies each entity property into a CLS_FieldValues entry keyed by its
            // AuditaNetFields name, hands the list to Functions.InsertinBook and returns whatever
            // that call returns. Any failure surfaces as a new Exception built from
            // DAL_ExceptionInsert that carries only the original message, not the original
            // exception object.
            int iReturn = new int();
            try
            {
                // A null argument is thrown inside the try block, so the caller receives it
                // wrapped by the catch below rather than as the bare DAL_ParametrosVacios message.
                if (PagosERPInfo != null)
                {
                    // The order and FieldType of these entries mirror the list in Update; keep the
                    // two lists in step when adding or removing a field.
                    List<CLS_FieldValues> listFieldValues = new List<CLS_FieldValues>();

                    //Parametros del ingreso 
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.Version, PagosERPInfo.Version, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.RFCEmisor, PagosERPInfo.RFCEmisor, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.OrigenComprobante, PagosERPInfo.OrigenComprobante, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.TipoComprobante, PagosERPInfo.TipoComprobante, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.NoDocumentoPago, PagosERPInfo.NoDocumentoPago, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.SeriePago, PagosERPInfo.SeriePago, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.FolioPago, PagosERPInfo.FolioPago, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.UUIDPago, PagosERPInfo.UUIDPago, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.ClaveProveedor, PagosERPInfo.ClaveProveedor, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.RFCProveedor, PagosERPInfo.RFCProveedor, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.RazonSocialProveedor, PagosERPInfo.RazonSocialProveedor, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    // Dates are sent as DateTime.ToString() text in the current culture's format
                    // and tagged FieldType.Date. A FechaPago with no value becomes an empty
                    // string, because ToString() on an empty Nullable<T> returns an empty string.
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.FechaPago, PagosERPInfo.FechaPago.ToString(), eBOOK.DataLayer.ModEnums.FieldType.Date));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.FormaPago, PagosERPInfo.FormaPago, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.Moneda, PagosERPInfo.Moneda, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    // Numeric fields are also sent as ToString() text with FieldType.Number, so
                    // the decimal separator follows the current culture.
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.TipoCambio, PagosERPInfo.TipoCambio.ToString(), eBOOK.DataLayer.ModEnums.FieldType.Number));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.MontoPago, PagosERPInfo.MontoPago.ToString(), eBOOK.DataLayer.ModEnums.FieldType.Number));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.FechaRegistro, PagosERPInfo.FechaRegistro.ToString(), eBOOK.DataLayer.ModEnums.FieldType.Date));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.SerieFactura, PagosERPInfo.SerieFactura, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.FolioFactura, PagosERPInfo.FolioFactura, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.UUIDFactura, PagosERPInfo.UUIDFactura, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.FechaFacturacion, PagosERPInfo.FechaFacturacion.ToString(), eBOOK.DataLayer.ModEnums.FieldType.Date));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.MonedaDR, PagosERPInfo.MonedaDR, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.TipoCambioDR, PagosERPInfo.TipoCambioDR.ToString(), eBOOK.DataLayer.ModEnums.FieldType.Number));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.Parcialidad, PagosERPInfo.Parcialidad, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.ImporteFactura, PagosERPInfo.ImporteFactura.ToString(), eBOOK.DataLayer.ModEnums.FieldType.Number));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.ImportePagado, PagosERPInfo.ImportePagado.ToString(), eBOOK.DataLayer.ModEnums.FieldType.Number));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.SaldoFactura, PagosERPInfo.SaldoFactura.ToString(), eBOOK.DataLayer.ModEnums.FieldType.Number));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.Departamento, PagosERPInfo.Departamento, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.ReferenciaERP, PagosERPInfo.ReferenciaERP, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    // HasError is sent as its ToString() text, which is "True" or "False" for a
                    // value, tagged as a Check field.
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.HasError, PagosERPInfo.HasError.ToString(), eBOOK.DataLayer.ModEnums.FieldType.Check));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.MetodoPago, PagosERPInfo.MetodoPago.ToString(), eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.Comentarios, PagosERPInfo.Comentarios.ToString(), eBOOK.DataLayer.ModEnums.FieldType.Text));

                    iReturn = Functions.InsertinBook(AuditaNetMessages.BookPagosERP, listFieldValues, null, ConnectionString);
                }
                else
                    throw new Exception(AuditaNetMessages.DAL_ParametrosVacios);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(AuditaNetMessages.DAL_ExceptionInsert, ex.Message));
            }

            return iReturn;
        }

        /// <summary>
        /// Actualizar los registros de resportes de RFC en la tabla de "IngresosERP".
        /// </summary>
        /// <param name="PagosERPInfo">Informacion del ingreso a actualizar</param>
        /// <returns>Id del registro actualizado</returns>
        public int Update(CLS_PagosERPInfo PagosERPInfo)
        {
            // Builds the same field list as Insert and calls Functions.UpdateinBook, which
            // receives PagosERPInfo.Id to select the record. Errors are rewrapped with
            // DAL_ExceptionUpdate in the same way Insert rewraps them.
            int iReturn = new int();
            try
            {
                if (PagosERPInfo != null)
                {
                    List<CLS_FieldValues> listFieldValues = new List<CLS_FieldValues>();

                    //Parametros del ingreso 
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.Version, PagosERPInfo.Version, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.RFCEmisor, PagosERPInfo.RFCEmisor, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.OrigenComprobante, PagosERPInfo.OrigenComprobante, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.TipoComprobante, PagosERPInfo.TipoComprobante, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.NoDocumentoPago, PagosERPInfo.NoDocumentoPago, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.SeriePago, PagosERPInfo.SeriePago, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.FolioPago, PagosERPInfo.FolioPago, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.UUIDPago, PagosERPInfo.UUIDPago, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.ClaveProveedor, PagosERPInfo.ClaveProveedor, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.RFCProveedor, PagosERPInfo.RFCProveedor, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.RazonSocialProveedor, PagosERPInfo.RazonSocialProveedor, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.FechaPago, PagosERPInfo.FechaPago.ToString(), eBOOK.DataLayer.ModEnums.FieldType.Date));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.FormaPago, PagosERPInfo.FormaPago, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.Moneda, PagosERPInfo.Moneda, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.TipoCambio, PagosERPInfo.TipoCambio.ToString(), eBOOK.DataLayer.ModEnums.FieldType.Number));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.MontoPago, PagosERPInfo.MontoPago.ToString(), eBOOK.DataLayer.ModEnums.FieldType.Number));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.FechaRegistro, PagosERPInfo.FechaRegistro.ToString(), eBOOK.DataLayer.ModEnums.FieldType.Date));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.SerieFactura, PagosERPInfo.SerieFactura, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.FolioFactura, PagosERPInfo.FolioFactura, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.UUIDFactura, PagosERPInfo.UUIDFactura, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.FechaFacturacion, PagosERPInfo.FechaFacturacion.ToString(), eBOOK.DataLayer.ModEnums.FieldType.Date));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.MonedaDR, PagosERPInfo.MonedaDR, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.TipoCambioDR, PagosERPInfo.TipoCambioDR.ToString(), eBOOK.DataLayer.ModEnums.FieldType.Number));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.Parcialidad, PagosERPInfo.Parcialidad, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.ImporteFactura, PagosERPInfo.ImporteFactura.ToString(), eBOOK.DataLayer.ModEnums.FieldType.Number));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.ImportePagado, PagosERPInfo.ImportePagado.ToString(), eBOOK.DataLayer.ModEnums.FieldType.Number));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.SaldoFactura, PagosERPInfo.SaldoFactura.ToString(), eBOOK.DataLayer.ModEnums.FieldType.Number));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.Departamento, PagosERPInfo.Departamento, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.ReferenciaERP, PagosERPInfo.ReferenciaERP, eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.HasError, PagosERPInfo.HasError.ToString(), eBOOK.DataLayer.ModEnums.FieldType.Check));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.MetodoPago, PagosERPInfo.MetodoPago.ToString(), eBOOK.DataLayer.ModEnums.FieldType.Text));
                    listFieldValues.Add(new CLS_FieldValues(AuditaNetFields.Comentarios, PagosERPInfo.Comentarios.ToString(), eBOOK.DataLayer.ModEnums.FieldType.Text));

                    iReturn = Functions.UpdateinBook(AuditaNetMessages.BookPagosERP, listFieldValues, null, PagosERPInfo.Id, ConnectionString);
                }
                else
                    throw new Exception(AuditaNetMessages.DAL_ParametrosVacios);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(AuditaNetMessages.DAL_ExceptionUpdate, ex.Message));
            }

            return iReturn;
        }

        /// <summary>
        /// Eliminar los registros de aging en la tabla de "IngresosERP" por DoctoPago.
        /// </summary>
        /// <param name="DoctoPago">DoctoPago del ingreso</param>
        /// <returns>Numero de registros eliminados</returns>
        public int DeletePagoByDoctoPago(string DoctoPago)
        {
            // Fills the Delete_PagosERP template with the header table, the TagDoctoPago column
            // and the escaped document number, and returns the statement's scalar as an int; a
            // null scalar converts to 0. Without a header table name it returns 0 and does not
            // touch the database.
            var Result = new int();
            try
            {
                if (!string.IsNullOrEmpty(HeaderTableName))
                {
                    Result = Convert.ToInt32(
                        SqlHelper.ExecuteScalar(string.Format(AuditaNetFilters.Delete_PagosERP, HeaderTableName, AuditaNetMessages.TagDoctoPago, EscaparValorSql(DoctoPago)), ConnectionString));
                }
                else
                    Result = 0;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(AuditaNetMessages.DAL_ExceptionDelete, ex.Message));
            }

            return Result;
        }

        /// <summary>
        /// Buscar el Id en la tabla de "IngresosERP" por Filtro doctoPago y UUID Factura
        /// </summary>
        /// <param name="DoctoPago">Filtro por DoctoPago</param>
        /// <param name="UUIDFactura">Filtro por UUID de factura</param>
        /// <returns>Id del registro</returns>
        public int FindIdByDoctoPagoUUID(string DoctoPago, string UUIDFactura)
        {
            // Looks up a record by payment document and invoice UUID and returns its Num_doc. It
            // returns 0 when the header table name is missing, nothing matches, or the first row's
            // Num_doc is empty.
            DataTable result = null;
            int id = 0;

            try
            {
                if (!string.IsNullOrEmpty(HeaderTableName))
                {
                    result = SqlHelper.ExecuteDatatable(string.Format(
                        AuditaNetFilters.Select_PagosERPByDoctoPago,
                        HeaderTableName, AuditaNetMessages.TagDoctoPago, EscaparValorSql(DoctoPago),
                        AuditaNetMessages.TagUUIDFactura, EscaparValorSql(UUIDFactura)),
                        ConnectionString);
                }

                // Only the first returned row is read when several match. Num_doc is read as text,
                // trimmed and converted, and text that is not an integer throws and is rewrapped
                // with DAL_ExceptionFind.
                if (result != null && result.Rows.Count > 0 && result.Rows[0] != null && !String.IsNullOrEmpty(result.Rows[0][AuditaNetMessages.TagNum_doc].ToString()))
                    id = Convert.ToInt32(result.Rows[0][AuditaNetMessages.TagNum_doc].ToString().Trim());
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(AuditaNetMessages.DAL_ExceptionFind, ex.Message));
            }

            return id;
        }

        /// <summary>
        /// Buscar el Id en la tabla de "IngresosERP" por DoctoPago y su Serie y Folio
        /// </summary>
        /// <param name="DoctoPago">DoctoPago</param>
        /// <param name="Serie">Serie de la factura</param>
        /// <param name="Folio">Folio de la factura</param>
        /// <returns>Id del registro</returns>
        public int FindIdByDoctoPagoSerieFolio(string DoctoPago, string Serie, string Folio)
        {
            // Same lookup as FindIdByDoctoPagoUUID, but it matches on document number plus invoice
            // series and folio through the Select_PagoERPEsUnique template, with each value
            // escaped. It returns 0 when there is no table name, no match or an empty Num_doc.
            DataTable result = null;
            int id = 0;

            try
            {
                if (!string.IsNullOrEmpty(HeaderTableName))
                {
                    result = SqlHelper.ExecuteDatatable(string.Format(
                        AuditaNetFilters.Select_PagoERPEsUnique, HeaderTableName,
                        AuditaNetMessages.TagDoctoPago, EscaparValorSql(DoctoPago),
                        AuditaNetMessages.TagSerieFactura, EscaparValorSql(Serie),
                        AuditaNetMessages.TagFolioFactura, EscaparValorSql(Folio)),
                        ConnectionString);
                }

                if (result != null && result.Rows.Count > 0 && result.Rows[0] != null && !String.IsNullOrEmpty(result.Rows[0][AuditaNetMessages.TagNum_doc].ToString()))
                    id = Convert.ToInt32(result.Rows[0][AuditaNetMessages.TagNum_doc].ToString().Trim());
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(AuditaNetMessages.DAL_ExceptionFind, ex.Message));
            }

            return id;
        }

        /// <summary>
        /// Obtener el registro de la tabla de "IngresosERP" por Filtro 
        /// </summary>
        /// <param name="Id">Filtro por Id</param>
        /// <returns>CLS_PagosERPInfo</returns>
        public CLS_PagosERPInfo GetEntityObject(long Id)
        {
            // Fetches one record by Num_doc through Select_PagosERP and maps its first row with
            // the DataRow overload, returning null when no row comes back. Unlike the find
            // methods, a missing header table name raises DAL_TableNotFieldTemp, which the catch
            // then wraps in DAL_ExceptionGet.
            DataTable result = null;
            CLS_PagosERPInfo returnEntity = null;

            try
            {
                if (!string.IsNullOrEmpty(HeaderTableName))
                {
                    // Id is a long formatted straight into the template, so it needs no quote
                    // escaping.
                    result = SqlHelper.ExecuteDatatable(string.Format(AuditaNetFilters.Select_PagosERP,
                        HeaderTableName, Id), ConnectionString);
                }
                else
                    throw new Exception(string.Format(AuditaNetMessages.DAL_TableNotFieldTemp, BookName));

                if (result != null && result.Rows.Count > 0)
                    returnEntity = this.GetEntityObject(result.Rows[0]);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(AuditaNetMessages.DAL_ExceptionGet, ex.Message));
            }

            return returnEntity;
        }

        /// <summary>
        /// Obtener el objeto de la tabla de "IngresosERP"
        /// </summary>
        /// <param name="Row">Fila DataRow de la tabla de "IngresosERP"</param>
        /// <returns>CLS_PagosERPInfo</returns>
        public CLS_PagosERPInfo GetEntityObject(DataRow Row)
        {
            // Maps one header-table row onto a CLS_PagosERPInfo. Entity is created only once Row
            // is known to be non-null, and it replaces the initial _returnEntity, so a successful
            // call never returns that empty placeholder.
            CLS_PagosERPInfo Entity = default(CLS_PagosERPInfo), _returnEntity = new CLS_PagosERPInfo();

            try
            {
                // A null row throws DAL_ExceptionFillObject, which the catch below rewraps using
                // the DAL_ExceptionDelete format.
                if (Row != null)
                {
                    Entity = new CLS_PagosERPInfo();
                    
                    //Datos de IngresosERP
                    if (Row[AuditaNetMessages.TagNum_doc] != null)
                        Entity.Id = Int32.Parse(Row[AuditaNetMessages.TagNum_doc].ToString());

                    // Text columns are copied with ToString(); a DBNull cell gives an empty
                    // string, because DBNull.ToString() returns String.Empty.
                    if (Row[AuditaNetConstants._Version.Name] != null)
                        Entity.Version = Row[AuditaNetConstants._Version.Name].ToString();

                    if (Row[AuditaNetConstants._RFCEmisor.Name] != null)
                        Entity.RFCEmisor = Row[AuditaNetConstants._RFCEmisor.Name].ToString();

                    if (Row[AuditaNetConstants._OrigenComprobante.Name] != null)
                        Entity.OrigenComprobante = Row[AuditaNetConstants._OrigenComprobante.Name].ToString();

                    if (Row[AuditaNetConstants._TipoComprobante.Name] != null)
                        Entity.TipoComprobante = Row[AuditaNetConstants._TipoComprobante.Name].ToString();

                    if (Row[AuditaNetConstants._NoDocumentoPago.Name] != null)
                        Entity.NoDocumentoPago = Row[AuditaNetConstants._NoDocumentoPago.Name].ToString();

                    if (Row[AuditaNetConstants._SeriePago.Name] != null)
                        Entity.SeriePago = Row[AuditaNetConstants._SeriePago.Name].ToString();

                    if (Row[AuditaNetConstants._FolioPago.Name] != null)
                        Entity.FolioPago = Row[AuditaNetConstants._FolioPago.Name].ToString();

                    // Payment and invoice UUIDs are upper-cased on read, matching the upper-casing
                    // that InsertConsole applies on import.
                    if (Row[AuditaNetConstants._UUIDPago.Name] != null)
                        Entity.UUIDPago = Row[AuditaNetConstants._UUIDPago.Name].ToString().ToUpper();

                    if (Row[AuditaNetConstants._ClaveProveedor.Name] != null)
                        Entity.ClaveProveedor = Row[AuditaNetConstants._ClaveProveedor.Name].ToString();

                    if (Row[AuditaNetConstants._RFCProveedor.Name] != null)
                        Entity.RFCProveedor = Row[AuditaNetConstants._RFCProveedor.Name].ToString();

                    if (Row[AuditaNetConstants._RazonSocialProveedor.Name] != null)
                        Entity.RazonSocialProveedor = Row[AuditaNetConstants._RazonSocialProveedor.Name].ToString();

                    // Shared out variable for the three date columns. For FechaPago and
                    // FechaRegistro, an empty cell leaves the property as the new entity had it,
                    // and unparsable text sets it to null.
                    DateTime dtResult;
                    if (Row[AuditaNetConstants._FechaPago.Name] != null && !string.IsNullOrEmpty(Row[AuditaNetConstants._FechaPago.Name].ToString()))
                    {
                        if (DateTime.TryParse(Row[AuditaNetConstants._FechaPago.Name].ToString(), out dtResult))
                            Entity.FechaPago = dtResult;
                        else
                            Entity.FechaPago = null;
                    }

                    if (Row[AuditaNetConstants._FormaPago.Name] != null)
                        Entity.FormaPago = Row[AuditaNetConstants._FormaPago.Name].ToString();

                    if (Row[AuditaNetConstants._Moneda.Name] != null)
                        Entity.Moneda = Row[AuditaNetConstants._Moneda.Name].ToString();

                    // Amounts and exchange rates go through ConvertirDouble, so unparsable text
                    // becomes 0 rather than an error; empty cells skip the assignment.
                    if (Row[AuditaNetConstants._TipoCambio.Name] != null && !string.IsNullOrEmpty(Row[AuditaNetConstants._TipoCambio.Name].ToString()))
                        Entity.TipoCambio = ConvertirDouble(Row[AuditaNetConstants._TipoCambio.Name].ToString());

                    if (Row[AuditaNetConstants._MontoPago.Name] != null && !string.IsNullOrEmpty(Row[AuditaNetConstants._MontoPago.Name].ToString()))
                        Entity.MontoPago = ConvertirDouble(Row[AuditaNetConstants._MontoPago.Name].ToString());

                    if (Row[AuditaNetConstants._FechaRegistro.Name] != null && !string.IsNullOrEmpty(Row[AuditaNetConstants._FechaRegistro.Name].ToString()))
                    {
                        if (DateTime.TryParse(Row[AuditaNetConstants._FechaRegistro.Name].ToString(), out dtResult))
                            Entity.FechaRegistro = dtResult;
                        else
                            Entity.FechaRegistro = null;
                    }

                    if (Row[AuditaNetConstants._SerieFactura.Name] != null)
                        Entity.SerieFactura = Row[AuditaNetConstants._SerieFactura.Name].ToString();

                    if (Row[AuditaNetConstants._FolioFactura.Name] != null)
                        Entity.FolioFactura = Row[AuditaNetConstants._FolioFactura.Name].ToString();

                    if (Row[AuditaNetConstants._UUIDFactura.Name] != null)
                        Entity.UUIDFactura = Row[AuditaNetConstants._UUIDFactura.Name].ToString().ToUpper();

                    // FechaFacturacion has no empty-text test: an empty cell fails TryParse and
                    // sets the property to null.
                    if (Row[AuditaNetConstants._FechaFacturacion.Name] != null)
                    {
                        if (DateTime.TryParse(Row[AuditaNetConstants._FechaFacturacion.Name].ToString(), out dtResult))
                            Entity.FechaFacturacion = dtResult;
                        else
                            Entity.FechaFacturacion = null;
                    }

                    if (Row[AuditaNetConstants._MonedaDR.Name] != null)
                        Entity.MonedaDR = Row[AuditaNetConstants._MonedaDR.Name].ToString();

                    if (Row[AuditaNetConstants._TipoCambioDR.Name] != null && !string.IsNullOrEmpty(Row[AuditaNetConstants._TipoCambioDR.Name].ToString()))
                        Entity.TipoCambioDR = ConvertirDouble(Row[AuditaNetConstants._TipoCambioDR.Name].ToString());

                    if (Row[AuditaNetConstants._Parcialidad.Name] != null)
                        Entity.Parcialidad = Row[AuditaNetConstants._Parcialidad.Name].ToString();

                    if (Row[AuditaNetConstants._ImporteFactura.Name] != null && !string.IsNullOrEmpty(Row[AuditaNetConstants._ImporteFactura.Name].ToString()))
                        Entity.ImporteFactura = ConvertirDouble(Row[AuditaNetConstants._ImporteFactura.Name].ToString());

                    if (Row[AuditaNetConstants._ImportePagado.Name] != null && !string.IsNullOrEmpty(Row[AuditaNetConstants._ImportePagado.Name].ToString()))
                        Entity.ImportePagado = ConvertirDouble(Row[AuditaNetConstants._ImportePagado.Name].ToString());

                    if (Row[AuditaNetConstants._SaldoFactura.Name] != null && !string.IsNullOrEmpty(Row[AuditaNetConstants._SaldoFactura.Name].ToString()))
                        Entity.SaldoFactura = ConvertirDouble(Row[AuditaNetConstants._SaldoFactura.Name].ToString());

                    if (Row[AuditaNetConstants._Departamento.Name] != null)
                        Entity.Departamento = Row[AuditaNetConstants._Departamento.Name].ToString();

                    if (Row[AuditaNetConstants._ReferenciaERP.Name] != null)
                        Entity.ReferenciaERP = Row[AuditaNetConstants._ReferenciaERP.Name].ToString();

                    // The HasError cell must hold "True" or "False" in any letter case. Any other
                    // text, including an empty cell, makes Convert.ToBoolean throw, and the whole
                    // mapping then fails.
                    if (Row[AuditaNetConstants._HasError.Name] != null)
                        Entity.HasError = Convert.ToBoolean(Row[AuditaNetConstants._HasError.Name].ToString());
                    else
                        Entity.HasError = false;

                    if (Row[AuditaNetConstants._MetodoPago.Name] != null)
                        Entity.MetodoPago = Row[AuditaNetConstants._MetodoPago.Name].ToString();

                    if (Row[AuditaNetConstants._Comentarios.Name] != null)
                        Entity.Comentarios = Row[AuditaNetConstants._Comentarios.Name].ToString();

                    _returnEntity = Entity;
                }
                else
                    throw new Exception(AuditaNetMessages.DAL_ExceptionFillObject);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(AuditaNetMessages.DAL_ExceptionDelete, ex.Message));
            }

            return _returnEntity;
        }

        /// <summary>
        /// Returns 0 for null, blank or unparsable input and the parsed value otherwise.
        /// double.TryParse uses the current culture: under a culture with comma grouping and a dot
        /// decimal, "1,234.5" gives 1234.5, while "abc" or "" gives 0.
        /// </summary>
        private double ConvertirDouble(object value)
        {
            double Result = default(double);
            try
            {
                double parsedValue;

                if (value != null && !string.IsNullOrEmpty(value.ToString().Trim()) && double.TryParse(value.ToString().Trim(), out parsedValue))
                    Result = parsedValue;
                else
                    Result = 0;
            }
            catch (Exception)
            {
                throw;
            }

            return Result;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal: A'B becomes
        /// A''B. A null stays null, and string.Format then renders it as an empty string in the
        /// templates that use it.
        /// </summary>
        private string EscaparValorSql(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        #endregion

        #region Metodos de Propiedades

        /// <summary>
        /// Eliminar el registro temporal
        /// </summary>
        /// <returns>Codigo 0 correcto o diferente a 0 si hubo algun error</returns>
        public int VaciarTemp()
        {
            // Runs the Delete_TablaPagoERP template against the header table and returns its
            // scalar as an int. int.MinValue marks that no header table name was available, which
            // keeps that case apart from the 0 that a null scalar converts to.
            var Result = new int();
            try
            {
                if (!string.IsNullOrEmpty(HeaderTableName))
                {
                    Result = Convert.ToInt32(
                        SqlHelper.ExecuteScalar(string.Format(AuditaNetFilters.Delete_TablaPagoERP, HeaderTableName), ConnectionString));
                }
                else
                    Result = int.MinValue;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(AuditaNetMessages.DAL_ExceptionTruncate, ex.Message));
            }

            return Result;
        }

        #endregion

        #region Reporte

        /// <summary>
        /// Runs the main PagosERP report procedure, annotates each row with status, errors and
        /// aging flags, and returns a three-table DataSet. The steps must stay in this order,
        /// because CargarDatosconfigPagos adds the columns that CargarTodasTablasDataSet splits and
        /// groups.
        /// </summary>
        public DataSet CargarReporte(string inicio, string final, string Tipo, string RFC)
        {
            Hashtable parameters;
            DateTime beginDate, endDate;
            try
            {
                //Cargando parametros de consulta
                parameters = new Hashtable();
                // Both bounds must be present to filter by date; if either is empty, both
                // parameters are sent as empty strings. Convert.ToDateTime parses with the current
                // culture and throws on bad text, which surfaces as DAL_ExceptionResultReport.
                if (!string.IsNullOrEmpty(inicio) && !string.IsNullOrEmpty(final))//Fechas
                {
                    beginDate = Convert.ToDateTime(inicio);
                    endDate = Convert.ToDateTime(final);

                    parameters.Add(AuditaNetConstants.StartDate, beginDate.ToString(AuditaNetFormats.DateTimeWith000));
                    parameters.Add(AuditaNetConstants.EndDate, endDate.ToString(AuditaNetFormats.DateTimeWith999));
                }
                else
                {
                    parameters.Add(AuditaNetConstants.StartDate, string.Empty);
                    parameters.Add(AuditaNetConstants.EndDate, string.Empty);
                }

                parameters.Add(AuditaNetConstants.Tipo, Tipo);//Tipo
                parameters.Add(AuditaNetConstants.RFCEmisor, RFC);

                // Uses the global CONFIG.SystemConnectionString, not this instance's
                // ConnectionString, and passes a timeout argument of 3600.
                DataTable dtResult = SqlHelper.GetTableFromStoredProcedure(AuditaNetStoredProcedures.Liquidos_RPT_PAGOS_ERP, parameters, CONFIG.SystemConnectionString, 3600);//Llenado de información
                // A result that carries the _ErrorMessage column and has at least one row is
                // treated as an error from the procedure. The first row's message is raised
                // instead of the rows being processed as data.
                if (dtResult != null && dtResult.Columns.Contains(AuditaNetConstants._ErrorMessage.Name) && dtResult.Rows.Count > 0)
                    throw new Exception(string.Format(AuditaNetMessages.DAL_ErrorSPNoControlado, dtResult.Rows[0][AuditaNetConstants._ErrorMessage.Name].ToString()));

                // dtResult is passed by ref and gains the status and flag columns in place; the
                // same table is then split below.
                CargarDatosconfigPagos(ref dtResult, Tipo);

                return CargarTodasTablasDataSet(dtResult);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(AuditaNetMessages.DAL_ExceptionResultReport, ex.Message));
            }
        }

        /// <summary>
        /// Loads the executive summary for a date range on the given connection. It first
        /// overwrites the process-wide CONFIG.SystemConnectionString with Conexion, so this call
        /// and every later reader of that setting, including new instances of this class, use
        /// Conexion.
        /// </summary>
        public DataTable CargarReporteEjecutivo(string inicio, string final, string Conexion)
        {
            Hashtable parameters;
            DateTime beginDate, endDate;
            DataTable Result;
            try
            {
                //Cargando parametros de consulta
                parameters = new Hashtable();
                beginDate = Convert.ToDateTime(inicio);
                endDate = Convert.ToDateTime(final);
                CONFIG.SystemConnectionString = Conexion;
                // Dates are sent as MM/dd/yyyy text, unlike the AuditaNetFormats patterns used by
                // CargarReporte. The inputs are first parsed in the current culture and only then
                // rewritten month-first.
                parameters.Add(AuditaNetConstants.StartDate, beginDate.ToString("MM/dd/yyyy"));
                parameters.Add(AuditaNetConstants.EndDate, endDate.ToString("MM/dd/yyyy"));
                Result = SqlHelper.GetTableFromStoredProcedure(AuditaNetStoredProcedures.Liquidos_RPT_ERPPAGOSEJECUTIVO, parameters, CONFIG.SystemConnectionString);
                
                return Result;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(AuditaNetMessages.DAL_ExceptionResultReport, ex.Message));
            }
        }

        public DataTable CargarReporteAnualResumido(string Conexion ,string anio)
        {
            Hashtable parameters;
            int Anio;
            DataTable Result;
            try
            {
                //Cargando parametros de consulta
                parameters = new Hashtable();
                Anio = Convert.ToInt32(anio);
                CONFIG.SystemConnectionString = Conexion;
                parameters.Add("@RPT_YEAR", Anio);
                Result = SqlHelper.GetTableFromStoredProcedure(AuditaNetStoredProcedures.Liquidos_RPT_REPORTERESUMIDOANUALPAGOS,
                    parameters, CONFIG.SystemConnectionString);

                return Result;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(AuditaNetMessages.DAL_ExceptionResultReport, ex.Message));
            }
        }

        /// <summary>
        /// Returns null without calling the database when either date is empty. Otherwise it runs
        /// Liquidos_RPT_ReportePagos over the range, using the same bound formats as CargarReporte.
        /// </summary>
        public DataTable CargarReportePagos(string inicio, string final)
        {
            Hashtable parameters;
            DateTime beginDate, endDate;
            try
            {
                //Cargando parametros de consulta
                parameters = new Hashtable();
                if (!string.IsNullOrEmpty(inicio))//Fechas
                    if (!string.IsNullOrEmpty(final))
                    {
                        beginDate = Convert.ToDateTime(inicio);
                        endDate = Convert.ToDateTime(final);

                        parameters.Add(AuditaNetConstants.StartDate, beginDate.ToString(AuditaNetFormats.DateTimeWith000));
                        parameters.Add(AuditaNetConstants.EndDate, endDate.ToString(AuditaNetFormats.DateTimeWith999));

                        return SqlHelper.GetTableFromStoredProcedure(AuditaNetStoredProcedures.Liquidos_RPT_ReportePagos, parameters, CONFIG.SystemConnectionString);//Llenado de información
                    }
                
                return null;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(AuditaNetMessages.DAL_ExceptionReportPagos, ex.Message));
            }
        }
        /// <summary>
        /// Same null-on-missing-date rule and date formatting as CargarReportePagos, but it calls
        /// Gen_RPT_PagosSAT; failures use the same DAL_ExceptionReportPagos format.
        /// </summary>
        public DataTable CargarPagosSAT(string inicio, string final)
        {
            Hashtable parameters;
            DateTime beginDate, endDate;
            try
            {
                //Cargando parametros de consulta
                parameters = new Hashtable();
                if (!string.IsNullOrEmpty(inicio))//Fechas
                    if (!string.IsNullOrEmpty(final))
                    {
                        beginDate = Convert.ToDateTime(inicio);
                        endDate = Convert.ToDateTime(final);

                        parameters.Add(AuditaNetConstants.StartDate, beginDate.ToString(AuditaNetFormats.DateTimeWith000));
                        parameters.Add(AuditaNetConstants.EndDate, endDate.ToString(AuditaNetFormats.DateTimeWith999));

                        return SqlHelper.GetTableFromStoredProcedure(AuditaNetStoredProcedures.Gen_RPT_PagosSAT, parameters, CONFIG.SystemConnectionString);//Llenado de información
                    }

                return null;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(AuditaNetMessages.DAL_ExceptionReportPagos, ex.Message));
            }
        }

        /// <summary>
        /// Valida cada pago del reporte contra lo timbrado y la configuracion del aging, y agrega las columnas de estatus y clasificacion
        /// </summary>
        /// <param name="dt">DataTable con datos</param>
        /// <param name="Tipo">Parámetro del reporte 'Renovacion' o 'Comprobacion'</param>
        private void CargarDatosconfigPagos(ref DataTable dt, string Tipo)
        {
            // Every row ends with exactly one ValidarSchedulePagosNT call. That is what guarantees
            // the flag, RemoveForValidation and HasChanged columns hold values before
            // CrearTablaPagosAgrupados reads them as non-null.
            try
            {
                //Agregando configuración del reporte
                LoadParamConfig();
                // The tolerance and cutoff come from the freshly loaded ConfigERP. A
                // DiferenciaCantidades of 0 makes any amount difference an error, and a
                // FechaEntradaVigor of DateTime.MinValue lets every invoice date pass the cutoff
                // test below.
                decimal _diff = 0.0m;
                DateTime _validDate = DateTime.MinValue;
                if (ConfigERP != null)
                {
                    _diff = ConfigERP.DiferenciaCantidades;
                    _validDate = ConfigERP.FechaEntradaVigor;
                }

                // The new columns start as DBNull in every row. Estatus is an untyped string
                // column, and the rest carry the types the grouping step later reads them as.
                dt.Columns.Add(AuditaNetConstants.Estatus);
                dt.Columns.Add(AuditaNetConstants.PaymentClass, typeof(int));
                dt.Columns.Add(AuditaNetConstants.RemoveForValidation, typeof(int));
                dt.Columns.Add(AuditaNetConstants.HasChanged, typeof(int));
                dt.Columns.Add(AuditaNetConstants.ERPIsNotActual, typeof(bool));
                dt.Columns.Add(AuditaNetConstants.RENOVACION_PACE, typeof(bool));
                dt.Columns.Add(AuditaNetConstants.RENOVACION_PACE_PROX, typeof(bool));
                dt.Columns.Add(AuditaNetConstants.COMPROBACION_PACE, typeof(bool));
                dt.Columns.Add(AuditaNetConstants.COMPROBACION_PACE_PROX, typeof(bool));
                dt.Columns.Add(AuditaNetConstants.Validar_Solicitud_Activa, typeof(bool));
                dt.Columns.Add(AuditaNetConstants.Validar_POC_Activa, typeof(bool));
                dt.Columns.Add(AuditaNetConstants.Seleccion_OutOfScope, typeof(bool));
                dt.Columns.Add(AuditaNetConstants._Errores, typeof(string));

                // i writes 1, 2, 3 and so on into PaymentClass in table order; the grouped table
                // later numbers payment documents separately.
                int i = 0;
                DataRow Row;
                string tempError;
                string _ErrorMonedaDR, _Errores;
                foreach (DataRow row in dt.Rows)
                {
                    Row = row;

                    Row[AuditaNetConstants.PaymentClass] = i + 1;
                    i++;
                    tempError = string.Empty;

                    // Rows whose _IncompletePayInformation is true are compared field by field
                    // with their SAT columns; the other rows are classified only by invoice date.
                    // The date cells that do not parse are first replaced with the
                    // ConfigNoTimbradoAging value, so the day arithmetic further down can convert
                    // them.
                    if (Convert.ToBoolean(Row[AuditaNetConstants._IncompletePayInformation.Name]))
                    {
                        //Ajustando fechas por errores en formato de tipo fecha almacenadas.
                        if (!DateTime.TryParse(Row[AuditaNetConstants._FechaRegistro.Name].ToString(), out DateTime FechaRegistro))
                            Row[AuditaNetConstants._FechaRegistro.Name] = Convert.ToDateTime(AuditaNetConstants.ConfigNoTimbradoAging);

                        if (!DateTime.TryParse(Row[AuditaNetConstants._FechaPago.Name].ToString(), out DateTime FechaPago))
                            Row[AuditaNetConstants._FechaPago.Name] = Convert.ToDateTime(AuditaNetConstants.ConfigNoTimbradoAging);

                        if (!DateTime.TryParse(Row[AuditaNetConstants._FechaFacturacion.Name].ToString(), out DateTime FechaFacturacion))
                            Row[AuditaNetConstants._FechaFacturacion.Name] = Convert.ToDateTime(AuditaNetConstants.ConfigNoTimbradoAging);

                        //Diferencia en importe pagado
                        if (Row[AuditaNetConstants._ImportePagado.Name] != DBNull.Value && Row[AuditaNetConstants._ImportePagadoDR.Name] != DBNull.Value)
                        {
                            // The absolute gaps are stored as they come: AH for the paid amount
                            // and AI for the invoice amount. AH may be overwritten below with a
                            // gap in converted currency when the DR currencies differ.
                            decimal importePagado = Convert.ToDecimal(Row[AuditaNetConstants._ImportePagado.Name].ToString());
                            decimal importePagadoSAT = Convert.ToDecimal(Row[AuditaNetConstants._ImportePagadoDR.Name].ToString());
                            Row[AuditaNetConstants._DiferenciaValoresAH.Name] = Math.Abs(importePagado - importePagadoSAT);
                        }

                        //Diferencia en importe de la factura
                        if (Row[AuditaNetConstants._ImporteFactura.Name] != DBNull.Value && Row[AuditaNetConstants._ImporteFacturaDR.Name] != DBNull.Value)
                        {
                            decimal importe = Convert.ToDecimal(Row[AuditaNetConstants._ImporteFactura.Name].ToString());
                            decimal importeSAT = Convert.ToDecimal(Row[AuditaNetConstants._ImporteFacturaDR.Name].ToString());
                            Row[AuditaNetConstants._DiferenciaValoresAI.Name] = Math.Abs(importe - importeSAT);
                        }

                        // Both values of Tipo run the same currency and emitter RFC checks. Each
                        // mismatch appends a long message to tempError and a short code to
                        // _Errores.
                        if (Tipo == AuditaNetTypePayStatus.Renovacion)
                        {
                            if (Row[AuditaNetConstants._MonedaPago.Name].ToString().Trim().ToUpper() != Row[AuditaNetConstants._MonedaPagoSAT.Name].ToString().Trim().ToUpper())
                            {
                                tempError += AuditaNetConstants.WS_MessageErrorMonedaPago;
                                // string.Concat treats the DBNull starting value as an empty
                                // string, so _Errores accumulates short codes in the order the
                                // checks run.
                                Row[AuditaNetConstants._Errores] = string.Concat(Row[AuditaNetConstants._Errores], AuditaNetConstants.WS_MessageErrorMonedaPagoABR);
                            }
                            if (Row[AuditaNetConstants._RFCEmisorPago.Name].ToString().Trim().ToUpper() != Row[AuditaNetConstants.RFCEmisorSAT].ToString().Trim().ToUpper())
                            {
                                tempError += AuditaNetConstants.WS_MessageErrorRFCEmisor;
                                Row[AuditaNetConstants._Errores] = string.Concat(Row[AuditaNetConstants._Errores], AuditaNetConstants.WS_MessageErrorRFCEmisorABR);
                            }
                        }
                        else
                        {
                            if (Row[AuditaNetConstants._MonedaPago.Name].ToString().Trim().ToUpper() != Row[AuditaNetConstants._MonedaPagoSAT.Name].ToString().Trim().ToUpper())
                            {
                                tempError += AuditaNetConstants.WS_MessageErrorMonedaPago;
                                Row[AuditaNetConstants._Errores] = string.Concat(Row[AuditaNetConstants._Errores], AuditaNetConstants.WS_MessageErrorMonedaPagoABR);
                            }
                            if (Row[AuditaNetConstants._RFCEmisorPago.Name].ToString().Trim().ToUpper() != Row[AuditaNetConstants.RFCEmisorSAT].ToString().Trim().ToUpper())
                            {
                                tempError += AuditaNetConstants.WS_MessageErrorRFCEmisor;
                                Row[AuditaNetConstants._Errores] = string.Concat(Row[AuditaNetConstants._Errores], AuditaNetConstants.WS_MessageErrorRFCEmisorABR);
                            }
                        }

                        // A MonedaDR mismatch is held back in these two locals rather than
                        // recorded at once, because the converted paid-amount check below can
                        // clear it when the converted amounts agree.
                        _ErrorMonedaDR = string.Empty;
                        _Errores = string.Empty;
                        if (Row[AuditaNetConstants._MonedaDR.Name].ToString().Trim().ToUpper() != Row[AuditaNetConstants._MonedaDRSAT.Name].ToString().Trim().ToUpper())
                        {
                            _ErrorMonedaDR = AuditaNetConstants.WS_MessageErrorDiferenteMonedaDR;
                            _Errores = string.Format(AuditaNetConstants.WS_MessageErrorDiferenteMonedaDRABR, AuditaNetConstants._MonedaDR.Name);
                        }

                        //Diferencia en importe pagado (Pagos)
                        if (Row[AuditaNetConstants._ImportePagado.Name].ToString().Trim() != Row[AuditaNetConstants._ImportePagadoDR.Name].ToString().Trim())
                        {
                            // This block runs only when the paid amounts differ as trimmed text.
                            // Equal text skips it, and a pending MonedaDR mismatch is then never
                            // cleared. An empty value on either side adds its own message and
                            // skips the numeric comparison.
                            if (String.IsNullOrEmpty(Row[AuditaNetConstants._ImportePagado.Name].ToString()))
                                tempError += AuditaNetConstants.WS_MessageErrorImportePagadoVacio;

                            if (String.IsNullOrEmpty(Row[AuditaNetConstants._ImportePagadoDR.Name].ToString()))
                                tempError += AuditaNetConstants.WS_MessageErrorImportePagadoDRVacio;

                            if (!String.IsNullOrEmpty(Row[AuditaNetConstants._ImportePagado.Name].ToString()) && !String.IsNullOrEmpty(Row[AuditaNetConstants._ImportePagadoDR.Name].ToString()))
                            {
                                // Text such as "100.00" and "100" differs above but converts to
                                // equal decimals here, so no error follows. Convert.ToDecimal uses
                                // the current culture and throws on non-numeric text, which fails
                                // the whole report.
                                decimal importePagado = Convert.ToDecimal(Row[AuditaNetConstants._ImportePagado.Name].ToString().Trim());
                                decimal importePagadoSAT = Convert.ToDecimal(Row[AuditaNetConstants._ImportePagadoDR.Name].ToString().Trim());
                                // This currency test compares the raw text with Equals, without
                                // the trimming and upper-casing used for the pending mismatch
                                // above.
                                if (!Row[AuditaNetConstants._MonedaDR.Name].ToString().Equals(Row[AuditaNetConstants._MonedaDRSAT.Name].ToString()))//Aplica TC de documento o TC Moneda TC para pago 
                                {
                                    //TC del doc. relacionado 
                                    decimal _TipoCambioDR = Convert.ToDecimal(Row[AuditaNetConstants._TipoCambioDR.Name].ToString().Trim());
                                    // A blank SAT payment exchange rate counts as 1. Each side is
                                    // multiplied by its own rate only when that rate is positive;
                                    // otherwise the amount is used unconverted.
                                    decimal TipoCambioPagoSAT = String.IsNullOrEmpty(Row[AuditaNetConstants._TipoCambioPagoSAT.Name].ToString()) ? decimal.One : Convert.ToDecimal(Row[AuditaNetConstants._TipoCambioPagoSAT.Name].ToString().Trim());
                                    // Example: a paid amount of 100 with TipoCambioDR 18.5 gives
                                    // 1850, a SAT amount of 1850.2 with a blank rate stays 1850.2,
                                    // and the gap of 0.2 is written to AH.
                                    decimal _importePagado = _TipoCambioDR > 0 ? _TipoCambioDR * importePagado : importePagado;
                                    decimal _importePagadoSAT = TipoCambioPagoSAT > 0 ? TipoCambioPagoSAT * importePagadoSAT : importePagadoSAT;

                                    Row[AuditaNetConstants._DiferenciaValoresAH.Name] = Math.Abs(_importePagado - _importePagadoSAT);
                                    // An error needs both a difference and a gap strictly greater
                                    // than the tolerance. With DiferenciaCantidades 0.5, a gap of
                                    // 0.2 or of exactly 0.5 passes, while 0.6 fails.
                                    if (_importePagado != _importePagadoSAT && (_diff < Math.Abs(_importePagado - _importePagadoSAT)))//Si hay diferncia y excede la tolerancia
                                    {
                                        tempError += AuditaNetConstants.WS_MessageErrorImportePagado;
                                        Row[AuditaNetConstants._Errores] = string.Concat(Row[AuditaNetConstants._Errores], string.Format(AuditaNetConstants.WS_MessageErrorImportePagadoABR, AuditaNetConstants._ImportePagado.Name));
                                    }
                                    else
                                    {
                                        // Converted amounts within tolerance clear the pending
                                        // MonedaDR mismatch, so a currency difference alone is not
                                        // reported when the converted values agree.
                                        _ErrorMonedaDR = string.Empty;
                                        _Errores = string.Empty;
                                    }
                                }
                                else if (importePagado != importePagadoSAT && (_diff < Math.Abs(importePagado - importePagadoSAT)))//Si hay diferncia y excede la tolerancia
                                {
                                    // Same tolerance rule, applied in the row's own currency when
                                    // the DR currencies match as text.
                                    tempError += AuditaNetConstants.WS_MessageErrorImportePagado;
                                    Row[AuditaNetConstants._Errores] = string.Concat(Row[AuditaNetConstants._Errores], string.Format(AuditaNetConstants.WS_MessageErrorImportePagadoABR, AuditaNetConstants._ImportePagado.Name));
                                }
                            }
                        }

                        // The pending MonedaDR message and code, if still set, are appended only
                        // now, after the paid-amount messages.
                        tempError += _ErrorMonedaDR;
                        Row[AuditaNetConstants._Errores] = string.Concat(Row[AuditaNetConstants._Errores], _Errores);

                        //Diferencia en el importe del documento (Facturas)
                        if (Row[AuditaNetConstants._ImporteFactura.Name].ToString().Trim() != Row[AuditaNetConstants._ImporteFacturaDR.Name].ToString().Trim() &&
                            !String.IsNullOrEmpty(Row[AuditaNetConstants._ImporteFactura.Name].ToString()) && !String.IsNullOrEmpty(Row[AuditaNetConstants._ImporteFacturaDR.Name].ToString()) &&
                            Convert.ToDecimal(Row[AuditaNetConstants._ImporteFactura.Name].ToString()) > 0)
                        {
                            // The invoice check runs only when both invoice amounts are present,
                            // differ as text, and the ERP amount is above 0. It uses the same rate
                            // conversion and tolerance as the paid amount, but it cannot clear the
                            // MonedaDR mismatch and does not update AI.
                            decimal importe = Convert.ToDecimal(Row[AuditaNetConstants._ImporteFactura.Name].ToString().Trim());
                            decimal importeSAT = Convert.ToDecimal(Row[AuditaNetConstants._ImporteFacturaDR.Name].ToString().Trim());
                            if (!Row[AuditaNetConstants._MonedaDR.Name].ToString().Equals(Row[AuditaNetConstants._MonedaDRSAT.Name].ToString()))
                            {
                                decimal _TipoCambioDR = Convert.ToDecimal(Row[AuditaNetConstants._TipoCambioDR.Name].ToString().Trim());
                                decimal TipoCambioPagoSAT = String.IsNullOrEmpty(Row[AuditaNetConstants._TipoCambioPagoSAT.Name].ToString()) ? decimal.One : Convert.ToDecimal(Row[AuditaNetConstants._TipoCambioPagoSAT.Name].ToString().Trim());
                                decimal _importe = _TipoCambioDR > 0 ? _TipoCambioDR * importe : importe;
                                decimal _importeFactura = TipoCambioPagoSAT > 0 ? TipoCambioPagoSAT * importeSAT : importeSAT;

                                if (_importe != _importeFactura && (_diff < Math.Abs(_importe - _importeFactura)))//Si hay diferncia y excede la tolerancia
                                {
                                    tempError += AuditaNetConstants.WS_MessageErrorImporteFactura;
                                    Row[AuditaNetConstants._Errores] = string.Concat(Row[AuditaNetConstants._Errores], string.Format(AuditaNetConstants.WS_MessageErrorImporteFacturaABR, AuditaNetConstants._ImporteFactura.Name));
                                }
                            }
                            else if (importe != importeSAT && (_diff < Math.Abs(importe - importeSAT)))//Si hay diferncia y excede la tolerancia
                            {
                                tempError += AuditaNetConstants.WS_MessageErrorImporteFactura;
                                Row[AuditaNetConstants._Errores] = string.Concat(Row[AuditaNetConstants._Errores], string.Format(AuditaNetConstants.WS_MessageErrorImporteFacturaABR, AuditaNetConstants._ImporteFactura.Name));
                            }
                        }

                        //Metodo de pago (Facturas)
                        if (Row[AuditaNetConstants._UUIDFacturaSAT.Name] != DBNull.Value && !String.IsNullOrEmpty(Row[AuditaNetConstants._UUIDFacturaSAT.Name].ToString()) &&
                            Row[AuditaNetConstants._MetodoPagoSAT.Name] != DBNull.Value && !string.IsNullOrEmpty(Row[AuditaNetConstants._MetodoPagoSAT.Name].ToString()))
                        {
                            // The ERP payment method defaults to
                            // AuditaNetTypePayMethod.PagoParcialidades when blank. It is compared
                            // with the SAT method only when the SAT side has both an invoice UUID
                            // and a method, and the comparison is trimmed but case-sensitive.
                            string sTemp = AuditaNetTypePayMethod.PagoParcialidades;
                            if (Row[AuditaNetConstants._MetodoPago.Name] != DBNull.Value && !string.IsNullOrWhiteSpace(Row[AuditaNetConstants._MetodoPago.Name].ToString()))
                            {
                                sTemp = Convert.ToString(Row[AuditaNetConstants._MetodoPago.Name]).Trim();
                            }

                            if (sTemp != Convert.ToString(Row[AuditaNetConstants._MetodoPagoSAT.Name]).Trim())
                            {
                                tempError += AuditaNetConstants.WS_MessageErrorDiferenteMetodoPago;
                                Row[AuditaNetConstants._Errores] = string.Concat(Row[AuditaNetConstants._Errores], string.Format(AuditaNetConstants.WS_MessageErrorDiferenteMetodoPagoABR, AuditaNetConstants._MetodoPago.Name));
                            }
                        }

                        // If any error has been recorded so far, the row's age in days since
                        // FechaPago decides between two classifications. The UUID check below is
                        // then skipped, so a UUID mismatch is reported only for rows with no other
                        // error.
                        if (!string.IsNullOrEmpty(tempError))
                        {
                            var ts = DateTime.Today - Convert.ToDateTime(Row[AuditaNetConstants._FechaPago.Name].ToString());
                            int _PagoPasado = ts.Days;

                            // Template 4 gives the window. With [30, 60], a payment 45 days old
                            // gets classification 5, and one 10 or 70 days old gets 2. With [30,
                            // 0], every payment at least 30 days old gets 5.
                            if ((_PagoPasado >= ParamConfigERP[4][0])
                                && ((_PagoPasado <= ParamConfigERP[4][1])
                                || (ParamConfigERP[4][1] == 0)))
                                ValidarSchedulePagosNT(Row, 5);
                            else
                                ValidarSchedulePagosNT(Row, 2);
                        }
                        else
                        {
                            //UUIDFactura (Facturas)
                            if (!Row[AuditaNetConstants._UUIDFactura.Name].ToString().Trim().ToUpper().Equals(Row[AuditaNetConstants._UUIDFacturaSAT.Name].ToString().Trim().ToUpper()))
                            {
                                // The UUIDs are compared trimmed and upper-cased, so case
                                // differences between the ERP and SAT values are ignored.
                                tempError += AuditaNetConstants.WS_MessageErrorDiferenteUUIDFactura;
                                Row[AuditaNetConstants._Errores] = string.Concat(Row[AuditaNetConstants._Errores], string.Format(AuditaNetConstants.WS_MessageErrorDiferenteUUIDFacturaABR, AuditaNetConstants._UUIDFactura.Name));
                            }

                            if (String.IsNullOrEmpty(tempError))
                            {
                                // A row that passes every check is marked successful.
                                // Classification 0 matches no case in ValidarSchedulePagosNT, so
                                // the row keeps the reset values: every flag false, and
                                // RemoveForValidation and HasChanged at 1.
                                tempError = AuditaNetConstants.WS_MessageSuccessful;
                                ValidarSchedulePagosNT(Row, 0);
                            }
                            else
                            {
                                var timeSp = DateTime.Today - Convert.ToDateTime(Row[AuditaNetConstants._FechaPago.Name].ToString());
                                int _PagoPasadoSP = timeSp.Days;

                                // Rows that fail only the UUID check use template 5's window:
                                // inside it they get classification 6, otherwise 3.
                                if ((_PagoPasadoSP >= ParamConfigERP[5][0])
                                    && ((_PagoPasadoSP <= ParamConfigERP[5][1])
                                    || (ParamConfigERP[5][1] == 0)))
                                    ValidarSchedulePagosNT(Row, 6);
                                else
                                    ValidarSchedulePagosNT(Row, 3);
                            }
                        }
                    }
                    else
                    {
                        //Validando pagos bajo el mismo criterio de fecha de cambio
                        DateTime dReceptionPay = Convert.ToDateTime(Row[AuditaNetConstants._FechaFacturacion.Name].ToString());
                        // Rows not compared field by field are dated by FechaFacturacion. With no
                        // configured cutoff (MinValue), or an invoice on or after
                        // FechaEntradaVigor, the row is marked Added and aged with template 3:
                        // inside the window it gets 4, otherwise 1. Older invoices are marked
                        // Omitted and get classification 999.
                        if (_validDate == DateTime.MinValue || dReceptionPay >= _validDate)
                        {
                            tempError = AuditaNetConstants.WS_Added;
                            var ts = DateTime.Today - dReceptionPay;
                            var _PagoPasadoNoTimbrado = ts.Days;

                            if ((_PagoPasadoNoTimbrado >= ParamConfigERP[3][0])
                                && ((_PagoPasadoNoTimbrado <= ParamConfigERP[3][1])
                                || (ParamConfigERP[3][1] == 0)))
                            {
                                ValidarSchedulePagosNT(Row, 4);
                            }
                            else
                            {
                                ValidarSchedulePagosNT(Row, 1);
                            }
                        }
                        else
                        {
                            tempError = AuditaNetConstants.WS_Omitted;
                            ValidarSchedulePagosNT(Row, 999);
                        }

                        // A row that already has an _IdPagoSAT is forced to RemoveForValidation 1
                        // after classification, overriding the 0 that cases 1, 4 and 999 set.
                        // WS_AlreadyAdded is appended when its payment UUID or invoice UUID is
                        // blank.
                        if (Row[AuditaNetConstants._IdPagoSAT.Name] != DBNull.Value && !string.IsNullOrEmpty(Row[AuditaNetConstants._IdPagoSAT.Name].ToString()))
                        {
                            Row[AuditaNetConstants.RemoveForValidation] = 1;
                            if (Row[AuditaNetConstants._UUIDPago.Name] == DBNull.Value || string.IsNullOrEmpty(Row[AuditaNetConstants._UUIDPago.Name].ToString()))
                                tempError += AuditaNetConstants.WS_AlreadyAdded;
                            else if (Row[AuditaNetConstants._UUIDFactura.Name] == DBNull.Value || string.IsNullOrEmpty(Row[AuditaNetConstants._UUIDFactura.Name].ToString()))
                                tempError += AuditaNetConstants.WS_AlreadyAdded;
                        }
                    }

                    // tempError becomes the row's final Estatus text: the success message, a
                    // concatenation of error messages, or the Added or Omitted marker with any
                    // AlreadyAdded suffix.
                    Row[AuditaNetConstants.Estatus] = tempError;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(AuditaNetMessages.DAL_ExceptionLoadInformationConfigAging, ex.Message));
            }
        }

        private DataSet CargarTodasTablasDataSet(DataTable dt)
        {
            DataSet ds;
            DataColumn _DataColumn;
            int i;
            DataTable tableAux;
            DataColumn[] columns;
            try
            {
                // Builds three tables: a full copy of the annotated report (PayExcelGral), one
                // grouped row per payment document (PayExcelPagos), and the document-level columns
                // (PayExcelDocumentos), related on NoDocumentoPago. dt itself is changed in place,
                // because its document-level columns are removed.
                ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                ds.Tables[0].TableName = AuditaNetConstants.PayExcelGral;

                // tableAux starts as a full copy and keeps only the listed document columns plus
                // NoDocumentoPago, the relation key, and Comentarios.
                tableAux = dt.Copy();
                // Columns named here belong to the document table, and the rest describe the
                // payment. Estatus and _Errores are in this list but also stay in dt, because the
                // grouping step aggregates them. A column added here that CrearTablaPagosAgrupados
                // reads would already be gone from dt when grouping runs.
                List<string> listFieldsPagos = new List<string>();
                listFieldsPagos.Add(AuditaNetConstants._SerieFactura.Name);
                listFieldsPagos.Add(AuditaNetConstants._FolioFactura.Name);
                listFieldsPagos.Add(AuditaNetConstants._UUIDFactura.Name);
                listFieldsPagos.Add(AuditaNetConstants._MonedaDR.Name);
                listFieldsPagos.Add(AuditaNetConstants._TipoCambioDR.Name);
                listFieldsPagos.Add(AuditaNetConstants._Parcialidad.Name);
                listFieldsPagos.Add(AuditaNetConstants._Departamento.Name);
                listFieldsPagos.Add(AuditaNetConstants._ReferenciaERP.Name);
                listFieldsPagos.Add(AuditaNetConstants._FechaRegistro.Name);
                listFieldsPagos.Add(AuditaNetConstants._FechaFacturacion.Name);
                listFieldsPagos.Add(AuditaNetConstants._ImporteFactura.Name);
                listFieldsPagos.Add(AuditaNetConstants._ImportePagado.Name);
                listFieldsPagos.Add(AuditaNetConstants._SaldoFactura.Name);
                listFieldsPagos.Add(AuditaNetConstants._UUIDFacturaSAT.Name);
                listFieldsPagos.Add(AuditaNetConstants._MonedaDRSAT.Name);
                listFieldsPagos.Add(AuditaNetConstants._ImportePagadoDR.Name);
                listFieldsPagos.Add(AuditaNetConstants._ImporteFacturaDR.Name);
                listFieldsPagos.Add(AuditaNetConstants._DiferenciaValoresAI.Name);
                listFieldsPagos.Add(AuditaNetConstants._DiferenciaValoresAH.Name);
                listFieldsPagos.Add(AuditaNetConstants.Estatus);
                listFieldsPagos.Add(AuditaNetConstants._Errores);
                listFieldsPagos.Add(AuditaNetConstants._MetodoPago.Name);
                listFieldsPagos.Add(AuditaNetConstants._MetodoPagoSAT.Name);

                // The column set is copied to an array first, because columns are removed from dt
                // inside the loop, and removing from a collection while enumerating it would
                // throw.
                columns = new DataColumn[dt.Columns.Count];
                dt.Columns.CopyTo(columns, 0);
                for (i = 0; i < columns.Length; i++)
                {
                    _DataColumn = columns[i];
                    if (!listFieldsPagos.Contains(_DataColumn.ColumnName))
                    {
                        if (_DataColumn.ColumnName != AuditaNetConstants._NoDocumentoPago.Name && _DataColumn.ColumnName != AuditaNetConstants._Comentarios.Name)
                            tableAux.Columns.Remove(_DataColumn.ColumnName);
                    }
                    else
                    {
                        if (_DataColumn.ColumnName != AuditaNetConstants.Estatus && _DataColumn.ColumnName != AuditaNetConstants._Errores)
                            dt.Columns.Remove(_DataColumn.ColumnName);
                    }
                }

                // Grouping happens after the column split, so it sees only the payment-level
                // columns plus Estatus and _Errores.
                ds.Tables.Add(CrearTablaPagosAgrupados(dt));
                ds.Tables.Add(tableAux);
                // Table names are assigned by position: index 1 is the grouped table and index 2
                // the document table, so the Add order above must not change.
                ds.Tables[1].TableName = AuditaNetConstants.PayExcelPagos;
                ds.Tables[2].TableName = AuditaNetConstants.PayExcelDocumentos;
                // The parent column is looked up by the literal NoDocumentoPago, the
                // anonymous-type property name in CrearTablaPagosAgrupados that CreateDataTable
                // turns into a column. Passing false creates no constraints, so documents without
                // a matching payment row are allowed.
                ds.Relations.Add(new DataRelation(AuditaNetConstants.RelacionPagosDocumentos,
                    ds.Tables[1].Columns["NoDocumentoPago"],
                    ds.Tables[2].Columns[AuditaNetConstants._NoDocumentoPago.Name], false));
                return ds;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(AuditaNetMessages.DAL_ExceptionGenerateDataSet, ex.Message));
            }
        }

        /// <summary>
        /// Agrupa los registros por documento de pago en una nueva tabla
        /// </summary>
        /// <param name="dt">DataTable con datos</param>
        /// <returns>Tabla con un registro por documento de pago</returns>
        private DataTable CrearTablaPagosAgrupados(DataTable dt)
        {
            try
            {
                // _GroupCount is captured by the Select lambda and is incremented only when the
                // query is enumerated inside CreateDataTable. That numbers the groups 1, 2, 3 in
                // the order each document first appears.
                int _GroupCount = 1;

                // Rows are grouped by NoDocumentoPago, and each payment-level value comes from the
                // group's first row, so differing values in later rows of the same document do not
                // appear. Field<double>, Field<bool>, Field<int> and Field<DateTime> throw on
                // DBNull, so those columns need values in every group's first row.
                var _Pagos = dt.AsEnumerable().GroupBy(s => new
                {
                    NoDocumentoPago = s.Field<string>(AuditaNetConstants._NoDocumentoPago.Name)
                })
                    .Select(g => new
                    {
                        MonedaPago = g.First().Field<string>(AuditaNetConstants._MonedaPago.Name),
                        OrigenComprobante = g.First().Field<string>(AuditaNetConstants._OrigenComprobante.Name),
                        TipoComprobante = g.First().Field<string>(AuditaNetConstants._TipoComprobante.Name),
                        NoDocumentoPago = g.First().Field<string>(AuditaNetConstants._NoDocumentoPago.Name),
                        SeriePago = g.First().Field<string>(AuditaNetConstants._SeriePago.Name),
                        UUIDPago = g.First().Field<string>(AuditaNetConstants._UUIDPago.Name),
                        EstatusPago = g.First().Field<string>(AuditaNetConstants._EstatusPago.Name),
                        RFCEmisorPago = g.First().Field<string>(AuditaNetConstants._RFCEmisorPago.Name),
                        RFCReceptorPago = g.First().Field<string>(AuditaNetConstants._RFCReceptorPago.Name),
                        FormaPago = g.First().Field<string>(AuditaNetConstants._FormaPago.Name),
                        Moneda = g.First().Field<string>(AuditaNetConstants._Moneda.Name),
                        FechaPago = Convert.ToDateTime(g.First().Field<DateTime>(AuditaNetConstants._FechaPago.Name).ToString()),
                        FechaTimbrado = g.First()[AuditaNetConstants._FechaTimbrado.Name].ToString(),
                        FechaCancelacion = g.First()[AuditaNetConstants._FechaCancelacion.Name].ToString(),
                        TipoCambio = Convert.ToDouble(g.First().Field<double>(AuditaNetConstants._TipoCambio.Name)),
                        MontoPago = Convert.ToDouble(g.First().Field<double>(AuditaNetConstants._MontoPago.Name)),
                        IncompletePayInformation = Convert.ToBoolean(g.First().Field<bool>(AuditaNetConstants._IncompletePayInformation.Name)),
                        UUIDPagoSAT = g.First()[AuditaNetConstants._UUIDPagoSAT.Name].ToString(),
                        SeriePagoSAT = g.First()[AuditaNetConstants._SeriePagoSAT.Name].ToString(),
                        IdPagoSAT = g.First()[AuditaNetConstants._IdPagoSAT.Name].ToString(),
                        FolioPagoSAT = g.First()[AuditaNetConstants._FolioPagoSAT.Name].ToString(),
                        RFCEmisorSAT = g.First().Field<string>(AuditaNetConstants.RFCEmisorSAT),
                        FormaPagoSAT = g.First().Field<string>(AuditaNetConstants._FormaPagoSAT.Name),
                        MonedaPagoSAT = g.First().Field<string>(AuditaNetConstants._MonedaPagoSAT.Name),
                        RFCReceptorSAT = g.First().Field<string>(AuditaNetConstants._RFCReceptorSAT.Name),
                        EstatusSAT = g.First().Field<string>(AuditaNetConstants._EstatusSAT.Name),
                        TipoComprobanteSAT = g.First().Field<string>(AuditaNetConstants._TipoComprobanteSAT.Name),
                        MontoPagoSAT = g.First().Field<double>(AuditaNetConstants._MontoPagoSAT.Name),
                        FechaPagoSAT = g.First().Field<string>(AuditaNetConstants._FechaPagoSAT.Name),
                        Estatus = string.Join(",\r\n", g.Select(x => x.Field<string>(AuditaNetConstants.Estatus)).Distinct()),
                        PaymentClass = _GroupCount++,
                        RemoveForValidation = g.Select(x => x.Field<int>(AuditaNetConstants.RemoveForValidation)).Min(),
                        HasChanged = g.Select(x => x.Field<int>(AuditaNetConstants.HasChanged)).Min(),
                        ERPIsNotActual = g.First().Field<bool>(AuditaNetConstants.ERPIsNotActual),
                        RENOVACION_PACE = g.First().Field<bool>(AuditaNetConstants.RENOVACION_PACE),
                        RENOVACION_PACE_PROX = g.First().Field<bool>(AuditaNetConstants.RENOVACION_PACE_PROX),
                        COMPROBACION_PACE = g.First().Field<bool>(AuditaNetConstants.COMPROBACION_PACE),
                        COMPROBACION_PACE_PROX = g.First().Field<bool>(AuditaNetConstants.COMPROBACION_PACE_PROX),
                        Validar_Solicitud_Activa = g.First().Field<bool>(AuditaNetConstants.Validar_Solicitud_Activa),
                        Validar_POC_Activa = g.First().Field<bool>(AuditaNetConstants.Validar_POC_Activa),
                        Errores = string.Join(",\r\n", g.Select(x => x.Field<string>(AuditaNetConstants._Errores)).Distinct())
                    });

                // Estatus and Errores join each group's distinct values with ",\r\n", so statuses
                // A, A and B give "A,\r\nB". RemoveForValidation and HasChanged take the group
                // minimum, so rows with 1, 0 and 1 give 0.
                return CreateDataTable(_Pagos);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(AuditaNetMessages.DAL_ExceptionGroupPayments, ex.Message));
            }
        }

        /// <summary>
        /// Converting a List of Anonymous objects to DataTable
        /// </summary>
        private DataTable CreateDataTable<TSource>(IEnumerable<TSource> source)
        {
            // Turns any sequence into a DataTable by reflection, with one column per public
            // property, named and typed after it, and one row per item.
            var props = typeof(TSource).GetProperties();
            var AuxTable = new DataTable();
            AuxTable.Columns.AddRange(props.Select(p => new DataColumn(p.Name, p.PropertyType)).ToArray());
            // Values are read in the same props order used to build the columns, so each value
            // lands in its own column. ToList enumerates the lazy query once, and that is when the
            // group counter advances.
            source.ToList().ForEach(i => AuxTable.Rows.Add(props.Select(p => p.GetValue(i, null)).ToArray()));
            return AuxTable;
        }
        #endregion

        #region Config ERP y S
        /// <summary>
        /// Reads the aging configuration through ErpConfigDataAccess and flattens its templates
        /// into ParamConfigERP. The template order from GetConfig decides which window indexes 3, 4
        /// and 5 refer to.
        /// </summary>
        private void LoadParamConfig()
        {
            try
            {
                //Cargar de la base de datos la configuracion del aging "PagosERP"
                ConfigERP = new ErpConfigDataAccess().GetConfig();

                ParamConfigERP = new int[ConfigERP.Plantillas.Count][];
                for (int i = 0; i < ConfigERP.Plantillas.Count; i++)
                {
                    // Each entry is [DiasMinimo, DiasMaximo]; a template with DiasMaximo 0 gives
                    // an open-ended window in the comparisons.
                    this.ParamConfigERP[i] = new int[2] { ConfigERP.Plantillas[i].DiasMinimo, ConfigERP.Plantillas[i].DiasMaximo };
                }
            }
            catch (Exception)
            {
                // Any failure is reported only as DAL_ExceptionLoadConfigAging, and the inner
                // message is dropped.
                throw new Exception(AuditaNetMessages.DAL_ExceptionLoadConfigAging);
            }
        }
        /// <summary>
        /// Sets the flag columns for one classification code. Every flag is first reset to false,
        /// with RemoveForValidation and HasChanged at 1. Each code from 1 to 6 then sets one flag
        /// plus ERPIsNotActual and sets HasChanged to 0. RemoveForValidation ends at 0 for codes 1,
        /// 4 and 999 and at 1 for the rest. Code 999 sets no flag, and any other code, such as 0,
        /// keeps the reset values.
        /// </summary>
        private void ValidarSchedulePagosNT(DataRow Row, int v)
        {
            Row[AuditaNetConstants.RENOVACION_PACE] = false;
            Row[AuditaNetConstants.RENOVACION_PACE_PROX] = false;
            Row[AuditaNetConstants.COMPROBACION_PACE] = false;
            Row[AuditaNetConstants.COMPROBACION_PACE_PROX] = false;
            Row[AuditaNetConstants.Validar_Solicitud_Activa] = false;
            Row[AuditaNetConstants.Validar_POC_Activa] = false;
            Row[AuditaNetConstants.ERPIsNotActual] = false;
            Row[AuditaNetConstants.RemoveForValidation] = 1;
            Row[AuditaNetConstants.HasChanged] = 1;

            switch (v)
            {
                case 1:
                    Row[AuditaNetConstants.RENOVACION_PACE] = true;
                    Row[AuditaNetConstants.ERPIsNotActual] = true;
                    Row[AuditaNetConstants.RemoveForValidation] = 0;
                    Row[AuditaNetConstants.HasChanged] = 0;
                    break;
                case 2:
                    Row[AuditaNetConstants.RENOVACION_PACE_PROX] = true;
                    Row[AuditaNetConstants.ERPIsNotActual] = true;
                    Row[AuditaNetConstants.RemoveForValidation] = 1;
                    Row[AuditaNetConstants.HasChanged] = 0;
                    break;
                case 3:
                    Row[AuditaNetConstants.COMPROBACION_PACE] = true;
                    Row[AuditaNetConstants.ERPIsNotActual] = true;
                    Row[AuditaNetConstants.RemoveForValidation] = 1;
                    Row[AuditaNetConstants.HasChanged] = 0;
                    break;
                case 4:
                    Row[AuditaNetConstants.COMPROBACION_PACE_PROX] = true;
                    Row[AuditaNetConstants.ERPIsNotActual] = true;
                    Row[AuditaNetConstants.RemoveForValidation] = 0;
                    Row[AuditaNetConstants.HasChanged] = 0;
                    break;
                case 5:
                    Row[AuditaNetConstants.Validar_Solicitud_Activa] = true;
                    Row[AuditaNetConstants.ERPIsNotActual] = true;
                    Row[AuditaNetConstants.RemoveForValidation] = 1;
                    Row[AuditaNetConstants.HasChanged] = 0;
                    break;
                case 6:
                    Row[AuditaNetConstants.Validar_POC_Activa] = true;
                    Row[AuditaNetConstants.ERPIsNotActual] = true;
                    Row[AuditaNetConstants.RemoveForValidation] = 1;
                    Row[AuditaNetConstants.HasChanged] = 0;
                    break;
                case 999:
                    Row[AuditaNetConstants.RemoveForValidation] = 0;
                    Row[AuditaNetConstants.HasChanged] = 0;
                    break;
            }
        }

        /// <summary>
        /// Installs or refreshes the report procedure from the usp_RPT_PAGOS_ERP resource script.
        /// When the procedure already exists, the script runs with every LineBreakTag replaced by
        /// SpaceEspecial; otherwise it runs unchanged.
        /// </summary>
        public void VerifyDefaultStored()
        {
            if (this.VerifyStoredProcedureExists(AuditaNetStoredProcedures.Liquidos_RPT_PAGOS_ERP))
            {
                SqlHelper.ExecuteNonQuery(LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources.usp_RPT_PAGOS_ERP.ToString().Replace(AuditaNetConstants.LineBreakTag, AuditaNetMessages.SpaceEspecial), ConnectionString);
                return;
            }

            var QueryString = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources.usp_RPT_PAGOS_ERP.ToString();

            var resultExecute = SqlHelper.ExecuteNonQuery(QueryString, ConnectionString);
        }

        /// <summary>
        /// Same existence-dependent pattern as VerifyDefaultStored, for Liquidos_RPT_ReportePagos
        /// with the usp_RPT_PAGOSERP_AUDITANET script.
        /// </summary>
        public void VerifyStoredProcedureComparativa()
        {
            if (this.VerifyStoredProcedureExists(AuditaNetStoredProcedures.Liquidos_RPT_ReportePagos))
            {
                SqlHelper.ExecuteNonQuery(LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources.usp_RPT_PAGOSERP_AUDITANET.ToString().Replace(AuditaNetConstants.LineBreakTag, AuditaNetMessages.SpaceEspecial), ConnectionString);
                return;
            }

            var QueryString = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources.usp_RPT_PAGOSERP_AUDITANET.ToString();

            var resultExecute = SqlHelper.ExecuteNonQuery(QueryString, ConnectionString);
        }

        /// <summary>
        /// Same pattern for Gen_RPT_PagosSAT with the usp_RPT_PAGOS_AUDITANET script.
        /// </summary>
        public void VerifyStoredProcedurePagosSAT()
        {
            if (this.VerifyStoredProcedureExists(AuditaNetStoredProcedures.Gen_RPT_PagosSAT)) //sp especial
            {
                SqlHelper.ExecuteNonQuery(LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources.usp_RPT_PAGOS_AUDITANET.ToString().Replace(AuditaNetConstants.LineBreakTag, AuditaNetMessages.SpaceEspecial), ConnectionString);
                return;
            }

            var QueryString = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources.usp_RPT_PAGOS_AUDITANET.ToString();

            var resultExecute = SqlHelper.ExecuteNonQuery(QueryString, ConnectionString);
        }

        /// <summary>
        /// Reads the scalar of the built query as a bool: a null result gives false and a nonzero
        /// number gives true. Callers pass AuditaNetStoredProcedures names as SpName.
        /// </summary>
        private bool VerifyStoredProcedureExists(string SpName)
        {
            try
            {
                StringBuilder querySearch = new StringBuilder();

                // Each AppendLine adds one line, so the query reads: fragment 1, SpName and
                // fragment 2, then fragments 3, 4, 5 and 6, then 4 again.
                querySearch.AppendLine(AuditaNetConstants.QueryValidationTable1 + SpName + AuditaNetConstants.QueryValidationTable2);
                querySearch.AppendLine(AuditaNetConstants.QueryValidationTable3);
                querySearch.AppendLine(AuditaNetConstants.QueryValidationTable4);
                querySearch.AppendLine(AuditaNetConstants.QueryValidationTable5);
                querySearch.AppendLine(AuditaNetConstants.QueryValidationTable6);
                querySearch.AppendLine(AuditaNetConstants.QueryValidationTable4);

                bool ExistTable = Convert.ToBoolean(SqlHelper.ExecuteScalar(querySearch.ToString(), ConnectionString));

                return ExistTable;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Unlike the three methods above, this one always runs the script once and switches the
        /// LineBreakTag replacement on only when the procedure already exists. The outcome matches
        /// the earlier pattern.
        /// </summary>
        public void VerifyStoredProcedurePagosERPNoEmitidos()
        {
            var QueryString = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources.usp_RPT_PAGOSERP_NOEMITIDOS_AUDITANET.ToString();

            if (this.VerifyStoredProcedureExists(AuditaNetStoredProcedures.Liquidos_RPT_PAGOSERP_NOEMITIDOS))
            {
                QueryString = QueryString.Replace(AuditaNetConstants.LineBreakTag, AuditaNetMessages.SpaceEspecial);
            }

            SqlHelper.ExecuteNonQuery(QueryString, ConnectionString);
        }

        /// <summary>
        /// Same single-execution pattern for the annual summary procedure called by
        /// CargarReporteAnualResumido.
        /// </summary>
        public void VerifyStoredProcedureResumidoAnualPagos()
        {
            var QueryString = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources.usp_RPT_REPORTERESUMIDOANUALPAGOS;

            if (this.VerifyStoredProcedureExists(AuditaNetStoredProcedures.Liquidos_RPT_REPORTERESUMIDOANUALPAGOS))
            {
                QueryString = QueryString.Replace(AuditaNetConstants.LineBreakTag, AuditaNetMessages.SpaceEspecial);
            }

            SqlHelper.ExecuteNonQuery(QueryString, ConnectionString);
        }

        /// <summary>
        /// Same pattern for the executive report procedure called by CargarReporteEjecutivo.
        /// </summary>
        public void VerifyStoredProcedureERPPagosEjecutivo()
        {
            var QueryString = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources.usp_RPT_ERPPAGOSEJECUTIVO.ToString();

            if (this.VerifyStoredProcedureExists(AuditaNetStoredProcedures.Liquidos_RPT_ERPPAGOSEJECUTIVO))
            {
                QueryString = QueryString.Replace(AuditaNetConstants.LineBreakTag, AuditaNetMessages.SpaceEspecial);
            }

            SqlHelper.ExecuteNonQuery(QueryString, ConnectionString);
        }

        #endregion

        #region Reporte No Timbrados

        /// <summary>
        /// Carga reportes de pagos que no cuentan con pre-soporte o timbrado y se encuentran en las tablas maestras de aging.
        /// </summary>
        /// <param name="FechaInicio">Fecha de inicio</param>
        /// <param name="FechaFin">Fecha Fin</param>
        /// <param name="Tipo">Tipo de pago</param>
        /// <returns>Tabla con los pagos no timbrados</returns>
        public DataTable CargarReportePagosNoTimbrados(string FechaInicio, string FechaFin, string Tipo)
        {
            // The dates are passed through as the caller's text, together with Tipo, without the
            // parsing and formatting that CargarReporte applies. The call uses the same 3600
            // timeout argument as the main report.
            Hashtable parameters;
            DataTable Result;
            try
            {
                parameters = new Hashtable();
                parameters.Add(AuditaNetConstants.StartDate, FechaInicio);
                parameters.Add(AuditaNetConstants.EndDate, FechaFin);
                parameters.Add(AuditaNetConstants.Tipo, Tipo);
                Result = SqlHelper.GetTableFromStoredProcedure(AuditaNetStoredProcedures.Liquidos_RPT_PAGOSERP_NOEMITIDOS, parameters, CONFIG.SystemConnectionString, 3600);
                return Result;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(AuditaNetMessages.DAL_ExceptionResultReport, ex.Message));
            }
        }

        #endregion

        #region Procesos de importación
        /// <summary>
        /// Inserta los registros de pagosERP en una tabla temporal y los registra de forma masiva en bloques de 1000
        /// </summary>
        /// <param name="TablaTemporal">Registros a importar</param>
        /// <param name="tipo">Tabla externa de pagos conciliados</param>
        public int ImportBulkERP(DataTable TablaTemporal, string tipo)
        {
            // Replaces earlier copies of the imported payments and bulk-loads the new ones.
            // InitConsole deletes stored rows by payment document and empties the external table;
            // each kept row is then copied by InsertConsole into a schema table that BulkCopy
            // writes in blocks of up to 1000. The return value counts processed rows and leaves
            // out skipped rows, because continue bypasses the counter.
            int iReturn = default(int);

            try
            {
                CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = AuditaNetConstants.StepProcessingFiles });

                CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = AuditaNetConstants.StepImportingData, MssgGral = AuditaNetMessages.ConnectingToServer });
                // Earlier copies are deleted here, before any new block is written; nothing in
                // this method puts them back if a later step fails.
                InitConsole(CallBack, TablaTemporal, tipo);

                iReturn = 0;
                int iPayClass = 0;
                var _obj = new CLS_gMaestraSAT_DAL();
                // FolioActual is read from the folio store before the loop, so the first block's
                // Num_doc values start from the current folio.
                FolioActual = _obj.GetFolioOnly(AuditaNetMessages.BookPagosERP);//Obteniendo folio
                // TablaSchema is an empty table with the destination layout. It is reused for
                // every block and cleared after each bulk copy.
                DataTable TablaSchema = new CLS_gMaestraSAT_BAL().GetTableSchema(AuditaNetMessages.BookPagosERP, AuditaNetMessages.SchemaPagosERP);

                int loops = 0;
                foreach (DataRow row in TablaTemporal.Rows)
                {
                    if (loops < 1000) //Mandando refrescar panatllas cada 1000 registros
                    {
                        // A progress event is raised for each row that reaches this point,
                        // reporting iReturn rows done out of the table's total.
                        CallBack.FireEvent(new CLS_BackgroundResponseInfo
                        {
                            StepCustom = AuditaNetConstants.StepImportingData,
                            MssgGral = AuditaNetMessages.ConnectingToServer,
                            MssgDet = string.Format(AuditaNetMessages.ImportingRecord, iReturn, TablaTemporal.Rows.Count)
                        });

                        // Rows with HasError true whose _MetododePago text contains the PPD or
                        // PagoUnaExhibicion code are skipped; Contains is a case-sensitive
                        // substring test. continue also bypasses the flush test and iReturn++.
                        if (Convert.ToBoolean(row[AuditaNetConstants._HasError.Name]))
                        {
                            iPayClass++;

                            //Omitir pagos forzados no timbrados
                            if (row[AuditaNetConstants._MetododePago.Name].ToString().Contains(AuditaNetTypePayMethod.PPD) || row[AuditaNetConstants._MetododePago.Name].ToString().Contains(AuditaNetTypePayMethod.PagoUnaExhibicion))
                            {
                                continue;
                            }
                        }

                        Thread.Sleep(1);
                        // The row's position in the current block (loops, before the increment) is
                        // what InsertConsole adds to FolioActual to form Num_doc.
                        InsertConsole(ref TablaSchema, row, loops);
                        loops++;
                    }

                    // A block is flushed when it holds 1000 rows or at the table's last row.
                    // Skipped rows do not advance iReturn, so the second test can match only on
                    // the final row, and only if no row was skipped; otherwise the final partial
                    // block is flushed after the loop. Example: 2500 rows with none skipped flush
                    // 1000 at row 999, 1000 at row 1999 and 500 at row 2499.
                    if (loops == 1000 || TablaTemporal.Rows.Count == iReturn + 1) ////Mandando refrescar panatllas cada 1000 registros
                    {                        
                        // The folio store is given the size of the block just built and then
                        // re-read, so the next block numbers its rows from the new value. Rows
                        // already in TablaSchema keep the numbers assigned before this call.
                        FolioActual = loops;
                        _obj.GetFolio(AuditaNetMessages.BookPagosERP, FolioActual);
                        FolioActual = _obj.GetFolioOnly(AuditaNetMessages.BookPagosERP);//Obteniendo folio
                        // BulkCopy writes the block before Clear empties TablaSchema for the next
                        // one.
                        BulkCopy(TablaSchema);
                        TablaSchema.Clear();
                        loops = 0;
                    }

                    iReturn++;
                }

                // Writes the last partial block when the loop ended without flushing it, for
                // instance when the final row was skipped or an earlier row was.
                if (loops > 0)
                {
                    FolioActual = loops;
                    _obj.GetFolio(AuditaNetMessages.BookPagosERP, FolioActual);
                    FolioActual = _obj.GetFolioOnly(AuditaNetMessages.BookPagosERP);
                    BulkCopy(TablaSchema);
                    TablaSchema.Clear();
                }

                CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = AuditaNetConstants.StepAllRecordsAdded });

                return iReturn;
            }
            catch (Exception ex)
            {
                // The message is written to the LogErrorImportPagosERP file before being rethrown,
                // wrapped in DAL_ExceptionImport.
                CLS_FileAccess.WriteTextFile(AuditaNetMessages.LogErrorImportPagosERP, ex.Message);
                throw new Exception(string.Format(AuditaNetMessages.DAL_ExceptionImport, ex.Message));
            }
        }

        /// <summary>
        /// Inserta los registros de pagosERP obtenidos de SQL en una tabla temporal y los registra de forma masiva en bloques de 1000
        /// </summary>
        /// <param name="TablaTemporal">Registros a importar</param>
        /// <param name="tipo">Tabla externa de pagos conciliados</param>
        public int ImportBulkERPOfSQL(DataTable TablaTemporal, string tipo)
        {
            // Same block import as ImportBulkERP, with the same skip rule, numbering and flush
            // points. Only the preparation step differs: InitConsoleOfSQL finds earlier records by
            // their stored Num_doc and deletes them.
            int iReturn = default(int);

            try
            {
                CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = AuditaNetConstants.StepProcessingFiles });

                CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = AuditaNetConstants.StepImportingData, MssgGral = AuditaNetMessages.ConnectingToServer });
                InitConsoleOfSQL(CallBack, TablaTemporal, tipo);

                iReturn = 0;
                int iPayClass = 0;
                var _obj = new CLS_gMaestraSAT_DAL();
                FolioActual = _obj.GetFolioOnly(AuditaNetMessages.BookPagosERP);//Obteniendo folio
                DataTable TablaSchema = new CLS_gMaestraSAT_BAL().GetTableSchema(AuditaNetMessages.BookPagosERP, AuditaNetMessages.SchemaPagosERP);

                int loops = 0;
                foreach (DataRow row in TablaTemporal.Rows)
                {
                    if (loops < 1000) //Mandando refrescar pantallas cada 1000 registros
                    {
                        CallBack.FireEvent(new CLS_BackgroundResponseInfo
                        {
                            StepCustom = AuditaNetConstants.StepImportingData,
                            MssgGral = AuditaNetMessages.ConnectingToServer,
                            MssgDet = string.Format(AuditaNetMessages.ImportingRecord, iReturn, TablaTemporal.Rows.Count)
                        });

                        if (Convert.ToBoolean(row[AuditaNetConstants._HasError.Name]))
                        {
                            iPayClass++;

                            //Omitir pagos forzados no timbrados
                            if (row[AuditaNetConstants._MetododePago.Name].ToString().Contains(AuditaNetTypePayMethod.PPD) || row[AuditaNetConstants._MetododePago.Name].ToString().Contains(AuditaNetTypePayMethod.PagoUnaExhibicion))
                            {
                                continue;
                            }
                        }

                        Thread.Sleep(1);
                        InsertConsole(ref TablaSchema, row, loops);
                        loops++;
                    }

                    // Same flush condition as ImportBulkERP: 1000 rows in the block, or the
                    // table's last row when nothing was skipped.
                    if (loops == 1000 || TablaTemporal.Rows.Count == iReturn + 1)
                    {
                        FolioActual = loops;
                        _obj.GetFolio(AuditaNetMessages.BookPagosERP, FolioActual);
                        FolioActual = _obj.GetFolioOnly(AuditaNetMessages.BookPagosERP);//Obteniendo folio
                        BulkCopy(TablaSchema);
                        TablaSchema.Clear();
                        loops = 0;
                    }

                    iReturn++;
                }

                if (loops > 0)
                {
                    FolioActual = loops;
                    _obj.GetFolio(AuditaNetMessages.BookPagosERP, FolioActual);
                    FolioActual = _obj.GetFolioOnly(AuditaNetMessages.BookPagosERP);
                    BulkCopy(TablaSchema);
                    TablaSchema.Clear();
                }

                CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = AuditaNetConstants.StepAllRecordsAdded });

                return iReturn;
            }
            catch (Exception ex)
            {
                CLS_FileAccess.WriteTextFile(AuditaNetMessages.LogErrorImportPagosERP, ex.Message);
                throw new Exception(string.Format(AuditaNetMessages.DAL_ExceptionImport, ex.Message));
            }
        }


        /// <summary>
        /// Escribe en el evento de consola, el cual es ejecutado en background
        /// </summary>
        /// <param name="backgroundEvent">Evento de avance</param>
        /// <param name="table">Registros a importar</param>
        /// <param name="nameTablaExterna">Tabla externa de pagos conciliados</param>
        private void InitConsole(CLS_BackgroundCallBack backgroundEvent, DataTable table, string nameTablaExterna)
        {
            // Prepares an import by emptying the external conciliation table named by
            // nameTablaExterna and then deleting the stored rows for every payment document in the
            // incoming table, 500 documents per statement. A null or empty table returns before
            // either deletion.
            IEnumerable<string> _NoDoctoPago = null;

            try
            {
                if (table == null || table.Rows.Count <= 0)
                    return;

                backgroundEvent.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = AuditaNetConstants.StepImportingData, 
                    MssgGral = AuditaNetMessages.ConnectingToServer, MssgDet = AuditaNetMessages.GeneratingTable });
                // Distinct is lazy, so each ToArray call below runs it over the table again.
                _NoDoctoPago = table.AsEnumerable().Select(f => f.Field<string>(AuditaNetConstants._NoDocumentoPago.Name)).Distinct();

                backgroundEvent.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = AuditaNetConstants.StepImportingData,
                    MssgGral = AuditaNetMessages.ConnectingToServer, MssgDet = AuditaNetMessages.GeneratingSchema });
                var pagosERPBAL = new CLS_PagosERP_BAL();

                int i = 500;
                int x;
                CLS_PagoConciliado_DAL pagoConciliado = new CLS_PagoConciliado_DAL();
                // The external table is emptied here for any non-empty incoming table, before the
                // stored rows are deleted.
                pagoConciliado.DeleteALL(nameTablaExterna);

                if (_NoDoctoPago == null)
                    return;

                if (_NoDoctoPago.ToArray().Length == 0)
                    return;

                try
                {
                    // Walks the distinct numbers in chunks of i (500). intCount is 500 except for
                    // a final short chunk, so 1203 numbers give chunks of 500, 500 and 203.
                    for (x = 0; x < _NoDoctoPago.ToArray().Length; x += i)
                    {
                        int intCount = ((x + i) > (_NoDoctoPago.ToArray().Length)) ? ((_NoDoctoPago.ToArray().Length) - x) % i : i;
                        string[] sNubeInfo = new string[intCount];
                        Array.Copy(_NoDoctoPago.ToArray(), x, sNubeInfo, 0, intCount);
                        // Each number is escaped, the numbers are joined with
                        // AuditaNetConstants.QuotesComa, and the whole is wrapped in
                        // AuditaNetConstants.Quotes. DeleteByListNoDocto inserts this list text
                        // into its template as it is.
                        string cadenaInfo = AuditaNetConstants.Quotes + String.Join(AuditaNetConstants.QuotesComa, sNubeInfo.Select(s => EscaparValorSql(s))) + AuditaNetConstants.Quotes;
                        DeleteByListNoDocto(cadenaInfo);
                    }
                }
                catch (Exception exDelete)
                {
                    // The delete error is written to the console and rethrown, and the outer catch
                    // then wraps it with HSB_Error.
                    Console.WriteLine(exDelete.Message);
                    throw;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(AuditaNetMessages.HSB_Error, ex.Message));
            }
        }

        /// <summary>
        /// Elimina los registros previos de cada pago a importar de SQL, buscandolos por su filtro
        /// </summary>
        /// <param name="backgroundEvent">Evento de avance</param>
        /// <param name="table">Registros a importar</param>
        /// <param name="nameTablaExterna">Tabla externa de pagos conciliados</param>
        private void InitConsoleOfSQL(CLS_BackgroundCallBack backgroundEvent, DataTable table, string nameTablaExterna)
        {
            // Finds each incoming row's stored Num_doc with one query per row, empties the
            // external conciliation table, and then deletes all found records in one statement by
            // Num_doc. Rows with no stored match add nothing to the list.
            string _ListNum_doc;

            try
            {
                if (table == null || table.Rows.Count <= 0)
                    return;

                backgroundEvent.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = AuditaNetConstants.StepImportingData,
                    MssgGral = AuditaNetMessages.ConnectingToServer, MssgDet = AuditaNetMessages.GeneratingTable });
                backgroundEvent.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = AuditaNetConstants.StepImportingData,
                    MssgGral = AuditaNetMessages.ConnectingToServer, MssgDet = AuditaNetMessages.GeneratingSchema });
                var pagosERPBAL = new CLS_PagosERP_BAL();

                _ListNum_doc = string.Empty;
                foreach (DataRow row in table.Rows)
                {
                    // Every filter starts from the escaped _IdPagoERP value. When an invoice UUID
                    // is present, the UUID alone narrows the filter; otherwise each non-empty
                    // value of FormaPago, MontoPago, SerieFactura and FolioFactura adds its own
                    // condition.
                    string filter = string.Format(AuditaNetFilters.FilterPagoERPBase, EscaparValorSql(row[AuditaNetConstants._IdPagoERP.Name].ToString()));

                    if (!string.IsNullOrEmpty(row[AuditaNetConstants._UUIDFactura.Name].ToString()))
                    {
                        filter += string.Format(AuditaNetFilters.FilterPagoERPUUIDFactura, EscaparValorSql(row[AuditaNetConstants._UUIDFactura.Name].ToString()));
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(row[AuditaNetConstants._FormaPago.Name].ToString()))
                            filter += string.Format(AuditaNetFilters.FilterPagoERPFormaPago, EscaparValorSql(row[AuditaNetConstants._FormaPago.Name].ToString()));

                        if (!string.IsNullOrEmpty(row[AuditaNetConstants._MontoPago.Name].ToString()))
                            filter += string.Format(AuditaNetFilters.FilterPagoERPMontoPago, EscaparValorSql(row[AuditaNetConstants._MontoPago.Name].ToString()));

                        if (!string.IsNullOrEmpty(row[AuditaNetConstants._SerieFactura.Name].ToString()))
                            filter += string.Format(AuditaNetFilters.FilterPagoERPSerieFactura, EscaparValorSql(row[AuditaNetConstants._SerieFactura.Name].ToString()));

                        if (!string.IsNullOrEmpty(row[AuditaNetConstants._FolioFactura.Name].ToString()))
                            filter += string.Format(AuditaNetFilters.FilterPagoERPFolioFactura, EscaparValorSql(row[AuditaNetConstants._FolioFactura.Name].ToString()));
                    }

                    // FindNum_docOfPago yields 0 for no match, so only positive numbers are
                    // collected. Found numbers 15 and then 22 give "15" + AuditaNetConstants.Coma
                    // + "22".
                    int num_doc = FindNum_docOfPago(filter);
                    if (num_doc > 0)
                    {
                        if (string.IsNullOrEmpty(_ListNum_doc))
                            _ListNum_doc = num_doc.ToString();
                        else
                            _ListNum_doc = _ListNum_doc + AuditaNetConstants.Coma + num_doc.ToString();
                    }
                }

                CLS_PagoConciliado_DAL pagoConciliado = new CLS_PagoConciliado_DAL();
                // The external table is emptied after all the lookups and before the stored rows
                // are deleted.
                pagoConciliado.DeleteALL(nameTablaExterna);

                try
                {
                    // When no row matched at all, the delete is skipped.
                    if (!string.IsNullOrEmpty(_ListNum_doc))
                        DeleteByListNoDoctoOfNomDoc(_ListNum_doc);
                }
                catch (Exception exDelete)
                {
                    Console.WriteLine(exDelete.Message);
                    throw;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(AuditaNetMessages.HSB_Error, ex.Message));
            }
        }

        /// <summary>
        /// Elimina los datos en la tabla temporal
        /// </summary>
        /// <param name="DoctoPago">Lista de documentos de pago</param>
        /// <returns>Resultado de la eliminacion</returns>
        public int DeleteByListNoDocto(string DoctoPago)
        {
            // Deletes header rows whose TagDoctoPago value is in the supplied list. DoctoPago is
            // formatted into Delete_PagosERPByDocto as given, so callers pass an already escaped
            // and joined list, as InitConsole does. Returns 0 without running SQL when the table
            // name or the list is empty.
            var Result = new int();
            try
            {
                if (!string.IsNullOrEmpty(HeaderTableName) && !string.IsNullOrEmpty(DoctoPago))
                {
                    Result = Convert.ToInt32(
                        SqlHelper.ExecuteScalar(string.Format(AuditaNetFilters.Delete_PagosERPByDocto, HeaderTableName, AuditaNetMessages.TagDoctoPago, DoctoPago), ConnectionString));
                }
                else
                    Result = 0;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(AuditaNetMessages.DAL_ExceptionDelete, ex.Message));
            }

            return Result;
        }

        /// <summary>
        /// Same Delete_PagosERPByDocto template, keyed on TagNum_doc instead; it takes the joined
        /// Num_doc list that InitConsoleOfSQL builds from integers.
        /// </summary>
        public int DeleteByListNoDoctoOfNomDoc(string Nom_doc)
        {
            var Result = new int();
            try
            {
                if (!string.IsNullOrEmpty(HeaderTableName) && !string.IsNullOrEmpty(Nom_doc))
                {
                    Result = Convert.ToInt32(SqlHelper.ExecuteScalar(string.Format(AuditaNetFilters.Delete_PagosERPByDocto, HeaderTableName, 
                        AuditaNetMessages.TagNum_doc, Nom_doc), ConnectionString));
                }
                else
                    Result = 0;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(AuditaNetMessages.DAL_ExceptionDelete, ex.Message));
            }

            return Result;
        }

        /// <summary>
        /// Runs Select_NumDocByNoDoctoPago with a caller-built filter and returns the scalar as an
        /// int, where a null scalar converts to 0. Filter is inserted as given, so its values must
        /// already be escaped, as InitConsoleOfSQL does. Errors reuse the DAL_ExceptionDelete
        /// format.
        /// </summary>
        public int FindNum_docOfPago(string Filter)
        {
            var Result = new int();
            try
            {
                if (!string.IsNullOrEmpty(HeaderTableName) && !string.IsNullOrEmpty(Filter))
                {
                    Result = Convert.ToInt32(SqlHelper.ExecuteScalar(string.Format(AuditaNetFilters.Select_NumDocByNoDoctoPago,
                        HeaderTableName, Filter), ConnectionString));
                }
                else
                    Result = 0;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(AuditaNetMessages.DAL_ExceptionDelete, ex.Message));
            }

            return Result;
        }
        /// <summary>
        /// Registro de datos en tabla temporal
        /// </summary>
        /// <param name="table">Tabla temporal</param>
        /// <param name="row">Registro a copiar</param>
        /// <param name="currentRow">Posicion del registro en el bloque</param>
        private void InsertConsole(ref DataTable table, DataRow row, int currentRow)
        {
            // Builds one destination row in the schema table from an incoming row. Fixed
            // bookkeeping columns are set first, then each payment column is copied with the same
            // conversions as GetEntityObject, except that unparsable dates become the
            // ConfigNoTimbradoAging value instead of null.
            try
            {
                DataRow Data = table.NewRow();//Nuevo registro

                // The book Id, the load time, the current user's initials, zero duplicate flags
                // and status 1 are set in the same way for every row of an import.
                Data[AuditaNetConstants._Identifier.Name] = BookInfo.Id;
                // FechaCargue is stored as dd/MM/yyyy HH:mm:ss text taken from the local clock.
                Data[AuditaNetConstants._FechaCargue.Name] = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
                Data[AuditaNetConstants._AnalystId.Name] = gUsuario.Iniciales;
                Data[AuditaNetConstants._DuplicatedBook.Name] = 0;
                Data[AuditaNetConstants._DuplicatedData.Name] = 0;
                Data[AuditaNetConstants._Status.Name] = 1;
                // Example: FolioActual 5000 and the third row in the block (currentRow 2) give
                // Num_doc 5002.
                Data[AuditaNetConstants._Num_doc.Name] = FolioActual + currentRow;

                if (row[AuditaNetConstants._Version.Name] != null)
                    Data[AuditaNetConstants._Version.Name] = row[AuditaNetConstants._Version.Name].ToString();

                if (row[AuditaNetConstants._RFCEmisor.Name] != null)
                    Data[AuditaNetConstants._RFCEmisor.Name] = row[AuditaNetConstants._RFCEmisor.Name].ToString();

                if (row[AuditaNetConstants._OrigenComprobante.Name] != null)
                    Data[AuditaNetConstants._OrigenComprobante.Name] = row[AuditaNetConstants._OrigenComprobante.Name].ToString();

                if (row[AuditaNetConstants._TipoComprobante.Name] != null)
                    Data[AuditaNetConstants._TipoComprobante.Name] = row[AuditaNetConstants._TipoComprobante.Name].ToString();

                if (row[AuditaNetConstants._NoDocumentoPago.Name] != null)
                    Data[AuditaNetConstants._NoDocumentoPago.Name] = row[AuditaNetConstants._NoDocumentoPago.Name].ToString();

                if (row[AuditaNetConstants._SeriePago.Name] != null)
                    Data[AuditaNetConstants._SeriePago.Name] = row[AuditaNetConstants._SeriePago.Name].ToString();

                if (row[AuditaNetConstants._FolioPago.Name] != null)
                    Data[AuditaNetConstants._FolioPago.Name] = row[AuditaNetConstants._FolioPago.Name].ToString();

                // Both UUIDs are stored upper-case, which GetEntityObject also applies when
                // reading.
                if (row[AuditaNetConstants._UUIDPago.Name] != null)
                    Data[AuditaNetConstants._UUIDPago.Name] = row[AuditaNetConstants._UUIDPago.Name].ToString().ToUpper();

                if (row[AuditaNetConstants._ClaveProveedor.Name] != null)
                    Data[AuditaNetConstants._ClaveProveedor.Name] = row[AuditaNetConstants._ClaveProveedor.Name].ToString();

                if (row[AuditaNetConstants._RFCProveedor.Name] != null)
                    Data[AuditaNetConstants._RFCProveedor.Name] = row[AuditaNetConstants._RFCProveedor.Name].ToString();

                if (row[AuditaNetConstants._RazonSocialProveedor.Name] != null)
                    Data[AuditaNetConstants._RazonSocialProveedor.Name] = row[AuditaNetConstants._RazonSocialProveedor.Name].ToString();

                DateTime dtResult;
                // An empty FechaPago or FechaRegistro leaves the destination cell unset.
                // FechaFacturacion has no empty-text test, so an empty value fails TryParse and
                // gets the ConfigNoTimbradoAging date.
                if (row[AuditaNetConstants._FechaPago.Name] != null && !string.IsNullOrEmpty(row[AuditaNetConstants._FechaPago.Name].ToString()))
                {
                    if (DateTime.TryParse(row[AuditaNetConstants._FechaPago.Name].ToString(), out dtResult))
                        Data[AuditaNetConstants._FechaPago.Name] = dtResult;
                    else
                        Data[AuditaNetConstants._FechaPago.Name] = Convert.ToDateTime(AuditaNetConstants.ConfigNoTimbradoAging);
                }

                if (row[AuditaNetConstants._FormaPago.Name] != null)
                    Data[AuditaNetConstants._FormaPago.Name] = row[AuditaNetConstants._FormaPago.Name].ToString();

                if (row[AuditaNetConstants._Moneda.Name] != null)
                    Data[AuditaNetConstants._Moneda.Name] = row[AuditaNetConstants._Moneda.Name].ToString();

                // Amounts and rates go through ConvertirDouble: unparsable text is stored as 0,
                // and empty text leaves the cell unset.
                if (row[AuditaNetConstants._TipoCambio.Name] != null && !string.IsNullOrEmpty(row[AuditaNetConstants._TipoCambio.Name].ToString()))
                    Data[AuditaNetConstants._TipoCambio.Name] = ConvertirDouble(row[AuditaNetConstants._TipoCambio.Name].ToString());

                if (row[AuditaNetConstants._MontoPago.Name] != null && !string.IsNullOrEmpty(row[AuditaNetConstants._MontoPago.Name].ToString()))
                    Data[AuditaNetConstants._MontoPago.Name] = ConvertirDouble(row[AuditaNetConstants._MontoPago.Name].ToString());

                if (row[AuditaNetConstants._FechaRegistro.Name] != null && !string.IsNullOrEmpty(row[AuditaNetConstants._FechaRegistro.Name].ToString()))
                {
                    if (DateTime.TryParse(row[AuditaNetConstants._FechaRegistro.Name].ToString(), out dtResult))
                        Data[AuditaNetConstants._FechaRegistro.Name] = dtResult;
                    else
                        Data[AuditaNetConstants._FechaRegistro.Name] = Convert.ToDateTime(AuditaNetConstants.ConfigNoTimbradoAging);
                }

                if (row[AuditaNetConstants._SerieFactura.Name] != null)
                    Data[AuditaNetConstants._SerieFactura.Name] = row[AuditaNetConstants._SerieFactura.Name].ToString();
                
                if (row[AuditaNetConstants._FolioFactura.Name] != null)
                    Data[AuditaNetConstants._FolioFactura.Name] = row[AuditaNetConstants._FolioFactura.Name].ToString();

                if (row[AuditaNetConstants._UUIDFactura.Name] != null)
                    Data[AuditaNetConstants._UUIDFactura.Name] = row[AuditaNetConstants._UUIDFactura.Name].ToString().ToUpper();

                if (row[AuditaNetConstants._FechaFacturacion.Name] != null)
                {
                    if (DateTime.TryParse(row[AuditaNetConstants._FechaFacturacion.Name].ToString(), out dtResult))
                        Data[AuditaNetConstants._FechaFacturacion.Name] = dtResult;
                    else
                        Data[AuditaNetConstants._FechaFacturacion.Name] = Convert.ToDateTime(AuditaNetConstants.ConfigNoTimbradoAging);
                }

                if (row[AuditaNetConstants._MonedaDR.Name] != null)
                    Data[AuditaNetConstants._MonedaDR.Name] = row[AuditaNetConstants._MonedaDR.Name].ToString();

                if (row[AuditaNetConstants._TipoCambioDR.Name] != null && !string.IsNullOrEmpty(row[AuditaNetConstants._TipoCambioDR.Name].ToString()))
                    Data[AuditaNetConstants._TipoCambioDR.Name] = ConvertirDouble(row[AuditaNetConstants._TipoCambioDR.Name].ToString());

                if (row[AuditaNetConstants._Parcialidad.Name] != null)
                    Data[AuditaNetConstants._Parcialidad.Name] = row[AuditaNetConstants._Parcialidad.Name].ToString();

                if (row[AuditaNetConstants._ImporteFactura.Name] != null && !string.IsNullOrEmpty(row[AuditaNetConstants._ImporteFactura.Name].ToString()))
                    Data[AuditaNetConstants._ImporteFactura.Name] = ConvertirDouble(row[AuditaNetConstants._ImporteFactura.Name].ToString());

                if (row[AuditaNetConstants._ImportePagado.Name] != null && !string.IsNullOrEmpty(row[AuditaNetConstants._ImportePagado.Name].ToString()))
                    Data[AuditaNetConstants._ImportePagado.Name] = ConvertirDouble(row[AuditaNetConstants._ImportePagado.Name].ToString());

                if (row[AuditaNetConstants._SaldoFactura.Name] != null && !string.IsNullOrEmpty(row[AuditaNetConstants._SaldoFactura.Name].ToString()))
                    Data[AuditaNetConstants._SaldoFactura.Name] = ConvertirDouble(row[AuditaNetConstants._SaldoFactura.Name].ToString());

                if (row[AuditaNetConstants._Departamento.Name] != null)
                    Data[AuditaNetConstants._Departamento.Name] = row[AuditaNetConstants._Departamento.Name].ToString();

                if (row[AuditaNetConstants._ReferenciaERP.Name] != null)
                    Data[AuditaNetConstants._ReferenciaERP.Name] = row[AuditaNetConstants._ReferenciaERP.Name].ToString();

                // HasError must hold "True" or "False" here as well, or Convert.ToBoolean throws
                // and the import stops.
                if (row[AuditaNetConstants._HasError.Name] != null)
                    Data[AuditaNetConstants._HasError.Name] = Convert.ToBoolean(row[AuditaNetConstants._HasError.Name].ToString());
                else
                    Data[AuditaNetConstants._HasError.Name] = false;

                if (row[AuditaNetConstants._MetodoPago.Name] != null)
                    Data[AuditaNetConstants._MetodoPago.Name] = row[AuditaNetConstants._MetodoPago.Name].ToString();

                if (row[AuditaNetConstants._Comentarios.Name] != null)
                    Data[AuditaNetConstants._Comentarios.Name] = row[AuditaNetConstants._Comentarios.Name].ToString();

                //Insertado registro en la tabla
                table.Rows.Add(Data);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Bulk-writes dt into nameTable on the external connection in a single batch, since
        /// BatchSize equals the row count, with a 9999-second timeout. The DataRowState.Added
        /// overload copies only rows still in the Added state, so rows on which AcceptChanges has
        /// run are left out.
        /// </summary>
        public void insertBulkExterna(string nameTable, DataTable dt, string ConnectionStringExterna)
        {
            try
            {
                using (SqlBulkCopy _SqlBulkCopy = new SqlBulkCopy(ConnectionStringExterna))
                {
                    _SqlBulkCopy.DestinationTableName = nameTable;
                    _SqlBulkCopy.BatchSize = dt.Rows.Count;
                    _SqlBulkCopy.BulkCopyTimeout = 9999;
                    _SqlBulkCopy.WriteToServer(dt, DataRowState.Added);
                    _SqlBulkCopy.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(AuditaNetMessages.DAL_ExceptionBulkCopyExt, ex.Message));
            }
        }

        /// <summary>
        /// Bulk de la tabla temporal a la tabla de pagosERP
        /// </summary>
        /// <param name="Data">Tabla Temporal</param>
        private void BulkCopy(DataTable Data)
        {
            // Writes one block to the header table over CONFIG.SystemConnectionString in a single
            // batch. No ColumnMappings are set, so SqlBulkCopy maps columns by position, and
            // TablaSchema's column order must match the destination table.
            try
            {
                using (SqlBulkCopy copy = new SqlBulkCopy(CONFIG.SystemConnectionString))
                {
                    copy.DestinationTableName = HeaderTableName;
                    copy.BatchSize = Data.Rows.Count;
                    copy.BulkCopyTimeout = 9999;
                    copy.WriteToServer(Data);
                    copy.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(AuditaNetMessages.DAL_ExceptionBulkCopy, ex.Message));
            }
        }

        #endregion
        #region Conciliacion De Pagos

        public void ConciliarPagos()
        {
            try
            {
            }
            catch (Exception ex)
            {
                throw new Exception($"Error al momento de conciliar y actualizar datos: { ex.Message}");
            }
            
        }

        #endregion

        /// <summary>
        /// Reads pending payments from an external table. The QueryComentedLastApply prefix is put
        /// in front of the Select_PagosParaExportar template filled with tableName, and the query
        /// runs on ConnectionStringExternal.
        /// </summary>
        public DataTable getPagosERPPorTablaExterna(string tableName, string ConnectionStringExternal)
        {
            DataTable returnValue = default(DataTable);
            try
            {
                string QueryString = AuditaNetMessages.QueryComentedLastApply + string.Format(AuditaNetFilters.Select_PagosParaExportar, tableName);
                DataTable tablaPagosPendientes = new DataTable();
                tablaPagosPendientes = SqlHelper.ExecuteDatatable(QueryString, ConnectionStringExternal);

                returnValue = tablaPagosPendientes;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(AuditaNetMessages.DAL_ExceptionGetExportAging, ex.Message));
            }

            return returnValue;
        }

        /// <summary>
        /// Like getPagosERPPorTablaExterna, but it uses Select_PagosParaExportarNoExceso filtered
        /// by the escaped RFC and adds no prefix.
        /// </summary>
        public DataTable getPagosERPSATYNoEnTablaExterna(string tableName, string RFC, string ConnectionStringExternal)
        {
            DataTable returnValue = default(DataTable);
            try
            {
                DataTable tablaPagosPendientes = SqlHelper.ExecuteDatatable(
                    string.Format(AuditaNetFilters.Select_PagosParaExportarNoExceso, tableName, EscaparValorSql(RFC)),
                    ConnectionStringExternal);

                returnValue = tablaPagosPendientes;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(AuditaNetMessages.DAL_ExceptionGetExportAging, ex.Message));
            }

            return returnValue;
        }

        /// <summary>
        /// Assembles a query line by line and runs it on this instance's ConnectionString. The
        /// query starts with the Select_PagosERPSinExportar fragment, followed by _Identifier, then
        /// the payment columns written as TableName + Dot + Name, then the closing fragments, each
        /// followed by a qualified _Identifier. The AppendLine order is the query text, so
        /// fragments and column names must keep this interleaving.
        /// </summary>
        public DataTable getPagosERPSoloAuditaNET()
        {
            DataTable returnValue = default(DataTable);
            try
            {
                StringBuilder QueryString = new StringBuilder(AuditaNetFilters.Select_PagosERPSinExportar);
                QueryString.AppendLine();
                QueryString.AppendLine(AuditaNetFilters.CommentedLibera_ERPPagosERP);
                // _Identifier appears here unqualified, right after CommentedLibera_ERPPagosERP,
                // unlike the qualified _Identifier lines that follow the later fragments.
                QueryString.AppendLine(AuditaNetConstants._Identifier.Name);

                QueryString.AppendLine(AuditaNetConstants._RFCEmisor.TableName + AuditaNetMessages.Dot + AuditaNetConstants._RFCEmisor.Name);
                QueryString.AppendLine(AuditaNetConstants._OrigenComprobante.TableName + AuditaNetMessages.Dot + AuditaNetConstants._OrigenComprobante.Name);
                QueryString.AppendLine(AuditaNetConstants._TipoComprobante.TableName + AuditaNetMessages.Dot + AuditaNetConstants._TipoComprobante.Name);
                QueryString.AppendLine(AuditaNetConstants._NoDocumentoPago.TableName + AuditaNetMessages.Dot + AuditaNetConstants._NoDocumentoPago.Name);
                QueryString.AppendLine(AuditaNetConstants._SeriePago.TableName + AuditaNetMessages.Dot + AuditaNetConstants._SeriePago.Name);
                QueryString.AppendLine(AuditaNetConstants._FolioPago.TableName + AuditaNetMessages.Dot + AuditaNetConstants._FolioPago.Name);
                QueryString.AppendLine(AuditaNetConstants._UUIDPago.TableName + AuditaNetMessages.Dot + AuditaNetConstants._UUIDPago.Name);
                QueryString.AppendLine(AuditaNetConstants._ClaveProveedor.TableName + AuditaNetMessages.Dot + AuditaNetConstants._ClaveProveedor.Name);
                QueryString.AppendLine(AuditaNetConstants._RFCProveedor.TableName + AuditaNetMessages.Dot + AuditaNetConstants._RFCProveedor.Name);
                QueryString.AppendLine(AuditaNetConstants._RazonSocialProveedor.TableName + AuditaNetMessages.Dot + AuditaNetConstants._RazonSocialProveedor.Name);
                QueryString.AppendLine(AuditaNetConstants._FechaPago.TableName + AuditaNetMessages.Dot + AuditaNetConstants._FechaPago.Name);
                QueryString.AppendLine(AuditaNetConstants._FormaPago.TableName + AuditaNetMessages.Dot + AuditaNetConstants._FormaPago.Name);
                QueryString.AppendLine(AuditaNetConstants._Moneda.TableName + AuditaNetMessages.Dot + AuditaNetConstants._Moneda.Name);
                QueryString.AppendLine(AuditaNetConstants._TipoCambio.TableName + AuditaNetMessages.Dot + AuditaNetConstants._TipoCambio.Name);
                QueryString.AppendLine(AuditaNetConstants._MontoPago.TableName + AuditaNetMessages.Dot + AuditaNetConstants._MontoPago.Name);
                QueryString.AppendLine(AuditaNetConstants._FechaRegistro.TableName + AuditaNetMessages.Dot + AuditaNetConstants._FechaRegistro.Name);
                QueryString.AppendLine(AuditaNetConstants._SerieFactura.TableName + AuditaNetMessages.Dot + AuditaNetConstants._SerieFactura.Name);
                QueryString.AppendLine(AuditaNetConstants._FolioFactura.TableName + AuditaNetMessages.Dot + AuditaNetConstants._FolioFactura.Name);
                QueryString.AppendLine(AuditaNetConstants._UUIDFactura.TableName + AuditaNetMessages.Dot + AuditaNetConstants._UUIDFactura.Name);
                QueryString.AppendLine(AuditaNetConstants._FechaFacturacion.TableName + AuditaNetMessages.Dot + AuditaNetConstants._FechaFacturacion.Name);
                QueryString.AppendLine(AuditaNetConstants._MonedaDR.TableName + AuditaNetMessages.Dot + AuditaNetConstants._MonedaDR.Name);
                QueryString.AppendLine(AuditaNetConstants._TipoCambioDR.TableName + AuditaNetMessages.Dot + AuditaNetConstants._TipoCambioDR.Name);
                QueryString.AppendLine(AuditaNetConstants._Parcialidad.TableName + AuditaNetMessages.Dot + AuditaNetConstants._Parcialidad.Name);
                QueryString.AppendLine(AuditaNetConstants._ImporteFactura.TableName + AuditaNetMessages.Dot + AuditaNetConstants._ImporteFactura.Name);
                QueryString.AppendLine(AuditaNetConstants._ImportePagado.TableName + AuditaNetMessages.Dot + AuditaNetConstants._ImportePagado.Name);
                QueryString.AppendLine(AuditaNetConstants._SaldoFactura.TableName + AuditaNetMessages.Dot + AuditaNetConstants._SaldoFactura.Name);
                QueryString.AppendLine(AuditaNetConstants._Departamento.TableName + AuditaNetMessages.Dot + AuditaNetConstants._Departamento.Name);
                QueryString.AppendLine(AuditaNetConstants._ReferenciaERP.TableName + AuditaNetMessages.Dot + AuditaNetConstants._ReferenciaERP.Name);
                QueryString.AppendLine(AuditaNetConstants._HasError.TableName + AuditaNetMessages.Dot + AuditaNetConstants._HasError.Name);
                QueryString.AppendLine(AuditaNetConstants._MetododePago.TableName + AuditaNetMessages.Dot + AuditaNetConstants._MetododePago.Name);
                QueryString.AppendLine(AuditaNetConstants._Comentarios.TableName + AuditaNetMessages.Dot + AuditaNetConstants._Comentarios.Name);
                QueryString.AppendLine(AuditaNetFilters.CommentedFromTablaPagoNoExisteTablePagES);
                QueryString.AppendLine(AuditaNetConstants._Identifier.TableName + AuditaNetMessages.Dot + AuditaNetConstants._Identifier.Name);
                QueryString.AppendLine(AuditaNetFilters.CommentedFrom_ERPPagosERPTablePagoConcil);
                QueryString.AppendLine(AuditaNetConstants._Identifier.TableName + AuditaNetMessages.Dot + AuditaNetConstants._Identifier.Name);
                QueryString.AppendLine(AuditaNetFilters.CommentedFrom_ERPPagosERPTableScheduler);
                QueryString.AppendLine(AuditaNetConstants._Identifier.TableName + AuditaNetMessages.Dot + AuditaNetConstants._Identifier.Name);
                QueryString.AppendLine(AuditaNetFilters.CommentedWhere_ERPPagosERPTablePagoConcil);

                DataTable tablaPagosPendientes = SqlHelper.ExecuteDatatable(QueryString.ToString(), ConnectionString);

                returnValue = tablaPagosPendientes;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(AuditaNetMessages.DAL_ExceptionGetAging, ex.Message));
            }

            return returnValue;
        }

        #region Ficha tecnica

        /// <summary>
        /// Points the whole process at one project's databases. It takes the project's settings
        /// from the local system store or, when they are absent there, from the license web
        /// service, writes them into the global CONFIG, rebuilds the three connection strings, and
        /// checks that the system database answers. Later calls that read CONFIG, and new instances
        /// of this class, use the result.
        /// </summary>
        public void VerifySelectProject(string ProjectId)
        {
            // A non-numeric ProjectId throws here, before any lookup, and is not wrapped.
            LORVAVEX.MINETRA.CoreFoundation.CHK_NET.EntityObjects.CLS_ProjectInfo prjInfo = new LORVAVEX.MINETRA.CoreFoundation.Chk_Net.BusinessLayer.CLS_Project().GetProjectFromSys(Convert.ToInt32(ProjectId));
            LORVAVEX.MINETRA.CoreFoundation.MinetraLicenseService.CLS_ProjectInfo prjOnline = null;

            if (prjInfo == null)
            {
                LORVAVEX.MINETRA.CoreFoundation.MinetraLicenseService.Service webservice = new LORVAVEX.MINETRA.CoreFoundation.MinetraLicenseService.Service();

                try
                {
                    // The SOAP header's user name and password come from AuditaNetMessages.SIGR
                    // and SIGRLetter, each passed through AES256_Decrypt and then Encrypt.
                    webservice.AuthSoapHdValue = new LORVAVEX.MINETRA.CoreFoundation.MinetraLicenseService.AuthSoapHd();
                    webservice.AuthSoapHdValue.UserName = CLS_Encryption.Encrypt(CLS_Encryption.AES256_Decrypt(AuditaNetMessages.SIGR));
                    webservice.AuthSoapHdValue.Password = CLS_Encryption.Encrypt(CLS_Encryption.AES256_Decrypt(AuditaNetMessages.SIGRLetter));

                    prjOnline = webservice.GetProject(Convert.ToInt32(ProjectId));

                    // A project the service does not return raises NoGetProject; the finally block
                    // still disposes the service.
                    if (prjOnline == null)
                    {
                        throw new Exception(string.Format(AuditaNetMessages.NoGetProject, ProjectId));
                    }

                    // Online projects are copied into the local info shape with IdSerial 0 and an
                    // empty LicenseSerial, and these values flow into CONFIG.LicenseCode and
                    // LicenseSerial below.
                    prjInfo = new LORVAVEX.MINETRA.CoreFoundation.CHK_NET.EntityObjects.CLS_ProjectInfo()
                    {
                        EstuderDatabase = prjOnline.EstuderDatabsase,
                        PasswordDatabase = prjOnline.PasswordDatabase,
                        EbookDatabase = prjOnline.EbookDatabase,
                        PasswordPassword = prjOnline.PasswordPassword,
                        ConfigurationName = prjOnline.ConfigurationName,
                        PasswordServer = prjOnline.PasswordServer,
                        PasswordUser = prjOnline.PasswordUser,
                        IdSerial = 0,
                        Id = prjOnline.Id,
                        LicenseObjectId = prjOnline.LicenseObjectId,
                        LicenseSerial = string.Empty
                    };
                }
                finally
                {
                    webservice.Dispose();
                }
            }

            // The CONFIG fields are filled from the project info as named: Server from
            // PasswordServer, Username from PasswordUser, Password from PasswordPassword, and the
            // three database names from their matching properties.
            LORVAVEX.PROCNASA.GLOBAL.CONFIG.DbEstuder = prjInfo.EstuderDatabase;
            LORVAVEX.PROCNASA.GLOBAL.CONFIG.DbPass = prjInfo.PasswordDatabase;
            LORVAVEX.PROCNASA.GLOBAL.CONFIG.DbSystem = prjInfo.EbookDatabase;
            LORVAVEX.PROCNASA.GLOBAL.CONFIG.Password = prjInfo.PasswordPassword;
            LORVAVEX.PROCNASA.GLOBAL.CONFIG.ProjectName = prjInfo.ConfigurationName;
            LORVAVEX.PROCNASA.GLOBAL.CONFIG.Server = prjInfo.PasswordServer;
            LORVAVEX.PROCNASA.GLOBAL.CONFIG.Username = prjInfo.PasswordUser;

            LORVAVEX.PROCNASA.GLOBAL.CONFIG.LicenseCode = prjInfo.IdSerial.ToString();
            LORVAVEX.PROCNASA.GLOBAL.CONFIG.ProjectCode = prjInfo.Id.ToString();
            LORVAVEX.PROCNASA.GLOBAL.CONFIG.LicenseObjectId = prjInfo.LicenseObjectId;
            LORVAVEX.PROCNASA.GLOBAL.CONFIG.LicenseSerial = prjInfo.LicenseSerial;

            // A non-empty user name selects ConnectionWithUser, filled with server, user, password
            // and database in that order; otherwise ConnectionWithoutUser receives the database
            // and then the server. The three strings differ only in their database: DbSystem,
            // DbPass or DbEstuder.
            if (!string.IsNullOrEmpty(LORVAVEX.PROCNASA.GLOBAL.CONFIG.Username))
            {
                LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString = string.Format(AuditaNetFormats.ConnectionWithUser,
                    LORVAVEX.PROCNASA.GLOBAL.CONFIG.Server.ToString().Trim(),
                    LORVAVEX.PROCNASA.GLOBAL.CONFIG.Username.ToString().Trim(),
                    LORVAVEX.PROCNASA.GLOBAL.CONFIG.Password.ToString().Trim(),
                    LORVAVEX.PROCNASA.GLOBAL.CONFIG.DbSystem.ToString().Trim());

                LORVAVEX.PROCNASA.GLOBAL.CONFIG.PassConnectionString = string.Format(AuditaNetFormats.ConnectionWithUser,
                    LORVAVEX.PROCNASA.GLOBAL.CONFIG.Server.ToString().Trim(),
                    LORVAVEX.PROCNASA.GLOBAL.CONFIG.Username.ToString().Trim(),
                    LORVAVEX.PROCNASA.GLOBAL.CONFIG.Password.ToString().Trim(),
                    LORVAVEX.PROCNASA.GLOBAL.CONFIG.DbPass.ToString().Trim());

                LORVAVEX.PROCNASA.GLOBAL.CONFIG.EstuderConnectionString = string.Format(AuditaNetFormats.ConnectionWithUser,
                    LORVAVEX.PROCNASA.GLOBAL.CONFIG.Server.ToString().Trim(),
                    LORVAVEX.PROCNASA.GLOBAL.CONFIG.Username.ToString().Trim(),
                    LORVAVEX.PROCNASA.GLOBAL.CONFIG.Password.ToString().Trim(),
                    LORVAVEX.PROCNASA.GLOBAL.CONFIG.DbEstuder.ToString().Trim());
            }
            else
            {
                LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString = string.Format(AuditaNetMessages.ConnectionWithoutUser,
                    LORVAVEX.PROCNASA.GLOBAL.CONFIG.DbSystem.ToString().Trim(),
                    LORVAVEX.PROCNASA.GLOBAL.CONFIG.Server.ToString().Trim());

                LORVAVEX.PROCNASA.GLOBAL.CONFIG.PassConnectionString = string.Format(AuditaNetMessages.ConnectionWithoutUser,
                    LORVAVEX.PROCNASA.GLOBAL.CONFIG.DbPass.ToString().Trim(),
                    LORVAVEX.PROCNASA.GLOBAL.CONFIG.Server.ToString().Trim());

                LORVAVEX.PROCNASA.GLOBAL.CONFIG.EstuderConnectionString = string.Format(AuditaNetMessages.ConnectionWithoutUser,
                    LORVAVEX.PROCNASA.GLOBAL.CONFIG.DbEstuder.ToString().Trim(),
                    LORVAVEX.PROCNASA.GLOBAL.CONFIG.Server.ToString().Trim());
            }

            // The CONN_STRING settings are copied from the strings just built: SIST from the
            // Estuder string, PASS from the Pass string, and BOOK from the system string.
            LORVAVEX.PROCNASA.GLOBAL.CONFIG.CONN_STRING_SIST = LORVAVEX.PROCNASA.GLOBAL.CONFIG.EstuderConnectionString;
            LORVAVEX.PROCNASA.GLOBAL.CONFIG.CONN_STRING_PASS = LORVAVEX.PROCNASA.GLOBAL.CONFIG.PassConnectionString;
            LORVAVEX.PROCNASA.GLOBAL.CONFIG.CONN_STRING_BOOK = LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString;
            // CLAVE_SISTEMA takes the ProgramName resource.
            LORVAVEX.PROCNASA.GLOBAL.CONFIG.CLAVE_SISTEMA = Properties.Resources.ProgramName;

            // All the global settings have already been changed when this check runs, so a failed
            // check leaves CONFIG pointing at the project that could not be reached.
            if (!SqlHelper.VerifyDatabaseConnection(LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString))
            {
                throw new Exception(string.Format(AuditaNetMessages.NoDatabaseFind, ProjectId));
            }
        }
        #endregion

        #endregion
    }
}
