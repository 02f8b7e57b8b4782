/*
 * Overrides the inherited group-name properties so each returns a constant from the nested
 * DataBaseFieldName class. Every name ends in SAT except Id, which stays NUM_DOC, and the getters
 * only return constants.
 */
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects
{
    public class CLS_GruposNombresSATFieldNames : CLS_GruposNombresInfo.FieldNames
    {
        public class DataBaseFieldName
        {
            public const string Id = "NUM_DOC";
            public const string Nombre = "NombreSAT";
            public const string Descripcion = "DescripcionSAT";
            /// <summary>
            /// The year here is AnioGrupo, written without the ñ that the Año name uses in the
            /// comprobantes class.
            /// </summary>
            public const string MesGrupo = "MesGrupoSAT";
            public const string AnioGrupo = "AnioGrupoSAT";
        }

        public override string Descripcion
        {
            get
            {
                return DataBaseFieldName.Descripcion;
            }
        }

        public override string Id
        {
            get
            {
                return DataBaseFieldName.Id;
            }
        }

        public override string Nombre
        {
            get
            {
                return DataBaseFieldName.Nombre;
            }
        }

        public override string MesGrupo
        {
            get
            {
                return DataBaseFieldName.MesGrupo;
            }
        }

        public override string AnioGrupo
        {
            get
            {
                return DataBaseFieldName.AnioGrupo;
            }
        }
    }
}
