/*
 * Describes one good as declared to customs, with quantities and values as decimals and a list of
 * specific descriptions that starts empty.
 */
using System.Collections.Generic;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.ComercioExterior
{
    /// <summary>Una mercancía del complemento, con sus descripciones específicas.</summary>
    public class CLS_MercanciaSATInfo
    {
        public string NoIdentificacion { get; set; }
        public string FraccionArancelaria { get; set; }
        /// <summary>
        /// Decimals default to 0, so an absent amount cannot be told apart from a real zero.
        /// </summary>
        public decimal CantidadAduana { get; set; }
        public string UnidadAduana { get; set; }
        public decimal ValorUnitarioAduana { get; set; }
        public decimal ValorDolares { get; set; }
        public List<CLS_DescipcionEspecificaSATInfo> DescripcionesEspecificas { get; set; } = new List<CLS_DescipcionEspecificaSATInfo>();
    }
}
