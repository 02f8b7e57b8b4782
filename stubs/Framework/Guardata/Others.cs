// Stand-in for the smaller host namespaces the satellite calls: CFDLib's payroll entities (nomina 1.1
// and 1.2), LORVAVEX.MINETRA.CoreLogic.Constants, LORVAVEX.MINETRA.CFDI (the SAT portal helpers),
// ConsoftLogic, LORVAVEX.MINETRA.Data.Common and the satellite-level LORVAVEX.MINETRA.Satelites.Procnasa.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace LORVAVEX.MINETRA.CoreLogic
{
    /// <summary>Nombres de libros, subconjuntos, reportes e iconos del catalogo de clientes.</summary>
    public static class Constants
    {
        public const string CLS_MAESTRA_NAME = "gMaestra";
        public const string CLS_MAESTRA_CODIGO_PROMPT = "Codigo";
        public const string CLS_COMPROBANTESAT_NAME = "gComprobanteSAT";
        public const string CLS_CLIENTES_FACTURAS_REPORT_NAME = "ClientesFacturas";
        public const string CLS_CLIENTES_FACTURAS_SUBSET_CODE = "CLIENTES_FACTURAS";
        public const string CLS_CLIENTES_PRODUCTOS_REPORT_NAME = "ClientesProductos";
        public const string CLS_CLIENTES_PRODUCTOS_SUBSET_CODE = "CLIENTES_PRODUCTOS";
        public const string CLS_CONSOFT_ICON20X20 = "Consulta20x20.png";
        public const string CLS_PROCNASA_ICON = "Proceso.png";
        public const string CLS_TYPE_FORMAT_TO_NUMBER = "n0";
        public const string ContactMedio_Descrip_NAME = "MedioContacto_Descripcion";
    }
}

namespace LORVAVEX.MINETRA.CFDI
{
    /// <summary>Procesos satelite de descarga e importacion de CFDI.</summary>
    public static class CFDISatelite
    {
        public enum CFDISateliteName { SATProcess, SATImporter, ReceivedImporter, SATReport, CancelledReport }
    }

    /// <summary>Control de los ejecutables de los procesos satelite.</summary>
    public static class CLS_ControlProcesos
    {
        /// <summary>Nombre del ejecutable del proceso, relativo a la carpeta del host.</summary>
        public static string GetExecutableName(CFDISatelite.CFDISateliteName satelite)
        {
            return "\\" + satelite + ".exe";
        }
    }

    /// <summary>Estados de un CFDI ante el SAT.</summary>
    public static class SATCFDIState
    {
        public const string Cancelled = "Cancelado";
    }

    /// <summary>Sesion del navegador con el portal del SAT.</summary>
    public static class XMLSATHandler
    {
        [DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool InternetGetCookieEx(string url, string name, StringBuilder data, ref int size, int flags, IntPtr reserved);

        /// <summary>Cookies (incluidas las HttpOnly) que el navegador guarda para la direccion.</summary>
        public static string getCookie(string url)
        {
            int size = 16384;
            StringBuilder data = new StringBuilder(size);
            return InternetGetCookieEx(url, null, data, ref size, 0x2000, IntPtr.Zero) ? data.ToString() : null;
        }
    }
}

namespace LORVAVEX.MINETRA.Satelites
{
    /// <summary>
    /// Libros y campos de CFDI. Vive en Satelites y no en LORVAVEX.MINETRA.CFDI: dentro de
    /// LORVAVEX.MINETRA.Satelites.* el nombre simple CFDI debe hallar esta clase antes que ese espacio
    /// de nombres.
    /// </summary>
    public static class CFDI
    {
        public const string Book_IDFieldValue = "IDCFDI_ComercioExterior";
        public const string Book_IDFieldValue3_0 = "IDCFDI_ComercioExterior10";
        public const string FieldUUID = "UUID";
        public const string entityObjectFieldName = "CFDI_gMaestra";
    }
}

namespace LORVAVEX.MINETRA.Satelites.Procnasa
{
    /// <summary>Constantes comunes de los procesos del host.</summary>
    public static class Common
    {
        public static class AuditaNET
        {
            /// <summary>Tabla de XML procesados por el proceso 19 (descarga del SAT).</summary>
            public static class Process19Constants
            {
                public const string TableName = "Process19";
                public const string FolioField = "Folio";
                public const string TipoComprobanteField = "TipoComprobante";
                public const string Tipo19IssuedAndReceived = "3";

                public static class CLS_Process19Invoice_Info { public const string CancellationField = "CanceladosEmitidos"; }

                public static class CLS_Process19Received_Info { public const string CancellationField = "CanceladosRecibidos"; }
            }
        }
    }
}

// Dentro de LORVAVEX.MINETRA.Satelites.* el nombre Procnasa halla el espacio de arriba antes que
// LORVAVEX.PROCNASA; estos dos tipos dan el mismo servicio por ese camino.
namespace LORVAVEX.MINETRA.Satelites.Procnasa.GLOBAL
{
    public static class CONFIG
    {
        public static string CONN_STRING_BOOK { get { return LORVAVEX.PROCNASA.GLOBAL.CONFIG.CONN_STRING_BOOK; } }
    }
}

namespace LORVAVEX.MINETRA.Satelites.Procnasa.GLOBAL.Data.Helper
{
    public class CLS_Session : LORVAVEX.PROCNASA.GLOBAL.Data.Helper.CLS_Session { }
}

namespace LORVAVEX.MINETRA.Data.Common
{
    public static class GlobalProperty
    {
        /// <summary>Formato de fecha y hora para las sentencias SQL (ISO 8601).</summary>
        public const string FormatDateTime = "yyyy-MM-ddTHH:mm:ss";
    }
}

namespace ConsoftLogic
{
    public static class DownloadSat
    {
        public static class Constant { public const string SATDOWNLOADTABLECONTENT = "SATDownloadTableContent"; }
    }

    public static class SAT_COMPROBANTE_CAMPOS
    {
        /// <summary>Columnas de la tabla de comprobantes del SAT.</summary>
        public static class TblCampos
        {
            public const string RFCEmisor = "RFCEmisor";
            public const string RazonEmisor = "RazonEmisor";
            public const string RFCReceptor = "RFCReceptor";
            public const string RazonReceptor = "RazonReceptor";
            public const string FechaFacturacion = "FechaFacturacion";
            public const string FechaTimbrado = "FechaTimbrado";
            public const string Total = "Total";
            public const string Origen = "Origen";
            public const string TipoDocumento = "TipoDocumento";
            public const string StatusSat = "StatusSat";
        }
    }
}
