/*
 * Transfer line of a payment on top of the Guardata base type; tax, factor type, rate and amount
 * stay strings, so the rate keeps its text as written.
 */
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.Pagos
{
    /// <summary>Traslado de impuestos de un pago.</summary>
    public class CLS_TrasladoSATInfo : CLS_Traslado
    {
        public string Impuesto { get; set; }
        public string TipoFactor { get; set; }
        public string TasaOCuota { get; set; }
        public string Importe { get; set; }
    }
}
