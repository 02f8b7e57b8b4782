/*
 * Imports downloaded CFDI XML files for one period in batches, turning each file into rows of
 * in-memory book tables and saving them once per batch. ImportCfdis first loads folder paths, book
 * schemas and book ids into one shared CLS_SATProcess_DAL. It then polls: it asks the DAL for the
 * next batch of pending files, parses each one by CFDI version, builds book rows (splitting
 * payments and Nomina receipts into numbered copies) and deletes or moves the file. After each
 * batch it saves the books, updates file statuses and re-reads a control row to decide whether to
 * keep polling. Reaching the expected count is signalled by throwing an exception that carries
 * completionMessage.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.DefaultBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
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
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2;
using LORVAVEX.PROCNASA;
using LORVAVEX.PROCNASA.BackgroundTask;
using LORVAVEX.PROCNASA.GLOBAL;
using Comprobante32 = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.Comprobante;
using Comprobante33 = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_3.Comprobante;

internal sealed partial class BookNameFilters
{
    /// <summary>
    /// Runs the whole import for ImportType and returns only after the polling loop ends, either
    /// through the completion exception or through the control row's flags. It depends on instance
    /// state set elsewhere (periodId, downloadBatchSize, expectedCount, processedCount,
    /// completionMessage, errorMessage), and it writes currentUuid, the folder paths and the import
    /// flags. Exceptions from the try body, the deliberate completion one included, are not
    /// rethrown, so the outcome is read from errorMessage.
    /// </summary>
    private void ImportCfdis(CLS_SATProcess.CFDIType ImportType)
    {
        try
        {
            //DEVS: Local variables
            string RespError = string.Empty;
            // DAL carries the book ids, table names, row counters and BooksList for the whole run,
            // and every later step reads or changes it, so its setup below has to finish before
            // the loop starts.
            CLS_SATProcess_DAL DAL  = new CLS_SATProcess_DAL();
            // IsMisatix is true when the license serial contains a fixed resource value. It is
            // pushed into the DAL and into mBAL, and it decides whether the numOrden schema, book
            // and reader are used at all.
            bool IsMisatix = LORVAVEX.PROCNASA.GLOBAL.CONFIG.LicenseSerial.Contains(StringResources.a(87678578));
            DAL.IsMISATIX = IsMisatix;
            CLS_BitacoraInfo Bitacora = new CLS_BitacoraInfo();
            CLS_gMaestraInfo MaestraXML = new CLS_gMaestraInfo();
            CLS_gMaestraSAT_BAL mBAL = new CLS_gMaestraSAT_BAL();
            mBAL.SetIsMisatix(IsMisatix);
            CLS_gMaestraSAT_DAL gMaestraSAT_DAL = new CLS_gMaestraSAT_DAL();
            CLS_CompaniaBAL compania = new CLS_CompaniaBAL();
            CLS_CompaniaInfo CompaniaInfo = compania.GetCompaniaInfo();
            // The general config, the grouping list and ComCon are loaded once per run and handed
            // to every CLS_IoXML_BAL created per file, so changes made while the loop runs are not
            // seen until the next call.
            this.generalConfigInfo = this.generalConfigBal.GetGeneralConfigInfo();
            List<CLS_AgrupacionesInfo> agrupacionesList = new CLS_AgrupacionesSAT_BAL().GetAgreupacionesDefault();
            List<CLS_CompConInfo> ComCon = new CLS_ComConBAL().GetEntityObjects();
            CLS_AddendaNumOrden_Info numOrdenInfo = new CLS_AddendaNumOrden_Info();
            CLS_ValesDeDespensa_Info valesDeDespensaInfo = new CLS_ValesDeDespensa_Info();
            // Each folder path is built the same way: when the configured folder equals a specific
            // resource value it is placed under the startup path, otherwise the configured value
            // is used as given, and the period id is appended using the same separator token in
            // both cases. For example, a configured issued folder F and period 7 give F,
            // separator, 7, separator.
            this.issuedFolderPath = this.generalConfigInfo.FolderFacturasEmitidas == StringResources.a(87678549) ? this.GetStartupPath() + StringResources.a(87678642) + this.generalConfigInfo.FolderFacturasEmitidas + StringResources.a(87678642) + this.periodId + StringResources.a(87678642) : 
                this.generalConfigInfo.FolderFacturasEmitidas + StringResources.a(87678642) + this.periodId + StringResources.a(87678642);
            this.receivedFolderPath = this.generalConfigInfo.FolderFacturasRecibidas == StringResources.a(87678650) ? this.GetStartupPath() + StringResources.a(87678642) + this.generalConfigInfo.FolderFacturasRecibidas + StringResources.a(87678642) + this.periodId + StringResources.a(87678642) : 
                this.generalConfigInfo.FolderFacturasRecibidas + StringResources.a(87678642) + this.periodId + StringResources.a(87678642);
            this.issuedRetentionsPath = this.generalConfigInfo.FolderRetencionesEmitidas == StringResources.a(87678594) ? this.GetStartupPath() + StringResources.a(87678642) + this.generalConfigInfo.FolderRetencionesEmitidas + StringResources.a(87678642) + this.periodId + StringResources.a(87678642) : 
                this.generalConfigInfo.FolderRetencionesEmitidas + StringResources.a(87678642) + this.periodId;
            this.receivedRetentionsPath = this.generalConfigInfo.FolderRetencionesRecibidas == StringResources.a(87678676) ? this.GetStartupPath() + StringResources.a(87678642) + this.generalConfigInfo.FolderRetencionesRecibidas + StringResources.a(87678642) + this.periodId + StringResources.a(87678642) :
                this.generalConfigInfo.FolderRetencionesRecibidas + StringResources.a(87678642) + this.periodId + StringResources.a(87678642);

            DirectoryInfo DirEmisor = new DirectoryInfo(this.issuedFolderPath);
            DirectoryInfo DirReceptor = new DirectoryInfo(this.receivedFolderPath);
            // progressDI is the folder in which the file names listed by the DAL are looked up.
            // Emitted uses the issued folder, and any other ImportType uses the received folder.
            // DirectoryInfo only wraps the path; nothing is created here.
            DirectoryInfo progressDI = ImportType == CLS_SATProcess.CFDIType.Emitted ? DirEmisor : DirReceptor;

            // Each DataTable is an empty schema that mBAL returns for one book. They are created
            // once and handed to CreateBooks on every batch. tablePartidas comes from the same
            // book as table, but with the second argument that only tableValesDespensaDet shares.
            DataTable tableMaestra = mBAL.GetTableSchema(StringResources.a(87677430), StringResources.a(87606712));
            DataTable table = mBAL.GetTableSchema(StringResources.a(87615373), StringResources.a(87606712));
            DataTable tablePartidas = mBAL.GetTableSchema(StringResources.a(87615373), StringResources.a(87579050));
            DataTable tableImpuestosTrasladados = mBAL.GetTableSchema(StringResources.a(87619196), StringResources.a(87606712));
            DataTable tableImpuestosRetenidos = mBAL.GetTableSchema(StringResources.a(87617814), StringResources.a(87606712));
            DataTable tablePago = mBAL.GetTableSchema(StringResources.a(87614466), StringResources.a(87606712));
            DataTable tablePagoDocto = mBAL.GetTableSchema(StringResources.a(87614563), StringResources.a(87606712));
            DataTable tablePagoImpuesto = mBAL.GetTableSchema(StringResources.a(87614644), StringResources.a(87606712));
            DataTable tablePagoTras = mBAL.GetTableSchema(StringResources.a(87614716), StringResources.a(87606712));
            DataTable tablePagoRet = mBAL.GetTableSchema(StringResources.a(87614608), StringResources.a(87606712));
            DataTable tableRecibo = mBAL.GetTableSchema(StringResources.a(87589757), StringResources.a(87606712));
            DataTable tableBitacora = mBAL.GetTableSchema(StringResources.a(87578979), StringResources.a(87606712));
            DataTable tableComercioExtSAT = mBAL.GetTableSchema(StringResources.a(87595916), StringResources.a(87606712));
            DataTable tableComercioExtMercanciaSAT = mBAL.GetTableSchema(StringResources.a(87596006), StringResources.a(87606712));
            DataTable tableMercanciaDescripcionEspecificaSAT = mBAL.GetTableSchema(StringResources.a(87585763), StringResources.a(87606712));
            DataTable tableImpuestoTraslado = mBAL.GetTableSchema(StringResources.a(87678777), StringResources.a(87606712));
            DataTable tablenumOrden = null;
            // tablenumOrden stays null when IsMisatix is false. The schema, the book lookup and
            // the CreateBooks call for numOrden all sit behind the same flag, so the null is never
            // passed on.
            if (IsMisatix) tablenumOrden = mBAL.GetTableSchema(StringResources.a(87617173), StringResources.a(87606712));
            DataTable tableValesDespensa = mBAL.GetTableSchema(StringResources.a(87603260), StringResources.a(87606712));
            DataTable tableValesDespensaDet = mBAL.GetTableSchema(StringResources.a(87678738), StringResources.a(87579050));

            // Each block below fetches a book by name and copies its Id and table names into the
            // DAL, which uses them to build and insert rows. bookInfo is reused for every block,
            // so only the DAL fields keep the values.
            CLS_Book bBAL = new CLS_Book();
            CLS_BookInfo bookInfo = new CLS_BookInfo();

            // Libro Maestra CFDI
            bookInfo = bBAL.GetBook(StringResources.a(87677430));
            DAL.Cve_Maestra = bookInfo.Id;
            DAL.MaestraTableName = bookInfo.HeaderTableName;

            // Libro Comprobante
            bookInfo = bBAL.GetBook(StringResources.a(87615373));
            DAL.Cve_Comprobante = bookInfo.Id;
            DAL.ComprobanteTableName = bookInfo.HeaderTableName;
            DAL.ComprobanteDETTableName = bookInfo.DetailTableName;

            // Libro Factura Impuestos Trasladados
            bookInfo = bBAL.GetBook(StringResources.a(87619196));
            DAL.Cve_ImpuestoTras = bookInfo.Id;
            DAL.ImpuestoTrasTableName = bookInfo.HeaderTableName;

            // Libro Factura Impuestos Retenidos
            bookInfo = bBAL.GetBook(StringResources.a(87617814));
            DAL.Cve_ImpuestoRet = bookInfo.Id;
            DAL.ImpuestoRetTableName = bookInfo.HeaderTableName;

            // Libro Pago
            bookInfo = bBAL.GetBook(StringResources.a(87614466));
            DAL.Cve_Pago = bookInfo.Id;
            DAL.PagoTableName = bookInfo.HeaderTableName;

            // Libro Pago Docto
            bookInfo = bBAL.GetBook(StringResources.a(87614563));
            DAL.Cve_PagoDocto = bookInfo.Id;
            DAL.PagoDoctoTableName = bookInfo.HeaderTableName;

            // Libro Pago Impuestos
            bookInfo = bBAL.GetBook(StringResources.a(87614644));
            DAL.Cve_PagoImpuesto = bookInfo.Id;
            DAL.PagoImpuestoTableName = bookInfo.HeaderTableName;

            // Libro Pago Traslados
            bookInfo = bBAL.GetBook(StringResources.a(87614716));
            DAL.Cve_PagoTras = bookInfo.Id;
            DAL.PagoTrasTableName = bookInfo.HeaderTableName;

            // Libro Pago Retenciones
            bookInfo = bBAL.GetBook(StringResources.a(87614608));
            DAL.Cve_PagoRet = bookInfo.Id;
            DAL.PagoRetTableName = bookInfo.HeaderTableName;

            // Libro Recibo
            bookInfo = bBAL.GetBook(StringResources.a(87589757));
            DAL.Cve_Recibo = bookInfo.Id;
            DAL.ReciboTableName = bookInfo.HeaderTableName;

            // Libro Bitacora
            bookInfo = bBAL.GetBook(StringResources.a(87578979));
            DAL.Cve_Bitacora = bookInfo.Id;
            DAL.BitacoraTableName = bookInfo.HeaderTableName;

            // Libro Comercio Exterior 
            bookInfo = bBAL.GetBook(StringResources.a(87595916));
            DAL.Cve_ComercioExteriorSAT = bookInfo.Id;
            DAL.ComercioExteriorSATTableName = bookInfo.HeaderTableName;

            // Libro Comercio Exterior Mercancia
            bookInfo = bBAL.GetBook(StringResources.a(87596006));
            DAL.Cve_ComercioExteriorMercanciaSAT = bookInfo.Id;
            DAL.ComercioExteriorMercanciaSATTableName = bookInfo.HeaderTableName;

            // Libro Comercio Exterior Mercancia Descripcion Específica
            bookInfo = bBAL.GetBook(StringResources.a(87585763));
            DAL.Cve_MercanciaDescripcionEspecificaSAT = bookInfo.Id;
            DAL.MercanciaDescripcionEspecificaSATTableName = bookInfo.HeaderTableName;
            
            // Libro Impuesto del producto
            bookInfo = bBAL.GetBook(StringResources.a(87678777));
            DAL.Cve_ImpuestoProducto = bookInfo.Id;
            DAL.ImpuestoProductoTableName = bookInfo.HeaderTableName;

            // Libro Número de orden
            if(IsMisatix)
            {
                // Without IsMisatix, Cve_numOrden and numOrdenTableName are not assigned here and
                // keep whatever values the DAL already had.
                bookInfo = bBAL.GetBook(StringResources.a(87617173));
                DAL.Cve_numOrden = bookInfo.Id;
                DAL.numOrdenTableName = bookInfo.HeaderTableName;
            }

            // Libro Vales de Despensa
            bookInfo = bBAL.GetBook(StringResources.a(87603260));
            // The ValesDeDespensa book supplies both its header and detail table names, and both
            // key fields receive the same book Id.
            DAL.Cve_ValesDeDespensa = bookInfo.Id;
            DAL.ValesDeDespensaTableName = bookInfo.HeaderTableName;
            DAL.Cve_ValesDeDespensaDET = bookInfo.Id;
            DAL.ValesDeDespensaTableNameDET = bookInfo.DetailTableName;

            // The control row from FetchExistingTable drives the run. Rows[0] throws when the
            // table is empty, and the outer catch turns that into errorMessage. importFinished and
            // importPending are read again from this row after every batch, while the other flags
            // set here hold for the whole run.
            DataRow pmRow = this.FetchExistingTable().Rows[0];
            this.importClient = Convert.ToBoolean(pmRow[StringResources.a(87678837)]);
            this.importSupplier = Convert.ToBoolean(pmRow[StringResources.a(87678817)]);
            this.importEmployee = Convert.ToBoolean(pmRow[StringResources.a(87678815)]);
            this.importProduct = Convert.ToBoolean(pmRow[StringResources.a(87678794)]);
            this.importSupplierProduct = Convert.ToBoolean(pmRow[StringResources.a(87678881)]);
            this.importEmployeeConcept = Convert.ToBoolean(pmRow[StringResources.a(87678874)]);
            this.importFinished = Convert.ToBoolean(pmRow[StringResources.a(87678974)]);
            this.importPending = Convert.ToBoolean(pmRow[StringResources.a(87678935)]);
            // When dontDeleteInvalidFiles is true, the per-file finally block keeps source files
            // it would otherwise delete (successful and duplicate files). Files that fail for
            // other reasons are moved to the error folder either way.
            bool dontDeleteInvalidFiles = Convert.ToBoolean(pmRow[StringResources.a(87678914)]);

            // importUtil collects client, product, supplier and employee data from each imported
            // XML and writes it through ImportData after every batch. Its flags come from the same
            // control-row columns as the fields above, read a second time here.
            this.importUtil = new CLS_UtilImport()
            {
                CallBack = new CLS_BackgroundCallBack(),
                CompanyInfo = CompaniaInfo,
                ImportClient = Convert.ToBoolean(pmRow[StringResources.a(87678837)]),
                ImportProduct = Convert.ToBoolean(pmRow[StringResources.a(87678794)]),
                ImportSupplier = Convert.ToBoolean(pmRow[StringResources.a(87678817)]),
                ImportSupplierProduct = Convert.ToBoolean(pmRow[StringResources.a(87678881)]),
                ImportEmployee = Convert.ToBoolean(pmRow[StringResources.a(87678815)]),
                ImportEmployeeConcept = Convert.ToBoolean(pmRow[StringResources.a(87678874)])
            };
            this.InitializeDatasets(mBAL);
            // These lists are reassigned at the start of every batch; the values here only give
            // the variables a definite assignment. foundFiles starts at 1 so that the first check
            // enters the loop even when both control flags are already true.
            List<string> fileUUIDProcessed = new List<string>();
            List<string> failedfilesUUID = new List<string>();
            List<string[]> filesToCopy = new List<string[]>();
            int foundFiles = 1;
            // The loop keeps going while importPending is false, or importFinished is false, or
            // the last batch returned files. It ends normally only when both flags are true and a
            // batch came back empty. Trace: pending true, finished true, 3 files found, so it
            // loops; the next batch has 0 rows, it waits, then exits if the flags are still true.
            // The other way out is the completion exception.
            while (!this.importPending || (!this.importFinished || foundFiles > 0))
            {
                // BooksList is rebuilt from scratch every batch, so rows from a batch already
                // saved are never carried into the next one. The names given here are the keys
                // that the later Find calls use to reach the maestra, comprobante and partidas
                // tables.
                DAL.BooksList = new List<CLS_SATProcess_DAL.SATBooks>();
                DAL.BooksList.Add(this.CreateBooks(tableMaestra, StringResources.a(87677430)));
                DAL.BooksList.Add(this.CreateBooks(table, StringResources.a(87615373)));
                DAL.BooksList.Add(this.CreateBooks(tablePartidas, StringResources.a(87579059)));
                DAL.BooksList.Add(this.CreateBooks(tableImpuestosTrasladados, StringResources.a(87619196)));
                DAL.BooksList.Add(this.CreateBooks(tableImpuestosRetenidos, StringResources.a(87617814)));
                DAL.BooksList.Add(this.CreateBooks(tablePago, StringResources.a(87678002)));
                DAL.BooksList.Add(this.CreateBooks(tablePagoDocto, StringResources.a(87677974)));
                DAL.BooksList.Add(this.CreateBooks(tablePagoImpuesto, StringResources.a(87678078)));
                DAL.BooksList.Add(this.CreateBooks(tablePagoTras, StringResources.a(87678041)));
                DAL.BooksList.Add(this.CreateBooks(tablePagoRet, StringResources.a(87678137)));
                DAL.BooksList.Add(this.CreateBooks(tableRecibo, StringResources.a(87589757)));
                DAL.BooksList.Add(this.CreateBooks(tableBitacora, StringResources.a(87578979)));
                DAL.BooksList.Add(this.CreateBooks(tableComercioExtSAT, StringResources.a(87595916)));
                DAL.BooksList.Add(this.CreateBooks(tableComercioExtMercanciaSAT, StringResources.a(87596006)));
                DAL.BooksList.Add(this.CreateBooks(tableMercanciaDescripcionEspecificaSAT, StringResources.a(87585763)));
                DAL.BooksList.Add(this.CreateBooks(tableImpuestoTraslado, StringResources.a(87678777)));
                // The numOrden book joins the list only with IsMisatix, matching the schema and
                // book lookups above.
                if(IsMisatix)
                {
                    DAL.BooksList.Add(this.CreateBooks(tablenumOrden, StringResources.a(87617173)));
                }
                DAL.BooksList.Add(this.CreateBooks(tableValesDespensa, StringResources.a(87603260)));
                DAL.BooksList.Add(this.CreateBooks(tableValesDespensaDet, StringResources.a(87678104)));

                // Every id counter returns to zero together with the new BooksList. Within a batch
                // the code below therefore treats each counter as the next id and uses Id - 1 as
                // the row index of the latest row, for example Rows[DAL.IdMaestra - 1].
                DAL.IdMaestra = 0;
                DAL.IdComprobante = 0;
                DAL.IdImpuestoTras = 0;
                DAL.IdImpuestoRet = 0;
                DAL.IdPago = 0;
                DAL.IdPagoDocto = 0;
                DAL.IdPagoImpuesto = 0;
                DAL.IdPagoRet = 0;
                DAL.IdPagoTras = 0;
                DAL.IdRecibo = 0;
                DAL.IdBitacora = 0;
                DAL.IdComercioExteriorSAT = 0;
                DAL.IdComercioExteriorMercanciaSAT = 0;
                DAL.IdMercanciaDescripcionEspecificaSAT = 0;
                DAL.IdImpuestoProducto = 0;
                DAL.IdnumOrden = 0;
                DAL.IdValesDeDespensa = 0;
                DAL.IdValesDeDespensaDET = 0;

                // fileUUIDProcessed gathers only the UUIDs of files that parsed and built without
                // error. It drives both the save decision and the status update after the batch.
                // filesToCopy feeds BulkInsertRows.
                fileUUIDProcessed = new List<string>();
                failedfilesUUID = new List<string>();
                filesToCopy = new List<string[]>();
                List<string> filesToProcess = new List<string>();

                // Asks for the next batch for this period and type, passing downloadBatchSize. A
                // null result counts as zero files, which later leads to the 10-second wait before
                // the next poll.
                DataTable dataResult = DAL.GetDownloadedCFDIs(this.periodId, (int)ImportType, this.downloadBatchSize);
                if (dataResult != null) foundFiles = dataResult.Rows.Count;
                else foundFiles = 0;

                if (dataResult != null && dataResult.Rows.Count > 0)
                {
                    foreach (DataRow fileRow in dataResult.Rows)
                    {
                        // Each row becomes a full path formed from progressDI and the row's
                        // file-name column through a format resource. Rows whose boolean column is
                        // true are also queued in filesToCopy as a pair: the file-name value, and
                        // a second column or an empty string when it is DBNull. The (bool) cast
                        // throws on DBNull, which ends the whole run in the outer catch.
                        filesToProcess.Add(string.Format(StringResources.a(87678204), progressDI.FullName, fileRow[StringResources.a(87612991)].ToString()));
                        if ((bool)fileRow[StringResources.a(87678191)])
                        {
                            filesToCopy.Add(new string[]
                            {
                                fileRow[StringResources.a(87612991)].ToString(),
                                fileRow[StringResources.a(87678175)] == DBNull.Value ? string.Empty : fileRow[StringResources.a(87678175)].ToString()
                            });
                        }
                    }
                }
                foreach (string fileName in filesToProcess)
                {
                    // processedCount counts every attempt, missing and failed files included,
                    // across all batches, and is compared with expectedCount after each batch.
                    this.processedCount += 1;
                    RespError = string.Empty;
                    // validateFile turns false only for a missing file, which then skips every
                    // file move or delete in the finally block.
                    bool validateFile = true;
                    try
                    {
                        // currentUuid is first taken from the path: the text after the last
                        // separator token (the one used to build the folder paths) up to the last
                        // occurrence of a second token. If that second token is absent or comes
                        // before the separator, the length is negative, Substring throws, and the
                        // failure is recorded under the previous currentUuid.
                        this.currentUuid = fileName.Substring(fileName.LastIndexOf(StringResources.a(87678642)) + 1, fileName.LastIndexOf(StringResources.a(87678260)) - fileName.LastIndexOf(StringResources.a(87678642)) - 1);
                        // For a missing file, the thrown message is recorded through the else
                        // branch of the finally block with InsertRecord(false, ...), and no file
                        // operations run.
                        if (!File.Exists(fileName))
                        {
                            validateFile = false;
                            throw new Exception(StringResources.a(87678518));
                        }
                        // A UUID already in the maestra book throws with one specific message
                        // resource. The finally block compares RespError with that same resource
                        // to treat the file as a duplicate: it is deleted like a success,
                        // InsertRecord gets true, and the message is not extended with an error
                        // path.
                        if (DAL.ExistgMaestra(this.currentUuid))
                        {
                            throw new Exception(StringResources.a(87678268));
                        }

                        // A new Bitacora and IO are created for each file, so the tax, payment and
                        // comercio exterior lists read from IO later belong to this file only.
                        Bitacora = new CLS_BitacoraInfo();
                        CLS_IoXML_BAL IO = new CLS_IoXML_BAL()
                        {
                            DalvatixInfo = CompaniaInfo,
                            GralConfig = this.generalConfigInfo,
                            AgrupacionesList = agrupacionesList,
                            CompanyList = ComCon
                        };
                        // A file that fails IsValid raises an exception, so it is recorded as
                        // failed and the finally block moves it to the error folder.
                        if (IO.IsValid(fileName))
                        {
                            // MaestraXML is replaced for each file and holds the raw text. The
                            // CFDI version is read from that text, and the initial comprobanteXML
                            // built from it is passed into the version-specific builder.
                            MaestraXML = new CLS_gMaestraInfo();
                            MaestraXML.XML = IO.ReadTextFile(fileName);
                            CLS_gComprobanteInfo comprobanteXML = CLS_IoXMLBAL.CreategComprobanteObject(null, MaestraXML, 0);
                            Comprobante33 XML33 = new Comprobante33();
                            Comprobante32 XML32 = new Comprobante32();
                            string cfdiVersion = mBAL.GetVersionComprobante(MaestraXML.XML);
                            // When the version equals the resource value, the file is loaded with
                            // the 3.3 types and helpers; only this path applies
                            // SetRetencionesLocales33. Otherwise it is loaded as 3.2. Both
                            // branches leave MaestraXML, comprobanteXML, currentUuid and
                            // valesDeDespensaInfo set the same way.
                            if (cfdiVersion == StringResources.a(87573273))
                            {
                                XML33 = Comprobante33.LoadFromFile(fileName);
                                MaestraXML = IO.GetXMLInfo3_3(MaestraXML, XML33, Bitacora);
                                IO.SetImpuestoISH(ref MaestraXML, XML33);
                                IO.SetRetencionesLocales33(XML33);
                                IO.SetTrasladosLocales33(XML33);
                                comprobanteXML = IO.CreategComprobanteObject3_3(comprobanteXML, XML33, fileName);
                                // currentUuid is replaced by the uuid parsed from the XML. From
                                // here on, the processed list, failure records and the error-file
                                // name use it instead of the value taken from the file name.
                                this.currentUuid = MaestraXML.uuid;
                                if (IsMisatix)
                                {
                                    // numOrdenInfo is updated only when IsMisatix is true;
                                    // otherwise it remains the instance created before the loop.
                                    numOrdenInfo = ReadOrderNumber(MaestraXML, numOrdenInfo);
                                }
                                valesDeDespensaInfo = ParseVoucherXml(MaestraXML);
                            }
                            else
                            {
                                XML32 = Comprobante32.LoadFromFile(fileName);
                                MaestraXML = IO.GetXMLInfo(MaestraXML, XML32, Bitacora);
                                IO.SetImpuestoISH(ref MaestraXML, XML32);
                                IO.SetTrasladosLocales32(XML32);
                                comprobanteXML = CLS_IoXMLBAL.CreategComprobanteObject(comprobanteXML, XML32, fileName);
                                this.currentUuid = MaestraXML.uuid;
                                if (IsMisatix) numOrdenInfo = ReadOrderNumber(MaestraXML, numOrdenInfo);
                                valesDeDespensaInfo = ParseVoucherXml(MaestraXML);
                            }
                            List<CLS_ImpuestosTrasladosInfo> ImpuestosTrasladadosList = IO.GetImpuestosTrasladados();
                            List<CLS_ImpuestosRetencionesInfo> ImpuestosRetenidosList = IO.GetImpuestosRetenidos();
                            List<CLS_PagoSATInfo> pagosList = IO.GetPagos();
                            List<CLS_ComercioExteriorSATInfo> comExtSATList = IO.GetComercioExteriorList();
                            // Without payments, one BuildDataSATBooks call writes every row for
                            // the file. A non-empty returned string is turned into an exception,
                            // so the file counts as failed.
                            if (pagosList.Count == 0)
                            {
                                string saveError = DAL.BuildDataSATBooks(MaestraXML, comprobanteXML, ImpuestosTrasladadosList, ImpuestosRetenidosList,
                                        pagosList, comExtSATList, numOrdenInfo, valesDeDespensaInfo);
                                                                                
                                if (!string.IsNullOrEmpty(saveError)) throw new Exception(saveError);
                            }
                            else
                            {                                
                                // With payments, BuildDataSATBooks runs once per payment with a
                                // one-item list, while the tax, comercio exterior, numOrden and
                                // vales data are passed every time. Example with 3 payments and
                                // uuid U: the first call uses U and the full XML, and the next two
                                // clear the XML and use U formatted with 1 and with 2 on both
                                // MaestraXML and comprobanteXML.
                                string FileUUIDAux = MaestraXML.uuid;
                                string localXML = MaestraXML.XML;

                                for (int i = 0; i < pagosList.Count; i++)
                                {
                                    List<CLS_PagoSATInfo> localPagoList = new List<CLS_PagoSATInfo>();
                                    localPagoList.Add(pagosList[i]);

                                    if (i > 0)
                                    {
                                        MaestraXML.XML = null;
                                        MaestraXML.uuid = string.Format(StringResources.a(87678237), FileUUIDAux, (i).ToString());
                                        comprobanteXML.UUID = string.Format(StringResources.a(87678237), FileUUIDAux, i.ToString());
                                    }

                                    string saveError = DAL.BuildDataSATBooks(MaestraXML, comprobanteXML, ImpuestosTrasladadosList, ImpuestosRetenidosList,
                                        localPagoList, comExtSATList, numOrdenInfo, valesDeDespensaInfo);

                                    if (!string.IsNullOrEmpty(saveError)) throw new Exception(saveError);
                                }

                                // The XML was cleared for the numbered copies, so it is restored
                                // for the ReadXML call and the audit row. MaestraXML.uuid keeps
                                // the last numbered value, but currentUuid still holds the file's
                                // own uuid.
                                if(string.IsNullOrEmpty(MaestraXML.XML))
                                {
                                    MaestraXML.XML = localXML;
                                }
                                
                            }

                            // When Origen equals a resource value, the file goes through the
                            // Recibo path. The ReciboBAL helpers take a Comprobante32, so a 3.3
                            // document is first copied into one.
                            if (MaestraXML.Origen == StringResources.a(87573365))
                            {
                                CLS_ReciboSAT_BAL ReciboBAL = new CLS_ReciboSAT_BAL();
                                Comprobante32 XMLDoto32 = new Comprobante32();
                                if (cfdiVersion == StringResources.a(87573273))
                                {
                                    // The copy carries the complement nodes, emisor and receptor
                                    // rfc and name, series, folio, currency, exchange rate as
                                    // text, payment terms, amounts and concepts, with unidad taken
                                    // from ClaveUnidad. Receptor address fields become empty
                                    // strings, not null. Indexing Conceptos[0] throws when there
                                    // are no concepts, and the file then counts as failed.
                                    XMLDoto32.Complemento = new ComprobanteComplemento();
                                    XMLDoto32.Complemento.Any = XML33.Complemento.Any;

                                    XMLDoto32.Emisor = new ComprobanteEmisor();
                                    XMLDoto32.Emisor.rfc = XML33.Emisor.Rfc;
                                    XMLDoto32.Emisor.nombre = XML33.Emisor.Nombre;

                                    XMLDoto32.Receptor = new ComprobanteReceptor();
                                    XMLDoto32.Receptor.rfc = XML33.Receptor.Rfc;
                                    XMLDoto32.Receptor.nombre = XML33.Receptor.Nombre;
                                    XMLDoto32.Receptor.Domicilio = new t_Ubicacion();
                                    XMLDoto32.Receptor.Domicilio.calle = string.Empty;
                                    XMLDoto32.Receptor.Domicilio.noExterior = string.Empty;
                                    XMLDoto32.Receptor.Domicilio.noInterior = string.Empty;
                                    XMLDoto32.Receptor.Domicilio.referencia = string.Empty;
                                    XMLDoto32.Receptor.Domicilio.colonia = string.Empty;
                                    XMLDoto32.Receptor.Domicilio.localidad = string.Empty;
                                    XMLDoto32.Receptor.Domicilio.municipio = string.Empty;
                                    XMLDoto32.Receptor.Domicilio.estado = string.Empty;
                                    XMLDoto32.Receptor.Domicilio.pais = string.Empty;
                                    XMLDoto32.Receptor.Domicilio.codigoPostal = string.Empty;

                                    XMLDoto32.serie = XML33.Serie;
                                    XMLDoto32.folio = XML33.Folio;
                                    XMLDoto32.Moneda = XML33.Moneda;
                                    XMLDoto32.TipoCambio = XML33.TipoCambio.ToString();

                                    XMLDoto32.metodoDePago = XML33.MetodoPago;
                                    XMLDoto32.condicionesDePago = XML33.CondicionesDePago;
                                    XMLDoto32.formaDePago = XML33.FormaPago;
                                    XMLDoto32.subTotal = XML33.SubTotal;
                                    XMLDoto32.total = XML33.Total;

                                    XMLDoto32.Conceptos = new List<ComprobanteConcepto>();
                                    foreach (LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_3.ComprobanteConcepto concepto in XML33.Conceptos)
                                    {
                                        ComprobanteConcepto conceptos32 = new ComprobanteConcepto();
                                        conceptos32.cantidad = concepto.Cantidad;
                                        conceptos32.descripcion = concepto.Descripcion;
                                        conceptos32.importe = concepto.Importe;
                                        conceptos32.noIdentificacion = concepto.NoIdentificacion;
                                        conceptos32.unidad = concepto.ClaveUnidad;
                                        conceptos32.valorUnitario = concepto.ValorUnitario;
                                        XMLDoto32.Conceptos.Add(conceptos32);
                                    }
                                    XMLDoto32.Conceptos[0].descripcion = XML33.Conceptos[0].Descripcion;
                                }
                                else XMLDoto32 = XML32;

                                List<CLS_BookDataset> returnData = new List<CLS_BookDataset>();
                                DataSet dsXml = new DataSet();
                                // The file is read again through DataSet.ReadXml to detect Nomina
                                // content: a table named by a resource value with at least one row
                                // and a version column. The version in the first row chooses
                                // between the two helpers.
                                dsXml.ReadXml(fileName);
                                bool isNominaCFDI = false;
                                string isNominaVersion = null;
                                if (dsXml != null && dsXml.Tables.Contains(StringResources.a(87573319)) && dsXml.Tables[StringResources.a(87573319)].Rows.Count > 0 && 
                                    dsXml.Tables[StringResources.a(87573319)].Columns.Contains(StringResources.a(87573322)))
                                {
                                    isNominaCFDI = true;
                                    isNominaVersion = dsXml.Tables[StringResources.a(87573319)].Rows[0][StringResources.a(87573322)].ToString();
                                }
                                // For files without that table, returnData stays empty, so the
                                // block below does nothing and only the rows from
                                // BuildDataSATBooks remain.
                                if (isNominaCFDI)
                                {
                                    if (isNominaVersion == StringResources.a(87573357))
                                    {
                                        returnData = ReciboBAL.GetNomina12BookDataSet_List(fileName, XMLDoto32, MaestraXML.uuid);
                                    }
                                    else
                                    {
                                        returnData = ReciboBAL.GetNominaBookDataSet_List(fileName, XMLDoto32, MaestraXML.uuid);
                                    }
                                }
                                
                                // Each dataset from the helper becomes Recibo rows. The first one
                                // (contAdenda 0) fills in the maestra and comprobante rows
                                // BuildDataSATBooks created for the file. Each further dataset
                                // gets a new copy of those rows, copied partidas and a numbered
                                // uuid, so a file with three datasets ends up with three maestra
                                // and comprobante pairs.
                                if (returnData.Count > 0)
                                {
                                    int contAdenda = 0;
                                    foreach (CLS_BookDataset obj in returnData)
                                    {
                                        // Header values come from the first header row only;
                                        // missing values fall back to empty text or 0. impuestos
                                        // is derived as total minus subtotal, for example 1160
                                        // minus 1000 gives 160, and is written to both the maestra
                                        // and comprobante rows.
                                        string folio = obj.HeaderTable.Rows[0][StringResources.a(87572861)] != DBNull.Value ? obj.HeaderTable.Rows[0][StringResources.a(87572861)].ToString() : string.Empty;
                                        // For copies, the uuid inside the folio (with one token
                                        // removed) is replaced by that uuid formatted with the
                                        // counter, so each copy's folio differs. The first dataset
                                        // keeps the helper's folio.
                                        if (contAdenda > 0) folio = folio.Replace(MaestraXML.uuid.Replace(StringResources.a(87678211), string.Empty), string.Format(StringResources.a(87678219), MaestraXML.uuid.Replace(StringResources.a(87678211), string.Empty), (contAdenda).ToString()));
                                        string fechaEmision = obj.HeaderTable.Rows[0][StringResources.a(87573636)] != DBNull.Value ? Convert.ToDateTime(obj.HeaderTable.Rows[0][StringResources.a(87573636)]).ToString(StringResources.a(87612144)) : string.Empty;
                                        string horaEmision = obj.HeaderTable.Rows[0][StringResources.a(87574211)] != DBNull.Value ? obj.HeaderTable.Rows[0][StringResources.a(87574211)].ToString() : string.Empty;
                                        double subtotal = obj.HeaderTable.Rows[0][StringResources.a(87609832)] != DBNull.Value ? Convert.ToDouble(obj.HeaderTable.Rows[0][StringResources.a(87609832)].ToString()) : 0;
                                        double total = obj.HeaderTable.Rows[0][StringResources.a(87614250)] != DBNull.Value ? Convert.ToDouble(obj.HeaderTable.Rows[0][StringResources.a(87614250)].ToString()) : 0;
                                        double impuestos = total - subtotal;
                                        
                                        // One Recibo row is added per header row. Book key, user
                                        // initials, flag columns, timestamp and folio come from
                                        // the DAL, the session and this loop. Every other column
                                        // is copied by name when the source table has it and is
                                        // DBNull otherwise. IdRecibo advances once per row.
                                        foreach (DataRow row in obj.HeaderTable.Rows)
                                        {
                                            DataRow reciboRow = tableRecibo.NewRow();
                                            reciboRow[StringResources.a(87609713)] = DAL.IdRecibo;
                                            reciboRow[StringResources.a(87572509)] = DAL.Cve_Recibo;
                                            reciboRow[StringResources.a(87573770)] = DAL.Cve_Comprobante;
                                            reciboRow[StringResources.a(87572482)] = DateTime.Now.ToString(StringResources.a(87612144));
                                            reciboRow[StringResources.a(87572595)] = LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales;
                                            reciboRow[StringResources.a(87572577)] = 0;
                                            reciboRow[StringResources.a(87572563)] = 0;
                                            reciboRow[StringResources.a(87572544)] = 1;
                                            reciboRow[StringResources.a(87572861)] = folio;
                                            // The link to the comprobante is IdComprobante - 1 for
                                            // the first dataset, the last row written, and
                                            // IdComprobante for copies, the id the copy takes when
                                            // it is added below. Trace: IdComprobante 5 after
                                            // BuildDataSATBooks, so the first dataset links 4; the
                                            // second links 5, then its copy is added at index 5
                                            // and the counter becomes 6.
                                            reciboRow[StringResources.a(87573871)] = DAL.IdComprobante - (contAdenda == 0 ? 1 : 0);
                                            reciboRow[StringResources.a(87572657)] = row.Table.Columns.Contains(StringResources.a(87572657)) ? row[StringResources.a(87572657)] : DBNull.Value;
                                            reciboRow[StringResources.a(87572653)] = row.Table.Columns.Contains(StringResources.a(87572653)) ? row[StringResources.a(87572653)] : DBNull.Value;
                                            reciboRow[StringResources.a(87572633)] = row.Table.Columns.Contains(StringResources.a(87572633)) ? row[StringResources.a(87572633)] : DBNull.Value;
                                            reciboRow[StringResources.a(87572726)] = row.Table.Columns.Contains(StringResources.a(87572726)) ? row[StringResources.a(87572726)] : DBNull.Value;
                                            reciboRow[StringResources.a(87572717)] = row.Table.Columns.Contains(StringResources.a(87572717)) ? row[StringResources.a(87572717)] : DBNull.Value;
                                            reciboRow[StringResources.a(87572699)] = row.Table.Columns.Contains(StringResources.a(87572699)) ? row[StringResources.a(87572699)] : DBNull.Value;
                                            reciboRow[StringResources.a(87572785)] = row.Table.Columns.Contains(StringResources.a(87572785)) ? row[StringResources.a(87572785)] : DBNull.Value;
                                            reciboRow[StringResources.a(87609817)] = row.Table.Columns.Contains(StringResources.a(87609817)) ? row[StringResources.a(87609817)] : DBNull.Value;
                                            reciboRow[StringResources.a(87572782)] = row.Table.Columns.Contains(StringResources.a(87572782)) ? row[StringResources.a(87572782)] : DBNull.Value;
                                            reciboRow[StringResources.a(87572743)] = row.Table.Columns.Contains(StringResources.a(87572743)) ? row[StringResources.a(87572743)] : DBNull.Value;
                                            reciboRow[StringResources.a(87572840)] = row.Table.Columns.Contains(StringResources.a(87572840)) ? row[StringResources.a(87572840)] : DBNull.Value;
                                            reciboRow[StringResources.a(87604898)] = row.Table.Columns.Contains(StringResources.a(87604898)) ? row[StringResources.a(87604898)] : DBNull.Value;
                                            reciboRow[StringResources.a(87572805)] = row.Table.Columns.Contains(StringResources.a(87572805)) ? row[StringResources.a(87572805)] : DBNull.Value;
                                            reciboRow[StringResources.a(87572913)] = row.Table.Columns.Contains(StringResources.a(87572913)) ? row[StringResources.a(87572913)] : DBNull.Value;
                                            reciboRow[StringResources.a(87572911)] = row.Table.Columns.Contains(StringResources.a(87572911)) ? row[StringResources.a(87572911)] : DBNull.Value;
                                            reciboRow[StringResources.a(87572891)] = row.Table.Columns.Contains(StringResources.a(87572891)) ? row[StringResources.a(87572891)] : DBNull.Value;
                                            reciboRow[StringResources.a(87609684)] = row.Table.Columns.Contains(StringResources.a(87609684)) ? row[StringResources.a(87609684)] : DBNull.Value;
                                            reciboRow[StringResources.a(87572982)] = row.Table.Columns.Contains(StringResources.a(87572982)) ? row[StringResources.a(87572982)] : DBNull.Value;
                                            reciboRow[StringResources.a(87572973)] = row.Table.Columns.Contains(StringResources.a(87572973)) ? row[StringResources.a(87572973)] : DBNull.Value;
                                            reciboRow[StringResources.a(87572943)] = row.Table.Columns.Contains(StringResources.a(87572943)) ? row[StringResources.a(87572943)] : DBNull.Value;
                                            reciboRow[StringResources.a(87574055)] = row.Table.Columns.Contains(StringResources.a(87574055)) ? row[StringResources.a(87574055)] : DBNull.Value;
                                            reciboRow[StringResources.a(87574034)] = row.Table.Columns.Contains(StringResources.a(87574034)) ? row[StringResources.a(87574034)] : DBNull.Value;
                                            reciboRow[StringResources.a(87574026)] = row.Table.Columns.Contains(StringResources.a(87574026)) ? row[StringResources.a(87574026)] : DBNull.Value;
                                            reciboRow[StringResources.a(87574112)] = row.Table.Columns.Contains(StringResources.a(87574112)) ? row[StringResources.a(87574112)] : DBNull.Value;
                                            reciboRow[StringResources.a(87609703)] = row.Table.Columns.Contains(StringResources.a(87609703)) ? row[StringResources.a(87609703)] : DBNull.Value;
                                            reciboRow[StringResources.a(87574098)] = row.Table.Columns.Contains(StringResources.a(87574098)) ? row[StringResources.a(87574098)] : DBNull.Value;
                                            reciboRow[StringResources.a(87574088)] = row.Table.Columns.Contains(StringResources.a(87574088)) ? row[StringResources.a(87574088)] : DBNull.Value;
                                            reciboRow[StringResources.a(87574207)] = row.Table.Columns.Contains(StringResources.a(87574207)) ? row[StringResources.a(87574207)] : DBNull.Value;
                                            reciboRow[StringResources.a(87574161)] = row.Table.Columns.Contains(StringResources.a(87574161)) ? row[StringResources.a(87574161)] : DBNull.Value;
                                            reciboRow[StringResources.a(87574152)] = row.Table.Columns.Contains(StringResources.a(87574152)) ? row[StringResources.a(87574152)] : DBNull.Value;
                                            reciboRow[StringResources.a(87574244)] = row.Table.Columns.Contains(StringResources.a(87574244)) ? row[StringResources.a(87574244)] : DBNull.Value;
                                            reciboRow[StringResources.a(87574227)] = row.Table.Columns.Contains(StringResources.a(87574227)) ? row[StringResources.a(87574227)] : DBNull.Value;
                                            reciboRow[StringResources.a(87574211)] = row.Table.Columns.Contains(StringResources.a(87574211)) ? row[StringResources.a(87574211)] : DBNull.Value;
                                            reciboRow[StringResources.a(87574309)] = row.Table.Columns.Contains(StringResources.a(87574309)) ? row[StringResources.a(87574309)] : DBNull.Value;
                                            reciboRow[StringResources.a(87574315)] = row.Table.Columns.Contains(StringResources.a(87574315)) ? row[StringResources.a(87574315)] : DBNull.Value;
                                            reciboRow[StringResources.a(87574287)] = row.Table.Columns.Contains(StringResources.a(87574287)) ? row[StringResources.a(87574287)] : DBNull.Value;
                                            reciboRow[StringResources.a(87574394)] = row.Table.Columns.Contains(StringResources.a(87574394)) ? row[StringResources.a(87574394)] : DBNull.Value;
                                            reciboRow[StringResources.a(87574358)] = row.Table.Columns.Contains(StringResources.a(87574358)) ? row[StringResources.a(87574358)] : DBNull.Value;
                                            reciboRow[StringResources.a(87574339)] = row.Table.Columns.Contains(StringResources.a(87574339)) ? row[StringResources.a(87574339)] : DBNull.Value;
                                            reciboRow[StringResources.a(87614266)] = row.Table.Columns.Contains(StringResources.a(87614266)) ? row[StringResources.a(87614266)] : DBNull.Value;
                                            reciboRow[StringResources.a(87574460)] = row.Table.Columns.Contains(StringResources.a(87574460)) ? row[StringResources.a(87574460)] : DBNull.Value;
                                            reciboRow[StringResources.a(87574441)] = row.Table.Columns.Contains(StringResources.a(87574441)) ? row[StringResources.a(87574441)] : DBNull.Value;
                                            reciboRow[StringResources.a(87574425)] = row.Table.Columns.Contains(StringResources.a(87574425)) ? row[StringResources.a(87574425)] : DBNull.Value;
                                            reciboRow[StringResources.a(87574414)] = row.Table.Columns.Contains(StringResources.a(87574414)) ? row[StringResources.a(87574414)] : DBNull.Value;
                                            reciboRow[StringResources.a(87574500)] = row.Table.Columns.Contains(StringResources.a(87574500)) ? row[StringResources.a(87574500)] : DBNull.Value;
                                            reciboRow[StringResources.a(87574506)] = row.Table.Columns.Contains(StringResources.a(87574506)) ? row[StringResources.a(87574506)] : DBNull.Value;
                                            reciboRow[StringResources.a(87574468)] = row.Table.Columns.Contains(StringResources.a(87574468)) ? row[StringResources.a(87574468)] : DBNull.Value;
                                            reciboRow[StringResources.a(87573559)] = row.Table.Columns.Contains(StringResources.a(87573559)) ? row[StringResources.a(87573559)] : DBNull.Value;
                                            reciboRow[StringResources.a(87573549)] = row.Table.Columns.Contains(StringResources.a(87573549)) ? row[StringResources.a(87573549)] : DBNull.Value;
                                            reciboRow[StringResources.a(87573522)] = row.Table.Columns.Contains(StringResources.a(87573522)) ? row[StringResources.a(87573522)] : DBNull.Value;
                                            reciboRow[StringResources.a(87573507)] = row.Table.Columns.Contains(StringResources.a(87573507)) ? row[StringResources.a(87573507)] : DBNull.Value;
                                            reciboRow[StringResources.a(87573616)] = row.Table.Columns.Contains(StringResources.a(87573616)) ? row[StringResources.a(87573616)] : DBNull.Value;
                                            reciboRow[StringResources.a(87573601)] = row.Table.Columns.Contains(StringResources.a(87573601)) ? row[StringResources.a(87573601)] : DBNull.Value;
                                            reciboRow[StringResources.a(87573593)] = row.Table.Columns.Contains(StringResources.a(87573593)) ? row[StringResources.a(87573593)] : DBNull.Value;                                            
                                            reciboRow[StringResources.a(87573685)] = row.Table.Columns.Contains(StringResources.a(87573685)) ? row[StringResources.a(87573685)] : DBNull.Value;
                                            reciboRow[StringResources.a(87573666)] = row.Table.Columns.Contains(StringResources.a(87573666)) ? row[StringResources.a(87573666)] : DBNull.Value;
                                            reciboRow[StringResources.a(87573636)] = row.Table.Columns.Contains(StringResources.a(87573636)) ? row[StringResources.a(87573636)] : DBNull.Value;
                                            reciboRow[StringResources.a(87573745)] = row.Table.Columns.Contains(StringResources.a(87573745)) ? row[StringResources.a(87573745)] : DBNull.Value;
                                            // A non-null value in this date column is reformatted
                                            // with the same date format resource used for the
                                            // timestamps.
                                            if (reciboRow[StringResources.a(87573745)] != DBNull.Value)
                                                reciboRow[StringResources.a(87573745)] = Convert.ToDateTime(row[StringResources.a(87573745)]).ToString(StringResources.a(87612144));
                                            reciboRow[StringResources.a(87573718)] = row.Table.Columns.Contains(StringResources.a(87573718)) ? row[StringResources.a(87573718)] : DBNull.Value;
                                            reciboRow[StringResources.a(87573704)] = row.Table.Columns.Contains(StringResources.a(87573704)) ? row[StringResources.a(87573704)] : DBNull.Value;
                                            reciboRow[StringResources.a(87573792)] = row.Table.Columns.Contains(StringResources.a(87573792)) ? row[StringResources.a(87573792)] : DBNull.Value;
                                            reciboRow[StringResources.a(87573790)] = row.Table.Columns.Contains(StringResources.a(87573790)) ? row[StringResources.a(87573790)] : DBNull.Value;
                                            reciboRow[StringResources.a(87573828)] = row.Table.Columns.Contains(StringResources.a(87573828)) ? row[StringResources.a(87573828)] : DBNull.Value;
                                            reciboRow[StringResources.a(87573936)] = row.Table.Columns.Contains(StringResources.a(87573936)) ? row[StringResources.a(87573936)] : DBNull.Value;
                                            reciboRow[StringResources.a(87609832)] = row.Table.Columns.Contains(StringResources.a(87609832)) ? row[StringResources.a(87609832)] : DBNull.Value;                                            
                                            reciboRow[StringResources.a(87573933)] = row.Table.Columns.Contains(StringResources.a(87573933)) ? row[StringResources.a(87573933)] : DBNull.Value;
                                            reciboRow[StringResources.a(87573892)] = row.Table.Columns.Contains(StringResources.a(87573892)) ? row[StringResources.a(87573892)] : DBNull.Value;
                                            reciboRow[StringResources.a(87614250)] = row.Table.Columns.Contains(StringResources.a(87614250)) ? row[StringResources.a(87614250)] : DBNull.Value;
                                            reciboRow[StringResources.a(87574002)] = row.Table.Columns.Contains(StringResources.a(87574002)) ? row[StringResources.a(87574002)] : DBNull.Value;
                                            reciboRow[StringResources.a(87573970)] = row.Table.Columns.Contains(StringResources.a(87573970)) ? row[StringResources.a(87573970)] : DBNull.Value;
                                            reciboRow[StringResources.a(87579190)] = row.Table.Columns.Contains(StringResources.a(87579190)) ? row[StringResources.a(87579190)] : DBNull.Value;
                                            reciboRow[StringResources.a(87579182)] = row.Table.Columns.Contains(StringResources.a(87579182)) ? row[StringResources.a(87579182)] : DBNull.Value;
                                            reciboRow[StringResources.a(87579162)] = row.Table.Columns.Contains(StringResources.a(87579162)) ? row[StringResources.a(87579162)] : DBNull.Value;
                                            reciboRow[StringResources.a(87579237)] = row.Table.Columns.Contains(StringResources.a(87579237)) ? row[StringResources.a(87579237)] : DBNull.Value;
                                            reciboRow[StringResources.a(87579229)] = row.Table.Columns.Contains(StringResources.a(87579229)) ? row[StringResources.a(87579229)] : DBNull.Value;
                                            reciboRow[StringResources.a(87579210)] = row.Table.Columns.Contains(StringResources.a(87579210)) ? row[StringResources.a(87579210)] : DBNull.Value;
                                            reciboRow[StringResources.a(87579302)] = row.Table.Columns.Contains(StringResources.a(87579302)) ? row[StringResources.a(87579302)] : DBNull.Value;
                                            reciboRow[StringResources.a(87579289)] = row.Table.Columns.Contains(StringResources.a(87579289)) ? row[StringResources.a(87579289)] : DBNull.Value;
                                            reciboRow[StringResources.a(87579377)] = row.Table.Columns.Contains(StringResources.a(87579377)) ? row[StringResources.a(87579377)] : DBNull.Value;
                                            reciboRow[StringResources.a(87579351)] = row.Table.Columns.Contains(StringResources.a(87579351)) ? row[StringResources.a(87579351)] : DBNull.Value;
                                            reciboRow[StringResources.a(87579339)] = row.Table.Columns.Contains(StringResources.a(87579339)) ? row[StringResources.a(87579339)] : DBNull.Value;
                                            reciboRow[StringResources.a(87579438)] = row.Table.Columns.Contains(StringResources.a(87579438)) ? row[StringResources.a(87579438)] : DBNull.Value;
                                            reciboRow[StringResources.a(87579394)] = row.Table.Columns.Contains(StringResources.a(87579394)) ? row[StringResources.a(87579394)] : DBNull.Value;
                                            reciboRow[StringResources.a(87579501)] = row.Table.Columns.Contains(StringResources.a(87579501)) ? row[StringResources.a(87579501)] : DBNull.Value;
                                            reciboRow[StringResources.a(87579461)] = row.Table.Columns.Contains(StringResources.a(87579461)) ? row[StringResources.a(87579461)] : DBNull.Value;
                                            reciboRow[StringResources.a(87579576)] = row.Table.Columns.Contains(StringResources.a(87579576)) ? row[StringResources.a(87579576)] : DBNull.Value;
                                            reciboRow[StringResources.a(87579536)] = row.Table.Columns.Contains(StringResources.a(87579536)) ? row[StringResources.a(87579536)] : DBNull.Value;
                                            reciboRow[StringResources.a(87579638)] = row.Table.Columns.Contains(StringResources.a(87579638)) ? row[StringResources.a(87579638)] : DBNull.Value;
                                            reciboRow[StringResources.a(87579606)] = row.Table.Columns.Contains(StringResources.a(87579606)) ? row[StringResources.a(87579606)] : DBNull.Value;
                                            reciboRow[StringResources.a(87579598)] = row.Table.Columns.Contains(StringResources.a(87579598)) ? row[StringResources.a(87579598)] : DBNull.Value;
                                            reciboRow[StringResources.a(87578669)] = row.Table.Columns.Contains(StringResources.a(87578669)) ? row[StringResources.a(87578669)] : DBNull.Value;
                                            reciboRow[StringResources.a(87578637)] = row.Table.Columns.Contains(StringResources.a(87578637)) ? row[StringResources.a(87578637)] : DBNull.Value;
                                            reciboRow[StringResources.a(87578723)] = row.Table.Columns.Contains(StringResources.a(87578723)) ? row[StringResources.a(87578723)] : DBNull.Value;
                                            reciboRow[StringResources.a(87578691)] = row.Table.Columns.Contains(StringResources.a(87578691)) ? row[StringResources.a(87578691)] : DBNull.Value;
                                            reciboRow[StringResources.a(87578810)] = row.Table.Columns.Contains(StringResources.a(87578810)) ? row[StringResources.a(87578810)] : DBNull.Value;
                                            reciboRow[StringResources.a(87578757)] = row.Table.Columns.Contains(StringResources.a(87578757)) ? row[StringResources.a(87578757)] : DBNull.Value;
                                            reciboRow[StringResources.a(87578852)] = row.Table.Columns.Contains(StringResources.a(87578852)) ? row[StringResources.a(87578852)] : DBNull.Value;
                                            reciboRow[StringResources.a(87578846)] = row.Table.Columns.Contains(StringResources.a(87578846)) ? row[StringResources.a(87578846)] : DBNull.Value;
                                            reciboRow[StringResources.a(87578917)] = row.Table.Columns.Contains(StringResources.a(87578917)) ? row[StringResources.a(87578917)] : DBNull.Value;
                                            reciboRow[StringResources.a(87578911)] = row.Table.Columns.Contains(StringResources.a(87578911)) ? row[StringResources.a(87578911)] : DBNull.Value;
                                            tableRecibo.Rows.Add(reciboRow);
                                            ++DAL.IdRecibo;
                                        }
                                        // Order matters here. The maestra copy is made from row
                                        // IdMaestra - 1 before the counter advances, so it lands
                                        // at the old IdMaestra and becomes row IdMaestra - 1 after
                                        // the increment. The comprobante counter advances only
                                        // after the partidas are copied, because both the filter
                                        // and the new partida link use its current value.
                                        if (contAdenda > 0)
                                        {
                                            DAL.BooksList.Find(b => b.Name == StringResources.a(87677430)).DataContent.Rows.Add(this.CreateNumberedRow(DAL.BooksList.Find(b => b.Name == StringResources.a(87677430)).DataContent, DAL.IdMaestra - 1));
                                            ++DAL.IdMaestra;
                                            DAL.BooksList.Find(b => b.Name == StringResources.a(87615373)).DataContent.Rows.Add(this.CreateNumberedRow(DAL.BooksList.Find(b => b.Name == StringResources.a(87615373)).DataContent, DAL.IdComprobante - 1));
                                            // Partidas selected for IdComprobante - 1, the source
                                            // comprobante, are cloned column by column and pointed
                                            // to IdComprobante, the copy's id. Select returns an
                                            // array snapshot, so adding rows during the loop does
                                            // not disturb it.
                                            foreach (DataRow partidaRow in DAL.BooksList.Find(b => b.Name == StringResources.a(87579059)).DataContent.Select(string.Format(StringResources.a(87678334), DAL.IdComprobante - 1)))
                                            {
                                                DataRow partidaCopy = DAL.BooksList.Find(b => b.Name == StringResources.a(87579059)).DataContent.NewRow();
                                                foreach (DataColumn column in DAL.BooksList.Find(b => b.Name == StringResources.a(87579059)).DataContent.Columns)
                                                    partidaCopy[column.ColumnName] = partidaRow[column.ColumnName];
                                                DAL.BooksList.Find(b => b.Name == StringResources.a(87579059)).DataContent.Rows.Add(partidaCopy);
                                                DAL.BooksList.Find(b => b.Name == StringResources.a(87579059)).DataContent.Rows[DAL.BooksList.Find(b => b.Name == StringResources.a(87579059)).DataContent.Rows.Count - 1].BeginEdit();
                                                DAL.BooksList.Find(b => b.Name == StringResources.a(87579059)).DataContent.Rows[DAL.BooksList.Find(b => b.Name == StringResources.a(87579059)).DataContent.Rows.Count - 1][StringResources.a(87609713)] = DAL.IdComprobante;
                                                DAL.BooksList.Find(b => b.Name == StringResources.a(87579059)).DataContent.Rows[DAL.BooksList.Find(b => b.Name == StringResources.a(87579059)).DataContent.Rows.Count - 1].EndEdit();
                                            }
                                            ++DAL.IdComprobante;
                                            // After the increment, the new comprobante row is
                                            // linked to the new maestra row (IdMaestra - 1) and
                                            // receives the uuid formatted with the counter.
                                            DAL.BooksList.Find(b => b.Name == StringResources.a(87615373)).DataContent.Rows[DAL.IdComprobante - 1].BeginEdit();
                                            DAL.BooksList.Find(b => b.Name == StringResources.a(87615373)).DataContent.Rows[DAL.IdComprobante - 1][StringResources.a(87616702)] = DAL.IdMaestra - 1;
                                            DAL.BooksList.Find(b => b.Name == StringResources.a(87615373)).DataContent.Rows[DAL.IdComprobante - 1][StringResources.a(87609737)] = string.Format(StringResources.a(87678237), MaestraXML.uuid, contAdenda.ToString());
                                            DAL.BooksList.Find(b => b.Name == StringResources.a(87615373)).DataContent.Rows[DAL.IdComprobante - 1].EndEdit();
                                        }
                                        // For every dataset, the current maestra row (the original
                                        // or the latest copy) receives folio, the first concept
                                        // description, date, time and amounts; only copies also
                                        // get the numbered uuid. The current comprobante row
                                        // receives the same three amounts.
                                        DAL.BooksList.Find(b => b.Name == StringResources.a(87677430)).DataContent.Rows[DAL.IdMaestra - 1].BeginEdit();
                                        DAL.BooksList.Find(b => b.Name == StringResources.a(87677430)).DataContent.Rows[DAL.IdMaestra - 1][StringResources.a(87572861)] = folio;
                                        DAL.BooksList.Find(b => b.Name == StringResources.a(87677430)).DataContent.Rows[DAL.IdMaestra - 1][StringResources.a(87572657)] = XMLDoto32.Conceptos[0].descripcion;
                                        DAL.BooksList.Find(b => b.Name == StringResources.a(87677430)).DataContent.Rows[DAL.IdMaestra - 1][StringResources.a(87573636)] = fechaEmision;
                                        DAL.BooksList.Find(b => b.Name == StringResources.a(87677430)).DataContent.Rows[DAL.IdMaestra - 1][StringResources.a(87574211)] = horaEmision;
                                        if (contAdenda > 0)
                                            DAL.BooksList.Find(b => b.Name == StringResources.a(87677430)).DataContent.Rows[DAL.IdMaestra - 1][StringResources.a(87609737)] = string.Format(StringResources.a(87678237), MaestraXML.uuid, contAdenda.ToString());
                                        DAL.BooksList.Find(b => b.Name == StringResources.a(87677430)).DataContent.Rows[DAL.IdMaestra - 1][StringResources.a(87609832)] = subtotal;
                                        DAL.BooksList.Find(b => b.Name == StringResources.a(87677430)).DataContent.Rows[DAL.IdMaestra - 1][StringResources.a(87614250)] = total;
                                        DAL.BooksList.Find(b => b.Name == StringResources.a(87677430)).DataContent.Rows[DAL.IdMaestra - 1][StringResources.a(87609855)] = impuestos;
                                        DAL.BooksList.Find(b => b.Name == StringResources.a(87677430)).DataContent.Rows[DAL.IdMaestra - 1].EndEdit();
                                        DAL.BooksList.Find(b => b.Name == StringResources.a(87615373)).DataContent.Rows[DAL.IdComprobante - 1].BeginEdit();
                                        DAL.BooksList.Find(b => b.Name == StringResources.a(87615373)).DataContent.Rows[DAL.IdComprobante - 1][StringResources.a(87609832)] = subtotal;
                                        DAL.BooksList.Find(b => b.Name == StringResources.a(87615373)).DataContent.Rows[DAL.IdComprobante - 1][StringResources.a(87614250)] = total;
                                        DAL.BooksList.Find(b => b.Name == StringResources.a(87615373)).DataContent.Rows[DAL.IdComprobante - 1][StringResources.a(87609855)] = impuestos;
                                        DAL.BooksList.Find(b => b.Name == StringResources.a(87615373)).DataContent.Rows[DAL.IdComprobante - 1].EndEdit();

                                        ++contAdenda;
                                    }
                                }
                            }
                            
                            // Reaching this point means the file succeeded. The file's own uuid is
                            // recorded even when payments or receipts produced numbered copies.
                            fileUUIDProcessed.Add(this.currentUuid);
                            if (!string.IsNullOrEmpty(MaestraXML.XML))
                            {
                                // importUtil reads the XML only when it is non-empty and at least
                                // one import flag is set.
                                if (this.importUtil.ImportClient || this.importUtil.ImportProduct ||
                                    this.importUtil.ImportSupplier || this.importUtil.ImportSupplierProduct ||
                                    this.importUtil.ImportEmployee || this.importUtil.ImportEmployeeConcept) this.importUtil.ReadXML(MaestraXML.XML);
                            }
                        }
                        else
                        {
                            // MaestraXML is reset, so the audit row gets an empty XML and the
                            // default origin.
                            MaestraXML = new CLS_gMaestraInfo();
                            throw new Exception("El archivo XML no es valido");
                        }
                    }
                    catch (Exception ex)
                    {
                        // The message is limited to 400 characters through StringLimit and passed
                        // through sqlEscape before it is recorded.
                        RespError = LORVAVEX.PROCNASA.Funciones.sqlEscape(LORVAVEX.PROCNASA.Funciones.StringLimit(ex.Message, 400, StringResources.a(87678312)));
                        failedfilesUUID.Add(this.currentUuid);
                    }
                    finally
                    {
                        // This branch runs only when the file existed. The error folder is built
                        // from the issued-invoice folder setting for both import types and is
                        // created when absent. A previous error copy with the same uuid-based name
                        // is deleted first, because File.Move throws when the destination exists.
                        if (validateFile)
                        {
                            string ErrorFolder = string.Format(StringResources.a(87678290), this.generalConfigInfo.FolderFacturasEmitidas);

                            if (!Directory.Exists(ErrorFolder))
                            {
                                Directory.CreateDirectory(ErrorFolder);
                            }
                            string destFileName = Path.Combine(ErrorFolder, string.Format(StringResources.a(87591617), this.currentUuid));
                            if (File.Exists(destFileName))
                            {
                                File.Delete(destFileName);
                            }
                            // Successful and duplicate files are deleted unless
                            // dontDeleteInvalidFiles is set. Any other error moves the file into
                            // the error folder under the uuid-based name.
                            if (string.IsNullOrEmpty(RespError) || RespError == StringResources.a(87678268))
                            {
                                if (!dontDeleteInvalidFiles && File.Exists(fileName))
                                {
                                    File.Delete(fileName);
                                }
                            }
                            else if (File.Exists(fileName))
                            {
                                File.Move(fileName, destFileName);
                            }
                            // Real errors get the destination path added through a format
                            // resource, while the duplicate message stays unchanged. InsertRecord
                            // runs only for messages, with true for duplicates. A failing delete
                            // or move here goes to the outer catch and ends the run.
                            if (!string.IsNullOrEmpty(RespError) && RespError != StringResources.a(87678268))
                            {
                                RespError = string.Format(StringResources.a(87678390), RespError, destFileName);
                            }
                            if (!string.IsNullOrEmpty(RespError))
                            {
                                this.InsertRecord(RespError == StringResources.a(87678268), RespError, this.currentUuid);
                            }
                        }
                        else this.InsertRecord(false, RespError, this.currentUuid);
                        // An audit row is added for every attempted file, whatever the outcome. It
                        // links to the maestra row IdMaestra - 1 only on success; for payment
                        // splits or receipt copies that is the last row added for the file.
                        DataRow AuditRow = DAL.BooksList.Find(b => b.Name == StringResources.a(87597222)).DataContent.NewRow();
                        AuditRow[StringResources.a(87609713)] = DAL.IdBitacora;
                        if(string.IsNullOrEmpty(RespError)) AuditRow[StringResources.a(87616702)] = DAL.IdMaestra - 1;
                        AuditRow[StringResources.a(87572509)] = DAL.Cve_Bitacora;
                        AuditRow[StringResources.a(87572482)] = DateTime.Now.ToString(StringResources.a(87612144));
                        AuditRow[StringResources.a(87572595)] = LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales;
                        AuditRow[StringResources.a(87572577)] = 0;
                        AuditRow[StringResources.a(87572563)] = 0;
                        AuditRow[StringResources.a(87572544)] = 1;
                        AuditRow[StringResources.a(87616558)] = string.Format(StringResources.a(87591617), this.currentUuid);
                        AuditRow[StringResources.a(87616623)] = DateTime.Now.ToString(StringResources.a(87612144));
                        // The XML and origin columns fall back to empty text and a default
                        // resource value, which is what a reset or failed MaestraXML produces.
                        AuditRow[StringResources.a(87616757)] = MaestraXML == null || string.IsNullOrEmpty(MaestraXML.XML) ? string.Empty : MaestraXML.XML;
                        AuditRow[StringResources.a(87616625)] = fileName;
                        AuditRow[StringResources.a(87616682)] = string.IsNullOrEmpty(MaestraXML.Origen) ? StringResources.a(87591710) : MaestraXML.Origen;
                        AuditRow[StringResources.a(87616715)] = DateTime.Now.ToString(StringResources.a(87612144));
                        AuditRow[StringResources.a(87616572)] = LORVAVEX.PROCNASA.GLOBAL.gUsuario.Login;
                        AuditRow[StringResources.a(87616751)] = StringResources.a(87591688);
                        DAL.BooksList.Find(b => b.Name == StringResources.a(87597222)).DataContent.Rows.Add(AuditRow);
                        ++DAL.IdBitacora;
                    }
                }
                
                // The books are saved only when at least one file succeeded. All successful UUIDs
                // are then marked true, or marked false with the saver's error text. Failed files
                // are not in this list; their outcome is recorded through InsertRecord.
                string insertSqlBuilderError = fileUUIDProcessed.Count > 0 ? DAL.InsertBooksSAT() : string.Empty;
                
                if (fileUUIDProcessed.Count > 0)
                {
                    if (string.IsNullOrEmpty(insertSqlBuilderError)) DAL.SetCFDIStatusByUUIDs(this.periodId, this.JoinValues(fileUUIDProcessed), true, string.Empty);
                    else DAL.SetCFDIStatusByUUIDs(this.periodId, this.JoinValues(fileUUIDProcessed), false, insertSqlBuilderError);
                }
                if (fileUUIDProcessed.Count > 0)
                {
                    // The bitácora entry gets either a fixed success resource or the saver's error
                    // text.
                    if (string.IsNullOrEmpty(insertSqlBuilderError)) DAL.InsertBitacoraSAT(StringResources.a(87612041));
                    else DAL.InsertBitacoraSAT(insertSqlBuilderError);
                }
                // ImportData and BulkInsertRows run after every batch, including empty ones, with
                // whatever the batch gathered.
                this.importUtil.ImportData();
                if (filesToCopy.Count > 0) this.BulkInsertRows(filesToCopy);
                // For received imports, GetComprobanteCancelado for the period is passed to Save4
                // after every batch.
                if (ImportType == CLS_SATProcess.CFDIType.Received)
                {
                    gMaestraSAT_DAL.Save4(gMaestraSAT_DAL.GetComprobanteCancelado(this.periodId));
                }
                // Once processedCount reaches expectedCount, CurrentSettings is replaced with new
                // info for this period and the follow-up launcher for the import type is called.
                // The deliberate exception carrying completionMessage then leaves both loops.
                if (this.processedCount >= this.expectedCount)
                {
                    CLS_SATProcess.CurrentSettings = new CLS_SATProcess_Info();
                    CLS_SATProcess.CurrentSettings.Id = this.periodId;
                    if (ImportType == CLS_SATProcess.CFDIType.Emitted) LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATProcess.CLS_SATProcess.LaunchImport();
                    if (ImportType == CLS_SATProcess.CFDIType.Received) LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATProcess.CLS_SATProcess.LaunchImportReceived();
                    throw new Exception(this.completionMessage);
                }
                // The control flags are read again after each batch and, with foundFiles, decide
                // at the loop check whether to poll again. After an empty batch the thread waits
                // 10 seconds before that check.
                DataTable pmTable = this.FetchExistingTable();
                this.importFinished = Convert.ToBoolean(pmTable.Rows[0][StringResources.a(87678974)]);
                this.importPending = Convert.ToBoolean(pmTable.Rows[0][StringResources.a(87678935)]);
                if (foundFiles == 0) System.Threading.Thread.Sleep(10000);
            }
        }
        catch (Exception ex)
        {
            // Every exception, the completion one included, is formatted through a resource,
            // escaped and stored in errorMessage.
            this.errorMessage = LORVAVEX.PROCNASA.Funciones.sqlEscape(string.Format(StringResources.a(87678374), ex.Message));
        }
        finally
        {
            // The completion exit is recognised by completionMessage appearing in errorMessage.
            // Every other outcome writes audit entries for the period and type, and a non-empty
            // message is also added to the process record.
            if (!this.errorMessage.Contains(this.completionMessage))
            {
                this.WriteAuditEntries(this.periodId, (int)ImportType, this.errorMessage);
                if (!string.IsNullOrEmpty(this.errorMessage))
                {
                    CLS_SATProcess_DAL.AddMssgToProcess(this.periodId, this.errorMessage);
                }
            }
        }
    }
}
