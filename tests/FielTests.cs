/*
 * Builds a FIEL from a generated certificate and key, turns it into a PFX with GetPfx, and checks
 * that the PFX opens with the password and holds a key entry, while a mismatched password or
 * missing key data gives null.
 */
using System;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using Org.BouncyCastle.Pkcs;
using Xunit;

namespace AuditaNETCore.Tests
{
    /// <summary>The FIEL (certificate + encrypted key) becomes the PFX that signs the SAT requests.</summary>
    public class FielTests
    {
        /// <summary>
        /// The key is generated under keyPassword while the info carries password, so passing two
        /// different values gives a FIEL whose password cannot open its key.
        /// </summary>
        private static CLS_FIEL_Info NewFiel(string keyPassword, string password)
        {
            byte[][] fiel = Example.Program.NuevaFiel(Empresa.Rfc, keyPassword);
            return new CLS_FIEL_Info { DataCer = fiel[0], DataKey = fiel[1], Password = password, RFC = Empresa.Rfc };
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
