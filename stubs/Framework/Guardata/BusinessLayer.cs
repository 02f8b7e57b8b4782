// Stand-in for the host platform's LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer: the Guardata
// books (their structure for installation, default catalog rows, reports and subsets over them) and the
// CFDI reader (CLS_IoXMLBAL) that the satellite's importer derives from.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.InternalBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.InternalBooks;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.PROCNASA.DataAccess;
using cfdv3_2 = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2;
using cfdv3_3 = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_3;

namespace LORVAVEX.MINETRA.Satelites.Guardata.Core
{
    /// <summary>Estructuras, reportes y subconjuntos de los libros.</summary>
    internal static class Estructuras
    {
        /// <summary>
        /// Campos de plantilla a partir de los nombres de un FieldNames (los de la entidad, si se da) o
        /// de las propiedades de la entidad si no hay FieldNames; el tipo sale de la propiedad de la
        /// entidad del mismo nombre.
        /// </summary>
        public static CLS_Template_Field_Collection Campos(object fieldNames, Type entidad, char seccion)
        {
            CLS_Template_Field_Collection fields = new CLS_Template_Field_Collection();
            IEnumerable<string> names = fieldNames != null
                ? fieldNames.GetType().GetProperties().Where(p => p.PropertyType == typeof(string) && (entidad == null || entidad.GetProperty(p.Name) != null)).Select(p => p.Name)
                : entidad.GetProperties().Select(p => p.Name);
            foreach (string name in names)
            {
                string column = fieldNames == null ? name : Libros.Columna(fieldNames, name);
                if (string.IsNullOrEmpty(column) || column.Equals("NUM_DOC", StringComparison.OrdinalIgnoreCase) || column.Equals("Id", StringComparison.OrdinalIgnoreCase) || fields.Any(f => string.Equals(f.FieldName, column, StringComparison.OrdinalIgnoreCase)))
                    continue;
                Type type = entidad == null || entidad.GetProperty(name) == null ? typeof(string) : entidad.GetProperty(name).PropertyType;
                type = Nullable.GetUnderlyingType(type) ?? type;
                fields.Add(new CLS_Template_Fields
                {
                    FieldName = column,
                    Description = name,
                    FieldType = type == typeof(int) || type == typeof(long) ? "INT" : type == typeof(decimal) || type == typeof(double) ? "DECIMAL"
                        : type == typeof(DateTime) ? "DATETIME" : type == typeof(bool) ? "BOOLEAN" : "TEXTBOX",
                    Length = name.IndexOf("XML", StringComparison.OrdinalIgnoreCase) >= 0 || name.StartsWith("Sello") || name.StartsWith("Observaciones") || name == "Informacion" ? 0 : 250,
                    SectionType = seccion,
                    TabIndex = fields.Count
                });
            }
            return fields;
        }

        public static CLS_BookStructure Libro(string assemblyName, string bookName, string descripcion, CLS_Template_Field_Collection campos)
        {
            CLS_Template template = new CLS_Template { Description = bookName, Version = "1.0", Fields = campos };
            CLS_BookInfo info = new CLS_BookInfo { Name = bookName, Description = descripcion, IsForModule = true, ModuleName = assemblyName, Status = CLS_BookInfo.eStatus.Activo };
            return new CLS_BookStructure(assemblyName, info, descripcion, template);
        }

        /// <summary>Tabla de encabezado del libro, o el nombre del libro si aun no esta registrado.</summary>
        public static string Tabla(string bookName)
        {
            string table = new CLS_MAESTRA().GetHeaderTableName(bookName);
            return string.IsNullOrEmpty(table) ? bookName : table;
        }

        /// <summary>Reporte SQL con ese nombre (lo registra si no existe) y su subconjunto; regresa el subconjunto.</summary>
        public static CLS_SubsetInfo Reporte(string nombre, string sql)
        {
            CLS_ReportBAL reports = new CLS_ReportBAL();
            CLS_ReportInfo report = reports.GetReport(nombre);
            if (report == null)
            {
                report = new CLS_ReportInfo { Name = nombre, Description = nombre, ReportType = CLS_ReportInfo.eReportType.SQL, SQLStatement = sql };
                reports.Save(report, null);
            }
            CLS_SubSet subsets = new CLS_SubSet();
            CLS_SubsetInfo subset = subsets.GetSubSetConfiguration(nombre);
            if (subset == null)
            {
                subset = new CLS_SubsetInfo { Code = nombre, Title = nombre, SourceType = CLS_SubsetInfo.eSubSetSourceType.Report, SourceId = report.Id, ReadOnly = true, DisplayExcelButton = true, DisplayPreviewButton = true };
                subsets.Save(subset);
            }
            return subset;
        }

        /// <summary>Inserta los renglones del catalogo que aun no esten (por el primer campo).</summary>
        public static void Catalogo(string bookName, string[] campos, params string[][] renglones)
        {
            string table = new CLS_MAESTRA().GetHeaderTableName(bookName);
            if (string.IsNullOrEmpty(table))
                return;
            string cs = Libros.Conexion(null);
            foreach (string[] row in renglones)
                SqlHelper.ExecuteNonQuery(string.Format("IF NOT EXISTS (SELECT * FROM [{0}] WHERE [{1}] = {2}) BEGIN INSERT INTO [{0}] ({3}) VALUES ({4}); UPDATE [{0}] SET NUM_DOC = Id WHERE NUM_DOC IS NULL END",
                    table, campos[0], Libros.Texto(row[0]), string.Join(", ", campos.Select(c => "[" + c + "]")), string.Join(", ", row.Select(Libros.Texto))), cs);
        }

        private static readonly string[] Meses = { "Enero", "Febrero", "Marzo", "Abril", "Mayo", "Junio", "Julio", "Agosto", "Septiembre", "Octubre", "Noviembre", "Diciembre" };

        public static string NombreMes(DateTime fecha)
        {
            return Meses[fecha.Month - 1];
        }
    }
}

namespace LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer
{
    using Estructuras = LORVAVEX.MINETRA.Satelites.Guardata.Core.Estructuras;

    /// <summary>Maestra de comprobantes: libro, consultas, indices y reportes sobre ella.</summary>
    public class CLS_gMaestraBAL
    {
        protected CLS_gMaestraDAL gMaestraDAL = new CLS_gMaestraDAL();

