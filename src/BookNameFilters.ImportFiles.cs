/*
 * Imports XML vouchers found in the configured input folder into the database, one file at a time,
 * and writes a log entry for each file. ImportFiles lists the matching files, groups them into
 * slices of up to 2000, and before each slice prepares fresh datasets. Each file is then
 * validated, parsed with the model for its version, and stored through Save2: once for a plain
 * voucher, or once per payment or payroll entry it carries. Each file is then deleted, kept, or
 * moved to an error folder. State passes between files through fields such as currentFileName,
 * currentUuid, processedCount and importUtil, and importUtil is flushed once after every slice is
 * done. AddSummaryRow keeps a summary table keyed by UUID, and ReadOrderNumber pulls an order
 * number out of a voucher's XML.
 */
using ConsoftLogic;
using DevExpress.Utils.Layout;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Repository;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.Admin;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.DefaultBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.Admin;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.Global;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.SATProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.ComercioExterior;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.Pagos;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.Interface;
using LORVAVEX.PROCNASA.BackgroundTask;
using LORVAVEX.PROCNASA.Global;
using Org.BouncyCastle.Crypto;
using SpreadsheetGear;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;
using System.Xml;
using Comprobante32 = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.Comprobante;
using ComprobanteComplemento = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.ComprobanteComplemento;
using ComprobanteConcepto = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.ComprobanteConcepto;
using ComprobanteEmisor = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.ComprobanteEmisor;
using ComprobanteReceptor = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.ComprobanteReceptor;
using t_Ubicacion = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.t_Ubicacion;
using Comprobante33 = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_3.Comprobante;
using Nomina12Entity = CFDLib.Entities.Complementos.Nomina12.NominaEntity;
using NominaEntity = CFDLib.Entities.NominaEntity;

