using System;
using LORVAVEX.PROCNASA.DataAccess;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer
{
    /// <summary>
    /// Revisiones de la base de datos de Espirit (sistema de nómina) a la que se exportan los
    /// trabajadores.
    /// </summary>
    public class CLS_ExportarEspirit_DAL
    {
        /// <summary>Indica si se puede abrir una conexión con la cadena dada.</summary>
        public bool VerificaConexionEspirit(string StringConexionEspirit)
        {
            return SqlHelper.VerifyDatabaseConnection(StringConexionEspirit);
        }

        /// <summary>Indica si la base de Espirit no tiene tablas de usuario.</summary>
        public bool CompruebaBaseVaciaEspirit(string StringConexionEspirit)
        {
            try
            {
                return Convert.ToInt32(SqlHelper.ExecuteScalar("SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_TYPE = 'BASE TABLE'", StringConexionEspirit)) == 0;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error al revisar la base de datos de Espirit: {0}", ex.Message));
            }
        }
    }
}
