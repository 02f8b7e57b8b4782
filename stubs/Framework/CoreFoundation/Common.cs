// Stand-in for the host platform's common helpers (LORVAVEX.MINETRA.CoreFoundation.Common,
// Common.DataLayer, Constants, Data.ConnectionInfoFactory): book and catalogue names, global
// variables, the disconnected-schema SQL runner and CSV reading.
using System;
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
        /// <summary>Tabla con el contenido del CSV: la primera linea da los nombres de las columnas.</summary>
        public static DataTable GetCSVFileData(string fileName)
        {
            DataTable table = new DataTable();
            string[] lines = File.ReadAllLines(fileName);
            if (lines.Length == 0)
                return table;
            foreach (string column in lines[0].Split(','))
                table.Columns.Add(column.Trim().Trim('"'));
            foreach (string line in lines.Skip(1).Where(l => l.Trim().Length > 0))
                table.Rows.Add(line.Split(',').Take(table.Columns.Count).Select(v => (object)v.Trim().Trim('"')).ToArray());
            return table;
        }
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
