/*
 * Registers payroll-receipt and payment reports in the report catalog kept by CLS_ReportBAL. It
 * also has one pass-through that asks the SAT data layer to verify a stored procedure. Each report
 * method loads an SQL template from the project resources and, in most cases, swaps its
 * placeholders for the header tables of the gMaestraDAL book, the CLS_gComprobanteSAT_DAL book and
 * the CLS_ReciboSAT_DAL book. It then looks the report up by name and builds a new table-type
 * report with its filter prompts only when none is found. A report already in the catalog yields
 * 0. Any failure is rethrown as a plain Exception whose message names the method.
 */
using System;
using System.Collections.Generic;

using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.Queries;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.eBook.Queries;
using LORVAVEX.MINETRA.CoreFoundation.eBook.Screens;
using LORVAVEX.MINETRA.CoreFoundation.Structures;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.Common;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;


namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    public partial class CLS_gMaestraSAT_BAL : CLS_gMaestraBAL
    {
        #region Reportes Recibos
        /// <summary>
        /// Builds the date-ranged receipts report. It returns 0 when GetReport already finds a
        /// report with a positive Id. Otherwise it returns the id from Save, or the new object's
        /// own Id when ActualizarPorChk is false.
        /// </summary>
        public int GetOrCreateReportReporteRecibosNomina()
        {
            try
            {
                // CLS_MAESTRA maps a book name to its header table name. The three lookups below
                // give the physical table names that the template has to point at.
                CLS_MAESTRA oCLS_MAESTRA = new CLS_MAESTRA();
                string gMaestraTableName = oCLS_MAESTRA.GetHeaderTableName(this.gMaestraDAL.BookName);
                string gComprobanteSATTableName = oCLS_MAESTRA.GetHeaderTableName(new CLS_gComprobanteSAT_DAL().BookName.ToString());
                string ReciboSATTableName = oCLS_MAESTRA.GetHeaderTableName(new CLS_ReciboSAT_DAL().BookName);

                // Order matters here. The eight-@ token is replaced before the seven-@ token,
                // because every eight-@ run also contains a seven-@ run. Replacing the seven-@
                // token first would turn @@@@@@@@ into the receipt table name followed by a stray
                // @, and the voucher table name would never be substituted. The gMaestroTableName
                // token is handled first, with the header table of this instance's gMaestraDAL
                // book.
                string sqlStatement = Properties.Resources.scr_RecibosdeNmina.Replace(CoreFoundation.Common.gMaestro.gMaestroTableName, gMaestraTableName)
                                                                               .Replace("@@@@@@@@", gComprobanteSATTableName)
                                                                               .Replace("@@@@@@@", ReciboSATTableName);

                CLS_ReportBAL oCLS_ReportBAL = new CLS_ReportBAL();
                // GetReport is queried with the same string that is later assigned to Name on the
                // new report. Keep the two in step when renaming.
                CLS_ReportInfo oCLS_ReportInfo = oCLS_ReportBAL.GetReport("RECIBOS DE NÓMINA");
                // A null result and a result with an Id of zero or less both count as absent. Only
                // those cases build and save a new definition.
                if (oCLS_ReportInfo == null || oCLS_ReportInfo.Id <= 0)
                {
                    oCLS_ReportInfo = new CLS_ReportInfo();
                    oCLS_ReportInfo.Name = "RECIBOS DE NÓMINA";
                    oCLS_ReportInfo.Description = "RECIBOS DE NÓMINA EN PDFS";
                    oCLS_ReportInfo.ReportType = CLS_ReportInfo.eReportType.Table;
                    oCLS_ReportInfo.SQLStatement = sqlStatement;
                    // Two mandatory DateTime prompts bound the range. The end date uses <= and the
                    // start date uses >=, so with these operators rows on either boundary day are
                    // kept.
                    List<CLS_ReportQuestionInfo> oListQuestions = new List<CLS_ReportQuestionInfo>();
                    CLS_ReportQuestionInfo oCLS_ReportQuestionInfo = new CLS_ReportQuestionInfo();
                    oCLS_ReportQuestionInfo.FilterName = "FECHA_FILTROMAX";
                    oCLS_ReportQuestionInfo.FilterPrompt = "FECHA FINAL";
                    oCLS_ReportQuestionInfo.FieldType = "DateTime";
                    oCLS_ReportQuestionInfo.CompareOperator = "<=";
                    oCLS_ReportQuestionInfo.Obligatorio = true;
                    oListQuestions.Add(oCLS_ReportQuestionInfo);

                    // The same variable is reused for the second prompt, so the new instance is
                    // required. Setting fields on the old reference would overwrite the end-date
                    // prompt that is already in the list.
                    oCLS_ReportQuestionInfo = new CLS_ReportQuestionInfo();
                    oCLS_ReportQuestionInfo.FilterName = "FECHA_FILTROMIN";
                    oCLS_ReportQuestionInfo.FilterPrompt = "FECHA INICIAL";
                    oCLS_ReportQuestionInfo.FieldType = "DateTime";
                    oCLS_ReportQuestionInfo.CompareOperator = ">=";
                    oCLS_ReportQuestionInfo.Obligatorio = true;
                    oListQuestions.Add(oCLS_ReportQuestionInfo);

                    int nReportId;
                    // Save runs only when ActualizarPorChk is true on the freshly built object.
                    // Nothing here sets that flag, so its value comes from CLS_ReportInfo itself.
                    // When it is false, nothing is persisted and the unsaved object's Id is
                    // returned.
                    if (oCLS_ReportInfo.ActualizarPorChk)
                        nReportId = oCLS_ReportBAL.Save(oCLS_ReportInfo, oListQuestions);
                    else
                        nReportId = oCLS_ReportInfo.Id;
                    return nReportId;
                }
                else
                    return 0;
            }
            catch (Exception ex)
            {
                // Only ex.Message is carried into the new exception. The original is not attached
                // as an inner exception, so its type and stack trace do not reach callers.
                throw new Exception(String.Format("{0} Reportes de comprobantes. GetOrCreateReportReporteRecibosNomina.", ex.Message));
            }
        }

        /// <summary>
        /// Same flow as the receipts report above, but with the scr_RecibosdeNominaDetallado
        /// template and its own name and description. The two date prompts are identical.
        /// </summary>
        public int GetOrCreateReportReporteRecibosdeNominaDetallado()
        {
            try
            {
                CLS_MAESTRA oCLS_MAESTRA = new CLS_MAESTRA();
                string gMaestraTableName = oCLS_MAESTRA.GetHeaderTableName(this.gMaestraDAL.BookName);
                string gComprobanteSATTableName = oCLS_MAESTRA.GetHeaderTableName(new CLS_gComprobanteSAT_DAL().BookName.ToString());
                string ReciboSATTableName = oCLS_MAESTRA.GetHeaderTableName(new CLS_ReciboSAT_DAL().BookName);

                // Uses the same three placeholders as the receipts template, with the same
                // longest-first order for the @ tokens.
                string sqlStatement = Properties.Resources.scr_RecibosdeNominaDetallado.Replace(CoreFoundation.Common.gMaestro.gMaestroTableName, gMaestraTableName)
                                                                               .Replace("@@@@@@@@", gComprobanteSATTableName)
                                                                               .Replace("@@@@@@@", ReciboSATTableName);

                CLS_ReportBAL oCLS_ReportBAL = new CLS_ReportBAL();
                // The catalog key for this report is its own name, separate from the plain
                // receipts report, so both can exist side by side.
                CLS_ReportInfo oCLS_ReportInfo = oCLS_ReportBAL.GetReport("RECIBOS DE NÓMINA DETALLADO");
                if (oCLS_ReportInfo == null || oCLS_ReportInfo.Id <= 0)
                {
                    oCLS_ReportInfo = new CLS_ReportInfo();
                    oCLS_ReportInfo.Name = "RECIBOS DE NÓMINA DETALLADO";
                    oCLS_ReportInfo.Description = "RECIBOS DE NÓMINA CON INFORMACIÓN DETALLADA";
                    oCLS_ReportInfo.ReportType = CLS_ReportInfo.eReportType.Table;
                    oCLS_ReportInfo.SQLStatement = sqlStatement;

                    List<CLS_ReportQuestionInfo> oListQuestions = new List<CLS_ReportQuestionInfo>();
                    // End-date prompt, compared with <= and required before the report can run.
                    CLS_ReportQuestionInfo oCLS_ReportQuestionInfo = new CLS_ReportQuestionInfo();
                    oCLS_ReportQuestionInfo.FilterName = "FECHA_FILTROMAX";
                    oCLS_ReportQuestionInfo.FilterPrompt = "FECHA FINAL";
                    oCLS_ReportQuestionInfo.FieldType = "DateTime";
                    oCLS_ReportQuestionInfo.CompareOperator = "<=";
                    oCLS_ReportQuestionInfo.Obligatorio = true;
                    oListQuestions.Add(oCLS_ReportQuestionInfo);

                    oCLS_ReportQuestionInfo = new CLS_ReportQuestionInfo();
                    oCLS_ReportQuestionInfo.FilterName = "FECHA_FILTROMIN";
                    oCLS_ReportQuestionInfo.FilterPrompt = "FECHA INICIAL";
                    oCLS_ReportQuestionInfo.FieldType = "DateTime";
                    oCLS_ReportQuestionInfo.CompareOperator = ">=";
                    oCLS_ReportQuestionInfo.Obligatorio = true;
                    oListQuestions.Add(oCLS_ReportQuestionInfo);

                    int nReportId;
                    // As in the other methods, the return value depends on ActualizarPorChk of the
                    // newly built object rather than on whether the report existed.
                    if (oCLS_ReportInfo.ActualizarPorChk)
                        nReportId = oCLS_ReportBAL.Save(oCLS_ReportInfo, oListQuestions);
                    else
                        nReportId = oCLS_ReportInfo.Id;
                    return nReportId;
                }
                else
                    return 0;
            }
            catch (Exception ex)
            {
                // The message suffix names this method, which is the only clue to which report
                // failed once the original exception is dropped.
                throw new Exception(String.Format("{0} Reportes de comprobantes. GetOrCreateReportReporteRecibosdeNominaDetallado.", ex.Message));
            }
        }

        /// <summary>
        /// Third receipts variant, built from scr_ReporteNomina3 with the same date prompts. The
        /// description mentions ordering by FOLIO, but nothing in this method sets an order, so any
        /// ordering has to live in the template.
        /// </summary>
        public int GetOrCreateReportReporteNomina3()
        {
            try
            {
                CLS_MAESTRA oCLS_MAESTRA = new CLS_MAESTRA();
                string gMaestraTableName = oCLS_MAESTRA.GetHeaderTableName(this.gMaestraDAL.BookName);
                string gComprobanteSATTableName = oCLS_MAESTRA.GetHeaderTableName(new CLS_gComprobanteSAT_DAL().BookName.ToString());
                string ReciboSATTableName = oCLS_MAESTRA.GetHeaderTableName(new CLS_ReciboSAT_DAL().BookName);

                // Same substitution chain; the longer @ token must stay ahead of the shorter one.
                string sqlStatement = Properties.Resources.scr_ReporteNomina3.Replace(CoreFoundation.Common.gMaestro.gMaestroTableName, gMaestraTableName)
                                                                               .Replace("@@@@@@@@", gComprobanteSATTableName)
                                                                               .Replace("@@@@@@@", ReciboSATTableName);

                var oCLS_ReportBAL = new CLS_ReportBAL();
                // The name includes the trailing 3, and that exact string is what later lookups
                // must use.
                var oCLS_ReportInfo = oCLS_ReportBAL.GetReport("RECIBOS DE NÓMINA 3");
                if (oCLS_ReportInfo == null || oCLS_ReportInfo.Id <= 0)
                {
                    oCLS_ReportInfo = new CLS_ReportInfo();
                    oCLS_ReportInfo.Name = "RECIBOS DE NÓMINA 3";
                    oCLS_ReportInfo.Description = "RECIBOS DE NÓMINA 3 EN PDFS. Orden:FOLIO";
                    oCLS_ReportInfo.ReportType = CLS_ReportInfo.eReportType.Table;
                    oCLS_ReportInfo.SQLStatement = sqlStatement;

                    List<CLS_ReportQuestionInfo> oListQuestions = new List<CLS_ReportQuestionInfo>();
                    CLS_ReportQuestionInfo oCLS_ReportQuestionInfo = new CLS_ReportQuestionInfo();
                    oCLS_ReportQuestionInfo.FilterName = "FECHA_FILTROMAX";
                    oCLS_ReportQuestionInfo.FilterPrompt = "FECHA FINAL";
                    oCLS_ReportQuestionInfo.FieldType = "DateTime";
                    oCLS_ReportQuestionInfo.CompareOperator = "<=";
                    oCLS_ReportQuestionInfo.Obligatorio = true;
                    oListQuestions.Add(oCLS_ReportQuestionInfo);

                    oCLS_ReportQuestionInfo = new CLS_ReportQuestionInfo();
                    oCLS_ReportQuestionInfo.FilterName = "FECHA_FILTROMIN";
                    oCLS_ReportQuestionInfo.FilterPrompt = "FECHA INICIAL";
                    oCLS_ReportQuestionInfo.FieldType = "DateTime";
                    oCLS_ReportQuestionInfo.CompareOperator = ">=";
                    oCLS_ReportQuestionInfo.Obligatorio = true;
                    oListQuestions.Add(oCLS_ReportQuestionInfo);

                    int nReportId;
                    // Save receives both the definition and the two prompts in one call.
                    if (oCLS_ReportInfo.ActualizarPorChk)
                        nReportId = oCLS_ReportBAL.Save(oCLS_ReportInfo, oListQuestions);
                    else
                        nReportId = oCLS_ReportInfo.Id;
                    return nReportId;
                }
                else
                    return 0;
            }
            catch (Exception ex)
            {
                // Wrapped with this method's name so callers can tell which report setup failed.
                throw new Exception(String.Format("{0} Reportes de comprobantes. GetOrCreateReportReporteNomina3", ex.Message));
            }
        }
        #endregion
        /// <summary>
        /// Duplicate-folio report. Unlike the receipt reports, it defines no prompts, so it runs
        /// over whatever the scr_RecibosDuplicados template selects without user filters.
        /// </summary>
        public int GetOrCreateReportReporteRecibosDuplicados()
        {
            try
            {
                var oCLS_MAESTRA = new CLS_MAESTRA();
                var gMaestraTableName = oCLS_MAESTRA.GetHeaderTableName(this.gMaestraDAL.BookName);
                var gComprobanteSATTableName = oCLS_MAESTRA.GetHeaderTableName(new CLS_gComprobanteSAT_DAL().BookName.ToString());
                var ReciboSATTableName = oCLS_MAESTRA.GetHeaderTableName(new CLS_ReciboSAT_DAL().BookName);

                // The template still receives all three table substitutions, in the same order as
                // the receipt reports.
                var sqlStatement = Properties.Resources.scr_RecibosDuplicados.Replace(CoreFoundation.Common.gMaestro.gMaestroTableName, gMaestraTableName)
                                                                               .Replace("@@@@@@@@", gComprobanteSATTableName)
                                                                               .Replace("@@@@@@@", ReciboSATTableName);

                var oCLS_ReportBAL = new CLS_ReportBAL();
                // The name and the description are the same string here.
                var oCLS_ReportInfo = oCLS_ReportBAL.GetReport("FOLIOS DE RECIBOS DUPLICADOS");
                if (oCLS_ReportInfo == null || oCLS_ReportInfo.Id <= 0)
                {
                    oCLS_ReportInfo = new CLS_ReportInfo();
                    oCLS_ReportInfo.Name = "FOLIOS DE RECIBOS DUPLICADOS";
                    oCLS_ReportInfo.Description = "FOLIOS DE RECIBOS DUPLICADOS";
                    oCLS_ReportInfo.ReportType = CLS_ReportInfo.eReportType.Table;
                    oCLS_ReportInfo.SQLStatement = sqlStatement;

                    // An empty list, rather than null, is what Save gets for a report without
                    // prompts.
                    var oListQuestions = new List<CLS_ReportQuestionInfo>();

                    int nReportId;
                    // Whether the prompt-less definition is stored depends on ActualizarPorChk, as
                    // in the other methods.
                    if (oCLS_ReportInfo.ActualizarPorChk)
                        nReportId = oCLS_ReportBAL.Save(oCLS_ReportInfo, oListQuestions);
                    else
                        nReportId = oCLS_ReportInfo.Id;
                    return nReportId;
                }
                else
                    return 0;
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("{0} Reportes de comprobantes. GetOrCreateReportReporteRecibosDuplicados", ex.Message));
            }
        }

        /// <summary>
        /// Employees with imported payrolls. The filters here are two institution prompts instead
        /// of a date range, and each is tied to a help catalog.
        /// </summary>
        public int GetOrCreateReportReporteNominasImportadas()
        {
            try
            {
                CLS_MAESTRA oCLS_MAESTRA = new CLS_MAESTRA();
                string gMaestraTableName = oCLS_MAESTRA.GetHeaderTableName(this.gMaestraDAL.BookName);
                string gComprobanteSATTableName = oCLS_MAESTRA.GetHeaderTableName(new CLS_gComprobanteSAT_DAL().BookName.ToString());
                string ReciboSATTableName = oCLS_MAESTRA.GetHeaderTableName(new CLS_ReciboSAT_DAL().BookName);

                // Same three placeholders, replaced longest-first.
                string sqlStatement = Properties.Resources.scr_NominasImportadas.Replace(CoreFoundation.Common.gMaestro.gMaestroTableName, gMaestraTableName)
                                                                               .Replace("@@@@@@@@", gComprobanteSATTableName)
                                                                               .Replace("@@@@@@@", ReciboSATTableName);

                CLS_ReportBAL oCLS_ReportBAL = new CLS_ReportBAL();
                // The abbreviated name "N. IMPORTADAS" is the lookup key and has to match the Name
                // assigned below exactly.
                CLS_ReportInfo oCLS_ReportInfo = oCLS_ReportBAL.GetReport("EMPLEADOS CON N. IMPORTADAS");
                if (oCLS_ReportInfo == null || oCLS_ReportInfo.Id <= 0)
                {
                    oCLS_ReportInfo = new CLS_ReportInfo();
                    oCLS_ReportInfo.Name = "EMPLEADOS CON N. IMPORTADAS";
                    oCLS_ReportInfo.Description = "EMPLEADOS QUE TIENEN NÓMINAS IMPORTADAS (TIMBRADAS)";
                    oCLS_ReportInfo.ReportType = CLS_ReportInfo.eReportType.Table;
                    oCLS_ReportInfo.SQLStatement = sqlStatement;

                    List<CLS_ReportQuestionInfo> oListQuestions = new List<CLS_ReportQuestionInfo>();
                    CLS_ReportQuestionInfo oCLS_ReportQuestionInfo = new CLS_ReportQuestionInfo();
                    // A single CLS_HELP instance serves both help-id lookups below.
                    CLS_HELP oCLS_HELP = new CLS_HELP();
                    oCLS_ReportQuestionInfo.FilterName = "CLV_BANCO1";
                    oCLS_ReportQuestionInfo.FilterPrompt = "INSTITUCIÓN 1";
                    // The "Golden" field type is paired with a HelpId, so this prompt draws its
                    // values from the help catalog that GetHelpId finds under the name "BANCOS".
                    oCLS_ReportQuestionInfo.FieldType = "Golden";
                    oCLS_ReportQuestionInfo.CompareOperator = "=";
                    oCLS_ReportQuestionInfo.Obligatorio = true;
                    // GetHelpId runs only on the creation path, so the catalog is consulted just
                    // when the report is being built.
                    oCLS_ReportQuestionInfo.HelpId = oCLS_HELP.GetHelpId("BANCOS");
                    oListQuestions.Add(oCLS_ReportQuestionInfo);

                    // Fresh instance for the second prompt; reusing the previous reference would
                    // overwrite the first institution prompt already in the list.
                    oCLS_ReportQuestionInfo = new CLS_ReportQuestionInfo();
                    oCLS_ReportQuestionInfo.FilterName = "CLV_BANCO2";
                    oCLS_ReportQuestionInfo.FilterPrompt = "INSTITUCIÓN 2";
                    oCLS_ReportQuestionInfo.FieldType = "Golden";
                    oCLS_ReportQuestionInfo.CompareOperator = "=";
                    oCLS_ReportQuestionInfo.Obligatorio = true;
                    // The second institution prompt uses a different catalog, "MC_BANCOS_DESTINO",
                    // from the first.
                    oCLS_ReportQuestionInfo.HelpId = oCLS_HELP.GetHelpId("MC_BANCOS_DESTINO");
                    oListQuestions.Add(oCLS_ReportQuestionInfo);

                    int nReportId;
                    // The return value follows the same rules as the other report methods.
                    if (oCLS_ReportInfo.ActualizarPorChk)
                        nReportId = oCLS_ReportBAL.Save(oCLS_ReportInfo, oListQuestions);
                    else
                        nReportId = oCLS_ReportInfo.Id;

                    return nReportId;
                }
                else
                    return 0;
            }
            catch (Exception ex)
            {
                // Error message carries this method's name after the original message.
                throw new Exception(String.Format("{0} Reportes de comprobantes. GetOrCreateReportReporteNominasImportadas", ex.Message));
            }
        }

        /// <summary>
        /// SAT-validated counterpart of the imported-payroll report. It uses the
        /// scr_NominasImportadasSAT template with the same two institution prompts and the same
        /// help catalogs.
        /// </summary>
        public int GetOrCreateReportReporteNominasImportadasSAT()
        {
            try
            {
                CLS_MAESTRA oCLS_MAESTRA = new CLS_MAESTRA();
                string gMaestraTableName = oCLS_MAESTRA.GetHeaderTableName(this.gMaestraDAL.BookName);
                string gComprobanteSATTableName = oCLS_MAESTRA.GetHeaderTableName(new CLS_gComprobanteSAT_DAL().BookName.ToString());
                string ReciboSATTableName = oCLS_MAESTRA.GetHeaderTableName(new CLS_ReciboSAT_DAL().BookName);

                // Same substitution chain and the same ordering constraint on the @ tokens.
                string sqlStatement = Properties.Resources.scr_NominasImportadasSAT.Replace(CoreFoundation.Common.gMaestro.gMaestroTableName, gMaestraTableName)
                                                                               .Replace("@@@@@@@@", gComprobanteSATTableName)
                                                                               .Replace("@@@@@@@", ReciboSATTableName);

                CLS_ReportBAL oCLS_ReportBAL = new CLS_ReportBAL();
                // Its own catalog entry, distinct from the non-SAT report by the trailing "SAT" in
                // the name.
                CLS_ReportInfo oCLS_ReportInfo = oCLS_ReportBAL.GetReport("EMPLEADOS CON N. IMPORTADAS SAT");
                if (oCLS_ReportInfo == null || oCLS_ReportInfo.Id <= 0)
                {
                    oCLS_ReportInfo = new CLS_ReportInfo();
                    oCLS_ReportInfo.Name = "EMPLEADOS CON N. IMPORTADAS SAT";
                    oCLS_ReportInfo.Description = "EMPLEADOS QUE TIENEN NÓMINAS IMPORTADAS Y VALIDADAS POR SAT";
                    oCLS_ReportInfo.ReportType = CLS_ReportInfo.eReportType.Table;
                    oCLS_ReportInfo.SQLStatement = sqlStatement;

                    List<CLS_ReportQuestionInfo> oListQuestions = new List<CLS_ReportQuestionInfo>();
                    CLS_ReportQuestionInfo oCLS_ReportQuestionInfo = new CLS_ReportQuestionInfo();
                    // One CLS_HELP serves both lookups, as in the non-SAT variant.
                    CLS_HELP oCLS_HELP = new CLS_HELP();
                    oCLS_ReportQuestionInfo.FilterName = "CLV_BANCO1";
                    oCLS_ReportQuestionInfo.FilterPrompt = "INSTITUCIÓN 1";
                    oCLS_ReportQuestionInfo.FieldType = "Golden";
                    oCLS_ReportQuestionInfo.CompareOperator = "=";
                    oCLS_ReportQuestionInfo.Obligatorio = true;
                    // First institution prompt, bound to the "BANCOS" help catalog.
                    oCLS_ReportQuestionInfo.HelpId = oCLS_HELP.GetHelpId("BANCOS");
                    oListQuestions.Add(oCLS_ReportQuestionInfo);

                    oCLS_ReportQuestionInfo = new CLS_ReportQuestionInfo();
                    oCLS_ReportQuestionInfo.FilterName = "CLV_BANCO2";
                    oCLS_ReportQuestionInfo.FilterPrompt = "INSTITUCIÓN 2";
                    oCLS_ReportQuestionInfo.FieldType = "Golden";
                    oCLS_ReportQuestionInfo.CompareOperator = "=";
                    oCLS_ReportQuestionInfo.Obligatorio = true;
                    // Second institution prompt, bound to "MC_BANCOS_DESTINO".
                    oCLS_ReportQuestionInfo.HelpId = oCLS_HELP.GetHelpId("MC_BANCOS_DESTINO");
                    oListQuestions.Add(oCLS_ReportQuestionInfo);

                    int nReportId;
                    // Persisted only when ActualizarPorChk is true on the new object.
                    if (oCLS_ReportInfo.ActualizarPorChk)
                        nReportId = oCLS_ReportBAL.Save(oCLS_ReportInfo, oListQuestions);
                    else
                        nReportId = oCLS_ReportInfo.Id;

                    return nReportId;
                }
                else
                    return 0;
            }
            catch (Exception ex)
            {
                // Wrapped with this method's name appended to the original message.
                throw new Exception(String.Format("{0} Reportes de comprobantes. GetOrCreateReportReporteNominasImportadasSAT", ex.Message));
            }
        }

        /// <summary>
        /// Detailed payments-by-concept report. Unlike the others, it uses its template as-is with
        /// no table substitution, so any table names come straight from the
        /// scr_ReportePagosDetallado resource.
        /// </summary>
        public int GetOrCreateReportReportePagosDetallado()
        {
            try
            {
                // No CLS_MAESTRA lookup happens here, so a change to the book header table names
                // would not reach this report's SQL.
                var oqScrRecibosdepagos = Properties.Resources.scr_ReportePagosDetallado;

                var oCLS_ReportBAL= new CLS_ReportBAL();
                // The lookup key includes the lowercase x and the parentheses exactly as written.
                var oCLS_ReportInfo = oCLS_ReportBAL.GetReport("REPORTE PAGOS x CONCEPTO (DETALLADO)");
                if (oCLS_ReportInfo == null || oCLS_ReportInfo.Id <= 0)
                {
                    oCLS_ReportInfo = new CLS_ReportInfo();
                    oCLS_ReportInfo.Name = "REPORTE PAGOS x CONCEPTO (DETALLADO)";
                    oCLS_ReportInfo.Description = "REPORTE DE PAGOS x CONCEPTO (DETALLADO)";
                    oCLS_ReportInfo.ReportType = CLS_ReportInfo.eReportType.Table;
                    oCLS_ReportInfo.SQLStatement = oqScrRecibosdepagos;

                    var oListQuestions = new List<CLS_ReportQuestionInfo>();
                    var oCLS_ReportQuestionInfo = new CLS_ReportQuestionInfo();
                    // Shared help lookup for the two institution prompts.
                    var oCLS_HELP= new CLS_HELP();
                    oCLS_ReportQuestionInfo.FilterName = "CLV_BANCO1";
                    oCLS_ReportQuestionInfo.FilterPrompt = "INSTITUCIÓN 1";
                    oCLS_ReportQuestionInfo.FieldType = "Golden";
                    oCLS_ReportQuestionInfo.CompareOperator = "=";
                    oCLS_ReportQuestionInfo.Obligatorio = true;
                    // Same "BANCOS" catalog as the imported-payroll reports.
                    oCLS_ReportQuestionInfo.HelpId = oCLS_HELP.GetHelpId("BANCOS");
                    oListQuestions.Add(oCLS_ReportQuestionInfo);

                    oCLS_ReportQuestionInfo = new CLS_ReportQuestionInfo();
                    oCLS_ReportQuestionInfo.FilterName = "CLV_BANCO2";
                    oCLS_ReportQuestionInfo.FilterPrompt = "INSTITUCIÓN 2";
                    oCLS_ReportQuestionInfo.FieldType = "Golden";
                    oCLS_ReportQuestionInfo.CompareOperator = "=";
                    oCLS_ReportQuestionInfo.Obligatorio = true;
                    // Second institution prompt, bound to "MC_BANCOS_DESTINO".
                    oCLS_ReportQuestionInfo.HelpId = oCLS_HELP.GetHelpId("MC_BANCOS_DESTINO");
                    oListQuestions.Add(oCLS_ReportQuestionInfo);

                    oCLS_ReportQuestionInfo = new CLS_ReportQuestionInfo();
                    // Third mandatory prompt, of the Option type, which lets the user pick an
                    // ordering.
                    oCLS_ReportQuestionInfo.FilterName = "ORDEN";
                    oCLS_ReportQuestionInfo.FilterPrompt = "ORDEN POR";
                    oCLS_ReportQuestionInfo.FieldType = "Option";
                    oCLS_ReportQuestionInfo.CompareOperator = "=";
                    oCLS_ReportQuestionInfo.Obligatorio = true;
                    // The help id for the ordering choices comes from EnsureTabEstId on this
                    // instance. It is called only when the report is being created, and its result
                    // is stored on the prompt.
                    oCLS_ReportQuestionInfo.HelpId = this.EnsureTabEstId();
                    oListQuestions.Add(oCLS_ReportQuestionInfo);

                    int nReportId;
                    // All three prompts go to Save together with the definition.
                    if (oCLS_ReportInfo.ActualizarPorChk)
                        nReportId = oCLS_ReportBAL.Save(oCLS_ReportInfo, oListQuestions);
                    else
                        nReportId = oCLS_ReportInfo.Id;
                    return nReportId;
                }
                else
                    return 0;
            }
            catch (Exception ex)
            {
                // Message ends with this method's name after the original text.
                throw new Exception(String.Format("{0} Reportes de comprobantes. GetOrCreateReportReportePagosDetallado", ex.Message));
            }
        }

        #region MetodosExtendidosDedeGuardata
        /// <summary>
        /// Pass-through to CLS_gMaestraSAT_DAL, using a new DAL instance on each call. Its only
        /// addition is the error wrapping below.
        /// </summary>
        public void VerifyStoredProcedureComprobantesSAT()
        {
            try
            {
                CLS_gMaestraSAT_DAL oCLS_gMaestraSAT_DAL = new CLS_gMaestraSAT_DAL();
                // Any check or creation of the stored procedure happens inside the DAL call;
                // nothing here reads a result.
                oCLS_gMaestraSAT_DAL.VerifyStoredProcedureComprobantesSAT();
            }
            catch (Exception ex)
            {
                // No space or period is inserted before the suffix, so the text reads as the
                // original message immediately followed by
                // ".VerifyStoredProcedureComprobantesSAT".
                throw new Exception(String.Format("{0}.VerifyStoredProcedureComprobantesSAT", ex.Message));
            }
        }
        #endregion
    }
}
