/*
 * A thin pass-through that hands a connection string to a new CLS_ExportarEspirit_DAL on each call
 * and returns its boolean result unchanged.
 */
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    public class CLS_ExportarEspirit_BAL 
    {
        /// <summary>
        /// No connection handling happens here; the DAL alone decides the result.
        /// </summary>
        public bool VerificaConexionEspirit(string StringConexionEspirit)
        {
            CLS_ExportarEspirit_DAL objDAL = new CLS_ExportarEspirit_DAL();

            string sStringConexionEspirit = StringConexionEspirit;
            return objDAL.VerificaConexionEspirit(sStringConexionEspirit);
        }

        public bool CompruebaBaseVaciaEspirit(string StringConexionEspirit)
        {
            CLS_ExportarEspirit_DAL objDAL = new CLS_ExportarEspirit_DAL();

            string sStringConexionEspirit = StringConexionEspirit;
            return objDAL.CompruebaBaseVaciaEspirit(sStringConexionEspirit);
        }
    }
}
