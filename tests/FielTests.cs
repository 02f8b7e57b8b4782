using System;
using System.Security.Cryptography.X509Certificates;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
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

namespace AuditaNETCore.Tests
{
    /// <summary>The FIEL (certificate + encrypted key) becomes the PFX that signs the SAT requests.</summary>
    public class FielTests
    {
        private static CLS_FIEL_Info NewFiel(string keyPassword, string password)
        {
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            AsymmetricCipherKeyPair pair = generator.GenerateKeyPair();
            var certificate = new X509V3CertificateGenerator();
            certificate.SetSerialNumber(BigInteger.One);
            certificate.SetIssuerDN(new X509Name("CN=AAA010101AAA"));
            certificate.SetSubjectDN(new X509Name("CN=AAA010101AAA"));
            certificate.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            certificate.SetNotAfter(DateTime.UtcNow.AddYears(1));
            certificate.SetPublicKey(pair.Public);
            byte[] cer = certificate.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pair.Private)).GetEncoded();
            byte[] key = PrivateKeyFactory.EncryptKey(PkcsObjectIdentifiers.PbeWithShaAnd3KeyTripleDesCbc,
                keyPassword.ToCharArray(), new byte[8], 2048, pair.Private);
            return new CLS_FIEL_Info { DataCer = cer, DataKey = key, Password = password, RFC = "AAA010101AAA" };
        }

        [Fact]
        public void GetPfx_JoinsCertificateAndKey_IntoAPfxThatOpensWithThePassword()
        {
            var pfx = NewFiel("secreto", "secreto").GetPfx();

            Assert.NotNull(pfx);
            Assert.Equal("AAA010101AAA", pfx.RFC);
            var store = new Pkcs12Store(new System.IO.MemoryStream(pfx.DataPfx), "secreto".ToCharArray());
            string alias = null;
            foreach (string a in store.Aliases) alias = a;
            Assert.True(store.IsKeyEntry(alias));
        }

        [Fact]
        public void GetPfx_WrongKeyPasswordOrMissingData_GivesNull()
        {
            Assert.Null(NewFiel("secreto", "otra").GetPfx());
            Assert.Null(new CLS_FIEL_Info { DataCer = new byte[1], Password = "x" }.GetPfx());
        }
    }
}
