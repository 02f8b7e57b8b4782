using LORVAVEX.MINETRA.CoreFoundation.Chk_Net.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.PROCNASA.GLOBAL;
using Xunit;

namespace AuditaNETCore.Tests
{
    /// <summary>The installation (J1) and the scheduler's option dispatcher (J3).</summary>
    [Collection("Empresa")]
    public class SchedulerTests
    {
        private readonly Empresa empresa;

        public SchedulerTests(Empresa empresa)
        {
            this.empresa = empresa;
        }

        [Fact]
        public void Install_CreatesTheBooksTables_AndRollsBackAllWhenAStepFails()
        {
            string table = new CLS_MAESTRA().GetHeaderTableName(new CLS_GeneralConfig_BAL().BookName);
            Assert.True(SqlHelper.TableExists(table, CONFIG.SystemConnectionString));

            // In a fresh company the add-on's install fails at its stored procedures (hidden SQL):
            // the one transaction is rolled back, so not even its books remain.
            var otra = new Empresa(instalar: false);
            var error = Assert.Throws<System.Exception>(() => Example.Program.Install(otra.Carpeta, Empresa.Usuario, Empresa.Contrasena));
            Assert.False(SqlHelper.TableExists(table, CONFIG.SystemConnectionString));
            Example.Program.PrepararEmpresa(empresa.Carpeta, Empresa.Usuario, Empresa.Contrasena);
        }

        [Fact]
        public void ExecuteOption_AnswersLoginAndOptionErrorsWithTheirMessages()
        {
            var wrong = Example.Program.Run(empresa.Carpeta, Empresa.Usuario + " otra DescargarWS 1");
            Assert.False(wrong.OK);
            Assert.Equal(Consts.UsuarioInvalidoDesc, wrong.Description);

            var missing = Example.Program.Run(empresa.Carpeta, Empresa.Usuario + " " + Empresa.Contrasena);
            Assert.Equal(Consts.FaltanParametrosdeOpc, missing.Description);

            var unknown = Example.Program.Run(empresa.Carpeta, Empresa.Usuario + " " + Empresa.Contrasena + " Inventada");
            Assert.False(unknown.OK);
            Assert.Contains("Inventada", unknown.Description);
        }

        [Fact]
        public void ExecuteOption_RoutesAKnownOptionToItsProcess()
        {
            // DescargarWS goes to the download process, which finds no request 999.
            var response = Example.Program.Run(empresa.Carpeta, Empresa.Usuario + " " + Empresa.Contrasena + " DescargarWS 999");
            Assert.False(response.OK);
            Assert.StartsWith("No se pudo completar la operación", response.Description);
        }
    }
}