        /// <summary>Tipos de reporte del host.</summary>
        public static class clsAPI
        {
            public enum TipodeReporte { Direct = 0, Query = 1 }
        }

        /// <summary>Nombres de columnas, vistas y valores de la maestra.</summary>
        public static class CONSTANTS
        {
            public const string FIELD_RFCPROVEEDOR = "RFCProveedor";
            public const string FIELD_NOMBREPROVEEDOR = "NombreProveedor";
            public const string FIELD_MESAÑO = "MesAnio";
            public const string FIELD_MESSAGE = "Message";
            public const string VIEW_RESUMENPAGO = "vw_ResumenPago";
            public const string VERSION32 = "3.2";
            public const string VERSION33 = "3.3";
            public const string VERSION12 = "1.2";
            /// <summary>Origen de los recibos de nomina (ver CLS_IoXMLBAL.GetComprobanteOrigen).</summary>
            public const string ORIGEN_NOMINASRECIBIDOS = "4";
        }

        /// <summary>Textos de los libros y reportes de la maestra.</summary>
        public static class Constants
        {
            public const string strCatalogoNotasDevolucion = "Catalogo de notas de devolucion";
            public const string strQuestionPrompt1 = "Codigo";
            public const string strQuestionDesc1 = "Codigo:";
            public const string strQuestionFieldTypeVChar = "TEXT";
            public const string strQuestionLike = "LIKE";
        }

        public string ConnectionString
        {
            get { return gMaestraDAL.ConnectionString; }
            set { gMaestraDAL.ConnectionString = value; }
        }

        public string GetMonthName(DateTime fecha) { return Estructuras.NombreMes(fecha); }

        public virtual CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            return Estructuras.Libro(AssemblyName, gMaestraDAL.BookName, "Maestra de comprobantes", GetTemplateFieldCollection());
        }

        public virtual CLS_Template_Field_Collection GetTemplateFieldCollection()
        {
            return Estructuras.Campos(gMaestraDAL.FieldName, typeof(CLS_gMaestraInfo), 'E');
        }

        public virtual void AltergMaestra() { gMaestraDAL.AltergMaestra(); }
        public virtual int Delete(int Id) { return gMaestraDAL.Delete(Id); }
        public virtual bool DesmarcarPoliza(List<string> Ids) { return gMaestraDAL.DesmarcarPoliza(Ids); }
        public virtual bool ExistComprobante(string UUID) { return gMaestraDAL.ExistComprobante(UUID); }
        public virtual List<CLS_gMaestraInfo> GetEntityObjects() { return gMaestraDAL.GetEntityObjects(); }
        public virtual CLS_gMaestraInfo GetEntityObjects(int Id) { return gMaestraDAL.GetEntityObjects(Id); }
        public virtual List<CLS_gMaestraInfo> GetEntityObjectsNoContablilizadas() { return gMaestraDAL.GetEntityObjectsNoContablilizadas(); }
        public virtual bool CreateAnioMesOrigenIndex() { return gMaestraDAL.CreateAnioMesOrigenIndex(); }
        public virtual string BuidQueryAnioMesOrigenIndex() { return gMaestraDAL.BuidQueryAnioMesOrigenIndex(); }
        public virtual bool CreateResumenAnualIndex() { return gMaestraDAL.CreateResumenAnualIndex(); }
        public virtual string BuildQueryResumenAnualIndex() { return gMaestraDAL.BuildQueryResumenAnualIndex(); }
        public virtual bool CreateComprobantesImportadosIndex() { return gMaestraDAL.CreateComprobantesImportadosIndex(); }
        public virtual string BuildQueryComprobantesImportadosIndex() { return gMaestraDAL.BuildQueryComprobantesImportadosIndex(); }
        public virtual bool CreateComprobantesConPagoIndex() { return gMaestraDAL.CreateComprobantesConPagoIndex(); }
        public virtual string BuildQueryComprobantesConPagoIndex() { return gMaestraDAL.BuildQueryComprobantesConPagoIndex(); }

        /// <summary>Da de alta o actualiza el comprobante; regresa su Id.</summary>
        public virtual int Save(CLS_gMaestraInfo gMaestraInfo, string FullFileName, CLS_SqlCommandWithTransaction Transaction)
        {
            if (gMaestraInfo.ID > 0)
                gMaestraDAL.Update(gMaestraInfo);
            else
                gMaestraInfo.ID = gMaestraDAL.Insert(gMaestraInfo, gMaestraDAL.FieldName);
            return gMaestraInfo.ID;
        }

        /// <summary>Totales por RFC y tipo del mes y origen indicados.</summary>
        public virtual DataTable GetResumenMensual(int Anio, int Mes, bool MostrarCancelados, string Origen)
        {
            var f = gMaestraDAL.FieldName;
            return SqlHelper.ExecuteDatatable(string.Format("SELECT [{0}], [{1}], [{2}], COUNT(*) AS Comprobantes, SUM([{3}]) AS Subtotal, SUM([{4}]) AS Iva, SUM([{5}]) AS Total FROM [{6}] WHERE [{7}] = {8} AND [{9}] = {10} AND [{11}] = {12}{13} GROUP BY [{0}], [{1}], [{2}]",
                f.RFCEmisor, f.RazonSocialEmisor, f.TipoComprobante, f.Subtotal, f.Iva, f.Total, Libros.Tabla(gMaestraDAL.BookName, ConnectionString), f.Año, Anio,
                f.Mes, Libros.Texto(Estructuras.NombreMes(new DateTime(2000, Mes, 1))), f.Origen, Libros.Texto(Origen), MostrarCancelados ? "" : " AND ISNULL([" + f.Cancelado + "], 0) = 0"), ConnectionString);
        }

        /// <summary>Comprobantes cancelados del mes y origen indicados.</summary>
        public virtual DataTable GetResumenMensualCancelados(int Anio, int Mes, string Origen, string NombreReporte)
        {
            var f = gMaestraDAL.FieldName;
            DataTable table = SqlHelper.ExecuteDatatable(string.Format("SELECT * FROM [{0}] WHERE [{1}] = {2} AND [{3}] = {4} AND [{5}] = {6} AND [{7}] = 1",
                Libros.Tabla(gMaestraDAL.BookName, ConnectionString), f.Año, Anio, f.Mes, Libros.Texto(Estructuras.NombreMes(new DateTime(2000, Mes, 1))), f.Origen, Libros.Texto(Origen), f.Cancelado), ConnectionString);
            table.TableName = NombreReporte;
            return table;
        }

