/*
 * Holds the issuer's CURP and an address that starts allocated, ready to be filled.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.ComercioExterior
{
    /// <summary>Emisor del complemento de comercio exterior.</summary>
    public class CLS_EmisorSATInfo
    {
        public string Curp { get; set; }
        public CLS_DomicilioSATInfo Domicilio { get; set; } = new CLS_DomicilioSATInfo();
    }
}
