/*
 * Creates reporting objects in the database and imports CFDI XML files into the master book.
 * getClientSupplierResume uses RecordExists to create a grouped summary view only when no object
 * with that name exists. CreateClientSupplierCube creates a cube entry only when none with its
 * name is found; it gets its source report from EnsureReportId, which gets its period lookup from
 * EnsureTabEstId, and then attaches an XML definition taken from the resources. The Resumen
 * methods each build a new CLS_gMaestraSAT_DAL and return its DataTable. ImportComprobante reads a
 * file, parses it as version 3.3 or 3.2, saves the master record with its taxes and payments, and
 * for payroll also saves a receipt, recording errors in a result row instead of throwing.
 */
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.InternalBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.InternalBooks;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.Pagos;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.PROCNASA.DataAccess;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using cfdv3_2 = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2;
using cfdv3_3 = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_3;
using CFDv33Comprobante = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_3.Comprobante;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    public partial class CLS_gMaestraSAT_BAL : CLS_gMaestraBAL
    {
        #region SQL DEFINITIONS

        /// <summary>
        /// Builds and runs CREATE VIEW only when RecordExists reports no object with the view's
        /// name, so a view that already exists keeps its old definition and later edits to this
        /// SELECT only reach new databases. It returns true whenever no exception occurs, and any
        /// failure is rethrown as a new Exception built from the inner message text only.
        /// </summary>
        public bool getClientSupplierResume()
        {
            bool Result = false;
            try
            {
                if (!this.RecordExists(CONSTANTS.VIEW_RESUMENPAGO))
                {
                    StringBuilder sbQuery = new StringBuilder();
                    sbQuery.AppendLine();

                    sbQuery.AppendLine("CREATE VIEW " + CONSTANTS.VIEW_RESUMENPAGO + " ");
                    sbQuery.AppendLine("AS ");
                    sbQuery.AppendLine("SELECT ");
                    sbQuery.AppendFormat("{0}", this.gMaestraDAL.FieldName.TipoComprobante);

                    // Maps the Origen codes 0 to 4 to labels; any other value gives an empty
                    // string, so Origen 3 yields 'RECIBIDOS' and Origen 7 yields ''.
                    sbQuery.AppendFormat(@",TIPODOC= CASE WHEN {0}=0 THEN 'ORIGINALES' 
											WHEN {0}=1 THEN 'ACREEDORES' 
											WHEN {0}=2 THEN 'REFACTURADOS' 
											WHEN {0}=3 THEN 'RECIBIDOS' 
											WHEN {0}=4 THEN 'NOMINAS' 
											ELSE ''  END ", this.gMaestraDAL.FieldName.Origen);

                    // This call and the next one build a single CASE expression and must stay
                    // together: Origen 1 takes the supplier RFC field, Origen 3 the receptor RFC,
                    // and any other origin the emitter RFC.
                    sbQuery.AppendFormat(",RFC = CASE WHEN {0}=1 THEN {1} ", this.gMaestraDAL.FieldName.Origen, CONSTANTS.FIELD_RFCPROVEEDOR);
                    sbQuery.AppendFormat("WHEN {1}=3 THEN {0} ELSE {2} END", this.gMaestraDAL.FieldName.RFCReceptor, this.gMaestraDAL.FieldName.Origen, this.gMaestraDAL.FieldName.RFCEmisor);

                    // Origen 1 shows the emitter's business name and every other origin shows the
                    // receptor's.
                    sbQuery.AppendFormat(",PROVEEDORCliente = CASE WHEN {0}=1 THEN {1} ELSE {2} END", this.gMaestraDAL.FieldName.Origen, this.gMaestraDAL.FieldName.RazonSocialEmisor, this.gMaestraDAL.FieldName.RazonSocialReceptor);

                    // char(2) pads a one-digit month with a trailing space, so Mes 7 gives '7 '
                    // followed by '/' and the four-digit year.
                    sbQuery.AppendFormat(",MES = CONVERT(char(2),{0})+'/'+convert(char(4),{1})", this.gMaestraDAL.FieldName.Mes, this.gMaestraDAL.FieldName.Año);

                    // Each sum adds, row by row, the quotient of the first field by the second,
                    // and negates the total for groups with Origen 0 and TipoComprobante 2. For
                    // example, quotients 10 and 5 in such a group give -15. The CASE can wrap an
                    // aggregate because both tested columns are in the GROUP BY, which keeps them
                    // constant within a group.
                    sbQuery.AppendFormat(",SUMARIZADCFDI40 = CASE WHEN {0}=0  AND {2}=2 THEN ", this.gMaestraDAL.FieldName.Origen, CONSTANTS.FIELD_NOMBREPROVEEDOR, this.gMaestraDAL.FieldName.TipoComprobante);
                    sbQuery.AppendFormat("SUM({0}/{1})*-1 ELSE SUM({0}/{1}) END ", this.gMaestraDAL.FieldName.TipoDeCambio, this.gMaestraDAL.FieldName.Iva);
                    sbQuery.AppendFormat(",SUMARIZADCFDI33 = CASE WHEN {0}=0  AND {2}=2 THEN ", this.gMaestraDAL.FieldName.Origen, CONSTANTS.FIELD_RFCPROVEEDOR, this.gMaestraDAL.FieldName.TipoComprobante);
                    sbQuery.AppendFormat("SUM({0}/{1})*-1 ELSE SUM({0}/{1}) END ", this.gMaestraDAL.FieldName.TipoDeCambio, this.gMaestraDAL.FieldName.Iva);
                    // Unlike the two columns before it, this one always keeps the plain positive
                    // sum, with no sign change for any origin.
                    sbQuery.AppendFormat(",SUMARIZADHOJASCALCULOIVA = SUM({0}/{1}) ", this.gMaestraDAL.FieldName.TipoDeCambio, this.gMaestraDAL.FieldName.Iva);

                    // The same sign rule applies here, with Subtotal as the divisor; IMPORTELIBROS
                    // is again the unsigned sum.
                    sbQuery.AppendFormat(",IMPORTESUBTOTAL = CASE WHEN {0}=0  AND {2}=2 THEN ", this.gMaestraDAL.FieldName.Origen, CONSTANTS.FIELD_NOMBREPROVEEDOR, this.gMaestraDAL.FieldName.TipoComprobante);
                    sbQuery.AppendFormat("SUM({0}/{1})*-1 ELSE SUM({0}/{1}) END ", this.gMaestraDAL.FieldName.TipoDeCambio, this.gMaestraDAL.FieldName.Subtotal);
                    sbQuery.AppendFormat(",IMPORTESUBTOTALCFDI = CASE WHEN {0}=0  AND {2}=2 THEN ", this.gMaestraDAL.FieldName.Origen, CONSTANTS.FIELD_RFCPROVEEDOR, this.gMaestraDAL.FieldName.TipoComprobante);
                    sbQuery.AppendFormat("SUM({0}/{1})*-1 ELSE SUM({0}/{1}) END ", this.gMaestraDAL.FieldName.TipoDeCambio, this.gMaestraDAL.FieldName.Subtotal);
                    sbQuery.AppendFormat(",IMPORTELIBROS = SUM({0}/{1}) ", this.gMaestraDAL.FieldName.TipoDeCambio, this.gMaestraDAL.FieldName.Subtotal);

                    // The same sign rule applies here, with Total as the divisor;
                    // IMPORTETOTALLIBROS is the unsigned sum.
                    sbQuery.AppendFormat(",IMPORTETOTALCFDI33 = CASE WHEN {0}=0  AND {2}=2 THEN ", this.gMaestraDAL.FieldName.Origen, CONSTANTS.FIELD_NOMBREPROVEEDOR, this.gMaestraDAL.FieldName.TipoComprobante);
                    sbQuery.AppendFormat("SUM({0}/{1})*-1 ELSE SUM({0}/{1}) END ", this.gMaestraDAL.FieldName.TipoDeCambio, this.gMaestraDAL.FieldName.Total);
                    sbQuery.AppendFormat(",IMPORTETOTALCFDI40 = CASE WHEN {0}=0  AND {2}=2 THEN ", this.gMaestraDAL.FieldName.Origen, CONSTANTS.FIELD_RFCPROVEEDOR, this.gMaestraDAL.FieldName.TipoComprobante);
                    sbQuery.AppendFormat("SUM({0}/{1})*-1 ELSE SUM({0}/{1}) END ", this.gMaestraDAL.FieldName.TipoDeCambio, this.gMaestraDAL.FieldName.Total);
                    sbQuery.AppendFormat(",IMPORTETOTALLIBROS = SUM({0}/{1}) ", this.gMaestraDAL.FieldName.TipoDeCambio, this.gMaestraDAL.FieldName.Total);

                    // Only rows with Cancelado equal to 0 are summed. Every column used outside an
                    // aggregate, including Año and Mes for MES, has to appear in the GROUP BY, or
                    // SQL Server rejects the CREATE VIEW.
                    sbQuery.AppendFormat(" FROM {1} WHERE {0}=0 GROUP BY {2},{3},{4},{5},{6},{7},{8},{9},{10}", this.gMaestraDAL.FieldName.Cancelado, this.gMaestraDAL.BookName, this.gMaestraDAL.FieldName.Año, this.gMaestraDAL.FieldName.Mes, this.gMaestraDAL.FieldName.TipoComprobante, this.gMaestraDAL.FieldName.Origen, CONSTANTS.FIELD_RFCPROVEEDOR, this.gMaestraDAL.FieldName.RFCEmisor, this.gMaestraDAL.FieldName.RFCReceptor, this.gMaestraDAL.FieldName.RazonSocialEmisor, this.gMaestraDAL.FieldName.RazonSocialReceptor);

                    // Any SQL error raised here reaches the catch below and is rewrapped there.
                    SqlHelper.ExecuteNonQuery(sbQuery.ToString(), this.ConnectionString);
                }

                Result = true;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error al Verificar base de VIEWS {0} ", ex.Message));
            }

            return Result;
        }

        /// <summary>
        /// Returns the id of the report with the fixed name. When the lookup gives null or an Id of
        /// 0 or less, it saves a new report with the SQL below and two mandatory filters and
        /// returns the id from Save. The SQL text is used only on creation, so an existing report
        /// keeps its stored statement.
        /// </summary>
        private int EnsureReportId()
        {
            CLS_ReportQuestionInfo queryInfo;
            CLS_ReportInfo reportInfo;
            int id = 0;

            // The text is stored, not executed. Append does no format substitution, so the
            // numbered braces and the {GUARDATA} and {GUARDATAMaestra} markers stay literal in the
            // saved statement, and the @-parameters are not bound here.
            StringBuilder sb = new StringBuilder(@"SELECT ");
            sb.Append(@"'PERIOD: ' + {1} + ' ' + (SELECT ISNULL(RAZONSOCIAL,NOMBRE) FROM guardataInformacionFiscalEmpresa WHERE RFC={4})+' ' + (SELECT Header1 FROM ");
            sb.Append(@"{0} WHERE id=  {2}) + ' ' + (SELECT Header2 FROM  {0} WHERE id= {3}) AS Titulo, ");
            sb.Append(@"{GUARDATA}.FechaEmision, {GUARDATA}.RFCEmisor, {GUARDATA}.RazonSocialEmisor, ");
            sb.Append(@"{GUARDATA}.RFCReceptor, {GUARDATA}.RazonSocialReceptor, {GUARDATA}.Folio, ");
            sb.Append(@"CASE WHEN {6} =3 THEN {GUARDATA}.SubTotal ELSE (SELECT SubTotal/@IVA FROM {GUARDATA} WHERE ID= gMaesta.id)END AS [SUBTOTAL], ");
            sb.Append(@"CASE WHEN {6} =3 THEN {GUARDATA}.Iva ELSE (SELECT IVA/@IVA FROM {GUARDATA} WHERE ID= gMaesta.id)END AS [Iva], ");
            sb.Append(@"CASE WHEN {6} =3 THEN {GUARDATA}.Total ELSE (SELECT Total/@IVA FROM {GUARDATA} WHERE ID= gMaesta.id)END AS [TOTAL], ");
            sb.Append(@"gMaesta.FechaTimbrado, gMaesta.UUID, ISNULL({GUARDATA}.Cancelado,0) AS Cancelado, ");
            sb.Append(@"(SELECT EmpresaCodigo FROM eCompania)AS DDFiscal, ISNULL({GUARDATA}.ClaveProdServ,'') ClaveProductoServicio, ");
            sb.Append(@"{GUARDATA}.NoCertificado, {GUARDATA}.NumCtaPago, ");
            sb.Append(@"ISNULL({GUARDATA}.TotalRetenIEPS,0)TOTALRETENIEPS, ISNULL({GUARDATA}.TotImpRetenidosIVA,0) TOTIMPRETENIDOSIVA, ");
            sb.Append(@"ISNULL({GUARDATA}.TotImpRetenidosISR,0) TOTIMPRETENIDOSISR, ISNULL({GUARDATA}.TotImpRetenidosISH,0) TOTIMPRETENIDOSISH, ");
            sb.Append(@"RESUMENLIBROS.Texto AS TipoComprobanteMaestra, COALESCE(tb_listcomplemento.COMPLEMENTO, '') AS COMPLEMENTO, ");
            sb.AppendLine(@"gMaesta.clavepedimento,gMaesta.aduana,gMaesta.numedocumento,gMaesta.importefirma,gMaesta.tipocambioaduana,PNICK.Nick,ISNULL({GUARDATA}.Importacion,0) Importacion, M1.Valor AS Campo1, M2.Valor AS Campo2");
            sb.AppendLine(@"FROM {GUARDATAMaestra} gMaesta(NOLOCK) INNER JOIN {GUARDATA} (NOLOCK) ON gMaesta.IDCOMPROBANTE = {GUARDATA}.ID ");
            sb.Append(@"LEFT OUTER JOIN guardataPaginasNickName AS PNICK ON gMaesta.idcomprobante = PNICK.idcomprobante AND {GUARDATA}.Year = PNICK.Año AND {GUARDATA}.Month = PNICK.Mes ");
            sb.Append(@"LEFT OUTER JOIN (SELECT '+' + eBook.dbo.guardataComplemento.COMPLEMENTO AS comp, IDCOMPROBANTE FROM eBook.dbo.guardataComplemento) AS tb_listcomplemento ON tb_listcomplemento.IDCOMPROBANTE = {GUARDATA}.ID LEFT OUTER JOIN (SELECT ID, TEXTO FROM EBOOK.DBO.eBool GROUP BY ID, TEXTO) AS RESUMENLIBROS ");
            sb.Append(@"ON RESUMENLIBROS.ID = gMaesta.IDGRUPOREPORTE  LEFT JOIN guardataComplementoUSerField AS M1 ON gMaesta.IDCOMPROBANTE = M1.IDCOMPROBANTE AND M1.IDCAMPOUSUARIO = 0 ");
            sb.Append(@"LEFT JOIN guardataComplementoUSerField AS M2 ON gMaesta.IDCOMPROBANTE = M2.IDCOMPROBANTE AND M2.IDCAMPOUSUARIO = 1 ");
            sb.AppendLine(@"WHERE  ({GUARDATAMaestra}.TipoComprobante = @TipoComprobante) AND {GUARDATAMaestra}.IDORIGEN = @IDORIGEN AND {GUARDATA}.Year=@ANIO AND {GUARDATA}.Month = @MES and {GUARDATA}.Cancelado IS NULL ");
            // A row passes when any of the OR alternatives holds. The second CASE admits every row
            // whose IDGRUPOREPORTE is not 32, while the retained IVA or ISR test and the eBool
            // text lookups for ids 32, 33 and 34 add other rows.
            sb.AppendLine(@"AND (((1 = CASE WHEN {GuardataMaestra}.IDGRUPOREPORTE <> 32 THEN 0 WHEN([guardataComplemento].COMPLEMENTO LIKE '%dividendos%') AND @Cancelado = 1 THEN 0 WHEN ([guardataComplemento].COMPLEMENTO LIKE '%dividendos%') THEN 0 ELSE 2 END) OR (2 = CASE WHEN {GUARDATAMaestra}.IDGRUPOREPORTE <> 32 THEN 2 ELSE 0 END))  OR ({GUARDATA}.TotImpRetenidosIVA > 0 OR {GUARDATA}.TotImpRetenidosISR > 0 OR {GUARDATAMaestra}.GRUPOREPORTE in (SELECT DISTINCT TEXTO FROM EBOOK.DBO.eBool WHERE ID= 32) OR {GUARDATAMaestra}.GRUPOREPORTE in (SELECT DISTINCT TEXTO FROM EBOOK.DBO.eBool WHERE ID= 33 ) OR {GUARDATAMaestra}.GRUPOREPORTE in (SELECT DISTINCT TEXTO FROM EBOOK.DBO.eBool WHERE ID= 34 ))");
            sb.AppendLine(@"ORDER BY {GUARDATAMaestra}.ClaveProducto");

            string sqlStatement = sb.ToString();

            CLS_ReportBAL reportBAL = new CLS_ReportBAL();

            reportInfo = reportBAL.GetReport("CFDI Mensual por Datos Verificados");
            if (reportInfo == null || reportInfo.Id <= 0)
            {
                reportInfo = new CLS_ReportInfo();
                reportInfo.Name = "CFDI Mensual por Datos Verificados";
                reportInfo.Description = "CFDI Mensual por Datos Verificados";
                reportInfo.ReportType = CLS_ReportInfo.eReportType.gReceivedCfdiClient;
                reportInfo.SQLStatement = sqlStatement;

                List<CLS_ReportQuestionInfo> qList = new List<CLS_ReportQuestionInfo>();
                queryInfo = new CLS_ReportQuestionInfo();
                // First filter: the RFC, mandatory, matched by equality.
                queryInfo.FilterName = CLS_gMaestraBAL.CONSTANTS.FIELD_RFCPROVEEDOR;
                queryInfo.FilterPrompt = "RFC Cliente";
                queryInfo.FieldType = "Texto";
                queryInfo.CompareOperator = "IgualA";
                queryInfo.Obligatorio = true;
                qList.Add(queryInfo);

                queryInfo = new CLS_ReportQuestionInfo();
                // Period filter as a list whose help source comes from EnsureTabEstId; if that
                // returns 0, the filter is saved with HelpId 0.
                queryInfo.FilterName = CLS_gMaestraBAL.CONSTANTS.FIELD_MESAÑO;
                queryInfo.FilterPrompt = "Periodo";
                queryInfo.FieldType = "Lista1";
                queryInfo.CompareOperator = "IgualA";
                queryInfo.Obligatorio = true;
                queryInfo.HelpId = EnsureTabEstId();
                qList.Add(queryInfo);

                id = reportBAL.Save(reportInfo, qList);
            }
            else
                id = reportInfo.Id;

            return id;
        }

        /// <summary>
        /// Returns the id of the first help entry described as "Meses", or inserts one and returns
        /// its new id. When the header table name for "Meses" is null or empty, it returns 0
        /// without searching.
        /// </summary>
        private int EnsureTabEstId()
        {
            new CLS_Book().GetBookId("Meses");
            CLS_MAESTRA maestra = new CLS_MAESTRA();
            string tableName = maestra.GetHeaderTableName("Meses");
            int IdEstadistico = 0;
            if (!string.IsNullOrEmpty(tableName))
            {
                CLS_HELP helpdaol = new CLS_HELP();
                CLS_TabEstInfo eTabInfo = new CLS_TabEstInfo() { Description = "Meses" };
                List<CLS_TabEstInfo> resultCol = helpdaol.FindBy(eTabInfo);
                // If several entries match, the first one in the returned list is used.
                if (resultCol != null && resultCol.Count > 0)
                {
                    IdEstadistico = resultCol[0].Id;

                }
                else
                {
                    eTabInfo.Field1 = "RFC";
                    eTabInfo.Field2 = "Año";
                    // The code is "HELP" followed by the book id of the header table, so a book id
                    // of 15 gives "HELP15".
                    eTabInfo.Code = string.Format("HELP{0}", maestra.GetBookIdbyTableName(tableName));
                    eTabInfo.Header1 = "RFC";
                    eTabInfo.Header2 = "Año";
                    eTabInfo.TableName = tableName;
                    // Insert is called through a cast to CLS_TAB_EST; its returned id is stored on
                    // the info object and then returned.
                    eTabInfo.Id = ((CLS_TAB_EST)helpdaol).Insert(eTabInfo);
                    IdEstadistico = eTabInfo.Id;

                }
            }

            return IdEstadistico;
        }

        /// <summary>
        /// Does nothing when a cube with this name is found. Otherwise it saves a new cube linked
        /// to the report from EnsureReportId, which may itself create the report and its help
        /// entry, and attaches the cube definition file. Any error is rethrown with a
        /// "CreateOlapCube:" prefix and the inner message.
        /// </summary>
        public void CreateClientSupplierCube()
        {
            try
            {
                CLS_OLAPCubeInfo oCubeInfo = new CLS_OLAPCubeInfo();
                oCubeInfo.Name = "CFDI IN/OUT (USD)";

                CLS_OLAPCube olapcubebal = new CLS_OLAPCube();
                List<CLS_OLAPCubeInfo> qCol = olapcubebal.FindBy(oCubeInfo);
                if (qCol == null || qCol.Count <= 0)
                {
                    int NewId = 0;
                    // A new object is built for the save, so the one used as search criteria is
                    // not reused.
                    oCubeInfo = new CLS_OLAPCubeInfo();
                    oCubeInfo.Name = "CFDI IN/OUT (USD)";
                    oCubeInfo.Description = oCubeInfo.Name;
                    oCubeInfo.ReportSourceId = this.EnsureReportId();
                    oCubeInfo.AllowExportExcel = true;
                    oCubeInfo.AllowPrintPreview = true;
                    NewId = olapcubebal.Save(oCubeInfo);
                    oCubeInfo.Id = NewId;
                    oCubeInfo.AllowExportExcel = true;
                    oCubeInfo.AllowPrintPreview = true;


                    CLS_FileAttach oFAtt = new CLS_FileAttach();
                    // The attachment is tied to the cube through IdSec, the new cube id, and
                    // ProgramSec, the cube name. Its content is the resource string encoded as
                    // UTF-8 bytes.
                    CLS_FileAttachInfo FAttInfo = new CLS_FileAttachInfo() { ProgramSec = "CFDI IN/OUT (USD)", IdSec = NewId, AttachDate = DateTime.Now, FileName = "CFDI IN-OUT (USD).ANCube.xml", FileData = UTF8Encoding.UTF8.GetBytes(Properties.Resources.OlapCube20150804171813) };

                    oFAtt.Save(FAttInfo);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("CreateOlapCube: {0}", ex.Message));

            }
        }

        /// <summary>
        /// OBJECT_ID returns NULL when no object with that name exists; the CASE turns this into 0
        /// or 1, and Convert.ToBoolean maps 1 to true. The name is placed directly into the SQL
        /// text inside quotes, and errors are rethrown carrying only their message.
        /// </summary>
        private bool RecordExists(string objectName)
        {

            bool Result;
            try
            {
                StringBuilder sbQuery = new StringBuilder();
                sbQuery.AppendLine("SELECT CASE WHEN OBJECT_ID('" + objectName + "') IS NULL THEN 0 ELSE 1 END");

                Result = Convert.ToBoolean(SqlHelper.ExecuteScalar(sbQuery.ToString(), this.ConnectionString));
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return Result;


        }

        #endregion

        #region Standard Methods

        /// <summary>
        /// Each of these methods creates a new data-layer object per call and returns its DataTable
        /// unchanged, doing no filtering or shaping at this level.
        /// </summary>
        public DataTable GetResumenAnual(int Anio, string Origen)
        {
            CLS_gMaestraSAT_DAL gMaestraSATDAL = new CLS_gMaestraSAT_DAL();

            DataTable dt = gMaestraSATDAL.GetResumenAnual(Anio, Origen);

            return dt;
        }

        /// <summary>
        /// Same as the annual summary, with FechaPago passed through to the data layer as given.
        /// </summary>
        public DataTable GetResumenAnualPagos(int Anio, string Origen, string FechaPago)
        {
            CLS_gMaestraSAT_DAL gMaestraSATDAL = new CLS_gMaestraSAT_DAL();

            DataTable dt = gMaestraSATDAL.GetResumenAnualPagos(Anio, Origen, FechaPago);

            return dt;
        }

        public DataTable GetResumenAnualPagos2(int Anio, string Origen, string FechaPago)
        {
            CLS_gMaestraSAT_DAL gMaestraSATDAL = new CLS_gMaestraSAT_DAL();

            DataTable dt = gMaestraSATDAL.GetResumenAnualPagos2(Anio, Origen, FechaPago);

            return dt;
        }

        /// <summary>
        /// Overrides the base implementation so that monthly summaries come from the SAT data
        /// layer; the cancelled-records flag is passed through unchanged.
        /// </summary>
        public override DataTable GetResumenMensual(int Anio, int Mes, bool MostrarCancelados, string Origen)
        {
            CLS_gMaestraSAT_DAL gMaestraSATDAL = new CLS_gMaestraSAT_DAL();

            DataTable dt = gMaestraSATDAL.GetResumenMensual(Anio, Mes, MostrarCancelados, Origen);

            return dt;
        }

        public override DataTable GetResumenMensualCancelados(int Anio, int Mes, string Origen, string NombreReporte)
        {
            CLS_gMaestraSAT_DAL gMaestraSATDAL = new CLS_gMaestraSAT_DAL();

            DataTable dt = gMaestraSATDAL.GetResumenMensualCancelados(Anio, Mes, Origen, NombreReporte);

            return dt;
        }

        #endregion

        #region Importar

        public string GetVersionComprobante(string XML)
        {
            string Version = XML;
            // The version is decided by whether the text contains "cfdi:comprobante" in any
            // letter case and does not carry version="3.2". Any other text (an empty one included)
            // is taken as 3.2, and a null XML throws.
            if (Version.ToLower().Contains("cfdi:comprobante") && !Version.ToLower().Contains("version=\"3.2\""))
            {
                return CONSTANTS.VERSION33;
            }
            else
            {
                return CONSTANTS.VERSION32;
            }
       
        }

        /// <summary>
        /// Always returns true. A failure is reported only through the FIELD_MESSAGE column of
        /// ResultRow, and is not reported at all when ResultRow is null. When IsValid rejects the
        /// file, nothing is saved and no message is written. BitacoraInfo is replaced at once, so
        /// the caller's instance is discarded, and gMaestraInfo is replaced by the version-specific
        /// GetXMLInfo result.
        /// </summary>
        public bool ImportComprobante(ref CLS_gMaestraInfo gMaestraInfo, ref CLS_BitacoraInfo BitacoraInfo, CLS_CompaniaInfo CompanyInfo, FileInfo file, DataRow ResultRow)
        {
            try
            {
                BitacoraInfo = new CLS_BitacoraInfo();

                CLS_IoXML_BAL ioXMLBAL = new CLS_IoXML_BAL();
                ioXMLBAL.DalvatixInfo = CompanyInfo;
                if (ioXMLBAL.IsValid(file.FullName))
                {
                    // The text is stored before the version check because GetVersionComprobante
                    // reads it from gMaestraInfo.XML; the file is then parsed a second time by
                    // LoadFromFile.
                    gMaestraInfo.XML = ioXMLBAL.ReadTextFile(file.FullName);
                    CLS_gComprobanteInfo gComprobanteInfo = CLS_IoXMLBAL.CreategComprobanteObject(null, gMaestraInfo, 0);

                    // Both objects are created up front. The payroll branch reads obj only when
                    // the version is 3.3 and uses objV32 otherwise.
                    CFDv33Comprobante obj = new CFDv33Comprobante();
                    cfdv3_2.Comprobante objV32 = new cfdv3_2.Comprobante();
                    string versionTimbre = this.GetVersionComprobante(gMaestraInfo.XML);
                    if (versionTimbre == CONSTANTS.VERSION33)
                    {
                        obj = CFDv33Comprobante.LoadFromFile(file.FullName);
                        gMaestraInfo = ioXMLBAL.GetXMLInfo3_3(gMaestraInfo, obj, BitacoraInfo);
                        // The tax and payment lists below are read from ioXMLBAL with no
                        // arguments, so they depend on the state left by the calls in this branch;
                        // the branch must run before them.
                        ioXMLBAL.SetTrasladosLocales33(obj);
                        gComprobanteInfo = ioXMLBAL.CreategComprobanteObject3_3(gComprobanteInfo, obj, file.FullName);
                    }
                    else
                    {
                        objV32 = cfdv3_2.Comprobante.LoadFromFile(file.FullName);
                        gMaestraInfo = ioXMLBAL.GetXMLInfo(gMaestraInfo, objV32, BitacoraInfo);
                        ioXMLBAL.SetTrasladosLocales32(objV32);
                        // Only the 3.2 path calls SetImpuestoISH on gMaestraInfo.
                        ioXMLBAL.SetImpuestoISH(ref gMaestraInfo, objV32);
                        gComprobanteInfo = CLS_IoXMLBAL.CreategComprobanteObject(gComprobanteInfo, objV32, file.FullName);
                        
                    }

                    List<CLS_ImpuestosTrasladosInfo> gITrasInfoCol = ioXMLBAL.GetImpuestosTrasladados();
                    List<CLS_ImpuestosRetencionesInfo> gIRetenInfoCol = ioXMLBAL.GetImpuestosRetenidos();

                    //Se obtienen informaciòn sobre el pago
                    List<CLS_PagoSATInfo> PagoSATCollection = ioXMLBAL.GetPagos();

                    CLS_gMaestraSAT_DAL gMaestraDAL = new CLS_gMaestraSAT_DAL();
                    // The master record is saved before any payroll handling, so a payroll failure
                    // below leaves this record saved and its message recorded.
                    gMaestraInfo.ID = gMaestraDAL.Save(gMaestraInfo, gComprobanteInfo, gITrasInfoCol, gIRetenInfoCol, PagoSATCollection);

                    //Nomina
                    CLS_ReciboSAT_BAL gReciboSATBAL = new CLS_ReciboSAT_BAL();
                    // Origen is checked after GetXMLInfo has replaced gMaestraInfo, so the value
                    // comes from the parsed document.
                    if (gMaestraInfo.Origen == CONSTANTS.ORIGEN_NOMINASRECIBIDOS)
                    {
                        string Message = string.Empty;
                        cfdv3_2.Comprobante Comp = new cfdv3_2.Comprobante();
                        if (versionTimbre == CONSTANTS.VERSION33)
                        {
                            // A 3.3 payroll is copied into the 3.2 shape that the receipt save
                            // takes: the raw complement elements move over unchanged, the receptor
                            // address is filled with empty strings, and ClaveUnidad becomes the
                            // concept unit.
                            Comp.Complemento = new cfdv3_2.ComprobanteComplemento();
                            Comp.Complemento.Any = obj.Complemento.Any;
                            Comp.Emisor = new cfdv3_2.ComprobanteEmisor();
                            Comp.Emisor.rfc = obj.Emisor.Rfc;
                            Comp.Emisor.nombre = obj.Emisor.Nombre;
                            Comp.Receptor = new cfdv3_2.ComprobanteReceptor();
                            Comp.Receptor.rfc = obj.Receptor.Rfc;
                            Comp.Receptor.nombre = obj.Receptor.Nombre;
                            Comp.Receptor.Domicilio = new cfdv3_2.t_Ubicacion();
                            Comp.Receptor.Domicilio.calle = string.Empty;
                            Comp.Receptor.Domicilio.noExterior = string.Empty;
                            Comp.Receptor.Domicilio.noInterior = string.Empty;
                            Comp.Receptor.Domicilio.referencia = string.Empty;
                            Comp.Receptor.Domicilio.colonia = string.Empty;
                            Comp.Receptor.Domicilio.localidad = string.Empty;
                            Comp.Receptor.Domicilio.municipio = string.Empty;
                            Comp.Receptor.Domicilio.estado = string.Empty;
                            Comp.Receptor.Domicilio.pais = string.Empty;
                            Comp.Receptor.Domicilio.codigoPostal = string.Empty;
                            Comp.serie = obj.Serie;
                            Comp.folio = obj.Folio;
                            Comp.Moneda = obj.Moneda;
                            Comp.TipoCambio = obj.TipoCambio.ToString();
                            Comp.metodoDePago = obj.MetodoPago;
                            Comp.condicionesDePago = obj.CondicionesDePago;
                            Comp.formaDePago = obj.FormaPago;
                            Comp.subTotal = obj.SubTotal;
                            Comp.total = obj.Total;
                            Comp.Conceptos = new List<cfdv3_2.ComprobanteConcepto>();

                            foreach (cfdv3_3.ComprobanteConcepto Concepto33 in obj.Conceptos)
                            {
                                cfdv3_2.ComprobanteConcepto Concepto = new cfdv3_2.ComprobanteConcepto();
                                Concepto.cantidad = Concepto33.Cantidad;
                                Concepto.descripcion = Concepto33.Descripcion;
                                Concepto.importe = Concepto33.Importe;
                                Concepto.noIdentificacion = Concepto33.NoIdentificacion;
                                Concepto.unidad = Concepto33.ClaveUnidad;
                                Concepto.valorUnitario = Concepto33.ValorUnitario;
                                Comp.Conceptos.Add(Concepto);
                            }
                            // Indexing element 0 assumes at least one concept. With none, an
                            // exception is raised and caught below, and only its message is
                            // recorded.
                            Comp.Conceptos[0].descripcion = obj.Conceptos[0].Descripcion;
                        }
                        else
                        {
                            Comp = objV32;
                        }

                        // Save returns the payroll key and sets Message through ref, and Message
                        // then decides which fill method runs.
                        gMaestraInfo.ClaveNomina = gReciboSATBAL.Save(file.FullName, Comp, ref Message, gMaestraInfo.uuid);
                        // The payroll type is taken from the first concept's description.
                        gMaestraInfo.TipoNomina = Comp.Conceptos[0].descripcion;

                        if (Message == CONSTANTS.VERSION12)
                        {
                            gReciboSATBAL.FillgMaestraObjectWithRecibo12(ref gMaestraInfo, Comp, ioXMLBAL.ActualDataSet);
                        }
                        else
                        {
                            gReciboSATBAL.FillgMaestraObjectWithRecibo(ref gMaestraInfo, Comp, ioXMLBAL.ActualDataSet, gMaestraInfo.uuid);
                        }
                        // Runs after the fill step and links the saved receipt to the comprobante
                        // through the UUID.
                        gReciboSATBAL.ActualizarComprobanteIdXUUID(gMaestraInfo.ClaveNomina, gMaestraInfo.uuid);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is kept, and processing of this file stops at the
                // point of failure.
                if (ResultRow != null) ResultRow[CONSTANTS.FIELD_MESSAGE] = ex.Message;
            }

            return true;
        }

        #endregion

    }

}
