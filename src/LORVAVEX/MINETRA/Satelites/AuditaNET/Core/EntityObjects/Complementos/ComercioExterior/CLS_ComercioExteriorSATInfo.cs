/*
 * Holds the foreign-trade complement of a CFDI as a tree: header values at the top, one object
 * each for emisor, propietario, receptor and destinatario, and a list of mercancías that each
 * carry their own descriptions. Every nested object and list starts allocated, so a reader can
 * fill or walk the tree without null checks unless a caller sets one to null.
 */
using System.Collections.Generic;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.ComercioExterior
{
    /// <summary>Complemento de comercio exterior de un CFDI, con sus partes y mercancías.</summary>
    public class CLS_ComercioExteriorSATInfo
    {
        public string Version { get; set; }
        public string MotivoTraslado { get; set; }
        public string TipoOperacion { get; set; }
        public string ClaveDePedimento { get; set; }
        /// <summary>
        /// Nullable so an absent value stays null instead of reading as 0; Subdivision works the
        /// same way.
        /// </summary>
        public int? CertificadoOrigen { get; set; }
        public string NumCertificadoOrigen { get; set; }
        public string NumeroExportadorConfiable { get; set; }
        public string Incoterm { get; set; }
        public int? Subdivision { get; set; }
        public string Observaciones { get; set; }
        public decimal TipoCambioUSD { get; set; }
        public decimal TotalUSD { get; set; }
        public CLS_EmisorSATInfo Emisor { get; set; } = new CLS_EmisorSATInfo();
        public CLS_PropietarioSATInfo Propietario { get; set; } = new CLS_PropietarioSATInfo();
        public CLS_ReceptorSATInfo Receptor { get; set; } = new CLS_ReceptorSATInfo();
        public CLS_DestinatarioSATInfo Destinatario { get; set; } = new CLS_DestinatarioSATInfo();
        public List<CLS_MercanciaSATInfo> Mercancias { get; set; } = new List<CLS_MercanciaSATInfo>();
    }
}
