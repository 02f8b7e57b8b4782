/*
 * Handles the result of SAT download and import sessions in three parts. GetBookStructure turns a
 * 35-row table of field name and type into the eBook template of the results book.
 * GetOrCreateDefaultSubset returns the read-only listing by its fixed code; if that listing is
 * missing, it reuses or creates an SQL report over the book's header table and saves a new subset
 * around it. sendEmail is static and does not touch the dal field. It reads the SMTP settings from
 * the client configuration, resolves the recipients and sends an HTML summary that can include a
 * table of processed documents.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.InternalBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.InternalBooks;
using LORVAVEX.MINETRA.CoreFoundation.Estuder.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.Estuder.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.SATProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using LORVAVEX.PROCNASA.BusinessLayer;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATProcess
{
    /// <summary>
    /// Reglas de negocio del resultado de cada sesión de descarga e importación (libro
    /// ResultSATProcessENC) y del correo con el resultado de una importación.
    /// </summary>
    public class CLS_ResultSATProcess_BAL
    {
        #region Atributos privados
        /// <summary>
        /// The only use of dal in this class is its ConnectionString, which
        /// GetOrCreateDefaultSubset uses to resolve the book's physical table.
        /// </summary>
        private CLS_ResultSATProcess_DAL dal = new CLS_ResultSATProcess_DAL();
        #endregion

        #region Estructura del libro

        /// <summary>
        /// Obtiene la estructura del libro eBook de resultados, con las columnas que escribe el DAL.
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            try
            {
                // Column 0 holds the field name and column 1 the eBook field type string, which is
                // passed on unchanged. Some names come from FieldNames and others from the *Field
                // constants on CLS_ResultSATProcess_Info, so they match the names the DAL writes.
                // The row order becomes the tab order.
                string[,] campos =
                {
                    { CLS_ResultSATProcess_Info.FieldNames.ProcessUser, "TEXTBOX" }, { CLS_ResultSATProcess_Info.FieldNames.InitialDate, "DATETIME" },
                    { CLS_ResultSATProcess_Info.FieldNames.FinalDate, "DATETIME" }, { CLS_ResultSATProcess_Info.FieldNames.SaveInvoice, "YesNo" },
                    { CLS_ResultSATProcess_Info.FieldNames.SaveReceived, "YesNo" }, { CLS_ResultSATProcess_Info.FieldNames.Complement, "TEXTBOX" },
                    { CLS_ResultSATProcess_Info.FieldNames.StartOn, "DATETIME" }, { CLS_ResultSATProcess_Info.FieldNames.EndOn, "DATETIME" },
                    { CLS_ResultSATProcess_Info.FieldNames.SearchFinished, "YesNo" }, { CLS_ResultSATProcess_Info.FieldNames.DownloadFinished, "YesNo" },
                    { CLS_ResultSATProcess_Info.FieldNames.ImportFinished, "YesNo" }, { CLS_ResultSATProcess_Info.AmountFindField, "Int" },
                    { CLS_ResultSATProcess_Info.AmountDownloadField, "Int" }, { CLS_ResultSATProcess_Info.AmountDownloadedField, "Int" },
                    { CLS_ResultSATProcess_Info.AmountImportField, "Int" }, { CLS_ResultSATProcess_Info.FieldNames.Overwrite, "YesNo" },
                    { CLS_ResultSATProcess_Info.FieldNames.ImportClients, "YesNo" }, { CLS_ResultSATProcess_Info.FieldNames.ImportSuppliers, "YesNo" },
                    { CLS_ResultSATProcess_Info.FieldNames.ImportProducts, "YesNo" }, { CLS_ResultSATProcess_Info.FieldNames.ImportEmployes, "YesNo" },
                    { CLS_ResultSATProcess_Info.FieldNames.ImportSuplierProduct, "YesNo" }, { CLS_ResultSATProcess_Info.FieldNames.ImportEmployesProduct, "YesNo" },
                    { CLS_ResultSATProcess_Info.FieldNames.Cookie, "TEXTBOXMULTILINE" }, { CLS_ResultSATProcess_Info.FieldNames.Comments, "TEXTBOXMULTILINE" },
                    { CLS_ResultSATProcess_Info.FieldNames.ImportFinished2, "YesNo" }, { CLS_ResultSATProcess_Info.CancIssuedField, "Int" },
                    { CLS_ResultSATProcess_Info.CancReceivedField, "Int" }, { CLS_ResultSATProcess_Info.FieldNames.Duracion, "TEXTBOX" },
                    { CLS_ResultSATProcess_Info.FieldNames.AproxD, "TEXTBOX" }, { CLS_ResultSATProcess_Info.FieldNames.AproxH, "TEXTBOX" },
                    { CLS_ResultSATProcess_Info.FieldNames.AproxM, "TEXTBOX" }, { CLS_ResultSATProcess_Info.FieldNames.KeepFiles, "YesNo" },
                    { CLS_ResultSATProcess_Info.FieldNames.RetryImport, "Int" }, { CLS_ResultSATProcess_Info.FieldNames.RetryImportReceived, "Int" },
                    { CLS_ResultSATProcess_Info.SessionIdField, "Int" }
                };

                CLS_Template loTemplate = new CLS_Template();
                loTemplate.Description = CLS_ResultSATProcess_DAL.BookName;
                loTemplate.Version = "1.0.0.1";
                // GetLength(0) is the 35 rows, which give TabIndex 1 to 35. No coordinates or
                // widths are set, unlike the Paper catalogs.
                for (int i = 0; i < campos.GetLength(0); i++)
                {
                    // Only the TEXTBOXMULTILINE fields, Cookie and Comments, get length 4000.
                    // Every other field, including the Int, DATETIME and YesNo fields, gets 250.
                    loTemplate.Fields.Add(new CLS_Template_Fields
                    {
                        FieldName = campos[i, 0],
                        Description = campos[i, 0],
                        FieldType = campos[i, 1],
                        Length = campos[i, 1] == "TEXTBOXMULTILINE" ? 4000 : 250,
                        SectionType = 'E',
                        TabIndex = i + 1
                    });
                }

                // Only the name, description and IsForModule are set. Folios, LastUser and
                // HeaderTableName are left at the CLS_BookInfo defaults.
                CLS_BookInfo lxoBookInfo = new CLS_BookInfo();
                lxoBookInfo.Name = CLS_ResultSATProcess_DAL.BookName;
                lxoBookInfo.Description = "Resultado de los procesos de descarga e importación SAT";
                lxoBookInfo.IsForModule = true;

                return new CLS_BookStructure(AssemblyName, lxoBookInfo, "Resultados de procesos SAT", loTemplate);
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception whose message includes only the
                // inner message.
                throw new Exception(string.Format("Error al crear la estructura del libro eBook.\n\t{0}", ex.Message));
            }
        }

        /// <summary>
        /// Obtiene o crea el listado de solo lectura con los resultados de los procesos.
        /// </summary>
        public CLS_SubsetInfo GetOrCreateDefaultSubset()
        {
            // One code serves as the subset code and as the report name. If an earlier run saved
            // the report but not the subset, GetReport finds that report and it is reused.
            const string code = "eSubSet_ResultSATProcess";
            CLS_SubSet subsetBAL = new CLS_SubSet();
            CLS_SubsetInfo subset = subsetBAL.GetSubSetConfiguration(code);
            // An existing subset is returned as it is, so changes to the title or the SQL below
            // reach only installations where the subset does not exist yet.
            if (subset != null)
                return subset;

            CLS_ReportBAL reportBAL = new CLS_ReportBAL();
            CLS_ReportInfo report = reportBAL.GetReport(code);
            // A report is treated as missing when it is null or its Id is 0 or less.
            if (report == null || report.Id <= 0)
            {
                // The report queries the physical header table that CLS_MAESTRA maps to the
                // results book name, looked up over the DAL's connection string.
                string tabla = new CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA { ConnectionString = dal.ConnectionString }.GetHeaderTableName(CLS_ResultSATProcess_DAL.BookName);
                // SELECT * lists every column of the header table, and the table name is
                // bracketed. The report has no questions, so the listing takes no parameters.
                report = new CLS_ReportInfo { Name = code, Description = "Resultados de procesos SAT", ReportType = CLS_ReportInfo.eReportType.SQL, SQLStatement = string.Format("SELECT * FROM [{0}]", tabla), ActualizarPorChk = true };
                report.Id = reportBAL.Save(report, new List<CLS_ReportQuestionInfo>());
            }

            // SourceId links the subset to the report found or created above. The listing is
            // read-only and shows the Excel export button.
            subset = new CLS_SubsetInfo { Code = code, Title = "Resultados de procesos SAT", SourceType = CLS_SubsetInfo.eSubSetSourceType.Report, SourceId = report.Id, DisplayExcelButton = true, ReadOnly = true };
            subset.Id = subsetBAL.Save(subset);
            return subset;
        }

        #endregion

        #region Correo de resultado

        /// <summary>
        /// Envía por correo el resultado de la importación de una solicitud: sus datos y la tabla de
        /// documentos procesados. Destinatarios: los indicados (separados por ";"), o el correo del
        /// administrador de la configuración del cliente, o la cuenta SMTP. Sin servidor SMTP
        /// configurado no se envía nada.
        /// </summary>
        public static void sendEmail(string destinatarios, CLS_SolicitudInfo solicitud, DataTable resultado, bool asincrono)
        {
            // With no configuration or an empty SmtpServer, the method returns silently before it
            // checks any recipient.
            CLS_EstuderConfigurationInfo config = new CLS_ClientConfiguration().GetConfig();
            if (config == null || string.IsNullOrWhiteSpace(config.SmtpServer))
                return;

            // Recipients are chosen in this order: the argument, then AdministratorEmail, then
            // SmtpLogin.
            if (string.IsNullOrWhiteSpace(destinatarios))
                destinatarios = string.IsNullOrWhiteSpace(config.AdministratorEmail) ? config.SmtpLogin : config.AdministratorEmail;
            // Each ';'-separated entry is trimmed, and entries that CLS_Email.IsValidEmailAddress
            // rejects are dropped.
            List<string> correos = (destinatarios ?? string.Empty).Split(';').Select(c => c.Trim()).Where(CLS_Email.IsValidEmailAddress).ToList();
            // This exception is raised only when SMTP is configured but no valid address is left
            // after filtering.
            if (correos.Count == 0)
                throw new Exception("No hay un correo válido para enviar el resultado de la importación.");

            StringBuilder body = new StringBuilder();
            // The request ID and both RFCs are HTML-encoded, and the two dates are written as
            // dd/MM/yyyy.
            body.AppendFormat("<p>Resultado de la importación de la solicitud {0} ({1:dd/MM/yyyy} a {2:dd/MM/yyyy}, RFC emisor {3}, RFC receptor {4}): {5}.</p>",
                WebUtility.HtmlEncode(solicitud.IdSolicitud), solicitud.FechaInicial, solicitud.FechaFinal,
                WebUtility.HtmlEncode(solicitud.RFCEmisor), WebUtility.HtmlEncode(solicitud.RFCReceptor), solicitud.EstatusAuditaNET);
            // With a null resultado, the body is just the summary paragraph. An empty table still
            // produces "Documentos procesados: 0" and a header row.
            if (resultado != null)
            {
                body.AppendFormat("<p>Documentos procesados: {0}</p><table border=1><tr>", resultado.Rows.Count);
                foreach (DataColumn columna in resultado.Columns)
                    body.AppendFormat("<th>{0}</th>", WebUtility.HtmlEncode(columna.ColumnName));
                body.Append("</tr>");
                // ItemArray follows the order of Columns, so each cell lines up under its header.
                // Convert.ToString turns DBNull into an empty cell.
                foreach (DataRow row in resultado.Rows)
                    body.Append("<tr>").Append(string.Concat(row.ItemArray.Select(v => "<td>" + WebUtility.HtmlEncode(Convert.ToString(v)) + "</td>"))).Append("</tr>");
                body.Append("</table>");
            }

            string asunto = string.Format("Resultado de importación SAT {0}", solicitud.IdSolicitud);
            // The sender is SmtpLogin, the subject text is passed twice, and asincrono is passed
            // straight to SendEmailMessage.
            CLS_Email.SendEmailMessage(config.SmtpServer, config.SmtpPort, config.SmtpLogin, config.SmtpPass, config.SmtpLogin,
                asunto, correos, asunto, body.ToString(), asincrono, true, null, config.SmtpSSL);
        }

        #endregion
    }
}
