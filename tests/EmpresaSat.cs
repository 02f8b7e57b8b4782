using System;
using System.Collections.Generic;
using System.IO;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.DefaultBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;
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
using FieldType = LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType;

namespace AuditaNETCore.Tests
{
    /// <summary>
    /// The company data and a temporary FIEL for the SAT web-service calls, as the user enters them in
    /// the host's book screens. The web-services stand-in's CFDI folder (stubs/Services/data/cfdi) has
    /// two CFDI issued by this RFC in January 2019.
    /// </summary>
    internal static class EmpresaSat
    {
        public const string Rfc = "AAA010101AAA";

        /// <summary>A self-signed certificate for Rfc and its PKCS#8 key encrypted with the password: { cer, key }.</summary>
        public static byte[][] NuevaFiel(string password)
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
            return new[]
            {
                certificate.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pair.Private)).GetEncoded(),
                PrivateKeyFactory.EncryptKey(PkcsObjectIdentifiers.PbeWithShaAnd3KeyTripleDesCbc, password.ToCharArray(), new byte[8], 2048, pair.Private)
            };
        }

        /// <summary>Stores the company (once) and a new FIEL whose files are written to carpeta.</summary>
        public static void Preparar(string carpeta)
        {
            if (new CLS_CompaniaBAL().GetCompaniaInfo().Id <= 0)
                Functions.InsertinBook("Compania", new List<CLS_FieldValues> { new CLS_FieldValues("Rfc", Rfc), new CLS_FieldValues("RazonSocial", "Empresa Ejemplo") }, null, CONFIG.SystemConnectionString);
            string cer = Path.Combine(carpeta, "fiel.cer"), key = Path.Combine(carpeta, "fiel.key");
            byte[][] fiel = NuevaFiel("secreto");
            File.WriteAllBytes(cer, fiel[0]);
            File.WriteAllBytes(key, fiel[1]);
            Functions.InsertinBook(CLS_FielTemporal_DAL.BookName, new List<CLS_FieldValues>
            {
                new CLS_FieldValues("RUTA_CERTIFICADO", cer), new CLS_FieldValues("RUTA_KEY", key),
                new CLS_FieldValues("RFC", Rfc), new CLS_FieldValues("CLAVE_PRIVADA", "secreto", FieldType.Complex)
            }, null, CONFIG.SystemConnectionString);
        }
    }
}
