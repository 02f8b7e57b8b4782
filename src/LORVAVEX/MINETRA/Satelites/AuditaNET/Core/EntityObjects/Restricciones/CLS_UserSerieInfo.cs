/*
 * Holds one assignment of a serie to a user as three get/set properties with no checks, together
 * with the book name and the field-name constants used for such records.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Restricciones
{
    public class CLS_UserSerieInfo
    {
        #region Propiedades
        private int _Id;
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                _Id = value;
            }
        }

        private string _Usuario;
        public string Usuario
        {
            get
            {
                return _Usuario;
            }
            set
            {
                _Usuario = value;
            }
        }

        private string _Serie;
        public string Serie
        {
            get
            {
                return _Serie;
            }
            set
            {
                _Serie = value;
            }
        }


        #endregion Propiedades

        /// <summary>
        /// Nombre del libro de las series asignadas a cada usuario
        /// </summary>
        public const string OwnertBoundClassName = "UserSerie";

        #region Fields names
        /// <summary>
        /// Field names differ from property names here: Usuario maps to AsignadoAUsuario, and Id
        /// maps to lowercase num_doc, unlike the uppercase NUM_DOC used by the supplier and process
        /// records.
        /// </summary>
        public class FieldName
        {
            public const string Id = "num_doc";
            public const string Usuario = "AsignadoAUsuario";
            public const string Serie = "Serie";
            
        }
        #endregion Fields names
    }
}
