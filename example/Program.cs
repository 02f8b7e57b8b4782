// The host's part and no more: given the settings file beside it, installs the add-on into a
// company (ChkAuditaNET, ChkPaper), or only its books through the host's book installation,
// stores the company and its FIEL as the host's screens do, and passes a command line to
// CLS_Execute.ExecuteOption, as the host platform and its scheduler do.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using LORVAVEX.MINETRA.CoreFoundation.Chk_Net.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.DefaultBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Paper;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Classes;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;
using LORVAVEX.PROCNASA;
using LORVAVEX.PROCNASA.BusinessLayer;
using LORVAVEX.PROCNASA.Classes;
using LORVAVEX.PROCNASA.DataAccess;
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

namespace AuditaNETCore.Example
{
    public static class Program
    {
        /// <summary>Clave privada de la FIEL que el ejemplo genera cuando no se le dan archivos.</summary>
        public const string ContrasenaFielGenerada = "secreto";

        public static int Main(string[] args)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            string command = args.Length >= 1 ? args[0] : "";
            if (command == "run" && args.Length == 2)
            {
                var response = Run(folder, args[1]);
                Console.WriteLine("OK: " + response.OK);
                Console.WriteLine("Descripcion: " + response.Description);
                Console.WriteLine("Datos: " + response.Data);
                return response.OK ? 0 : 1;
            }
            try
            {
                if (command == "install" || command == "libros")
                {
                    string login = args.Length > 1 ? args[1] : "admin", password = args.Length > 2 ? args[2] : "admin";
                    if (command == "install")
                        Install(folder, login, password);
                    else
                        InstalarLibros(folder, login, password);
                    Console.WriteLine("Instalado.");
                    return 0;
                }
                if (command == "empresa" && (args.Length == 3 || args.Length == 6))
                {
                    CargarConfiguracion(folder);
                    GuardarEmpresa(folder, args[1], args[2], args.Length == 6 ? args[3] : null, args.Length == 6 ? args[4] : null, args.Length == 6 ? args[5] : null);
                    Console.WriteLine("Empresa y FIEL guardadas.");
                    return 0;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 1;
            }
            Console.WriteLine("uso: install [usuario contrasena] | libros [usuario contrasena] | empresa <RFC> <razon social> [<cer> <key> <contrasena>] | run \"<usuario> <contrasena> <Opcion> <parametros...>\"");
            return 2;
        }

        /// <summary>
        /// Instala el complemento en la empresa del archivo de configuracion de la carpeta: la prepara y
        /// ejecuta las estructuras de libros de AuditaNET y de Paper.
        /// </summary>
        public static void Install(string folder, string login, string password)
        {
            PrepararEmpresa(folder, login, password);
            new ChkAuditaNET().ExecuteAssemblyBookStructure();
            new ChkPaper().ExecuteAssemblyBookStructure();
        }

        /// <summary>
        /// Prepara la empresa e instala los libros de AuditaNET y de Paper con la instalacion de libros
        /// del host, sin los pasos propios del complemento.
        /// </summary>
        public static void InstalarLibros(string folder, string login, string password)
        {
            PrepararEmpresa(folder, login, password);
            new Libros(new ChkAuditaNET()).ExecuteAssemblyBookStructure();
            new Libros(new ChkPaper()).ExecuteAssemblyBookStructure();
        }

        /// <summary>La instalacion de los libros de un complemento que hace el host, sin los pasos propios del complemento.</summary>
        public class Libros : CLS_AssemblyStructure
        {
            private readonly CLS_AssemblyStructure complemento;
            public Libros(CLS_AssemblyStructure complemento) { this.complemento = complemento; }
            public override string GetAssemblyName() { return complemento.GetAssemblyName(); }
            public override string GetAssemblyDescription() { return complemento.GetAssemblyDescription(); }
            public override Image GetAssemblyIcon() { return complemento.GetAssemblyIcon(); }
            public override string GetAssemblyUrl() { return complemento.GetAssemblyUrl(); }
            public override List<CLS_BookStructure> GetDefaultBookStruct() { return complemento.GetDefaultBookStruct(); }
        }

        /// <summary>Carga la configuracion de la empresa del archivo de la carpeta.</summary>
        public static void CargarConfiguracion(string folder)
        {
            CLS_Config99 config = new CLS_Config99(Consts.Config99Extension, folder);
            config.Read();
            CONFIG.Current = config;
            CONFIG.CONN_STRING_SIST = CONFIG.EstuderConnectionString;
            CONFIG.CONN_STRING_PASS = CONFIG.PassConnectionString;
            CONFIG.CONN_STRING_BOOK = CONFIG.SystemConnectionString;
        }

