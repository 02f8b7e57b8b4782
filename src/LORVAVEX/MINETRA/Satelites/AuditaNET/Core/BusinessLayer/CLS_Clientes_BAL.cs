/*
 * Creates or updates the configuration records that expose a client master in the book framework:
 * reports built from embedded SQL, subsets that display those reports, a search filter and a view
 * over the master's template, and buttons on integrator and subset screens. Subsets take their
 * SourceId from a report method, and buttons take their OptionTypeId from a subset method.
 * Creating a button can therefore save a subset, which in turn saves a report. A button is looked
 * up by owner id, program, section and prompt before anything is created, and it is saved only
 * when GetFilePath has written an icon file, which is then uploaded against the new button id.
 * Reports and subsets, by contrast, are overwritten with the values set here whenever their method
 * is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using LORVAVEX.MINETRA.CoreFoundation;
using LORVAVEX.MINETRA.CoreFoundation.eBook;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.InternalBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.InternalBooks;
using LORVAVEX.MINETRA.CoreLogic;
using LORVAVEX.MINETRA.CoreLogic.Mappers;
using LORVAVEX.MINETRA.CoreLogic.Mappers.ConsoftAutomatizationBook;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.InternalBooks.CollectionInfo;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using gl = LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    using Resources = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources;
    /// <summary>
    /// Declares no fields, so every method builds its own business objects and instances share
    /// nothing.
    /// </summary>
    public class CLS_Clientes_BAL
    {

        #region Metodos Publicos
        /// <summary>
        /// Cuando no tengo el subconjunto de los clientes
        /// </summary>
        /// <returns></returns>

        public CLS_SubsetInfo createDefaultSubset()
        {
            // Returns the Clientes subset after saving it.
            CLS_SubSet businessClass = new CLS_SubSet();
            //Revisando si no existen los subconjunto de los clientes
            CLS_SubsetInfo infoClass = businessClass.GetSubSetConfiguration("CLIENTES");

            // A missing configuration yields a fresh object. An existing one is reused with its
            // loaded Id, and the assignments below overwrite its stored values on every call.
            if (infoClass == null)
                infoClass = new CLS_SubsetInfo();

            //'Datos del subconjunto
            infoClass.Code = "CLIENTES";
            infoClass.SourceType = CLS_SubsetInfo.eSubSetSourceType.Report;
            
            // The Clientes subset is fed by the invoices report rather than a separate client
            // listing, and this call re-saves that report each time.
            infoClass.SourceId = getorCreateReportFacturasCliente();

            //'Guardar subconjunto
            infoClass.Title = "Clientes"; 
            // The grid is read-only with multi-select, and only the Excel button is shown.
            infoClass.DisplayEmailButton = false;
            infoClass.DisplayExcelButton = true;
            infoClass.DisplayPreviewButton = false;
            infoClass.AllowNew = false;
            infoClass.AllowEdit = false;
            infoClass.ReadOnly = true;
            infoClass.MultiSelect = true;

            // The Id comes from Save's return value, so callers such as the button methods get an
            // id even for a subset created just now.
            infoClass.Id = businessClass.Save(infoClass);

            return infoClass;
        }

        /// <summary>
        /// Cuando no tengo el filtro del reporte
        /// </summary>
        /// <returns></returns>
        public int getOrCreateDefaultFilter()
        {
            // Returns the id of the client filter on the master book's template. An existing
            // filter with the same template and description is reused; otherwise one is built and
            // saved.
            CLS_TemplateFilters filter;
            int Id = 0;

            // The template is found by the master book name. A template Id of zero or less sends
            // control to the exception at the end.
            CLS_Template template = new CLS_Template(new CLS_gMaestraSAT_DAL().BookName);

            if (template != null & template.Id > 0)
            {
                string FilterDescription = "Consulta directa de los clientes";

                //Buscando si existe ya el filtro
                filter = new CLS_TemplateFilters()
                {
                    TemplateId = template.Id,
                    FilterDescription = FilterDescription
                };

                // The lookup keys only on TemplateId and FilterDescription. When several filters
                // match, the first entry in the list is used.
                List<CLS_TemplateFilters> list = CLS_TemplateFilters.FindBy(filter);

                if (list == null || list.Count <= 0)
                {
                    if (filter.FilterCollection == null)
                        filter.FilterCollection = new List<CLS_TemplateFilters_Detail>();

                    // The filter has a single detail. It asks the user for a required range on the
                    // Codigo field (BETWEEN_ABOVE_UNDER) and binds the answer to r_Codigo, which
                    // the selection text below refers to.
                    filter.FilterCollection.Add(
                        new CLS_TemplateFilters_Detail()
                        {
                            Ask = true,
                            FieldBookType = "C",
                            FieldDescription = "Codigo de obra",
                            FieldName = "Codigo",
                            Obligatorio = true,
                            Operator = "BETWEEN_ABOVE_UNDER",
                            SectionType = "H",
                            VariableName = "r_Codigo"
                        }
                    );

                    // The selection is the left-bracket constant, then a condition that the subset
                    // primary key is greater than zero, then AND @r_Codigo. For a bracket token B
                    // and key name K, for example, it reads B(K>0) AND  @r_Codigo.
                    filter.FilterSelection = string.Format("{0}({1}>0) AND  @r_{2}", CoreFoundation.Constants.Constants.CLS_OPERATOR_LEFTBRAKET, CoreFoundation.Constants.Constants.CLS_SUBSET_PRIMARYKEY_NAME, "Codigo");

                    filter.ModifiedQuery = true;

                    // The id returned by Save becomes the result for a newly built filter.
                    Id = filter.Save();
                }
                else
                {
                    Id = list[0].FilterId;
                }
            }
            else
                throw new Exception(
                        $"No esta creada la tabla {CoreFoundation.Constants.Constants.CLS_TEMPLATE_NAME} correspondiente al Maestro de clientes.");

            return Id;
        }
        /// <summary>
        /// Busca o crea la vista por defecto de los clientes
        /// </summary>
        /// <returns></returns>
        public int getOrCreateDefaultView()
        {
            // Builds the client view from the field list of the master book's template, hides and
            // reorders some fields, and saves it. If a template named Clientes exists, its Id is
            // given to the view, so Save receives that existing id.
            CLS_View viewClass;
            CLS_BookInfo BookInfo;
            CLS_Template ParentTemplate;
            CLS_Template Template;

            try
            {
                viewClass = new CLS_View();

                CLS_Book CLS_Book = new CLS_Book();
                // Book info is looked up by the same master book name that the filter method uses.
                // Its TemplateId is the parent template, and its Id becomes the view's BookId.
                BookInfo = CLS_Book.GetBook(new CLS_gMaestraSAT_DAL().BookName);

                ParentTemplate = new CLS_Template(BookInfo.TemplateId);

                Template = new CLS_Template("Clientes");

                viewClass.Description = "Clientes";
                // The view takes the parent template's Fields, so every GetField call below
                // searches that list.
                viewClass.Fields = ParentTemplate.Fields;
                viewClass.BookId = BookInfo.Id;
                viewClass.ParentTemplate = BookInfo.TemplateId;

                if (Template != null && Template.Id > 0)
                    viewClass.Id = Template.Id;

                #region Ocultando campos que no aplican
                // Each field is looked up by name with kind 'E'. Every one of them must be found,
                // because the assignments below use each result without a check.
                CLS_Template_Fields clienteField = viewClass.Fields.GetField("ClienteId", 'E');
                CLS_Template_Fields localidadField = viewClass.Fields.GetField("Localidad_id", 'E');
                CLS_Template_Fields tabIndexContac_Nombr = viewClass.Fields.GetField(CLS_MAESTRA_BAL.CampoContactoNombre, 'E');
                CLS_Template_Fields codigoField = viewClass.Fields.GetField("Codigo", 'E');
                CLS_Template_Fields tabIndexMedioC_Descr = viewClass.Fields.GetField(Constants.ContactMedio_Descrip_NAME, 'E');
                CLS_Template_Fields primaryKeyField = viewClass.Fields.GetField(CoreFoundation.Constants.Constants.CLS_SUBSET_PRIMARYKEY_NAME, 'E');
                CLS_Template_Fields tabIndexDesti_Codig = viewClass.Fields.GetField("Desti_Codig", 'E');
                CLS_Template_Fields tabIndexDesti_Numer = viewClass.Fields.GetField("Desti_Numer", 'E');
                CLS_Template_Fields tabIndexDesti_Direc = viewClass.Fields.GetField("Desti_Direc", 'E');
                CLS_Template_Fields tabIndexLocali_Nombr = viewClass.Fields.GetField("Localidad_Nombr", 'E');
                CLS_Template_Fields tabIndexEstado_Desc = viewClass.Fields.GetField("Estado_Desc", 'E');
                CLS_Template_Fields tabIndexCadena_Telef = viewClass.Fields.GetField("Cadena_Telef", 'E');
                CLS_Template_Fields tabIndexCadena_Fax = viewClass.Fields.GetField("Cadena_Fax", 'E');
                CLS_Template_Fields tabIndexCadena_Cellar = viewClass.Fields.GetField("Cadena_Cellar", 'E');

                // Key and reference fields (ClienteId, Localidad_id, Codigo, the subset primary
                // key), the contact name and Desti_Direc are hidden. Locality, state, phone, fax,
                // cell and contact medium are forced visible. Desti_Codig and Desti_Numer keep the
                // visibility they already have.
                clienteField.Hide = true;
                localidadField.Hide = true;
                tabIndexContac_Nombr.Hide = true;
                codigoField.Hide = true;
                tabIndexMedioC_Descr.Hide = false;
                primaryKeyField.Hide = true;
                tabIndexLocali_Nombr.Hide = false;
                tabIndexEstado_Desc.Hide = false;
                tabIndexCadena_Telef.Hide = false;
                tabIndexCadena_Fax.Hide = false;
                tabIndexCadena_Cellar.Hide = false;
                tabIndexDesti_Direc.Hide = true;
                #endregion
                #region Eligiendo la secuencia de tabulacion

                // Tab order runs from 4 to 40 in steps of four: destination code, number and
                // address, then locality, state, contact name, phone, fax, cell and contact
                // medium. The gaps of three leave room between neighbours.
                tabIndexDesti_Codig.TabIndex = 04;
                tabIndexDesti_Numer.TabIndex = 08;
                tabIndexDesti_Direc.TabIndex = 12;
                tabIndexLocali_Nombr.TabIndex = 16;
                tabIndexEstado_Desc.TabIndex = 20;
                tabIndexContac_Nombr.TabIndex = 24;
                tabIndexCadena_Telef.TabIndex = 28;
                tabIndexCadena_Fax.TabIndex = 32;
                tabIndexCadena_Cellar.TabIndex = 36;
                tabIndexMedioC_Descr.TabIndex = 40;


                // The phone, fax and cell fields get the numeric display format.
                tabIndexCadena_Telef.DisplayFormat = Constants.CLS_TYPE_FORMAT_TO_NUMBER;
                tabIndexCadena_Fax.DisplayFormat = Constants.CLS_TYPE_FORMAT_TO_NUMBER;
                tabIndexCadena_Cellar.DisplayFormat = Constants.CLS_TYPE_FORMAT_TO_NUMBER;

                #endregion

                // The view id returned by Save is the method's result.
                return viewClass.Save();

            }
            catch (Exception ex)
            {
                // Any failure in the lookups, field access or save comes out as a plain Exception
                // that carries only the original message, not its type or stack trace.
                throw new Exception($"Error: { ex.Message }. No se creo el template con el que se mostraran los datos de los clientes");
            }
        }

        public bool addButon2Integrador(int IntegradorId)
        {
            // Returns true in every case, even when IntegradorId is zero or negative and nothing
            // is done, so the result says nothing about success.
            if (IntegradorId > 0)
            {

                CLS_Button classBook = new CLS_Button();
                // These four properties are the search key. FindBy with them decides whether the
                // Estado de cuenta button already exists on the Maestra section.
                CLS_ButtonInfo infoClass = new CLS_ButtonInfo
                {
                    IdConfiguracion = IntegradorId,
                    ProgramName = Constants.CLS_MAESTRA_NAME,
                    ProgramSectionName = "Maestra",
                    Prompt = "Estado de cuenta"

                };

                //Primero revisamos que no exista
                List<CLS_ButtonInfo> list = classBook.FindBy(infoClass);


                // The button is filled in only when nothing matches. An existing button is left
                // untouched, so a repeat call creates nothing.
                if (list == null || list.Count <= 0)
                {

                    infoClass.IdConfiguracion = IntegradorId;
                    infoClass.ProgramName = Constants.CLS_MAESTRA_NAME;
                    infoClass.ProgramSectionName = "Maestra";
                    infoClass.Prompt = "Estado de cuenta";
                    infoClass.ConsoftOptionType = CoreFoundation.Estuder.EntityObjects.CLS_OptionTypeInfo.eConsoftElement.eClassic;
                    infoClass.Description = "Con esto puede acceder al estado de cuenta del cliente";
                    // ConsoftParameters passes r_Codigo through as r_Codigo, the name of the
                    // required question on the invoices report behind the subset.
                    infoClass.ConsoftParameters = @"r_Codigo=r_Codigo";
                    // OptionTypeId points the button at the Clientes subset. Because
                    // createDefaultSubset runs here, it re-saves that subset and its report only
                    // when a new button is being built.
                    infoClass.OptionTypeId = createDefaultSubset().Id.ToString(); 
                    infoClass.Order = 1;

                    infoClass.ProcessType = CLS_ButtonInfo.eType.Consoft;

                    // GetFilePath writes a new timestamped copy of the icon. The button is saved
                    // only if that file exists, so without an icon no button is created.
                    string iconFilePath = GetFilePath(CLS_ReportBAL.Constants.CLS_BUTTON_ICON);

                    if (!string.IsNullOrEmpty(iconFilePath) && System.IO.File.Exists(iconFilePath))
                    {
                        infoClass.IconPath = iconFilePath;
                        // Save returns the new button id, which the icon upload needs. The upload
                        // also passes gl.gUsuario.Iniciales.
                        var idbot = classBook.Save(infoClass);
                        classBook.UploadIconImageFile(idbot, iconFilePath, gl.gUsuario.Iniciales);
                    }
                }

                //Creando el boton de las funciones asociadas
                infoClass = new CLS_ButtonInfo
                {
                    IdConfiguracion = IntegradorId,
                    ProgramName = Constants.CLS_MAESTRA_NAME,
                    ProgramSectionName = "Maestra",
                    Prompt = "Funciones asociadas"

                };

                //Primero revisamos que no exista
                list = classBook.FindBy(infoClass);


                // The second button, Funciones asociadas, goes through the same search-then-create
                // steps with its own prompt as part of the key.
                if (list == null || list.Count <= 0)
                {

                    infoClass.IdConfiguracion = IntegradorId;
                    infoClass.ProgramName = Constants.CLS_MAESTRA_NAME;
                    infoClass.ProgramSectionName = "Maestra";
                    infoClass.Prompt = "Funciones asociadas";
                    // This is a Procnasa button. ExeFullPath holds two @-prefixed settings
                    // separated by a semicolon, and ExeParameters names a bracketed class and a
                    // method call.
                    infoClass.ConsoftOptionType = CoreFoundation.Estuder.EntityObjects.CLS_OptionTypeInfo.eConsoftElement.eProcnasa;
                    infoClass.Description = "Con esto puede acceder mostrar las funciones asociadas";
                    infoClass.ExeFullPath = @"@BaseDatos=EXEPath;@RVentana=timMenuFunciones_MenuFunciones";
                    infoClass.ExeParameters = @"[LORVAVEX.CONSOFT.ConsoftProcnasa]loadMaestraConfiguration()";
                    infoClass.Enabled = true;
                    infoClass.Order = 2;
                    infoClass.ProcessType = CLS_ButtonInfo.eType.Procnasa;
                    // GetFilePath writes a file only for a name equal to one of its three cases.
                    // This button is saved only when this constant's value matches one of them.
                    string iconFilePath = GetFilePath(CoreLogic.Constants.CLS_PROCNASA_ICON);

                    if (!string.IsNullOrEmpty(iconFilePath) && System.IO.File.Exists(iconFilePath))
                    {
                        infoClass.IconPath = iconFilePath;

                        var idbot = classBook.Save(infoClass);

                        classBook.UploadIconImageFile(idbot, iconFilePath, gl.gUsuario.Iniciales);
                    }
                }
            }

            return true;
        }

        public bool addButon2IntegradorDetalle(int IntegradorId)
        {
            // Creates the same Estado de cuenta button as addButon2Integrador, but on the
            // Maestra_Detalle section. Since the section is part of the search key, each section
            // gets its own button. The Funciones asociadas button is not added here.
            if (IntegradorId > 0)
            {

                CLS_Button classBook = new CLS_Button();
                CLS_ButtonInfo infoClass = new CLS_ButtonInfo
                {
                    IdConfiguracion = IntegradorId,
                    ProgramName = Constants.CLS_MAESTRA_NAME,
                    ProgramSectionName = "Maestra_Detalle",
                    Prompt = "Estado de cuenta"

                };

                //Primero revisamos que no exista
                List<CLS_ButtonInfo> list = classBook.FindBy(infoClass);


                if (list == null || list.Count <= 0)
                {

                    infoClass.IdConfiguracion = IntegradorId;
                    infoClass.ProgramName = Constants.CLS_MAESTRA_NAME;
                    infoClass.ProgramSectionName = "Maestra_Detalle";
                    infoClass.Prompt = "Estado de cuenta";
                    infoClass.ConsoftOptionType = CoreFoundation.Estuder.EntityObjects.CLS_OptionTypeInfo.eConsoftElement.eClassic;
                    infoClass.Description = "Con esto puede acceder al estado de cuenta del cliente";
                    infoClass.ConsoftParameters = @"r_Codigo=r_Codigo";
                    infoClass.OptionTypeId = createDefaultSubset().Id.ToString();
                    infoClass.Order = 1;

                    infoClass.ProcessType = CLS_ButtonInfo.eType.Consoft;

                    string iconFilePath = GetFilePath(CLS_ReportBAL.Constants.CLS_BUTTON_ICON);

                    if (!string.IsNullOrEmpty(iconFilePath) && System.IO.File.Exists(iconFilePath))
                    {
                        infoClass.IconPath = iconFilePath;

                        var idbot = classBook.Save(infoClass);
                        classBook.UploadIconImageFile(idbot, iconFilePath, gl.gUsuario.Iniciales);
                    }
                }
            }

            return true;
        }

        public bool addButontoSubset(int subsetId)
        {
            // The print format is fetched or created before the subsetId check, so it runs even
            // when subsetId is not positive and nothing else happens.
            int FormatPrintId = new CLS_gComproanteSAT_BAL().GetOrCreateDefaultFormatPrint();

            if (subsetId > 0)
            {

                CLS_Button classBook = new CLS_Button();
                // The search key uses the consignment program name as both program and section,
                // with the prompt Descripción del cliente.
                CLS_ButtonInfo infoClass = new CLS_ButtonInfo
                {
                    IdConfiguracion = subsetId,
                    ProgramName = CoreFoundation.eBook.Constantes2.CLS_CONSIGNMENT_NAME,
                    ProgramSectionName = CoreFoundation.eBook.Constantes2.CLS_CONSIGNMENT_NAME,
                    Prompt = "Descripción del cliente"

                };

                //Primero revisamos que no exista
                List<CLS_ButtonInfo> list = classBook.FindBy(infoClass);


                if (list == null || list.Count <= 0)
                {
                    //cargando el boton con ventana informativa
                    infoClass.IdConfiguracion = subsetId;
                    infoClass.ProgramName = CoreFoundation.eBook.Constantes2.CLS_CONSIGNMENT_NAME;
                    infoClass.ProgramSectionName = CoreFoundation.eBook.Constantes2.CLS_CONSIGNMENT_NAME;
                    infoClass.Prompt = "Descripción del cliente";
                    infoClass.ConsoftOptionType = CoreFoundation.Estuder.EntityObjects.CLS_OptionTypeInfo.eConsoftElement.eImpresiones;
                    infoClass.Description = "Con esto puede acceder a la descripción del cliente";
                    infoClass.ExeFullPath = string.Empty;
                    infoClass.ExeParameters = string.Empty;
                    infoClass.OptionTypeId = "6";
                    infoClass.Order = 1;
                    infoClass.ProcessType = CLS_ButtonInfo.eType.Consoft;
                    infoClass.OptionTypeId = FormatPrintId.ToString();
                    // ConsoftParameters names the comprobante format, pairs NoDocumento with
                    // NoDocumento as the key value, and takes FormatPrinterId from
                    // q_FormatPrinterId.
                    infoClass.ConsoftParameters = $"idformatoComprobante={CoreLogic.Constants.CLS_COMPROBANTESAT_NAME};keyvalue=NoDocumento:NoDocumento;FormatPrinterId=q_FormatPrinterId";
                    string iconFilePath = GetFilePath(CLS_ReportBAL.Constants.CLS_BUTTON_ICON);

                    if (!string.IsNullOrEmpty(iconFilePath) && System.IO.File.Exists(iconFilePath))
                    {
                        infoClass.IconPath = iconFilePath;

                        var idbot = classBook.Save(infoClass);

                        classBook.UploadIconImageFile(idbot, iconFilePath, gl.gUsuario.Iniciales);
                    }
                }

                //cargando el boton para enviar el estado de cuenta
                infoClass = new CLS_ButtonInfo
                {
                    IdConfiguracion = subsetId,
                    ProgramName = CoreFoundation.eBook.Constantes2.CLS_CONSIGNMENT_NAME,
                    ProgramSectionName = CoreFoundation.eBook.Constantes2.CLS_CONSIGNMENT_NAME,
                    Prompt = "Enviar estado de cuenta"

                };
                // The second button, Enviar estado de cuenta, is looked up with the same owner,
                // program and section but its own prompt.
                list = classBook.FindBy(infoClass);

                if (list == null || list.Count <= 0)
                {
                    // The key properties come from the initializer above. Only the type,
                    // description, paths, order and icon are added before saving.
                    infoClass.ProcessType = CLS_ButtonInfo.eType.Procnasa;
                    infoClass.ConsoftOptionType = CoreFoundation.Estuder.EntityObjects.CLS_OptionTypeInfo.eConsoftElement.eProcnasa;
                    infoClass.Description = "Con esto puede acceder al enviar el estado de cuentd";
                    infoClass.ExeFullPath = $@"[LORVAVEX.CONSOFT.ConsoftProcnasa]MostrarReporteEstadoCuenta()";
                    // The verbatim string spans two source lines, so its line break and leading
                    // spaces become part of ExeParameters. The output format id is interpolated
                    // from FormatPrintId.
                    infoClass.ExeParameters = $@"-c -v copy -iBDCode / // 
                                                             -iLogin/-iPassword/-iBookCode/-iCRecordCode -iQRecordCode=q_Codigo-iCRecordDescription=NoDocumento -iQRecordDescription=EstadoCuenta -iOutputFormatId={FormatPrintId}";
                    infoClass.Order = 2;
                    // Uses the 20x20 icon, which GetFilePath maps to the XML_Data_2 resource when
                    // the name matches its case.
                    string iconFilePath = GetFilePath(CoreLogic.Constants.CLS_CONSOFT_ICON20X20);

                    if (!string.IsNullOrEmpty(iconFilePath) && System.IO.File.Exists(iconFilePath))
                    {
                        infoClass.IconPath = iconFilePath;

                        var idbot = classBook.Save(infoClass);

                        classBook.UploadIconImageFile(idbot, iconFilePath, gl.gUsuario.Iniciales);
                    }

                }

            }

            return true;
        }

        private string GetFilePath(string iconname)
        {
            try
            {
                // The returned path points to a PNG in a VisualPortalIcons folder under the
                // application's startup directory. The folder is created if it is missing.
                string folder = Path.Combine(Application.StartupPath, @"VisualPortalIcons");

                // The file name is the icon name, an underscore and fourteen digits of local time.
                // An icon name A, for example, gives A_ followed by year, month, day, hour, minute
                // and second. Two calls in the same second with the same name produce the same
                // path, so the second write replaces the first.
                string fileName = $"{iconname}_{DateTime.Now.ToString("yyyyMMddHHmmss")}.png";

                string filePath = Path.Combine(folder, fileName);

                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);

                // Only the three recognised names write an image. Any other name still gets a path
                // back, but no file is created there, which callers detect with File.Exists.
                switch (iconname)
                {
                    case CLS_ReportBAL.Constants.CLS_BUTTON_ICON:
                        Resources.Reports_icon.Save(filePath);
                        break;
                    case CLS_ReportBAL.Constants.CLS_CONSOFT_ICON20X20:
                        Resources.XML_Data_2.Save(filePath);
                        break;
                    case CLS_ReportBAL.Constants.CLS_PROCNASA_ICON:
                        Resources.RFCWarning.Save(filePath);
                        break;
                }

                return filePath;
            }
            catch (Exception ex)
            {
                // Errors from creating the folder or saving the image reach the caller.
                throw ex;
            }
        }

        /// <summary>
        /// Creando los subconjuntos asociados al integrador
        /// </summary>
        /// <param name="IntegradorId"></param>
        public void addSubset2Integrador(int IntegradorId)
        {
            // Links the Clientes subset to the integrator. Unlike the button methods, it does not
            // look for an existing link before saving.
            CLS_SubConjuntosIntegradorInfo info;
            // createDefaultSubset runs first so that its saved Id and Title are available for the
            // link record.
            CLS_SubsetInfo subsetInfo = createDefaultSubset();

            CLS_SubConjuntosIntegradorBAL classBook = new CLS_SubConjuntosIntegradorBAL();

            CLS_SubConjuntosIntegradorInfo infoClass = new CLS_SubConjuntosIntegradorInfo();
            infoClass.IntegradorId = IntegradorId;
            infoClass.SubconjuntoId = subsetInfo.Id;
            infoClass.SubconjuntoName = subsetInfo.Title;


            info = infoClass;

            classBook.Save(info);


        }
        /// <summary>
        /// Buscar o crear el objeto que obtiene los productos que el cliente ha comprado
        /// </summary>
        /// <returns></returns>
        public int getorCreateReportProductosCliente()
        {
            // Returns the id of the client products report. The report is loaded by name or
            // started fresh, and it is saved only when its ActualizarPorChk flag is set.
            CLS_ReportInfo reportInfo;
            CLS_ReportQuestionInfo questionInfo;

            int ReportId = 0;
            CLS_ReportBAL reportBAL = new CLS_ReportBAL();

            string ReportName = $@"{CoreLogic.Constants.CLS_CLIENTES_PRODUCTOS_REPORT_NAME}";

            reportInfo = reportBAL.GetReport(ReportName);

            // A report that is missing or has an Id of zero or less is replaced by a new object.
            if (reportInfo == null || reportInfo.Id <= 0)
                reportInfo = new CLS_ReportInfo();

            reportInfo.Name = ReportName;

            reportInfo.Description = "Reporte que obtiene los productos que ha comprado un cliente";
            reportInfo.ReportType = CLS_ReportInfo.eReportType.Direct;
            // The SQL text comes from the resource as it is. It has no placeholder substitution,
            // unlike the invoices report.
            reportInfo.SQLStatement = Resources.GetProductsClient;
            List<CLS_ReportQuestionInfo> questionCollection = new List<CLS_ReportQuestionInfo>();

            // A single required question, r_Codigo, of field type C with the BETWEEN_ABOVE_UNDER
            // operator, and the master's code prompt.
            questionInfo = new CLS_ReportQuestionInfo
            {
                FilterName = "r_Codigo",
                FilterPrompt = CoreLogic.Constants.CLS_MAESTRA_CODIGO_PROMPT,
                FieldType = "C",
                CompareOperator = "BETWEEN_ABOVE_UNDER",
                Obligatorio = true
            };

            questionCollection.Add(questionInfo);

            // Save runs only when ActualizarPorChk is true on the loaded or new object. Otherwise
            // the stored report is not touched.
            if (reportInfo.ActualizarPorChk)
                ReportId = reportBAL.Save(reportInfo, questionCollection);

            // The result is the loaded Id when it is positive, otherwise the Save result,
            // otherwise 0. A report that is new and unsaved therefore yields 0, which then becomes
            // the products subset's SourceId.
            if (reportInfo.Id > 0)
                ReportId = reportInfo.Id;

            return ReportId;
        }

        /// <summary>
        /// Busca o crea el subconjunto de los productos del cliente
        /// </summary>
        /// <returns></returns>
        public CLS_SubsetInfo getOrCreateProductClientSubset()
        {
            // Loads the client products subset by its code, or starts a new one, and saves it with
            // the settings below.
            CLS_SubSet businessClass = new CLS_SubSet();
            //Revisando si no existen los subconjunto de los productos del cliente
            CLS_SubsetInfo infoClass = businessClass.GetSubSetConfiguration(CoreLogic.Constants.CLS_CLIENTES_PRODUCTOS_SUBSET_CODE);

            if (infoClass == null)
                infoClass = new CLS_SubsetInfo();

            //'Datos del subconjunto
            infoClass.AllowDelete = false;
            infoClass.AllowEdit = false;
            infoClass.AllowNew = false;
            infoClass.Code = CoreLogic.Constants.CLS_CLIENTES_PRODUCTOS_SUBSET_CODE;
            infoClass.Title = "Productos del cliente";

            infoClass.SourceType = CLS_SubsetInfo.eSubSetSourceType.Report;

            // The subset reads from the products report. If that method returns 0, the SourceId is
            // 0.
            infoClass.SourceId = getorCreateReportProductosCliente();
            infoClass.DisplayEmailButton = false;
            infoClass.DisplayExcelButton = true;
            infoClass.DisplayPreviewButton = false;

            infoClass.Id = businessClass.Save(infoClass);

            return infoClass;
        }

        public bool addProductsClientButon2Integrador(int IntegradorId)
        {
            // Adds a Productos comprados button to the Maestra section only when none matches the
            // key. Returns true in every case.
            if (IntegradorId > 0)
            {

                CLS_Button classBook = new CLS_Button();
                CLS_ButtonInfo infoClass = new CLS_ButtonInfo
                {
                    IdConfiguracion = IntegradorId,
                    ProgramName = Constants.CLS_MAESTRA_NAME,
                    ProgramSectionName = "Maestra",
                    Prompt = "Productos comprados"

                };

                //Primero revisamos que no exista
                List<CLS_ButtonInfo> list = classBook.FindBy(infoClass);


                if (list == null || list.Count <= 0)
                {

                    infoClass.IdConfiguracion = IntegradorId;
                    infoClass.ProgramName = Constants.CLS_MAESTRA_NAME;
                    infoClass.ProgramSectionName = "Maestra";
                    infoClass.Prompt = "Productos comprados";
                    infoClass.ConsoftOptionType = CoreFoundation.Estuder.EntityObjects.CLS_OptionTypeInfo.eConsoftElement.eClassic;
                    infoClass.Description = "Con esto puede acceder a los productos que el cliente ha comprado";
                    infoClass.ConsoftParameters = @"r_Codigo=r_Codigo";
                    // Only a new button triggers the products subset method, which saves the
                    // subset and possibly its report.
                    infoClass.OptionTypeId = getOrCreateProductClientSubset().Id.ToString();
                    infoClass.Order = 1;

                    infoClass.ProcessType = CLS_ButtonInfo.eType.Consoft;

                    string iconFilePath = GetFilePath(CLS_ReportBAL.Constants.CLS_BUTTON_ICON);

                    if (!string.IsNullOrEmpty(iconFilePath) && System.IO.File.Exists(iconFilePath))
                    {
                        infoClass.IconPath = iconFilePath;
                        var idbot = classBook.Save(infoClass);
                        classBook.UploadIconImageFile(idbot, iconFilePath, gl.gUsuario.Iniciales);
                    }

                }
            }

            return true;
        }

        public bool addProductsClientButon2IntegradorDetalle(int IntegradorId)
        {
            // Creates the same Productos comprados button on the Maestra_Detalle section, with the
            // same search and icon rules and the same unconditional true result.
            if (IntegradorId > 0)
            {

                CLS_Button classBook = new CLS_Button();
                CLS_ButtonInfo infoClass = new CLS_ButtonInfo
                {
                    IdConfiguracion = IntegradorId,
                    ProgramName = Constants.CLS_MAESTRA_NAME,
                    ProgramSectionName = "Maestra_Detalle",
                    Prompt = "Productos comprados"

                };

                //Primero revisamos que no exista
                List<CLS_ButtonInfo> list = classBook.FindBy(infoClass);


                if (list == null || list.Count <= 0)
                {

                    infoClass.IdConfiguracion = IntegradorId;
                    infoClass.ProgramName = Constants.CLS_MAESTRA_NAME;
                    infoClass.ProgramSectionName = "Maestra_Detalle";
                    infoClass.Prompt = "Productos comprados";
                    infoClass.ConsoftOptionType = CoreFoundation.Estuder.EntityObjects.CLS_OptionTypeInfo.eConsoftElement.eClassic;
                    infoClass.Description = "Con esto puede acceder a los productos que el cliente ha comprado";
                    infoClass.ConsoftParameters = @"r_Codigo=r_Codigo";
                    infoClass.OptionTypeId = getOrCreateProductClientSubset().Id.ToString();
                    infoClass.Order = 1;

                    infoClass.ProcessType = CLS_ButtonInfo.eType.Consoft;

                    string iconFilePath = GetFilePath(CLS_ReportBAL.Constants.CLS_BUTTON_ICON);

                    if (!string.IsNullOrEmpty(iconFilePath) && System.IO.File.Exists(iconFilePath))
                    {
                        infoClass.IconPath = iconFilePath;
                        var idbot = classBook.Save(infoClass);
                        classBook.UploadIconImageFile(idbot, iconFilePath, gl.gUsuario.Iniciales);
                    }

                }
            }

            return true;
        }
        /// <summary>
        /// Buscar o crear el objeto que obtiene las facturas que el cliente ha generado
        /// </summary>
        /// <returns></returns>
        public int getorCreateReportFacturasCliente()
        {
            // Returns the id of the client invoices report. Unlike the products report, it is
            // saved on every call.
            CLS_ReportInfo reportInfo;
            CLS_ReportQuestionInfo questionInfo;

            int ReportId = 0;
            CLS_ReportBAL reportBAL = new CLS_ReportBAL();

            string ReportName = $@"{CoreLogic.Constants.CLS_CLIENTES_FACTURAS_REPORT_NAME}";

            reportInfo = reportBAL.GetReport(ReportName);

            // The master's header table name is looked up on every call, before it is known
            // whether the report exists.
            string comprobanteTable = new CLS_MAESTRA().GetHeaderTableName(Constants.CLS_MAESTRA_NAME);

            if (reportInfo == null || reportInfo.Id <= 0)
                reportInfo = new CLS_ReportInfo();

            reportInfo.Name = ReportName;

            reportInfo.Description = "Reporte que obtiene las facturas generadas de un cliente";
            reportInfo.ReportType = CLS_ReportInfo.eReportType.Direct;
            // Each $(HeaderTable) token in the resource SQL is replaced with the header table
            // name. FROM $(HeaderTable), for example, becomes FROM followed by that name.
            reportInfo.SQLStatement = Resources.GetFacturasCliente.Replace("$(HeaderTable)", comprobanteTable);
            List<CLS_ReportQuestionInfo> questionCollection = new List<CLS_ReportQuestionInfo>();

            questionInfo = new CLS_ReportQuestionInfo
            {
                FilterName = "r_Codigo",
                FilterPrompt = CoreLogic.Constants.CLS_MAESTRA_CODIGO_PROMPT,
                FieldType = "C",
                CompareOperator = "BETWEEN_ABOVE_UNDER",
                Obligatorio = true
            };

            questionCollection.Add(questionInfo);

            // The save runs every time, so the name, description, SQL and question set here
            // overwrite the stored report.
            ReportId = reportBAL.Save(reportInfo, questionCollection);

            // A positive loaded Id is returned in preference to the value returned by Save.
            if (reportInfo.Id > 0)
                return reportInfo.Id;

            return ReportId;
        }
        /// <summary>
        /// Busca o crea el subconjunto de las facturas del cliente
        /// </summary>
        /// <returns></returns>
        public CLS_SubsetInfo getOrCreateFacturasClientSubset()
        {
            // Builds the client invoices subset. It reads from the same report as the Clientes
            // subset, so the two differ only in code, title and display settings.
            CLS_SubSet businessClass = new CLS_SubSet();
            //Revisando si no existen los subconjunto de las facturas del cliente
            CLS_SubsetInfo infoClass = businessClass.GetSubSetConfiguration(CoreLogic.Constants.CLS_CLIENTES_FACTURAS_SUBSET_CODE);

            if (infoClass == null)
                infoClass = new CLS_SubsetInfo();

            //'Datos del subconjunto
            infoClass.AllowDelete = false;
            infoClass.AllowEdit = false;
            infoClass.AllowNew = false;
            infoClass.Code = CoreLogic.Constants.CLS_CLIENTES_FACTURAS_SUBSET_CODE;
            infoClass.Title = "Facturas del cliente";

            infoClass.SourceType = CLS_SubsetInfo.eSubSetSourceType.Report;
            infoClass.SourceId = getorCreateReportFacturasCliente();

            //'Guardar subconjunto
            infoClass.DisplayEmailButton = false;
            infoClass.DisplayExcelButton = true;
            infoClass.DisplayPreviewButton = false;

            // The id returned by Save is stored on the object before it is returned.
            infoClass.Id = businessClass.Save(infoClass);


            return infoClass;
        }
        #endregion
    }
}
