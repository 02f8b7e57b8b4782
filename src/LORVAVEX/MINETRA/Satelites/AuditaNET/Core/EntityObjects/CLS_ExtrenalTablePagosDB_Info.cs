/*
 * Holds one record of thirty-two text values as a plain mutable object, with a nested class of
 * string constants that repeat each property's name. Callers fill an instance by setting
 * properties and then read them back. Nothing here computes, checks or converts a value. The
 * constants let other code name a property by a compile-time string instead of a typed literal. No
 * constructor is declared, so every value starts as null until it is set.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects
{

    /// <summary>
    /// Neither Equals nor GetHashCode is overridden, so two instances holding equal values are
    /// still distinct objects. Nothing stops the same id from appearing in several instances.
    /// </summary>
    public class CLS_ExtrenalTablePagosDB_Info
    {
        #region campos
        /// <summary>
        /// Each backing field is a string and is touched only by its matching property. An
        /// auto-property could replace any pair without changing behavior, as long as the public
        /// name stays the same.
        /// </summary>
        string _id;
        string _Version;
        string _RFCEmisor;
        string _Origencomprobante;
        string _tipoComprobante;
        string _IdDocumentoPago;
        string _SeriePago;
        string _FolioPago;
        string _UUIDPago;
        string _ClaveProveedor;
        string _RFCProveedor;
        string _RazonSocialProveesdor;
        string _FechaPago;
        string _Moneda;
        string _TipoCambio;
        string _MontoPago;
        string _FechaRegistro;
        string _SerieFactura;
        string _FolioFactura;
        string _UUIDFacturacion;
        string _FechaFacturacion;
        string _MonedaDR;
        string _TipoCambioDR;
        string _Parcialidad;
        string _ImporteFactura;
        string _ImportePagado;
        string _SaldoFactura;
        string _Departamento;
        string _ReferenciaERP;
        string _MetodoPago;
        string _Observaciones;
        string _Procesado;
        #endregion

        #region propiedades
        /// <summary>
        /// Every property reads and writes its field directly, with no trimming, length limit or
        /// null check. An empty string and null therefore stay distinct, and each is returned
        /// exactly as it was set.
        /// </summary>
        public string id 
        {
            get { return this._id;}
            set { this._id = value;}
        }
        
        public string Version 
        {
            get { return this._Version;}
            set { this._Version = value;}
        }
        
        public string RFCEmisor 
        {
            get { return this._RFCEmisor;}
            set { this._RFCEmisor = value;}
        }
        
        public string Origencomprobante 
        {
            get { return this._Origencomprobante;}
            set { this._Origencomprobante = value;}
        }
        
        public string tipoComprobante 
        {
            get { return this._tipoComprobante;}
            set { this._tipoComprobante = value;}
        }
        
        public string IdDocumentoPago 
        {
            get { return this._IdDocumentoPago;}
            set { this._IdDocumentoPago = value;}
        }
        
        public string SeriePago 
        {
            get { return this._SeriePago;}
            set { this._SeriePago = value;}
        }
        
        public string FolioPago 
        {
            get { return this._FolioPago;}
            set { this._FolioPago = value;}
        }
        
        public string UUIDPago 
        {
            get { return this._UUIDPago;}
            set { this._UUIDPago = value;}
        }
        
        public string ClaveProveedor 
        {
            get { return this._ClaveProveedor;}
            set { this._ClaveProveedor = value;}
        }
        
        public string RFCProveedor 
        {
            get { return this._RFCProveedor;}
            set { this._RFCProveedor = value;}
        }
        
        public string RazonSocialProveesdor 
        {
            get { return this._RazonSocialProveesdor;}
            set { this._RazonSocialProveesdor = value;}
        }
        
        /// <summary>
        /// Dates such as this one are kept as text and the class imposes no format. Any parsing to
        /// a date, and the culture that parsing uses, is left to the code that reads the value.
        /// </summary>
        public string FechaPago 
        {
            get { return this._FechaPago;}
            set { this._FechaPago = value;}
        }
        
        public string Moneda 
        {
            get { return this._Moneda;}
            set { this._Moneda = value;}
        }
        
        public string TipoCambio 
        {
            get { return this._TipoCambio;}
            set { this._TipoCambio = value;}
        }
        
        /// <summary>
        /// Amounts and rates are strings too, so no rounding or decimal precision is applied here.
        /// A value set as "1,000.50" comes back exactly as "1,000.50" and must be parsed by the
        /// caller.
        /// </summary>
        public string MontoPago 
        {
            get { return this._MontoPago;}
            set { this._MontoPago = value;}
        }
        
        public string FechaRegistro 
        {
            get { return this._FechaRegistro;}
            set { this._FechaRegistro = value;}
        }
        
        public string SerieFactura 
        {
            get { return this._SerieFactura;}
            set { this._SerieFactura = value;}
        }
        
        public string FolioFactura 
        {
            get { return this._FolioFactura;}
            set { this._FolioFactura = value;}
        }
        
        public string UUIDFacturacion 
        {
            get { return this._UUIDFacturacion;}
            set { this._UUIDFacturacion = value;}
        }
        
        public string FechaFacturacion 
        {
            get { return this._FechaFacturacion;}
            set { this._FechaFacturacion = value;}
        }
        
        public string MonedaDR 
        {
            get { return this._MonedaDR;}
            set { this._MonedaDR = value;}
        }
        
        public string TipoCambioDR 
        {
            get { return this._TipoCambioDR;}
            set { this._TipoCambioDR = value;}
        }
        
        /// <summary>
        /// Even values that look like counts are held as text. An ordinal string comparison puts
        /// "10" before "9", so convert these values before comparing them as numbers.
        /// </summary>
        public string Parcialidad 
        {
            get { return this._Parcialidad;}
            set { this._Parcialidad = value;}
        }
        
        public string ImporteFactura 
        {
            get { return this._ImporteFactura;}
            set { this._ImporteFactura = value;}
        }
        
        public string ImportePagado 
        {
            get { return this._ImportePagado;}
            set { this._ImportePagado = value;}
        }
        
        public string SaldoFactura 
        {
            get { return this._SaldoFactura;}
            set { this._SaldoFactura = value;}
        }
        
        public string Departamento 
        {
            get { return this._Departamento;}
            set { this._Departamento = value;}
        }
        
        public string ReferenciaERP 
        {
            get { return this._ReferenciaERP;}
            set { this._ReferenciaERP = value;}
        }
        
        public string MetodoPago 
        {
            get { return this._MetodoPago;}
            set { this._MetodoPago = value;}
        }
        
        public string Observaciones 
        {
            get { return this._Observaciones;}
            set { this._Observaciones = value;}
        }
        
        /// <summary>
        /// The class gives this value no fixed set of allowed entries, so whatever text is stored
        /// is returned unchanged.
        /// </summary>
        public string Procesado 
        {
            get { return this._Procesado;}
            set { this._Procesado = value;}
        }
        #endregion
        #region FieldNames
        /// <summary>
        /// This nested class has no instance members and is never instantiated here. It only groups
        /// the name constants, which are reached as CLS_ExtrenalTablePagosDB_Info.FieldName.
        /// </summary>
        public class  FieldName 
        {
            /// <summary>
            /// Each constant's text matches the identifier of the property it names, letter for
            /// letter. Renaming a property means changing its constant as well, or lookups by name
            /// will stop matching.
            /// </summary>
            public const string id="id";
            public const string Version="Version";
            public const string RFCEmisor="RFCEmisor";
            public const string Origencomprobante="Origencomprobante";
            public const string tipoComprobante="tipoComprobante";
            public const string IdDocumentoPago="IdDocumentoPago";
            public const string SeriePago="SeriePago";
            public const string FolioPago="FolioPago";
            public const string UUIDPago="UUIDPago";
            public const string ClaveProveedor="ClaveProveedor";
            public const string RFCProveedor="RFCProveedor";
            public const string RazonSocialProveesdor="RazonSocialProveesdor";
            public const string FechaPago="FechaPago";
            public const string Moneda="Moneda";
            public const string TipoCambio="TipoCambio";
            public const string MontoPago="MontoPago";
            public const string FechaRegistro="FechaRegistro";
            public const string SerieFactura="SerieFactura";
            public const string FolioFactura="FolioFactura";
            public const string UUIDFacturacion="UUIDFacturacion";
            public const string FechaFacturacion="FechaFacturacion";
            public const string MonedaDR="MonedaDR";
            public const string TipoCambioDR="TipoCambioDR";
            public const string Parcialidad="Parcialidad";
            public const string ImporteFactura="ImporteFactura";
            public const string ImportePagado="ImportePagado";
            public const string SaldoFactura="SaldoFactura";
            public const string Departamento="Departamento";
            public const string ReferenciaERP="ReferenciaERP";
            public const string MetodoPago="MetodoPago";
            public const string Observaciones="Observaciones";
            /// <summary>
            /// These are const fields, so their values are copied into any calling assembly at
            /// compile time. A changed value reaches those callers only after they are rebuilt.
            /// </summary>
            public const string Procesado="Procesado";			
        }
        #endregion
    }
}
