// Stand-in for the host platform's licence and project assemblies (LORVAVEX.MINETRA.CoreFoundation.
// Chk_Net / CHK_NET and the MinetraLicenseService web-service client). Projects are looked up in the
// PROYECTOS table of the system database (never created or filled here); otherwise the licence web
// service is asked, at the address of the appSettings key MinetraLicenseServiceUrl. Nothing here
// grants a licence: a missing project or a refusal of the service ends the caller's work.
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using LORVAVEX.PROCNASA.Classes;
using LORVAVEX.PROCNASA.DataAccess;

namespace LORVAVEX.MINETRA.CoreFoundation.CHK_NET.EntityObjects
{
    /// <summary>Proyecto (empresa) con las bases de datos del motor de libros, Estuder y passwords.</summary>
    public class CLS_ProjectInfo
    {
        public int Id { get; set; }
        public int IdSerial { get; set; }
        public string ProjectKey { get; set; }
        public string ConfigurationName { get; set; }
        public string EbookServer { get; set; }
        public string EbookDatabase { get; set; }
        public string EbookUser { get; set; }
        public string EbookPassword { get; set; }
        public string EstuderServer { get; set; }
        public string EstuderDatabase { get; set; }
        public string EstuderUser { get; set; }
        public string EstuderPassword { get; set; }
        public string PasswordServer { get; set; }
        public string PasswordDatabase { get; set; }
        public string PasswordUser { get; set; }
        public string PasswordPassword { get; set; }
        public string LicenseObjectId { get; set; }
        public string LicenseSerial { get; set; }
    }
}

namespace LORVAVEX.MINETRA.CoreFoundation.MinetraLicenseService
{
    /// <summary>Proyecto como lo regresa el servicio de licencias.</summary>
    public class CLS_ProjectInfo
    {
        public int Id { get; set; }
        public string ConfigurationName { get; set; }
        public string EbookDatabase { get; set; }
        public string EstuderDatabsase { get; set; }
        public string PasswordDatabase { get; set; }
        public string PasswordServer { get; set; }
        public string PasswordUser { get; set; }
        public string PasswordPassword { get; set; }
        public string LicenseObjectId { get; set; }
    }

    /// <summary>Encabezado SOAP de autenticacion.</summary>
    public class AuthSoapHd
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    /// <summary>Cliente SOAP del servicio de licencias (operacion GetProject, espacio http://tempuri.org/).</summary>
    public class Service : IDisposable
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Ns = "http://tempuri.org/";

        public string Url { get; set; } = ConfigurationManager.AppSettings["MinetraLicenseServiceUrl"];
        public AuthSoapHd AuthSoapHdValue { get; set; }

        /// <summary>Proyecto con ese Id segun el servicio, o null si no lo tiene; una negativa es una excepcion.</summary>
        public CLS_ProjectInfo GetProject(int id)
        {
            XElement result = Invoke("GetProject", new XElement(Ns + "id", id)).Descendants(Ns + "GetProjectResult").FirstOrDefault();
            if (result == null || !result.HasElements)
                return null;
            CLS_ProjectInfo project = new CLS_ProjectInfo();
            foreach (var property in typeof(CLS_ProjectInfo).GetProperties())
            {
                XElement value = result.Element(Ns + property.Name);
                if (value != null)
                    property.SetValue(project, Convert.ChangeType(value.Value, property.PropertyType), null);
            }
            return project;
        }

        internal XDocument Invoke(string operation, params XElement[] arguments)
        {
            if (string.IsNullOrEmpty(Url))
                throw new InvalidOperationException("No esta configurada la direccion del servicio de licencias (MinetraLicenseServiceUrl).");
            AuthSoapHd header = AuthSoapHdValue ?? new AuthSoapHd();
            XDocument envelope = new XDocument(new XElement(Soap + "Envelope",
                new XElement(Soap + "Header", new XElement(Ns + "AuthSoapHd", new XElement(Ns + "UserName", header.UserName), new XElement(Ns + "Password", header.Password))),
                new XElement(Soap + "Body", new XElement(Ns + operation, arguments))));
            using (WebClient client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "text/xml; charset=utf-8";
                client.Headers["SOAPAction"] = "\"" + Ns + operation + "\"";
                try
                {
                    return XDocument.Parse(client.UploadString(Url, envelope.ToString()));
                }
                catch (WebException ex) when (ex.Response != null)
                {
                    // Una falla SOAP llega como HTTP 500: su faultstring es la negativa del servicio.
                    using (var reader = new System.IO.StreamReader(ex.Response.GetResponseStream()))
                        throw new Exception(XDocument.Parse(reader.ReadToEnd()).Descendants("faultstring").Select(f => f.Value).FirstOrDefault() ?? ex.Message);
                }
            }
        }

        public void Dispose() { }
    }
}

namespace LORVAVEX.MINETRA.CoreFoundation.Chk_Net.BusinessLayer
{
    using ProjectInfo = LORVAVEX.MINETRA.CoreFoundation.CHK_NET.EntityObjects.CLS_ProjectInfo;

    /// <summary>Textos de la consola de opciones y del servicio.</summary>
    public static class Consts
    {
        public const string Config99Extension = ".config99";
        public const string ProjectNumberCode = "CONSOLA";
        public const string ConsoleIdLabel = "ConsoleId=";
        public const string ErroNoEnconctrado = "No se encontro la base de datos del proyecto {0}.";
        public const string UsuarioInvalidoDesc = "El usuario o la contrasena no son validos.";
        public const string FaltanDatosdeEntrada = "Faltan datos de entrada: se requieren el usuario y la contrasena.";
        public const string FaltanParametrosdeOpc = "Faltan parametros: no se indico la opcion a ejecutar.";
        /// <summary>Respuesta de diez campos separados por '|': origen, exito, descripcion y siete libres.</summary>
        public const string ResultRespuestaBase = "{0}|{1}|{2}|||||||";
        public const string ResponseResultFAGAC = "Resultado";
        public const string ResponseSetFAGAC = "Respuesta";
        public const string ResultCol = "Campo{0}";

