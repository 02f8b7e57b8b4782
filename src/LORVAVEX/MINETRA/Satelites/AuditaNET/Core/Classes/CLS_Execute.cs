/*
 * Runs one requested operation from a space-separated argument string and reports the outcome as a
 * response object. ExecuteOption splits the arguments and calls Login, which loads configuration
 * if needed, checks the database, authenticates the user from the first two tokens, and stores the
 * option key and remaining tokens. The switch then calls GetParameterListWS, which may repoint the
 * global CONFIG connection strings to another project, before one of four workers runs. Each
 * worker stores a success response built by OperationResult. Any exception from login, lookup or
 * work becomes a failed response in ExecuteOption's catch, so callers always get a response object
 * back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using LORVAVEX.PROCNASA.BusinessLayer;
using System.Data;
using LORVAVEX.MINETRA.CoreFoundation.Chk_Net.BusinessLayer;
using LORVAVEX.PROCNASA.GLOBAL;
using LORVAVEX.PROCNASA.Classes;
using LORVAVEX.PROCNASA.DataAccess;
using System.Text.RegularExpressions;
using LORVAVEX.MINETRA.CoreFoundation.MinetraLicenseService;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Classes
{
    /// <summary>
    /// Keeps per-call state in instance fields (option key, parameter list, working path, last
    /// result) but writes configuration and the current user into global statics, so one instance's
    /// calls affect later callers in the process.
    /// </summary>
    public class CLS_Execute
    {
        /// <summary>
        /// These two literals are compared with raw parameter tokens; ReceivedKey also acts as the
        /// "yes" token for every boolean flag parsed below, and any other text counts as "no".
        /// </summary>
        private const string EmittedKey = "Emitidos";
        private const string ReceivedKey = "Recibidos";

        private string _OptionKey;
        private List<string> _ParameterList;

        private string _Path;

        /// <summary>
        /// Starts as an empty response, so if no worker assigns a result the caller still gets a
        /// default object rather than null.
        /// </summary>
        private CLS_ServerZeroClient.Response _Result = new CLS_ServerZeroClient.Response();

        /// <summary>
        /// Never reassigned in the shown code, so every success or failure response is built with
        /// this same first argument.
        /// </summary>
        private string _OriginOption = "Recibidos";

        private string _ExecutionPath = string.Empty;


        public CLS_Execute()
        {

        }

        public string OptionKey
        {
            get { return _OptionKey; }
            set { _OptionKey = value; }
        }

        /// <summary>
        /// Login replaces this list only when more than three tokens arrive; with exactly three
        /// tokens it keeps its earlier contents (null on a fresh instance).
        /// </summary>
        public List<string> ParameterList
        {
            get { return _ParameterList; }
            set { _ParameterList = value; }
        }

        /// <summary>
        /// Set by ExecuteOption before Login and passed to the metadata and request workers as
        /// their ExecutionPath.
        /// </summary>
        private string WorkingPath
        {
            get { return _Path; }
            set { _Path = value; }
        }


        /// <summary>
        /// Returns an empty string on success and an error message otherwise; it never throws,
        /// because any exception is turned into its message. Tokens are positional: 0 is the login,
        /// 1 the password, 2 the option key, 3 onward the option parameters.
        /// </summary>
        public string Login(string[] Parameters, string Path)
        {
            try
            {
                _ExecutionPath = Path;

                // Configuration is loaded from disk only when nothing is loaded yet or the system
                // connection string is empty, so once GetParameterListWS has filled CONFIG, later
                // logins in the same process reuse those values.
                if (LORVAVEX.PROCNASA.GLOBAL.CONFIG.Current == null || string.IsNullOrEmpty(LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString))
                {
                    CLS_Config99 Config = new CLS_Config99(Consts.Config99Extension, Path);


                    // CONFIG.Current must be assigned before Read so that Read works against this
                    // file's settings.
                    CONFIG.Current = Config;
                    CONFIG.Read();

                    // Note the mapping: the SIST slot takes the Estuder string and the BOOK slot
                    // takes the system string; GetCLS_ProjectInfoFromIDLicense and
                    // GetParameterListWS use the same mapping.
                    CONFIG.CONN_STRING_SIST = CONFIG.EstuderConnectionString;
                    CONFIG.CONN_STRING_PASS = CONFIG.PassConnectionString;
                    CONFIG.CONN_STRING_BOOK = CONFIG.SystemConnectionString;
                    CONFIG.CLAVE_SISTEMA = Consts.ProjectNumberCode;


                }

                // Stops before any user lookup when the system database cannot be reached; the
                // message is formatted with the currently configured project name.
                if (!SqlHelper.VerifyDatabaseConnection(LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString))
                    return string.Format(Consts.ErroNoEnconctrado, CONFIG.ProjectName);

                // Fewer than two tokens means missing credentials; an unknown login/password pair
                // returns the invalid-user message instead.
                if (Parameters.Length > 1)
                {
                    if (CLS_USUARIO.ExistUsuario_(Parameters[0], Parameters[1]))
                    {
                        // Sets the global current user, which remains in place for every later
                        // operation in the process.
                        gUsuario.Current = CLS_USUARIO.GetUsuaurioByLogin_(Parameters[0]);
                    }
                    else
                    {
                        return Consts.UsuarioInvalidoDesc;
                    }
                }
                else
                {
                    return Consts.FaltanDatosdeEntrada;
                }

                // Example: "ana secret DescargarWS 3" gives OptionKey "DescargarWS" and
                // ParameterList ["3"]; "ana secret" alone returns the missing-option message.
                if (Parameters.Length > 2)
                {
                    OptionKey = Parameters[2];

                    if (Parameters.Length > 3)
                    {
                        ParameterList = new List<string>();
                        for (int i = 3; i < Parameters.Length; i++)
                        {
                            ParameterList.Add(Parameters[i]);
                        }
                    }
                }
                else
                {
                    return Consts.FaltanParametrosdeOpc;
                }

                // An empty string is the success signal that ExecuteOption checks.
                return string.Empty;

            }
            catch (Exception ex)
            {
                // Only the message is kept, so ExecuteOption reports it as ordinary error text.
                return ex.Message;
            }
        }
        /// <summary>
        /// Id is only used by the two options that connect through ServerZeroConnect; the other
        /// options ignore it. The return value is always the _Result response, on success or
        /// failure.
        /// </summary>
        public Object ExecuteOption(string Id, string args, string path)
        {
            try
            {
                // Splitting on single spaces means two spaces in a row create an empty token and
                // shift every later position, and no token can contain a space.
                string[] Parameters = args.Split(' ');
                WorkingPath = path;

                string HasErrorMessage = Login(Parameters, path);

                // A login failure is rethrown so that it reaches the shared catch below and
                // becomes a failed response.
                if (!string.IsNullOrEmpty(HasErrorMessage))
                    throw new Exception(HasErrorMessage);

                // Keys match exactly and are case-sensitive; "Mantenimiento" and unknown keys both
                // end as failed responses carrying their message.
                switch (OptionKey)
                {
                    case "Mantenimiento":
                        throw new Exception("Funcionalidad en Mantenimiento.");
                    // Each working option resolves the console parameter first, because the worker
                    // then uses whichever databases CONFIG points to at that moment.
                    case "DescargarSolicitud":
                        GetParameterListWS();
                        DoAnalisisMetadatos(Id);
                        break;
                    case "VerificarSolicitud":
                        GetParameterListWS();
                        DoEnvioSolicitud(Id);
                        break;
                    case "DescargarWS":
                        GetParameterListWS();
                        DoDescargaNormalWS();
                        break;
                    case "ImportacionWS":
                        GetParameterListWS();
                        DoImportacionNormalWS();
                        break;
                    default:
                        throw new Exception(string.Format("No se esta definido este código de opción: {0}", OptionKey));
                }
                // Workers assign _Result themselves, so this returns the response built by the
                // option that just ran.
                return _Result;

            }
            catch (Exception ex)
            {
                // A failure response is formatted with false as its flag and the exception text as
                // its message, then returned instead of thrown.
                _Result = OperationResult(string.Format(Consts.ResultRespuestaBase, _OriginOption, false, ex.Message));
                return _Result;
            }
        }

        /// <summary>
        /// Parses a pipe-delimited status string into a response. With fewer than 10 fields it
        /// returns a default response, with OK and Description left unset.
        /// </summary>
        private CLS_ServerZeroClient.Response OperationResult(string v)
        {
            try
            {
                string[] Fields = v.Split('|');
                CLS_ServerZeroClient.Response Result = new CLS_ServerZeroClient.Response();

                // Fields past the tenth are ignored; only indexes 0 to 9 are copied.
                if (Fields.Length >= 10)
                {
                    // string.Format writes a bool as "True" or "False", so trimming and
                    // lowercasing makes "True" give OK = true and "False" give false.
                    Result.OK = Fields[1].Trim().ToLower() == "true";
                    Result.Description = Fields[2];
                    DataTable dt = new DataTable(Consts.ResponseResultFAGAC);
                    // Builds ten string columns numbered 1 to 10 through the ResultCol format,
                    // then a single row holding fields 0 to 9 in order.
                    for (int i = 1; i <= 10; i++)
                    {
                        dt.Columns.Add(string.Format(Consts.ResultCol, i.ToString()), typeof(System.String));
                    }

                    DataRow rw = dt.NewRow();
                    for (int i = 0; i < 10; i++)
                    {
                        rw[i] = Fields[i];
                    }

                    dt.Rows.Add(rw);

                    DataSet ds = new DataSet(Consts.ResponseSetFAGAC);
                    ds.Tables.Add(dt);
                    // Data holds the dataset serialized as XML text, not the DataSet object.
                    Result.Data = ds.GetXml();
                }

                return Result;
            }
            catch (Exception ex)
            {
                // Only the message is carried forward; the original exception type and stack trace
                // are not.
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Resolves a project's database settings by numeric id and rebuilds every global
        /// connection string from them. It throws on failure, where GetParameterListWS shows a box
        /// and exits. Nothing happens for ids of zero or below.
        /// </summary>
        private void GetCLS_ProjectInfoFromIDLicense(int _currentIDProject)
        {
            LORVAVEX.MINETRA.CoreFoundation.CHK_NET.EntityObjects.CLS_ProjectInfo _ReturnValue = null;

            if (Convert.ToInt32(_currentIDProject) > 0)
            {
                // Looks the project up in the system database first; the web service is consulted
                // only when that returns null.
                _ReturnValue = new CLS_Project().GetProjectFromSys(Convert.ToInt32(_currentIDProject));

                if (_ReturnValue == null)
                {
                    Service Ws = new Service();

                    try
                    {

                        // The stored service credentials are AES-256 decrypted and then encrypted
                        // again with Encrypt before being placed in the SOAP header.
                        Ws.AuthSoapHdValue = new AuthSoapHd();
                        Ws.AuthSoapHdValue.UserName = CLS_Encryption.Encrypt(CLS_Encryption.AES256_Decrypt(LORVAVEX.MINETRA.CoreFoundation.Chk_Net.BusinessLayer.Consts.WSUser));
                        Ws.AuthSoapHdValue.Password = CLS_Encryption.Encrypt(CLS_Encryption.AES256_Decrypt(LORVAVEX.MINETRA.CoreFoundation.Chk_Net.BusinessLayer.Consts.WSPwd));

                        CLS_ProjectInfo _licenciaBD = Ws.GetProject(Convert.ToInt32(_currentIDProject));

                        if (_licenciaBD == null)
                        {
                            throw new Exception(string.Format("No se encuentra definida la licencia de la empresa en curso {0} se cierra la aplicación.", _currentIDProject.ToString()));
                        }

                        _ReturnValue = new LORVAVEX.MINETRA.CoreFoundation.CHK_NET.EntityObjects.CLS_ProjectInfo()
                        {
                            EstuderDatabase = _licenciaBD.EstuderDatabsase,
                            PasswordDatabase = _licenciaBD.PasswordDatabase,
                            EbookDatabase = _licenciaBD.EbookDatabase,
                            PasswordPassword = _licenciaBD.PasswordPassword,
                            ConfigurationName = _licenciaBD.ConfigurationName,
                            PasswordServer = _licenciaBD.PasswordServer,
                            PasswordUser = _licenciaBD.PasswordUser,
                            IdSerial = 0, //Como en la BD SYS no se obtiene este dato, pondremos un cero, para saber que se obtuvo del Webservice.
                            Id = _licenciaBD.Id,
                            LicenseObjectId = _licenciaBD.LicenseObjectId,
                            LicenseSerial = string.Empty
                        };
                    }
                    finally
                    {
                        // The service proxy is disposed even when GetProject throws or the license
                        // is missing.
                        Ws.Dispose();
                    }
                }

                // Copies the resolved settings into global CONFIG, replacing the project that was
                // loaded before; LicenseCode becomes "0" when the data came from the web service.
                CONFIG.DbEstuder = _ReturnValue.EstuderDatabase;
                CONFIG.DbPass = _ReturnValue.PasswordDatabase;
                CONFIG.DbSystem = _ReturnValue.EbookDatabase;
                CONFIG.Password = _ReturnValue.PasswordPassword;
                CONFIG.ProjectName = _ReturnValue.ConfigurationName;
                CONFIG.Server = _ReturnValue.PasswordServer;
                CONFIG.Username = _ReturnValue.PasswordUser;
                CONFIG.LicenseCode = _ReturnValue.IdSerial.ToString();
                CONFIG.ProjectCode = _ReturnValue.Id.ToString();
                CONFIG.LicenseObjectId = _ReturnValue.LicenseObjectId;
                CONFIG.LicenseSerial = _ReturnValue.LicenseSerial;

                // A non-empty user name selects SQL authentication with explicit credentials; an
                // empty one selects integrated Windows security. Both use the same pool and
                // timeout settings.
                if (!string.IsNullOrEmpty(CONFIG.Username))
                {
                    CONFIG.SystemConnectionString = string.Format("Data Source={0};User ID={1};Password={2};Initial Catalog={3};Connection Lifetime=60; Min Pool Size=1; Max Pool Size=500; Connect Timeout=500;", CONFIG.Server.ToString().Trim(), CONFIG.Username.ToString().Trim(), CONFIG.Password.ToString().Trim(), CONFIG.DbSystem.ToString().Trim());
                    CONFIG.PassConnectionString = string.Format("Data Source={0};User ID={1};Password={2};Initial Catalog={3};Connection Lifetime=60; Min Pool Size=1; Max Pool Size=500; Connect Timeout=500;", CONFIG.Server.ToString().Trim(), CONFIG.Username.ToString().Trim(), CONFIG.Password.ToString().Trim(), CONFIG.DbPass.ToString().Trim());
                    CONFIG.EstuderConnectionString = string.Format("Data Source={0};User ID={1};Password={2};Initial Catalog={3};Connection Lifetime=60; Min Pool Size=1; Max Pool Size=500; Connect Timeout=500;", CONFIG.Server.ToString().Trim(), CONFIG.Username.ToString().Trim(), CONFIG.Password.ToString().Trim(), CONFIG.DbEstuder.ToString().Trim());
                }
                else
                {
                    CONFIG.SystemConnectionString = string.Format("Integrated Security=True;Initial Catalog={0};Data Source={1};Connection Lifetime=60; Min Pool Size=1; Max Pool Size=500; Connect Timeout=500;", CONFIG.DbSystem.ToString().Trim(), CONFIG.Server.ToString().Trim());
                    CONFIG.PassConnectionString = string.Format("Integrated Security=True;Initial Catalog={0};Data Source={1};Connection Lifetime=60; Min Pool Size=1; Max Pool Size=500; Connect Timeout=500;", CONFIG.DbPass.ToString().Trim(), CONFIG.Server.ToString().Trim());
                    CONFIG.EstuderConnectionString = string.Format("Integrated Security=True;Initial Catalog={0};Data Source={1};Connection Lifetime=60; Min Pool Size=1; Max Pool Size=500; Connect Timeout=500;", CONFIG.DbEstuder.ToString().Trim(), CONFIG.Server.ToString().Trim());
                }

                CONFIG.CONN_STRING_SIST = CONFIG.EstuderConnectionString;
                CONFIG.CONN_STRING_PASS = CONFIG.PassConnectionString;
                CONFIG.CONN_STRING_BOOK = CONFIG.SystemConnectionString;
                CONFIG.CLAVE_SISTEMA = Consts.ProjectNumberCode;

                // The new system connection string is tested last, so the throw comes after CONFIG
                // has already been overwritten.
                if (!SqlHelper.VerifyDatabaseConnection(CONFIG.SystemConnectionString))
                {
                    throw new Exception(string.Format("El 'Id' de Consola no es válido: {0}. Error: 003", _currentIDProject.ToString()));
                }
            }
        }
        /// <summary>
        /// Uses the first parameter containing the console-id label to pick which project's
        /// databases CONFIG points to. Without such a parameter, or with a null or empty list,
        /// CONFIG is left unchanged.
        /// </summary>
        private void GetParameterListWS()
        {
            string companyParameter = null;

            LORVAVEX.MINETRA.CoreFoundation.CHK_NET.EntityObjects.CLS_ProjectInfo _licenciaBD = null;

            if (ParameterList != null && ParameterList.Count > 0)
            {
                // Find returns the first token containing the label anywhere in its text, and the
                // other tokens are not checked.
                companyParameter = ParameterList.Find(P => P.Contains(Consts.ConsoleIdLabel));
                if (!string.IsNullOrEmpty(companyParameter))
                {
                    // The lookbehind matches everything after the first '=', so a token such as
                    // label=12 yields "12". A token with no '=' yields an empty string, and
                    // Convert.ToInt32 below then throws.
                    companyParameter = Regex.Match(companyParameter, @"(?<=\=)(.*)").Value;

                    // Non-numeric text after '=' makes Convert.ToInt32 throw, which ExecuteOption
                    // reports as a failed response.
                    _licenciaBD = new CLS_Project().GetProjectFromSys(Convert.ToInt32(companyParameter));

                    if (_licenciaBD == null)
                    {
                        Service Ws = new Service();

                        try
                        {
                            Ws.AuthSoapHdValue = new AuthSoapHd();
                            Ws.AuthSoapHdValue.UserName = CLS_Encryption.Encrypt(CLS_Encryption.AES256_Decrypt(LORVAVEX.MINETRA.CoreFoundation.Chk_Net.BusinessLayer.Consts.WSUser));
                            Ws.AuthSoapHdValue.Password = CLS_Encryption.Encrypt(CLS_Encryption.AES256_Decrypt(LORVAVEX.MINETRA.CoreFoundation.Chk_Net.BusinessLayer.Consts.WSPwd));

                            CLS_ProjectInfo _licenciaWS = Ws.GetProject(Convert.ToInt32(companyParameter));

                            // A missing license shows a message box and ends the process with exit
                            // code 0 instead of throwing.
                            if (_licenciaWS == null)
                            {
                                MessageBox.Show(string.Format("No se encuentra definida la licencia de la empresa en curso {0} se cierra la aplicación.", companyParameter));
                                Environment.Exit(0);
                            }

                            _licenciaBD = new LORVAVEX.MINETRA.CoreFoundation.CHK_NET.EntityObjects.CLS_ProjectInfo()
                            {
                                EstuderDatabase = _licenciaWS.EstuderDatabsase,
                                PasswordDatabase = _licenciaWS.PasswordDatabase,
                                EbookDatabase = _licenciaWS.EbookDatabase,
                                PasswordPassword = _licenciaWS.PasswordPassword,
                                ConfigurationName = _licenciaWS.ConfigurationName,
                                PasswordServer = _licenciaWS.PasswordServer,
                                PasswordUser = _licenciaWS.PasswordUser,
                                IdSerial = 0,
                                Id = _licenciaWS.Id,
                                LicenseObjectId = _licenciaWS.LicenseObjectId,
                                LicenseSerial = string.Empty
                            };
                        }
                        finally
                        {
                            Ws.Dispose();
                        }
                    }

                    // From here on the steps match GetCLS_ProjectInfoFromIDLicense: copy settings
                    // into CONFIG, choose SQL or integrated authentication, then fill the legacy
                    // connection-string slots.
                    CONFIG.DbEstuder = _licenciaBD.EstuderDatabase;
                    CONFIG.DbPass = _licenciaBD.PasswordDatabase;
                    CONFIG.DbSystem = _licenciaBD.EbookDatabase;
                    CONFIG.Password = _licenciaBD.PasswordPassword;
                    CONFIG.ProjectName = _licenciaBD.ConfigurationName;
                    CONFIG.Server = _licenciaBD.PasswordServer;
                    CONFIG.Username = _licenciaBD.PasswordUser;
                    CONFIG.LicenseCode = _licenciaBD.IdSerial.ToString();
                    CONFIG.ProjectCode = _licenciaBD.Id.ToString();
                    CONFIG.LicenseObjectId = _licenciaBD.LicenseObjectId;
                    CONFIG.LicenseSerial = _licenciaBD.LicenseSerial;

                    if (!string.IsNullOrEmpty(CONFIG.Username))
                    {
                        CONFIG.SystemConnectionString = string.Format("Data Source={0};User ID={1};Password={2};Initial Catalog={3};Connection Lifetime=60; Min Pool Size=1; Max Pool Size=500; Connect Timeout=500;", CONFIG.Server.ToString().Trim(), CONFIG.Username.ToString().Trim(), CONFIG.Password.ToString().Trim(), CONFIG.DbSystem.ToString().Trim());
                        CONFIG.PassConnectionString = string.Format("Data Source={0};User ID={1};Password={2};Initial Catalog={3};Connection Lifetime=60; Min Pool Size=1; Max Pool Size=500; Connect Timeout=500;", CONFIG.Server.ToString().Trim(), CONFIG.Username.ToString().Trim(), CONFIG.Password.ToString().Trim(), CONFIG.DbPass.ToString().Trim());
                        CONFIG.EstuderConnectionString = string.Format("Data Source={0};User ID={1};Password={2};Initial Catalog={3};Connection Lifetime=60; Min Pool Size=1; Max Pool Size=500; Connect Timeout=500;", CONFIG.Server.ToString().Trim(), CONFIG.Username.ToString().Trim(), CONFIG.Password.ToString().Trim(), CONFIG.DbEstuder.ToString().Trim());
                    }
                    else
                    {
                        CONFIG.SystemConnectionString = string.Format("Integrated Security=True;Initial Catalog={0};Data Source={1};Connection Lifetime=60; Min Pool Size=1; Max Pool Size=500; Connect Timeout=500;", CONFIG.DbSystem.ToString().Trim(), CONFIG.Server.ToString().Trim());
                        CONFIG.PassConnectionString = string.Format("Integrated Security=True;Initial Catalog={0};Data Source={1};Connection Lifetime=60; Min Pool Size=1; Max Pool Size=500; Connect Timeout=500;", CONFIG.DbPass.ToString().Trim(), CONFIG.Server.ToString().Trim());
                        CONFIG.EstuderConnectionString = string.Format("Integrated Security=True;Initial Catalog={0};Data Source={1};Connection Lifetime=60; Min Pool Size=1; Max Pool Size=500; Connect Timeout=500;", CONFIG.DbEstuder.ToString().Trim(), CONFIG.Server.ToString().Trim());
                    }

                    CONFIG.CONN_STRING_SIST = CONFIG.EstuderConnectionString;
                    CONFIG.CONN_STRING_PASS = CONFIG.PassConnectionString;
                    CONFIG.CONN_STRING_BOOK = CONFIG.SystemConnectionString;
                    CONFIG.CLAVE_SISTEMA = Consts.ProjectNumberCode;

                    // When the rebuilt system connection cannot be verified, this path also shows
                    // a message box and exits the process with code 0.
                    if (!SqlHelper.VerifyDatabaseConnection(CONFIG.SystemConnectionString))
                    {
                        MessageBox.Show(string.Format("El 'Id' de Consola no es válido: {0}. Error: 003", companyParameter));
                        Environment.Exit(0);
                    }
                }
            }
        }
        /// <summary>
        /// Needs at least four parameters: start date, end date, comprobante type, and a day count.
        /// An optional fifth token set to "Recibidos" narrows the run to a single day. Any failure
        /// is rethrown with a metadata-analysis prefix.
        /// </summary>
        private void DoAnalisisMetadatos(string CurrentConnectionStringId)
        {
            try
            {
                if (ParameterList == null || ParameterList.Count < 4)
                {
                    throw new Exception("A Faltado inicializar uno o más parámetros necesarios para poder trabajar con esta funcionalidad por ello no se puede terminar el proceso.");
                }

                CLS_AnalisisMetadatos obj = new CLS_AnalisisMetadatos();

                try
                {
                    obj.ExecutionPath = WorkingPath;
                    // Connects with the caller's Id before any parameter is parsed, so a bad date
                    // still goes through the finally block and disconnects.
                    obj.ServerZeroConnect(CurrentConnectionStringId);
                    // Convert.ToDateTime parses with the current culture, so the expected date
                    // format depends on the machine's regional settings.
                    obj.InitialDate = Convert.ToDateTime(ParameterList[0]);
                    obj.FinalDate = Convert.ToDateTime(ParameterList[1]);

                    // Only the exact, case-sensitive literals are accepted; anything else throws
                    // before processing starts.
                    if (ParameterList[2] == EmittedKey)
                    {
                        obj.Tipo = CLS_SatCfdiDiarioInfo.Tipo.Emitidos;
                    }
                    else if (ParameterList[2] == ReceivedKey)
                    {
                        obj.Tipo = CLS_SatCfdiDiarioInfo.Tipo.Recibidos;
                    }
                    else
                    {
                        throw new Exception("El tipo de comprobante indicado no es válido.");
                    }

                    // A positive day count replaces the given dates with a range ending yesterday.
                    // Example: count 3 gives initial = today minus 3 and final = today minus 1, so
                    // three whole days. Zero or a negative count keeps the dates from the first
                    // two tokens.
                    if (Convert.ToInt32(ParameterList[3]) > 0)
                    {
                        obj.FinalDate = DateTime.Today.AddDays(-1d);
                        obj.InitialDate = DateTime.Today.AddDays(Convert.ToInt32(ParameterList[3]) * -1);
                    }

                    // This collapses the range onto its start date, after the day-count override
                    // has run.
                    if (ParameterList.Count >= 5 && ParameterList[4] == ReceivedKey)
                    {
                        obj.FinalDate = obj.InitialDate;
                    }

                    // Only reached after every parameter is valid; the success response is built
                    // after StartProcess returns.
                    obj.StartProcess();

                    _Result = OperationResult(string.Format(Consts.ResultRespuestaBase, _OriginOption, true, "Se ha terminado con el análisis de metadatos."));
                    _Result.OK = true;
                }
                finally
                {
                    // Disconnects on both success and failure, so connection state is not left
                    // open across calls.
                    obj.ServerZeroDisconnect();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("No se ha podido completar el análisis de metadatos, error:" + ex.Message);
            }
        }
        /// <summary>
        /// Needs at least six parameters: start date, end date, type, overwrite flag, keep-XML flag
        /// and a number of days before yesterday. An optional seventh sets the last-day-only flag.
        /// Flags are true only when the token equals "Recibidos".
        /// </summary>
        private void DoEnvioSolicitud(string CurrentConnectionStringId)
        {
            try
            {
                // The count is checked before connecting, so a short list fails without opening a
                // connection.
                if (ParameterList == null || ParameterList.Count < 6)
                {
                    throw new Exception("A Faltado inicializar uno o más parámetros necesarios para poder trabajar con esta funcionalidad por ello no se puede terminar el proceso.");
                }

                CLS_EnvioSolicitud obj = new CLS_EnvioSolicitud();

                try
                {
                    obj.ExecutionPath = WorkingPath;
                    obj.ServerZeroConnect(CurrentConnectionStringId);
                    obj.FechaInicial = Convert.ToDateTime(ParameterList[0]);
                    obj.FechaFinal = Convert.ToDateTime(ParameterList[1]);

                    if (ParameterList[2] == EmittedKey)
                    {
                        obj.Tipo = CLS_SatCfdiDiarioInfo.Tipo.Emitidos;
                    }
                    else if (ParameterList[2] == ReceivedKey)
                    {
                        obj.Tipo = CLS_SatCfdiDiarioInfo.Tipo.Recibidos;
                    }
                    else
                    {
                        throw new Exception("El tipo de comprobante indicado no es válido.");
                    }

                    // "Emitidos" or any other text in a flag position reads as false here.
                    obj.Sobreescribir = ParameterList[3] == ReceivedKey;
                    obj.MantenerXML = ParameterList[4] == ReceivedKey;
                    obj.DiasAnterioresAyer = Convert.ToInt32(ParameterList[5]);
                    // The count check keeps a six-token list from reading a seventh element; in
                    // that case the flag is false.
                    obj.SoloUltimoDia = ParameterList.Count >= 7 && ParameterList[6] == ReceivedKey;
                    obj.EnviarSolicitud();

                    string ResultMessage = "Se ha terminado con el envío de la solicitud.";
                    // A non-blank result text from the request replaces the default success
                    // message in the response.
                    if (!string.IsNullOrWhiteSpace(obj.ServerZeroResult))
                    {
                        ResultMessage = obj.ServerZeroResult;
                    }

                    _Result = OperationResult(string.Format(Consts.ResultRespuestaBase, _OriginOption, true, ResultMessage));
                    _Result.OK = true;
                }
                finally
                {
                    obj.ServerZeroDisconnect();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("No se ha podido completar exitosamente por lo tanto no se ha podido ejecutar el envio de la solicitud, error:" + ex.Message);
            }
        }
        /// <summary>
        /// Runs the CFDI download using the first parameter as an integer index. A null or empty
        /// list, or a non-numeric token, throws and is rewrapped, then reported as a failure.
        /// </summary>
        private void DoDescargaNormalWS()
        {

            try
            {
                CLS_DescargaCFDI_BAL oDescargaCFDI_BAL = new CLS_DescargaCFDI_BAL();
                int ParameterIndex = Convert.ToInt32(ParameterList[0]);

                // Log entries are tagged with the project code that CONFIG holds at this point,
                // which GetParameterListWS may just have changed.
                oDescargaCFDI_BAL.LogIdentifier = CONFIG.ProjectCode;
                oDescargaCFDI_BAL.StartProcess(ParameterIndex);

                _Result = OperationResult(string.Format(Consts.ResultRespuestaBase, _OriginOption, true, "Se ha terminado con la Extracción de la información"));
                _Result.OK = true;
            }
            catch (Exception ex)
            {
                throw new Exception("No se pudo completar la operación. Error: " + ex.Message);
            }
        }
        /// <summary>
        /// Same flow as the download option, but runs the import process; the first parameter is
        /// again parsed as the integer index.
        /// </summary>
        private void DoImportacionNormalWS()
        {
            try
            {
                LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service.CLS_ImportacionCFDI_BAL oImportacionCFDI_BAL = new LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service.CLS_ImportacionCFDI_BAL();

                // Uses the same parameter position and parsing as the download worker, and fails
                // the same way on a missing list or non-numeric text.
                int ParameterIndex = Convert.ToInt32(ParameterList[0]);

                oImportacionCFDI_BAL.LogIdentifier = CONFIG.ProjectCode;
                oImportacionCFDI_BAL.StartProcess(ParameterIndex);

                _Result = OperationResult(string.Format(Consts.ResultRespuestaBase, _OriginOption, true, "Se ha terminado con la Importación de la información"));
                _Result.OK = true;
            }
            catch (Exception ex)
            {
                throw new Exception("No se pudo concluir la operación. Error: " + ex.Message);
            }
        }
    }
}
