/*
 * Extends the Guardata related-document type with the invoice reference and the balances of one
 * payment, all kept as strings; turning the amounts, exchange rate and installment number into
 * numbers is left to whoever reads them.
 */
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.Pagos
{
    /// <summary>Documento relacionado (factura) que liquida el pago.</summary>
    public class CLS_DoctoRelacionadoSATInfo : CLS_DoctoRelacionado
    {
        public string IdDocumento { get; set; }
        public string Serie { get; set; }
        public string Folio { get; set; }
        public string MonedaDR { get; set; }
        public string TipoCambioDR { get; set; }
        public string MetodoDePagoDR { get; set; }
        public string NumParcialidad { get; set; }
        public string ImpSaldoAnt { get; set; }
        public string ImpPagado { get; set; }
        public string ImpSaldoInsoluto { get; set; }
    }
}
