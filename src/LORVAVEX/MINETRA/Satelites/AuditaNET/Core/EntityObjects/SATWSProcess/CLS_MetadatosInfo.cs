/*
 * Holds the metadata of one document as plain properties: a UUID, issuer and receiver names and
 * RFC values, an RFCPac value, issue, certification and cancellation dates, an amount, an effect
 * and a status. Every setter stores the value as given and every getter returns it, with no
 * parsing or checks. The nested FieldNames class maps each property to a string constant that
 * matches its name, except Id, which maps to "NUM_DOC".
 */
using System;
using Procnasa.DataAccess;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess
{
    public class CLS_MetadatosInfo
    {
        #region Propiedades

        /// <summary>
        /// Id defaults to 0, and its FieldNames entry is "NUM_DOC" rather than "Id".
        /// </summary>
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

        /// <summary>
        /// The UUID is kept as a plain string, and its format is never checked.
        /// </summary>
        private string _UUID;
        public string UUID
        {
            get
            {
                return this._UUID;
            }
            set
            {
                this._UUID = value;
            }
        }

        private string _nombreEmisor;
        public string NombreEmisor
        {
            get
            {
                return this._nombreEmisor;
            }
            set
            {
                this._nombreEmisor = value;
            }
        }

        private string _rfcEmisor;
        public string RFCEmisor
        {
            get
            {
                return this._rfcEmisor;
            }
            set
            {
                this._rfcEmisor = value;
            }
        }

        private string _nombreReceptor;
        public string NombreReceptor
        {
            get
            {
                return this._nombreReceptor;
            }
            set
            {
                this._nombreReceptor = value;
            }
        }

        private string _rfcReceptor;
        public string RFCReceptor
        {
            get
            {
                return this._rfcReceptor;
            }
            set
            {
                this._rfcReceptor = value;
            }
        }

        private string _rfcPac;
        public string RFCPac
        {
            get
            {
                return this._rfcPac;
            }
            set
            {
                this._rfcPac = value;
            }
        }

        /// <summary>
        /// The three dates are non-nullable DateTime values, so a missing date cannot be null. It
        /// reads as DateTime.MinValue unless set.
        /// </summary>
        private DateTime _fechaEmision;
        public DateTime FechaEmision
        {
            get
            {
                return this._fechaEmision;
            }
            set
            {
                this._fechaEmision = value;
            }
        }

        private DateTime _fechaCertificacionSat;
        public DateTime FechaCertificacionSat
        {
            get
            {
                return this._fechaCertificacionSat;
            }
            set
            {
                this._fechaCertificacionSat = value;
            }
        }

        /// <summary>
        /// Monto is a double that defaults to 0 and accepts any value, including negative ones.
        /// </summary>
        private double _monto;
        public double Monto
        {
            get
            {
                return this._monto;
            }
            set
            {
                this._monto = value;
            }
        }

        /// <summary>
        /// EfectoComprobante and Estatus are free text with no fixed set of values enforced here.
        /// </summary>
        private string _efectoComprobante;
        public string EfectoComprobante
        {
            get
            {
                return this._efectoComprobante;
            }
            set
            {
                this._efectoComprobante = value;
            }
        }

        private string _estatus;
        public string Estatus
        {
            get
            {
                return this._estatus;
            }
            set
            {
                this._estatus = value;
            }
        }

        /// <summary>
        /// This date is not linked to Estatus: setting Estatus never fills it, and it stays at
        /// DateTime.MinValue unless a caller assigns it.
        /// </summary>
        private DateTime _fechaCancelacion;
        public DateTime FechaCancelacion
        {
            get
            {
                return this._fechaCancelacion;
            }
            set
            {
                this._fechaCancelacion = value;
            }
        }
                
        #endregion

        /// <summary>
        /// These are public const strings, so their values are compiled into callers, and changing
        /// them means those callers must be rebuilt.
        /// </summary>
        public class FieldNames
        {
            public const string Id = "NUM_DOC";

            public const string UUID = "UUID";

            public const string NombreEmisor = "NombreEmisor";

            public const string RFCEmisor = "RFCEmisor";

            public const string NombreReceptor = "NombreReceptor";

            public const string RFCReceptor = "RFCReceptor";

            public const string RFCPac = "RFCPac";
            
            public const string FechaEmision = "FechaEmision";
            
            public const string FechaCertificacionSat = "FechaCertificacionSat";
            
            public const string Monto = "Monto";
            
            public const string EfectoComprobante = "EfectoComprobante";
            
            public const string Estatus = "Estatus";
            
            public const string FechaCancelacion = "FechaCancelacion";
        }

    }

}
