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
    /// <summary>Report definitions (J33), SAT invoice queries (J34), payment-complement books (J35), the yearly dashboard (J36), customer/supplier screens (J39).</summary>
    [Collection("Empresa")]
    public class ReportesTests
    {
        private readonly Empresa empresa;

        public ReportesTests(Empresa empresa)
        {
            this.empresa = empresa;
        }

        [Fact]
        public void GetOrCreateReportReporteFacturaResumen_SavesTheReportOnce_OnTheBookTables()
        {
            var bal = new CLS_gMaestraSAT_BAL();
            int id = bal.GetOrCreateReportReporteFacturaResumen();

            CLS_ReportInfo report = new CLS_ReportBAL().GetReport("ResumenFacturasAlcohol");
            Assert.True(id > 0);
            Assert.Equal(id, report.Id);
            Assert.DoesNotContain("@@TABLENAME", report.SQLStatement);
            Assert.Contains(new CLS_MAESTRA().GetHeaderTableName("AUDITA"), report.SQLStatement);
            Assert.Equal(0, bal.GetOrCreateReportReporteFacturaResumen());
        }

        [Fact]
        public void GetEntityObjectsByFechas_FindsASavedInvoice_OnlyInItsPeriod_AndTheCubeIsMadeOnce()
        {
            const string uuid = "1F2E3D4C-0031-4A5B-8C7D-000000000031";
            string file = Path.Combine(empresa.Carpeta, uuid + ".xml");
            File.WriteAllText(file, @"<?xml version=""1.0"" encoding=""utf-8""?>
<cfdi:Comprobante xmlns:cfdi=""http://www.sat.gob.mx/cfd/3"" xmlns:tfd=""http://www.sat.gob.mx/TimbreFiscalDigital"" Version=""3.3"" Serie=""R"" Folio=""31"" Fecha=""2018-06-15T10:30:00"" FormaPago=""03"" SubTotal=""100.00"" Moneda=""MXN"" Total=""116.00"" TipoDeComprobante=""I"" MetodoPago=""PUE"" LugarExpedicion=""64000"" NoCertificado=""00001000000000000001"" Certificado="""" Sello="""">
  <cfdi:Emisor Rfc=""CCC030303CC3"" Nombre=""Emisor Reporte"" RegimenFiscal=""601""/>
  <cfdi:Receptor Rfc=""DDD040404DD4"" Nombre=""Receptor Reporte"" UsoCFDI=""G03""/>
  <cfdi:Conceptos><cfdi:Concepto ClaveProdServ=""84111506"" Cantidad=""1"" ClaveUnidad=""E48"" Descripcion=""Servicio"" ValorUnitario=""100.00"" Importe=""100.00""/></cfdi:Conceptos>
  <cfdi:Complemento><tfd:TimbreFiscalDigital Version=""1.1"" UUID=""" + uuid + @""" FechaTimbrado=""2018-06-15T10:31:12"" RfcProvCertif=""PAC010101AB1"" SelloCFD="""" NoCertificadoSAT=""00001000000000000002"" SelloSAT=""""/></cfdi:Complemento>
</cfdi:Comprobante>");
            var io = new CLS_IoXML_BAL { DalvatixInfo = new CLS_CompaniaInfo { Rfc = "CCC030303CC3" } };
            Assert.True(io.IsValid(file));
            CLS_gMaestraInfo info = io.GetXMLInfo3_3(new CLS_gMaestraInfo { XML = io.ReadTextFile(file) }, cfdv3_3.Comprobante.LoadFromFile(file), new CLS_BitacoraInfo());
            var bal = new CLS_gMaestraSAT_BAL();
            bal.Save(info, file, null);

            DataTable junio = bal.GetEntityObjectsByFechas(new DateTime(2018, 6, 1), new DateTime(2018, 6, 30), info.TipoComprobante, "DDD040404DD4");
            DataTable julio = bal.GetEntityObjectsByFechas(new DateTime(2018, 7, 1), new DateTime(2018, 7, 31), info.TipoComprobante, "DDD040404DD4");
            Assert.Equal(uuid, Assert.Single(junio.Rows.Cast<DataRow>())[new CLS_gMaestraSATFieldNames().uuid]);
            Assert.Empty(julio.Rows);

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
            foreach (string libro in new[] { bal.BookName, bal.BookName2, bal.BookName3, bal.BookName4, bal.BookName5, bal.BookName6 })
                Assert.True(SqlHelper.TableExists(maestra.GetHeaderTableName(libro), CONFIG.CONN_STRING_BOOK), libro);
            DataTable pagos = SqlHelper.ExecuteDatatable("SELECT * FROM " + maestra.GetHeaderTableName(bal.BookName2) + " WHERE 1 = 0", CONFIG.CONN_STRING_BOOK);
            Assert.Contains(bal.FieldName2.Monto, pagos.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        }

        [Fact]
        public void GetOrCreateEmpresaVsSATAnual_SavesTheDashboardWithItsXml_AndKeepsItsId()
        {
            var bal = new CLS_DashboardDefaultBAL();
            int id = bal.GetOrCreateEmpresaVsSATAnual();

            var tableros = new CLS_DashboardBAL();
            CLS_DashboardInfo tablero = tableros.GetEntityObject(id);
            Assert.True(id > 0);
            Assert.Equal(CLS_DashboardDefaultBAL.EmpresaVsSATAnual, tablero.Name);
            Assert.StartsWith("<", tablero.XMLContent.TrimStart());
            Assert.Equal(id, bal.GetOrCreateEmpresaVsSATAnual());
            Assert.Equal(id, tableros.GetId(CLS_DashboardDefaultBAL.EmpresaVsSATAnual));
        }

        [Fact]
        public void CustomerAndSupplierSubsets_GetTheirReportAndButtonsOnce()
        {
            var clientes = new CLS_Clientes_BAL();
            CLS_SubsetInfo subset = clientes.createDefaultSubset();
            clientes.addButontoSubset(subset.Id);
            clientes.addButontoSubset(subset.Id);

            CLS_SubsetInfo guardado = new CLS_SubSet().GetSubSetConfiguration("CLIENTES");
            Assert.Equal(subset.Id, guardado.Id);
            Assert.Equal(new CLS_ReportBAL().GetReport("ClientesFacturas").Id, guardado.SourceId);
            Assert.Equal(new[] { "Descripción del cliente", "Enviar estado de cuenta" },
                new CLS_Button().FindBy(new CLS_ButtonInfo { IdConfiguracion = subset.Id }).Select(b => b.Prompt).OrderBy(p => p));

            var proveedores = new CLS_Proveedores_BAL();
            int proveedor = proveedores.createDefaultSubset().Id;
            proveedores.addButontoSubset(proveedor);
            Assert.Equal(2, new CLS_Button().FindBy(new CLS_ButtonInfo { IdConfiguracion = proveedor }).Count);
            Assert.True(proveedores.getOrCreateProductSupplierSubset().SourceId > 0);
        }

        [Fact]
        public void CustomerAndSupplierSetup_RunThreeTimes_KeepsTheReportsAndOneViewOfEach()
        {
            for (int vez = 0; vez < 3; vez++)
            {
                var clientes = new CLS_Clientes_BAL();
                clientes.getOrCreateDefaultView();
                clientes.createDefaultSubset();
                clientes.getOrCreateProductClientSubset();
                new CLS_Proveedores_BAL().getOrCreateDefaultView();
            }

            var reportes = new CLS_ReportBAL();
            Assert.Equal(CLS_ReportInfo.eReportType.Direct, reportes.GetReport("ClientesProductos").ReportType);
            Assert.Equal(CLS_ReportInfo.eReportType.Direct, reportes.GetReport("ClientesFacturas").ReportType);
            foreach (string vista in new[] { "Clientes", "Carga de Facturas Proveedores" })
                Assert.Equal(1, Convert.ToInt32(SqlHelper.ExecuteDatatable("SELECT COUNT(*) FROM EBOOK_ELEMENTOS WHERE Tipo = 'VISTA' AND Nombre = @Nombre", new Hashtable { { "Nombre", vista } }, CONFIG.SystemConnectionString, 30).Rows[0][0]));
        }
    }
}
