/*
 * Runs one SAT download request from start to finish. It loads the company, the general
 * configuration and the request. It stores each downloaded zip package as a local attachment,
 * uploads it to the central server, or both. It then extracts every package into one folder and
 * passes that folder to BookNameFilters for import. StartProcess validates the setup and sets the
 * backup flags; Start then calls downloadPackages, extractPackages and importXMLs in that order,
 * and importXMLs finishes through backgroundWorker1_RunWorkerCompleted. Progress is kept in
 * _liSteps, whose entries depend on the backup flags, so every setProgress caller derives its step
 * index from those same flags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Timers;
using System.Xml.Linq;
using Ionic.Zip;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.DefaultBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.SAT;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using LORVAVEX.PROCNASA.GLOBAL;
using System.ServiceProcess;
using LORVAVEX.MINETRA.CoreFoundation.BusinessLayer.Global;
using LORVAVEX.PROCNASA.BusinessLayer;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service
{
    /// <summary>
    /// Clase que permite el manjo del importador en el caso de utilizarlo como un Windows Service
    /// </summary>
    public class CLS_ImportacionCFDI_BAL
    {
        #region Atributos Globales

        private CLS_Solicitud_BAL _clsSolicitud_bal = new CLS_Solicitud_BAL();
        /// <summary>
        /// General configuration read in StartProcess; it supplies the backup type and
        /// DownloadZipPath, so it must be loaded before Start runs.
        /// </summary>
        private CLS_GeneralConfig_Info _clsGeneralConfig_Info;
        private CLS_GeneralConfig_BAL _clsGeneralConfig_Bal = new CLS_GeneralConfig_BAL();
        /// <summary>
        /// Main company loaded in StartProcess; its Rfc must be non-empty and is used to check
        /// whether central backup is allowed.
        /// </summary>
        private CLS_CompaniaInfo _clsCompaniaInfo;
        private String _msgResult = String.Empty;
        /// <summary>
        /// Replaced by a fresh 100 ms timer in StartProcess, started in importXMLs and stopped when
        /// the importer reports 100 or when the import completes.
        /// </summary>
        private Timer _timer = new Timer();
        /// <summary>
        /// Importer created in importXMLs; Timer_Elapsed polls its position and label, so the timer
        /// must not fire before this is assigned.
        /// </summary>
        private BookNameFilters _processCFDI;
        /// <summary>
        /// Set to true when Start begins and back to false when a run ends, either in the
        /// completion handler or in Start's failure path.
        /// </summary>
        private bool _bFlagProcess = false;
        /// <summary>
        /// Number of zip files in the current extraction; it divides the 100 percent share between
        /// packages.
        /// </summary>
        private int _cargaInc = 0;
        /// <summary>
        /// Local and central flags come from TypeBackupZip; Ambas turns both on. Each one that is
        /// off removes one entry from _liSteps and lowers every step index by one.
        /// </summary>
        private Boolean _blBackupLocal;
        private Boolean _blBackupCentral;
        private Boolean _blContinua;
        /// <summary>
        /// True when the reloaded request has PrioridadEnCola greater than zero; after a successful
        /// import it selects EsperaRecuperacion instead of Recuperacion.
        /// </summary>
        private Boolean _blRequestPriority;
        /// <summary>
        /// Step list built by DefinedSteps; setProgress indexes it by position, not by the Paso
        /// value.
        /// </summary>
        private List<StepProcess> _liSteps;
        /// <summary>
        /// Latest copy of the request loaded from the book connection; updateRequestStatus replaces
        /// it after every save through UpdateRequestPriority.
        /// </summary>
        private CLS_SolicitudInfo _clsSolicitudInfo;
        /// <summary>
        /// Numeric request id passed to StartProcess; it is also part of the log file name, and a
        /// value of zero or less makes UpdateRequestPriority do nothing.
        /// </summary>
        private int _requestId;

        #endregion

        #region Atributos privados
        /// <summary>
        /// Defaults to the application base directory; relative zip paths, the log folder and the
        /// importer startup path are all resolved against it.
        /// </summary>
        private string _executionPath = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// When set, it is added to the log file name so that runs for the same request can write
        /// separate files.
        /// </summary>
        private String _logIdentifier;
        /// <summary>
        /// Percentage already credited to zips that are fully extracted; ExtractZipCallBack adds
        /// the current zip's share on top of it.
        /// </summary>
        private Int32 _porcentajeAvance;

        #endregion

        #region Enumeradores/Structuras
        /// <summary>
        /// Paso del proceso
        /// </summary>
        public class StepProcess
        {
            /// <summary>
            /// Paso del proceso
            /// </summary>
            public int Paso { get; set; }
            /// <summary>
            /// Descripcion del paso
            /// </summary>
            public CLS_ImportacionCFDI_BAL.Step Descripcion { get; set; }
            /// <summary>
            /// Progreso del proceso
            /// </summary>
            public int Progreso { get; set; }
            /// <summary>
            /// Estatus del proceso
            /// </summary>
            public String Estatus { get; set; }
            /// <summary>
            /// Mensaje del proceso
            /// </summary>
            public String Mensaje { get; set; }
        }
        /// <summary>
        /// Paso del importador
        /// </summary>
        public enum Step
        {
            /// <summary>
            /// Se realiza respaldo local
            /// </summary>
            RespaldandoLocal = 1,
            /// <summary>
            /// Se realiza respaldo en servidor
            /// </summary>
            RespaldandoCentral = 2,
            /// <summary>
            /// Descargando XMLs
            /// </summary>
            Extrayendo = 3,
            /// <summary>
            /// Importando XMLs
            /// </summary>
            Importando = 4,
        }
        #endregion
        #region Métodos privados

        /// <summary>
        /// Runs on each 100 ms timer tick while the importer works, copying its position and label
        /// into the Importando step.
        /// </summary>
        private void Timer_Elapsed(object sender, EventArgs e)
        {
            try
            {
                // Importando is the last entry in _liSteps; with both backups on it sits at index
                // 3, and each backup that is off moves it down by one, so with none it is at index
                // 1.
                Int32 valor = 3;

                if (!_blBackupLocal)
                    valor--;
                if (!_blBackupCentral)
                    valor--;

                // A progress of -1 is never returned here in practice; the position value is
                // written as the step percentage and the label as its message.
                setProgress(valor, _processCFDI.GetPosition(), null, _processCFDI.GetLabel());

                // Stops polling once the importer reports 100. Exceptions are swallowed so that a
                // tick can never end the service.
                if (_processCFDI.GetPosition() == 100)
                    _timer.Stop();

            }
            catch { }
        }

        #endregion

        #region Propiedades públicas
        /// <summary>
        /// Ruta de ejecucion del proceso, si no se inicializa tomara el path por default
        /// </summary>
        public string ExecutionPath
        {
            get { return _executionPath; }
            set { _executionPath = value; }
        }

        /// <summary>
        /// Identificador unico del proceso
        /// </summary>
        public String LogIdentifier
        {
            get { return _logIdentifier; }
            set { _logIdentifier = value; }
        }

        #endregion

        #region Métodos de ejecucion publicos
        /// <summary>
        /// Metodo que inicializa el proceso
        /// </summary>
        /// <param name="SolicitudId">Solicitud Id</param>
        public void StartProcess(int SolicitudId)
        {
            try
            {
                // The id is stored before the first log call so that the log file name already
                // includes it.
                _requestId = SolicitudId;
                log("Iniciando configuracion...");
                if (_requestId <= 0)
                {
                    throw new Exception("No se ha definido un valor para la solicitud a procesar");
                }
                log("Validando la configuracion general...");
                CLS_CompaniaBAL _companiaBal = new CLS_CompaniaBAL();
                _clsCompaniaInfo = _companiaBal.GetCompaniaInfo();
                if (_clsCompaniaInfo == null)
                {
                    throw new Exception("Error al cargar la compañia principal, no se puede continuar con el proceso.");
                }
                if (string.IsNullOrEmpty(_clsCompaniaInfo.Rfc))
                {
                    throw new Exception("El RFC de la compañia es necesario para continuar con el proceso.");
                }
                log("Obteniendo informacion de solicitud...");
                _clsGeneralConfig_Info = _clsGeneralConfig_Bal.GetGeneralConfigInfo();

                log("Validando reglas de respaldo...");

                // The flags must be set before DefinedSteps runs, because the number and order of
                // steps depend on them.
                _blBackupLocal =
                    _clsGeneralConfig_Info.TypeBackupZip == CLS_GeneralConfig_Info.TipoRespaldo.Local ||
                    _clsGeneralConfig_Info.TypeBackupZip == CLS_GeneralConfig_Info.TipoRespaldo.Ambas;
                _blBackupCentral =
                    _clsGeneralConfig_Info.TypeBackupZip == CLS_GeneralConfig_Info.TipoRespaldo.Centralizada ||
                    _clsGeneralConfig_Info.TypeBackupZip == CLS_GeneralConfig_Info.TipoRespaldo.Ambas;
                _blContinua = _blBackupLocal || _blBackupCentral;

                if (_blBackupCentral)
                {
                    // Central backup is checked against the server up front, so the run fails
                    // before any package is touched.
                    if (!CLS_RequestService.CanBackupOnServer(_clsCompaniaInfo.Rfc))
                    {
                        throw new Exception("No es posible respaldar el contenido del XML en el servidor centralizado para su compañía, por favor verifique.");
                    }
                }

                log(string.Format("Tipo de respaldo local/Central({0}/{1})", _blBackupLocal? "On":"Off", _blBackupCentral ? "On" : "Off"));

                // Extraction builds its folder from DownloadZipPath, so an empty path is rejected
                // here.
                if(string.IsNullOrWhiteSpace(_clsGeneralConfig_Info.DownloadZipPath))
                {
                    throw new Exception("Se necesita especificar una ruta para almacenar los archivos descargados.");
                }
                
                log("Definiendo pasos para la solicitud...");
                // Loads _clsSolicitudInfo, which Start requires to be present with a positive Id;
                // it then builds the step list from the flags set above.
                UpdateRequestPriority();
                DefinedSteps();

                // The timer is created and wired before Start, because importXMLs enables it and
                // Timer_Elapsed reads the importer that importXMLs sets up.
                _timer = new Timer();
                _timer.Interval = 100;
                _timer.Elapsed += Timer_Elapsed;
                Start();

                log("Inicio Proceso");
            }
            catch (Exception ex)
            {
                // The error is logged and then rethrown, so the caller sees validation failures;
                // failures inside Start are handled there and do not reach this point.
                log("Error: " + ex.Message);
                throw ex;
            }
            finally
            {
                // Runs on both success and failure, marking the end of the run in the log.
                log("Finalizando proceso...." + Environment.NewLine);
            }
        }

        private void Start()
        {
            // Performs the whole download, extract and import sequence synchronously on the
            // calling thread; the timer is the only other thread that touches progress.
            _bFlagProcess = true;
            List<CLS_DescargaInfo> descargas = new List<CLS_DescargaInfo>();
            List<string> zipFiles = new List<string>();

            // A missing request stops the run before the flag is reset or any status is written.
            if (_clsSolicitudInfo == null || _clsSolicitudInfo.Id <= 0)
                throw new Exception("Error en el proceso, no se pudo cargar la solicitud");
            CLS_SolicitudInfo _solicitud = _clsSolicitudInfo;
            try
            {
                // The step list is rebuilt so that this run starts with every step at 0 percent
                // and status Espera.
                DefinedSteps();
                zipFiles = new List<string>();
                CLS_Descarga_BAL csdb = new CLS_Descarga_BAL();
                descargas = new List<CLS_DescargaInfo>();

                // Builds a text filter on the request's string id, doubling single quotes. For
                // example, the id A'1 becomes 'A''1', and a null id becomes an empty string.
                String condicion = String.Format("where {0} = '{1}' ", CLS_DescargaInfo.SolicitudIdAttrib,
                    (_solicitud.IdSolicitud ?? string.Empty).Replace("'", "''"));
                descargas = csdb.GetEntityObjectByFilter(condicion);

                if (descargas != null && descargas.Count > 0) //Recuperar la gestion de los archivos descargados
                    foreach (CLS_DescargaInfo descarga in descargas)
                    {
                        // Stored zip paths may be relative; they are resolved against
                        // ExecutionPath so that backup, upload and extraction all use the same
                        // absolute file.
                        descarga.RutaZip = DevolverRutaNormalizada(descarga.RutaZip);
                    }

                // The three stages share the same request object by ref, so each status they write
                // is visible in the failure handler below.
                zipFiles = downloadPackages(ref _solicitud, descargas);

                var rutaExtraccion = extractPackages(ref _solicitud, zipFiles);
                importXMLs(ref _solicitud, rutaExtraccion);

            }
            catch (Exception ex)
            {
                // Turns the status the request was in when the error happened into its failure
                // status. For example, Extrayendo becomes ExtraccionFallida. Only a download
                // failure also marks step 0 as Fallo with the error message.
                switch (_solicitud.EstatusAuditaNET)
                {
                    case CLS_SolicitudInfo.Estatus.Descargando:
                        _solicitud.EstatusAuditaNET = CLS_SolicitudInfo.Estatus.DescargaFallida;
                        setProgress(0, 0, "Fallo", ex.Message);
                        break;
                    case CLS_SolicitudInfo.Estatus.Extrayendo:
                        _solicitud.EstatusAuditaNET = CLS_SolicitudInfo.Estatus.ExtraccionFallida;
                        break;
                    case CLS_SolicitudInfo.Estatus.Importando:
                        _solicitud.EstatusAuditaNET = CLS_SolicitudInfo.Estatus.ImportacionFallida;
                        break;
                    case CLS_SolicitudInfo.Estatus.Recuperando:
                        _solicitud.EstatusAuditaNET = CLS_SolicitudInfo.Estatus.RecuperacionFallida;
                        break;
                }

                // The failure is saved without being rethrown, so StartProcess still logs that the
                // process started.
                updateRequestStatus(ref _solicitud, _solicitud.EstatusAuditaNET);
                _bFlagProcess = false;
            }

        }

        /// <summary>
        /// Receives the importer result as if it came from a BackgroundWorker; importXMLs always
        /// passes Cancelled false and Error null, so only the result branch runs from there.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(RunWorkerCompletedEventArgs e)
        {

            if (e.Cancelled)
            {
                log("Proceso Cancelado por el Usuario, verificar si hay un respaldo en progreso");
                _bFlagProcess = false;
                return;

            }
            if (e.Error != null)
            {
                log(string.Format("Proceso detenido por: {0}", e.Error.Message));
                _bFlagProcess = false;
                return;
            }

            log("Importacion del SAT completada");
            // The importer returns an empty or whitespace string on success; any other text is
            // treated as the failure message.
            _msgResult = e.Result.ToString();
            // Same index rule as Timer_Elapsed: this targets the Importando step.
            var valor = 3;

            if (!_blBackupLocal)
                valor--;
            if (!_blBackupCentral)
                valor--;

            // On success the step is set to 100 with status Terminado. On failure, -1 leaves the
            // percentage unchanged while the status becomes Fallo and the message holds the result
            // text.
            setProgress(valor, String.IsNullOrWhiteSpace(_msgResult)? 100 : -1, String.IsNullOrWhiteSpace(_msgResult) ? "Terminado" : "Fallo", String.IsNullOrWhiteSpace(_msgResult) ? "Terminado" : _msgResult);

            // Stopped here as well, because the importer may finish without its position ever
            // reaching exactly 100.
            _timer.Stop();

            // Uses the request as last reloaded by updateRequestStatus, not the local copy kept in
            // Start.
            var request = _clsSolicitudInfo;

            if (!String.IsNullOrWhiteSpace(_msgResult))
            {
                updateRequestStatus(ref request, CLS_SolicitudInfo.Estatus.ImportacionFallida);
                _bFlagProcess = false;
                return;
            }

            CLS_RequestService requestService = new CLS_RequestService();
            // The server is notified only on success, before the local status moves on to
            // recovery.
            requestService.UpdateStatusRequestOnServer(request,
                "Termino Proceso de importacion de XML's.");

            // Requests that have queue priority wait for recovery; all others go directly to
            // Recuperacion.
            updateRequestStatus(ref request,
                _blRequestPriority
                    ? CLS_SolicitudInfo.Estatus.EsperaRecuperacion
                    : CLS_SolicitudInfo.Estatus.Recuperacion);

            // Reloads the request so that the priority flag reflects any priority removed during
            // the status update.
            UpdateRequestPriority();

            // Sends the result mail with the importer's data table; the empty first argument and
            // the false flag are passed as they stand.
            CLS_ResultSATProcess_BAL.sendEmail(string.Empty, request, _processCFDI.GetDataTable(), false);

            _bFlagProcess = false;
        }

        #endregion

        /// <summary>
        /// Permite actualiza la informacion de las solicitudes priotarias a nivel local
        /// </summary>
        private void UpdateRequestPriority()
        {
            // Without a valid id, the previously loaded request and priority flag are kept as they
            // are.
            if (_requestId <= 0)
                return;

            _clsSolicitudInfo = _clsSolicitud_bal.GetEntityObject(_requestId, PROCNASA.GLOBAL.CONFIG.CONN_STRING_BOOK);
            // A request that is missing counts as having no priority.
            _blRequestPriority = _clsSolicitudInfo != null && _clsSolicitudInfo.PrioridadEnCola > 0;
        }

        /// <summary>
        /// Define los pasos para importar los CFDI's
        /// </summary>
        private void DefinedSteps()
        {
            // Local backup becomes index 0 when enabled. Central backup follows it, and Extrayendo
            // and Importando always come last. With only central backup on, the list is
            // RespaldandoCentral, Extrayendo, Importando.
            List<StepProcess> pasos = new List<StepProcess>();

            if (_blBackupLocal)
            {
                pasos.Add(new StepProcess()
                {
                    Paso = 1,
                    Descripcion = Step.RespaldandoLocal,
                    Progreso = 0,
                    Estatus = "Espera",
                    Mensaje = string.Empty
                });
            }
            if (_blBackupCentral)
            {
                pasos.Add(new StepProcess()
                {
                    Paso = 2,
                    Descripcion = Step.RespaldandoCentral,
                    Progreso = 0,
                    Estatus = "Espera",
                    Mensaje = string.Empty
                });
            }

            pasos.Add(new StepProcess()
            {
                Paso = 3,
                Descripcion = Step.Extrayendo,
                Progreso = 0,
                Estatus = "Espera",
                Mensaje = string.Empty
            });

            pasos.Add(new StepProcess()
            {
                Paso = 4,
                Descripcion = Step.Importando,
                Progreso = 0,
                Estatus = "Espera",
                Mensaje = string.Empty
            });

            // The list is replaced as a whole, so earlier progress from a previous run is
            // discarded.
            _liSteps = pasos;
        }

        /// <summary>
        /// Descarga los paquetes necesarios
        /// </summary>
        /// <param name="request">Solicitud a procesar</param>
        /// <param name="descargas">Paquetes a procesar</param>
        private List<string> downloadPackages(ref CLS_SolicitudInfo request, List<CLS_DescargaInfo> descargas)
        {
            // avance is the index into _liSteps for the backup step currently being reported;
            // porcentaje adds an equal share for each package.
            var avance = 0;
            var porcentaje = 0.0d;
            List<string> zipFiles = new List<string>();

            if (_blBackupLocal) //Condicion que verifica si se respaldara el paquete en su cuenta local
            {
                log("Iniciando respaldo de paquetes locales....");
                porcentaje = 0;

                foreach (CLS_DescargaInfo descarga in descargas)
                {
                    // Local backup is always index 0 when it is enabled. The percentage is
                    // reported before each package: with 4 packages, the values are 0, 25, 50 and
                    // 75, followed by 100 after the loop.
                    avance = 0;
                    setProgress(avance, (Int32)porcentaje, "Descargando", "Descargando paquete : " + descarga.IdPaquete);
                    // Stores the zip as an attachment only if the file exists; a failure throws
                    // and ends the run as a download failure.
                    saveZip(descarga.RutaZip, descarga.IdPaquete, request.Id, request.IdSolicitud);
                    porcentaje = porcentaje + (100d / descargas.Count);
                }
                setProgress(avance, 100, "Terminado", "Verificando si se realizara backup en Servidor Centralizado");
            }

            //Verifica si se respaldara el paquete en servidor centralizado
            if (_blBackupCentral)
            {
                log("Iniciando respaldo de paquetes en servidor....");
                porcentaje = 0;

                foreach (CLS_DescargaInfo descarga in descargas)
                {
                    // Central backup sits at index 1 after local backup, or at index 0 when local
                    // backup is off.
                    avance = 1;

                    if (!_blBackupLocal)
                        avance--;

                    setProgress(avance, (Int32)porcentaje, "Descargando",
                        string.Format("Descargando paquete en servidor : {0}", descarga.IdPaquete));

                    // Tries the upload up to three times and stops at the first empty result. If
                    // all three attempts fail, the loop moves on to the next package without
                    // raising an error.
                    for (int i = 0; i < 3; i++)
                    {
                        bool respuesta = string.IsNullOrEmpty(descargarPaqueteServidor(descarga));
                        if (respuesta)
                            break;
                    }

                    porcentaje = porcentaje + (100d / descargas.Count);
                }
                setProgress(avance, 100, "Terminado", "Verificando si se realizara backup en Servidor Centralizado");
            }

            // The server is notified once per run, whichever backup options are on.
            new CLS_RequestService().UpdateStatusRequestOnServer(request, "Descarga paquete local");

            // The extraction list always contains every package path in download order, whether or
            // not any backup ran.
            foreach (CLS_DescargaInfo descarga in descargas)
            {
                zipFiles.Add(descarga.RutaZip);
            }

            return zipFiles;
        }

        /// <summary>
        /// Extrae la informacion de los archivos comprimidos
        /// </summary>
        /// <param name="request">Solicitud</param>
        /// <param name="zipFiles">Lista de archivos a descomprimir</param>
        private string extractPackages(ref CLS_SolicitudInfo request, List<string> zipFiles)
        {
            string extractPath;
            string downloadPath = _clsGeneralConfig_Info.DownloadZipPath;
            // All packages of a request are extracted into one folder named after the request's
            // string id, under DownloadZipPath.
            extractPath = DevolverRutaNormalizada(Path.Combine(downloadPath, request.IdSolicitud));

            // Extrayendo comes after the enabled backup steps, at index 2 minus one for each
            // backup that is off.
            var valor = 2;
            if (!_blBackupLocal)
                valor--;
            if (!_blBackupCentral)
                valor--;

            this._cargaInc = zipFiles.Count;
            log("Iniciando extraccion de paquetes...");

            // Extraction is skipped when the request previously failed at a different stage; in
            // that case the step is simply marked as complete.
            if (aplicaCondicion(request.EstatusAuditaNET, CLS_SolicitudInfo.Estatus.Extrayendo))
            {
                // Setting Extrayendo before extracting lets Start map an extraction error to
                // ExtraccionFallida.
                updateRequestStatus(ref request, CLS_SolicitudInfo.Estatus.Extrayendo);

                _porcentajeAvance = 0;
                foreach (string zipFile in zipFiles)
                {
                    log("Extrayendo paquete: " + zipFile);
                    setProgress(valor, -1, "Extrayendo archivo por lote", null);
                    if (!Directory.Exists(extractPath))
                    {
                        Directory.CreateDirectory(extractPath);
                    }
                    log("Ruta de extraccion: " + extractPath);

                    // Files already in the folder are overwritten without prompting, so running
                    // the same packages again replaces earlier output.
                    using (ZipFile zip = ZipFile.Read(zipFile))
                    {
                        zip.ExtractProgress += ExtractZipCallBack;
                        zip.ExtractAll(extractPath, ExtractExistingFileAction.OverwriteSilently);
                        zip.Dispose();
                    }

                    // Integer division gives each zip an equal share. With 3 zips, each adds 33,
                    // ending at 99; the final call below sets 100.
                    _porcentajeAvance += 100 / _cargaInc;
                }
            }
            else
            {
                // Marks the skipped extraction as done without changing its status or message.
                setProgress(valor, 100, null, null);
            }

            // The message shows the combined folder path as it is before normalization.
            setProgress(valor, 100, "Terminado", Path.Combine(downloadPath, request.IdSolicitud));
            return extractPath;

        }

        /// <summary>
        /// Importa los CFDI's a AuditaNET
        /// </summary>
        /// <param name="request">Solicitud a procesar</param>
        /// <param name="extractPath">Ruta de los archivos a importar</param>
        private void importXMLs(ref CLS_SolicitudInfo request, string extractPath)
        {
            // The status becomes Importando first, so that an import failure is recorded as
            // ImportacionFallida.
            log("Iniciando importacion XML");
            updateRequestStatus(ref request, CLS_SolicitudInfo.Estatus.Importando);

            var valor = 3;
            if (!_blBackupLocal)
                valor--;
            if (!_blBackupCentral)
                valor--;

            setProgress(valor, 0, "Descargando", "Iniciando importacion XML");
            // A new importer is created for each run and pointed at the extracted folder, starting
            // at position 0 and carrying the request.
            _processCFDI = new BookNameFilters();
            _processCFDI.SetStartupPath(ExecutionPath);
            _processCFDI.SetFileName(extractPath);
            _processCFDI.SetPosition(0);
            _processCFDI.SetRequestInfo(request);
            // The timer runs on its own thread while SelectTargetName blocks here, so polling of
            // the importer's position happens alongside the import.
            _timer.Enabled = true;
            _timer.Start();
            string msgResultados = _processCFDI.SelectTargetName();

            // Completes the run through the same handler a BackgroundWorker would use, passing the
            // importer's result text.
            backgroundWorker1_RunWorkerCompleted(new RunWorkerCompletedEventArgs(msgResultados, null, false));

        }

        /// <summary>
        /// Verifica si el paso es valido para realizar el proceso
        /// </summary>
        /// <param name="pasoActual">Paso Actual del Proceso</param>
        /// <param name="estatus">Paso que se verifica para saber si tiene que ejecutarse o no</param>
        /// <returns></returns>
        private bool aplicaCondicion(CLS_SolicitudInfo.Estatus pasoActual, CLS_SolicitudInfo.Estatus estatus)
        {
            // Recovery states allow every step. A failed state allows only the stage that failed:
            // for DescargaFallida, asking about Extrayendo returns false. Any other state returns
            // true.
            switch (pasoActual)
            {
                case CLS_SolicitudInfo.Estatus.Recuperacion:
                case CLS_SolicitudInfo.Estatus.Recuperando:
                case CLS_SolicitudInfo.Estatus.EsperaRecuperacion:
                    return true;
                case CLS_SolicitudInfo.Estatus.DescargaFallida:
                    return estatus == CLS_SolicitudInfo.Estatus.Descargando;
                case CLS_SolicitudInfo.Estatus.ExtraccionFallida:
                    return estatus == CLS_SolicitudInfo.Estatus.Extrayendo;
                case CLS_SolicitudInfo.Estatus.ImportacionFallida:
                    return estatus == CLS_SolicitudInfo.Estatus.Importando;
                case CLS_SolicitudInfo.Estatus.RecuperacionFallida:
                    return estatus == CLS_SolicitudInfo.Estatus.Recuperando;
            }
            return true;
        }

        /// <summary>
        /// Actualiza el estatus en la base de datos local
        /// </summary>
        /// <param name="request">Solicitud a actualizar</param>
        /// <param name="nuevoEstatus">Estatus a actualizar/registrar</param>
        private void updateRequestStatus(ref CLS_SolicitudInfo request,
            CLS_SolicitudInfo.Estatus nuevoEstatus)
        {
            // Whether the request was waiting must be read before the status is overwritten; only
            // those waiting states have their priority removed.
            bool descargando = request.EstatusAuditaNET == CLS_SolicitudInfo.Estatus.EsperaDescarga ||
                               request.EstatusAuditaNET == CLS_SolicitudInfo.Estatus.EsperaRecuperacion;
            request.EstatusAuditaNET = nuevoEstatus;
            // Saves the new status before removing priority, then reloads _clsSolicitudInfo and
            // the priority flag from storage.
            _clsSolicitud_bal.Save(request);

            if (descargando)
            {
                _clsSolicitud_bal.RemovePriority(request.Id);
            }
            UpdateRequestPriority();
        }

        #region Funcionalidad de la clase
        /// <summary>
        /// Actualiza el avance del proceso
        /// </summary>
        /// <param name="paso">Paso actual del proceso</param>
        /// <param name="progreso">Porcentaje del avance en el paso</param>
        /// <param name="estatus">Descripcion del proceso por paso si no colocar null</param>
        /// <param name="mensaje">Mensaje del proceso por paso si no colocar null</param>
        private void setProgress(int paso, int progreso, String estatus, String mensaje)
        {
            // paso is a position in _liSteps; an index out of range is caught and written to the
            // console, so progress updates never stop the run.
            try
            {
                // A negative progress means the percentage is left unchanged; a null status or
                // message leaves that field unchanged.
                if (progreso >= 0)
                    _liSteps[paso].Progreso = progreso;

                if (estatus != null)
                    _liSteps[paso].Estatus = estatus;

                if (mensaje != null)
                    _liSteps[paso].Mensaje = mensaje;
            }
            catch (Exception ex)
            {
                String cadena = "Error al cambiar el estatus en pasos del importador : " + ex.Message;
                Console.WriteLine(cadena);
            }

        }

        /// <summary>
        /// Inserta informacion en un log local
        /// </summary>
        /// <param name="mensaje">Mensaje a mostrar </param>
        private void log(string mensaje)
        {
            try
            {
                // Logs go to a MinetraLog folder under ExecutionPath, which is created on first
                // use.
                String ruta = System.IO.Path.Combine(_executionPath, "MinetraLog");
                if (!System.IO.Directory.Exists(ruta))
                {
                    System.IO.Directory.CreateDirectory(ruta);
                }
                String path;
                // One file per request per day. Without an identifier the name is SAT_Process
                // followed by the id; with identifier A and id 15 it is SAT_Process_A-15 followed
                // by the day.
                if (string.IsNullOrWhiteSpace(LogIdentifier))
                    path = System.IO.Path.Combine(ruta, "SAT_Process" + _requestId + "_" + DateTime.Now.ToString("yyyyMMdd") + ".log");
                else
                    path = System.IO.Path.Combine(ruta, "SAT_Process_" + LogIdentifier + "-" + _requestId + "_" + DateTime.Now.ToString("yyyyMMdd") + ".log");

                string line = string.Format("{0}  --> {1}{2}", DateTime.Now.ToString("yyyy/MM/dd-HH:mm:ss"), mensaje, Environment.NewLine);

                // Every message is appended with a timestamp; write failures go only to the
                // console, so logging never throws.
                File.AppendAllText(path, line);

            }
            catch (Exception ex)
            {
                Console.WriteLine("Error al insertar en la bitacora : " + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// A path with a root is returned unchanged. Any other path is taken as relative to
        /// ExecutionPath: Paquetes\a.zip becomes ExecutionPath\Paquetes\a.zip.
        /// </summary>
        private string DevolverRutaNormalizada(string ruta)
        {
            string rutaNormalizada = ruta;

            //Si la ruta no es absoluta es que es relativa este if indica que es absoluta
            if (!String.IsNullOrWhiteSpace(Path.GetPathRoot(rutaNormalizada)))
                return rutaNormalizada;

            //Indica que la ruta es relativa
            return Path.Combine(ExecutionPath, ruta);
        }

        #region Seccion de funciones B->Z

        /// <summary>
        /// Guarda un archivo zip como evidencia y lo guarda en el sistema
        /// </summary>
        /// <param name="path">Ruta del archivo.</param>
        /// <param name="nombre">Nombre para el archivo.</param>
        /// <param name="programSec">ID de la solicitud (Id)</param>
        /// <param name="solicitudId">Identificador de la solicitud</param>
        private void saveZip(String path, String nombre, Int32 programSec,string solicitudId)
        {
            // Does nothing when the file does not exist. Otherwise it reads the whole zip into
            // memory and saves it as an attachment.
            try
            {
                if (System.IO.File.Exists(path))
                {
                    //cargar el zip

                    var info = new System.IO.FileInfo(path);
                    // The attachment is named after the package id with the file's extension. The
                    // extension is also used as the content type. ProgramSec holds the request's
                    // string id and IdSec its numeric Id.
                    LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.CLS_FileAttachInfo fileAttachInfo =
                        new LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.CLS_FileAttachInfo
                        {

                            FileName = nombre + info.Extension,
                            FileSize = (int) info.Length,
                            FileData = System.IO.File.ReadAllBytes(path),
                            ContentType = info.Extension,
                            ProgramSec = solicitudId,
                            IdSec = programSec
                        };

                    new LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.CLS_FileAttach().Save(fileAttachInfo);
                }
            }
            catch (Exception ex)
            {
                // Any error is wrapped in a new exception with a fixed prefix, which Start then
                // reports as a download failure.
                throw new Exception(String.Format("Error al intentar guardar paquete como adjunto: {0}", ex.Message));
            }   
        }

        /// <summary>
        /// Reports progress after each entry is extracted; other ZipFile event types are ignored.
        /// </summary>
        private void ExtractZipCallBack(object sender, ExtractProgressEventArgs e)
        {
            try
            {
                if (e.EventType == ZipProgressEventType.Extracting_AfterExtractEntry)
                {
                    // The percentage is computed in integers before being converted to Double: 5
                    // of 8 entries gives 62.
                    Double porc = e.EntriesExtracted * 100 / e.EntriesTotal;

                    Int32 valor = 2;
                    if (!_blBackupLocal)
                        valor--;
                    if (!_blBackupCentral)
                        valor--;

                    // The current zip's percentage is divided by the number of zips and added to
                    // the base. For the second of 3 zips at 62 percent, that is round(20.67) = 21
                    // plus 33, giving 54.
                    setProgress(
                        valor,
                        (Int32)(Math.Round(porc / _cargaInc) + _porcentajeAvance), null, null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Uploads one package file to the central server and returns an empty string on success,
        /// or an error message otherwise; it never throws.
        /// </summary>
        private string descargarPaqueteServidor(CLS_DescargaInfo descarga)
        {
            try
            {
                CLS_RequestService requestService = new CLS_RequestService();
                Dictionary<String, String> namesAndValues = new Dictionary<string, string>();

                // The server identifies the package by its id, sent as the PackageId value.
                namesAndValues.Add("PackageId", descarga.IdPaquete);

                byte[] file = LORVAVEX.PROCNASA.BusinessLayer.CLS_FileAccess.GetFileAsByteArray(descarga.RutaZip);

                //Declaro un XML para la llamada de la nueva funcionalidad.
                XDocument _xmlApp = requestService.CreateXML_Call("SavePackageBackSAT", namesAndValues);
                

                //Mando a llamar la nueva funcion.

                XDocument _response = requestService.SavePackageBackSAT(_xmlApp, file);

                    //revisamos el estatus
                String _estatus = requestService.GetValueAttrib(_response, "Results", "Result", "Values", "isSuccess");
                    //Obtenemos el mensaje correspondiente.
                String _mensaje = requestService.GetValueAttrib(_response, "Results", "Result", "Values", "Message");
                    //Mensaje de error si falla AuditaFI
                String _msgError = requestService.GetValueAttrib(_response, "Results", "Result", "Values", "ErrorMsg");

            
                // A non-empty ErrorMsg takes precedence. Otherwise isSuccess must convert to a
                // number greater than zero; a missing value converts to 0 and returns Message as
                // the error.
                if (string.IsNullOrEmpty(_msgError))
                {
                    //Si el estatus es correctamente entonces...
                    if (Convert.ToInt32(_estatus) > 0)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        throw new Exception(_mensaje);
                    }
                }
                else
                {
                    throw new Exception(_msgError);
                }
            }
            catch (Exception ex)
            {
                // Every exception, including a failed conversion or a failed call, becomes the
                // returned message, which tells downloadPackages to try again.
                return ex.Message;
            }
            
        }

        #endregion

    }
}
