/*
 * Installs database procedures and registers SQL-based report definitions for the audit module.
 * The Verify methods load a script from embedded resources, fill its table-name placeholders with
 * names looked up through CLS_MAESTRA, ask VerifyObject whether the target object already exists
 * to choose the script's final text, and run it on ConnectionString. Most GetOrCreate methods
 * follow one path: GetReportInfo loads or creates a report by name and overwrites its SQL, a new
 * list of filter questions is built, and SaveReport persists both only when the report's
 * ActualizarPorChk flag is set. Some of them then attach a layout file through SaveReportFile
 * under the same flag. CreateProductsCube links a cube to the products report, and
 * GetOrCreateProductsHelp supplies the lookup help for the product filter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.PROCNASA.DataAccess;
using CLS_MAESTRA = LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    /// <summary>
    /// Keeps no state except the connection string, so callers can create an instance per use. Each
    /// report method creates its own CLS_ReportBAL, CLS_MAESTRA or CLS_FileAttach, so calls do not
    /// share objects between them.
    /// </summary>
    public class CLS_Reports_BAL
    {
        /// <summary>
        /// Used only by VerifyObject and by the SqlHelper calls in the Verify methods; the report,
        /// file, help and cube objects created here are not passed this value.
        /// </summary>
        private string connectionString;

        /// <summary>
        /// Public names that callers can use for the truncate procedure and two of the reports. The
        /// methods in this class read their names from StringResources instead.
        /// </summary>
        public const string TruncateTableSpName = "usp_TruncateTable";
        public const string UpdatePaymentIdReportName = "AuditaNet_ActualizarIdPago";
        public const string ResumenMensualCanceladosReportName = "AuditaNET_ResumenMensualCancelados";

        /// <summary>
        /// Starts from the global system connection string, so a caller that needs another database
        /// must set ConnectionString after construction and before calling any Verify method.
        /// </summary>
        public CLS_Reports_BAL()
        {
            ConnectionString = LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString;
        }

        /// <summary>
        /// Read again on every query, so changing it between calls redirects later VerifyObject
        /// checks and script runs but not report saving, which goes through its own business
        /// objects.
        /// </summary>
        public string ConnectionString
        {
            get { return connectionString; }
            set { connectionString = value; }
        }

        /// <summary>
        /// Returns whether the named database object exists. The Verify methods use the answer to
        /// choose the form of their script before running it.
        /// </summary>
        private bool VerifyObject(string objectName)
        {
            try
            {
                // A null name becomes empty, and each single quote is doubled so the name can sit
                // inside a SQL string literal. For example, a name with one quote, ab'c, becomes
                // ab''c before it is added to the query.
                string safeName = (objectName ?? string.Empty).Replace("'", "''");
                StringBuilder query = new StringBuilder();
                // The escaped name is the only value placed into the query text; every other part
                // comes from fixed resource strings joined line by line.
                query.AppendLine(StringResources.a(87590906) + safeName + StringResources.a(87589939));
                query.AppendLine(StringResources.a(87589920));
                query.AppendLine(StringResources.a(87589905));
                query.AppendLine(StringResources.a(87589915));
                query.AppendLine(StringResources.a(87589898));
                query.AppendLine(StringResources.a(87589905));
                // The scalar result is turned into a bool with Convert.ToBoolean. A null scalar
                // gives false, and a numeric result is true for any nonzero value.
                return Convert.ToBoolean(SqlHelper.ExecuteScalar(query.ToString(), ConnectionString));
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception carrying only the original message.
                // Callers therefore cannot catch a more specific exception type from this method.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Loads or creates the report definition. A report that is missing, or that comes back
        /// with an Id of zero or less, is replaced by a new CLS_ReportInfo. In both cases the name,
        /// description, type and SQL are overwritten from the arguments.
        /// </summary>
        private CLS_ReportInfo GetReportInfo(CLS_ReportBAL reportBal, string name, string description, string sqlStatement)
        {
            // Reports are matched by name only, so two builders that pass the same name would
            // overwrite each other's definition.
            CLS_ReportInfo report = reportBal.GetReport(name);
            if (report == null || report.Id <= 0)
                report = new CLS_ReportInfo();
            // These four fields are overwritten even on a stored report, so the SQL in the
            // database follows the resource text on every call. Other stored properties, such as
            // the Id and ActualizarPorChk, are kept as loaded.
            report.Name = name;
            report.Description = description;
            report.ReportType = CLS_ReportInfo.eReportType.SQL;
            report.SQLStatement = sqlStatement;
            return report;
        }

        /// <summary>
        /// Returns the Id callers should use for the report. It writes to the database only when
        /// ActualizarPorChk is set, and a positive stored Id takes precedence over the value Save
        /// returns.
        /// </summary>
        private int SaveReport(CLS_ReportBAL reportBal, CLS_ReportInfo report, List<CLS_ReportQuestionInfo> questions)
        {
            int reportId = 0;
            // Worked cases: a new report with the flag set returns whatever Save gives, for
            // example 7. A stored report with Id 42 returns 42 whether or not it was saved. A new
            // report with the flag clear returns 0 and nothing is stored.
            if (report.ActualizarPorChk)
                reportId = reportBal.Save(report, questions);
            // When Save runs on a stored report, this check replaces its return value with the
            // known Id, so the answer does not depend on what Save returns for an update.
            if (report.Id > 0)
                reportId = report.Id;
            return reportId;
        }

        /// <summary>
        /// Stores or replaces the layout file tied to a report. The lookup key is the fixed program
        /// code plus the report Id, so each report keeps at most the one attachment this method
        /// finds and rewrites.
        /// </summary>
        private void SaveReportFile(int reportId, string fileName, byte[] fileData)
        {
            CLS_FileAttach fileAttach = new CLS_FileAttach();
            // The third argument is passed as false to the lookup; when nothing usable comes back
            // (null or Id of zero or less), a new attachment is created with the same key values.
            CLS_FileAttachInfo file = fileAttach.GetFileAttach(StringResources.a(87590819), reportId, false);
            if (file == null || file.Id <= 0)
                file = new CLS_FileAttachInfo() { ProgramSec = StringResources.a(87590819), IdSec = reportId };
            // The key fields are set again even on a loaded attachment, so the saved row always
            // matches the program code and report Id passed in.
            file.ProgramSec = StringResources.a(87590819);
            file.IdSec = reportId;
            // The date is set to the local time of each save, so rewriting an unchanged template
            // still updates it.
            file.AttachDate = DateTime.Now;
            file.FileName = fileName;
            file.FileData = fileData;
            fileAttach.Save(file);
        }

        /// <summary>
        /// Installs the ten procedures the audit reports rely on, one after another in a fixed
        /// order. A failure in any script throws out of the method, and the scripts after it do not
        /// run in that call.
        /// </summary>
        public void VerifyDefaultProcedures()
        {
            // All seven table names are resolved before any script runs, so a failing lookup stops
            // the method before anything has been executed.
            CLS_MAESTRA maestra = new CLS_MAESTRA();
            string firstTableName = maestra.GetHeaderTableName(StringResources.a(87614563));
            string secondTableName = maestra.GetHeaderTableName(StringResources.a(87614466));
            string thirdTableName = maestra.GetHeaderTableName(StringResources.a(87595847));
            string fourthTableName = maestra.GetHeaderTableName(StringResources.a(87595923));
            string fifthTableName = maestra.GetHeaderTableName(StringResources.a(87595916));
            string sixthTableName = maestra.GetHeaderTableName(StringResources.a(87596006));
            string seventhTableName = maestra.GetHeaderTableName(StringResources.a(87617814));

            // This script needs no table names. Only the existence check changes its text.
            string script = Properties.Resources.SP_get_Company_Info;
            // Every Verify method swaps the same pair of tokens when the object already exists.
            // The same resource script is therefore run in one form on a first install and in
            // another form afterwards.
            if (VerifyObject(StringResources.a(87595971)))
                script = script.Replace(StringResources.a(87595054), StringResources.a(87595015));
            // Each script is run as one batch on ConnectionString right after it is prepared, so
            // procedures earlier in the list already exist when later ones are created.
            SqlHelper.ExecuteNonQuery(script, ConnectionString);

            script = Properties.Resources.SP_AUD_GETIMPUESTOSXCOMPROBANTE;
            if (VerifyObject(StringResources.a(87595133)))
                script = script.Replace(StringResources.a(87595054), StringResources.a(87595015));
            SqlHelper.ExecuteNonQuery(script, ConnectionString);

            script = Properties.Resources.RPT_USP_GetReciboNomina;
            if (VerifyObject(StringResources.a(87595099)))
                script = script.Replace(StringResources.a(87595054), StringResources.a(87595015));
            SqlHelper.ExecuteNonQuery(script, ConnectionString);

            script = Properties.Resources.RPT_USP_GetPercepcionesAuditaNET;
            if (VerifyObject(StringResources.a(87595194)))
                script = script.Replace(StringResources.a(87595054), StringResources.a(87595015));
            SqlHelper.ExecuteNonQuery(script, ConnectionString);

            script = Properties.Resources.RPT_USP_GetDeduccionesAuditaNET;
            if (VerifyObject(StringResources.a(87595139)))
                script = script.Replace(StringResources.a(87595054), StringResources.a(87595015));
            SqlHelper.ExecuteNonQuery(script, ConnectionString);

            // The placeholder is filled before the existence check. Replace returns a new string,
            // and the result of each step is passed on to the next.
            script = Properties.Resources.SP_GetQRCode.Replace(StringResources.a(87595241), fourthTableName);
            if (VerifyObject(StringResources.a(87595230)))
                script = script.Replace(StringResources.a(87595054), StringResources.a(87595015));
            SqlHelper.ExecuteNonQuery(script, ConnectionString);

            // Three placeholders are filled in sequence. Because every Replace works on the output
            // of the previous one, a table name that contained a later placeholder's text would be
            // replaced again.
            script = Properties.Resources.usp_RPT_GET_PAGOSSAT.Replace(StringResources.a(87595318), firstTableName);
            script = script.Replace(StringResources.a(87595299), secondTableName);
            // The third placeholder here is the same resource string used as the lookup key for
            // thirdTableName, whereas the script on the next group uses a different placeholder
            // for that table.
            script = script.Replace(StringResources.a(87595847), thirdTableName);
            if (VerifyObject(StringResources.a(87595283)))
                script = script.Replace(StringResources.a(87595054), StringResources.a(87595015));
            SqlHelper.ExecuteNonQuery(script, ConnectionString);

            // Shares the first two placeholders and their table names with the previous script,
            // but marks the third table with its own placeholder.
            script = Properties.Resources.usp_RPT_GET_FACTURABYPAGOSSAT.Replace(StringResources.a(87595318), firstTableName);
            script = script.Replace(StringResources.a(87595299), secondTableName);
            script = script.Replace(StringResources.a(87595380), thirdTableName);
            if (VerifyObject(StringResources.a(87595366)))
                script = script.Replace(StringResources.a(87595054), StringResources.a(87595015));
            SqlHelper.ExecuteNonQuery(script, ConnectionString);

            // Uses the fifth and sixth names only; the earlier names are not applied to this
            // script.
            script = Properties.Resources.usp_RPT_GET_COMERCIOEXTERIORSAT.Replace(StringResources.a(87595330), fifthTableName);
            script = script.Replace(StringResources.a(87595443), sixthTableName);
            if (VerifyObject(StringResources.a(87595430)))
                script = script.Replace(StringResources.a(87595054), StringResources.a(87595015));
            SqlHelper.ExecuteNonQuery(script, ConnectionString);

            // Only the seventh looked-up name is applied here.
            script = Properties.Resources.usp_RPT_AuditanetRetenciones.Replace(StringResources.a(87595404), seventhTableName);
            if (VerifyObject(StringResources.a(87595507)))
                script = script.Replace(StringResources.a(87595054), StringResources.a(87595015));
            SqlHelper.ExecuteNonQuery(script, ConnectionString);

            // Needs no table names; only the existence check changes its text.
            script = Properties.Resources.SP_BulkInsertToTables;
            if (VerifyObject(StringResources.a(87595484)))
                script = script.Replace(StringResources.a(87595054), StringResources.a(87595015));
            SqlHelper.ExecuteNonQuery(script, ConnectionString);
        }

        /// <summary>
        /// Creates or refreshes a report whose SQL is a fixed resource string, with two required
        /// text filters, and attaches its layout only when the report is flagged for update.
        /// Returns the Id computed by SaveReport, or 0 for a new report that was not saved.
        /// </summary>
        public int getOrCreateReportVentasCliente8020()
        {
            string sql = StringResources.a(87596592);
            CLS_ReportBAL reportBal = new CLS_ReportBAL();
            CLS_ReportInfo report = GetReportInfo(reportBal, StringResources.a(87596608), StringResources.a(87596708), sql);

            List<CLS_ReportQuestionInfo> questions = new List<CLS_ReportQuestionInfo>();
            // The two filters share a field type but use different compare operators. This same
            // pair of questions is repeated in the other 80/20 builders.
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87596697), FilterPrompt = StringResources.a(87596789), FieldType = StringResources.a(87613424), CompareOperator = StringResources.a(87596771), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87596778), FilterPrompt = StringResources.a(87596740), FieldType = StringResources.a(87613424), CompareOperator = StringResources.a(87596854), Obligatorio = true });

            // The questions are built on every call but reach the database only inside SaveReport,
            // and only when ActualizarPorChk is set.
            int reportId = SaveReport(reportBal, report, questions);
            // Checks the same flag SaveReport used, so the layout is written only in calls that
            // also saved the definition. A report with the flag clear keeps whatever file it
            // already has.
            if (report.ActualizarPorChk)
                SaveReportFile(reportId, StringResources.a(87596857), Properties.Resources.Ventas_Cliente_80_20);
            return reportId;
        }

        /// <summary>
        /// Same steps as the client builder, with its own SQL key, report name and layout, and the
        /// same two filters.
        /// </summary>
        public int getOrCreateReportComprasProveedor8020()
        {
            string sql = StringResources.a(87596830);
            CLS_ReportBAL reportBal = new CLS_ReportBAL();
            CLS_ReportInfo report = GetReportInfo(reportBal, StringResources.a(87596971), StringResources.a(87596708), sql);

            List<CLS_ReportQuestionInfo> questions = new List<CLS_ReportQuestionInfo>();
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87596697), FilterPrompt = StringResources.a(87596789), FieldType = StringResources.a(87613424), CompareOperator = StringResources.a(87596771), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87596778), FilterPrompt = StringResources.a(87596740), FieldType = StringResources.a(87613424), CompareOperator = StringResources.a(87596854), Obligatorio = true });

            int reportId = SaveReport(reportBal, report, questions);
            if (report.ActualizarPorChk)
                SaveReportFile(reportId, StringResources.a(87596936), Properties.Resources.Compras_Proveedores_80_20);
            return reportId;
        }

        /// <summary>
        /// Has a single required filter and attaches its layout under the same flag as the other
        /// builders.
        /// </summary>
        public int getOrCreateReportVentasTotales()
        {
            string sql = StringResources.a(87597012);
            CLS_ReportBAL reportBal = new CLS_ReportBAL();
            CLS_ReportInfo report = GetReportInfo(reportBal, StringResources.a(87596054), StringResources.a(87596708), sql);

            List<CLS_ReportQuestionInfo> questions = new List<CLS_ReportQuestionInfo>();
            // This question, with the same field type and operator, opens most of the summary and
            // audit builders below.
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614821), FilterPrompt = StringResources.a(87614825), FieldType = StringResources.a(87616066), CompareOperator = StringResources.a(87613967), Obligatorio = true });

            int reportId = SaveReport(reportBal, report, questions);
            if (report.ActualizarPorChk)
                SaveReportFile(reportId, StringResources.a(87596045), Properties.Resources.Ventas_Totales03);
            return reportId;
        }

        /// <summary>
        /// Takes its SQL from the annual summary resource script and has three required filters. It
        /// attaches no layout file, so its result is just what SaveReport returns.
        /// </summary>
        public int GetOrCreateResumenAnual()
        {
            // The script is used as stored, with no table names substituted.
            string sql = Properties.Resources.scr_ResumenAnual;
            CLS_ReportBAL reportBal = new CLS_ReportBAL();
            CLS_ReportInfo report = GetReportInfo(reportBal, StringResources.a(87596132), StringResources.a(87596123), sql);

            List<CLS_ReportQuestionInfo> questions = new List<CLS_ReportQuestionInfo>();
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614821), FilterPrompt = StringResources.a(87614825), FieldType = StringResources.a(87616066), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614803), FilterPrompt = StringResources.a(87607243), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614785), FilterPrompt = StringResources.a(87614896), FieldType = StringResources.a(87617036), CompareOperator = StringResources.a(87613967), Obligatorio = true });

            // Returns 0 if the report is new and not flagged, since SaveReport then skips the
            // save.
            return SaveReport(reportBal, report, questions);
        }

        /// <summary>
        /// Like the annual summary, but its script has a table placeholder and a fourth required
        /// filter.
        /// </summary>
        public int GetOrCreateResumenAnualPagos()
        {
            CLS_MAESTRA maestra = new CLS_MAESTRA();
            string sql = Properties.Resources.scr_ResumenAnualPagos;
            string tableName = maestra.GetHeaderTableName(StringResources.a(87596186));
            // The placeholder is filled only when the lookup returns a non-empty name. With a
            // missing name, the placeholder text stays in the SQL rather than being removed.
            if (!string.IsNullOrEmpty(tableName))
                sql = sql.Replace(StringResources.a(87596273), tableName);

            CLS_ReportBAL reportBal = new CLS_ReportBAL();
            CLS_ReportInfo report = GetReportInfo(reportBal, StringResources.a(87596247), StringResources.a(87596337), sql);

            List<CLS_ReportQuestionInfo> questions = new List<CLS_ReportQuestionInfo>();
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614821), FilterPrompt = StringResources.a(87614825), FieldType = StringResources.a(87616066), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614803), FilterPrompt = StringResources.a(87607243), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614785), FilterPrompt = StringResources.a(87614896), FieldType = StringResources.a(87617036), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87596299), FilterPrompt = StringResources.a(87596410), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87613967), Obligatorio = true });

            return SaveReport(reportBal, report, questions);
        }

        /// <summary>
        /// Identical in shape to GetOrCreateResumenAnualPagos, with a different script, report name
        /// and description but the same table lookup and four filters.
        /// </summary>
        public int GetOrCreateResumenAnualPagos2()
        {
            CLS_MAESTRA maestra = new CLS_MAESTRA();
            string sql = Properties.Resources.scr_ResumenAnualPagos2;
            string tableName = maestra.GetHeaderTableName(StringResources.a(87596186));
            if (!string.IsNullOrEmpty(tableName))
                sql = sql.Replace(StringResources.a(87596273), tableName);

            CLS_ReportBAL reportBal = new CLS_ReportBAL();
            CLS_ReportInfo report = GetReportInfo(reportBal, StringResources.a(87596394), StringResources.a(87596471), sql);

            List<CLS_ReportQuestionInfo> questions = new List<CLS_ReportQuestionInfo>();
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614821), FilterPrompt = StringResources.a(87614825), FieldType = StringResources.a(87616066), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614803), FilterPrompt = StringResources.a(87607243), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614785), FilterPrompt = StringResources.a(87614896), FieldType = StringResources.a(87617036), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87596299), FilterPrompt = StringResources.a(87596410), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87613967), Obligatorio = true });

            return SaveReport(reportBal, report, questions);
        }

        /// <summary>
        /// Monthly summary with five required filters and no table substitution.
        /// </summary>
        public int GetOrCreateResumenMensual()
        {
            string sql = Properties.Resources.scr_AuditaNet_ResumenMensual;
            CLS_ReportBAL reportBal = new CLS_ReportBAL();
            CLS_ReportInfo report = GetReportInfo(reportBal, StringResources.a(87596427), StringResources.a(87596520), sql);

            List<CLS_ReportQuestionInfo> questions = new List<CLS_ReportQuestionInfo>();
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614821), FilterPrompt = StringResources.a(87614825), FieldType = StringResources.a(87616066), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87595576), FilterPrompt = StringResources.a(87595565), FieldType = StringResources.a(87616066), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87593493), FilterPrompt = StringResources.a(87593479), FieldType = StringResources.a(87616066), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614803), FilterPrompt = StringResources.a(87607243), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614785), FilterPrompt = StringResources.a(87614896), FieldType = StringResources.a(87617036), CompareOperator = StringResources.a(87613967), Obligatorio = true });

            return SaveReport(reportBal, report, questions);
        }

        /// <summary>
        /// Same filter set as the monthly summary minus one, and its SQL comes from a separate
        /// resource script.
        /// </summary>
        public int GetOrCreateResumenMensualCancelados()
        {
            string sql = Properties.Resources.scr_AuditaNET_ResumenMensualCancelados;
            CLS_ReportBAL reportBal = new CLS_ReportBAL();
            CLS_ReportInfo report = GetReportInfo(reportBal, StringResources.a(87593590), StringResources.a(87593561), sql);

            List<CLS_ReportQuestionInfo> questions = new List<CLS_ReportQuestionInfo>();
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614821), FilterPrompt = StringResources.a(87614825), FieldType = StringResources.a(87616066), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87595576), FilterPrompt = StringResources.a(87595565), FieldType = StringResources.a(87616066), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614803), FilterPrompt = StringResources.a(87607243), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614785), FilterPrompt = StringResources.a(87614896), FieldType = StringResources.a(87617036), CompareOperator = StringResources.a(87613967), Obligatorio = true });

            return SaveReport(reportBal, report, questions);
        }

        /// <summary>
        /// Audit report whose script is used as stored, with four required filters and no layout
        /// attachment.
        /// </summary>
        public int GetOrCreateReporteAuditoria()
        {
            string sql = Properties.Resources.scr_Auditar4;
            CLS_ReportBAL reportBal = new CLS_ReportBAL();
            CLS_ReportInfo report = GetReportInfo(reportBal, StringResources.a(87593615), StringResources.a(87593697), sql);

            List<CLS_ReportQuestionInfo> questions = new List<CLS_ReportQuestionInfo>();
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614821), FilterPrompt = StringResources.a(87614825), FieldType = StringResources.a(87616066), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87595576), FilterPrompt = StringResources.a(87595565), FieldType = StringResources.a(87616066), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87593791), FilterPrompt = StringResources.a(87593751), FieldType = StringResources.a(87616066), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614803), FilterPrompt = StringResources.a(87607243), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87613967), Obligatorio = true });

            return SaveReport(reportBal, report, questions);
        }

        /// <summary>
        /// Fills two table placeholders before the definition is loaded, so the stored SQL always
        /// holds the names found at the time of the call.
        /// </summary>
        public int GetOrCreateReporteAuditoria2()
        {
            CLS_MAESTRA maestra = new CLS_MAESTRA();
            string firstTableName = maestra.GetHeaderTableName(StringResources.a(87595847));
            string secondTableName = maestra.GetHeaderTableName(StringResources.a(87614181));
            // Shares its first two placeholders with the third audit and the FenreVik audit
            // scripts, which fill them from the same lookup keys.
            string sql = Properties.Resources.scr_Auditar2.Replace(StringResources.a(87593739), firstTableName).Replace(StringResources.a(87593831), secondTableName);

            CLS_ReportBAL reportBal = new CLS_ReportBAL();
            CLS_ReportInfo report = GetReportInfo(reportBal, StringResources.a(87593814), StringResources.a(87593803), sql);

            List<CLS_ReportQuestionInfo> questions = new List<CLS_ReportQuestionInfo>();
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87593859), FilterPrompt = StringResources.a(87593975), FieldType = StringResources.a(87613424), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87593952), FilterPrompt = StringResources.a(87593940), FieldType = StringResources.a(87613424), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87593791), FilterPrompt = StringResources.a(87593751), FieldType = StringResources.a(87616066), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614803), FilterPrompt = StringResources.a(87607243), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87613967), Obligatorio = true });

            return SaveReport(reportBal, report, questions);
        }

        /// <summary>
        /// Payroll audit report whose script gets two table names. The same placeholder-to-lookup
        /// pairs are used again in GetOrCreateReporteAuditoria3.
        /// </summary>
        public int GetOrCreateReporteAuditoriaNomina()
        {
            CLS_MAESTRA maestra = new CLS_MAESTRA();
            string firstTableName = maestra.GetHeaderTableName(StringResources.a(87615373));
            string secondTableName = maestra.GetHeaderTableName(StringResources.a(87589757));
            // String.Replace with a null new value removes the placeholder, so a lookup that
            // returns null leaves no table name at that point in the SQL.
            string sql = Properties.Resources.scr_AuditarNomina.Replace(StringResources.a(87593924), firstTableName).Replace(StringResources.a(87593017), secondTableName);

            CLS_ReportBAL reportBal = new CLS_ReportBAL();
            CLS_ReportInfo report = GetReportInfo(reportBal, StringResources.a(87592981), StringResources.a(87593077), sql);

            List<CLS_ReportQuestionInfo> questions = new List<CLS_ReportQuestionInfo>();
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87593859), FilterPrompt = StringResources.a(87593975), FieldType = StringResources.a(87613424), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87593952), FilterPrompt = StringResources.a(87593940), FieldType = StringResources.a(87613424), CompareOperator = StringResources.a(87613967), Obligatorio = true });

            return SaveReport(reportBal, report, questions);
        }

        /// <summary>
        /// Shares its description key with the first audit report but has its own name, script and
        /// filters.
        /// </summary>
        public int GetOrCreateReporteAuditoriaConImpuestos()
        {
            string sql = Properties.Resources.scr_AuditarConImpuestos;
            CLS_ReportBAL reportBal = new CLS_ReportBAL();
            CLS_ReportInfo report = GetReportInfo(reportBal, StringResources.a(87593027), StringResources.a(87593697), sql);

            List<CLS_ReportQuestionInfo> questions = new List<CLS_ReportQuestionInfo>();
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614821), FilterPrompt = StringResources.a(87614825), FieldType = StringResources.a(87616066), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87595576), FilterPrompt = StringResources.a(87595565), FieldType = StringResources.a(87616066), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87593791), FilterPrompt = StringResources.a(87593751), FieldType = StringResources.a(87616066), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614803), FilterPrompt = StringResources.a(87607243), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87613967), Obligatorio = true });

            return SaveReport(reportBal, report, questions);
        }

        /// <summary>
        /// Purchase totals with one required filter; the layout is attached only when the report is
        /// flagged for update.
        /// </summary>
        public int getOrCreateReportComprasTotales()
        {
            string sql = StringResources.a(87593129);
            CLS_ReportBAL reportBal = new CLS_ReportBAL();
            CLS_ReportInfo report = GetReportInfo(reportBal, StringResources.a(87593194), StringResources.a(87596708), sql);

            List<CLS_ReportQuestionInfo> questions = new List<CLS_ReportQuestionInfo>();
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614821), FilterPrompt = StringResources.a(87614825), FieldType = StringResources.a(87616066), CompareOperator = StringResources.a(87613967), Obligatorio = true });

            int reportId = SaveReport(reportBal, report, questions);
            if (report.ActualizarPorChk)
                SaveReportFile(reportId, StringResources.a(87593152), Properties.Resources.Compras_Totales02);
            return reportId;
        }

        /// <summary>
        /// Uses the same SQL resource string as the purchase totals builder, but its own report
        /// name and layout file.
        /// </summary>
        public int getOrCreateReportIngresosVsEgresos()
        {
            string sql = StringResources.a(87593129);
            CLS_ReportBAL reportBal = new CLS_ReportBAL();
            CLS_ReportInfo report = GetReportInfo(reportBal, StringResources.a(87593274), StringResources.a(87596708), sql);

            List<CLS_ReportQuestionInfo> questions = new List<CLS_ReportQuestionInfo>();
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614821), FilterPrompt = StringResources.a(87614825), FieldType = StringResources.a(87616066), CompareOperator = StringResources.a(87613967), Obligatorio = true });

            int reportId = SaveReport(reportBal, report, questions);
            if (report.ActualizarPorChk)
                SaveReportFile(reportId, StringResources.a(87593247), Properties.Resources.ResumenIngresoVsEgreso01);
            return reportId;
        }

        /// <summary>
        /// Product 80/20 sales, with the same two filters as the client and supplier 80/20 reports.
        /// </summary>
        public int getOrCreateReportVentasProducto8020()
        {
            string sql = StringResources.a(87593342);
            CLS_ReportBAL reportBal = new CLS_ReportBAL();
            CLS_ReportInfo report = GetReportInfo(reportBal, StringResources.a(87593353), StringResources.a(87596708), sql);

            List<CLS_ReportQuestionInfo> questions = new List<CLS_ReportQuestionInfo>();
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87596697), FilterPrompt = StringResources.a(87596789), FieldType = StringResources.a(87613424), CompareOperator = StringResources.a(87596771), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87596778), FilterPrompt = StringResources.a(87596740), FieldType = StringResources.a(87613424), CompareOperator = StringResources.a(87596854), Obligatorio = true });

            int reportId = SaveReport(reportBal, report, questions);
            if (report.ActualizarPorChk)
                SaveReportFile(reportId, StringResources.a(87593452), Properties.Resources.Ventas_producto_80_20);
            return reportId;
        }

        /// <summary>
        /// Purchases counterpart of the product 80/20 report, with its own SQL, name and layout.
        /// </summary>
        public int getOrCreateReportComprasProducto8020()
        {
            string sql = StringResources.a(87593420);
            CLS_ReportBAL reportBal = new CLS_ReportBAL();
            CLS_ReportInfo report = GetReportInfo(reportBal, StringResources.a(87594590), StringResources.a(87596708), sql);

            List<CLS_ReportQuestionInfo> questions = new List<CLS_ReportQuestionInfo>();
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87596697), FilterPrompt = StringResources.a(87596789), FieldType = StringResources.a(87613424), CompareOperator = StringResources.a(87596771), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87596778), FilterPrompt = StringResources.a(87596740), FieldType = StringResources.a(87613424), CompareOperator = StringResources.a(87596854), Obligatorio = true });

            int reportId = SaveReport(reportBal, report, questions);
            if (report.ActualizarPorChk)
                SaveReportFile(reportId, StringResources.a(87594684), Properties.Resources.Compras_Producto_80_20_04);
            return reportId;
        }

        /// <summary>
        /// Client comparison report built from the shared comparison script with one table name
        /// filled in.
        /// </summary>
        public int getOrCreateReportComparativoClient()
        {
            string tableName = new CLS_MAESTRA().GetHeaderTableName(StringResources.a(87615373));
            // The table name is looked up with a single-use CLS_MAESTRA and applied with no empty
            // check.
            string sql = Properties.Resources.ReporteComparativo_Cliente_Proveedor.Replace(StringResources.a(87594648), tableName);

            CLS_ReportBAL reportBal = new CLS_ReportBAL();
            CLS_ReportInfo report = GetReportInfo(reportBal, StringResources.a(87594742), StringResources.a(87594705), sql);

            List<CLS_ReportQuestionInfo> questions = new List<CLS_ReportQuestionInfo>();
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87594759), FilterPrompt = StringResources.a(87594869), FieldType = StringResources.a(87613424), CompareOperator = StringResources.a(87596771), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87594845), FilterPrompt = StringResources.a(87594816), FieldType = StringResources.a(87613424), CompareOperator = StringResources.a(87596854), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87594924), FilterPrompt = StringResources.a(87594898), FieldType = StringResources.a(87613424), CompareOperator = StringResources.a(87596771), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87594981), FilterPrompt = StringResources.a(87594984), FieldType = StringResources.a(87613424), CompareOperator = StringResources.a(87596854), Obligatorio = true });

            int reportId = SaveReport(reportBal, report, questions);
            if (report.ActualizarPorChk)
                SaveReportFile(reportId, StringResources.a(87594039), Properties.Resources.ReportComparativoClientes);
            return reportId;
        }

        /// <summary>
        /// Builds the supplier comparison from the same script as the client one, then adapts it by
        /// swapping two token pairs and filling an extra table placeholder.
        /// </summary>
        public int getOrCreateReportComparativoSupplier()
        {
            CLS_MAESTRA maestra = new CLS_MAESTRA();
            string firstTableName = maestra.GetHeaderTableName(StringResources.a(87615373));
            string sql = Properties.Resources.ReporteComparativo_Cliente_Proveedor.Replace(StringResources.a(87594648), firstTableName);
            // These swaps run after the first table name is placed. Text brought in by that name
            // is also subject to them.
            sql = sql.Replace(StringResources.a(87594002), StringResources.a(87593987)).Replace(StringResources.a(87594109), StringResources.a(87594088));
            // The second table name is looked up only after the swaps and filled last, so it is
            // not touched by them.
            string secondTableName = maestra.GetHeaderTableName(StringResources.a(87594053));
            sql = sql.Replace(StringResources.a(87594165), secondTableName);

            CLS_ReportBAL reportBal = new CLS_ReportBAL();
            CLS_ReportInfo report = GetReportInfo(reportBal, StringResources.a(87594171), StringResources.a(87594138), sql);

            List<CLS_ReportQuestionInfo> questions = new List<CLS_ReportQuestionInfo>();
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87594759), FilterPrompt = StringResources.a(87594869), FieldType = StringResources.a(87613424), CompareOperator = StringResources.a(87596771), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87594845), FilterPrompt = StringResources.a(87594816), FieldType = StringResources.a(87613424), CompareOperator = StringResources.a(87596854), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87594924), FilterPrompt = StringResources.a(87594898), FieldType = StringResources.a(87613424), CompareOperator = StringResources.a(87596771), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87594981), FilterPrompt = StringResources.a(87594984), FieldType = StringResources.a(87613424), CompareOperator = StringResources.a(87596854), Obligatorio = true });

            int reportId = SaveReport(reportBal, report, questions);
            if (report.ActualizarPorChk)
                SaveReportFile(reportId, StringResources.a(87594292), Properties.Resources.ReportComparativoSuppliers);
            return reportId;
        }

        /// <summary>
        /// Product report whose second filter is tied to a lookup help. Building the questions
        /// calls GetOrCreateProductsHelp, which may insert a help record even when the report is
        /// not saved.
        /// </summary>
        public int getOrCreateReportProducts()
        {
            CLS_ReportBAL reportBal = new CLS_ReportBAL();
            CLS_ReportInfo report = GetReportInfo(reportBal, StringResources.a(87594268), StringResources.a(87596708), Properties.Resources.aud_query_productosanual);

            List<CLS_ReportQuestionInfo> questions = new List<CLS_ReportQuestionInfo>();
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614821), FilterPrompt = StringResources.a(87594356), FieldType = StringResources.a(87616066), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            // HelpId is 0 when no products table name can be found, since GetOrCreateProductsHelp
            // returns 0 in that case.
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614803), FilterPrompt = StringResources.a(87594366), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87613967), HelpId = GetOrCreateProductsHelp(), Obligatorio = true });

            return SaveReport(reportBal, report, questions);
        }

        /// <summary>
        /// Returns the Id of the products lookup help, creating it if needed. It looks the help up
        /// by description, reuses the first match, and otherwise inserts one tied to the products
        /// table. Returns 0 when the table name is empty.
        /// </summary>
        private int GetOrCreateProductsHelp()
        {
            CLS_MAESTRA maestra = new CLS_MAESTRA();
            // With no table name, nothing is searched or inserted, and the caller gets 0.
            string tableName = maestra.GetHeaderTableName(StringResources.a(87594349));
            int helpId = 0;
            if (!string.IsNullOrEmpty(tableName))
            {
                LORVAVEX.MINETRA.CoreFoundation.eBook.DataLayer.CLS_HELP help = new LORVAVEX.MINETRA.CoreFoundation.eBook.DataLayer.CLS_HELP();
                CLS_TabEstInfo helpInfo = new CLS_TabEstInfo() { Description = StringResources.a(87594323) };
                // Searches by description alone, filled from a fixed resource string, so any help
                // with that description is treated as the products help.
                List<CLS_TabEstInfo> helps = help.FindBy(helpInfo);
                if (helps != null && helps.Count > 0)
                {
                    // When several helps share the description, the first one returned is used.
                    helpId = helps[0].Id;
                }
                else
                {
                    helpInfo.Field1 = StringResources.a(87617635);
                    helpInfo.Field2 = StringResources.a(87607053);
                    // The help code is built by formatting a resource pattern with the book Id
                    // found for the products table.
                    helpInfo.Code = string.Format(StringResources.a(87594417), maestra.GetBookIdbyTableName(tableName));
                    helpInfo.Header1 = StringResources.a(87617635);
                    helpInfo.Header2 = StringResources.a(87607053);
                    helpInfo.TableName = tableName;
                    // Insert is called through CLS_TAB_EST, and its return value becomes the
                    // help's Id, so a second call finds this record by description.
                    helpInfo.Id = ((LORVAVEX.MINETRA.CoreFoundation.eBook.DataLayer.CLS_TAB_EST)help).Insert(helpInfo);
                    helpId = helpInfo.Id;
                }
            }
            return helpId;
        }

        /// <summary>
        /// Creates the products cube only if none with that name exists. An existing cube is left
        /// unchanged, so its report link and layout are not refreshed.
        /// </summary>
        public void CreateProductsCube()
        {
            try
            {
                LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.InternalBooks.CLS_OLAPCubeInfo cube = new LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.InternalBooks.CLS_OLAPCubeInfo();
                cube.Name = StringResources.a(87594407);
                LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.InternalBooks.CLS_OLAPCube olapCube = new LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.InternalBooks.CLS_OLAPCube();
                List<LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.InternalBooks.CLS_OLAPCubeInfo> cubes = olapCube.FindBy(cube);
                // Only a null or empty search result counts as missing. Any cube found by name
                // stops the method.
                if (cubes == null || cubes.Count <= 0)
                {
                    cube = new LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.InternalBooks.CLS_OLAPCubeInfo();
                    cube.Name = StringResources.a(87594407);
                    cube.Description = cube.Name;
                    // Builds or refreshes the products report first. Its Id, which is 0 when a new
                    // report was not saved, becomes the cube's data source.
                    cube.ReportSourceId = getOrCreateReportProducts();
                    cube.AllowExportExcel = true;
                    cube.AllowPrintPreview = true;
                    // The Id returned by Save keys the layout attachment below, so the cube must
                    // be saved before its file.
                    int cubeId = olapCube.Save(cube);
                    cube.Id = cubeId;

                    CLS_FileAttach fileAttach = new CLS_FileAttach();
                    // The layout resource text is stored as UTF-8 bytes under a program code
                    // separate from the one used for report files, keyed by the new cube Id.
                    CLS_FileAttachInfo file = new CLS_FileAttachInfo()
                    {
                        ProgramSec = StringResources.a(87594395),
                        IdSec = cubeId,
                        AttachDate = DateTime.Now,
                        FileName = StringResources.a(87594486),
                        FileData = Encoding.UTF8.GetBytes(Properties.Resources.CuboProductos)
                    };
                    fileAttach.Save(file);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one from the report or file steps, is rethrown as a plain
                // Exception whose message comes from a format pattern applied to the original
                // message.
                throw new Exception(string.Format(StringResources.a(87594469), ex.Message));
            }
        }

        /// <summary>
        /// Annual products report. The product filter comes first here and gets its HelpId from
        /// GetOrCreateProductsHelp, and the layout is attached when the report is flagged.
        /// </summary>
        public int getOrCreateReportProductsAnual()
        {
            string sql = StringResources.a(87594440);
            CLS_ReportBAL reportBal = new CLS_ReportBAL();
            CLS_ReportInfo report = GetReportInfo(reportBal, StringResources.a(87599737), StringResources.a(87599737), sql);

            List<CLS_ReportQuestionInfo> questions = new List<CLS_ReportQuestionInfo>();
            // The help lookup runs while the list is being built, before SaveReport, so it happens
            // whether or not the report is saved.
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614803), FilterPrompt = StringResources.a(87607243), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87613967), Obligatorio = true, HelpId = GetOrCreateProductsHelp() });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614821), FilterPrompt = StringResources.a(87614825), FieldType = StringResources.a(87616066), CompareOperator = StringResources.a(87613967), Obligatorio = true });

            int reportId = SaveReport(reportBal, report, questions);
            if (report.ActualizarPorChk)
                SaveReportFile(reportId, StringResources.a(87599696), Properties.Resources.rpt_aud_products01_0_2);
            return reportId;
        }

        /// <summary>
        /// Paper report with ten filters that share one field type and one compare operator.
        /// </summary>
        public int getCreateReportPaper()
        {
            string sql = StringResources.a(87599795);
            CLS_ReportBAL reportBal = new CLS_ReportBAL();
            CLS_ReportInfo report = GetReportInfo(reportBal, StringResources.a(87599978), StringResources.a(87599978), sql);

            List<CLS_ReportQuestionInfo> questions = new List<CLS_ReportQuestionInfo>();
            // None of these questions sets Obligatorio, so each keeps the property's default
            // value.
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87599943), FilterPrompt = StringResources.a(87600053), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87613967) });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87600039), FilterPrompt = StringResources.a(87600021), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87613967) });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87600026), FilterPrompt = StringResources.a(87600116), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87613967) });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87600103), FilterPrompt = StringResources.a(87608814), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87613967) });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87600080), FilterPrompt = StringResources.a(87612991), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87613967) });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87600076), FilterPrompt = StringResources.a(87599137), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87613967) });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87599131), FilterPrompt = StringResources.a(87599119), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87613967) });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87599225), FilterPrompt = StringResources.a(87599214), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87613967) });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87599194), FilterPrompt = StringResources.a(87599178), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87613967) });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87599291), FilterPrompt = StringResources.a(87599253), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87613967) });

            int reportId = SaveReport(reportBal, report, questions);
            if (report.ActualizarPorChk)
                SaveReportFile(reportId, StringResources.a(87599246), Properties.Resources.RPT_Paper14);
            return reportId;
        }

        /// <summary>
        /// Installs the first paper procedure after filling five table placeholders. The existence
        /// check and token swap are the same as in the other Verify methods.
        /// </summary>
        public void VerifyDefaultProceduresPaper()
        {
            CLS_MAESTRA maestra = new CLS_MAESTRA();
            string firstTableName = maestra.GetHeaderTableName(StringResources.a(87614563));
            string secondTableName = maestra.GetHeaderTableName(StringResources.a(87614466));
            string thirdTableName = maestra.GetHeaderTableName(StringResources.a(87595847));
            string fourthTableName = maestra.GetHeaderTableName(StringResources.a(87595953));
            string fifthTableName = maestra.GetHeaderTableName(StringResources.a(87595936));

            // The first placeholder filled is the same resource string used as the lookup key for
            // thirdTableName.
            string script = Properties.Resources.Get_ReportePaper.Replace(StringResources.a(87595847), thirdTableName);
            script = script.Replace(StringResources.a(87599332), firstTableName);
            script = script.Replace(StringResources.a(87599339), secondTableName);
            script = script.Replace(StringResources.a(87599323), fifthTableName);
            script = script.Replace(StringResources.a(87599415), fourthTableName);
            // The check runs after every placeholder is filled, so the swap applies to the final
            // text.
            if (VerifyObject(StringResources.a(87599407)))
                script = script.Replace(StringResources.a(87595054), StringResources.a(87595015));
            SqlHelper.ExecuteNonQuery(script, ConnectionString);
        }

        /// <summary>
        /// Installs the second paper procedure. It resolves twelve table names and the issuer's tax
        /// id, then fills fourteen placeholders in a fixed order before the existence check.
        /// </summary>
        public void VerifyDefaultProcedurePaper02()
        {
            CLS_MAESTRA maestra = new CLS_MAESTRA();
            string firstTableName = maestra.GetHeaderTableName(StringResources.a(87614563));
            string secondTableName = maestra.GetHeaderTableName(StringResources.a(87614466));
            string thirdTableName = maestra.GetHeaderTableName(StringResources.a(87595847));
            string fourthTableName = maestra.GetHeaderTableName(StringResources.a(87595953));
            string fifthTableName = maestra.GetHeaderTableName(StringResources.a(87599363));
            string sixthTableName = maestra.GetHeaderTableName(StringResources.a(87599475));
            string seventhTableName = maestra.GetHeaderTableName(StringResources.a(87599458));
            string eighthTableName = maestra.GetHeaderTableName(StringResources.a(87599455));
            string ninthTableName = maestra.GetHeaderTableName(StringResources.a(87615373));
            string tenthTableName = maestra.GetHeaderTableName(StringResources.a(87599432));
            string eleventhTableName = maestra.GetHeaderTableName(StringResources.a(87599524));
            string twelfthTableName = maestra.GetHeaderTableName(StringResources.a(87599493));
            // The issuer id is read from the company record once per call and placed into the
            // script as text.
            string rfcEmisor = new LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.DefaultBooks.CLS_CompaniaBAL().GetCompaniaInfo().Rfc;

            // The placeholder and the lookup key for thirdTableName are the same string, and the
            // fourth placeholder below likewise equals its own lookup key.
            string script = Properties.Resources.Get_ReportePaper02.Replace(StringResources.a(87595847), thirdTableName);
            script = script.Replace(StringResources.a(87599332), firstTableName);
            script = script.Replace(StringResources.a(87599590), secondTableName);
            script = script.Replace(StringResources.a(87595953), fourthTableName);
            script = script.Replace(StringResources.a(87599572), seventhTableName);
            script = script.Replace(StringResources.a(87599578), eighthTableName);
            script = script.Replace(StringResources.a(87600693), fifthTableName);
            script = script.Replace(StringResources.a(87600696), sixthTableName);
            script = script.Replace(StringResources.a(87600686), ninthTableName);
            script = script.Replace(StringResources.a(87600668), tenthTableName);
            script = script.Replace(StringResources.a(87600652), eleventhTableName);
            script = script.Replace(StringResources.a(87600766), twelfthTableName);
            // An enum's ToString gives the member name, so this placeholder becomes the text
            // ExcluirProveedor.
            script = script.Replace(StringResources.a(87600747), LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper.Catalogos.CLS_ExcluirProveedoresAndErrores_Info.TipoExclusionPaper.ExcluirProveedor.ToString());
            // The tax id is inserted without escaping, and the placeholder resource determines how
            // it sits in the script.
            script = script.Replace(StringResources.a(87600705), rfcEmisor);
            if (VerifyObject(StringResources.a(87600822)))
                script = script.Replace(StringResources.a(87595054), StringResources.a(87595015));
            SqlHelper.ExecuteNonQuery(script, ConnectionString);
        }

        /// <summary>
        /// Installs the truncate-table procedure from its resource script, choosing the script form
        /// by the same existence check and token swap as the other installers.
        /// </summary>
        public void VerifyTruncateTableSP()
        {
            string uspTruncateTable = Properties.Resources.usp_TruncateTable;
            // Without this swap, the unchanged resource text would run even when the procedure
            // already exists.
            if (VerifyObject(StringResources.a(87600790)))
                uspTruncateTable = uspTruncateTable.Replace(StringResources.a(87595054), StringResources.a(87595015));

            SqlHelper.ExecuteNonQuery(uspTruncateTable, ConnectionString);
        }

        /// <summary>
        /// Creates or refreshes the payment Id correction entry. It is stored through the same
        /// report path, with two required text filters and no layout.
        /// </summary>
        public int GetOrCreateUpdatePaymentId()
        {
            string sql = Properties.Resources.scr_CorreccionPagosId;
            CLS_ReportBAL reportBal = new CLS_ReportBAL();
            CLS_ReportInfo report = GetReportInfo(reportBal, StringResources.a(87600782), StringResources.a(87600873), sql);

            List<CLS_ReportQuestionInfo> questions = new List<CLS_ReportQuestionInfo>();
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87600959), FilterPrompt = StringResources.a(87600918), FieldType = StringResources.a(87613424), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87600898), FilterPrompt = StringResources.a(87596740), FieldType = StringResources.a(87613424), CompareOperator = StringResources.a(87613967), Obligatorio = true });

            return SaveReport(reportBal, report, questions);
        }

        /// <summary>
        /// Third audit report. Six table names are resolved up front and applied to six
        /// placeholders, in an order that differs from the variable numbering.
        /// </summary>
        public int GetOrCreateReporteAuditoria3()
        {
            CLS_MAESTRA maestra = new CLS_MAESTRA();
            string firstTableName = maestra.GetHeaderTableName(StringResources.a(87595847));
            string secondTableName = maestra.GetHeaderTableName(StringResources.a(87614181));
            string thirdTableName = maestra.GetHeaderTableName(StringResources.a(87600997));
            string fourthTableName = maestra.GetHeaderTableName(StringResources.a(87589757));
            string fifthTableName = maestra.GetHeaderTableName(StringResources.a(87601002));
            string sixthTableName = maestra.GetHeaderTableName(StringResources.a(87615373));
            // The sixth and fourth names fill the same two placeholders, with the same lookup
            // keys, that the payroll audit uses. Every call of these builders therefore writes the
            // same table names into those spots.
            string sql = Properties.Resources.scr_Auditar3
                .Replace(StringResources.a(87593739), firstTableName)
                .Replace(StringResources.a(87593831), secondTableName)
                .Replace(StringResources.a(87593924), sixthTableName)
                .Replace(StringResources.a(87593017), fourthTableName)
                .Replace(StringResources.a(87600960), fifthTableName)
                .Replace(StringResources.a(87601080), thirdTableName);

            CLS_ReportBAL reportBal = new CLS_ReportBAL();
            CLS_ReportInfo report = GetReportInfo(reportBal, StringResources.a(87601067), StringResources.a(87601036), sql);

            List<CLS_ReportQuestionInfo> questions = new List<CLS_ReportQuestionInfo>();
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614821), FilterPrompt = StringResources.a(87614825), FieldType = StringResources.a(87616066), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87595576), FilterPrompt = StringResources.a(87595565), FieldType = StringResources.a(87616066), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87593791), FilterPrompt = StringResources.a(87593751), FieldType = StringResources.a(87616066), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614803), FilterPrompt = StringResources.a(87607243), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87613967), Obligatorio = true });

            return SaveReport(reportBal, report, questions);
        }

        /// <summary>
        /// Builds the modification log report without GetReportInfo. Its SQL comes from the paper
        /// log business object, and the same load-or-create rule applies.
        /// </summary>
        public int getOrCreateReportBitacoraModificaciones()
        {
            Paper.CLS_Bitacora_UpdateAndExclude_PaperBAL bitacora = new Paper.CLS_Bitacora_UpdateAndExclude_PaperBAL();
            CLS_ReportBAL reportBal = new CLS_ReportBAL();
            string name = StringResources.a(87601092);
            // A report that is missing, or that comes back with an Id of zero or less, is replaced
            // by a new one, and the fields below are then overwritten, just as in GetReportInfo.
            CLS_ReportInfo report = reportBal.GetReport(name);
            if (report == null || report.Id <= 0)
                report = new CLS_ReportInfo();
            report.Name = name;
            report.Description = StringResources.a(87600169);
            report.ReportType = CLS_ReportInfo.eReportType.SQL;
            // The SQL text is produced at call time by ScriptsBitacoraModificaciones, not read
            // from resources.
            report.SQLStatement = bitacora.ScriptsBitacoraModificaciones();

            List<CLS_ReportQuestionInfo> questions = new List<CLS_ReportQuestionInfo>();
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87599943), FilterPrompt = StringResources.a(87600918), FieldType = StringResources.a(87613424), CompareOperator = StringResources.a(87600225) });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87600039), FilterPrompt = StringResources.a(87596740), FieldType = StringResources.a(87613424), CompareOperator = StringResources.a(87600221) });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87600201), FilterPrompt = StringResources.a(87600318), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87600273) });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87600263), FilterPrompt = StringResources.a(87600369), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87600273) });
            // This filter alone carries a default value. None of the six sets Obligatorio.
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87600341), FilterPrompt = StringResources.a(87600325), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87600273), DefaultValue = StringResources.a(87589963) });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87600420), FilterPrompt = StringResources.a(87600424), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87600273) });

            return SaveReport(reportBal, report, questions);
        }

        /// <summary>
        /// Mirrors the modification log builder with its own name, description and exclusions
        /// script. The six filters are identical.
        /// </summary>
        public int getOrCreateReportBitacoraExclusiones()
        {
            Paper.CLS_Bitacora_UpdateAndExclude_PaperBAL bitacora = new Paper.CLS_Bitacora_UpdateAndExclude_PaperBAL();
            CLS_ReportBAL reportBal = new CLS_ReportBAL();
            string name = StringResources.a(87600409);
            CLS_ReportInfo report = reportBal.GetReport(name);
            if (report == null || report.Id <= 0)
                report = new CLS_ReportInfo();
            report.Name = name;
            report.Description = StringResources.a(87600504);
            report.ReportType = CLS_ReportInfo.eReportType.SQL;
            report.SQLStatement = bitacora.ScriptsBitacoraExclusiones();

            List<CLS_ReportQuestionInfo> questions = new List<CLS_ReportQuestionInfo>();
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87599943), FilterPrompt = StringResources.a(87600918), FieldType = StringResources.a(87613424), CompareOperator = StringResources.a(87600225) });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87600039), FilterPrompt = StringResources.a(87596740), FieldType = StringResources.a(87613424), CompareOperator = StringResources.a(87600221) });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87600201), FilterPrompt = StringResources.a(87600318), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87600273) });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87600263), FilterPrompt = StringResources.a(87600369), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87600273) });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87600341), FilterPrompt = StringResources.a(87600325), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87600273), DefaultValue = StringResources.a(87589963) });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87600420), FilterPrompt = StringResources.a(87600424), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87600273) });

            return SaveReport(reportBal, report, questions);
        }

        /// <summary>
        /// Audit variant that adds a third table name. Its last step swaps a placeholder for the
        /// fixed text that also serves as the third lookup key.
        /// </summary>
        public int GetOrCreateReporteAuditoriaFenreVik()
        {
            CLS_MAESTRA maestra = new CLS_MAESTRA();
            string firstTableName = maestra.GetHeaderTableName(StringResources.a(87595847));
            string secondTableName = maestra.GetHeaderTableName(StringResources.a(87614181));
            string thirdTableName = maestra.GetHeaderTableName(StringResources.a(87600463));
            // The last Replace inserts the lookup key string itself, not a looked-up name, so that
            // spot always gets the same text whatever the table lookup returns.
            string sql = Properties.Resources.scr_Auditar_FenreVik
                .Replace(StringResources.a(87593739), firstTableName)
                .Replace(StringResources.a(87593831), secondTableName)
                .Replace(StringResources.a(87600547), thirdTableName)
                .Replace(StringResources.a(87600536), StringResources.a(87600463));

            CLS_ReportBAL reportBal = new CLS_ReportBAL();
            CLS_ReportInfo report = GetReportInfo(reportBal, StringResources.a(87600526), StringResources.a(87600616), sql);

            List<CLS_ReportQuestionInfo> questions = new List<CLS_ReportQuestionInfo>();
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614821), FilterPrompt = StringResources.a(87614825), FieldType = StringResources.a(87616066), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87595576), FilterPrompt = StringResources.a(87595565), FieldType = StringResources.a(87616066), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87593791), FilterPrompt = StringResources.a(87593751), FieldType = StringResources.a(87616066), CompareOperator = StringResources.a(87613967), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614803), FilterPrompt = StringResources.a(87607243), FieldType = StringResources.a(87613339), CompareOperator = StringResources.a(87613967), Obligatorio = true });

            return SaveReport(reportBal, report, questions);
        }

        /// <summary>
        /// Detailed receipts report that uses both the header and the detail table of one book. Its
        /// filters draw lookup helps from two other business objects.
        /// </summary>
        public int GetOrCreateReporteComprobantesDetalladoSAT()
        {
            CLS_MAESTRA maestra = new CLS_MAESTRA();
            string firstTableName = maestra.GetHeaderTableName(StringResources.a(87595847));
            string secondTableName = maestra.GetHeaderTableName(StringResources.a(87615373));
            // The header and detail names come from the same key, so both placeholders follow that
            // one book.
            string secondDetailTableName = maestra.GetDetailTableName(StringResources.a(87615373));
            string thirdTableName = maestra.GetHeaderTableName(StringResources.a(87614466));
            string sql = Properties.Resources.scr_ComprobantesDetalladoSAT
                .Replace(StringResources.a(87595380), firstTableName)
                .Replace(StringResources.a(87597609), secondTableName)
                .Replace(StringResources.a(87597568), secondDetailTableName)
                .Replace(StringResources.a(87597691), thirdTableName);

            CLS_ReportBAL reportBal = new CLS_ReportBAL();
            CLS_ReportInfo report = GetReportInfo(reportBal, StringResources.a(87597656), StringResources.a(87597733), sql);

            List<CLS_ReportQuestionInfo> questions = new List<CLS_ReportQuestionInfo>();
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87599943), FilterPrompt = StringResources.a(87597722), FieldType = StringResources.a(87613424), CompareOperator = StringResources.a(87596771), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87600039), FilterPrompt = StringResources.a(87597815), FieldType = StringResources.a(87613424), CompareOperator = StringResources.a(87596854), Obligatorio = true });
            // GetOrCreateHelp runs while this list is built, before SaveReport, so it runs on
            // every call whether or not the report is saved.
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87614803), FilterPrompt = StringResources.a(87594366), FieldType = StringResources.a(87617036), CompareOperator = StringResources.a(87613967), HelpId = new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_gOrigen().GetOrCreateHelp(), Obligatorio = true });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87597793), FilterPrompt = StringResources.a(87597781), FieldType = StringResources.a(87617036), CompareOperator = StringResources.a(87613967), HelpId = new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_gTipoComprobante().GetOrCreateHelp(), Obligatorio = true });
            // The last two filters are marked not required, unlike the four before them.
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87597790), FilterPrompt = StringResources.a(87597768), FieldType = StringResources.a(87617036), CompareOperator = StringResources.a(87613967), Obligatorio = false });
            questions.Add(new CLS_ReportQuestionInfo() { FilterName = StringResources.a(87597887), FilterPrompt = StringResources.a(87597867), FieldType = StringResources.a(87617036), CompareOperator = StringResources.a(87613967), Obligatorio = false });

            return SaveReport(reportBal, report, questions);
        }
    }
}
