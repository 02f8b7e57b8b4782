/*
 * Maps the ten issuer address fields of the base DomicilioEmisor FieldNames class to SAT-specific
 * names. Each override returns a constant from the nested Fields class. Code that holds a
 * base-class reference gets these names through virtual dispatch. The structure matches the
 * recipient and receptor address classes, and only the "Emisor" prefix differs.
 */
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.ComercioExterior
{
    public class CLS_DomicilioEmisorSATFieldNames :Guardata.Core.EntityObjects.Complementos.CLS_DomicilioEmisor.FieldNames     
    {
        /// <summary>
        /// Calle returns "EmisorCalleSAT"; each of the other overrides resolves the same way.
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
        /// The "Emisor" prefix keeps these names apart from the address names in the Destinatario
        /// and Receptor classes, which share the same property names.
        /// </summary>
        public class Fields
        {
            /// <summary>
            /// The pattern is "Emisor" plus the property name plus "SAT". For example, CodigoPostal
            /// becomes "EmisorCodigoPostalSAT".
            /// </summary>
            public const string Calle = "EmisorCalleSAT";
            public const string NumeroExterior = "EmisorNumeroExteriorSAT";
            public const string NumeroInterior = "EmisorNumeroInteriorSAT";
            public const string Colonia = "EmisorColoniaSAT";
            public const string Localidad = "EmisorLocalidadSAT";
            public const string Referencia = "EmisorReferenciaSAT";
            public const string Municipio = "EmisorMunicipioSAT";
            public const string Estado = "EmisorEstadoSAT";
            public const string Pais = "EmisorPaisSAT";
            public const string CodigoPostal = "EmisorCodigoPostalSAT";
        }
    }
}
