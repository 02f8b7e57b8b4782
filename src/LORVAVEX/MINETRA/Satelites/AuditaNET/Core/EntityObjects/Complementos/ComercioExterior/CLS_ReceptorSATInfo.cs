/*
 * Receiver with CURP and foreign tax registration; its Domicilio starts as an empty object ready
 * to fill.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.ComercioExterior
{
    /// <summary>Receptor del complemento de comercio exterior.</summary>
    public class CLS_ReceptorSATInfo
    {
        public string Curp { get; set; }
        public string NumRegIdTrib { get; set; }
        public CLS_DomicilioSATInfo Domicilio { get; set; } = new CLS_DomicilioSATInfo();
    }
}
