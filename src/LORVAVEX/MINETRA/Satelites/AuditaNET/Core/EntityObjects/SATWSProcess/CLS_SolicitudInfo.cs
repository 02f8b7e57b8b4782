/*
 * Holds the data of one download request as a plain mutable object: the request and period dates,
 * the RFCs involved, the SAT folio and its status text, an internal processing stage, and flags
 * that choose what gets imported and how. Every property reads or writes its own private field
 * with no checks, conversion or side effects, so the order in which properties are assigned never
 * changes the result. The nested FieldNames class pairs most properties with a string name, and
 * the Estatus enum lists the stages that the EstatusAuditaNET property is typed with.
 */
using System;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess
{
	public class CLS_SolicitudInfo
	{
        /// <summary>
        /// String names for the properties; each one equals its property name except Id, which maps
        /// to NUM_DOC. DescEstatusAuditaNET and ProjectId have no entry here.
        /// </summary>
        public class FieldNames
        {
            public const string Id = "NUM_DOC";
            public const string FechaSolicitud = "FechaSolicitud";
            public const string FechaInicial = "FechaInicial";
            public const string FechaFinal = "FechaFinal";
            public const string RFCSolicitante = "RFCSolicitante";
            public const string RFCEmisor = "RFCEmisor";
            public const string RFCReceptor = "RFCReceptor";
            public const string TipoSolicitud = "TipoSolicitud";
            public const string IdSolicitud = "IdSolicitud";
            public const string CodEstatus = "CodEstatus";
            public const string Mensaje = "Mensaje";
            public const string EstatusAuditaNET = "EstatusAuditaNET";
            public const string NumVerificaciones = "NumVerificaciones";
            public const string ImportClients = "ImportClients";
            public const string ImportSuppliers = "ImportSuppliers";
            public const string ImportProducts = "ImportProducts";
            public const string ImportEmployes = "ImportEmployes";
            public const string ImportSuplierProduct = "ImportSuplierProduct";
            public const string ImportEmployesProduct = "ImportEmployesProduct";
            public const string Overwrite = "Overwrite";
            public const string KeepFiles = "KeepFiles";
            public const string NumeroCFDIs = "NumeroCFDIs";
            public const string PrioridadEnCola = "PrioridadEnCola";
            public const string VerReporte = "VerReporte";
        }

         #region Enumeraciones

        /// <summary>
        /// Each member carries an explicit number, so its integer value stays the same if members
        /// are reordered. The values run from Nueva = 0 to NoRespondida = 21 with no gaps. A new
        /// instance starts at Nueva because an enum field defaults to 0.
        /// </summary>
        public enum Estatus
        {
            Nueva = 0, 
            Aceptada = 1, 
            EnProceso = 2, 
            Terminada = 3, 
            Error = 4, 
            Rechazada = 5, 
            Vencida = 6,
           
           /* Nuevos estatus */
            Descargando = 7,
            Extrayendo = 8,
            Importando = 9,
            EsperaDescarga = 10,
            Importada = 11,
            DescargaFallida = 12,
            ExtraccionFallida = 13,
            ImportacionFallida = 14,
            Recuperacion = 15,
            Recuperando =16,
            EsperaRecuperacion = 17,
            RecuperacionFallida = 18,
            Recuperada = 19,
            Descargada = 20,

            NoRespondida =21
        }
        #endregion

        #region Atributos

        /// <summary>
        /// Unassigned fields keep the language defaults: DateTime fields hold DateTime.MinValue,
        /// strings are null, ints are 0 and bools are false. A freshly created request therefore
        /// has every import flag off and Overwrite, KeepFiles and VerReporte false.
        /// </summary>
        private int id ;
        private DateTime fechaSolicitud ;
        private DateTime fechaInicial ;
        private DateTime fechaFinal ;
        private string rFCSolicitante ;
        private string rFCEmisor ;
        private string rFCReceptor ;
        private string tipoSolicitud ;
        private string idSolicitud ;
        private string codEstatus ;
        private string mensaje ;
        private int numVerificaciones ;
        /// <summary>
        /// Two kinds of status are kept side by side: codEstatus and mensaje are free text, while
        /// estatusAuditaNET is the typed stage. Nothing in this class keeps them in step.
        /// </summary>
        private CLS_SolicitudInfo.Estatus estatusAuditaNET;
        private string descEstatusAuditaNET;
        private bool overwrite ;
        private bool importClients;
        private bool importSuppliers;
        private bool importProducts;
        private bool importEmployes;
        private bool importSuplierProduct;
        private bool importEmployesProduct;
        private bool keepFiles ;
        private int numeroCFDIs ;
        private int prioridadEnCola;
        private bool verReporte ;

        private int projectId;

        #endregion

        #region Propiedades
        /// <summary>
        /// Secuencial de la solicitud
        /// </summary>
        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        /// <summary>
        /// Fecha de la solicitud
        /// </summary>
        public DateTime FechaSolicitud
        {
            get { return fechaSolicitud; }
            set { fechaSolicitud = value; }
        }
        /// <summary>
        /// Fecha inicial del periodo de la descarga
        /// </summary>
        public DateTime FechaInicial
        {
            // No check ties this date to FechaFinal. A start date later than the end date is
            // stored exactly as given.
            get { return fechaInicial; }
            set { fechaInicial = value; }
        }
        /// <summary>
        /// Fecha final del periodo de la descarga
        /// </summary>
        public DateTime FechaFinal
        {
            get { return fechaFinal; }
            set { fechaFinal = value; }
        }
        /// <summary>
        /// RFC del solicitante
        /// </summary>
        public string RFCSolicitante
        {
            get { return rFCSolicitante; }
            set { rFCSolicitante = value; }
        }
        /// <summary>
        /// RFC del emisor
        /// </summary>
        public string RFCEmisor
        {
            get { return rFCEmisor; }
            set { rFCEmisor = value; }
        }
        /// <summary>
        /// RFC del receptor
        /// </summary>
        public string RFCReceptor
        {
            get { return rFCReceptor; }
            set { rFCReceptor = value; }
        }
        /// <summary>
        /// Tipo de la solicitud
        /// </summary>
        public string TipoSolicitud
        {
            get { return tipoSolicitud; }
            set { tipoSolicitud = value; }
        }
        /// <summary>
        /// Id o folio del SAT
        /// </summary>
        public string IdSolicitud
        {
            // Held as text, unlike the integer Id. It stays null until it is assigned.
            get { return idSolicitud; }
            set { idSolicitud = value; }
        }
        public string CodEstatus
        {
            get { return codEstatus; }
            set { codEstatus = value; }
        }
        public string Mensaje
        {
            get { return mensaje; }
            set { mensaje = value; }
        }
        public int NumVerificaciones
        {
            // Any int is accepted, including negative values. It starts at 0 and nothing here
            // increments it.
            get { return numVerificaciones; }
            set { numVerificaciones = value; }
        }
        public CLS_SolicitudInfo.Estatus EstatusAuditaNET
        {
            get { return estatusAuditaNET; }
            set { estatusAuditaNET = value; }
        }
        /// <summary>
        /// Free text that is independent of EstatusAuditaNET. Changing the enum does not update
        /// this description.
        /// </summary>
        public string DescEstatusAuditaNET
        {
            get { return descEstatusAuditaNET; }
            set { descEstatusAuditaNET = value; }
        }
        /// <summary>
        /// Indica si los datos se deben sobreescribir en la importación
        /// </summary>
        public bool Overwrite
        {
            get { return overwrite; }
            set { overwrite = value; }
        }

        /// <summary>
        /// The six Import flags are independent booleans, and setting one never changes another.
        /// For example, ImportSuplierProduct can be true while ImportSuppliers stays false.
        /// </summary>
        public bool ImportClients
        {
            get { return importClients; }
            set { importClients = value; }
        }

        public bool ImportSuppliers
        {
            get { return importSuppliers; }
            set { importSuppliers = value; }
        }

        public bool ImportProducts
        {
            get { return importProducts; }
            set { importProducts = value; }
        }
        public bool ImportEmployes
        {
            get { return importEmployes; }
            set { importEmployes = value; }
        }

        public bool ImportSuplierProduct
        {
            get { return importSuplierProduct; }
            set { importSuplierProduct = value; }
        }

        public bool ImportEmployesProduct
        {
            get { return importEmployesProduct; }
            set { importEmployesProduct = value; }
        }

        /// <summary>
        /// Indica si los el mensaje recibido se mantiene en la carpeta despues de exportarlo
        /// </summary>
        public bool KeepFiles
        {
            get { return keepFiles; }
            set { keepFiles = value; }
        }

        public int NumeroCFDIs
        {
            get { return numeroCFDIs; }
            set { numeroCFDIs = value; }
        }
        /// <summary>
        /// Prioridad de la solicitud en la cola de descarga
        /// </summary>
        public int PrioridadEnCola
        {
            // Stored as given with no range check, so equal or negative priorities are possible.
            // It starts at 0.
            get { return prioridadEnCola; }
            set { prioridadEnCola = value; }
        }
        /// <summary>
        /// Ver reporte de importación inmediatamente
        /// </summary>
        public bool VerReporte
        {
            get { return verReporte; }
            set { verReporte = value; }
        }

        /// <summary>
        /// Has no FieldNames constant, unlike most other properties in this class.
        /// </summary>
        public int ProjectId
        {
            get { return projectId; }
            set { projectId = value; }
        }
        #endregion
    }
}
