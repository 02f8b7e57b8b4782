namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATProcess
{
    public partial class CLS_ResultSATProcess_Info
    {
        /// <summary>
        /// Columnas que CLS_ResultSATProcess_DAL usa por nombre: la sesión y los contadores que
        /// UpdateAmounts recalcula. AmountDownloadedField (descargados) no tiene propiedad en esta
        /// clase; solo UpdateAmounts lo escribe.
        /// </summary>
        public const string SessionIdField = FieldNames.SessionId;
        public const string AmountFindField = FieldNames.AmountFind;
        public const string AmountDownloadField = FieldNames.AmountDownload;
        public const string AmountDownloadedField = "AmountDownloaded";
        public const string AmountImportField = FieldNames.AmountImport;
        public const string CancIssuedField = FieldNames.CancIssued;
        public const string CancReceivedField = FieldNames.CancReceived;
    }
}
