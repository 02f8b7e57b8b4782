namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess
{
    public partial class CLS_DescargaInfo
    {
        /// <summary>
        /// Columna con el Id de la solicitud del SAT, para filtrar las descargas de una solicitud.
        /// </summary>
        public const string SolicitudIdAttrib = FieldNames.IdSolicitud;
    }
}
