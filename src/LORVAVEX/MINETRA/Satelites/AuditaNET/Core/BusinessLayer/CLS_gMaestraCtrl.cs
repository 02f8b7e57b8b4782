namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    /// <summary>
    /// Columnas de control de la plantilla de la maestra (nombre de columna igual al de la constante).
    /// </summary>
    public static class CLS_gMaestraCtrl
    {
        public const string TIPO_REGISTRO = "TIPO_REGISTRO", CALIFICACION = "CALIFICACION", CONTENIDO = "CONTENIDO", DOCUMENTO_SISTEMA = "DOCUMENTO_SISTEMA";
        public const string ESTADO_CARGA = "ESTADO_CARGA", HASH_ARCHIVO = "HASH_ARCHIVO", TAMANO_ARCHIVO = "TAMANO_ARCHIVO", TIPO_ARCHIVO = "TIPO_ARCHIVO";
        public const string NOMBRE_DOCUMENTO = "NOMBRE_DOCUMENTO", NOMBRE_GENERICO = "NOMBRE_GENERICO", TIPO_DOCUMENTO = "TIPO_DOCUMENTO", TIPO_DOCUMENTO_AUX = "TIPO_DOCUMENTO_AUX";
        public const string INCLUIR_EN_PAIS = "INCLUIR_EN_PAIS", INCLUIR_EN_PDV = "INCLUIR_EN_PDV";
        public const string CAMPO_ANEXO_1 = "CAMPO_ANEXO_1", CAMPO_ANEXO_3 = "CAMPO_ANEXO_3", CAMPO_ANEXO_5 = "CAMPO_ANEXO_5", CAMPO_ANEXO_6 = "CAMPO_ANEXO_6", CAMPO_ANEXO_7 = "CAMPO_ANEXO_7";
    }
}
