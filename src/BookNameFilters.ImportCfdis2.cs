/*
 * Imports downloaded CFDI XML files for one period and one direction (issued or received) into the
 * book tables, in batches pulled from the database until a processed-count target is reached or
 * the control flags and an empty batch end the loop. ImportCfdis2 reads folder settings and import
 * flags, then opens the lookup datasets through InitializeDatasets. For each batch it parses every
 * file as version 3.3 or 3.2, saves it through Save2, and for payment or payroll complements saves
 * one record per item. Each file then goes through shared bookkeeping: success or failure records,
 * the observations folder and a log entry. Catalog data is gathered through importUtil and written
 * once per batch. CreateNumberedRow is a separate helper that clones a table row with a 1-based
 * number.
 */
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.DefaultBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.SATProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.ComercioExterior;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.Pagos;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATProcess;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.PROCNASA;
using LORVAVEX.PROCNASA.BackgroundTask;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Cfdv32 = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2;
using Cfdv33 = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_3;

internal sealed partial class BookNameFilters
{
    /// <summary>
    /// Runs the batch import loop for cfdiType using the class fields periodId, downloadBatchSize,
    /// expectedCount, processedCount and completionMessage. It leaves the loop only by the while
    /// condition or by throwing; reaching expectedCount throws completionMessage on purpose, and
    /// the outer finally treats that message as normal completion rather than an error.
    /// </summary>
    private void ImportCfdis2(CLS_SATProcess.CFDIType cfdiType)
    {
        try
        {
            // The flag is true when the configured license serial contains this fixed substring.
            // It enables the order-number addenda, the ShellPresentacion table name and the
            // isMisatix modes of the DAL and BAL objects.
            bool isMisatix = LORVAVEX.PROCNASA.GLOBAL.CONFIG.LicenseSerial.Contains("CCD3081243A1");
            LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_AddendaNumOrden_Info addendaContpaq = new LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_AddendaNumOrden_Info();
            CLS_ValesDeDespensa_Info valesDeDespensa = new CLS_ValesDeDespensa_Info();
            CLS_Bitacora_BAL bitacoraBal = new CLS_Bitacora_BAL();
            bitacoraBal.ConnectionString = LORVAVEX.PROCNASA.GLOBAL.CONFIG.CONN_STRING_BOOK;
            CLS_SATProcess_DAL satProcessDal = new CLS_SATProcess_DAL();
            satProcessDal.IsMISATIX = isMisatix;
            CLS_BitacoraInfo bitacoraInfo = new CLS_BitacoraInfo();
            LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.CLS_gMaestraInfo maestraInfo = new LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.CLS_gMaestraInfo();
            CLS_gMaestraSAT_BAL maestraSatBal = new CLS_gMaestraSAT_BAL();
            maestraSatBal.SetIsMisatix(isMisatix);
            CLS_gMaestraSAT_DAL maestraSatDal = new CLS_gMaestraSAT_DAL();
            CLS_CompaniaBAL companiaBal = new CLS_CompaniaBAL();
            CLS_CompaniaInfo companiaInfo = companiaBal.GetCompaniaInfo();
            // generalConfigInfo is a shared field; the folder paths below and the observations
            // folder in the per-file finally block both read it.
            generalConfigInfo = generalConfigBal.GetGeneralConfigInfo();
            List<CLS_AgrupacionesInfo> agrupacionesList = new CLS_AgrupacionesSAT_BAL().GetAgreupacionesDefault();
            List<CLS_CompConInfo> companyList = new CLS_ComConBAL().GetEntityObjects();
            // When a folder setting is the literal "Main Folder" it is placed under the startup
            // path; otherwise the setting is used as a base path. For example, a setting "D:/cfdi"
            // with periodId 7 gives "D:/cfdi/7/".
            issuedFolderPath = ((generalConfigInfo.FolderFacturasEmitidas == "Main Folder") ? (GetStartupPath() + "/" + generalConfigInfo.FolderFacturasEmitidas + "/" + periodId + "/") : (generalConfigInfo.FolderFacturasEmitidas + "/" + periodId + "/"));
            receivedFolderPath = ((generalConfigInfo.FolderFacturasRecibidas == "Main Folder") ? (GetStartupPath() + "/" + generalConfigInfo.FolderFacturasRecibidas + "/" + periodId + "/") : (generalConfigInfo.FolderFacturasRecibidas + "/" + periodId + "/"));
            issuedRetentionsPath = ((generalConfigInfo.FolderRetencionesEmitidas == "Main Folder") ? (GetStartupPath() + "/" + generalConfigInfo.FolderRetencionesEmitidas + "/" + periodId + "/") : (generalConfigInfo.FolderRetencionesEmitidas + "/" + periodId));
            receivedRetentionsPath = ((generalConfigInfo.FolderRetencionesRecibidas == "Main Folder") ? (GetStartupPath() + "/" + generalConfigInfo.FolderRetencionesRecibidas + "/" + periodId + "/") : (generalConfigInfo.FolderRetencionesRecibidas + "/" + periodId + "/"));
            DirectoryInfo issuedDirectory = new DirectoryInfo(issuedFolderPath);
            DirectoryInfo receivedDirectory = new DirectoryInfo(receivedFolderPath);
            // Only the directory matching cfdiType is read; file paths for each batch are built
            // from its FullName.
            DirectoryInfo sourceDirectory = ((cfdiType == CLS_SATProcess.CFDIType.Emitted) ? issuedDirectory : receivedDirectory);
            // Only the first row of the existing config table is read, and an empty table throws
            // into the outer catch, which ends the import.
            DataRow configRow = FetchExistingTable().Rows[0];
            importClient = Convert.ToBoolean(configRow["TipoCliente"]);
            importSupplier = Convert.ToBoolean(configRow["Proveedor"]);
            importEmployee = Convert.ToBoolean(configRow["Empleado"]);
            importProduct = Convert.ToBoolean(configRow["Producto"]);
            importSupplierProduct = Convert.ToBoolean(configRow["ProveedorProducto"]);
            importEmployeeConcept = Convert.ToBoolean(configRow["ConceptoNom"]);
            // importFinished comes from FacturasRecibidasSAT and importPending from
            // FacturasEmitidasSAT. Both are read again after every batch, so the loop condition
            // follows changes made while the import runs.
            importFinished = Convert.ToBoolean(configRow["FacturasRecibidasSAT"]);
            importPending = Convert.ToBoolean(configRow["FacturasEmitidasSAT"]);
            bool deleteXMLFiles = Convert.ToBoolean(configRow["BorrarArchivos"]);
            // importUtil collects client, product, supplier and employee data from each parsed XML
            // through ReadXML and writes it once per batch through ImportData. Its six flags copy
            // the same config columns as the fields above.
            importUtil = new CLS_UtilImport
            {
                CallBack = new CLS_BackgroundCallBack(),
                CompanyInfo = companiaInfo,
                ImportClient = Convert.ToBoolean(configRow["TipoCliente"]),
                ImportProduct = Convert.ToBoolean(configRow["Producto"]),
                ImportSupplier = Convert.ToBoolean(configRow["Proveedor"]),
                ImportSupplierProduct = Convert.ToBoolean(configRow["ProveedorProducto"]),
                ImportEmployee = Convert.ToBoolean(configRow["Empleado"]),
                ImportEmployeeConcept = Convert.ToBoolean(configRow["ConceptoNom"])
            };
            // The datasets must be opened before the loop; they use the connection string of the
            // maestraSatBal built above.
            InitializeDatasets(maestraSatBal);
            List<string[]> observationList = new List<string[]>();
            int rowCount = 1;
            // The loop keeps going while either flag is false or the last batch returned rows. It
            // stops only when both flags are true and a batch comes back empty. For example, with
            // importPending and importFinished both true and rowCount 0, the loop ends.
            while (!importPending || (!importFinished || rowCount > 0))
            {
                List<string> files = new List<string>();
                // The observation list is rebuilt for each batch so BulkInsertRows at the end of
                // the iteration only sees that batch's rows.
                observationList = new List<string[]>();
                // Fetches at most downloadBatchSize downloaded CFDIs for this period and type. A
                // null result counts as zero rows, which triggers the idle sleep at the end of the
                // iteration.
                DataTable downloadedCFDIs = satProcessDal.GetDownloadedCFDIs(periodId, (int)cfdiType, downloadBatchSize);
                rowCount = downloadedCFDIs != null ? downloadedCFDIs.Rows.Count : 0;
                if (downloadedCFDIs != null && downloadedCFDIs.Rows.Count > 0)
                {
                    foreach (DataRow item in downloadedCFDIs.Rows)
                    {
                        // Each file path is "<source dir>/<UUID>.xml"; the per-file step below
                        // recovers the UUID by cutting this same pattern back out.
                        files.Add(string.Format("{0}/{1}.xml", sourceDirectory.FullName, item["UUID"].ToString()));
                        if ((bool)item["EsObservacion"])
                        {
                            // Rows flagged EsObservacion are kept as a pair of UUID and Fingreso,
                            // with a database null turned into an empty string.
                            observationList.Add(new string[2]
                            {
                                item["UUID"].ToString(),
                                (item["Fingreso"] == DBNull.Value) ? string.Empty : item["Fingreso"].ToString()
                            });
                        }
                    }
                }
                foreach (string filePath in files)
                {
                    // The counter goes up before the file is processed, so missing and failed
                    // files also count toward expectedCount.
                    processedCount++;
                    string errorText = string.Empty;
                    bool fileExists = true;
                    // The inner catch turns any per-file failure into errorText so the batch goes
                    // on. The finally then does the bookkeeping for success, failure and missing
                    // file alike. An exception thrown inside that finally reaches the outer catch
                    // and ends the whole import.
                    try
                    {
                        try
                        {
                            // Takes the text between the last "/" and ".xml". For example,
                            // "dir/7/ABC.xml" gives "ABC". The value is used in records and file
                            // names until the parsed UUID replaces it.
                            currentUuid = filePath.Substring(filePath.LastIndexOf("/") + 1, filePath.LastIndexOf(".xml") - filePath.LastIndexOf("/") - 1);
                            // A missing file sets fileExists to false, so the finally block skips
                            // the observation-folder moves and only writes a failure record with
                            // this message.
                            if (!File.Exists(filePath))
                            {
                                fileExists = false;
                                throw new Exception("[Archivo no existe]");
                            }
                            bitacoraInfo = new CLS_BitacoraInfo();
                            // A new ioXmlBal is built for each file, so the tax, payment and
                            // foreign-trade lists read from it below belong to this file's parse
                            // only.
                            CLS_IoXML_BAL ioXmlBal = new CLS_IoXML_BAL
                            {
                                DalvatixInfo = companiaInfo,
                                GralConfig = generalConfigInfo,
                                AgrupacionesList = agrupacionesList,
                                CompanyList = companyList
                            };
                            // A file that fails IsValid throws, so the finally block handles it
                            // as a failure.
                            if (ioXmlBal.IsValid(filePath))
                            {
                                maestraInfo = new LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.CLS_gMaestraInfo();
                                maestraInfo.XML = ioXmlBal.ReadTextFile(filePath, null);
                                CLS_gComprobanteInfo comp = CLS_IoXMLBAL.CreategComprobanteObject(null, maestraInfo, 0);
                                Cfdv33.Comprobante comprobante33 = new Cfdv33.Comprobante();
                                Cfdv32.Comprobante comprobante32 = new Cfdv32.Comprobante();
                                // The namespace string picks the parser. An exact match with the
                                // CFD 3 namespace takes the 3.3 branch; any other value takes the
                                // 3.2 branch.
                                string nameSpace = maestraSatBal.GetVersionComprobante(maestraInfo.XML);
                                if (nameSpace == "http://www.sat.gob.mx/cfd/3")
                                {
                                    comprobante33 = Cfdv33.Comprobante.LoadFromFile(filePath);
                                    maestraInfo = ioXmlBal.GetXMLInfo3_3(maestraInfo, comprobante33, bitacoraInfo);
                                    ioXmlBal.SetImpuestoISH(ref maestraInfo, comprobante33);
                                    ioXmlBal.SetRetencionesLocales33(comprobante33);
                                    ioXmlBal.SetTrasladosLocales33(comprobante33);
                                    comp = ioXmlBal.CreategComprobanteObject3_3(comp, comprobante33, filePath);
                                    // currentUuid is replaced by the UUID read from the XML, so
                                    // the observation file name and log entries use the parsed
                                    // value from here on.
                                    currentUuid = maestraInfo.uuid;
                                    if (isMisatix)
                                    {
                                        // The order number is read only when isMisatix is true.
                                        // Otherwise addendaContpaq stays the empty instance
                                        // created at the start, and it is only passed to the
                                        // single-record Save2 call.
                                        addendaContpaq = ReadOrderNumber(maestraInfo, addendaContpaq);
                                    }
                                    valesDeDespensa = ParseVoucherXml(maestraInfo);
                                }
                                else
                                {
                                    comprobante32 = Cfdv32.Comprobante.LoadFromFile(filePath);
                                    maestraInfo = ioXmlBal.GetXMLInfo(maestraInfo, comprobante32, bitacoraInfo);
                                    ioXmlBal.SetImpuestoISH(ref maestraInfo, comprobante32);
                                    ioXmlBal.SetTrasladosLocales32(comprobante32);
                                    comp = CLS_IoXMLBAL.CreategComprobanteObject(comp, comprobante32, filePath);
                                    currentUuid = maestraInfo.uuid;
                                    if (isMisatix)
                                    {
                                        addendaContpaq = ReadOrderNumber(maestraInfo, addendaContpaq);
                                    }
                                    valesDeDespensa = ParseVoucherXml(maestraInfo);
                                }
                                // These are the lists ioXmlBal filled while parsing this file. A
                                // non-empty payment list switches saving to one record per
                                // payment.
                                List<CLS_ImpuestosTrasladosInfo> impuestosTrasladados = ioXmlBal.GetImpuestosTrasladados();
                                List<CLS_ImpuestosRetencionesInfo> impuestosRetenidos = ioXmlBal.GetImpuestosRetenidos();
                                List<CLS_PagoSATInfo> pagoSATInfoList = ioXmlBal.GetPagos();
                                List<CLS_ComercioExteriorSATInfo> comercioExteriorList = ioXmlBal.GetComercioExteriorList();
                                maestraData.GetHeaderTableName("AgenteRetencion");
                                maestraData.GetHeaderTableName("ConCatPago");
                                string conceptoHeaderTable = maestraData.GetHeaderTableName("Concepto");
                                string conceptoDetailTable = maestraData.GetDetailTableName("Concepto");
                                string trasladosPerConceptoTable = maestraData.GetHeaderTableName("ImpuestosTrasladados_per_Concepto");
                                string retenidosPerConceptoTable = maestraData.GetHeaderTableName("ImpuestosRetenidos_per_Concepto");
                                string trasladosGeneralesTable = maestraData.GetHeaderTableName("ImpuestosTrasladadosGenerales");
                                string retenidosGenericosTable = maestraData.GetHeaderTableName("ImpuestosRetenidosGenericos");
                                string pagoTable = maestraData.GetHeaderTableName("Pago");
                                string retencionesGenericasTable = maestraData.GetHeaderTableName("RetencionesGenericas");
                                string trasladosGenericosTable = maestraData.GetHeaderTableName("TrasladosGenericos");
                                string timbreTable = maestraData.GetHeaderTableName("TimbreFiscalDigital");
                                string comercioExteriorTable = maestraData.GetHeaderTableName("ComercioExterior");
                                string conceptoParteTable = maestraData.GetHeaderTableName("ConceptoParte");
                                // shellPresetion stays empty unless isMisatix is true, and Save2
                                // receives that empty name in the other case.
                                string shellPresetion = string.Empty;
                                if (isMisatix)
                                {
                                    shellPresetion = maestraData.GetHeaderTableName("ShellPresentacion");
                                }
                                string valesHeaderTable = maestraData.GetHeaderTableName("ValesDeDespensa");
                                string valesDetailTable = maestraData.GetDetailTableName("ValesDeDespensa");
                                CLS_ReciboSAT_BAL reciboSatBal = new CLS_ReciboSAT_BAL();
                                // dalvatixInfo stays an empty 3.2 object unless Origen is
                                // "Desconocido". It is passed to Save2 in every case and to the
                                // payroll builders only inside that branch.
                                Cfdv32.Comprobante dalvatixInfo = new Cfdv32.Comprobante();
                                List<CFDLib.Entities.Complementos.Nomina12.NominaEntity> nomina12List = new List<CFDLib.Entities.Complementos.Nomina12.NominaEntity>();
                                CFDLib.Entities.NominaEntity nominaEntity = new CFDLib.Entities.NominaEntity();
                                List<CFDLib.Entities.NominaEntity> nominaList = new List<CFDLib.Entities.NominaEntity>();
                                // Only documents whose parsed Origen is "Desconocido" are checked
                                // for a payroll complement. Any other origin keeps both payroll
                                // lists empty.
                                if (maestraInfo.Origen == "Desconocido")
                                {
                                    if (nameSpace == "http://www.sat.gob.mx/cfd/3")
                                    {
                                        // For 3.3 input, the fields the payroll builders read are
                                        // copied into a 3.2-shaped object: complement nodes,
                                        // issuer, receiver, series, currency, payment terms,
                                        // totals and concepts. The receiver address is set to
                                        // empty strings rather than left null.
                                        dalvatixInfo.Complemento = new Cfdv32.ComprobanteComplemento();
                                        dalvatixInfo.Complemento.Any = comprobante33.Complemento.Any;
                                        dalvatixInfo.Emisor = new Cfdv32.ComprobanteEmisor();
                                        dalvatixInfo.Emisor.rfc = comprobante33.Emisor.Rfc;
                                        dalvatixInfo.Emisor.nombre = comprobante33.Emisor.Nombre;
                                        dalvatixInfo.Receptor = new Cfdv32.ComprobanteReceptor();
                                        dalvatixInfo.Receptor.rfc = comprobante33.Receptor.Rfc;
                                        dalvatixInfo.Receptor.nombre = comprobante33.Receptor.Nombre;
                                        dalvatixInfo.Receptor.Domicilio = new Cfdv32.t_Ubicacion();
                                        dalvatixInfo.Receptor.Domicilio.calle = string.Empty;
                                        dalvatixInfo.Receptor.Domicilio.noExterior = string.Empty;
                                        dalvatixInfo.Receptor.Domicilio.noInterior = string.Empty;
                                        dalvatixInfo.Receptor.Domicilio.referencia = string.Empty;
                                        dalvatixInfo.Receptor.Domicilio.colonia = string.Empty;
                                        dalvatixInfo.Receptor.Domicilio.localidad = string.Empty;
                                        dalvatixInfo.Receptor.Domicilio.municipio = string.Empty;
                                        dalvatixInfo.Receptor.Domicilio.estado = string.Empty;
                                        dalvatixInfo.Receptor.Domicilio.pais = string.Empty;
                                        dalvatixInfo.Receptor.Domicilio.codigoPostal = string.Empty;
                                        dalvatixInfo.serie = comprobante33.Serie;
                                        dalvatixInfo.folio = comprobante33.Folio;
                                        dalvatixInfo.Moneda = comprobante33.Moneda;
                                        dalvatixInfo.TipoCambio = comprobante33.TipoCambio.ToString();
                                        dalvatixInfo.metodoDePago = comprobante33.MetodoPago;
                                        dalvatixInfo.condicionesDePago = comprobante33.CondicionesDePago;
                                        dalvatixInfo.formaDePago = comprobante33.FormaPago;
                                        dalvatixInfo.subTotal = comprobante33.SubTotal;
                                        dalvatixInfo.total = comprobante33.Total;
                                        dalvatixInfo.Conceptos = new List<Cfdv32.ComprobanteConcepto>();
                                        // ClaveUnidad is mapped to the 3.2 unidad field; the other
                                        // concept fields map by name.
                                        foreach (Cfdv33.ComprobanteConcepto concepto in comprobante33.Conceptos)
                                        {
                                            dalvatixInfo.Conceptos.Add(new Cfdv32.ComprobanteConcepto
                                            {
                                                cantidad = concepto.Cantidad,
                                                descripcion = concepto.Descripcion,
                                                importe = concepto.Importe,
                                                noIdentificacion = concepto.NoIdentificacion,
                                                unidad = concepto.ClaveUnidad,
                                                valorUnitario = concepto.ValorUnitario
                                            });
                                        }
                                        dalvatixInfo.Conceptos[0].descripcion = comprobante33.Conceptos[0].Descripcion;
                                    }
                                    else
                                    {
                                        // For 3.2 input the parsed object is used directly.
                                        dalvatixInfo = comprobante32;
                                    }
                                    DataSet dataSet = new DataSet();
                                    // ReadXml infers tables from element names, so a payroll
                                    // complement shows up as a "Nomina" table. The Version of its
                                    // first row chooses the builder: exactly "1.2" uses
                                    // CreateNomina12Object3_3_List, and any other value uses
                                    // CreateNominaObject_List from the file path.
                                    dataSet.ReadXml(filePath);
                                    if (dataSet != null && dataSet.Tables.Contains("Nomina") && dataSet.Tables["Nomina"].Rows.Count > 0 && dataSet.Tables["Nomina"].Columns.Contains("Version"))
                                    {
                                        if (dataSet.Tables["Nomina"].Rows[0]["Version"].ToString() == "1.2")
                                        {
                                            nomina12List = reciboSatBal.CreateNomina12Object3_3_List(dataSet, dalvatixInfo);
                                        }
                                        else
                                        {
                                            nominaList = reciboSatBal.CreateNominaObject_List(filePath, dalvatixInfo);
                                        }
                                    }
                                }
                                // detailIndex is passed by ref to every Save2 call for this file,
                                // so the calls below share and advance the same counter.
                                int detailIndex = 0;
                                // With no payments and no payroll items, the document is saved
                                // once with every table name and the addenda, ShellPresentacion
                                // and vales data. The later per-item saves pass null or empty for
                                // those arguments.
                                if (pagoSATInfoList.Count == 0 && nomina12List.Count == 0 && nominaList.Count == 0)
                                {
                                    // Save2 reports failure by returning a non-empty message.
                                    // Throwing it routes the file to the observations folder.
                                    string saveError = maestraSatDal.Save2(maestraInfo, comp, impuestosTrasladados, impuestosRetenidos, "AgenteRetencion", "ConCatPago", conceptoHeaderTable, conceptoDetailTable, conceptoParteTable, trasladosPerConceptoTable, retenidosPerConceptoTable, trasladosGeneralesTable, retenidosGenericosTable, pagoTable, ref detailIndex, pagoSATInfoList, nomina12List, retencionesGenericasTable, dalvatixInfo, nominaEntity, comercioExteriorList, trasladosGenericosTable, timbreTable, comercioExteriorTable, addendaContpaq, shellPresetion, valesDeDespensa, valesHeaderTable, valesDetailTable);
                                    if (!string.IsNullOrEmpty(saveError))
                                    {
                                        throw new Exception(saveError);
                                    }
                                }
                                else
                                {
                                    // The original UUID is kept so each extra record can derive
                                    // its own id from it.
                                    string uuid = maestraInfo.uuid;
                                    if (pagoSATInfoList.Count > 0)
                                    {
                                        // Each payment is saved as its own record with a one-item
                                        // list. The first keeps the document UUID and later ones
                                        // get "0" plus their index appended. For example, "ABC"
                                        // gives "ABC01" for i = 1 and "ABC012" for i = 12.
                                        for (int i = 0; i < pagoSATInfoList.Count; i++)
                                        {
                                            List<CLS_PagoSATInfo> singlePayment = new List<CLS_PagoSATInfo>();
                                            singlePayment.Add(pagoSATInfoList[i]);
                                            if (i > 0)
                                            {
                                                maestraInfo.uuid = uuid + "0" + i;
                                                comp.UUID = uuid + "0" + i;
                                            }
                                            string saveError = maestraSatDal.Save2(maestraInfo, comp, impuestosTrasladados, impuestosRetenidos, "AgenteRetencion", "ConCatPago", conceptoHeaderTable, conceptoDetailTable, conceptoParteTable, trasladosPerConceptoTable, retenidosPerConceptoTable, trasladosGeneralesTable, retenidosGenericosTable, pagoTable, ref detailIndex, singlePayment, nomina12List, retencionesGenericasTable, dalvatixInfo, nominaEntity, comercioExteriorList, trasladosGenericosTable, timbreTable, comercioExteriorTable, null, string.Empty, null, string.Empty, string.Empty);
                                            if (!string.IsNullOrEmpty(saveError))
                                            {
                                                throw new Exception(saveError);
                                            }
                                        }
                                    }
                                    if (nomina12List.Count > 0)
                                    {
                                        // Payroll 1.2 items are saved one per record with the same
                                        // suffix scheme. At j = 0 the id is not reset, so it keeps
                                        // whatever value the payment loop left.
                                        for (int j = 0; j < nomina12List.Count; j++)
                                        {
                                            List<CFDLib.Entities.Complementos.Nomina12.NominaEntity> singlePayroll = new List<CFDLib.Entities.Complementos.Nomina12.NominaEntity>();
                                            singlePayroll.Add(nomina12List[j]);
                                            if (j > 0)
                                            {
                                                maestraInfo.uuid = uuid + "0" + j;
                                                comp.UUID = uuid + "0" + j;
                                            }
                                            string saveError = maestraSatDal.Save2(maestraInfo, comp, impuestosTrasladados, impuestosRetenidos, "AgenteRetencion", "ConCatPago", conceptoHeaderTable, conceptoDetailTable, conceptoParteTable, trasladosPerConceptoTable, retenidosPerConceptoTable, trasladosGeneralesTable, retenidosGenericosTable, pagoTable, ref detailIndex, pagoSATInfoList, singlePayroll, retencionesGenericasTable, dalvatixInfo, nominaEntity, comercioExteriorList, trasladosGenericosTable, timbreTable, comercioExteriorTable, null, string.Empty, null, string.Empty, string.Empty);
                                            if (!string.IsNullOrEmpty(saveError))
                                            {
                                                throw new Exception(saveError);
                                            }
                                        }
                                    }
                                    if (nominaList.Count > 0)
                                    {
                                        // Other-version payroll entities are passed one at a time
                                        // in the nominaEntity argument, while the full
                                        // nomina12List is passed alongside.
                                        for (int k = 0; k < nominaList.Count; k++)
                                        {
                                            if (k > 0)
                                            {
                                                maestraInfo.uuid = uuid + "0" + k;
                                                comp.UUID = uuid + "0" + k;
                                            }
                                            string saveError = maestraSatDal.Save2(maestraInfo, comp, impuestosTrasladados, impuestosRetenidos, "AgenteRetencion", "ConCatPago", conceptoHeaderTable, conceptoDetailTable, conceptoParteTable, trasladosPerConceptoTable, retenidosPerConceptoTable, trasladosGeneralesTable, retenidosGenericosTable, pagoTable, ref detailIndex, pagoSATInfoList, nomina12List, retencionesGenericasTable, dalvatixInfo, nominaList[k], comercioExteriorList, trasladosGenericosTable, timbreTable, comercioExteriorTable, null, string.Empty, null, string.Empty, string.Empty);
                                            if (!string.IsNullOrEmpty(saveError))
                                            {
                                                throw new Exception(saveError);
                                            }
                                        }
                                    }
                                }
                                // XML text is passed to importUtil only when at least one catalog
                                // import flag is on; the collected data is written later by
                                // ImportData.
                                if (!string.IsNullOrEmpty(maestraInfo.XML) && (importUtil.ImportClient || importUtil.ImportProduct || importUtil.ImportSupplier || importUtil.ImportSupplierProduct || importUtil.ImportEmployee || importUtil.ImportEmployeeConcept))
                                {
                                    importUtil.ReadXML(maestraInfo.XML, 0);
                                }
                            }
                            else
                            {
                                // maestraInfo is reset before throwing, so the log entry for an
                                // invalid file carries no XML from the previous file.
                                maestraInfo = new LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.CLS_gMaestraInfo();
                                throw new Exception("El archivo XML no es valido");
                            }
                        }
                        catch (Exception fileException)
                        {
                            // The message is cut to 100 characters with "..." and SQL-escaped
                            // before it is used in records and log text.
                            errorText = Funciones.sqlEscape(Funciones.StringLimit(fileException.Message, 100, "..."));
                        }
                    }
                    finally
                    {
                        if (fileExists)
                        {
                            // The observations folder is derived from the issued-invoices folder
                            // setting for both CFDI types and is created when it is missing.
                            string observationsFolder = $"{generalConfigInfo.FolderFacturasEmitidas}/Observations_CFD";
                            if (!Directory.Exists(observationsFolder))
                            {
                                Directory.CreateDirectory(observationsFolder);
                            }
                            string observationFile = Path.Combine(observationsFolder, $"{currentUuid}.xml");
                            // Any earlier copy with the same UUID is removed first, because
                            // File.Move throws when the destination already exists.
                            if (File.Exists(observationFile))
                            {
                                File.Delete(observationFile);
                            }
                            if (string.IsNullOrEmpty(errorText))
                            {
                                // On success the source XML is deleted only when the
                                // BorrarArchivos value held in deleteXMLFiles is false; otherwise
                                // it stays in place.
                                if (!deleteXMLFiles && File.Exists(filePath))
                                {
                                    File.Delete(filePath);
                                }
                            }
                            else if (File.Exists(filePath))
                            {
                                // A failed file is moved into the observations folder under its
                                // UUID, and the error text below points to that location.
                                File.Move(filePath, observationFile);
                            }
                            if (!string.IsNullOrEmpty(errorText))
                            {
                                errorText = $"ERROR:{errorText} se encuentra en la carpeta de observaciones del sistema guardata en {observationFile}";
                            }
                            if (!string.IsNullOrEmpty(errorText))
                            {
                                // A failure record carries the prefixed error text, while a
                                // success record carries "[Success]"; both are keyed by
                                // currentUuid.
                                InsertRecord(false, errorText, currentUuid);
                            }
                            else
                            {
                                InsertRecord(true, "[Success]", currentUuid);
                            }
                        }
                        else
                        {
                            // The missing-file case records the escaped "[Archivo no existe]" text
                            // without the observations-folder suffix.
                            InsertRecord(false, errorText, currentUuid);
                        }
                        // Every file gets a log entry whatever its outcome. The stored XML is
                        // empty when parsing never filled it, and the origin defaults to
                        // "Desconocido".
                        bitacoraInfo = new CLS_BitacoraInfo();
                        bitacoraInfo.Message = (string.IsNullOrEmpty(errorText) ? "[Success]" : errorText);
                        bitacoraInfo.Evento = "Evento de Descarga de archivos SAT";
                        bitacoraInfo.FileName = $"{currentUuid}.xml";
                        bitacoraInfo.FullFileName = filePath;
                        bitacoraInfo.FechaImportacion = DateTime.Now;
                        bitacoraInfo.XML = ((maestraInfo == null || string.IsNullOrEmpty(maestraInfo.XML)) ? string.Empty : maestraInfo.XML);
                        bitacoraInfo.Origen = (string.IsNullOrEmpty(maestraInfo.Origen) ? "Desconocido" : maestraInfo.Origen);
                        bitacoraInfo.FechaDeEvento = DateTime.Now;
                        bitacoraInfo.Usuario = LORVAVEX.PROCNASA.GLOBAL.gUsuario.Login;
                        bitacoraBal.Save(bitacoraInfo);
                    }
                }
                // Catalog data collected from every file in the batch is written here in one call.
                importUtil.ImportData();
                if (observationList.Count > 0)
                {
                    // Observation rows are inserted after every file in the batch has gone through
                    // the loop above.
                    BulkInsertRows(observationList);
                }
                if (cfdiType == CLS_SATProcess.CFDIType.Received)
                {
                    // For received CFDIs, cancelled documents for the period are looked up and
                    // saved after each batch.
                    maestraSatDal.Save4(maestraSatDal.GetComprobanteCancelado(periodId));
                }
                // Reaching expectedCount resets the shared process settings to this period,
                // launches the follow-up import for the same type, and throws completionMessage.
                // That exception leaves the loop, and the outer finally recognizes it and skips
                // the error handling.
                if (processedCount >= expectedCount)
                {
                    CLS_SATProcess.CurrentSettings = new CLS_SATProcess_Info();
                    CLS_SATProcess.CurrentSettings.Id = periodId;
                    if (cfdiType == CLS_SATProcess.CFDIType.Emitted)
                    {
                        CLS_SATProcess.LaunchImport();
                    }
                    if (cfdiType == CLS_SATProcess.CFDIType.Received)
                    {
                        CLS_SATProcess.LaunchImportReceived();
                    }
                    throw new Exception(completionMessage);
                }
                // The control flags are read again from the config table so the while condition
                // uses current values.
                DataTable configTable = FetchExistingTable();
                importFinished = Convert.ToBoolean(configTable.Rows[0]["FacturasRecibidasSAT"]);
                importPending = Convert.ToBoolean(configTable.Rows[0]["FacturasEmitidasSAT"]);
                // An empty batch waits 10 seconds before the next query, so polling does not spin
                // while downloads are still arriving.
                if (rowCount == 0)
                {
                    System.Threading.Thread.Sleep(10000);
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception that escapes the loop, including the completion one, is stored
            // SQL-escaped in the errorMessage field.
            errorMessage = Funciones.sqlEscape(string.Format("{0}", ex.Message));
        }
        finally
        {
            // When the message contains completionMessage the run counts as finished and nothing
            // is written. Otherwise audit entries are written for the period and type, and a
            // non-empty message is also added to the process.
            if (!errorMessage.Contains(completionMessage))
            {
                WriteAuditEntries(periodId, (int)cfdiType, errorMessage);
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    CLS_SATProcess_DAL.AddMssgToProcess(periodId, errorMessage);
                }
            }
        }
    }

    /// <summary>
    /// Opens the book datasets keyed by "Identificador". The client and supplier sets both use
    /// AgenteRetencion.
    /// </summary>
    private void InitializeDatasets(CLS_gMaestraSAT_BAL maestraSatBal)
    {
        // All six datasets use the connection string of the BAL passed in, so it has to be
        // configured before this call.
        clientBooks = new CLS_BookDataset("AgenteRetencion", "Identificador", null, maestraSatBal.ConnectionString);
        supplierBooks = new CLS_BookDataset("AgenteRetencion", "Identificador", null, maestraSatBal.ConnectionString);
        employeeBooks = new CLS_BookDataset("ConCatPago", "Identificador", null, maestraSatBal.ConnectionString);
        productBooks = new CLS_BookDataset("Concepto", "Identificador", null, maestraSatBal.ConnectionString);
        supplierProductBooks = new CLS_BookDataset("ConceptoImp", "Identificador", null, maestraSatBal.ConnectionString);
        employeeConceptBooks = new CLS_BookDataset("gGeneral", "Identificador", null, maestraSatBal.ConnectionString);
    }

    /// <summary>
    /// Builds a detached copy of the row at rowIndex with IdentifiacionImp set to its 1-based
    /// position. The caller must add it to the table, because NewRow does not. For example,
    /// rowIndex 0 gives IdentifiacionImp 1.
    /// </summary>
    private DataRow CreateNumberedRow(DataTable table, int rowIndex)
    {
        DataRow dataRow = table.NewRow();
        foreach (DataColumn column in table.Columns)
        {
            // ConceptoIndex is not copied and keeps the new row's default value; every other
            // column takes the source row's value.
            if (column.ColumnName != "ConceptoIndex")
            {
                dataRow[column.ColumnName] = table.Rows[rowIndex][column.ColumnName];
            }
            // IdentifiacionImp is first copied by the check above and then overwritten in the same
            // pass, so the numbered value is the one that stays.
            if (column.ColumnName == "IdentifiacionImp")
            {
                dataRow[column.ColumnName] = rowIndex + 1;
            }
        }
        return dataRow;
    }
}
