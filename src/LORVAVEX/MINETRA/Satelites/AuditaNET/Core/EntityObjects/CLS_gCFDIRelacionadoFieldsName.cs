using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects
{
    /// <summary>
    /// Entidad del CFDIRelacionado
    /// </summary>
    public class CLS_gCFDIRelacionadoFieldsName : CLS_gCFDIRelacionadoInfo.FieldNames
    {
        /// <summary>
        /// Constante del nombre de campo para el id. (PK)
        /// </summary>
        public override string Id
        {
            // Callers holding a CLS_gCFDIRelacionadoInfo.FieldNames reference get this override.
            // The key column Num_Doc takes no SAT suffix.
            get
            {
                return "Num_Doc";
            }
        }
        /// <summary>
        /// Constostante del nombre del campo para el UUID SAT
        /// </summary>
        public override string UUID
        {
            get
            {
                return "UUIDSAT";
            }
        }
        /// <summary>
        /// Constante del nombre del campo para el OperacionId SAT
        /// </summary>
        public override string OperacionId
        {
            get
            {
                return "OperacionIdSAT";
            }
        }

        /// <summary>
        /// Nombre de campos en la base de datos
        /// </summary>
        public class Fields
        {
            /// <summary>
            /// These are the same strings as the overrides above, kept as constants for places that
            /// need a compile-time value, such as switch labels. Nothing ties the two lists
            /// together, so keep them equal by hand.
            /// </summary>
            public const string Id = "Num_Doc";
            public const string UUID = "UUIDSAT";
            public const string OperacionId = "OperacionIdSAT";
        }
    }
}
