/*
 * Maps the four retention field names of the base Retencion FieldNames class to constants in
 * Fields. ID maps to "NUM_DOC" and the rest are SAT-suffixed.
 */
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.Pagos
{
    public class CLS_RetencionSATFieldsName : Guardata.Core.EntityObjects.CLS_Retencion.FieldNames
    {
        public override string ID => Fields.ID;

        public override string Impuesto => Fields.Impuesto;

        public override string Importe => Fields.Importe;

        public override string OperacionId => Fields.OperacionId;

        public class Fields
        {
            public const string ID = "NUM_DOC";
            /// <summary>
            /// "ImpuestoSAT" and "ImporteSAT" have the same values as the constants in the Traslado
            /// field-name class. The string alone does not show which of the two classes it came
            /// from.
            /// </summary>
            public const string Impuesto = "ImpuestoSAT";
            public const string Importe = "ImporteSAT";
            public const string OperacionId = "OperacionIdSAT";
        }
    }
}
