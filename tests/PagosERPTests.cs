/*
 * Exercises the ERP payments book: saving, reading and deleting a payment by its document number,
 * the payments report that matches ERP payments against stamped payment complements, the SAT
 * payments of a period, a refused project switch, and copying payments into an external ERP
 * database. Report tests seed SAT data through DatosSAT, link ERP payments to it by payment and
 * invoice UUID, and prepare the ERP defaults and stored routines before loading the report. ERP
 * rows a test saves are removed by document number in finally blocks.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer;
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
        private readonly Empresa empresa;

        public PagosERPTests(Empresa empresa)
        {
            this.empresa = empresa;
        }

        /// <summary>
        /// Builds a complete payment with fixed March 2023 dates and fresh random payment and
        /// invoice UUIDs, so a plain save does not link to seeded SAT data; MontoPago,
        /// ImportePagado and ImporteFactura all equal the given amount. Tests that need a link
        /// overwrite the UUIDs afterwards.
        /// </summary>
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
            // DeletePagoByDoctoPago returns how many payments it removed, here the single one
            // saved above.
            Assert.Equal(1, bal.DeletePagoByDoctoPago("PAG-001"));
            Assert.Null(bal.GetEntityObject(id));
        }

        /// <summary>
        /// El reporte usp_RPT_PAGOS_ERP junta cada pago del ERP con el pago timbrado que relaciona su factura
        /// (complemento de pagos del CFDI de pago del maestro SAT, por UUID) y lo valida contra él: la moneda del pago
        /// es la del complemento (el CFDI de pago dice XXX) y un importe pagado distinto al timbrado se marca.
        /// </summary>
        [Fact]
        public void CargarReporte_ValidaCadaPagoDelERPContraSuPagoTimbrado()
        {
            // Upper case so the comparison with the report's UUIDPagoSAT, also upper-cased below,
            // does not depend on letter case.
            string uuid = Guid.NewGuid().ToString().ToUpper();
            const string factura1 = "1F2E3D4C-0163-4A5B-8C7D-000000000001", factura2 = "1F2E3D4C-0163-4A5B-8C7D-000000000002";
            // Stamps one payment CFDI from AAA010101AAA to EEE010101EEE whose complement pays 1460
            // MXN, split 980 to the first invoice and 480 to the second (980 + 480 = 1460); the
            // last value of each array is the amount paid to that invoice.
            DatosSAT.Pago(DatosSAT.Maestra(uuid, "0", "AAA010101AAA", "EEE010101EEE", new DateTime(2023, 3, 15, 10, 0, 0), 0, "Pago"), "2023-03-15T12:00:00", "MXN", "1460.00",
                new[] { factura1, "980.00", "980.00" }, new[] { factura2, "480.00", "480.00" });
            var bal = new CLS_PagosERP_BAL();
            // PAG-SAT pays 980, the same as stamped; PAG-SAT2 pays 500 against the 480 stamped, a
            // difference of 20 the report has to flag.
            foreach (var p in new[] { new { Docto = "PAG-SAT", Factura = factura1, Pagado = 980.0 }, new { Docto = "PAG-SAT2", Factura = factura2, Pagado = 500.0 } })
            {
                var pago = Pago(p.Docto, "EEE010101EEE", p.Pagado);
                pago.UUIDPago = uuid;
                pago.UUIDFactura = p.Factura;
                pago.RFCEmisor = "AAA010101AAA";
                pago.MonedaDR = "MXN";
                // The invoice amount matches the stamped one for each invoice, so only the paid
                // amount of PAG-SAT2 differs.
                pago.ImporteFactura = p.Factura == factura1 ? 980 : 480;
                bal.Save(pago);
            }
            try
            {
                // The default ERP configuration and the stored routines are put in place before
                // the first report is loaded.
                new CLS_ConfigERP_BAL().FillDefaultDatabase();
                bal.VerifyDefaultStored();
                DataSet ds = bal.CargarReporte("2023-03-01", "2023-03-31", "Renovacion", "");
                DataRow igual = Assert.Single(ds.Tables["Pagos"].Select("NoDocumentoPago = 'PAG-SAT'"));
                DataRow corto = Assert.Single(ds.Tables["Pagos"].Select("NoDocumentoPago = 'PAG-SAT2'"));
                // The matching payment is still flagged IncompletePayInformation, yet its status
                // reads as correct.
                Assert.True((bool)igual["IncompletePayInformation"]);
                Assert.Equal(uuid, igual["UUIDPagoSAT"].ToString().ToUpper());
                Assert.Equal("MXN", igual["MonedaPagoSAT"]);
                // 1460 is the whole complement amount, not the 980 share of this invoice.
                Assert.Equal(1460.0, (double)igual["MontoPagoSAT"]);
                Assert.Equal("Pago correcto.", igual["Estatus"]);
                Assert.Contains("El importe pagado es diferente al timbrado.", corto["Estatus"].ToString());
                // Both sides are MXN, so the status of the short payment names the amount only,
                // not the currency.
                Assert.DoesNotContain("moneda", corto["Estatus"].ToString());
                // The verification report checks the same currency and issuer.
                Assert.Equal("Pago correcto.", Assert.Single(bal.CargarReporte("2023-03-01", "2023-03-31", "Comprobacion", "").Tables["Pagos"].Select("NoDocumentoPago = 'PAG-SAT'"))["Estatus"]);
            }
            finally
            {
                // Only the ERP payments are removed here; the SAT records seeded above use a fresh
                // payment UUID each run.
                bal.DeletePagoByDoctoPago("PAG-SAT");
                bal.DeletePagoByDoctoPago("PAG-SAT2");
            }
        }

        /// <summary>Con la moneda del documento distinta a la timbrada, la diferencia del importe pagado va a su columna y no a la de la factura.</summary>
        [Fact]
        public void CargarReporte_MonedaDRDistinta_DiferenciaDelPagadoEnSuColumna()
        {
            string uuid = Guid.NewGuid().ToString().ToUpper(), factura = Guid.NewGuid().ToString().ToUpper();
            // One complement of 480 MXN paying one invoice in full.
            DatosSAT.Pago(DatosSAT.Maestra(uuid, "0", "AAA010101AAA", "EEE010101EEE", new DateTime(2023, 3, 15, 10, 0, 0), 0, "Pago"), "2023-03-15T12:00:00", "MXN", "480.00", new[] { factura, "480.00", "480.00" });
            var bal = new CLS_PagosERP_BAL();
            // The ERP side pays 500 with a USD document currency against 480 stamped in MXN.
            var pago = Pago("PAG-USD", "EEE010101EEE", 500);
            pago.UUIDPago = uuid;
            pago.UUIDFactura = factura;
            pago.RFCEmisor = "AAA010101AAA";
            pago.MonedaDR = "USD";
            pago.ImporteFactura = 480;
            bal.Save(pago);
            try
            {
                new CLS_ConfigERP_BAL().FillDefaultDatabase();
                bal.VerifyDefaultStored();
                DataRow fila = Assert.Single(bal.CargarReporte("2023-03-01", "2023-03-31", "Renovacion", "").Tables["General"].Select("DoctoPago = 'PAG-USD'"));
                // 500 paid minus 480 stamped gives 20 in the paid-amount difference, while the
                // invoice amount of 480 agrees with the stamp, so its difference stays 0.
                Assert.Equal(20m, Convert.ToDecimal(fila["DiferenciaImportePagado"]));
                Assert.Equal(0m, Convert.ToDecimal(fila["DiferenciaImporteFactura"]));
            }
            finally
            {
                bal.DeletePagoByDoctoPago("PAG-USD");
            }
        }

        /// <summary>The SAT payments of the ERP screen: each stamped payment CFDI of the period, with the date, amount and currency of its payment complement.</summary>
        [Fact]
        public void CargarPagosSAT_GivesTheStampedPaymentsOfThePeriod_WithTheirComplement()
        {
            // Three payments of one issuer: u[0] paid July 3 in MXN, u[1] paid July 31 at 18:00 in
            // USD, and u[2] stamped on July 31 but with its complement dated August 1.
            string[] u = { "1F2E3D4C-0201-4A5B-8C7D-000000000001", "1F2E3D4C-0201-4A5B-8C7D-000000000002", "1F2E3D4C-0201-4A5B-8C7D-000000000003" };
            DatosSAT.Pago(DatosSAT.Maestra(u[0], "0", "AAA010101AAA", "FFF010101FFF", new DateTime(2024, 7, 3), 0, "Pago"), "2024-07-03T12:00:00", "MXN", "700.00", new[] { "1F2E3D4C-0201-4A5B-8C7D-00000000000A", "700.00", "700.00" });
            DatosSAT.Pago(DatosSAT.Maestra(u[1], "0", "AAA010101AAA", "FFF010101FFF", new DateTime(2024, 7, 31), 0, "Pago"), "2024-07-31T18:00:00", "USD", "50.00", new[] { "1F2E3D4C-0201-4A5B-8C7D-00000000000B", "50.00", "50.00" });
            DatosSAT.Pago(DatosSAT.Maestra(u[2], "0", "AAA010101AAA", "FFF010101FFF", new DateTime(2024, 7, 31), 0, "Pago"), "2024-08-01T09:00:00", "MXN", "9.00", new[] { "1F2E3D4C-0201-4A5B-8C7D-00000000000C", "9.00", "9.00" });
            var bal = new CLS_PagosERP_BAL();
            // The stored procedure behind CargarPagosSAT is verified before the query runs.
            bal.VerifyStoredProcedurePagosSAT();

            // Only u[0] and u[1] come back: the period follows the complement's payment date,
            // takes in the whole last day (18:00 on July 31) and leaves out u[2], paid on August
            // 1. Each row becomes uuid:currency:amount with 0.## so 700.00 reads 700, and sorting
            // makes row order irrelevant.
            Assert.Equal(new[] { u[0] + ":MXN:700", u[1] + ":USD:50" }, bal.CargarPagosSAT("2024-07-01", "2024-07-31").Rows.Cast<DataRow>()
                .Select(r => r["UUIDSAT"] + ":" + r["MonedaSAT"] + ":" + Convert.ToDecimal(r["MontoPagoSAT"]).ToString("0.##")).OrderBy(p => p));
        }

        [Fact]
        public void VerifySelectProject_SinLicencia_Rechaza()
        {
            // Kept to prove a refused project switch leaves the connection string as it was.
            string antes = CONFIG.SystemConnectionString;
            Assert.ThrowsAny<Exception>(() => new CLS_PagosERP_BAL().VerifySelectProject("4242"));
            Assert.Equal(antes, CONFIG.SystemConnectionString);
        }

        /// <summary>
        /// Lleva los pagos del libro a la tabla lkbERPPagos del ERP externo (conexión en \\Archivos\\CFDI.XML) con SqlBulkCopy;
        /// si esa tabla falta, la crea con StrutureTableExternal (los pagos propios del ERP se leen de la tabla Proveedor).
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void CompareERPPaymentTableWithExternalERPTable_CopiaLosPagosALaTablaExterna(bool tablaExistente)
        {
            // A fresh database with a random eight-character suffix per run, so the two theory
            // cases and reruns do not share tables.
            string erp = "Erp" + Guid.NewGuid().ToString("N").Substring(0, 8);
            SqlHelper.ExecuteNonQuery("CREATE DATABASE [" + erp + "]", CONFIG.SystemConnectionString);
            string servidor = new System.Data.SqlClient.SqlConnectionStringBuilder(CONFIG.SystemConnectionString).DataSource;
            // Connection to that new database on the same server, with the login the XML file will
            // carry.
            string externa = "Data Source=" + servidor + ";Initial Catalog=" + erp + ";User ID=sa;Password=x;";
            var bal = new CLS_PagosERP_BAL();
            // With an existing table the provider is lkbERPPagos itself, built from
            // StrutureTableExternal; otherwise the provider is a separate PagosDelERP table
            // holding just the folio column.
            string proveedor = tablaExistente ? "lkbERPPagos" : "PagosDelERP";
            SqlHelper.ExecuteNonQuery(tablaExistente ? bal.StrutureTableExternal().ToString() : "CREATE TABLE PagosDelERP (Folio_DocOrigen_CFDI varchar(255))", externa);

            var conexion = new DataTable("Conexion");
            // These five columns, each value encrypted with CLS_Encryption, describe the external
            // server, database, login and provider table.
            foreach (var c in new[] { "server machine", "Password Database", "Name Database", "User name SQL", "Proveedor" })
                conexion.Columns.Add(c);
            conexion.Rows.Add(CLS_Encryption.Encrypt(servidor), CLS_Encryption.Encrypt("x"), CLS_Encryption.Encrypt(erp), CLS_Encryption.Encrypt("sa"), CLS_Encryption.Encrypt(proveedor));
            var ds = new DataSet("Configuracion");
            ds.Tables.Add(conexion);
            // The code under test reads the connection from this fixed path, so the file is
            // written there and removed in finally.
            string archivo = Path.GetFullPath("\\Archivos\\CFDI.XML");
            Directory.CreateDirectory(Path.GetDirectoryName(archivo));
            ds.WriteXml(archivo);
            try
            {
                var pago = Pago("PAG-EXT", "DDD010101DDD", 750.25);
                pago.FolioFactura = "88";
                bal.Save(pago);
                bal.compareERPPaymentTableWithExternalERPTable("");
                // A second run finds the payment by its invoice folio and doesn't copy it again.
                bal.compareERPPaymentTableWithExternalERPTable("");
                DataTable copiados = SqlHelper.ExecuteDatatable("SELECT * FROM lkbERPPagos WHERE DoctoPago = 'PAG-EXT'", externa);
                // Two runs and still one row for the payment.
                Assert.Equal(1, copiados.Rows.Count);
                Assert.Equal("DDD010101DDD", copiados.Rows[0]["RFC"].ToString());
                Assert.Equal(750.25, Convert.ToDouble(copiados.Rows[0]["MontoPago"]));
            }
            finally
            {
                File.Delete(archivo);
                bal.DeletePagoByDoctoPago("PAG-EXT");
            }
        }
    }
}
