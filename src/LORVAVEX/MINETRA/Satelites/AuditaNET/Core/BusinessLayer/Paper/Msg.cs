using System;
using System.IO;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Paper
{
    /// <summary>
    /// Valores globales de Paper: versión de los libros y carpetas de trabajo por defecto.
    /// </summary>
    public static class Msg
    {
        /// <summary>
        /// Versión de las plantillas de los libros de Paper
        /// </summary>
        public const string gsSATELITEVERSION = "1.0.0";

        /// <summary>
        /// Carpeta base de la información del usuario; las demás se crean dentro de ella
        /// </summary>
        public static readonly string gsCARPETA_INFO_USER = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Paper");

        public const string gsCARPETA_SAP = "SAP";
        public const string gsCARPETA_B2B = "B2B";
        public const string gsCARPETA_PROCESADOS = "Procesados";
        public const string gsCARPETA_ERRORES = "Errores";
        public const string gsCARPETA_PROCESADOS_B2B = "ProcesadosB2B";
        public const string gsCARPETA_ERRORES_B2B = "ErroresB2B";
    }
}
