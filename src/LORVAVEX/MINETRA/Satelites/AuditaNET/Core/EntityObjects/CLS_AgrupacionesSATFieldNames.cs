/*
 * Overrides eight key-name properties inherited from the grouping FieldNames type, so an instance
 * yields SAT-suffixed keys, with Id giving "Num_Doc". DataBaseFieldName repeats the same strings
 * as const fields, which can be used where a compile-time constant is required and a property
 * cannot.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects
{
    public class CLS_AgrupacionesSATFieldNames : Guardata.Core.EntityObjects.CLS_AgrupacionesInfo.FieldNames
    {
        public override string Descripcion => "DescripcionSAT";
        public override string Id => "Num_Doc";
        public override string IsDefault => "IsDefaultSAT";
        public override string Nombre => "NombreSAT";
        public override string Origen => "OrigenSAT";
        public override string ParentId => "ParentIdSAT";
        public override string PrintFormaName => "PrintFormaNameSAT";
        public override string TipoComprobante => "TipoComprobanteSAT";

        /// <summary>
        /// These constants are written out separately from the overrides above, and nothing ties
        /// the two lists together. A changed key must be edited in both places.
        /// </summary>
        public class DataBaseFieldName
        {
            public const string Id = "Num_Doc";
            public const string Nombre = "NombreSAT";
            public const string Descripcion = "DescripcionSAT";
            public const string PrintFormaName = "PrintFormaNameSAT";
            public const string ParentId = "ParentIdSAT";
            public const string Origen = "OrigenSAT";
            public const string TipoComprobante = "TipoComprobanteSAT";
            public const string IsDefault = "IsDefaultSAT";
        }
    }
}
