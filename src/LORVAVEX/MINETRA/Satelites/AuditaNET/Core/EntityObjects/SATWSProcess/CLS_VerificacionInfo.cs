/*
 * Holds one verification record. The FieldNames constants give the column names used to read or
 * write it, and the properties are plain get/set wrappers over private fields with no validation.
 * Package data appears twice, as the single string IdsPaquete and as the Paquetes list, and
 * nothing here keeps those two, or NumeroCFDIs, in step with each other.
 */
using System.Collections.Generic;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess
{
    /// <summary>
    /// Esta clase contiene los atributos que apoyan a la tabla SATWS_VERIFICACIONES y es utilizada 
    /// en el componente de solicitud de autenticaciòn y verificacion de solicitud.
    /// </summary>
    public class CLS_VerificacionInfo
    {
        #region FieldNames

        /// <summary>
        /// Esta clase contiene los atributos que apoyan a la tabla SATWS_VERIFICACIONES y es utilizada 
        /// en el componente de solicitud de autenticaciòn y verificacion de solicitud.
        /// </summary>
        public class FieldNames
        {
            /// <summary>
            /// The Id property maps to the column NUM_DOC, not "Id"; every other constant matches
            /// its property name. Paquetes has no column constant.
            /// </summary>
            public const string Id = "NUM_DOC",
                IdSolicitud = "IdSolicitud",
                RFCSolicitante = "RFCSolicitante",
                IdsPaquete = "IdsPaquete",
                NumeroCFDIs = "NumeroCFDIs",
                EstadoSolicitud = "EstadoSolicitud",
                CodigoEstadoSolicitud = "CodigoEstadoSolicitud",
                CodEstatus = "CodEstatus",
                Mensaje = "Mensaje",
                EstatusAuditaNET = "EstatusAuditaNET";
        }
        #endregion

        private int _id;
        private string _idSolicitud, _rfcSolicitante, _idsPaquete,
            _estadoSolicitud, _codEstadoSolicitud, _codEstatus, _mensaje;
        /// <summary>
        /// EstatusAuditaNET is kept as a plain int, and this class does no conversion to or from
        /// any status enumeration, so callers must do that themselves.
        /// </summary>
        private int _numCFDIs, _estatusAuditaNET;
        /// <summary>
        /// Never initialized here, so Paquetes is null until a caller assigns a list; check it
        /// before iterating.
        /// </summary>
        private List<CLS_PaqueteInfo> _paquetes;

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string IdSolicitud
        {
            get { return _idSolicitud; }
            set { _idSolicitud = value; }
        }

        public string RFCSolicitante
        {
            get { return _rfcSolicitante; }
            set { _rfcSolicitante = value; }
        }

        public string IdsPaquete
        {
            get { return _idsPaquete; }
            set { _idsPaquete = value; }
        }

        public int NumeroCFDIs
        {
            get { return _numCFDIs; }
            set { _numCFDIs = value; }
        }

        public string EstadoSolicitud
        {
            get { return _estadoSolicitud; }
            set { _estadoSolicitud = value; }
        }

        public string CodigoEstadoSolicitud
        {
            get { return _codEstadoSolicitud; }
            set { _codEstadoSolicitud = value; }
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

        public int EstatusAuditaNET
        {
            get { return _estatusAuditaNET; }
            set { _estatusAuditaNET = value; }
        }

        public List<CLS_PaqueteInfo> Paquetes
        {
            get { return _paquetes; }
            set { _paquetes = value; }
        }
    }
}
