/*
 * Gives SAT-prefixed names for the four Destinatario identity fields by overriding the base
 * Guardata FieldNames properties with constants from Fields.
 */
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.ComercioExterior
{
    public class CLS_DestinatarioSATFieldNames: Guardata.Core.EntityObjects.Complementos.CLS_Destinatario.FieldNames
    {
        public override string NumRegIdTrib => Fields.NumRegIdTrib;

        public override string Rfc => Fields.Rfc;
          
        public override string Curp => Fields.Curp;

        public override string Nombre => Fields.Nombre;

        public class Fields
        {
            /// <summary>
            /// Each name is "Destinatario", then the property name, then "SAT". For example, Rfc
            /// becomes "DestinatarioRfcSAT".
            /// </summary>
            public const string NumRegIdTrib = "DestinatarioNumRegIdTribSAT";
            public const string Rfc = "DestinatarioRfcSAT";
            public const string Curp = "DestinatarioCurpSAT";
            public const string Nombre = "DestinatarioNombreSAT";
        }
    }
}
