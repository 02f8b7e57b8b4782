/*
 * Subclasses CLS_GruposComprobantesDAL and overrides only BookName and FieldName with its own
 * values; all other behavior is inherited from the base class.
 */
using System.Data.OleDb;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer
{
    public class CLS_GruposComprobantesSAT_DAL : CLS_GruposComprobantesDAL
    {
        /// <summary>
        /// Created once per instance, so FieldName hands back the same object on every call.
        /// </summary>
        private CLS_GruposComprobantesSATFieldNames fieldNames = new CLS_GruposComprobantesSATFieldNames();
        public CLS_GruposComprobantesSAT_DAL()
        {
        }
        public override string BookName
        {
            get
            {
                // Builds this name from the parent's: base.BookName is substituted into the format
                // string returned by p.jm.
                return string.Format(p.jm(1386236896), base.BookName);
            }
        }
        public override CLS_GruposComprobantesInfo.FieldNames FieldName
        {
            get
            {
                return fieldNames;
            }
        }
    }
}
