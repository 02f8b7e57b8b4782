/*
 * Maps the ten receptor address fields of the base DomicilioReceptor FieldNames class to
 * SAT-specific names. Each override returns a constant from the nested Fields class. Through
 * virtual dispatch, code that holds a base-class reference gets these names. This class mirrors
 * the emisor and destinatario address classes, and only the prefix changes.
 */
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.ComercioExterior
{
    public class CLS_DomicilioReceptorSATFieldNames :Guardata.Core.EntityObjects.Complementos.CLS_DomicilioReceptor.FieldNames     
    {
        /// <summary>
        /// Calle returns "ReceptorCalleSAT"; each of the other overrides resolves the same way.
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
        /// The "Receptor" prefix keeps these names apart from the emisor and destinatario address
        /// names, which share the same property names.
        /// </summary>
        public class Fields
        {
            /// <summary>
            /// The pattern is "Receptor" plus the property name plus "SAT". For example, Pais
            /// becomes "ReceptorPaisSAT".
            /// </summary>
            public const string Calle = "ReceptorCalleSAT";
            public const string NumeroExterior = "ReceptorNumeroExteriorSAT";
            public const string NumeroInterior = "ReceptorNumeroInteriorSAT";
            public const string Colonia = "ReceptorColoniaSAT";
            public const string Localidad = "ReceptorLocalidadSAT";
            public const string Referencia = "ReceptorReferenciaSAT";
            public const string Municipio = "ReceptorMunicipioSAT";
            public const string Estado = "ReceptorEstadoSAT";
            public const string Pais = "ReceptorPaisSAT";
            public const string CodigoPostal = "ReceptorCodigoPostalSAT";
        }
    }
}
