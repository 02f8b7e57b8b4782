/*
 * Imports every file matching a resource-defined pattern in the folder returned by GetFileName.
 * Each file is read as a version 3.3 comprobante or through the 3.2 path, turned into in-memory
 * book rows, and the rows for each block of up to 2000 files are inserted together. One
 * CLS_SATProcess_DAL instance is shared across the whole run: it holds each book's id and table
 * names, the BooksList rebuilt per block, and running row ids reset per block. After each attempt
 * the file is deleted, kept, or moved into a "procesados" subfolder, and a log row and status are
 * written. The method returns an empty string on success, or the message of any exception that
 * escapes the per-file handling.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.SATProcess;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.DefaultBooks;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.Pagos;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATProcess;
using LORVAVEX.PROCNASA.BackgroundTask;
using LORVAVEX.PROCNASA.GLOBAL;
using cfdv3_3 = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_3;
using cfdv3_2 = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2;

internal sealed partial class BookNameFilters
{
    /// <summary>
    /// Keys resolved through StringResources.a into column names. The receipt code copies each of
    /// these columns from a payroll header row into a new xmlRecibos row, writing DBNull when the
    /// source table lacks that column.
    /// </summary>
    private static readonly int[] ReceiptColumnKeys = new int[]
    {
        87572657, 87572653, 87572633, 87572726, 87572717, 87572699, 87572785, 87609817, 87572782, 87572743,
        87572840, 87604898, 87572805, 87572913, 87572911, 87572891, 87609684, 87572982, 87572973, 87572943,
        87574055, 87574034, 87574026, 87574112, 87609703, 87574098, 87574088, 87574207, 87574161, 87574152,
        87574244, 87574227, 87574211, 87574309, 87574315, 87574287, 87574394, 87574358, 87574339, 87614266,
        87574460, 87574441, 87574425, 87574414, 87574500, 87574506, 87574468, 87573559, 87573549, 87573522,
        87573507, 87573616, 87573601, 87573593, 87573685, 87573666, 87573636, 87573745, 87573718, 87573704,
        87573792, 87573790, 87573828, 87573936, 87609832, 87573933, 87573892, 87614250, 87574002, 87573970,
        87579190, 87579182, 87579162, 87579237, 87579229, 87579210, 87579302, 87579289, 87579377, 87579351,
        87579339, 87579438, 87579394, 87579501, 87579461, 87579576, 87579536, 87579638, 87579606, 87579598,
        87578669, 87578637, 87578723, 87578691, 87578810, 87578757, 87578852, 87578846, 87578917, 87578911
    };

    /// <summary>
    /// Localiza y procesa los archivos XML que se encuentra en la carpeta de Satelites
    /// </summary>
    /// <returns></returns>
    private string ImportSatFiles()
    {
        // Stays empty on success; otherwise holds the message of an exception caught outside the
        // per-file try.
        string result;
        try
        {
            // The flag comes from the license serial. It decides whether the numorden book is
            // looked up, added to BooksList and reset, and whether order numbers are read from
            // each file; the DAO and the BAL receive it as well.
            bool isMISATIX = LORVAVEX.PROCNASA.GLOBAL.CONFIG.LicenseSerial.Contains("MISATIX");
            // Both objects live across files. numOrdenObjInfo is replaced only when isMISATIX is
            // set, so otherwise this empty instance is passed to every BuildDataSATBooks call;
            // valeDespensaObjInfo is replaced for every parsed file.
            CLS_AddendaNumOrden_Info numOrdenObjInfo = new CLS_AddendaNumOrden_Info();
            CLS_ValesDeDespensa_Info valeDespensaObjInfo = new CLS_ValesDeDespensa_Info();
            this.SetNote(StringResources.a(87682130));
            this.AddInvoiceRow(null);
            CLS_SATProcess_DAL daoSatProceso = new CLS_SATProcess_DAL();
            daoSatProceso.IsMISATIX = isMISATIX;
            CLS_BitacoraInfo bitacoraObj = new CLS_BitacoraInfo();
            // Declared outside the loops so the finally block can read the last parsed document.
            // It starts as an empty instance, and invalid files reset it, so the log row never
            // reads a null object from this variable.
            CLS_gMaestraInfo recibo_obj = new CLS_gMaestraInfo();
            CLS_gMaestraSAT_BAL logicFac = new CLS_gMaestraSAT_BAL();
            logicFac.SetIsMisatix(isMISATIX);
            new CLS_gMaestraSAT_DAL();
            // One company object is shared by every per-file reader and by importUtil.
            CLS_CompaniaInfo companyObj = new CLS_CompaniaBAL().GetCompaniaInfo();
            // Stored on the instance and handed to each CLS_IoXML_BAL created per file.
            this.generalConfigInfo = generalConfigBal.GetGeneralConfigInfo();
            var agrupacionesList = new CLS_AgrupacionesSAT_BAL().GetAgreupacionesDefault();
            var companyList = new CLS_ComConBAL().GetEntityObjects();

            // The schemas are fetched once and reused by CreateBooks for every block. The
            // comprobante and ValesDeDespensa books are each fetched twice with different second
            // arguments, giving separate header and detail schemas. xmlRecibos is also the table
            // that payroll receipt rows are added to directly.
            DataTable maestraSchema = logicFac.GetTableSchema("cve_maestra", StringResources.a(87606712));
            DataTable comprobanteSchema = logicFac.GetTableSchema("cve_comprobante", StringResources.a(87606712));
            DataTable comprobanteDetSchema = logicFac.GetTableSchema("cve_comprobante", StringResources.a(87579050));
            DataTable impuestoTrasSchema = logicFac.GetTableSchema("cve_impuestotras", StringResources.a(87606712));
            DataTable impuestoRetSchema = logicFac.GetTableSchema("cve_impuestoret", StringResources.a(87606712));
            DataTable pagoSchema = logicFac.GetTableSchema(StringResources.a(87614466), StringResources.a(87606712));
            DataTable pagoDoctoSchema = logicFac.GetTableSchema(StringResources.a(87614563), StringResources.a(87606712));
            DataTable pagoImpuestoSchema = logicFac.GetTableSchema(StringResources.a(87614644), StringResources.a(87606712));
            DataTable pagoTrasSchema = logicFac.GetTableSchema(StringResources.a(87614716), StringResources.a(87606712));
            DataTable pagoRetSchema = logicFac.GetTableSchema(StringResources.a(87614608), StringResources.a(87606712));
            DataTable bitacoraSchema = logicFac.GetTableSchema(StringResources.a(87578979), StringResources.a(87606712));
            DataTable xmlRecibos = logicFac.GetTableSchema("cve_recibo", StringResources.a(87606712));
            DataTable comercioExteriorSchema = logicFac.GetTableSchema("ComercioExteriorSAT", StringResources.a(87606712));
            DataTable comercioExteriorMercanciaSchema = logicFac.GetTableSchema("ComercioExteriorMercanciaSAT", StringResources.a(87606712));
            DataTable mercanciaDescripcionSchema = logicFac.GetTableSchema("MercanciaDescripcionEspecificaSAT", StringResources.a(87606712));
            DataTable impuestoProductoSchema = logicFac.GetTableSchema("ImpuestoProducto", StringResources.a(87606712));
            // Stays null unless isMISATIX is set, and every later use of it sits under the same
            // flag.
            DataTable numOrdenSchema = null;
            if (isMISATIX)
            {
                numOrdenSchema = logicFac.GetTableSchema("numorden", StringResources.a(87606712));
            }
            DataTable valesDespensaSchema = logicFac.GetTableSchema("ValesDeDespensa", StringResources.a(87606712));
            DataTable valesDespensaDetSchema = logicFac.GetTableSchema("ValesDeDespensa", StringResources.a(87579050));

            this.SetNote(StringResources.a(87682227));

            // Each GetBook call copies a book's id and table names onto the DAO. The receipt and
            // log rows below read Cve_Recibo, Cve_Comprobante and Cve_Bitacora from here, so these
            // assignments must finish before any file is processed.
            CLS_Book bookBAL = new CLS_Book();
            CLS_BookInfo bookinfo = new CLS_BookInfo();
            bookinfo = bookBAL.GetBook("cve_maestra");
            daoSatProceso.Cve_Maestra = bookinfo.Id;
            daoSatProceso.MaestraTableName = bookinfo.HeaderTableName;
            // The comprobante book supplies both the header and the detail table names.
            bookinfo = bookBAL.GetBook("cve_comprobante");
            daoSatProceso.Cve_Comprobante = bookinfo.Id;
            daoSatProceso.ComprobanteTableName = bookinfo.HeaderTableName;
            daoSatProceso.ComprobanteDETTableName = bookinfo.DetailTableName;
            bookinfo = bookBAL.GetBook("cve_impuestotras");
            daoSatProceso.Cve_ImpuestoTras = bookinfo.Id;
            daoSatProceso.ImpuestoTrasTableName = bookinfo.HeaderTableName;
            bookinfo = bookBAL.GetBook("cve_impuestoret");
            daoSatProceso.Cve_ImpuestoRet = bookinfo.Id;
            daoSatProceso.ImpuestoRetTableName = bookinfo.HeaderTableName;
            bookinfo = bookBAL.GetBook(StringResources.a(87614466));
            daoSatProceso.Cve_Pago = bookinfo.Id;
            daoSatProceso.PagoTableName = bookinfo.HeaderTableName;
            bookinfo = bookBAL.GetBook(StringResources.a(87614563));
            daoSatProceso.Cve_PagoDocto = bookinfo.Id;
            daoSatProceso.PagoDoctoTableName = bookinfo.HeaderTableName;
            bookinfo = bookBAL.GetBook(StringResources.a(87614644));
            daoSatProceso.Cve_PagoImpuesto = bookinfo.Id;
            daoSatProceso.PagoImpuestoTableName = bookinfo.HeaderTableName;
            bookinfo = bookBAL.GetBook(StringResources.a(87614716));
            daoSatProceso.Cve_PagoTras = bookinfo.Id;
            daoSatProceso.PagoTrasTableName = bookinfo.HeaderTableName;
            bookinfo = bookBAL.GetBook(StringResources.a(87614608));
            daoSatProceso.Cve_PagoRet = bookinfo.Id;
            daoSatProceso.PagoRetTableName = bookinfo.HeaderTableName;
            bookinfo = bookBAL.GetBook("cve_recibo");
            daoSatProceso.Cve_Recibo = bookinfo.Id;
            daoSatProceso.ReciboTableName = bookinfo.HeaderTableName;
            bookinfo = bookBAL.GetBook(StringResources.a(87578979));
            daoSatProceso.Cve_Bitacora = bookinfo.Id;
            daoSatProceso.BitacoraTableName = bookinfo.HeaderTableName;
            bookinfo = bookBAL.GetBook("ComercioExteriorSAT");
            daoSatProceso.Cve_ComercioExteriorSAT = bookinfo.Id;
            daoSatProceso.ComercioExteriorSATTableName = bookinfo.HeaderTableName;
            bookinfo = bookBAL.GetBook("ComercioExteriorMercanciaSAT");
            daoSatProceso.Cve_ComercioExteriorMercanciaSAT = bookinfo.Id;
            daoSatProceso.ComercioExteriorMercanciaSATTableName = bookinfo.HeaderTableName;
            bookinfo = bookBAL.GetBook("MercanciaDescripcionEspecificaSAT");
            daoSatProceso.Cve_MercanciaDescripcionEspecificaSAT = bookinfo.Id;
            daoSatProceso.MercanciaDescripcionEspecificaSATTableName = bookinfo.HeaderTableName;
            bookinfo = bookBAL.GetBook("ImpuestoProducto");
            daoSatProceso.Cve_ImpuestoProducto = bookinfo.Id;
            daoSatProceso.ImpuestoProductoTableName = bookinfo.HeaderTableName;
            if (isMISATIX)
            {
                bookinfo = bookBAL.GetBook("numorden");
                daoSatProceso.Cve_numOrden = bookinfo.Id;
                daoSatProceso.numOrdenTableName = bookinfo.HeaderTableName;
            }
            // The voucher detail book reuses the header book's id and takes its DetailTableName.
            bookinfo = bookBAL.GetBook("ValesDeDespensa");
            daoSatProceso.Cve_ValesDeDespensa = bookinfo.Id;
            daoSatProceso.ValesDeDespensaTableName = bookinfo.HeaderTableName;
            daoSatProceso.Cve_ValesDeDespensaDET = bookinfo.Id;
            daoSatProceso.ValesDeDespensaTableNameDET = bookinfo.DetailTableName;

            // GetRequestInfo is called again for every flag, both here and in the initializer
            // below.
            this.importClient = GetRequestInfo().ImportClients;
            this.importSupplier = GetRequestInfo().ImportSuppliers;
            this.importEmployee = GetRequestInfo().ImportEmployes;
            this.importProduct = GetRequestInfo().ImportProducts;
            this.importSupplierProduct = GetRequestInfo().ImportSuplierProduct;
            this.importEmployeeConcept = GetRequestInfo().ImportEmployesProduct;
            // When true, files that were imported or found to be duplicates stay in the input
            // folder instead of being deleted; failed files are moved either way.
            bool keepFiles = GetRequestInfo().KeepFiles;

            // Collects client, product, supplier and employee data from each parsed XML through
            // ReadXML, and writes it once through ImportData after all blocks are done.
            this.importUtil = new CLS_UtilImport()
            {
                CallBack = new CLS_BackgroundCallBack(),
                CompanyInfo = companyObj,
                ImportClient = GetRequestInfo().ImportClients,
                ImportProduct = GetRequestInfo().ImportProducts,
                ImportSupplier = GetRequestInfo().ImportSuppliers,
                ImportSupplierProduct = GetRequestInfo().ImportSuplierProduct,
                ImportEmployee = GetRequestInfo().ImportEmployes,
                ImportEmployeeConcept = GetRequestInfo().ImportEmployesProduct
            };

            this.SetNote(StringResources.a(87682203));

            // The value from GetFileName is used as a directory path here and as the parent of the
            // procesados folder.
            DirectoryInfo dI = new DirectoryInfo(GetFileName());
            // The count taken with the same pattern drives the progress step, the label total, and
            // the closing of the last block.
            int totalArchivos = dI.GetFiles(StringResources.a(87682287)).Count();
            List<List<string>> archivosXbloque = new List<List<string>>();
            List<string> archivos_temp = new List<string>();
            int temp = 0;
            int contadorTodos = 0;
            // Splits the files into blocks. A block closes after 2000 files, or when the running
            // total reaches totalArchivos. For example, 4500 files give blocks of 2000, 2000 and
            // 500; with no files no block is created, and only ImportData runs.
            foreach (var file in dI.GetFiles(StringResources.a(87682287)))
            {
                archivos_temp.Add(file.FullName);
                contadorTodos++;
                temp++;
                if (temp == 2000 || contadorTodos == totalArchivos)
                {
                    archivosXbloque.Add(archivos_temp);
                    archivos_temp = new List<string>();
                    temp = 0;
                }
            }

            // Percent added per file. For example, 400 files give 0.25 per file; with zero files
            // the divisor is 1, which avoids a division by zero.
            this.progressStep = 100d / (totalArchivos > 0 ? totalArchivos : 1d);
            // Progress continues from the current position rather than from zero.
            this.lastReportedProgress = GetPosition();

            List<string> archivosRxP = new List<string>();
            List<string> archivosEncontradosError = new List<string>();
            // Each block gets fresh datasets, a fresh BooksList and ids reset to zero, so one
            // InsertBooksSAT call per block writes only that block's rows.
            foreach (List<string> items in archivosXbloque)
            {
                this.InitializeDatasets(logicFac);
                archivosRxP = new List<string>();
                archivosEncontradosError = new List<string>();
                this.SetNote("Armando tablas");
                // Later code looks books up by their Table property, so this list must contain the
                // books whose Table is xmlmaestra, comprobante, comprobantedet and xmlbitacora.
                daoSatProceso.BooksList = new List<CLS_SATProcess_DAL.SATBooks>();
                daoSatProceso.BooksList.Add(CreateBooks(maestraSchema, "cve_maestra"));
                daoSatProceso.BooksList.Add(CreateBooks(comprobanteSchema, "cve_comprobante"));
                daoSatProceso.BooksList.Add(CreateBooks(comprobanteDetSchema, "cve_comprobantedet"));

                daoSatProceso.BooksList.Add(CreateBooks(impuestoTrasSchema, "cve_impuestotras"));
                daoSatProceso.BooksList.Add(CreateBooks(impuestoRetSchema, "cve_impuestoret"));
                daoSatProceso.BooksList.Add(CreateBooks(pagoSchema, "cve_pago"));
                daoSatProceso.BooksList.Add(CreateBooks(pagoDoctoSchema, "cve_pagodocto"));
                daoSatProceso.BooksList.Add(CreateBooks(pagoImpuestoSchema, "cve_pagoimpuesto"));
                daoSatProceso.BooksList.Add(CreateBooks(pagoTrasSchema, "cve_pagotras"));
                daoSatProceso.BooksList.Add(CreateBooks(pagoRetSchema, "cve_pagoret"));

                daoSatProceso.BooksList.Add(CreateBooks(xmlRecibos, "cve_recibo"));
                daoSatProceso.BooksList.Add(CreateBooks(bitacoraSchema, StringResources.a(87578979)));

                daoSatProceso.BooksList.Add(CreateBooks(comercioExteriorSchema, "ComercioExteriorSAT"));
                daoSatProceso.BooksList.Add(CreateBooks(comercioExteriorMercanciaSchema, "ComercioExteriorMercanciaSAT"));
                daoSatProceso.BooksList.Add(CreateBooks(mercanciaDescripcionSchema, "MercanciaDescripcionEspecificaSAT"));

                daoSatProceso.BooksList.Add(CreateBooks(impuestoProductoSchema, "ImpuestoProducto"));

                if (isMISATIX)
                {
                    daoSatProceso.BooksList.Add(CreateBooks(numOrdenSchema, "numorden"));
                }

                daoSatProceso.BooksList.Add(CreateBooks(valesDespensaSchema, "ValesDeDespensa"));
                daoSatProceso.BooksList.Add(CreateBooks(valesDespensaDetSchema, "ValesDeDespensaDET"));

                // The ids restart at zero in every block and count the rows written so far. The
                // receipt code relies on IdMaestra - 1 and IdComprobante - 1 naming the rows most
                // recently written by BuildDataSATBooks.
                daoSatProceso.IdMaestra = 0;
                daoSatProceso.IdComprobante = 0;
                daoSatProceso.IdImpuestoTras = 0;
                daoSatProceso.IdImpuestoRet = 0;
                daoSatProceso.IdPago = 0;
                daoSatProceso.IdPagoDocto = 0;
                daoSatProceso.IdPagoImpuesto = 0;
                daoSatProceso.IdPagoRet = 0;
                daoSatProceso.IdPagoTras = 0;
                daoSatProceso.IdRecibo = 0;
                daoSatProceso.IdBitacora = 0;

                daoSatProceso.IdComercioExteriorSAT = 0;
                daoSatProceso.IdComercioExteriorMercanciaSAT = 0;
                daoSatProceso.IdMercanciaDescripcionEspecificaSAT = 0;

                daoSatProceso.IdImpuestoProducto = 0;


                if (isMISATIX)
                {
                    daoSatProceso.IdnumOrden = 0;
                }

                daoSatProceso.IdValesDeDespensa = 0;
                daoSatProceso.IdValesDeDespensaDET = 0;

                archivosRxP = new List<string>();
                archivosEncontradosError = new List<string>();
                this.SetNote("Procesando información");

                foreach (string fileName in items)
                {
                    // Holds the id of an already stored master row when the UUID is a duplicate;
                    // the log row stores it as a negative value.
                    int cfdexiste = 0;
                    // processedCount is not reset per block, so the label shows a position out of
                    // the total across all blocks.
                    processedCount++;
                    string errorMessageLocalize = string.Empty;
                    // False only when the file has vanished since listing. In that case it is
                    // neither moved nor deleted, and its status is written without the move
                    // prefix.
                    bool exists = true;
                    try
                    {
                        // Takes the text between the last backslash and the last dot, so
                        // "C:\in\ABC.xml" gives "ABC". The UUID starts as this name, so any
                        // failure before parsing is reported under the file name.
                        this.currentFileName = fileName.Substring(fileName.LastIndexOf("\\") + 1, fileName.LastIndexOf(".") - fileName.LastIndexOf("\\") - 1);
                        this.currentUuid = this.currentFileName;

                        // The file can disappear between the directory listing and this point, for
                        // example while an earlier block is being processed.
                        if (!File.Exists(fileName))
                        {
                            exists = false;

                            throw new Exception("ARCHIVO_NO_EXISTE");
                        }

                        SetLabel(string.Format("Procesando {0} ( {1} / {2} )", currentFileName.ToUpper(), processedCount, totalArchivos));

                        AdvanceProgress();

                        // A new log object for each file is passed into GetXMLInfo, so no values
                        // carry over between files.
                        bitacoraObj = new CLS_BitacoraInfo();
                        // A fresh reader for each file. The tax, payment and foreign trade lists
                        // are read from it after parsing, so they describe only this file.
                        CLS_IoXML_BAL logicRecep = new CLS_IoXML_BAL() { DalvatixInfo = companyObj, GralConfig = generalConfigInfo, AgrupacionesList = agrupacionesList, CompanyList = companyList };

                        // Files that fail IsValid end in the else branch with ARCHIVO_NO_VALIDO,
                        // and are moved to procesados like other failures.
                        if (logicRecep.IsValid(fileName))
                        {
                            recibo_obj = new CLS_gMaestraInfo();
                            // The raw text drives version detection, the duplicate and voucher
                            // steps, importUtil, and the xml column of the log row.
                            recibo_obj.XML = logicRecep.ReadTextFile(fileName, null);

                            //Create GComprobanteObject
                            CLS_gComprobanteInfo gComprobanteObject = CLS_IoXMLBAL.CreategComprobanteObject(null, recibo_obj, 0);

                            var doc33 = new cfdv3_3.Comprobante();
                            var doc32 = new cfdv3_2.Comprobante();
                            // Only the exact string "3.3" takes the 3.3 loader; any other value
                            // goes through the 3.2 path.
                            string XMLVersion = logicFac.GetVersionComprobante(recibo_obj.XML);

                            if (XMLVersion == "3.3")
                            {
                                doc33 = cfdv3_3.Comprobante.LoadFromFile(fileName);
                                recibo_obj = logicRecep.GetXMLInfo3_3(recibo_obj, doc33, bitacoraObj);
                                logicRecep.SetRetencionesLocales33(doc33);
                                logicRecep.SetImpuestoISH(ref recibo_obj, doc33);
                                logicRecep.SetTrasladosLocales33(doc33);
                                //Create GComprobanteObject
                                gComprobanteObject = logicRecep.CreategComprobanteObject3_3(gComprobanteObject, doc33, fileName);
                                // From here on, status and duplicate checks use the parsed UUID
                                // instead of the file name.
                                currentUuid = recibo_obj.uuid;
                                if (isMISATIX)
                                {
                                    // The previous value is passed in and the returned one is kept
                                    // for BuildDataSATBooks.
                                    numOrdenObjInfo = ReadOrderNumber(recibo_obj, numOrdenObjInfo);
                                }

                                // Voucher data is parsed from the same object for both versions
                                // and replaces the value left by the previous file.
                                var factura33ValeDespensa = ParseVoucherXml(recibo_obj);
                                valeDespensaObjInfo = factura33ValeDespensa;
                            }
                            else
                            {
                                doc32 = cfdv3_2.Comprobante.LoadFromFile(fileName);
                                recibo_obj = logicRecep.GetXMLInfo(recibo_obj, doc32, bitacoraObj);
                                logicRecep.SetImpuestoISH(ref recibo_obj, doc32);
                                logicRecep.SetTrasladosLocales32(doc32);
                                //Create GComprobanteObject
                                gComprobanteObject = CLS_IoXMLBAL.CreategComprobanteObject(gComprobanteObject, doc32, fileName);
                                currentUuid = recibo_obj.uuid;
                                if (isMISATIX)
                                {
                                    numOrdenObjInfo = ReadOrderNumber(recibo_obj, numOrdenObjInfo);
                                }

                                var factura32ValeDespensa = ParseVoucherXml(recibo_obj);
                                valeDespensaObjInfo = factura32ValeDespensa;
                            }

                            this.AddInvoiceRow(recibo_obj);

                            // A positive id means this UUID is already stored. The CFD_YA_EXISTE
                            // marker is thrown, and the finally block treats it like a success for
                            // file removal and status.
                            cfdexiste = daoSatProceso.GetIdMaestra(this.currentUuid);

                            if (cfdexiste > 0)
                            {
                                throw new Exception("CFD_YA_EXISTE");
                            }


                            //Cargar lista de impuestos
                            var lstImpTrasladados = logicRecep.GetImpuestosTrasladados();
                            var lstImpRetenidos = logicRecep.GetImpuestosRetenidos();

                            // Whether any payments were read decides between one build call and
                            // one build call per payment.
                            var lstPagos = logicRecep.GetPagos();

                            var listado_ce = logicRecep.GetComercioExteriorList();

                            // A non-empty string from BuildDataSATBooks is an error message;
                            // throwing it sends the file to the failure handling.
                            if (lstPagos.Count == 0)
                            {
                                var booksResult = daoSatProceso.BuildDataSATBooks(recibo_obj, gComprobanteObject, lstImpTrasladados, lstImpRetenidos, lstPagos, listado_ce, numOrdenObjInfo, valeDespensaObjInfo);
                                if (!string.IsNullOrEmpty(booksResult))
                                {
                                    throw new Exception(booksResult);
                                }
                            }
                            else
                            {
                                //Una factura puede tener varios complementos de pagos,
                                //cada pago se inserta por separado en las tablas
                                string uuidSaved = recibo_obj.uuid;
                                // Each payment is built on its own. From the second payment on,
                                // the UUID gets its index appended, so "ABC" yields "ABC", "ABC1",
                                // "ABC2". After the loop, recibo_obj.uuid keeps the last suffix,
                                // and later code reads it.
                                for (int i = 0; i < lstPagos.Count; i++)
                                {
                                    var listItemlstPagos = new List<CLS_PagoSATInfo>();
                                    listItemlstPagos.Add(lstPagos[i]);

                                    if (i > 0)
                                    {
                                        recibo_obj.uuid = string.Format("{0}{1}", uuidSaved, i.ToString());
                                        gComprobanteObject.UUID = string.Format("{0}{1}", uuidSaved, i.ToString());
                                    }

                                    var booksResult = daoSatProceso.BuildDataSATBooks(recibo_obj, gComprobanteObject, lstImpTrasladados, lstImpRetenidos, listItemlstPagos, listado_ce, numOrdenObjInfo, valeDespensaObjInfo);
                                    if (!string.IsNullOrEmpty(booksResult))
                                    {
                                        throw new Exception(booksResult);
                                    }
                                }
                            }

                            // Only documents whose Origen is "RECIBO" get the payroll receipt rows
                            // below.
                            if (recibo_obj.Origen == "RECIBO")
                            {
                                var reciboBAL = new CLS_ReciboSAT_BAL();

                                // The receipt BAL takes a 3.2-shaped object. For 3.3 the needed
                                // fields are copied into a new one, with the receiver address
                                // filled with empty strings; for other versions the 3.2 document
                                // is used as it is.
                                var objCfd = new cfdv3_2.Comprobante();
                                if (XMLVersion == "3.3")
                                {
                                    objCfd.Complemento = new cfdv3_2.ComprobanteComplemento();
                                    objCfd.Complemento.Any = doc33.Complemento.Any;

                                    objCfd.Emisor = new cfdv3_2.ComprobanteEmisor();
                                    objCfd.Emisor.rfc = doc33.Emisor.Rfc;
                                    objCfd.Emisor.nombre = doc33.Emisor.Nombre;

                                    objCfd.Receptor = new cfdv3_2.ComprobanteReceptor();
                                    objCfd.Receptor.rfc = doc33.Receptor.Rfc;
                                    objCfd.Receptor.nombre = doc33.Receptor.Nombre;
                                    objCfd.Receptor.Domicilio = new cfdv3_2.t_Ubicacion();
                                    objCfd.Receptor.Domicilio.calle = string.Empty;
                                    objCfd.Receptor.Domicilio.noExterior = string.Empty;
                                    objCfd.Receptor.Domicilio.noInterior = string.Empty;
                                    objCfd.Receptor.Domicilio.referencia = string.Empty;
                                    objCfd.Receptor.Domicilio.colonia = string.Empty;
                                    objCfd.Receptor.Domicilio.localidad = string.Empty;
                                    objCfd.Receptor.Domicilio.municipio = string.Empty;
                                    objCfd.Receptor.Domicilio.estado = string.Empty;
                                    objCfd.Receptor.Domicilio.pais = string.Empty;
                                    objCfd.Receptor.Domicilio.codigoPostal = string.Empty;

                                    objCfd.serie = doc33.Serie;
                                    objCfd.folio = doc33.Folio;

                                    objCfd.Moneda = doc33.Moneda;
                                    // The 3.2 shape holds the exchange rate as a string, so the
                                    // value is converted here.
                                    objCfd.TipoCambio = doc33.TipoCambio.ToString();
                                    objCfd.metodoDePago = doc33.MetodoPago;
                                    objCfd.condicionesDePago = doc33.CondicionesDePago;
                                    objCfd.formaDePago = doc33.FormaPago;
                                    objCfd.subTotal = doc33.SubTotal;
                                    objCfd.total = doc33.Total;

                                    objCfd.Conceptos = new List<cfdv3_2.ComprobanteConcepto>();
                                    foreach (var item in doc33.Conceptos)
                                    {
                                        var conceptoObj = new cfdv3_2.ComprobanteConcepto();
                                        conceptoObj.cantidad = item.Cantidad;
                                        conceptoObj.descripcion = item.Descripcion;
                                        conceptoObj.importe = item.Importe;
                                        conceptoObj.noIdentificacion = item.NoIdentificacion;
                                        // The 3.2 unit field takes the 3.3 unit key.
                                        conceptoObj.unidad = item.ClaveUnidad;
                                        conceptoObj.valorUnitario = item.ValorUnitario;

                                        objCfd.Conceptos.Add(conceptoObj);
                                    }

                                    // Indexing element 0 requires at least one concept. With none,
                                    // an exception is thrown and the file is recorded as failed
                                    // through the catch.
                                    objCfd.Conceptos[0].descripcion = doc33.Conceptos[0].Descripcion;
                                }
                                else
                                {
                                    objCfd = doc32;
                                }

                                // The list stays empty, and the receipt block is skipped, unless
                                // the file contains a RecibosNomina table with a Version column
                                // and at least one row.
                                var bookDataSetList = new List<CLS_BookDataset>();
                                DataSet dsR = new DataSet();
                                // ReadXml infers tables from the element names, which is how the
                                // RecibosNomina table and its Version column become available.
                                dsR.ReadXml(fileName);
                                if (dsR != null && dsR.Tables.Contains("RecibosNomina"))
                                {
                                    if (dsR.Tables["RecibosNomina"].Rows.Count > 0 && dsR.Tables["RecibosNomina"].Columns.Contains("Version"))
                                    {
                                        // Version "1.2" uses the 1.2 builder; any other value uses
                                        // GetNominaBookDataSet_List.
                                        if (dsR.Tables["RecibosNomina"].Rows[0]["Version"].ToString() == "1.2")
                                        {
                                            bookDataSetList = reciboBAL.GetNomina12BookDataSet_List(fileName, objCfd, recibo_obj.uuid);
                                        }
                                        else
                                        {
                                            bookDataSetList = reciboBAL.GetNominaBookDataSet_List(fileName, objCfd, recibo_obj.uuid);
                                        }
                                    }
                                }

                                // The first dataset fills in the master and comprobante rows
                                // already built for this file. Each later dataset first gets
                                // cloned master, comprobante and detail rows of its own.
                                if (bookDataSetList.Count > 0)
                                {
                                    var count_aux = 0;
                                    foreach (var bookDataSet in bookDataSetList)
                                    {

                                        string descripcionStr = bookDataSet.HeaderTable.Rows[0]["descripcion"] != DBNull.Value ? bookDataSet.HeaderTable.Rows[0]["descripcion"].ToString() : string.Empty;

                                        // For later datasets, the UUID base in the description
                                        // gains a numbered marker. With UUID "U1" and count_aux 2,
                                        // "U1" in the text becomes "U1RecibosNomina2".
                                        if (count_aux > 0)
                                        {
                                            descripcionStr = descripcionStr.Replace(recibo_obj.uuid.Replace("RecibosNomina", ""), string.Format("{0}RecibosNomina{1}", recibo_obj.uuid.Replace("RecibosNomina", ""), count_aux.ToString()));
                                        }

                                        // The date is normalized to yyyy/MM/dd, or left empty when
                                        // it is null.
                                        string reciboDate = bookDataSet.HeaderTable.Rows[0][StringResources.a(87573636)] != DBNull.Value
                                                               ? Convert.ToDateTime(bookDataSet.HeaderTable.Rows[0][StringResources.a(87573636)]).ToString("yyyy/MM/dd")
                                                               : String.Empty;

                                        string cliente = bookDataSet.HeaderTable.Rows[0][StringResources.a(87574211)] != DBNull.Value ? bookDataSet.HeaderTable.Rows[0][StringResources.a(87574211)].ToString() : string.Empty;
                                        double totalImporte = bookDataSet.HeaderTable.Rows[0][StringResources.a(87609832)] != DBNull.Value ? Convert.ToDouble(bookDataSet.HeaderTable.Rows[0][StringResources.a(87609832)].ToString()) : 0.0;
                                        double totalDescuento = bookDataSet.HeaderTable.Rows[0][StringResources.a(87614250)] != DBNull.Value ? Convert.ToDouble(bookDataSet.HeaderTable.Rows[0][StringResources.a(87614250)].ToString()) : 0.0;
                                        double totalTotal = totalDescuento - totalImporte;

                                        // Each header row becomes one xmlRecibos row with the next
                                        // IdRecibo.
                                        foreach (DataRow item in bookDataSet.HeaderTable.Rows)
                                        {
                                            var drBook = xmlRecibos.NewRow();
                                            //Diseñamos la tabla Recibos
                                            drBook[StringResources.a(87609713)] = daoSatProceso.IdRecibo;
                                            drBook[StringResources.a(87572509)] = daoSatProceso.Cve_Recibo;
                                            drBook["cve_tablecfd"] = daoSatProceso.Cve_Comprobante;
                                            drBook["fecha"] = DateTime.Now.ToString("yyyy/MM/dd");

                                            drBook["empleado"] = gUsuario.Iniciales;
                                            drBook[StringResources.a(87572577)] = 0;
                                            drBook[StringResources.a(87572563)] = 0;
                                            drBook[StringResources.a(87572544)] = 1;
                                            drBook["descripcion"] = descripcionStr;
                                            // The first dataset links to IdComprobante - 1, the
                                            // last comprobante written. Later datasets link to the
                                            // current IdComprobante, the value it holds before the
                                            // clone block below increments it.
                                            drBook["cve_cfd"] = (daoSatProceso.IdComprobante - (count_aux > 0 ? 0 : 1));
                                            // A column that is missing from the source table is
                                            // written as DBNull rather than raising an error.
                                            foreach (int columnKey in ReceiptColumnKeys)
                                            {
                                                string columnName = StringResources.a(columnKey);
                                                drBook[columnName] = item.Table.Columns.Contains(columnName) ? item[columnName] : DBNull.Value;
                                            }
                                            // When the emission column is not null, it is
                                            // reformatted as a yyyy/MM/dd string.
                                            string emissionColumn = StringResources.a(87573745);
                                            if (drBook[emissionColumn] != DBNull.Value)
                                            {
                                                drBook[emissionColumn] = Convert.ToDateTime(item[emissionColumn]).ToString("yyyy/MM/dd");
                                            }

                                            xmlRecibos.Rows.Add(drBook);

                                            daoSatProceso.IdRecibo++;
                                        }

                                        if (count_aux > 0)
                                        {
                                            // Appends a numbered row built from the master table,
                                            // then advances IdMaestra, so IdMaestra - 1 now names
                                            // this new row.
                                            daoSatProceso.BooksList.Find(x => x.Table == "xmlmaestra").DataContent.Rows.Add(this.CreateNumberedRow(daoSatProceso.BooksList.Find(x => x.Table == "xmlmaestra").DataContent, daoSatProceso.IdMaestra - 1));
                                            daoSatProceso.IdMaestra++;

                                            daoSatProceso.BooksList.Find(x => x.Table == "comprobante").DataContent.Rows.Add(this.CreateNumberedRow(daoSatProceso.BooksList.Find(x => x.Table == "comprobante").DataContent, daoSatProceso.IdComprobante - 1));

                                            // Select returns an array of the existing detail rows
                                            // for the previous comprobante, so the copies added
                                            // inside the loop are not visited again. Each copy
                                            // takes every column, and its id column is then set to
                                            // the current IdComprobante.
                                            var drComprobantesDet = daoSatProceso.BooksList.Find(x => x.Table == "comprobantedet").DataContent.Select(string.Format("cve_cfd = '{0}'", (daoSatProceso.IdComprobante - 1)));
                                            foreach (DataRow drComprobantesDetAux in drComprobantesDet)
                                            {
                                                DataRow newDrComprobantesDet = daoSatProceso.BooksList.Find(x => x.Table == "comprobantedet").DataContent.NewRow();
                                                foreach (DataColumn item in daoSatProceso.BooksList.Find(x => x.Table == "comprobantedet").DataContent.Columns)
                                                {
                                                    newDrComprobantesDet[item.ColumnName] = drComprobantesDetAux[item.ColumnName];
                                                }

                                                daoSatProceso.BooksList.Find(x => x.Table == "comprobantedet").DataContent.Rows.Add(newDrComprobantesDet);

                                                // The row just added is the last one in the table,
                                                // so indexing by Count - 1 edits the copy.
                                                daoSatProceso.BooksList.Find(x => x.Table == "comprobantedet").DataContent.Rows[daoSatProceso.BooksList.Find(x => x.Table == "comprobantedet").DataContent.Rows.Count - 1].BeginEdit();
                                                daoSatProceso.BooksList.Find(x => x.Table == "comprobantedet").DataContent.Rows[daoSatProceso.BooksList.Find(x => x.Table == "comprobantedet").DataContent.Rows.Count - 1][StringResources.a(87609713)] = daoSatProceso.IdComprobante;
                                                daoSatProceso.BooksList.Find(x => x.Table == "comprobantedet").DataContent.Rows[daoSatProceso.BooksList.Find(x => x.Table == "comprobantedet").DataContent.Rows.Count - 1].EndEdit();
                                            }

                                            daoSatProceso.IdComprobante++;

                                            // The row position is used as the id. This relies on
                                            // ids restarting at 0 each block and rows being
                                            // appended in id order.
                                            daoSatProceso.BooksList.Find(x => x.Table == "comprobante").DataContent.Rows[daoSatProceso.IdComprobante - 1].BeginEdit();
                                            daoSatProceso.BooksList.Find(x => x.Table == "comprobante").DataContent.Rows[daoSatProceso.IdComprobante - 1]["cve_maestra"] = (daoSatProceso.IdMaestra - 1);
                                            // Cloned comprobante rows get the UUID plus the
                                            // dataset index, for example "U1" and 1 give "U11".
                                            daoSatProceso.BooksList.Find(x => x.Table == "comprobante").DataContent.Rows[daoSatProceso.IdComprobante - 1]["seriefolioinsoluto"] = string.Format("{0}{1}", recibo_obj.uuid, count_aux.ToString());
                                            daoSatProceso.BooksList.Find(x => x.Table == "comprobante").DataContent.Rows[daoSatProceso.IdComprobante - 1].EndEdit();
                                        }

                                        // Runs for every dataset. With count_aux 0 it updates the
                                        // master row built by BuildDataSATBooks; for later
                                        // datasets it updates the clone.
                                        daoSatProceso.BooksList.Find(x => x.Table == "xmlmaestra").DataContent.Rows[daoSatProceso.IdMaestra - 1].BeginEdit();
                                        daoSatProceso.BooksList.Find(x => x.Table == "xmlmaestra").DataContent.Rows[daoSatProceso.IdMaestra - 1]["descripcion"] = descripcionStr;
                                        daoSatProceso.BooksList.Find(x => x.Table == "xmlmaestra").DataContent.Rows[daoSatProceso.IdMaestra - 1][StringResources.a(87572657)] = objCfd.Conceptos[0].descripcion;
                                        daoSatProceso.BooksList.Find(x => x.Table == "xmlmaestra").DataContent.Rows[daoSatProceso.IdMaestra - 1][StringResources.a(87573636)] = reciboDate;
                                        daoSatProceso.BooksList.Find(x => x.Table == "xmlmaestra").DataContent.Rows[daoSatProceso.IdMaestra - 1][StringResources.a(87574211)] = cliente;
                                        // Only cloned master rows get the suffixed value; the
                                        // first row keeps whatever BuildDataSATBooks wrote.
                                        if (count_aux > 0)
                                        {
                                            daoSatProceso.BooksList.Find(x => x.Table == "xmlmaestra").DataContent.Rows[daoSatProceso.IdMaestra - 1]["seriefolioinsoluto"] = string.Format("{0}{1}", recibo_obj.uuid, count_aux.ToString());
                                        }
                                        daoSatProceso.BooksList.Find(x => x.Table == "xmlmaestra").DataContent.Rows[daoSatProceso.IdMaestra - 1][StringResources.a(87609832)] = totalImporte;
                                        daoSatProceso.BooksList.Find(x => x.Table == "xmlmaestra").DataContent.Rows[daoSatProceso.IdMaestra - 1][StringResources.a(87614250)] = totalDescuento;

                                        daoSatProceso.BooksList.Find(x => x.Table == "xmlmaestra").DataContent.Rows[daoSatProceso.IdMaestra - 1]["totalTotal"] = totalTotal;

                                        daoSatProceso.BooksList.Find(x => x.Table == "xmlmaestra").DataContent.Rows[daoSatProceso.IdMaestra - 1].EndEdit();

                                        // The current comprobante row receives the same totals as
                                        // its master row.
                                        daoSatProceso.BooksList.Find(x => x.Table == "comprobante").DataContent.Rows[daoSatProceso.IdComprobante - 1].BeginEdit();
                                        daoSatProceso.BooksList.Find(x => x.Table == "comprobante").DataContent.Rows[daoSatProceso.IdComprobante - 1][StringResources.a(87609832)] = totalImporte;
                                        daoSatProceso.BooksList.Find(x => x.Table == "comprobante").DataContent.Rows[daoSatProceso.IdComprobante - 1][StringResources.a(87614250)] = totalDescuento;
                                        daoSatProceso.BooksList.Find(x => x.Table == "comprobante").DataContent.Rows[daoSatProceso.IdComprobante - 1]["totalTotal"] = totalTotal;
                                        daoSatProceso.BooksList.Find(x => x.Table == "comprobante").DataContent.Rows[daoSatProceso.IdComprobante - 1].EndEdit();

                                        count_aux++;
                                    }
                                }
                            }

                            // The XML goes to importUtil only when at least one import flag is
                            // set.
                            if (!string.IsNullOrEmpty(recibo_obj.XML))
                            {
                                if (importUtil.ImportClient
                                    || importUtil.ImportProduct
                                    || importUtil.ImportSupplier
                                    || importUtil.ImportSupplierProduct
                                    || importUtil.ImportEmployee
                                    || importUtil.ImportEmployeeConcept)
                                {
                                    importUtil.ReadXML(recibo_obj.XML, 0);
                                }
                            }
                            // Only files that reach this point count as successes; they drive the
                            // block insert and the final status.
                            archivosRxP.Add(this.currentUuid);
                        }
                        else
                        {
                            // Reset so that the log row does not carry the previous file's XML or
                            // origin.
                            recibo_obj = new CLS_gMaestraInfo();
                            throw new Exception("ARCHIVO_NO_VALIDO");
                        }
                    }
                    catch (Exception ex)
                    {
                        // The message is a marker thrown above (ARCHIVO_NO_EXISTE, CFD_YA_EXISTE
                        // or ARCHIVO_NO_VALIDO) or text from a builder or the parser.
                        errorMessageLocalize = ex.Message;
                        archivosEncontradosError.Add(this.currentUuid);
                    }
                    finally
                    {
                        // Runs for every file, whatever the outcome, so each one gets a log row.
                        if (exists)
                        {
                            // The procesados subfolder sits under the input folder and is created
                            // on first use.
                            string pathProrcesado = string.Format(@"{0}\procesados", GetFileName());

                            if (!Directory.Exists(pathProrcesado))
                            {
                                Directory.CreateDirectory(pathProrcesado);
                            }

                            // Any file already at the target path is deleted first, because
                            // File.Move throws when the destination exists.
                            string pathFile = Path.Combine(pathProrcesado, string.Format(StringResources.a(87591617), this.currentFileName));

                            if (File.Exists(pathFile))
                            {
                                File.Delete(pathFile);
                            }

                            // Successes and duplicates are deleted unless keepFiles is set; every
                            // other failure is moved to procesados.
                            if (string.IsNullOrEmpty(errorMessageLocalize)
                                || errorMessageLocalize == "CFD_YA_EXISTE")
                            {
                                if (!keepFiles)
                                {
                                    if (File.Exists(fileName))
                                        File.Delete(fileName);
                                }
                            }
                            else
                            {
                                if (File.Exists(fileName))
                                    File.Move(fileName, pathFile);
                            }

                            // Real errors are wrapped with the moved path, for example
                            // "ARCHIVO_MOVIDO_ERROR @ARCHIVO_NO_VALIDO@<target path>".
                            if (!string.IsNullOrEmpty(errorMessageLocalize) && errorMessageLocalize != "CFD_YA_EXISTE")
                            {
                                errorMessageLocalize = string.Format("ARCHIVO_MOVIDO_ERROR @{0}@{1}", errorMessageLocalize, pathFile);
                            }

                            if (!string.IsNullOrEmpty(errorMessageLocalize))
                            {
                                // Only failures and duplicates get a status here, with duplicates
                                // flagged true. Successes get theirs after the block insert.
                                this.UpsertInvoiceStatus(this.currentUuid, errorMessageLocalize, errorMessageLocalize == "CFD_YA_EXISTE");
                            }
                        }
                        else
                        {
                            this.UpsertInvoiceStatus(this.currentUuid, errorMessageLocalize, false);
                        }

                        // Every file gets a log row, whether it succeeded or failed, with the next
                        // IdBitacora.
                        DataRow sItemBitacora = daoSatProceso.BooksList.Find(x => x.Table == "xmlbitacora").DataContent.NewRow();
                        sItemBitacora[StringResources.a(87609713)] = daoSatProceso.IdBitacora;

                        if (string.IsNullOrEmpty(errorMessageLocalize))
                        {
                            // A success points to the last master row written. A duplicate stores
                            // its existing id negated, so 57 becomes -57; other failures store 0.
                            sItemBitacora["cve_maestra"] = (daoSatProceso.IdMaestra - 1);
                        }
                        else
                        {
                            sItemBitacora["cve_maestra"] = cfdexiste > 0 ? cfdexiste * -1 : 0;
                        }

                        sItemBitacora[StringResources.a(87572509)] = daoSatProceso.Cve_Bitacora;
                        sItemBitacora["fecha"] = DateTime.Now.ToString("yyyy/MM/dd");
                        sItemBitacora["empleado"] = gUsuario.Iniciales;
                        sItemBitacora[StringResources.a(87572577)] = 0;
                        sItemBitacora[StringResources.a(87572563)] = 0;
                        sItemBitacora[StringResources.a(87572544)] = 1;
                        sItemBitacora["IngresoSatelites"] = string.Format(StringResources.a(87591617), this.currentFileName);
                        sItemBitacora["FechaIngresoSatelites"] = DateTime.Now.ToString("yyyy/MM/dd");
                        // The XML is stored only when present and the UUID is at most 36
                        // characters, so payment-suffixed UUIDs leave it empty.
                        sItemBitacora["xml"] = (recibo_obj == null || string.IsNullOrEmpty(recibo_obj.XML) ? string.Empty : ((recibo_obj.uuid ?? string.Empty).Length > 36 ? string.Empty : recibo_obj.XML));
                        sItemBitacora["archivo"] = fileName;
                        // Documents with no origin are logged as "CFD".
                        sItemBitacora["origen"] = string.IsNullOrEmpty(recibo_obj.Origen) ? "CFD" : recibo_obj.Origen;
                        sItemBitacora["FechaEncuentroXml"] = DateTime.Now.ToString("yyyy/MM/dd");
                        sItemBitacora["EmpleadoSatelites"] = gUsuario.Login;
                        sItemBitacora["EstadoRevisionSatelites"] = "SIN REVISION";
                        sItemBitacora["SatelitesConfigurador"] = GetRequestInfo().Id;
                        sItemBitacora["mensaje"] = errorMessageLocalize;

                        daoSatProceso.BooksList.Find(x => x.Table == "xmlbitacora").DataContent.Rows.Add(sItemBitacora);
                        daoSatProceso.IdBitacora++;
                    }
                }


                this.SetNote("Insertando información");

                // The insert runs only when the block had at least one success; an empty return
                // means it succeeded.
                string insertMessage = archivosRxP.Count > 0 ? daoSatProceso.InsertBooksSAT() : string.Empty;

                this.SetNote("Terminó de procesar archivos");

                // On success every imported UUID is marked BOOKSTABLEINSERT. Otherwise they get
                // the insert message and a false flag, and when the block had no successes the log
                // is still written with BOOKSTABLEINSERT.
                if (archivosRxP.Count > 0 && string.IsNullOrEmpty(insertMessage))
                {
                    foreach (string sValue in archivosRxP)
                    {
                        this.UpsertInvoiceStatus(sValue, "BOOKSTABLEINSERT", true);
                    }

                    daoSatProceso.InsertBitacoraSAT("BOOKSTABLEINSERT");
                }
                else
                {
                    foreach (string sValue in archivosRxP)
                    {
                        this.UpsertInvoiceStatus(sValue, insertMessage, false);
                    }
                    daoSatProceso.InsertBitacoraSAT(insertMessage == string.Empty ? "BOOKSTABLEINSERT" : insertMessage);
                }
            }


            this.SetNote("Ingresando datos");

            // Runs once, after all blocks, using whatever importUtil collected from every file.
            importUtil.ImportData();

            result = string.Empty;
        }
        catch (Exception ex)
        {
            // An exception here stops any remaining blocks, and ImportData is skipped.
            result = ex.Message;
        }
        return result;
    }
}
