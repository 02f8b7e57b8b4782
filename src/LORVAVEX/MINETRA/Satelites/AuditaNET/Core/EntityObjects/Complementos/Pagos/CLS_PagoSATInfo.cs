/*
 * Holds one payment of the receipt complement, with its amounts, dates, bank accounts and stamp
 * data all as strings, plus lists of related documents and taxes typed with the Guardata base
 * classes.
 */
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using System.Collections.Generic;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.Pagos
{
    /// <summary>Un pago del complemento de recepción de pagos leído del XML, con sus documentos relacionados e impuestos.</summary>
    public class CLS_PagoSATInfo : CLS_Pago
    {
        public string FechaPago { get; set; }
        public string FormaDePagoP { get; set; }
        public string MonedaP { get; set; }
        public string TipoCambioP { get; set; }
        public string Monto { get; set; }
        public string NumOperacion { get; set; }
        public string RfcEmisorCtaOrd { get; set; }
        public string NomBancoOrdExt { get; set; }
        public string CtaOrdenante { get; set; }
        public string RfcEmisorCtaBen { get; set; }
        public string CtaBeneficiario { get; set; }
        public string TipoCadPago { get; set; }
        public string CertPago { get; set; }
        public string CadPago { get; set; }
        public string SelloPago { get; set; }
        public string RFC { get; set; }
        /// <summary>
        /// Unlike the lists in CLS_ImpuestosSATInfo, this one and Impuestos start null, so code
        /// that adds to them must create them first.
        /// </summary>
        public List<CLS_DoctoRelacionado> Documentos { get; set; }
        public List<CLS_Impuestos> Impuestos { get; set; }
    }
}