/// <summary>
/// Proceso de Alta de XML basado en la carpeta de entrada definida en la configuracion
/// </summary>
internal sealed partial class BookNameFilters
{
    /// <summary>
    /// Returns an empty string when the run finishes. A failure in one file is caught inside the
    /// loop, logged, and does not end the run, so only errors raised outside that per-file handling
    /// come back as the returned message.
    /// </summary>
    private string ImportFiles()
    {
        string report = String.Empty;
        try
        {
            // nameof yields the literal identifier text, so this is a case-sensitive substring
            // test of the license serial against "isMisatix".
            bool isMisatix = LORVAVEX.PROCNASA.GLOBAL.CONFIG.LicenseSerial.Contains(nameof(isMisatix));
            // Both objects are declared outside the loop, so their values carry from one file to
            // the next. When isMisatix is false, addendaNumOrden stays this empty instance for
            // every file. ReadOrderNumber may set it to null, and its next call then allocates a
            // new instance.
            CLS_AddendaNumOrden_Info addendaNumOrden = new CLS_AddendaNumOrden_Info();
            CLS_ValesDeDespensa_Info vales = new CLS_ValesDeDespensa_Info();

            SetNote("Inicio...");
            // Called once with null before any file is read, and again for each voucher after it
            // is parsed.
            AddInvoiceRow(null);

            CLS_Bitacora_BAL bitacoraBal = new CLS_Bitacora_BAL();
            // Writes to the book database. It is used only in the finally block, where it saves
            // one log entry per file.
            bitacoraBal.ConnectionString = LORVAVEX.PROCNASA.GLOBAL.CONFIG.CONN_STRING_BOOK;

            CLS_SATProcess_DAL dalSAT = new CLS_SATProcess_DAL();
            dalSAT.IsMISATIX = isMisatix;

            CLS_BitacoraInfo bitacoraInfo = new CLS_BitacoraInfo();
            CLS_gMaestraInfo gMaestra = new CLS_gMaestraInfo();
            CLS_gMaestraSAT_BAL maestraSatBal;
            CLS_gMaestraSAT_DAL maestraSatDal;

            maestraSatBal = new CLS_gMaestraSAT_BAL();
            // The flag must be set before the loop, because this object detects each file's
            // version and is passed to InitializeDatasets for every slice.
            maestraSatBal.SetIsMisatix(isMisatix);

            maestraSatDal = new CLS_gMaestraSAT_DAL();
            CLS_CompaniaBAL companiaBal = new CLS_CompaniaBAL();
            // The company info, the general configuration and the two lists below are loaded once
            // here and handed to the per-file reader objects, so none of them is reloaded between
            // files.
            CLS_CompaniaInfo companiaInfo = companiaBal.GetCompaniaInfo();
            generalConfigInfo = this.generalConfigBal.GetGeneralConfigInfo();

            CLS_AgrupacionesSAT_BAL agrupacionesBal = new CLS_AgrupacionesSAT_BAL();
            List<CLS_AgrupacionesInfo> agrupacionesDefaultList = agrupacionesBal.GetAgreupacionesDefault();

            CLS_ComConBAL comConBal = new CLS_ComConBAL();
            List<CLS_CompConInfo> comConList = comConBal.GetEntityObjects();

            #region ImportAssistant

            // The request flags are copied into fields and also into importUtil. The check after
            // each save reads the copies on importUtil.
            importClient = this.GetRequestInfo().ImportClients;
            importSupplier = this.GetRequestInfo().ImportSuppliers;
            importEmployee = this.GetRequestInfo().ImportEmployes;
            importProduct = this.GetRequestInfo().ImportProducts;
            importSupplierProduct = this.GetRequestInfo().ImportSuplierProduct;
            importEmployeeConcept = this.GetRequestInfo().ImportEmployesProduct;
            // Only affects files that import successfully: when true they stay in the input folder
            // instead of being deleted. Failed files are always moved when they still exist.
            bool keepFiles = this.GetRequestInfo().KeepFiles;

            // importUtil gathers data from each successfully saved XML through ReadXML, and
            // ImportData processes it once after all slices. It therefore has to be built before
            // the loop and kept across slices.
            importUtil = new CLS_UtilImport();
            importUtil.CallBack = new CLS_BackgroundCallBack();
            importUtil.CompanyInfo = companiaInfo;
            importUtil.ImportClient = this.GetRequestInfo().ImportClients;
            importUtil.ImportProduct = this.GetRequestInfo().ImportProducts;
            importUtil.ImportSupplier = this.GetRequestInfo().ImportSuppliers;
            importUtil.ImportSupplierProduct = this.GetRequestInfo().ImportSuplierProduct;
            importUtil.ImportEmployee = this.GetRequestInfo().ImportEmployes;
            importUtil.ImportEmployeeConcept = this.GetRequestInfo().ImportEmployesProduct;
            #endregion

            maestraData.GetHeaderTableName("TableName");
            maestraData.GetHeaderTableName("TableNameBlob");

            // Every table name is resolved once, before the loop, and passed unchanged to each
            // Save2 call.
            string voucherHeaderTable = maestraData.GetHeaderTableName("VoucherHeader");
            string voucherDetailTable = maestraData.GetDetailTableName("VoucherHeader");

            string freightMoveTable = maestraData.GetHeaderTableName("FreightMove");

            string approvalHeaderTable = maestraData.GetHeaderTableName("Approval");

            string adjustmentsHeaderTable = maestraData.GetHeaderTableName("Adjustment");
            string adjustmentsAccomplishedHeaderTable = maestraData.GetHeaderTableName("AdjustmentsAccomplished");
            string adjustmentsSendFromHeaderTable = maestraData.GetHeaderTableName("AdjustmentsSendFrom");
            string adjustmentForConceptHeaderTable = maestraData.GetHeaderTableName("AdjustmentForConcept");
            string adjustmentsItemHeaderTable = maestraData.GetHeaderTableName("AdjustmentsItem");
            string pendingCollectionHeaderTable = maestraData.GetHeaderTableName("PendingCollection");

            string valesTableHeaderTable = maestraData.GetHeaderTableName("ValesDespensa");

            string moduleVoucherName = maestraData.GetHeaderTableName("Module");

            string feAuthorizationsHeaderTable = String.Empty;
            // Outside the isMisatix case this stays empty. The empty value matches what the
            // per-payment and per-payroll saves always pass.
            if (isMisatix)
            {
                feAuthorizationsHeaderTable = maestraData.GetHeaderTableName(str_FEAUTORIZACIONESTABLENAME);
            }

            string satDownloadHeaderTable = maestraData.GetHeaderTableName(DownloadSat.Constant.SATDOWNLOADTABLECONTENT);
            string satDownloadItemHeaderTable = maestraData.GetDetailTableName(DownloadSat.Constant.SATDOWNLOADTABLECONTENT);

            SetNote(Application.StartupPath);

            // GetFileName supplies the input folder. The error folder inside the finally block is
            // built from the same value.
            DirectoryInfo directoryInfo = new DirectoryInfo(GetFileName());

            // The total is counted first so the loop below can tell when it has reached the last
            // file and close the final, partial slice.
            int totalFiles = directoryInfo.GetFiles(strExtencionWild).Count();

            List<List<string>> lstSlices = new List<List<string>>();
            List<string> _files = new List<string>();
            int i = 0;
            int _counFiles = 0;
            // Files are split into slices of 2000. For example, 4500 files give slices of 2000,
            // 2000 and 500; the last one closes when _counFiles reaches totalFiles. Exactly 2000
            // files meet both conditions together and form one slice. With no files, no slice is
            // made and nothing is processed.
            foreach (FileInfo file in directoryInfo.GetFiles(strExtencionWild))
            {
                _files.Add(file.FullName);
                _counFiles++;
                i++;
                if (i == 2000 || _counFiles == totalFiles)
                {
                    lstSlices.Add(_files);
                    _files = new List<string>();
                    i = 0;
                }
            }

            // Each file advances the progress by this share of 100. For example, 400 files give
            // 0.25 per file. The zero case divides by 1 instead, which avoids dividing by zero,
            // and no file then advances it.
            progressStep = 100d / (totalFiles > 0 ? totalFiles : 1d);
            // Records the current position as the starting point for AdvanceProgress.
            lastReportedProgress = GetPosition();

            int voucherId;

            foreach (List<string> lstfs in lstSlices)
            {
                // Runs once per slice, before any file in it is read.
                InitializeDatasets(maestraSatBal);
                SetNote("Comenzando el saqueo de datos... ");
                foreach (string file in lstfs)
                {
                    // processedCount is a field and is not reset here, so it keeps counting across
                    // slices and is shown as the running number out of totalFiles.
                    processedCount++;
                    string message = string.Empty;
                    // removeFile stays true unless the file has vanished. When it is false, the
                    // finally block leaves the folders alone and only records a failure.
                    bool removeFile = true;
                    // Reset for each file, so a file that fails before saving logs 0 and not the
                    // id of the previous file. Save2 fills it by reference.
                    voucherId = 0;
                    try
                    {
                        // Takes the text between the last strSlash and the last strDotXML as the
                        // bare file name. currentUuid starts as that name, so a failure before
                        // parsing is reported under the file name.
                        currentFileName = file.Substring(file.LastIndexOf(strSlash) + 1, file.LastIndexOf(strDotXML) - file.LastIndexOf(strSlash) - 1);
                        currentUuid = currentFileName;
                        // A file that disappears after the folder was listed raises strLabelFile
                        // as its message, and removeFile is cleared first.
                        if (!File.Exists(file))
                        {
                            removeFile = false;
                            throw new Exception(strLabelFile);
                        }

                        SetLabel(string.Format(strMessageFileRead, currentFileName.ToUpper(), processedCount, totalFiles));

                        AdvanceProgress();

                        bitacoraInfo = new CLS_BitacoraInfo();
                        // A new reader is built for each file, so the tax, payment and
                        // foreign-trade lists taken from it after parsing come from this
                        // instance's work on the current file.
                        CLS_IoXML_BAL balIo = new CLS_IoXML_BAL
                        {
                            DalvatixInfo = companiaInfo,
                            GralConfig = generalConfigInfo,
                            AgrupacionesList = agrupacionesDefaultList,
                            CompanyList = comConList
                        };

                        // When IsValid is false nothing is saved and an exception is raised, so the
                        // finally block treats the file as a failure.
                        if (balIo.IsValid(file))
                        {
                            gMaestra = new CLS_gMaestraInfo();

                            // The raw XML text is kept on gMaestra. It is used again for version
                            // detection, the order number, the payroll split, the import assistant
                            // and the log entry.
                            gMaestra.XML = balIo.ReadTextFile(file, null);
                            // A base voucher object is built from gMaestra here; the
                            // version-specific builder below then fills it from the parsed model.
                            CLS_gComprobanteInfo comprobanteInfo = CLS_IoXMLBAL.CreategComprobanteObject(null, gMaestra, 0);
                            Comprobante33 c33 = new Comprobante33();
                            Comprobante32 c32 = new Comprobante32();

                            // Only a version equal to strVersion33 uses the 3.3 model. Every other
                            // value, including an unrecognised one, goes down the 3.2 path.
                            string version = maestraSatBal.GetVersionComprobante(gMaestra.XML);

                            if (version == strVersion33)
                            {
                                c33 = Comprobante33.LoadFromFile(file);
                                // GetXMLInfo3_3 returns a new gMaestra and SetImpuestoISH may
                                // replace it by ref. The uuid is therefore read only after both
                                // calls. Only this path applies local retentions.
                                gMaestra = balIo.GetXMLInfo3_3(gMaestra, c33, bitacoraInfo);

                                balIo.SetRetencionesLocales33(c33);
                                balIo.SetImpuestoISH(ref gMaestra, c33);
                                balIo.SetTrasladosLocales33(c33);
                                comprobanteInfo = balIo.CreategComprobanteObject3_3(comprobanteInfo, c33, file);

                                // From here on, status updates for this file are keyed by the
                                // voucher's UUID instead of its file name.
                                this.currentUuid = gMaestra.uuid;

                                if (isMisatix)
                                {
                                    addendaNumOrden = ReadOrderNumber(gMaestra, addendaNumOrden);
                                }
                                // vales is reassigned for every valid file, whichever version it
                                // is.
                                vales = ParseVoucherXml(gMaestra);
                            }
                            else
                            {
                                c32 = Comprobante32.LoadFromFile(file);
                                gMaestra = balIo.GetXMLInfo(gMaestra, c32, bitacoraInfo);

                                balIo.SetImpuestoISH(ref gMaestra, c32);
                                balIo.SetTrasladosLocales32(c32);
                                comprobanteInfo = CLS_IoXMLBAL.CreategComprobanteObject(comprobanteInfo, c32, file);

                                this.currentUuid = gMaestra.uuid;

                                if (isMisatix)
                                {
                                    addendaNumOrden = ReadOrderNumber(gMaestra, addendaNumOrden);
                                }
                                vales = ParseVoucherXml(gMaestra);
                            }

                            // The row is added before any save, so a file whose save fails
                            // afterwards has already been passed here.
                            AddInvoiceRow(gMaestra);

                            // Read after the version-specific setters have run, because those
                            // calls feed these lists.
                            List<CLS_ImpuestosTrasladosInfo> impuestosTrasladados = balIo.GetImpuestosTrasladados();
                            List<CLS_ImpuestosRetencionesInfo> impuestosRetenidos = balIo.GetImpuestosRetenidos();
                            List<CLS_PagoSATInfo> pagoSatList = balIo.GetPagos();
                            List<CLS_ComercioExteriorSATInfo> lstComercioExterior = balIo.GetComercioExteriorList();

                            CLS_ReciboSAT_BAL bNomina = new CLS_ReciboSAT_BAL();

                            // These empty defaults are what the single-save path passes when the
                            // file carries no payroll data.
                            Comprobante32 comprobanteNomina = new Comprobante32();
                            List<Nomina12Entity> nomina12List = new List<Nomina12Entity>();
                            NominaEntity nomina = new NominaEntity();
                            List<NominaEntity> nominaList = new List<NominaEntity>();

                            // Payroll data is extracted only when the voucher's Origen equals
                            // strLabelFile2. Otherwise both payroll lists stay empty.
                            if (gMaestra.Origen == strLabelFile2)
                            {
                                if (version == strVersion33)
                                {
                                    // The payroll builders take a 3.2-shaped voucher, so a 3.3
                                    // voucher is copied field by field into a Comprobante32.
                                    // Receiver address parts are set to empty strings.
                                    comprobanteNomina.Complemento = new ComprobanteComplemento();
                                    comprobanteNomina.Complemento.Any = c33.Complemento.Any;
                                    comprobanteNomina.Emisor = new ComprobanteEmisor();
                                    comprobanteNomina.Emisor.rfc = c33.Emisor.Rfc;
                                    comprobanteNomina.Emisor.nombre = c33.Emisor.Nombre;

                                    comprobanteNomina.Receptor = new ComprobanteReceptor();
                                    comprobanteNomina.Receptor.rfc = c33.Receptor.Rfc;
                                    comprobanteNomina.Receptor.nombre = c33.Receptor.Nombre;
                                    comprobanteNomina.Receptor.Domicilio = new t_Ubicacion();
                                    comprobanteNomina.Receptor.Domicilio.calle = string.Empty;
                                    comprobanteNomina.Receptor.Domicilio.noExterior = string.Empty;
                                    comprobanteNomina.Receptor.Domicilio.noInterior = string.Empty;
                                    comprobanteNomina.Receptor.Domicilio.referencia = string.Empty;
                                    comprobanteNomina.Receptor.Domicilio.colonia = string.Empty;
                                    comprobanteNomina.Receptor.Domicilio.localidad = string.Empty;
                                    comprobanteNomina.Receptor.Domicilio.municipio = string.Empty;
                                    comprobanteNomina.Receptor.Domicilio.estado = string.Empty;
                                    comprobanteNomina.Receptor.Domicilio.pais = string.Empty;
                                    comprobanteNomina.Receptor.Domicilio.codigoPostal = string.Empty;
                                    comprobanteNomina.serie = c33.Serie;
                                    comprobanteNomina.folio = c33.Folio;
                                    comprobanteNomina.Moneda = c33.Moneda;
                                    // The 3.2 model stores the exchange rate as text, so the 3.3
                                    // value is converted with ToString.
                                    comprobanteNomina.TipoCambio = c33.TipoCambio.ToString();
                                    comprobanteNomina.metodoDePago = c33.MetodoPago;
                                    comprobanteNomina.condicionesDePago = c33.CondicionesDePago;
                                    comprobanteNomina.formaDePago = c33.FormaPago;
                                    comprobanteNomina.subTotal = c33.SubTotal;
                                    comprobanteNomina.total = c33.Total;

                                    comprobanteNomina.Conceptos = new List<ComprobanteConcepto>();

                                    // Each 3.3 concept becomes a 3.2 concept. ClaveUnidad is
                                    // placed in the unit field.
                                    foreach (var item in c33.Conceptos)
                                    {
                                        ComprobanteConcepto concepto = new ComprobanteConcepto();
                                        concepto.cantidad = item.Cantidad;
                                        concepto.descripcion = item.Descripcion;
                                        concepto.importe = item.Importe;
                                        concepto.noIdentificacion = item.NoIdentificacion;
                                        concepto.unidad = item.ClaveUnidad;
                                        concepto.valorUnitario = item.ValorUnitario;
                                        comprobanteNomina.Conceptos.Add(concepto);
                                    }

                                    comprobanteNomina.Conceptos[0].descripcion = c33.Conceptos[0].Descripcion;
                                }
                                else
                                {
                                    // A 3.2 voucher is already in the shape the payroll builders
                                    // expect, so it is used as it is.
                                    comprobanteNomina = c32;
                                }

                                // The file is read a second time, as a DataSet, to find the
                                // payroll table and its version column. When the table is missing,
                                // empty, or has no version column, both payroll lists stay empty.
                                DataSet dsReader = new DataSet();
                                dsReader.ReadXml(file);
                                if (dsReader != null && dsReader.Tables.Contains(strNomina) && dsReader.Tables[strNomina].Rows.Count > 0 && dsReader.Tables[strNomina].Columns.Contains(strLabelVersion))
                                {
                                    string nominaVesion = dsReader.Tables[strNomina].Rows[0][strLabelVersion].ToString();

                                    // A version equal to strLabelVersion2 builds Nomina12 entities
                                    // from the DataSet. Any other version builds the older
                                    // entities from the file path. Only one of the two lists is
                                    // ever filled.
                                    if (nominaVesion == strLabelVersion2)
                                    {
                                        nomina12List = bNomina.CreateNomina12Object3_3_List(dsReader, comprobanteNomina);
                                    }
                                    else
                                    {
                                        nominaList = bNomina.CreateNominaObject_List(file, comprobanteNomina);
                                    }
                                }
                            }

                            // A voucher with no payments and no payroll entries is saved once,
                            // with the order-number addenda, vales, FE-authorization and
                            // SAT-download tables included.
                            if (pagoSatList.Count == 0 && nomina12List.Count == 0 && nominaList.Count == 0)
                            {
                                // Save2 reports failure through a non-empty return message. It is
                                // rethrown so the finally block treats the file as failed;
                                // voucherId comes back by reference.
                                string responseMessage = maestraSatDal.Save2(gMaestra, comprobanteInfo, impuestosTrasladados, impuestosRetenidos, "TableName", "TableNameBlob",
                                    voucherHeaderTable, voucherDetailTable, moduleVoucherName, freightMoveTable, approvalHeaderTable,
                                    adjustmentsHeaderTable, adjustmentsAccomplishedHeaderTable, adjustmentsSendFromHeaderTable, ref voucherId,
                                    pagoSatList, nomina12List, adjustmentForConceptHeaderTable, comprobanteNomina, nomina, lstComercioExterior,
                                    adjustmentsItemHeaderTable, pendingCollectionHeaderTable, valesTableHeaderTable, addendaNumOrden,
                                    feAuthorizationsHeaderTable, vales, satDownloadHeaderTable, satDownloadItemHeaderTable);

                                if (!string.IsNullOrEmpty(responseMessage))
                                {
                                    throw new Exception(responseMessage);
                                }
                            }
                            else
                            {
                                // The original UUID and XML are kept because the split saves below
                                // overwrite both on gMaestra.
                                string UUID = gMaestra.uuid;
                                string XML = gMaestra.XML;

                                if (pagoSatList.Count > 0)
                                {
                                    // Each payment is saved by its own call with a one-item list.
                                    // The first keeps the original UUID and XML. Later ones clear
                                    // the XML and take a UUID built by strSqlFormat201 from the
                                    // original and the index, e.g. index 2 for the third payment.
                                    // These calls pass null or empty values for the addenda,
                                    // vales, FE and SAT-download arguments.
                                    for (int iPag = 0; iPag < pagoSatList.Count; iPag++)
                                    {
                                        List<CLS_PagoSATInfo> auxPagosList = new List<CLS_PagoSATInfo>();
                                        auxPagosList.Add(pagoSatList[iPag]);

                                        if (iPag > 0)
                                        {
                                            gMaestra.XML = null;
                                            gMaestra.uuid = string.Format(strSqlFormat201, UUID, iPag.ToString());
                                            comprobanteInfo.UUID = string.Format(strSqlFormat201, UUID, iPag.ToString());
                                        }

                                        string responseMessage = maestraSatDal.Save2(gMaestra, comprobanteInfo, impuestosTrasladados, impuestosRetenidos, "TableName", "TableNameBlob",
                                            voucherHeaderTable, voucherDetailTable, moduleVoucherName, freightMoveTable, approvalHeaderTable,
                                            adjustmentsHeaderTable, adjustmentsAccomplishedHeaderTable, adjustmentsSendFromHeaderTable, ref voucherId,
                                            auxPagosList, nomina12List, adjustmentForConceptHeaderTable, comprobanteNomina, nomina, lstComercioExterior,
                                            adjustmentsItemHeaderTable, pendingCollectionHeaderTable, valesTableHeaderTable, null,
                                            string.Empty, null, string.Empty, string.Empty);

                                        if (!string.IsNullOrEmpty(responseMessage))
                                        {
                                            throw new Exception(responseMessage);
                                        }
                                    }
                                }

                                // Restores the full XML that later entries cleared, so the next
                                // group's first save, and the import and log steps after it, see
                                // the whole document.
                                if (string.IsNullOrEmpty(gMaestra.XML))
                                {
                                    gMaestra.XML = XML;
                                }

                                if (nomina12List.Count > 0)
                                {
                                    // Same splitting as for payments, one Nomina12 entity per
                                    // call, but these calls pass the complete payment list.
                                    for (int iNom = 0; iNom < nomina12List.Count; iNom++)
                                    {
                                        List<Nomina12Entity> auxNominaList = new List<Nomina12Entity>();
                                        auxNominaList.Add(nomina12List[iNom]);

                                        if (iNom > 0)
                                        {
                                            gMaestra.XML = null;
                                            gMaestra.uuid = string.Format(strSqlFormat201, UUID, iNom.ToString());
                                            comprobanteInfo.UUID = string.Format(strSqlFormat201, UUID, iNom.ToString());
                                        }

                                        string responseMessage = maestraSatDal.Save2(gMaestra, comprobanteInfo, impuestosTrasladados, impuestosRetenidos, "TableName", "TableNameBlob",
                                            voucherHeaderTable, voucherDetailTable, moduleVoucherName, freightMoveTable, approvalHeaderTable,
                                            adjustmentsHeaderTable, adjustmentsAccomplishedHeaderTable, adjustmentsSendFromHeaderTable, ref voucherId,
                                            pagoSatList, auxNominaList, adjustmentForConceptHeaderTable, comprobanteNomina, nomina, lstComercioExterior,
                                            adjustmentsItemHeaderTable, pendingCollectionHeaderTable, valesTableHeaderTable, null,
                                            string.Empty, null, string.Empty, string.Empty);

                                        if (!string.IsNullOrEmpty(responseMessage))
                                        {
                                            throw new Exception(responseMessage);
                                        }
                                    }
                                }

                                if (string.IsNullOrEmpty(gMaestra.XML))
                                {
                                    gMaestra.XML = XML;
                                }

                                if (nominaList.Count > 0)
                                {
                                    // Each older payroll entity is passed as the single nomina
                                    // argument. nomina12List is empty on this branch because only
                                    // one payroll list is ever filled.
                                    for (int iNom = 0; iNom < nominaList.Count; iNom++)
                                    {
                                        if (iNom > 0)
                                        {
                                            gMaestra.XML = null;
                                            gMaestra.uuid = string.Format(strSqlFormat201, UUID, iNom.ToString());
                                            comprobanteInfo.UUID = string.Format(strSqlFormat201, UUID, iNom.ToString());
                                        }

                                        string responseMessage = maestraSatDal.Save2(gMaestra, comprobanteInfo, impuestosTrasladados, impuestosRetenidos, "TableName", "TableNameBlob",
                                            voucherHeaderTable, voucherDetailTable, moduleVoucherName, freightMoveTable, approvalHeaderTable,
                                            adjustmentsHeaderTable, adjustmentsAccomplishedHeaderTable, adjustmentsSendFromHeaderTable, ref voucherId,
                                            pagoSatList, nomina12List, adjustmentForConceptHeaderTable, comprobanteNomina, nominaList[iNom], lstComercioExterior,
                                            adjustmentsItemHeaderTable, pendingCollectionHeaderTable, valesTableHeaderTable, null,
                                            string.Empty, null, string.Empty, string.Empty);

                                        if (!string.IsNullOrEmpty(responseMessage))
                                        {
                                            throw new Exception(responseMessage);
                                        }
                                    }
                                }

                                if (string.IsNullOrEmpty(gMaestra.XML))
                                {
                                    gMaestra.XML = XML;
                                }
                            }

                            // The import assistant reads the XML only when at least one import
                            // option is on. It reads the XML restored above, not a cleared copy.
                            if (!string.IsNullOrEmpty(gMaestra.XML))
                            {
                                if (this.importUtil.ImportClient || this.importUtil.ImportProduct || this.importUtil.ImportSupplier || this.importUtil.ImportSupplierProduct
                                    || this.importUtil.ImportEmployee || this.importUtil.ImportEmployeeConcept)
                                {
                                    this.importUtil.ReadXML(gMaestra.XML, 0);
                                }
                            }

                            // Reached only when every save succeeded. A thrown error skips it and
                            // the status is written in the finally block instead.
                            this.UpsertInvoiceStatus(this.currentUuid, strSuccess, true);

                        }
                        else
                        {
                            // gMaestra is replaced before the error, so the log entry below finds
                            // no XML and falls back to strLabelFile as its origin.
                            gMaestra = new CLS_gMaestraInfo();
                            throw new Exception("El archivo XML no es valido");
                        }
                    }
                    catch (Exception _exception)
                    {
                        // The message decides, in the finally block, whether the file is treated
                        // as a success or a failure.
                        message = _exception.Message;
                    }
                    finally
                    {
                        if (removeFile)
                        {
                            // The error folder is derived from the input folder through
                            // strSqlFormat15 and created when it is missing.
                            string folderError = string.Format(strSqlFormat15, GetFileName());
                            if (!Directory.Exists(folderError))
                            {
                                Directory.CreateDirectory(folderError);
                            }

                            // Any older error copy with the same name is deleted first, because
                            // File.Move throws when the destination already exists.
                            string FileErrorPath = Path.Combine(folderError, string.Format(strSqlFormat4, currentFileName));
                            if (File.Exists(FileErrorPath))
                            {
                                File.Delete(FileErrorPath);
                            }

                            // An empty message or "OK" counts as success.
                            if (String.IsNullOrEmpty(message) || message == "OK")
                            {
                                if (!keepFiles)
                                {
                                    if (File.Exists(file))
                                    {
                                        File.Delete(file);
                                    }
                                }
                            }
                            else
                            {
                                if (File.Exists(file))
                                {
                                    File.Move(file, FileErrorPath);
                                }

                            }

                            // A failure message is extended through strSqlFormat23 with the error
                            // path, so the status and log show where the file went.
                            if (!string.IsNullOrEmpty(message) && message != "OK")
                            {
                                message = string.Format(strSqlFormat23, message, FileErrorPath);
                            }
                            // After a clean import the message is empty and nothing is written
                            // here, since the success status was already set inside the try block.
                            if (!String.IsNullOrEmpty(message))
                            {
                                this.UpsertInvoiceStatus(this.currentUuid, message, message == "OK" ? true : false);
                            }
                        }
                        else
                        {
                            // A file that vanished gets a failure status. It is not deleted or
                            // moved.
                            this.UpsertInvoiceStatus(this.currentUuid, message, false);
                        }

                        // A log entry is saved for every file, whether it succeeded or failed. An
                        // exception raised in this block is not caught per file: it reaches the
                        // outer catch and ends the whole run.
                        bitacoraInfo = new CLS_BitacoraInfo();
                        bitacoraInfo.Message = String.IsNullOrEmpty(message) ? strSuccess : message;
                        bitacoraInfo.Evento = strProcessLog;
                        bitacoraInfo.FileName = string.Format(strSqlFormat4, currentFileName);
                        bitacoraInfo.FullFileName = file;
                        bitacoraInfo.FechaImportacion = DateTime.Now;
                        // The XML is logged only when present and the UUID is at most 36
                        // characters long. A longer UUID, such as a suffixed one from a split
                        // save, logs an empty XML.
                        bitacoraInfo.XML = gMaestra == null || String.IsNullOrEmpty(gMaestra.XML) ? String.Empty : (gMaestra.uuid ?? String.Empty).Length > 36 ? String.Empty : gMaestra.XML;
                        bitacoraInfo.Origen = String.IsNullOrEmpty(gMaestra.Origen) ? strLabelFile : gMaestra.Origen;
                        bitacoraInfo.FechaDeEvento = DateTime.Now;
                        bitacoraInfo.Usuario = LORVAVEX.PROCNASA.GLOBAL.gUsuario.Login;
                        bitacoraInfo.SolicitudId = GetRequestInfo().Id;
                        // Holds the id from the last Save2 call for this file, or 0 when nothing
                        // was saved.
                        bitacoraInfo.IdgMaestra = voucherId;
                        bitacoraBal.Save(bitacoraInfo);
                    }
                }
            }

            SetNote("Ayudando al importador... ");

            // Runs once, after every slice, on all the data that ReadXML collected.
            importUtil.ImportData();

            report = string.Empty;
        }
        catch (Exception _exception)
        {
            // Setup failures, errors from the finally blocks, and failures of ImportData end the
            // run here, and their message is returned.
            report = _exception.Message;
        }
        return report;
    }


