/*
 * Loads CFDI XML for a list of comprobantes, deserializes each one into a Comprobante, and turns
 * the traslados and retenciones of its concepts into rows of the tax table that CLS_MAESTRA
 * resolves for the "Comprobante" book. Each concept is first matched to a detail row that is
 * already stored. There are two write paths. In the first, rows are built in a schema DataTable,
 * numbered from a folio and bulk copied in batches. In the second, T-SQL text is collected in
 * StringBuilders and run inside a transaction wrapper; this path can also reset and re-add the
 * Traslados and Retenciones totals of each Comprobante. The query methods return the
 * QIdComprobante, UID and XML columns that the save methods read, and ConnectionString and
 * CallBack must be set before a save starts, because every query and every progress, error and end
 * event goes through them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Xml;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_3;
using LORVAVEX.PROCNASA.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.PROCNASA;
using GLOBAL = LORVAVEX.PROCNASA.GLOBAL;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.PROCNASA.BackgroundTask;
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer
{
    /// <summary>
    /// Data access for the tax rows of the "Comprobante" book. One instance carries the
    /// ConnectionString and CallBack that all of its save and query methods use, so set both on the
    /// instance before a run and do not share an instance between runs that need different values.
    /// </summary>
    public class CLS_ImpuestoProductoDAL : CLS_ImpuestoProducto_DAL
    {
        /// <summary>
        /// Formato de las fechas que se escriben en las tablas de carga masiva
        /// </summary>
        public const string CnvDBDateFmt = "yyyy-MM-dd HH:mm:ss";

        #region Private Member Variable

        /// <summary>
        /// Used only by the constructor to resolve pHeaderTbName. The save methods declare their
        /// own local mDal with ConnectionString assigned, and that local hides this field inside
        /// them.
        /// </summary>
        CLS_MAESTRA mDal = null;
        /// <summary>
        /// Header table name resolved once in the constructor. bal.GetTableSchema receives it to
        /// produce the empty DataTable whose columns the built rows fill. The bulk-copy destination
        /// is resolved again on each call as tName.
        /// </summary>
        string pHeaderTbName;
        /// <summary>
        /// Backing store for ConnectionString. It stays null unless the constructor finds a system
        /// connection string or a caller assigns one.
        /// </summary>
        string pConnectionString;
        /// <summary>
        /// Progress sink for the long-running save methods. Each of them fires "Action" through it
        /// as its first step, reads CancellationPending in its catch block and fires "Terminated"
        /// in its finally block. If it is left null, the first FireEvent throws, the catch block
        /// throws again on CancellationPending, and the exception leaves the method.
        /// </summary>
        public CLS_BackgroundCallBack CallBack;
        #endregion
        #region Constructor
        /// <summary>
        /// The constructor does no database work of its own beyond what
        /// CLS_MAESTRA.GetHeaderTableName does. Callers that run without GLOBAL configuration must
        /// assign ConnectionString afterwards.
        /// </summary>
        public CLS_ImpuestoProductoDAL()
        {
            // Both checks must pass before the global connection string is copied. With no current
            // config, or with an empty system connection string, ConnectionString keeps its null
            // default.
            if ((GLOBAL.CONFIG.Current != null) && (!String.IsNullOrEmpty(GLOBAL.CONFIG.SystemConnectionString)))
            {
                ConnectionString = GLOBAL.CONFIG.SystemConnectionString;
            }
            mDal = new CLS_MAESTRA();
            // The overridden BookName is read here, so pHeaderTbName is always the header table
            // that CLS_MAESTRA reports for "Comprobante".
            pHeaderTbName = mDal.GetHeaderTableName(BookName);
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// The value "Comprobante" serves several purposes. It is the book name given to the
        /// CLS_MAESTRA and CLS_gMaestraSAT lookups, and the prefix of the "Comprobante_ID" column
        /// filled in built rows. It is also the literal table name inside the DELETE of
        /// GuardaImpuestosDeLosProductosMismoDetalle and the INSERT text of
        /// SaveOnBatch(StringBuilder).
        /// </summary>
        public override string BookName
        {
            get { return "Comprobante"; }
        }
        /// <summary>
        /// Every SqlHelper call, every SqlBulkCopy connection and every local CLS_MAESTRA in this
        /// class takes its connection from this property at the moment of the call.
        /// </summary>
        public string ConnectionString
        {
            get { return pConnectionString; }
            set { pConnectionString = value; }
        }
        #endregion
        #region Datos

        /// <summary>
        /// Recibe el datatable que llena los datos principales con 1 fila por factura.
        /// Buffer es el maximo de registros en el Datatable de detalles antes de mandarlos
        /// a guardar este debe de ser menor a el limite de toque de ado net
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="buffer"></param>
        public void GuardaImpuestosDeLosProductos(System.Data.DataTable dt, int buffer)
        {
            // The method walks the input rows in order. For each row it fetches the stored XML,
            // finds the detail row of each taxed concept and appends one schema row per traslado
            // or retención not already stored for that detail. Every buffer parsed documents it
            // bulk copies the collected rows. Events arrive in this order: "Action", then "DtRow"
            // and "Position" per parsed row, "Working" before each flush, then "Finish" if nothing
            // threw, "Error" or "Canceled" if something did, and finally "Terminated".
            try
            {
                CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "Action" });
                // A fresh CLS_MAESTRA gets the current ConnectionString, unlike the field created
                // in the constructor, so table names are resolved against the database this run
                // writes to.
                CLS_MAESTRA mDal = new CLS_MAESTRA();
                mDal.ConnectionString = ConnectionString;
                // tName is the bulk-copy destination passed to SaveOnBatch(DataTable, string) on
                // every flush.
                string tName = mDal.GetHeaderTableName(BookName);
                // A null table, an empty table, or one lacking an "XML" column does no work, but
                // "Finish" and "Terminated" are still fired. The XML column only has to exist; its
                // content is never read, because the XML is fetched again by UID.
                if (dt != null)
                {
                    //Si el datatable trae algún registro y trae el XML seguimos adelante.
                    if (dt.Rows.Count > 0 && dt.Columns.Contains("XML"))
                    {
                        #region Datos a usar
                        // conteo starts at 1 and is reset to 0 and then incremented after a flush.
                        // Trace with buffer 3: parsed rows 1, 2 and 3 give conteo 1, 2 and 3, and
                        // the flush happens on the third; the next flush comes on the sixth.
                        // Batches therefore hold buffer parsed documents, plus whatever arrives
                        // with the last input row.
                        int conteo = 1;
                        // registros counts the rows added to preDt since the last flush. It
                        // doubles as the offset added to actualFolio to give each new row its ID.
                        int registros = 0;
                        string headerName = mDal.GetHeaderTableName("Comprobante");
                        string detailtName = mDal.GetDetailTableName("Comprobante");
                        // bal supplies the empty schema table, dal reads and advances the folio
                        // for this book, and book.Id is written into every built row's
                        // Comprobante_ID column.
                        CLS_gMaestraSAT_BAL bal = new CLS_gMaestraSAT_BAL();
                        CLS_gMaestraSAT_DAL dal = new CLS_gMaestraSAT_DAL();
                        CLS_BookInfo book = new CLS_Book().GetBook(BookName);
                        // preDt collects the new tax rows until a flush. Its columns come from the
                        // header table's schema, and SaveOnBatch(DataTable, string) copies them by
                        // position.
                        DataTable preDt = bal.GetTableSchema(BookName, pHeaderTbName);
                        // actualFolio is the starting ID for the rows of the current batch. For
                        // example, with a folio of 100, the first three rows built get IDs 100,
                        // 101 and 102.
                        int actualFolio = dal.GetFolioOnly(BookName);
                        #endregion
                        #region Ciclo con filas DE DOCUMENTOS
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            DataRow dr = dt.Rows[i];
                            // The input row must have UID and QIdComprobante columns. A missing
                            // column, or a DBNull QIdComprobante that Convert.ToInt32 cannot
                            // convert, throws and ends the whole run through the outer catch.
                            string strUID = dr["UID"].ToString().Trim();
                            // La nueva variable ahora en lugar de Módulo lleva el Q_IDCOMPROBANTE
                            int qIdComprobante = Convert.ToInt32(dr["QIdComprobante"]);
                            #region XML Parsing
                            // The XML is read from XMLCFDI in Comprobante_Detalle by UID, with
                            // quotes in the UID doubled by EscapeSql. ExecuteScalar returns the
                            // first column of the first row, and the null-conditional ToString
                            // yields null when nothing is found.
                            var resultado = SqlHelper.ExecuteScalar(
                                    String.Format("SELECT {0} FROM {1} WHERE {2} = '{3}' ",
                                                  // The XML column name
                                                  "XMLCFDI",
                                                  // Table name
                                                  "Comprobante_Detalle",
                                                  // where clause
                                                  "UID", EscapeSql(strUID))
                                                  , ConnectionString)?.ToString();

                            // When no XML is found the row is skipped entirely. No "DtRow" or
                            // "Position" event fires, and conteo does not advance for it.
                            string xml = string.Empty;
                            if (resultado !=  null)
                            {
                                xml = resultado.ToString().Trim();
                            }

                            // buscamos los productos por algún método
                            // los recorremos y realizamos el insert a la tabla new impuesto_detalle_producto
                            // utilizando el id del documento para comparar con el id_del concepto de la consulta
                            if (!string.IsNullOrEmpty(xml))
                            {
                                // When Deserialize returns null the row is skipped in the same way
                                // as a row without XML.
                                Comprobante document = Comprobante.Deserialize(xml);
                                if (document != null)
                                {
                                    // A document with no concepts never reaches the flush check or
                                    // the conteo increment below. Rows collected from earlier
                                    // documents then wait for a later flush or for the final one
                                    // after the loop.
                                    if (document.Conceptos != null && document.Conceptos.Count > 0)
                                    {
                                        foreach (var concp in document.Conceptos)
                                        {
                                            // The outer test requires an Impuestos node with at
                                            // least one of its lists present. The inner test then
                                            // requires at least one of those lists to be
                                            // non-empty, so a concept with only empty lists costs
                                            // no query.
                                            if ((concp.Impuestos != null) &&
                                                ((concp.Impuestos.Traslados != null) ||
                                                 (concp.Impuestos.Retenciones != null)))
                                            {
                                                if ((concp.Impuestos.Traslados != null && concp.Impuestos.Traslados.Count > 0) ||
                                                    (concp.Impuestos.Retenciones != null && concp.Impuestos.Retenciones.Count > 0))
                                                {
                                                    // The detail row is found by comprobante,
                                                    // NoIdentificacion, description, quantity and amount
                                                    // together, with text values escaped by EscapeSql.
                                                    // Concepts that repeat all five values match the
                                                    // same detail rows, and TOP 1 without ORDER BY does
                                                    // not fix which one of them is returned.
                                                    string query = string.Format(
                                                        "SELECT TOP 1 d.ID FROM {0} d INNER JOIN {1} h ON d.{2} = h.{2} WHERE d.{2} = {3} AND d.{4} = '{5}' AND d.{6} = '{7}' AND d.{8} = '{9}' AND d.{10} = '{11}' ",
                                                        // tablas de detalle y encabezado
                                                        detailtName, headerName,
                                                        // como hay varios documentos con el mismo Folio buscamos el folio pero de factura
                                                        "Q_IDCOMPROBANTE", qIdComprobante,
                                                        //id del comprobante
                                                        "FIDCOMPROBANTE", EscapeSql(concp.NoIdentificacion),
                                                        "CON_DESCRIP", EscapeSql(concp.Descripcion),
                                                        // Cantidad
                                                        "CON_CANTIDAD", concp.Cantidad,
                                                        // Importe
                                                        "CON_IMPORTE", concp.Importe);

                                                    var a = SqlHelper.ExecuteScalar(query, ConnectionString);
                                                    // idDetalleInsertado stays 0 when no detail row
                                                    // matches, and such a concept is passed over without
                                                    // any message.
                                                    int idDetalleInsertado = 0;
                                                    if (a != null)
                                                    {
                                                        idDetalleInsertado = Convert.ToInt32(a);
                                                    }

                                                    if (idDetalleInsertado > 0)
                                                    {
                                                        // The tax rows already stored for this detail are
                                                        // loaded once per concept. They decide which of its
                                                        // traslados and retenciones still need a row.
                                                        List<CLS_ImpuestoProductoInfo> impuestos = getImpuestos(idDetalleInsertado);
                                                        if (concp.Impuestos.Traslados != null &&
                                                            concp.Impuestos.Traslados.Count > 0)
                                                        {
                                                            foreach (
                                                                var traslado in
                                                                    concp.Impuestos.Traslados)
                                                            {
                                                                // A stored row counts as the same tax when all of
                                                                // these match: the detail ID; the tax code text,
                                                                // compared case-insensitively; the exact TasaOCuota
                                                                // decimal; the type "Traslado"; and the TipoFactor
                                                                // text. A difference in any one of them, such as a
                                                                // rate of 0.16 against 0.08, produces a new row.
                                                                var preIpareDr = impuestos.Find(
                                                                    x =>
                                                                    x.IdDetalle == idDetalleInsertado
                                                                    && string.Compare(x.Impuesto, traslado.Impuesto.ToString(), true) == 0
                                                                    && x.TasaOCuota == traslado.TasaOCuota
                                                                    && string.Compare(x.Tipo, "Traslado", true) == 0
                                                                    && string.Compare(x.TipoFactor, traslado.TipoFactor.ToString(), true) == 0);

                                                                // A new row is built only when no stored match
                                                                // exists. Rows added to preDt earlier in the run are
                                                                // not part of the impuestos list, so they are not
                                                                // consulted here.
                                                                if (preIpareDr == null)
                                                                {
                                                                    DataRow drT = preDt.NewRow();
                                                                    // Every built row takes the book's Id, the capture
                                                                    // time as text in CnvDBDateFmt, and the current
                                                                    // user's Iniciales. ID_Banco, Movimiento and Estatus
                                                                    // are set to 0, 0 and 1 for all of them.
                                                                    drT[BookName + "_ID"] = book.Id;
                                                                    drT["FchaCaptura"] =
                                                                        DateTime.Now.ToString(
                                                                            CLS_ImpuestoProductoDAL
                                                                                .CnvDBDateFmt);
                                                                    drT["Iniciales"] =
                                                                        GLOBAL.gUsuario.Iniciales;
                                                                    drT["ID_Banco"] = 0;
                                                                    drT["Movimiento"] = 0;
                                                                    drT["Estatus"] = 1;
                                                                    // The ID is the folio base plus the position in the
                                                                    // current batch. With actualFolio 100 and registros
                                                                    // 2, this row gets 102.
                                                                    drT["ID"] = (actualFolio + registros);
                                                                    drT["Impuesto_Base"] = traslado.Base;
                                                                    drT["IDDetalle"] = idDetalleInsertado;
                                                                    drT["Impuesto_Importe"] =
                                                                        traslado.Importe;
                                                                    drT["Impuesto"] =
                                                                        traslado.Impuesto.ToString();
                                                                    drT["Impuesto_TasaOCuota"] =
                                                                        traslado.TasaOCuota;
                                                                    drT["Impuesto_Tipo"] = "Traslado";
                                                                    drT["Impuesto_TipoFactor"] =
                                                                        traslado.TipoFactor.ToString();
                                                                    // registros is incremented right after the row is
                                                                    // added, so the next row's ID is one higher. After a
                                                                    // flush the count resets, and the next IDs continue
                                                                    // from the refreshed folio.
                                                                    preDt.Rows.Add(drT);
                                                                    registros += 1;
                                                                }
                                                                else
                                                                {
                                                                    preIpareDr.Importe += traslado.Importe;
                                                                }
                                                            }
                                                        }
                                                        // Retenciones take the same path as traslados,
                                                        // except that the type is stored as "Retencion". A
                                                        // traslado and a retención of the same tax and rate
                                                        // therefore never match each other.
                                                        if (concp.Impuestos.Retenciones != null &&
                                                            concp.Impuestos.Retenciones.Count > 0)
                                                        {
                                                            foreach (
                                                                var retenciones in
                                                                    concp.Impuestos.Retenciones)
                                                            {
                                                                var preIpareDr = impuestos.Find(
                                                                    x =>
                                                                    x.IdDetalle == idDetalleInsertado
                                                                    && string.Compare(x.Impuesto, retenciones.Impuesto.ToString(), true) == 0
                                                                    && x.TasaOCuota == retenciones.TasaOCuota
                                                                    && string.Compare(x.Tipo, "Retencion", true) == 0
                                                                    && string.Compare(x.TipoFactor, retenciones.TipoFactor.ToString(), true) == 0);
                                                                if (preIpareDr == null)
                                                                {
                                                                    DataRow drT = preDt.NewRow();
                                                                    drT[BookName + "_ID"] = book.Id;
                                                                    drT["FchaCaptura"] =
                                                                        DateTime.Now.ToString(
                                                                            CLS_ImpuestoProductoDAL
                                                                                .CnvDBDateFmt);
                                                                    drT["Iniciales"] =
                                                                        GLOBAL.gUsuario.Iniciales;
                                                                    drT["ID_Banco"] = 0;
                                                                    drT["Movimiento"] = 0;
                                                                    drT["Estatus"] = 1;
                                                                    drT["ID"] = (actualFolio + registros);
                                                                    drT["Impuesto_Base"] =
                                                                        retenciones.Base;
                                                                    drT["IDDetalle"] = idDetalleInsertado;
                                                                    drT["Impuesto_Importe"] =
                                                                        retenciones.Importe;
                                                                    drT["Impuesto"] =
                                                                        retenciones.Impuesto.ToString();
                                                                    drT["Impuesto_TasaOCuota"] =
                                                                        retenciones.TasaOCuota;
                                                                    drT["Impuesto_Tipo"] = "Retencion";
                                                                    drT["Impuesto_TipoFactor"] =
                                                                        retenciones.TipoFactor.ToString();
                                                                    preDt.Rows.Add(drT);
                                                                    registros += 1;
                                                                }
                                                                else
                                                                {
                                                                    preIpareDr.Importe += retenciones.Importe;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // Vemos si ya es la hora de guardar
                                        if (conteo == buffer || i == dt.Rows.Count - 1)
                                        {
                                            // Before copying, the number of rows in this batch is
                                            // passed to dal.GetFolio. The folio is then read again
                                            // with GetFolioOnly so that the next batch's IDs start
                                            // from the value it returns. The rows in preDt already
                                            // carry IDs computed from the old base.
                                            actualFolio = registros;
                                            dal.GetFolio(BookName, actualFolio);
                                            actualFolio = dal.GetFolioOnly(BookName);
                                            // "Working" carries its text in MssgGral and MssgDet
                                            // here, while the T-SQL path sends StrValue instead.
                                            CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "Working", MssgGral = "Guardando datos de Impuestos detalle de producto", MssgDet = string.Format("Guardando la info en BD ") });
                                            // Each flush commits in its own transaction. If a
                                            // later batch or row fails, batches already flushed
                                            // stay in the database.
                                            SaveOnBatch(preDt, tName);
                                            // preDt is replaced with a new empty schema table
                                            // rather than reused. That matters because SaveOnBatch
                                            // only clears the table when the copy succeeds.
                                            preDt = bal.GetTableSchema(BookName, pHeaderTbName);
                                            registros = 0;
                                            conteo = 0;
                                        }
                                    }
                                    // After a flush, conteo goes from 0 to 1 here, which is why
                                    // each later batch again holds buffer documents.
                                    conteo += 1;
                                    // "DtRow" hands the processed input row to the listener, and
                                    // "Position" reports its index in dt.
                                    CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "DtRow", BoolValue = true, Obj = dr });
                                    CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "Position", IntValue = i });
                                }
                            }

                            #endregion
                        }
                        // This catches rows left over when the last input row had no XML, failed
                        // to parse or had no concepts, so none of the three flush conditions ran.
                        // The folio is advanced by the leftover count, but it is not read back
                        // because no more IDs are needed.
                        if (preDt.Rows.Count > 0)
                        {
                            actualFolio = registros;
                            dal.GetFolio(BookName, actualFolio);
                            SaveOnBatch(preDt, tName);
                        }
                        #endregion
                    }
                }


                // "Finish" is reached only when no exception was thrown, including when nothing
                // was processed.
                CallBack.FireEvent(new CLS_BackgroundResponseInfo
                {
                    StepCustom = "Finish",
                });
            }
            catch (Exception ex)
            {
                // Any exception, such as a failed query, parse, folio call or bulk copy, ends the
                // whole run here. ex.Message is written through CLS_FileAccess.WriteTextFile under
                // this fixed file name.
                CLS_FileAccess.WriteTextFile("CLS_NEW_CAPTURA_MASIVA.ERROR", ex.Message);
                // The loops never poll CancellationPending. It only decides whether a caught
                // exception is reported as "Canceled" or as "Error".
                if (CallBack.CancellationPending)
                {
                    CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "Canceled" });
                }
                else
                {
                    CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "Error", StrValue = string.Format("Hubo un error: {0}", ex.Message) });
                }
            }
            finally
            {
                // "Terminated" is fired in every outcome, after "Finish", "Error" or "Canceled".
                CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "Terminated" });
            }
        }

        /// <summary>
        /// Returns the stored tax rows of one detail, read from the header table for "Comprobante".
        /// Each row becomes a CLS_ImpuestoProductoInfo built from the ID, IDDetalle, importe, tax,
        /// rate, type and factor columns.
        /// </summary>
        public List<CLS_ImpuestoProductoInfo> getImpuestos(int idDet)
        {
            List<CLS_ImpuestoProductoInfo> TList = new List<CLS_ImpuestoProductoInfo>();
            try
            {
                // The table name is resolved with the current ConnectionString, which keeps it
                // consistent with the query that follows.
                string headerName = new CLS_MAESTRA { ConnectionString = ConnectionString }.GetHeaderTableName(BookName);
                // Only IDDetalle filters the rows, and ORDER BY ID keeps the list in insertion
                // order of the IDs. Because idDet is an int, formatting it into the text yields
                // only digits.
                DataTable dt = SqlHelper.ExecuteDatatable(string.Format("SELECT * FROM {0} WHERE {2} = {3} ORDER BY {1}", headerName, "ID", "IDDetalle", idDet), ConnectionString);
                // The result is an empty list, never null, when the detail has no stored taxes or
                // the query returns no table.
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        CLS_ImpuestoProductoInfo TInfo = new CLS_ImpuestoProductoInfo
                        {
                            Id = Convert.ToInt32(row["ID"]),
                            IdDetalle = Convert.ToInt32(row["IDDetalle"]),
                            Importe = Convert.ToDecimal(row["Impuesto_Importe"]),
                            Impuesto = row["Impuesto"].ToString(),
                            TasaOCuota = Convert.ToDecimal(row["Impuesto_TasaOCuota"]),
                            Tipo = row["Impuesto_Tipo"].ToString(),
                            TipoFactor = row["Impuesto_TipoFactor"].ToString()
                        };
                        TList.Add(TInfo);
                    }
                    return TList;
                }
                else
                {
                    return TList;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a DBNull in a converted column, is rethrown as a new
                // Exception that keeps only the original message.
                throw new Exception(String.Format("Ocurrió un error al obtener los impuestos: {0}",ex.Message));
            }

        }
        /// <summary>
        /// Recibe el datatable que llena los datos principales con 1 fila por factura.
        /// Buffer es el maximo de registros en el Datatable de detalles antes de mandarlos
        /// a guardar este debe de ser menor a el limite de toque de ado net
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="buffer"></param>
        public void GuardaImpuestosDeLosProductosMismoDetalle(System.Data.DataTable dt, int buffer)
        {
            // This variant does not use the bulk copy. For each document it loads the detail rows
            // for the document's NumDocto and pairs taxed concepts with those rows in order. It
            // then writes delete-and-insert T-SQL for each merged tax into a StringBuilder that is
            // run through SaveOnBatch(StringBuilder) every buffer documents. Events follow the
            // same sequence as in GuardaImpuestosDeLosProductos.
            try
            {
                CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "Action" });
                // The local CLS_MAESTRA gets this run's connection string before resolving tName,
                // which is the table the generated DELETE and INSERT statements name.
                CLS_MAESTRA mDal = new CLS_MAESTRA();
                mDal.ConnectionString = ConnectionString;
                string tName = mDal.GetHeaderTableName(BookName);
                if (dt != null)
                {
                    //Si el datatable trae algún registro y trae el XML seguimos adelante.
                    if (dt.Rows.Count > 0 && dt.Columns.Contains("XML"))
                    {
                        #region Datos a usar
                        // conteo starts at 0 and the flush fires when it equals buffer - 1. Trace
                        // with buffer 3: parsed rows 1 and 2 take the else branch and leave conteo
                        // at 2, and row 3 flushes. With buffer 1 every parsed row flushes.
                        int conteo = 0;
                        // concatena accumulates statements across documents until a flush hands it
                        // to SaveOnBatch and replaces it.
                        StringBuilder concatena = new StringBuilder();
                        string headerName = mDal.GetHeaderTableName("Comprobante");
                        // One CLS_Book_Document for the "Comprobante" book is built once and
                        // repointed per document with SetNumDocto.
                        CLS_Book_Document dcm = new CLS_Book_Document(new CLS_Book().GetBook("Comprobante"));
                        #endregion
                        #region Ciclo con filas DE DOCUMENTOS
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            DataRow dr = dt.Rows[i];
                            string strUID = dr["UID"].ToString().Trim();
                            // La nueva variable ahora en lugar de Módulo lleva el Q_IDCOMPROBANTE
                            int qIdComprobante = Convert.ToInt32(dr["QIdComprobante"]);
                            #region XML Parsing
                            // XML lookup by UID works the same way as in
                            // GuardaImpuestosDeLosProductos. A row with no XML, or XML that does
                            // not deserialize, gets no events and does not count toward the batch.
                            var resultado = SqlHelper.ExecuteScalar(
                                    String.Format("SELECT {0} FROM {1} WHERE {2} = '{3}' ",
                                                  // The XML column name
                                                  "XMLCFDI",
                                                  // Table name
                                                  "Comprobante_Detalle",
                                                  // where clause
                                                  "UID", EscapeSql(strUID))
                                                  , ConnectionString)?.ToString();

                            string xml = string.Empty;
                            if (resultado != null)
                            {
                                xml = resultado.ToString().Trim();
                            }

                            // buscamos los productos por algún método
                            // los recorremos y realizamos el insert a la tabla new impuesto_detalle_producto
                            // utilizando el id del documento para comparar con el id_del concepto de la consulta
                            if (!string.IsNullOrEmpty(xml))
                            {
                                Comprobante document = Comprobante.Deserialize(xml);
                                if (document != null)
                                {
                                    // Convert.ToInt32 on a null scalar gives 0, so a missing
                                    // header row yields NumDocto 0 instead of an exception. A
                                    // DBNull value still throws.
                                    int obtenNumDocto =
                                        Convert.ToInt32(
                                            SqlHelper.ExecuteScalar(
                                                string.Format("SELECT NumDocto FROM {0} WHERE Q_IDComprobante = {1}",
                                                              headerName, qIdComprobante), ConnectionString));
                                    // SetNumDocto runs before dtDet is read, and dtDet is what the
                                    // concept matching below walks.
                                    dcm.SetNumDocto(obtenNumDocto);

                                    if (document.Conceptos != null && document.Conceptos.Count > 0)
                                    {
                                        // index is a cursor into dcm.dtDet.Rows that starts at 0
                                        // for each document. It moves only when a taxed concept is
                                        // examined; untaxed concepts leave it where it is.
                                        int index = 0;
                                        foreach (var concp in document.Conceptos)
                                        {
                                            if ((concp.Impuestos != null) &&
                                                ((concp.Impuestos.Traslados != null) ||
                                                 (concp.Impuestos.Retenciones != null)))
                                            {
                                                if ((concp.Impuestos.Traslados != null && concp.Impuestos.Traslados.Count > 0) ||
                                                    (concp.Impuestos.Retenciones != null && concp.Impuestos.Retenciones.Count > 0))
                                                {
                                                    // The concept's NoIdentificacion must equal Articulo
                                                    // at the cursor, compared case-insensitively. On a
                                                    // mismatch the cursor advances and the concept is
                                                    // dropped rather than tried against the next row.
                                                    // Example: Articulo rows X, Y and one taxed concept
                                                    // Y compare X to Y, move to index 1 and write
                                                    // nothing. If taxed concepts outnumber the dtDet
                                                    // rows, Rows[index] throws and the outer catch ends
                                                    // the run.
                                                    if (string.Compare(concp.NoIdentificacion, dcm.dtDet.Rows[index]["Articulo"].ToString().Trim(), true) != 0)
                                                    {
                                                        index++;
                                                    }
                                                    else
                                                    {
                                                        int idDetail = 0;
                                                        // The detail ID comes from the "Id" column at the
                                                        // cursor. The DELETE that follows runs immediately
                                                        // as its own command, on the table named by
                                                        // BookName, before any batch text exists for this
                                                        // concept.
                                                        idDetail = Convert.ToInt32(dcm.dtDet.Rows[index]["Id"]);
                                                        // Si por alguna extraña razón existe un movimiento previo sobre este impuesto lo eliminamos
                                                        SqlHelper.ExecuteNonQuery(string.Format("DELETE FROM {0} WHERE IDDetalle = {1}", BookName, idDetail), ConnectionString);

                                                        // preInfo merges the taxes of one concept. Entries
                                                        // with the same tax, rate, type and factor become
                                                        // one entry whose Importe is the sum. Example:
                                                        // traslados with importes 10 and 5 at the same rate
                                                        // give one entry with Importe 15 and the Base of the
                                                        // first.
                                                        List<CLS_ImpuestoProductoInfo> preInfo = new List<CLS_ImpuestoProductoInfo>();
                                                        if (concp.Impuestos.Traslados != null && concp.Impuestos.Traslados.Count > 0)
                                                        {
                                                            foreach (var traslado in concp.Impuestos.Traslados)
                                                            {
                                                                var preIpareDr = preInfo.Find(
                                                                    x =>
                                                                    x.IdDetalle == idDetail
                                                                    && string.Compare(x.Impuesto, traslado.Impuesto.ToString(), true) == 0
                                                                    && x.TasaOCuota == traslado.TasaOCuota
                                                                    && string.Compare(x.Tipo, "Traslado", true) == 0
                                                                    && string.Compare(x.TipoFactor, traslado.TipoFactor.ToString(), true) == 0);
                                                                if (preIpareDr == null)
                                                                {
                                                                    preInfo.Add(new CLS_ImpuestoProductoInfo
                                                                        {
                                                                            Base = traslado.Base,
                                                                            IdDetalle = idDetail,
                                                                            Importe = traslado.Importe,
                                                                            Impuesto = traslado.Impuesto.ToString(),
                                                                            TasaOCuota = traslado.TasaOCuota,
                                                                            Tipo = "Traslado",
                                                                            TipoFactor =
                                                                                traslado.TipoFactor.ToString()
                                                                        });
                                                                }
                                                                else
                                                                {
                                                                    preIpareDr.Importe += traslado.Importe;
                                                                }
                                                            }
                                                        }
                                                        if (concp.Impuestos.Retenciones != null && concp.Impuestos.Retenciones.Count > 0)
                                                        {
                                                            foreach (var retenciones in concp.Impuestos.Retenciones)
                                                            {
                                                                var preIpareDr = preInfo.Find(
                                                                    x =>
                                                                    x.IdDetalle == idDetail
                                                                    && string.Compare(x.Impuesto, retenciones.Impuesto.ToString(), true) == 0
                                                                    && x.TasaOCuota == retenciones.TasaOCuota
                                                                    && string.Compare(x.Tipo, "Retencion", true) == 0
                                                                    && string.Compare(x.TipoFactor, retenciones.TipoFactor.ToString(), true) == 0);
                                                                if (preIpareDr == null)
                                                                {
                                                                    preInfo.Add(new CLS_ImpuestoProductoInfo
                                                                    {
                                                                        Base = retenciones.Base,
                                                                        IdDetalle = idDetail,
                                                                        Importe = retenciones.Importe,
                                                                        Impuesto = retenciones.Impuesto.ToString(),
                                                                        TasaOCuota = retenciones.TasaOCuota,
                                                                        Tipo = "Retencion",
                                                                        TipoFactor = retenciones.TipoFactor.ToString()
                                                                    });
                                                                }
                                                                else
                                                                {
                                                                    preIpareDr.Importe += retenciones.Importe;
                                                                }
                                                            }
                                                        }
                                                        // Each merged entry appends a DELETE, then an
                                                        // INSERT, then a SAVE TRANSACTION savepoint. These
                                                        // statements need the transaction that
                                                        // SaveOnBatch(StringBuilder) opens around them.
                                                        if (preInfo.Count > 0)
                                                        {
                                                            foreach (var info in preInfo)
                                                            {
                                                                StringBuilder sb = new StringBuilder();
                                                                // The DELETE removes any stored row of this detail
                                                                // with the same type, tax and factor. Text values go
                                                                // through EscapeSql, while the numbers are formatted
                                                                // directly.
                                                                sb.AppendLine(string.Format("Delete From {0} where IDDetalle = {1} and [Tipo] = '{2}' and [Impuesto] = '{3}' and [Impuesto_TipoFactor] = '{4}';", tName, info.IdDetalle, EscapeSql(info.Tipo), EscapeSql(info.Impuesto), EscapeSql(info.TipoFactor)));

                                                                // In T-SQL, IF @@ERROR = 0 governs only the single
                                                                // statement after it. Here that statement is the
                                                                // INSERT, and the later guard governs the savepoint.
                                                                sb.AppendLine("IF @@ERROR = 0");
                                                                sb.AppendLine(string.Format("INSERT INTO {0} ([{2}],[{3}],[{4}],[{5}],[{6}],[{7}],[{8}]) ", tName, "ID", "IDDetalle", "Tipo", "Impuesto", "Impuesto_TipoFactor", "Impuesto_TasaOCuota", "Impuesto_Base", "Impuesto_Importe"));
                                                                sb.AppendLine(string.Format("VALUES ({0},'{1}','{2}','{3}','{4}',{5},{6}) ;", info.IdDetalle, EscapeSql(info.Tipo), EscapeSql(info.Impuesto), EscapeSql(info.TipoFactor), info.TasaOCuota, info.Base, info.Importe));
                                                                sb.AppendLine("IF @@ERROR = 0");
                                                                sb.AppendLine("SAVE TRANSACTION Impuesto; ");
                                                                concatena.AppendLine(sb.ToString());

                                                            }
                                                        }
                                                        // After a matched concept the cursor moves on, so
                                                        // the next taxed concept is compared with the next
                                                        // detail row.
                                                        index++;
                                                    }

                                                }
                                            }
                                        }
                                    }

                                    // At a flush the current document's statements are already in
                                    // concatena, so they go out together with the earlier ones.
                                    // The last input row always forces the flush.
                                    if (conteo == buffer - 1 || i == dt.Rows.Count - 1)
                                    {
                                        CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "Working", StrValue = "Impuestos" });
                                        SaveOnBatch(concatena);
                                        // A new builder replaces the old one, so a flushed
                                        // document's statements are never sent twice.
                                        concatena = new StringBuilder();
                                        conteo = 0;
                                    }
                                    else
                                    {
                                        conteo += 1;
                                        // The else branch adds only an SQL comment line naming the
                                        // comprobante, which has no effect when the batch runs.
                                        concatena.AppendLine(string.Format("-- {0}: Q_IDComprobante = {1}", "Comprobante_Detalle", qIdComprobante));
                                    }
                                    CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "DtRow", BoolValue = true, Obj = dr });
                                    CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "Position", IntValue = i });
                                }
                            }
                            #endregion
                        }
                        // Statements are left here when the last input row had no XML or did not
                        // parse, so the flush check was never reached for it.
                        if (concatena.Length > 0)
                        {
                            SaveOnBatch(concatena);
                        }
                        #endregion
                    }
                }

                CallBack.FireEvent(new CLS_BackgroundResponseInfo
                {
                    StepCustom = "Finish",
                });
            }
            catch (Exception ex)
            {
                // Error handling matches the other save methods. An exception in any document ends
                // the run, and batches already run stay committed.
                CLS_FileAccess.WriteTextFile("CLS_NEW_CAPTURA_MASIVA.ERROR", ex.Message);
                if (CallBack.CancellationPending)
                {
                    CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "Canceled" });
                }
                else
                {
                    CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "Error", StrValue = string.Format("Hubo un error: {0}", ex.Message) });
                }
            }
            finally
            {
                CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "Terminated" });
            }
        }

        public void GuardaImpuestosDeLosProductos(DataTable dt)
        {
            // This variant works without a buffer argument and flushes every 500 input rows. It
            // rebuilds each detail's tax rows from the concepts using T-SQL text. It also rebuilds
            // the Traslados and Retenciones totals on the Comprobante row from the document-level
            // taxes and from the detallista complement. At each flush, six builders run in a fixed
            // order, and each builder runs as its own transaction.
            try
            {
                CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "Action" });
                CLS_MAESTRA mDal = new CLS_MAESTRA();
                mDal.ConnectionString = ConnectionString;
                string tName = mDal.GetHeaderTableName(BookName);
                if (dt != null)
                {
                    //Si el datatable trae algún registro y trae el XML seguimos adelante.
                    if (dt.Rows.Count > 0 && dt.Columns.Contains("XML"))
                    {
                        // The first flush comes when conteo reaches 499, after 500 rows. Because
                        // conteo is reset to 0 and then incremented to 1 at the end of that row,
                        // later flushes come after 499 rows. The last input row always flushes.
                        int bufferMax = 500;
                        int conteo = 0;
                        #region Datos a usar
                        // The builders are sbUpdateMaster for the keyed delete-and-insert of tax
                        // rows, sbUpdateTrasladosP and sbUpdateRetencionesP for the additive total
                        // updates, sbUpdateImpuestosPre for the full per-detail deletes, and
                        // sbLimpiaRetenciones and sbLimpiaTraslados for the zeroing updates.
                        StringBuilder sbUpdateMaster = new StringBuilder();
                        StringBuilder sbUpdateTrasladosP = new StringBuilder();
                        StringBuilder sbUpdateRetencionesP =
                            new StringBuilder();
                        StringBuilder sbUpdateImpuestosPre = new StringBuilder();
                        StringBuilder sbLimpiaRetenciones = new StringBuilder();
                        StringBuilder sbLimpiaTraslados = new StringBuilder();
                        #endregion

                        #region Ciclo con filas DE DOCUMENTOS
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            DataRow dr = dt.Rows[i];
                            string strUID = dr["UID"].ToString().Trim();
                            // La nueva variable ahora en lugar de Módulo lleva el Q_IDCOMPROBANTE
                            int qIdComprobanteAFacturar = Convert.ToInt32(dr["QIdComprobante"]);
                            #region XML Parsing
                            // The XML is again fetched by UID. Here a row without XML still counts
                            // toward the batch and still produces "DtRow" and "Position" events,
                            // because the flush check sits outside this block.
                            var resultado = SqlHelper.ExecuteScalar(
                                    String.Format("SELECT {0} FROM {1} WHERE {2} = '{3}' ",
                                                  // The XML column name
                                                  "XMLCFDI",
                                                  // Table name
                                                  "Comprobante_Detalle",
                                                  // where clause
                                                  "UID", EscapeSql(strUID))
                                                  , ConnectionString)?.ToString();

                            string xml = string.Empty;
                            if (resultado != null)
                            {
                                xml = resultado.ToString().Trim();
                            }

                            // buscamos los productos por algún método
                            // los recorremos y realizamos el insert a la tabla new impuesto_detalle_producto
                            // utilizando el id del documento para comparar con el id_del concepto de la consulta
                            if (!string.IsNullOrEmpty(xml))
                            {
                                Comprobante document = Comprobante.Deserialize(xml);
                                // A null document, or one without concepts, adds nothing to any
                                // builder, including the total resets, so its Comprobante totals
                                // are left as they are.
                                if (document != null && document.Conceptos != null && document.Conceptos.Count > 0)
                                {
                                    // The table names are looked up once per document with the
                                    // same arguments, so they come back the same for every
                                    // document in the run.
                                    string headerName = mDal.GetHeaderTableName("Comprobante");
                                    string detailtName = mDal.GetDetailTableName("Comprobante");
                                    // dtMaestraD lists every detail ID of this comprobante in
                                    // ascending ID order. When the lookup by code and description
                                    // is ambiguous, a concept's position in the XML selects its
                                    // row in this list.
                                    DataTable dtMaestraD = SqlHelper.ExecuteDatatable(String.Format("SELECT {0}.ID FROM {0} INNER JOIN {1} ON {0}.{2} = {1}.{2} WHERE {0}.{2} = {3} ORDER BY {0}.ID", detailtName, headerName, "Q_IDComprobante", qIdComprobanteAFacturar), ConnectionString);

                                    // conteodeDetalle is that position. It advances for every
                                    // untaxed concept and for every taxed concept that resolved to
                                    // a detail row.
                                    int conteodeDetalle = 0;
                                    foreach (var concp in document.Conceptos)
                                    {

                                        #region conceptos traslados

                                        // These three branches cover a null Impuestos node, both
                                        // lists null, and both lists empty. None of them writes
                                        // anything, but each one advances the position.
                                        if (concp.Impuestos == null)
                                        {
                                            conteodeDetalle++;
                                        }
                                        else if ((concp.Impuestos.Traslados == null) &&
                                                 (concp.Impuestos.Retenciones == null))
                                        {
                                            conteodeDetalle++;
                                        }
                                        else if ((concp.Impuestos.Traslados == null || concp.Impuestos.Traslados.Count <= 0) &&
                                                 (concp.Impuestos.Retenciones == null || concp.Impuestos.Retenciones.Count <= 0))
                                        {
                                            conteodeDetalle++;
                                        }
                                        else
                                        {
                                            // Unlike the TOP 1 lookup elsewhere, this query
                                            // matches on comprobante, code and description only
                                            // and returns every matching detail ID.
                                            DataTable dtDetalle = SqlHelper.ExecuteDatatable(
                                                string.Format(
                                                    "SELECT {0}.ID FROM {0} INNER JOIN {1} ON {0}.{2} = {1}.{2} WHERE {0}.{2} = {3} AND {0}.{4} = '{5}' AND {0}.{6} = '{7}'",
                                                    detailtName, headerName,
                                                    "Q_IDComprobante", qIdComprobanteAFacturar,
                                                    "FIDCOMPROBANTE", EscapeSql(concp.NoIdentificacion),
                                                    "CON_DESCRIP", EscapeSql(concp.Descripcion)),
                                                ConnectionString);
                                            int idDetalleInsertado = 0;

                                            #region DataTable
                                            // With exactly one match its ID is used. With several,
                                            // the positional row from dtMaestraD is used. Example:
                                            // concepts A, B, A with the same code and description
                                            // give the third concept two matches, and it takes
                                            // dtMaestraD.Rows[2]. If dtMaestraD has no rows, the
                                            // first match is taken.
                                            if (dtDetalle != null && dtDetalle.Rows.Count > 0)
                                            {//si es mayor a 1 pues entonces buscamos por id_detalle aumentandole una unidad dependiendo de la información en el detalle donde se cargo la informacion
                                                //si es 1 entonces tomamos el valor
                                                if (dtDetalle.Rows.Count > 1)
                                                {
                                                    if (dtMaestraD != null && dtMaestraD.Rows.Count > 0)
                                                    {
                                                        // If the position reaches the number of rows in
                                                        // dtMaestraD, this indexer throws and the outer
                                                        // catch ends the run.
                                                        idDetalleInsertado = Convert.ToInt32(dtMaestraD.Rows[conteodeDetalle][0]);
                                                    }
                                                    else
                                                    {
                                                        idDetalleInsertado = Convert.ToInt32(dtDetalle.Rows[0][0]);
                                                    }
                                                }
                                                else
                                                {
                                                    idDetalleInsertado = Convert.ToInt32(dtDetalle.Rows[0][0]);
                                                }
                                            }

                                            // When no detail row matched, the concept writes
                                            // nothing and conteodeDetalle does not advance, so
                                            // later ambiguous concepts take positions one lower.
                                            if (idDetalleInsertado > 0)
                                            {
                                                // Taxes of one concept are merged by tax, rate, type
                                                // and factor, with importes summed into the first
                                                // entry and the first Base kept. Example: two
                                                // identical traslados of 8 and 8 give one entry with
                                                // Importe 16.
                                                List<CLS_ImpuestoProductoInfo> preInfo = new List<CLS_ImpuestoProductoInfo>();
                                                #region Traslados
                                                if (concp.Impuestos.Traslados != null && concp.Impuestos.Traslados.Count > 0)
                                                {
                                                    #region ciclo
                                                    foreach (var traslado in concp.Impuestos.Traslados)
                                                    {
                                                        var preIpareDr =
                                                            preInfo.Find(
                                                                x =>
                                                                x.IdDetalle == idDetalleInsertado
                                                                &&
                                                                string.Compare(x.Impuesto,
                                                                               traslado.Impuesto.ToString(),
                                                                               true) == 0
                                                                && x.TasaOCuota == traslado.TasaOCuota
                                                                &&
                                                                string.Compare(x.Tipo, "Traslado", true) == 0
                                                                &&
                                                                string.Compare(x.TipoFactor,
                                                                               traslado.TipoFactor.ToString(),
                                                                               true) == 0);

                                                        if (preIpareDr == null)
                                                            preInfo.Add(new CLS_ImpuestoProductoInfo
                                                            {
                                                                Base = traslado.Base,
                                                                IdDetalle = idDetalleInsertado,
                                                                Importe = traslado.Importe,
                                                                Impuesto = traslado.Impuesto.ToString(),
                                                                TasaOCuota = traslado.TasaOCuota,
                                                                Tipo = "Traslado",
                                                                TipoFactor = traslado.TipoFactor.ToString()
                                                            });
                                                        else
                                                        {
                                                            preIpareDr.Importe += traslado.Importe;
                                                        }
                                                    }
                                                    #endregion
                                                }
                                                #endregion

                                                #region Retenciones
                                                if (concp.Impuestos.Retenciones != null && concp.Impuestos.Retenciones.Count > 0)
                                                {
                                                    #region ciclo
                                                    foreach (
                                                        var retenciones in
                                                            concp.Impuestos.Retenciones)
                                                    {
                                                        var preIpareDr =
                                                            preInfo.Find(
                                                                x =>
                                                                x.IdDetalle == idDetalleInsertado && string.Compare(x.Impuesto,
                                                                               retenciones.Impuesto
                                                                                          .ToString(), true) == 0
                                                                && x.TasaOCuota == retenciones.TasaOCuota
                                                                && string.Compare(x.Tipo, "Retencion", true) == 0
                                                                &&
                                                                string.Compare(x.TipoFactor,
                                                                               retenciones.TipoFactor
                                                                                          .ToString(), true) == 0);
                                                        if (preIpareDr == null)
                                                            preInfo.Add(new CLS_ImpuestoProductoInfo
                                                            {
                                                                Base = retenciones.Base,
                                                                IdDetalle = idDetalleInsertado,
                                                                Importe = retenciones.Importe,
                                                                Impuesto = retenciones.Impuesto.ToString(),
                                                                TasaOCuota = retenciones.TasaOCuota,
                                                                Tipo = "Retencion",
                                                                TipoFactor = retenciones.TipoFactor.ToString()
                                                            });
                                                        else
                                                        {
                                                            preIpareDr.Importe += retenciones.Importe;
                                                        }
                                                    }
                                                    #endregion
                                                }
                                                #endregion

                                                // Two passes go over the merged entries. The first
                                                // queues a DELETE of all stored tax rows for the
                                                // detail, once per entry. The second queues the
                                                // keyed delete-and-insert. Because the first pass's
                                                // builder runs before the second's at flush, each
                                                // detail's old taxes are gone before the new rows
                                                // are inserted.
                                                if (preInfo.Count > 0)
                                                {
                                                    foreach (var info in preInfo)
                                                    {
                                                        StringBuilder sbDelete = new StringBuilder();
                                                        sbDelete.AppendLine(string.Format("DELETE FROM {0} WHERE IDDetalle = {1};", tName, info.IdDetalle));
                                                        sbUpdateImpuestosPre.AppendLine(sbDelete.ToString());
                                                    }
                                                    foreach (var info in preInfo)
                                                    {
                                                        StringBuilder sbInfo = new StringBuilder();
                                                        // Here the keyed DELETE also matches
                                                        // Impuesto_TasaOCuota, so it only clears a row
                                                        // identical in type, tax, factor and rate.
                                                        sbInfo.AppendLine(string.Format(
                                                        "Delete From {0} where IDDetalle = {1} and [Tipo] = '{2}' and [Impuesto] = '{3}' and [Impuesto_TipoFactor] = '{4}' and [Impuesto_TasaOCuota] = '{5}';", tName, info.IdDetalle, EscapeSql(info.Tipo), EscapeSql(info.Impuesto), EscapeSql(info.TipoFactor), info.TasaOCuota));

                                                        sbInfo.AppendLine("IF @@ERROR = 0");
                                                        sbInfo.AppendLine(string.Format(
                                                            "INSERT INTO {0} ([{2}],[{3}],[{4}],[{5}],[{6}],[{7}],[{8}]) ",
                                                            tName, "ID", "IDDetalle",
                                                            "Tipo", "Impuesto",
                                                            "Impuesto_TipoFactor",
                                                            "Impuesto_TasaOCuota",
                                                            "Impuesto_Base",
                                                            "Impuesto_Importe"));
                                                        sbInfo.AppendLine(
                                                            string.Format(
                                                            "VALUES ({0},'{1}','{2}','{3}','{4}',{5},{6}) ;",
                                                            info.IdDetalle,
                                                            EscapeSql(info.Tipo),
                                                            EscapeSql(info.Impuesto),
                                                            EscapeSql(info.TipoFactor),
                                                            info.TasaOCuota,
                                                            info.Base,
                                                            info.Importe));
                                                        sbInfo.AppendLine("IF @@ERROR = 0");
                                                        // The savepoint statements only work inside the
                                                        // transaction that SaveOnBatch(StringBuilder) opens.
                                                        sbInfo.AppendLine("SAVE TRANSACTION Impuesto; ");
                                                        sbUpdateMaster.AppendLine(sbInfo.ToString());
                                                    }
                                                }
                                                // The position advances once per resolved taxed
                                                // concept, after its statements have been queued.
                                                conteodeDetalle++;

                                            }
                                            #endregion
                                        }

                                        #endregion
                                    }
                                    Comprobante comprobanteComplemento = new Comprobante();
                                    comprobanteComplemento.Complemento = new ComprobanteComplemento();
                                    comprobanteComplemento.Complemento.Any = document.Complemento.Any;
                                    StringBuilder qUpdate = new StringBuilder();
                                    // Retenciones is zeroed for this comprobante before any
                                    // additions. The flush runs sbLimpiaRetenciones before
                                    // sbUpdateRetencionesP, so the total is rebuilt from scratch
                                    // instead of growing on each rerun.
                                    qUpdate.AppendLine(
                                        string.Format(
                                        "Update Comprobante set Retenciones = 0 where Q_IDComprobante = {0};",
                                        Convert.ToInt32(qIdComprobanteAFacturar)));
                                    sbLimpiaRetenciones.AppendLine(qUpdate.ToString());
                                    StringBuilder qUpdateT = new StringBuilder();
                                    qUpdateT.AppendLine(
                                        string.Format(
                                        "Update Comprobante set Traslados = 0 where Q_IDComprobante = {0};",
                                        Convert.ToInt32(qIdComprobanteAFacturar)));
                                    // Traslados is reset in the same way, and sbLimpiaTraslados
                                    // also runs ahead of sbUpdateTrasladosP.
                                    sbLimpiaTraslados.AppendLine(qUpdateT.ToString());
                                    #region Se realizan lo updates TipoSat
                                    // A null Traslados list is replaced by an empty sequence. A
                                    // document whose Impuestos node itself is null throws here,
                                    // and the outer catch ends the run.
                                    foreach (ComprobanteImpuestosTraslado traslados in document.Impuestos.Traslados ?? Enumerable.Empty<ComprobanteImpuestosTraslado>())
                                    {
                                        StringBuilder updateT = new StringBuilder();
                                        string tieneTipoSat = string.Empty;
                                        switch (traslados.Impuesto.ToString())
                                        {
                                            case "001":
                                            case "ISR":
                                                tieneTipoSat = "ISR";
                                                break;
                                            case "002":
                                            case "003":
                                                tieneTipoSat = "IEPS";
                                                break;
                                            case "004":
                                                tieneTipoSat = "LOCAL";
                                                break;
                                        }

                                        updateT.AppendLine("Update Comprobante set ");
                                        // Each document-level traslado adds its Importe to the
                                        // comprobante's Traslados. After the reset, traslados of
                                        // 16 and 8 leave Traslados at 24.
                                        updateT.AppendLine(string.Format("Traslados = (Traslados + {5}) where Q_IdComprobante = {3};", GLOBAL.gUsuario.Login, tieneTipoSat, traslados.TipoFactor.ToString(), qIdComprobanteAFacturar, traslados.TasaOCuota, traslados.Importe));
                                        // Each chunk ends with IF @@ERROR = 0, which guards the
                                        // next statement in the final text: the next chunk's
                                        // UPDATE or, after the last chunk, the first statement
                                        // SaveOnBatch appends after the commands.
                                        updateT.AppendLine("IF @@ERROR = 0");
                                        sbUpdateTrasladosP.AppendLine(updateT.ToString());
                                    }
                                    foreach (ComprobanteImpuestosRetencion comprobanteImpuesto in document.Impuestos.Retenciones ?? Enumerable.Empty<ComprobanteImpuestosRetencion>())
                                    {
                                        StringBuilder updateR = new StringBuilder();
                                        string tieneTipoSat = string.Empty;
                                        switch (comprobanteImpuesto.Impuesto.ToString())
                                        {
                                            case "001":
                                            case "ISR":
                                                tieneTipoSat = "ISR";
                                                break;
                                            case "002":
                                            case "003":
                                                tieneTipoSat = "IEPS";
                                                break;
                                            case "004":
                                                tieneTipoSat = "LOCAL";
                                                break;
                                        }
                                        updateR.AppendLine("Update Comprobante set ");
                                        // Each document-level retención adds its Importe to the
                                        // comprobante's Retenciones, and it runs after the zeroing
                                        // update queued above.
                                        updateR.AppendLine(string.Format("Retenciones = (Retenciones + {3}) where Q_IdComprobante = {2};", GLOBAL.gUsuario.Login, tieneTipoSat.ToString(), qIdComprobanteAFacturar, comprobanteImpuesto.Importe));
                                        updateR.AppendLine("IF @@ERROR = 0");
                                        sbUpdateRetencionesP.AppendLine(updateR.ToString());
                                    }

                                    // Accessing Complemento.Any throws when the document has no
                                    // Complemento, and the outer catch then ends the run.
                                    foreach (XmlElement element in document.Complemento.Any)
                                    {
                                        // XmlElement.Name is the qualified name, so the element is
                                        // recognised only when it carries the exact "detallista"
                                        // prefix.
                                        if (element.Name == "detallista:detallista")
                                        {
                                            if (element.GetElementsByTagName("detallista:allowanceCharge").Count > 0)
                                            {
                                                // GetElementsByTagName matches descendants by
                                                // qualified name at any depth, and the list is
                                                // searched again for the count and the item on each
                                                // pass.
                                                for (int j = 0; j< element.GetElementsByTagName("detallista:allowanceCharge").Count; j++)
                                                {
                                                    // The node's OuterXml is read as an element
                                                    // fragment, and ReadXml infers a DataSet schema from
                                                    // it. Tables[0] is the first table inferred.
                                                    XmlTextReader textReader = new XmlTextReader(element.GetElementsByTagName("detallista:allowanceCharge").Item(j).OuterXml, XmlNodeType.Element, null);
                                                    DataSet detallista = new DataSet();
                                                    detallista.ReadXml(textReader);
                                                    foreach (DataRow row in detallista.Tables[0].Rows)
                                                    {
                                                        StringBuilder updK = new StringBuilder("Update Comprobante set ");
                                                        updK.AppendLine();
                                                        // Each row of that table adds its
                                                        // PiedeFactura_Importe to Traslados. Every argument
                                                        // is converted before formatting, so the inferred
                                                        // table needs the PiedeFactura_Tipo,
                                                        // PiedeFactura_Tasa and PiedeFactura_Importe
                                                        // columns, with tasa and importe parsing as
                                                        // decimals.
                                                        updK.AppendLine(string.Format("Traslados = (Traslados + {5}) where Q_IdComprobante = {3};", GLOBAL.gUsuario.Login, row["PiedeFactura_Tipo"].ToString(), string.Empty, qIdComprobanteAFacturar, Convert.ToDecimal(row["PiedeFactura_Tasa"].ToString()), Convert.ToDecimal(row["PiedeFactura_Importe"].ToString())));
                                                        updK.AppendLine("IF @@ERROR = 0");
                                                        sbUpdateTrasladosP.AppendLine(updK.ToString());
                                                    }

                                                }
                                            }
                                            // depositNumber nodes are handled the same way but add
                                            // PiedeFactura_Importe to Retenciones, so they also
                                            // depend on the zeroing update running first.
                                            if (element.GetElementsByTagName("detallista:depositNumber").Count > 0)
                                            {
                                                for (int k = 0; k< element.GetElementsByTagName("detallista:depositNumber").Count; k++)
                                                {
                                                    XmlTextReader textReader = new XmlTextReader(element.GetElementsByTagName("detallista:depositNumber").Item(k).OuterXml, XmlNodeType.Element, null);
                                                    DataSet detallista = new DataSet();
                                                    detallista.ReadXml(textReader);
                                                    foreach (DataRow row in detallista.Tables[0].Rows)
                                                    {
                                                        StringBuilder updD = new StringBuilder("Update Comprobante set ");
                                                        updD.AppendLine();
                                                        updD.AppendLine(string.Format("Retenciones = (Retenciones + {3}) where Q_IdComprobante = {2};", GLOBAL.gUsuario.Login, row["PiedeFactura_Concepto"].ToString(), qIdComprobanteAFacturar, Convert.ToDecimal(row["PiedeFactura_Importe"].ToString())));
                                                        updD.AppendLine("IF @@ERROR = 0");
                                                        sbUpdateRetencionesP.AppendLine(updD.ToString());
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    #endregion
                                }
                            }
                            #endregion

                            // This check counts every input row, including rows without XML or
                            // without concepts, so batch sizes here are measured in input rows.
                            if (conteo == bufferMax - 1 || i == dt.Rows.Count - 1)
                            {
                                CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "Working", StrValue = "Impuestos" });
                                // The order matters. Full per-detail deletes run first, then keyed
                                // deletes and inserts, then the two zeroing updates, then the
                                // additive traslado and retención totals. Running the additions
                                // before the resets would erase them.
                                SaveOnBatch(sbUpdateImpuestosPre);
                                SaveOnBatch(sbUpdateMaster);
                                SaveOnBatch(sbLimpiaRetenciones);
                                SaveOnBatch(sbLimpiaTraslados);
                                SaveOnBatch(sbUpdateTrasladosP);
                                SaveOnBatch(sbUpdateRetencionesP);
                                // All six builders are replaced after the flush, so no statement
                                // runs twice.
                                sbUpdateMaster = new StringBuilder();
                                sbUpdateImpuestosPre = new StringBuilder();
                                sbLimpiaRetenciones = new StringBuilder();
                                sbLimpiaTraslados = new StringBuilder();
                                sbUpdateTrasladosP = new StringBuilder();
                                sbUpdateRetencionesP = new StringBuilder();
                                conteo = 0;
                            }
                            // This runs after the reset as well, so conteo is 1 at the start of
                            // the next batch.
                            conteo += 1;
                            CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "DtRow", BoolValue = true, Obj = dr });
                            CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "Position", IntValue = i });
                        }
                        #endregion
                    }
                }

                CallBack.FireEvent(new CLS_BackgroundResponseInfo
                {
                    StepCustom = "Finish",
                });
            }
            catch (Exception ex)
            {
                CLS_FileAccess.WriteTextFile("CLS_NEW_CAPTURA_MASIVA.ERROR", ex.Message);
                if (CallBack.CancellationPending)
                {
                    CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "Canceled" });
                }
                else
                {
                    // Unlike the other save methods, this one puts the error text in MssgDet
                    // rather than StrValue, so a listener reading StrValue sees none.
                    CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "Error", MssgDet = string.Format("Hubo un error: {0}", ex.Message) });
                }
            }
            finally
            {
                CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "Terminated" });
            }
        }

        #region SQL propiedades y campos
        /// <summary>
        /// Wraps a block of statements in a single transaction and runs it as one command. The
        /// savepoints queued by the T-SQL save paths rely on the transaction opened here.
        /// </summary>
        private void SaveOnBatch(StringBuilder sbComandos)
        {
            // SET NOCOUNT ON suppresses row-count messages for every statement in the batch.
            StringBuilder sb = new StringBuilder("SET NOCOUNT ON; ");
            sb.AppendLine();
            // The transaction begins before any queued statement, so every queued statement runs
            // inside it.
            sb.AppendLine("BEGIN TRANSACTION;");
            // @TResult is a table variable, and its scope is this one batch of text.
            sb.AppendLine("DECLARE @TResult TABLE ([ID] int,[IDDetalle] int,[Tipo] varchar(20),[Impuesto] varchar(20),[Impuesto_TipoFactor] varchar(20),[Impuesto_TasaOCuota] decimal(12, 6),[Impuesto_Base] decimal(12, 2), [Impuesto_Importe] decimal(12, 2), [Q_IDComprobante] int)");
            sb.AppendLine(string.Format("INSERT INTO {0} ( ID, IDDetalle, Tipo, Impuesto, Impuesto_TipoFactor, Impuesto_TasaOCuota, Impuesto_Base, Impuesto_Importe, Q_IDComprobante ) Select ID, IDDetalle, Tipo, Impuesto, Impuesto_TipoFactor, sum(Impuesto_TasaOCuota) as Impuesto_TasaOCuota, Impuesto_Base, sum(Impuesto_Importe) as Impuesto_Importe,(select Q_IDComprobante from Comprobante_Detalle where id = IDDetalle) as QIDComprobant from @TResult Group by ID, IDDetalle, Tipo, Impuesto, Impuesto_TipoFactor, Impuesto_Base", BookName));
            // An empty builder still sends the wrapper, so even a flush with nothing queued costs
            // one round trip.
            if (!string.IsNullOrEmpty(sbComandos.ToString()))
            {
                sb.AppendLine(sbComandos.ToString());
            }
            // The SQL comment with the book name has no effect; it only marks the end of the
            // queued commands in the text.
            sb.AppendLine(string.Format("-- {0}", BookName));
            sb.AppendLine("Select * From @TResult");
            // COMMIT is issued only while @@TRANCOUNT is above zero, so it is skipped if no
            // transaction remains open at that point.
            sb.AppendLine("IF @@TRANCOUNT > 0");
            sb.AppendLine("BEGIN");
            sb.AppendLine("Commit;");
            sb.AppendLine("END");
            if (!string.IsNullOrEmpty(sb.ToString()))
            {
                // The whole text goes in one ExecuteNonQuery call, and any result set from the
                // SELECT is discarded.
                SqlHelper.ExecuteNonQuery(sb.ToString(), ConnectionString, 999);
            }
        }
        
        /// <summary>
        /// Produces the input table for the save methods. Its columns are named QIdComprobante, UID
        /// and XML, matching the names those methods read and the XML column they require.
        /// </summary>
        public DataTable GetXMLs(int Year, int Month, string Origin)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(string.Format("select {0}, [Comprobante_Detalle].{1}, [Comprobante_Detalle].XMLCFDI as XML ", "[Comprobante].Q_IDComprobante as QIdComprobante", "UID"));
                // The header table name comes from CLS_gMaestraSAT_DAL's BookName, and the detail
                // table is that name plus "_Detalle". The two tables are joined on
                // Q_IDComprobante.
                sb.Append(string.Format("from [{0}] inner join [{0}_Detalle] on [{0}].Q_IDComprobante = [{0}_Detalle].Q_IDComprobante ", new CLS_gMaestraSAT_DAL().BookName));
                // FchaBase is filtered by year and month and FormaPago by Origin, with its quotes
                // doubled. "order by 1" sorts by the first column, QIdComprobante.
                sb.Append(string.Format("where {0} = {1} and {2} = {3} and {4} = '{5}' {6}", "Year(FchaBase)", Year, "month(FchaBase)", Month, "FormaPago", EscapeSql(Origin), "order by 1"));

                DataTable data = SqlHelper.ExecuteDatatable(sb.ToString(), ConnectionString, 999);
                return data;
            }
            catch (Exception ex)
            {
                // Failures are rethrown as a new Exception that carries only the original message
                // text.
                throw new Exception(string.Format("Hubo un error al tratar de obtener la información: {0}", ex.Message));
            }

        }

        /// <summary>
        /// Works like GetXMLs but filters FchaBase with BETWEEN, which includes both ends. The two
        /// strings are sent as literals, so their format must be one SQL Server can convert. If
        /// FchaBase holds a time of day, an end date without a time stops at that day's midnight.
        /// </summary>
        public DataTable GetXMLsRangoFecha(string FhaIni, string FhaFin, string Origin)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(string.Format("select {0}, [Comprobante_Detalle].{1}, [Comprobante_Detalle].XMLCFDI as XML ", "[Comprobante].Q_IDComprobante as QIdComprobante", "UID"));
                sb.Append(string.Format("from [{0}] inner join [{0}_Detalle] on [{0}].Q_IDComprobante = [{0}_Detalle].Q_IDComprobante ", new CLS_gMaestraSAT_DAL().BookName));
                sb.Append(string.Format("where {0} between '{1}' and '{2}' and {3} = '{4}' {5}", "FchaBase", EscapeSql(FhaIni), EscapeSql(FhaFin), "FormaPago", EscapeSql(Origin), "order by 1"));

                DataTable data = SqlHelper.ExecuteDatatable(sb.ToString(), ConnectionString, 999);
                return data;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Hubo un error al tratar de obtener la información: {0}", ex.Message));
            }
            
        }

        /// <summary>
        /// Maps 1 to "January" through 12 to "December" with fixed English names, whatever the
        /// current culture. Any other value, such as 0 or 13, makes the array index throw, and the
        /// error is rethrown with an "error:" prefix.
        /// </summary>
        public string GetMonth(int Month)
        {
            try
            {
                string[] months = new string[12] { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };

                string return_ = months[Month - 1];
                return return_;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("error: {0}", ex.Message));
            }

        }
        /// <summary>
        /// Writes every row of the table to hdr with SqlBulkCopy inside one transaction on a new
        /// connection. With no column mappings set, SqlBulkCopy matches columns by position, so the
        /// schema from GetTableSchema must list its columns in the destination table's order.
        /// </summary>
        private string SaveOnBatch(DataTable datatable, string hdr)
        {
            try
            {
                using (SqlConnection sqlcon = new SqlConnection(ConnectionString))
                {
                    sqlcon.Open();
                    using (SqlTransaction _sqlTransaction = sqlcon.BeginTransaction())
                    {
                        using (SqlBulkCopy sqlbc = new SqlBulkCopy(sqlcon, SqlBulkCopyOptions.Default, _sqlTransaction))
                        {
                            sqlbc.DestinationTableName = hdr;// Tablename 
                            // BatchSize equals the row count, so the table goes as a single batch.
                            // A count of 0 also means a single batch for SqlBulkCopy.
                            sqlbc.BatchSize = datatable.Rows.Count;
                            // BulkCopyTimeout is in seconds, so 9999 allows close to three hours.
                            sqlbc.BulkCopyTimeout = 9999;
                            try
                            {
                                // Commit runs only after every row has been written. Any failure
                                // rolls the whole table back and is rethrown with its message.
                                sqlbc.WriteToServer(datatable);
                                _sqlTransaction.Commit();
                            }
                            catch (Exception ex)
                            {
                                _sqlTransaction.Rollback();
                                throw new Exception(string.Format("Hubo un error al último movimiento {0} ", ex.Message ));
                            }
                            
                            sqlbc.Close();
                        }
                    }
                    sqlcon.Close();
                }
                // The table is cleared only after a successful commit, because a failure throws
                // before this line. Callers replace preDt after each flush anyway.
                datatable.Clear();
                // The return value is always an empty string, and the callers in this class ignore
                // it.
                return string.Empty;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Hubo un error al último movimiento {0} ", ex.Message));
            }
        }

        /// <summary>
        /// Works like GuardaImpuestosDeLosProductos(dt, buffer) but with two differences. Every
        /// traslado and retención of a matched concept gets its own bulk-copy row, without checking
        /// stored taxes or merging duplicates. Each input row is also wrapped in its own try block,
        /// so a failing row is reported through "DtRow" with a message and the run continues.
        /// Batches flush every maxImport documents.
        /// </summary>
        public void GuardaImpuestosPorConcepto(System.Data.DataTable dt, int maxImport)
        {
            try
            {
                CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "Action" });
                CLS_MAESTRA mDal = new CLS_MAESTRA();
                mDal.ConnectionString = ConnectionString;
                string tName = mDal.GetHeaderTableName(BookName);
                if (dt != null)
                {
                    //Si el datatable trae algún registro y trae el XML seguimos adelante.
                    if (dt.Rows.Count > 0 && dt.Columns.Contains("XML"))
                    {
                        #region Datos a usar
                        // conteo starts at 1 with the same trace as the buffered method. With
                        // maxImport 2, the second and fourth parsed documents flush, and so does
                        // the last input row.
                        int conteo = 1;
                        string headerName = mDal.GetHeaderTableName("Comprobante");
                        string detailtName = mDal.GetDetailTableName("Comprobante");
                        CLS_gMaestraSAT_BAL bal = new CLS_gMaestraSAT_BAL();
                        CLS_gMaestraSAT_DAL dal = new CLS_gMaestraSAT_DAL();
                        CLS_BookInfo book = new CLS_Book().GetBook(BookName);
                        // preDt and actualFolio play the same roles as in
                        // GuardaImpuestosDeLosProductos. IDs are actualFolio plus the count of
                        // rows built since the last flush.
                        DataTable preDt = bal.GetTableSchema(BookName, pHeaderTbName);
                        int actualFolio = dal.GetFolioOnly(BookName);
                        int registros = 0;
                        #endregion
                        #region Ciclo con filas DE DOCUMENTOS
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // resultadoDevolver collects the per-row message sent in "DtRow". It
                            // starts empty for each input row.
                            string resultadoDevolver = string.Empty;
                            // Exceptions inside this block stay with the current row. Rows it
                            // already added to preDt remain there and go out with the next flush.
                            try
                            {
                                DataRow dr = dt.Rows[i];
                                string strUID = dr["UID"].ToString().Trim();
                                int qIdComprobante = Convert.ToInt32(dr["QIdComprobante"]);
                                var resultado = SqlHelper.ExecuteScalar(
                                        String.Format("SELECT {0} FROM {1} WHERE {2} = '{3}' ",
                                                      "XMLCFDI", 
                                                      "Comprobante_Detalle", 
                                                      "UID", EscapeSql(strUID))
                                                      , ConnectionString)?.ToString();
                                string xml = string.Empty;
                                if (resultado != null)
                                {
                                    xml = resultado.ToString().Trim();
                                }
                                // A row without XML is reported with "No se encontró el xml" in
                                // MssgGral, and its Obj is the input row.
                                if (string.IsNullOrEmpty(xml))
                                {
                                    CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "DtRow", BoolValue = true, Obj = dr, MssgGral = "No se encontró el xml" });

                                    // continue skips the conteo increment, the flush check and the
                                    // Position event for this row. Rows already built are still
                                    // flushed after the loop.
                                    continue;
                                }
                                #region XML Parsing

                                // buscamos los productos por algún método
                                // los recorremos y realizamos el insert a la tabla new impuesto_detalle_producto
                                // utilizando el id del documento para comparar con el id_del concepto de la consulta

                                Comprobante document = Comprobante.Deserialize(xml);
                                // A document that does not deserialize is reported the same way,
                                // with its own message, and is skipped without a "Position" event.
                                if (document == null)
                                {
                                    CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "DtRow", BoolValue = true, Obj = dr, MssgGral = "No se pudo serializar el xml" });
                                    continue;
                                }
                                if (document.Conceptos != null && document.Conceptos.Count > 0)
                                {
                                    foreach (var concp in document.Conceptos)
                                    {
                                        if ((concp.Impuestos != null) &&
                                            ((concp.Impuestos.Traslados != null) ||
                                             (concp.Impuestos.Retenciones != null)))
                                        {
                                            if ((concp.Impuestos.Traslados != null && concp.Impuestos.Traslados.Count > 0) ||
                                                (concp.Impuestos.Retenciones != null && concp.Impuestos.Retenciones.Count > 0))
                                            {
                                                // The detail row is found with the same five-value
                                                // TOP 1 lookup as in GuardaImpuestosDeLosProductos.
                                                // When nothing matches, the concept writes no rows.
                                                var a = SqlHelper.ExecuteScalar(
                                                    String.Format(
                                                        "SELECT TOP 1 d.ID FROM {0} d INNER JOIN {1} h ON d.{2} = h.{2} WHERE d.{2} = {3} AND d.{4} = '{5}' AND d.{6} = '{7}' AND d.{8} = '{9}' AND d.{10} = '{11}' ",
                                                        // tablas de detalle y encabezado
                                                        detailtName, headerName,
                                                        // como hay varios documentos con el mismo Folio buscamos el folio pero de factura
                                                        "Q_IDCOMPROBANTE", qIdComprobante,
                                                        //id del comprobante
                                                        "FIDCOMPROBANTE", EscapeSql(concp.NoIdentificacion),
                                                        "CON_DESCRIP", EscapeSql(concp.Descripcion),
                                                        // Cantidad
                                                        "CON_CANTIDAD", concp.Cantidad,
                                                        // Importe
                                                        "CON_IMPORTE", concp.Importe),
                                                    ConnectionString);

                                                int idDetalleInsertado = 0;
                                                if (a != null)
                                                {
                                                    idDetalleInsertado = Convert.ToInt32(a);
                                                }

                                                if ((idDetalleInsertado > 0))
                                                {
                                                    if (concp.Impuestos.Traslados != null &&
                                                                concp.Impuestos.Traslados.Count > 0)
                                                    {
                                                        if (0 == concp.Impuestos.Traslados.Count)
                                                        {
                                                            if (!resultadoDevolver.Contains("La cantidad es 0"))
                                                            {
                                                                resultadoDevolver +=
                                                                    "\r\nSe intentó Guardar un traslado sin Retenciones";
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Each traslado becomes its own row, so two
                                                            // identical traslados on one concept produce two
                                                            // rows with consecutive IDs.
                                                            foreach (
                                                                var traslado in
                                                                    concp.Impuestos.Traslados)
                                                            {
                                                                DataRow drT = preDt.NewRow();
                                                                drT[BookName + "_ID"] = book.Id;
                                                                drT["FchaCaptura"] =
                                                                    DateTime.Now.ToString(
                                                                        CLS_ImpuestoProductoDAL
                                                                            .CnvDBDateFmt);
                                                                drT["Iniciales"] =
                                                                    GLOBAL.gUsuario.Iniciales;
                                                                drT["ID_Banco"] = 0;
                                                                drT["Movimiento"] = 0;
                                                                drT["Estatus"] = 1;
                                                                // IDs continue from actualFolio in the same way, so
                                                                // traslados and retenciones of the same concept get
                                                                // consecutive numbers.
                                                                drT["ID"] = (actualFolio + registros);
                                                                drT["Impuesto_Base"] = traslado.Base;
                                                                drT["IDDetalle"] = idDetalleInsertado;
                                                                drT["Impuesto_Importe"] =
                                                                    traslado.Importe;
                                                                drT["Impuesto"] =
                                                                    traslado.Impuesto.ToString();
                                                                drT["Impuesto_TasaOCuota"] =
                                                                    traslado.TasaOCuota;
                                                                drT["Impuesto_Tipo"] = "Traslado";
                                                                drT["Impuesto_TipoFactor"] =
                                                                    traslado.TipoFactor.ToString();
                                                                preDt.Rows.Add(drT);
                                                                registros += 1;
                                                            }
                                                        }
                                                    }
                                                    if (concp.Impuestos.Retenciones != null && concp.Impuestos.Retenciones.Count > 0)
                                                    {
                                                        if (0 == concp.Impuestos.Retenciones.Count)
                                                        {
                                                            if (!resultadoDevolver.Contains("La cantidad es mayor a 0"))
                                                            {
                                                                resultadoDevolver +=
                                                                    "\r\nSe intentó Guardar una retención sin Traslados";
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Retenciones are also written one row each, with
                                                            // the type "Retencion".
                                                            foreach (var retenciones in concp.Impuestos.Retenciones)
                                                            {
                                                                DataRow drT = preDt.NewRow();
                                                                drT[BookName + "_ID"] = book.Id;
                                                                drT["FchaCaptura"] = DateTime.Now.ToString(CLS_ImpuestoProductoDAL.CnvDBDateFmt);
                                                                drT["Iniciales"] = GLOBAL.gUsuario.Iniciales;
                                                                drT["ID_Banco"] = 0;
                                                                drT["Movimiento"] = 0;
                                                                drT["Estatus"] = 1;
                                                                drT["ID"] = (actualFolio + registros);
                                                                drT["Impuesto_Base"] = retenciones.Base;
                                                                drT["IDDetalle"] = idDetalleInsertado;
                                                                drT["Impuesto_Importe"] = retenciones.Importe;
                                                                drT["Impuesto"] = retenciones.Impuesto.ToString();
                                                                drT["Impuesto_TasaOCuota"] = retenciones.TasaOCuota;
                                                                drT["Impuesto_Tipo"] = "Retencion";
                                                                drT["Impuesto_TipoFactor"] = retenciones.TipoFactor.ToString();
                                                                preDt.Rows.Add(drT);
                                                                registros += 1;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Vemos si ya es la hora de guardar
                                    if (conteo == maxImport || dt.Rows.Count == i + 1)
                                    {
                                        // The folio is advanced and read back before the copy,
                                        // just as in the buffered method.
                                        actualFolio = registros;
                                        dal.GetFolio(BookName, actualFolio);
                                        actualFolio = dal.GetFolioOnly(BookName);
                                        CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "Working", MssgGral = "Guardando datos de Impuestos detalle de producto", MssgDet = string.Format("Guardando la info en BD ") });
                                        // A failed copy throws out of the row's try block. It is
                                        // reported as that row's error, and the rows in preDt stay
                                        // for the next flush.
                                        SaveOnBatch(preDt, tName);
                                        preDt = bal.GetTableSchema(BookName, pHeaderTbName);
                                        registros = 0;
                                        conteo = 0;
                                    }
                                }
                                // Only documents that deserialized and had concepts, or parsed
                                // without concepts, reach this increment. Rows that hit continue
                                // or threw earlier do not count.
                                conteo += 1;
                                // A row that produced no message is reported as "Procesado
                                // correctamente", even if none of its concepts matched a detail
                                // row.
                                if (string.IsNullOrWhiteSpace(resultadoDevolver))
                                {
                                    resultadoDevolver = "Procesado correctamente";
                                }
                                CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "DtRow", BoolValue = true, Obj = dr, MssgGral = resultadoDevolver });
                                CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "Position", IntValue = i });
                                #endregion
                            }
                            catch (Exception exFila)
                            {
                                // A row error is appended to resultadoDevolver and reported with
                                // Obj null, because dr was declared inside the try block. conteo
                                // is not incremented for that row.
                                resultadoDevolver += exFila.Message;
                                CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "DtRow", BoolValue = true, Obj = null, MssgGral = resultadoDevolver });
                                CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "Position", IntValue = i });
                            }
                        }
                        // Leftover rows are copied after the loop, just as in
                        // GuardaImpuestosDeLosProductos.
                        if (preDt.Rows.Count > 0)
                        {
                            actualFolio = registros;
                            dal.GetFolio(BookName, actualFolio);
                            SaveOnBatch(preDt, tName);
                        }
                        #endregion
                    }
                }

                CallBack.FireEvent(new CLS_BackgroundResponseInfo
                {
                    StepCustom = "Finish",
                });
            }
            catch (Exception ex)
            {
                // Only errors outside the per-row try reach this catch, such as a failing schema
                // or folio read or a failing final flush.
                CLS_FileAccess.WriteTextFile("CLS_NEW_CAPTURA_MASIVA.ERROR", ex.Message);
                if (CallBack.CancellationPending)
                {
                    CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "Canceled" });
                }
                else
                {
                    CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "Error", StrValue = string.Format("Hubo un error: {0}", ex.Message) });
                }
            }
            finally
            {
                CallBack.FireEvent(new CLS_BackgroundResponseInfo { StepCustom = "Terminated" });
            }
        }

        /// <summary>
        /// Builds the same three-column input table as GetXMLs. FormaPago is always filtered; the
        /// UUID list, year and month are added only when supplied. Unlike GetXMLs, no ORDER BY is
        /// added.
        /// </summary>
        public DataTable ObtenerXMLS(int Year, int Month, string Origin, string UUIDs)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(string.Format("select {0}, [Comprobante_Detalle].{1}, [Comprobante_Detalle].XMLCFDI as XML ", "[Comprobante].Q_IDComprobante as QIdComprobante", "UID"));
                sb.Append(string.Format("from [{0}] inner join [{0}_Detalle] on [{0}].Q_IDComprobante = [{0}_Detalle].Q_IDComprobante ", new CLS_gMaestraSAT_DAL().BookName));
                sb.Append(string.Format(" where [{0}] = '{1}'", "FormaPago", EscapeSql(Origin)));
                if (!string.IsNullOrWhiteSpace(UUIDs))
                {
                    // The UUID text is split on commas, and each value is quoted by ToSqlList.
                    // Text that holds only commas gives an empty list and an empty IN clause.
                    sb.Append(string.Format(" and [{0}] in ({1}) ", "UUID", ToSqlList(UUIDs)));
                }
                // A Year of 0 or less leaves out the year filter.
                if (Year > 0)
                {
                    sb.Append(string.Format(" and {0} = {1} ", "Year(FchaBase)", Year));
                }
                // A Month of 0 or less drops the month filter.
                if (Month > 0)
                {
                    sb.Append(string.Format(" and {0} = {1}", "month(FchaBase)", Month));
                }
                // The third argument, 999, is the same as in GetXMLs.
                DataTable data = SqlHelper.ExecuteDatatable(sb.ToString(), ConnectionString, 999);
                return data;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Hubo un error al tratar de obtener la información: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Convert.ToString turns null into an empty string, and every single quote is doubled. For
        /// example, a'b becomes a''b before it is placed inside quotes in the SQL text.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Splits on commas, trims spaces and single quotes, drops empty items, then escapes and
        /// quotes each one. For example, "'A', B ,,C" becomes 'A','B','C'.
        /// </summary>
        private static string ToSqlList(string values)
        {
            return string.Join(",", values.Split(',')
                .Select(v => v.Trim().Trim('\'').Trim())
                .Where(v => v.Length > 0)
                .Select(v => "'" + EscapeSql(v) + "'"));
        }


        #endregion

#endregion
    }
}
