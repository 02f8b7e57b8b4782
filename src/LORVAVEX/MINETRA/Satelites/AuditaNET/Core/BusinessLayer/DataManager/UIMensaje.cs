namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.DataManager
{
    /// <summary>
    /// Nombres de los elementos del mensaje que se intercambia con el servidor central de
    /// solicitudes. El nombre de cada elemento es su misma clave.
    /// </summary>
    public static class UIMensaje
    {
        public static string ConstNet(string clave)
        {
            return clave;
        }
    }
}
