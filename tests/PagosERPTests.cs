using System;
using System.Data;
using System.IO;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.ERP;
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
        public PagosERPTests(Empresa empresa) { }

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
