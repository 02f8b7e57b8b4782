/*
 * Requests a metadata download from the SAT web service for the company's RFC over a date range,
 * then turns the result into per-day counts. StartProcess drives the path: SendRequestWSSAT, then
 * VeryfyRequestWSSAT polls until the request ends, then GetFilesFromWS downloads the first
 * package, RetagFile renames it and ProcessFilesFromWS unzips it, parses every text file through
 * ReadFileMetadata and saves one count per day. gw_table is shared by the parsing and counting
 * steps, and its rows accumulate for the life of the instance. ExecutionPath, InitialDate,
 * FinalDate and Tipo must be set before StartProcess; ServerZeroConnect is optional and only lets
 * a monitor read the latest published log message.
 */
#region NAMESPACES
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using System.Data;
using System.Threading;
using System.IO;

using Ionic.Zip;

using LORVAVEX.PROCNASA.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.DefaultBooks;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties;
#endregion

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess {
    public class CLS_AnalisisMetadatos {
        #region DECLARACIONES
        /// <summary>
        /// Permite enviar las respuestas del ServerZero
        /// </summary>
        private CLS_ServerZeroClient ServerZeroClient;
        
        /// <summary>
        /// Holds the last message logged with publishing on, trimmed; ServerZeroResquest sends it
        /// as the description of Time responses, so a monitor sees the current step.
        /// </summary>
        private string _descripcionBitacora;
        /// <summary>
        /// Base folder for both the "bitacora" log folder and the "CFDI_XML" download folder, so it
        /// must be set before any logging or download happens.
        /// </summary>
        private string _executionPath;
        /// <summary>
        /// Start of the requested range; also the first day counted in ProcessFilesFromWS.
        /// </summary>
        private DateTime _InitialDate;
        /// <summary>
        /// Treated as a whole day: StartProcess moves the request's end to one second before the
        /// following midnight.
        /// </summary>
        private DateTime _FinalDate;
        /// <summary>
        /// Chooses Emitidos or Recibidos, which decides which RFC field of the request is filled,
        /// the file's "C" or "P" suffix and which filter counts rows; any other value saves no
        /// rows.
        /// </summary>
        private CLS_SatCfdiDiarioInfo.Tipo _TipoComprobante;
        /// <summary>
        /// Starts with no columns; ReadFileMetadata adds them on first use, and rows from every
        /// parsed file are appended to this one table.
        /// </summary>
        private DataTable gw_table = new DataTable();
        #endregion

        /// <summary>
        /// Does nothing; the properties above must be set before StartProcess.
        /// </summary>
        public CLS_AnalisisMetadatos() {
        }

        #region PROPIEDADES
        /// <summary>
        /// Indica la ruta de ejecucion del programa
        /// </summary>
        public string ExecutionPath {
            get { return _executionPath; }
            set { _executionPath = value; }
        }

        public DateTime InitialDate {
            get { return _InitialDate; }
            set { _InitialDate = value; }
        }

        public DateTime FinalDate {
            get { return _FinalDate; }
            set { _FinalDate = value; }
        }
        public CLS_SatCfdiDiarioInfo.Tipo Tipo {
            get { return _TipoComprobante; }
            set { _TipoComprobante = value; }
        }
        #endregion

        #region METODOS
        /// <summary>
        /// Answers every incoming request with a Response carrying the same Id; only Time requests
        /// get OK and the current log description, other types are answered with the Response as
        /// constructed.
        /// </summary>
        private void ServerZeroResquest(CLS_ServerZeroClient aClient, CLS_ServerZeroClient.Request aRequest) {
            try {
                CLS_ServerZeroClient.Response Response = new CLS_ServerZeroClient.Response(aRequest.Id);
                switch (aRequest.ResquestType) {
                    case (CLS_ServerZeroClient.eRequestType.Time): {
                        Response.OK = true;
                        Response.Description = _descripcionBitacora;
                        break;
                    }
                    default: {
                        break;
                    }
                }

                aClient.SendResponse(Response);
            } catch (Exception e) {
                // Failures are logged without publishing and not rethrown, so a broken monitor
                // connection never stops the download.
                Success("Ya que es posible que el ServerZero no este instalado, se omite conexión. Error: " + e.Message, false);
            }
        }

        /// <summary>
        /// Establece la conexion con el ServerZero
        /// </summary>
        public void ServerZeroConnect(string Id) {
            try {
                CLS_ServerZeroClient.Client_Info Client_Info = new CLS_ServerZeroClient.Client_Info() {
                    Name = "ANALISIS_XML",
                    Description = "Reporte de analisis de xml's",
                    Module = "CFD XML Downloader"
                };

                // A blank or whitespace Id falls back to "1".
                Client_Info.Id = string.IsNullOrWhiteSpace(Id) ? "1" : Id;
                Client_Info.Monitorable = false;

                this.ServerZeroClient = new CLS_ServerZeroClient(Client_Info);
                // The handler must be attached before Connect so requests arriving right after
                // connecting are answered.
                this.ServerZeroClient.OnResquest += new CLS_ServerZeroClient.ServerZeroRequestHandler(ServerZeroResquest);

                this.ServerZeroClient.Connect(Settings.GetInstance().ServerZeroHostName, (UInt16)Settings.GetInstance().ServerZeroPort, 1000);
            } catch (Exception e) {
                // Swallowed on purpose, so the process runs the same whether or not a ServerZero
                // host is reachable.
                Success("Ya que es posible que el ServerZero no este instalado, se omite conexión. Error: " + e.Message, false);
            }
        }
        /// <summary>
        /// Does nothing if ServerZeroConnect never created a client; every error during disconnect
        /// is ignored.
        /// </summary>
        public void ServerZeroDisconnect() {
            try {
                if (ServerZeroClient != null)
                    ServerZeroClient.Disconnect();
            } catch { }
        }     

        /// <summary>
        /// Metodo para iniciar proceso.
        /// </summary>
        public void StartProcess() {
            try {
                // Logged without publishing, so a Time request still reports the previous
                // description at this point.
                Success("INICIANDO SERVICIO", false);
                Success("Obteniendo informacion de la empresa");
                CLS_CompaniaBAL mBACompania = new CLS_CompaniaBAL();
                CLS_CompaniaInfo mCompaniaInfo = mBACompania.GetCompaniaInfo();

                // The company must exist, have a positive Id and a non-blank RFC; otherwise the
                // process stops before contacting the SAT.
                if (mCompaniaInfo == null || mCompaniaInfo.Id <= 0 || string.IsNullOrWhiteSpace(mCompaniaInfo.Rfc)) {
                    throw new Exception("No se ha podido cargar la informacion de la empresa, por favor revisa la siguiente ruta Configuración -> Datos de la empresa");
                }

                CLS_SolicitudInfo mSolicitud = new CLS_SolicitudInfo() {
                    FechaSolicitud = DateTime.Now,                 
                    FechaInicial = InitialDate,
                    FechaFinal = FinalDate.AddDays(1).AddSeconds(-1),
                    RFCSolicitante = mCompaniaInfo.Rfc,
                    RFCEmisor = Tipo == CLS_SatCfdiDiarioInfo.Tipo.Emitidos ? mCompaniaInfo.Rfc : string.Empty,
                    RFCReceptor = Tipo == CLS_SatCfdiDiarioInfo.Tipo.Recibidos ? mCompaniaInfo.Rfc : string.Empty
                };

                Success(string.Format("Solicitando consulta al SAT [fecha inicial: {0}] [fecha final: {1}] [rfc solicitante: {2}] [Tipo Busqueda {3}]", mSolicitud.FechaInicial.ToString("G"), mSolicitud.FechaFinal.ToString("G"), mSolicitud.RFCSolicitante, Tipo.ToString()));

                SendRequestWSSAT(ref mSolicitud);

                // Any status code other than "5000" after sending is treated as a failed request.
                if (mSolicitud.CodEstatus != "5000") {
                    throw new Exception("Error al realizar la solicitud al SAT");
                }

                CLS_VerificacionInfo mRespuesta = VeryfyRequestWSSAT(ref mSolicitud);

                // Polling can end rejected, unfinished after all attempts, or finished; only
                // finished continues to the download.
                if (mSolicitud.EstatusAuditaNET == CLS_SolicitudInfo.Estatus.Terminada) {
                    GetFilesFromWS(ref mSolicitud, mRespuesta);
                } else {
                    throw new Exception("Error al obtener la solicitud del SAT");
                }
                Success("FINALIZANDO SERVICIO");
            } catch (Exception exp) {
                Success("Fallo Proceso: " + exp.Message);
                // The error is logged first, then a new exception carrying only the message is
                // thrown to the caller.
                throw new Exception(exp.Message);
            } finally {
                // Written unpublished on success and failure alike, so every run ends with a
                // separator line in the log.
                Success("---------------------------------------------" + Environment.NewLine, false);
            }
        }

        /// <summary>
        /// Create table in mem
        /// </summary>
        private void CreateTblMetadata() {
            // Column order matters: ReadFileMetadata writes by index, putting field k of a line
            // into column k+1, with column 0 holding the row counter.
            gw_table.Columns.Add("id", typeof(int));
            gw_table.Columns.Add("uuid");
            gw_table.Columns.Add("rfc_emisor");
            gw_table.Columns.Add("nombre_emisor");
            gw_table.Columns.Add("rfc_receptor");
            gw_table.Columns.Add("nombre_receptor");
            gw_table.Columns.Add("rfc_pac");
            // Typed as DateTime so the later Select filters compare dates rather than text.
            gw_table.Columns.Add("fecha_emision", typeof(DateTime));
            // Also DateTime; ReadFileMetadata fills it through Convert.ToDateTime.
            gw_table.Columns.Add("fecha_certificacion", typeof(DateTime));
            gw_table.Columns.Add("monto_total");
            gw_table.Columns.Add("efecto_comprobante");
            gw_table.Columns.Add("estatus");
            // Kept as text, unlike the two earlier date columns.
            gw_table.Columns.Add("fecha_cancelacion");
        }

        /// <summary>
        /// Read all file metadata
        /// </summary>
        private DataTable ReadFileMetadata(string rutaArchivo) {
            try {
                // Columns are added only once, on the first file read by this instance.
                if (gw_table.Columns.Count <= 0) {
                    CreateTblMetadata();
                }
                string newFileName = rutaArchivo;
                // Characters outside ASCII, except letters, are stripped and the file is rewritten
                // in place before parsing. This changes the extracted file on disk.
                string text = Regex.Replace(File.ReadAllText(rutaArchivo), @"[^\x00-\x7E\p{L}]+", string.Empty);

                // The cleaned text replaces the original file content before it is read again
                // below.
                File.WriteAllText(newFileName, text);

                StreamReader objReader = new StreamReader(rutaArchivo);
                string strLine = string.Empty;
                int id = 1;

                // The first line is discarded as a header, so a file with only one line adds no
                // rows.
                objReader.ReadLine();

                while ((strLine = objReader.ReadLine()) != null) {
                    // A line is accepted only if it splits into exactly 12 fields, that is, has 11
                    // tildes; blank lines and lines with a different field count are skipped
                    // silently.
                    string[] lsLine = strLine.Split('~');//se utiliza “~” par homologar desde la descarga masiva

                    if (lsLine.Length != 12)
                        continue;

                    DataRow newRow = gw_table.NewRow();
                    // The counter restarts at 1 for every file, so ids repeat across files in the
                    // shared table.
                    newRow[0] = id++;
                    // Fields that are empty or only whitespace leave their column as DBNull; other
                    // values are stored untrimmed.
                    if (lsLine[0] != null && !string.IsNullOrEmpty(lsLine[0].ToString().Trim()))
                        newRow[1] = lsLine[0].ToString();
                    if (lsLine[1] != null && !string.IsNullOrEmpty(lsLine[1].ToString().Trim()))
                        newRow[2] = lsLine[1].ToString();
                    if (lsLine[2] != null && !string.IsNullOrEmpty(lsLine[2].ToString().Trim()))
                        newRow[3] = lsLine[2].ToString();
                    if (lsLine[3] != null && !string.IsNullOrEmpty(lsLine[3].ToString().Trim()))
                        newRow[4] = lsLine[3].ToString();
                    if (lsLine[4] != null && !string.IsNullOrEmpty(lsLine[4].ToString().Trim()))
                        newRow[5] = lsLine[4].ToString();
                    if (lsLine[5] != null && !string.IsNullOrEmpty(lsLine[5].ToString().Trim()))
                        newRow[6] = lsLine[5].ToString();
                    if (lsLine[6] != null && !string.IsNullOrEmpty(lsLine[6].ToString().Trim()))
                        newRow[7] = lsLine[6].ToString();

                    // Convert.ToDateTime uses the current culture; an unparsable value throws,
                    // ending this file's read while rows added before it stay in the table.
                    if (lsLine[7] != null && !string.IsNullOrEmpty(lsLine[7].ToString().Trim()))
                        newRow[8] = Convert.ToDateTime(lsLine[7].ToString());

                    if (lsLine[8] != null && !string.IsNullOrEmpty(lsLine[8].ToString().Trim()))
                        newRow[9] = lsLine[8].ToString();
                    if (lsLine[9] != null && !string.IsNullOrEmpty(lsLine[9].ToString().Trim()))
                        newRow[10] = lsLine[9].ToString();
                    if (lsLine[10] != null && !string.IsNullOrEmpty(lsLine[10].ToString().Trim()))
                        newRow[11] = lsLine[10].ToString();
                    if (lsLine[11] != null && !string.IsNullOrEmpty(lsLine[11].ToString().Trim()))
                        newRow[12] = lsLine[11].ToString();
                    
                    this.gw_table.Rows.Add(newRow);
                }

                objReader.Close();

                // Returns the shared table; ProcessFilesFromWS ignores the result and reads
                // gw_table directly.
                return gw_table;
            } catch (Exception e) {
                throw new Exception(String.Format("Excepcion al leer el archivo de metadata. {0}", e.Message));
            }
        }

        /// <summary>
        /// Metodo que realizara la solicitud al WS del SAT.
        /// </summary>
        /// <param name="aSolicitud">Parametro de tipo CLS_SolicitudInfo con la informacion de la solicitud.</param>
        private void SendRequestWSSAT(ref CLS_SolicitudInfo aSolicitud) {
            try {
                Success("Enviando solicitud al SAT");
                // Asks for a Metadata type download; an empty error string means success, any text
                // is raised as an exception.
                String Error = CLS_SATWSProcess.SendRequestWSSAT(ref aSolicitud, global::AuditaNET.Requester.TipoDescargaMasivaTerceros.Metadata);

                if (!String.IsNullOrEmpty(Error)) {
                    throw new Exception(Error);
                }
            } catch (Exception exp) {
                throw new Exception(string.Format("Excepcion al Realizar la Solicitud. {0}", exp.Message));
            }
        }

        /// <summary>
        /// Metodo que realizara la Verificacion del WS del SAT.
        /// </summary>
        /// <param name="aSolicitud">Parametro de tipo CLS_SolicitudInfo con la informacion de la solicitud.</param>
        private CLS_VerificacionInfo VeryfyRequestWSSAT(ref CLS_SolicitudInfo aSolicitud) {
            try {
                Success("Iniciando Verificacion");

                CLS_VerificacionInfo mVef = null;
                // Counts verification attempts and limits the loop to 13.
                int i = 0;

                do {
                    mVef = CLS_SATWSProcess.VerifyRequestWSSAT(ref aSolicitud);
                    i++;
                    if (null == mVef || aSolicitud.EstatusAuditaNET != CLS_SolicitudInfo.Estatus.Terminada) {
                        // A rejected request stops polling at once and returns whatever this
                        // attempt produced.
                        if (aSolicitud.EstatusAuditaNET == CLS_SolicitudInfo.Estatus.Rechazada) {
                            break;
                        }

                        // Waits 10, 20 and 30 seconds after the first three unfinished attempts
                        // and 60 after each later one; with 13 unfinished attempts that adds up to
                        // 60 plus 600, or 660 seconds.
                        int segundos = 60;

                        switch (i) {
                            case (1): {
                                    segundos = 10;
                                    break;
                                }
                            case (2): {
                                    segundos = 20;
                                    break;
                                }
                            case 3: {
                                    segundos = 30;
                                    break;
                                }
                        }

                        Success(string.Format("Intento {0} de solicitud. Esperando (Seg.) {1}", i, segundos));

                        // Blocks the calling thread; the wait also happens after the 13th attempt,
                        // before the loop condition ends polling.
                        Thread.Sleep(segundos * 1000);
                    }
                } while (i < 13 && (null == mVef || (null != mVef && aSolicitud.EstatusAuditaNET != CLS_SolicitudInfo.Estatus.Terminada)));

                // May return null or an unfinished result; StartProcess decides by the status on
                // the request.
                return mVef;
            } catch (Exception exp) {
                throw new Exception(string.Format("Excepcion al Verificar la Solicitud. {0}", exp.Message));
            }
        }

        /// <summary>
        /// Metodo que realizara la Descarga de los archivos del WS del SAT.
        /// </summary>
        /// <param name="aSolicitud">Parametro de tipo CLS_SolicitudInfo con la informacion de la solicitud.</param>
        /// <param name="aRespuesta">Parametro de tipo CLS_VerificacionInfo que indica la informacion a descargar.</param>
        private void GetFilesFromWS(ref CLS_SolicitudInfo aSolicitud, CLS_VerificacionInfo aRespuesta) {
            try {
                // Requires at least one package and then downloads only the first one.
                if ((null != aRespuesta) && (aRespuesta.Paquetes.Count > 0)) {
                    string folderStorage = string.Format("{0}\\CFDI_XML",
                                                         ExecutionPath);

                    Success("Iniciando descarga de paquetes");

                    if (!String.IsNullOrWhiteSpace(aRespuesta.Paquetes[0].IdPaquete)) {
                        if (aRespuesta.Paquetes[0].IdPaquete.Length > 0) {
                            // Only logs a folder made from the first 36 characters of the
                            // lowercased package id; the download itself does not use this path.
                            Success(string.Format("Desea descargar o extraer directorio [{0}]", Path.Combine(folderStorage, aRespuesta.Paquetes[0].IdPaquete.ToLower().Substring(0, Math.Min(36, aRespuesta.Paquetes[0].IdPaquete.Length)))));
                        }
                    }

                    String Error = String.Empty;

                    // Errors come back through the ref string rather than as exceptions, so they
                    // are checked right after.
                    CLS_DescargaInfo mDescarga = CLS_SATWSProcess.DownloadFromSWSATOneByOne(ref aSolicitud, folderStorage, ref Error, aRespuesta.Paquetes[0]);

                    if (!String.IsNullOrEmpty(Error)) {
                        throw new Exception(Error);
                    }

                    if (null != mDescarga) {
                        // Renamed first, so extraction works on the renamed zip path.
                        this.RetagFile(ref mDescarga, aSolicitud);
                        this.ProcessFilesFromWS(mDescarga.RutaZip, mDescarga.NombreZip);
                    } else {
                        Success("No se tiene archivos para descargar");
                    }
                } else {
                    // An answer with no packages is treated as an error rather than as an empty
                    // result.
                    throw new Exception("Excepcion al momento de extraer la informacion del ws, no hay paquetes a procesar, sin embargo no hay registros encontrados en su busqueda.");
                }
            } catch (Exception exp) {
                throw new Exception(string.Format("Excepcion al Descargar la Informacion. {0}", exp.Message));
            }
        }

        /// <summary>
        /// Metodo que descomprimira el archivo zip y renombrara los archivos extraidos.
        /// </summary>
        /// <param name="PathZip">Parametro de tipo string que indica el Path del archivo zip.</param>
        /// <param name="Nombre">Parametro de tipo string que indica el Nombre del archivo zip.</param>
        private void ProcessFilesFromWS(string PathZip, string Nombre) {
            try {
                // The work folder is the zip path with its file name removed; Replace removes
                // every occurrence of that name anywhere in the path.
                string mPathTrabajo = PathZip.Replace(Nombre, string.Empty);
                if (!Directory.Exists(mPathTrabajo))
                    Directory.CreateDirectory(mPathTrabajo);

                Success("Leyendo archivo descargado del SAT.");
                using (ZipFile zip = ZipFile.Read(PathZip)) {

                    // Existing files with the same names are overwritten without prompting.
                    zip.ExtractAll(mPathTrabajo, ExtractExistingFileAction.OverwriteSilently);

                    zip.Dispose();
                }

                Success("Leyendo y convirtiendo archivos metadata.");
                // Every .txt file in the folder is parsed, including any already there that this
                // zip did not contain.
                string[] mFiles = Directory.GetFiles(mPathTrabajo, "*.txt");
                for (int i = 0; i < mFiles.Length; i++) {
                    ReadFileMetadata(mFiles[i]);
                }

                if (gw_table != null && gw_table.Rows.Count>0) {
                    // Each returned entry's Fecha is used as the start of a one-day window within
                    // the configured range.
                    List<CLS_SatCfdiDiarioInfo> rank_days = CLS_SatCfdiDiario_BAL.GetDaysFromRank(InitialDate, FinalDate);

                    CLS_SatCfdiDiario_BAL SatDAO = new CLS_SatCfdiDiario_BAL();

                    CLS_CompaniaBAL mBACompania = new CLS_CompaniaBAL();

                    // The company is loaded again here; its RFC is the one matched in the filters
                    // below.
                    CLS_CompaniaInfo rfc_empresa = mBACompania.GetCompaniaInfo();

                    Success("Guardando informacion metadata.");
                    foreach (CLS_SatCfdiDiarioInfo row_diario in rank_days) {

                        if (Tipo == CLS_SatCfdiDiarioInfo.Tipo.Emitidos) {
                            row_diario.TipoComprobante = CLS_SatCfdiDiarioInfo.Tipo.Emitidos;
                            // Counts rows issued by the company whose fecha_emision falls in the
                            // day window, from Fecha to Fecha plus one day minus one second.
                            DataRow[] dt_filter = this.gw_table.Select(
                                string.Format("fecha_emision >= '{0}' AND fecha_emision <= '{1}' AND rfc_emisor = '{2}'"
                                    , row_diario.Fecha, row_diario.Fecha.AddDays(1).AddSeconds(-1), rfc_empresa.Rfc));

                            // Count is the number of matching rows, or 0 when none match.
                            row_diario.Cantidad = (dt_filter != null && dt_filter.Length > 0) ? dt_filter.Length : 0;
                            row_diario.MasQuinientos = false;

                            // Only days with at least one row are saved, though every day is
                            // logged with its count.
                            if (row_diario.Cantidad > 0) {
                                SatDAO.Save(row_diario);
                            }
                            
                            Success(string.Format("Guardado Fecha {0}: Numero de Registros {1}", row_diario.Fecha.ToString("dd/MM/yyyy"), row_diario.Cantidad));
                        }

                        if (Tipo == CLS_SatCfdiDiarioInfo.Tipo.Recibidos) {
                            row_diario.TipoComprobante = CLS_SatCfdiDiarioInfo.Tipo.Recibidos;
                            // Counts rows received by the company; the lower bound tests
                            // fecha_emision and the upper bound tests fecha_certificacion.
                            DataRow[] dt_filter = this.gw_table.Select(
                                string.Format("fecha_emision >= '{0}' AND fecha_certificacion <= '{1}' AND rfc_receptor = '{2}'"
                                    , row_diario.Fecha, row_diario.Fecha.AddDays(1).AddSeconds(-1), rfc_empresa.Rfc));

                            row_diario.Cantidad = (dt_filter != null && dt_filter.Length > 0) ? dt_filter.Length : 0;
                            row_diario.MasQuinientos = false;

                            if (row_diario.Cantidad > 0) {
                                SatDAO.Save(row_diario);
                            }

                            Success(string.Format("Guardado Fecha {0}: Numero de Registros {1}", row_diario.Fecha.ToString("dd/MM/yyyy"), row_diario.Cantidad));
                        }
                    }
                } else {
                    // Reached when no text file gave a 12-field line, or the zip held no text
                    // files.
                    Success("No se encontro archivo para guardar en BD SATDescargaDiarioInfo");
                }
            } catch (Exception exp) {
                throw new Exception(string.Format("Excepcion al Procesar la Informacion del SAT. {0}", exp.Message));
            }
        }

        /// <summary>
        /// Metodo que permite renombrar el archivo con un nombre mas amigable
        /// </summary>
        private void RetagFile(ref CLS_DescargaInfo mDescarga, CLS_SolicitudInfo aSolicitud) {
            try {
                if (null != mDescarga && !string.IsNullOrEmpty(mDescarga.RutaZip) && !string.IsNullOrEmpty(mDescarga.NombreZip)) {
                    // For example, RFC R, start date D in yyyyMMdd form and Emitidos give
                    // REQ_R_D_C; any other Tipo uses P, and no extension is added.
                    var newFileName = string.Format("REQ_{0}_{1}_{2}", aSolicitud.RFCSolicitante, aSolicitud.FechaInicial.ToString("yyyyMMdd"), Tipo == CLS_SatCfdiDiarioInfo.Tipo.Emitidos ? "C" : "P");
                    var oldFileName = mDescarga.RutaZip;

                    // Replace swaps every occurrence of the old name in the full path, not only
                    // the final file name.
                    mDescarga.RutaZip = mDescarga.RutaZip.Replace(mDescarga.NombreZip, newFileName);
                    mDescarga.NombreZip = newFileName;

                    var newfullPath = mDescarga.RutaZip;

                    // File.Move throws if a file with the new name already exists, which aborts
                    // the run through the wrapping exception.
                    File.Move(oldFileName, newfullPath);
                }
            } catch (Exception exp) {
                throw new Exception(string.Format("Excepcion al Renombrar Archivo. {0}", exp.Message));
            }
        }

        /// <summary>
        /// Logs and also publishes the message for ServerZero Time requests.
        /// </summary>
        private void Success(string Mensaje) {
            this.Success(Mensaje, true);
        }

        /// <summary>
        /// Appends one timestamped line to bitacora\yyyyMMdd.txt under ExecutionPath, creating the
        /// folder when needed; every failure is printed to the console and never thrown.
        /// </summary>
        private void Success(string Mensaje, bool publishBitacora) {
            try {
                if (publishBitacora) {
                    _descripcionBitacora = Mensaje.Trim();
                }

                string BitacoraPath = Path.Combine(ExecutionPath, "bitacora");

                if (!Directory.Exists(BitacoraPath))
                    Directory.CreateDirectory(BitacoraPath);

                string BitacoraFullName = Path.Combine(BitacoraPath, String.Format(@"{0}.txt", DateTime.Now.ToString(@"yyyyMMdd")));

                // Each entry ends with a newline, so a message that itself ends in one, like the
                // closing separator, leaves a blank line.
                string BitacoraEvent = String.Format("[{0}] {1} {2}",
                                                     DateTime.Now.ToString("g"),
                                                     Mensaje,
                                                     Environment.NewLine);

                File.AppendAllText(BitacoraFullName, BitacoraEvent);
            } catch (Exception e) {
                Console.WriteLine("Error en Bitacora: " + e.Message);
            }
        }
        #endregion
    }
}
