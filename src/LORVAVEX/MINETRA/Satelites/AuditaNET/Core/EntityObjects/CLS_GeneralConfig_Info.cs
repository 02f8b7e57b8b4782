/*
 * Holds one record of general settings as plain mutable properties. Each property is backed by a
 * private field that its getter returns and its setter overwrites, with no checks, conversion or
 * side effects. The nested FieldNames class supplies string constants that name the stored values;
 * the text mostly equals the constant name but sometimes differs. Four nested enums type the
 * settings that choose a mode. No member depends on another, so properties can be set in any
 * order.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects
{
    /// <summary>
    /// There is no constructor, so instances come from the default parameterless one and every
    /// value has to be assigned afterwards through the setters.
    /// </summary>
    public class CLS_GeneralConfig_Info
    {
        /// <summary>
        /// Holds only const strings, read as CLS_GeneralConfig_Info.FieldNames.X. Const text is
        /// copied into referencing code when that code is built, so editing a value here reaches
        /// other assemblies only after they are rebuilt.
        /// </summary>
        public class FieldNames
        {
            /// <summary>
            /// The Id constant's text is NUM_DOC, not Id, and the other FieldNames classes in this
            /// folder use the same text for Id.
            /// </summary>
            public const string Id = "NUM_DOC";
            /// <summary>
            /// The folder and import-path constants carry text different from their names, for
            /// example FolderFacturasRecibidas is dirfacRecibidas and ImportXMLPath is dirImport.
            /// Looking a value up by constant name and by string text therefore gives different
            /// results.
            /// </summary>
            public const string FolderFacturasRecibidas = "dirfacRecibidas";
            public const string FolderFacturasEmitidas = "dirfacEmitidas";
            public const string FolderRetencionesRecibidas = "dirRetRecibidas";
            public const string FolderRetencionesEmitidas = "dirRetEmitidas";
            public const string TipoFecha = "TipoFecha";
            public const string ImportXMLPath = "dirImport";
            public const string ImportErrorPath = "dirError";
            public const string ImportProcessedPath = "dirProcessed";
            /// <summary>
            /// These constants are spelled AutoImport, while four bool properties below are spelled
            /// AutoImmport, and the constant text (importClient, importProduct and so on) matches
            /// neither. Check all three spellings when renaming.
            /// </summary>
            public const string AutoImportClient = "importClient";
            public const string AutoImportSupplier = "importSupplier";
            public const string AutoImportTrabajador = "importTrabajador";
            public const string AutoImportProducts = "importProduct";
            public const string AutoImportSupplierProducts = "importSupplierProduct";
            public const string AutoImportTrabajadorProducts = "importTrabajadorProduct";
            /// <summary>
            /// From here down each constant's text equals its name, case included;
            /// frecuenciaDescarga and descargaAutomatica start lowercase. An ordinal comparison
            /// against these strings is case-sensitive.
            /// </summary>
            public const string MostrarImpuestosSum = "MostrarImpuestosSum";
            public const string MostrarImpuestosDet = "MostrarImpuestosDet";
            public const string MostrarImpuestos = "MostrarImpuestos";
            public const string ImportarEspirit = "ImportarEspirit";
            public const string IDProyEspirit = "IDProyEspirit";
            public const string ContrasenaSAT = "ContrasenaSAT";
            public const string FormatOutputName = "FormatOutputName";
            public const string IntervalDays = "IntervalDays";
            public const string TryMonth = "TryMonth";
            public const string PartDay1 = "PartDay1";
            public const string PartDay2 = "PartDay2";
            public const string frecuenciaDescarga = "frecuenciaDescarga";
            public const string descargaAutomatica = "descargaAutomatica";
            public const string ImportacionAutomatica = "ImportacionAutomatica";
            public const string MonitorAutomatico = "MonitorAutomatico";
            public const string VisualizarInmediatamente = "VisualizarInmediatamente";
            public const string DownloadZipPath = "DownloadZipPath";
            public const string TypeBackupZip = "TypeBackupZip";
            public const string ForceAnalysis = "ForceAnalysis";
            public const string LimpiarBitacora = "LimpiarBitacora";
            public const string DiasAntiguedad = "DiasAntiguedad";
            public const string OutputPath = "OutputPath";
            public const string VisualizarResumen = "VisualizarResumen";
        }


        /// <summary>
        /// Integer values follow declaration order: Preguntar 0, Automatica 1, Manual 2. Because
        /// Preguntar is the zero member, a new instance's descargaAutomatica holds it. Inserting or
        /// reordering members shifts the integer any cast maps to.
        /// </summary>
        public enum TipoDescarga
        {
            Preguntar,
            Automatica,
            Manual
        }

        /// <summary>
        /// Automatica is 0 here, so ImportacionAutomatica starts as Automatica, not Manual;
        /// likewise TipoMonitor starts at Automatico.
        /// </summary>
        public enum TipoImportacion
        {
            Automatica,
            Manual
        }
        public enum TipoMonitor
        {
            Automatico,
            Manual
        }

        /// <summary>
        /// Values are Ninguna 0, Local 1, Centralizada 2 and Ambas 3, and TypeBackupZip starts at
        /// Ninguna. The enum has no Flags attribute, so Ambas is tested by equality, though Local |
        /// Centralizada also yields 3.
        /// </summary>
        public enum TipoRespaldo
        {
            Ninguna,
            Local,
            Centralizada,
            Ambas
        }

        /// <summary>
        /// Starts at 0 on a new instance and is assigned only through this setter.
        /// </summary>
        public int Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                this._Id = value;
            }
        }

        /// <summary>
        /// Free text rather than an enum, so any string, including null or empty, is kept and
        /// returned unchanged.
        /// </summary>
        public string TipoFecha
        {
            get
            {
                return this._TipoFecha;
            }
            set
            {
                this._TipoFecha = value;
            }
        }

        /// <summary>
        /// The folder and import path properties are independent strings. Nothing here checks that
        /// they are non-null, exist, or differ from one another.
        /// </summary>
        public string FolderFacturasEmitidas
        {
            get
            {
                return this._FolderFacturasEmitidas;
            }
            set
            {
                this._FolderFacturasEmitidas = value;
            }
        }

        public string FolderFacturasRecibidas
        {
            get
            {
                return this._FolderFacturasRecibidas;
            }
            set
            {
                this._FolderFacturasRecibidas = value;
            }
        }

        public string FolderRetencionesEmitidas
        {
            get
            {
                return this._FolderRetencionesEmitidas;
            }
            set
            {
                this._FolderRetencionesEmitidas = value;
            }
        }

        public string FolderRetencionesRecibidas
        {
            get
            {
                return this._FolderRetencionesRecibidas;
            }
            set
            {
                this._FolderRetencionesRecibidas = value;
            }
        }

        public string ImportXMLPath
        {
            get
            {
                return this._ImportXMLPath;
            }
            set
            {
                this._ImportXMLPath = value;
            }
        }

        public string ImportErrorPath
        {
            get
            {
                return this._ImportErrorPath;
            }
            set
            {
                this._ImportErrorPath = value;
            }
        }

        public string ImportProcessedPath
        {
            get
            {
                return this._ImportProcessedPath;
            }
            set
            {
                this._ImportProcessedPath = value;
            }
        }

        /// <summary>
        /// Four flags are spelled AutoImmport (client, supplier, trabajador, product), but the two
        /// product flags further down use AutoImport, so use each name as declared.
        /// </summary>
        public bool AutoImmportClient
        {
            get
            {
                return this._AutoImmportClient;
            }
            set
            {
                this._AutoImmportClient = value;
            }
        }

        public bool AutoImmportSupplier
        {
            get
            {
                return this._AutoImmportSupplier;
            }
            set
            {
                this._AutoImmportSupplier = value;
            }
        }

        public bool AutoImmportTrabajador
        {
            get
            {
                return this._AutoImmportTrabajador;
            }
            set
            {
                this._AutoImmportTrabajador = value;
            }
        }

        public bool AutoImmportProduct
        {
            get
            {
                return this._AutoImmportProduct;
            }
            set
            {
                this._AutoImmportProduct = value;
            }
        }

        public bool AutoImportSupplierProduct
        {
            get
            {
                return this._AutoImportSupplierProduct;
            }
            set
            {
                this._AutoImportSupplierProduct = value;
            }
        }

        public bool AutoImportTrabajadorProduct
        {
            get
            {
                return this._AutoImportTrabajadorProduct;
            }
            set
            {
                this._AutoImportTrabajadorProduct = value;
            }
        }

        /// <summary>
        /// MostrarImpuestos, MostrarImpuestosSum and MostrarImpuestosDet are separate flags.
        /// Setting one leaves the others untouched, so any rule linking them has to be applied by
        /// the caller.
        /// </summary>
        public bool MostrarImpuestos
        {
            get
            {
                return this._MostrarImpuestos;
            }
            set
            {
                this._MostrarImpuestos = value;
            }
        }

        public bool MostrarImpuestosSum
        {
            get
            {
                return this._MostrarImpuestosSum;
            }
            set
            {
                this._MostrarImpuestosSum = value;
            }
        }

        public bool MostrarImpuestosDet
        {
            get
            {
                return this._MostrarImpuestosDet;
            }
            set
            {
                this._MostrarImpuestosDet = value;
            }
        }

        /// <summary>
        /// The flag and IDProyEspirit are stored independently; the id string keeps its value
        /// whether the flag is true or false.
        /// </summary>
        public bool ImportarEspirit
        {
            get
            {
                return this._ImportarEspirit;
            }
            set
            {
                this._ImportarEspirit = value;
            }
        }

        public string IDProyEspirit
        {
            get
            {
                return this._IDProyEspirit;
            }
            set
            {
                this._IDProyEspirit = value;
            }
        }

        /// <summary>
        /// Stored and returned exactly as given, with no trimming or transformation.
        /// </summary>
        public string ContrasenaSAT
        {
            get
            {
                return this._ContrasenaSAT;
            }
            set
            {
                this._ContrasenaSAT = value;
            }
        }

        public string FormatOutputName
        {
            get
            {
                return this._FormatOutputName;
            }
            set
            {
                this._FormatOutputName = value;
            }
        }

        /// <summary>
        /// IntervalDays, PartDay1, PartDay2, frecuenciaDescarga and DiasAntiguedad are plain ints
        /// with no range check. Zero or negative values are stored as given, and PartDay1 may
        /// exceed PartDay2.
        /// </summary>
        public int IntervalDays
        {
            get
            {
                return this._IntervalDays;
            }
            set
            {
                this._IntervalDays = value;
            }
        }

        public bool TryMonth
        {
            get
            {
                return this._TryMonth;
            }
            set
            {
                this._TryMonth = value;
            }
        }

        public int PartDay1
        {
            get
            {
                return this._PartDay1;
            }
            set
            {
                this._PartDay1 = value;
            }
        }

        public int PartDay2
        {
            get
            {
                return this._PartDay2;
            }
            set
            {
                this._PartDay2 = value;
            }
        }

        public int frecuenciaDescarga
        {
            get
            {
                return this._frecuenciaDescarga;
            }
            set
            {
                this._frecuenciaDescarga = value;
            }
        }

        /// <summary>
        /// Despite the bool-like name, this holds one of three TipoDescarga values and starts at
        /// Preguntar.
        /// </summary>
        public TipoDescarga descargaAutomatica
        {
            get
            {
                return this._descargaAutomatica;
            }
            set
            {
                this._descargaAutomatica = value;
            }
        }

        public TipoImportacion ImportacionAutomatica
        {
            get
            {
                return this._ImportacionAutomatica;
            }
            set
            {
                this._ImportacionAutomatica = value;
            }
        }

        public TipoMonitor MonitorAutomatico
        {
            get
            {
                return this._MonitorAutomatico;
            }
            set
            {
                this._MonitorAutomatico = value;
            }
        }

        public bool VisualizarInmediatamente
        {
            get
            {
                return this._VisualizarInmediatamente;
            }
            set
            {
                this._VisualizarInmediatamente = value;
            }
        }

        /// <summary>
        /// Kept independently of TypeBackupZip; the path stays set even when the backup type is
        /// Ninguna.
        /// </summary>
        public string DownloadZipPath
        {
            get
            {
                return this._DownloadZipPath;
            }
            set
            {
                this._DownloadZipPath = value;
            }
        }

        public TipoRespaldo TypeBackupZip
        {
            get
            {
                return this._TypeBackupZip;
            }
            set
            {
                this._TypeBackupZip = value;
            }
        }

        public bool ForceAnalysis
        {
            get
            {
                return this._ForceAnalysis;
            }
            set
            {
                this._ForceAnalysis = value;
            }
        }

        /// <summary>
        /// The day count in DiasAntiguedad is kept whatever this flag says.
        /// </summary>
        public bool LimpiarBitacora
        {
            get
            {
                return this._LimpiarBitacora;
            }
            set
            {
                this._LimpiarBitacora = value;
            }
        }

        public int DiasAntiguedad
        {
            get
            {
                return this._DiasAntiguedad;
            }
            set
            {
                this._DiasAntiguedad = value;
            }
        }

        public string OutputPath
        {
            get
            {
                return this._OutputPath;
            }
            set
            {
                this._OutputPath = value;
            }
        }

        public bool VisualizarResumen
        {
            get
            {
                return this._VisualizarResumen;
            }
            set
            {
                this._VisualizarResumen = value;
            }
        }

        /// <summary>
        /// A plain int rather than an enum, and FieldNames declares no constant for it, unlike
        /// every other property here.
        /// </summary>
        public int TipoMigracion
        {
            get
            {
                return this._TipoMigracion;
            }
            set
            {
                this._TipoMigracion = value;
            }
        }

        /// <summary>
        /// Private backing fields, so only the accessors above touch them. Their defaults (0, null,
        /// false, zero enum member) are what a fresh instance reports.
        /// </summary>
        private int _Id;
        private string _TipoFecha;
        private string _FolderFacturasEmitidas;
        private string _FolderFacturasRecibidas;
        private string _FolderRetencionesEmitidas;
        private string _FolderRetencionesRecibidas;
        private string _ImportXMLPath;
        private string _ImportErrorPath;
        private string _ImportProcessedPath;
        private bool _AutoImmportClient;
        private bool _AutoImmportSupplier;
        private bool _AutoImmportTrabajador;
        private bool _AutoImmportProduct;
        private bool _AutoImportSupplierProduct;
        private bool _AutoImportTrabajadorProduct;
        private bool _MostrarImpuestos;
        private bool _MostrarImpuestosSum;
        private bool _MostrarImpuestosDet;
        private bool _ImportarEspirit;
        private string _IDProyEspirit;
        private string _ContrasenaSAT;
        private string _FormatOutputName;
        private int _IntervalDays;
        private bool _TryMonth;
        private int _PartDay1;
        private int _PartDay2;
        private int _frecuenciaDescarga;
        private TipoDescarga _descargaAutomatica;
        private TipoImportacion _ImportacionAutomatica;
        private TipoMonitor _MonitorAutomatico;
        private bool _VisualizarInmediatamente;
        private string _DownloadZipPath;
        private TipoRespaldo _TypeBackupZip;
        private bool _ForceAnalysis;
        private bool _LimpiarBitacora;
        private int _DiasAntiguedad;
        private string _OutputPath;
        private bool _VisualizarResumen;
        private int _TipoMigracion;
    }
}
