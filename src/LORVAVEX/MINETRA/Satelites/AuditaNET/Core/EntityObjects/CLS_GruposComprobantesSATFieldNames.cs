/*
 * Supplies column names ending in SAT by overriding each inherited FieldNames property with a
 * constant from the nested DataBaseFieldName class. Code holding this object through a base-typed
 * reference still gets these strings, because overrides are chosen at run time. The getters only
 * return constants, so every instance reports the same names.
 */
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects
{
    public class CLS_GruposComprobantesSATFieldNames : CLS_GruposComprobantesInfo.FieldNames
    {
        public class DataBaseFieldName
        {
            /// <summary>
            /// Id is the one name without the SAT ending; it stays NUM_DOC as in the other classes
            /// here.
            /// </summary>
            public const string Id = "NUM_DOC";
            public const string UUID = "UUIDSAT";
            public const string gMaestraId = "gMaestraIdSAT";
            public const string GruposNombreId = "GruposNombreIdSAT";
            public const string Año = "AñoSAT";
            public const string Mes = "MesSAT";
            public const string RFC = "RFCSAT";
            public const string Monto = "MontoSAT";
        }

        /// <summary>
        /// The ñ appears both in the property name Año and in its text AñoSAT, so any code or
        /// storage using this name has to carry that character.
        /// </summary>
        public override string Año
        {
            get
            {
                return DataBaseFieldName.Año;
            }
        }

        public override string gMaestraId
        {
            get
            {
                return DataBaseFieldName.gMaestraId;
            }
        }

        public override string GruposNombreId
        {
            get
            {
                return DataBaseFieldName.GruposNombreId;
            }
        }

        public override string Id
        {
            get
            {
                return DataBaseFieldName.Id;
            }
        }

        public override string Mes
        {
            get
            {
                return DataBaseFieldName.Mes;
            }
        }

        public override string UUID
        {
            get
            {
                return DataBaseFieldName.UUID;
            }
        }

        public override string RFC
        {
            get
            {
                return DataBaseFieldName.RFC;
            }
        }

        public override string Monto
        {
            get
            {
                return DataBaseFieldName.Monto;
            }
        }
    }
}