        /// <summary>Crea, si falta, la funcion que da el nombre del mes con que se guardan los comprobantes.</summary>
        public void VerifyDefaultFunctions()
        {
            SqlHelper.ExecuteNonQuery("IF OBJECT_ID('dbo.fn_gMaestraNombreMes') IS NULL EXEC('CREATE FUNCTION dbo.fn_gMaestraNombreMes(@Mes INT) RETURNS NVARCHAR(20) AS BEGIN RETURN CASE @Mes "
                + string.Concat(Enumerable.Range(1, 12).Select(m => "WHEN " + m + " THEN N''" + Estructuras.NombreMes(new DateTime(2000, m, 1)) + "'' ")) + "END END')", ConnectionString);
        }

        private string M { get { return Estructuras.Tabla(gMaestraDAL.BookName); } }
        private static string C { get { return Estructuras.Tabla(new CLS_gComprobanteDAL().BookName.ToString()); } }
        private static string D { get { return new CLS_MAESTRA().GetDetailTableName(new CLS_gComprobanteDAL().BookName.ToString()); } }
        private static string R { get { return Estructuras.Tabla(new CLS_ReciboDAL().BookName); } }

        private static string Join(CLS_gMaestraInfo.FieldNames m, CLS_gComprobanteInfo.FieldNames c)
        {
            return string.Format(" INNER JOIN [{0}] C ON C.[{1}] = M.[{2}]", C, c.IdgMaestra, m.ID);
        }

        private static string JoinDetalle(CLS_gComprobanteDetalleInfo.FieldNames d)
        {
            return " INNER JOIN [" + D + "] D ON D.Id = C.Id";
        }

        private CLS_SubsetInfo Agrupado(string nombre, string columnas, string desde, string donde, string grupo)
        {
            return Estructuras.Reporte(nombre, "SELECT " + columnas + " FROM [" + M + "] M" + desde + (donde == null ? "" : " WHERE " + donde) + (grupo == null ? "" : " GROUP BY " + grupo));
        }

        public void GetOrCreateGetGenericPayments(int ModuleId)
        {
            var m = gMaestraDAL.FieldName;
            Agrupado("gMaestra_Pagos", string.Format("M.[{0}], M.[{1}], M.[{2}], M.[{3}], M.[{4}]", m.uuid, m.RFCEmisor, m.RFCReceptor, m.FechaPago, m.MontoPago), "", string.Format("M.[{0}] IS NOT NULL", m.FechaPago), null);
        }

        public void GetOrCreateGetGenericRecibosDuplicados(int ModuleId, CLS_gMaestraInfo.FieldNames Book, CLS_gComprobanteInfo.FieldNames Transac, CLS_ReciboInfo.FieldNames Recibo)
        {
            Agrupado("gMaestra_RecibosDuplicados", string.Format("R.[{0}], R.[{1}], R.[{2}], COUNT(*) AS Recibos", Recibo.RFC, Recibo.FechaInicialPago, Recibo.FechaFinalPago),
                string.Format(" INNER JOIN [{0}] R ON R.[{1}] = M.[{2}]", R, Recibo.ComprobanteId, Book.ID), null, string.Format("R.[{0}], R.[{1}], R.[{2}] HAVING COUNT(*) > 1", Recibo.RFC, Recibo.FechaInicialPago, Recibo.FechaFinalPago));
        }

        public void GetOrCreateGetGenericGetNominaExcel(int ModuleId, CLS_gMaestraInfo.FieldNames Book, CLS_gComprobanteInfo.FieldNames Transac, CLS_ReciboInfo.FieldNames Recibo) { Nomina("gMaestra_NominaExcel", Book, Recibo); }

        public void GetOrCreateGetGenericGetNomina(int ModuleId, CLS_gMaestraInfo.FieldNames Book, CLS_gComprobanteInfo.FieldNames Transac, CLS_ReciboInfo.FieldNames Recibo) { Nomina("gMaestra_Nomina", Book, Recibo); }

        public void GetOrCreateGetGenericGetNominaExcelRFC(int ModuleId, CLS_gMaestraInfo.FieldNames Book, CLS_gComprobanteInfo.FieldNames Transac, CLS_ReciboInfo.FieldNames Recibo) { Nomina("gMaestra_NominaExcelRFC", Book, Recibo); }

        private void Nomina(string nombre, CLS_gMaestraInfo.FieldNames Book, CLS_ReciboInfo.FieldNames Recibo)
        {
            Agrupado(nombre, string.Format("M.[{0}], M.[{1}], R.[{2}], R.[{3}], R.[{4}], R.[{5}], R.[{6}], M.[{7}]", Book.uuid, Book.RFCReceptor, Recibo.NumEmpleado, Recibo.CURP, Recibo.FechaPago, Recibo.Concepto, Recibo.ImporteGravado, Book.Total),
                string.Format(" INNER JOIN [{0}] R ON R.[{1}] = M.[{2}]", R, Recibo.ComprobanteId, Book.ID), null, null);
        }

        public void GetOrCreateGenericPagosProveedoresClientes(int ModuleId, string SubsetName, CLS_gMaestraInfo.FieldNames Book, CLS_Pago.FieldNames Pago, CLS_DoctoRelacionado.FieldNames Docto) { Pagos(SubsetName, Book, Pago, Docto); }

        public void GetOrCreateGenericFacturasPagosProveedoresClientes(int ModuleId, string SubsetName, CLS_gMaestraInfo.FieldNames Book, CLS_Pago.FieldNames Pago, CLS_DoctoRelacionado.FieldNames Docto) { Pagos(SubsetName + "_Facturas", Book, Pago, Docto); }

