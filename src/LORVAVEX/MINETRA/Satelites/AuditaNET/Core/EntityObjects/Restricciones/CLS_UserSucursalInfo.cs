/*
 * Holds one assignment of a sucursal to a user, with the same shape as the serie assignment
 * record: plain get/set properties, a book name and field-name constants. Nothing here validates
 * or links the values.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Restricciones
{
    public class CLS_UserSucursalInfo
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

        private string _Sucursal;
        public string Sucursal
        {
            get
            {
                return _Sucursal;
            }
            set
            {
                _Sucursal = value;
            }
        }


        #endregion Propiedades

        /// <summary>
        /// Nombre del libro de las sucursales asignadas a cada usuario
        /// </summary>
        public const string OwnertBoundClassName = "UserSucursal";

        #region Fields names
        /// <summary>
        /// Usuario maps to AsignadoAUsuario, the same field name the serie assignment uses, and Id
        /// maps to lowercase num_doc rather than to its property name.
        /// </summary>
        public class FieldName
        {
            public const string Id = "num_doc";
            public const string Usuario = "AsignadoAUsuario";
            public const string Sucursal = "Sucursal";

        }
        #endregion Fields names
    }
}
