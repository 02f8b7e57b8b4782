using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    /// <summary>
    /// e.firma (FIEL) con la que se firman las peticiones a la descarga masiva del SAT. El
    /// certificado, la llave y su contraseña son los del registro de FIEL temporal
    /// (CLS_FielTemporal_DAL): rutas de los archivos .cer y .key y la clave privada.
    /// </summary>
    public class CLS_FIEL_BAL
    {
        #region Atributos privados
        private CLS_FielTemporal_DAL dal = new CLS_FielTemporal_DAL();
        #endregion

        /// <summary>
        /// Paquete PKCS#12 de la FIEL registrada, o null si no hay FIEL registrada, si su
        /// certificado no está vigente hoy o si la llave no abre con la contraseña.
        /// </summary>
        public CLS_FIEL_Info.PfxBundle GetPfx()
        {
            CLS_FielTemporalInfo fiel = dal.GetFIEL();
            if (fiel == null)
                return null;

            CLS_FIEL_Info info = new CLS_FIEL_Info
            {
                RFC = fiel.RFC,
                Password = fiel.ClavePrivada,
                DataCer = File.ReadAllBytes(fiel.RutaCertificado),
                DataKey = File.ReadAllBytes(fiel.RutaKey)
            };

            // Solo un certificado vigente sirve para firmar ante el SAT.
            X509Certificate2 certificado = new X509Certificate2(info.DataCer);
            if (DateTime.Now < certificado.NotBefore || DateTime.Now > certificado.NotAfter)
                return null;

            return info.GetPfx();
        }
    }
}