        private void Pagos(string nombre, CLS_gMaestraInfo.FieldNames Book, CLS_Pago.FieldNames Pago, CLS_DoctoRelacionado.FieldNames Docto)
        {
            Agrupado(nombre, string.Format("M.[{0}], M.[{1}], M.[{2}], M.[{3}], M.[{4}], M.[{5}]", Book.uuid, Book.RFCEmisor, Book.RFCReceptor, Book.FechaPago, Book.MontoPago, Book.MetodoDePago), "",
                string.Format("M.[{0}] IS NOT NULL", Book.FechaPago), null);
        }

        public void GerCreateGenericComprobantes(int ModuleId, CLS_gMaestraInfo.FieldNames Book, CLS_gComprobanteInfo.FieldNames Transac)
        {
            Agrupado("gMaestra_Comprobantes", string.Format("M.*, C.[{0}], C.[{1}]", Transac.SelloSAT, Transac.NoCertificadoSAT), Join(Book, Transac), null, null);
        }

        public void GetOrCreateGetReporteFacturasDetallado(int ModuleId, CLS_gMaestraInfo.FieldNames Book, CLS_gComprobanteInfo.FieldNames Transac, CLS_gComprobanteDetalleInfo.FieldNames Det)
        {
            Agrupado("gMaestra_FacturasDetallado", string.Format("M.[{0}], M.[{1}], M.[{2}], D.[{3}], D.[{4}], D.[{5}], D.[{6}]", Book.uuid, Book.RFCEmisor, Book.RFCReceptor, Det.Cantidad, Det.Descripcion, Det.ValorUnitario, Det.Importe),
                Join(Book, Transac) + JoinDetalle(Det), null, null);
        }

        public void GetOrCreateGetReporteFacturasResumen(int ModuleId, CLS_gMaestraInfo.FieldNames Book, CLS_gComprobanteInfo.FieldNames Transac)
        {
            Agrupado("gMaestra_FacturasResumen", string.Format("M.[{0}], M.[{1}], M.[{2}], M.[{3}], M.[{4}], M.[{5}]", Book.uuid, Book.RFCEmisor, Book.RFCReceptor, Book.Subtotal, Book.Iva, Book.Total), Join(Book, Transac), null, null);
        }

        public void GetOrCreateGetReporteGetVentasCliente_100(int ModuleId, CLS_gMaestraInfo.FieldNames Book, CLS_gComprobanteInfo.FieldNames Transac) { PorTercero("gMaestra_VentasCliente100", Book, Book.RFCReceptor, Book.RazonSocialReceptor, "0"); }

        public void GetOrCreateGetReporteGetComprasProveedor_100(int ModuleId, CLS_gMaestraInfo.FieldNames Book, CLS_gComprobanteInfo.FieldNames Transac) { PorTercero("gMaestra_ComprasProveedor100", Book, Book.RFCEmisor, Book.RazonSocialEmisor, "3"); }

        public void GetOrCreateReportVentasCliente8020Generic(int ModuleId, CLS_gMaestraInfo.FieldNames Book) { PorTercero("gMaestra_VentasCliente8020", Book, Book.RFCReceptor, Book.RazonSocialReceptor, "0"); }

        public void GetOrCreateReportComprasProveedores8020Generic(int ModuleId, CLS_gMaestraInfo.FieldNames Book, CLS_gComprobanteInfo.FieldNames Transac) { PorTercero("gMaestra_ComprasProveedor8020", Book, Book.RFCEmisor, Book.RazonSocialEmisor, "3"); }

        private void PorTercero(string nombre, CLS_gMaestraInfo.FieldNames Book, string rfc, string razon, string origen)
        {
            Agrupado(nombre, string.Format("M.[{0}], M.[{1}], SUM(M.[{2}]) AS Total", rfc, razon, Book.Total), "", string.Format("M.[{0}] = '{1}' AND ISNULL(M.[{2}], 0) = 0", Book.Origen, origen, Book.Cancelado),
                string.Format("M.[{0}], M.[{1}]", rfc, razon));
        }

        public void GetOrCreateGetReporteGetComprasProducto_100(int ModuleId, CLS_gMaestraInfo.FieldNames Book, CLS_gComprobanteInfo.FieldNames Transac, CLS_gComprobanteDetalleInfo.FieldNames Det) { PorProducto("gMaestra_ComprasProducto100", Book, Transac, Det, "3"); }

        public void GetOrCreateReportComprasProductos8020Generic(int ModuleId, CLS_gMaestraInfo.FieldNames Book, CLS_gComprobanteInfo.FieldNames Transac, CLS_gComprobanteDetalleInfo.FieldNames Det) { PorProducto("gMaestra_ComprasProducto8020", Book, Transac, Det, "3"); }

        public void GetOrCreateReportProductsAnual2Generic(int ModuleId, CLS_gMaestraInfo.FieldNames Book, CLS_gComprobanteInfo.FieldNames Transac, CLS_gComprobanteDetalleInfo.FieldNames Det) { PorProducto("gMaestra_ProductosAnual", Book, Transac, Det, "0"); }

        public void GetOrCreateGetReporteGetVentasProducto_100(int ModuleId, CLS_gMaestraInfo.FieldNames Book) { PorProducto("gMaestra_VentasProducto100", Book, new CLS_gComprobanteInfo.FieldNames(), new CLS_gComprobanteDetalleInfo.FieldNames(), "0"); }

        public void GetOrCreateReportVentasProducto8020Generic(int ModuleId, CLS_gMaestraInfo.FieldNames Book, CLS_gComprobanteDetalleInfo.FieldNames Det) { PorProducto("gMaestra_VentasProducto8020", Book, new CLS_gComprobanteInfo.FieldNames(), Det, "0"); }

        private void PorProducto(string nombre, CLS_gMaestraInfo.FieldNames Book, CLS_gComprobanteInfo.FieldNames Transac, CLS_gComprobanteDetalleInfo.FieldNames Det, string origen)
        {
            Agrupado(nombre, string.Format("D.[{0}], D.[{1}], SUM(D.[{2}]) AS Cantidad, SUM(D.[{3}]) AS Importe", Det.NoIdentificacion, Det.Descripcion, Det.Cantidad, Det.Importe), Join(Book, Transac) + JoinDetalle(Det),
                string.Format("M.[{0}] = '{1}'", Book.Origen, origen), string.Format("D.[{0}], D.[{1}]", Det.NoIdentificacion, Det.Descripcion));
        }

