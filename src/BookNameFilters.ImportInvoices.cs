/*
 * Imports one CFDI invoice XML file into the SAT book tables and logs the outcome. ImportInvoices
 * takes the file path from a pipe-separated settings string and loads the book ids, table names
 * and schemas into a CLS_SATProcess_DAL. It then runs passes that rebuild the book tables, parse
 * the file with the 3.3 or the cfdv3_2 model and add rows through BuildDataSATBooks. When the
 * origin is NOMINA, a pass also adds receipt rows and per-receipt copies of the master and detail
 * rows. Each pass moves a failed file aside, adds a log row, inserts the books when the file
 * loaded and updates the catalog books; setup errors are posted with AddMssgToProcess and audit
 * entries are written last.
 */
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
using LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_3;
using LORVAVEX.EVRERA;
using LORVAVEX.EVRERA.GLOBAL;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

internal sealed partial class BookNameFilters
{
	public void ImportInvoices(string Parameters)
	{
		// Only used at the end, cast to int for WriteAuditEntries, so every audit entry from this
		// method is filed under the Invoice CFDI type.
		CLS_SATProcess.CFDIType cfdiType = CLS_SATProcess.CFDIType.Invoice;
		string xmlFilePath = string.Empty;
		// The path passed in only stands until the prompt returns: an empty answer returns early,
		// and any other answer replaces it with the first settings field.
		xmlFilePath = Parameters;
		// A null or empty answer from PromptForSettings is taken as a cancel, so nothing is read,
		// written or audited.
		string settings = this.PromptForSettings(StringResources.a(87681043));
		if (string.IsNullOrEmpty(settings))
		{
			return;
		}
		// The settings are split on '|' and read by position: field 0 is the XML path, field 1 a
		// folder, fields 2 and 3 boolean texts, as in "C:\in\A.xml|C:\out|true|false". Fewer than
		// four fields throws IndexOutOfRangeException, and a field 2 or 3 other than a boolean
		// text throws FormatException. Both happen before the try below, so they reach the caller
		// and no audit entry is written.
		xmlFilePath = settings.Split(new char[]
		{
			'|'
		})[0].ToString();
		string targetFolder = settings.Split(new char[]
		{
			'|'
		})[1].ToString();
		if (!string.IsNullOrEmpty(targetFolder))
		{
			Path.Combine(targetFolder, string.Format("FTP_{0}", DateTime.Now.ToString("yyyymmddHHmmssffff")));
		}
		Convert.ToBoolean(settings.Split(new char[]
		{
			'|'
		})[2]);
		Convert.ToBoolean(settings.Split(new char[]
		{
			'|'
		})[3]);
		CLS_SATProcess_DAL satProcessDal;
		try
		{
			// Period 10 becomes the last segment of all four folder paths below and is the period
			// passed to AddMssgToProcess and WriteAuditEntries.
			this.periodId = 10;
			// The connection string is set before any data or business object below is created.
			this.SetConnectionString(CONFIG.SystemConnectionString);
			satProcessDal = new CLS_SATProcess_DAL();
			CLS_BitacoraInfo bitacoraInfo = new CLS_BitacoraInfo();
			CLS_gMaestraInfo maestraInfo = new CLS_gMaestraInfo();
			CLS_gMaestraSAT_BAL maestraSatBal = new CLS_gMaestraSAT_BAL();
			new CLS_gMaestraSAT_DAL();
			CLS_CompaniaBAL companiaBal = new CLS_CompaniaBAL();
			// The company info is handed to every CLS_IoXML_BAL built in the loop through its
			// DalvatixInfo property.
			CLS_CompaniaInfo companiaInfo = companiaBal.GetCompaniaInfo();
			CLS_AddendaNumOrden_Info numOrdenInfo = new CLS_AddendaNumOrden_Info();
			CLS_ValesDeDespensa_Info addendaValesDeDespensaInfo = new CLS_ValesDeDespensa_Info();
			this.generalConfigInfo = this.generalConfigBal.GetGeneralConfigInfo();
			// When the configured folder is the marker text, the startup path and a backslash are
			// put in front of it; otherwise the folder is used as configured, so "D:\Emitidas"
			// becomes "D:\Emitidas\10\".
			this.issuedFolderPath = ((this.generalConfigInfo.FolderFacturasEmitidas == "$APPBASEPATH$") ? (string.Concat(new object[]
			{
				this.GetStartupPath(),
				"\\",
				this.generalConfigInfo.FolderFacturasEmitidas,
				"\\",
				this.periodId,
				"\\"
			})) : (string.Concat(new object[]
			{
				this.generalConfigInfo.FolderFacturasEmitidas,
				"\\",
				this.periodId,
				"\\"
			})));
			this.receivedFolderPath = ((this.generalConfigInfo.FolderFacturasRecibidas == "$APPBASEPATH$") ? (string.Concat(new object[]
			{
				this.GetStartupPath(),
				"\\",
				this.generalConfigInfo.FolderFacturasRecibidas,
				"\\",
				this.periodId,
				"\\"
			})) : (string.Concat(new object[]
			{
				this.generalConfigInfo.FolderFacturasRecibidas,
				"\\",
				this.periodId,
				"\\"
			})));
			// In the configured-folder branch this path gets no trailing backslash, e.g. "R:\Ret"
			// becomes "R:\Ret\10", while the marker branch and the three other paths end with one.
			this.issuedRetentionsPath = ((this.generalConfigInfo.FolderRetencionesEmitidas == "$APPBASEPATH$") ? (string.Concat(new object[]
			{
				this.GetStartupPath(),
				"\\",
				this.generalConfigInfo.FolderRetencionesEmitidas,
				"\\",
				this.periodId,
				"\\"
			})) : (string.Concat(this.generalConfigInfo.FolderRetencionesEmitidas, "\\", this.periodId)));
			this.receivedRetentionsPath = ((this.generalConfigInfo.FolderRetencionesRecibidas == "$APPBASEPATH$") ? (string.Concat(new object[]
			{
				this.GetStartupPath(),
				"\\",
				this.generalConfigInfo.FolderRetencionesRecibidas,
				"\\",
				this.periodId,
				"\\"
			})) : (string.Concat(new object[]
			{
				this.generalConfigInfo.FolderRetencionesRecibidas,
				"\\",
				this.periodId,
				"\\"
			})));
			new DirectoryInfo(this.issuedFolderPath);
			new DirectoryInfo(this.receivedFolderPath);
			// The log book's name comes from a resource string and serves as schema name, book key
			// and bookTable key, so the same value must be used in all three places.
			string bitacoraBook = StringResources.a(87578979);
			// Schemas are taken once, outside the pass loop, and reused by every pass.
			// gFacturasDET is read twice, with "BASE" for the detail book and "Catalogos" for its
			// concept rows; gFacturasValesDespensa is read the same way.
			DataTable maestraSchema = maestraSatBal.GetTableSchema("gFacturasMaestra", "BASE");
			DataTable detSchema = maestraSatBal.GetTableSchema("gFacturasDET", "BASE");
			DataTable detConceptosSchema = maestraSatBal.GetTableSchema("gFacturasDET", "Catalogos");
			DataTable impSchema = maestraSatBal.GetTableSchema("gFacturasIMP", "BASE");
			DataTable imp1Schema = maestraSatBal.GetTableSchema("gFacturasIMP1", "BASE");
			DataTable pagosSchema = maestraSatBal.GetTableSchema("gFacturasPagos", "BASE");
			DataTable pagosDoctoSchema = maestraSatBal.GetTableSchema("gFacturasPagosDOCTO", "BASE");
			DataTable pagosImpSchema = maestraSatBal.GetTableSchema("gFacturasPagosIMP", "BASE");
			DataTable pagosImp1Schema = maestraSatBal.GetTableSchema("gFacturasPagosIMP1", "BASE");
			DataTable pagosImpRetSchema = maestraSatBal.GetTableSchema("gFacturasPagosIMPRET", "BASE");
			// Receipt rows are added straight into this schema table in the payroll branch, not
			// into a book of BooksList, so they build up across passes.
			DataTable recibosSchema = maestraSatBal.GetTableSchema("Complementos/Pagos/gRecibosDET", "BASE");
			DataTable bitacoraSchema = maestraSatBal.GetTableSchema(bitacoraBook, "BASE");
			DataTable ceMaestraSchema = maestraSatBal.GetTableSchema("gFacturasCEMaestra", "BASE");
			DataTable ceMercanciasSchema = maestraSatBal.GetTableSchema("gFacturasCEMercancias", "BASE");
			DataTable ceDescripcionesSchema = maestraSatBal.GetTableSchema("gFacturasCEMercanciasDescripcionesSAT", "BASE");
			DataTable impuestoProductoSchema = maestraSatBal.GetTableSchema("gFacturasImpuestoProducto", "BASE");
			DataTable numSchema = maestraSatBal.GetTableSchema("gFacturasNum", "BASE");
			DataTable valesSchema = maestraSatBal.GetTableSchema("gFacturasValesDespensa", "BASE");
			DataTable valesConceptosSchema = maestraSatBal.GetTableSchema("gFacturasValesDespensa", "Catalogos");
			// Each GetBook result feeds a pair of DAL properties, the book Id into a Cve_ property
			// and the header table name into a TableName property, presumably used when
			// InsertBooksSAT writes the rows.
			CLS_Book bookBal = new CLS_Book();
			CLS_BookInfo bookInfo = new CLS_BookInfo();
			bookInfo = bookBal.GetBook("gFacturasNum");
			satProcessDal.Cve_numOrden = bookInfo.Id;
			satProcessDal.numOrdenTableName = bookInfo.HeaderTableName;
			bookInfo = bookBal.GetBook("gFacturasMaestra");
			satProcessDal.Cve_Maestra = bookInfo.Id;
			satProcessDal.MaestraTableName = bookInfo.HeaderTableName;
			// Only this book and the vouchers book also hand over a DetailTableName.
			bookInfo = bookBal.GetBook("gFacturasDET");
			satProcessDal.Cve_Comprobante = bookInfo.Id;
			satProcessDal.ComprobanteTableName = bookInfo.HeaderTableName;
			satProcessDal.ComprobanteDETTableName = bookInfo.DetailTableName;
			bookInfo = bookBal.GetBook("gFacturasIMP");
			satProcessDal.Cve_ImpuestoTras = bookInfo.Id;
			satProcessDal.ImpuestoTrasTableName = bookInfo.HeaderTableName;
			bookInfo = bookBal.GetBook("gFacturasIMP1");
			satProcessDal.Cve_ImpuestoRet = bookInfo.Id;
			satProcessDal.ImpuestoRetTableName = bookInfo.HeaderTableName;
			bookInfo = bookBal.GetBook("gFacturasPagos");
			satProcessDal.Cve_Pago = bookInfo.Id;
			satProcessDal.PagoTableName = bookInfo.HeaderTableName;
			bookInfo = bookBal.GetBook("gFacturasPagosDOCTO");
			satProcessDal.Cve_PagoDocto = bookInfo.Id;
			satProcessDal.PagoDoctoTableName = bookInfo.HeaderTableName;
			bookInfo = bookBal.GetBook("gFacturasPagosIMP");
			satProcessDal.Cve_PagoImpuesto = bookInfo.Id;
			satProcessDal.PagoImpuestoTableName = bookInfo.HeaderTableName;
			bookInfo = bookBal.GetBook("gFacturasPagosIMP1");
			satProcessDal.Cve_PagoTras = bookInfo.Id;
			satProcessDal.PagoTrasTableName = bookInfo.HeaderTableName;
			bookInfo = bookBal.GetBook("gFacturasPagosIMPRET");
			satProcessDal.Cve_PagoRet = bookInfo.Id;
			satProcessDal.PagoRetTableName = bookInfo.HeaderTableName;
			bookInfo = bookBal.GetBook("Complementos/Pagos/gRecibosDET");
			satProcessDal.Cve_Recibo = bookInfo.Id;
			satProcessDal.ReciboTableName = bookInfo.HeaderTableName;
			bookInfo = bookBal.GetBook(bitacoraBook);
			satProcessDal.Cve_Bitacora = bookInfo.Id;
			satProcessDal.BitacoraTableName = bookInfo.HeaderTableName;
			bookInfo = bookBal.GetBook("gFacturasCEMaestra");
			satProcessDal.Cve_ComercioExteriorSAT = bookInfo.Id;
			satProcessDal.ComercioExteriorSATTableName = bookInfo.HeaderTableName;
			bookInfo = bookBal.GetBook("gFacturasCEMercancias");
			satProcessDal.Cve_ComercioExteriorMercanciaSAT = bookInfo.Id;
			satProcessDal.ComercioExteriorMercanciaSATTableName = bookInfo.HeaderTableName;
			bookInfo = bookBal.GetBook("gFacturasCEMercanciasDescripcionesSAT");
			satProcessDal.Cve_MercanciaDescripcionEspecificaSAT = bookInfo.Id;
			satProcessDal.MercanciaDescripcionEspecificaSATTableName = bookInfo.HeaderTableName;
			bookInfo = bookBal.GetBook("gFacturasImpuestoProducto");
			satProcessDal.Cve_ImpuestoProducto = bookInfo.Id;
			satProcessDal.ImpuestoProductoTableName = bookInfo.HeaderTableName;
			bookInfo = bookBal.GetBook("gFacturasNum");
			satProcessDal.Cve_numOrden = bookInfo.Id;
			satProcessDal.numOrdenTableName = bookInfo.HeaderTableName;
			// The vouchers header and detail share the same book Id and differ only in table name.
			bookInfo = bookBal.GetBook("gFacturasValesDespensa");
			satProcessDal.Cve_ValesDeDespensa = bookInfo.Id;
			satProcessDal.ValesDeDespensaTableName = bookInfo.HeaderTableName;
			satProcessDal.Cve_ValesDeDespensaDET = bookInfo.Id;
			satProcessDal.ValesDeDespensaTableNameDET = bookInfo.DetailTableName;
			this.FetchExistingTable();
			// With this flag true the delete of a read file in the finally block is skipped, so
			// loaded and duplicate files stay where they are.
			bool keepReadFiles = true;
			this.InitializeDatasets(maestraSatBal);
			// loadedUuids decides whether InsertBooksSAT runs after a pass; failedUuids only
			// gathers the ids of failed files.
			List<string> loadedUuids = new List<string>();
			List<string> failedUuids = new List<string>();
			int cycle = 0;
			string insertResult;
			// Reads BooksList at call time, so it always sees the list built at the start of the
			// current pass. It matches by Cve, e.g. "gFacturasMaestra" or bitacoraBook, and
			// List.Find returns null when nothing matches, so an unknown key throws
			// NullReferenceException.
			Func<string, DataTable> bookTable = cve => satProcessDal.BooksList.Find((CLS_SATProcess_DAL.SATBooks b) => b.Cve == cve).DataContent;
			// A whole pass is repeated while InsertBooksSAT returns an error, until both flags
			// re-read after each pass are set. Each pass rebuilds the book tables, resets every
			// counter and reads the file again. A pass that loads nothing yields an empty result,
			// so a failed file ends the loop after one pass.
			do
			{
				// Every pass starts from fresh books. The _Conceptos entries are the "Catalogos"
				// schemas under their own keys.
				satProcessDal.BooksList = new List<CLS_SATProcess_DAL.SATBooks>();
				satProcessDal.BooksList.Add(this.CreateBooks(maestraSchema, "gFacturasMaestra"));
				satProcessDal.BooksList.Add(this.CreateBooks(detSchema, "gFacturasDET"));
				satProcessDal.BooksList.Add(this.CreateBooks(detConceptosSchema, "gFacturasDET_Conceptos"));
				satProcessDal.BooksList.Add(this.CreateBooks(impSchema, "gFacturasIMP"));
				satProcessDal.BooksList.Add(this.CreateBooks(imp1Schema, "gFacturasIMP1"));
				satProcessDal.BooksList.Add(this.CreateBooks(pagosSchema, "gFacturasPagos"));
				satProcessDal.BooksList.Add(this.CreateBooks(pagosDoctoSchema, "gFacturasPagosDOCTO"));
				satProcessDal.BooksList.Add(this.CreateBooks(pagosImpSchema, "gFacturasPagosIMP"));
				satProcessDal.BooksList.Add(this.CreateBooks(pagosImp1Schema, "gFacturasPagosIMP1"));
				satProcessDal.BooksList.Add(this.CreateBooks(pagosImpRetSchema, "gFacturasPagosIMPRET"));
				satProcessDal.BooksList.Add(this.CreateBooks(recibosSchema, "Complementos/Pagos/gRecibosDET"));
				satProcessDal.BooksList.Add(this.CreateBooks(bitacoraSchema, bitacoraBook));
				satProcessDal.BooksList.Add(this.CreateBooks(ceMaestraSchema, "gFacturasCEMaestra"));
				satProcessDal.BooksList.Add(this.CreateBooks(ceMercanciasSchema, "gFacturasCEMercancias"));
				satProcessDal.BooksList.Add(this.CreateBooks(ceDescripcionesSchema, "gFacturasCEMercanciasDescripcionesSAT"));
				satProcessDal.BooksList.Add(this.CreateBooks(impuestoProductoSchema, "gFacturasImpuestoProducto"));
				satProcessDal.BooksList.Add(this.CreateBooks(numSchema, "gFacturasNum"));
				satProcessDal.BooksList.Add(this.CreateBooks(valesSchema, "gFacturasValesDespensa"));
				satProcessDal.BooksList.Add(this.CreateBooks(valesConceptosSchema, "gFacturasValesDespensa_Conceptos"));
				// Each counter is reset so row numbering restarts at 0 every pass. The code then
				// treats each counter as the number of rows in its book, so Rows[Id - 1] is the
				// row last added, e.g. after one master row IdMaestra is 1 and Rows[0] is that
				// row.
				satProcessDal.IdMaestra = 0;
				satProcessDal.IdComprobante = 0;
				satProcessDal.IdImpuestoTras = 0;
				satProcessDal.IdImpuestoRet = 0;
				satProcessDal.IdPago = 0;
				satProcessDal.IdPagoDocto = 0;
				satProcessDal.IdPagoImpuesto = 0;
				satProcessDal.IdPagoRet = 0;
				satProcessDal.IdPagoTras = 0;
				satProcessDal.IdRecibo = 0;
				satProcessDal.IdBitacora = 0;
				satProcessDal.IdComercioExteriorSAT = 0;
				satProcessDal.IdComercioExteriorMercanciaSAT = 0;
				satProcessDal.IdMercanciaDescripcionEspecificaSAT = 0;
				satProcessDal.IdImpuestoProducto = 0;
				satProcessDal.IdnumOrden = 0;
				satProcessDal.IdValesDeDespensa = 0;
				satProcessDal.IdValesDeDespensaDET = 0;
				loadedUuids = new List<string>();
				failedUuids = new List<string>();
				// The list holds only the one path from the settings, so the loop body runs
				// exactly once per pass.
				List<string> xmlFiles = new List<string>();
				xmlFiles.Add(xmlFilePath);
				foreach (string xmlFile in xmlFiles)
				{
					// This counter is not reset, so a file retried in three passes adds three.
					this.processedCount++;
					string errorText = string.Empty;
					bool fileExists = true;
					try
					{
						// The id is the text between the last backslash and the last dot, e.g.
						// "C:\in\ABC-123.xml" gives Substring(6, 13 - 5 - 1) = "ABC-123". With no
						// dot after the last backslash the length is negative and Substring
						// throws; the catch then logs whatever currentUuid already held.
						this.currentUuid = xmlFile.Substring(xmlFile.LastIndexOf("\\") + 1, xmlFile.LastIndexOf(".") - xmlFile.LastIndexOf("\\") - 1);
						// A missing file skips the move and cleanup part of the finally block and
						// is logged through the else branch there.
						if (!File.Exists(xmlFile))
						{
							fileExists = false;
							throw new Exception("Documento inexistente");
						}
						// The duplicate check uses the file-name id, before the XML is read. Its
						// marker message is handled apart from other errors in the finally block.
						if (satProcessDal.ExistgMaestra(this.currentUuid))
						{
							throw new Exception("UUID_ALREADY_EXISTS");
						}
						// A fresh log info object is made per file and filled by GetXMLInfo or
						// GetXMLInfo3_3.
						bitacoraInfo = new CLS_BitacoraInfo();
						CLS_IoXML_BAL ioXmlBal = new CLS_IoXML_BAL
						{
							DalvatixInfo = companiaInfo
						};
						// When IsValid is false an exception is thrown, so the file is recorded as
						// failed, moved aside and no UUID reaches loadedUuids.
						if (ioXmlBal.IsValid(xmlFile))
						{
							maestraInfo = new CLS_gMaestraInfo();
							// The raw XML text kept here is copied later into the log row's
							// CPQ_XML column.
							maestraInfo.XML = ioXmlBal.ReadTextFile(xmlFile, null);
							CLS_gComprobanteInfo comprobanteInfo = CLS_IoXMLBAL.CreategComprobanteObject(null, maestraInfo, 0);
							Comprobante comprobante33 = new Comprobante();
							LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.Comprobante comprobante32 = new LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.Comprobante();
							// Only the exact text "3.3" takes the 3.3 model; any other version,
							// including a blank one, is loaded with the cfdv3_2 model.
							string versionComprobante = maestraSatBal.GetVersionComprobante(maestraInfo.XML);
							if (versionComprobante == "3.3")
							{
								comprobante33 = Comprobante.LoadFromFile(xmlFile);
								maestraInfo = ioXmlBal.GetXMLInfo3_3(maestraInfo, comprobante33, bitacoraInfo);
								ioXmlBal.SetRetencionesLocales33(comprobante33);
								comprobanteInfo = ioXmlBal.CreategComprobanteObject3_3(comprobanteInfo, comprobante33, xmlFile);
								// From here on the id is the UUID read from the XML, not the
								// file-name id checked for duplicates, so log rows and the
								// _InvalidSAT file name use it.
								this.currentUuid = maestraInfo.uuid;
								numOrdenInfo = this.ReadOrderNumber(maestraInfo, numOrdenInfo);
								// Voucher data is only parsed for 3.3 files; otherwise
								// addendaValesDeDespensaInfo keeps its earlier value, the empty
								// instance from before the loop on the first pass.
								addendaValesDeDespensaInfo = this.ParseVoucherXml(maestraInfo);
							}
							else
							{
								comprobante32 = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.Comprobante.LoadFromFile(xmlFile);
								maestraInfo = ioXmlBal.GetXMLInfo(maestraInfo, comprobante32, bitacoraInfo);
								ioXmlBal.SetImpuestoISH(ref maestraInfo, comprobante32);
								comprobanteInfo = CLS_IoXMLBAL.CreategComprobanteObject(comprobanteInfo, comprobante32, xmlFile);
								this.currentUuid = maestraInfo.uuid;
								numOrdenInfo = this.ReadOrderNumber(maestraInfo, numOrdenInfo);
							}
							// These getters take no input, so they return what this ioXmlBal
							// instance holds after the version-specific calls above, which must
							// run first.
							List<CLS_ImpuestosTrasladosInfo> impuestosTrasladados = ioXmlBal.GetImpuestosTrasladados();
							List<CLS_ImpuestosRetencionesInfo> impuestosRetenidos = ioXmlBal.GetImpuestosRetenidos();
							List<CLS_PagoSATInfo> pagos = ioXmlBal.GetPagos();
							List<CLS_ComercioExteriorSATInfo> comercioExteriorList = ioXmlBal.GetComercioExteriorList();
							if (pagos.Count == 0)
							{
								// With no payments the whole document goes through
								// BuildDataSATBooks once with the empty payment list. A returned
								// error text is rethrown, so the file is logged as failed.
								string buildError = satProcessDal.BuildDataSATBooks(maestraInfo, comprobanteInfo, impuestosTrasladados, impuestosRetenidos, pagos, comercioExteriorList, numOrdenInfo, addendaValesDeDespensaInfo);
								if (!string.IsNullOrEmpty(buildError))
								{
									throw new Exception(buildError);
								}
							}
							else
							{
								// Each payment goes through BuildDataSATBooks alone. The first
								// keeps the UUID and later ones get an index suffix, so UUID "U"
								// with three payments gives "U", "U_1" and "U_2". A failure on a
								// later payment throws after earlier rows were added, but the file
								// never reaches loadedUuids, so InsertBooksSAT is not called this
								// pass.
								string originalUuid = maestraInfo.uuid;
								for (int paymentIndex = 0; paymentIndex < pagos.Count; paymentIndex++)
								{
									List<CLS_PagoSATInfo> singlePayment = new List<CLS_PagoSATInfo>();
									singlePayment.Add(pagos[paymentIndex]);
									if (paymentIndex > 0)
									{
										maestraInfo.uuid = string.Format("{0}_{1}", originalUuid, paymentIndex.ToString());
										comprobanteInfo.UUID = string.Format("{0}_{1}", originalUuid, paymentIndex.ToString());
									}
									string paymentError = satProcessDal.BuildDataSATBooks(maestraInfo, comprobanteInfo, impuestosTrasladados, impuestosRetenidos, singlePayment, comercioExteriorList, numOrdenInfo, addendaValesDeDespensaInfo);
									if (!string.IsNullOrEmpty(paymentError))
									{
										throw new Exception(paymentError);
									}
								}
							}
							// Only the exact origin text "NOMINA" leads to payroll receipt
							// handling.
							if (maestraInfo.Origen == "NOMINA")
							{
								CLS_ReciboSAT_BAL reciboSatBal = new CLS_ReciboSAT_BAL();
								LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.Comprobante comprobanteCFDI = new LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.Comprobante();
								// The receipt builders take the cfdv3_2 model, so a 3.3 document
								// is copied field by field into one, with an empty receiver
								// address. Reading Conceptos[0] needs at least one concept; with
								// none, an index exception fails the file.
								if (versionComprobante == "3.3")
								{
									comprobanteCFDI.Complemento = new LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.ComprobanteComplemento();
									comprobanteCFDI.Complemento.Any = comprobante33.Complemento.Any;
									comprobanteCFDI.Emisor = new LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.ComprobanteEmisor();
									comprobanteCFDI.Emisor.rfc = comprobante33.Emisor.Rfc;
									comprobanteCFDI.Emisor.nombre = comprobante33.Emisor.Nombre;
									comprobanteCFDI.Receptor = new LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.ComprobanteReceptor();
									comprobanteCFDI.Receptor.rfc = comprobante33.Receptor.Rfc;
									comprobanteCFDI.Receptor.nombre = comprobante33.Receptor.Nombre;
									comprobanteCFDI.Receptor.Domicilio = new LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.t_Ubicacion();
									comprobanteCFDI.Receptor.Domicilio.calle = string.Empty;
									comprobanteCFDI.Receptor.Domicilio.noExterior = string.Empty;
									comprobanteCFDI.Receptor.Domicilio.noInterior = string.Empty;
									comprobanteCFDI.Receptor.Domicilio.referencia = string.Empty;
									comprobanteCFDI.Receptor.Domicilio.colonia = string.Empty;
									comprobanteCFDI.Receptor.Domicilio.localidad = string.Empty;
									comprobanteCFDI.Receptor.Domicilio.municipio = string.Empty;
									comprobanteCFDI.Receptor.Domicilio.estado = string.Empty;
									comprobanteCFDI.Receptor.Domicilio.pais = string.Empty;
									comprobanteCFDI.Receptor.Domicilio.codigoPostal = string.Empty;
									comprobanteCFDI.serie = comprobante33.Serie;
									comprobanteCFDI.folio = comprobante33.Folio;
									comprobanteCFDI.Moneda = comprobante33.Moneda;
									comprobanteCFDI.TipoCambio = comprobante33.TipoCambio.ToString();
									comprobanteCFDI.metodoDePago = comprobante33.MetodoPago;
									comprobanteCFDI.condicionesDePago = comprobante33.CondicionesDePago;
									comprobanteCFDI.formaDePago = comprobante33.FormaPago;
									comprobanteCFDI.subTotal = comprobante33.SubTotal;
									comprobanteCFDI.total = comprobante33.Total;
									comprobanteCFDI.Conceptos = new List<LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.ComprobanteConcepto>();
									foreach (LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_3.ComprobanteConcepto concepto33 in comprobante33.Conceptos)
									{
										LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.ComprobanteConcepto concepto32 = new LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.ComprobanteConcepto();
										concepto32.cantidad = concepto33.Cantidad;
										concepto32.descripcion = concepto33.Descripcion;
										concepto32.importe = concepto33.Importe;
										concepto32.noIdentificacion = concepto33.NoIdentificacion;
										concepto32.unidad = concepto33.ClaveUnidad;
										concepto32.valorUnitario = concepto33.ValorUnitario;
										comprobanteCFDI.Conceptos.Add(concepto32);
									}
									comprobanteCFDI.Conceptos[0].descripcion = comprobante33.Conceptos[0].Descripcion;
								}
								else
								{
									comprobanteCFDI = comprobante32;
								}
								List<CLS_BookDataset> nominaBooks = new List<CLS_BookDataset>();
								// DataSet.ReadXml infers tables from the element names, so a
								// Nomina element gives a "Nomina" table whose Version attribute
								// becomes a column. Without that table, its rows or that column,
								// nominaBooks stays empty and no receipts are added.
								DataSet dataSet = new DataSet();
								dataSet.ReadXml(xmlFile);
								if (dataSet != null && dataSet.Tables.Contains("Nomina") && dataSet.Tables["Nomina"].Rows.Count > 0 && dataSet.Tables["Nomina"].Columns.Contains("Version"))
								{
									// Only the first Nomina row's Version is checked: exactly
									// "1.2" uses the 1.2 builder and any other value the older
									// one.
									if (dataSet.Tables["Nomina"].Rows[0]["Version"].ToString() == "1.2")
									{
										nominaBooks = reciboSatBal.GetNomina12BookDataSet_List(xmlFile, comprobanteCFDI, maestraInfo.uuid);
									}
									else
									{
										nominaBooks = reciboSatBal.GetNominaBookDataSet_List(xmlFile, comprobanteCFDI, maestraInfo.uuid);
									}
								}
								if (nominaBooks.Count > 0)
								{
									string conceptColumn = StringResources.a(87572861);
									string paymentDateColumn = StringResources.a(87573636);
									string currencyColumn = StringResources.a(87574211);
									string deductionsColumn = StringResources.a(87609832);
									string perceptionsColumn = StringResources.a(87614250);
									string balanceColumn = StringResources.a(87609855);
									string receiptDateColumn = StringResources.a(87573745);
									// Columns copied from each receipt's header row into a receipt
									// row. A column the source table lacks is set to DBNull, and
									// the receipt date column is reformatted as an eight-digit
									// yyyyMMdd text.
									string[] receiptColumns = new string[]
									{
										"CB_DESCR", StringResources.a(87572653), StringResources.a(87572633), StringResources.a(87572726), StringResources.a(87572717),
										StringResources.a(87572699), StringResources.a(87572785), StringResources.a(87609817), StringResources.a(87572782), StringResources.a(87572743),
										StringResources.a(87572840), StringResources.a(87604898), StringResources.a(87572805), StringResources.a(87572913), StringResources.a(87572911),
										StringResources.a(87572891), StringResources.a(87609684), StringResources.a(87572982), StringResources.a(87572973), StringResources.a(87572943),
										StringResources.a(87574055), StringResources.a(87574034), StringResources.a(87574026), StringResources.a(87574112), StringResources.a(87609703),
										StringResources.a(87574098), StringResources.a(87574088), StringResources.a(87574207), StringResources.a(87574161), StringResources.a(87574152),
										StringResources.a(87574244), StringResources.a(87574227), currencyColumn, StringResources.a(87574309), StringResources.a(87574315),
										StringResources.a(87574287), StringResources.a(87574394), StringResources.a(87574358), StringResources.a(87574339), StringResources.a(87614266),
										StringResources.a(87574460), StringResources.a(87574441), StringResources.a(87574425), StringResources.a(87574414), StringResources.a(87574500),
										StringResources.a(87574506), StringResources.a(87574468), StringResources.a(87573559), StringResources.a(87573549), StringResources.a(87573522),
										StringResources.a(87573507), StringResources.a(87573616), StringResources.a(87573601), StringResources.a(87573593), StringResources.a(87573685),
										StringResources.a(87573666), paymentDateColumn, receiptDateColumn, StringResources.a(87573718), StringResources.a(87573704),
										StringResources.a(87573792), StringResources.a(87573790), StringResources.a(87573828), StringResources.a(87573936), deductionsColumn,
										StringResources.a(87573933), StringResources.a(87573892), perceptionsColumn, StringResources.a(87574002), StringResources.a(87573970),
										StringResources.a(87579190), StringResources.a(87579182), StringResources.a(87579162), StringResources.a(87579237), StringResources.a(87579229),
										StringResources.a(87579210), StringResources.a(87579302), StringResources.a(87579289), StringResources.a(87579377), StringResources.a(87579351),
										StringResources.a(87579339), StringResources.a(87579438), StringResources.a(87579394), StringResources.a(87579501), StringResources.a(87579461),
										StringResources.a(87579576), StringResources.a(87579536), StringResources.a(87579638), StringResources.a(87579606), StringResources.a(87579598),
										StringResources.a(87578669), StringResources.a(87578637), StringResources.a(87578723), StringResources.a(87578691), StringResources.a(87578810),
										StringResources.a(87578757), StringResources.a(87578852), StringResources.a(87578846), StringResources.a(87578917), StringResources.a(87578911)
									};
									// The receipt position drives the duplication below: receipt 0
									// reuses the master and detail rows made by BuildDataSATBooks,
									// and every later receipt gets its own copies.
									int receiptIndex = 0;
									foreach (CLS_BookDataset nominaBook in nominaBooks)
									{
										// Concept, payment date, currency and totals come from the
										// first header row of each receipt book; a DBNull gives an
										// empty text or 0.
										string concepto = nominaBook.HeaderTable.Rows[0][conceptColumn] != DBNull.Value ? nominaBook.HeaderTable.Rows[0][conceptColumn].ToString() : string.Empty;
										if (receiptIndex > 0)
										{
											// For later receipts, the UUID in the concept text,
											// after a resource-defined substring is removed from
											// it, is replaced by a resource-defined format filled
											// with that UUID and the receipt index.
											concepto = concepto.Replace(maestraInfo.uuid.Replace(StringResources.a(87678211), string.Empty), string.Format(StringResources.a(87678219), maestraInfo.uuid.Replace(StringResources.a(87678211), string.Empty), receiptIndex.ToString()));
										}
										string paymentDate;
										if (nominaBook.HeaderTable.Rows[0][paymentDateColumn] == DBNull.Value)
										{
											paymentDate = string.Empty;
										}
										else
										{
											DateTime dateTime = Convert.ToDateTime(nominaBook.HeaderTable.Rows[0][paymentDateColumn]);
											paymentDate = dateTime.ToString("yyyyMMdd");
										}
										string currency = nominaBook.HeaderTable.Rows[0][currencyColumn] != DBNull.Value ? nominaBook.HeaderTable.Rows[0][currencyColumn].ToString() : string.Empty;
										double deductions = nominaBook.HeaderTable.Rows[0][deductionsColumn] != DBNull.Value ? Convert.ToDouble(nominaBook.HeaderTable.Rows[0][deductionsColumn].ToString()) : 0.0;
										double perceptions = nominaBook.HeaderTable.Rows[0][perceptionsColumn] != DBNull.Value ? Convert.ToDouble(nominaBook.HeaderTable.Rows[0][perceptionsColumn].ToString()) : 0.0;
										// The balance is perceptions minus deductions, e.g.
										// 12000.50 - 2000.25 = 10000.25, and it is written to both
										// the master and the detail row.
										double balance = perceptions - deductions;
										// One receipt row is made per header row of the receipt
										// book, each taking the next IdRecibo.
										foreach (DataRow sourceRow in nominaBook.HeaderTable.Rows)
										{
											DataRow receiptRow = recibosSchema.NewRow();
											receiptRow["CB_IDBOOK"] = satProcessDal.IdRecibo;
											receiptRow["CB_CVEBOOK"] = satProcessDal.Cve_Recibo;
											receiptRow["CB_CVECONTPAPQ"] = satProcessDal.Cve_Comprobante;
											receiptRow["CB_FECHAENT"] = DateTime.Now.ToString("yyyyMMdd");
											receiptRow["CB_IDUSR"] = gUsuario.Iniciales;
											receiptRow["CB_IVAPORDEVOLVER"] = 0;
											receiptRow["CB_IVAPORCREDITAR"] = 0;
											receiptRow["CB_CLASESOC"] = 1;
											receiptRow[conceptColumn] = concepto;
											// This links the receipt to a detail row. For receipt
											// 0 it is IdComprobante - 1, the row BuildDataSATBooks
											// added. For later receipts IdComprobante is still the
											// id the copy below is about to take: with
											// IdComprobante 1, receipt 0 gets 0, receipt 1 gets 1
											// and its copy becomes row 1, and receipt 2 gets 2.
											receiptRow["CB_TAMBOOK"] = (satProcessDal.IdComprobante - ((receiptIndex != 0) ? 0 : 1));
											foreach (string columnName in receiptColumns)
											{
												receiptRow[columnName] = sourceRow.Table.Columns.Contains(columnName) ? sourceRow[columnName] : DBNull.Value;
												if (columnName == receiptDateColumn && receiptRow[columnName] != DBNull.Value)
												{
													receiptRow[columnName] = Convert.ToDateTime(sourceRow[columnName]).ToString("yyyyMMdd");
												}
											}
											recibosSchema.Rows.Add(receiptRow);
											satProcessDal.IdRecibo++;
										}
										if (receiptIndex > 0)
										{
											// CreateNumberedRow, given the master table and the
											// index of its last row, supplies a new row that is
											// appended; IdMaestra then advances so the edits below
											// at IdMaestra - 1 reach this new row.
											bookTable("gFacturasMaestra").Rows.Add(this.CreateNumberedRow(bookTable("gFacturasMaestra"), satProcessDal.IdMaestra - 1));
											satProcessDal.IdMaestra++;
											bookTable("gFacturasDET").Rows.Add(this.CreateNumberedRow(bookTable("gFacturasDET"), satProcessDal.IdComprobante - 1));
											// DataTable.Select returns an array fixed at the call,
											// so the copies added inside the loop are not visited
											// again. The filter needs IdComprobante not yet
											// advanced, so it matches the concepts of the previous
											// detail row.
											foreach (DataRow conceptRow in bookTable("gFacturasDET_Conceptos").Select(string.Format("CB_IDBOOK = {0}", satProcessDal.IdComprobante - 1)))
											{
												DataRow newConceptRow = bookTable("gFacturasDET_Conceptos").NewRow();
												foreach (DataColumn dataColumn in bookTable("gFacturasDET_Conceptos").Columns)
												{
													newConceptRow[dataColumn.ColumnName] = conceptRow[dataColumn.ColumnName];
												}
												bookTable("gFacturasDET_Conceptos").Rows.Add(newConceptRow);
												bookTable("gFacturasDET_Conceptos").Rows[bookTable("gFacturasDET_Conceptos").Rows.Count - 1].BeginEdit();
												// Each copied concept is moved to the new detail id,
												// the value IdComprobante holds before the increment
												// below.
												bookTable("gFacturasDET_Conceptos").Rows[bookTable("gFacturasDET_Conceptos").Rows.Count - 1]["CB_IDBOOK"] = satProcessDal.IdComprobante;
												bookTable("gFacturasDET_Conceptos").Rows[bookTable("gFacturasDET_Conceptos").Rows.Count - 1].EndEdit();
											}
											satProcessDal.IdComprobante++;
											// After the increment, Rows[IdComprobante - 1] is the
											// detail copy just appended; it is tied to the new
											// master row and tagged, e.g. "U_2" for receipt 2 of
											// UUID "U".
											bookTable("gFacturasDET").Rows[satProcessDal.IdComprobante - 1].BeginEdit();
											bookTable("gFacturasDET").Rows[satProcessDal.IdComprobante - 1]["CB_IDMAESTRA"] = satProcessDal.IdMaestra - 1;
											bookTable("gFacturasDET").Rows[satProcessDal.IdComprobante - 1]["CB_WINTAG"] = string.Format("{0}_{1}", maestraInfo.uuid, receiptIndex.ToString());
											bookTable("gFacturasDET").Rows[satProcessDal.IdComprobante - 1].EndEdit();
										}
										// Every receipt, the first included, writes its own values
										// onto the current last master row. Later receipts also
										// get the indexed CB_WINTAG, so each copy keeps distinct
										// totals and a distinct tag.
										bookTable("gFacturasMaestra").Rows[satProcessDal.IdMaestra - 1].BeginEdit();
										bookTable("gFacturasMaestra").Rows[satProcessDal.IdMaestra - 1][conceptColumn] = concepto;
										bookTable("gFacturasMaestra").Rows[satProcessDal.IdMaestra - 1]["CB_DESCR"] = comprobanteCFDI.Conceptos[0].descripcion;
										bookTable("gFacturasMaestra").Rows[satProcessDal.IdMaestra - 1][paymentDateColumn] = paymentDate;
										bookTable("gFacturasMaestra").Rows[satProcessDal.IdMaestra - 1][currencyColumn] = currency;
										if (receiptIndex > 0)
										{
											bookTable("gFacturasMaestra").Rows[satProcessDal.IdMaestra - 1]["CB_WINTAG"] = string.Format("{0}_{1}", maestraInfo.uuid, receiptIndex.ToString());
										}
										bookTable("gFacturasMaestra").Rows[satProcessDal.IdMaestra - 1][deductionsColumn] = deductions;
										bookTable("gFacturasMaestra").Rows[satProcessDal.IdMaestra - 1][perceptionsColumn] = perceptions;
										bookTable("gFacturasMaestra").Rows[satProcessDal.IdMaestra - 1][balanceColumn] = balance;
										bookTable("gFacturasMaestra").Rows[satProcessDal.IdMaestra - 1].EndEdit();
										bookTable("gFacturasDET").Rows[satProcessDal.IdComprobante - 1].BeginEdit();
										bookTable("gFacturasDET").Rows[satProcessDal.IdComprobante - 1][deductionsColumn] = deductions;
										bookTable("gFacturasDET").Rows[satProcessDal.IdComprobante - 1][perceptionsColumn] = perceptions;
										bookTable("gFacturasDET").Rows[satProcessDal.IdComprobante - 1][balanceColumn] = balance;
										bookTable("gFacturasDET").Rows[satProcessDal.IdComprobante - 1].EndEdit();
										receiptIndex++;
									}
								}
							}
							// Reaching this line makes InsertBooksSAT run after the pass; the id
							// is the XML UUID.
							loadedUuids.Add(this.currentUuid);
							CLS_AdditionalComponentsBAL additionalComponentsBal = new CLS_AdditionalComponentsBAL();
							try
							{
								// Errors from filling the catalog books are discarded, so they
								// neither fail the file nor stop the insert. The fields are passed
								// by ref and may be replaced.
								additionalComponentsBal.FillAdditionalBooks(maestraInfo.Origen, xmlFile, ref this.clientBooks, ref this.supplierBooks, ref this.employeeBooks, ref this.productBooks, ref this.supplierProductBooks, ref this.employeeConceptBooks);
							}
							catch (Exception)
							{
							}
						}
						else
						{
							throw new Exception("Documento XML invalido");
						}
					}
					catch (Exception ex)
					{
						// The message is cut with StringLimit and escaped with sqlEscape. The
						// checks below need the short marker text "UUID_ALREADY_EXISTS" to pass
						// through both calls unchanged.
						errorText = Funciones.sqlEscape(Funciones.StringLimit(ex.Message, 100, "--"));
						// The id logged here is the file-name id or the XML UUID, depending on how
						// far the file got.
						failedUuids.Add(this.currentUuid);
					}
					finally
					{
						if (fileExists)
						{
							// The _InvalidSAT folder is built from the configured issued-invoices
							// folder as it stands, not from issuedFolderPath, and is created on
							// first use.
							string invalidFolder = string.Format("{0}\\{1}", this.generalConfigInfo.FolderFacturasEmitidas, "_InvalidSAT");
							if (!Directory.Exists(invalidFolder))
							{
								Directory.CreateDirectory(invalidFolder);
							}
							// The target is named from the UUID alone; Path.GetFileName drops any
							// directory part. A file already there is deleted on every pass,
							// whatever the outcome, so the move below does not meet an existing
							// target.
							string invalidPath = Path.Combine(invalidFolder, string.Format("{0}.XML", Path.GetFileName(this.currentUuid)));
							if (File.Exists(invalidPath))
							{
								File.Delete(invalidPath);
							}
							// Loaded files and duplicates stay in place. Files that failed in any
							// other way are moved into _InvalidSAT and get the new path appended
							// to their error text, e.g. "Documento XML invalido
							// (…\_InvalidSAT\U.XML)".
							if (string.IsNullOrEmpty(errorText) || errorText == "UUID_ALREADY_EXISTS")
							{
								if (!keepReadFiles && File.Exists(xmlFile))
								{
									File.Delete(xmlFile);
								}
							}
							else if (File.Exists(xmlFile))
							{
								File.Move(xmlFile, invalidPath);
							}
							if (!string.IsNullOrEmpty(errorText) && errorText != "UUID_ALREADY_EXISTS")
							{
								errorText = string.Format("{0} ({1})", errorText, invalidPath);
							}
							if (!string.IsNullOrEmpty(errorText))
							{
								// A record is only written on error; its first argument is true
								// just for the duplicate case. An IO exception in this block
								// leaves the file loop and ends the whole import through the outer
								// catch.
								this.InsertRecord(errorText == "UUID_ALREADY_EXISTS", errorText, this.currentUuid);
							}
						}
						else
						{
							// A missing file always gets a record, with false and the "Documento
							// inexistente" text.
							this.InsertRecord(false, errorText, this.currentUuid);
						}
						// A log row is added for every file, whatever the outcome; its
						// CB_IDMAESTRA points at the last master row only when there was no error.
						DataRow bitacoraRow = bookTable(bitacoraBook).NewRow();
						bitacoraRow["CB_IDBOOK"] = satProcessDal.IdBitacora;
						if (string.IsNullOrEmpty(errorText))
						{
							bitacoraRow["CB_IDMAESTRA"] = satProcessDal.IdMaestra - 1;
						}
						bitacoraRow["CB_CVEBOOK"] = satProcessDal.Cve_Bitacora;
						bitacoraRow["CB_FECHAENT"] = DateTime.Now.ToString("yyyyMMdd");
						bitacoraRow["CB_IDUSR"] = gUsuario.Iniciales;
						bitacoraRow["CB_IVAPORDEVOLVER"] = 0;
						bitacoraRow["CB_IVAPORCREDITAR"] = 0;
						bitacoraRow["CB_CLASESOC"] = 1;
						bitacoraRow["CPQ_UUID"] = string.Format("{0}.XML", this.currentUuid);
						bitacoraRow["CPQ_FECHAPROC"] = DateTime.Now.ToString("yyyyMMdd");
						// maestraInfo is declared outside the pass loop, so a file that fails
						// before its XML is read logs the XML and origin left from an earlier
						// pass, or the empty values from before the loop.
						bitacoraRow["CPQ_XML"] = ((maestraInfo == null || string.IsNullOrEmpty(maestraInfo.XML)) ? string.Empty : maestraInfo.XML);
						bitacoraRow["CPQ_PATH"] = xmlFile;
						// An empty origin is logged as "MANUAL". Every log row starts with the
						// fixed status "0 - SIN CARGAR".
						bitacoraRow["CPQ_ORIGEN"] = (string.IsNullOrEmpty(maestraInfo.Origen) ? "MANUAL" : maestraInfo.Origen);
						bitacoraRow["CPQ_FRECALC"] = DateTime.Now.ToString("yyyyMMdd");
						bitacoraRow["CPQ_LOGIN"] = gUsuario.Login;
						bitacoraRow["CPQ_ESTATUS"] = "0 - SIN CARGAR";
						bookTable(bitacoraBook).Rows.Add(bitacoraRow);
						satProcessDal.IdBitacora++;
					}
				}
				// An empty result means nothing was loaded or the insert reported no error; a
				// non-empty error text makes the loop condition below check for another pass.
				insertResult = (loadedUuids.Count > 0) ? satProcessDal.InsertBooksSAT() : string.Empty;
				try
				{
					// Each catalog book is saved only when its import flag is set and it holds
					// rows. This runs whether or not the file loaded, and any exception is
					// discarded.
					if (this.importClient && this.clientBooks != null && this.clientBooks.HeaderTable.Rows.Count > 0)
					{
						this.clientBooks.Update();
					}
					if (this.importSupplier && this.supplierBooks != null && this.supplierBooks.HeaderTable.Rows.Count > 0)
					{
						this.supplierBooks.Update();
					}
					if (this.importEmployee && this.employeeBooks != null && this.employeeBooks.HeaderTable.Rows.Count > 0)
					{
						this.employeeBooks.Update();
					}
					if (this.importProduct && this.productBooks != null && this.productBooks.HeaderTable.Rows.Count > 0)
					{
						this.productBooks.Update();
					}
					if (this.importSupplierProduct && this.supplierProductBooks != null && this.supplierProductBooks.HeaderTable.Rows.Count > 0)
					{
						this.supplierProductBooks.Update();
					}
					if (this.importEmployeeConcept && this.employeeConceptBooks != null && this.employeeConceptBooks.HeaderTable.Rows.Count > 0)
					{
						this.employeeConceptBooks.Update();
					}
				}
				catch
				{
				}
				// The two flags that end the retry loop are re-read from the first row each pass.
				// A null or empty table leaves them as they were, and a value that is not boolean
				// throws into the outer catch.
				DataTable configTable = this.FetchExistingTable();
				if (configTable != null && configTable.Rows.Count > 0)
				{
					this.importFinished = Convert.ToBoolean(configTable.Rows[0]["CONFIG_MOVE_READ_FILES"]);
					this.importPending = Convert.ToBoolean(configTable.Rows[0]["RECALCULAR_ARCHIVOS_TIMBRADOS_A_ENTRADA"]);
				}
				// cycle is not changed anywhere in this method, so this 10-second Thread.Sleep
				// follows every pass and blocks the calling thread.
				if (cycle == 0)
				{
					System.Threading.Thread.Sleep(10000);
				}
			}
			while (insertResult != string.Empty && (!this.importPending || !this.importFinished));
		}
		catch (Exception ex)
		{
			// Reached by errors in setup, in the log-row code, or from the finally block above.
			// Only the message is kept, in a field.
			this.errorMessage = string.Format("{0}", ex.Message);
		}
		finally
		{
			// The check reads the field, so a message already present in errorMessage is also
			// posted for period 10.
			if (!string.IsNullOrEmpty(this.errorMessage))
			{
				CLS_SATProcess_DAL.AddMssgToProcess(this.periodId, this.errorMessage);
			}
			// Audit entries are written for every run that passed the settings parsing, including
			// runs that ended in an exception.
			this.WriteAuditEntries(this.periodId, (int)cfdiType, string.Empty);
		}
	}
}
