namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Resources
{
    /// <summary>
    /// Mensajes y sentencias de BalanceStore. DeleteBalanceDetail recibe: tabla de detalle, tabla
    /// de encabezado, columna del mes, columna del año, mes (ya escapado) y año;
    /// DeleteBalanceHeader lo mismo sin la tabla de detalle.
    /// </summary>
    public static class Ze
    {
        public const string a = "Error al guardar la balanza de comprobación: {0}";
        public const string DeleteBalanceDetail = "DELETE FROM {0} WHERE Id IN (SELECT Id FROM {1} WHERE {2} = '{4}' AND {3} = {5})";
        public const string DeleteBalanceHeader = "DELETE FROM {0} WHERE {1} = '{3}' AND {2} = {4}";
        public const string DeleteBalanceError = "Error al borrar la balanza de comprobación: {0}";
    }
}
