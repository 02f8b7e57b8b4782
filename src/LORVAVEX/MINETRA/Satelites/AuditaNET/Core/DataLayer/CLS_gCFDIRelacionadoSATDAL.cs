/*
 * Binds the related-CFDI data layer to the book "SIS_CFDI_RELACIONADO" by overriding the two
 * members that CLS_gCFDIRelacionadoDAL reads for it, the book name and the field-name set. The
 * field-name set is one CLS_gCFDIRelacionadoFieldsName created per DAL object.
 */
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.Resources;
using LORVAVEX.PROCNASA.Entities;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.DataLayer;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer
{
    public class CLS_gCFDIRelacionadoSATDAL : CLS_gCFDIRelacionadoDAL
    {
        #region Atributos

        /// <summary>
        /// Created together with the DAL and returned by FieldName on every read, so all users of
        /// one DAL instance share this same field-name object.
        /// </summary>
        private CLS_gCFDIRelacionadoFieldsName fielName = new CLS_gCFDIRelacionadoFieldsName();

        #endregion
        #region Propiedades
        public override string BookName { get{ return "SIS_CFDI_RELACIONADO"; } }//Este nombre debe coincidir con el baseName especificado en el entity object
        public override CLS_gCFDIRelacionadoInfo.FieldNames FieldName { get { return fielName; } }

        #endregion
        #region Constructor
        public CLS_gCFDIRelacionadoSATDAL()
        {
        }


        #endregion
        #region Metodos
        #endregion
    }
}
