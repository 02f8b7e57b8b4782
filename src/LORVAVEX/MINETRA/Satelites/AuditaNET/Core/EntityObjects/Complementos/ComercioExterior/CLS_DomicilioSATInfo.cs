/*
 * Shared address shape for emisor, receptor and destinatario; every part is a string, including
 * numbers and postal code, so leading zeros and non-numeric values survive, and each part is null
 * until set.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.ComercioExterior
{
    /// <summary>Domicilio del emisor, receptor o destinatario.</summary>
    public class CLS_DomicilioSATInfo
    {
        public string Calle { get; set; }
        public string NumeroExterior { get; set; }
        public string NumeroInterior { get; set; }
        public string Colonia { get; set; }
        public string Localidad { get; set; }
        public string Referencia { get; set; }
        public string Municipio { get; set; }
        public string Estado { get; set; }
        public string Pais { get; set; }
        public string CodigoPostal { get; set; }
    }
}
