using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AuditaNET.Requester;
using Ionic.Zip;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.DefaultBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using LORVAVEX.PROCNASA.GLOBAL;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Xunit;
using FieldType = LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType;

namespace AuditaNETCore.Tests
{
    /// <summary>
    /// SAT bulk download (J5, J10, J12) against the web-services stand-in, whose CFDI folder
    /// (stubs/Services/data/cfdi) has two CFDI issued by AAA010101AAA in January 2019.
    /// </summary>
    [Collection("Empresa")]
    public class DescargaMasivaTests
    {
        private const string Rfc = "AAA010101AAA";
        private readonly string carpeta;

        public DescargaMasivaTests(Empresa empresa)
        {
            carpeta = Path.Combine(empresa.Carpeta, "descarga-" + Guid.NewGuid().ToString("N").Substring(0, 6));
            Directory.CreateDirectory(carpeta);
            // Company data and the temporary FIEL, as the user enters them in the host's book screens.
            if (new CLS_CompaniaBAL().GetCompaniaInfo().Id <= 0)
                Functions.InsertinBook("Compania", new List<CLS_FieldValues> { new CLS_FieldValues("Rfc", Rfc), new CLS_FieldValues("RazonSocial", "Empresa Ejemplo") }, null, CONFIG.SystemConnectionString);
            GuardarFiel(carpeta);
        }

        private static void GuardarFiel(string carpeta)
        {
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            AsymmetricCipherKeyPair pair = generator.GenerateKeyPair();
            var certificate = new X509V3CertificateGenerator();
            certificate.SetSerialNumber(BigInteger.One);
            certificate.SetIssuerDN(new X509Name("CN=" + Rfc));
            certificate.SetSubjectDN(new X509Name("CN=" + Rfc));
            certificate.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            certificate.SetNotAfter(DateTime.UtcNow.AddYears(1));
            certificate.SetPublicKey(pair.Public);
            string cer = Path.Combine(carpeta, "fiel.cer"), key = Path.Combine(carpeta, "fiel.key");
            File.WriteAllBytes(cer, certificate.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pair.Private)).GetEncoded());
            File.WriteAllBytes(key, PrivateKeyFactory.EncryptKey(PkcsObjectIdentifiers.PbeWithShaAnd3KeyTripleDesCbc, "secreto".ToCharArray(), new byte[8], 2048, pair.Private));
            Functions.InsertinBook(CLS_FielTemporal_DAL.BookName, new List<CLS_FieldValues>
            {
                new CLS_FieldValues("RUTA_CERTIFICADO", cer), new CLS_FieldValues("RUTA_KEY", key),
                new CLS_FieldValues("RFC", Rfc), new CLS_FieldValues("CLAVE_PRIVADA", "secreto", FieldType.Complex)
            }, null, CONFIG.SystemConnectionString);
        }

        [Fact]
        public void SendVerifyDownload_WithTheStoredFiel_GetsTheIssuedCfdiOfThePeriodInAZip()
        {
            var solicitud = new CLS_SolicitudInfo { RFCSolicitante = Rfc, RFCEmisor = Rfc, FechaInicial = new DateTime(2019, 1, 1), FechaFinal = new DateTime(2019, 1, 31, 23, 59, 59) };
            Assert.Equal("", CLS_SATWSProcess.SendRequestWSSAT(ref solicitud, TipoDescargaMasivaTerceros.CFDI));
            Assert.Equal("5000", solicitud.CodEstatus);

            CLS_VerificacionInfo verificacion = CLS_SATWSProcess.VerifyRequestWSSAT(ref solicitud);
            Assert.Equal(CLS_SolicitudInfo.Estatus.Terminada, solicitud.EstatusAuditaNET);
            Assert.Equal(2, verificacion.NumeroCFDIs);

            // The download takes its packages from the stored verification (J12).
            new CLS_Verificacion_BAL().Save(verificacion);
            string error = "";
            List<CLS_DescargaInfo> descargas = CLS_SATWSProcess.DownloadFromSWSAT(ref solicitud, carpeta, ref error);
            Assert.Equal("", error);
            var descarga = Assert.Single(descargas);
            Assert.Equal(Path.Combine(carpeta, solicitud.IdSolicitud, verificacion.Paquetes[0].IdPaquete + ".zip"), descarga.RutaZip);
            using (ZipFile zip = ZipFile.Read(descarga.RutaZip))
                Assert.Equal(new[] { "1F2E3D4C-0001-4A5B-8C7D-000000000001.xml", "1F2E3D4C-0002-4A5B-8C7D-000000000002.xml" },
                    zip.EntryFileNames.OrderBy(n => n).ToArray());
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
            solicitud.Id = bal.Save(solicitud);
            solicitud.EstatusAuditaNET = CLS_SolicitudInfo.Estatus.Descargada;
            bal.Save(solicitud);

            var leida = bal.GetEntityObject(solicitud.Id);
            Assert.Equal("ID-1", leida.IdSolicitud);
            Assert.Equal(CLS_SolicitudInfo.Estatus.Descargada, leida.EstatusAuditaNET);
            Assert.True(leida.KeepFiles);
            Assert.Equal(new DateTime(2019, 1, 31), leida.FechaFinal);
        }

        [Fact]
        public void EnviarSolicitud_RefusesAReversedPeriod()
        {
            var envio = new CLS_EnvioSolicitud { FechaInicial = new DateTime(2019, 2, 1), FechaFinal = new DateTime(2019, 1, 1), Tipo = CLS_SatCfdiDiarioInfo.Tipo.Emitidos, ExecutionPath = carpeta };
            var error = Assert.Throws<Exception>(() => envio.EnviarSolicitud());
            Assert.Equal("La Fecha Final debe de ser mayor a la Fecha Inicial", error.Message);
        }
    }
}
