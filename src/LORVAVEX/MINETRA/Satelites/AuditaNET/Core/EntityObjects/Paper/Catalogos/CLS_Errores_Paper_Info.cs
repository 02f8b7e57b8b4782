/*
 * Catalog entry for paper errors: an int Id plus the strings Clave, Descripcion and Motivo, each
 * behind a get/set property that stores the value unchanged. The nested FieldNames constants give
 * the name text for each property, with Id mapped to NUM_DOC as in the other paper classes.
 */
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using System.Data.OleDb;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper.Catalogos
{
    public class CLS_Errores_Paper_Info
    {
        #region Miembros

        private int _Id;
        private string _Clave;
        private string _Descripcion;
        private string _Motivo;

        #endregion
        #region Clases Embebidas

        public class FieldNames
        {
            public const string Id = "NUM_DOC";
            public const string Clave = "Clave";
            public const string Descripcion = "Descripcion";
            public const string Motivo = "Motivo";

		}

        #endregion
        #region Propiedades

        /// <summary>
        /// Id defaults to 0 and the three strings default to null until they are set.
        /// </summary>
        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
        public string Clave
        {
            get { return _Clave; }
            set { _Clave = value; }
        }
        public string Descripcion
        {
            get { return _Descripcion; }
            set { _Descripcion = value; }
        }
        public string Motivo
        {
            get { return _Motivo; }
            set { _Motivo = value; }
        }
        #endregion

    }
}
