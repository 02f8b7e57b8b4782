/*
 * Collects a payment's tax totals and its withholding and transfer entries; both lists start empty
 * and are typed with the Guardata base classes, so they also accept CLS_RetencionSATInfo and
 * CLS_TrasladoSATInfo objects.
 */
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using System.Collections.Generic;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.Pagos
{
    /// <summary>Impuestos de un pago: totales y sus retenciones y traslados.</summary>
    public class CLS_ImpuestosSATInfo : CLS_Impuestos
    {
        public string TotalImpuestosRetenidos { get; set; }
        public string TotalImpuestosTrasladados { get; set; }
        public List<CLS_Retencion> Retenciones { get; set; } = new List<CLS_Retencion>();
        public List<CLS_Traslado> Traslados { get; set; } = new List<CLS_Traslado>();
    }
}
