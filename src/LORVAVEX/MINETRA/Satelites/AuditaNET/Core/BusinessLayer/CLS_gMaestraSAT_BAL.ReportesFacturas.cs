/*
 * Registers this module's book layout and a set of query-based reports in the report catalog,
 * driven by SQL scripts kept as project resources. GetBookStructure pairs a CLS_BookInfo with a
 * CLS_Template whose fields come from GetTemplateFieldCollection. Each GetOrCreate method follows
 * one path: resolve physical table names through CLS_MAESTRA, load a script resource and
 * substitute its table tokens, then look the report up by a fixed name. Only when that lookup
 * finds nothing does the method build a new CLS_ReportInfo with its filter prompts and possibly
 * save it; a report already present yields 0. Failures are rethrown as new exceptions carrying
 * only the inner message.
 */
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.Common;
using LORVAVEX.MINETRA.CoreFoundation.Config;
using LORVAVEX.MINETRA.CoreFoundation.CrossCutting;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using System;
using System.Collections.Generic;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    public partial class CLS_gMaestraSAT_BAL : CLS_gMaestraBAL
    {
        /// <summary>
        /// Builds the structure from gMaestraDAL.BookName and templateVersion, so both must be set
        /// before the call; AssemblyName is passed through unchanged.
        /// </summary>
        public override CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            try
            {
                // The book's name and its header table name are both the DAL book name, and
                // IsForModule marks it as a module book rather than a standalone one.
                CLS_BookInfo oBookInfo = new CLS_BookInfo
                {
                    Description = Constants.strCatalogoNotasDevolucion,
                    HeaderTableName = gMaestraDAL.BookName,
                    IsForModule = true,
                    Name = gMaestraDAL.BookName
                };

                // GetTemplateFieldCollection runs here, inside the try, so an error while building
                // the fields is reported as a structure failure.
                CLS_Template oTemplate = new CLS_Template
                {
                    Description = gMaestraDAL.BookName,
                    Fields = GetTemplateFieldCollection(),
                    Version = templateVersion
                };

                // The catalog constant is used both as the book description above and as the third
                // constructor argument here.
                return new CLS_BookStructure(AssemblyName, oBookInfo, Constants.strCatalogoNotasDevolucion, oTemplate); //05012014
            }
            catch (Exception Ex)
            {
                // Only Ex.Message survives; the original exception is not attached as
                // InnerException, so its type and stack trace are lost. The message is a Format
                // argument rather than part of the format string, so braces inside it cannot break
                // the call.
                throw new Exception(string.Format("Error al recuperar la estructura del libro" + Environment.NewLine + "{0}.", Ex.Message));
            }
        }

        #region "Report Functions" //21/09/2020. Nuevo para Reportes
        /// <summary>
        /// Returns 0 when a report named ResumenFacturasAlcohol already exists; otherwise builds it
        /// and returns the id from Save, or the new object's own Id when ActualizarPorChk is false.
        /// </summary>
        public int GetOrCreateReportReporteFacturaResumen()
        {
            try
            {
                CLS_MAESTRA oCLS_Maestra = new CLS_MAESTRA();
                // Maps this class's book name to its physical header table, which fills the plain
                // header token in the script.
                string strHeaderTableName = oCLS_Maestra.GetHeaderTableName(gMaestraDAL.BookName);
                CLS_gComprobanteSAT_DAL oCLS_gComprobanteSAT_DAL = new CLS_gComprobanteSAT_DAL();
                // The comprobante book's header table fills the PDV token, so this report reads
                // from two books' headers.
                string strPdvmov = oCLS_Maestra.GetHeaderTableName(oCLS_gComprobanteSAT_DAL.BookName.ToString());
                string tablename = strHeaderTableName;
                string strHeaderTableNamePDV = strPdvmov;

                // Order matters: @@TABLENAMEHEADER is a prefix of @@TABLENAMEHEADERPDV, so
                // replacing the shorter token first would turn every PDV token into the header
                // table name followed by the letters PDV.
                String stmtReporteFacturaResumen = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources.scr_ReporteFacturasResumen
                        .Replace("@@TABLENAMEHEADERPDV", strHeaderTableNamePDV)
                        .Replace("@@TABLENAMEHEADER", tablename);

                CLS_ReportBAL oReportBAL = new CLS_ReportBAL();
                // Lookup is by name only; the table names substituted above are used only when the
                // report has to be created, so an existing report keeps whatever statement it was
                // stored with.
                CLS_ReportInfo oReportInfo = oReportBAL.GetReport("ResumenFacturasAlcohol");
                // An Id of zero or less counts as "not found", which covers a lookup that returns
                // an empty object rather than null.
                if (oReportInfo == null || oReportInfo.Id <= 0)
                {
                    oReportInfo = new CLS_ReportInfo();
                    oReportInfo.Name = "ResumenFacturasAlcohol";
                    oReportInfo.Description = "Reporte de Resumen de factura para Alcohol";
                    // Casts the API's Query report type to the report entity's enum, so the two
                    // enums must keep matching underlying values.
                    oReportInfo.ReportType = (CLS_ReportInfo.eReportType)clsAPI.TipodeReporte.Query;
                    oReportInfo.SQLStatement = stmtReporteFacturaResumen;

                    List<CLS_ReportQuestionInfo> aQuestions = new List<CLS_ReportQuestionInfo>();
                    CLS_ReportQuestionInfo oReportQuestion;

                    // Lower bound of the invoice date range; with >= the start date itself is
                    // included.
                    oReportQuestion = new CLS_ReportQuestionInfo();
                    oReportQuestion.FilterName = "@DE";
                    oReportQuestion.FilterPrompt = "Fecha de Factura Del:"; // Caso CNS/G_00542, 03/01/2014
                    oReportQuestion.FieldType = "DATETIME";
                    oReportQuestion.CompareOperator = ">=";
                    oReportQuestion.Obligatorio = true;
                    aQuestions.Add(oReportQuestion);

                    // Upper bound with <=, so invoices dated exactly on the end date are included
                    // too.
                    oReportQuestion = new CLS_ReportQuestionInfo();
                    oReportQuestion.FilterName = "@HASTA";
                    oReportQuestion.FilterPrompt = "Fecha de Factura Al:"; // Caso CNS/G_00542, 03/01/2014
                    oReportQuestion.FieldType = "DATETIME";
                    oReportQuestion.CompareOperator = "<=";
                    oReportQuestion.Obligatorio = true;
                    aQuestions.Add(oReportQuestion);

                    // Third mandatory prompt, a text filter compared with the shared LIKE
                    // constant; its name, prompt and type come from Constants.
                    oReportQuestion = new CLS_ReportQuestionInfo();
                    oReportQuestion.FilterName = Constants.strQuestionPrompt1;
                    oReportQuestion.FilterPrompt = Constants.strQuestionDesc1;
                    oReportQuestion.FieldType = Constants.strQuestionFieldTypeVChar;
                    oReportQuestion.CompareOperator = Constants.strQuestionLike;
                    oReportQuestion.Obligatorio = true;
                    // EnsureTabEstId runs only on this creation path and supplies the help list
                    // linked to this prompt.
                    oReportQuestion.HelpId = this.EnsureTabEstId();
                    aQuestions.Add(oReportQuestion);

                    // ActualizarPorChk is read from the object created a few lines above and not
                    // set anywhere in this method, so whether Save runs depends on that property's
                    // initial value.
                    if (oReportInfo.ActualizarPorChk)
                        return oReportBAL.Save(oReportInfo, aQuestions);
                    else
                        return oReportInfo.Id;
                }
                else
                    return 0;
            }
            catch (Exception Ex)
            {
                // Same wrapping as the other methods: the report-specific Spanish text plus the
                // inner message, with the original exception dropped.
                throw new Exception(string.Format("Error al recuperar/crear el reporte de la Factura Resumen" + Environment.NewLine + "{0}.", Ex.Message));
            }
        }
        /// <summary>
        /// Same get-or-create pattern for the report named FacturaDetallado, but it reads only the
        /// comprobante book, both its header and its detail table.
        /// </summary>
        public int GetOrCreateReportReporteFacturaDetallado()
        {
            try
            {
                CLS_MAESTRA oCLS_Maestra = new CLS_MAESTRA();
                CLS_gComprobanteSAT_DAL oCLS_gComprobanteSAT_DAL = new CLS_gComprobanteSAT_DAL();
                // Here the comprobante header, not this class's book header, fills
                // @@TABLENAMEHEADERPDV.
                string strHeaderTableName = oCLS_Maestra.GetHeaderTableName(oCLS_gComprobanteSAT_DAL.BookName.ToString());
                // The detail table of the same book fills @@TABLENAMEDETAIL; the two tokens do not
                // overlap, so their replacement order is free.
                string strDetailTableName = oCLS_Maestra.GetDetailTableName(oCLS_gComprobanteSAT_DAL.BookName.ToString()); 

                String stmtReporteFacturaDetallado = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources.scr_ReporteFacturasDetallado
                        .Replace("@@TABLENAMEHEADERPDV", strHeaderTableName)
                        .Replace("@@TABLENAMEDETAIL", strDetailTableName);

                CLS_ReportBAL oReportBAL = new CLS_ReportBAL();
                // An existing FacturaDetallado entry is never updated; the method returns 0 for
                // it.
                CLS_ReportInfo oReportInfo = oReportBAL.GetReport("FacturaDetallado");
                if (oReportInfo == null || oReportInfo.Id <= 0)
                {
                    oReportInfo = new CLS_ReportInfo();
                    oReportInfo.Name = "FacturaDetallado";
                    oReportInfo.Description = "Reporte de facturas por Alcohol";
                    oReportInfo.ReportType = (CLS_ReportInfo.eReportType)clsAPI.TipodeReporte.Query;
                    oReportInfo.SQLStatement = stmtReporteFacturaDetallado;

                    List<CLS_ReportQuestionInfo> aQuestions = new List<CLS_ReportQuestionInfo>();
                    CLS_ReportQuestionInfo oReportQuestion;

                    // Same inclusive date range as the summary report, under the @DE and @HASTA
                    // filter names.
                    oReportQuestion = new CLS_ReportQuestionInfo();
                    oReportQuestion.FilterName = "@DE";
                    oReportQuestion.FilterPrompt = "Fecha de Factura Del:"; // Caso CNS/G_00542, 03/01/2014
                    oReportQuestion.FieldType = "DATETIME";
                    oReportQuestion.CompareOperator = ">=";
                    oReportQuestion.Obligatorio = true;
                    aQuestions.Add(oReportQuestion);

                    oReportQuestion = new CLS_ReportQuestionInfo();
                    oReportQuestion.FilterName = "@HASTA";
                    oReportQuestion.FilterPrompt = "Fecha de Factura Al:"; // Caso CNS/G_00542, 03/01/2014
                    oReportQuestion.FieldType = "DATETIME";
                    oReportQuestion.CompareOperator = "<=";
                    oReportQuestion.Obligatorio = true;
                    aQuestions.Add(oReportQuestion);

                    // Text filter identical to the summary report's; EnsureTabEstId is called
                    // again for this report's own prompt.
                    oReportQuestion = new CLS_ReportQuestionInfo();
                    oReportQuestion.FilterName = Constants.strQuestionPrompt1;
                    oReportQuestion.FilterPrompt = Constants.strQuestionDesc1;
                    oReportQuestion.FieldType = Constants.strQuestionFieldTypeVChar;
                    oReportQuestion.CompareOperator = Constants.strQuestionLike;
                    oReportQuestion.Obligatorio = true;
                    oReportQuestion.HelpId = this.EnsureTabEstId();
                    aQuestions.Add(oReportQuestion);

                    // As in the summary report, saving depends on the value ActualizarPorChk has
                    // on a freshly built object.
                    if (oReportInfo.ActualizarPorChk)
                        return oReportBAL.Save(oReportInfo, aQuestions);
                    else
                        return oReportInfo.Id;
                }
                else
                    return 0;
            }
            catch (Exception Ex)
            {
                // The wrapping text names invoices rather than this report's internal name, which
                // can help when matching log entries.
                throw new Exception(string.Format("Error al recuperar/crear el reporte de Facturas de Alcohol" + Environment.NewLine + "{0}.", Ex.Message));
            }
        }
        /// <summary>
        /// Creates the VentasAlcohol report when it is missing; table resolution and token handling
        /// match the summary invoice report.
        /// </summary>
        public int GetOrCreateReportReporteVentasxCliente() //22/09
        {
            try
            {
                CLS_MAESTRA oCLS_Maestra = new CLS_MAESTRA();
                string strHeaderTableName = oCLS_Maestra.GetHeaderTableName(gMaestraDAL.BookName);
                CLS_gComprobanteSAT_DAL oCLS_gComprobanteSAT_DAL = new CLS_gComprobanteSAT_DAL();
                // The comprobante header table again fills the PDV token, while the class book's
                // header fills the plain token.
                string strPdvmov = oCLS_Maestra.GetHeaderTableName(oCLS_gComprobanteSAT_DAL.BookName.ToString());
                string tablename = strHeaderTableName;
                string strHeaderTableNamePDV = strPdvmov;

                //04/10, Nuevo reporte de Ventas x Cliente
                String stmtReportVentasxCliente = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources.scr_GetVentasCliente_100
                        .Replace("@@TABLENAMEHEADERPDV", strHeaderTableNamePDV)
                        .Replace("@@TABLENAMEHEADER", tablename);

                CLS_ReportBAL oReportBAL = new CLS_ReportBAL();
                // The script above has already had its tokens substituted before this lookup, even
                // though it is used only if the lookup fails.
                CLS_ReportInfo oReportInfo = oReportBAL.GetReport("VentasAlcohol");
                if (oReportInfo == null || oReportInfo.Id <= 0)
                {
                    oReportInfo = new CLS_ReportInfo();
                    oReportInfo.Name = "VentasAlcohol";
                    oReportInfo.Description = "Reporte de Venta de Alcohol por Cliente";
                    oReportInfo.ReportType = (CLS_ReportInfo.eReportType)clsAPI.TipodeReporte.Query;
                    oReportInfo.SQLStatement = stmtReportVentasxCliente;

                    List<CLS_ReportQuestionInfo> aQuestions = new List<CLS_ReportQuestionInfo>();
                    CLS_ReportQuestionInfo oReportQuestion;

                    // This report uses the filter names TRANSFECHA and TRANSFECHA1 instead of @DE
                    // and @HASTA, and asks for no text filter.
                    oReportQuestion = new CLS_ReportQuestionInfo();
                    oReportQuestion.FilterName = "TRANSFECHA";
                    oReportQuestion.FilterPrompt = "Fecha de Factura Del:";
                    oReportQuestion.FieldType = "DATETIME";
                    oReportQuestion.CompareOperator = ">=";
                    oReportQuestion.Obligatorio = true;
                    aQuestions.Add(oReportQuestion);

                    // End of the range with <=, so the end date is inclusive.
                    oReportQuestion = new CLS_ReportQuestionInfo();
                    oReportQuestion.FilterName = "TRANSFECHA1";
                    oReportQuestion.FilterPrompt = "Fecha de Factura Al:";
                    oReportQuestion.FieldType = "DATETIME";
                    oReportQuestion.CompareOperator = "<=";
                    oReportQuestion.Obligatorio = true;
                    aQuestions.Add(oReportQuestion);

                    // Returns Save's result or the unsaved object's Id, depending on
                    // ActualizarPorChk.
                    if (oReportInfo.ActualizarPorChk)
                        return oReportBAL.Save(oReportInfo, aQuestions);
                    else
                        return oReportInfo.Id;
                }
                else
                    return 0;
            }
            catch (Exception Ex)
            {
                // Message text matches the sales-by-customer description above.
                throw new Exception(string.Format("Error al recuperar/crear el reporte de Ventas por Cliente" + Environment.NewLine + "{0}.", Ex.Message));
            }
        }
        /// <summary>
        /// Creates VentaProductoAlcohol; unlike the customer report it needs no table-name lookup.
        /// </summary>
        public int GetOrCreateReportReporteVentasxProducto() //22/09
        {
            try
            {
                // The script is used exactly as stored in the resources, with no token
                // substitution, so any table names in it are fixed in the resource text.
                String stmtBuckData = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources.scr_GetVentasProducto_100;

                CLS_ReportBAL oReportBAL = new CLS_ReportBAL();
                // A match by name returns 0 without touching the stored report.
                CLS_ReportInfo oReportInfo = oReportBAL.GetReport("VentaProductoAlcohol");
                if (oReportInfo == null || oReportInfo.Id <= 0)
                {
                    oReportInfo = new CLS_ReportInfo();
                    oReportInfo.Name = "VentaProductoAlcohol";
                    oReportInfo.Description = "Reporte de Venta por Producto";
                    oReportInfo.ReportType = (CLS_ReportInfo.eReportType)clsAPI.TipodeReporte.Query;
                    oReportInfo.SQLStatement = stmtBuckData;

                    List<CLS_ReportQuestionInfo> aQuestions = new List<CLS_ReportQuestionInfo>();
                    CLS_ReportQuestionInfo oReportQuestion;

                    // Same two mandatory, inclusive date prompts as the customer report.
                    oReportQuestion = new CLS_ReportQuestionInfo();
                    oReportQuestion.FilterName = "TRANSFECHA";
                    oReportQuestion.FilterPrompt = "Fecha de Factura Del:";
                    oReportQuestion.FieldType = "DATETIME";
                    oReportQuestion.CompareOperator = ">=";
                    oReportQuestion.Obligatorio = true;
                    aQuestions.Add(oReportQuestion);

                    oReportQuestion = new CLS_ReportQuestionInfo();
                    oReportQuestion.FilterName = "TRANSFECHA1";
                    oReportQuestion.FilterPrompt = "Fecha de Factura Al:";
                    oReportQuestion.FieldType = "DATETIME";
                    oReportQuestion.CompareOperator = "<=";
                    oReportQuestion.Obligatorio = true;
                    aQuestions.Add(oReportQuestion);

                    // With ActualizarPorChk false nothing is saved and the new object's Id comes
                    // back.
                    if (oReportInfo.ActualizarPorChk)
                        return oReportBAL.Save(oReportInfo, aQuestions);
                    else
                        return oReportInfo.Id;
                }
                else
                    return 0;
            }
            catch (Exception Ex)
            {
                // Wrapped with the product-sales text; the inner message follows on a new line.
                throw new Exception(string.Format("Error al recuperar/crear el reporte de Ventas por Producto" + Environment.NewLine + "{0}.", Ex.Message));
            }
        }
        /// <summary>
        /// Creates ComprasProveedorAlcohol, resolving both header tables as in the customer sales
        /// report.
        /// </summary>
        public int GetOrCreateReportReporteComprasxProveedor() //24/09
        {
            try
            {
                CLS_MAESTRA oCLS_Maestra = new CLS_MAESTRA();
                string strHeaderTableName = oCLS_Maestra.GetHeaderTableName(gMaestraDAL.BookName);
                CLS_gComprobanteSAT_DAL oCLS_gComprobanteSAT_DAL = new CLS_gComprobanteSAT_DAL();
                string strPdvmov = oCLS_Maestra.GetHeaderTableName(oCLS_gComprobanteSAT_DAL.BookName.ToString());
                string tablename = strHeaderTableName;
                string strHeaderTableNamePDV = strPdvmov;

                // The variable reuses the customer-sales name but holds the supplier purchases
                // script; the PDV token is again replaced before its prefix token.
                String stmtReportVentasxCliente = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources.scr_GetComprasProveedor_100
                        .Replace("@@TABLENAMEHEADERPDV", strHeaderTableNamePDV)
                        .Replace("@@TABLENAMEHEADER", tablename);

                CLS_ReportBAL oReportBAL = new CLS_ReportBAL();
                // Looked up under the purchases-by-supplier name; a hit short-circuits to 0.
                CLS_ReportInfo oReportInfo = oReportBAL.GetReport("ComprasProveedorAlcohol");
                if (oReportInfo == null || oReportInfo.Id <= 0)
                {
                    oReportInfo = new CLS_ReportInfo();
                    oReportInfo.Name = "ComprasProveedorAlcohol";
                    oReportInfo.Description = "Reporte de Compras por Proveedor de Alcohol";
                    oReportInfo.ReportType = (CLS_ReportInfo.eReportType)clsAPI.TipodeReporte.Query;
                    // The substituted purchases script becomes the report's statement.
                    oReportInfo.SQLStatement = stmtReportVentasxCliente;

                    List<CLS_ReportQuestionInfo> aQuestions = new List<CLS_ReportQuestionInfo>();
                    CLS_ReportQuestionInfo oReportQuestion;

                    // Same TRANSFECHA / TRANSFECHA1 date range as the sales reports.
                    oReportQuestion = new CLS_ReportQuestionInfo();
                    oReportQuestion.FilterName = "TRANSFECHA";
                    oReportQuestion.FilterPrompt = "Fecha de Factura Del:";
                    oReportQuestion.FieldType = "DATETIME";
                    oReportQuestion.CompareOperator = ">=";
                    oReportQuestion.Obligatorio = true;
                    aQuestions.Add(oReportQuestion);

                    oReportQuestion = new CLS_ReportQuestionInfo();
                    oReportQuestion.FilterName = "TRANSFECHA1";
                    oReportQuestion.FilterPrompt = "Fecha de Factura Al:";
                    oReportQuestion.FieldType = "DATETIME";
                    oReportQuestion.CompareOperator = "<=";
                    oReportQuestion.Obligatorio = true;
                    aQuestions.Add(oReportQuestion);

                    // Save runs only when ActualizarPorChk is true on the new object.
                    if (oReportInfo.ActualizarPorChk)
                        return oReportBAL.Save(oReportInfo, aQuestions);
                    else
                        return oReportInfo.Id;
                }
                else
                    return 0;
            }
            catch (Exception Ex)
            {
                // The wrapping message names purchases by supplier.
                throw new Exception(string.Format("Error al recuperar/crear el reporte de Compras por Proveedor" + Environment.NewLine + "{0}.", Ex.Message));
            }
        }
        /// <summary>
        /// Creates ComprasProductoAlcohol from a script that, like the sales-by-product one, is
        /// stored without tokens.
        /// </summary>
        public int GetOrCreateReportReporteComprasxProducto() //24/09
        {
            try
            {
                // No table names are resolved, so this method does not touch CLS_MAESTRA or the
                // comprobante DAL.
                String stmtBuckData = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources.scr_GetComprasProducto_100;

                CLS_ReportBAL oReportBAL = new CLS_ReportBAL();
                // Existing report found by name gives 0.
                CLS_ReportInfo oReportInfo = oReportBAL.GetReport("ComprasProductoAlcohol");
                if (oReportInfo == null || oReportInfo.Id <= 0)
                {
                    oReportInfo = new CLS_ReportInfo();
                    oReportInfo.Name = "ComprasProductoAlcohol";
                    oReportInfo.Description = "Reporte de Compras por Producto de Alcohol";
                    oReportInfo.ReportType = (CLS_ReportInfo.eReportType)clsAPI.TipodeReporte.Query;
                    oReportInfo.SQLStatement = stmtBuckData;

                    List<CLS_ReportQuestionInfo> aQuestions = new List<CLS_ReportQuestionInfo>();
                    CLS_ReportQuestionInfo oReportQuestion;

                    // Two mandatory date prompts with the same names and operators as the other
                    // purchase and sales reports.
                    oReportQuestion = new CLS_ReportQuestionInfo();
                    oReportQuestion.FilterName = "TRANSFECHA";
                    oReportQuestion.FilterPrompt = "Fecha de Factura Del:";
                    oReportQuestion.FieldType = "DATETIME";
                    oReportQuestion.CompareOperator = ">=";
                    oReportQuestion.Obligatorio = true;
                    aQuestions.Add(oReportQuestion);

                    oReportQuestion = new CLS_ReportQuestionInfo();
                    oReportQuestion.FilterName = "TRANSFECHA1";
                    oReportQuestion.FilterPrompt = "Fecha de Factura Al:";
                    oReportQuestion.FieldType = "DATETIME";
                    oReportQuestion.CompareOperator = "<=";
                    oReportQuestion.Obligatorio = true;
                    aQuestions.Add(oReportQuestion);

                    // Same save-or-return-Id choice as the other methods.
                    if (oReportInfo.ActualizarPorChk)
                        return oReportBAL.Save(oReportInfo, aQuestions);
                    else
                        return oReportInfo.Id;
                }
                else
                    return 0;
            }
            catch (Exception Ex)
            {
                // Wrapped with the product-purchases text.
                throw new Exception(string.Format("Error al recuperar/crear el reporte de Compras por Producto" + Environment.NewLine + "{0}.", Ex.Message));
            }
        }
        #endregion "Report Functions" //21/09/2020, Nuevo para Reportes

        //17/05/2021, Nuevo para reporte AuditaNET
        public int GetOrCreateReportReporteFacturasDuplicadas()
        {
            // Creates FacturasDuplicadas, whose script needs only this class's own header table.
            try
            {
                CLS_MAESTRA oCLS_Maestra = new CLS_MAESTRA();
                // Only @@TABLENAMEHEADER is replaced here; a PDV token in that script would be
                // damaged by this single replace.
                string strHeaderTableName = oCLS_Maestra.GetHeaderTableName(gMaestraDAL.BookName);

                String stmtReporteFacturasDuplicadas = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources.scr_FacturasDuplicadas
                        .Replace("@@TABLENAMEHEADER", strHeaderTableName);

                CLS_ReportBAL oReportBAL = new CLS_ReportBAL();
                // Returns 0 if the report already exists.
                CLS_ReportInfo oReportInfo = oReportBAL.GetReport("FacturasDuplicadas");
                if (oReportInfo == null || oReportInfo.Id <= 0)
                {
                    oReportInfo = new CLS_ReportInfo();
                    oReportInfo.Name = "FacturasDuplicadas";
                    oReportInfo.Description = "Reporte de facturas duplicadas";
                    oReportInfo.ReportType = (CLS_ReportInfo.eReportType)clsAPI.TipodeReporte.Query;
                    oReportInfo.SQLStatement = stmtReporteFacturasDuplicadas;

                    // The question list stays empty, so the report is stored with no filter
                    // prompts and runs over the whole table.
                    List<CLS_ReportQuestionInfo> aQuestions = new List<CLS_ReportQuestionInfo>();

                    // Save receives the empty list when ActualizarPorChk is true.
                    if (oReportInfo.ActualizarPorChk)
                        return oReportBAL.Save(oReportInfo, aQuestions);
                    else
                        return oReportInfo.Id;
                }
                else
                    return 0;
            }
            catch (Exception Ex)
            {
                // The text ends with a period and the format adds another after the inner message.
                throw new Exception(string.Format("Error al recuperar/crear el reporte de Facturas duplicadas." + Environment.NewLine + "{0}.", Ex.Message));
            }
        }

        /// <summary>
        /// Creates HistorialdeSolicitudesXUsuario from a script that reads the history log table
        /// rather than either invoice book.
        /// </summary>
        public int GetOrCreateReportReporteHistorialdeSolicitudesXUsuario()
        {
            try
            {
                CLS_MAESTRA oCLS_Maestra = new CLS_MAESTRA();
                // The book name is the literal AUT_HISTLOGS instead of a DAL property, so it must
                // match how that book is registered.
                string strHeaderTableName = oCLS_Maestra.GetHeaderTableName("AUT_HISTLOGS");

                // Its token @@TABLENAMEAUT_HISTLOGS does not overlap the other tokens, so one
                // replacement covers it.
                String stmtReporteHistorialdeSolicitudesXUsuario = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources.scr_HistorialdeSolicitudesXUsuario
                        .Replace("@@TABLENAMEAUT_HISTLOGS", strHeaderTableName);

                CLS_ReportBAL oReportBAL = new CLS_ReportBAL();
                // A stored report with this name gives 0.
                CLS_ReportInfo oReportInfo = oReportBAL.GetReport("HistorialdeSolicitudesXUsuario");
                if (oReportInfo == null || oReportInfo.Id <= 0)
                {
                    oReportInfo = new CLS_ReportInfo();
                    oReportInfo.Name = "HistorialdeSolicitudesXUsuario";
                    oReportInfo.Description = "Reporte de Historial de Solicitudes por Usuarios";
                    oReportInfo.ReportType = (CLS_ReportInfo.eReportType)clsAPI.TipodeReporte.Query;
                    oReportInfo.SQLStatement = stmtReporteHistorialdeSolicitudesXUsuario;

                    // Like the duplicates report, it is created without any prompts.
                    List<CLS_ReportQuestionInfo> aQuestions = new List<CLS_ReportQuestionInfo>();

                    if (oReportInfo.ActualizarPorChk)
                        return oReportBAL.Save(oReportInfo, aQuestions);
                    else
                        return oReportInfo.Id;
                }
                else
                    return 0;
            }
            catch (Exception Ex)
            {
                // Same wrapping pattern, naming the per-user request history report.
                throw new Exception(string.Format("Error al recuperar/crear el reporte de Historial de Solicitudes por Usuarios" + Environment.NewLine + "{0}.", Ex.Message));
            }
        }

    }
}
