// Stand-in for the host platform's common helpers (LORVAVEX.MINETRA.CoreFoundation.Common,
// Common.DataLayer, Constants, Data.ConnectionInfoFactory): book and catalogue names, global
// variables, the disconnected-schema SQL runner, CSV reading and the texts of the SAT-list loading.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.PROCNASA.DataAccess;

namespace LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer
{
    /// <summary>Variables globales del host (EBOOK_ELEMENTOS, tipo VARIABLE).</summary>
    public static class CoreFunctions
    {
        /// <summary>Valor de la variable; si no esta definida, su nombre sin el guion bajo inicial.</summary>
        public static string getGlobalVariable(string name)
        {
            DataRow row = Elementos.Fila("VARIABLE", name);
            return row != null ? Elementos.Obtener<string>(Convert.ToInt32(row["Id"]), null) : name.TrimStart('_');
        }
    }

    /// <summary>Ejecucion de scripts sobre una conexion propia (fuera de la transaccion de instalacion).</summary>
    public static class DataAccess
    {
        public static class SQL
        {
            public static class SQLDisconectedSchema
            {
                /// <summary>Ejecuta el script, lote por lote (separados por lineas GO); regresa los renglones afectados.</summary>
                public static int ExecuteNonQuery(string script, string connectionString)
                {
                    int rows = 0;
                    foreach (string batch in System.Text.RegularExpressions.Regex.Split(script ?? string.Empty, @"^\s*GO\s*$", System.Text.RegularExpressions.RegexOptions.Multiline | System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                        if (batch.Trim().Length > 0)
                            rows += Math.Max(0, SqlHelper.ExecuteNonQuery(batch, connectionString));
                    return rows;
                }
            }
        }
    }

    /// <summary>Lectura de archivos CSV.</summary>
    public static class CLS_Excel
    {
        /// <summary>Tabla con el contenido del CSV: la primera linea da los nombres de las columnas (las vacias o
        /// repetidas quedan con nombre generico); tantas columnas como la linea mas larga.</summary>
        public static DataTable GetCSVFileData(string fileName)
        {
            DataTable table = new DataTable();
            List<string[]> rows = File.ReadAllLines(fileName).Where(l => l.Trim().Length > 0).Select(Campos).ToList();
            if (rows.Count == 0)
                return table;
            for (int i = 0; i < rows.Max(r => r.Length); i++)
            {
                string name = i < rows[0].Length ? rows[0][i] : null;
                table.Columns.Add(string.IsNullOrEmpty(name) || table.Columns.Contains(name) ? null : name);
            }
            foreach (string[] row in rows.Skip(1))
                table.Rows.Add(row);
            return table;
        }

        /// <summary>Campos de una linea; las comas entre comillas no separan.</summary>
        private static string[] Campos(string line)
        {
            return System.Text.RegularExpressions.Regex.Split(line, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)")
                .Select(v => v.Trim().Trim('"').Replace("\"\"", "\"")).ToArray();
        }
    }

    /// <summary>Textos de la carga de las listas del SAT (articulos 69 y 69-B): listas y su tipo, columnas
    /// del resumen, fragmentos HTML del correo (se llenan con AppendFormat: {0} valor, {1} salto de linea) y
    /// marcas que se reemplazan en la plantilla del correo.</summary>
    public static class CLS_Common
    {
        /// <summary>Articulo de cada lista (tercer dato de los titulos de CLS_ConfigListasNegrasInfo).</summary>
        public const string Article69 = "69";
        public const string Article69B = "69-B";
        /// <summary>Origen que se guarda en cada contribuyente.</summary>
        public const string Articulo69 = "Artículo 69";
        public const string Articulo69B = "Artículo 69-B";
        /// <summary>Tablas de las listas del 69-B (y del 69 con otra estructura).</summary>
        public const string Presuntos = "Presuntos";
        public const string Desvirtuados = "Desvirtuados";
        public const string Definitivos = "Definitivos";
        public const string SentenciasFavorables = "SentenciasFavorables";
        public const string Exigibles = "Exigibles";
        /// <summary>Tipo que se guarda en cada contribuyente (la consulta de la lista traduce 'SentenciasFavorables' a 'Sentencia').</summary>
        public const string Pre3rafo69B = "Presunto";
        public const string Definitivo = "Definitivo";
        public const string SentenciaFavorable = "SentenciasFavorables";
        public const string Sentencia = "Sentencia";
        /// <summary>Columnas del resumen de la carga y de la tabla de pruebas.</summary>
        public const string strServidor = "Lista";
        public const string strArticulo69 = "Articulo";
        public const string strRegistrosArchivo = "RegistrosArchivo";
        public const string strActualizados = "Actualizados";
        public const string strNoActualizados = "NoActualizados";
        public const string stEI_Gap = "ColumnasBD";
        public const string stES_Gap = "ColumnasArchivo";
        public const string stCF_Gap = "DiferenciaColumnas";
        public const string stDF_Existing = "ColumnasNuevas";
        public const string strPrueba = "Prueba";
        public const string strRFC = "RFC";
        public const string strExiste = "Existe";
        /// <summary>Extension que se quita al nombre de la lista en el correo.</summary>
        public const string NameArchivo = ".csv";
        /// <summary>Mensaje de error de la carga: strArchivo + archivo + MessageException + renglon + error.</summary>
        public const string strArchivo = "Error al cargar el archivo ";
        public const string MessageException = ", renglón ";
        /// <summary>Renglones y celdas de las tablas del correo.</summary>
        public const string strHTML1 = "<tr>{0}";
        public const string strHTML2 = "<td>{0}</td>{1}";
        public const string strHTMLOnly = "<td style=\"color:#C00000\">{0}</td>{1}";
        public const string strHTMLGap = "<td style=\"text-align:right\">{0}</td>{1}";
        public const string strEBHTML = "<td><b>{0}</b></td>{1}";
        public const string strHTML2OnlyRecord = "<td>{0}</td>{1}";
        public const string strFilaDosRecord = "<td><b>{0}</b></td>{1}";
        public const string strHTML3 = "</tr>{0}";
        /// <summary>Marcas de la plantilla del correo (BodyListasNegrasResumen) y sus valores.</summary>
        public const string RhtmlHeadColor = "[COLOR_ENCABEZADO]";
        public const string RhtmlHeadText = "[ENCABEZADO]";
        public const string RhtmlTemplateTitle = "[TITULO]";
        public const string RhtmlListaDescargas = "[LISTA_DESCARGAS]";
        public const string RhtmlListaDef = "[LISTA_DEFINITIVOS]";
        public const string RhtmlListaPrueba = "[LISTA_PRUEBA]";
        public const string hexHtmlHeadColor = "#1F4E79";
        public const string htmlResumeTitle = "Resumen de la actualización de las listas del SAT (artículos 69 y 69-B)";
        /// <summary>Asunto y titulo del correo; MsgWarning se antepone si hubo diferencias.</summary>
        public const string Email_SubjectListaNegra = "Actualización de las listas del SAT (artículos 69 y 69-B)";
        public const string Email_SubjectListaNegraResultados = "Resultados de la actualización de las listas del SAT";
        public const string MsgWarning = "ADVERTENCIA: ";
    }

