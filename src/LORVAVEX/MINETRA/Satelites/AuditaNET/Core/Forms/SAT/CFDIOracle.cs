namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Forms.SAT
{
    /// <summary>
    /// Columnas de la tabla de cancelaciones en Oracle: UUID, fecha (AAAAMMDD) y hora (HHMMSS) de
    /// la cancelación y su motivo.
    /// </summary>
    public static class CFDIOracle
    {
        public const string FieldUUID = "UUID";
        public const string FieldFCHCAN = "FCHCAN";
        public const string FieldHORCAN = "HORCAN";
        public const string FieldMotivoCancelacion = "MOTIVOCANCELACION";
    }
}
