using System;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Articulo69
{
    /// <summary>
    /// Un RFC del libro del artículo 69: su situación en la lista del SAT y las fechas de
    /// publicación y de validación.
    /// </summary>
    public class CLS_Articulo69Info
    {
        public int Id { get; set; }
        public string RFC { get; set; }
        public string RazonSocial { get; set; }
        public bool IsArticulo69 { get; set; }
        public string Tipo { get; set; }
        public string EstatusInvestigacion { get; set; }
        public string Message { get; set; }
        public string Persona { get; set; }
        public DateTime FechaInicial { get; set; }
        public DateTime FechaPublicacion { get; set; }
        public DateTime FechaListaSAT { get; set; }
        public DateTime FechaActualizacionLista { get; set; }
        public DateTime FechaValidacionRFC { get; set; }
        public string Origen { get; set; }
    }
}
