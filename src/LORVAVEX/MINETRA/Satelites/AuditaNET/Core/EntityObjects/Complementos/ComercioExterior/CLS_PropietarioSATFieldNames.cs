/*
 * Overrides the two Propietario field names of the base Guardata FieldNames class. Each returns a
 * SAT-named constant from Fields.
 */
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.ComercioExterior
{
    public class CLS_PropietarioSATFieldNames : Guardata.Core.EntityObjects.Complementos.CLS_Propietario.FieldNames
    {
        public override string PropietarioNumRegIdTrib => Fields.PropietarioNumRegIdTrib;

        public override string ResidenciaFiscal => Fields.ResidenciaFiscal;

        public class Fields
        {
            public const string PropietarioNumRegIdTrib = "PropietarioNumRegIdTribSAT";
            /// <summary>
            /// The ResidenciaFiscal property has no prefix, but its value
            /// "PropietarioResidenciaFiscalSAT" carries the "Propietario" prefix.
            /// </summary>
            public const string ResidenciaFiscal = "PropietarioResidenciaFiscalSAT";
        }
    }

}