    /// <summary>
    /// Creates the summary table on first use and, unless gMaestra is null, adds one row for the
    /// voucher. With null it only makes sure the table and its columns exist.
    /// </summary>
    public void AddSummaryRow(CLS_gMaestraInfo gMaestra)
    {
        if (this.GetDataTable() == null)
        {
            SetDataTable(new DataTable());
        }

        // Columns are added only to a table that has none, so a table already holding columns is
        // left as it is.
        if (this.GetDataTable().Columns.Count == 0)
        {
            GetDataTable().Columns.Add(new DataColumn(strUUIDColumn, typeof(string)));
            GetDataTable().Columns.Add(new DataColumn(SAT_COMPROBANTE_CAMPOS.TblCampos.RFCEmisor, typeof(string)));
            GetDataTable().Columns.Add(new DataColumn(SAT_COMPROBANTE_CAMPOS.TblCampos.RazonEmisor, typeof(string)));
            GetDataTable().Columns.Add(new DataColumn(SAT_COMPROBANTE_CAMPOS.TblCampos.RFCReceptor, typeof(string)));
            GetDataTable().Columns.Add(new DataColumn(SAT_COMPROBANTE_CAMPOS.TblCampos.RazonReceptor, typeof(string)));
            GetDataTable().Columns.Add(new DataColumn(SAT_COMPROBANTE_CAMPOS.TblCampos.FechaFacturacion, typeof(DateTime)));
            GetDataTable().Columns.Add(new DataColumn(SAT_COMPROBANTE_CAMPOS.TblCampos.FechaTimbrado, typeof(DateTime)));
            GetDataTable().Columns.Add(new DataColumn(SAT_COMPROBANTE_CAMPOS.TblCampos.Total, typeof(Decimal)));
            GetDataTable().Columns.Add(new DataColumn(SAT_COMPROBANTE_CAMPOS.TblCampos.Origen, typeof(string)));
            GetDataTable().Columns.Add(new DataColumn(SAT_COMPROBANTE_CAMPOS.TblCampos.TipoDocumento, typeof(string)));
            GetDataTable().Columns.Add(new DataColumn(SAT_COMPROBANTE_CAMPOS.TblCampos.StatusSat, typeof(bool)));
            GetDataTable().Columns.Add(new DataColumn(strSuccessColumn, typeof(bool)));
            GetDataTable().Columns.Add(new DataColumn(strSueccesIntregrationColumn, typeof(bool)));
            GetDataTable().Columns.Add(new DataColumn(strRecivedColumn, typeof(string)));

            // UUID is the primary key, so adding a second row with the same UUID raises a
            // ConstraintException from the DataTable.
            GetDataTable().PrimaryKey = new DataColumn[] { GetDataTable().Columns[strUUIDColumn] };
        }
        if (gMaestra != null)
        {
            DataRow dr = this.GetDataTable().NewRow();
            dr[strUUIDColumn] = gMaestra.uuid;
            dr[SAT_COMPROBANTE_CAMPOS.TblCampos.RFCEmisor] = gMaestra.RFCEmisor;
            dr[SAT_COMPROBANTE_CAMPOS.TblCampos.RazonEmisor] = gMaestra.RazonSocialEmisor;
            dr[SAT_COMPROBANTE_CAMPOS.TblCampos.RFCReceptor] = gMaestra.RFCReceptor;
            dr[SAT_COMPROBANTE_CAMPOS.TblCampos.RazonReceptor] = gMaestra.RazonSocialReceptor;
            dr[SAT_COMPROBANTE_CAMPOS.TblCampos.FechaFacturacion] = gMaestra.FechaFacturacion;
            dr[SAT_COMPROBANTE_CAMPOS.TblCampos.FechaTimbrado] = gMaestra.FechaTimbrado;
            dr[SAT_COMPROBANTE_CAMPOS.TblCampos.Total] = gMaestra.Total;
            dr[SAT_COMPROBANTE_CAMPOS.TblCampos.Origen] = gMaestra.Origen;
            dr[SAT_COMPROBANTE_CAMPOS.TblCampos.TipoDocumento] = gMaestra.TipoComprobante;
            // StatusSat is the inverse of Cancelado. Both success flags are always set to true for
            // every added row.
            dr[SAT_COMPROBANTE_CAMPOS.TblCampos.StatusSat] = !gMaestra.Cancelado;
            dr[strSuccessColumn] = true;
            dr[strSueccesIntregrationColumn] = true;
            dr[strRecivedColumn] = strRecivedValue;
            this.GetDataTable().Rows.Add(dr);
        }
    }

