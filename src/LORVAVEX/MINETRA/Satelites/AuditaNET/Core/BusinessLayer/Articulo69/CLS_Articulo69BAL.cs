/*
 * Checks RFCs against DalvatixService and the article 69 data layer, then turns the results into
 * DataTables, HTML tables, SpreadsheetGear workbooks and emails. Most public members hand their
 * arguments to CLS_Articulo69DAL and return its result, some of them rewrapping errors with a
 * message prefix. A report run starts at SendEmailResult. After checking company and mail settings
 * it calls GetEmailData, which reads a company and emitter config file, opens each company's
 * project database and fills _DsResultadoExitoso, _DsRelatedInvoices and _ResulCoincidencias;
 * CreateWorkbook writes these to an .xls file, which is mailed and may be deleted.
 * ValidateRFCProveedor handles a single RFC, saving or deleting its record and rebuilding the
 * tables held in dsBook. SendEmailResult needs the template that VerifyMailTemplate creates.
 */
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Articulo69;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Articulo69;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.mx.com.dalvatix.www;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.InternalBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.InternalBooks;
using System.Text;
using System.IO;
using LORVAVEX.MINETRA.CoreFoundation.Estuder.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.Estuder.EntityObjects;
using SpreadsheetGear;
using SpreadsheetGear.Data;
using LORVAVEX.PROCNASA.BusinessLayer;
using System.Globalization;
using LORVAVEX.MINETRA.CoreFoundation.CHK_NET.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.Chk_Net.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.DefaultBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Articulo69
{
    /// <summary>
    /// Business layer for the article 69 checks. It wraps CLS_Articulo69DAL, calls DalvatixService,
    /// builds HTML bodies and workbooks, and sends the report. Run results accumulate in instance
    /// fields, so one instance carries the state of one run.
    /// </summary>
    public class CLS_Articulo69BAL
    {
        #region Declarations and Constructors

        #region Constants

        public const string BookName = "RFCArticulo69";
        public const string TemplateVersion = "4.2.1.8";
        /// <summary>
        /// Holds the template key shared by VerifyMailTemplate, which creates that template when it
        /// is missing, and SendEmailResult, which reads it and throws when it is missing.
        /// </summary>
        public struct EmailTemplateNames
        {
            public const string EnvioCorreoListaNegra = "EnvioCorreoArt69";
        }

        #endregion

        #region Variables and Constructors

        /// <summary>
        /// GetSuppliers, GetSuppliersAndClient and GetSuppliersOrClient replace this instance with
        /// a newly built one that keeps the ConnectionString set earlier through the property.
        /// </summary>
        private CLS_Articulo69DAL _CLS_Articulo69DAL = new CLS_Articulo69DAL();
        /// <summary>
        /// Rebuilt empty by CreateCompanyTable at the start of each GetEmailData call, then filled
        /// with one row per company and matching emitter from the config file; each row supplies
        /// the project id and division used to reach that company's database.
        /// </summary>
        DataTable _dtCompanias = new DataTable();
        /// <summary>
        /// Combined result across companies: GetEmailData merges every company's table into it and
        /// adds a placeholder row for a company with no rows. GetEmailData returns it, so it
        /// decides whether SendEmailResult sends anything. Nothing in this class clears it.
        /// </summary>
        DataTable _ResulCoincidencias = new DataTable();
        /// <summary>
        /// One table per company, named with that company's RFC; both CreateWorkbook overloads turn
        /// each table into one worksheet of the same name.
        /// </summary>
        DataSet _DsResultadoExitoso = new DataSet();
        /// <summary>
        /// Set by SendEmailResult from the default company data; a null result there stops the send
        /// with an exception.
        /// </summary>
        private CLS_CompaniaInfo _CompaniaInfo;
        /// <summary>
        /// Replaced with a fresh table on every ValidateRFCProveedor call, so it holds at most one
        /// row: the RFC just checked.
        /// </summary>
        private DataTable _dtResultExito;
        /// <summary>
        /// False until the first ValidateRFCProveedor call has added its tables to dsBook; from
        /// then on that method removes the old tables before adding the new ones.
        /// </summary>
        private bool isTableCreated;
        /// <summary>
        /// Reassigned by both GetEmailData, which leaves the last company's invoices here, and
        /// ValidateRFCProveedor, so it holds whatever the most recent of them stored.
        /// </summary>
        DataTable _dtRelatedInvoices = new DataTable();
        /// <summary>
        /// Invoice tables named like their result tables in _DsResultadoExitoso; the detailed
        /// CreateWorkbook finds a company's invoices through that shared name.
        /// </summary>
        DataSet _DsRelatedInvoices = new DataSet();
        /// <summary>
        /// Holds the latest ValidateRFCProveedor result under ResultadoArticulo69 together with its
        /// invoice table.
        /// </summary>
        DataSet dsBook = new DataSet("Articulo69");

        /// <summary>
        /// GetOrCreateTemplateArticulo69 and GetOrCreateTemplateArticulo69Incidencias look up these
        /// two names and create the templates when missing.
        /// </summary>
        public const string PlantillaArticulo69 = "Notificacion De Estatus Articulo69";
        public const string PlantillaArticulo69Incidencias = "Notificacion de Incidencias De Estatus Articulo69";

        /// <summary>
        /// The constructor sets nothing; the data layer's connection comes from the
        /// ConnectionString property, which callers set before using members that go through
        /// _CLS_Articulo69DAL.
        /// </summary>
        public CLS_Articulo69BAL()
        {

        }
        #endregion
        
        #endregion

        #region Metodos generales de articulo69

        #region Properties del DataAccess
        /// <summary>
        /// 1.1 [Minetra][Articulo69] Se crean las propiedades del DataAccess
        /// </summary>
        public string ConnectionString
        {
            get { return _CLS_Articulo69DAL.ConnectionString; }
            set { _CLS_Articulo69DAL.ConnectionString = value; }
        }

        #endregion

        #region GetEntityObject
        /// <summary>
        /// 1.1 [Minetra][Articulo69] Se crea propiedad que regresa un objeto de entidad articulo69
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public CLS_Articulo69Info GetEntityObject(DataRow row)
        {
            // A DAL failure is rethrown as a plain Exception that carries only the message, so
            // callers lose the original exception type and stack trace.
            try
            {
                return _CLS_Articulo69DAL.GetEntityObject(row);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        #endregion

        #region Insertar
        /// <summary>
        /// 1.1 [Minetra][Articulo69] Se logra insertar un registro a la capa de datos
        /// </summary>
        /// <param name="Dr"></param>
        /// <returns></returns>
        public int Insertar(DataRow Dr)
        {
            // A null row returns 0 without calling the DAL; otherwise the DAL's Insert result is
            // returned unchanged.
            if (Dr != null)
                return _CLS_Articulo69DAL.Insert(Dr);
            else
                return 0;
        }
        #endregion

        #region GetEntityObject
        /// <summary>
        /// 1.1 [Minetra][Articulo69] Se crea propiedad que regresa un objeto entidad mediante un parametro
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public CLS_Articulo69Info GetEntityObject(int id)
        {
            // Looks the record up by id through the DAL; failures come back as a message-only
            // Exception, as in the row overload.
            try
            {
                return _CLS_Articulo69DAL.GetEntityObject(id);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

        }

        #endregion

        #region Save
        /// <summary>
        /// 1.1 [Minetra][Articulo69] Se crea metodo que a partir de un objeto info inserta o actualiza
        /// </summary>
        /// <param name="Articulo69Info"></param>
        /// <returns></returns>
        public int Save(CLS_Articulo69Info Articulo69Info)
        {
            try
            {
                // Null input skips the DAL. An Id above 0 is updated and 0 or a negative Id is
                // inserted; for example Id 7 goes to Update and Id 0 to Insert.
                if (Articulo69Info != null)
                {
                    if (Articulo69Info.Id > 0)
                    {
                        return _CLS_Articulo69DAL.Update(Articulo69Info);
                    }
                    else
                    {
                        return _CLS_Articulo69DAL.Insert(Articulo69Info);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            // Reached only for null input, since both branches above return.
            return 0;
        }

        #endregion

        #region GetSuppliers
        /// <summary>
        /// 1.1 [Minetra][Articulo69] Se crea propiedad que regresa un DataTable con los proveedores
        /// </summary>
        /// <returns></returns>
        public DataTable GetSuppliers()
        {
            try
            {
                DataRow dr = null;

                // Uses the 15-column Articulo69 structure so the table can go straight to
                // ValidateArticulo69B, which needs its RFC and Valido columns; only Id, RFC and
                // RazonSocial are filled here, and the rest stay DBNull.
                DataTable dt = CreateDefaultResultTableStructureArticulo69();
                this._CLS_Articulo69DAL = new CLS_Articulo69DAL() { ConnectionString = this._CLS_Articulo69DAL.ConnectionString };

                var proveedores = _CLS_Articulo69DAL.GetSuppliers();

                // A null or empty supplier list returns the empty table with all its columns,
                // never null.
                if (proveedores != null)
                {
                    if (proveedores.Count > 0)
                    {
                        foreach (var item in proveedores)
                        {
                            dr = dt.NewRow();

                            dr["Id"] = item.Id;
                            dr["RFC"] = item.RFC;
                            dr["RazonSocial"] = item.RazonSocial;
                            dt.Rows.Add(dr);
                        }
                    }
                }
                return dt;
            }
            catch (Exception ex)
            {
                // The prefix tells the caller which step failed; the DAL's own message follows it.
                throw new Exception(string.Format("Ocurrio un error al cargar los proveedores. {0}", ex.Message));
            }
        }

        #endregion

        #region ValidateArticulo69B
        /// <summary>
        /// 1.1 [Minetra][Articulo69] Se crea metodo que a partir de un DataTable valida dicho datatable para proveedores en articulo69
        /// </summary>
        /// <param name="DtProveedores"></param>
        public void ValidateArticulo69B(DataTable DtProveedores)
        {
            // A null table is ignored. Each row is checked in order and marked in place, so the
            // caller reads the results from the same table it passed.
            if (DtProveedores != null)
            {
                foreach (DataRow row in DtProveedores.Rows)
                {
                    this.ValidateArticulo69B(row);
                }
            }
        }
        /// <summary>
        /// 1.1 [Minetra][Articulo69] Se crea metodo que a partir de un DataRow valida dicho row si es de articulo69
        /// </summary>
        /// <param name="row"></param>
        public void ValidateArticulo69B(DataRow row)
        {
            if (row != null)
            {
                // A new service instance is made for each row, so checking a table makes one
                // service call per row.
                DalvatixService Service = new DalvatixService();
                // The row needs an RFC column; a DBNull there becomes an empty string through
                // Convert.ToString.
                Articulo69Bresponse response = Service.ValidateArticulo69BEx(Convert.ToString(row["RFC"]));
                if (response != null)
                {
                    // A listed RFC gets Valido false. A null response and a false flag both reach
                    // the assignment below and get true.
                    if (response.IsArticulo69)
                    {
                        row["Valido"] = false;
                        return;
                    }

                }
                row["Valido"] = true;
            }
        }

        #endregion

        #region GetRelatedInvoices
        /// <summary>
        /// 1.1 [Minetra][Articulo69] Se regresa un datatable con la informacion de facturas relacionadas
        /// </summary>
        /// <returns></returns>
        public DataTable GetRelatedInvoices()
        {
            // Like the other Get pass-throughs down to GetListaRFCById, this returns the DAL's
            // table unchanged and lets its exceptions reach the caller as they are.
            return _CLS_Articulo69DAL.GetRelatedInvoices();
        }
        #endregion

        #region GetRelatedInvoicesByRFC
        /// <summary>
        /// 1.1 [Minetra][Articulo69] Se regresa un datatable con la informacion de facturas relacionadas por medio de un RFC
        /// </summary>
        /// <param name="RFC"></param>
        /// <returns></returns>
        public DataTable GetRelatedInvoicesByRFC(string RFC)
        {
            return _CLS_Articulo69DAL.GetRelatedInvoicesByRFC(RFC);
        }
        #endregion

        #region GetRelatedInvoicesCallBack
        /// <summary>
        /// 1.1 [Minetra][Articulo69] Se regresa un datatable con la informacion de facturas relacionadas callback
        /// </summary>
        /// <param name="CurrentArticle"></param>
        /// <param name="Origin"></param>
        /// <returns></returns>
        public DataTable GetRelatedInvoicesCallBack(int CurrentArticle, int Origin)
        {
            // GetEmailData and ValidateRFCProveedor both call the DAL form of this with 0, 0.
            return _CLS_Articulo69DAL.GetRelatedInvoicesCallBack(CurrentArticle, Origin);
        }
        #endregion

        #region GetListaRFC
        /// <summary>
        /// 1.1 [Minetra][Articulo69] Se regresa un datatable con la lista de RFC porporcionada
        /// </summary>
        /// <returns></returns>
        public DataTable GetListaRFC()
        {
            return _CLS_Articulo69DAL.GetListaRFC();
        }
        #endregion

        #region GetLista_RFC
        /// <summary>
        /// 1.1 [Minetra][Articulo69] Se regresa un datatable unicamente con el RFC
        /// </summary>
        /// <returns></returns>
        public DataTable GetLista_RFC()
        {
            return _CLS_Articulo69DAL.GetLista_RFC();
        }
        #endregion

        #region GetListaRFC2
        /// <summary>
        /// 1.1 [Minetra][Articulo69] Se regresa un datatable con la lista de RFC proporcionada
        /// </summary>
        /// <returns></returns>
        public DataTable GetListaRFC2(bool JustNew = false)
        {
            return _CLS_Articulo69DAL.GetListaRFC2(JustNew);
        }
        #endregion

        #region GetListaRFC
        /// <summary>
        /// 1.1 [Minetra][Articulo69] Se regresa un datatable con la lista de RFC y los datos de la facturacion
        /// </summary>
        /// <param name="FHAINI"></param>
        /// <param name="FHAFIN"></param>
        /// <param name="Campo"></param>
        /// <param name="Origen"></param>
        /// <returns></returns>
        public DataTable GetListaRFC(string FHAINI, string FHAFIN, string Campo, string Origen)
        {
            return _CLS_Articulo69DAL.GetListaRFC(FHAINI, FHAFIN, Campo, Origen);
        }
        /// <summary>
        /// 1.1 [Minetra][Articulo69] Se regresa el datatable con la lista de RFC y los datos de facturas de acuerdo a la lista de RFC obtenida
        /// </summary>
        /// <param name="ListaRFCs"></param>
        /// <returns></returns>
        public DataTable GetListaRFC(string ListaRFCs)
        {
            return _CLS_Articulo69DAL.GetListaRFC(ListaRFCs);
        }
        /// <summary>
        /// 1.1 [Minetra][Articulo69] Se obtienen los datos de un proveedor mediante una lista de Ids proporcionados
        /// </summary>
        /// <param name="ListaRFCs"></param>
        /// <returns></returns>
        public DataTable GetListaRFCById(string ListaRFCs)
        {
            return _CLS_Articulo69DAL.GetListaRFCById(ListaRFCs);
        }
        #endregion

        #region ValidarRFC
        /// <summary>
        /// 1.1 [Minetra][Articulo69] Se regresa el cambio del RFC
        /// </summary>
        /// <param name="RFC"></param>
        /// <param name="Tipo"></param>
        /// <returns></returns>
        public int ValidarRFC(string RFC, string Tipo)
        {
            // ValidateRFCProveedor stores this return value as the Id of its result row.
            return _CLS_Articulo69DAL.ValidarRFC(RFC, Tipo);
        }

        public int ValidarRFC(string RFC, string Tipo, DateTime FechaInicial)
        {
            return _CLS_Articulo69DAL.ValidarRFC(RFC, Tipo, FechaInicial);
        }
        #endregion

        #region Update
        /// <summary>
        /// 1.1 [Minetra][Articulo69] Se actualiza un registro seleccionado
        /// </summary>
        /// <param name="nRow"></param>
        /// <returns></returns>
        public int Update(DataRow nRow)
        {
            return _CLS_Articulo69DAL.Update(nRow);
        }

        /// <summary>
        /// 1.1 [Minetra][Articulo69] Se cambia el estatus mediante una lista de Ids
        /// </summary>
        /// <param name="ListaID"></param>
        /// <param name="Estatus"></param>
        /// <returns></returns>
        public int CambiarEstatusInvestigacion(string ListaID, string Estatus)
        {
            return _CLS_Articulo69DAL.CambiarEstatusInvestigacion(ListaID, Estatus);
        }
        #endregion

        #region ValidarEstatusRFC
        /// <summary>
        /// 1.1 [Minetra][Articulo69] Se valida el estatus del RFC proporcionado
        /// </summary>
        /// <param name="RFC"></param>
        /// <returns></returns>
        public DataTable ValidarEstatusRFC(string RFC)
        {
            // ValidateRFCProveedor reads the Estatus column from the first row of this result.
            return _CLS_Articulo69DAL.ValidarEstatusRFC(RFC);
        }

        public DataTable ValidarEstatusRFC(string RFC, int Origen)
        {
            return _CLS_Articulo69DAL.ValidarEstatusRFC(RFC, Origen);
        }
        #endregion

        #region GetPlantillaArticulo69
        /// <summary>
        /// 1.1 [Minetra][Articulo69] Se regresa la plantilla del email articulo69
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public string GetPlantillaArticulo69(DataTable dt)
        {
            // The count paragraph reads dt.Rows.Count, so dt must not be null; an empty table
            // gives a header-only table and a count of 0.
            var strBuilder = new StringBuilder("<html>");
            strBuilder.AppendLine();
            strBuilder.AppendLine(string.Format("<p>Se visualizan las actualizaciones en los RFC que se consultaron en el servicio dalvatix para la base de datos. Se tienen un total de {0} registros actualizados.</p>", dt.Rows.Count));
            strBuilder.AppendLine("<h2>Resultado Grupo Delta Articulo69B:</h2>");
            strBuilder.AppendLine("<table border=1 cellspacing=1 bordercolor=black width=100%>");
            strBuilder.AppendLine("<tr>");
            strBuilder.AppendLine("<td bgcolor=//CC0066>ID</td>");
            strBuilder.AppendLine("<td bgcolor=//CC0066>RFC</td>");
            strBuilder.AppendLine("<td bgcolor=//CC0066>Razón Social</td>");
            strBuilder.AppendLine("<td bgcolor=//CC0066>Tipo De Persona</td>");
            strBuilder.AppendLine("<td bgcolor=//CC0066>Exitoso</td>");
            strBuilder.AppendLine("<td bgcolor=//CC0066>Resultado</td>");
            strBuilder.AppendLine("<td bgcolor=//CC0066>Fecha Alta</td>");
            strBuilder.AppendLine("<td bgcolor=//CC0066>Fecha Actualización</td>");
            strBuilder.AppendLine("<td bgcolor=//CC0066>Estatus Investigación</td>");
            strBuilder.AppendLine("</tr>");
            foreach (DataRow row in dt.Rows)
            {
                strBuilder.AppendLine("<tr>");
                strBuilder.AppendLine(string.Format("<td>{0}</td>", row["Id"].ToString()));
                strBuilder.AppendLine(string.Format("<td>{0}</td>", row["RFC"].ToString()));
                strBuilder.AppendLine(string.Format("<td>{0}</td>", row["RazonSocial"].ToString()));
                strBuilder.AppendLine(string.Format("<td>{0}</td>", row["Tipo"].ToString()));
                // The text True prints NO under Exitoso; False, and a DBNull (which prints as an
                // empty string), both print SI.
                strBuilder.AppendLine(string.Format("<td>{0}</td>", row["Valido"].ToString() == "True" ? "NO" : "SI"));
                strBuilder.AppendLine(string.Format("<td>{0}</td>", row["Message"].ToString()));
                strBuilder.AppendLine(string.Format("<td>{0}</td>", row["Persona"].ToString()));
                // A DBNull or empty date gives an empty cell; any other text is parsed with the
                // current culture and printed day first with a time, so a date stored as
                // year-month-day text shows 00:00:00.
                string FechaInicial = string.IsNullOrEmpty(row["FhaInicial"].ToString()) ? string.Empty : Convert.ToDateTime(row["FhaInicial"]).ToString(@"dd/MM/yyyy HH:mm:ss");
                strBuilder.AppendLine(string.Format("<td>{0}</td>", FechaInicial));
                string FechaPublicacion = string.IsNullOrEmpty(row["FhaPublicacion"].ToString()) ? string.Empty : Convert.ToDateTime(row["FhaPublicacion"]).ToString(@"dd/MM/yyyy HH:mm:ss");
                strBuilder.AppendLine(string.Format("<td>{0}</td>", FechaPublicacion));
                strBuilder.AppendLine(string.Format("<td>{0}</td>", row["Estatus"].ToString()));
                strBuilder.AppendLine("</tr>");
            }
            strBuilder.AppendLine("</table>");
            strBuilder.AppendLine("<h3>Saludos.</h3>");
            return strBuilder.ToString();
        }

        #endregion

        /// <summary>
        /// Builds the report data from the config file and from each company's own database,
        /// filling _DsResultadoExitoso, _DsRelatedInvoices and _ResulCoincidencias as side effects
        /// and returning the last of them. Errors are swallowed: a config failure returns whatever
        /// was gathered so far, and a company whose lookups fail is skipped while the rest
        /// continue.
        /// </summary>
        private DataTable GetEmailData()
        {
            DataTable dtSucursal = null;
            string XPath = string.Empty;
            // Resetting the company table first keeps rows from an earlier call out of this one.
            this.CreateCompanyTable();
            try
            {
                // The path is relative, so it resolves against the process's current directory;
                // the file is read as XML into one table per element type.
                XPath = "Toys/MandatoryFields.bin";
                DataSet dsConfig = new DataSet();
                dsConfig.ReadXml(XPath);
                // emisorCount tells the inner loop whether the row made before it has been used
                // yet; it goes back to 1 for each company.
                int emisorCount = 1;

                if (dsConfig != null &&
                    dsConfig.Tables.Count > 0)
                {
                    if (dsConfig.Tables.Contains("Compania"))
                    {
                        foreach (DataRow DcompanyRow in dsConfig.Tables["Compania"].Rows)
                        {
                            DataRow dtrCompania = this._dtCompanias.NewRow();

                            if (dsConfig.Tables["Compania"].Columns.Contains("Clave"))
                                dtrCompania["Compania"] = DcompanyRow["Clave"];

                            // With no Emisor table, or an empty one, no row is added for the
                            // company, so that company is not checked.
                            if (dsConfig.Tables.Contains("Emisor") &&
                                dsConfig.Tables["Emisor"].Rows.Count > 0)
                            {
                                // RefCompania must unbox as int; otherwise the cast throws into
                                // the outer catch, which ends the run with whatever was gathered.
                                int refCompania = (int)DcompanyRow["RefCompania"];

                                foreach (DataRow emisorRow in dsConfig.Tables["Emisor"].Rows)
                                {
                                    // After the first match, every later emitter gets a fresh row
                                    // carrying the company key. Example: a company with two
                                    // matching emitters yields two rows, one per emitter; a
                                    // company with no match yields none, and fresh rows made for
                                    // non-matching emitters are discarded.
                                    if (emisorCount > 1)
                                    {
                                        dtrCompania = this._dtCompanias.NewRow();
                                        dtrCompania["Compania"] = DcompanyRow["Clave"];
                                    }

                                    if ((int)emisorRow["RefCompania"] == refCompania)
                                    {
                                        if (dsConfig.Tables["Emisor"].Columns.Contains("Clave"))
                                            dtrCompania["Emisor"] = emisorRow["Clave"];
                                        if (dsConfig.Tables["Emisor"].Columns.Contains("Proyecto"))
                                            dtrCompania["IdProyecto"] = emisorRow["Proyecto"];
                                        if (dsConfig.Tables["Emisor"].Columns.Contains("Division"))
                                            dtrCompania["Division"] = emisorRow["Division"];

                                        this._dtCompanias.Rows.Add(dtrCompania);
                                        emisorCount++;
                                    }
                                }
                                emisorCount = 1;
                            }
                        }
                    }

                    string strConnection = string.Empty;
                    if (this._dtCompanias != null &&
                        this._dtCompanias.Rows.Count > 0)
                    {
                        foreach (DataRow companyRow in this._dtCompanias.Rows)
                        {
                            strConnection = string.Empty;
                            // These license and project calls sit outside the inner try, so a
                            // failure here goes to the outer catch and skips every remaining
                            // company. The project's Ebook server, database, user and password
                            // form this company's connection string.
                            CLS_LicenseServiceProxy licenseProxy = new CLS_LicenseServiceProxy();
                            licenseProxy.LicenseServiceActive();
                            CLS_ProjectInfo projectInfo = new CLS_ProjectInfo();
                            int projectId = (int)companyRow["IdProyecto"];
                            projectInfo = licenseProxy.GetProject(projectId);
                            strConnection = string.Format("Data Source={0};Initial Catalog={1};User ID={2};Password={3}",
                                                          projectInfo.EbookServer,
                                                          projectInfo.EbookDatabase,
                                                          projectInfo.EbookUser,
                                                          projectInfo.EbookPassword);
                            try
                            {
                                // The company info is read from that company's database; its Rfc
                                // names this company's tables in both data sets.
                                CLS_CompaniaInfo companiaInfo = new CLS_CompaniaBAL() { ConnectionString = strConnection }.GetCompaniaInfo();

                                dtSucursal = GetListaRFCSucursales(strConnection, companyRow["Compania"].ToString(), companyRow["Division"].ToString());
                                // Naming both tables with the same RFC is what lets the detailed
                                // CreateWorkbook find this company's invoices. A second company
                                // with the same RFC makes Tables.Add throw a
                                // DuplicateNameException, which the catch below swallows, so that
                                // company is left out.
                                dtSucursal.TableName = companiaInfo.Rfc;
                                this._DsResultadoExitoso.Tables.Add(dtSucursal);
                                // Merge also brings the column schema into the combined table;
                                // AddEmptyCompanyRow writes to columns that must arrive this way
                                // from the branch tables.
                                this._ResulCoincidencias.Merge(dtSucursal);

                                // A separate DAL is built for this company's connection, leaving
                                // the instance's own _CLS_Articulo69DAL and its connection string
                                // untouched.
                                CLS_Articulo69DAL dalSucursal = new CLS_Articulo69DAL() { ConnectionString = strConnection };
                                this._dtRelatedInvoices = dalSucursal.GetRelatedInvoicesCallBack(0, 0);
                                this._dtRelatedInvoices.TableName = companiaInfo.Rfc;
                                this._DsRelatedInvoices.Tables.Add(this._dtRelatedInvoices);

                                // A company with no rows still gets a placeholder row carrying its
                                // key and division, which also makes the combined table non-empty,
                                // so the email is still sent.
                                if (dtSucursal == null || dtSucursal.Rows.Count == 0)
                                    this.AddEmptyCompanyRow(companyRow["Compania"].ToString(), companyRow["Division"].ToString());
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return this._ResulCoincidencias;
        }

        /// <summary>
        /// IdProyecto is typed int so GetEmailData can unbox it directly when it looks up the
        /// project.
        /// </summary>
        private void CreateCompanyTable()
        {
            this._dtCompanias = new DataTable("Companias");
            this._dtCompanias.Columns.Add("Compania", typeof(string));
            this._dtCompanias.Columns.Add("Emisor", typeof(string));
            this._dtCompanias.Columns.Add("IdProyecto", typeof(int));
            this._dtCompanias.Columns.Add("Division", typeof(string));
        }

        /// <summary>
        /// Writes empty strings rather than DBNull in every text column except company and
        /// division, so the placeholder shows blank cells in the report.
        /// </summary>
        private void AddEmptyCompanyRow(string Empresa, string Division)
        {
            DataRow dtr = this._ResulCoincidencias.NewRow();
            dtr["RFC"] = string.Empty;
            dtr["RazonSocial"] = string.Empty;
            dtr["Tipo"] = string.Empty;
            dtr["Origen"] = string.Empty;
            dtr["Compania"] = Empresa;
            dtr["Estatus"] = string.Empty;
            dtr["Sucursal"] = string.Empty;
            dtr["Division"] = Division;
            this._ResulCoincidencias.Rows.Add(dtr);
        }

        /// <summary>
        /// Runs one report: checks company and mail settings, gathers data through GetEmailData,
        /// writes a workbook to a Temp folder, mails it and may delete it. WithDetails equal to
        /// "detallado" picks the detailed workbook; SendMail and DeleteFile act only on the exact
        /// value "S". Failures are rethrown with a prefix, except those GetEmailData swallows and
        /// errors during file deletion.
        /// </summary>
        public void SendEmailResult(string WithDetails,
            string SendMail,string DeleteFile)
        {
            try
            {
                string path = string.Empty;
                CLS_CompaniaBAL ComBll = new CLS_CompaniaBAL();
                
                // Company info is read through CLS_CompaniaBAL's default connection; a null result
                // stops the run before any data is gathered.
                this._CompaniaInfo = ComBll.GetCompaniaInfo();

                if (this._CompaniaInfo == null)
                    throw new Exception("Error. No se cargaron los datos de la compañía.");

                CLS_ClientConfiguration EstuderBAL = new CLS_ClientConfiguration();
                CLS_EstuderConfigurationInfo objEstuderInfo = EstuderBAL.GetConfig();

                if (objEstuderInfo == null)
                    throw new Exception("Error. No se cargaron los datos de la configuración de correo.");

                // The SMTP login must be a valid address because it serves as login, sender and
                // last fallback recipient.
                if (string.IsNullOrWhiteSpace(objEstuderInfo.SmtpLogin) ||
                    !CLS_Email.IsValidEmailAddress(objEstuderInfo.SmtpLogin))
                    throw new Exception("El correo configurado en el sistema es incorrecto o el campo se encuentra vacío, por favor revise la información.");

                // Data is gathered only after the settings checks pass; an empty result also means
                // no workbook is written.
                DataTable dtResult = this.GetEmailData();
                // Si no hay datos no enviamos ningún correo
                if (dtResult == null || dtResult.Rows.Count <= 0)
                    return;

                // The template is read after the data, so a missing template throws only when
                // there is something to send; VerifyMailTemplate creates it.
                CLS_EmailTemplateInfo TemplateInfo = new CLS_EmailTemplate().GetEmailTemplate(EmailTemplateNames.EnvioCorreoListaNegra);

                if (TemplateInfo == null)
                    throw new Exception(string.Format("No se pudo obtener la plantilla '{0}'. ", EmailTemplateNames.EnvioCorreoListaNegra));

                DataSet ds = new DataSet();
                ds.Tables.Add(dtResult);

                string TempPath = Path.Combine(Environment.CurrentDirectory, @"Temp");

                // path starts empty, so the report always goes to the Temp folder under the
                // current directory, which is created when missing.
                if (string.IsNullOrEmpty(path)) path = TempPath;

                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);

                DateTime FechaEnvioCorreo = DateTime.Now;

                // The name joins the report kind and the send time; any WithDetails other than
                // "detallado" gives the general name. The time part uses hyphens, since a colon is
                // not allowed in a Windows file name.
                string reportName = string.Format("{0} - {1}.xls",
                    WithDetails == "detallado" ? "reporte_detallado" : "reporte_general",
                    FechaEnvioCorreo.ToString("yyyy-MM-ddTHH-mm-ss"));

                string fileName = Path.Combine(path, reportName);
                
                    // attach is where the workbook is expected; it joins files only when
                    // CreateWorkbook returns true, and a false return sends the mail without an
                    // attachment.
                    string attach = fileName;
                    try
                    {
                        List<string> files = new List<string>();
                        if (WithDetails == "detallado")
                        {
                            // The detailed form pairs each company's result rows with the invoices
                            // in the invoice table of the same name.
                            if (this.CreateWorkbook(this._DsResultadoExitoso, this._DsRelatedInvoices, path, Path.GetFileNameWithoutExtension(reportName)))
                                files.Add(attach);
                        } else
                        {
                            if (this.CreateWorkbook(this._DsResultadoExitoso, path, Path.GetFileNameWithoutExtension(reportName)))
                                files.Add(attach);
                        }


                        // Recipients come from the first source that applies: ListaEmails.txt in
                        // the current directory, one address per line; else the
                        // semicolon-separated administrator emails; else the SMTP login.
                        string fileEmails = "ListaEmails.txt";

                        List<string> lstEmails = new List<string>();

                        // The file is read twice, once to check for content and once to split it;
                        // each entry is validated untrimmed and stored trimmed.
                        if (File.Exists(fileEmails) && !String.IsNullOrEmpty(File.ReadAllText(fileEmails)))
                        {
                            foreach (var item in File.ReadAllText(fileEmails).Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
                            {
                                if (!string.IsNullOrWhiteSpace(item) && CLS_Email.IsValidEmailAddress(item))
                                    lstEmails.Add(item.Trim());
                            }

                            // A file with content but no valid line falls back to the SMTP login,
                            // so this branch never leaves the list empty.
                            if (lstEmails.Count == 0)
                                lstEmails.Add(objEstuderInfo.SmtpLogin.ToString());
                        }
                        else if (!string.IsNullOrEmpty(objEstuderInfo.AdministratorEmail.ToString()))
                        {

                            // No fallback follows this branch: administrator text with no valid
                            // entry leaves the list empty. Example: three entries with one empty
                            // between semicolons give two candidates, since RemoveEmptyEntries
                            // drops the empty one.
                            foreach (var item in objEstuderInfo.AdministratorEmail.ToString().Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
                            {
                                if (!string.IsNullOrWhiteSpace(item) && CLS_Email.IsValidEmailAddress(item))
                                    lstEmails.Add(item.Trim());
                            }


                        }
                        else
                            lstEmails.Add(objEstuderInfo.SmtpLogin.ToString());


                        // Any value other than "S" still writes the workbook, and may delete it,
                        // but sends nothing.
                        if (SendMail == "S")
                        {

                            CLS_Email.SendEmailMessage(objEstuderInfo.SmtpServer,
                                                         objEstuderInfo.SmtpPort,
                                                         objEstuderInfo.SmtpLogin,
                                                         objEstuderInfo.SmtpPass,
                                                         objEstuderInfo.SmtpLogin,
                                                         TemplateInfo.Subject, lstEmails, TemplateInfo.Subject, TemplateInfo.Body, false, true, files, objEstuderInfo.SmtpSSL);

                        }
                    }
                    finally
                    {
                        try
                        {
                            // This runs even when writing or sending threw, so with DeleteFile "S"
                            // an existing report file is removed. Deletion errors are ignored so
                            // they do not replace the original error.
                            if (File.Exists(fileName) && DeleteFile == "S")
                            {
                                File.Delete(fileName);
                            }
                        }
                        catch
                        {
                        }

                    }
            }
            catch (Exception err)
            {
                // Every failure of the run, including a missing template or invalid mail settings,
                // reaches the caller with this prefix and the inner message.
                throw new Exception(string.Format("No se pudo enviar el correo del artículo 69. {0}", err.Message));
            }
        }

        /// <summary>
        /// Creates the template SendEmailResult needs when it is missing; an existing template is
        /// left as it is, so its subject and body are kept.
        /// </summary>
        public void VerifyMailTemplate()
        {
            try
            {
                CLS_EmailTemplate objTemplateBll = new CLS_EmailTemplate();
                CLS_EmailTemplateInfo objTemplateInfo = objTemplateBll.GetEmailTemplate(CLS_Articulo69BAL.EmailTemplateNames.EnvioCorreoListaNegra);

                /*Si no existe, la agregamos*/
                if (objTemplateInfo == null)
                {
                    CLS_EmailTemplateInfo Template = new CLS_EmailTemplateInfo();
                    Template.Name = CLS_Articulo69BAL.EmailTemplateNames.EnvioCorreoListaNegra;
                    Template.EmailSender = "avisos@correo.example";

                    Template.DisplayName = "LORVAVEX";
                    Template.Subject = "ENVIO DE CORREO GENERAL";
                    #region |Body|
                    Template.Body = "<p align=justify>" +
                                                   "<font face=Tahoma size=1>" +
                                                "Este correo fue generado mediante el módulo de Artículo69.<br /><br />" +
                                                  "Adjunto el reporte {0} generado el {1}.<br /><br />" +
                                                  "<br /><br /><br />" +
                                                        "<font face=Wide Latin color=green size=2>" +
                                                        "Atentamente.<br />" +
                                                        "Equipo Minetra LORVAVEX Teams!" +
                                                        "</font></P>";
                    #endregion
                    // Save runs only on the create path; the method returns nothing either way.
                    objTemplateBll.Save(Template);
                }
            }
            catch (Exception err)
            {
                throw new Exception(string.Format("No se pudo verificar el template del correo: {0}", err.Message));
            }
        }

        #endregion

        #region ValidateRFCProveedor
        /// <summary>
        /// Checks one RFC against the service and updates both the data layer and dsBook. A listed
        /// RFC is recorded through ValidarRFC and gets one result row; a not-listed RFC or a null
        /// response deletes any stored record for it through DeleteByRFC and leaves the result
        /// table empty.
        /// </summary>
        public void ValidateRFCProveedor(string RFCProveedor)
        {
            DalvatixService Service = new DalvatixService();

            try
            {
                // Clearing first drops the previous call's invoices; when no row is added below,
                // this cleared table is the one put into dsBook.
                if (this._dtRelatedInvoices != null)
                    this._dtRelatedInvoices.Clear();

                // Uses the 15-column structure, so GetPlantillaArticulo69 and
                // GetBodyPlantillaArticulo69 can read RazonSocial, Message, Persona and the date
                // columns from this table.
                this._dtResultExito = CreateDefaultResultTableStructureArticulo69();

                if (this._dtResultExito != null)
                    this._dtResultExito.Clear();

                Articulo69response response = Service.ValidateArticulo69Ex(RFCProveedor);

                if (response != null && response.IsArticulo69)
                {
                    // ValidarRFC gets the RFC and type the service returned, not the input, and
                    // its return becomes the row Id.
                    int id = ValidarRFC(response.RFC, response.Tipo);
                    DataTable dtEstatus = ValidarEstatusRFC(response.RFC);

                    DataRow dtr = this._dtResultExito.NewRow();
                    dtr["Id"] = id;
                    dtr["RFC"] = response.RFC;
                    dtr["RazonSocial"] = response.RazonSocial;
                    dtr["Tipo"] = response.Tipo;
                    dtr["Message"] = response.Message;
                    dtr["Persona"] = response.Persona;

                    // A date in year 2000 or earlier is left DBNull, which keeps an unset value
                    // such as DateTime.MinValue, in year 1, out of the row. Kept dates are stored
                    // as year-month-day text.
                    if (response.FechaInicial.Year > 2000)
                        dtr["FhaInicial"] = response.FechaInicial.ToString("yyyy-MM-dd");

                    if (response.FechaPublicacion.Year > 2000)
                        dtr["FhaPublicacion"] = response.FechaPublicacion.ToString("yyyy-MM-dd");

                    // Set from the same flag tested above, so in this branch it is always true.
                    dtr["Valido"] = response.IsArticulo69;
                    // Estatus comes from the first row of ValidarEstatusRFC, or empty text when
                    // that returns no rows.
                    dtr["Estatus"] = dtEstatus != null && dtEstatus.Rows.Count > 0 ? dtEstatus.Rows[0]["Estatus"].ToString() : string.Empty;
                    // Origen is looked up with the input RFC, while ValidarRFC and
                    // ValidarEstatusRFC use the RFC the service returned.
                    dtr["Origen"] = ValidarOrigenRFC(RFCProveedor);
                    this._dtResultExito.Rows.Add(dtr);
                }
                else
                {
                    DeleteByRFC(RFCProveedor);
                }

                // Invoices are fetched again only when a row was added, with the same 0, 0
                // arguments GetEmailData uses.
                if (this._dtResultExito != null && this._dtResultExito.Rows.Count > 0)
                    this._dtRelatedInvoices = GetRelatedInvoicesCallBack(0, 0);

                // On later calls the relation goes first, since a table that still takes part in a
                // relation cannot be removed, and then every table name either branch may have
                // added, because adding a table whose name already exists would throw. The invoice
                // table is named Facturas on the first call and FacturasRelacionadas afterwards.
                if (this.isTableCreated)
                {
                    if (this.dsBook.Relations.Contains("FacturasRelacionadas"))
                        this.dsBook.Relations.Remove("FacturasRelacionadas");

                    if (this.dsBook.Tables.Contains("ResultadoArticulo69"))
                        this.dsBook.Tables.Remove("ResultadoArticulo69");

                    if (this.dsBook.Tables.Contains("FacturasRelacionadas"))
                        this.dsBook.Tables.Remove("FacturasRelacionadas");

                    if (this.dsBook.Tables.Contains("Facturas"))
                        this.dsBook.Tables.Remove("Facturas");

                    this._dtResultExito.TableName = "ResultadoArticulo69";
                    this.dsBook.Tables.Add(this._dtResultExito);
                    this._dtRelatedInvoices.TableName = "FacturasRelacionadas";
                    this.dsBook.Tables.Add(this._dtRelatedInvoices);
                }
                else
                {
                    this._dtResultExito.TableName = "ResultadoArticulo69";
                    this.dsBook.Tables.Add(this._dtResultExito);
                    this._dtRelatedInvoices.TableName = "Facturas";
                    this.dsBook.Tables.Add(this._dtRelatedInvoices);
                    this.isTableCreated = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("No se logró validar el RFC del proveedor. {0}", ex.Message));
            }
        }
        #endregion

        #region CreateWorkbook
        /// <summary>
        /// Writes the detailed report: one worksheet per table in dsResultados, and for each result
        /// row a block with that row under its own header, followed by its invoices under theirs.
        /// It returns false and writes no file on a null argument or a blank name. An exception
        /// reaches the caller with its message, and no file is written.
        /// </summary>
        private bool CreateWorkbook(DataSet dsResultados, DataSet dsFacturas, string path, string fileName)
        {
            try
            {
                if (dsResultados != null && dsFacturas != null && path != null && fileName != null && fileName.Trim() != string.Empty)
                {
                    // The workbook takes the current culture for parsing and formatting.
                    IWorkbook workbook = Factory.GetWorkbook(CultureInfo.CurrentCulture);
                    int sheetIndex = 0;
                    // currentRow is the 1-based sheet row where the next block goes; it goes back
                    // to 0 for each new sheet.
                    int currentRow = 0;
                    // Only 26 letters are available, so a table with more than 26 columns throws
                    // here, and the workbook is not written.
                    char[] columnLetters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();
                    // headerRow is set to dtRenglon.Rows.Count - 1 after each block, when
                    // dtRenglon holds exactly one row, so it stays 0 and each header address reads
                    // row 1 up to the last column letter, applied through the block's range.
                    int headerRow = 0;

                    // Clones copy only the columns, so both scratch tables start empty with the
                    // first table's schema of their set; ImportRow fills columns by name. Either
                    // set having no tables makes Tables[0] throw, and the caller gets that
                    // message.
                    DataTable dtRenglon = dsResultados.Tables[0].Clone();
                    dtRenglon.TableName = "PROVEEDOR";
                    DataTable dtFacturas = dsFacturas.Tables[0].Clone();
                    dtFacturas.TableName = "FacturasRelacionadas";

                    foreach (DataTable table in dsResultados.Tables)
                    {
                        // Sheet 0 comes with the new workbook and takes the first table; every
                        // later table adds one sheet.
                        if (sheetIndex != 0)
                            workbook.Worksheets.Add();

                        IWorksheet worksheet = workbook.Worksheets[sheetIndex];

                        // An empty table still gets its named, empty sheet.
                        if (table.Rows.Count > 0)
                        {
                            string tableName = table.TableName;

                            foreach (DataRow row in table.Rows)
                            {
                                // Each result row is pasted on its own with its header: dtRenglon
                                // holds just this row until it is cleared at the end of the
                                // iteration.
                                dtRenglon.ImportRow(row);

                                currentRow++;
                                // Trace: the first row pastes at A1, header on row 1 and data on
                                // 2. With two invoices currentRow moves to 3, the invoice header
                                // lands on 3 and the invoices on 4 and 5, currentRow becomes 5,
                                // and the next row pastes at A6. Without invoices currentRow
                                // becomes 2 and the next row pastes at A3.
                                IRange range = worksheet.Cells[string.Format("A{0}", currentRow)];
                                range.CopyFromDataTable(dtRenglon, SetDataFlags.None);

                                // The last header letter comes from the column count: 15 columns
                                // give index 14, so the header spans A to O.
                                string headerRange = string.Format("A{0}:{1}{0}", headerRow + 1, columnLetters[dtRenglon.Columns.Count - 1].ToString());
                                range[headerRange].Font.Bold = true;
                                range[headerRange].Interior.Color = System.Drawing.Color.LightGray;
                                // EntireColumn widens each address to the whole column, so J to N
                                // take the text format "@" for the full sheet, whatever row
                                // numbers the address carries.
                                range[string.Format("J{0}:J{1}", headerRow + 2, dtRenglon.Rows.Count.ToString())].EntireColumn.NumberFormat = "@";
                                range[string.Format("K{0}:K{1}", headerRow + 2, dtRenglon.Rows.Count.ToString())].EntireColumn.NumberFormat = "@";
                                range[string.Format("L{0}:L{1}", headerRow + 2, dtRenglon.Rows.Count.ToString())].EntireColumn.NumberFormat = "@";
                                range[string.Format("M{0}:M{1}", headerRow + 2, dtRenglon.Rows.Count.ToString())].EntireColumn.NumberFormat = "@";
                                range[string.Format("N{0}:N{1}", headerRow + 2, dtRenglon.Rows.Count.ToString())].EntireColumn.NumberFormat = "@";

                                // Invoices come from the invoice table with the same name as the
                                // current result table, filtered on this row's RFC; a missing
                                // table of that name makes Select throw and ends the workbook with
                                // that error.
                                DataRow[] facturas = dsFacturas.Tables[tableName].Select(string.Format("RFC = '{0}'", row["RFC"]));

                                if (facturas != null && facturas.Length != 0)
                                {
                                    // Merge brings the matching rows into dtFacturas, which is
                                    // empty here because it is cleared at the end of every
                                    // iteration.
                                    dtFacturas.Merge(facturas.CopyToDataTable());

                                    // Adding 2 steps past the result header and its single data
                                    // row, so the invoice block starts right below them.
                                    currentRow += 2;
                                    IRange rangeFacturas = worksheet.Cells[string.Format("A{0}", currentRow)];
                                    rangeFacturas.CopyFromDataTable(dtFacturas, SetDataFlags.None);

                                    string headerFacturas = string.Format("A{0}:{1}{0}", headerRow + 1, columnLetters[dtFacturas.Columns.Count - 1].ToString());
                                    rangeFacturas[headerFacturas].Font.Bold = true;
                                    rangeFacturas[headerFacturas].Interior.Color = System.Drawing.Color.LightGray;
                                    // O and P get the text format only when invoices are pasted;
                                    // like J to N, the whole columns change.
                                    range[string.Format("O{0}:O{1}", headerRow + 2, dtRenglon.Rows.Count.ToString())].EntireColumn.NumberFormat = "@";
                                    range[string.Format("P{0}:P{1}", headerRow + 2, dtRenglon.Rows.Count.ToString())].EntireColumn.NumberFormat = "@";

                                    // currentRow now points at the last invoice row; the next
                                    // iteration's increment moves to the row below.
                                    currentRow += dtFacturas.Rows.Count;
                                    headerRow = dtRenglon.Rows.Count - 1;
                                    dtRenglon.Clear();
                                    dtFacturas.Clear();
                                }
                                else
                                {
                                    // Moves past the single data row so the next block starts
                                    // directly below it.
                                    currentRow++;
                                    headerRow = dtRenglon.Rows.Count - 1;
                                    dtRenglon.Clear();
                                    dtFacturas.Clear();
                                }
                            }
                        }

                        // Columns are fitted to their content and the sheet takes the table's
                        // name, the company RFC in a report run.
                        worksheet.UsedRange.Columns.AutoFit();
                        worksheet.Name = table.TableName;
                        currentRow = 0;
                        sheetIndex++;
                    }

                    // The path passes through PROCNASA.Funciones.mod_path_ before the name and
                    // .xls are appended; FileFormat.Excel8 writes the Excel 97-2003 format.
                    string file = string.Concat(PROCNASA.Funciones.mod_path_(path), fileName, ".xls");
                    workbook.SaveAs(file, FileFormat.Excel8);
                    workbook.Close();
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Writes the general report: each table in dsResultados goes to its own sheet at A1 with a
        /// bold grey header row. It returns false and writes no file on a null argument or a blank
        /// name. An exception reaches the caller with its message.
        /// </summary>
        private bool CreateWorkbook(DataSet dsResultados, string path, string fileName)
        {
            try
            {
                if (dsResultados != null && path != null && fileName != null && fileName.Trim() != string.Empty)
                {
                    IWorkbook workbook = Factory.GetWorkbook(CultureInfo.CurrentCulture);
                    int sheetIndex = 0;
                    char[] columnLetters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();

                    // One sheet per table in the data set's order; each non-empty table is pasted
                    // whole at A1 with its header row.
                    foreach (DataTable table in dsResultados.Tables)
                    {
                        if (sheetIndex != 0)
                            workbook.Worksheets.Add();

                        IWorksheet worksheet = workbook.Worksheets[sheetIndex];

                        if (table.Rows.Count > 0)
                        {
                            IRange range = worksheet.Cells["A1"];
                            range.CopyFromDataTable(table, SetDataFlags.None);

                            // Same 26-column limit as the detailed workbook: more columns throw,
                            // and the workbook is not written.
                            string headerRange = string.Format("A1:{0}1", columnLetters[table.Columns.Count - 1].ToString());
                            range[headerRange].Font.Bold = true;
                            range[headerRange].Interior.Color = System.Drawing.Color.LightGray;
                            // With one data row the address reads J1:J1; either way EntireColumn
                            // gives all of column J the text format, and likewise K to N.
                            range[string.Format("J1:J{0}", table.Rows.Count.ToString())].EntireColumn.NumberFormat = "@";
                            range[string.Format("K1:K{0}", table.Rows.Count.ToString())].EntireColumn.NumberFormat = "@";
                            range[string.Format("L1:L{0}", table.Rows.Count.ToString())].EntireColumn.NumberFormat = "@";
                            range[string.Format("M1:M{0}", table.Rows.Count.ToString())].EntireColumn.NumberFormat = "@";
                            range[string.Format("N1:N{0}", table.Rows.Count.ToString())].EntireColumn.NumberFormat = "@";
                        }

                        worksheet.UsedRange.Columns.AutoFit();
                        worksheet.Name = table.TableName;
                        sheetIndex++;
                    }

                    string file = string.Concat(PROCNASA.Funciones.mod_path_(path), fileName, ".xls");
                    workbook.SaveAs(file, FileFormat.Excel8);
                    workbook.Close();
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        #endregion

        #region GetListaRFCSucursales
        /// <summary>
        /// 1.1 [Minetra][Articulo69] Se regresa el datatable con la lista de RFC y los datos de facturas de acuerdo a la lista de RFC proporcionada
        /// </summary>
        /// <param name="ConexionSucursales"></param>
        /// <param name="Empresa"></param>
        /// <param name="Division"></param>
        /// <returns></returns>
        public DataTable GetListaRFCSucursales(string ConexionSucursales, string Empresa, string Division)
        {
            // Uses the connection string passed in, not the ConnectionString property;
            // GetEmailData passes the string built for each company's project.
            return _CLS_Articulo69DAL.GetRFCSListaNegra(ConexionSucursales, Empresa, Division);
        }

        public DataTable GetListaRFCSucursalesDetallado(string ConexionSucursales, string Empresa, string Division)
        {
            // The detailed form of the same query, taking the same arguments; GetEmailData calls
            // only the form above.
            return _CLS_Articulo69DAL.GetRFCSListaNegraDetallado(ConexionSucursales, Empresa, Division);
        }
        #endregion
       

        #region GetSuppliersAndClient
        /// <summary>
        /// 1.1 [Minetra][Articulo69] Se regresa un datatable con los proveedores y clientes
        /// </summary>
        /// <returns></returns>
        public DataTable GetSuppliersAndClient()
        {
            try
            {
                DataRow dr = null;

                // Uses the 21-column B structure; only Id, RFC, RazonSocial and Origen are filled,
                // and the rest stay DBNull.
                DataTable dt = CreateDefaultResultTableStructureArticulo69B();
                this._CLS_Articulo69DAL = new CLS_Articulo69DAL() { ConnectionString = this._CLS_Articulo69DAL.ConnectionString };

                // Both lists are read before any row is built, so a failure in either returns no
                // rows at all.
                var proveedores = _CLS_Articulo69DAL.GetSuppliers();
                var clientes = _CLS_Articulo69DAL.GetClients();

                if (proveedores != null)
                {
                    if (proveedores.Count > 0)
                    {
                        foreach (var item in proveedores)
                        {
                            dr = dt.NewRow();

                            dr["Id"] = item.Id;
                            dr["RFC"] = item.RFC;
                            dr["RazonSocial"] = item.RazonSocial;
                            dr["Origen"] = "PROVEEDOR";
                            dt.Rows.Add(dr);
                        }
                    }
                }
                // Clients follow suppliers; a party in both lists appears twice with the same RFC,
                // once per Origen tag.
                if (clientes != null)
                {
                    if (clientes.Count > 0)
                    {
                        foreach (var item in clientes)
                        {
                            dr = dt.NewRow();

                            dr["Id"] = item.Id;
                            dr["RFC"] = item.RFC;
                            dr["RazonSocial"] = item.RazonSocial;
                            dr["Origen"] = "CLIENTE";
                            dt.Rows.Add(dr);
                        }
                    }
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Ocurrio un error al cargar los proveedores. {0}", ex.Message));
            }
        }
        /// <summary>
        /// Origen must be exactly PROVEEDOR or CLIENTE, case included; any other value leaves both
        /// lists null and returns the empty table with its columns.
        /// </summary>
        public DataTable GetSuppliersOrClient(string Origen)
        {
            try
            {
                DataRow dr = null;

                DataTable dt = CreateDefaultResultTableStructureArticulo69B();
                this._CLS_Articulo69DAL = new CLS_Articulo69DAL() { ConnectionString = this._CLS_Articulo69DAL.ConnectionString };

                List<CLS_SupplierInfo> proveedores = null;
                if (Origen == "PROVEEDOR") proveedores = _CLS_Articulo69DAL.GetSuppliers();

                List<CLS_ClientInfo> clientes = null;
                if (Origen == "CLIENTE") clientes = _CLS_Articulo69DAL.GetClients();
                if (proveedores != null)
                {
                    if (proveedores.Count > 0)
                    {
                        foreach (var item in proveedores)
                        {
                            dr = dt.NewRow();

                            dr["Id"] = item.Id;
                            dr["RFC"] = item.RFC;
                            dr["RazonSocial"] = item.RazonSocial;
                            dr["Origen"] = "PROVEEDOR";
                            dt.Rows.Add(dr);
                        }
                    }
                }
                if (clientes != null)
                {
                    if (clientes.Count > 0)
                    {
                        foreach (var item in clientes)
                        {
                            dr = dt.NewRow();

                            dr["Id"] = item.Id;
                            dr["RFC"] = item.RFC;
                            dr["RazonSocial"] = item.RazonSocial;
                            dr["Origen"] = "CLIENTE";
                            dt.Rows.Add(dr);
                        }
                    }
                }
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Ocurrio un error al cargar los proveedores. {0}", ex.Message));
            }
        }
        #endregion

        #region ValidarOrigenRFC
        /// <summary>
        /// 1.1 [Minetra][Articulo69] Se regresa un string con el origen del RFC
        /// </summary>
        /// <param name="RFC"></param>
        /// <returns></returns>
        public string ValidarOrigenRFC(string RFC)
        {
            // ValidateRFCProveedor stores this in the Origen column of its result row.
            return _CLS_Articulo69DAL.ValidarOrigenRFC(RFC);
        }
        #endregion

        #region GetListaRFC
        /// <summary>
        /// 1.1 [Minetra][Articulo69] Se regresa un datatable con la lista de RFC y los datos de facturas que se muestra en el data grid
        /// </summary>
        /// <param name="FHAINI"></param>
        /// <param name="FHAFIN"></param>
        /// <param name="Campo"></param>
        /// <param name="Origen"></param>
        /// <param name="ListaRFCs"></param>
        /// <returns></returns>
        public DataTable GetListaRFC(string FHAINI, string FHAFIN, string Campo, string Origen, string ListaRFCs)
        {
            return _CLS_Articulo69DAL.GetListaRFC(FHAINI, FHAFIN, Campo, Origen, ListaRFCs);
        }

        #endregion

        #region DeleteByRFC
        /// <summary>
        /// 1.1 [Minetra][Articulo69] Se eliminan registros por medio de un RFC proporcionado
        /// </summary>
        /// <param name="RFC"></param>
        /// <returns></returns>
        public int DeleteByRFC(string RFC)
        {
            // ValidateRFCProveedor calls this when the service does not report the RFC as listed.
            return _CLS_Articulo69DAL.DeleteByRFC(RFC);
        }
        #endregion

        #region LoadBlacklistIndividual
        public void LoadBlacklistIndividual(PROCNASA.BackgroundTask.CLS_BackgroundCallBack CallBack)
        {
            // The callback goes to the DAL as given; exceptions reach the caller without a
            // wrapper.
            _CLS_Articulo69DAL.LoadBlacklistIndividual(CallBack);
        }
        #endregion

        #region GetBoletinados
        public DataTable GetBoletinados(int tipo)
        {
            try
            {
                // tipo goes to the DAL as given; a failure is rethrown as a new Exception whose
                // text adds the DAL message to a fixed prefix.
                var result = this._CLS_Articulo69DAL.GetBoletinados(tipo);
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("No se logró obtener la lista de contribuyentes. {0}.", ex.Message));
            }
        }
        #endregion

        #region GetBoletinadosRFC
        public DataTable GetBoletinadosRFC(string RFCS)
        {
            try
            {
                var result = this._CLS_Articulo69DAL.GetBoletinadosRFC(RFCS);
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("No se logró obtener la lista de contribuyentes. {0}.", ex.Message));
            }
        }
        #endregion

        #region isVerifiedToday
        public bool isVerifiedToday()
        {
            try
            {
                // The result comes straight from the DAL; only the error text is reworded.
                var result = this._CLS_Articulo69DAL.isVerifiedToday();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("No se logró obtener la lista de contribuyentes. {0}.", ex.Message));
            }
        }

        public DateTime FechaActualizacion()
        {
            // Unlike its neighbours this has no try block, so DAL exceptions reach the caller
            // unchanged.
            return _CLS_Articulo69DAL.FechaActualizacion();
        }
        #endregion

        #region DeleteRFC
        public int DeleteRFC()
        {
            try
            {
                // Takes no filter, so the DAL alone decides which records go; errors get a
                // deletion-specific prefix.
                var result = this._CLS_Articulo69DAL.DeleteRFC();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("No se logró eliminar la lista de contribuyentes. {0}.", ex.Message));
            }
        }

        #endregion

        #region CreateDefaultResultTableStructureRelatedInvoices
        public DataTable CreateDefaultResultTableStructureRelatedInvoices()
        {
            DataTable dtResult = new DataTable("RelatedInvoices");

            // Defines 12 columns; the amount columns are decimal and Id is Int16, which holds
            // values only up to 32767.
            dtResult.Columns.Add("Id", typeof(Int16));
            dtResult.Columns.Add("RFC", typeof(string));
            dtResult.Columns.Add("RazonSocial", typeof(string));
            dtResult.Columns.Add("NumOrden", typeof(string));
            dtResult.Columns.Add("Poliza", typeof(string));
            dtResult.Columns.Add("Concepto", typeof(string));
            dtResult.Columns.Add("CtoDebe", typeof(decimal));
            dtResult.Columns.Add("CtoHaber", typeof(decimal));
            dtResult.Columns.Add("Saldo", typeof(decimal));
            dtResult.Columns.Add("TotalDebe", typeof(decimal));
            dtResult.Columns.Add("TotalHaber", typeof(decimal));
            dtResult.Columns.Add("IsProveedor", typeof(bool));

            return dtResult;
        }

        #endregion

        #region CreateDefaultResultTableStructureArticulo69
        /// <summary>
        /// 1.1 [Minetra][Articulo69] Se regresa datatable con la estructura mapeada a la capa de datos
        /// </summary>
        /// <returns></returns>
        public DataTable CreateDefaultResultTableStructureArticulo69()
        {
            // 15 columns named Articulo69, the table name GetBookStructure uses for the book and
            // its header table.
            DataTable dtResult = new DataTable("Articulo69");

            DataColumn IsCheckColumn = dtResult.Columns.Add("IsCheck", typeof(bool));
            DataColumn IdColumn = dtResult.Columns.Add("Id", typeof(long));
            DataColumn RFCColumn = dtResult.Columns.Add("RFC", typeof(string));
            dtResult.Columns.Add("RazonSocial", typeof(string));
            dtResult.Columns.Add("Tipo", typeof(string));
            dtResult.Columns.Add("Valido", typeof(bool));
            dtResult.Columns.Add("Estatus", typeof(string));
            dtResult.Columns.Add("Message", typeof(string));
            dtResult.Columns.Add("Persona", typeof(string));
            // The date columns are strings, so ValidateRFCProveedor stores dates as text and the
            // HTML builders parse them back.
            dtResult.Columns.Add("FhaInicial", typeof(string));
            dtResult.Columns.Add("FhaPublicacion", typeof(string));
            dtResult.Columns.Add("FhaAlta", typeof(string));
            dtResult.Columns.Add("FhaUpdate", typeof(string));
            dtResult.Columns.Add("FhaEstatus", typeof(string));
            dtResult.Columns.Add("Origen", typeof(string));

            return dtResult;
        }
        #endregion

        #region CreateDefaultResultTableStructureArticulo69B
        /// <summary>
        /// 1.1 [Minetra][Articulo69] Se regresa datatable con la estructura mapeada a la capa de datos
        /// </summary>
        /// <returns></returns>
        public DataTable CreateDefaultResultTableStructureArticulo69B()
        {
            // Same table name as the structure above but 21 columns; GetSuppliersAndClient and
            // GetSuppliersOrClient fill it.
            DataTable dtResult = new DataTable("Articulo69");

            DataColumn IsCheckColumn = dtResult.Columns.Add("IsCheck", typeof(bool));
            DataColumn IdColumn = dtResult.Columns.Add("Id", typeof(long));
            DataColumn RFCColumn = dtResult.Columns.Add("RFC", typeof(string));
            dtResult.Columns.Add("RazonSocial", typeof(string));
            dtResult.Columns.Add("Tipo", typeof(string));
            dtResult.Columns.Add("noencontrado", typeof(string));
            dtResult.Columns.Add("Estatus_SinTablaSAT", typeof(string));
            dtResult.Columns.Add("Estatus_TablaSAT", typeof(string));
            dtResult.Columns.Add("NumOfioGlobalPresuncion", typeof(string));
            dtResult.Columns.Add("FhaPublicacionSatPresuncion", typeof(string));
            dtResult.Columns.Add("NumOfioGlobalDefinitivo", typeof(string));
            dtResult.Columns.Add("FhaPublicacionSatDefinitivo", typeof(string));
            dtResult.Columns.Add("NumOfioGlobalVigentes", typeof(string));
            dtResult.Columns.Add("FhaPublicacionSatVigentes", typeof(string));
            dtResult.Columns.Add("ProveedorCliente", typeof(string));
            dtResult.Columns.Add("FhaAlta", typeof(string));
            dtResult.Columns.Add("FhaUpdate", typeof(string));
            dtResult.Columns.Add("FhaEstatus", typeof(string));
            dtResult.Columns.Add("Valido", typeof(bool));
            dtResult.Columns.Add("Estatus", typeof(string));
            dtResult.Columns.Add("Origen", typeof(string));

            return dtResult;
        }
        #endregion

        #region GetFieldCollectionStructure
        public CLS_Template_Field_Collection GetFieldCollectionStructure()
        {
            CLS_Template_Fields field = null;

            // Describes 13 fields, one per column of the Articulo69 structure except IsCheck and
            // Id, laid out in one column at X 5: Y grows by 20 from 20 to 260 and each field is
            // 112 wide.
            CLS_Template_Field_Collection fieldCollection = new CLS_Template_Field_Collection();

            // field points at a new object before each group of assignments, so no two entries in
            // the collection share one.
            CLS_Template_Fields F02 = new CLS_Template_Fields();
            field = F02;
            field.Coord_X = 5;
            field.Coord_Y = 20;
            field.Description = "RFC";
            field.Documentation = string.Empty;
            field.FieldName = "RFC";
            field.FieldType = "Entero";
            field.Length = 50;
            field.Width = 112;
            field.SectionType = 'E';
            field.TabIndex = 1;
            fieldCollection.Add(field);

            CLS_Template_Fields F03 = new CLS_Template_Fields();
            field = F03;
            field.Coord_X = 5;
            field.Coord_Y = 40;
            field.Description = "RazonSocial";
            field.Documentation = string.Empty;
            field.FieldName = "RazonSocial";
            field.FieldType = "Entero";
            field.Length = 1000;
            field.Width = 112;
            field.SectionType = 'E';
            field.TabIndex = 2;
            fieldCollection.Add(field);

            field = new CLS_Template_Fields();
            field.Coord_X = 5;
            field.Coord_Y = 60;
            field.Description = "Valido";
            field.Documentation = string.Empty;
            field.FieldName = "Valido";
            field.FieldType = "Booleano";
            field.Length = 2;
            field.Width = 112;
            field.SectionType = 'E';
            field.TabIndex = 3;
            fieldCollection.Add(field);

            field = new CLS_Template_Fields();
            field.Coord_X = 5;
            field.Coord_Y = 80;
            field.Description = "Tipo";
            field.Documentation = string.Empty;
            field.FieldName = "Tipo";
            field.FieldType = "Entero";
            field.Length = 50;
            field.Width = 112;
            field.SectionType = 'E';
            field.TabIndex = 4;
            fieldCollection.Add(field);

            field = new CLS_Template_Fields();
            field.Coord_X = 5;
            field.Coord_Y = 100;
            field.Description = "Estatus";
            field.Documentation = string.Empty;
            field.FieldName = "Estatus";
            field.FieldType = "Entero";
            field.Length = 500;
            field.Width = 112;
            field.SectionType = 'E';
            // TabIndex runs 1 to 4 and then jumps to 15; FhaPublicacion, FhaAlta, FhaUpdate and
            // FhaEstatus all use 19.
            field.TabIndex = 15;
            fieldCollection.Add(field);

            field = new CLS_Template_Fields();
            field.Coord_X = 5;
            field.Coord_Y = 120;
            field.Description = "Message";
            field.Documentation = string.Empty;
            field.FieldName = "Message";
            field.FieldType = "Entero";
            field.Length = 8000;
            field.Width = 112;
            field.SectionType = 'E';
            field.TabIndex = 16;
            fieldCollection.Add(field);

            field = new CLS_Template_Fields();
            field.Coord_X = 5;
            field.Coord_Y = 140;
            field.Description = "Persona";
            field.Documentation = string.Empty;
            field.FieldName = "Persona";
            field.FieldType = "Entero";
            field.Length = 2;
            field.Width = 112;
            field.SectionType = 'E';
            field.TabIndex = 17;
            fieldCollection.Add(field);

            field = new CLS_Template_Fields();
            field.Coord_X = 5;
            field.Coord_Y = 160;
            field.Description = "FhaInicial";
            field.Documentation = string.Empty;
            field.FieldName = "FhaInicial";
            field.FieldType = "Fecha";
            field.Length = 100;
            field.Width = 112;
            field.SectionType = 'E';
            field.TabIndex = 18;
            fieldCollection.Add(field);

            field = new CLS_Template_Fields();
            field.Coord_X = 5;
            field.Coord_Y = 180;
            field.Description = "FhaPublicacion";
            field.Documentation = string.Empty;
            field.FieldName = "FhaPublicacion";
            field.FieldType = "Fecha";
            field.Length = 100;
            field.Width = 112;
            field.SectionType = 'E';
            field.TabIndex = 19;
            fieldCollection.Add(field);

            field = new CLS_Template_Fields();
            field.Coord_X = 5;
            field.Coord_Y = 200;
            field.Description = "FhaAlta";
            field.Documentation = string.Empty;
            field.FieldName = "FhaAlta";
            field.FieldType = "Fecha";
            field.Length = 100;
            field.Width = 112;
            field.SectionType = 'E';
            field.TabIndex = 19;
            fieldCollection.Add(field);

            field = new CLS_Template_Fields();
            field.Coord_X = 5;
            field.Coord_Y = 220;
            field.Description = "FhaUpdate";
            field.Documentation = string.Empty;
            field.FieldName = "FhaUpdate";
            field.FieldType = "Fecha";
            field.Length = 100;
            field.Width = 112;
            field.SectionType = 'E';
            field.TabIndex = 19;
            fieldCollection.Add(field);

            field = new CLS_Template_Fields();
            field.Coord_X = 5;
            field.Coord_Y = 240;
            field.Description = "FhaEstatus";
            field.Documentation = string.Empty;
            field.FieldName = "FhaEstatus";
            field.FieldType = "Fecha";
            field.Length = 100;
            field.Width = 112;
            field.SectionType = 'E';
            field.TabIndex = 19;
            fieldCollection.Add(field);

            field = new CLS_Template_Fields();
            field.Coord_X = 5;
            field.Coord_Y = 260;
            field.Description = "Origen";
            field.Documentation = string.Empty;
            field.FieldName = "Origen";
            field.FieldType = "Entero";
            field.Length = 100;
            field.Width = 112;
            field.SectionType = 'E';
            field.TabIndex = 20;
            fieldCollection.Add(field);

            return fieldCollection;
        }

        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            // The table name matches Info.HeaderTableName and the DataTable name of
            // CreateDefaultResultTableStructureArticulo69.
            string TableName = "Articulo69";

            //Create Info
            CLS_BookInfo Info = new CLS_BookInfo();
            Info.ActualFolio = 1;
            Info.InitialFolio = 1;
            // Folios start at 1 and the last user is the login of the current global user.
            Info.LastUser = PROCNASA.GLOBAL.gUsuario.Login;
            Info.Name = "Articulo69";
            Info.Description = "Articulo69";
            Info.HeaderTableName = "Articulo69";
            Info.Status = CLS_BookInfo.eStatus.Active;

            //Create Template
            CLS_Template Template = new CLS_Template();
            Template.Description = "Articulo69";
            Template.Version = "3.0.0.5";
            Template.Fields = this.GetFieldCollectionStructure();

            return new CLS_BookStructure(AssemblyName, Info, TableName, Template);
        }
        #endregion

        #region GetBodyArticulo69
        public string GetBodyArticulo69()
        {
            // Short fixed body that both GetOrCreateTemplate methods store, when they create a
            // template and when they refresh an existing one.
            var strBuilder = new StringBuilder("<html>");
            strBuilder.AppendLine();
            strBuilder.AppendLine("<p>Este correo se genero en el módulo de Articulo69.</p>");
            strBuilder.AppendLine("<p>Saludos.</p>");
            return strBuilder.ToString();
        }
        #endregion

        #region GetPlantillaArticulo69
        public string GetBodyPlantillaArticulo69(DataTable dt)
        {
            try
            {
                var strBuilder = new StringBuilder();

                // Same table as GetPlantillaArticulo69 but without the html tag and count
                // paragraph; a null or empty table gives a single paragraph instead.
                if (dt != null && dt.Rows.Count > 0)
                {
                    strBuilder.AppendLine("<h2>Resultado Grupo Delta Articulo69B:</h2>");
                    strBuilder.AppendLine("<table border=1 cellspacing=1 bordercolor=black width=100%>");
                    strBuilder.AppendLine("<tr>");
                    strBuilder.AppendLine("<td bgcolor=//CC0066>ID</td>");
                    strBuilder.AppendLine("<td bgcolor=//CC0066>RFC</td>");
                    strBuilder.AppendLine("<td bgcolor=//CC0066>Razón Social</td>");
                    strBuilder.AppendLine("<td bgcolor=//CC0066>Tipo De Persona</td>");
                    strBuilder.AppendLine("<td bgcolor=//CC0066>Exitoso</td>");
                    strBuilder.AppendLine("<td bgcolor=//CC0066>Resultado</td>");
                    strBuilder.AppendLine("<td bgcolor=//CC0066>Fecha Alta</td>");
                    strBuilder.AppendLine("<td bgcolor=//CC0066>Fecha Actualización</td>");
                    strBuilder.AppendLine("<td bgcolor=//CC0066>Estatus Investigación</td>");
                    strBuilder.AppendLine("</tr>");
                    foreach (DataRow row in dt.Rows)
                    {
                        strBuilder.AppendLine("<tr>");
                        strBuilder.AppendLine("<td>" + row["Id"].ToString() + "</td>");
                        strBuilder.AppendLine("<td>" + row["RFC"].ToString() + "</td>");
                        strBuilder.AppendLine("<td>" + row["RazonSocial"].ToString() + "</td>");
                        strBuilder.AppendLine("<td>" + row["Tipo"].ToString() + "</td>");
                        strBuilder.AppendLine("<td>" + (row["Valido"].ToString() == "True" ? "NO" : "SI") + "</td>");
                        strBuilder.AppendLine("<td>" + row["Message"].ToString() + "</td>");
                        strBuilder.AppendLine("<td>" + row["Persona"].ToString() + "</td>");
                        // A date cell that cannot be parsed makes Convert.ToDateTime throw, which
                        // comes back with the prefix below.
                        string FechaInicial = String.IsNullOrEmpty(row["FhaInicial"].ToString()) ? string.Empty : Convert.ToDateTime(row["FhaInicial"]).ToString(@"dd/MM/yyyy HH:mm:ss");
                        strBuilder.AppendLine("<td>" + FechaInicial + "</td>");
                        string FechaPublicacion = String.IsNullOrEmpty(row["FhaPublicacion"].ToString()) ? string.Empty : Convert.ToDateTime(row["FhaPublicacion"]).ToString(@"dd/MM/yyyy HH:mm:ss");
                        strBuilder.AppendLine("<td>" + FechaPublicacion + "</td>");
                        strBuilder.AppendLine("<td>" + row["Estatus"].ToString() + "</td>");
                        strBuilder.AppendLine("</tr>");
                    }
                    strBuilder.AppendLine("</table>");
                    strBuilder.AppendLine("<h3>Saludos.</h3>");
                }
                else
                {
                    strBuilder.AppendLine("<p>No se hallaron valores alguno incidente al artículo 69B de proveedores y clientes. ");
                }

                return strBuilder.ToString();
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("No se logro recuperar el body. {0}", ex.Message));
            }
        }
        #endregion

        #region GetOrCreateTemplateArticulo69
        public int GetOrCreateTemplateArticulo69()
        {
            try
            {
                /* Credenciales SMTP */
                CLS_EstuderConfigurationInfo EstuderConfigInfo = null;

                CLS_CompaniaBAL ComBll = new CLS_CompaniaBAL();
                // With no company data the method returns 0 and saves nothing.
                CLS_CompaniaInfo Info = ComBll.GetCompaniaInfo();

                if (Info == null)
                    return 0;

                CLS_ClientConfiguration EstuderBAL = new CLS_ClientConfiguration();
                EstuderConfigInfo = EstuderBAL.GetConfig();

                /* Template */
                CLS_EmailTemplate EmailTemplateBAL = new CLS_EmailTemplate();
                CLS_EmailTemplateInfo EmailTemplateInfo = EmailTemplateBAL.GetEmailTemplate(PlantillaArticulo69);

                //Si no existe, la agregamos
                if (EmailTemplateInfo == null)
                {
                    EmailTemplateInfo = new CLS_EmailTemplateInfo();
                    EmailTemplateInfo.Name = PlantillaArticulo69;
                    EmailTemplateInfo.DisplayName = "LORVAVEX";
                    EmailTemplateInfo.Body = this.GetBodyArticulo69();
                    EmailTemplateInfo.EmailSender = "avisos@correo.example";

                    // The sender becomes the SMTP login when that is set and differs from the
                    // default sender; EstuderConfigInfo must be non-null on this path, else the
                    // error comes back with the prefix below.
                    if (!string.IsNullOrEmpty(EstuderConfigInfo.SmtpLogin) && EstuderConfigInfo.SmtpLogin != "avisos@correo.example")
                        EmailTemplateInfo.EmailSender = EstuderConfigInfo.SmtpLogin;

                    EmailTemplateInfo.Subject = "Verificación Articulo69B";
                }
                else
                {
                    // An existing template keeps its subject and sender; only its body is
                    // replaced, and every call saves it again and returns Save's result.
                    EmailTemplateInfo.Body = this.GetBodyArticulo69();
                }

                return EmailTemplateBAL.Save(EmailTemplateInfo);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("No se pudo crear la plantilla del correo. {0}", ex.Message));
            }
        }

        /// <summary>
        /// Same steps as GetOrCreateTemplateArticulo69, for the PlantillaArticulo69Incidencias name
        /// and an incidents subject.
        /// </summary>
        public int GetOrCreateTemplateArticulo69Incidencias()
        {
            try
            {
                /* Credenciales SMTP */
                CLS_EstuderConfigurationInfo EstuderConfigInfo = null;

                CLS_CompaniaBAL ComBll = new CLS_CompaniaBAL();
                CLS_CompaniaInfo Info = ComBll.GetCompaniaInfo();

                if (Info == null)
                    return 0;

                CLS_ClientConfiguration EstuderBAL = new CLS_ClientConfiguration();
                EstuderConfigInfo = EstuderBAL.GetConfig();

                /* Template */
                CLS_EmailTemplate EmailTemplateBAL = new CLS_EmailTemplate();
                CLS_EmailTemplateInfo EmailTemplateInfo = EmailTemplateBAL.GetEmailTemplate(PlantillaArticulo69Incidencias);

                //Si no existe, la agregamos
                if (EmailTemplateInfo == null)
                {
                    EmailTemplateInfo = new CLS_EmailTemplateInfo();
                    EmailTemplateInfo.Name = PlantillaArticulo69Incidencias;
                    EmailTemplateInfo.DisplayName = "LORVAVEX";
                    EmailTemplateInfo.Body = this.GetBodyArticulo69();
                    EmailTemplateInfo.EmailSender = "avisos@correo.example";

                    if (!string.IsNullOrEmpty(EstuderConfigInfo.SmtpLogin) && EstuderConfigInfo.SmtpLogin != "avisos@correo.example")
                        EmailTemplateInfo.EmailSender = EstuderConfigInfo.SmtpLogin;

                    EmailTemplateInfo.Subject = "Verificación Incidencias Articulo69B";
                }
                else
                {
                    EmailTemplateInfo.Body = this.GetBodyArticulo69();
                }

                return EmailTemplateBAL.Save(EmailTemplateInfo);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("No se pudo crear la plantilla del correo. {0}", ex.Message));
            }
        }

        #endregion
    }

}
