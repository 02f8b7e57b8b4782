namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    /// <summary>
    /// Sentencias SQL fijas que el instalador ejecuta sobre las bases del host.
    /// </summary>
    internal static class RawSQL
    {
        /// <summary>
        /// Borra, en la base de Estuder, el registro de la importación de CFDI de contabilidad
        /// electrónica del host (elemento IMPORTACION del registro EBOOK_ELEMENTOS). Si esa base no
        /// tiene el registro, no hace nada.
        /// </summary>
        public const string DeleteContabilidadElectronicaCFDIImport =
            "IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'EBOOK_ELEMENTOS') " +
            "DELETE FROM EBOOK_ELEMENTOS WHERE Tipo = N'IMPORTACION' AND Nombre = N'ContabilidadElectronicaCFDI'";
    }
}
