/*
 * Checks the reports, dashboard, cube, books and customer and supplier screens the add-on sets up
 * in the host's eBook system, and runs several of the reports on SAT master data seeded through
 * DatosSAT. Most GetOrCreate calls are made twice or more to show they keep one record. Report
 * tests seed issued (origin 0) and received (origin 3) invoices plus payment-type records, and
 * check that only the invoices of the period are counted. An invoice XML is also parsed and saved
 * through the IO and master business layers before being searched by date.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.InternalBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.InternalBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.PROCNASA.GLOBAL;
using cfdv3_3 = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_3;
using Xunit;

namespace AuditaNETCore.Tests
{
    /// <summary>Report definitions, SAT invoice queries, payment-complement books, the yearly dashboard, customer/supplier screens.</summary>
    [Collection("Empresa")]
    public class ReportesTests
    {
        private readonly Empresa empresa;

        public ReportesTests(Empresa empresa)
        {
            this.empresa = empresa;
        }

        [Fact]
        public void GetOrCreateReportReporteFacturaResumen_SavesTheReportOnce_OnTheBookTables_ThatCountsInvoicesOnly()
        {
            var bal = new CLS_gMaestraSAT_BAL();
            // The first call creates the report and returns its id; the second call below returns
            // 0, so 0 means the report already existed.
            int id = bal.GetOrCreateReportReporteFacturaResumen();

            CLS_ReportInfo report = new CLS_ReportBAL().GetReport("ResumenFacturasAlcohol");
            Assert.True(id > 0);
            Assert.Equal(id, report.Id);
            // The stored SQL has its @@TABLENAME placeholder replaced by the header table of the
            // AUDITA book.
            Assert.DoesNotContain("@@TABLENAME", report.SQLStatement);
            Assert.Contains(new CLS_MAESTRA().GetHeaderTableName("AUDITA"), report.SQLStatement);
            Assert.Equal(0, bal.GetOrCreateReportReporteFacturaResumen());
            // An invoice of 100 and a zero-total payment record to the same receiver in March
            // 2016.
            DatosSAT.Maestra("1F2E3D4C-0162-4A5B-8C7D-000000000001", "0", Empresa.Rfc, "RES010101AA1", new DateTime(2016, 3, 10), 100);
            DatosSAT.Maestra("1F2E3D4C-0162-4A5B-8C7D-000000000002", "0", Empresa.Rfc, "RES010101AA1", new DateTime(2016, 3, 11), 0, "Pago");
            DataTable resumen = DatosSAT.Reporte("ResumenFacturasAlcohol", "DE", new DateTime(2016, 3, 1), "HASTA", new DateTime(2016, 3, 31));
            // Facturas is 1: the payment record is not counted.
            Assert.Equal(1, Convert.ToInt32(resumen.Select("RFCReceptorSAT = 'RES010101AA1'")[0]["Facturas"]));
        }

        /// <summary>Sales by customer and by product, purchases by supplier and by product of a period: issued (origin 0) and received (origin 3) invoices of the SAT master, not their payment CFDI.</summary>
        [Fact]
        public void VentasYComprasAlcohol_GroupTheIssuedAndReceivedInvoicesOfThePeriod()
        {
            // Seven UUIDs ending in 1 to 7; those ending in 8 and 9 are built in the loop below.
            string[] v = Enumerable.Range(1, 7).Select(i => "1F2E3D4C-0161-4A5B-8C7D-00000000000" + i).ToArray();
            // Sales of May 2017: v[0] and v[1] to CLA010101AA1 (100 + 200, the second at 18:00 on
            // May 31), v[2] to CLB010101BB1 for 50, and v[3] on June 1, outside the month.
            DatosSAT.Comprobante(v[0], DatosSAT.Maestra(v[0], "0", Empresa.Rfc, "CLA010101AA1", new DateTime(2017, 5, 10), 100), "03", new DateTime(2017, 5, 10), new object[] { "50202203", "VINO", 2, 100 });
            DatosSAT.Comprobante(v[1], DatosSAT.Maestra(v[1], "0", Empresa.Rfc, "CLA010101AA1", new DateTime(2017, 5, 31, 18, 0, 0), 200), "03", new DateTime(2017, 5, 31),
                new object[] { "50202203", "VINO", 1, 60 }, new object[] { "50202206", "TEQUILA", 1, 140 });
            DatosSAT.Comprobante(v[2], DatosSAT.Maestra(v[2], "0", Empresa.Rfc, "CLB010101BB1", new DateTime(2017, 5, 15), 50), "03", new DateTime(2017, 5, 15), new object[] { "50202206", "TEQUILA", 1, 50 });
            DatosSAT.Comprobante(v[3], DatosSAT.Maestra(v[3], "0", Empresa.Rfc, "CLB010101BB1", new DateTime(2017, 6, 1), 999), "03", new DateTime(2017, 6, 1), new object[] { "50202206", "TEQUILA", 9, 999 });
            // Purchases: v[4] from PRA010101AA1 for 300 with ten VINO, then v[5] (30) and v[6]
            // (70) with no concepts.
            DatosSAT.Comprobante(v[4], DatosSAT.Maestra(v[4], "3", "PRA010101AA1", Empresa.Rfc, new DateTime(2017, 5, 12), 300), "03", new DateTime(2017, 5, 12), new object[] { "50202203", "VINO", 10, 300 });
            DatosSAT.Maestra(v[5], "3", "PRA010101AA1", Empresa.Rfc, new DateTime(2017, 5, 20), 30);
            DatosSAT.Maestra(v[6], "3", "PRB010101BB1", Empresa.Rfc, new DateTime(2017, 5, 21), 70);
            // Payment-type records of zero total, one received from PRB010101BB1 and one issued to
            // CLB010101BB1, which none of the expected values below include.
            foreach (string[] pago in new[] { new[] { "8", "3", "PRB010101BB1", Empresa.Rfc }, new[] { "9", "0", Empresa.Rfc, "CLB010101BB1" } })
            {
                string uuid = "1F2E3D4C-0161-4A5B-8C7D-00000000000" + pago[0];
                DatosSAT.Comprobante(uuid, DatosSAT.Maestra(uuid, pago[1], pago[2], pago[3], new DateTime(2017, 5, 22), 0, "Pago"), "", new DateTime(2017, 5, 22), new object[] { "84111506", "Pago", 1, 0 });
            }
            var bal = new CLS_gMaestraSAT_BAL();
            // Each report definition is made before it is run.
            bal.GetOrCreateReportReporteVentasxCliente();
            bal.GetOrCreateReportReporteVentasxProducto();
            bal.GetOrCreateReportReporteComprasxProveedor();
            bal.GetOrCreateReportReporteComprasxProducto();

            // Name/value pairs for the report's two date parameters, covering May 1 to May 31.
            object[] mayo = { "TRANSFECHA", new DateTime(2017, 5, 1), "TRANSFECHA1", new DateTime(2017, 5, 31) };
            // Each row becomes column:number:number with 0.## formatting, so 300.00 compares as
            // 300.
            Func<string, string, string, string, string[]> filas = (reporte, a, b, c) =>
                DatosSAT.Reporte(reporte, mayo).Rows.Cast<DataRow>().Select(r => r[a] + ":" + Convert.ToDecimal(r[b]).ToString("0.##") + ":" + Convert.ToDecimal(r[c]).ToString("0.##")).ToArray();
            // CLA has 2 invoices totalling 300; CLB has 1 of 50, since the June invoice and the
            // payment record fall out.
            Assert.Equal(new[] { "CLA010101AA1:2:300", "CLB010101BB1:1:50" }, filas("VentasAlcohol", "RFC", "Facturas", "Total"));
            // TEQUILA: quantity 1 + 1 = 2, amount 140 + 50 = 190; VINO: 2 + 1 = 3, 100 + 60 = 160.
            Assert.Equal(new[] { "TEQUILA:2:190", "VINO:3:160" }, filas("VentaProductoAlcohol", "Producto", "Cantidad", "Importe"));
            // PRA: 300 + 30 over 2 invoices; PRB: one invoice of 70, its payment record left out.
            Assert.Equal(new[] { "PRA010101AA1:2:330", "PRB010101BB1:1:70" }, filas("ComprasProveedorAlcohol", "RFC", "Facturas", "Total"));
            // Only v[4] has concepts among the purchases, so the product report holds its ten VINO
            // for 300.
            Assert.Equal(new[] { "VINO:10:300" }, filas("ComprasProductoAlcohol", "Producto", "Cantidad", "Importe"));
        }

        [Fact]
        public void GetEntityObjectsByFechas_FindsASavedInvoice_OnlyInItsPeriod_AndTheCubeIsMadeOnce()
        {
            const string uuid = "1F2E3D4C-0031-4A5B-8C7D-000000000031";
            // A CFDI 3.3 issued by CCC030303CC3 to DDD040404DD4, stamped June 15, 2018, with one
            // concept of 100 and a total of 116.
            string file = Path.Combine(empresa.Carpeta, uuid + ".xml");
            File.WriteAllText(file, @"<?xml version=""1.0"" encoding=""utf-8""?>
<cfdi:Comprobante xmlns:cfdi=""http://www.sat.gob.mx/cfd/3"" xmlns:tfd=""http://www.sat.gob.mx/TimbreFiscalDigital"" Version=""3.3"" Serie=""R"" Folio=""31"" Fecha=""2018-06-15T10:30:00"" FormaPago=""03"" SubTotal=""100.00"" Moneda=""MXN"" Total=""116.00"" TipoDeComprobante=""I"" MetodoPago=""PUE"" LugarExpedicion=""64000"" NoCertificado=""00001000000000000001"" Certificado="""" Sello="""">
  <cfdi:Emisor Rfc=""CCC030303CC3"" Nombre=""Emisor Reporte"" RegimenFiscal=""601""/>
  <cfdi:Receptor Rfc=""DDD040404DD4"" Nombre=""Receptor Reporte"" UsoCFDI=""G03""/>
  <cfdi:Conceptos><cfdi:Concepto ClaveProdServ=""84111506"" Cantidad=""1"" ClaveUnidad=""E48"" Descripcion=""Servicio"" ValorUnitario=""100.00"" Importe=""100.00""/></cfdi:Conceptos>
  <cfdi:Complemento><tfd:TimbreFiscalDigital Version=""1.1"" UUID=""" + uuid + @""" FechaTimbrado=""2018-06-15T10:31:12"" RfcProvCertif=""PAC010101AB1"" SelloCFD="""" NoCertificadoSAT=""00001000000000000002"" SelloSAT=""""/></cfdi:Complemento>
</cfdi:Comprobante>");
            // The company info carries the issuer's RFC before the file is checked and parsed.
            var io = new CLS_IoXML_BAL { DalvatixInfo = new CLS_CompaniaInfo { Rfc = "CCC030303CC3" } };
            Assert.True(io.IsValid(file));
            // GetXMLInfo3_3 fills the master record from the raw XML text and the Comprobante
            // loaded from the same file.
            CLS_gMaestraInfo info = io.GetXMLInfo3_3(new CLS_gMaestraInfo { XML = io.ReadTextFile(file) }, cfdv3_3.Comprobante.LoadFromFile(file), new CLS_BitacoraInfo());
            var bal = new CLS_gMaestraSAT_BAL();
            bal.Save(info, file, null);

            // Searching by receiver and voucher type: June holds the invoice, July returns no
            // rows.
            DataTable junio = bal.GetEntityObjectsByFechas(new DateTime(2018, 6, 1), new DateTime(2018, 6, 30), info.TipoComprobante, "DDD040404DD4");
            DataTable julio = bal.GetEntityObjectsByFechas(new DateTime(2018, 7, 1), new DateTime(2018, 7, 31), info.TipoComprobante, "DDD040404DD4");
            Assert.Equal(uuid, Assert.Single(junio.Rows.Cast<DataRow>())[new CLS_gMaestraSATFieldNames().uuid]);
            Assert.Empty(julio.Rows);

            // Called twice; FindBy still finds a single cube of that name, tied to the monthly
            // verified-data report and with a file attached.
            bal.CreateClientSupplierCube();
            bal.CreateClientSupplierCube();
            CLS_OLAPCubeInfo cubo = Assert.Single(new CLS_OLAPCube().FindBy(new CLS_OLAPCubeInfo { Name = "CFDI IN/OUT (USD)" }));
            Assert.Equal(new CLS_ReportBAL().GetReport("CFDI Mensual por Datos Verificados").Id, cubo.ReportSourceId);
            Assert.NotNull(new CLS_FileAttach().GetFileAttach("CFDI IN/OUT (USD)", cubo.Id, true).FileData);
        }

        [Fact]
        public void ComplementosPagosSAT_BooksAreInstalled_WithTheSATFieldNames()
        {
            var bal = new CLS_ComplementosPagosSATBAL();
            var maestra = new CLS_MAESTRA();
            // Each of the six payment-complement books has its header table on the book
            // connection.
            foreach (string libro in new[] { bal.BookName, bal.BookName2, bal.BookName3, bal.BookName4, bal.BookName5, bal.BookName6 })
                Assert.True(SqlHelper.TableExists(maestra.GetHeaderTableName(libro), CONFIG.CONN_STRING_BOOK), libro);
            // WHERE 1 = 0 returns no rows but the table's columns, enough to check the Monto field
            // name.
            DataTable pagos = SqlHelper.ExecuteDatatable("SELECT * FROM " + maestra.GetHeaderTableName(bal.BookName2) + " WHERE 1 = 0", CONFIG.CONN_STRING_BOOK);
            Assert.Contains(bal.FieldName2.Monto, pagos.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        }

        /// <summary>The payment report of a month (GetRepSubPagosAnt): the received payments of the payment complement books, with their related invoices.</summary>
        [Fact]
        public void GetRepSubPagosAnt_GivesTheReceivedPaymentsOfTheMonth_WithTheirInvoices()
        {
            const string abril = "1F2E3D4C-0162-4A5B-8C7D-000000000001", mayo = "1F2E3D4C-0162-4A5B-8C7D-000000000002";
            // abril: stamped April 21, paid April 20, 1500 MXN covering invoice A with 1000 and
            // invoice B with 500 of its 800.
            DatosSAT.Pago(DatosSAT.Maestra(abril, "3", "PRC010101CC1", Empresa.Rfc, new DateTime(2022, 4, 21), 0, "Pago"), "2022-04-20T12:00:00", "MXN", "1500.00",
                new[] { "1F2E3D4C-0162-4A5B-8C7D-00000000000A", "1000.00", "1000.00" }, new[] { "1F2E3D4C-0162-4A5B-8C7D-00000000000B", "800.00", "500.00" });
            // mayo: stamped April 30 but paid May 2, 300 more to invoice B.
            DatosSAT.Pago(DatosSAT.Maestra(mayo, "3", "PRC010101CC1", Empresa.Rfc, new DateTime(2022, 4, 30), 0, "Pago"), "2022-05-02T09:00:00", "MXN", "300.00",
                new[] { "1F2E3D4C-0162-4A5B-8C7D-00000000000B", "300.00", "300.00" });
            var bal = new CLS_ComplementosPagosSATBAL();

            // Month 4 with the flags True/False gives only abril's two invoice rows, so the month
            // follows the payment date, not the stamp; each row repeats the whole 1500 payment.
            DataRow[] pagos = bal.GetRepSubPagosAnt("2022", "4", Empresa.Rfc, "True", "False").Rows.Cast<DataRow>().ToArray();
            Assert.All(pagos, p => Assert.Equal(abril, p["UUIDPago"].ToString()));
            Assert.All(pagos, p => Assert.Equal(1500m, Convert.ToDecimal(p["MontoPagoSAT"])));
            Assert.Equal(new[] { "1F2E3D4C-0162-4A5B-8C7D-00000000000A:1000", "1F2E3D4C-0162-4A5B-8C7D-00000000000B:500" },
                pagos.Select(p => p["IdDocumentoSAT"] + ":" + Convert.ToDecimal(p["ImpPagadoSAT"]).ToString("0.##")));
            // With the fourth argument set to False the same month gives 3 rows instead of 2.
            Assert.Equal(3, bal.GetRepSubPagosAnt("2022", "4", Empresa.Rfc, "False", "False").Rows.Count);
            // An empty year gives no rows.
            Assert.Empty(bal.GetRepSubPagosAnt("", "4", Empresa.Rfc, "True", "False").Rows);
        }

        [Fact]
        public void GetOrCreateEmpresaVsSATAnual_SavesTheDashboardWithItsXml_AndKeepsItsId()
        {
            var bal = new CLS_DashboardDefaultBAL();
            // Unlike the report above, repeated calls return the same dashboard id rather than 0.
            int id = bal.GetOrCreateEmpresaVsSATAnual();

            var tableros = new CLS_DashboardBAL();
            CLS_DashboardInfo tablero = tableros.GetEntityObject(id);
            Assert.True(id > 0);
            Assert.Equal(CLS_DashboardDefaultBAL.EmpresaVsSATAnual, tablero.Name);
            // The stored layout is XML text, checked only by its leading '<'.
            Assert.StartsWith("<", tablero.XMLContent.TrimStart());
            Assert.Equal(id, bal.GetOrCreateEmpresaVsSATAnual());
            Assert.Equal(id, tableros.GetId(CLS_DashboardDefaultBAL.EmpresaVsSATAnual));
        }

        /// <summary>The invoices report of a customer (ClientesFacturas, on the host's master gMaestra) by the customer's code, its RFC.</summary>
        [Fact]
        public void GetorCreateReportFacturasCliente_GivesTheInvoicesOfTheCustomer()
        {
            var maestra = new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_gMaestraBAL();
            // Three invoices on the host's master: two to CLC010101CC1 on February 12 and 5, one
            // to CLD010101DD1.
            foreach (var f in new[] { new { U = "1F2E3D4C-0164-4A5B-8C7D-000000000002", R = "CLC010101CC1", D = 12 }, new { U = "1F2E3D4C-0164-4A5B-8C7D-000000000001", R = "CLC010101CC1", D = 5 },
                new { U = "1F2E3D4C-0164-4A5B-8C7D-000000000003", R = "CLD010101DD1", D = 8 } })
                maestra.Save(new CLS_gMaestraInfo { uuid = f.U, Origen = "0", RFCEmisor = Empresa.Rfc, RFCReceptor = f.R, FechaTimbrado = new DateTime(2021, 2, f.D), FechaFacturacion = new DateTime(2021, 2, f.D), Total = 116 }, null, null);
            new CLS_Clientes_BAL().getorCreateReportFacturasCliente();

            // Only CLC's two invoices come back, the February 5 one first although it was saved
            // second.
            Assert.Equal(new[] { "1F2E3D4C-0164-4A5B-8C7D-000000000001", "1F2E3D4C-0164-4A5B-8C7D-000000000002" },
                DatosSAT.Reporte("ClientesFacturas", "r_Codigo", "CLC010101CC1").Rows.Cast<DataRow>().Select(r => r["uuid"].ToString()));
        }

        [Fact]
        public void CustomerAndSupplierSubsets_GetTheirReportAndButtonsOnce()
        {
            var clientes = new CLS_Clientes_BAL();
            CLS_SubsetInfo subset = clientes.createDefaultSubset();
            // Adding buttons twice still leaves just the two buttons checked below.
            clientes.addButontoSubset(subset.Id);
            clientes.addButontoSubset(subset.Id);

            CLS_SubsetInfo guardado = new CLS_SubSet().GetSubSetConfiguration("CLIENTES");
            Assert.Equal(subset.Id, guardado.Id);
            // The saved subset is the CLIENTES one and takes its rows from the ClientesFacturas
            // report.
            Assert.Equal(new CLS_ReportBAL().GetReport("ClientesFacturas").Id, guardado.SourceId);
            Assert.Equal(new[] { "Descripción del cliente", "Enviar estado de cuenta" },
                new CLS_Button().FindBy(new CLS_ButtonInfo { IdConfiguracion = subset.Id }).Select(b => b.Prompt).OrderBy(p => p));
            // The statement button passes the default print format id as its last parameter.
            Assert.EndsWith("-iOutputFormatId=" + new CLS_gComproanteSAT_BAL().GetOrCreateDefaultFormatPrint(),
                new CLS_Button().FindBy(new CLS_ButtonInfo { IdConfiguracion = subset.Id, Prompt = "Enviar estado de cuenta" }).Single().ExeParameters);

            var proveedores = new CLS_Proveedores_BAL();
            int proveedor = proveedores.createDefaultSubset().Id;
            proveedores.addButontoSubset(proveedor);
            // The supplier subset also ends with two buttons after one call.
            Assert.Equal(2, new CLS_Button().FindBy(new CLS_ButtonInfo { IdConfiguracion = proveedor }).Count);
            // getOrCreateProductSupplierSubset returns a subset linked to a source.
            Assert.True(proveedores.getOrCreateProductSupplierSubset().SourceId > 0);
        }

        [Fact]
        public void CustomerAndSupplierSetup_RunThreeTimes_KeepsTheReportsAndOneViewOfEach()
        {
            // Three full setup rounds, so a repeat that added reports or views would show in the
            // counts below.
            for (int vez = 0; vez < 3; vez++)
            {
                var clientes = new CLS_Clientes_BAL();
                clientes.getOrCreateDefaultView();
                clientes.createDefaultSubset();
                clientes.getOrCreateProductClientSubset();
                new CLS_Proveedores_BAL().getOrCreateDefaultView();
            }

            var reportes = new CLS_ReportBAL();
            // Both customer reports keep the Direct type after the repeats.
            Assert.Equal(CLS_ReportInfo.eReportType.Direct, reportes.GetReport("ClientesProductos").ReportType);
            Assert.Equal(CLS_ReportInfo.eReportType.Direct, reportes.GetReport("ClientesFacturas").ReportType);
            // Counted with a parameterised query on the host's element table: one view of each
            // name.
            foreach (string vista in new[] { "Clientes", "Carga de Facturas Proveedores" })
                Assert.Equal(1, Convert.ToInt32(SqlHelper.ExecuteDatatable("SELECT COUNT(*) FROM EBOOK_ELEMENTOS WHERE Tipo = 'VISTA' AND Nombre = @Nombre", new Hashtable { { "Nombre", vista } }, CONFIG.SystemConnectionString, 30).Rows[0][0]));
        }
    }
}
