/*
 * Creates and wires up the default payroll-by-worker report, the subset that displays it, and the
 * buttons attached to that subset or to an integrator screen. It also forwards employee queries
 * and imports to CLS_EmployeeSAT_DAL. GetOrCreateDefaultSubsetNominaXTrabajador calls
 * GetOrCreateReportNominaXTrabajador to get its source Id, and the button methods expect an Id
 * greater than zero. Before a new button is saved, ExportarImagenParaBoton writes its icon from
 * the resources to a folder under the application start path. The path is then stored on the
 * button and uploaded. The forwarding methods create a new DAL object on every call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.DefaultBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.InternalBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.InternalBooks;
using LORVAVEX.MINETRA.CoreFoundation.Estuder.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties;
using System.Windows.Forms;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    using Resources = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources;
    public class CLS_EmployeeSAT_BAL : CLS_EmployeeBAL
    {
        /// <summary>
        /// Builds the eRep_NominXTrabajador report with its SQL taken from the DAL and a single
        /// required RFC question. It returns the Save result when ActualizarPorChk is set, replaced
        /// by the record's own Id when that is greater than zero. A report with no Id and the flag
        /// off therefore yields 0.
        /// </summary>
        public int GetOrCreateReportNominaXTrabajador(string rfc="")
        {
            int reporId = 0;
            CLS_ReportInfo objDefaultreport = null;
            CLS_ReportQuestionInfo objQuestion = null;
            CLS_ReportBAL objReportBAL = new CLS_ReportBAL();
            String reportname = "eRep_NominXTrabajador";
            objDefaultreport = objReportBAL.GetReport(reportname);
            // A null result or an Id of zero or less both lead to a new, unsaved report object.
            if (objDefaultreport == null || objDefaultreport.Id <= 0)
            {
                objDefaultreport = new CLS_ReportInfo();
            }

            string SQLStatement;
            List<CLS_ReportQuestionInfo> listQuestions;
            CLS_EmployeeSAT_DAL objReciboSAT_DAL = new CLS_EmployeeSAT_DAL();
            objDefaultreport.Name = reportname;
            objDefaultreport.Description = "[Repositorio] eRep de Nomina X Trabajador";
            objDefaultreport.ReportType = CLS_ReportInfo.eReportType.Operative;
            // The SQL text is rewritten on every call, whether the report was found or is new.
            SQLStatement = objReciboSAT_DAL.GetConsultaReporteNominaXTrabajador();
            objDefaultreport.SQLStatement = SQLStatement;

            listQuestions = new List<CLS_ReportQuestionInfo>();
            objQuestion = new CLS_ReportQuestionInfo();
            // With the default empty rfc, DefaultValue stays unset and the user must type the RFC,
            // since the question is required.
            if(!string.IsNullOrEmpty(rfc))
            {
                objQuestion.DefaultValue = rfc;
            }
            objQuestion.FilterName = "RFC";
            objQuestion.FilterPrompt = "RFC el trabajador";
            objQuestion.FieldType = "string";
            objQuestion.CompareOperator = "=";
            objQuestion.Obligatorio = true;
            listQuestions.Add(objQuestion);

            if (objDefaultreport.ActualizarPorChk)
                reporId = objReportBAL.Save(objDefaultreport, listQuestions);
            if (objDefaultreport.Id > 0)
                reporId = objDefaultreport.Id;

            return reporId;
        }

        /// <summary>
        /// Adds a print button and an XML-load button to a subset screen. It returns true in every
        /// case, including when subsetId is zero or less or when no button was saved.
        /// </summary>
        public Boolean AddButtonNominaToSubset(int subsetId)
        {
            CLS_ButtonInfo objDefaultButtonInfo = null;
            String stringImageNombre = String.Empty;
            CLS_Button objButtonBAL;
            List<CLS_ButtonInfo> ListaBoton;

            int iRegSave = 0;
            // Runs before the subsetId check, so the print format is looked up or created even
            // when no button is added.
            int optiontypePDF = new CLS_ReciboSAT_BAL().GetOrCreateDefaultFormatPrint();

            if (subsetId > 0)
            {
                objButtonBAL = new CLS_Button();

                #region Configuración de Printear los Recibos (PDF)

                objDefaultButtonInfo = new CLS_ButtonInfo();
                objDefaultButtonInfo.IdConfiguracion = subsetId;
                objDefaultButtonInfo.ProgramName = "eBook.SubSetSearch";
                objDefaultButtonInfo.ProgramSectionName = "eSubSet_Edition";
                objDefaultButtonInfo.Prompt = "Re&cibo";
                // FindBy matches on subset Id, program, section and prompt. If any button matches,
                // creation is skipped, so repeated calls do not add a second one.
                ListaBoton = objButtonBAL.FindBy(objDefaultButtonInfo);
                if (ListaBoton == null || ListaBoton.Count <= 0)
                {
                    // These four values repeat the ones used for the search; the remaining fields
                    // below are set only when creating.
                    objDefaultButtonInfo.IdConfiguracion = subsetId;
                    objDefaultButtonInfo.ProgramName = "eBook.SubSetSearch";
                    objDefaultButtonInfo.ProgramSectionName = "eSubSet_Edition"; ;
                    objDefaultButtonInfo.Prompt = "Re&cibo";
                    objDefaultButtonInfo.MinetraOptionType = CLS_OptionTypeInfo.eMinetraElement.Report;
                    objDefaultButtonInfo.Description = "Crear mayúsculas";
                    objDefaultButtonInfo.ExeFullPath = string.Empty;
                    objDefaultButtonInfo.ExeParameters = string.Empty;
                    objDefaultButtonInfo.OptionTypeId = optiontypePDF.ToString();
                    objDefaultButtonInfo.Order = 1;
                    objDefaultButtonInfo.ProcessType = CLS_ButtonInfo.eType.FormatPrint;
                    objDefaultButtonInfo.MinetraParameters = "CFDI";

                    stringImageNombre = this.ExportarImagenParaBoton("Reports_icon");
                    // The button is saved only when the icon file exists. If exporting yields no
                    // file, nothing is stored, and a later call will try again.
                    if (!String.IsNullOrEmpty(stringImageNombre) && File.Exists(stringImageNombre))
                    {
                        objDefaultButtonInfo.IconPath = stringImageNombre;
                        iRegSave = objButtonBAL.Save(objDefaultButtonInfo);
                        // The icon upload needs the Id returned by Save, so it must come after it.
                        // It is tagged with the current user's initials.
                        objButtonBAL.UploadIconImageFile(iRegSave, stringImageNombre, PROCNASA.GLOBAL.gUsuario.Iniciales);
                    }
                }

                #endregion

                #region Configuración de Carga XML

                // A fresh object keeps the print button's settings, such as OptionTypeId and
                // MinetraParameters, from leaking into this search and save.
                objDefaultButtonInfo = new CLS_ButtonInfo();
                objDefaultButtonInfo.IdConfiguracion = subsetId;
                objDefaultButtonInfo.ProgramName = "eBook.SubSetSearch";
                objDefaultButtonInfo.ProgramSectionName = "eSubSet_Edition";
                objDefaultButtonInfo.Prompt = "Archivos &XML";
                ListaBoton = objButtonBAL.FindBy(objDefaultButtonInfo);
                if (ListaBoton == null || ListaBoton.Count <= 0)
                {
                    objDefaultButtonInfo.ProcessType = CLS_ButtonInfo.eType.Programa;
                    objDefaultButtonInfo.MinetraOptionType = CLS_OptionTypeInfo.eMinetraElement.BusinessLogic;
                    objDefaultButtonInfo.Description = "Ejecutar Proceso por Lote";
                    objDefaultButtonInfo.ExeFullPath = @"XMLNomina.exe";
                    objDefaultButtonInfo.ExeParameters = "-xid:a[XmlId] AuditaNET";
                    // The print button on this same screen uses Order 1.
                    objDefaultButtonInfo.Order = 2;

                    stringImageNombre = this.ExportarImagenParaBoton("XML_Data_2");
                    if (!String.IsNullOrEmpty(stringImageNombre) && File.Exists(stringImageNombre))
                    {
                        objDefaultButtonInfo.IconPath = stringImageNombre;
                        iRegSave = objButtonBAL.Save(objDefaultButtonInfo);
                        objButtonBAL.UploadIconImageFile(iRegSave, stringImageNombre, PROCNASA.GLOBAL.gUsuario.Iniciales);
                    }
                }

                #endregion
            }

            return true;
        }

        /// <summary>
        /// Adds one payroll XML button to the integrator screen identified by IntegradorId, unless
        /// a matching button already exists. It returns true whether or not anything was saved.
        /// </summary>
        public bool AddButtonEmployeeToIntegrador(int IntegradorId)
        {
            string stringImageNombre = string.Empty;
            int iRegSave = 0;

            if (IntegradorId > 0)
            {
                var objButtonBAL = new CLS_Button();

                var objDefaultButtonInfo = new CLS_ButtonInfo();
                objDefaultButtonInfo.IdConfiguracion = IntegradorId;
                objDefaultButtonInfo.ProgramName = "AuditaNET.Integrador";
                objDefaultButtonInfo.ProgramSectionName = "Nomina";
                objDefaultButtonInfo.Prompt = "JF-Nomina-&XML";
                // The same four-field match as the subset buttons, so the button is created at
                // most once for a given integrator Id and prompt.
                var ListaBoton = objButtonBAL.FindBy(objDefaultButtonInfo);
                if (ListaBoton == null || ListaBoton.Count <= 0)
                {
                    objDefaultButtonInfo.IdConfiguracion = IntegradorId;
                    objDefaultButtonInfo.ProgramName = "AuditaNET.Integrador";
                    objDefaultButtonInfo.ProgramSectionName = "Nomina";
                    objDefaultButtonInfo.Prompt = "JF-Nomina-&XML";
                    objDefaultButtonInfo.ProcessType = CLS_ButtonInfo.eType.Programa;
                    objDefaultButtonInfo.Description = "Timbrado de Recibo de Nomina";
                    objDefaultButtonInfo.ExeFullPath = @"XMLNomina.exe";
                    objDefaultButtonInfo.ExeParameters = "-xid:a[XmlId] AuditaNET ADUANAS CHACALILLA";
                    objDefaultButtonInfo.Order = 1;

                    // This button reuses the report icon image.
                    stringImageNombre = this.ExportarImagenParaBoton("Reports_icon");
                    if (!String.IsNullOrEmpty(stringImageNombre) && File.Exists(stringImageNombre))
                    {
                        objDefaultButtonInfo.IconPath = stringImageNombre;
                        iRegSave = objButtonBAL.Save(objDefaultButtonInfo);
                        objButtonBAL.UploadIconImageFile(iRegSave, stringImageNombre, PROCNASA.GLOBAL.gUsuario.Iniciales);
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// Writes the named icon resource to a file in a fixed folder under the application start
        /// path and returns that path. The folder is created if missing. The file name is the id,
        /// an underscore and today's date as yyyyMMdd, so calls on the same day target the same
        /// file. Only Reports_icon and XML_Data_2 are written; any other id writes nothing, yet the
        /// path is still returned.
        /// </summary>
        private string ExportarImagenParaBoton(string imageIdToCopy)
        {
            string stringResult = string.Empty;
            try
            {
                string userlocalAppData = System.IO.Path.Combine(Application.StartupPath, "4yF5UvuA4U8sssI0plz4Bw");


                string stringnewdirectory = userlocalAppData;
                string stringNombreArchivo = string.Format("{0}_{1}", imageIdToCopy, DateTime.Now.ToString("yyyyMMdd"));

                string mypath = System.IO.Path.Combine(stringnewdirectory, stringNombreArchivo);

                if (!System.IO.Directory.Exists(stringnewdirectory))
                {
                    System.IO.Directory.CreateDirectory(stringnewdirectory);
                }

                switch (imageIdToCopy)
                {
                    case "Reports_icon":
                        {
                            Resources.Reports_icon.Save(mypath);
                        }
                        break;
                    case "XML_Data_2":
                        {
                            Resources.XML_Data_2.Save(mypath);
                        }
                        break;
                    default:
                        break;
                }
                stringResult = mypath;
            }
            catch (Exception ex)
            {

                throw ex;
            }


            return stringResult;
        }

        /// <summary>
        /// Looks up the subset by the code eSubSet_BuscadorRecibosSAT and returns it unchanged when
        /// found. Only when the lookup returns null is a new one built. The new subset is
        /// read-only, shows only the Excel button, and draws its rows from the payroll-by-worker
        /// report. It is saved, and the returned Id is stored on it.
        /// </summary>
        public CLS_SubsetInfo GetOrCreateDefaultSubsetNominaXTrabajador()
        {

            CLS_SubSet objSubsetBook = new CLS_SubSet();
            CLS_SubsetInfo objDefaultRecordsFormat = objSubsetBook.GetSubSetConfiguration("eSubSet_BuscadorRecibosSAT");
            if (objDefaultRecordsFormat == null)
            {
                objDefaultRecordsFormat = new CLS_SubsetInfo();
                objDefaultRecordsFormat.AllowDelete = false;
                objDefaultRecordsFormat.AllowEdit = false;
                objDefaultRecordsFormat.AllowNew = false;
                objDefaultRecordsFormat.Code = "eSubSet_BuscadorRecibosSAT";
                objDefaultRecordsFormat.Title = "Nomina X Trabajador";
                objDefaultRecordsFormat.SourceType = CLS_SubsetInfo.eSubSetSourceType.Report;
                // Called with an empty RFC so the report keeps no default value. If that call
                // returns 0, the subset is saved with source Id 0.
                objDefaultRecordsFormat.SourceId = GetOrCreateReportNominaXTrabajador("");
                objDefaultRecordsFormat.DisplayEmailButton = false;
                objDefaultRecordsFormat.DisplayExcelButton = true;
                objDefaultRecordsFormat.DisplayPreviewButton = false;
                objDefaultRecordsFormat.Id = objSubsetBook.Save(objDefaultRecordsFormat);
            }
            return objDefaultRecordsFormat;
        }


        /// <summary>
        /// Adds only the print button, with MinetraParameters set to Nomina instead of CFDI. FindBy
        /// does not compare MinetraParameters, so whichever of this method and
        /// AddButtonNominaToSubset creates the Re&amp;cibo button first decides its parameter. This
        /// method returns true in every case.
        /// </summary>
        public bool addButontoSubset(int subsetId)
        {
            CLS_ButtonInfo objDefaultButtonInfo = null;
            String stringImageNombre = String.Empty;
            CLS_Button objButtonBAL;
            List<CLS_ButtonInfo> ListaBoton;

            int iRegSave = 0;
            int optiontypePDF = new CLS_ReciboSAT_BAL().GetOrCreateDefaultFormatPrint();

            if (subsetId > 0)
            {
                objButtonBAL = new CLS_Button();

                #region Configuración de Printear los Recibos (PDF)

                objDefaultButtonInfo = new CLS_ButtonInfo();
                objDefaultButtonInfo.IdConfiguracion = subsetId;
                objDefaultButtonInfo.ProgramName = "eBook.SubSetSearch";
                objDefaultButtonInfo.ProgramSectionName = "eSubSet_Edition";
                objDefaultButtonInfo.Prompt = "Re&cibo";
                ListaBoton = objButtonBAL.FindBy(objDefaultButtonInfo);
                if (ListaBoton == null || ListaBoton.Count <= 0)
                {
                    objDefaultButtonInfo.IdConfiguracion = subsetId;
                    objDefaultButtonInfo.ProgramName = "eBook.SubSetSearch";
                    objDefaultButtonInfo.ProgramSectionName = "eSubSet_Edition"; ;
                    objDefaultButtonInfo.Prompt = "Re&cibo";
                    objDefaultButtonInfo.MinetraOptionType = CLS_OptionTypeInfo.eMinetraElement.Report;
                    objDefaultButtonInfo.Description = "Crear mayúsculas";
                    objDefaultButtonInfo.ExeFullPath = string.Empty;
                    objDefaultButtonInfo.ExeParameters = string.Empty;
                    objDefaultButtonInfo.OptionTypeId = optiontypePDF.ToString();
                    objDefaultButtonInfo.Order = 1;
                    objDefaultButtonInfo.ProcessType = CLS_ButtonInfo.eType.FormatPrint;
                    objDefaultButtonInfo.MinetraParameters = "Nomina";

                    stringImageNombre = this.ExportarImagenParaBoton("Reports_icon");
                    if (!String.IsNullOrEmpty(stringImageNombre) && File.Exists(stringImageNombre))
                    {
                        objDefaultButtonInfo.IconPath = stringImageNombre;
                        iRegSave = objButtonBAL.Save(objDefaultButtonInfo);
                        objButtonBAL.UploadIconImageFile(iRegSave, stringImageNombre, PROCNASA.GLOBAL.gUsuario.Iniciales);
                    }
                }

                #endregion

            }
            return true;
        }

        #region Reportes

        /// <summary>
        /// Each query below makes a new DAL object and returns its DataTable as is.
        /// </summary>
        public DataTable GetEmployees()
        {
            CLS_EmployeeSAT_DAL objDAL = new CLS_EmployeeSAT_DAL();
            return objDAL.GetEmployees();
        }

        public DataTable GetEmployeesAll()
        {
            CLS_EmployeeSAT_DAL objDAL = new CLS_EmployeeSAT_DAL();
            return objDAL.GetEmployeesAll();
        }

        public DataTable GetCountEmployees()
        {
            CLS_EmployeeSAT_DAL objDAL = new CLS_EmployeeSAT_DAL();
            return objDAL.GetCountEmployees();
        }

        public DataTable GetCatalogos()
        {
            CLS_EmployeeSAT_DAL objDAL = new CLS_EmployeeSAT_DAL();
            return objDAL.GetCatalogos();
        }

        /// <summary>
        /// The row count goes to the DAL unchanged; no range is checked here.
        /// </summary>
        public DataTable GetTopEmployeesAll(int Registros)
        {
            CLS_EmployeeSAT_DAL objDAL = new CLS_EmployeeSAT_DAL();

            int iRegistros = Registros;
            return objDAL.GetTopEmployeesAll(iRegistros);
        }

      
        #endregion


        #region Exportador Espirit


        /// <summary>
        /// Always returns 0; nothing the DAL call produces is passed back.
        /// </summary>
        public int MarcaEmployeeEspirit(string CveTrabajador)
        {
            CLS_EmployeeSAT_DAL objDAL = new CLS_EmployeeSAT_DAL();

            string sCveTrabajador = CveTrabajador;
            objDAL.MarcaEmployeeEspirit(sCveTrabajador);
            return 0;
        }
		

        /// <summary>
        /// The row is handed to the DAL as given and the method always returns 0, as do the two
        /// import methods below.
        /// </summary>
        public int ImportaClaveEmpresa(DataRow row)
        {
            CLS_EmployeeSAT_DAL objDAL = new CLS_EmployeeSAT_DAL();

            DataRow dr = row;
            objDAL.ImportaClaveEmpresa(dr);
            return 0;
        }

        public int ImportaClaveSucursal(DataRow row)
        {
            CLS_EmployeeSAT_DAL objDAL = new CLS_EmployeeSAT_DAL();

            DataRow dr = row;
            objDAL.ImportaClaveSucursal(dr);
            return 0;
        }

        public int ImportaClaveDeptoPuesto(DataRow row)
        {
            CLS_EmployeeSAT_DAL objDAL = new CLS_EmployeeSAT_DAL();

            DataRow dr = row;
            objDAL.ImportaClaveDeptoPuesto(dr);
            return 0;
        }

        /// <summary>
        /// The three flags are forwarded in the order clients, suppliers, employees.
        /// </summary>
        public DataTable GetRFCsFromBooks(bool GetClients, bool GetSuppliers, bool GetEmployees)
        {
            CLS_EmployeeSAT_DAL objDAL = new CLS_EmployeeSAT_DAL();

            bool bClient = GetClients;
            bool bSupplier = GetSuppliers;
            bool bEmployee= GetEmployees;
            return objDAL.GetRFCsFromBooks(bClient, bSupplier, bEmployee);
        }
        #endregion
    }
}
