/*
 * Holds one download record: a request id, a requesting RFCSolicitante value, a package id, a
 * status code and message, an int EstatusAuditaNET, and a zip file name and path. Each property
 * stores and returns its field unchanged, with no validation. The nested FieldNames class names
 * each property with a string constant, and each one matches the property name except Id, whose
 * constant is "NUM_DOC".
 */
using Procnasa.DataAccess;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess
{
    public partial class CLS_DescargaInfo
    {
        #region Propiedades
        private int _id;
        public int Id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        private string _idSolicitud;
        public string IdSolicitud
        {
            get
            {
                return this._idSolicitud;
            }
            set
            {
                this._idSolicitud = value;
            }
        }

        private string _rfcSolicitante;
        public string RFCSolicitante
        {
            get
            {
                return this._rfcSolicitante;
            }
            set
            {
                this._rfcSolicitante = value;
            }
        }

        private string _idPaquete;
        public string IdPaquete
        {
            get
            {
                return this._idPaquete;
            }
            set
            {
                this._idPaquete = value;
            }
        }

        /// <summary>
        /// CodEstatus is kept as text, while EstatusAuditaNET is an int that defaults to 0. They
        /// are separate fields, and setting one never updates the other.
        /// </summary>
        private string _codEstatus;
        public string CodEstatus
        {
            get
            {
                return this._codEstatus;
            }
            set
            {
                this._codEstatus = value;
            }
        }

        private string _mensaje;
        public string Mensaje
        {
            get
            {
                return this._mensaje;
            }
            set
            {
                this._mensaje = value;
            }
        }

        private int _estatusAuditaNET;
        public int EstatusAuditaNET
        {
            get
            {
                return this._estatusAuditaNET;
            }
            set
            {
                this._estatusAuditaNET = value;
            }
        }

        /// <summary>
        /// NombreZip and RutaZip are stored separately. Nothing here joins them or checks that
        /// RutaZip contains NombreZip.
        /// </summary>
        private string _nombreZip;
        public string NombreZip
        {
            get
            {
                return this._nombreZip;
            }
            set
            {
                this._nombreZip = value;
            }
        }

        private string _rutaZip;
        public string RutaZip
        {
            get
            {
                return this._rutaZip;
            }
            set
            {
                this._rutaZip = value;
            }
        }        


        #endregion

        /// <summary>
        /// FieldNames.Id is "NUM_DOC", not "Id", so a lookup by FieldNames.Id uses that text.
        /// Renaming the Id property would leave this constant unchanged.
        /// </summary>
        public class FieldNames
        {
            public const string Id = "NUM_DOC";

            public const string IdSolicitud = "IdSolicitud";
            
            public const string RFCSolicitante = "RFCSolicitante";
            
            public const string IdPaquete = "IdPaquete";
            
            public const string CodEstatus = "CodEstatus";
            
            public const string Mensaje = "Mensaje";

            public const string EstatusAuditaNET = "EstatusAuditaNET";

            public const string NombreZip = "NombreZip";

            public const string RutaZip = "RutaZip";
        }

    }

}