    #region Addenda Numero Orden


    /// <summary>
    /// Returns the instance it was given (a new one when given null), filled with the first
    /// non-blank numOrden and the UUID. Returns null when the XML cannot be parsed, no non-blank numOrden exists, or any
    /// exception occurs.
    /// </summary>
    public CLS_AddendaNumOrden_Info ReadOrderNumber(CLS_gMaestraInfo entity, CLS_AddendaNumOrden_Info add)
    {
        // A null argument is replaced with a new instance. In ImportFiles this happens on the call
        // after a file that returned null.
        if (add == null) add = new CLS_AddendaNumOrden_Info();
        try
        {
            string numOrden = string.Empty;

            String xmlString = entity.XML;

            XmlDocument doc = new XmlDocument();
            try
            {
                // A document that cannot be parsed, including an empty string, lands in the catch
                // below and returns null.
                doc.LoadXml(xmlString);
            }
            catch (Exception ex)
            {
                /// Error 7.-Estructura de XML incorrecta(No se pueden leer las cuentas Cargo o Abono, el XML esta vacio, Nodo de Addenda mal estructurado)
                /// Posible Causa: El XML recibido esta corrupto
                /// Posible Solucion: Regenerar el XML con su Addenda
                return null;
            }

            if (doc != null && doc.DocumentElement != null)
            {
                // GetElementsByTagName matches numOrden elements at any depth, in document order.
                // The loop stops at the first one with visible text. If every match is blank,
                // numOrden ends with the blank text of the last one.
                foreach (XmlNode node in doc.GetElementsByTagName("numOrden"))
                {
                    numOrden = node.InnerText;
                    if (!string.IsNullOrWhiteSpace(numOrden))
                    {
                        break;
                    }
                }

                // The instance is only changed when an order number was found. Otherwise null is
                // returned, and ImportFiles then passes null as the addenda to Save2 for this
                // file.
                if (!string.IsNullOrWhiteSpace(numOrden))
                {
                    add.numOrden = numOrden;
                    add.UUID = entity.uuid;
                }
                else
                {
                    return null;
                }
            }
        }
        catch (Exception ex)
        {
            // Any other error, such as entity being null, also yields null instead of propagating
            // to the caller.
            return null;
        }
        return add;
    }



    #endregion
}
