/*
 * Holds one ERP payment reconciled against the SAT, together with the invoices it pays. Most
 * header fields come in pairs: the ERP value and a *SAT value (UUIDPago/UUIDPagoSAT,
 * MontoPago/MontoPagoSAT, FechaPago/FechaPagoSAT, Moneda/MonedaSAT). The flags ExisteSAT,
 * DatosCorrectos and ExisteEmpresa record the outcome of that comparison. Each entry in Facturas
 * repeats the same pattern at invoice level, with its own pairs and its own flags. The class only
 * carries data; nothing in it compares, derives or checks values.
 */
using System;
using System.Collections.Generic;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ERP
{
    /// <summary>
    /// Un pago del ERP conciliado contra su complemento de pago del SAT (encabezado del libro) con
    /// las facturas que liquida (detalle).
    /// </summary>
    public class CLS_PagoConciliado_Info
    {
        public int Id { get; set; }
        public string NoDocumentopago { get; set; }
        public string RFCEmpresa { get; set; }
        public string Clave { get; set; }
        public string RFC { get; set; }
        public string RazonSocial { get; set; }
        /// <summary>
        /// The date fields are non-nullable DateTime, whereas the CLS_PagosERPInfo dates are
        /// DateTime?. A missing date can only appear here as default(DateTime).
        /// </summary>
        public DateTime FechaPago { get; set; }
        public string FormaPago { get; set; }
        public string Moneda { get; set; }
        public string TipoComprobante { get; set; }
        /// <summary>
        /// Money and exchange rates are decimal here but double in CLS_PagosERPInfo, so copying
        /// values between the two classes needs an explicit conversion.
        /// </summary>
        public decimal TipoCambio { get; set; }
        public decimal MontoPago { get; set; }
        public string SeriePago { get; set; }
        public string FolioPago { get; set; }
        public string UUIDPago { get; set; }
        public string RFCReceptorSAT { get; set; }
        public string RFCEmisorSAT { get; set; }
        public string NombreEmisorSAT { get; set; }
        public string UUIDPagoSAT { get; set; }
        public DateTime FechaPagoSAT { get; set; }
        public DateTime FechaFacturacionSAT { get; set; }
        public DateTime FechaTimbradoSAT { get; set; }
        public string MonedaSAT { get; set; }
        public decimal MontoPagoSAT { get; set; }
        /// <summary>
        /// These header flags are independent properties. Nothing here derives them from the
        /// invoice-level flags in Facturas.
        /// </summary>
        public bool ExisteSAT { get; set; }
        public bool DatosCorrectos { get; set; }
        public bool ExisteEmpresa { get; set; }
        public bool Notificar { get; set; }
        public string CorreoProveedor { get; set; }
        public string Plantillas { get; set; }
        public string Mensajes { get; set; }
        /// <summary>
        /// Facturas has no initializer, so it is null until assigned. Code that iterates it must
        /// assign the list or check it first.
        /// </summary>
        public List<CLS_FacturaConcliada_Info> Facturas { get; set; }

        /// <summary>Una factura liquidada por el pago, con sus importes del ERP y del SAT.</summary>
        public class CLS_FacturaConcliada_Info
        {
            public int IdPagoERP { get; set; }
            public string SerieFactura { get; set; }
            public string FolioFactura { get; set; }
            public string UUIDFactura { get; set; }
            public string MonedaDR { get; set; }
            public decimal TipoCambioDR { get; set; }
            public string MetodoPago { get; set; }
            /// <summary>
            /// Parcialidad is kept as text, not as a number.
            /// </summary>
            public string Parcialidad { get; set; }
            public string Departamento { get; set; }
            public string ReferenciaERP { get; set; }
            public DateTime FechaRegistro { get; set; }
            public DateTime FechaFacturacion { get; set; }
            public decimal ImporteFactura { get; set; }
            public decimal ImportePagado { get; set; }
            public decimal SaldoFactura { get; set; }
            public string Comentarios { get; set; }
            public string UUIDFacturaSAT { get; set; }
            public string MetodoPagoSAT { get; set; }
            public string MonedaDRSAT { get; set; }
            public decimal ImportePagadoSAT { get; set; }
            public decimal ImporteFacturaSAT { get; set; }
            /// <summary>
            /// DiferenciaFactura and DiferenciaPago are stored values. The class does not compute
            /// them from the ERP and SAT amounts.
            /// </summary>
            public decimal DiferenciaFactura { get; set; }
            public decimal DiferenciaPago { get; set; }
            public bool ExisteSAT { get; set; }
            public bool DatosCorrectos { get; set; }
            public bool ExisteEmpresa { get; set; }
            public string Mensajes { get; set; }
            /// <summary>
            /// Errores and Mensajes are separate text fields. No property here joins them or tells
            /// which one a reader must check.
            /// </summary>
            public string Errores { get; set; }
        }
    }
}
