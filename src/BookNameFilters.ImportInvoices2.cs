/*
 * Imports one XML voucher file chosen in a small settings dialog, saves it through the
 * homologation data layer, records the outcome in the log table, and then saves any auxiliary
 * books that were filled along the way. PromptForSettings shows a modal form. Its Importar button,
 * handled by OnOkClick, validates the inputs and packs them into a pipe-separated string held in a
 * result label. ImportInvoices2 parses that string into a source file, a log folder and two debug
 * flags. The file is read as either a version 3.3 voucher or an older one, and its payment and
 * payroll complements are saved one Save2 call per item. The six book fields passed by ref to
 * FillAdditionalBooks are class state, and they are only saved after the file loop has finished.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using System.Xml.Serialization;

using LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using CFDLib.Entities.Complementos.Nomina12;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.SATProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.Pagos;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.PROCNASA;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.DefaultBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks;
using cfdv3_2 = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2;
using cfdv3_3 = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_3;

internal sealed partial class BookNameFilters
{
    /// <summary>
    /// The filePath argument is overwritten by the path entered in the dialog, so the value passed
    /// in is never read. If the dialog closes without an accepted Importar click, the method
    /// returns before its try block, so not even the completion message is shown.
    /// </summary>
    public void ImportInvoices2(string filePath)
    {
        #region Parametros

        // Parsed model for vouchers that are not version 3.3. It is replaced for each file and, on
        // the Pagos path, reused as the model handed to Save2.
        cfdv3_2.Comprobante onlyCFDI;

        CLS_gMaestraInfo gMaestraInfo = new CLS_gMaestraInfo();


        // Parsed model for version 3.3 vouchers. It is only filled when the version check matches
        // "3.3", and its fields are copied into the older shape for payment vouchers.
        cfdv3_3.Comprobante onlyCFDIV33;

        CLS_BitacoraInfo bitacoraInfo = new CLS_BitacoraInfo();
        // Rebuilt for each file. The tax, payment and foreign-trade lists are read from this same
        // instance after GetXMLInfo or GetXMLInfo3_3 has run on it, so that order has to be kept.
        CLS_IoXML_BAL ioXML = null;
        var addendaNumOrden = new CLS_AddendaNumOrden_Info();
        var auxValesDespensa = new CLS_ValesDeDespensa_Info();

        CLS_gComprobanteInfo gComprobanteInfo;
        List<CLS_PagoSATInfo> pagosList;
        List<NominaEntity> Nomina12List;


        string settings;
        DataSet xmlDataSet;
        cfdv3_2.ComprobanteConcepto concepto;

        bool debugVisual;
        bool bitacora;
        string ErrorPath;
        List<CFDLib.Entities.NominaEntity> nominaList;
        #endregion

        #region 1- llenado de parametros
        // Blocks until the dialog closes. The result is an empty string unless OnOkClick accepted
        // the inputs, in which case it looks like "C:\in\a.xml|C:\logs|False|True".
        settings = PromptForSettings(StringResources.GetString(87681123));

        if (string.IsNullOrEmpty(settings))
        {
            return;
        }

        // Args = AGRUPADOR | ERROR PATH | DEBUGVISUAL | BITACORA
        filePath = settings.Split('|')[0];

        // Tracing "C:\in\a.xml|C:\logs|False|True": filePath becomes C:\in\a.xml, ErrorPath
        // becomes C:\logs joined with a resource-formatted file name stamped with the current
        // time, debugVisual is false and bitacora is true. An empty second field leaves ErrorPath
        // empty. OnOkClick insists on a log folder whenever the last flag is true.
        if (string.IsNullOrEmpty(settings.Split('|')[1]))
        {
            ErrorPath = string.Empty;
        }
        else
        {
            ErrorPath = System.IO.Path.Combine(settings.Split('|')[1], string.Format(StringResources.GetString(87681028), DateTime.Now.ToString(StringResources.GetString(87681143))));
        }

        // Convert.ToBoolean accepts the "True" and "False" text that bool.ToString produced in
        // OnOkClick. Any other text throws FormatException, and since these lines sit outside the
        // try block, that exception reaches the caller.
        debugVisual = System.Convert.ToBoolean(settings.Split('|')[2]);
        bitacora = System.Convert.ToBoolean(settings.Split('|')[3]);
        #endregion

        // Covers setup, the file loop and the book updates. A failure that escapes the per-file
        // handler shows its message and sets errorMessage. The finally block always shows the
        // completion message.
        try
        {
            #region instancias
            CLS_Bitacora_BAL bitacoraBal = new CLS_Bitacora_BAL() { ConnectionString = LORVAVEX.PROCNASA.GLOBAL.CONFIG.CONN_STRING_BOOK };
            CLS_SATProcess_DAL satDAL = new CLS_SATProcess_DAL();
            bitacoraInfo = new CLS_BitacoraInfo();
            gMaestraInfo = new CLS_gMaestraInfo();
            CLS_gMaestraSAT_BAL homologacionBAL = new CLS_gMaestraSAT_BAL();
            CLS_gMaestraSAT_DAL HomologacionDAL = new CLS_gMaestraSAT_DAL();
            CLS_CompaniaBAL compania_BAL = new CLS_CompaniaBAL();
            // Company info, general config, grouping list and company list are fetched once and
            // handed to each CLS_IoXML_BAL. generalConfigInfo also supplies
            // FolderFacturasEmitidas, which the per-file finally block uses.
            CLS_CompaniaInfo CompaniaInfo = compania_BAL.GetCompaniaInfo();
            generalConfigInfo = generalConfigBal.GetGeneralConfigInfo();

            var agrupacionesList = new CLS_AgrupacionesSAT_BAL().GetAgreupacionesDefault();
            var companyList = new CLS_ComConBAL().GetEntityObjects();


            generalConfigInfo = generalConfigBal.GetGeneralConfigInfo();

            #endregion

            // keepSourceFile is never changed below, so a successful import leaves the source file
            // where it was. flagDeleteXML is reset for each file and gates the whole
            // move-and-cleanup step in the finally block.
            bool keepSourceFile = true;
            bool flagDeleteXML = true;

            if (debugVisual)
            {
                // Step messages appear only when Print Steps was ticked. Errors are still shown in
                // message boxes regardless of this flag.
                System.Windows.Forms.MessageBox.Show(string.Format("{0} - {1}", DateTime.Now, "Entrando a revisar"));
            }

            if (bitacora)
            {
                // This is the only write to the ErrorPath text file. Per-file results go to the
                // log table through bitacoraBal instead.
                System.IO.File.AppendAllText(ErrorPath, string.Format("{0} - {1} {2}", DateTime.Now, "Entrando a revisar", Environment.NewLine));
            }

            InitializeDatasets(homologacionBAL);

            // The list only ever holds the one chosen path, so the loop runs once. It still gives
            // that file its own try/catch/finally and its own log entry.
            List<string> fileNamesList = new List<string>();
            fileNamesList.Add(filePath);
            foreach (string fileName in fileNamesList)
            {
                string errores = string.Empty;
                flagDeleteXML = true;
                try
                {
                    // Takes the text between the last backslash and the last dot. For
                    // "C:\in\ABC.xml" the backslash sits at index 5 and the dot at 9, so the
                    // substring starts at 6 with length 9-5-1 = 3, giving "ABC". This name is used
                    // if the file fails before its uuid is read.
                    currentUuid = fileName.Substring(fileName.LastIndexOf('\\') + 1, fileName.LastIndexOf('.') - fileName.LastIndexOf('\\') - 1);

                    // A missing file clears flagDeleteXML, so the finally block skips the
                    // Procesados move. A log entry is still written.
                    if (!File.Exists(fileName))
                    {
                        flagDeleteXML = false;
                        throw new Exception("Archivo no encontrado");
                    }

                    bitacoraInfo = new CLS_BitacoraInfo();
                    ioXML = new CLS_IoXML_BAL() { DalvatixInfo = CompaniaInfo, GralConfig = generalConfigInfo, AgrupacionesList = agrupacionesList, CompanyList = companyList };

                    // When IsValid is false, nothing is parsed or saved and an exception is
                    // raised, so errores records the file as failed for the log entry.
                    if (ioXML.IsValid(fileName))
                    {
                        // The raw XML text is read first, a base comprobante object is built from
                        // it, and then the version taken from that text picks the typed parser
                        // below.
                        gMaestraInfo = new CLS_gMaestraInfo();
                        gMaestraInfo.XML = ioXML.ReadTextFile(fileName);
                        gComprobanteInfo = CLS_IoXMLBAL.CreategComprobanteObject(null, gMaestraInfo, 0);
                        onlyCFDIV33 = new cfdv3_3.Comprobante();
                        onlyCFDI = new cfdv3_2.Comprobante();
                        var version = homologacionBAL.GetVersionComprobante(gMaestraInfo.XML);

                        // Any version text other than exactly "3.3" goes to the cfdv3_2 path.
                        if (version == "3.3")
                        {
                            onlyCFDIV33 = cfdv3_3.Comprobante.LoadFromFile(fileName);
                            gMaestraInfo = ioXML.GetXMLInfo3_3(gMaestraInfo, onlyCFDIV33, bitacoraInfo);

                            ioXML.SetRetencionesLocales33(onlyCFDIV33);
                            gComprobanteInfo = ioXML.CreategComprobanteObject3_3(gComprobanteInfo, onlyCFDIV33, fileName);

                            // From here on, currentUuid holds the uuid read from the XML rather
                            // than the file name. The Procesados copy and the log entry's FileName
                            // use this value.
                            currentUuid = gMaestraInfo.uuid;

                            if (debugVisual)
                            {
                                System.Windows.Forms.MessageBox.Show(string.Format("{0} - Se ha detectado {1}: {2} con origen {3} y el tipo {4}", DateTime.Now, "Agrupador a relacionar", gMaestraInfo.AgrupacionId, gMaestraInfo.Origen, gMaestraInfo.TipoComprobante));
                            }

                            // Receives the previous addendaNumOrden and may return null. The log
                            // text below handles both cases.
                            addendaNumOrden = ReadOrderNumber(gMaestraInfo, addendaNumOrden);

                            ParseVoucherXml(gMaestraInfo);

                            // Each 3.3 import appends to a new file in the application startup
                            // folder. The name ends in DateTime.Now.Ticks, so separate runs
                            // normally write separate files.
                            using (StreamWriter sw = File.AppendText(string.Format(@"{0}\Logs.Log.{1}", System.Windows.Forms.Application.StartupPath, DateTime.Now.Ticks)))
                            {
                                if (addendaNumOrden != null)
                                {
                                    sw.WriteLine("IDCompNum: " + addendaNumOrden.numOrden + " UUID: " + addendaNumOrden.UUID);
                                }
                                else
                                {
                                    sw.WriteLine("No se encontró relacionado");
                                }

                                sw.Close();
                            }
                        }
                        else
                        {
                            onlyCFDI = cfdv3_2.Comprobante.LoadFromFile(fileName);
                            gMaestraInfo = ioXML.GetXMLInfo(gMaestraInfo, onlyCFDI, bitacoraInfo);
                            // The ISH tax step runs only on the older path. The 3.3 path uses
                            // SetRetencionesLocales33 instead.
                            ioXML.SetImpuestoISH(ref gMaestraInfo, onlyCFDI);
                            gComprobanteInfo = CLS_IoXMLBAL.CreategComprobanteObject(gComprobanteInfo, onlyCFDI, fileName);

                            currentUuid = gMaestraInfo.uuid;

                            addendaNumOrden = ReadOrderNumber(gMaestraInfo, addendaNumOrden);

                            ParseVoucherXml(gMaestraInfo);
                        }

                        var impuestosTrasladadosList = ioXML.GetImpuestosTrasladados();
                        var impuestosRetenidosList = ioXML.GetImpuestosRetenidos();
                        // The count of this list decides below whether the voucher is saved once
                        // or once per payment.
                        pagosList = ioXML.GetPagos();
                        if (debugVisual && pagosList.Count > 0)
                        {
                            System.Windows.Forms.MessageBox.Show(string.Format("{0} - Se ha detectado {1}: {2}", DateTime.Now, "Complementos de pago", pagosList.Count));
                        }

                        var comercioExterior = ioXML.GetComercioExteriorList();

                        // These lookups' results are discarded. Only the tableSpN names are passed
                        // to Save2, and FACTURA_VENTA and VENTAS are passed as literal names.
                        maestraData.GetHeaderTableName("FACTURA_VENTA");
                        maestraData.GetHeaderTableName("VENTAS");
                        string tableSp1 = maestraData.GetHeaderTableName("CUENTAS_POR_COBRAR");
                        string tableSp3 = maestraData.GetDetailTableName("CUENTAS_POR_COBRAR");
                        string tableSp4 = maestraData.GetHeaderTableName("PAGOS_PARCIALIDAD");
                        string tableSp5 = maestraData.GetHeaderTableName("TIPO_GASTO");
                        string tableSp6 = maestraData.GetHeaderTableName("NCR_GASTO");
                        string tableSp7 = maestraData.GetHeaderTableName("DETALLE_GASTO");
                        string tableSp8 = maestraData.GetHeaderTableName("TIPO_CONTABILIDAD");
                        string tableSp9 = maestraData.GetHeaderTableName("RECIBOS_BANCOS");
                        string tableSp10 = maestraData.GetHeaderTableName("PagosComputarizados");
                        string tableSp11 = maestraData.GetHeaderTableName("PagosDocInfo");
                        string tableSp12 = maestraData.GetHeaderTableName("FacturasRelacionadosPago");
                        string tableSp15 = maestraData.GetHeaderTableName("IMPUESTO_NOTA_CREDITO");
                        maestraData.GetHeaderTableName("CONCEPTO_FACTURA_VENTA");
                        maestraData.GetHeaderTableName("CONCEPTO_VENTAS");
                        maestraData.GetDetailTableName("CONCEPTO_VENTAS");

                        CLS_ReciboSAT_BAL reciboBAL = new CLS_ReciboSAT_BAL();

                        // Stays an empty cfdv3_2 object unless Origen is "Pagos". Save2 receives
                        // it either way.
                        cfdv3_2.Comprobante _comprobanteInfo = new cfdv3_2.Comprobante();
                        Nomina12List = new List<NominaEntity>();
                        var _nominaInfo = new CFDLib.Entities.NominaEntity();
                        nominaList = new List<CFDLib.Entities.NominaEntity>();

                        // Save2 and the payroll readers take the older cfdv3_2 shape, so a 3.3
                        // payment voucher is copied into it field by field. Receiver address parts
                        // are not copied and are set to empty strings rather than left null.
                        if (gMaestraInfo.Origen == "Pagos")
                        {
                            if (version == "3.3")
                            {
                                _comprobanteInfo.Complemento = new cfdv3_2.ComprobanteComplemento();
                                _comprobanteInfo.Complemento.Any = onlyCFDIV33.Complemento.Any;
                                _comprobanteInfo.Emisor = new cfdv3_2.ComprobanteEmisor();
                                _comprobanteInfo.Emisor.rfc = onlyCFDIV33.Emisor.Rfc;
                                _comprobanteInfo.Emisor.nombre = onlyCFDIV33.Emisor.Nombre;
                                _comprobanteInfo.Receptor = new cfdv3_2.ComprobanteReceptor();
                                _comprobanteInfo.Receptor.rfc = onlyCFDIV33.Receptor.Rfc;
                                _comprobanteInfo.Receptor.nombre = onlyCFDIV33.Receptor.Nombre;
                                _comprobanteInfo.Receptor.Domicilio = new cfdv3_2.t_Ubicacion();
                                _comprobanteInfo.Receptor.Domicilio.calle = string.Empty;
                                _comprobanteInfo.Receptor.Domicilio.noExterior = string.Empty;
                                _comprobanteInfo.Receptor.Domicilio.noInterior = string.Empty;
                                _comprobanteInfo.Receptor.Domicilio.referencia = string.Empty;
                                _comprobanteInfo.Receptor.Domicilio.colonia = string.Empty;
                                _comprobanteInfo.Receptor.Domicilio.localidad = string.Empty;
                                _comprobanteInfo.Receptor.Domicilio.municipio = string.Empty;
                                _comprobanteInfo.Receptor.Domicilio.estado = string.Empty;
                                _comprobanteInfo.Receptor.Domicilio.pais = string.Empty;
                                _comprobanteInfo.Receptor.Domicilio.codigoPostal = string.Empty;
                                _comprobanteInfo.serie = onlyCFDIV33.Serie;
                                _comprobanteInfo.folio = onlyCFDIV33.Folio;
                                _comprobanteInfo.Moneda = onlyCFDIV33.Moneda;
                                // The older shape stores the exchange rate as text, so the 3.3
                                // value is converted with ToString.
                                _comprobanteInfo.TipoCambio = onlyCFDIV33.TipoCambio.ToString();
                                _comprobanteInfo.metodoDePago = onlyCFDIV33.MetodoPago;
                                _comprobanteInfo.condicionesDePago = onlyCFDIV33.CondicionesDePago;
                                _comprobanteInfo.formaDePago = onlyCFDIV33.FormaPago;
                                _comprobanteInfo.subTotal = onlyCFDIV33.SubTotal;
                                _comprobanteInfo.total = onlyCFDIV33.Total;
                                // Each 3.3 concept is copied with its unit key (ClaveUnidad)
                                // placed in unidad. Other concept data is not carried over.
                                _comprobanteInfo.Conceptos = new List<cfdv3_2.ComprobanteConcepto>();
                                foreach (var ci in onlyCFDIV33.Conceptos)
                                {
                                    concepto = new cfdv3_2.ComprobanteConcepto();
                                    concepto.cantidad = ci.Cantidad;
                                    concepto.descripcion = ci.Descripcion;
                                    concepto.importe = ci.Importe;
                                    concepto.noIdentificacion = ci.NoIdentificacion;
                                    concepto.unidad = ci.ClaveUnidad;
                                    concepto.valorUnitario = ci.ValorUnitario;
                                    _comprobanteInfo.Conceptos.Add(concepto);
                                }
                                // Indexes the first concept, so a 3.3 payment voucher with no
                                // concepts throws here. That exception is caught below and the
                                // file is logged as failed.
                                _comprobanteInfo.Conceptos[0].descripcion = onlyCFDIV33.Conceptos[0].Descripcion;
                            }
                            else
                            {
                                // The older-schema parse is used as-is; the same object is shared,
                                // not a copy.
                                _comprobanteInfo = onlyCFDI;
                            }

                            // The file is read a second time as a generic DataSet only to find a
                            // Nomina table with a Version column. The first Nomina row's version
                            // picks the 1.2 reader or the other payroll reader.
                            xmlDataSet = new DataSet();
                            xmlDataSet.ReadXml(fileName);
                            if (xmlDataSet != null && xmlDataSet.Tables.Contains("Nomina") && xmlDataSet.Tables["Nomina"].Rows.Count > 0 && xmlDataSet.Tables["Nomina"].Columns.Contains("Version"))
                            {
                                if (xmlDataSet.Tables["Nomina"].Rows[0]["Version"].ToString() == "1.2")
                                { Nomina12List = reciboBAL.CreateNomina12Object3_3_List(xmlDataSet, _comprobanteInfo); }
                                else
                                {
                                    nominaList = reciboBAL.CreateNominaObject_List(fileName, _comprobanteInfo);
                                }
                            }
                        }


                        {
                            int tipoCosto = 0;
                            // With no payments and no payroll rows, Save2 runs once with the empty
                            // lists and the empty _nominaInfo. A non-empty return string means
                            // failure and is rethrown so the catch and finally blocks record it.
                            if (pagosList.Count == 0 && Nomina12List.Count == 0 && nominaList.Count == 0)
                            {
                                errores = HomologacionDAL.Save2(gMaestraInfo, gComprobanteInfo, impuestosTrasladadosList, impuestosRetenidosList,
                                                                                     "FACTURA_VENTA", "VENTAS", tableSp1, tableSp3, tableSp15, tableSp4, tableSp5, tableSp6, tableSp7, tableSp8, ref tipoCosto,
                                                                                     pagosList, Nomina12List, tableSp9, _comprobanteInfo, _nominaInfo, comercioExterior, tableSp10, tableSp11, tableSp12, null, string.Empty, null, string.Empty, string.Empty);
                                if (!string.IsNullOrEmpty(errores))
                                {
                                    throw new Exception(errores);
                                }
                            }
                            else
                            {
                                // The first item keeps the voucher uuid and later items get an
                                // index suffix. With uuid "X" and three payments, the saves run
                                // under X, X_1 and X_2, updating both gMaestraInfo and
                                // gComprobanteInfo so the two stay matched.
                                var uuidOriginal = gMaestraInfo.uuid;
                                if (pagosList.Count > 0)
                                {
                                    // Each payment is saved on its own as a one-item list, while
                                    // the payroll lists are passed whole. The first failing save
                                    // throws and stops the remaining payments.
                                    for (var job = 0; job < pagosList.Count; job++)
                                    {
                                        var oneRowInList = new List<CLS_PagoSATInfo>();
                                        oneRowInList.Add(pagosList[job]);

                                        if (job > 0)
                                        {
                                            gMaestraInfo.uuid = string.Format("{0}_{1}", uuidOriginal, job.ToString());
                                            gComprobanteInfo.UUID = string.Format("{0}_{1}", uuidOriginal, job.ToString());
                                        }

                                        var pagosResult = HomologacionDAL.Save2(gMaestraInfo, gComprobanteInfo, impuestosTrasladadosList, impuestosRetenidosList,
                                            "FACTURA_VENTA", "VENTAS", tableSp1, tableSp3, tableSp15, tableSp4, tableSp5, tableSp6, tableSp7, tableSp8, ref tipoCosto,
                                            oneRowInList, Nomina12List, tableSp9, _comprobanteInfo, _nominaInfo, comercioExterior, tableSp10, tableSp11, tableSp12, null, string.Empty, null, string.Empty, string.Empty);
                                        if (debugVisual)
                                        {
                                            System.Windows.Forms.MessageBox.Show(string.Format("{0} - Se ha detectado {1}: {2}", DateTime.Now, "Respuesta  del método save en Pagos", pagosResult));

                                        }
                                        if (!string.IsNullOrEmpty(pagosResult))
                                        {
                                            throw new Exception(pagosResult);
                                        }
                                    }

                                }

                                if (Nomina12List.Count > 0)
                                {
                                    // Each payroll 1.2 row is saved alone, with pagosList passed
                                    // whole. A non-empty result aborts the loop through the thrown
                                    // exception.
                                    for (var job = 0; job < Nomina12List.Count; job++)
                                    {
                                        var oneRowInList = new List<CFDLib.Entities.Complementos.Nomina12.NominaEntity>();
                                        oneRowInList.Add(Nomina12List[job]);

                                        if (job > 0)
                                        {
                                            gMaestraInfo.uuid = string.Format("{0}_{1}", uuidOriginal, job.ToString());
                                            gComprobanteInfo.UUID = string.Format("{0}_{1}", uuidOriginal, job.ToString());
                                        }

                                        var pagosResult = HomologacionDAL.Save2(gMaestraInfo, gComprobanteInfo, impuestosTrasladadosList, impuestosRetenidosList,
                                            "FACTURA_VENTA", "VENTAS", tableSp1, tableSp3, tableSp15, tableSp4, tableSp5, tableSp6, tableSp7, tableSp8, ref tipoCosto,
                                            pagosList, oneRowInList, tableSp9, _comprobanteInfo, _nominaInfo, comercioExterior, tableSp10, tableSp11, tableSp12, null, string.Empty, null, string.Empty, string.Empty);
                                        if (debugVisual)
                                        {
                                            System.Windows.Forms.MessageBox.Show(string.Format("{0} - Se ha detectado {1}: {2}", DateTime.Now, "Respuesta  del método save en Nomina12", pagosResult));

                                        }
                                        if (!string.IsNullOrEmpty(pagosResult))
                                        {
                                            throw new Exception(pagosResult);
                                        }
                                    }

                                }
                                if (nominaList.Count > 0)
                                {
                                    // Entries from the other payroll reader go one at a time
                                    // through the _nominaInfo argument, not through a list
                                    // argument.
                                    for (var job = 0; job < nominaList.Count; job++)
                                    {
                                        if (job > 0)
                                        {
                                            gMaestraInfo.uuid = string.Format("{0}_{1}", uuidOriginal, job.ToString());
                                            gComprobanteInfo.UUID = string.Format("{0}_{1}", uuidOriginal, job.ToString());
                                        }

                                        var pagosResult = HomologacionDAL.Save2(gMaestraInfo, gComprobanteInfo, impuestosTrasladadosList, impuestosRetenidosList,
                                            "FACTURA_VENTA", "VENTAS", tableSp1, tableSp3, tableSp15, tableSp4, tableSp5, tableSp6, tableSp7, tableSp8, ref tipoCosto,
                                            pagosList, Nomina12List, tableSp9, _comprobanteInfo, nominaList[job], comercioExterior, tableSp10, tableSp11, tableSp12, null, string.Empty, null, string.Empty, string.Empty);
                                        if (debugVisual)
                                        {
                                            System.Windows.Forms.MessageBox.Show(string.Format("{0} - Se ha detectado {1}: {2}", DateTime.Now, "Respuesta  del método save en Nomina12.3", pagosResult));

                                        }
                                        if (!string.IsNullOrEmpty(pagosResult))
                                        {
                                            throw new Exception(pagosResult);
                                        }
                                    }

                                }
                            }




                            // Fills the shared book fields by ref for this file's origin. Any
                            // exception from it is discarded, so it never marks the file as
                            // failed.
                            var automation = new CLS_AdditionalComponentsBAL();
                            try
                            {
                                automation.FillAdditionalBooks(gMaestraInfo.Origen, fileName, ref clientBooks, ref supplierBooks, ref employeeBooks, ref productBooks, ref supplierProductBooks, ref employeeConceptBooks);
                            }
                            catch (Exception)
                            {
                            }

                        }


                    }
                    else
                    {
                        throw new Exception("Archivo no válido");
                    }
                }
                catch (Exception ex)
                {
                    // Every per-file failure shows a message box, even when Print Steps is off.
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    // The stored message is cut to 100 characters with "..." and SQL-escaped,
                    // because it ends up in the log table through bitacoraBal.
                    errores = LORVAVEX.PROCNASA.Funciones.sqlEscape(LORVAVEX.PROCNASA.Funciones.StringLimit(ex.Message, 100, "..."));
                }
                finally
                {

                    // Skipped only when the source file was missing. Otherwise the Procesados
                    // folder under FolderFacturasEmitidas is created on demand.
                    if (flagDeleteXML)
                    {
                        string processedFolder = string.Format(@"{0}\Procesados", generalConfigInfo.FolderFacturasEmitidas);
                        if (!Directory.Exists(processedFolder)) { Directory.CreateDirectory(processedFolder); }

                        // The target is named from currentUuid. Any existing file of that name is
                        // deleted first, even on success, so File.Move never meets an existing
                        // target.
                        string attachedFileName = System.IO.Path.Combine(processedFolder, string.Format("{0}.xml", currentUuid));
                        if (File.Exists(attachedFileName)) { File.Delete(attachedFileName); }

                        // On success the source stays, since keepSourceFile is true. On failure
                        // the source is moved into Procesados and the error text gains the
                        // destination path.
                        if (string.IsNullOrEmpty(errores))
                        { if (!keepSourceFile) { if (File.Exists(fileName)) { File.Delete(fileName); } } }
                        else
                        { if (File.Exists(fileName)) { File.Move(fileName, attachedFileName); } }

                        if (!string.IsNullOrEmpty(errores)) { errores = string.Format("{0} <-> Archivo enviado a: {1}", errores, attachedFileName); }
                    }

                    // One log row is written for every file, whether it succeeded, failed or was
                    // missing. An empty errores means success.
                    bitacoraInfo = new CLS_BitacoraInfo();
                    bitacoraInfo.Message = string.IsNullOrEmpty(errores) ? "Importado Exitosamente" : errores;
                    bitacoraInfo.Evento = "Importación Vales de despensa v33";
                    bitacoraInfo.FileName = string.Format("{0}.xml", currentUuid);
                    bitacoraInfo.FullFileName = fileName;
                    bitacoraInfo.FechaImportacion = DateTime.Now;
                    bitacoraInfo.XML = (gMaestraInfo == null || string.IsNullOrEmpty(gMaestraInfo.XML)) ? string.Empty : gMaestraInfo.XML;
                    // Origen falls back to "CFD" when parsing never set one, for example when the
                    // file was invalid.
                    bitacoraInfo.Origen = string.IsNullOrEmpty(gMaestraInfo.Origen) ? "CFD" : gMaestraInfo.Origen;
                    bitacoraInfo.FechaDeEvento = DateTime.Now;
                    bitacoraInfo.Usuario = LORVAVEX.PROCNASA.GLOBAL.gUsuario.Login;
                    bitacoraBal.Save(bitacoraInfo);                  }

            }

            try
            {
                // Each book is saved once after the loop, and only when its import flag is on, the
                // book exists and its header table has rows. Any failure here is discarded, so a
                // partial set of updates goes unreported.
                if (importClient && clientBooks != null && clientBooks.HeaderTable.Rows.Count > 0)
                {
                    clientBooks.Update();
                }

                if (importSupplier && supplierBooks != null && supplierBooks.HeaderTable.Rows.Count > 0)
                {
                    supplierBooks.Update();
                }

                if (importEmployee && employeeBooks != null && employeeBooks.HeaderTable.Rows.Count > 0)
                {
                    employeeBooks.Update();
                }
                if (importProduct && productBooks != null && productBooks.HeaderTable.Rows.Count > 0)
                {
                    productBooks.Update();
                }

                if (importSupplierProduct && supplierProductBooks != null && supplierProductBooks.HeaderTable.Rows.Count > 0)
                {
                    supplierProductBooks.Update();
                }

                if (importEmployeeConcept && employeeConceptBooks != null && employeeConceptBooks.HeaderTable.Rows.Count > 0)
                {
                    employeeConceptBooks.Update();
                }

            }
            catch
            {

            }


        }
        catch (Exception ex)
        {
            System.Windows.Forms.MessageBox.Show(ex.Message);
            // Wraps the message in a fixed tag pair so the caller can read the result from
            // errorMessage.
            this.errorMessage = string.Format("<LORVAVEX MINETRA><RES>{0}</RES></LORVAVEX MINETRA>", ex.Message);
        }
        finally
        {
            // Runs for every path that got past the early return, including failures.
            System.Windows.Forms.MessageBox.Show("Proceso del Importador Finalizado");

        }

    }
    /// <summary>
    /// Builds a modal form on the fly. The index text goes into the title. The return value is the
    /// result label's text, which is empty unless OnOkClick accepted the inputs.
    /// </summary>
    public string PromptForSettings(string index)
    {
        using (Form msg = new Form())
        {
            msg.Name = "frmProcess";
            msg.Text = "Minetra Interface v1.1.0.0 - " + index;
            msg.Size = new System.Drawing.Size(300, 300);

            // Each control is docked to the bottom. OnOkClick and OnPathBoxDoubleClick find them
            // by Name through form.Controls, so renaming a control breaks those lookups.
            Label lbl0 = new Label();

            lbl0.Dock = DockStyle.Bottom;
            lbl0.Text = "Agregador Contable";
            msg.Controls.Add(lbl0);
            TextBox tb0 = new TextBox();

            tb0.Dock = DockStyle.Bottom;
            tb0.Name = "tbAgr";
            tb0.DoubleClick += new System.EventHandler(this.OnPathBoxDoubleClick);
            msg.Controls.Add(tb0);

            Label lbl1 = new Label();

            lbl1.Dock = DockStyle.Bottom;
            lbl1.Text = "Ruta de log de errores";
            msg.Controls.Add(lbl1);
            TextBox tb1 = new TextBox();
            tb1.Dock = DockStyle.Bottom;
            tb1.Name = "tbPRT";
            tb1.DoubleClick += new System.EventHandler(this.OnPathBoxDoubleClick);
            msg.Controls.Add(tb1);

            Button btn = new Button();
            btn.Dock = DockStyle.Bottom;
            btn.Name = "btnImportar";
            btn.Text = "Importar";
            btn.Click += new System.EventHandler(this.OnOkClick);
            msg.Controls.Add(btn);

            // lbl0 is reused for a new, empty label named lblResult. It carries the packed
            // settings string back to the caller once the form closes.
            lbl0 = new Label();
            lbl0.Dock = DockStyle.Bottom;
            lbl0.Name = "lblResult";
            lbl0.Text = string.Empty;
            msg.Controls.Add(lbl0);

            // The two check boxes become the third and fourth fields of the result string: Print
            // Steps gives debugVisual, and Show Errors gives the flag that requires a log folder.
            CheckBox chk = new CheckBox();
            chk.Dock = System.Windows.Forms.DockStyle.Bottom;
            chk.Name = "cbxDebugVisual";
            chk.Text = "Print Steps";
            msg.Controls.Add(chk);

            chk = new CheckBox();
            chk.Dock = System.Windows.Forms.DockStyle.Bottom;
            chk.Name = "cbxDebugTextFile";
            chk.Text = "Show Errors";
            msg.Controls.Add(chk);


            // Returns when OnOkClick closes the form or when the user closes the window, in which
            // case lblResult stays empty.
            msg.ShowDialog();

            string retVal = msg.Controls["lblResult"].Text;
            return retVal;
        }
    }

    // El boton del formulario valida si hay algun campo pendiente de llenar
    private void OnOkClick(object sender, EventArgs e)
    {
        // The button was added directly to the form's Controls, so its Parent is the form.
        Form form = (Form)((Button)sender).Parent;
        try
        {

            string agrupacionPath = form.Controls["tbAgr"].Text;
            string logPath = form.Controls["tbPRT"].Text;
            bool debugVisual = ((CheckBox)form.Controls["cbxDebugVisual"]).Checked;
            bool debugTextFile = ((CheckBox)form.Controls["cbxDebugTextFile"]).Checked;

            // Checks run in order and the first failure is shown in a message box. The form stays
            // open and lblResult is left unchanged, so the user can correct the input and retry.
            if (string.IsNullOrEmpty(agrupacionPath)) { throw new Exception("Especificar un agrupador válido"); }
            if (!File.Exists(agrupacionPath)) { throw new Exception("El archivo no existe"); }

            // The log folder is only required when Show Errors is ticked. Otherwise an empty or
            // missing folder is accepted.
            if (debugTextFile && string.IsNullOrEmpty(logPath)) { throw new Exception("Para la bitácora debe de especificar la ruta de salida válida"); }
            if (debugTextFile && !Directory.Exists(logPath)) { throw new Exception("Para la bitácora debe de especificar la ruta de salida válida"); }

            // bool.ToString writes "True" or "False", for example "C:\in\a.xml||True|False".
            // ImportInvoices2 splits this string on '|', so the result must have exactly four
            // fields.
            form.Controls["lblResult"].Text = string.Format("{0}|{1}|{2}|{3}", agrupacionPath, logPath, debugVisual, debugTextFile);
            form.Close();
        }
        catch (Exception ep)
        {
            MessageBox.Show(string.Format("Validación de párametros: {0}", ep.Message));
        }
    }

    /// <summary>
    /// A shared handler for both path boxes, switched on the sender's Name.
    /// </summary>
    private void OnPathBoxDoubleClick(object sender, EventArgs e)
    {
        System.Windows.Forms.TextBox tb = (TextBox)sender;
        System.Windows.Forms.Form form = (System.Windows.Forms.Form)tb.Parent;
        string tbName = tb.Name;

        if (tbName == "tbAgr")
        {
        OpenFileDialog openFileDialog = new OpenFileDialog();
        openFileDialog.Filter = "Archivos CSV (*.csv)|*.csv";
        openFileDialog.ShowDialog();

        // A cancelled dialog leaves FileName empty, so File.Exists is false and the text box keeps
        // its old value.
        if (openFileDialog.CheckFileExists && File.Exists(openFileDialog.FileName)) { form.Controls["tbAgr"].Text = openFileDialog.FileName; }
        }

        if (tbName == "tbPRT")
        {
            var dialog = new FolderBrowserDialog();
            dialog.ShowDialog();

            // A cancelled folder dialog leaves SelectedPath empty, so Directory.Exists is false
            // and the text box is left unchanged.
            if (Directory.Exists(dialog.SelectedPath))
            {
                form.Controls["tbPRT"].Text = dialog.SelectedPath;
            }
        }
    }

    #region properties

    /// <summary>
    /// Plain get/set pairs over the matching fields, with no validation.
    /// </summary>
    public string GetFileName() { return fileName; }
    public void SetFileName(string value) { fileName = value; }

    public DataTable GetDataTable() { return dataTable; }
    public void SetDataTable(DataTable value) { dataTable = value; }

    public int GetPosition() { return position; }
    public void SetPosition(int value) { position = value; }

    public string GetLabel() { return label; }
    public void SetLabel(string value) { label = value; }

    public string GetNote() { return note; }
    public void SetNote(string value) { note = value; }
    #endregion
}
