// Stand-in for the host platform's LORVAVEX.PROCNASA.Classes: the settings file (CLS_Config99) and
// the host's users (CLS_USUARIO), kept in the password database of the company.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using LORVAVEX.PROCNASA.BusinessLayer;
using LORVAVEX.PROCNASA.DataAccess;

namespace LORVAVEX.PROCNASA.Classes
{
    /// <summary>
    /// Archivo de configuracion del host: lineas Llave=Valor (Server, Username, Password,
    /// DbSystem, DbPass, DbEstuder, ProjectName, ProjectCode, ...). Read() carga el primer archivo
    /// con la extension indicada dentro de la carpeta, o el archivo mismo si la ruta lo nombra.
    /// </summary>
    public class CLS_Config99
    {
        private readonly string _extension;
        private readonly string _path;

        public CLS_Config99() { }

        public CLS_Config99(string extension, string path)
        {
            _extension = extension;
            _path = path;
        }

        public string Server { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string DbSystem { get; set; }
        public string DbPass { get; set; }
        public string DbEstuder { get; set; }
        public string bd_SIC { get; set; }
        public string CFDsTableName { get; set; }
        public string ProjectName { get; set; }
        public string ProjectCode { get; set; }
        public string LicenseCode { get; set; }
        public string LicenseSerial { get; set; }
        public string LicenseObjectId { get; set; }
        public string SystemConnectionString { get; set; }
        public string PassConnectionString { get; set; }
        public string EstuderConnectionString { get; set; }
        public string CONN_STRING_SIST { get; set; }
        public string CONN_STRING_PASS { get; set; }
        public string CONN_STRING_BOOK { get; set; }
        public string CLAVE_SISTEMA { get; set; }

        public void Read()
        {
            string file = _path;
            if (Directory.Exists(_path))
            {
                string[] files = Directory.GetFiles(_path, "*" + _extension);
                if (files.Length == 0)
                    throw new FileNotFoundException("No se encontro el archivo de configuracion " + _extension + " en " + _path);
                Array.Sort(files);
                file = files[0];
            }
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string line in File.ReadAllLines(file))
            {
                int pos = line.IndexOf('=');
                if (pos > 0 && !line.TrimStart().StartsWith("#"))
                    values[line.Substring(0, pos).Trim()] = line.Substring(pos + 1).Trim();
            }
            foreach (var property in GetType().GetProperties())
            {
                string value;
                if (values.TryGetValue(property.Name, out value))
                    property.SetValue(this, value, null);
            }
            SystemConnectionString = ConnectionString(DbSystem);
            PassConnectionString = ConnectionString(DbPass);
            EstuderConnectionString = ConnectionString(DbEstuder);
        }

        private string ConnectionString(string database)
        {
            return string.Format("Data Source={0};Initial Catalog={1};User ID={2};Password={3};Encrypt=false", Server, database, Username, Password);
        }
    }

    /// <summary>Usuario del host.</summary>
    public class CLS_UsuarioInfo
    {
        public string Login { get; set; }
        public string Password { get; set; }
        public string Iniciales { get; set; }
        public string Empresa { get; set; }
    }

    /// <summary>
    /// Usuarios del host, en la tabla Usuarios de la base de passwords (la contrasena se guarda
    /// cifrada con CLS_Encryption).
    /// </summary>
    public static class CLS_USUARIO
    {
        public static bool ExistUsuario_(string login, string password)
        {
            DataTable table = Find(login);
            return table.Rows.Count > 0 && CLS_Encryption.Decrypt(table.Rows[0]["Password"].ToString()) == password;
        }

        public static CLS_UsuarioInfo GetUsuaurioByLogin_(string login)
        {
            DataTable table = Find(login);
            if (table.Rows.Count == 0)
                return null;
            DataRow row = table.Rows[0];
            return new CLS_UsuarioInfo
            {
                Login = row["Login"].ToString(),
                Password = CLS_Encryption.Decrypt(row["Password"].ToString()),
                Iniciales = row["Iniciales"].ToString(),
                Empresa = row["Empresa"].ToString()
            };
        }

        private static DataTable Find(string login)
        {
            return SqlHelper.ExecuteDatatable("SELECT Login, Password, Iniciales, Empresa FROM Usuarios WHERE Login = '" + Funciones.sqlEscape(login) + "'",
                GLOBAL.CONFIG.PassConnectionString);
        }
    }
}
