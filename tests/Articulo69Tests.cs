/*
 * Tests the Article 69 business and data classes, the investigation-status catalogue and the
 * document digitiser against the shared company fixture, asserting on what each call gives back or
 * leaves in the tables. The tests share one company database through the xUnit collection, so each
 * uses RFCs of its own and rows from one test can't match another's queries. The three tests that
 * save Article 69 records remove them by RFC before they end. The e-mail test changes process-wide
 * state, the saved client configuration and the current directory, and puts both back in a finally
 * block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.Estuder.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.Estuder.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Articulo69;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Articulo69;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Articulo69.Digitalizador;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Articulo69;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Articulo69.Digitalizador;
using LORVAVEX.PROCNASA.GLOBAL;
using Xunit;

namespace AuditaNETCore.Tests
{
    /// <summary>Article 69 / 69-B: validation through the Dalvatix service, the SAT lists,
    /// the multi-company e-mail report, investigation status and digitiser.</summary>
    [Collection("Empresa")]
    public class Articulo69Tests
    {
        /// <summary>
        /// Receives the collection's Empresa fixture but keeps nothing of it; these tests reach the
        /// company only through the business and data classes.
        /// </summary>
        public Articulo69Tests(Empresa empresa) { }

        [Fact]
        public void ValidateArticulo69B_MarksOnlyPresumedOrDefinitiveRfcsAsNotValid()
        {
            var dt = new DataTable();
            dt.Columns.Add("RFC");
            dt.Columns.Add("Valido", typeof(bool));
            // Valido starts as DBNull on every row, so a row the method left untouched would fail
            // the comparison below with either false or true.
            foreach (string rfc in new[] { "PRE050505PR5", "DEF060606DF6", "DES070707DS7", "CAN010203AB1", "XAXX010101000" })
                dt.Rows.Add(rfc, DBNull.Value);

            // The result is read back from the table passed in, in row order: the first two RFCs
            // are expected false and the other three true.
            new CLS_Articulo69BAL().ValidateArticulo69B(dt);

            Assert.Equal(new object[] { false, false, true, true, true }, dt.Rows.Cast<DataRow>().Select(r => r["Valido"]).ToArray());
        }

        [Fact]
        public void SendEmailResult_ChecksTheMailSettings_AndGetsNoCompanyPastTheLicenceService()
        {
            var configuracion = new CLS_ClientConfiguration();
            // The saved configuration and the current directory are process-wide, so both are
            // captured here and restored in the finally block for the later tests.
            var original = configuracion.GetConfig();
            string carpeta = Path.Combine(Path.GetTempPath(), "art69-" + Guid.NewGuid().ToString("N"));
            string actual = Environment.CurrentDirectory;
            try
            {
                // The login is not an e-mail address; Assert.Throws matches the exact type, so the
                // call must throw a plain Exception carrying the Spanish text below.
                configuracion.Save(new CLS_EstuderConfigurationInfo { SmtpServer = "127.0.0.1", SmtpPort = 25, SmtpLogin = "no-es-correo", AdministratorEmail = "" });
                var error = Assert.Throws<Exception>(() => new CLS_Articulo69BAL().SendEmailResult("general", "S", "N"));
                Assert.Contains("correo configurado en el sistema es incorrecto", error.Message);

                // The companies file names one company of project 1: its database can only be had from the licence service.
                configuracion.Save(new CLS_EstuderConfigurationInfo { SmtpServer = "127.0.0.1", SmtpPort = 25, SmtpLogin = "auditor@empresa.mx", AdministratorEmail = "" });
                // The file is a DataSet with its schema at Toys/MandatoryFields.bin under a fresh
                // temp folder: company EMP1 with RefCompania 1, and one issuer row EMI1 tying it
                // to project 1 and division DIV1.
                Directory.CreateDirectory(Path.Combine(carpeta, "Toys"));
                var companias = new DataSet("Configuracion");
                companias.Tables.Add("Compania").Columns.Add("Clave");
                companias.Tables["Compania"].Columns.Add("RefCompania", typeof(int));
                companias.Tables["Compania"].Rows.Add("EMP1", 1);
                var emisor = companias.Tables.Add("Emisor");
                emisor.Columns.Add("Clave");
                emisor.Columns.Add("RefCompania", typeof(int));
                emisor.Columns.Add("Proyecto", typeof(int));
                emisor.Columns.Add("Division");
                emisor.Rows.Add("EMI1", 1, 1, "DIV1");
                companias.WriteXml(Path.Combine(carpeta, "Toys", "MandatoryFields.bin"), XmlWriteMode.WriteSchema);
                // Pointed at the temp folder so that the relative Toys path resolves to the file
                // just written.
                Environment.CurrentDirectory = carpeta;

                new CLS_Articulo69BAL().SendEmailResult("general", "S", "N");

                // The call must return without throwing and leave no Temp folder in the working
                // folder.
                Assert.False(Directory.Exists(Path.Combine(carpeta, "Temp")));
            }
            finally
            {
                Environment.CurrentDirectory = actual;
                configuracion.Save(original);
            }
        }

        [Fact]
        public void Articulo69Record_IsSaved_FoundByValidarRFC_ItsStatusChanged_AndDeletedByRFC()
        {
            var bal = new CLS_Articulo69BAL();
            // The company name holds an apostrophe, so the read-back below also checks that quotes
            // in text survive the save.
            int id = bal.Save(new CLS_Articulo69Info { RFC = "EXI080808EX8", RazonSocial = "Exigible O'Brien", IsArticulo69 = true, Tipo = "Exigibles", EstatusInvestigacion = "NINI", Persona = "M", Origen = "1", FechaInicial = new DateTime(2019, 3, 3) });

            Assert.True(id > 0);
            CLS_Articulo69Info leido = bal.GetEntityObject(id);
            Assert.Equal(new object[] { "EXI080808EX8", "Exigible O'Brien", true, "Exigibles", "1", new DateTime(2019, 3, 3) }, new object[] { leido.RFC, leido.RazonSocial, leido.IsArticulo69, leido.Tipo, leido.Origen, leido.FechaInicial });
            // ValidarRFC answers the id only for a matching type and 0 for another;
            // ValidarEstatusRFC finds the record with 1 and nothing with 2.
            Assert.Equal(id, bal.ValidarRFC("EXI080808EX8", "Exigibles"));
            Assert.Equal(0, bal.ValidarRFC("EXI080808EX8", "Cancelados"));
            Assert.Equal(id, Convert.ToInt32(Assert.Single(bal.ValidarEstatusRFC("EXI080808EX8", 1).Rows.Cast<DataRow>())["Id"]));
            Assert.Empty(bal.ValidarEstatusRFC("EXI080808EX8", 2).Rows);
            Assert.Equal(1, bal.CambiarEstatusInvestigacion(id.ToString(), "VIST"));
            // Without the second argument the row comes back with prefixed column names such as
            // 25ESTATUS_INVESTIGACION and 09TIPO.
            DataRow registro = Assert.Single(bal.ValidarEstatusRFC("EXI080808EX8").Rows.Cast<DataRow>());
            Assert.Equal("VIST", registro["25ESTATUS_INVESTIGACION"]);

            // The row is edited in place and updated, then inserted again as a second record with
            // a higher id, so DeleteByRFC removes 2 and the RFC is no longer found.
            registro["09TIPO"] = "Sentencias";
            Assert.Equal(id, bal.Update(registro));
            Assert.Equal(id, bal.ValidarRFC("EXI080808EX8", "Sentencias"));
            Assert.True(bal.Insertar(registro) > id);
            Assert.Equal(2, bal.DeleteByRFC("EXI080808EX8"));
            Assert.Equal(0, bal.ValidarRFC("EXI080808EX8", "Sentencias"));
        }

        /// <summary>The origin of an RFC (the host's supplier or partner book) and the removal from the SAT-list book of the RFCs that are in neither.</summary>
        [Fact]
        public void ValidarOrigenRFC_AndDeleteRFC_ReadTheHostsSupplierAndPartnerBooks()
        {
            // One RFC goes into the host's supplier book and one into its partner book in the
            // system database; the third RFC is in neither.
            Functions.InsertinBook(CLS_MAESTRA.BookName_gProveedores, new List<CLS_FieldValues> { new CLS_FieldValues("08RFC", "PRV090909PR9"), new CLS_FieldValues("07Status", -2) }, null, CONFIG.SystemConnectionString);
            Functions.InsertinBook(CLS_MAESTRA.BookName_gSocios, new List<CLS_FieldValues> { new CLS_FieldValues("08RFC", "SOC090909SO9"), new CLS_FieldValues("05RAZON_SOCIAL", "Socio") }, null, CONFIG.SystemConnectionString);
            var bal = new CLS_Articulo69BAL();
            string[] rfcs = { "PRV090909PR9", "SOC090909SO9", "OTR090909OT9" };
            foreach (string rfc in rfcs)
                bal.Save(new CLS_Articulo69Info { RFC = rfc, RazonSocial = rfc, IsArticulo69 = true, Tipo = "Exigibles", EstatusInvestigacion = "NINI", Persona = "M", Origen = "1", FechaInicial = new DateTime(2019, 3, 3) });

            // Origins expected: Proveedor for the supplier, Cliente for the partner, an empty
            // string for the third.
            Assert.Equal(new[] { "Proveedor", "Cliente", "" }, rfcs.Select(bal.ValidarOrigenRFC));
            // Exactly one record is removed, the one whose RFC is in neither book; the other two
            // are still found afterwards.
            Assert.Equal(1, bal.DeleteRFC());
            Assert.Equal(new[] { true, true, false }, rfcs.Select(rfc => bal.ValidarRFC(rfc, "Exigibles") > 0));
            // The third RFC is already gone through DeleteRFC, so only the first two are left to
            // remove.
            bal.DeleteByRFC(rfcs[0]);
            bal.DeleteByRFC(rfcs[1]);
        }

        /// <summary>The listed RFCs among a comma-separated list of RFCs.</summary>
        [Fact]
        public void GetBoletinadosRFC_GivesTheListedRfcsOfAList()
        {
            var bal = new CLS_Articulo69BAL();
            bal.Save(new CLS_Articulo69Info { RFC = "BOL010101BO1", RazonSocial = "Boletinado", IsArticulo69 = true, Tipo = "Exigibles", EstatusInvestigacion = "NINI", Persona = "M", Origen = "1", FechaInicial = new DateTime(2019, 3, 3) });

            // The list holds one saved RFC and one never saved; exactly one row comes back, with
            // the saved RFC in column 08RFC.
            Assert.Equal("BOL010101BO1", Assert.Single(bal.GetBoletinadosRFC("BOL010101BO1,NOL020202NL2").Rows.Cast<DataRow>())["08RFC"]);
            bal.DeleteByRFC("BOL010101BO1");
        }

        /// <summary>A supplier's RFC validated a second time on the same screen, which keeps the tables of the first validation.</summary>
        [Fact]
        public void ValidateRFCProveedor_OfAnRfcNotInTheList_RunsAgainOnTheSameInstance()
        {
            var bal = new CLS_Articulo69BAL();
            // Two calls on the same instance; the test passes if the second does not throw.
            bal.ValidateRFCProveedor("NOL010101NL1");
            bal.ValidateRFCProveedor("NOL010101NL1");
        }

        [Fact]
        public void EstatusInvestigacion_InstallDefaultValues_AddsTheThreeStatusesOnce()
        {
            // Earlier runs on the same database may already have installed the statuses, so the
            // first call's answer is ignored and only the second must be false.
            new CLS_EstatusInvestigacionBAL().InstallDefaultValues();

            Assert.False(new CLS_EstatusInvestigacionBAL().InstallDefaultValues());
            var lista = new CLS_EstatusInvestigacionDAL().ListaEstatusInvestigacion();
            // Sorted before comparing, so the order the list comes back in doesn't matter.
            Assert.Equal(new[] { "EPRO", "NINI", "VIST" }, lista.Rows.Cast<DataRow>().Select(r => r["EstatusInv"].ToString()).OrderBy(s => s).ToArray());
        }

        [Fact]
        public void Digitalizador_InsertsADocument_ListsItByRfc_AndAttachesItsFile_ThatReadsBack()
        {
            string archivo = Path.Combine(Path.GetTempPath(), "acta-" + Guid.NewGuid().ToString("N") + ".txt");
            // The text is 17 ASCII bytes, which is the FileSizeDoc given below.
            File.WriteAllText(archivo, "acta constitutiva");
            var dal = new CLS_Digitalizador_DAL();
            int id = dal.Insert(new CLS_Digitalizador_Info { RFC = "DIG010101AA1", FileFullName = archivo, FileName = Path.GetFileName(archivo), FileType = ".txt", Descripcion = "Acta", FileSizeDoc = "17", Observaciones = "", DocId = 7, BookId = 3, TipoArticulo = true });

            // Looked up by RFC, BookId 3, DocId 7 and a fourth argument of 1; the single row must
            // carry the id that Insert returned.
            var documentos = dal.GetDocumentosDigitalizados("DIG010101AA1", 3, 7, 1);
            Assert.Equal(id, Convert.ToInt32(Assert.Single(documentos.Rows.Cast<DataRow>())["Id"]));
            var info = dal.GetEntityObject(id);
            Assert.Equal(archivo, info.FileFullName);
            // The folio from AttachFile fetches the stored bytes, which must decode as UTF-8 to
            // the file's text.
            int folio = dal.AttachFile(info);
            Assert.Equal("acta constitutiva", System.Text.Encoding.UTF8.GetString(dal.GetDocumentFileFromDb(folio)));
        }
    }
}
