using System;
using System.Data;
using System.IO;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.ERP;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using cfdv3_3 = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_3;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ERP;
using LORVAVEX.PROCNASA.BusinessLayer;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.PROCNASA.GLOBAL;
using Xunit;

namespace AuditaNETCore.Tests
{
    /// <summary>ERP payments (book PagosERP): capture, the external ERP table, the project switch.</summary>
    [Collection("Empresa")]
    public class PagosERPTests
    {
        private readonly Empresa empresa;

        public PagosERPTests(Empresa empresa)
        {
            this.empresa = empresa;
        }

        private static CLS_PagosERPInfo Pago(string docto, string rfc, double monto)
        {
            return new CLS_PagosERPInfo
            {
                NoDocumentoPago = docto, RFCProveedor = rfc, RazonSocialProveedor = "Proveedor " + docto, ClaveProveedor = "C1",
                FechaPago = new DateTime(2023, 3, 15), FechaRegistro = new DateTime(2023, 3, 16), FechaFacturacion = new DateTime(2023, 3, 1),
                Moneda = "MXN", TipoCambio = 1, MontoPago = monto, MetodoPago = "PPD", FormaPago = "03", Parcialidad = "1",
                UUIDPago = Guid.NewGuid().ToString(), UUIDFactura = Guid.NewGuid().ToString(), Comentarios = "", Version = "4.0",
                SaldoFactura = 1, ImportePagado = monto, ImporteFactura = monto, TipoCambioDR = 1
            };
        }

        [Fact]
        public void Save_GetEntityObject_DeletePagoByDoctoPago()
        {
            var bal = new CLS_PagosERP_BAL();
            int id = bal.Save(Pago("PAG-001", "AAA010101AAA", 1500.5));
            var leido = bal.GetEntityObject(id);
            Assert.Equal("PAG-001", leido.NoDocumentoPago);
            Assert.Equal(1500.5, leido.MontoPago);
            Assert.Equal(1, bal.DeletePagoByDoctoPago("PAG-001"));
            Assert.Null(bal.GetEntityObject(id));
        }

