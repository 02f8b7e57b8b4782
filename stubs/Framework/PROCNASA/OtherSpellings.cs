// Stand-in for the host platform's older spellings of the same framework (LORVAVEX.EVRERA, the
// global Procnasa namespace): each member hands on to the LORVAVEX.PROCNASA one.
using System.Data;

namespace LORVAVEX.EVRERA.GLOBAL
{
    public static class CONFIG
    {
        public static string SystemConnectionString
        {
            get { return LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString; }
        }
    }
}

namespace LORVAVEX.EVRERA.GLOBAL
{
    public static class gUsuario
    {
        public static string Login { get { return LORVAVEX.PROCNASA.GLOBAL.gUsuario.Login; } }
        public static string Iniciales { get { return LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales; } }
    }
}

namespace LORVAVEX.EVRERA
{
    public static class Funciones
    {
        public static string sqlEscape(string text)
        {
            return LORVAVEX.PROCNASA.Funciones.sqlEscape(text);
        }

        public static string StringLimit(string text, int length, string suffix)
        {
            return LORVAVEX.PROCNASA.Funciones.StringLimit(text, length, suffix);
        }
    }
}

namespace LORVAVEX.EVRERA.DataAccess
{
    public static class SqlHelper
    {
        public static DataTable ExecuteDatatable(string query, string connectionString)
        {
            return LORVAVEX.PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(query, connectionString);
        }

        public static object ExecuteScalar(string query, string connectionString)
        {
            return LORVAVEX.PROCNASA.DataAccess.SqlHelper.ExecuteScalar(query, connectionString);
        }
    }
}
