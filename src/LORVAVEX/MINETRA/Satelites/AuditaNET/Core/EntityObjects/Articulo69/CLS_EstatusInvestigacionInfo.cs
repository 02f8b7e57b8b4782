namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Articulo69
{
    /// <summary>Un estatus de investigación del catálogo (clave y descripción).</summary>
    public class CLS_EstatusInvestigacionInfo
    {
        public int Id { get; set; }
        public string Estatus { get; set; }
        public string Descripcion { get; set; }
    }
}