        /// <summary>J27: el reporte usp_RPT_PAGOS_ERP junta el pago del ERP con su CFDI de pago (pago10) del maestro SAT por UUID.</summary>
        [Fact]
        public void CargarReporte_UneElPagoDelERPConSuCFDIDePagoTimbrado()
        {
            string uuid = Guid.NewGuid().ToString().ToUpper();
            string file = Path.Combine(empresa.Carpeta, uuid + ".xml");
            File.WriteAllText(file, @"<?xml version=""1.0"" encoding=""utf-8""?>
<cfdi:Comprobante xmlns:cfdi=""http://www.sat.gob.mx/cfd/3"" xmlns:tfd=""http://www.sat.gob.mx/TimbreFiscalDigital"" Version=""3.3"" Serie=""P"" Folio=""9"" Fecha=""2023-03-15T10:00:00"" SubTotal=""0"" Moneda=""XXX"" Total=""0"" TipoDeComprobante=""P"" LugarExpedicion=""64000"" NoCertificado="""" Certificado="""" Sello="""">
  <cfdi:Emisor Rfc=""AAA010101AAA"" Nombre=""Empresa Ejemplo"" RegimenFiscal=""601""/>
  <cfdi:Receptor Rfc=""EEE010101EEE"" Nombre=""Cliente"" UsoCFDI=""P01""/>
  <cfdi:Conceptos><cfdi:Concepto ClaveProdServ=""84111506"" Cantidad=""1"" ClaveUnidad=""ACT"" Descripcion=""Pago"" ValorUnitario=""0"" Importe=""0""/></cfdi:Conceptos>
  <cfdi:Complemento>
    <tfd:TimbreFiscalDigital Version=""1.1"" UUID=""" + uuid + @""" FechaTimbrado=""2023-03-15T10:01:00"" RfcProvCertif=""PAC010101AB1"" SelloCFD="""" NoCertificadoSAT="""" SelloSAT=""""/>
    <pago10:Pagos xmlns:pago10=""http://www.sat.gob.mx/Pagos"" Version=""1.0"">
      <pago10:Pago FechaPago=""2023-03-15T12:00:00"" FormaDePagoP=""03"" MonedaP=""MXN"" Monto=""980.00"">
        <pago10:DoctoRelacionado IdDocumento=""1F2E3D4C-0011-4A5B-8C7D-000000000011"" MonedaDR=""MXN"" MetodoDePagoDR=""PPD"" NumParcialidad=""1"" ImpSaldoAnt=""980.00"" ImpPagado=""980.00"" ImpSaldoInsoluto=""0.00""/>
      </pago10:Pago>
    </pago10:Pagos>
  </cfdi:Complemento>
</cfdi:Comprobante>");
            var io = new CLS_IoXML_BAL { DalvatixInfo = new CLS_CompaniaInfo { Rfc = "AAA010101AAA" } };
            Assert.True(io.IsValid(file));
            var info = io.GetXMLInfo3_3(new CLS_gMaestraInfo { XML = io.ReadTextFile(file) }, cfdv3_3.Comprobante.LoadFromFile(file), new CLS_BitacoraInfo());
            info.FechaPago = Convert.ToDateTime(io.GetPagos()[0].FechaPago); // como el importador (CLS_gMaestraSAT_DAL.5)
            info.MontoPago = Convert.ToDecimal(io.GetPagos()[0].Monto);
            new CLS_gMaestraSAT_BAL().Save(info, file, null);
            var bal = new CLS_PagosERP_BAL();
            var pago = Pago("PAG-SAT", "EEE010101EEE", 980);
            pago.UUIDPago = uuid;
            bal.Save(pago);
            try
            {
                new CLS_ConfigERP_BAL().FillDefaultDatabase();
                bal.VerifyDefaultStored();
                DataSet ds = bal.CargarReporte("2023-03-01", "2023-03-31", "Renovacion", "");
                DataRow fila = Assert.Single(ds.Tables["Pagos"].Select("NoDocumentoPago = 'PAG-SAT'"));
                Assert.True((bool)fila["IncompletePayInformation"]);
                Assert.Equal(uuid, fila["UUIDPagoSAT"].ToString().ToUpper());
                Assert.Equal(980.0, (double)fila["MontoPagoSAT"]);
            }
            finally
            {
                bal.DeletePagoByDoctoPago("PAG-SAT");
            }
        }

        [Fact]
        public void VerifySelectProject_SinLicencia_Rechaza()
        {
            string antes = CONFIG.SystemConnectionString;
            Assert.ThrowsAny<Exception>(() => new CLS_PagosERP_BAL().VerifySelectProject("4242"));
            Assert.Equal(antes, CONFIG.SystemConnectionString);
        }

        /// <summary>Lleva los pagos del libro a la tabla lkbERPPagos del ERP externo (conexión en \\Archivos\\CFDI.XML) con SqlBulkCopy.</summary>
        [Fact]
        public void CompareERPPaymentTableWithExternalERPTable_CopiaLosPagosALaTablaExterna()
        {
            string erp = "Erp" + Guid.NewGuid().ToString("N").Substring(0, 8);
            SqlHelper.ExecuteNonQuery("CREATE DATABASE [" + erp + "]", CONFIG.SystemConnectionString);
            string servidor = new System.Data.SqlClient.SqlConnectionStringBuilder(CONFIG.SystemConnectionString).DataSource;
            string externa = "Data Source=" + servidor + ";Initial Catalog=" + erp + ";User ID=sa;Password=x;";
            var bal = new CLS_PagosERP_BAL();
            // La tabla propia del ERP: las columnas de StrutureTableExternal (cuyo CREATE TABLE no corre en
            // SQL Server: le faltan comas y repite Folio_DocOrigen_CFDI) más Observaciones, que el copiado llena.
            var columnas = new System.Collections.Generic.List<string>();
            foreach (string linea in bal.StrutureTableExternal().ToString().Split('\n'))
                if (linea.Contains(" ") && !linea.StartsWith("Folio_DocORigen_CFDI") && !linea.StartsWith("CREATE"))
                    columnas.Add(linea.Trim().TrimStart('(', ' ').TrimEnd(',').Replace("MontoPago float)", "MontoPago float"));
            SqlHelper.ExecuteNonQuery("CREATE TABLE lkbERPPagos (" + string.Join(", ", columnas) + ", Observaciones varchar(255))", externa);

            var conexion = new DataTable("Conexion");
            foreach (var c in new[] { "server machine", "Password Database", "Name Database", "User name SQL", "Proveedor" })
                conexion.Columns.Add(c);
            conexion.Rows.Add(CLS_Encryption.Encrypt(servidor), CLS_Encryption.Encrypt("x"), CLS_Encryption.Encrypt(erp), CLS_Encryption.Encrypt("sa"), CLS_Encryption.Encrypt("lkbERPPagos"));
            var ds = new DataSet("Configuracion");
            ds.Tables.Add(conexion);
            string archivo = Path.GetFullPath("\\Archivos\\CFDI.XML");
            Directory.CreateDirectory(Path.GetDirectoryName(archivo));
            ds.WriteXml(archivo);
            try
            {
                var pago = Pago("PAG-EXT", "DDD010101DDD", 750);
                pago.FolioFactura = "88";
                bal.Save(pago);
                bal.compareERPPaymentTableWithExternalERPTable("");
                DataTable copiados = SqlHelper.ExecuteDatatable("SELECT * FROM lkbERPPagos WHERE DoctoPago = 'PAG-EXT'", externa);
                Assert.Equal(1, copiados.Rows.Count);
                Assert.Equal("DDD010101DDD", copiados.Rows[0]["RFC"].ToString());
                Assert.Equal(750.0, Convert.ToDouble(copiados.Rows[0]["MontoPago"]));
            }
            finally
            {
                File.Delete(archivo);
                bal.DeletePagoByDoctoPago("PAG-EXT");
            }
        }
    }
}
