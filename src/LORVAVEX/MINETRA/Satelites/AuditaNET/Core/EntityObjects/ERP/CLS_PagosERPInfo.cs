/*
 * Holds one flat row as loaded from the ERP template: the payment, the invoice it settles and the
 * supplier, all side by side in a single object. The split into payment header and invoice lines
 * found in CLS_PagoConciliado_Info does not exist here. Dates are nullable and amounts are double.
 */
using System;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ERP
{
    /// <summary>
    /// Un pago registrado en el ERP con la factura que liquida: datos del pago, de la factura y
    /// del proveedor, tal como los carga la plantilla del ERP.
    /// </summary>
    public class CLS_PagosERPInfo
    {
        public int Id { get; set; }
        public string NoDocumentoPago { get; set; }
        public string RFCEmisor { get; set; }
        public string ClaveProveedor { get; set; }
        public string RFCProveedor { get; set; }
        public string RazonSocialProveedor { get; set; }
        /// <summary>
        /// FechaPago, FechaRegistro and FechaFacturacion are DateTime?, so a row without a date
        /// keeps null here rather than a default date.
        /// </summary>
        public DateTime? FechaPago { get; set; }
        public string FormaPago { get; set; }
        public string Moneda { get; set; }
        /// <summary>
        /// Exchange rates and amounts are double, unlike the decimal fields of the reconciled
        /// classes.
        /// </summary>
        public double TipoCambio { get; set; }
        public double MontoPago { get; set; }
        public string SeriePago { get; set; }
        public string FolioPago { get; set; }
        public string UUIDPago { get; set; }
        public string TipoComprobante { get; set; }
        public string SerieFactura { get; set; }
        public string FolioFactura { get; set; }
        public string UUIDFactura { get; set; }
        public string MonedaDR { get; set; }
        public double TipoCambioDR { get; set; }
        public string MetodoPago { get; set; }
        public string Parcialidad { get; set; }
        public string Departamento { get; set; }
        public string ReferenciaERP { get; set; }
        public DateTime? FechaRegistro { get; set; }
        public DateTime? FechaFacturacion { get; set; }
        public double ImporteFactura { get; set; }
        public double ImportePagado { get; set; }
        public double SaldoFactura { get; set; }
        public string Comentarios { get; set; }
        public string OrigenComprobante { get; set; }
        public string Version { get; set; }
        /// <summary>
        /// HasError is only a flag. This class has no field for the error text.
        /// </summary>
        public bool HasError { get; set; }
    }
}
