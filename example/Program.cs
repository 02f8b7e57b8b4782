// The host's part and no more: given the settings file beside it, installs the add-on into a
// company (ChkAuditaNET, ChkPaper) and passes a command line to CLS_Execute.ExecuteOption, as the
// host platform and its scheduler do.
using System;
using System.IO;
using LORVAVEX.MINETRA.CoreFoundation.Chk_Net.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Paper;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Classes;
using LORVAVEX.PROCNASA;
using LORVAVEX.PROCNASA.BusinessLayer;
using LORVAVEX.PROCNASA.Classes;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.PROCNASA.GLOBAL;

namespace AuditaNETCore.Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            if (args.Length >= 1 && args[0] == "install")
            {
                try
                {
                    Install(folder, args.Length > 1 ? args[1] : "admin", args.Length > 2 ? args[2] : "admin");
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    return 1;
                }
                Console.WriteLine("Instalado.");
                return 0;
            }
            if (args.Length == 2 && args[0] == "run")
            {
                var response = Run(folder, args[1]);
                Console.WriteLine("OK: " + response.OK);
                Console.WriteLine("Descripcion: " + response.Description);
                Console.WriteLine("Datos: " + response.Data);
                return response.OK ? 0 : 1;
            }
            Console.WriteLine("uso: install [usuario contrasena] | run \"<usuario> <contrasena> <Opcion> <parametros...>\"");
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
        /// Carga la configuracion de la carpeta, crea las bases de la empresa si faltan y da de alta
        /// al usuario del programador de tareas.
        /// </summary>
        public static void PrepararEmpresa(string folder, string login, string password)
        {
            CLS_Config99 config = new CLS_Config99(Consts.Config99Extension, folder);
            config.Read();
            CONFIG.Current = config;
            CONFIG.CONN_STRING_SIST = CONFIG.EstuderConnectionString;
            CONFIG.CONN_STRING_PASS = CONFIG.PassConnectionString;
            CONFIG.CONN_STRING_BOOK = CONFIG.SystemConnectionString;

            string master = CONFIG.SystemConnectionString.Replace("Initial Catalog=" + CONFIG.DbSystem, "Initial Catalog=master");
            foreach (string database in new[] { CONFIG.DbSystem, CONFIG.DbPass, CONFIG.DbEstuder })
                SqlHelper.ExecuteNonQuery("IF DB_ID('" + database + "') IS NULL CREATE DATABASE [" + database + "]", master);

            SqlHelper.ExecuteNonQuery("IF OBJECT_ID('Usuarios') IS NULL CREATE TABLE Usuarios (Login NVARCHAR(50) PRIMARY KEY, Password NVARCHAR(200), Iniciales NVARCHAR(10), Empresa NVARCHAR(100))", CONFIG.PassConnectionString);
            SqlHelper.ExecuteNonQuery(string.Format("DELETE FROM Usuarios WHERE Login = '{0}'; INSERT INTO Usuarios (Login, Password, Iniciales, Empresa) VALUES ('{0}', '{1}', '{2}', '{3}')",
                Funciones.sqlEscape(login), CLS_Encryption.Encrypt(password), Funciones.sqlEscape(login.Substring(0, Math.Min(3, login.Length)).ToUpper()), Funciones.sqlEscape(CONFIG.ProjectName)), CONFIG.PassConnectionString);
            gUsuario.Current = CLS_USUARIO.GetUsuaurioByLogin_(login);
        }

        /// <summary>Pasa la linea al despachador de opciones, como lo hace el programador de tareas.</summary>
        public static LORVAVEX.PROCNASA.BusinessLayer.CLS_ServerZeroClient.Response Run(string folder, string line)
        {
            return (LORVAVEX.PROCNASA.BusinessLayer.CLS_ServerZeroClient.Response)new CLS_Execute().ExecuteOption("0", line, folder);
        }
    }
}