        /// <summary>Usuario del servicio de licencias, cifrado (appSettings LicenseServiceUser).</summary>
        public static string WSUser
        {
            get { return ConfigurationManager.AppSettings["LicenseServiceUser"] ?? string.Empty; }
        }

        /// <summary>Contrasena del servicio de licencias, cifrada (appSettings LicenseServicePassword).</summary>
        public static string WSPwd
        {
            get { return ConfigurationManager.AppSettings["LicenseServicePassword"] ?? string.Empty; }
        }
    }

    /// <summary>Usuario con el que el servicio de monitoreo entra a la consola (appSettings ServiceUserLogin/ServiceUserPassword).</summary>
    public static class CLS_Service_BAL
    {
        public static string UserLogin
        {
            get { return ConfigurationManager.AppSettings["ServiceUserLogin"]; }
        }

        public static string UserPassword
        {
            get { return ConfigurationManager.AppSettings["ServiceUserPassword"]; }
        }
    }

    /// <summary>Proyectos registrados en la base del sistema.</summary>
    public class CLS_Project
    {
        /// <summary>Proyecto con ese Id en la tabla PROYECTOS de la base del sistema, o null.</summary>
        public ProjectInfo GetProjectFromSys(int id)
        {
            string cs = PROCNASA.GLOBAL.CONFIG.SystemConnectionString;
            if (string.IsNullOrEmpty(cs))
                return null;
            DataTable table = SqlHelper.ExecuteDatatable("IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'PROYECTOS') SELECT * FROM PROYECTOS WHERE Id = " + id, cs);
            if (table.Rows.Count == 0)
                return null;
            ProjectInfo project = new ProjectInfo();
            foreach (var property in typeof(ProjectInfo).GetProperties())
                if (table.Columns.Contains(property.Name) && table.Rows[0][property.Name] != DBNull.Value)
                    property.SetValue(project, Convert.ChangeType(table.Rows[0][property.Name], property.PropertyType), null);
            return project;
        }

        /// <summary>Configuracion con las cadenas de conexion del proyecto.</summary>
        public CLS_Config99 GetConnectionStringsObject(ProjectInfo project)
        {
            return new CLS_Config99
            {
                Server = project.EbookServer,
                Username = project.EbookUser,
                Password = project.EbookPassword,
                DbSystem = project.EbookDatabase,
                DbPass = project.PasswordDatabase,
                DbEstuder = project.EstuderDatabase,
                ProjectName = project.ConfigurationName,
                ProjectCode = project.Id.ToString(),
                LicenseCode = project.IdSerial.ToString(),
                LicenseSerial = project.LicenseSerial,
                LicenseObjectId = project.LicenseObjectId,
                SystemConnectionString = Conexion(project.EbookServer, project.EbookDatabase, project.EbookUser, project.EbookPassword),
                PassConnectionString = Conexion(project.PasswordServer, project.PasswordDatabase, project.PasswordUser, project.PasswordPassword),
                EstuderConnectionString = Conexion(project.EstuderServer, project.EstuderDatabase, project.EstuderUser, project.EstuderPassword)
            };
        }

        private static string Conexion(string server, string database, string user, string password)
        {
            return string.Format("Data Source={0};Initial Catalog={1};User ID={2};Password={3};Encrypt=false", server, database, user, password);
        }
    }

    /// <summary>Consulta de proyectos al servicio de licencias.</summary>
    public class CLS_LicenseServiceProxy
    {
        /// <summary>Verifica que el servicio de licencias responda; si no, lanza una excepcion.</summary>
        public bool LicenseServiceActive()
        {
            using (MinetraLicenseService.Service service = new MinetraLicenseService.Service())
            {
                if (string.IsNullOrEmpty(service.Url))
                    throw new InvalidOperationException("No esta configurada la direccion del servicio de licencias (MinetraLicenseServiceUrl).");
                using (WebClient client = new WebClient())
                    client.DownloadString(service.Url);
            }
            return true;
        }

        /// <summary>Proyecto segun el servicio de licencias; si no lo tiene, lanza una excepcion.</summary>
        public ProjectInfo GetProject(int id)
        {
            MinetraLicenseService.CLS_ProjectInfo project;
            using (MinetraLicenseService.Service service = new MinetraLicenseService.Service())
            {
                service.AuthSoapHdValue = new MinetraLicenseService.AuthSoapHd { UserName = Consts.WSUser, Password = Consts.WSPwd };
                project = service.GetProject(id);
            }
            if (project == null)
                throw new Exception(string.Format("No se encuentra definida la licencia del proyecto {0}.", id));
            return new ProjectInfo
            {
                Id = project.Id,
                ConfigurationName = project.ConfigurationName,
                EbookServer = project.PasswordServer,
                EbookDatabase = project.EbookDatabase,
                EbookUser = project.PasswordUser,
                EbookPassword = project.PasswordPassword,
                EstuderDatabase = project.EstuderDatabsase,
                PasswordServer = project.PasswordServer,
                PasswordDatabase = project.PasswordDatabase,
                PasswordUser = project.PasswordUser,
                PasswordPassword = project.PasswordPassword,
                LicenseObjectId = project.LicenseObjectId
            };
        }
    }
}
