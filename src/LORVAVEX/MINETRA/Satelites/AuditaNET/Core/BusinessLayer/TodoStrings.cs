namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    /// <summary>
    /// Títulos de las opciones de menú de los formatos de impresión (también usados en la listonera).
    /// </summary>
    public static class TodoStrings
    {
        public const string rptPlanMaestro = "Plan maestro";
        public const string rptUltimoImportado = "Último importado";
        public const string rptMonitorSAT = "Monitor SAT";
    }
}
