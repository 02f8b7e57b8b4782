// Stand-in for the host platform's LORVAVEX.PROCNASA.GLOBAL namespace: the loaded configuration
// (CONFIG) and the logged-in user (gUsuario) shared by the whole process.
using LORVAVEX.PROCNASA.Classes;

namespace LORVAVEX.PROCNASA.GLOBAL
{
    /// <summary>
    /// Configuracion cargada del proceso. Current es el archivo de configuracion o el objeto de
    /// proyecto en uso; los miembros estaticos leen y escriben sobre el.
    /// </summary>
    public static class CONFIG
    {
        public static CLS_Config99 Current { get; set; }

        private static CLS_Config99 C
        {
            get { return Current ?? (Current = new CLS_Config99()); }
        }

        public static void Read() { C.Read(); }

        public static string Server { get { return C.Server; } set { C.Server = value; } }
        public static string Username { get { return C.Username; } set { C.Username = value; } }
        public static string Password { get { return C.Password; } set { C.Password = value; } }
        public static string DbSystem { get { return C.DbSystem; } set { C.DbSystem = value; } }
        public static string DbPass { get { return C.DbPass; } set { C.DbPass = value; } }
        public static string DbEstuder { get { return C.DbEstuder; } set { C.DbEstuder = value; } }
        public static string bd_SIC { get { return C.bd_SIC; } set { C.bd_SIC = value; } }
        public static string SystemDatabase { get { return C.DbSystem; } }
        public static string CFDsTableName { get { return C.CFDsTableName; } set { C.CFDsTableName = value; } }
        public static string ProjectName { get { return C.ProjectName; } set { C.ProjectName = value; } }
        public static string ProjectCode { get { return C.ProjectCode; } set { C.ProjectCode = value; } }
        public static string LicenseCode { get { return C.LicenseCode; } set { C.LicenseCode = value; } }
        public static string LicenseSerial { get { return C.LicenseSerial; } set { C.LicenseSerial = value; } }
        public static string LicenseObjectId { get { return C.LicenseObjectId; } set { C.LicenseObjectId = value; } }
        public static string SystemConnectionString { get { return C.SystemConnectionString; } set { C.SystemConnectionString = value; } }
        public static string PassConnectionString { get { return C.PassConnectionString; } set { C.PassConnectionString = value; } }
        public static string EstuderConnectionString { get { return C.EstuderConnectionString; } set { C.EstuderConnectionString = value; } }
        public static string CONN_STRING_SIST { get { return C.CONN_STRING_SIST; } set { C.CONN_STRING_SIST = value; } }
        public static string CONN_STRING_PASS { get { return C.CONN_STRING_PASS; } set { C.CONN_STRING_PASS = value; } }
        public static string CONN_STRING_BOOK { get { return C.CONN_STRING_BOOK; } set { C.CONN_STRING_BOOK = value; } }
        public static string CLAVE_SISTEMA { get { return C.CLAVE_SISTEMA; } set { C.CLAVE_SISTEMA = value; } }
    }

    /// <summary>Usuario firmado en el proceso.</summary>
    public static class gUsuario
    {
        public static CLS_UsuarioInfo Current { get; set; }

        private static CLS_UsuarioInfo U
        {
            get { return Current ?? (Current = new CLS_UsuarioInfo()); }
        }

        public static string Login { get { return U.Login; } set { U.Login = value; } }
        public static string Password { get { return U.Password; } set { U.Password = value; } }
        public static string Iniciales { get { return U.Iniciales; } set { U.Iniciales = value; } }
        public static string Empresa { get { return U.Empresa; } set { U.Empresa = value; } }
    }
}

namespace LORVAVEX.PROCNASA.GLOBAL.Data.Helper
{
    /// <summary>Sesion de trabajo del host.</summary>
    public class CLS_Session
    {
        public enum SesionStatus
        {
            Created = 0,
            Download = 1,
            Import = 2,
            Finished = 3
        }
    }
}
