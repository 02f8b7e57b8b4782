/*
 * Tests the SAT bulk download against a local web service whose CFDI folder holds two CFDI for
 * this RFC in January 2019, plus the scheduler command that runs it. Each test object gets its own
 * subfolder under the folder of the company shared by the collection, and saves the company there
 * first. Send, verify and download pass one CLS_SolicitudInfo by ref, each step filling what the
 * next one reads. The download takes its packages only from a saved verification, so that Save
 * must come before it. Other tests cover saving a request and refusing a reversed period.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AuditaNET.Requester;
using Ionic.Zip;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.PROCNASA.GLOBAL;
using Xunit;

namespace AuditaNETCore.Tests
{
    /// <summary>
    /// SAT bulk download and the scheduler's DescargarWS against the web-services stand-in, whose CFDI folder
    /// (stubs/Services/data/cfdi) has two CFDI issued by AAA010101AAA in January 2019.
    /// </summary>
    [Collection("Empresa")]
    public class DescargaMasivaTests
    {
        private const string Rfc = Empresa.Rfc;
        private readonly Empresa empresa;
        private readonly string carpeta;

        public DescargaMasivaTests(Empresa empresa)
        {
            this.empresa = empresa;
            // Six hex characters of a new GUID keep each test's folder apart inside the shared
            // company folder, for example descarga-3fa9c1.
            carpeta = Path.Combine(empresa.Carpeta, "descarga-" + Guid.NewGuid().ToString("N").Substring(0, 6));
            Directory.CreateDirectory(carpeta);
            Example.Program.GuardarEmpresa(carpeta, Rfc, "Empresa Ejemplo", null, null, null);
        }

        [Fact]
        public void GetFIEL_ReadsTheStoredFielFromItsBook()
        {
            var fiel = new LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.CLS_FielTemporal_DAL().GetFIEL();
            Assert.Equal(Rfc, fiel.RFC);
        }

        [Fact]
        public void SendVerifyDownload_WithTheStoredFiel_GetsTheIssuedCfdiOfThePeriodInAZip()
        {
            // The period runs to 23:59:59 on the 31st so that CFDI timbrados late on that day
            // still fall inside it.
            var solicitud = new CLS_SolicitudInfo { RFCSolicitante = Rfc, RFCEmisor = Rfc, FechaInicial = new DateTime(2019, 1, 1), FechaFinal = new DateTime(2019, 1, 31, 23, 59, 59) };
            // An empty string means the send worked; solicitud comes back by ref with the request
            // id and status code that the later steps read.
            Assert.Equal("", CLS_SATWSProcess.SendRequestWSSAT(ref solicitud, TipoDescargaMasivaTerceros.CFDI));
            Assert.Equal("5000", solicitud.CodEstatus);

            CLS_VerificacionInfo verificacion = CLS_SATWSProcess.VerifyRequestWSSAT(ref solicitud);
            Assert.Equal(CLS_SolicitudInfo.Estatus.Terminada, solicitud.EstatusAuditaNET);
            Assert.Equal(2, verificacion.NumeroCFDIs);

            // The download takes its packages from the stored verification.
            new CLS_Verificacion_BAL().Save(verificacion);
            string error = "";
            // error is passed by ref and stays empty on success; each downloaded package yields
            // one CLS_DescargaInfo.
            List<CLS_DescargaInfo> descargas = CLS_SATWSProcess.DownloadFromSWSAT(ref solicitud, carpeta, ref error);
            Assert.Equal("", error);
            var descarga = Assert.Single(descargas);
            // The zip path is built as carpeta, then IdSolicitud, then IdPaquete plus .zip.
            Assert.Equal(Path.Combine(carpeta, solicitud.IdSolicitud, verificacion.Paquetes[0].IdPaquete + ".zip"), descarga.RutaZip);
            // The entry names are sorted before they are compared, so the order inside the zip
            // does not matter.
            using (ZipFile zip = ZipFile.Read(descarga.RutaZip))
                Assert.Equal(new[] { "1F2E3D4C-0001-4A5B-8C7D-000000000001.xml", "1F2E3D4C-0002-4A5B-8C7D-000000000002.xml" },
                    zip.EntryFileNames.OrderBy(n => n).ToArray());
        }

        [Fact]
        public void DescargarWS_DownloadsThePackagesOfTheStoredVerification()
        {
            // The general configuration's download folder, and a request sent, verified and stored
            // as the request monitor stores them.
            var configuracion = new CLS_GeneralConfig_BAL();
            var general = configuracion.GetGeneralConfigInfo();
            // Pointing the download folder into this test's folder lets the later File.Exists
            // check find the zip under carpeta\zips.
            general.DownloadZipPath = Path.Combine(carpeta, "zips");
            configuracion.Save(general);
            var solicitudes = new CLS_Solicitud_BAL();
            var solicitud = new CLS_SolicitudInfo { FechaSolicitud = DateTime.Now, RFCSolicitante = Rfc, RFCEmisor = Rfc, RFCReceptor = "", FechaInicial = new DateTime(2019, 1, 1), FechaFinal = new DateTime(2019, 1, 31, 23, 59, 59) };
            Assert.Equal("", CLS_SATWSProcess.SendRequestWSSAT(ref solicitud, TipoDescargaMasivaTerceros.CFDI));
            // Save returns the new row id, which the host command takes as its argument. The
            // second Save after the verification stores the status that VerifyRequestWSSAT
            // changed.
            solicitud.Id = solicitudes.Save(solicitud);
            CLS_VerificacionInfo verificacion = CLS_SATWSProcess.VerifyRequestWSSAT(ref solicitud);
            new CLS_Verificacion_BAL().Save(verificacion);
            solicitudes.Save(solicitud);
            string tablaDescargas = new CLS_MAESTRA().GetHeaderTableName(StringResources.a(87665325));
            // Row count of the downloads book before the run; the run must add exactly one row to
            // it.
            int descargas = SqlHelper.ExecuteDatatable("SELECT * FROM [" + tablaDescargas + "]", CONFIG.SystemConnectionString).Rows.Count;

            // The command line is the user, the password, the command name and the request id,
            // separated by spaces.
            var respuesta = Example.Program.Run(empresa.Carpeta, Empresa.Usuario + " " + Empresa.Contrasena + " DescargarWS " + solicitud.Id);

            Assert.True(respuesta.OK, respuesta.Description);
            Assert.Equal(CLS_SolicitudInfo.Estatus.Descargada, solicitudes.GetEntityObject(solicitud.Id).EstatusAuditaNET);
            Assert.True(File.Exists(Path.Combine(carpeta, "zips", solicitud.IdSolicitud, verificacion.Paquetes[0].IdPaquete + ".zip")));
            Assert.Equal(descargas + 1, SqlHelper.ExecuteDatatable("SELECT * FROM [" + tablaDescargas + "]", CONFIG.SystemConnectionString).Rows.Count);
        }

        [Fact]
        public void Solicitud_SavedThenChanged_ReadsBackWithItsStatus()
        {
            var bal = new CLS_Solicitud_BAL();
            var solicitud = new CLS_SolicitudInfo
            {
                FechaSolicitud = DateTime.Now, FechaInicial = new DateTime(2019, 1, 1), FechaFinal = new DateTime(2019, 1, 31),
                RFCSolicitante = Rfc, RFCEmisor = Rfc, RFCReceptor = "", IdSolicitud = "ID-1", EstatusAuditaNET = CLS_SolicitudInfo.Estatus.Aceptada, KeepFiles = true
            };
            // The first Save inserts the request and returns its id. The second Save, with that id
            // set, updates the same row, so reading it back gives Descargada rather than Aceptada.
            solicitud.Id = bal.Save(solicitud);
            solicitud.EstatusAuditaNET = CLS_SolicitudInfo.Estatus.Descargada;
            bal.Save(solicitud);

            var leida = bal.GetEntityObject(solicitud.Id);
            Assert.Equal("ID-1", leida.IdSolicitud);
            Assert.Equal(CLS_SolicitudInfo.Estatus.Descargada, leida.EstatusAuditaNET);
            Assert.True(leida.KeepFiles);
            // FechaFinal was set to midnight with no time part, and it must come back unchanged.
            Assert.Equal(new DateTime(2019, 1, 31), leida.FechaFinal);
        }

        [Fact]
        public void EnviarSolicitud_RefusesAReversedPeriod()
        {
            var envio = new CLS_EnvioSolicitud { FechaInicial = new DateTime(2019, 2, 1), FechaFinal = new DateTime(2019, 1, 1), Tipo = CLS_SatCfdiDiarioInfo.Tipo.Emitidos, ExecutionPath = carpeta };
            // Assert.Throws passes only for an exception of exactly type System.Exception, not for
            // a subclass.
            var error = Assert.Throws<Exception>(() => envio.EnviarSolicitud());
            Assert.Equal("La Fecha Final debe de ser mayor a la Fecha Inicial", error.Message);
        }
    }
}