        /// <summary>
        /// Carga la configuracion de la carpeta, crea las bases de la empresa si faltan y da de alta
        /// al usuario del programador de tareas.
        /// </summary>
        public static void PrepararEmpresa(string folder, string login, string password)
        {
            CargarConfiguracion(folder);

            string master = CONFIG.SystemConnectionString.Replace("Initial Catalog=" + CONFIG.DbSystem, "Initial Catalog=master");
            foreach (string database in new[] { CONFIG.DbSystem, CONFIG.DbPass, CONFIG.DbEstuder })
                SqlHelper.ExecuteNonQuery("IF DB_ID('" + database + "') IS NULL CREATE DATABASE [" + database + "]", master);

            SqlHelper.ExecuteNonQuery("IF OBJECT_ID('Usuarios') IS NULL CREATE TABLE Usuarios (Login NVARCHAR(50) PRIMARY KEY, Password NVARCHAR(200), Iniciales NVARCHAR(10), Empresa NVARCHAR(100))", CONFIG.PassConnectionString);
            SqlHelper.ExecuteNonQuery(string.Format("DELETE FROM Usuarios WHERE Login = '{0}'; INSERT INTO Usuarios (Login, Password, Iniciales, Empresa) VALUES ('{0}', '{1}', '{2}', '{3}')",
                Funciones.sqlEscape(login), CLS_Encryption.Encrypt(password), Funciones.sqlEscape(login.Substring(0, Math.Min(3, login.Length)).ToUpper()), Funciones.sqlEscape(CONFIG.ProjectName)), CONFIG.PassConnectionString);
            gUsuario.Current = CLS_USUARIO.GetUsuaurioByLogin_(login);
        }

        /// <summary>
        /// Guarda los datos de la empresa (libro Compania) y su FIEL (libro Aud_FielTemporal) como lo
        /// hacen las pantallas del host. Sin archivos de FIEL genera, en la carpeta, un certificado
        /// autofirmado y su llave para el RFC, con la clave ContrasenaFielGenerada.
        /// </summary>
        public static void GuardarEmpresa(string folder, string rfc, string razonSocial, string cer, string key, string contrasena)
        {
            var compania = new List<CLS_FieldValues> { new CLS_FieldValues("Rfc", rfc), new CLS_FieldValues("RazonSocial", razonSocial) };
            int id = new CLS_CompaniaBAL().GetCompaniaInfo().Id;
            if (id > 0)
                Functions.UpdateinBook("Compania", compania, null, id, CONFIG.SystemConnectionString);
            else
                Functions.InsertinBook("Compania", compania, null, CONFIG.SystemConnectionString);

            if (string.IsNullOrEmpty(cer))
            {
                cer = Path.Combine(folder, "fiel.cer");
                key = Path.Combine(folder, "fiel.key");
                contrasena = ContrasenaFielGenerada;
                byte[][] fiel = NuevaFiel(rfc, contrasena);
                File.WriteAllBytes(cer, fiel[0]);
                File.WriteAllBytes(key, fiel[1]);
            }
            Functions.InsertinBook(CLS_FielTemporal_DAL.BookName, new List<CLS_FieldValues>
            {
                new CLS_FieldValues("RUTA_CERTIFICADO", Path.GetFullPath(cer)), new CLS_FieldValues("RUTA_KEY", Path.GetFullPath(key)),
                new CLS_FieldValues("RFC", rfc), new CLS_FieldValues("CLAVE_PRIVADA", contrasena, FieldType.Complex)
            }, null, CONFIG.SystemConnectionString);
        }

        /// <summary>Un certificado autofirmado para el RFC y su llave PKCS#8 cifrada con la contrasena: { cer, key }.</summary>
        public static byte[][] NuevaFiel(string rfc, string contrasena)
        {
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            AsymmetricCipherKeyPair pair = generator.GenerateKeyPair();
            var certificate = new X509V3CertificateGenerator();
            certificate.SetSerialNumber(BigInteger.One);
            certificate.SetIssuerDN(new X509Name("CN=" + rfc));
            certificate.SetSubjectDN(new X509Name("CN=" + rfc));
            certificate.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            certificate.SetNotAfter(DateTime.UtcNow.AddYears(1));
            certificate.SetPublicKey(pair.Public);
            return new[]
            {
                certificate.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pair.Private)).GetEncoded(),
                PrivateKeyFactory.EncryptKey(PkcsObjectIdentifiers.PbeWithShaAnd3KeyTripleDesCbc, contrasena.ToCharArray(), new byte[8], 2048, pair.Private)
            };
        }

        /// <summary>Pasa la linea al despachador de opciones, como lo hace el programador de tareas.</summary>
        public static LORVAVEX.PROCNASA.BusinessLayer.CLS_ServerZeroClient.Response Run(string folder, string line)
        {
            return (LORVAVEX.PROCNASA.BusinessLayer.CLS_ServerZeroClient.Response)new CLS_Execute().ExecuteOption("0", line, folder);
        }
    }
}
