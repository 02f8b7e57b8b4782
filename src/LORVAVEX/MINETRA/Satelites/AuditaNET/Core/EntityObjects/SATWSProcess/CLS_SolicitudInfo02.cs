using System;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess
{
    /// <summary>
    /// This record describes one request to the bulk download service and is kept in
    /// SATWS_SOLICITUDES under the column names in FieldNames. Every property is a plain get/set
    /// with no checks. Until assigned, strings are null, dates are DateTime.MinValue, numbers are
    /// zero and flags are false.
    /// </summary>
    public class CLS_SolicitudInfo02
    {
        #region Enumeration

        /// <summary>
        /// Esta enumeracion tiene todos los estatus que tendrá una solicitud durante
        /// el proceso de verificación
        /// </summary>
        public enum Estatus
        {
            /// <summary>
            /// El estatus inicial de una solicitud al momento de crearse
            /// </summary>
            Nueva,
            /// <summary>
            /// Estatus asignado cuando AuditaNET acepta la solicitud
            /// </summary>
            Aceptada,
            /// <summary>
            /// Estatus que se le asigna a la solicitud cuando AUDITANET comienza a proncesarla
            /// </summary>
            EnProceso,
            /// <summary>
            /// Estatus asignado a una solicitus que ha finalizado su proceso 
            /// </summary>
            Terminada,
            /// <summary>
            /// Estatus asignado a una solicitud que presentó un error durante el procesamiento
            /// </summary>
            Error,
            /// <summary>
            /// Estatus que se presenta en la respuesta cuando se ha denegado el acceso al servicio de solicitud de autenticacion
            /// </summary>
            Rechazada,
            /// <summary>
            /// Estatus asignado a la solicitud cuando ha llegado a su fecha de vencimiento
            /// </summary>
            Vencida,
            /// <summary>
            /// Estatus por default que se le asigna cuando una solicitud está descargando sus paquetes
            /// </summary>
            Descargando,
            /// <summary>
            /// Estatus que se asigna cuando la solicitud está extrayendo sus paquetes
            /// </summary>
            Extrayendo,
            /// <summary>
            /// Estatus que se le asigna cuando la solicitud está importando sus documentos a la base de datos
            /// </summary>
            Importando,
            /// <summary>
            /// Estatus que se le asigna cuando la solicitud está en espera de descargar archivos
            /// </summary>
            EsperaDescarga,
            /// <summary>
            /// Estatus que se le asigna a la solicitud cuando los archivos fueron importados exitosamente
            /// </summary>
            Importada,
            /// <summary>
            /// These three failure states take their number from their position, like every other
            /// member, so DescargaFallida is 12, ExtraccionFallida 13 and ImportacionFallida 14.
            /// Inserting or reordering any member shifts the number of every member after it, which
            /// changes the meaning of any status already stored as a number.
            /// </summary>
            DescargaFallida,
            ExtraccionFallida,
            ImportacionFallida,
            /// <summary>
            /// Estatus usado para la solicitud de recuperación de comprobantes teniéndo en cuenta UUID del comprobante
            /// </summary>
            Recuperacion,
            /// <summary>
            /// Estatus usado para la recuperación de comprobantes por solicitud
            /// </summary>
            Recuperando,
            /// <summary>
            /// Estatus usado para entrar a la espera de la respuesta de recuperación de comprobantes
            /// </summary>
            EsperaRecuperacion,
            /// <summary>
            /// RecuperacionFallida is 18. New members belong after NoRespondida (21) so that
            /// existing numbers keep their meaning.
            /// </summary>
            RecuperacionFallida,
            /// <summary>
            /// Estatus usado una vez que la descarga ha sido conseguida en recuperación de comprobantes
            /// </summary>
            Recuperada,
            /// <summary>
            /// Descargada is 20 and sits after the recovery states rather than next to Descargando
            /// (7). Moving it beside Descargando would renumber it and every member that follows.
            /// </summary>
            Descargada,
            /// <summary>
            /// Estatus asignado a las solicitudes en las que el SAT no pudo dar respuesta.
            /// </summary>
            NoRespondida
        };

        #endregion

        /// <summary>
        /// Esta clase contiene los atributos que apoyan a la tabla SATWS_SOLICITUDES y es utilizada 
        /// en el componente de solicitud de autenticaciòn y verificacion de solicitud.
        /// </summary>
        #region
        public class FieldNames
        {
            /// <summary>
            /// The key constant names the column NUM_DOC, not Id. Every other constant matches its
            /// property name. ProjectId and DescEstatusAuditaNET have no constant here, so nothing
            /// that reads or writes columns through FieldNames covers them.
            /// </summary>
            public const string Id = "NUM_DOC",
                FechaSolicitud = "FechaSolicitud",
                FechaInicial = "FechaInicial",
                FechaFinal = "FechaFinal",
                RFCSolicitante = "RFCSolicitante",
                RFCEmisor = "RFCEmisor",
                RFCReceptor = "RFCReceptor",
                TipoSolicitud = "TipoSolicitud",
                IdSolicitud = "IdSolicitud",
                CodEstatus = "CodEstatus",
                Mensaje = "Mensaje",
                EstatusAuditaNET = "EstatusAuditaNET",
                NumVerificaciones = "NumVerificaciones",
                ImportClients = "ImportClients",
                ImportSuppliers = "ImportSuppliers",
                ImportProducts = "ImportProducts",
                ImportEmployes = "ImportEmployes",
                ImportSuplierProduct = "ImportSuplierProduct",
                ImportEmployesProduct = "ImportEmployesProduct",
                Overwrite = "Overwrite",
                KeepFiles = "KeepFiles",
                NumeroCFDIs = "NumeroCFDIs",
                PrioridadEnCola = "PrioridadEnCola",
                VerReporte = "VerReporte",
                EstatusGeneral = "EstatusGeneral",
                TipoComprobanteSolicitud = "TipoComprobanteSolicitud",
                ColorStatus = "ColorStatus";
        }
        #endregion

        private int _id;

        private DateTime _fechaSolicitud, _fechaInicial, _fechaFinal;

        private string _rfcSolicitante, _rfcEmisor, _rfcReceptor, _tipoSolicitud, _idSolicitud,
            _codEstatus, _mensaje, _DescEstatusAuditaNET;

        private int _verificaciones;

        /// <summary>
        /// Nueva is member 0, the default of the enum, so a newly constructed record reports Nueva
        /// until another status is assigned.
        /// </summary>
        private Estatus _estatusAuditaNET;


        private bool _overWrite;
        private bool _importClients;
        private bool _importSuppliers;
        private bool _importProducts;
        private bool _importEmployes;
        private bool _importSuplierProduct;
        private bool _importEmployesProduct;
        private bool _keepFiles;

        private int _numeroCFDIs;

        /// <summary>
        /// This field backs PrioridadEnCola and is stored under the column of that name. The field
        /// name differs from the property name, so rename the property and the constant together.
        /// </summary>
        private int _priority;
        /// <summary>
        /// This field backs VerReporte and is stored under the VerReporte column.
        /// </summary>
        private bool _showReport;

        private int _projectId;

        /// <summary>
        /// EstatusGeneral and ColorStatus are free strings with no link to the Estatus enum.
        /// Setting EstatusAuditaNET does not update them.
        /// </summary>
        private string _estatusGeneral;

        private string _tipoComprobante;

        private string _colorStatus;

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public DateTime FechaSolicitud
        {
            get { return _fechaSolicitud; }
            set { _fechaSolicitud = value; }
        }

        public DateTime FechaInicial
        {
            get { return _fechaInicial; }
            set { _fechaInicial = value; }
        }

        public DateTime FechaFinal
        {
            get { return _fechaFinal; }
            set { _fechaFinal = value; }
        }

        public string RFCSolicitante
        {
            get { return _rfcSolicitante; }
            set { _rfcSolicitante = value; }
        }

        public string RFCEmisor
        {
            get { return _rfcEmisor; }
            set { _rfcEmisor = value; }
        }

        public string RFCReceptor
        {
            get { return _rfcReceptor; }
            set { _rfcReceptor = value; }
        }

        public string TipoSolicitud
        {
            get { return _tipoSolicitud; }
            set { _tipoSolicitud = value; }
        }

        public string IdSolicitud
        {
            get { return _idSolicitud; }
            set { _idSolicitud = value; }
        }

        public string CodEstatus
        {
            get { return _codEstatus; }
            set { _codEstatus = value; }
        }

        public string Mensaje
        {
            get { return _mensaje; }
            set { _mensaje = value; }
        }

        public int NumVerificaciones
        {
            get { return _verificaciones; }
            set { _verificaciones = value; }
        }

        public Estatus EstatusAuditaNET
        {
            get { return _estatusAuditaNET; }
            set { _estatusAuditaNET = value; }
        }

        public string DescEstatusAuditaNET
        {
            get { return _DescEstatusAuditaNET; }
            set { _DescEstatusAuditaNET = value; }
        }

        public bool Overwrite
        {
            get { return _overWrite; }
            set { _overWrite = value; }
        }

        public bool ImportClients
        {
            get { return _importClients; }
            set { _importClients = value; }
        }

        public bool ImportSuppliers
        {
            get { return _importSuppliers; }
            set { _importSuppliers = value; }
        }

        public bool ImportProducts
        {
            get { return _importProducts; }
            set { _importProducts = value; }
        }

        public bool ImportEmployes
        {
            get { return _importEmployes; }
            set { _importEmployes = value; }
        }

        public bool ImportSuplierProduct
        {
            get { return _importSuplierProduct; }
            set { _importSuplierProduct = value; }
        }

        public bool ImportEmployesProduct
        {
            get { return _importEmployesProduct; }
            set { _importEmployesProduct = value; }
        }

        public bool KeepFiles
        {
            get { return _keepFiles; }
            set { _keepFiles = value; }
        }

        public int NumeroCFDIs
        {
            get { return _numeroCFDIs; }
            set { _numeroCFDIs = value; }
        }

        public int PrioridadEnCola
        {
            get { return _priority; }
            set { _priority = value; }
        }

        public bool VerReporte
        {
            get { return _showReport; }
            set { _showReport = value; }
        }

        public int ProjectId
        {
            get { return _projectId; }
            set { _projectId = value; }
        }

        public string EstatusGeneral
        {
            get { return _estatusGeneral; }
            set { _estatusGeneral = value; }
        }

        public string TipoComprobanteSolicitud
        {
            get { return _tipoComprobante; }
            set { _tipoComprobante = value; }
        }

        public string ColorStatus
        {
            get { return _colorStatus; }
            set { _colorStatus = value; }
        }
    }
}
