/*
 * Plain string holder for one specific description of a mercancía; every value stays null until
 * set.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.ComercioExterior
{
    /// <summary>Descripción específica de una mercancía.</summary>
    public class CLS_DescipcionEspecificaSATInfo
    {
        public string Marca { get; set; }
        public string Modelo { get; set; }
        public string SubModelo { get; set; }
        public string NumeroSerie { get; set; }
    }
}
