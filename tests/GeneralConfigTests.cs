/*
 * Saves the add-on's general configuration through its business layer and reads it back with a
 * fresh instance, so the values come from storage. The SAT password is checked both as returned
 * and as decrypted straight from the SATBrowserConfig row, and the VisualizarResumen flag is
 * toggled both ways.
 */
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer;
using LORVAVEX.PROCNASA.BusinessLayer;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.PROCNASA.GLOBAL;
using Xunit;

namespace AuditaNETCore.Tests
{
    /// <summary>The add-on's general configuration, stored in its book.</summary>
    [Collection("Empresa")]
    public class GeneralConfigTests
    {
        /// <summary>
        /// The Empresa fixture is not kept; asking for it makes xUnit set up the shared company
        /// before these tests run.
        /// </summary>
        public GeneralConfigTests(Empresa empresa) { }

        [Fact]
        public void Save_ThenGetGeneralConfigInfo_ReadsTheSameValuesBack_AlsoAPlainTextPassword()
        {
            var bal = new CLS_GeneralConfig_BAL();
            var info = bal.GetGeneralConfigInfo();
            info.DownloadZipPath = "/tmp/zips-prueba";
            info.VisualizarResumen = true;
            info.ContrasenaSAT = "secreto";
            bal.Save(info);

            // A new instance reads the record again, so nothing held by the saving instance can
            // make the asserts pass.
            var read = new CLS_GeneralConfig_BAL().GetGeneralConfigInfo();
            Assert.Equal(info.Id, read.Id);
            Assert.Equal("/tmp/zips-prueba", read.DownloadZipPath);
            Assert.True(read.VisualizarResumen);
            Assert.Equal("secreto", read.ContrasenaSAT);
            // The password is stored encrypted.
            Assert.Equal("secreto", CLS_Encryption.Decrypt(SqlHelper.ExecuteDatatable("SELECT PassSAT FROM SATBrowserConfig WHERE Id = " + read.Id, CONFIG.SystemConnectionString).Rows[0][0].ToString()));
            // A second record is deleted by its id (the first stays).
            Assert.Equal(1, bal.Delete(new LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.CLS_GeneralConfig_DAL().Insert(read)));
        }

        [Fact]
        public void UpdateFieldVisualizarResumen_StoresTheGivenValue()
        {
            var bal = new CLS_GeneralConfig_BAL();
            // The returned info is not used; the update below takes just the new value.
            bal.GetGeneralConfigInfo();
            bal.UpdateFieldVisualizarResumen(false);
            Assert.False(new CLS_GeneralConfig_BAL().GetGeneralConfigInfo().VisualizarResumen);
            bal.UpdateFieldVisualizarResumen(true);
            Assert.True(new CLS_GeneralConfig_BAL().GetGeneralConfigInfo().VisualizarResumen);
        }
    }
}
