/*
 * Sets up the configuration behind a supplier invoice workflow and a supplier-by-product workflow:
 * parameterised reports, the subsets that display those reports, a template filter, a view over
 * the book's template, and toolbar buttons attached to a subset or an integrator. Most methods
 * look a record up by its identifying fields and create it only when nothing matches. The subset
 * and report methods instead reload and re-save on every call. Button creation chains through the
 * subset methods, which call the report methods, so one button call can save a report, a subset
 * and a button in that order. Button icons come from embedded resources written to a local folder
 * by ToFIleIcon.
 */
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.InternalBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.InternalBooks;
using LORVAVEX.MINETRA.CoreFoundation.Estuder.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;
using LORVAVEX.PROCNASA.GLOBAL;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    public class CLS_Proveedores_BAL
    {
        /// <summary>
        /// Builds or refreshes the subset with code "InfoProveedorP" that shows the supplier
        /// invoice report as a read-only, multi-select grid with only the Excel button visible, and
        /// returns it with the Id given back by the save.
        /// </summary>
        public CLS_SubsetInfo createDefaultSubset()
        {
            CLS_SubSet myBusinessSubSet = new CLS_SubSet();
            // An existing configuration is reused so that saving updates it; every property set
            // below is overwritten on each call, so values changed elsewhere do not survive a call
            // to this method.
            CLS_SubsetInfo myEntity = myBusinessSubSet.GetSubSetConfiguration("InfoProveedorP");

            if (myEntity == null)
                myEntity = new CLS_SubsetInfo();

            myEntity.Code = "InfoProveedorP";
            myEntity.SourceType = CLS_SubsetInfo.eSubSetSourceType.Reporte;
            // Getting the source id saves the invoice report first, so each call to this method
            // also re-saves that report before the subset.
            myEntity.SourceId = getorCreateReportFacturasSupplier();
            myEntity.Title = "Carga de Facturas Proveedores";
            myEntity.DisplayEmailButton = false;
            myEntity.DisplayExcelButton = true;
            myEntity.DisplayPreviewButton = false;
            myEntity.AllowNew = false;
            myEntity.AllowEdit = false;
            myEntity.ReadOnly = true;
            myEntity.MultiSelect = true;
            // The Id returned by Save is written back so callers such as the integrator button
            // methods can read the new or existing subset id from the returned entity.
            myEntity.Id = myBusinessSubSet.Save(myEntity);

            return myEntity;
        }

        /// <summary>
        /// Returns the id of the "Filtro por Solicitudes" filter on the template named by the book
        /// name from CLS_gMaestraSAT_DAL. It creates the filter when none exists and throws when
        /// the template cannot be resolved to a positive Id.
        /// </summary>
        public int getOrCreateDefaultFilter()
        {
            var iFilterId = 0;

            // The template is located by book name; an Id of zero or less sends control to the
            // throw below.
            var book = new CLS_Template(new CLS_gMaestraSAT_DAL().BookName);

            if (book != null && book.Id > 0)
            {
                var filter = new CLS_TemplateFilters() { TemplateId = book.Id, FilterDescription = "Filtro por Solicitudes"};
                // Existing filters are matched on template id and description together, so another
                // filter with a different description on the same template does not stop a new one
                // from being created.
                List<CLS_TemplateFilters> filters = CLS_TemplateFilters.FindBy(filter);
                if (filters == null || filters.Count <= 0)
                {
                    if (filter.FilterCollection == null)
                        filter.FilterCollection = new List<CLS_TemplateFilters_Detail>();

                    filter.FilterCollection.Add(new CLS_TemplateFilters_Detail { Ask = true, FieldBookType = "CHAR", FieldDescription = "Solicitud", FieldName = "SOLICITUD", Obligatorio = true, Operator = "=", SectionType = "PARAM", VariableName = "VALUE" });
                    // With these arguments the selection reads "(Book_DEMO.[SOLICITUD] = '[VALUE]'
                    // AND NONE )", which pairs with the VALUE parameter detail added just above.
                    filter.FilterSelection = string.Format("(Book_DEMO.[{0}] {1} '[{2}]' AND NONE )", "SOLICITUD", "=", "VALUE");
                    filter.ModifiedQuery = true;
                    iFilterId = filter.Save();
                }
                else
                {
                    // When several filters match, the first one returned is used and the others
                    // are ignored.
                    iFilterId = filters[0].FilterId;
                }
            }
            else
            {
                // The message carries a fixed code rather than the book name, so the failing book
                // has to be found from the DAL configuration.
                throw new System.Exception(string.Format("Problemas al actualizar el [{0}]", "CLS_SubsetBAL00002"));
            }

            return iFilterId;
        }

        /// <summary>
        /// Builds a view over the book's template fields, sets which columns are hidden and their
        /// tab order, saves it and returns the saved id. Any failure inside is rethrown as a plain
        /// Exception that carries only the original message.
        /// </summary>
        public int getOrCreateDefaultView()
        {
            try
            {
                var objView = new CLS_View();
                var objBook = new CLS_Book();
                CLS_BookInfo book = objBook.GetBook(new CLS_gMaestraSAT_DAL().BookName);
                CLS_Template objSourceTemplate = new CLS_Template(book.TemplateId);
                // A template with the view's title is looked up so that, if it exists, its Id is
                // given to the view and the save targets that record instead of adding a new one.
                CLS_Template correspondingSourceTemplate = new CLS_Template("Carga de Facturas Proveedores");
                objView.Description = "Carga de Facturas Proveedores";
                objView.Fields = objSourceTemplate.Fields;
                objView.BookId = book.Id;
                objView.ParentTemplate = book.TemplateId;
                if (correspondingSourceTemplate != null && correspondingSourceTemplate.Id > 0)
                    objView.Id = correspondingSourceTemplate.Id;

                // Each field is looked up by name; if one is missing, the property assignments
                // below raise an exception that the catch turns into the "No se pudo actualizar la
                // vista" message.
                var solicitud = objView.Fields.GetField("SOLICITUD", 'E');
                var spid = objView.Fields.GetField("SPID", 'E');
                var pagoLinea = objView.Fields.GetField("PAGO_EN_LINEA", 'E');
                var INV = objView.Fields.GetField("INV_PASADA_DEST", 'E');
                var pagoDateTime = objView.Fields.GetField("DATE_IN", 'E');

                var estatusPasado = objView.Fields.GetField("RFC_IMP", 'E');

                var pagoTipo = objView.Fields.GetField("ESTATUS_LINEA", 'E');
                var pagoMonto = objView.Fields.GetField("AGENTE_EXPORTACION", 'E');


                var fechaEstimada = objView.Fields.GetField("WAREHOUSE_IN", 'E');
                var fechafinEstimada = objView.Fields.GetField("WAREHOUSE_OUT", 'E');
                var fechaPago = objView.Fields.GetField("DATE_OUT", 'E');
                var proveedorId = objView.Fields.GetField("CVE_PED_RFC", 'E');
                var proveedorRazon = objView.Fields.GetField("RAZON_SOCIAL", 'E');
                var certificado = objView.Fields.GetField("LOTE", 'E');

                // Hide only switches visibility. Two hidden fields, RFC_IMP and ESTATUS_LINEA,
                // still get tab positions below, while the other hidden fields get none.
                solicitud.Hide = true;
                estatusPasado.Hide = true;
                INV.Hide = false;
                pagoTipo.Hide = true;
                pagoDateTime.Hide = false;
                fechafinEstimada.Hide = true;
                certificado.Hide = true;
                proveedorRazon.Hide = false;
                proveedorId.Hide = false;
                fechaPago.Hide = true;
                fechaEstimada.Hide = false;
                pagoMonto.Hide = false;

                // Colocando Ordenes
                spid.TabIndex = 4;
                // Tab positions step by 4, from 4 for SPID up to 40 for INV_PASADA_DEST, which
                // leaves gaps between the configured fields.
                pagoLinea.TabIndex = 8;
                estatusPasado.TabIndex = 12;
                pagoDateTime.TabIndex = 16;
                pagoMonto.TabIndex = 20;
                pagoTipo.TabIndex = 24;
                fechaEstimada.TabIndex = 28;
                fechaEstimada.DisplayFormat = "{0:dd/MM/yyyy}";
                proveedorRazon.DisplayFormat = "{0:dd/MM/yyyy}";
                proveedorId.DisplayFormat = "{0:dd/MM/yyyy}";
                proveedorRazon.TabIndex = 32;
                proveedorId.TabIndex = 36;
                INV.TabIndex = 40;

                // The Fields collection is the one taken from the source template, so the Hide and
                // TabIndex changes are made on those field objects before the save.
                return objView.Save();
            }
            catch (Exception eEx)
            {
                // Wrapping drops the original exception type and stack, so callers only see this
                // message.
                throw new System.Exception($"No se pudo actualizar la vista por '{eEx.Message}'");
            }
        }

        /// <summary>
        /// Adds two buttons to a subset's "mdtxml" / "BTN_MASIVE" section: a report button (order
        /// 1) and a notepad file viewer (order 2). Each button is added only if no button with the
        /// same keys exists, and the method returns true on every path.
        /// </summary>
        public bool addButontoSubset(int subsetId)
        {
            // The print format option is fetched or created before the id check, so it happens
            // even when subsetId is zero or negative.
            int iOptionId = new CLS_gComproanteSAT_BAL().GetOrCreateDefaultFormatPrint();

            if (subsetId > 0)
            {
                string iconPath = string.Empty;
                CLS_Button myBusiness = new CLS_Button();
                // These four values are the lookup key. A button counts as existing when FindBy
                // matches the configuration id, program, section and prompt.
                CLS_ButtonInfo myEntity = new CLS_ButtonInfo
                {
                    IdConfiguracion = subsetId,
                    ProgramName = "mdtxml",
                    ProgramSectionName = "BTN_MASIVE",
                    Prompt = "Solicitar CVE-PED"
                };

                Int32 gId = 0;
                List<CLS_ButtonInfo> collection = myBusiness.FindBy(myEntity);

                // Only a missing button is filled in and saved; an existing one is left unchanged,
                // so later edits to these settings do not reach buttons already stored.
                if (collection == null || collection.Count <= 0)
                {
                    myEntity.IdConfiguracion = subsetId;
                    myEntity.ProgramName = "mdtxml";
                    myEntity.ProgramSectionName = "BTN_MASIVE";
                    myEntity.Prompt = "Solicitar CVE-PED";
                    myEntity.ConsoftOptionType = CLS_OptionTypeInfo.eConsoftElement.Reporte;
                    myEntity.Description = "Generar Reporte";
                    myEntity.ExeFullPath = string.Empty;
                    myEntity.ExeParameters = string.Empty;
                    myEntity.OptionTypeId = iOptionId.ToString();
                    myEntity.Order = 1;
                    myEntity.ProcessType = CLS_ButtonInfo.eType.Reporte;
                    // The report button points at the print format option through OptionTypeId and
                    // carries "Sats_InfoProveedor" as its parameter string.
                    myEntity.ConsoftParameters = "Sats_InfoProveedor";

                    iconPath = this.ToFIleIcon("BTNINFO1");
                    // The button is saved only when the icon file exists on disk. If ToFIleIcon
                    // produces no file, nothing is stored and a later call tries again.
                    if (!string.IsNullOrEmpty(iconPath) && System.IO.File.Exists(iconPath))
                    {
                        myEntity.IconPath = iconPath;
                        gId = myBusiness.Save(myEntity);
                        // The icon upload needs the id returned by Save, so it must follow the
                        // save.
                        myBusiness.UploadIconImageFile(gId, iconPath, gUsuario.Iniciales);
                    }
                }

                // A fresh entity is needed for the second lookup so that no settings from the
                // first button leak into the search key.
                myEntity = new CLS_ButtonInfo
                {
                    IdConfiguracion = subsetId,
                    ProgramName = "mdtxml",
                    ProgramSectionName = "BTN_MASIVE",
                    Prompt = "Ver Archivo"
                };

                collection = myBusiness.FindBy(myEntity);
                if (collection == null || collection.Count <= 0)
                {
                    myEntity.ProcessType = CLS_ButtonInfo.eType.Integración;
                    myEntity.ConsoftOptionType = CLS_OptionTypeInfo.eConsoftElement.None;
                    myEntity.Description = "Ver Archivo";
                    // This button opens the file in notepad with the "ASCII" parameter instead of
                    // running a report.
                    myEntity.ExeFullPath = "notepad";
                    myEntity.ExeParameters = @"ASCII";
                    myEntity.Order = 2;

                    iconPath = this.ToFIleIcon("BTNINFO2");
                    if (!string.IsNullOrEmpty(iconPath) && System.IO.File.Exists(iconPath))
                    {
                        myEntity.IconPath = iconPath;
                        gId = myBusiness.Save(myEntity);
                        myBusiness.UploadIconImageFile(gId, iconPath, gUsuario.Iniciales);
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Adds an upload button and a view-file button to the integrator's "UploadProvSAT" /
        /// "PrincipalForm" section, each only when no button with the same keys exists. It returns
        /// true on every path.
        /// </summary>
        public bool addButon2Integrador(int IntegradorId)
        {
            if (IntegradorId > 0)
            {
                var iconPath = string.Empty;
                CLS_Button myBusiness = new CLS_Button();
                CLS_ButtonInfo myEntity = new CLS_ButtonInfo
                {
                    IdConfiguracion = IntegradorId,
                    ProgramName = "UploadProvSAT",
                    ProgramSectionName = "PrincipalForm",
                    Prompt = "btn_UploadFile"
                };

                Int32 gId = 0;
                List<CLS_ButtonInfo> collection = myBusiness.FindBy(myEntity);

                if (collection == null || collection.Count <= 0)
                {
                    myEntity.IdConfiguracion = IntegradorId;
                    myEntity.ProgramName = "UploadProvSAT";
                    myEntity.ProgramSectionName = "PrincipalForm";
                    myEntity.Prompt = "btn_UploadFile";
                    myEntity.ConsoftOptionType = CLS_OptionTypeInfo.eConsoftElement.PlantillaOrigen;
                    myEntity.Description = "Ejecutar ePass e Integrador XML";
                    myEntity.ConsoftParameters = "Sats_InfoProveedor";
                    // The upload button is linked to the invoice subset. Calling
                    // createDefaultSubset here re-saves the invoice report and the subset each
                    // time a button is created.
                    myEntity.OptionTypeId = createDefaultSubset().Id.ToString();
                    myEntity.Order = 1;
                    myEntity.ProcessType = CLS_ButtonInfo.eType.Reporte;

                    iconPath = this.ToFIleIcon("BTNINFO1");
                    if (!string.IsNullOrEmpty(iconPath) && System.IO.File.Exists(iconPath))
                    {
                        myEntity.IconPath = iconPath;
                        gId = myBusiness.Save(myEntity);
                        myBusiness.UploadIconImageFile(gId, iconPath, gUsuario.Iniciales);
                    }
                }

                myEntity = new CLS_ButtonInfo
                {
                    IdConfiguracion = IntegradorId,
                    ProgramName = "UploadProvSAT",
                    ProgramSectionName = "PrincipalForm",
                    Prompt = "btn_ViewFile"
                };

                collection = myBusiness.FindBy(myEntity);
                if (collection == null || collection.Count <= 0)
                {
                    myEntity.IdConfiguracion = IntegradorId;
                    myEntity.ProgramName = "UploadProvSAT";
                    myEntity.ProgramSectionName = "PrincipalForm";
                    myEntity.Prompt = "btn_ViewFile";
                    myEntity.ProcessType = CLS_ButtonInfo.eType.Integración;
                    myEntity.ConsoftOptionType = CLS_OptionTypeInfo.eConsoftElement.None;
                    myEntity.Description = "Ver Archivo";
                    myEntity.ExeFullPath = "notepad";
                    myEntity.ExeParameters = @"ASCII";
                    myEntity.Order = 2;
                    // Only this view-file button sets Enabled explicitly; the other buttons keep
                    // whatever default the entity has.
                    myEntity.Enabled = true;

                    // This view button uses the BTNINFO3 icon, unlike the subset's view button,
                    // which uses BTNINFO2.
                    iconPath = this.ToFIleIcon("BTNINFO3");
                    if (!string.IsNullOrEmpty(iconPath) && System.IO.File.Exists(iconPath))
                    {
                        myEntity.IconPath = iconPath;
                        gId = myBusiness.Save(myEntity);
                        myBusiness.UploadIconImageFile(gId, iconPath, gUsuario.Iniciales);
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Same upload button as addButon2Integrador but for the "DetalleForm" section, and without
        /// a view-file button. It is keyed and linked to the invoice subset in the same way.
        /// </summary>
        public bool addButon2IntegradorDetalle(int IntegradorId)
        {
            if (IntegradorId > 0)
            {
                string iconPath = string.Empty;
                CLS_Button myBusiness = new CLS_Button();
                CLS_ButtonInfo myEntity = new CLS_ButtonInfo
                {
                    IdConfiguracion = IntegradorId,
                    ProgramName = "UploadProvSAT",
                    ProgramSectionName = "DetalleForm",
                    Prompt = "btn_UploadFile"
                };

                Int32 gId = 0;
                List<CLS_ButtonInfo> collection = myBusiness.FindBy(myEntity);

                if (collection == null || collection.Count <= 0)
                {
                    myEntity.IdConfiguracion = IntegradorId;
                    myEntity.ProgramName = "UploadProvSAT";
                    myEntity.ProgramSectionName = "DetalleForm";
                    myEntity.Prompt = "btn_UploadFile";
                    myEntity.ConsoftOptionType = CLS_OptionTypeInfo.eConsoftElement.PlantillaOrigen;
                    myEntity.Description = "Ejecutar ePass e Integrador XML";
                    myEntity.ConsoftParameters = "Sats_InfoProveedor";
                    myEntity.OptionTypeId = createDefaultSubset().Id.ToString();
                    myEntity.Order = 1;
                    myEntity.ProcessType = CLS_ButtonInfo.eType.Reporte;

                    iconPath = this.ToFIleIcon("BTNINFO1");
                    if (!string.IsNullOrEmpty(iconPath) && System.IO.File.Exists(iconPath))
                    {
                        myEntity.IconPath = iconPath;
                        gId = myBusiness.Save(myEntity);
                        myBusiness.UploadIconImageFile(gId, iconPath, gUsuario.Iniciales);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Writes the embedded image for a known icon name into a date-stamped file under the
        /// application's icons folder and returns the full path. The folder is created when
        /// missing.
        /// </summary>
        private string ToFIleIcon(string iconName)
        {
            try
            {

                var location = Path.Combine(Application.StartupPath, AuditaNET.Core.Properties.Resources.NetIconsFolderName);
                // The file name comes from a resource format string given the icon name and
                // today's date as yyyyMMdd, so each new day produces a new file path.
                var IconName = string.Format(AuditaNET.Core.Properties.Resources.IconName, iconName, DateTime.Now.ToString("yyyyMMdd"));
                var finalIconPath = Path.Combine(location, IconName);
                if (!Directory.Exists(location))
                    Directory.CreateDirectory(location);

                // Names other than the three handled here write nothing, but the path is still
                // returned; callers then rely on File.Exists, which fails unless a file was left
                // there by an earlier write.
                switch (iconName)
                {
                    case "BTNINFO1":
                        global::LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources.Reports_icon.Save(finalIconPath);
                        break;
                    case "BTNINFO2":
                        global::LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources.XML_Data_2.Save(finalIconPath);
                        break;
                    case "BTNINFO3":
                        global::LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources.RFCWarning.Save(finalIconPath);
                        break;
                }

                // The path is returned whether or not an image was written in this call.
                return finalIconPath;

            }
            catch (Exception eEx)
            {
                throw eEx;
            }
        }

        /// <summary>
        /// Loads the "Evaluación de Proveedor por Productos" report by name or starts a new one,
        /// sets its SQL and single required question, and returns its id. The save is conditional,
        /// unlike the invoice report.
        /// </summary>
        public int getorCreateReportProductosSupplier()
        {
            CLS_ReportInfo myEntity;
            var bResult = 0;
            var reportName = "Evaluación de Proveedor por Productos";
            var myBiss = new CLS_ReportBAL();

            myEntity = myBiss.GetReport(reportName);

            // A report found with an Id of zero or less is discarded and replaced by a new entity,
            // so a save from here creates a record.
            if (myEntity == null || myEntity.Id <= 0)
                myEntity = new CLS_ReportInfo();

            myEntity.Name = reportName;
            myEntity.Description = "Reporte para evaluar el panorama de proveedores contra los productos";
            myEntity.ReportType = CLS_ReportInfo.eReportType.Madre;

            // The SQL text comes from an embedded resource and is used as is, with no template
            // substitution.
            myEntity.SQLStatement = Properties.Resources.GetProductsSupplier;
            var questions = new List<CLS_ReportQuestionInfo>();

            // The single question defines a required CHAR parameter named VALUE, compared with
            // "=".
            var item = new CLS_ReportQuestionInfo();
            item.FilterName = "VALUE";
            item.FilterPrompt = "Filtro por Proveedor";
            item.FieldType = "CHAR";
            item.CompareOperator = "=";
            item.Obligatorio = true;

            questions.Add(item);

            // The save runs only when ActualizarPorChk is true. For a new entity whose flag is
            // false and whose Id is not positive, nothing is stored and the method returns 0.
            if (myEntity.ActualizarPorChk) // Trata de guardar
            {
                bResult = myBiss.Save(myEntity, questions);
            }

            // A positive existing Id takes precedence over the save result. For example, a loaded
            // report with Id 15 returns 15 whether or not the save ran.
            if (myEntity.Id > 0)
                bResult = myEntity.Id;

            return bResult;
        }

        /// <summary>
        /// Builds or refreshes the "InfoProveedorProductos" subset over the products report, saves
        /// it and returns it with the saved Id.
        /// </summary>
        public CLS_SubsetInfo getOrCreateProductSupplierSubset() {
            CLS_SubSet myBusinessSubSet = new CLS_SubSet();
            CLS_SubsetInfo myEntity = myBusinessSubSet.GetSubSetConfiguration("InfoProveedorProductos");

            if (myEntity == null)
                myEntity = new CLS_SubsetInfo();

            // This subset sets AllowDelete but does not touch ReadOnly or MultiSelect, which keep
            // the values loaded from the stored configuration or the entity's defaults.
            myEntity.AllowDelete = false;
            myEntity.AllowEdit = false;
            myEntity.AllowNew = false;
            myEntity.Code = "InfoProveedorProductos";
            myEntity.Title = "Proveedores por Productos";
            myEntity.SourceType = CLS_SubsetInfo.eSubSetSourceType.Reporte;
            // When the products report was not saved, its id is 0 and the subset is saved with
            // that source id.
            myEntity.SourceId = getorCreateReportProductosSupplier();
            myEntity.DisplayEmailButton = false;
            myEntity.DisplayExcelButton = true;
            myEntity.DisplayPreviewButton = false;
            myEntity.Id = myBusinessSubSet.Save(myEntity);

            return myEntity;
        }

        /// <summary>
        /// Uses the same template and the same description as getOrCreateDefaultFilter, so
        /// whichever runs first creates the filter and both then return that filter's id.
        /// </summary>
        public int getOrCreateProductSuppliertFilter()
        {
            var iFilterId = 0;

            var book = new CLS_Template(new CLS_gMaestraSAT_DAL().BookName);

            if (book != null && book.Id > 0)
            {
                // Matching uses the template id plus this description; a description change here
                // would create a separate filter.
                var filter = new CLS_TemplateFilters() { TemplateId = book.Id, FilterDescription = "Filtro por Solicitudes" };
                List<CLS_TemplateFilters> filters = CLS_TemplateFilters.FindBy(filter);
                if (filters == null || filters.Count <= 0)
                {
                    if (filter.FilterCollection == null)
                        filter.FilterCollection = new List<CLS_TemplateFilters_Detail>();

                    filter.FilterCollection.Add(new CLS_TemplateFilters_Detail { Ask = true, FieldBookType = "CHAR", FieldDescription = "Solicitud", FieldName = "SOLICITUD", Obligatorio = true, Operator = "=", SectionType = "PARAM", VariableName = "VALUE" });
                    filter.FilterSelection = string.Format("(Book_DEMO.[{0}] {1} '[{2}]' AND NONE )", "SOLICITUD", "=", "VALUE");
                    filter.ModifiedQuery = true;
                    iFilterId = filter.Save();
                }
                else
                {
                    iFilterId = filters[0].FilterId;
                }
            }
            else
            {
                throw new System.Exception(string.Format("Problemas al actualizar el [{0}]", "CLS_SubsetBAL00002"));
            }

            return iFilterId;
        }

        /// <summary>
        /// Adds the products-by-supplier upload button to the integrator's "PrincipalForm" section
        /// when no button with the same keys exists, linked to the products subset. It returns true
        /// on every path.
        /// </summary>
        public bool addProductsSupplierButon2Integrador(int IntegradorId)
        {
            string iconPath = string.Empty;

            if (IntegradorId > 0)
            {
               
                CLS_Button myBusiness = new CLS_Button();
                CLS_ButtonInfo myEntity = new CLS_ButtonInfo
                {
                    IdConfiguracion = IntegradorId,
                    ProgramName = "UploadProvSAT",
                    ProgramSectionName = "PrincipalForm",
                    Prompt = "btn_uploadProductsSupplier"
                };

                Int32 gId = 0;
                List<CLS_ButtonInfo> collection = myBusiness.FindBy(myEntity);

                if (collection == null || collection.Count <= 0)
                {
                    myEntity.IdConfiguracion = IntegradorId;
                    myEntity.ProgramName = "UploadProvSAT";
                    myEntity.ProgramSectionName = "PrincipalForm";
                    myEntity.Prompt = "btn_uploadProductsSupplier";
                    myEntity.ConsoftOptionType = CLS_OptionTypeInfo.eConsoftElement.PlantillaOrigen;
                    myEntity.Description = "Ejecutar ePass e Integrador XML Productos por Proveedor";
                    myEntity.ConsoftParameters = "Sats_InfoProveedor";
                    // Creating this button saves the products subset, and through it evaluates the
                    // products report, before the button is stored.
                    myEntity.OptionTypeId = getOrCreateProductSupplierSubset().Id.ToString();
                    myEntity.Order = 1;
                    myEntity.ProcessType = CLS_ButtonInfo.eType.Reporte;

                    iconPath = this.ToFIleIcon("BTNINFO1");
                    if (!string.IsNullOrEmpty(iconPath) && System.IO.File.Exists(iconPath))
                    {
                        myEntity.IconPath = iconPath;
                        gId = myBusiness.Save(myEntity);
                        myBusiness.UploadIconImageFile(gId, iconPath, gUsuario.Iniciales);
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Same as addProductsSupplierButon2Integrador but keyed on the "DetalleForm" section, so
        /// each form gets its own button record.
        /// </summary>
        public bool addProductsSupplierButon2IntegradorDetalle(int IntegradorId)
        {
            var iconPath = string.Empty;

            if (IntegradorId > 0)
            {
                
                CLS_Button myBusiness = new CLS_Button();
                CLS_ButtonInfo myEntity = new CLS_ButtonInfo
                {
                    IdConfiguracion = IntegradorId,
                    ProgramName = "UploadProvSAT",
                    ProgramSectionName = "DetalleForm",
                    Prompt = "btn_uploadProductsSupplier"
                };

                Int32 gId = 0;
                List<CLS_ButtonInfo> collection = myBusiness.FindBy(myEntity);

                if (collection == null || collection.Count <= 0)
                {
                    myEntity.IdConfiguracion = IntegradorId;
                    myEntity.ProgramName = "UploadProvSAT";
                    myEntity.ProgramSectionName = "DetalleForm";
                    myEntity.Prompt = "btn_uploadProductsSupplier";
                    myEntity.ConsoftOptionType = CLS_OptionTypeInfo.eConsoftElement.PlantillaOrigen;
                    myEntity.Description = "Ejecutar ePass e Integrador XML Productos por Proveedor";
                    myEntity.ConsoftParameters = "Sats_InfoProveedor";
                    myEntity.OptionTypeId = getOrCreateProductSupplierSubset().Id.ToString();
                    myEntity.Order = 1;
                    myEntity.ProcessType = CLS_ButtonInfo.eType.Reporte;

                    iconPath = this.ToFIleIcon("BTNINFO1");
                    if (!string.IsNullOrEmpty(iconPath) && System.IO.File.Exists(iconPath))
                    {
                        myEntity.IconPath = iconPath;
                        gId = myBusiness.Save(myEntity);
                        myBusiness.UploadIconImageFile(gId, iconPath, gUsuario.Iniciales);
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Loads or starts the "Evaluación de Factura Proveedor" report, fills in its SQL for the
        /// current invoice header table, saves it on every call and returns its id.
        /// </summary>
        public int getorCreateReportFacturasSupplier()
        {
            CLS_ReportInfo myEntity;
            var bResult = 0;
            var reportName = "Evaluación de Factura Proveedor";
            var myBiss = new CLS_ReportBAL();

            myEntity = myBiss.GetReport(reportName);

            if (myEntity == null || myEntity.Id <= 0)
                myEntity = new CLS_ReportInfo();

            myEntity.Name = reportName;
            myEntity.Description = "Reporte para evaluar el panorama de facturas provenientes de proveedores";
            myEntity.ReportType = CLS_ReportInfo.eReportType.Madre;

            // The header table name for "AuditaNetFacturaProv" is resolved at call time, so the
            // stored SQL follows whatever table that template currently uses.
            var templateFactura = new CLS_MAESTRA().GetHeaderTableName("AuditaNetFacturaProv");

            // Every occurrence of the %TEMPLATE% token in the resource SQL is replaced by that
            // table name.
            myEntity.SQLStatement = Properties.Resources.GetFacturasSupplier.Replace("%TEMPLATE%", templateFactura);
            var questions = new List<CLS_ReportQuestionInfo>();

            var item = new CLS_ReportQuestionInfo();
            item.FilterName = "VALUE";
            item.FilterPrompt = "Filtro por Proveedor";
            item.FieldType = "CHAR";
            item.CompareOperator = "=";
            item.Obligatorio = true;

            questions.Add(item);

            // Unlike the products report, this save is unconditional, so calling
            // createDefaultSubset rewrites the report each time.
            bResult = myBiss.Save(myEntity, questions);

            // A positive Id already on the entity is returned in preference to the save result;
            // otherwise the value from Save is returned.
            if (myEntity.Id > 0)
                return myEntity.Id;

            return bResult;
        }
    }
}