        public void GetOrCreateGetReporteGetFacturasDuplicadas(int ModuleId, CLS_gMaestraInfo.FieldNames Book)
        {
            Agrupado("gMaestra_FacturasDuplicadas", string.Format("M.[{0}], M.[{1}], M.[{2}], COUNT(*) AS Veces", Book.RFCEmisor, Book.Serie, Book.Folio), "", null,
                string.Format("M.[{0}], M.[{1}], M.[{2}] HAVING COUNT(*) > 1", Book.RFCEmisor, Book.Serie, Book.Folio));
        }

        public void GetOrCreateGetReporteVentasAnualGeneric(int ModuleId, CLS_gMaestraInfo.FieldNames Book, CLS_gComprobanteInfo.FieldNames Transac) { Anual("gMaestra_VentasAnual", Book, "0"); }

        public void GetOrCreateGetReporteComprasAnualGeneric(int ModuleId, CLS_gMaestraInfo.FieldNames Book, CLS_gComprobanteInfo.FieldNames Transac) { Anual("gMaestra_ComprasAnual", Book, "3"); }

        private void Anual(string nombre, CLS_gMaestraInfo.FieldNames Book, string origen)
        {
            Agrupado(nombre, string.Format("M.[{0}], M.[{1}], SUM(M.[{2}]) AS Total", Book.Año, Book.Mes, Book.Total), "", string.Format("M.[{0}] = '{1}' AND ISNULL(M.[{2}], 0) = 0", Book.Origen, origen, Book.Cancelado),
                string.Format("M.[{0}], M.[{1}]", Book.Año, Book.Mes));
        }

        public void GetOrCreateReportIngresosVsEgresosGeneric(int ModuleId)
        {
            var m = gMaestraDAL.FieldName;
            Agrupado("gMaestra_IngresosVsEgresos", string.Format("M.[{0}], SUM(CASE WHEN M.[{1}] = '0' THEN M.[{2}] ELSE 0 END) AS Ingresos, SUM(CASE WHEN M.[{1}] = '3' THEN M.[{2}] ELSE 0 END) AS Egresos", m.Año, m.Origen, m.Total),
                "", string.Format("ISNULL(M.[{0}], 0) = 0", m.Cancelado), string.Format("M.[{0}]", m.Año));
        }

        public void GetCreateClientSupplierCube(int ModuleId, CLS_gMaestraInfo.FieldNames Book)
        {
            CLS_SubsetInfo subset = Agrupado("gMaestra_ClientesProveedores", string.Format("M.[{0}], M.[{1}], M.[{2}], M.[{3}], M.[{4}], M.[{5}], M.[{6}]", Book.Año, Book.Mes, Book.Origen, Book.RFCEmisor, Book.RFCReceptor, Book.TipoComprobante, Book.Total), "", null, null);
            CLS_OLAPCube cubes = new CLS_OLAPCube();
            if (cubes.FindBy(new CLS_OLAPCubeInfo { Name = subset.Code }).Count == 0)
                cubes.Save(new CLS_OLAPCubeInfo { Name = subset.Code, Description = "Clientes y proveedores", ReportSourceId = subset.SourceId, AllowExportExcel = true, AllowPrintPreview = true });
        }

