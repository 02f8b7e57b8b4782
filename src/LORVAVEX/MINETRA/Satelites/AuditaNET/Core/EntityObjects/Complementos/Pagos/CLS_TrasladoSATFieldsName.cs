/*
 * Maps the six transferred-tax field names of the base Traslado FieldNames class to constants in
 * Fields. Callers that use the base type read the SAT names through virtual dispatch.
 */
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.Pagos
{
    public class CLS_TrasladoSATFieldsName : Guardata.Core.EntityObjects.CLS_Traslado.FieldNames
    {
        /// <summary>
        /// ID returns "NUM_DOC"; the other five overrides return their property name plus "SAT".
        /// </summary>
        public override string ID => Fields.ID;

        public override string Impuesto => Fields.Impuesto;

        public override string TipoFactor => Fields.TipoFactor;

        public override string TasaOCuota => Fields.TasaOCuota;

        public override string Importe => Fields.Importe;

        public override string OperacionId => Fields.OperacionId;

        public class Fields
        {
            public const string ID = "NUM_DOC";
            public const string Impuesto = "ImpuestoSAT";
            /// <summary>
            /// TipoFactor and TasaOCuota exist only in this class. Impuesto, Importe and
            /// OperacionId repeat the strings used in the Retencion class.
            /// </summary>
            public const string TipoFactor = "TipoFactorSAT";
            public const string TasaOCuota = "TasaOCuotaSAT";
            public const string Importe = "ImporteSAT";
            public const string OperacionId = "OperacionIdSAT";
        }
    }
}
