/*
 * Overrides only the Curp field name of the base Emisor FieldNames class, returning
 * "EmisorCurpSAT". Every other base member keeps its inherited value.
 */
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.ComercioExterior
{
    public class CLS_EmisorSATFieldNames : Guardata.Core.EntityObjects.Complementos.CLS_Emisor.FieldNames
    {
        public override string Curp => Fields.Curp;

        public class Fields
        {
            public const string Curp = "EmisorCurpSAT";
        }
    }
}
