// Recursos globales de la solución que lee CLS_GeneralFunctions_BAL (nombre base del servicio de Windows).
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties
{
    /// <summary>
    /// Valores globales de la solución.
    /// </summary>
    internal static class Global
    {
        /// <summary>
        /// Recursos globales: el servicio se llama "SolutionNamespace.ProjectCode".
        /// </summary>
        internal static class GlobalResources
        {
            internal const string SolutionNamespace = "AuditaNET";
        }
    }
}
