/*
 * Manages the AuditaNET configuration book at the business level. It reads the stored settings
 * through CLS_GeneralConfig_DAL, and when nothing usable comes back it creates a default folder
 * tree, fills in default values and saves them. Saving becomes an insert when the data layer
 * reports an empty configuration, and an update otherwise; deletion and a single-field update are
 * handed to the same data layer. Separately, it describes the book's layout as a list of template
 * fields and wraps that list, with book and template metadata, in a CLS_BookStructure. Every call
 * on an instance shares one data-layer object and one BookName, and reading settings can trigger
 * the default-creation and save path.
 */
using System;
using System.Linq;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;
using System.IO;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using System.Reflection;
using LORVAVEX.PROCNASA.GLOBAL;


namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    /// <summary>
    /// Each instance holds one CLS_GeneralConfig_DAL, created in the constructor and reused by
    /// every read, save, delete and field update. GetFieldCollectionStructure and GetBookStructure
    /// never touch gConfigDAL, so building the book layout needs no stored configuration.
    /// </summary>
    public class CLS_GeneralConfig_BAL
    {
        #region Atributos privados

        /// <summary>
        /// Assigned once in the constructor and never replaced. GetGeneralConfigInfo, Save, Delete
        /// and UpdateFieldVisualizarResumen all dereference it without a null check, so the
        /// constructor must have run to completion before any of them is called.
        /// </summary>
        private CLS_GeneralConfig_DAL gConfigDAL;
        /// <summary>
        /// Backing field for BookName. Nothing in this class checks its value before
        /// GetBookStructure copies it into the book and template metadata.
        /// </summary>
        private string bookName;
        private string connStr;
        /// <summary>
        /// Copied into CLS_Template.Version each time GetBookStructure runs. It has no property, so
        /// every instance reports this same version string unless the literal here is changed.
        /// </summary>
        private string book_Version = "1.0.0.1";
        #endregion

        #region Constructors

        /// <summary>
        /// BookName starts as the data layer's book, the one it reads and writes. Changing it later also changes the book name,
        /// header table name and template description that GetBookStructure builds.
        /// </summary>
        public CLS_GeneralConfig_BAL()
        {
            // Created before BookName is set, so the data layer exists for any later call. Every
            // data method in this class relies on that without checking for null.
            this.gConfigDAL = new CLS_GeneralConfig_DAL();
            // Read from the static member once, at construction. If CLS_GeneralConfig_DAL.BookName
            // is reassigned later, this instance keeps the earlier string until BookName is set
            // again on it.
            this.BookName = CLS_GeneralConfig_DAL.BookName;
        }
        #endregion

        #region Atributos públicos
        /// <summary>
        /// No validation: null, empty or any other string is stored as given and later copied as is
        /// into the book structure.
        /// </summary>
        public string BookName 
        {
            get { return this.bookName; }
            set { this.bookName = value; }
        }
        /// <summary>
        /// Stored and returned as given. The constructor does not assign it, so it stays null until
        /// a caller sets it.
        /// </summary>
        public string ConnectionString
        {
            get { return this.connStr; }
            set { this.connStr = value; }
        }
        #endregion

        #region AuditaNET_Config Book

        #region Métodos de selección

        /// <summary>
        /// Returns the stored configuration only when the data layer yields a record whose Id is
        /// positive; otherwise it builds, saves and returns the defaults. So the first call against
        /// an empty configuration has side effects: it creates folders and writes a record.
        /// Example: the DAL returns a record with Id 0, so gConfigInfo stays null and
        /// FillDefaultDAtabase runs; the returned object's Id is whatever Save reported.
        /// </summary>
        public CLS_GeneralConfig_Info GetGeneralConfigInfo()
        {
            CLS_GeneralConfig_Info gConfigInfo = null;
            CLS_GeneralConfig_Info tmpInfo = null;
            try
            {
                // Any exception from the data-layer read is caught below and rethrown with only
                // its message.
                tmpInfo = gConfigDAL.GetGeneralConfigInfo();

                // Both checks are needed. A null result and a record whose Id is 0 or negative
                // each leave gConfigInfo null, so both count as no configuration.
                if (tmpInfo != null)
                {
                    if (tmpInfo.Id > 0)
                    {
                        gConfigInfo = tmpInfo;
                    }
                }
                // Reached whenever the DAL result was unusable. FillDefaultDAtabase runs inside
                // this try, so a failure while creating folders or saving goes through the same
                // catch and message handling below.
                if (gConfigInfo == null)
                {
                    gConfigInfo = FillDefaultDAtabase();
                }
            }
            catch (Exception exc)
            {
                // Callers get a plain Exception carrying only the message text. The original
                // exception type, its stack trace and any inner exception are not passed on.
                string msg = exc.Message;
                // The match is case-sensitive and looks anywhere in the message. When "Invalid"
                // appears, the Spanish hint about closing files that may hold this book is put
                // directly in front of the original text.
                if (exc.Message.Contains("Invalid"))
                {
                    msg = "Por favor cierre todos los archivos que pueden contener este libro" + msg;
                }
                throw new Exception(msg);
            }
            // Non-null on normal return: either the stored record with a positive Id or the
            // default object that was just saved.
            return gConfigInfo;
        }

        #endregion

        #region Métodos inserción y actualización

        /// <summary>
        /// Crear libro y llenar información inicial
        /// </summary>
        /// <returns>CLS_GeneralConfig_Info</returns>
        public CLS_GeneralConfig_Info FillDefaultDAtabase()
        {
            // Stays null unless every step through the save succeeds. Any failure leaves through
            // the catch, so a caller never receives a partly built object.
            CLS_GeneralConfig_Info generalConfigInfo = null;
            try
            {
                // A fresh object on each call. Only the properties assigned below are set here;
                // any other property keeps the initial value that CLS_GeneralConfig_Info gives it.
                CLS_GeneralConfig_Info defaultGeneralConfigInfo = new CLS_GeneralConfig_Info();

                // Path.Combine skips zero-length segments, so every default path is relative, for
                // example Documentos_XML\Facturas_Emitidas on Windows. Such paths resolve against
                // the process's current directory when the folders are checked and created below,
                // and again whenever the stored values are used later.
                defaultGeneralConfigInfo.FolderFacturasEmitidas = Path.Combine(string.Empty, "Documentos_XML", "Facturas_Emitidas");
                defaultGeneralConfigInfo.FolderFacturasRecibidas = Path.Combine(string.Empty, "Documentos_XML", "Facturas_Recibidas");
                defaultGeneralConfigInfo.FolderRetencionesEmitidas = Path.Combine(string.Empty, "Documentos_XML", "Retenciones_Emitidas");
                defaultGeneralConfigInfo.FolderRetencionesRecibidas = Path.Combine(string.Empty, "Documentos_XML", "Retenciones_Recibidas");
                // The three mail-import folders sit under Importacion_Correos as Errores,
                // Procesados and Procesar. The four document folders and the ZIP folder share the
                // Documentos_XML parent.
                defaultGeneralConfigInfo.ImportErrorPath = Path.Combine(string.Empty, "Importacion_Correos", "Errores");
                defaultGeneralConfigInfo.ImportProcessedPath = Path.Combine(string.Empty, "Importacion_Correos", "Procesados");
                defaultGeneralConfigInfo.ImportXMLPath = Path.Combine(string.Empty, "Importacion_Correos", "Procesar");
                defaultGeneralConfigInfo.DownloadZipPath = Path.Combine(string.Empty, "Documentos_XML", "Archivos_ZIP");

                // Directory.CreateDirectory also creates missing parents. The first call therefore
                // builds Documentos_XML too, and later calls only add the leaf folder. The Exists
                // check skips the call for folders that are already there. If a folder can't be
                // created, for instance because the directory isn't writable, the exception stops
                // the method before anything is saved.
                if (!Directory.Exists(defaultGeneralConfigInfo.FolderFacturasEmitidas))
                {
                    Directory.CreateDirectory(defaultGeneralConfigInfo.FolderFacturasEmitidas);
                }

                if (!Directory.Exists(defaultGeneralConfigInfo.FolderFacturasRecibidas))
                {
                    Directory.CreateDirectory(defaultGeneralConfigInfo.FolderFacturasRecibidas);
                }

                if (!Directory.Exists(defaultGeneralConfigInfo.FolderRetencionesEmitidas))
                {
                    Directory.CreateDirectory(defaultGeneralConfigInfo.FolderRetencionesEmitidas);
                }

                if (!Directory.Exists(defaultGeneralConfigInfo.FolderRetencionesRecibidas))
                {
                    Directory.CreateDirectory(defaultGeneralConfigInfo.FolderRetencionesRecibidas);
                }

                // The import folders are created in the order Procesar, Procesados, Errores, so
                // the first call here also creates the shared Importacion_Correos parent.
                if (!Directory.Exists(defaultGeneralConfigInfo.ImportXMLPath))
                {
                    Directory.CreateDirectory(defaultGeneralConfigInfo.ImportXMLPath);
                }

                if (!Directory.Exists(defaultGeneralConfigInfo.ImportProcessedPath))
                {
                    Directory.CreateDirectory(defaultGeneralConfigInfo.ImportProcessedPath);
                }

                if (!Directory.Exists(defaultGeneralConfigInfo.ImportErrorPath))
                {
                    Directory.CreateDirectory(defaultGeneralConfigInfo.ImportErrorPath);
                }

                // Created last. It reuses the Documentos_XML parent made by the first check, so
                // only Archivos_ZIP is new.
                if (!Directory.Exists(defaultGeneralConfigInfo.DownloadZipPath))
                {
                    Directory.CreateDirectory(defaultGeneralConfigInfo.DownloadZipPath);
                }

                // Stored as a literal string, so any code that reads TipoFecha must compare
                // against this exact spelling and case.
                defaultGeneralConfigInfo.TipoFecha = "FIsoEmision";

                // All six auto-import flags start switched off; none of them is enabled until a
                // user saves a different configuration.
                defaultGeneralConfigInfo.AutoImmportClient = false;
                defaultGeneralConfigInfo.AutoImmportProduct = false;
                defaultGeneralConfigInfo.AutoImmportSupplier = false;
                defaultGeneralConfigInfo.AutoImmportTrabajador = false;
                defaultGeneralConfigInfo.AutoImportSupplierProduct = false;
                defaultGeneralConfigInfo.AutoImportTrabajadorProduct = false;

                // The SAT password starts as an empty string rather than null, so code reading
                // ContrasenaSAT gets a non-null value from a default record.
                defaultGeneralConfigInfo.ContrasenaSAT = string.Empty;

                // Of the three tax display flags, only MostrarImpuestosSum starts enabled.
                defaultGeneralConfigInfo.MostrarImpuestos = false;
                defaultGeneralConfigInfo.MostrarImpuestosSum = true;
                defaultGeneralConfigInfo.MostrarImpuestosDet = false;

                // The output name format, the Espirit project id and OutputPath below all start as
                // empty strings, and ImportarEspirit starts off.
                defaultGeneralConfigInfo.FormatOutputName = string.Empty;
                defaultGeneralConfigInfo.ImportarEspirit = false;
                defaultGeneralConfigInfo.IDProyEspirit = string.Empty;

                // Numeric defaults: IntervalDays is 30, PartDay1 and PartDay2 are both 1, and
                // TryMonth is off.
                defaultGeneralConfigInfo.IntervalDays = 30;
                defaultGeneralConfigInfo.TryMonth = false;
                defaultGeneralConfigInfo.PartDay1 = 1;
                defaultGeneralConfigInfo.PartDay2 = 1;
                // The enum defaults are TipoDescarga.Preguntar, TipoImportacion.Automatica and
                // TipoMonitor.Automatico. Together with frecuenciaDescarga at 0 they set the
                // download and monitor behaviour of a fresh configuration.
                defaultGeneralConfigInfo.descargaAutomatica = CLS_GeneralConfig_Info.TipoDescarga.Preguntar;
                defaultGeneralConfigInfo.ImportacionAutomatica = CLS_GeneralConfig_Info.TipoImportacion.Automatica;
                defaultGeneralConfigInfo.MonitorAutomatico = CLS_GeneralConfig_Info.TipoMonitor.Automatico;
                defaultGeneralConfigInfo.frecuenciaDescarga = 0;
                defaultGeneralConfigInfo.VisualizarInmediatamente = false;
                // Backups start as TipoRespaldo.Ninguna. ForceAnalysis and
                // VisualizarInmediatamente start off, while VisualizarResumen starts on.
                defaultGeneralConfigInfo.TypeBackupZip = CLS_GeneralConfig_Info.TipoRespaldo.Ninguna;
                defaultGeneralConfigInfo.ForceAnalysis = false;
                defaultGeneralConfigInfo.OutputPath = string.Empty;
                defaultGeneralConfigInfo.VisualizarResumen = true;
                
                // Saving comes last, after every folder exists. If Save throws, the folders stay
                // on disk but no record is stored. On the insert path, Id becomes whatever Insert
                // returns; on the update path, whatever Update returns. That is when an existing
                // configuration is overwritten by these defaults.
                defaultGeneralConfigInfo.Id = Save(defaultGeneralConfigInfo);

                // Assigned only after Save returned, so the returned object already has its Id
                // set.
                generalConfigInfo = defaultGeneralConfigInfo;
            }
            catch (Exception exc)
            {
                // The rethrow keeps only the message. GetGeneralConfigInfo then wraps it once more
                // and may add its file hint.
                throw new Exception(exc.Message);
            }

            return generalConfigInfo;

        }

        /// <summary>
        /// Salvar la configuracion en base de datos
        /// </summary>
        /// <param name="gConfigInfo">CLS_GeneralConfig_Info</param>
        /// <returns>int</returns>
        public int Save(CLS_GeneralConfig_Info gConfigInfo)
        {
            // Stays 0 when gConfigInfo is null. A null argument therefore returns 0 without
            // calling the data layer.
            int retVal = 0;
            try
            {
                if (gConfigInfo != null)
                {
                    // The data layer's emptiness check, not gConfigInfo.Id, decides the path. An
                    // empty configuration gets an Insert and anything else gets an Update, so a
                    // caller can't force a second insert while a record exists.
                    if (this.gConfigDAL.IsGeneralConfigEmpty())
                    {
                        // Returns directly from inside the try, so retVal is used only when the
                        // argument is null.
                        return this.gConfigDAL.Insert(gConfigInfo);
                    }
                    else
                    {
                        return this.gConfigDAL.Update(gConfigInfo);
                    }
                }
            }
            catch (Exception exc)
            {
                // Wrapped as a plain Exception with the message only. The type thrown by the data
                // layer is not visible to callers.
                throw new Exception(exc.Message);
            }
            return retVal;
        }

        #endregion

        #region Métodos de eliminación
        /// <summary>
        /// Elimina una configuracion de la base de datos
        /// </summary>
        /// <param name="id">Identificador de de CLS_GeneralConfig_Info</param>
        /// <returns>int</returns>
        public int Delete(int id)
        {
            // The id is passed straight through. There is no try/catch here, so data-layer
            // exceptions reach the caller with their original type, unlike in the other data
            // methods of this class.
            return this.gConfigDAL.Delete(id);
        }
        #endregion

        #region UpdateField
        /// <summary>
        /// Actualiza el campo VisualizarResumen para mostrar o no el resumen en la 
        /// carga de libros
        /// </summary>
        /// <returns>int</returns>
        public int UpdateFieldVisualizarResumen(bool Enabled)
        {
            try
            {
                // Any exception is swallowed and reported as 0. The caller can't tell a failure
                // apart from a data-layer call that itself returned 0.
                return this.gConfigDAL.UpdateFieldVisualizarResumen(Enabled);
            }
            catch
            {
                return 0;
            }
        }
        #endregion

        #endregion

        #region Métodos de estructura de libros

        /// <summary>
        /// Retorna la estructura del libro
        /// </summary>
        /// <returns></returns>
        public CLS_Template_Field_Collection GetFieldCollectionStructure()
        {
            // A single variable is pointed at a fresh CLS_Template_Fields before each entry.
            // Adding the same object again instead would put one instance in the collection
            // several times, and each later assignment would change every copy.
            CLS_Template_Fields sFieldInfo;
            // A new collection on every call, so a caller may modify the result without affecting
            // later calls or GetBookStructure. Entries are added in the order written below.
            CLS_Template_Field_Collection sFieldCollection = new CLS_Template_Field_Collection();
            // Control 1
            // "Factura_Emitidas_Path" 
            // Tipo de control : Fields.eType.Text
            sFieldInfo = new CLS_Template_Fields();
            // The first column sits at X=5. Its four mandatory path entries step down 20 units
            // each (Y 45, 65, 85, 105) with TabIndex 12, 16, 20, 24.
            sFieldInfo.Coord_X = 5;
            sFieldInfo.Coord_Y = 45;
            sFieldInfo.Description = @"Ruta del directorio de facturas electrónicas emitidas";
            sFieldInfo.Documentation = @"Ruta del directorio de facturas electrónicas emitidas";
            sFieldInfo.FieldName = @"Factura_Emitidas_Path";
            sFieldInfo.FieldType = @"Text";
            // isMandatory is set only on these first four path entries. The later entries assign
            // Hide, Letter, Read_Only and Width instead.
            sFieldInfo.isMandatory = true;
            sFieldInfo.Length = 250;
            // Every entry built in this method uses SectionType 'E'.
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 12;
            sFieldCollection.Add(sFieldInfo);
            // Control 2
            // "Factura_Recibidas_Path"
            // Tipo de control : Fields.eType.Text
            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 5;
            sFieldInfo.Coord_Y = 65;
            sFieldInfo.Description = @"Ruta del directorio de facturas electrónicas recibidas";
            sFieldInfo.Documentation = @"Ruta del directorio de facturas electrónicas emitidas";
            sFieldInfo.FieldName = @"Factura_Recibidas_Path";
            sFieldInfo.FieldType = @"Text";
            sFieldInfo.isMandatory = true;
            sFieldInfo.Length = 250;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 16;
            sFieldCollection.Add(sFieldInfo);
            // Control 3
            // "Retencion_Emitidas_Path"
            // Tipo de control : Fields.eType.Text
            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 5;
            sFieldInfo.Coord_Y = 85;
            sFieldInfo.Description = @"Ruta del directorio de retenciones electrónicas emitidas";
            sFieldInfo.Documentation = @"Ruta del directorio de retenciones electrónicas emitidas";
            sFieldInfo.FieldName = @"Retencion_Emitidas_Path";
            sFieldInfo.FieldType = @"Text";
            sFieldInfo.isMandatory = true;
            sFieldInfo.Length = 250;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 20;
            sFieldCollection.Add(sFieldInfo);
            // Control 4
            // "Retenciones_Recibidas_Path"
            // Tipo de control : Fields.eType.Text
            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 5;
            sFieldInfo.Coord_Y = 105;
            sFieldInfo.Description = @"Ruta del directorio de retenciones electrónicas recibidas";
            sFieldInfo.Documentation = @"Ruta del directorio de retenciones electrónicas recibidas";
            sFieldInfo.FieldName = @"Retenciones_Recibidas_Path";
            sFieldInfo.FieldType = @"Text";
            sFieldInfo.isMandatory = true;
            sFieldInfo.Length = 250;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 24;
            sFieldCollection.Add(sFieldInfo);
            // Control 5
            // "lblXMLPath"
            // Tipo de control : Fields.eType.Text
            sFieldInfo = new CLS_Template_Fields();
            // From here the entries assign Hide, Letter, Read_Only and Width explicitly. Width 112
            // is the common value; only Visor_Rutas_XML_Xmlz differs.
            sFieldInfo.Coord_X = 5;
            sFieldInfo.Coord_Y = 105;
            sFieldInfo.Description = @"lblXMLPath";
            sFieldInfo.FieldName = @"lblXMLPath";
            sFieldInfo.FieldType = @"Text";
            sFieldInfo.Hide = false;
            // Length here is 50, while the neighbouring text entries use 250.
            sFieldInfo.Length = 50;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 25;
            sFieldInfo.Width = 112;
            sFieldCollection.Add(sFieldInfo);
            // Control 6
            // "lblProcesadosPath"
            // Tipo de control : Fields.eType.Text
            sFieldInfo = new CLS_Template_Fields();
            // The label entries continue the first column 20 units lower each time (Y 125, 145,
            // 165), with TabIndex rising by one: 26, 27, 28.
            sFieldInfo.Coord_X = 5;
            sFieldInfo.Coord_Y = 125;
            sFieldInfo.Description = @"lblProcesadosPath";
            sFieldInfo.FieldName = @"lblProcesadosPath";
            sFieldInfo.FieldType = @"Text";
            sFieldInfo.Hide = false;
            sFieldInfo.Length = 250;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 26;
            sFieldInfo.Width = 112;
            sFieldCollection.Add(sFieldInfo);
            // Control 7
            // "lblErrorPath"
            // Tipo de control : Fields.eType.Text
            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 5;
            sFieldInfo.Coord_Y = 145;
            sFieldInfo.Description = @"lblErrorPath";
            sFieldInfo.FieldName = @"lblErrorPath";
            sFieldInfo.FieldType = @"Text";
            sFieldInfo.Hide = false;
            sFieldInfo.Length = 250;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 27;
            sFieldInfo.Width = 112;
            sFieldCollection.Add(sFieldInfo);
            // Control 8
            // "lblXMLPath"
            // Tipo de control : Fields.eType.Text
            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 5;
            sFieldInfo.Coord_Y = 165;
            sFieldInfo.Description = @"lblXMLPath";
            sFieldInfo.FieldName = @"lblXMLPath";
            sFieldInfo.FieldType = @"Text";
            sFieldInfo.Hide = false;
            sFieldInfo.Length = 250;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 28;
            sFieldInfo.Width = 112;
            sFieldCollection.Add(sFieldInfo);
            // Control 9
            // "Tipo_Fecha"
            // Tipo de control : Fields.eType.YesNo
            sFieldInfo = new CLS_Template_Fields();
            // A second column starts at X=305, Y=5. Its TabIndex runs 32, 36, 40 and on in steps
            // of 4 up to 72 at LastUpdateDate, and Y steps down by 20 for most entries.
            sFieldInfo.Coord_X = 305;
            sFieldInfo.Coord_Y = 5;
            sFieldInfo.Description = @"Tipo_Fecha";
            sFieldInfo.FieldName = @"Tipo_Fecha";
            sFieldInfo.FieldType = @"YesNo";
            sFieldInfo.Hide = false;
            sFieldInfo.Length = 250;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 32;
            sFieldInfo.Width = 112;
            sFieldCollection.Add(sFieldInfo);

            // Control 14
            // "Auto_Immport_Client"
            // Tipo de control : Fields.eType.YesNo
            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 305;
            sFieldInfo.Coord_Y = 25;
            sFieldInfo.Description = @"Auto_Immport_Client";
            sFieldInfo.FieldName = @"Auto_Immport_Client";
            sFieldInfo.FieldType = @"YesNo";
            sFieldInfo.Hide = false;
            sFieldInfo.Length = 250;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 36;
            sFieldInfo.Width = 112;
            sFieldCollection.Add(sFieldInfo);
            // Control 15
            // "Auto_Immport_Product"
            // Tipo de control : Fields.eType.YesNo
            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 305;
            sFieldInfo.Coord_Y = 45;
            sFieldInfo.Description = @"Auto_Immport_Product";
            sFieldInfo.FieldName = @"Auto_Immport_Product";
            sFieldInfo.FieldType = @"YesNo";
            sFieldInfo.Hide = false;
            sFieldInfo.Length = 250;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 40;
            sFieldInfo.Width = 112;
            sFieldCollection.Add(sFieldInfo);
            // Control 16
            // "Auto_Immport_Supplier"
            // Tipo de control : Fields.eType.YesNo
            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 305;
            sFieldInfo.Coord_Y = 65;
            sFieldInfo.Description = @"Auto_Immport_Supplier";
            sFieldInfo.FieldName = @"Auto_Immport_Supplier";
            sFieldInfo.FieldType = @"YesNo";
            sFieldInfo.Hide = false;
            sFieldInfo.Length = 250;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 44;
            sFieldInfo.Width = 112;
            sFieldCollection.Add(sFieldInfo);
            // Control 17
            // "Auto_Immport_Trabajador"
            // Tipo de control : Fields.eType.YesNo
            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 305;
            sFieldInfo.Coord_Y = 85;
            sFieldInfo.Description = @"Auto_Immport_Trabajador";
            sFieldInfo.FieldName = @"Auto_Immport_Trabajador";
            sFieldInfo.FieldType = @"YesNo";
            sFieldInfo.Hide = false;
            sFieldInfo.Length = 250;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 48;
            sFieldInfo.Width = 112;
            sFieldCollection.Add(sFieldInfo);
            // Control 18
            // "Auto_Immport_SupplierProduct"
            // Tipo de control : Fields.eType.YesNo
            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 305;
            sFieldInfo.Coord_Y = 105;
            sFieldInfo.Description = @"Auto_Immport_SupplierProduct";
            sFieldInfo.FieldName = @"Auto_Immport_SupplierProduct";
            sFieldInfo.FieldType = @"YesNo";
            sFieldInfo.Hide = false;
            sFieldInfo.Length = 250;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 52;
            sFieldInfo.Width = 112;
            sFieldCollection.Add(sFieldInfo);
            // Control 19
            // "Auto_Immport_TrabajadorProduct"
            // Tipo de control : Fields.eType.YesNo
            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 305;
            sFieldInfo.Coord_Y = 125;
            sFieldInfo.Description = @"Auto_Immport_TrabajadorProduct";
            sFieldInfo.FieldName = @"Auto_Immport_TrabajadorProduct";
            sFieldInfo.FieldType = @"YesNo";
            sFieldInfo.Hide = false;
            sFieldInfo.Length = 250;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 56;
            sFieldInfo.Width = 112;
            sFieldCollection.Add(sFieldInfo);
            // Control 20
            // "IDProyEspirit"
            // Tipo de control : Fields.eType.YesNo
            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 305;
            sFieldInfo.Coord_Y = 145;
            sFieldInfo.Description = @"IDProyEspirit";
            sFieldInfo.FieldName = @"IDProyEspirit";
            sFieldInfo.FieldType = @"YesNo";
            sFieldInfo.Hide = false;
            sFieldInfo.Length = 250;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 60;
            sFieldInfo.Width = 112;
            sFieldCollection.Add(sFieldInfo);

            // Control 26
            // "Format_Output_Name"
            // Tipo de control : Fields.eType.YesNo
            sFieldInfo = new CLS_Template_Fields();
            // Y jumps from 145 to 185 here, leaving one 20-unit row free in the second column.
            sFieldInfo.Coord_X = 305;
            sFieldInfo.Coord_Y = 185;
            sFieldInfo.Description = @"Format_Output_Name";
            sFieldInfo.FieldName = @"Format_Output_Name";
            sFieldInfo.FieldType = @"YesNo";
            sFieldInfo.Hide = false;
            sFieldInfo.Length = 250;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 64;
            sFieldInfo.Width = 112;
            sFieldCollection.Add(sFieldInfo);
            // Control 27
            // "Encrip_Contra_SAT"
            // Tipo de control : Fields.eType.Password
            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 305;
            sFieldInfo.Coord_Y = 205;
            sFieldInfo.Description = @"Contraseña SAT  *Esta contraseña se encripta en un archivo temporal es es importante tener en cuenta esto por si mismo equipo es reincidente no lo tenga que reingresar";
            sFieldInfo.FieldName = @"Encrip_Contra_SAT";
            // The only entry in the method with isPassword set, in addition to FieldType
            // "Password".
            sFieldInfo.FieldType = @"Password";
            sFieldInfo.isPassword = true;
            sFieldInfo.Hide = false;
            sFieldInfo.Length = 250;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 68;
            sFieldInfo.Width = 112;
            sFieldCollection.Add(sFieldInfo);
            //Ultima Fecha de Actualización
            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 305;
            sFieldInfo.Coord_Y = 225;
            sFieldInfo.Description = "LastUpdateDate";
            sFieldInfo.FieldName = "LastUpdateDate";
            sFieldInfo.FieldType = "Text";
            sFieldInfo.Hide = false;
            sFieldInfo.Length = 250;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 72;
            sFieldInfo.Width = 112;
            sFieldCollection.Add(sFieldInfo);
            // Control 13
            // "Output_Path"
            // Tipo de control : Fields.eType.YesNo
            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 305;
            sFieldInfo.Coord_Y = 5;
            sFieldInfo.Description = "Output_Path";
            sFieldInfo.FieldName = "Output_Path";
            sFieldInfo.FieldType = "YesNo";
            sFieldInfo.Hide = false;
            sFieldInfo.Length = 250;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 32;
            sFieldInfo.Width = 112;
            sFieldCollection.Add(sFieldInfo);
            // Control 21
            // "FormTitle"
            // Tipo de control : Fields.eType.Text
            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 5;
            sFieldInfo.Coord_Y = 165;
            sFieldInfo.Description = @"FormTitle";
            sFieldInfo.FieldName = @"FormTitle";
            sFieldInfo.FieldType = @"Text";
            sFieldInfo.Hide = false;
            sFieldInfo.Length = 250;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 28;
            sFieldInfo.Width = 112;
            sFieldCollection.Add(sFieldInfo);
            // Control 22
            // "Import_Emited_Documents_Period"
            // Tipo de control : Fields.eType.YesNo
            sFieldInfo = new CLS_Template_Fields();
            // From here X moves to 325, 345 and then 365, and Y keeps growing by about 20 to 21
            // units per row, up to 494 for the last entry.
            sFieldInfo.Coord_X = 325;
            sFieldInfo.Coord_Y = 245;
            sFieldInfo.Description = @"Import_Emited_Documents_Period";
            sFieldInfo.FieldName = @"Import_Emited_Documents_Period";
            sFieldInfo.FieldType = @"YesNo";
            sFieldInfo.Hide = false;
            sFieldInfo.Length = 250;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 76;
            sFieldInfo.Width = 112;
            // DefaultValue is given as a string. Only seven entries assign it: "0" for this one,
            // solo_zip_despues, descargar_aut and importar_mail, and "1" for monitor_aut,
            // Importar_Espirit and UsrWebEspirit. All other entries leave it unassigned.
            sFieldInfo.DefaultValue = "0";
            sFieldCollection.Add(sFieldInfo);


            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 345;
            sFieldInfo.Coord_Y = 265;
            sFieldInfo.Description = "lblDescargasAuto";
            sFieldInfo.FieldName = "lblDescargasAuto";
            sFieldInfo.FieldType = "YesNo";
            sFieldInfo.Hide = false;
            sFieldInfo.Length = 250;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 77;
            sFieldInfo.Width = 112;
            sFieldCollection.Add(sFieldInfo);


            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 345;
            sFieldInfo.Coord_Y = 265;
            sFieldInfo.Description = "solo_zip_despues";
            sFieldInfo.FieldName = "solo_zip_despues";
            sFieldInfo.FieldType = "YesNo";
            sFieldInfo.Hide = false;
            sFieldInfo.Length = 250;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 78;
            sFieldInfo.Width = 112;
            sFieldInfo.DefaultValue = "0";
            sFieldCollection.Add(sFieldInfo);

            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 365;
            sFieldInfo.Coord_Y = 285;
            sFieldInfo.Description = "descargar_aut";
            sFieldInfo.FieldName = "descargar_aut";
            sFieldInfo.FieldType = "YesNo";
            sFieldInfo.Hide = false;
            sFieldInfo.Length = 250;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 80;
            sFieldInfo.Width = 112;
            sFieldInfo.DefaultValue = "0";
            sFieldCollection.Add(sFieldInfo);

            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 345;
            sFieldInfo.Coord_Y = 306;
            sFieldInfo.Description = "importar_mail";
            sFieldInfo.FieldName = "importar_mail";
            sFieldInfo.FieldType = "YesNo";
            sFieldInfo.Hide = false;
            // Length 25 is used for importar_mail, monitor_aut, Importar_Espirit and
            // UsrWebEspirit. Almost all other entries use 250.
            sFieldInfo.Length = 25;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 84;
            sFieldInfo.Width = 112;
            sFieldInfo.DefaultValue = "0";
            sFieldCollection.Add(sFieldInfo);

            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 365;
            sFieldInfo.Coord_Y = 327;
            sFieldInfo.Description = "monitor_aut";
            sFieldInfo.FieldName = "monitor_aut";
            sFieldInfo.FieldType = "YesNo";
            sFieldInfo.Hide = false;
            sFieldInfo.Length = 25;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 88;
            sFieldInfo.Width = 112;
            sFieldInfo.DefaultValue = "1";
            sFieldCollection.Add(sFieldInfo);


            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 365;
            sFieldInfo.Coord_Y = 348;
            sFieldInfo.Description = "freq_descarga";
            sFieldInfo.FieldName = "freq_descarga";
            sFieldInfo.FieldType = "YesNo";
            sFieldInfo.Hide = false;
            sFieldInfo.Length = 250;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 92;
            sFieldInfo.Width = 112;
            sFieldCollection.Add(sFieldInfo);

            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 365;
            sFieldInfo.Coord_Y = 370;
            sFieldInfo.Description = "Visor_Rutas_XML_Xmlz";
            sFieldInfo.FieldName = "Visor_Rutas_XML_Xmlz";
            sFieldInfo.FieldType = "Text";
            sFieldInfo.Hide = false;
            // The largest entry: Length 4000 and Width 250, against 250 and 112 for most others.
            sFieldInfo.Length = 4000;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 96;
            sFieldInfo.Width = 250;
            sFieldCollection.Add(sFieldInfo);

            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 365;
            sFieldInfo.Coord_Y = 391;
            sFieldInfo.Description = "tipo_respaldo";
            sFieldInfo.FieldName = "tipo_respaldo";
            sFieldInfo.FieldType = "YesNo";
            sFieldInfo.Hide = false;
            // No Length is assigned for tipo_respaldo, so it keeps whatever initial value
            // CLS_Template_Fields gives.
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 100;
            sFieldInfo.Width = 112;
            sFieldCollection.Add(sFieldInfo);

            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 365;
            sFieldInfo.Coord_Y = 411;
            sFieldInfo.Description = "Pregunta_Import_Auto";
            sFieldInfo.FieldName = "Pregunta_Import_Auto";
            sFieldInfo.FieldType = "YesNo";
            sFieldInfo.Hide = false;
            sFieldInfo.Length = 250;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 104;
            sFieldInfo.Width = 112;
            sFieldCollection.Add(sFieldInfo);

            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 365;
            sFieldInfo.Coord_Y = 432;
            sFieldInfo.Description = "Importar_Espirit";
            sFieldInfo.FieldName = "Importar_Espirit";
            sFieldInfo.FieldType = "YesNo";
            sFieldInfo.Hide = false;
            sFieldInfo.Length = 25;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 108;
            sFieldInfo.Width = 112;
            sFieldInfo.DefaultValue = "1";
            sFieldCollection.Add(sFieldInfo);

            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 365;
            sFieldInfo.Coord_Y = 432;
            sFieldInfo.Description = "VinculoEspirit_SF";
            sFieldInfo.FieldName = "VinculoEspirit_SF";
            sFieldInfo.FieldType = "YesNo";
            sFieldInfo.Hide = false;
            sFieldInfo.Length = 250;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 104;
            sFieldInfo.Width = 112;
            sFieldCollection.Add(sFieldInfo);

            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 365;
            sFieldInfo.Coord_Y = 453;
            sFieldInfo.Description = "CodigoWinEspirit";
            sFieldInfo.FieldName = "CodigoWinEspirit";
            sFieldInfo.FieldType = "YesNo";
            sFieldInfo.Hide = false;
            sFieldInfo.Length = 250;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 104;
            sFieldInfo.Width = 112;
            sFieldCollection.Add(sFieldInfo);

            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 365;
            sFieldInfo.Coord_Y = 453;
            sFieldInfo.Description = "PassWebEspirit";
            sFieldInfo.FieldName = "PassWebEspirit";
            sFieldInfo.FieldType = "Text";
            sFieldInfo.Hide = false;
            sFieldInfo.Length = 250;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 104;
            sFieldInfo.Width = 112;
            sFieldCollection.Add(sFieldInfo);


            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 365;
            sFieldInfo.Coord_Y = 473;
            sFieldInfo.Description = "UsrWebEspirit";
            sFieldInfo.FieldName = "UsrWebEspirit";
            sFieldInfo.FieldType = "YesNo";
            sFieldInfo.Hide = false;
            sFieldInfo.Length = 25;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 108;
            sFieldInfo.Width = 112;
            sFieldInfo.DefaultValue = "1";
            sFieldCollection.Add(sFieldInfo);

            sFieldInfo = new CLS_Template_Fields();
            sFieldInfo.Coord_X = 365;
            sFieldInfo.Coord_Y = 494;

            // This field entry is separate from the template Version, which GetBookStructure takes
            // from book_Version.
            sFieldInfo.Description = "VersionBook";
            sFieldInfo.FieldName = "VersionBook";
            sFieldInfo.FieldType = "YesNo";

            sFieldInfo.Hide = false;
            sFieldInfo.Length = 250;
            sFieldInfo.Letter = string.Empty;
            sFieldInfo.Read_Only = false;
            sFieldInfo.SectionType = 'E';
            sFieldInfo.TabIndex = 92;
            sFieldInfo.Width = 112;
            sFieldCollection.Add(sFieldInfo);

            // Returns the collection in insertion order. Nothing here checks names, coordinates or
            // tab indexes against each other.
            return sFieldCollection;
        }

        /// <summary>
        /// Retorna la estructura del CLS_BookStructure/CLS_Template/CLS_Template_Fields
        /// </summary>
        /// <param name="AssemblyName">El libro</param>
        /// <returns></returns>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            // Passed unchanged as the third argument of the CLS_BookStructure constructor.
            string Family = "L";
            CLS_BookInfo sBookInfo;
            sBookInfo = new CLS_BookInfo();
            // Both folio counters start at 1 on every call. This method never reads an existing
            // book's folio.
            sBookInfo.ActualFolio = 1;
            sBookInfo.InitialFolio = 1;
            // Read from gUsuario each time the method runs, so the structure records whichever
            // login is current at that moment.
            sBookInfo.LastUser = gUsuario.Login;
            // If BookName is null or empty at this point, the book name, header table name and
            // template description all get that value unchecked.
            sBookInfo.Name = BookName;
            sBookInfo.Description = @"Libro de configuración del programa AuditaNET";
            sBookInfo.HeaderTableName = BookName;
            // The book is always described as active; no other status is ever set here.
            sBookInfo.Status = CLS_BookInfo.eStatus.Active;
            CLS_Template sTemplateInfo;
            sTemplateInfo = new CLS_Template();
            sTemplateInfo.Description = BookName;
            // Set from the instance field, so every structure built by this class carries the same
            // version string.
            sTemplateInfo.Version = book_Version;
            // The field list is rebuilt on each call, so two structures from the same instance
            // don't share field objects.
            sTemplateInfo.Fields = GetFieldCollectionStructure();

            // AssemblyName is passed through without any check. Null or empty values go straight
            // to the CLS_BookStructure constructor.
            return new CLS_BookStructure(AssemblyName, sBookInfo, Family, sTemplateInfo);
        }
        #endregion
    }
}