        public void GetOrCreateReportDashBoardEmpresasVsSATAnual()
        {
            var m = gMaestraDAL.FieldName;
            Agrupado("gMaestra_EmpresasVsSATAnual", string.Format("M.[{0}], M.[{1}], COUNT(*) AS Comprobantes, SUM(M.[{2}]) AS Total", m.Año, m.Origen, m.Total), "", null, string.Format("M.[{0}], M.[{1}]", m.Año, m.Origen));
        }
    }

    /// <summary>Libro de comprobantes (encabezado y conceptos).</summary>
    public class CLS_gComprobanteBAL
    {
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            CLS_gComprobanteDAL dal = new CLS_gComprobanteDAL();
            CLS_Template_Field_Collection fields = Estructuras.Campos(dal.FieldName, typeof(CLS_gComprobanteInfo), 'E');
            fields.AddRange(Estructuras.Campos(dal.DetalleFieldName, typeof(CLS_gComprobanteDetalleInfo), 'D'));
            return Estructuras.Libro(AssemblyName, dal.BookName.ToString(), "Comprobantes", fields);
        }

        /// <summary>Formato de impresion de los comprobantes; regresa el Id de su reporte.</summary>
        public int GetOrCreateDefaultFormatPrint()
        {
            CLS_gComprobanteDAL dal = new CLS_gComprobanteDAL();
            return Estructuras.Reporte("gComprobante_Formato", "SELECT * FROM [" + Estructuras.Tabla(dal.BookName.ToString()) + "]").SourceId;
        }
    }

    /// <summary>Libro de recibos de nomina.</summary>
    public class CLS_ReciboBAL
    {
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            CLS_ReciboDAL dal = new CLS_ReciboDAL();
            return Estructuras.Libro(AssemblyName, dal.BookName, "Recibos de nomina", Estructuras.Campos(dal.FieldName, null, 'E'));
        }

        public int GetOrCreateDefaultFormatPrint()
        {
            return Estructuras.Reporte("gRecibo_Formato", "SELECT * FROM [" + Estructuras.Tabla(new CLS_ReciboDAL().BookName) + "]").SourceId;
        }

        /// <summary>Crea, si falta, el procedimiento que regresa los recibos de un comprobante.</summary>
        public void VerifyDefaultStored()
        {
            CLS_ReciboDAL dal = new CLS_ReciboDAL();
            SqlHelper.ExecuteNonQuery(string.Format("IF OBJECT_ID('dbo.sp_gRecibosPorComprobante') IS NULL EXEC('CREATE PROCEDURE dbo.sp_gRecibosPorComprobante @ComprobanteId INT AS SELECT * FROM [{0}] WHERE [{1}] = @ComprobanteId')",
                Libros.Tabla(dal.BookName, dal.ConnectionString), dal.FieldName.ComprobanteId), dal.ConnectionString);
        }

        /// <summary>Crea, si falta, la funcion que suma las percepciones gravadas de un comprobante.</summary>
        public void VerifyDefaultFunctions()
        {
            CLS_ReciboDAL dal = new CLS_ReciboDAL();
            SqlHelper.ExecuteNonQuery(string.Format("IF OBJECT_ID('dbo.fn_gReciboGravado') IS NULL EXEC('CREATE FUNCTION dbo.fn_gReciboGravado(@ComprobanteId INT) RETURNS DECIMAL(18,6) AS BEGIN RETURN (SELECT ISNULL(SUM(CAST([{0}] AS DECIMAL(18,6))), 0) FROM [{1}] WHERE [{2}] = @ComprobanteId) END')",
                dal.FieldName.ImporteGravado, Libros.Tabla(dal.BookName, dal.ConnectionString), dal.FieldName.ComprobanteId), dal.ConnectionString);
        }
    }

    /// <summary>Bitacora de importacion de comprobantes.</summary>
    public class CLS_BitacoraBAL
    {
        private const string BookName = "gBitacora";

        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            return Estructuras.Libro(AssemblyName, BookName, "Bitacora de importacion", Estructuras.Campos(new CLS_BitacoraInfo.FieldNames(), typeof(CLS_BitacoraInfo), 'E'));
        }

        /// <summary>Deja sin limite de longitud las columnas del mensaje y del XML.</summary>
        public void AltergBitacora()
        {
            CLS_BitacoraInfo.FieldNames f = new CLS_BitacoraInfo.FieldNames();
            string cs = Libros.Conexion(null);
            foreach (string column in new[] { f.Message, f.XML })
                SqlHelper.ExecuteNonQuery("ALTER TABLE [" + Libros.Tabla(BookName, cs) + "] ALTER COLUMN [" + column + "] NVARCHAR(MAX)", cs);
        }

        public CLS_SubsetInfo GetOrCreateBitacoraSubset(int ModuleId)
        {
            return Estructuras.Reporte("gBitacora", "SELECT * FROM [" + Estructuras.Tabla(BookName) + "]");
        }
    }

    /// <summary>Catalogo base de un libro de la forma Clave/Descripcion.</summary>
    public abstract class CLS_gCatalogoBAL
    {
        protected abstract string BookName { get; }
        protected abstract string[][] Renglones { get; }

        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            CLS_Template_Field_Collection fields = new CLS_Template_Field_Collection();
            fields.Add(new CLS_Template_Fields { FieldName = "Clave", Description = "Clave", FieldType = "TEXTBOX", Length = 50, SectionType = 'E', Unique = true, isMandatory = true });
            fields.Add(new CLS_Template_Fields { FieldName = "Descripcion", Description = "Descripcion", FieldType = "TEXTBOX", Length = 250, SectionType = 'E', TabIndex = 1 });
            return Estructuras.Libro(AssemblyName, BookName, BookName, fields);
        }

        /// <summary>Ayuda (lista de busqueda Clave/Descripcion) sobre el catalogo; regresa su Id.</summary>
        public int GetOrCreateHelp()
        {
            var help = new LORVAVEX.MINETRA.CoreFoundation.eBook.DataLayer.CLS_HELP();
            int id = help.GetHelpId(BookName);
            return id != 0 ? id : help.Insert(new CLS_TabEstInfo { Code = BookName, Description = BookName, TableName = Estructuras.Tabla(BookName), Field1 = "Clave", Field2 = "Descripcion", Header1 = "Clave", Header2 = "Descripcion" });
        }

        /// <summary>Da de alta los renglones por omision del catalogo que falten.</summary>
        public void FillDefaulDataBase()
        {
            Estructuras.Catalogo(BookName, new[] { "Clave", "Descripcion" }, Renglones);
        }
    }

    /// <summary>Catalogo de origenes de los comprobantes.</summary>
    public class CLS_gOrigen : CLS_gCatalogoBAL
    {
        protected override string BookName { get { return "gOrigen"; } }
        protected override string[][] Renglones
        {
            get { return new[] { new[] { "0", "ORIGINALES" }, new[] { "1", "ACREEDORES" }, new[] { "2", "REFACTURADOS" }, new[] { "3", "RECIBIDOS" }, new[] { "4", "NOMINAS" } }; }
        }
    }

    /// <summary>Catalogo de tipos de comprobante.</summary>
    public class CLS_gTipoComprobante : CLS_gCatalogoBAL
    {
        protected override string BookName { get { return "gTipoComprobante"; } }
        protected override string[][] Renglones
        {
            get { return new[] { new[] { "I", "ingreso" }, new[] { "E", "egreso" }, new[] { "T", "traslado" }, new[] { "N", "nomina" }, new[] { "P", "pago" } }; }
        }
    }

    /// <summary>Agrupaciones de comprobantes.</summary>
    public class CLS_AgrupacionesBAL
    {
        private const string BookName = "gAgrupaciones";

        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            return Estructuras.Libro(AssemblyName, BookName, "Agrupaciones de comprobantes", Estructuras.Campos(new CLS_AgrupacionesInfo.FieldNames(), null, 'E'));
        }

        /// <summary>Da de alta la agrupacion "Sin clasificar" de cada origen.</summary>
        public void FillDefaulDataBase()
        {
            CLS_AgrupacionesInfo.FieldNames f = new CLS_AgrupacionesInfo.FieldNames();
            Estructuras.Catalogo(BookName, new[] { f.Nombre, f.Origen, f.IsDefault }, new[] { "Sin clasificar emitidos", "0", "1" }, new[] { "Sin clasificar recibidos", "3", "1" }, new[] { "Sin clasificar nominas", "4", "1" });
        }
    }

    /// <summary>Libro de grupos de comprobantes.</summary>
    public class CLS_GruposComprobantesBAL
    {
        protected CLS_GruposComprobantesDAL m_GruposComprobantesDAL = new CLS_GruposComprobantesDAL();

        public virtual CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            return Estructuras.Libro(AssemblyName, m_GruposComprobantesDAL.BookName, "Grupos de comprobantes", GetTemplateFieldCollection());
        }

        public virtual CLS_Template_Field_Collection GetTemplateFieldCollection()
        {
            return Estructuras.Campos(m_GruposComprobantesDAL.FieldName, null, 'E');
        }
    }

    /// <summary>Libro de nombres de grupos.</summary>
    public class CLS_GruposNombresBAL
    {
        protected CLS_GruposNombresDAL m_GruposNombreDal = new CLS_GruposNombresDAL();

        public virtual CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            return Estructuras.Libro(AssemblyName, m_GruposNombreDal.BookName, "Grupos para comprobantes", GetTemplateFieldCollection());
        }

        public virtual CLS_Template_Field_Collection GetTemplateFieldCollection()
        {
            return Estructuras.Campos(m_GruposNombreDal.FieldName, null, 'E');
        }
    }

    /// <summary>Libro de impuestos de los productos.</summary>
    public class CLS_ImpuestoProducto_BAL
    {
        public virtual CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            return Estructuras.Libro(AssemblyName, new CLS_ImpuestoProducto_DAL().BookName, "Impuestos para los productos", GetTemplateFields());
        }

        public CLS_Template_Field_Collection GetTemplateFields()
        {
            return Estructuras.Campos(null, typeof(CLS_ImpuestoProducto_Info), 'E');
        }
    }

    /// <summary>Libros del complemento de recepcion de pagos (pagos, documentos y sus impuestos).</summary>
    public class CLS_ComplementosPagosBAL
    {
        /// <summary>Capa de datos del satelite que usa este complemento.</summary>
        protected object _ComplementoPagosDAL;

        public virtual string Modulo { get { return "ComplementoPagos"; } }
        public virtual string BookName { get { return "gComplementoPagos"; } }
        public virtual string BookName2 { get { return "gPago"; } }
        public virtual string BookName3 { get { return "gDoctoRelacionado"; } }
        public virtual string BookName4 { get { return "gPagoImpuestos"; } }
        public virtual string BookName5 { get { return "gPagoRetencion"; } }
        public virtual string BookName6 { get { return "gPagoTraslado"; } }
        public virtual CLS_ComplementosPagosInfo.FieldNames FieldName { get; } = new CLS_ComplementosPagosInfo.FieldNames();
        public virtual CLS_Pago.FieldNames FieldName2 { get; } = new CLS_Pago.FieldNames();
        public virtual CLS_DoctoRelacionado.FieldNames FieldName3 { get; } = new CLS_DoctoRelacionado.FieldNames();
        public virtual CLS_Impuestos.FieldNames FieldName4 { get; } = new CLS_Impuestos.FieldNames();
        public virtual CLS_Retencion.FieldNames FieldName5 { get; } = new CLS_Retencion.FieldNames();
        public virtual CLS_Traslado.FieldNames FieldName6 { get; } = new CLS_Traslado.FieldNames();

        public CLS_BookStructure GetBookStructure(string AssemblyName) { return Estructuras.Libro(AssemblyName, BookName, "Complemento de pagos", Estructuras.Campos(FieldName, null, 'E')); }
        public CLS_BookStructure GetBookStructure2(string AssemblyName) { return Estructuras.Libro(AssemblyName, BookName2, "Pagos", Estructuras.Campos(FieldName2, null, 'E')); }
        public CLS_BookStructure GetBookStructure3(string AssemblyName) { return Estructuras.Libro(AssemblyName, BookName3, "Documentos relacionados", Estructuras.Campos(FieldName3, null, 'E')); }
        public CLS_BookStructure GetBookStructure4(string AssemblyName) { return Estructuras.Libro(AssemblyName, BookName4, "Impuestos de los pagos", Estructuras.Campos(FieldName4, null, 'E')); }
        public CLS_BookStructure GetBookStructure5(string AssemblyName) { return Estructuras.Libro(AssemblyName, BookName5, "Retenciones de los pagos", Estructuras.Campos(FieldName5, null, 'E')); }
        public CLS_BookStructure GetBookStructure6(string AssemblyName) { return Estructuras.Libro(AssemblyName, BookName6, "Traslados de los pagos", Estructuras.Campos(FieldName6, null, 'E')); }
    }
}

