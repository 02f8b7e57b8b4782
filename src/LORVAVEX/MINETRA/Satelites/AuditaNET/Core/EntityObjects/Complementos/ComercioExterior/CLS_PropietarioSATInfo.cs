/*
 * Owner of the goods, identified by foreign tax registration and fiscal residence; both start
 * null.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.ComercioExterior
{
    /// <summary>Propietario de la mercancía.</summary>
    public class CLS_PropietarioSATInfo
    {
        public string NumRegIdTrib { get; set; }
        public string ResidenciaFiscal { get; set; }
    }
}
