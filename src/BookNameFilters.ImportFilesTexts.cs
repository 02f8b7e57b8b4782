using System.IO;

/// <summary>
/// Textos y formatos de la importación desde la carpeta de entrada (ImportFiles).
/// </summary>
internal sealed partial class BookNameFilters
{
    /// <summary>Libro de autorizaciones FE (solo con licencia Misatix).</summary>
    private const string str_FEAUTORIZACIONESTABLENAME = "FEAutorizaciones";
    /// <summary>Archivos que se importan de la carpeta de entrada.</summary>
    private const string strExtencionWild = "*.xml";
    /// <summary>Separador de carpetas en la ruta completa de un archivo.</summary>
    private static readonly string strSlash = Path.DirectorySeparatorChar.ToString();
    private const string strDotXML = ".xml";
    /// <summary>Error de archivo inexistente y origen de la bitácora cuando el documento no da uno.</summary>
    private const string strLabelFile = "Archivo";
    /// <summary>Origen de los recibos de nómina (clave NOMINAS del catálogo de orígenes gOrigen).</summary>
    private const string strLabelFile2 = "4";
    /// <summary>Archivo, número de archivo y total de archivos.</summary>
    private const string strMessageFileRead = "Procesando {0} ( {1} / {2} )";
    private const string strVersion33 = "3.3";
    /// <summary>Tabla y columna del complemento de nómina en el DataSet del XML, y su versión 1.2.</summary>
    private const string strNomina = "Nomina";
    private const string strLabelVersion = "Version";
    private const string strLabelVersion2 = "1.2";
    /// <summary>Estatus de un documento importado sin error.</summary>
    private const string strSuccess = "OK";
    /// <summary>Evento de la bitácora.</summary>
    private const string strProcessLog = "Importación de archivos XML";
    /// <summary>UUID y número de registro de los registros adicionales de un mismo documento.</summary>
    private const string strSqlFormat201 = "{0}_{1}";
    /// <summary>Carpeta de errores dentro de la carpeta de entrada.</summary>
    private const string strSqlFormat15 = "{0}/Errores";
    /// <summary>Nombre de archivo XML.</summary>
    private const string strSqlFormat4 = "{0}.xml";
    /// <summary>Mensaje de error y ruta a la que se movió el archivo.</summary>
    private const string strSqlFormat23 = "{0} (archivo movido a {1})";
    /// <summary>Columnas y valor de la tabla resumen de AddSummaryRow.</summary>
    private const string strUUIDColumn = "UUID";
    private const string strSuccessColumn = "Exitoso";
    private const string strSueccesIntregrationColumn = "ExitosoIntegracion";
    private const string strRecivedColumn = "Recibido";
    private const string strRecivedValue = "Recibido";
}