namespace LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.DefaultBooks
{
    using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.InternalBooks;
    using Estructuras = LORVAVEX.MINETRA.Satelites.Guardata.Core.Estructuras;

    // El satelite lo busca junto a los otros libros por omision del host (CLS_SupplierBAL, Client...).
    /// <summary>Libro de empleados.</summary>
    public class CLS_EmployeeBAL : CLS_DefaultBook
    {
        protected override string BookName { get { return "Empleados"; } }
        protected override string[] FieldNames { get { return new[] { "Codigo", "RFC", "Nombre" }; } }

        public CLS_BookStructure GetEmployeeBookStructure(string AssemblyName)
        {
            return GetBookStructure(AssemblyName);
        }

        public CLS_SubsetInfo GetOrCreateDefaultSubset()
        {
            return Estructuras.Reporte(BookName, "SELECT * FROM [" + Estructuras.Tabla(BookName) + "]");
        }
    }
}

namespace LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer
{
    using System.Xml;
    using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.DefaultBooks;
    using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.InternalBooks;
    using Estructuras = LORVAVEX.MINETRA.Satelites.Guardata.Core.Estructuras;

    /// <summary>
    /// Catalogos que la importacion alimenta con los datos de cada CFDI: clientes, proveedores,
    /// empleados, productos, productos por proveedor y conceptos por trabajador.
    /// </summary>
    public class CLS_AdditionalComponentsBAL
    {
        public class eClient : Client { public CLS_SubsetInfo GetOrCreateDefaultSubset() { return Subconjunto(BookName); } }
        public class eSupplier : CLS_SupplierBAL { public CLS_SubsetInfo GetOrCreateDefaultSubset() { return Subconjunto(BookName); } }
        public class eProduct : CLS_ProductBAL { public CLS_SubsetInfo GetOrCreateDefaultSubset() { return Subconjunto(BookName); } }
        public class eProductSupplier : CLS_ProductSupplier { public CLS_SubsetInfo GetOrCreateDefaultSubset() { return Subconjunto(BookName); } }
        public class eProductTrabajador : CLS_ProductTrabajadorBAL { public CLS_SubsetInfo GetOrCreateDefaultSubset() { return Subconjunto(BookName); } }
        public class eTrabajador : CLS_EmployeeBAL { }

        private static CLS_SubsetInfo Subconjunto(string bookName)
        {
            return Estructuras.Reporte(bookName, "SELECT * FROM [" + Estructuras.Tabla(bookName) + "]");
        }

