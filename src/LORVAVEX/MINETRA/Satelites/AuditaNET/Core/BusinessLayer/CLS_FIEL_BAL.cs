using System;
using System.Data;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;
using LORVAVEX.PROCNASA.DataAccess;
using CONFIG = LORVAVEX.PROCNASA.GLOBAL.CONFIG;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    /// <summary>
    /// e.firma (FIEL) con la que se firman las peticiones a la descarga masiva del SAT. El
    /// certificado, la llave y su contraseña son los del último registro del libro de FIEL temporal
    /// (CLS_FielTemporal_DAL.BookName): rutas de los archivos .cer y .key, clave privada y RFC.
    /// </summary>
    public class CLS_FIEL_BAL
    {
        /// <summary>
        /// Paquete PKCS#12 de la FIEL registrada, o null si no hay FIEL registrada, si su
        /// certificado no está vigente hoy o si la llave no abre con la contraseña.
        /// </summary>
        public CLS_FIEL_Info.PfxBundle GetPfx()
        {
            string tabla = new CLS_MAESTRA().GetHeaderTableName(CLS_FielTemporal_DAL.BookName);
            if (string.IsNullOrEmpty(tabla))
                return null;
            DataTable filas = SqlHelper.ExecuteDatatable("SELECT TOP 1 * FROM [" + tabla + "] ORDER BY ID DESC", CONFIG.SystemConnectionString);
            if (filas == null || filas.Rows.Count == 0)
                return null;
            DataRow fiel = filas.Rows[0];

            CLS_FIEL_Info info = new CLS_FIEL_Info
            {
                RFC = fiel["RFC"].ToString(),
                Password = fiel["CLAVE_PRIVADA"].ToString(),
                DataCer = File.ReadAllBytes(fiel["RUTA_CERTIFICADO"].ToString()),
                DataKey = File.ReadAllBytes(fiel["RUTA_KEY"].ToString())
            };

            // Solo un certificado vigente sirve para firmar ante el SAT.
            X509Certificate2 certificado = new X509Certificate2(info.DataCer);
            if (DateTime.Now < certificado.NotBefore || DateTime.Now > certificado.NotAfter)
                return null;

            return info.GetPfx();
        }
    }
}
