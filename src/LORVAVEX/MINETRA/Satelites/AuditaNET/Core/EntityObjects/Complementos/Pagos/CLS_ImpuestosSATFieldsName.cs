/*
 * Maps the four tax-summary field names of the base Impuestos FieldNames class, including ID, to
 * constants in Fields. Callers using the base type get the SAT names.
 */
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.Pagos
{
    public class CLS_ImpuestosSATFieldsName : Guardata.Core.EntityObjects.CLS_Impuestos.FieldNames
    {
        /// <summary>
        /// ID returns "NUM_DOC" while the other overrides return SAT-suffixed names.
        /// </summary>
        public override string ID => Fields.ID;

        public override string TotalImpuestosRetenidos => Fields.TotalImpuestosRetenidos;

        public override string TotalImpuestosTrasladados => Fields.TotalImpuestosTrasladados;

        public override string OperacionId => Fields.OperacionId;

        public class Fields
        {
            public const string ID = "NUM_DOC";
            /// <summary>
            /// The two totals follow the pattern of property name plus "SAT".
            /// </summary>
            public const string TotalImpuestosRetenidos = "TotalImpuestosRetenidosSAT";
            public const string TotalImpuestosTrasladados = "TotalImpuestosTrasladadosSAT";
            public const string OperacionId = "OperacionIdSAT";
        }
    }
}