        /// <summary>
        /// Agrega a los catalogos (en memoria; el llamador los guarda con Update) el tercero y los
        /// conceptos del CFDI que aun no esten: el receptor de un emitido es cliente, el emisor de un
        /// recibido es proveedor y el receptor de una nomina es empleado.
        /// </summary>
        public void FillAdditionalBooks(string Origen, string FileName, ref CLS_BookDataset Clientes, ref CLS_BookDataset Proveedores, ref CLS_BookDataset Empleados,
            ref CLS_BookDataset Productos, ref CLS_BookDataset ProductosProveedor, ref CLS_BookDataset ProductosTrabajador)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(FileName);
            XmlElement emisor = Elemento(doc, "Emisor"), receptor = Elemento(doc, "Receptor");
            string rfcEmisor = Valor(emisor, "Rfc"), rfcReceptor = Valor(receptor, "Rfc");
            if (Origen == "4")
                Agregar(ref Empleados, "Empleados", 2, rfcReceptor, rfcReceptor, Valor(receptor, "Nombre"));
            else if (Origen == "0")
                Agregar(ref Clientes, "Clientes", 2, rfcReceptor, rfcReceptor, Valor(receptor, "Nombre"));
            else
                Agregar(ref Proveedores, "Proveedores", 2, rfcEmisor, rfcEmisor, Valor(emisor, "Nombre"));
            foreach (XmlElement concepto in doc.GetElementsByTagName("Concepto", "http://www.sat.gob.mx/cfd/3"))
            {
                string clave = Valor(concepto, "NoIdentificacion") ?? Valor(concepto, "ClaveProdServ"), descripcion = Valor(concepto, "Descripcion");
                if (string.IsNullOrEmpty(clave))
                    continue;
                if (Origen == "4")
                    Agregar(ref ProductosTrabajador, "ProductosTrabajador", 2, rfcReceptor, clave, descripcion);
                else
                {
                    Agregar(ref Productos, "Productos", 1, clave, descripcion, Valor(concepto, "Unidad"));
                    if (Origen != "0")
                        Agregar(ref ProductosProveedor, "ProductosProveedor", 2, rfcEmisor, clave, descripcion);
                }
            }
        }

        private static XmlElement Elemento(XmlDocument doc, string name)
        {
            return doc.GetElementsByTagName(name, "http://www.sat.gob.mx/cfd/3").Cast<XmlElement>().FirstOrDefault();
        }

        private static string Valor(XmlElement element, string name)
        {
            XmlAttribute attribute = element == null ? null : element.Attributes.Cast<XmlAttribute>().FirstOrDefault(a => string.Equals(a.LocalName, name, StringComparison.OrdinalIgnoreCase));
            return attribute == null ? null : attribute.Value;
        }

        /// <summary>Agrega el renglon si ni el libro ni el conjunto en memoria tienen ya sus primeros campos (la llave).</summary>
        private static void Agregar(ref CLS_BookDataset dataset, string bookName, int llave, params string[] valores)
        {
            if (string.IsNullOrEmpty(valores[0]))
                return;
            if (dataset == null)
                dataset = new CLS_BookDataset(bookName, "1 = 0");
            if (dataset.HeaderTable == null)
                return;
            DataTable table = dataset.HeaderTable;
            string[] campos = new CLS_Template(bookName).Fields.Where(f => f.SectionType != 'D').Select(f => f.FieldName).Take(valores.Length).ToArray();
            if (campos.Length < valores.Length)
                return;
            if (table.Rows.Cast<DataRow>().Any(r => Enumerable.Range(0, llave).All(i => string.Equals(r[campos[i]].ToString(), valores[i], StringComparison.OrdinalIgnoreCase))))
                return;
            string where = string.Join(" AND ", Enumerable.Range(0, llave).Select(i => "[" + campos[i] + "] = " + Libros.Texto(valores[i])));
            if (new CLS_BookDataset(bookName, where).HeaderTable.Rows.Count > 0)
                return;
            DataRow row = table.NewRow();
            for (int i = 0; i < valores.Length; i++)
                row[campos[i]] = (object)valores[i] ?? DBNull.Value;
            table.Rows.Add(row);
        }
    }

    /// <summary>Empresas registradas en el libro de empresas contables.</summary>
    public class CLS_ComConBAL
    {
        private const string BookName = "gCompCon";

        public List<CLS_CompConInfo> GetEntityObjects()
        {
            if (string.IsNullOrEmpty(new CLS_MAESTRA().GetHeaderTableName(BookName)))
                return new List<CLS_CompConInfo>();
            return Libros.Leer(BookName, null, null).Rows.Cast<DataRow>().Select(r => Libros.Entidad<CLS_CompConInfo>(r, new { Id = "Id", Rfc = "Rfc", RazonSocial = "RazonSocial" })).ToList();
        }
    }
}

namespace LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.Complementos
{
    using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.InternalBooks;
    using Estructuras = LORVAVEX.MINETRA.Satelites.Guardata.Core.Estructuras;

    /// <summary>Subconjuntos y botones de los pagos a proveedores y de clientes.</summary>
    public class CLS_RecepcionPagosBAL
    {
        public CLS_SubsetInfo GetOrCreateSubsetGenericPagosProveedoresClientes(int ModuleId, string SubsetName)
        {
            return Estructuras.Reporte(SubsetName, "SELECT * FROM [" + Estructuras.Tabla(new CLS_ComplementosPagosBAL().BookName2) + "]");
        }

        /// <summary>Agrega al subconjunto los botones de vista previa y de exportacion a Excel.</summary>
        public void AddBotonesVisualesToSubsetPagosProveedoresClientes(int SubsetId, int ModuleId)
        {
            CLS_Button buttons = new CLS_Button();
            foreach (string prompt in new[] { "Vista previa", "Exportar a Excel" })
                if (buttons.FindBy(new CLS_ButtonInfo { IdConfiguracion = SubsetId, Prompt = prompt }).Count == 0)
                    buttons.Save(new CLS_ButtonInfo { IdConfiguracion = SubsetId, Prompt = prompt, Description = prompt, Enabled = true, ProcessType = CLS_ButtonInfo.eType.Reporte });
        }
    }
}
