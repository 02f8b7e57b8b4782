/*
 * Exercises the Paper supplier-payment module and the diesel catalogues against the shared company
 * database: configuration saved and read back, an SAP layout sheet read into a DataTable and filed
 * by date, the notice e-mail body, the import log with its lines, the outbox, the escalation
 * directory, the error and excluded-complement catalogues, the diesel defaults and stimulus
 * reports, and two calls expected to fail on the test host. Most tests insert through a DAL, read
 * back through another method of the same DAL, and compare field by field.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.CalculoDiesel;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Paper;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Paper.Catalogos;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Paper;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Paper.Catalogos;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper.Catalogos;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.PROCNASA.GLOBAL;
using Xunit;

namespace AuditaNETCore.Tests
{
    /// <summary>Paper (SAP/B2B supplier-payment verification), its catalogues and the diesel catalogues.</summary>
    [Collection("Empresa")]
    public class PaperTests
    {
        private readonly Empresa empresa;

        public PaperTests(Empresa empresa) { this.empresa = empresa; }

        /// <summary>
        /// Reads every row of a book's header table, whose name CLS_MAESTRA resolves from the book
        /// name.
        /// </summary>
        private static DataTable Tabla(string libro)
        {
            return SqlHelper.ExecuteDatatable("SELECT * FROM " + new CLS_MAESTRA().GetHeaderTableName(libro), CONFIG.SystemConnectionString);
        }

        [Fact]
        public void ConfPaper_Save_ThenGetGeneralConfigInfo_ReadsTheSameValuesBack()
        {
            var bal = new CLS_ConfPaper_BAL();
            var info = bal.GetGeneralConfigInfo();
            info.DirectorioSAP = Path.Combine(empresa.Carpeta, "SAP");
            info.Lunes = true;
            info.IntervalTask = 15;
            info.MargenError = 2;
            // Save returns the record id, positive once stored.
            Assert.True(bal.Save(info) > 0);

            // A new instance reads the stored values, so an unset day such as Martes comes back
            // false.
            var leido = new CLS_ConfPaper_BAL().GetGeneralConfigInfo();
            Assert.True(leido.Id > 0);
            Assert.Equal(info.DirectorioSAP, leido.DirectorioSAP);
            Assert.True(leido.Lunes);
            Assert.False(leido.Martes);
            Assert.Equal(15, leido.IntervalTask);
            Assert.Equal(2m, leido.MargenError);
            // Inserting a copy gives a second record whose id Delete removes, returning 1, while
            // the first record stays.
            Assert.Equal(1, bal.Delete(new CLS_ConfPaper_DAL().Insert(leido)));
        }

        [Fact]
        public void SapLayout_ConvertToDataTable_ReadsTheSheet_AndMoverArchivos_FilesItByDate()
        {
            // A two-row layout with a header line is written as an Excel 97-2003 workbook in the
            // company's test folder.
            string archivo = Path.Combine(empresa.Carpeta, "layout-sap.xls");
            var datos = new DataTable();
            datos.Columns.Add("DOCUMENT CODE");
            datos.Columns.Add("CfdiUUID");
            datos.Rows.Add("RV", "0A1B2C3D-0000-0000-0000-000000000001");
            datos.Rows.Add("KZ", "0A1B2C3D-0000-0000-0000-000000000002");
            var libro = SpreadsheetGear.Factory.GetWorkbook(CultureInfo.InvariantCulture);
            // With SetDataFlags.None the column names go into row 1, which ConvertToDataTable
            // turns back into the headers checked below.
            libro.Worksheets[0].Cells["A1"].CopyFromDataTable(datos, SpreadsheetGear.Data.SetDataFlags.None);
            libro.SaveAs(archivo, SpreadsheetGear.FileFormat.Excel8);

            var bal = new CLS_Paper_BAL();
            DataTable leido = bal.ConvertToDataTable(archivo);
            Assert.Equal(new[] { "DOCUMENT CODE", "CfdiUUID" }, leido.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new[] { "RV", "KZ" }, leido.Rows.Cast<DataRow>().Select(r => r[0].ToString()));

            string procesados = Path.Combine(empresa.Carpeta, "Procesados");
            // The file path is handed over with backslashes only; the destination is
            // Procesados/SAP/yyyy/MM/dd of today's date.
            bal.MoverArchivos(procesados, archivo.Replace('/', '\\'), "SAP");
            string destino = Path.Combine(procesados, "SAP", DateTime.Today.ToString("yyyy"), DateTime.Today.ToString("MM"), DateTime.Today.ToString("dd"), "layout-sap.xls");
            Assert.True(File.Exists(destino));
            // The original is gone, so the file was moved, not copied.
            Assert.False(File.Exists(archivo));
        }

        [Fact]
        public void EmailBodyPapertemplate01_NamesTheCompanyAndTheCase()
        {
            // The body opens and closes with the given company name and carries the no-invoices
            // text.
            string cuerpo = new CLS_Paper_BAL().GetEmailBodyPapertemplate01("ACME Norte");
            Assert.StartsWith("ACME Norte: Layout Registros SAP", cuerpo);
            Assert.Contains("no se encontraron facturas, por validar.", cuerpo);
            Assert.Contains("ACME Norte: Correo enviado de forma automática", cuerpo);
        }

        [Fact]
        public void BitacoraPaper_Insert_ThenValidarArchivo_AndGetEntityObject_ReadTheEntryAndItsLinesBack()
        {
            var dal = new CLS_BitacoraPaper_DAL();
            // Two lines from SAP: one imported, one rejected with an error text.
            var lineas = new[] { new CLS_BitacoraPaperDet_Info { Linea = 1, Origen = "SAP", CfdiUUID = "0A1B2C3D-0000-0000-0000-000000000001", Importado = true, ErrorPaper = "" },
                new CLS_BitacoraPaperDet_Info { Linea = 2, Origen = "SAP", CfdiUUID = "0A1B2C3D-0000-0000-0000-000000000002", Importado = false, ErrorPaper = "Sin pago" } }.ToList();
            // Insert stores the header together with its detail lines and returns the header id.
            int id = dal.Insert(new CLS_BitacoraPaper_Info { FileName = "bitacora-1.xls", FechaImportacion = DateTime.Today, UsuarioPaper = Empresa.Usuario, Procesado = true, ErrorImportacion = string.Empty, Detalles = lineas });
            Assert.True(id > 0);

            // ValidarArchivo finds a log by file name and returns its id, or 0 when no log has
            // that name.
            Assert.Equal(id, dal.ValidarArchivo("bitacora-1.xls"));
            Assert.Equal(0, dal.ValidarArchivo("otro.xls"));
            CLS_BitacoraPaper_Info leido = dal.GetEntityObject(id);
            Assert.Equal("bitacora-1.xls", leido.FileName);
            Assert.True(leido.Procesado);
            CLS_BitacoraPaperDet_Info linea = leido.Detalles.Single(l => l.Linea == 1);
            Assert.Equal("0A1B2C3D-0000-0000-0000-000000000001", linea.CfdiUUID);
            Assert.True(linea.Importado);

            // Updating the header's Procesado flag leaves both detail lines in place.
            leido.Procesado = false;
            dal.Update(leido);
            Assert.False(dal.GetEntityObject(id).Procesado);
            Assert.Equal(2, dal.GetEntityObject(id).Detalles.Count);
        }

        [Fact]
        public void OutBox_Insert_ThenCargarBodyMensaje_AndGetEntityObject_ReadTheMessageBack()
        {
            var dal = new CLS_OutBoxPaper_DAL();
            // Insert returns the new message id that both reads below use.
            int id = dal.Insert(new CLS_OutBoxPaper_Info { RFCProveedorPaper = "PAP010101AA1", ProveedorPaper = "Proveedor Paper", Remitente = "paper@empresa.mx", Destinatario = "pagos@proveedor.mx", DestinatarioCC = "", Asunto = "Pago", ContenidoMensaje = "<p>Su pago fue aplicado</p>", FechaEnvio = new DateTime(2019, 3, 3), ErrorEnvio = "", DoctoPago39 = "P39-1" });

            Assert.Equal("<p>Su pago fue aplicado</p>", dal.CargarBodyMensaje(id).Rows[0]["ContenidoMensaje"]);
            CLS_OutBoxPaper_Info leido = dal.GetEntityObject(id);
            Assert.Equal(id, leido.Id);
            Assert.Equal("P39-1", leido.DoctoPago39);
            // EstatusEnvio is not set in the insert and reads back false.
            Assert.False(leido.EstatusEnvio);
        }

        [Fact]
        public void Directorio_ContactsOfAnEscalationLevel_ReadBackForTheirCompany()
        {
            // The host's book screen stores the contact with its company code.
            Functions.InsertinBook(CLS_PDirectorio_DAL.BookName, new List<CLS_FieldValues> { new CLS_FieldValues("NivelDeEscalacion", "2"), new CLS_FieldValues("ProfitCenterMX16", "PC16"), new CLS_FieldValues("Contacto", "Ana Paper"), new CLS_FieldValues("Correo", "ana@empresa.mx"), new CLS_FieldValues("CompanyCode", "MX20") }, null, CONFIG.SystemConnectionString);

            var dal = new CLS_PDirectorio_DAL();
            // Level 2 with company MX20 and profit centre PC16 matches the one contact; the same
            // level under MX16 matches none, so the company code filters the result.
            Assert.Equal("Ana Paper", Assert.Single(dal.CargarNivelesContactos(2, "MX20", "PC16").Rows.Cast<DataRow>())["Contacto"]);
            Assert.Equal("ana@empresa.mx", Assert.Single(dal.CargarListaContactosbyNiveles(2, "MX20", "PC16").Rows.Cast<DataRow>())["Correo"]);
            Assert.Empty(dal.CargarNivelesContactos(2, "MX16", "PC16").Rows);
        }

        /// <summary>A contact loaded by its Id, edited and updated: the change lands on that contact.</summary>
        [Fact]
        public void Directorio_GetEntityObject_ThenUpdate_ChangesTheLoadedContact()
        {
            var dal = new CLS_PDirectorio_DAL();
            int id = dal.Insert(new CLS_PDirectorio_Info { NivelDeEscalacion = "1", Contacto = "Luis Paper", Correo = "luis@empresa.mx" });

            CLS_PDirectorio_Info leido = dal.GetEntityObject(id);
            leido.Contacto = "Luisa Paper";
            dal.Update(leido);

            Assert.Equal("Luisa Paper", dal.GetEntityObject(id).Contacto);
        }

        [Fact]
        public void ErroresPaper_DefaultErrores_FillsTheCatalogueOnce_AndValidarErrores_FindsAKey()
        {
            var bal = new CLS_Errores_Paper_BAL();
            // Run twice on purpose: the catalogue must still hold E01 once afterwards.
            bal.Default_Errores();
            bal.Default_Errores();

            var dal = new CLS_Errores_Paper_DAL();
            Assert.Equal(1, dal.AyudaErrores().Rows.Cast<DataRow>().Count(r => r["Clave"].ToString() == "E01"));
            // ValidarErrores gives 1 for a key in the catalogue and 0 for an unknown one.
            Assert.Equal(1, dal.ValidarErrores("E01"));
            Assert.Equal(0, dal.ValidarErrores("X99"));
        }

        [Fact]
        public void ExcluirComplementos_Insert_ThenVerificarDoctoPago39_FindsIt_UntilDeleted()
        {
            var dal = new CLS_ExcluirComplementosPaper_DAL();
            int id = dal.Insert(new CLS_ExcluirComplementosPaper_Info { DoctoPago39 = "P39-0001", Motivo = "Prueba" });
            Assert.True(id > 0);
            // VerificarDoctoPago39 returns the exclusion's id for a known payment document, 0
            // otherwise, and 0 again once Delete has removed it.
            Assert.Equal(id, dal.VerificarDoctoPago39("P39-0001"));
            Assert.Equal(0, dal.VerificarDoctoPago39("P39-9999"));
            Assert.Equal(1, dal.Delete(id));
            Assert.Equal(0, dal.VerificarDoctoPago39("P39-0001"));
        }

        [Fact]
        public void Diesel_FillDefaultDatabase_WritesKeysAndPaymentFormsOnce()
        {
            // Each default filler runs twice; the asserts below expect one diesel key and five
            // payment forms, so the second run adds nothing.
            new CLS_ClavesDiesel_BAL().FillDefaultDatabase();
            new CLS_ClavesDiesel_BAL().FillDefaultDatabase();
            new CLS_FormaDePagoDiesel_BAL().FillDefaultDatabase();
            new CLS_FormaDePagoDiesel_BAL().FillDefaultDatabase();

            Assert.Equal(new[] { "15101505" }, Tabla(CLS_ClavesDiesel_BAL.BookName).Rows.Cast<DataRow>().Select(r => r["Clave"].ToString()));
            // Sorted so the comparison does not depend on row order.
            Assert.Equal(new[] { "02", "03", "04", "05", "28" }, Tabla(CLS_FormaDePagoDiesel_BAL.BookName).Rows.Cast<DataRow>().Select(r => r["Clave"].ToString()).OrderBy(c => c));
            // GetOrCreateReportCalculoDiesel returns a positive report id.
            Assert.True(new CLS_CuotaDiesel_BAL().GetOrCreateReportCalculoDiesel() > 0);
        }

        /// <summary>The diesel reports (per invoice and per year and month) count the diesel of invoices paid with a form of the diesel payment-form catalogue only, not a cash-paid one; the quota covers its whole last day.</summary>
        [Fact]
        public void CalculoDiesel_LeavesOutTheCashPaidInvoice()
        {
            new CLS_ClavesDiesel_BAL().FillDefaultDatabase();
            new CLS_FormaDePagoDiesel_BAL().FillDefaultDatabase();
            // A diesel quota of 0.5 per litre from March 1 to March 31, 2016.
            Functions.InsertinBook(CLS_CuotaDiesel_BAL.BookName, new List<CLS_FieldValues> { new CLS_FieldValues("Fecha", new DateTime(2016, 3, 1)), new CLS_FieldValues("FinAplicacion", new DateTime(2016, 3, 31)),
                new CLS_FieldValues("Cuota", 0.5m) }, null, CONFIG.SystemConnectionString);
            // The yearly table gets the same quota for March 2016 with a diesel price of 20.
            Functions.InsertinBook(CLS_CuotaAnualDiesel_BAL.BookName, new List<CLS_FieldValues> { new CLS_FieldValues("ANIO", 2016), new CLS_FieldValues("MES", 3), new CLS_FieldValues("CUOTA", 0.5m),
                new CLS_FieldValues("PRECIODIESEL", 20m) }, null, CONFIG.SystemConnectionString);
            const string tarjeta = "1F2E3D4C-0166-4A5B-8C7D-000000000001", efectivo = "1F2E3D4C-0166-4A5B-8C7D-000000000002";
            // Invoice paid with form 04, 100 litres for 2000 at 15:00 on March 31; the next one
            // uses form 01, which is not among the five forms filled above.
            DatosSAT.Comprobante(tarjeta, 0, "04", new DateTime(2016, 3, 31, 15, 0, 0), new object[] { "15101505", "DSL", 100, 2000 });
            DatosSAT.Comprobante(efectivo, 0, "01", new DateTime(2016, 3, 11), new object[] { "15101505", "DSL", 50, 1000 });
            // Both report definitions have to exist before DatosSAT.Reporte runs them.
            new CLS_CuotaDiesel_BAL().GetOrCreateReportCalculoDiesel();
            new CLS_CuotaAnualDiesel_BAL().GetOrCreateReportCalculoDieselAnual();

            // Only the form-04 invoice appears; its 15:00 time on March 31 still falls inside a
            // quota ending March 31.
            DataRow diesel = Assert.Single(DatosSAT.Reporte(CLS_CuotaDiesel_BAL.ReportName).Select("UUID IN ('" + tarjeta + "', '" + efectivo + "')"));
            Assert.Equal(tarjeta, diesel["UUID"]);
            // 100 litres times the 0.5 quota gives a stimulus of 50.
            Assert.Equal(50m, Convert.ToDecimal(diesel["Estimulo"]));
            DataRow marzo = Assert.Single(DatosSAT.Reporte(CLS_CuotaAnualDiesel_BAL.ReportName).Select("Anio = 2016 AND Mes = 3"));
            // March counts the 100 litres of the form-04 invoice, not the 50 of the other.
            Assert.Equal(100m, Convert.ToDecimal(marzo["Litros"]));
        }

        [Fact]
        public void CanceladosOracle_ReportsThatOracleCannotBeReached()
        {
            var aud = new DataTable();
            aud.Columns.Add("uuid");
            aud.Columns.Add("tipoCancelacion");
            // A single audited UUID with an empty cancellation type.
            aud.Rows.Add("0A1B2C3D-0000-0000-0000-000000000001", string.Empty);
            var ex = Assert.ThrowsAny<Exception>(() => new CLS_gMaestraSAT_BAL().GetCanceladosOracle("127.0.0.1", "tcp", "1521", "ORCL", "db", "u", "p", "CANCELADOS", aud, null, "CANCELACIONES"));
            Assert.Contains("Oracle", ex.Message);
        }

        [Fact]
        public void ServiceControl_IsServiceInstalled_IsFalseWithoutTheService_AndIsServiceRunningSaysSo()
        {
            // On the test host the service is expected to be absent, so IsServiceRunning throws
            // instead of returning false.
            Assert.False(LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service.CLS_GeneralFunctions_BAL.IsServiceInstalled());
            var ex = Assert.ThrowsAny<Exception>(() => LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service.CLS_GeneralFunctions_BAL.IsServiceRunning());
            Assert.Contains("no se encuentra instalado", ex.Message);
        }
    }
}
