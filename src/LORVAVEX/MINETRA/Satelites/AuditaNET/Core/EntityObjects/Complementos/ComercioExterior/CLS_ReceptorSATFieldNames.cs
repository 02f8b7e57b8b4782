/*
 * Overrides the Curp and NumRegIdTrib field names of the base Receptor FieldNames class with
 * "Receptor"-prefixed, SAT-suffixed constants.
 */
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.ComercioExterior
{
    public class CLS_ReceptorSATFieldNames : Guardata.Core.EntityObjects.Complementos.CLS_Receptor.FieldNames
    {
        /// <summary>
        /// Curp resolves to "ReceptorCurpSAT". Base members not overridden here keep their
        /// inherited names.
        /// </summary>
        public override string Curp => Fields.Curp;
        public override string NumRegIdTrib => Fields.NumRegIdTrib;

        public class Fields
        {
            public const string Curp = "ReceptorCurpSAT";
            public const string NumRegIdTrib = "ReceptorNumRegIdTribSAT";
        }
    }
}
