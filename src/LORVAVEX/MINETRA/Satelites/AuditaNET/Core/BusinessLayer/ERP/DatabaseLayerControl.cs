namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.ERP
{
    /// <summary>
    /// Valores fijos de los reportes de pagos ERP.
    /// </summary>
    public static class DatabaseLayerControl
    {
        /// <summary>
        /// Origen de los pagos registrados en el ERP (valor por defecto de la pregunta P_Origen)
        /// </summary>
        public const string FORMAT_PAGO_ERP = "ERP";
    }
}
