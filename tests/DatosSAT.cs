using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.PROCNASA.GLOBAL;

namespace AuditaNETCore.Tests
{
    /// <summary>
    /// Comprobantes de prueba en los libros del SAT: el maestro (por el guardado del add-on), el
    /// comprobante con sus conceptos y el complemento de pagos (por el alta de libros del host, como
    /// los deja la importación, cuyo SQL viene de la tabla de textos ocultos), y un reporte corrido
    /// como lo corre el host: su sentencia con las respuestas de sus preguntas como parámetros.
    /// </summary>
    internal static class DatosSAT
    {
        /// <summary>Guarda el CFDI en el maestro SAT (libro AUDITA), con el tipo como lo guarda la importación; regresa su Num_doc.</summary>
        public static int Maestra(string uuid, string origen, string emisor, string receptor, DateTime fecha, double total, string tipo = "Ingreso")
        {
            return new CLS_gMaestraSAT_BAL().Save(new CLS_gMaestraInfo
            {
                uuid = uuid, Origen = origen, TipoComprobante = tipo, RFCEmisor = emisor, RazonSocialEmisor = "Emisor " + emisor, RFCReceptor = receptor, RazonSocialReceptor = "Receptor " + receptor,
                FechaFacturacion = fecha, FechaTimbrado = fecha, Año = fecha.Year, Mes = fecha.Month.ToString(), Subtotal = total, Total = total, Moneda = tipo == "Pago" ? "XXX" : "MXN", XML = ""
            }, null, null);
        }

        /// <summary>El comprobante (libro SISCFDI) con sus conceptos { clave SAT, NoIdentificacion, cantidad, importe }.</summary>
        public static int Comprobante(string uuid, int idMaestra, string formaPago, DateTime fecha, params object[][] conceptos)
        {
            return Functions.InsertinBook("SISCFDI", new List<CLS_FieldValues>
            {
                new CLS_FieldValues("UUIDSAT", uuid), new CLS_FieldValues("IdgMaestraSAT", idMaestra), new CLS_FieldValues("FormaDePagoSAT", formaPago),
                new CLS_FieldValues("FechaTimbradoSAT", fecha), new CLS_FieldValues("EmisorRFCSAT", "PRO010101AA1")
            }, conceptos.Select(c => new List<CLS_FieldValues>
            {
                new CLS_FieldValues("ClaveProdServ", c[0]), new CLS_FieldValues("NoIdentificacion", c[1]), new CLS_FieldValues("Descripcion", "Producto " + c[1]),
                new CLS_FieldValues("Cantidad", Convert.ToDecimal(c[2])), new CLS_FieldValues("Importe", Convert.ToDecimal(c[3]))
            }).ToList(), CONFIG.SystemConnectionString);
        }

        /// <summary>
        /// Un pago del complemento del CFDI de pago idMaestra (libro iDoc_ComplementoPagos20Ver_SAT) y sus
        /// documentos relacionados { UUID de la factura, saldo anterior, importe pagado } (libro
        /// eDoc_ComplementoPagos20Generar_SAT_Repet), con el texto de los atributos del XML.
        /// </summary>
        public static int Pago(int idMaestra, string fechaPago, string moneda, string monto, params string[][] documentos)
        {
            var libros = new CLS_ComplementosPagosSATBAL();
            int pago = Functions.InsertinBook(libros.BookName2, new List<CLS_FieldValues>
            {
                new CLS_FieldValues(libros.FieldName2.OperacionId, idMaestra.ToString()), new CLS_FieldValues(libros.FieldName2.FechaPago, fechaPago),
                new CLS_FieldValues(libros.FieldName2.FormaDePagoP, "03"), new CLS_FieldValues(libros.FieldName2.MonedaP, moneda), new CLS_FieldValues(libros.FieldName2.Monto, monto)
            }, null, CONFIG.SystemConnectionString);
            foreach (string[] d in documentos)
                Functions.InsertinBook(libros.BookName3, new List<CLS_FieldValues>
                {
                    new CLS_FieldValues(libros.FieldName3.OperacionId, pago.ToString()), new CLS_FieldValues(libros.FieldName3.IdDocumento, d[0]), new CLS_FieldValues(libros.FieldName3.MonedaDR, moneda),
                    new CLS_FieldValues(libros.FieldName3.MetodoDePagoDR, "PPD"), new CLS_FieldValues(libros.FieldName3.NumParcialidad, "1"), new CLS_FieldValues(libros.FieldName3.ImpSaldoAnt, d[1]),
                    new CLS_FieldValues(libros.FieldName3.ImpPagado, d[2]), new CLS_FieldValues(libros.FieldName3.ImpSaldoInsoluto, "0.00")
                }, null, CONFIG.SystemConnectionString);
            return pago;
        }

        /// <summary>Corre el reporte registrado con ese nombre con las respuestas dadas (nombre de la pregunta, valor).</summary>
        public static DataTable Reporte(string nombre, params object[] respuestas)
        {
            var parametros = new Hashtable();
            for (int i = 0; i + 1 < respuestas.Length; i += 2)
                parametros.Add(respuestas[i], respuestas[i + 1]);
            return SqlHelper.ExecuteDatatable(new CLS_ReportBAL().GetReport(nombre).SQLStatement, parametros, CONFIG.SystemConnectionString, 30);
        }
    }
}