    /// <summary>Nombres de catalogos.</summary>
    public static class CatalogCode
    {
        public const string PaperProveedores = "PaperProveedores";
    }

    /// <summary>Libros relacionados.</summary>
    public static class RelatedTables
    {
        public const string Balanza = "BalanzaComprobacion";
    }

    /// <summary>Columnas genericas de las entidades.</summary>
    public static class CLS_GenericEntities
    {
        public const string ColumnNameId = "Id";
    }

    /// <summary>Tabla de XML procesados.</summary>
    public static class CLS_ProcessedXML_Info
    {
        public const string TableName = "ProcessedXML";
        public const string SessionIdField = "SessionId";
        public const string FolioField = "Folio";
        public const string NotDownloadField = "NotDownload";
        public const string NotImportedField = "NotImported";
    }
}

namespace LORVAVEX.MINETRA.CoreFoundation.Common
{
    /// <summary>Libro maestro.</summary>
    public static class gMaestro
    {
        public const string gMaestroTableName = "gMaestra";
    }
}

namespace LORVAVEX.MINETRA.CoreFoundation.Constants
{
    /// <summary>Constantes de plantillas y subconjuntos.</summary>
    public static class Constants
    {
        public const string CLS_OPERATOR_LEFTBRAKET = "(";
        public const string CLS_SUBSET_PRIMARYKEY_NAME = "Id";
        public const string CLS_TEMPLATE_NAME = "Plantilla";
    }
}

namespace LORVAVEX.MINETRA.CoreFoundation.Data.ConnectionInfoFactory
{
    /// <summary>Nombres de reportes del motor.</summary>
    public static class Variables
    {
        public const string COMPROBANTES_CON_PAGO = "ComprobantesConPago";
    }
}

namespace LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer
{
    /// <summary>Nombres de campos, versiones y vistas del libro maestro.</summary>
    public static class CONSTANTS
    {
        public const string FIELD_MESSAGE = "Mensaje";
        public const string FIELD_NOMBREPROVEEDOR = "NombreProveedor";
        public const string FIELD_RFCPROVEEDOR = "RFCProveedor";
        public const string FIELD_MESAÑO = "MesAño";
        public const string ORIGEN_NOMINASRECIBIDOS = "NominasRecibidas";
        public const string ProgramSec = "DIGITALIZADOR";
        public const string VERSION12 = "1.2";
        public const string VERSION32 = "3.2";
        public const string VERSION33 = "3.3";
        public const string VIEW_RESUMENPAGO = "VW_ResumenPago";
    }
}

namespace LORVAVEX.MINETRA.CoreFoundation.eBook
{
    /// <summary>Nombres de libros del motor.</summary>
    public static class Constantes2
    {
        public const string CLS_CONSIGNMENT_NAME = "Consignacion";
    }
}

namespace LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer
{
    using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;

    /// <summary>Modulos del host.</summary>
    public enum ModuleEnum { Comprobantes = 1 }

    /// <summary>Campos del libro maestro.</summary>
    public static class CLS_MAESTRA_BAL
    {
        public const string CampoContactoNombre = "Contac_Nombr";
    }

    /// <summary>Saltos de linea del correo.</summary>
    public static class UtilFiles
    {
        public const string EMAIL_BR = "<br/>";
    }

    /// <summary>Documento de un libro: su encabezado y los renglones de detalle de un registro.</summary>
    public class CLS_Book_Document
    {
        private readonly CLS_BookInfo _book;

        public CLS_Book_Document(CLS_BookInfo book)
        {
            _book = book;
        }

        public DataTable dtDet { get; private set; }

        /// <summary>Carga los renglones de detalle del registro indicado.</summary>
        public void SetNumDocto(int numDocto)
        {
            dtDet = SqlHelper.ExecuteDatatable("SELECT * FROM [" + _book.DetailTableName + "] WHERE Id = " + numDocto, Registro.Conexion(null));
        }
    }
}
