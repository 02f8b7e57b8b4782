/*
 * Registers a module with a host book framework by overriding CLS_AssemblyStructure. It reports
 * name, description, icon and an info link, and lists the book structures the module needs.
 * ExecuteAssemblyBookStructure runs a long install sequence inside a connection context from
 * CLS_CHKConnections: it clears one import and lets the base class create the books. It then fills
 * catalogs and builds print formats, reports, subsets, procedures, indexes, menus, ribbon groups,
 * permissions, a registry flag and mail templates, committing only if every step returns without
 * throwing. The menu helpers reuse an entry whose caption is found in a preloaded list and create
 * one otherwise.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraSplashScreen;
using Ionic.Zip;
using Microsoft.Win32;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.DefaultBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.InternalBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.InternalBooks;
using LORVAVEX.MINETRA.CoreFoundation.Estuder.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.Estuder.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Articulo69;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Articulo69.Digitalizador;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.CalculoDiesel;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.ContabilidadElectronica;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.ERP;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Paper;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.Pagos;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.Complementos;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.PROCNASA.BusinessLayer;
using LORVAVEX.PROCNASA.Clases;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.PROCNASA.GLOBAL;
using GLOBAL = LORVAVEX.PROCNASA.GLOBAL;


namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    /// <summary>
    /// Each override either returns a descriptor value or builds database objects. The helper
    /// methods are private except the four menu lookup overloads, which are public.
    /// </summary>
    public class ChkAuditaNET : LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.CLS_AssemblyStructure
    {
        /// <summary>
        /// Nombre del ensamble
        /// </summary>
        public const string m_AssemblyName = "AuditaNET";

        /// <summary>
        /// Obtiene el nombre del ensamble
        /// </summary>
        /// <returns></returns>
        public override string GetAssemblyName()
        {            
            // The name comes from the ProgramName resource, not from the m_AssemblyName constant.
            // WriteConfigurationAccess builds its registry value name from this result, so
            // changing the resource also changes which registry value is written.
            return Properties.Resources.ProgramName;
        }

        /// <summary>
        /// Obtiene la descripción del ensanble
        /// </summary>
        /// <returns></returns>
        public override string GetAssemblyDescription()
        {
            return Properties.Resources.ProgramDescription;
        }
        
        /// <summary>
        /// Obtiene el icono del ensamble
        /// </summary>
        /// <returns></returns>
        public override Image GetAssemblyIcon()
        {
            return Properties.Resources.auditanetICON;
        }

        /// <summary>
        /// Obtiene la ruta de información del ensamble
        /// </summary>
        /// <returns></returns>
        public override string GetAssemblyUrl()
        {
            // This is the only descriptor value written as a literal instead of being read from
            // Properties.Resources.
            return "http://www.auditanet.mx";
        }

        /// <summary>
        /// Obtiene la estructura del libro
        /// </summary>
        /// <returns></returns>
        public override List<CLS_BookStructure> GetDefaultBookStruct()
        {
            // The list is built fresh on each call. Every entry comes from passing the same
            // ProgramCode resource to a business class, so all structures carry this module's
            // program code. Several SAT classes are followed by their counterpart from the
            // Satelites.Guardata.Core namespace, which is written with its full namespace.
            List<CLS_BookStructure> lstBooks = new List<CLS_BookStructure>();
            lstBooks.Add(new CLS_gComproanteSAT_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_gComprobanteBAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_Bitacora_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_BitacoraBAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_gMaestraSAT_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_gMaestraBAL().GetBookStructure(Properties.Resources.ProgramCode));
            // CLS_CompaniaBAL and a few classes below expose their structure through differently
            // named methods (GetCompanyInfoBookStructure, GetEmployeeBookStructure,
            // GetSucursalesBookStructure, GetSeriesBookStructure) rather than GetBookStructure.
            lstBooks.Add(new CLS_CompaniaBAL().GetCompanyInfoBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_ReciboSAT_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_ReciboBAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_gTipoComprobante().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_gOrigen().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_GeneralConfig_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_AgrupacionesSAT_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_AgrupacionesBAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_GruposComprobantesSAT_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_GruposComprobantesBAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_GruposNombresSAT_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_GruposNombresBAL().GetBookStructure(Properties.Resources.ProgramCode));
            // These default-book classes from CoreFoundation.eBook supply the client, product,
            // supplier and product-relation structures. Client uses GetClientsBookStructure.
            lstBooks.Add(new CoreFoundation.eBook.BusinessLayer.DefaultBooks.Client().GetClientsBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CoreFoundation.eBook.BusinessLayer.DefaultBooks.CLS_ProductBAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CoreFoundation.eBook.BusinessLayer.DefaultBooks.CLS_SupplierBAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CoreFoundation.eBook.BusinessLayer.DefaultBooks.CLS_ProductSupplier().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_EmployeeBAL().GetEmployeeBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CoreFoundation.eBook.BusinessLayer.DefaultBooks.CLS_ProductTrabajadorBAL().GetBookStructure(Properties.Resources.ProgramCode));            
            lstBooks.Add(new CLS_RegistroComprobantesDescargados_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_ImpuestosTrasladosBAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_ImpuestosRetencionesBAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_SucursalBAL().GetSucursalesBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_SerieBAL().GetSeriesBookStructure(Properties.Resources.ProgramCode));
            // The user-series and user-branch structures come from the Restricciones namespace.
            // They sit next to the series and branch structures they relate to.
            lstBooks.Add(new AuditaNET.Core.BusinessLayer.Restricciones.CLS_UserSerieBAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new AuditaNET.Core.BusinessLayer.Restricciones.CLS_UserSucursalBAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_FielTemporal_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            // A single CLS_ComplementosPagosSATBAL instance yields six structures,
            // GetBookStructure through GetBookStructure6, which are added in that order.
            var objCLS_ComplementosPagosSATBAL = new CLS_ComplementosPagosSATBAL();
            lstBooks.Add(objCLS_ComplementosPagosSATBAL.GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(objCLS_ComplementosPagosSATBAL.GetBookStructure2(Properties.Resources.ProgramCode));
            lstBooks.Add(objCLS_ComplementosPagosSATBAL.GetBookStructure3(Properties.Resources.ProgramCode));
            lstBooks.Add(objCLS_ComplementosPagosSATBAL.GetBookStructure4(Properties.Resources.ProgramCode));
            lstBooks.Add(objCLS_ComplementosPagosSATBAL.GetBookStructure5(Properties.Resources.ProgramCode));
            lstBooks.Add(objCLS_ComplementosPagosSATBAL.GetBookStructure6(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_ResultSATProcess_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_QRCodeBAL().GetBookStructure(Properties.Resources.ProgramCode));
            //Comercio Exterior:
            var objComercioExteriorSAT = new Complementos.ComercioExterior.CLS_ComercioExteriorSAT_BAL();
            // As with the payment complement, one foreign-trade instance supplies three structures
            // through its numbered GetBookStructure methods.
            lstBooks.Add(objComercioExteriorSAT.GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(objComercioExteriorSAT.GetBookStructure2(Properties.Resources.ProgramCode));
            lstBooks.Add(objComercioExteriorSAT.GetBookStructure3(Properties.Resources.ProgramCode));
            //Inician Libros de artículo 69:
            lstBooks.Add(new CLS_Articulo69BAL().GetBookStructure(Properties.Resources.ProgramCode));
            // The article 69 statuses are listed before the two history structures.
            // InstallDefaultValues later runs in the same order for the status and status-history
            // classes.
            lstBooks.Add(new CLS_Articulo69B_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_EstatusInvestigacionBAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_HistorialVerificacionArticulo69BAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_HistorialEstatusInvestigacionArticulo69BAL().GetBookStructure(Properties.Resources.ProgramCode));
            //Inician libros del Solicitador de Descarga:
            lstBooks.Add(new CLS_Solicitud_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_Verificacion_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_Descarga_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_SatCfdiDiario_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            // The ERP configuration, payment and supplier structures use the fully qualified ERP
            // namespace, even though that namespace is also imported.
            lstBooks.Add(new AuditaNET.Core.BusinessLayer.ERP.CLS_ConfigERP_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new AuditaNET.Core.BusinessLayer.ERP.CLS_PagosERP_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new AuditaNET.Core.BusinessLayer.ERP.CLS_SupplierERP_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_Digitalizador_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_gMaestraObservaciones_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_Conf_Import_SPBAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_ImpuestoProductoBAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_PagoConciliado_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_ExclusionesREP_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_BalanzaComprobacion_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_CatalogoCuenta_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_ConciliacionManualREP_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            // These four diesel classes (keys, annual quota, quota, payment form) are the same
            // ones that later get default data, default subsets and calculation reports during
            // installation.
            lstBooks.Add(new CLS_ClavesDiesel_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_CuotaAnualDiesel_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_CuotaDiesel_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_FormaDePagoDiesel_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_AddendaNumOrden_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            lstBooks.Add(new CLS_ValesDeDespensa_BAL().GetBookStructure(Properties.Resources.ProgramCode));
            // The list is returned in the order the calls appear above.
            return lstBooks;
        }

        /// <summary>
        /// Ejecuta la estructura del libro
        /// </summary>
        /// <returns></returns>
        public override int ExecuteAssemblyBookStructure()
        {
            // The context is created unopened. StartConnectionsAndTransactions opens it, and it is
            // closed either by CloseWithCommit at the end of the success path or by
            // CloseWithRollBack in the catch.
            CLS_CHKConnections objContext = new CLS_CHKConnections();
            // This stays 0 unless the base creation runs. When the property check below skips the
            // install, 0 is returned.
            int intResult = 0;
            #region Instrucciones de creación
            try
            {
                // Opening happens inside the try, so a failure while opening is also reported with
                // the book-creation error message.
                objContext.StartConnectionsAndTransactions();
                // This is a reflection check over the context's public properties: the install
                // runs only when at least one property holds a non-null value. If every property
                // is null, or the type has none (All is true for an empty sequence), the body is
                // skipped. In that case neither CloseWithCommit nor CloseWithRollBack is called
                // and the method returns 0.
                if (!objContext.GetType().GetProperties().All(p => p.GetValue(objContext, null) == null))
                {
                    CLS_CHKConnections objConnTemp = objContext;
                    // The context is published through the static SqlHelper.CHKConnections before
                    // any database step. The catch block tests this same static to decide whether
                    // to roll back, so the assignment has to stay ahead of the first step that can
                    // throw.
                    SqlHelper.CHKConnections = objConnTemp;
                    // Opens the wait form with a new throwaway parent Form and fade in and out.
                    // The last argument is false, so an already open wait form raises no
                    // exception. CreateIndexesBook later shows and then closes the wait form
                    // itself, which is why the later steps check visibility again.
                    SplashScreenManager.ShowForm(new Form(), typeof(WaitForm1), true, true, false);
                    SplashScreenManager.Default.SetWaitFormDescription(Properties.Resources.msg_CreandoEstructura);
                    //Elimina la importacion de la contabilidad electrónica para evitar problemas:
                    RemoveContabilidadElectronicaCFDIImport();                    
                    // The inherited creation runs only after the import removal, and its return
                    // value becomes this method's result. Every step after it runs only if the
                    // base call returned instead of throwing.
                    intResult=base.ExecuteAssemblyBookStructure();
                    // This is a static call, so no CLS_QRCodeBAL instance is kept. It runs
                    // straight after the base creation and before any default data is written.
                    CLS_QRCodeBAL.AlterTableFieldQRCode();
                    // Order of the next four steps: default catalogs and configurations, then
                    // print formats and reports, then the payment and log subsets, then the
                    // supplier, client, employee and diesel subsets. The payment subsets in the
                    // third step use the same client and supplier names the second step used for
                    // its payment queries.
                    CreateDefaultListForStoringUserData();
                    UpdatePercentageDashboard();
                    CreateIndexesDatabaseBook();
                    CreateDefaultSubsets();
                    //Crea los stored procedures y funciones:
                    UpdateDefaultStoredProceduresAndFunctions();
                    UpdateDefaultFunctions();
                    // The SAT process tables are created by their own class here, after procedures
                    // and functions. CLS_SATProcess_BAL itself is not in the list from
                    // GetDefaultBookStruct.
                    CLS_SATProcess_BAL objSatProcess = new CLS_SATProcess_BAL();
                    objSatProcess.CreateTablesSATProcess();
                    // The Alter steps run for the SAT and Satelites.Guardata versions of gMaestra
                    // and then of Bitacora. These are the same pairs whose structures
                    // GetDefaultBookStruct lists.
                    new CLS_gMaestraSAT_BAL().AltergMaestra();
                    new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_gMaestraBAL().AltergMaestra();
                    new CLS_Bitacora_BAL().AltergBitacora();
                    new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_BitacoraBAL().AltergBitacora();
                    // If an earlier step hid the wait form, it is shown again before the
                    // configuration message is set. The trailing semicolon after the block is an
                    // empty statement.
                    if (SplashScreenManager.Default.IsSplashFormVisible == false)
                    {
                        SplashScreenManager.Default.ShowWaitForm();
                    };
                    
                    // From here on, each description update is guarded by a null and visibility
                    // check, because a step may leave the wait form closed.
                    if (SplashScreenManager.Default!=null && SplashScreenManager.Default.IsSplashFormVisible)
                    {
                        SplashScreenManager.Default.SetWaitFormDescription(Properties.Resources.msg_ActualizandoConfiguracion);
                    }                    
                    // The comprobante header change runs before CreateIndexesBook, which opens its
                    // own wait form and closes it when it finishes.
                    CLS_gComproanteSAT_BAL objCLS_gComproanteSAT_BAL = new CLS_gComproanteSAT_BAL();
                    objCLS_gComproanteSAT_BAL.AltergComprobanteENC();
                    // When this returns, CreateIndexesBook's finally block has closed the wait
                    // form. The report-update message below is therefore set only if the form is
                    // still reported visible.
                    CreateIndexesBook();
                    CLS_EstatusInvestigacionBAL objCLS_EstatusInvestigacionBAL = new CLS_EstatusInvestigacionBAL();
                    // Investigation status defaults are installed before the status-history
                    // defaults.
                    objCLS_EstatusInvestigacionBAL.InstallDefaultValues();
                    CLS_HistorialEstatusInvestigacionArticulo69BAL objCLS_HistorialEstatusInvestigacionArticulo69BAL = new CLS_HistorialEstatusInvestigacionArticulo69BAL();
                    objCLS_HistorialEstatusInvestigacionArticulo69BAL.InstallDefaultValues();
                    if (SplashScreenManager.Default != null && SplashScreenManager.Default.IsSplashFormVisible)
                    {
                        SplashScreenManager.Default.SetWaitFormDescription(Properties.Resources.msg_ActualizandoReportes);
                    }
                    // Menus are built before the ribbon, because UpdateDefaultRibbon refers to
                    // options by the same caption strings UpdateForms passes to CreateMenuOption.
                    // UpdateForms also creates or saves the default task list through
                    // GetOrCreateDefaultTaskList.
                    UpdateForms();
                    UpdateDefaultRibbon();                    
                    // The returned bool is discarded; that method always returns true.
                    VerifyAuditaNETBackgroundImage();
                    new CLS_PermissionBAL().VerifyAuditaNetPermissions();
                    // This writes a per-user registry value. It is not part of the database
                    // context, so a later failure and rollback leave it in place.
                    WriteConfigurationAccess();
                    new CLS_Verificacion_BAL().AlterFieldsBySQL();
                    if (SplashScreenManager.Default != null && SplashScreenManager.Default.IsSplashFormVisible)
                    {
                        // The splash form is closed completely before the last steps, so those run
                        // with no progress display.
                        SplashScreenManager.CloseForm();
                    }                    
                    // Runs after UpdateForms, whose task-list option it searches for. If that
                    // option is not found, the client start option is left unchanged.
                    UpdateListToCreateAfterOps();
                    CLS_GeneralConfig_BAL objCLS_GeneralConfig_BAL = new CLS_GeneralConfig_BAL();
                    // Every install passes true to UpdateFieldVisualizarResumen.
                    objCLS_GeneralConfig_BAL.UpdateFieldVisualizarResumen(true);
                    CLS_Articulo69BAL objCLS_Articulo69BAL = new CLS_Articulo69BAL();
                    // Mail templates are checked for both article 69 classes, then each creates or
                    // fetches its template. The same two instances serve both calls.
                    objCLS_Articulo69BAL.VerifyMailTemplate();
                    CLS_Articulo69B_BAL objCLS_Articulo69B_BAL = new CLS_Articulo69B_BAL();
                    objCLS_Articulo69B_BAL.VerifyMailTemplate();
                    objCLS_Articulo69BAL.GetOrCreateTemplateArticulo69();
                    objCLS_Articulo69B_BAL.GetOrCreateTemplateArticulo69B();
                    // The single commit point, reached only when every step above returned
                    // normally.
                    objContext.CloseWithCommit();
                }
            }
            catch (Exception ex)
            {
                // A rollback is attempted only when SqlHelper.CHKConnections is non-null. An
                // exception from StartConnectionsAndTransactions occurs before this method assigns
                // that static.
                if (SqlHelper.CHKConnections != null) 
                    objContext.CloseWithRollBack();
                // Rethrows as a plain Exception whose text is the book-creation resource message
                // with the original message inserted. The original exception is not attached as
                // InnerException.
                throw new Exception(string.Format(Properties.Resources.msg_eErrorResultadoCreacionLibro, ex.Message));
            }
            #endregion
            // Returns 0 when the property check skipped the install, otherwise the value returned
            // by the base creation.
            return intResult;

        }

        /// <summary>
        /// Elimina la importacion de la contabilidad electrónica para evitar problemas
        /// </summary>
        private void RemoveContabilidadElectronicaCFDIImport()
        {
            try
            {
                // Runs the fixed RawSQL statement, passing the Estuder connection string from
                // GLOBAL.CONFIG explicitly. This happens before the base creation.
                SqlHelper.ExecuteNonQuery(RawSQL.DeleteContabilidadElectronicaCFDIImport, GLOBAL.CONFIG.EstuderConnectionString);
            }
            catch (Exception ex)
            {
                // Failures are rethrown with the deletion message. ExecuteAssemblyBookStructure
                // then wraps that text again in its own book-creation message.
                throw new Exception(string.Format(Properties.Resources.eErrorAlBorrarContabilidadElectronica, ex.Message));
            }
        }

        /// <summary>
        /// Crea los listados por defecto de bitácoras, componentes adicionales y pagos
        /// </summary>
        private void CreateIndexesDatabaseBook()
        {
            // The first log subset is requested with module 0 and the Satelites.Guardata one with
            // the Comprobantes module value. Both results are discarded.
            new CLS_Bitacora_BAL().GetOrCreateBitacoraSubset(0);
            new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_BitacoraBAL().GetOrCreateBitacoraSubset((int)ModuleEnum.Comprobantes);
            // The product-supplier, product, product-worker and worker default subsets come from
            // the nested additional-component classes, followed by the employee book's own default
            // subset.
            new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_AdditionalComponentsBAL.eProductSupplier().GetOrCreateDefaultSubset();
            new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_AdditionalComponentsBAL.eProduct().GetOrCreateDefaultSubset();
            new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_AdditionalComponentsBAL.eProductTrabajador().GetOrCreateDefaultSubset();
            new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_AdditionalComponentsBAL.eTrabajador().GetOrCreateDefaultSubset();
            new CLS_EmployeeBAL().GetOrCreateDefaultSubset();
            #region Pagos a Proveedores y Clientes
            //Crear los buscadores de la información general del documento de recepción de pago ligado al documento:
            LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.Complementos.CLS_RecepcionPagosBAL objCLS_RecepcionPagosBAL = new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.Complementos.CLS_RecepcionPagosBAL();
            // The client and supplier payment subsets are fetched by the same resource names
            // UpdatePercentageDashboard used for its payment queries. Both results are read for Id
            // on the next lines, so a null return would throw there.
            CLS_SubsetInfo objCLS_SubsetInfoPagosACliente = objCLS_RecepcionPagosBAL.GetOrCreateSubsetGenericPagosProveedoresClientes((int)ModuleEnum.Comprobantes, Properties.Resources.DefaultSubsetName_xPagosACliente);
            CLS_SubsetInfo objCLS_SubsetInfoPagosAProveedor = objCLS_RecepcionPagosBAL.GetOrCreateSubsetGenericPagosProveedoresClientes((int)ModuleEnum.Comprobantes, Properties.Resources.DefaultSubsetName_xPagosAProveedor);
            // Visual buttons are attached to each payment subset by its Id, under the Comprobantes
            // module.
            objCLS_RecepcionPagosBAL.AddBotonesVisualesToSubsetPagosProveedoresClientes(objCLS_SubsetInfoPagosACliente.Id, (int)ModuleEnum.Comprobantes);
            objCLS_RecepcionPagosBAL.AddBotonesVisualesToSubsetPagosProveedoresClientes(objCLS_SubsetInfoPagosAProveedor.Id, (int)ModuleEnum.Comprobantes);
            #endregion

            var obj = new CLS_EmployeeSAT_BAL();
            // The nómina-per-worker subset is fetched or created, and its Id is passed straight to
            // addButontoSubset in one expression.
            obj.addButontoSubset(obj.GetOrCreateDefaultSubsetNominaXTrabajador().Id);

            var objClasificacionDoctosSAT = new CLS_ResultSATProcess_BAL();
            objClasificacionDoctosSAT.GetOrCreateDefaultSubset();
        }

        /// <summary>
        /// Crea los listados por defecto de proveedores, clientes, trabajadores y cálculo de diesel
        /// </summary>
        private void CreateDefaultSubsets()
        {
            // For suppliers, the default view comes first; then createDefaultSubset is called and
            // a button is added to the subset it returns. The client block below repeats the same
            // three steps.
            CLS_Proveedores_BAL objClsProveedoresBAL = new CLS_Proveedores_BAL();
            objClsProveedoresBAL.getOrCreateDefaultView();
            objClsProveedoresBAL.addButontoSubset(objClsProveedoresBAL.createDefaultSubset().Id);

            CLS_Clientes_BAL objClsClientesBAL = new CLS_Clientes_BAL();
            objClsClientesBAL.getOrCreateDefaultView();
            objClsClientesBAL.addButontoSubset(objClsClientesBAL.createDefaultSubset().Id);

            // Declared with the DefaultBooks base type but created as the nested eSupplier type
            // from CLS_AdditionalComponentsBAL. GetOrCreateDefaultIntegrador is called on it once
            // per button, four times in all, and each call repeats the lookup.
            CoreFoundation.eBook.BusinessLayer.DefaultBooks.CLS_SupplierBAL objSupplierBAL = new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_AdditionalComponentsBAL.eSupplier();
            // Four buttons go on the supplier integrator: the supplier button, its detail version,
            // the products-per-supplier button and that button's detail version.
            objClsProveedoresBAL.addButon2Integrador(objSupplierBAL.GetOrCreateDefaultIntegrador().Id);
            objClsProveedoresBAL.addButon2IntegradorDetalle(objSupplierBAL.GetOrCreateDefaultIntegrador().Id);
            objClsProveedoresBAL.addProductsSupplierButon2Integrador(objSupplierBAL.GetOrCreateDefaultIntegrador().Id);
            objClsProveedoresBAL.addProductsSupplierButon2IntegradorDetalle(objSupplierBAL.GetOrCreateDefaultIntegrador().Id);
            // Same pattern for clients, using the nested eClient type and the client and
            // products-per-client buttons.
            CoreFoundation.eBook.BusinessLayer.DefaultBooks.Client objClientBAL = new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_AdditionalComponentsBAL.eClient();
            objClsClientesBAL.addButon2Integrador(objClientBAL.GetOrCreateDefaultIntegrador().Id);
            objClsClientesBAL.addButon2IntegradorDetalle(objClientBAL.GetOrCreateDefaultIntegrador().Id);
            objClsClientesBAL.addProductsClientButon2Integrador(objClientBAL.GetOrCreateDefaultIntegrador().Id);
            objClsClientesBAL.addProductsClientButon2IntegradorDetalle(objClientBAL.GetOrCreateDefaultIntegrador().Id);

            //Crear los métodos para los subsets de Trabajadores, Números de Nómina 
            var objClsEmployeeSAT = new CLS_EmployeeSAT_BAL();
            // The nómina subset button and the employee integrator button are added only when the
            // employee integrator is obtained. A null result skips both without an error.
            var objIntegradorConfig = objClsEmployeeSAT.GetOrCreateDefaultIntegrador();
            if (objIntegradorConfig != null)
            {
                // The subset is found by the IdgMaestraRelNomina resource key through
                // GetSubSetConfiguration. Its Id is read directly, so a missing configuration
                // would throw here.
                objClsEmployeeSAT.AddButtonNominaToSubset(new CoreFoundation.eBook.BusinessLayer.InternalBooks.CLS_SubSet().GetSubSetConfiguration(Properties.Resources.IdgMaestraRelNomina).Id);
                objClsEmployeeSAT.AddButtonEmployeeToIntegrador(objIntegradorConfig.Id);
            }
            // The product-client and product-supplier subsets are requested after the integrator
            // buttons, reusing the client and supplier instances from above.
            objClsClientesBAL.getOrCreateProductClientSubset();
            objClsProveedoresBAL.getOrCreateProductSupplierSubset();
            // Each diesel class gets its default subset. Default rows for diesel keys and payment
            // forms were filled earlier by CreateDefaultListForStoringUserData.
            var clavesDieselBal = new CLS_ClavesDiesel_BAL();
            clavesDieselBal.GetOrCreateDefaultSubset();
            var cuotaAnualDieselBal = new CLS_CuotaAnualDiesel_BAL();
            cuotaAnualDieselBal.GetOrCreateDefaultSubset();
            var cuotaDieselBal = new CLS_CuotaDiesel_BAL();
            cuotaDieselBal.GetOrCreateDefaultSubset();
            var formaDePagoDieselBal = new CLS_FormaDePagoDiesel_BAL();
            formaDePagoDieselBal.GetOrCreateDefaultSubset();
        }

        /// <summary>
        /// Llena los catálogos y configuraciones por defecto
        /// </summary>
        private void CreateDefaultListForStoringUserData()
        {            
            // Fill order: origins and document types, then the SAT and Satelites.Guardata
            // groupings, then general, paper and ERP configurations, and finally diesel keys and
            // payment forms.
            new CLS_gOrigen().FillDefaulDataBase();                        
            new CLS_gTipoComprobante().FillDefaulDataBase();
            new CLS_AgrupacionesSAT_BAL().FillDefaulDataBase();
            new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_AgrupacionesBAL().FillDefaulDataBase();
            var objCnfgNetBAL = new CLS_GeneralConfig_BAL();
            objCnfgNetBAL.FillDefaultDAtabase();
            var objConfPaperBAL = new CLS_ConfPaper_BAL();
            objConfPaperBAL.FillDefaultDAtabase();
            var objClsConfigERPBAL = new CLS_ConfigERP_BAL();
            objClsConfigERPBAL.FillDefaultDatabase();
            var objCLS_ClavesDiesel_BAL = new CLS_ClavesDiesel_BAL();
            objCLS_ClavesDiesel_BAL.FillDefaultDatabase();
            var objCLS_FormaDePagoDiesel_BAL = new CLS_FormaDePagoDiesel_BAL();
            objCLS_FormaDePagoDiesel_BAL.FillDefaultDatabase();
        }

        /// <summary>
        /// Crea el menu del eBook
        /// </summary>
        private void UpdateForms()
        {
            try
            {
                // The existing menu entries are loaded once, filtered by ParentId 0 and this
                // module's program code. Every CreateMenuItem and CreateMenuOption call below
                // searches this one list by caption, and entries created during this method are
                // not added to it.
                CLS_MENU objMenu = new CLS_MENU();
                var objFilter = new CLS_MenuInfo();
                objFilter.ParentId = 0;
                objFilter.ProgramCode = Properties.Resources.ProgramCode;
                var objMenuChild = objMenu.FindBy(objFilter);
                CLS_Book objBook = new CLS_Book();
                CLS_SubSet objSubSet = new CLS_SubSet();
                // The permissions integrator configuration is fetched first because the groups
                // option later formats its Id into the option parameters. If it were null, that
                // line would throw and the whole menu build would be rethrown.
                var objCLS_IntegradorConfigInfoPermisos = new CLS_IntegradorConfigBAL().GetEntityObject(Properties.Resources.IdgMaestraCFDIPermisosIntegracion);
                // The root item has parent 0 and the program code as its caption. Its Id is the
                // parent of the tools, admin tools, reports and dashboard items.
                var intMenuSistemas = CreateMenuItem(objMenu, objMenuChild, 0, Properties.Resources.ProgramCode, string.Empty, Properties.Resources.ProgramCode);
                var intMenuHerramientas = CreateMenuItem(objMenu, objMenuChild, intMenuSistemas, Properties.Resources.titleMenuHerramientas, string.Empty, Properties.Resources.ProgramCode);
                var intMenuPersonalizacion = CreateMenuItem(objMenu, objMenuChild, intMenuHerramientas, Properties.Resources.titleMenuPersonalizacion, string.Empty, Properties.Resources.ProgramCode);
                // Options in the personalization and payments branches pass an assembly path built
                // from the AssemblyPathFormat resource around AssemblyFileName. The print-format
                // and report branches pass AssemblyFileName as is.
                CreateMenuOption(objMenu, objMenuChild, intMenuPersonalizacion, Properties.Resources.menuProyeccionEspectativa, string.Empty, Properties.Resources.OptionTypeAssembly, string.Format(Properties.Resources.AssemblyPathFormat, Properties.Resources.AssemblyFileName), Properties.Resources.url_menuProyeccionEspectativa, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Configuration_Wizard, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intMenuPersonalizacion, Properties.Resources.menuProveedores, string.Empty, Properties.Resources.OptionTypeAssembly, string.Format(Properties.Resources.AssemblyPathFormat, Properties.Resources.AssemblyFileName), Properties.Resources.url_menuProveedores, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Company_icon2, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intMenuPersonalizacion, Properties.Resources.menuConceptos, string.Empty, Properties.Resources.OptionTypeAssembly, string.Format(Properties.Resources.AssemblyPathFormat, Properties.Resources.AssemblyFileName), Properties.Resources.url_menuConceptos, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.content_tree_icon, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                //Comienzan los apartados de las herramientas del sistema                
                var intAdministracionPago = CreateMenuItem(objMenu, objMenuChild, intMenuHerramientas, Properties.Resources.titleMenuHerramientasPagos, string.Empty, Properties.Resources.ProgramCode);
                // The menuProveedores caption was already used under personalization. Lookup is by
                // caption only, so if the preloaded list holds an entry with that caption both
                // calls return its Id; otherwise each call creates its own option.
                CreateMenuOption(objMenu, objMenuChild, intAdministracionPago, Properties.Resources.menuProveedores, string.Empty, Properties.Resources.OptionTypeAssembly, string.Format(Properties.Resources.AssemblyPathFormat, Properties.Resources.AssemblyFileName), Properties.Resources.url_menuProveedores, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Company_icon2, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intAdministracionPago, Properties.Resources.DefaultSubsetName_xPagosAProveedor, string.Empty, Properties.Resources.OptionTypeAssembly, string.Format(Properties.Resources.AssemblyPathFormat, Properties.Resources.AssemblyFileName), Properties.Resources.url_menuRecepcionPagosProveedor, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Group, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intAdministracionPago, Properties.Resources.DefaultSubsetName_xPagosACliente, string.Empty, Properties.Resources.OptionTypeAssembly, string.Format(Properties.Resources.AssemblyPathFormat, Properties.Resources.AssemblyFileName), Properties.Resources.url_menuRecepcionPagosCliente, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Group, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intAdministracionPago, Properties.Resources.menuNominas, string.Empty, Properties.Resources.OptionTypeAssembly, string.Format(Properties.Resources.AssemblyPathFormat, Properties.Resources.AssemblyFileName), Properties.Resources.url_menuNominas, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Order, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intAdministracionPago, Properties.Resources.DefaultSubsetName_ConsulMaestNomina, string.Empty, Properties.Resources.OptionTypeAssembly, string.Format(Properties.Resources.AssemblyPathFormat, Properties.Resources.AssemblyFileName), Properties.Resources.url_menuConsultaGeneralNominaAlt, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Order, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                // An integrator-type option. The assembly-path argument receives the
                // IdgMaestraCFDIPermisosIntegracion key, and the parameters are
                // IntegradorParametersFormat filled with the integrator Id fetched at the start.
                CreateMenuOption(objMenu, objMenuChild, intAdministracionPago, Properties.Resources.titleMenuHerramientasGrupos, string.Empty, Properties.Resources.OptionTypeIntegrador, Properties.Resources.IdgMaestraCFDIPermisosIntegracion, string.Format(Properties.Resources.IntegradorParametersFormat, objCLS_IntegradorConfigInfoPermisos.Id.ToString()), LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Group, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intAdministracionPago, Properties.Resources.DefaultSubsetName_menuEmpleadosEspeciales, string.Empty, Properties.Resources.OptionTypeAssembly, string.Format(Properties.Resources.AssemblyPathFormat, Properties.Resources.AssemblyFileName), Properties.Resources.IdfMaestraCalculoDiesel, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Order, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intAdministracionPago, Properties.Resources.menuClientesSatelitesPremiun, string.Empty, Properties.Resources.OptionTypeAssembly, string.Format(Properties.Resources.AssemblyPathFormat, Properties.Resources.AssemblyFileName), Properties.Resources.url_menuClientesSatelitesPremiun, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Company_icon2, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                //Comienzan las Herramientas del administrador:
                var intHerramientasAdmin = CreateMenuItem(objMenu, objMenuChild, intMenuSistemas, Properties.Resources.titleMenuHerramientasAdmin, string.Empty, Properties.Resources.ProgramCode);
                //Comienza el apartado de personalización de los formatos de impresión
                var intFormatosImpresion = CreateMenuItem(objMenu, objMenuChild, intHerramientasAdmin, Properties.Resources.titleMenuPersonalizacion3, string.Empty, Properties.Resources.ProgramCode);
                // Print-format options pass AssemblyFileName directly with an Idf resource as
                // parameters. The admin-formats option on the second line below uses
                // AnalisisAssemblyFileName instead.
                CreateMenuOption(objMenu, objMenuChild, intFormatosImpresion, Properties.Resources.menuComprobanteAuditForm, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.idfMaestraRelComprobanteAuditForm, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.browser, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intFormatosImpresion, Properties.Resources.menuFormatoSaldosPorCliProv, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.idfMaestraRelComprobanteSaldos, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Globe_Download_icon, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intFormatosImpresion, Properties.Resources.menuAdminFormatos, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AnalisisAssemblyFileName, Properties.Resources.idfMaestraRelComprobanteAuditFormMonitor, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Globe_Download_icon, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intFormatosImpresion, Properties.Resources.menuDocsEmitidos, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.idfMaestraRelComprobanteAud, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Cloud, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intFormatosImpresion, Properties.Resources.menuDocsRecibidos, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.idfMaestraRelComprobanteAuditRec, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Cloud, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intFormatosImpresion, Properties.Resources.menuDocsRef, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.idfMaestraRelComprobanteAuditRef, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Cloud, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intFormatosImpresion, TodoStrings.rptPlanMaestro, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.idfRptPlanMaestro, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.pic_balance, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intFormatosImpresion, Properties.Resources.menuAddImportadoMultiplesDocs, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.idfAddImportadoMultiplesDocs, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.pic_balance, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intFormatosImpresion, Properties.Resources.menuReciboNomina, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.idfReciboNomina, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Bitacora, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intFormatosImpresion, Properties.Resources.menuRecibosNomina, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.idfRecibosNomina, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Bitacora, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intFormatosImpresion, Properties.Resources.menuReciboNominaAsimilados, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.idfReciboNominaAsimilados, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Bitacora, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intFormatosImpresion, Properties.Resources.menuReciboNominaSeparadaISR, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.idfReciboNominaSeparadaISR, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.stamp_up, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intFormatosImpresion, Properties.Resources.menuRecibosNominaSeparadaISR, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.idfRecibosNominaSeparadaISR, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.stamp_up, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intFormatosImpresion, TodoStrings.rptUltimoImportado, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.idfRptUltimoImportado, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Cancelled, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intFormatosImpresion, TodoStrings.rptMonitorSAT, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.idfRptMonitorSAT, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Globe_Download_icon, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intFormatosImpresion, Properties.Resources.menuComprobantesCancelados, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.idfComprobantesCancelados, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Cancelled, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                //Comienza el apartado de descarga de CFDI Stiky:
                var intDescargaCFDISticky = CreateMenuItem(objMenu, objMenuChild, intFormatosImpresion, Properties.Resources.titleMonitorCFDISticky, string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intDescargaCFDISticky, Properties.Resources.menuCFDIStickyMonitor, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.IdfMaestraRelCFDIStickyMonitor, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.if_application_get_35652, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intDescargaCFDISticky, Properties.Resources.menuConfigCFDIStickyMonitor, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.IdfMaestraRelConfigCFDIStiky, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.monitorSat, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intDescargaCFDISticky, Properties.Resources.menuImportarDescargarMultiplesRFCs, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.IdfMaestraRelImportacionEstadisticasDownload, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.ImportacionDescarga, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intDescargaCFDISticky, Properties.Resources.menuEvolucionProcesoDescarga, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.IdfMaestraSATProcess, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.DownloadSmall, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intDescargaCFDISticky, Properties.Resources.menuLog_CFDIStiky, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.IdfMaestra_RegistroComprobantesDescargados, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Globe_Download_icon, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intDescargaCFDISticky, Properties.Resources.menuFiels, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.IdfMaestraRelFielTemporal, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.browser, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intDescargaCFDISticky, Properties.Resources.menuSatCfdiDiario, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.IdfMaestraRelSatCfdiDiario, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Tablita, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intDescargaCFDISticky, Properties.Resources.menuDescargaHistorica, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.IdfMaestraRelDescargaHistorica, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.HistoricalDownload, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intDescargaCFDISticky, Properties.Resources.menuSolicitudesDescarga, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.IdfMaestraRelSolicitudesDescarga, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Globe_Download_icon, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intDescargaCFDISticky, Properties.Resources.tx_Titulo_ConfigMultiempresa, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.IdfMaestraRelConfigMultiempresa, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Multiempresa3, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                // This caption is one of the three options UpdateDefaultRibbon places in its first
                // group.
                CreateMenuOption(objMenu, objMenuChild, intDescargaCFDISticky, Properties.Resources.menuImportarDescargarMultiplesRFCsProveedor, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.ItfMaestraRelImportacionEstadisticasDownloadProveedores, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.DownloadSmall, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                //Comienza el apartado de los reportes
                var intReportes = CreateMenuItem(objMenu, objMenuChild, intMenuSistemas, Properties.Resources.titleMenuHerramientasReportes, string.Empty, Properties.Resources.ProgramCode);
                // menuVentasDashboard is the only option placed in the ribbon's reports group.
                CreateMenuOption(objMenu, objMenuChild, intReportes, Properties.Resources.menuVentasDashboard, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.IdfMaestraRelReporteVentasDashboard, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Chart, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intReportes, Properties.Resources.menuVentasPorProdMensual, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.IdfMaestraRelReporteConcentradoProductosVentas, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Reports_icon, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);                
                CreateMenuOption(objMenu, objMenuChild, intReportes, Properties.Resources.menuVentasPorProdMensual2, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.IdfMaestraRelReporteConcentradoProductosVentasAnual, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Reports_icon, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intReportes, Properties.Resources.menuResumenVentasMens, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.IdfMaestraRelReporteResumenVentasMensual, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Reports_icon, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intReportes, Properties.Resources.menuResumenVentasMensCancelados, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.IdfMaestraRelReporteResumenVentasMensualCancelados, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Reports_icon, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);                
                CreateMenuOption(objMenu, objMenuChild, intReportes, Properties.Resources.reportCompCorpxProv, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.IdfMaestraRelReportComprasXprov, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Reports_icon, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intReportes, Properties.Resources.reportCompCorpxPro, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.IdfMaestraRelReportComprasXprod, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Reports_icon, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intReportes, Properties.Resources.reportConcentrado8020Prov, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.IdfMaestraRelReporte8020Prov, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Reports_icon, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intReportes, Properties.Resources.reportConcentrado8020ProvProd, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.IdfMaestraRelReporte8020ProvProd, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Reports_icon, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intReportes, Properties.Resources.reportConcentrado8020Cli, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.IdfMaestraRelReporte8020Cli, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Reports_icon, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                //Comienza el apartado de Reportes de Gastos
                var intReportesGastos = CreateMenuItem(objMenu, objMenuChild, intReportes, Properties.Resources.labelGastos, string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intReportesGastos, Properties.Resources.reportComprasDashboard, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.IdfMaestraRelReporteComprasDashBoard, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Chart, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                //Comienza el apartado de Reportes de Ingresos
                var intReportesIngresos = CreateMenuItem(objMenu, objMenuChild, intReportes, Properties.Resources.labelIngresos, string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intReportesIngresos, Properties.Resources.reportVentasCorxCli, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.IdfMaestraRelReportVentasXCli, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Reports_icon, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intReportesIngresos, Properties.Resources.reportVentasCorxCliPro, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.IdfMaestraRelReportVentasXProd, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Reports_icon, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                // The only option in this method given a description text; all others pass
                // string.Empty.
                CreateMenuOption(objMenu, objMenuChild, intReportesIngresos, Properties.Resources.menuComparativaVentasCompras, Properties.Resources.descComparativaVentasCompras, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.IdfMaestraRelReportIngresosVsEgresos, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Reports_icon, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                // Placed under the reports item again after the income sub-item. Like the
                // admin-formats option, it uses AnalisisAssemblyFileName.
                CreateMenuOption(objMenu, objMenuChild, intReportes, Properties.Resources.menuAnalisisIngresosVsEgresos, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AnalisisAssemblyFileName, Properties.Resources.IdfMaestraRelReporteResumenVentasComprasAnuales, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Reports_icon, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                CreateMenuOption(objMenu, objMenuChild, intReportes, Properties.Resources.menuVentasPorProd, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.IdfMaestraRelReporte8020Prod, LORVAVEX.PROCNASA.BusinessLayer.CLS_Image.ConvertImageToByteArray(Properties.Resources.Reports_icon, ImageFormat.Png), string.Empty, Properties.Resources.ProgramCode);
                //Comienza a Dashboard de modo administrador:
                var intReportesDashboard = CreateMenuItem(objMenu, objMenuChild, intMenuSistemas, Properties.Resources.labelDashBoards, string.Empty, Properties.Resources.ProgramCode);
                // A dashboard option created with no icon; the byte array is null.
                CreateMenuOption(objMenu, objMenuChild, intReportesDashboard, Properties.Resources.menuDashBoardVsSAT, string.Empty, Properties.Resources.OptionTypeAssembly, Properties.Resources.AssemblyFileName, Properties.Resources.IdfMaestraRelDashBoardVsSAT, null, string.Empty, Properties.Resources.ProgramCode);
                // Uses the integer overload, with the Id returned by GetOrCreateDefaultTaskList as
                // the option id. That call creates or saves the task list before the menu lookup
                // runs.
                CreateMenuOption(objMenu, objMenuChild, intReportesDashboard, Properties.Resources.menuListaTareas, string.Empty, Properties.Resources.OptionTypeTaskList, GetOrCreateDefaultTaskList(), null, string.Empty, Properties.Resources.ProgramCode);
                // The ribbon option script runs after all menu options have been looked up or
                // created.
                CreateOptionalSPInRibbonDefault();
            }
            catch (Exception ex)
            {
                // Rewraps with only the message text, so callers get the original failure text in
                // a new Exception.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Crea la opción del procedimiento definido para mostrar el tablero de comprobación
        /// </summary>
        private void CreateOptionalSPInRibbonDefault()
        {
            try
            {
                //Obtiene la opción a crear:
                StringBuilder sbScript = new StringBuilder(Properties.Resources.scriptRibbonOption);
                sbScript.AppendLine();
                SqlHelper.ExecuteNonQuery(sbScript.ToString(), GLOBAL.CONFIG.EstuderConnectionString);
            }
            catch (Exception ex)
            {
                // Failures carry the optional-button message. UpdateForms then rewraps that text
                // again.
                throw new Exception(string.Format(Properties.Resources.msg_ErrorScriptOpcionalBoton, ex.Message));
            }
        }

        /// <summary>
        /// Actualiza la configuración de tipo del ribbon de así requerirse
        /// </summary>
        private void UpdateDefaultRibbon()
        {
            // Created outside the try; all ribbon operations go through this one instance.
            CLS_RibbonConfiguration objRibConfDefault = new CLS_RibbonConfiguration();
            // The whole ribbon update runs only when the license serial in GLOBAL.CONFIG differs
            // from the CLS_ChekLicense_NewEstructSerial resource. When they match, the method does
            // nothing.
            try
            {
                //Verificar que la configuración sea personalizada:
                if (GLOBAL.CONFIG.LicenseSerial != Properties.Resources.CLS_ChekLicense_NewEstructSerial)
                {
                    //Crea la página default
                    var intDefPage = objRibConfDefault.RibbonAddPage(Properties.Resources.ProgramCode, Properties.Resources.ProgramCode);//Page

                    // The page Id from RibbonAddPage, called with the program code as both caption
                    // and program code, anchors every later call: fixing the program-code group,
                    // removing obsolete groups and adding the six groups.
                    objRibConfDefault.RibbonFixGroupProgramCode(intDefPage, Properties.Resources.ProgramCode);// Grupo Page

                    //Eliminar si es que existen grupos obsoletos que no se requieren en este ensamble
                    objRibConfDefault.RibbonCleanObsoleteGroup(intDefPage, Properties.Resources.menuVtasRepSubGroups, Properties.Resources.ProgramCode);
                    // Two groups are removed by caption before the new ones are added: the
                    // sub-groups one and one captioned like the tools menu item.
                    objRibConfDefault.RibbonCleanObsoleteGroup(intDefPage, Properties.Resources.titleMenuHerramientas, Properties.Resources.ProgramCode);

                    //Crea el grupo por defecto:
                    int intDefGroup;
                    // Groups are added at positions 0 to 5 in order. Each group's caption list
                    // goes first to RibbonAddItems and then to RibbonRemoveMissingItems for the
                    // same group Id.
                    intDefGroup = objRibConfDefault.RibbonAddGroup(intDefPage, 0, Properties.Resources.sRibboReportesPrincipal, Properties.Resources.ProgramCode);// Grupo Page
                    var lstDefOptions = new List<string>();
                    // The first group holds balances per client or supplier, the sticky monitor
                    // and the multi-RFC supplier import. All three are captions UpdateForms
                    // registers as menu options.
                    lstDefOptions.Add(Properties.Resources.menuFormatoSaldosPorCliProv);
                    lstDefOptions.Add(Properties.Resources.menuCFDIStickyMonitor);                    
                    lstDefOptions.Add(Properties.Resources.menuImportarDescargarMultiplesRFCsProveedor);
                    objRibConfDefault.RibbonAddItems(intDefGroup, lstDefOptions, Properties.Resources.ProgramCode); // Opciones Grupo Page
                    objRibConfDefault.RibbonRemoveMissingItems(intDefGroup, lstDefOptions);//Options

                    //Reportes secundarios
                    intDefGroup = objRibConfDefault.RibbonAddGroup(intDefPage, 1, Properties.Resources.sRibboReportesSecundario, Properties.Resources.ProgramCode);//Group
                    // intDefGroup and lstDefOptions are reused for each group. A new list is made
                    // each time so earlier captions do not carry over into the next group.
                    lstDefOptions = new List<string>();                    
                    lstDefOptions.Add(Properties.Resources.menuDocsEmitidos);
                    lstDefOptions.Add(Properties.Resources.menuDescargaHistorica);                    
                    lstDefOptions.Add(TodoStrings.rptPlanMaestro);
                    objRibConfDefault.RibbonAddItems(intDefGroup, lstDefOptions, Properties.Resources.ProgramCode);//Options
                    objRibConfDefault.RibbonRemoveMissingItems(intDefGroup, lstDefOptions);//Options

                    //Reportes terceros
                    intDefGroup = objRibConfDefault.RibbonAddGroup(intDefPage, 2, Properties.Resources.titleMenuHerramientasReportes, Properties.Resources.ProgramCode);//Group
                    lstDefOptions = new List<string>();
                    lstDefOptions.Add(Properties.Resources.menuVentasDashboard);
                    objRibConfDefault.RibbonAddItems(intDefGroup, lstDefOptions, Properties.Resources.ProgramCode);//Options
                    objRibConfDefault.RibbonRemoveMissingItems(intDefGroup, lstDefOptions);//Options

                    //Reportes de gastos:
                    intDefGroup = objRibConfDefault.RibbonAddGroup(intDefPage, 3, Properties.Resources.labelGastos, Properties.Resources.ProgramCode);//Group
                    lstDefOptions = new List<string>();
                    lstDefOptions.Add(Properties.Resources.menuDocsRef);
                    lstDefOptions.Add(Properties.Resources.reportComprasDashboard);
                    objRibConfDefault.RibbonAddItems(intDefGroup, lstDefOptions, Properties.Resources.ProgramCode);//Options
                    objRibConfDefault.RibbonRemoveMissingItems(intDefGroup, lstDefOptions);//Options

                    //Reportes de ingresos
                    intDefGroup = objRibConfDefault.RibbonAddGroup(intDefPage, 4, Properties.Resources.labelIngresos, Properties.Resources.ProgramCode);//Group
                    lstDefOptions = new List<string>();
                    lstDefOptions.Add(Properties.Resources.menuDocsRecibidos);
                    objRibConfDefault.RibbonAddItems(intDefGroup, lstDefOptions, Properties.Resources.ProgramCode);//Options
                    objRibConfDefault.RibbonRemoveMissingItems(intDefGroup, lstDefOptions);//Options

                    //Reportes resumen
                    intDefGroup = objRibConfDefault.RibbonAddGroup(intDefPage, 5, Properties.Resources.sRibboReportesResumen, Properties.Resources.ProgramCode);//Group
                    // The summary group collects the two payment subset options and the groups
                    // integrator option.
                    lstDefOptions = new List<string>();
                    lstDefOptions.Add(Properties.Resources.DefaultSubsetName_xPagosAProveedor);
                    lstDefOptions.Add(Properties.Resources.DefaultSubsetName_xPagosACliente);
                    lstDefOptions.Add(Properties.Resources.titleMenuHerramientasGrupos);
                    objRibConfDefault.RibbonAddItems(intDefGroup, lstDefOptions, Properties.Resources.ProgramCode);//Options
                    objRibConfDefault.RibbonRemoveMissingItems(intDefGroup, lstDefOptions);//Options
                    // Runs last, so groups left without options after the removals are dropped
                    // from the page.
                    objRibConfDefault.RibbonRemoveEmptyGroups(intDefPage);//Page
                }
            }
            catch (Exception ex)
            {
                // Rewraps with the message text only.
                throw new Exception(ex.Message);

            }
        }
        /// <summary>
        /// Verifica la imagen por defecto de AuditaNET
        /// </summary>
        /// <returns></returns>
        private bool VerifyAuditaNETBackgroundImage()
        {
            string strFile = Properties.Resources.backFile;
            // The file name comes from resources and is resolved against the process's current
            // directory. Where it lands therefore depends on the directory the application was
            // started from.
            string strImageName = Path.Combine(Environment.CurrentDirectory, strFile);
            // The embedded image is written, as PNG bytes, only when no file exists. An existing
            // file is kept even if its content differs.
            if (!File.Exists(strImageName))
            {
                var arrData = CLS_Image.ConvertImageToByteArray(Properties.Resources.auditanetBackground, ImageFormat.Png);
                CLS_FileAccess.WriteFile(strImageName, arrData);
            }

            // Checked again so installation happens both for a file that already existed and for
            // one just written. If no file is present, nothing is installed.
            if (File.Exists(strImageName))
            {
                CLS_ClientConfiguration objCLS_ClientConfiguration = new CLS_ClientConfiguration();
                objCLS_ClientConfiguration.InstallBackgroundImage(strImageName);
            }
            // Always true; the caller ignores the result.
            return true;
        }
        
        /// <summary>
        /// Crea los formatos de impresión, reportes y procedimientos de consulta por defecto
        /// </summary>
        private void UpdatePercentageDashboard()
        {
            // Print formats for SAT and Satelites.Guardata comprobantes and recibos come first.
            // Report objects are then made through CLS_Reports_BAL and generic queries through the
            // Satelites.Guardata gMaestra class, with the two kinds interleaved below.
            CLS_gComproanteSAT_BAL objComprobanteSAT_BAL = new CLS_gComproanteSAT_BAL();
            objComprobanteSAT_BAL.GetOrCreateDefaultFormatPrint();
            new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_gComprobanteBAL().GetOrCreateDefaultFormatPrint();
            CLS_ReciboSAT_BAL objReciboSAT_BAL = new CLS_ReciboSAT_BAL();
            objReciboSAT_BAL.GetOrCreateDefaultFormatPrint();
            new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_ReciboBAL().GetOrCreateDefaultFormatPrint();           
            CLS_Reports_BAL objReportsBAL = new CLS_Reports_BAL();
            objReportsBAL.getOrCreateReportProducts();
            objReportsBAL.CreateProductsCube();
            objReportsBAL.GetOrCreateResumenMensual();
            objReportsBAL.GetOrCreateResumenAnual();
            objReportsBAL.GetOrCreateResumenAnualPagos();
            objReportsBAL.GetOrCreateResumenAnualPagos2();
            objReportsBAL.GetOrCreateReporteAuditoria();
            objReportsBAL.getOrCreateReportComparativoClient();
            objReportsBAL.getOrCreateReportComparativoSupplier();
            objReportsBAL.GetOrCreateUpdatePaymentId();
            objReportsBAL.GetOrCreateReporteAuditoria2();
            objReportsBAL.GetOrCreateResumenMensualCancelados();
            LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_gMaestraBAL objCLS_gMaestraBAL = new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_gMaestraBAL();
            objCLS_gMaestraBAL.GetOrCreateGetGenericPayments((int)ModuleEnum.Comprobantes);            
            // The field-name objects are created once and shared by all the generic query calls
            // below; each call takes only the ones it needs.
            CLS_gMaestraSATFieldNames objFieldNamesBook = new CLS_gMaestraSATFieldNames();
            CLS_gComprobanteSATFieldNames objFieldNamesTransac = new CLS_gComprobanteSATFieldNames();
            DetailFieldNames objFieldNamesTransacDet = new DetailFieldNames();
            CLS_RecbioSATFieldNames objFieldNamesRecibo = new CLS_RecbioSATFieldNames();
            CLS_PagoSATFieldsName objPagoSATFieldsName = new CLS_PagoSATFieldsName();
            CLS_DoctoRelacionadoSATFieldsName objDoctoRelacionadoSATFieldsName = new CLS_DoctoRelacionadoSATFieldsName();
            objCLS_gMaestraBAL.GetOrCreateGetGenericRecibosDuplicados((int)ModuleEnum.Comprobantes, objFieldNamesBook, objFieldNamesTransac, objFieldNamesRecibo);
            objCLS_gMaestraBAL.GetOrCreateGetGenericGetNominaExcel((int)ModuleEnum.Comprobantes, objFieldNamesBook, objFieldNamesTransac, objFieldNamesRecibo);
            // Client and supplier payment queries are created under the same resource names that
            // CreateIndexesDatabaseBook then uses to fetch its payment subsets.
            objCLS_gMaestraBAL.GetOrCreateGenericPagosProveedoresClientes((int)ModuleEnum.Comprobantes, Properties.Resources.DefaultSubsetName_xPagosACliente, objFieldNamesBook, objPagoSATFieldsName, objDoctoRelacionadoSATFieldsName);
            objCLS_gMaestraBAL.GetOrCreateGenericPagosProveedoresClientes((int)ModuleEnum.Comprobantes, Properties.Resources.DefaultSubsetName_xPagosAProveedor, objFieldNamesBook, objPagoSATFieldsName, objDoctoRelacionadoSATFieldsName);
            objCLS_gMaestraBAL.GerCreateGenericComprobantes((int)ModuleEnum.Comprobantes, objFieldNamesBook, objFieldNamesTransac);
            objReportsBAL.GetOrCreateReporteAuditoria3();
            objCLS_gMaestraBAL.GetOrCreateGetReporteFacturasDetallado((int)ModuleEnum.Comprobantes, objFieldNamesBook, objFieldNamesTransac, objFieldNamesTransacDet);
            objCLS_gMaestraBAL.GetOrCreateGetReporteFacturasResumen((int)ModuleEnum.Comprobantes, objFieldNamesBook, objFieldNamesTransac);
            objCLS_gMaestraBAL.GetOrCreateGetReporteGetVentasCliente_100((int)ModuleEnum.Comprobantes, objFieldNamesBook, objFieldNamesTransac);
            objCLS_gMaestraBAL.GetOrCreateGetReporteGetComprasProveedor_100((int)ModuleEnum.Comprobantes, objFieldNamesBook, objFieldNamesTransac);
            objCLS_gMaestraBAL.GetOrCreateGetReporteGetComprasProducto_100((int)ModuleEnum.Comprobantes, objFieldNamesBook, objFieldNamesTransac, objFieldNamesTransacDet);
            objCLS_gMaestraBAL.GetOrCreateGetReporteGetVentasProducto_100((int)ModuleEnum.Comprobantes, objFieldNamesBook);
            objCLS_gMaestraBAL.GetOrCreateGetReporteGetFacturasDuplicadas((int)ModuleEnum.Comprobantes, objFieldNamesBook);
            objCLS_gMaestraBAL.GetOrCreateGetReporteVentasAnualGeneric((int)ModuleEnum.Comprobantes, objFieldNamesBook, objFieldNamesTransac);
            objCLS_gMaestraBAL.GetOrCreateGetReporteComprasAnualGeneric((int)ModuleEnum.Comprobantes, objFieldNamesBook, objFieldNamesTransac);
            objCLS_gMaestraBAL.GetOrCreateReportVentasCliente8020Generic((int)ModuleEnum.Comprobantes, objFieldNamesBook);
            objCLS_gMaestraBAL.GetOrCreateReportComprasProveedores8020Generic((int)ModuleEnum.Comprobantes, objFieldNamesBook, objFieldNamesTransac);
            objCLS_gMaestraBAL.GetOrCreateReportComprasProductos8020Generic((int)ModuleEnum.Comprobantes, objFieldNamesBook, objFieldNamesTransac, objFieldNamesTransacDet);
            objCLS_gMaestraBAL.GetOrCreateReportIngresosVsEgresosGeneric((int)ModuleEnum.Comprobantes);
            objCLS_gMaestraBAL.GetOrCreateReportVentasProducto8020Generic((int)ModuleEnum.Comprobantes, objFieldNamesBook, objFieldNamesTransacDet);
            objCLS_gMaestraBAL.GetOrCreateReportProductsAnual2Generic((int)ModuleEnum.Comprobantes, objFieldNamesBook, objFieldNamesTransac, objFieldNamesTransacDet);
            objCLS_gMaestraBAL.GetCreateClientSupplierCube((int)ModuleEnum.Comprobantes, objFieldNamesBook);
            objCLS_gMaestraBAL.GetOrCreateReportDashBoardEmpresasVsSATAnual();
            // Invoice-payment variants for the same client and supplier names follow the general
            // payment queries created above.
            objCLS_gMaestraBAL.GetOrCreateGenericFacturasPagosProveedoresClientes((int)ModuleEnum.Comprobantes, Properties.Resources.DefaultSubsetName_xPagosACliente, objFieldNamesBook, objPagoSATFieldsName, objDoctoRelacionadoSATFieldsName);
            objCLS_gMaestraBAL.GetOrCreateGenericFacturasPagosProveedoresClientes((int)ModuleEnum.Comprobantes, Properties.Resources.DefaultSubsetName_xPagosAProveedor, objFieldNamesBook, objPagoSATFieldsName, objDoctoRelacionadoSATFieldsName);
            objReportsBAL.GetOrCreateReporteAuditoriaFenreVik();
            objReportsBAL.GetOrCreateReporteComprobantesDetalladoSAT();            
            objReportsBAL.GetOrCreateReporteAuditoriaNomina();
            objReportsBAL.GetOrCreateReporteAuditoriaConImpuestos();
            objReciboSAT_BAL.GetOrCreateReportReporteNominasImportadasSAT();
            // One CLS_PagoConciliado_BAL instance creates the conciliated, not-issued and per-RFC
            // status reports for ERP payments.
            var objPagosConciliados = new CLS_PagoConciliado_BAL();
            objPagosConciliados.GetOrCreateReportPagosERPConciliados();            
            objPagosConciliados.GetOrCreateReportPagosERPNoEmitidos();
            objPagosConciliados.GetOrCreateReportPagosERPEstatusRFC();
            // Monthly and annual diesel calculation reports each come from their own class.
            var objCuotaDiesel = new CLS_CuotaDiesel_BAL();
            var objCuotaAnualDiesel = new CLS_CuotaAnualDiesel_BAL();
            objCuotaDiesel.GetOrCreateReportCalculoDiesel();
            objCuotaAnualDiesel.GetOrCreateReportCalculoDieselAnual();
            // The last two generic nómina queries take the same book, transaction and recibo field
            // names as the Excel variant created earlier.
            objCLS_gMaestraBAL.GetOrCreateGetGenericGetNomina((int)ModuleEnum.Comprobantes, objFieldNamesBook, objFieldNamesTransac, objFieldNamesRecibo);
            objCLS_gMaestraBAL.GetOrCreateGetGenericGetNominaExcelRFC((int)ModuleEnum.Comprobantes, objFieldNamesBook, objFieldNamesTransac,objFieldNamesRecibo);
        }

        /// <summary>
        /// Actualiza los stored procedures
        /// </summary>
        private void UpdateDefaultStoredProceduresAndFunctions()
        {
            // Default procedures are checked for SAT and Satelites.Guardata recibos, then reports,
            // ERP payments, conciliated payments and SAT comprobantes. This runs after reports and
            // subsets exist and before the SAT process tables are created.
            new CLS_ReciboSAT_BAL().VerifyDefaultStored();
            new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_ReciboBAL().VerifyDefaultStored();

            CLS_Reports_BAL objCLS_Reports_BAL = new CLS_Reports_BAL();
            objCLS_Reports_BAL.VerifyDefaultProcedures();
            // One CLS_PagosERP_BAL instance verifies six procedures in sequence.
            CLS_PagosERP_BAL objCLS_PagosERP_BAL = new CLS_PagosERP_BAL();
            objCLS_PagosERP_BAL.VerifyDefaultStored();
            objCLS_PagosERP_BAL.VerifyStoredProcedureComparativa();
            objCLS_PagosERP_BAL.VerifyStoredProcedurePagosSAT();
            objCLS_PagosERP_BAL.VerifyStoredProcedurePagosERPNoEmitidos();
            objCLS_PagosERP_BAL.VerifyStoredProcedureResumidoAnualPagos();
            objCLS_PagosERP_BAL.VerifyStoredProcedureERPPagosEjecutivo();
            CLS_PagoConciliado_BAL objCLS_PagoConciliado_BAL= new CLS_PagoConciliado_BAL();
            objCLS_PagoConciliado_BAL.VerifyStoredProcedureConciliacionPagosSAT();
            objCLS_PagoConciliado_BAL.verifyDefaultStoredProcedures();
            CLS_gMaestraSAT_BAL objCLS_gMaestraSAT_BAL= new CLS_gMaestraSAT_BAL();
            objCLS_gMaestraSAT_BAL.VerifyStoredProcedureComprobantesSAT();
        }

        /// <summary>
        /// Obtiene las funciones de nómina por defecto
        /// </summary>
        private void UpdateDefaultFunctions()
        {
            // Default functions are verified for the Satelites.Guardata recibo and gMaestra
            // classes. This is called right after UpdateDefaultStoredProceduresAndFunctions.
            new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_ReciboBAL().VerifyDefaultFunctions();
            new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_gMaestraBAL().VerifyDefaultFunctions();
        }

        /// <summary>
        /// Agrega indices para diferente información de la aplicación
        /// </summary>
        private void CreateIndexesBook()
        {
            try
            {
                // Shows the wait form again, with false as the last argument, so no exception is
                // raised if the caller's form is still open.
                SplashScreenManager.ShowForm(new Form(), typeof(WaitForm1), true, true, false);
                // If the manager exists, the form is made visible and given the first index
                // message.
                if (SplashScreenManager.Default != null)
                {
                    if (SplashScreenManager.Default.IsSplashFormVisible == false)
                    {
                        SplashScreenManager.Default.ShowWaitForm();
                    }
                    SplashScreenManager.Default.SetWaitFormDescription(Properties.Resources.msg_RegeneraIndiceTabla_idgMaestraSAT);
                }
                CLS_gComproanteSAT_BAL objClsGComproanteSatBal = new CLS_gComproanteSAT_BAL();
                // Indexes are created in a fixed sequence, with the wait form text changed between
                // steps whenever the form is still visible.
                objClsGComproanteSatBal.CreateIdgMaestraIndex();
                if (SplashScreenManager.Default != null && SplashScreenManager.Default.IsSplashFormVisible)
                {
                    SplashScreenManager.Default.SetWaitFormDescription(Properties.Resources.msg_RegeneraIndiceTabla_idgMaestraAndFolioPadre);
                }
                objClsGComproanteSatBal.CreateIndexComprobanteCFDIRelacionado();
                CLS_ReciboSAT_BAL objClsReciboSatBal = new CLS_ReciboSAT_BAL();
                objClsReciboSatBal.CreateIdComprobanteIndex();
                objClsReciboSatBal.CreateClaveNominaIndex();
                CLS_gMaestraSAT_BAL objCLS_gMaestraSAT_BAL = new CLS_gMaestraSAT_BAL();
                // Created early but used only for the last index.
                CLS_ProductBAL objCLS_ProductBAL = new CLS_ProductBAL();
                objCLS_gMaestraSAT_BAL.CreateAnioMesOrigenIndex();
                if (SplashScreenManager.Default != null && SplashScreenManager.Default.IsSplashFormVisible)
                {
                    SplashScreenManager.Default.SetWaitFormDescription(Properties.Resources.msg_RegeneraIndiceTabla_TipoAnioMOrigenGrupo);
                }
                objCLS_gMaestraSAT_BAL.CreateResumenAnualIndex();
                if (SplashScreenManager.Default != null && SplashScreenManager.Default.IsSplashFormVisible)
                {
                    SplashScreenManager.Default.SetWaitFormDescription(Properties.Resources.msg_RegeneraIndiceTabla_TipoAnioMGrupo);
                }
                objCLS_gMaestraSAT_BAL.CreateComprobantesImportadosIndex();
                if (SplashScreenManager.Default != null && SplashScreenManager.Default.IsSplashFormVisible)
                {
                    SplashScreenManager.Default.SetWaitFormDescription(Properties.Resources.msg_RegeneraIndiceTabla_TipoAnioMGrupoComprobantesImportados);
                }
                objCLS_gMaestraSAT_BAL.CreateComprobantesConPagoIndex();

                if (SplashScreenManager.Default != null && SplashScreenManager.Default.IsSplashFormVisible)
                {
                    SplashScreenManager.Default.SetWaitFormDescription(Properties.Resources.msg_RegeneraIndiceTabla_idgProductoByNUMDOCClave);
                }
                // The only step here given a connection string explicitly:
                // GLOBAL.CONFIG.CONN_STRING_BOOK.
                objCLS_ProductBAL.CreateIndexProductosNUM_DOCAndClave(GLOBAL.CONFIG.CONN_STRING_BOOK);
            }
            catch (Exception ex)
            {
                // Rethrows the caught exception to ExecuteAssemblyBookStructure; the finally block
                // runs as it propagates.
                throw (ex);
            }
            finally
            {
                // Closes the wait form whether indexing succeeded or failed. This is why
                // ExecuteAssemblyBookStructure checks visibility before its later updates.
                if (SplashScreenManager.Default != null && SplashScreenManager.Default.IsSplashFormVisible)
                {
                    SplashScreenManager.Default.CloseWaitForm();
                }
            }
        }

        /// <summary>
        /// Registra en el registro de Windows la habilitación del ensamble
        /// </summary>
        /// <returns></returns>
        private bool WriteConfigurationAccess()
        {
            RegistryKey objRegistry;
            // The key is opened with write access under HKEY_CURRENT_USER, whatever the resource
            // is named. A missing key is created on the next lines.
            objRegistry = Registry.CurrentUser.OpenSubKey(Properties.Resources.sRegistryLocalMachineEstuder, true);
            if (objRegistry == null)
            {
                objRegistry = Registry.CurrentUser.CreateSubKey(Properties.Resources.sRegistryLocalMachineEstuder);
            }
            // The value name is sRegistryOptionEnable filled with GetAssemblyName(). Because the
            // kind is RegistryValueKind.DWord, the default-value resource string must convert to a
            // 32-bit integer, or SetValue throws ArgumentException.
            objRegistry.SetValue(string.Format(Properties.Resources.sRegistryOptionEnable, GetAssemblyName()), Properties.Resources.sRegistryOptionEnableDefaultValue, RegistryValueKind.DWord);
            // The key is closed on the success path. The method always returns true and its caller
            // ignores the result.
            objRegistry.Close();
            
            return true;
        }


        /// <summary>
        /// Asigna la lista de tareas por defecto como opción de inicio de la configuración del cliente
        /// </summary>
        private void UpdateListToCreateAfterOps()
        {
            try
            {
                // The filter asks for a task-list-type option captioned menuListaTareas whose long
                // description is the task list Id as text.
                int intTaskListType = new CLS_OptionType().GetId(Properties.Resources.OptionTypeTaskList);
                CLS_MENU_FILE objMenuFile = new CLS_MENU_FILE();
                CLS_MenuOptionInfo objFilter = new CLS_MenuOptionInfo() { ItemType = intTaskListType, ShortDescription = Properties.Resources.menuListaTareas };
                // Calling GetOrCreateDefaultTaskList again returns the stored Id without saving
                // when the list already holds its items, which is the case after UpdateForms.
                objFilter.LongDescription = GetOrCreateDefaultTaskList().ToString();
                List<CLS_MenuOptionInfo> lstOptions = objMenuFile.FindBy(objFilter, false);
                CLS_ClientConfiguration objClientConfiguration = new CLS_ClientConfiguration();
                CLS_EstuderConfigurationInfo objConfig = objClientConfiguration.GetConfig();
                // The start option changes only when a match exists and differs; with several
                // matches only the first is used. Example: stored OptionTypeId 12 and first match
                // MenuId 30 sets 30 and saves, while a stored value of 30 writes nothing.
                if (lstOptions != null && lstOptions.Count > 0 && objConfig.OptionTypeId != lstOptions[0].MenuId)
                {
                    objConfig.OptionTypeId = lstOptions[0].MenuId;
                    objClientConfiguration.Save(objConfig);
                }
            }
            catch (Exception ex)
            {
                // Rewraps with the start-option configuration message.
                throw new Exception(string.Format(Properties.Resources.msg_eErrorConfigurarOpcionInicio, ex.Message));
            }
        }

        /// <summary>
        /// Obtiene o crea la lista de tareas por defecto con la opción de inicio vigente
        /// </summary>
        /// <returns></returns>
        private int GetOrCreateDefaultTaskList()
        {
            int intResult;
            try
            {
                CLS_TaskList objTaskList = new CLS_TaskList();
                CLS_TaskListInfo objFilter = new CLS_TaskListInfo();
                // Looks up the list by the TaskListCode resource. If one is found it is reloaded
                // by Id so its existing items are available; otherwise the blank instance is
                // filled in and later saved as new.
                objFilter.Code = Properties.Resources.TaskListCode;
                List<CLS_TaskListInfo> lstTaskList = objTaskList.FindBy(objFilter);
                if (lstTaskList != null && lstTaskList.Count > 0)
                {
                    objTaskList = new CLS_TaskList(lstTaskList[0].Id);
                }
                // Ensures the item list is not null, so the Find and Add calls below never run on
                // null.
                if (objTaskList.ListDetail == null)
                {
                    objTaskList.ListDetail = new List<CLS_TaskItemInfo>();
                }
                // Code, name, description and silent mode are reset on every call. These
                // assignments alone do not count as a change, so an existing list is not saved
                // again just for them.
                objTaskList.Code = objFilter.Code;
                objTaskList.Name = Properties.Resources.menuListaTareas;
                objTaskList.Description = Properties.Resources.TaskListDescription;
                objTaskList.IsSilenceMode = true;
                bool boolChanged = false;
                // If the client configuration has a start option (a value above 0), that menu
                // option is turned into an item of the list.
                int intStartOption = new CLS_ClientConfiguration().GetOptionType();
                CLS_OptionType objOptionType = new CLS_OptionType();
                int intAssemblyType = objOptionType.GetId(Properties.Resources.OptionTypeAssembly);
                CLS_TaskItemInfo objItem;
                if (intStartOption > 0)
                {
                    CLS_MenuOptionInfo objOption = new CLS_MENU_FILE().GetMenuOption(intStartOption);
                    objItem = new CLS_TaskItemInfo();
                    objItem.ItemTypeId = objOption.ItemType;
                    // For an assembly-type option the item keeps the option's Parameters and
                    // FileFullPath. For any other type it keeps LongDescription and
                    // ShortDescription.
                    objItem.ItemParam = objItem.ItemTypeId == intAssemblyType ? objOption.Parameters : objOption.LongDescription;
                    objItem.ItemDescription = objItem.ItemTypeId == intAssemblyType ? objOption.FileFullPath : objOption.ShortDescription;
                    int intTaskListType = objOptionType.GetId(Properties.Resources.OptionTypeTaskList);
                    // The start option is added only if all four hold: its description is not the
                    // list's own name, its parameter is not the list's own Id, it is not a
                    // task-list option, and no item with the same type, parameter and description
                    // exists. So once UpdateListToCreateAfterOps makes the list the start option,
                    // the list does not add itself.
                    if (objItem.ItemDescription.Trim() != objTaskList.Name.Trim()
                        && objItem.ItemParam.Trim() != objTaskList.Id.ToString()
                        && objItem.ItemTypeId != intTaskListType
                        && objTaskList.ListDetail.Find(x => x.ItemTypeId == objItem.ItemTypeId && x.ItemParam == objItem.ItemParam && x.ItemDescription == objItem.ItemDescription) == null)
                    {
                        objTaskList.ListDetail.Add(objItem);
                        boolChanged = true;
                    }
                }
                // The module's own assembly item (TaskListItemParameters with AssemblyFileName) is
                // added whenever an identical item is missing.
                objItem = new CLS_TaskItemInfo() { ItemTypeId = intAssemblyType, ItemParam = Properties.Resources.TaskListItemParameters, ItemDescription = Properties.Resources.AssemblyFileName };
                if (objTaskList.ListDetail.Find(x => x.ItemTypeId == objItem.ItemTypeId && x.ItemParam == objItem.ItemParam && x.ItemDescription == objItem.ItemDescription) == null)
                {
                    objTaskList.ListDetail.Add(objItem);
                    boolChanged = true;
                }
                // Saves only when needed. An existing list (Id above 0) with no added item returns
                // its Id; a new list (Id 0), or any added item, calls SaveTaskList and returns its
                // result. On a first install the Id is 0, so the list is saved; a later call finds
                // both items and returns the stored Id.
                intResult = objTaskList.Id > 0 && !boolChanged ? objTaskList.Id : objTaskList.SaveTaskList();
            }
            catch (Exception ex)
            {
                // Rewraps with the task-list creation message.
                throw new Exception(string.Format(Properties.Resources.msg_eErrorCrearListaTareas, ex.Message));
            }
            return intResult;
        }

        /// <summary>
        /// Obtiene o crea un elemento del menú
        /// </summary>
        /// <param name="MenuBAL"></param>
        /// <param name="Menus"></param>
        /// <param name="MenuConfig"></param>
        /// <param name="OptionConfig"></param>
        /// <returns></returns>
        public int CreateMenuItem(CLS_MENU MenuBAL, List<CLS_MenuInfo> Menus, CLS_MenuInfo MenuConfig, CLS_MenuOptionInfo OptionConfig)
        {
            //Busca el elemento
            if (Menus != null)
            {
                // Matches only on OptionName equal to MenuConfig.OptionName, ignoring the parent.
                // The first match's Id is returned and nothing is created. A null Menus list skips
                // the search and always creates.
                var objFind = Menus.Find(delegate(CLS_MenuInfo objMenuRel)
                {
                    return (objMenuRel.OptionName == MenuConfig.OptionName);
                });

                //Existe el menú por ende regresa el elemento encontrado:
                if (objFind != null)
                {
                    return objFind.Id;
                }
            }
            // The new entry is not added to Menus here, so a later call with the same list does
            // not see it.
            return MenuBAL.CreateMenuItem(MenuConfig, OptionConfig);
        }


        /// <summary>
        /// Obtiene o crea un elemento del menú
        /// </summary>
        /// <param name="MenuBAL"></param>
        /// <param name="Menus"></param>
        /// <param name="ParentId"></param>
        /// <param name="Caption"></param>
        /// <param name="Description"></param>
        /// <param name="ProgramCode"></param>
        /// <returns></returns>
        public int CreateMenuItem(CLS_MENU MenuBAL, List<CLS_MenuInfo> Menus, int ParentId, string Caption, string Description, string ProgramCode)
        {
            //Busca el elemento
            if (Menus != null)
            {
                // The same caption-only lookup. On a miss the item is created under ParentId with
                // the given caption, description and program code.
                var objFind = Menus.Find(delegate(CLS_MenuInfo objMenuRel)
                {
                    return (objMenuRel.OptionName == Caption);
                });

                //Existe el menú por ende regresa el elemento encontrado:
                if (objFind != null)
                {
                    return objFind.Id;
                }
            }
            return MenuBAL.CreateMenuItem(ParentId, Caption, Description, ProgramCode);
        }

        /// <summary>
        /// Obtiene o crea una opción del menú
        /// </summary>
        /// <param name="MenuBAL"></param>
        /// <param name="Menus"></param>
        /// <param name="ParentId"></param>
        /// <param name="Caption"></param>
        /// <param name="Description"></param>
        /// <param name="OptionType"></param>
        /// <param name="OptionId"></param>
        /// <param name="Icon"></param>
        /// <param name="UrlDocumentation"></param>
        /// <param name="ProgramCode"></param>
        /// <returns></returns>
        public int CreateMenuOption(CLS_MENU MenuBAL, List<CLS_MenuInfo> Menus, int ParentId, string Caption, string Description, string OptionType, int OptionId, byte[] Icon, string UrlDocumentation, string ProgramCode)
        {
            //Busca el elemento
            if (Menus != null)
            {
                // Lookup is by caption alone, so an existing option is reused even if it has a
                // different parent or type. OptionId is used only when creating.
                var objFind = Menus.Find(delegate(CLS_MenuInfo objMenuRel)
                {
                    return (objMenuRel.OptionName == Caption);
                });

                //Existe el menú por ende regresa el elemento encontrado:
                if (objFind != null)
                {
                    return objFind.Id;
                }
            }
            // The integer overload, used for the task-list option in UpdateForms. The returned Id
            // is the menu entry's, not OptionId.
            return MenuBAL.CreateMenuOption(ParentId, Caption, Description, OptionType, OptionId, Icon, UrlDocumentation, ProgramCode);
        }

        /// <summary>
        /// Crea el menú de opciones:
        /// </summary>
        /// <param name="MenuBAL"></param>
        /// <param name="Menus"></param>
        /// <param name="ParentId"></param>
        /// <param name="Caption"></param>
        /// <param name="Description"></param>
        /// <param name="OptionType"></param>
        /// <param name="AssemblyPath"></param>
        /// <param name="Parameters"></param>
        /// <param name="Icon"></param>
        /// <param name="UrlDocumentacion"></param>
        /// <param name="ProgramCode"></param>
        /// <returns></returns>
        public int CreateMenuOption(CLS_MENU MenuBAL, List<CLS_MenuInfo> Menus, int ParentId, string Caption, string Description, string OptionType, string AssemblyPath, string Parameters, byte[] Icon, string UrlDocumentacion, string ProgramCode)
        {
            //Busca el elemento
            if (Menus != null)
            {
                // The string overload, used for assembly and integrator options. AssemblyPath,
                // Parameters, the icon and the documentation link are passed only when a new
                // option is created, so an existing option with the same caption keeps its earlier
                // values.
                var objFind = Menus.Find(delegate(CLS_MenuInfo objMenuRel)
                {
                    return (objMenuRel.OptionName == Caption);
                });

                //Existe el menú por ende regresa el elemento encontrado:
                if (objFind != null)
                {
                    return objFind.Id;
                }
            }
            return MenuBAL.CreateMenuOption(ParentId, Caption, Description, OptionType, AssemblyPath, Parameters, Icon, UrlDocumentacion, ProgramCode);
        }
    }
}
