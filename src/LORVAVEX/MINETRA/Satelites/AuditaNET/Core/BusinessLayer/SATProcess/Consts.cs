namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATProcess
{
    /// <summary>
    /// Consultas del avance de un proceso de descarga del SAT (CLS_SATProgress). {0} es la tabla de
    /// procesos (la de los CFDI encontrados es {0}CFDI, ver script_SATProcessTABLES); el Id del
    /// proceso va en el parámetro @ProcessId.
    /// </summary>
    internal static class Consts
    {
        #region Sentencias previas a SQLGetProcessInfo
        // Los procesos de descarga del SAT no llevan pagos que preparar antes de leer el avance:
        // estas sentencias van vacías y la consulta del avance es solo SQLGetProcessInfo.
        public const string SQLCanManualPayment = "";
        public const string SQLRedoPaymentCFSI = "";
        public const string SQLRedoPaymentCFSO = "";
        public const string SQLIsCFDI_33 = "";
        public const string SQLCanPaymentCFSI = "";
        public const string SQLCanPaymentCFSO = "";
        public const string SQLIsCFSO_None = "";
        #endregion

        /// <summary>
        /// Renglón de avance del proceso: CFDI encontrados (CountSearch, MaxValid), emitidos
        /// (CountInXML, tipo 0) y recibidos (CountOutXML, tipo 1), descargados (CountValid),
        /// importados (CountProcessed) y las banderas de fin de búsqueda, descarga e importación.
        /// </summary>
        public const string SQLGetProcessInfo =
            "SELECT COUNT(C.UUID) AS MaxValid, COUNT(C.UUID) AS CountSearch, " +
            "SUM(CASE WHEN C.CFDIType = 0 THEN 1 ELSE 0 END) AS CountInXML, SUM(CASE WHEN C.CFDIType = 1 THEN 1 ELSE 0 END) AS CountOutXML, " +
            "SUM(CASE WHEN C.Downloaded > 0 THEN 1 ELSE 0 END) AS CountValid, SUM(CASE WHEN C.Imported > 0 THEN 1 ELSE 0 END) AS CountProcessed, " +
            "P.SearchFinished AS DoneSearch, P.DownloadFinished AS DoneValidation, P.ImportFinished AS DoneProcess " +
            "FROM [{0}] P LEFT JOIN [{0}CFDI] C ON C.SessionId = P.Id WHERE P.Id = @ProcessId " +
            "GROUP BY P.SearchFinished, P.DownloadFinished, P.ImportFinished";

        /// <summary>
        /// Cuántos tipos de CFDI (emitidos, recibidos) busca el proceso.
        /// </summary>
        public const string SQLGetCountCFDITypes =
            "SELECT CASE WHEN SaveInvoice = 1 THEN 1 ELSE 0 END + CASE WHEN SaveReceived = 1 THEN 1 ELSE 0 END FROM [{0}] WHERE Id = @ProcessId";
    }
}
