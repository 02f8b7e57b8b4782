using System;
using System.Data;
using System.Linq;
using LORVAVEX.MINETRA.CoreFoundation.Chk_Net.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.SATWSProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.PROCNASA.GLOBAL;
using Xunit;

namespace AuditaNETCore.Tests
{
    /// <summary>The installation, the scheduler's option dispatcher and its metadata analysis.</summary>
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
            // After the rollback a second install stops at the same step.
            var otraVez = Assert.Throws<System.Exception>(() => Example.Program.Install(otra.Carpeta, Empresa.Usuario, Empresa.Contrasena));
            Assert.Equal(error.Message, otraVez.Message);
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
        public void DescargarSolicitud_StoresTheDayCountsOfTheIssuedMetadata_AndASecondRunAddsNoRow()
        {
            // The company and its FIEL as the example's `empresa` stores them; January 2019 has two CFDI
            // issued by the company (the 15th and the 20th) in the web-services stand-in's folder. The
            // days are looked up as dd-MM-yyyy text, as a Spanish-language server reads it.
            Example.Program.GuardarEmpresa(empresa.Carpeta, Empresa.Rfc, "Empresa Ejemplo", null, null, null);
            string table = new CLS_MAESTRA().GetHeaderTableName(CLS_SatCfdiDiario_DAL.BookName);
            for (int corrida = 1; corrida <= 2; corrida++)
            {
                var salida = new System.IO.StringWriter();
                var consola = Console.Out;
                Console.SetOut(salida);
                var response = Example.Program.Run(empresa.Carpeta, Empresa.Usuario + " " + Empresa.Contrasena + " DescargarSolicitud 2019-01-01 2019-01-31 Emitidos 0");
                Console.SetOut(consola);
                Assert.True(response.OK, response.Description);
                Assert.DoesNotContain("Error en Bitacora", salida.ToString());
                DataTable dias = SqlHelper.ExecuteDatatable("SELECT CFDI_FECHA, CFDI_CANTIDAD FROM [" + table + "] WHERE CFDI_TIPO = "
                    + (int)CLS_SatCfdiDiarioInfo.Tipo.Emitidos + " ORDER BY CFDI_FECHA", CONFIG.SystemConnectionString);
                Assert.Equal(new[] { new DateTime(2019, 1, 15), new DateTime(2019, 1, 20) }, dias.Rows.Cast<DataRow>().Select(d => (DateTime)d["CFDI_FECHA"]));
                Assert.All(dias.Rows.Cast<DataRow>(), d => Assert.Equal(1, Convert.ToInt32(d["CFDI_CANTIDAD"])));
            }
        }

        [Fact]
        public void ExecuteOption_WithAConsoleId_EndsInTheLicenceServicesRefusal()
        {
            var response = Example.Program.Run(empresa.Carpeta, Empresa.Usuario + " " + Empresa.Contrasena + " DescargarWS 1 ConsoleId=5");
            Assert.False(response.OK);
            Assert.Equal("licencia no válida", response.Description);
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
