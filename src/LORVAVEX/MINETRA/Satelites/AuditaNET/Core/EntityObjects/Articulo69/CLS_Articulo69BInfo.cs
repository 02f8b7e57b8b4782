using System;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Articulo69
{
    /// <summary>
    /// Un RFC del libro del artículo 69-B: la información y las fechas de cada etapa (presunto,
    /// desvirtuado, definitivo) en el SAT y en el DOF.
    /// </summary>
    public class CLS_Articulo69BInfo
    {
        public int Id { get; set; }
        public string RFC { get; set; }
        public string RazonSocial { get; set; }
        public bool IsArticulo69 { get; set; }
        public string Tipo { get; set; }
        public string InfoSATPresunto { get; set; }
        public string InfoDOFPresunto { get; set; }
        public string InfoDesvirtuaron { get; set; }
        public string InfoDefinitivo { get; set; }
        public DateTime FechaSATPresunto { get; set; }
        public DateTime FechaDOFPresunto { get; set; }
        public DateTime FechaSATDesvirtuaron { get; set; }
        public DateTime FechaDOFDesvirtuaron { get; set; }
        public DateTime FechaSATDefinitivo { get; set; }
        public DateTime FechaDOFDefinitivo { get; set; }
        public DateTime FechaListaSAT { get; set; }
        public DateTime FechaActualizacionLista { get; set; }
        public DateTime FechaValidacionRFC { get; set; }
        public string EstatusInvestigacion { get; set; }
        public string Origen { get; set; }
    }
}
