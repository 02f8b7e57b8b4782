/*
 * Tests CFDI parsing and the SAT-side tables of the company book. Made-up stamped invoices are
 * written as XML into the fixture's company folder and parsed with CLS_IoXML_BAL, IsValid first
 * and then the version's summary, after which the tax, payment and related-document lists are read
 * from that same parser instance. Other tests create the SAT process tables and write rows to them
 * with SQL or the data class, then check what the data class reads back; the same goes for the
 * downloaded-receipts register, the payroll report and the employee catalogue. Each test writes
 * its own UUIDs, so files and master rows from different tests don't clash.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.SATProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.Pagos;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATProcess;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using cfdv3_3 = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_3;
using static LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_gMaestraBAL;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.PROCNASA.GLOBAL;
using Xunit;

namespace AuditaNETCore.Tests
{
    /// <summary>CFDI parsing, the SAT master invoices, SATProcess tables, employee catalogues.</summary>
    [Collection("Empresa")]
    public class ComprobantesTests
    {
        /// <summary>
        /// Shared company fixture; its Carpeta is where the test invoices are written.
        /// </summary>
        private readonly Empresa empresa;

        public ComprobantesTests(Empresa empresa)
        {
            this.empresa = empresa;
        }

        /// <summary>A made-up stamped CFDI 3.3 invoice from AAA010101AAA, written into the company folder.</summary>
        private string Factura33(string uuid, string complemento = "")
        {
            // Named after the UUID, so callers passing different UUIDs get separate files, while
            // the same UUID overwrites the file.
            string file = Path.Combine(empresa.Carpeta, uuid + ".xml");
            // Amounts: SubTotal 1000, transferred tax 002 at 0.16 = 160, withheld tax 001 at 0.10
            // = 100, Total 1160. Certificate and seals are empty, and the complemento text is
            // inserted just after the stamp, inside Complemento.
            File.WriteAllText(file, @"<?xml version=""1.0"" encoding=""utf-8""?>
<cfdi:Comprobante xmlns:cfdi=""http://www.sat.gob.mx/cfd/3"" xmlns:tfd=""http://www.sat.gob.mx/TimbreFiscalDigital"" Version=""3.3"" Serie=""A"" Folio=""101"" Fecha=""2019-01-15T10:30:00"" FormaPago=""03"" SubTotal=""1000.00"" Moneda=""MXN"" Total=""1160.00"" TipoDeComprobante=""I"" MetodoPago=""PUE"" LugarExpedicion=""64000"" NoCertificado=""00001000000000000001"" Certificado="""" Sello="""">
  <cfdi:Emisor Rfc=""AAA010101AAA"" Nombre=""Empresa Ejemplo, S.A. de C.V."" RegimenFiscal=""601""/>
  <cfdi:Receptor Rfc=""BBB020202BB2"" Nombre=""Cliente Ejemplo, S.A."" UsoCFDI=""G03""/>
  <cfdi:Conceptos>
    <cfdi:Concepto ClaveProdServ=""84111506"" Cantidad=""1"" ClaveUnidad=""E48"" Descripcion=""Servicio de prueba"" ValorUnitario=""1000.00"" Importe=""1000.00"">
      <cfdi:Impuestos><cfdi:Traslados><cfdi:Traslado Base=""1000.00"" Impuesto=""002"" TipoFactor=""Tasa"" TasaOCuota=""0.160000"" Importe=""160.00""/></cfdi:Traslados>
        <cfdi:Retenciones><cfdi:Retencion Base=""1000.00"" Impuesto=""001"" TipoFactor=""Tasa"" TasaOCuota=""0.100000"" Importe=""100.00""/></cfdi:Retenciones></cfdi:Impuestos>
    </cfdi:Concepto>
  </cfdi:Conceptos>
  <cfdi:Impuestos TotalImpuestosRetenidos=""100.00"" TotalImpuestosTrasladados=""160.00"">
    <cfdi:Retenciones><cfdi:Retencion Impuesto=""001"" Importe=""100.00""/></cfdi:Retenciones>
    <cfdi:Traslados><cfdi:Traslado Impuesto=""002"" TipoFactor=""Tasa"" TasaOCuota=""0.160000"" Importe=""160.00""/></cfdi:Traslados>
  </cfdi:Impuestos>
  <cfdi:Complemento>
    <tfd:TimbreFiscalDigital Version=""1.1"" UUID=""" + uuid + @""" FechaTimbrado=""2019-01-15T10:31:12"" RfcProvCertif=""PAC010101AB1"" SelloCFD="""" NoCertificadoSAT=""00001000000000000002"" SelloSAT=""""/>" + complemento + @"
  </cfdi:Complemento>
</cfdi:Comprobante>");
            return file;
        }

        /// <summary>Parses a file as the importers do: IsValid (stamp data), then the 3.3 summary.</summary>
        private static CLS_gMaestraInfo Leer(CLS_IoXML_BAL io, string file)
        {
            Assert.True(io.IsValid(file));
            // XML gets the raw text before GetXMLInfo3_3 fills the rest of the summary from the
            // loaded Comprobante.
            var info = new CLS_gMaestraInfo { XML = io.ReadTextFile(file) };
            return io.GetXMLInfo3_3(info, cfdv3_3.Comprobante.LoadFromFile(file), new CLS_BitacoraInfo());
        }

        [Fact]
        public void GetXMLInfo_SummarisesAStamped32Invoice_WithItsTransferTaxes()
        {
            const string uuid = "1F2E3D4C-0011-4A5B-8C7D-000000000011";
            string file = Path.Combine(empresa.Carpeta, uuid + ".xml");
            File.WriteAllText(file, @"<?xml version=""1.0"" encoding=""utf-8""?>
<cfdi:Comprobante xmlns:cfdi=""http://www.sat.gob.mx/cfd/3"" xmlns:tfd=""http://www.sat.gob.mx/TimbreFiscalDigital"" version=""3.2"" serie=""B"" folio=""7"" fecha=""2017-03-10T09:00:00"" formaDePago=""Pago en una sola exhibicion"" subTotal=""500.00"" descuento=""0"" TipoCambio=""PESO"" Moneda=""MXN"" total=""580.00"" tipoDeComprobante=""ingreso"" metodoDePago=""03"" LugarExpedicion=""Monterrey"">
  <cfdi:Emisor rfc=""AAA010101AAA"" nombre=""Empresa Ejemplo""/>
  <cfdi:Receptor rfc=""BBB020202BB2"" nombre=""Cliente Ejemplo""/>
  <cfdi:Conceptos><cfdi:Concepto cantidad=""1"" unidad=""pieza"" descripcion=""Articulo"" valorUnitario=""500.00"" importe=""500.00""/></cfdi:Conceptos>
  <cfdi:Impuestos totalImpuestosTrasladados=""80.00""><cfdi:Traslados><cfdi:Traslado impuesto=""IVA"" tasa=""16.00"" importe=""80.00""/></cfdi:Traslados></cfdi:Impuestos>
  <cfdi:Complemento><tfd:TimbreFiscalDigital version=""1.0"" UUID=""" + uuid + @""" FechaTimbrado=""2017-03-10T09:05:00"" selloCFD="""" noCertificadoSAT="""" selloSAT=""""/></cfdi:Complemento>
</cfdi:Comprobante>");
            // The company RFC is the issuer's, so this invoice is expected to have Origen 0; the
            // received-invoice test below uses the receiver's RFC and expects 3.
            var io = new CLS_IoXML_BAL { DalvatixInfo = new CLS_CompaniaInfo { Rfc = "AAA010101AAA" } };
            var bitacora = new CLS_BitacoraInfo();
            Assert.True(io.IsValid(file));
            CLS_gMaestraInfo info = io.GetXMLInfo(file, ref bitacora);

            Assert.Equal(uuid, info.uuid);
            Assert.Equal("0", info.Origen);
            Assert.Equal("ingreso", info.TipoComprobante);
            // The year is expected to come out as 2017 from the invoice's 2017-03-10 dates.
            Assert.Equal(2017, info.Año);
            Assert.Equal(580.0, info.Total);
            Assert.Equal(80.0, info.Iva);
            // The file's TipoCambio is the text PESO, yet the parsed exchange rate is expected to
            // be 1.
            Assert.Equal(1.0, info.TipoDeCambio);
            Assert.True(info.IsValid);
            var traslado = Assert.Single(io.GetImpuestosTrasladados());
            // The 3.2 traslado has impuesto IVA at tasa 16.00 and importe 80.00; only the amount
            // is checked here.
            Assert.Equal(80f, traslado.importe);
        }

        [Fact]
        public void ImportComprobante_Of32Invoice_KeepsItsLocalTransferTaxes()
        {
            const string uuid = "1F2E3D4C-0039-4A5B-8C7D-000000000039";
            string file = Path.Combine(empresa.Carpeta, uuid + ".xml");
            File.WriteAllText(file, @"<?xml version=""1.0"" encoding=""utf-8""?>
<cfdi:Comprobante xmlns:cfdi=""http://www.sat.gob.mx/cfd/3"" xmlns:tfd=""http://www.sat.gob.mx/TimbreFiscalDigital"" xmlns:implocal=""http://www.sat.gob.mx/implocal"" version=""3.2"" serie=""B"" folio=""8"" fecha=""2017-03-10T09:00:00"" formaDePago=""Pago en una sola exhibicion"" subTotal=""500.00"" descuento=""0"" Moneda=""MXN"" total=""595.00"" tipoDeComprobante=""ingreso"" metodoDePago=""03"" LugarExpedicion=""Monterrey"">
  <cfdi:Emisor rfc=""AAA010101AAA"" nombre=""Empresa Ejemplo""/>
  <cfdi:Receptor rfc=""BBB020202BB2"" nombre=""Cliente Ejemplo""/>
  <cfdi:Conceptos><cfdi:Concepto cantidad=""1"" unidad=""noche"" descripcion=""Hospedaje"" valorUnitario=""500.00"" importe=""500.00""/></cfdi:Conceptos>
  <cfdi:Impuestos totalImpuestosTrasladados=""80.00""><cfdi:Traslados><cfdi:Traslado impuesto=""IVA"" tasa=""16.00"" importe=""80.00""/></cfdi:Traslados></cfdi:Impuestos>
  <cfdi:Complemento><tfd:TimbreFiscalDigital version=""1.0"" UUID=""" + uuid + @""" FechaTimbrado=""2017-03-10T09:05:00"" selloCFD="""" noCertificadoSAT="""" selloSAT=""""/>
    <implocal:ImpuestosLocales version=""1.0"" TotaldeRetenciones=""0.00"" TotaldeTraslados=""15.00""><implocal:TrasladosLocales ImpLocTrasladado=""ISH"" TasadeTraslado=""3.00"" Importe=""15.00""/></implocal:ImpuestosLocales></cfdi:Complemento>
</cfdi:Comprobante>");
            var info = new CLS_gMaestraInfo();
            var bitacora = new CLS_BitacoraInfo();
            // info and the log are filled through ref; the company RFC is the issuer's, and the
            // last argument is null.
            new CLS_gMaestraSAT_BAL().ImportComprobante(ref info, ref bitacora, new CLS_CompaniaInfo { Rfc = "AAA010101AAA" }, new FileInfo(file), null);

            // ImpuestosTrasladados is read through the type, as a static list, and must include
            // the local ISH tax: 3% of 500 = 15.
            Assert.Contains(CLS_IoXML_BAL.ImpuestosTrasladados, t => t.impuesto == "ISH" && t.importe == 15.0);
        }

        [Fact]
        public void GetXMLInfo3_3_ReadsTheTypeTaxesAndPaymentComplement_OfAReceivedInvoice()
        {
            // One payment of 1160 settles document 0011 in a single instalment, from a previous
            // balance of 1160 to 0.
            const string pago = @"
    <pago10:Pagos xmlns:pago10=""http://www.sat.gob.mx/Pagos"" Version=""1.0"">
      <pago10:Pago FechaPago=""2019-02-01T12:00:00"" FormaDePagoP=""03"" MonedaP=""MXN"" Monto=""1160.00"">
        <pago10:DoctoRelacionado IdDocumento=""1F2E3D4C-0011-4A5B-8C7D-000000000011"" MonedaDR=""MXN"" MetodoDePagoDR=""PPD"" NumParcialidad=""1"" ImpSaldoAnt=""1160.00"" ImpPagado=""1160.00"" ImpSaldoInsoluto=""0.00""/>
      </pago10:Pago>
    </pago10:Pagos>";
            // The company RFC here is the receiver's, which is why Origen is expected to be 3.
            var io = new CLS_IoXML_BAL { DalvatixInfo = new CLS_CompaniaInfo { Rfc = "BBB020202BB2" } };
            CLS_gMaestraInfo info = Leer(io, Factura33("1F2E3D4C-0012-4A5B-8C7D-000000000012", pago));

            Assert.Equal("3", info.Origen);
            Assert.Equal("Ingreso", info.TipoComprobante);
            Assert.Equal(160.0, info.Iva);
            var traslado = Assert.Single(io.GetImpuestosTrasladados());
            // Tax code 002 is expected as IVATRA, with the rate 0.160000 held as 0.16f.
            Assert.Equal("IVATRA", traslado.impuesto);
            Assert.Equal(0.16f, traslado.tasa);
            Assert.Equal(100f, Assert.Single(io.GetImpuestosRetenidos()).importe);
            var leido = Assert.Single(io.GetPagos());
            // Payment amount and date are expected exactly as written in the XML, as text.
            Assert.Equal("1160.00", leido.Monto);
            Assert.Equal("2019-02-01T12:00:00", leido.FechaPago);
            Assert.Single(leido.Documentos);
            var docto = Assert.Single(io.GetDoctosRelacionados());
            Assert.Equal("1F2E3D4C-0011-4A5B-8C7D-000000000011", docto.IdDocumento);
            Assert.Equal("1160.00", docto.ImpPagado);
        }

        [Fact]
        public void GetXMLInfo3_3_KeepsTheCentsOfTaxesInTheMillions()
        {
            string file = Factura33("1F2E3D4C-0024-4A5B-8C7D-000000000024");
            // Only the document-level Retencion and Traslado lines match these strings, because
            // the concept-level ones start with Base; those keep their 100 and 160.
            File.WriteAllText(file, File.ReadAllText(file).Replace(@"<cfdi:Retencion Impuesto=""001"" Importe=""100.00""/>", @"<cfdi:Retencion Impuesto=""001"" Importe=""1234567.89""/>")
                .Replace(@"<cfdi:Traslado Impuesto=""002"" TipoFactor=""Tasa"" TasaOCuota=""0.160000"" Importe=""160.00""/>", @"<cfdi:Traslado Impuesto=""002"" TipoFactor=""Tasa"" TasaOCuota=""0.160000"" Importe=""7654321.09""/>"));
            var io = new CLS_IoXML_BAL { DalvatixInfo = new CLS_CompaniaInfo { Rfc = "AAA010101AAA" } };
            Leer(io, file);

            // A float holds 1234567.89 only as 1234567.875, so these equalities pass only if the
            // amounts are kept at double precision.
            Assert.Equal(1234567.89, Assert.Single(io.GetImpuestosRetenidos()).importe);
            Assert.Equal(7654321.09, Assert.Single(io.GetImpuestosTrasladados()).importe);
        }

        [Fact]
        public void GetXMLInfo3_3_FilesAnInvoiceStampedLateOnNewYearsEve_UnderThatYear()
        {
            string file = Factura33("1F2E3D4C-0048-4A5B-8C7D-000000000048");
            // The prefix replaced is shared by Fecha 10:30:00 and FechaTimbrado 10:31:12, which
            // both move to 2018-12-31 at 23:30:00 and 23:31:12.
            File.WriteAllText(file, File.ReadAllText(file).Replace("2019-01-15T10:3", "2018-12-31T23:3"));
            // The stamp's text has no offset: it is Mexican local time, read here on a machine in Mexico City.
            string tz = Environment.GetEnvironmentVariable("TZ");
            // On Unix-like systems .NET takes the local zone from TZ; ClearCachedData drops the
            // cached zone so the new value applies, and the same is done again after TZ is
            // restored.
            Environment.SetEnvironmentVariable("TZ", "America/Mexico_City");
            TimeZoneInfo.ClearCachedData();
            try
            {
                CLS_gMaestraInfo info = Leer(new CLS_IoXML_BAL { DalvatixInfo = new CLS_CompaniaInfo { Rfc = "AAA010101AAA" } }, file);

                Assert.Equal(new DateTime(2018, 12, 31, 23, 31, 12), info.FechaTimbrado);
                // 23:31 in Mexico City (UTC−6 in December) is 05:31 UTC on 1 January 2019, so any
                // conversion to UTC would file the invoice under 2019 rather than 2018.
                Assert.Equal(2018, info.Año);
            }
            finally
            {
                // Passing back a null value removes the variable if it was unset before the test.
                Environment.SetEnvironmentVariable("TZ", tz);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void GetXMLInfo3_3_KeepsTheDocumentsAndTaxesOfEveryPago()
        {
            // Two payments of 580 each: the first, instalment 1 of document 0021, carries a
            // withheld IVA of 10; the second, instalment 2 of 0022 leaving a balance of 0, carries
            // a transferred IVA of 80.
            const string pagos = @"
    <pago10:Pagos xmlns:pago10=""http://www.sat.gob.mx/Pagos"" Version=""1.0"">
      <pago10:Pago FechaPago=""2019-02-01T12:00:00"" FormaDePagoP=""03"" MonedaP=""MXN"" Monto=""580.00"">
        <pago10:DoctoRelacionado IdDocumento=""1F2E3D4C-0021-4A5B-8C7D-000000000021"" MonedaDR=""MXN"" MetodoDePagoDR=""PPD"" NumParcialidad=""1"" ImpSaldoAnt=""1160.00"" ImpPagado=""580.00"" ImpSaldoInsoluto=""580.00""/>
        <pago10:ImpuestosP TotalImpuestosRetenidos=""10.00""><pago10:RetencionesP Impuesto=""IVA"" Importe=""10.00""/></pago10:ImpuestosP>
      </pago10:Pago>
      <pago10:Pago FechaPago=""2019-03-01T12:00:00"" FormaDePagoP=""03"" MonedaP=""MXN"" Monto=""580.00"">
        <pago10:DoctoRelacionado IdDocumento=""1F2E3D4C-0022-4A5B-8C7D-000000000022"" MonedaDR=""MXN"" MetodoDePagoDR=""PPD"" NumParcialidad=""2"" ImpSaldoAnt=""580.00"" ImpPagado=""580.00"" ImpSaldoInsoluto=""0.00""/>
        <pago10:ImpuestosP TotalImpuestosTrasladados=""80.00""><pago10:TrasladosP Impuesto=""IVA"" Importe=""80.00""/></pago10:ImpuestosP>
      </pago10:Pago>
    </pago10:Pagos>";
            var io = new CLS_IoXML_BAL { DalvatixInfo = new CLS_CompaniaInfo { Rfc = "BBB020202BB2" } };
            Leer(io, Factura33("1F2E3D4C-0023-4A5B-8C7D-000000000023", pagos));

            // The related documents are expected in the order of their payments.
            Assert.Equal(new[] { "1F2E3D4C-0021-4A5B-8C7D-000000000021", "1F2E3D4C-0022-4A5B-8C7D-000000000022" }, io.GetDoctosRelacionados().Select(d => d.IdDocumento));
            // GetImpuestosPago holds one entry per payment, index 0 for the first, even though
            // each payment has only one kind of tax.
            Assert.Equal(2, io.GetImpuestosPago().Count);
            // Retenciones and Traslados items must be cast to the SAT info types before Importe
            // can be read; the amounts stay as text.
            var retencion = (CLS_RetencionSATInfo)Assert.Single(io.GetImpuestosPago()[0].Retenciones);
            Assert.Equal("10.00", retencion.Importe);
            var traslado = (CLS_TrasladoSATInfo)Assert.Single(io.GetImpuestosPago()[1].Traslados);
            Assert.Equal("80.00", traslado.Importe);
        }

        [Fact]
        public void Save_OfAParsedInvoice_IsFoundReadBackAndDeleted()
        {
            string file = Factura33("1F2E3D4C-0013-4A5B-8C7D-000000000013");
            CLS_gMaestraInfo info = Leer(new CLS_IoXML_BAL { DalvatixInfo = new CLS_CompaniaInfo { Rfc = "AAA010101AAA" } }, file);
            var bal = new CLS_gMaestraSAT_BAL();
            // The master's SAT columns are there from the book's installation, before any save.
            Assert.False(bal.ExistComprobante(info.uuid));
            // Saved with the parsed summary, the file path and null as the third argument; the id
            // must be positive.
            int id = bal.Save(info, file, null);

            Assert.True(id > 0);
            Assert.True(bal.ExistComprobante(info.uuid));
            CLS_gMaestraInfo leido = bal.GetEntityObjects(id);
            Assert.Equal(info.uuid, leido.uuid);
            Assert.Equal("BBB020202BB2", leido.RFCReceptor);
            Assert.Equal(1160.0, leido.Total);
            Assert.Equal(160.0, leido.Iva);
            Assert.Equal("Ingreso", leido.TipoComprobante);
            // Origen 0 because the parser was given the issuer's RFC.
            Assert.Equal("0", leido.Origen);

            // Delete answers 1 row removed, after which the UUID is no longer found.
            Assert.Equal(1, bal.Delete(id));
            Assert.False(bal.ExistComprobante(info.uuid));
        }

        [Fact]
        public void CreateTablesSATProcess_CreatesTheProcessTables_AndIsXMLValidTellsXmlFromText()
        {
            new CLS_SATProcess_BAL().CreateTablesSATProcess();
            // The tables are checked on the book connection, which is the database where the later
            // process tests write.
            foreach (string tabla in new[] { "SATProcess", "SATProcessCFDI", "SATProcessCANC" })
                Assert.True(SqlHelper.TableExists(tabla, CONFIG.CONN_STRING_BOOK), tabla);

            string texto = Path.Combine(empresa.Carpeta, "no-xml.txt");
            File.WriteAllText(texto, "no es un CFDI");
            // A stamped 3.3 file passes, while a plain text file fails.
            Assert.True(CLS_SATProcess_BAL.IsXMLValid(Factura33("1F2E3D4C-0014-4A5B-8C7D-000000000014")));
            Assert.False(CLS_SATProcess_BAL.IsXMLValid(texto));
        }

        /// <summary>The payroll report by employee gives the payroll receipts (origin 4) of the RFC asked, not those of others nor other CFDI to that RFC.</summary>
        [Fact]
        public void GetOrCreateReportNominaXTrabajador_GivesThePayrollReceiptsOfTheEmployee()
        {
            // Three payroll receipts of origin 4 (two for EMP010101AA1, one for EMP020202BB2) and
            // one origin-0 CFDI of 116 to EMP010101AA1; only the first two belong in the report.
            DatosSAT.Maestra("1F2E3D4C-0165-4A5B-8C7D-000000000001", "4", "AAA010101AAA", "EMP010101AA1", new DateTime(2016, 1, 15), 5000, "N");
            DatosSAT.Maestra("1F2E3D4C-0165-4A5B-8C7D-000000000002", "4", "AAA010101AAA", "EMP010101AA1", new DateTime(2016, 1, 31), 5000, "N");
            DatosSAT.Maestra("1F2E3D4C-0165-4A5B-8C7D-000000000003", "4", "AAA010101AAA", "EMP020202BB2", new DateTime(2016, 1, 31), 7000, "N");
            DatosSAT.Maestra("1F2E3D4C-0165-4A5B-8C7D-000000000004", "0", "AAA010101AAA", "EMP010101AA1", new DateTime(2016, 1, 20), 116);
            new CLS_EmployeeSAT_BAL().GetOrCreateReportNominaXTrabajador("EMP010101AA1");

            // Sorted before comparing, so the report's row order doesn't matter.
            Assert.Equal(new[] { "1F2E3D4C-0165-4A5B-8C7D-000000000001", "1F2E3D4C-0165-4A5B-8C7D-000000000002" },
                DatosSAT.Reporte("eRep_NominXTrabajador", "RFC", "EMP010101AA1").Rows.Cast<DataRow>().Select(r => r["UUID"].ToString()).OrderBy(u => u));
        }

        [Fact]
        public void SATProcessChecks_ReadTheProcessAndItsCfdiAndCancellations()
        {
            new CLS_SATProcess_BAL().CreateTablesSATProcess();
            var p = new Hashtable { { "Comentario", "Buscando CFDI" } };
            // SCOPE_IDENTITY in the same batch as the INSERT gives the id of the row just added;
            // the comment is passed as a parameter.
            int id = Convert.ToInt32(SqlHelper.ExecuteDatatable("INSERT INTO SATProcess (ProcessUser, LastComments) VALUES ('admin', @Comentario); SELECT CAST(SCOPE_IDENTITY() AS INT)", p, CONFIG.CONN_STRING_BOOK, 30).Rows[0][0]);
            p = new Hashtable { { "Proceso", id } };
            // The CFDI and cancellation rows use the process id both as SessionId and as
            // ProcessId.
            SqlHelper.ExecuteDatatable("INSERT INTO SATProcessCFDI (SessionId, ProcessId, UUID) VALUES (@Proceso, @Proceso, 'U1'); INSERT INTO SATProcessCANC (SessionId, ProcessId, UUID) VALUES (@Proceso, @Proceso, 'U2')", p, CONFIG.CONN_STRING_BOOK, 30);

            Assert.True(CLS_SATProcess_DAL.CanLaunchResult(id));
            Assert.True(CLS_SATProcess_DAL.IsDownloadFinished(id));
            Assert.True(CLS_SATProcess_DAL.IsImportFinished(id));
            Assert.True(CLS_SATProcess_DAL.IsImportReceivedFinished(id));
            // id was the last identity taken, so id + 1 has no process row and must answer false.
            Assert.False(CLS_SATProcess_DAL.CanLaunchResult(id + 1));
            Assert.Equal("Buscando CFDI", CLS_SATProcess_DAL.GetCommentsProcess(id));
        }

        [Fact]
        public void InsertProcess_StoresTheProcessWithItsFlags_AndGivesItsId()
        {
            new CLS_SATProcess_BAL().CreateTablesSATProcess();
            DateTime hoy = DateTime.Today;
            // Only SaveInvoice is set here, so SaveReceived is expected to be stored as false.
            int id = CLS_SATProcess_DAL.InsertProcess(new CLS_SATProcess_Info { ProcessUser = "admin", InitialDate = hoy, FinalDate = hoy, StartOn = hoy, EndOn = hoy, SaveInvoice = true });

            DataRow proceso = SqlHelper.ExecuteDatatable("SELECT SaveInvoice, SaveReceived FROM SATProcess WHERE Id = " + id, CONFIG.CONN_STRING_BOOK).Rows[0];
            Assert.True((bool)proceso["SaveInvoice"]);
            Assert.False((bool)proceso["SaveReceived"]);
        }

        /// <summary>A result page's CFDI rows are copied to SATProcessCFDI, and a copy that fails reaches the caller instead of being dropped.</summary>
        [Fact]
        public void InsertCFDI_CopiesThePageRows_AndReportsACopyThatFails()
        {
            new CLS_SATProcess_BAL().CreateTablesSATProcess();
            // Clearing the static table first makes VerifySATProcessCFDIColumns build it again
            // with its columns, so rows from earlier tests are not carried over.
            CLS_SATProcess.SATProcessCFDI = null;
            CLS_SATProcess.VerifySATProcessCFDIColumns();
            DataTable pagina = CLS_SATProcess.SATProcessCFDI;
            // Values are positional and follow the column order built above; the first, 9037, is
            // the SessionId queried below.
            pagina.Rows.Add(9037, "1F2E3D4C-0037-4A5B-8C7D-000000000001", "https://sat/descarga/1", 1, 0, 0, 0, DBNull.Value);
            CLS_SATProcess_DAL.InsertCFDI(pagina);
            Assert.Equal(1, SqlHelper.ExecuteDatatable("SELECT UUID FROM SATProcessCFDI WHERE SessionId = 9037", CONFIG.CONN_STRING_BOOK).Rows.Count);

            // The same page is copied again with a longer UUID; this copy must throw, and
            // ThrowsAny accepts any exception type.
            pagina.Rows[0]["UUID"] = "1F2E3D4C-0037-4A5B-8C7D-000000000001.xml.bak";
            Assert.ThrowsAny<Exception>(() => CLS_SATProcess_DAL.InsertCFDI(pagina));
        }

        /// <summary>The status writers store the message and the end time on the process asked, and answer true.</summary>
        [Fact]
        public void AddMssgToProcess_AndSetEndTimeToProcces_WriteTheProcessRow()
        {
            new CLS_SATProcess_BAL().CreateTablesSATProcess();
            DateTime hoy = DateTime.Today;
            int id = CLS_SATProcess_DAL.InsertProcess(new CLS_SATProcess_Info { ProcessUser = "admin", InitialDate = hoy, FinalDate = hoy, StartOn = hoy, EndOn = hoy });

            // Both writers must answer true; the row is then read back to check the message, the
            // end time of 18:00 today and ImportFinished.
            Assert.True(CLS_SATProcess_DAL.AddMssgToProcess(id, "Descarga terminada"));
            Assert.True(CLS_SATProcess_DAL.SetEndTimeToProcces(id, hoy.AddHours(18)));
            DataRow proceso = SqlHelper.ExecuteDatatable("SELECT LastComments, EndOn, ImportFinished FROM SATProcess WHERE Id = " + id, CONFIG.CONN_STRING_BOOK).Rows[0];
            Assert.Equal("Descarga terminada", proceso["LastComments"]);
            Assert.Equal(hoy.AddHours(18), (DateTime)proceso["EndOn"]);
            // ImportFinished is expected to be true after SetEndTimeToProcces, although
            // InsertProcess was given no such flag.
            Assert.True((bool)proceso["ImportFinished"]);
        }

        [Fact]
        public void RegistroDescargados_Insert_ThenReadsTheEntriesBackByIdAndByMonth_AndDeletesOne()
        {
            var dal = new CLS_RegistroComprobantesDescargados_DAL();
            // Two January 2019 entries: day 15 Emitidos with a last-receipt time, and day 4
            // Recibidos without one.
            int id = dal.Insert(new CLS_RegistroComprobantesDescargados { Año = 2019, Mes = 1, Dia = 15, Descargado = true, TotalComprobantes = 4, FechaUltimoComprobante = new DateTime(2019, 1, 15, 18, 0, 0), SerieFolio = "A-1", TipoComprobante = "Emitidos" });
            dal.Insert(new CLS_RegistroComprobantesDescargados { Año = 2019, Mes = 1, Dia = 4, Descargado = true, TotalComprobantes = 1, SerieFolio = "A-2", TipoComprobante = "Recibidos" });

            CLS_RegistroComprobantesDescargados leido = dal.GetEntityObject(id);
            Assert.Equal(new DateTime(2019, 1, 15, 18, 0, 0), leido.FechaUltimoComprobante);
            leido.FechaUltimoComprobante = new DateTime(2019, 1, 16, 9, 0, 0);
            dal.Update(leido);
            Assert.Equal(new DateTime(2019, 1, 16, 9, 0, 0), dal.GetEntityObject(id).FechaUltimoComprobante);
            // leido was read before the update, so it still shows the stored total of 4.
            Assert.Equal(4, leido.TotalComprobantes);
            // A-1 (day 15) is expected before A-2 (day 4), so the list is not in day order.
            Assert.Equal(new[] { "A-1", "A-2" }, dal.GetEntityObjectsByMesAño(1, 2019).Select(r => r.SerieFolio));
            // Both types are asked for, yet only the first entry is expected from the January
            // range.
            Assert.Equal(id, Assert.Single(dal.GetEntityObjectsByFechaInicioYFin(new DateTime(2019, 1, 1), new DateTime(2019, 1, 31), "Emitidos", "Recibidos")).Id);
            Assert.Equal(1, dal.Delete(id));
        }

        [Fact]
        public void ImportaClaveEmpresa_StoresTheKeyOnce_AndUpdatesItsDescription()
        {
            var bal = new CLS_EmployeeSAT_BAL();
            var espirit = new DataTable();
            espirit.Columns.Add("Clave");
            espirit.Columns.Add("Descripcion");
            // Rows.Add returns the new row, which is passed straight in; the second call brings
            // the same key E01 with a new description.
            bal.ImportaClaveEmpresa(espirit.Rows.Add("E01", "Matriz"));
            bal.ImportaClaveEmpresa(espirit.Rows.Add("E01", "Matriz Monterrey"));

            // DataTable.Select filters the catalogue; a single Empresa row for E01 must remain,
            // holding the later description.
            DataRow clave = Assert.Single(bal.GetCatalogos().Select("Tipo = 'Empresa' AND Clave = 'E01'"));
            Assert.Equal("Matriz Monterrey", clave["Descripcion"]);
        }
    }
}
