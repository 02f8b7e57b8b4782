/*
 * Maps the ten recipient address fields of the base DomicilioDestinatario FieldNames class to
 * SAT-specific names. Each override returns a constant from the nested Fields class. Code that
 * holds a base-class reference therefore gets these names through virtual dispatch. The emisor and
 * receptor address classes follow the same pattern, and only the prefix differs.
 */
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.ComercioExterior
{
    public class CLS_DomicilioDestinatarioSATFieldNames :Guardata.Core.EntityObjects.Complementos.CLS_DomicilioDestinatario.FieldNames     
    {
        /// <summary>
        /// Every property here returns its Fields twin: Calle gives "DestinatarioCalleSAT".
        /// </summary>
        public override string Calle => Fields.Calle;

        public override string NumeroExterior => Fields.NumeroExterior;

        public override string NumeroInterior => Fields.NumeroInterior;

        public override string Colonia => Fields.Colonia;

        public override string Localidad => Fields.Localidad;

        public override string Referencia => Fields.Referencia;

        public override string Municipio => Fields.Municipio;

        public override string Estado => Fields.Estado;

        public override string Pais => Fields.Pais;

        public override string CodigoPostal => Fields.CodigoPostal;

        /// <summary>
        /// The "Destinatario" prefix keeps these names apart from the emisor and receptor address
        /// names. Those classes use the same property names, such as Calle and Pais, so without the
        /// prefix the strings would clash.
        /// </summary>
        public class Fields
        {
            /// <summary>
            /// The pattern is "Destinatario" plus the property name plus "SAT". Keep it if you add
            /// a field, so the name stays in line with the rest of the set.
            /// </summary>
            public const string Calle = "DestinatarioCalleSAT";
            public const string NumeroExterior = "DestinatarioNumeroExteriorSAT";
            public const string NumeroInterior = "DestinatarioNumeroInteriorSAT";
            public const string Colonia = "DestinatarioColoniaSAT";
            public const string Localidad = "DestinatarioLocalidadSAT";
            public const string Referencia = "DestinatarioReferenciaSAT";
            public const string Municipio = "DestinatarioMunicipioSAT";
            public const string Estado = "DestinatarioEstadoSAT";
            public const string Pais = "DestinatarioPaisSAT";
            public const string CodigoPostal = "DestinatarioCodigoPostalSAT";
        }
    }
}
