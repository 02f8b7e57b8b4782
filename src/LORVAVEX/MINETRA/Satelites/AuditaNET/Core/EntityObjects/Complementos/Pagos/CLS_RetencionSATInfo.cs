/*
 * Withholding line of a payment: tax code and amount kept as strings, added to the Guardata base
 * retention type.
 */
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.Pagos
{
    /// <summary>Retención de impuestos de un pago.</summary>
    public class CLS_RetencionSATInfo : CLS_Retencion
    {
        public string Impuesto { get; set; }
        public string Importe { get; set; }
    }
}
