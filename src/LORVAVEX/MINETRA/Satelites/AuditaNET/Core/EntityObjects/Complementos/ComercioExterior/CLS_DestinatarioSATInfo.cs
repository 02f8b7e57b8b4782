/*
 * Identifies the goods' recipient; its Domicilio starts as an empty object, so address values can
 * be set without creating one first.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.ComercioExterior
{
    /// <summary>Destinatario de la mercancía.</summary>
    public class CLS_DestinatarioSATInfo
    {
        public string NumRegIdTrib { get; set; }
        public string Rfc { get; set; }
        public string Curp { get; set; }
        public string Nombre { get; set; }
        public CLS_DomicilioSATInfo Domicilio { get; set; } = new CLS_DomicilioSATInfo();
    }
}
