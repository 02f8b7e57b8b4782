/*
 * Maps the identity and operation fields of the base ComplementosPagos FieldNames class to SAT
 * names. Each of the five overrides returns a constant from the nested Fields class, so callers
 * that use the base type get these names.
 */
using System;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.Pagos
{
    public class CLS_ComplementosPagosSATFieldsName : Guardata.Core.EntityObjects.CLS_ComplementosPagosInfo.FieldNames
    {
        /// <summary>
        /// Id is overridden here, unlike in the foreign-trade classes, so a base-class reference
        /// returns "Num_Doc".
        /// </summary>
        public override string Id => Fields.Id;
        public override string Version => Fields.Version;

        public override string OperacionId => Fields.OperacionId;
        public override string OperacionBookId => Fields.OperacionBookId;

        public override string OperacionGenericId => Fields.OperacionGenericId;

        public class Fields
        {
            /// <summary>
            /// The "Num_Doc" casing differs from the "NUM_DOC" used by the other Pagos classes, so
            /// a case-sensitive comparison treats the two as different strings.
            /// </summary>
            public const string Id = "Num_Doc";
            public const string Version = "VersionSAT";
            public const string OperacionId = "OperacionIdSAT";
            public const string OperacionBookId = "OperacionBookIdSAT";
            public const string OperacionGenericId = "OperacionGenericIdSAT";
        }
    }
}
