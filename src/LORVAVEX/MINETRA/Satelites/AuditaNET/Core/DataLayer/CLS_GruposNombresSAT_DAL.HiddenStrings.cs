/*
 * Subclasses CLS_GruposNombresDAL and overrides only BookName and FieldName with its own values;
 * all other behavior is inherited.
 */
using System.Data.OleDb;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer
{
    public class CLS_GruposNombresSAT_DAL : CLS_GruposNombresDAL
    {
        /// <summary>
        /// Created once per instance, so FieldName returns the same object each time.
        /// </summary>
        private CLS_GruposNombresSATFieldNames fieldNames = new CLS_GruposNombresSATFieldNames();
        public CLS_GruposNombresSAT_DAL()
        {
        }
        public override string BookName
        {
            get
            {
                // Unlike the comprobantes counterpart, this name does not include base.BookName
                // and is taken from p.jm alone.
                return p.jm(1386236910);
            }
        }
        public override CLS_GruposNombresInfo.FieldNames FieldName
        {
            get
            {
                return fieldNames;
            }
        }
    }
}
