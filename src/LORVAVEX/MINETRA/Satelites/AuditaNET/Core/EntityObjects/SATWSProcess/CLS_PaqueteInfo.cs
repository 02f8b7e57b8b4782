/*
 * Holds a single IdPaquete string with a plain get/set and no checks, plus a FieldNames constant
 * whose text equals the property name.
 */
using Procnasa.DataAccess;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess
{
    public class CLS_PaqueteInfo
    {
        #region Propiedades

        /// <summary>
        /// Null until a caller sets it.
        /// </summary>
        private string _idPaquete;
        public string IdPaquete
        {
            get
            {
                return this._idPaquete;
            }
            set
            {
                this._idPaquete = value;
            }
        }

        #endregion 

        #region Descripcion de Propiedades de la Clase

        public class FieldNames
        {
            public const string IdPaquete = "IdPaquete";
        }
        #endregion
    }

}
