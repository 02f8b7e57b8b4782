/*
 * Runs a timer-driven background monitor for requests made to the SAT web service, where each
 * request belongs to a project whose connection data is read from an encrypted projects XML file.
 * A main timer runs verification rounds on a configurable interval. Each round checks every loaded
 * request against the service, saves the new status and adds finished requests to a download
 * waiting queue kept in a monitor XML file. A second timer fires every five seconds. It reloads
 * that file, checks the database status of running downloads and imports, starts hidden external
 * processes for waiting entries within the configured concurrency limits, and writes all four
 * queues back. Both handlers take the same lock and share the Monitor field, the monitor file and
 * the global project configuration, and StartMonitor must run first because it logs in and loads
 * the monitor file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Timers;
using System.Xml.Linq;
using LORVAVEX.MINETRA.CoreFoundation.CHK_NET.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.Chk_Net.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Classes;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.MonitorSAT;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties;
using LORVAVEX.PROCNASA;
using GLOBAL = LORVAVEX.PROCNASA.GLOBAL;
using LORVAVEX.PROCNASA.BusinessLayer;
using LORVAVEX.PROCNASA.DataAccess;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service
{
    using Resources = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources;
    public partial class CLS_MonitorSolicitudesCFDI_BAL
    {
        /// <summary>
        /// In-memory copy of the monitor file. The queue pass, ReloadMonitor and
        /// EnviarDescargaService all replace it by reloading from disk, so a change made to it is
        /// lost unless it is saved before the next reload.
        /// </summary>
        MonitorSAT Monitor = null;
        /// <summary>
        /// Seconds between verification rounds. It is computed as Math.Max(1, Frecuencia) * 60, so
        /// once loaded it is at least 60.
        /// </summary>
        int IntervaloSeg = 0;
        /// <summary>
        /// Set by StartTimer and cleared by StopTimer. Timers are restarted at the end of a round
        /// or a queue pass only while it is true, which is how a stop that happens during a pass
        /// keeps them stopped.
        /// </summary>
        bool MonitorCorriendo = false;
        /// <summary>
        /// Holds the time of the next scheduled round, set to now plus IntervaloSeg, not the time
        /// of the last one.
        /// </summary>
        DateTime UltimaEjecucion = new DateTime();
        /// <summary>
        /// Requests checked by VerificarSolicitudes. UpdateErrorEstatus addresses them by list
        /// position, so the list must not be reordered during a round.
        /// </summary>
        List<CLS_SolicitudInfo> exitEvents;

        /// <summary>
        /// Starts as the resource value and is replaced with a full path in StartMonitor, before
        /// anything reads or writes the file.
        /// </summary>
        string MonitorFilePath = Resources.MonitorConfigFileName;

        /// <summary>
        /// Drives verification rounds. It first fires after 100 ms and then switches to
        /// IntervaloSeg * 1000 ms.
        /// </summary>
        System.Timers.Timer MainTimer = new System.Timers.Timer();
        /// <summary>
        /// Fires every second while waiting for the next round. It is started only after a round
        /// completes, not by StartTimer.
        /// </summary>
        System.Timers.Timer VentanaTimer = new System.Timers.Timer();
        /// <summary>
        /// Drives the queue pass every 5000 ms. The handler stops it while it runs and restarts it
        /// afterwards.
        /// </summary>
        System.Timers.Timer EnvioSolicitudTimer = new System.Timers.Timer();
        /// <summary>
        /// Taken by both the main timer handler and the queue handler, so a verification round and
        /// a queue pass never run at the same time and never modify Monitor or the monitor file
        /// concurrently.
        /// </summary>
        readonly object PasoLock = new object();

        #region [Metodos Publicos]

        public CLS_MonitorSolicitudesCFDI_BAL()
        {

        }

        /// <summary>
        /// The order of steps matters: login, projects file check, full path, loading the monitor
        /// file and loading requests all happen before any handler is attached or timer started.
        /// Any exception along the way is only logged, so the monitor simply does not start.
        /// </summary>
        public void StartMonitor()
        {
            try
            {
                Log("[StartMonitor]");

                // Throws when the login returns a message, which aborts the start through the
                // catch below.
                SetupLogin();

                // Reviso que exista el archivo de proyectos.
                if (!File.Exists(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Resources.ProjectsFile)))
                    throw new Exception(Resources.ServiceFileNotFound);

                // Must precede ReloadMonitor, which creates or loads the file at this path.
                MonitorFilePath = GetFullPath(MonitorFilePath);

                // Cargar Archivo Monitor.
                ReloadMonitor();

                CargarSolicitudes();

                // VentanaTimer gets its handler and interval here but is not started.
                // ActualizarSolicitudes starts it after each round.
                VentanaTimer.Elapsed += new ElapsedEventHandler(VentanaTimerElapsed);
                VentanaTimer.Interval = 1000;

                EnvioSolicitudTimer.Elapsed += new ElapsedEventHandler(EnvioSolicitudTimerElapsed);
                EnvioSolicitudTimer.Interval = 5000;

                // MainTimer's interval is set inside StartTimer and then adjusted by its own
                // handler.
                MainTimer.Elapsed += new ElapsedEventHandler(MainTimerElapsed);
                StartTimer();
            }
            catch (Exception ex)
            {
                Log(Resources.MonitorStartError + ex.Message);
            }
        }

        public void StopMonitor()
        {
            try
            {
                Log("[StopMonitor]");
                // Also clears MonitorCorriendo, so a round or queue pass already in progress
                // finishes but does not restart any timer.
                StopTimer();
            }
            catch (Exception ex)
            {
                Log("Error en StopMonitor: " + ex.Message);
            }
        }

        #endregion

        #region [Metodos Privados Timers]

        /// <summary>
        /// Inicio del timer que monitorea el intervalo de inicio de la Revision de Solicitudes.
        /// </summary>
        private void StartTimer()
        {
            // Sets the flag before starting the timers, because the handlers check it to decide
            // whether to restart themselves.
            MonitorCorriendo = true;
            // A short first interval makes the first verification round run almost at once.
            // MainTimerElapsed then replaces it with the configured period.
            MainTimer.Interval = 100;

            MainTimer.Start();
            EnvioSolicitudTimer.Start();
        }

        /// <summary>
        /// Fin del timer que monitorea el intervalo de inicio de la Revision de Solicitudes.
        /// </summary>
        private void StopTimer()
        {
            VentanaTimer.Stop();
            MonitorCorriendo = false;
            MainTimer.Stop();
            EnvioSolicitudTimer.Stop();
        }

        /// <summary>
        /// Si se acaba el intervalo de tiempo, corro el proceso de actualizar solicitudes.
        /// </summary>
        private void MainTimerElapsed(object sender, EventArgs e)
        {
            try
            {
                // Frecuencia is in minutes and is floored at 1. For example, Frecuencia 5 gives
                // 300 s and Frecuencia 0 or a negative value gives 60 s. It is re-read on every
                // tick, so a changed configuration takes effect on the next tick.
                IntervaloSeg = Math.Max(1, Monitor.Configuracion.Frecuencia) * 60;

                // This resets the interval whenever it differs from the configured period. With
                // Frecuencia 5, the first tick at 100 ms changes it to 300000 ms, and later ticks
                // leave it alone until Frecuencia changes.
                if ((MainTimer.Interval == 100 && IntervaloSeg > 0) || MainTimer.Interval != IntervaloSeg * 1000)
                    MainTimer.Interval = IntervaloSeg * 1000;

                // Waits here if a queue pass holds the lock, so the round starts only after that
                // pass has saved the monitor file.
                lock (PasoLock)
                {
                    ActualizarSolicitudes();
                }
            }
            catch (Exception ex)
            {
                Log(Resources.MainTimerError + ex.Message);
            }
        }

        /// <summary>
        /// Eventhandler del timer de espera para la siguiente ejecucion.
        /// </summary>
        private void VentanaTimerElapsed(object sender, EventArgs e)
        {
            if (IntervaloSeg > 0)
            {
                TimeSpan span = UltimaEjecucion - DateTime.Now;
                string espera = string.Format("Espera para ejecucion: {0}:{1}:{2}...",
                    string.Format("{0:00}", span.Hours),
                    string.Format("{0:00}", span.Minutes),
                    string.Format("{0:00}", span.Seconds));
            }
        }

        /// <summary>
        /// Eventhandler del timer de enviar solicitudes a procesar.
        /// </summary>
        private void EnvioSolicitudTimerElapsed(object sender, EventArgs e)
        {
            // The lock wraps the whole try block, so this pass waits for a running verification
            // round. The timer stops itself at the start so ticks do not pile up during a long
            // pass. If an exception reaches the outer catch, the restart at the end is skipped,
            // and the timer stays stopped until the next verification round starts it again.
            lock (PasoLock)
            try
            {
                EnvioSolicitudTimer.Stop();
                // Reloads so that entries EnviarDescargaService saved to the file since the last
                // pass are included.
                Monitor = MonitorSAT.LoadFromFile(MonitorFilePath);

                List<MonitorSATDescargando> _descargando = new List<MonitorSATDescargando>();

                // Rebuilds the list of running downloads from the database status of each entry.
                // The kept entries count toward the download limit in the next loop.
                foreach (MonitorSATDescargando _descargandoDoc in Monitor.Descargando)
                {
                    MonitorSATDescargando _descargandoDocInfo = _descargandoDoc;

                    try
                    {
                        CLS_Project _projectBO = new CLS_Project();
                        CLS_ProjectInfo _projectInfo = GetProjectFromSys(_descargandoDocInfo.IdProyecto);
                        string _connString = _projectBO.GetConnectionStringsObject(_projectInfo).SystemConnectionString;

                        // Switches the global configuration to this entry's project before the
                        // status is read.
                        SetProjectConfig(_descargandoDocInfo.IdProyecto);

                        CLS_SolicitudInfo _solicitudInfo = new CLS_Solicitud_BAL().GetEntityObject(
                            _descargandoDocInfo.NumDocSolicitud,
                            _connString);

                        // Entries in Descargando or Terminada status stay in the download list.
                        // Entries in Descargada status move to the import queue. Any other status,
                        // or a lookup that throws, drops the entry from the list.
                        if (_solicitudInfo.EstatusAuditaNET == CLS_SolicitudInfo.Estatus.Descargando)
                            _descargando.Add(_descargandoDocInfo);
                        else
                            if (_solicitudInfo.EstatusAuditaNET == CLS_SolicitudInfo.Estatus.Terminada)
                            _descargando.Add(_descargandoDocInfo);
                        else
                            if (_solicitudInfo.EstatusAuditaNET == CLS_SolicitudInfo.Estatus.Descargada)
                        {
                            // The import queue can be null in the loaded file, so it is created
                            // before entries are appended.
                            if (Monitor.EnEsperaImportacion == null)
                                Monitor.EnEsperaImportacion = new List<MonitorSATEnEsperaDeImportacion>();
                            // The priority is the count before the add plus one, so with 2 queued
                            // entries the new one gets 3. It is handled in the import loop of this
                            // same pass.
                            Monitor.EnEsperaImportacion.Add(new MonitorSATEnEsperaDeImportacion()
                            {
                                NumDocSolicitud = _solicitudInfo.Id,
                                IdSolicitudSAT = _solicitudInfo.IdSolicitud,
                                IdProyecto = _descargandoDocInfo.IdProyecto,
                                Prioridad = Monitor.EnEsperaImportacion.Count + 1
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        Log(string.Format("[EnvioSolicitudTimerElapsed 1] [IdProyecto: {0} | IdSolicitud: {1} | Error: {2}]", _descargandoDocInfo.IdProyecto, _descargandoDocInfo.IdSolicitudSAT, ex.Message));
                    }
                }

                // Collects only the entries that could not be launched in this pass. Their
                // priorities are renumbered 1, 2, 3 in their sorted order.
                List<MonitorSATEnEsperaDeDescarga> _enEsperaDescarga = new List<MonitorSATEnEsperaDeDescarga>();

                // Ascending priority, so the lowest number is launched first.
                Monitor.EnEsperaDescarga.Sort(delegate (MonitorSATEnEsperaDeDescarga x, MonitorSATEnEsperaDeDescarga y)
                {
                    return x.Prioridad.CompareTo(y.Prioridad);
                });

                foreach (MonitorSATEnEsperaDeDescarga _enEsperaDescargaDoc in Monitor.EnEsperaDescarga)
                {
                    try
                    {
                        // A limit of 0 means no cap: every waiting entry is launched.
                        if (Monitor.Configuracion.DescargasSimultaneas == 0)
                        {
                            LaunchDownload(new CLS_SolicitudInfo() { Id = _enEsperaDescargaDoc.NumDocSolicitud, ProjectId = _enEsperaDescargaDoc.IdProyecto });
                            _descargando.Add(new MonitorSATDescargando()
                            {
                                NumDocSolicitud = _enEsperaDescargaDoc.NumDocSolicitud,
                                IdSolicitudSAT = _enEsperaDescargaDoc.IdSolicitudSAT,
                                IdProyecto = _enEsperaDescargaDoc.IdProyecto
                            });
                        }
                        else
                            if (Monitor.Configuracion.DescargasSimultaneas > _descargando.Count)
                        {
                            // The count includes downloads kept from the first loop plus those
                            // launched earlier in this loop. For example, with a limit of 2, one
                            // running download and waiting entries sorted 1, 2, 4, the first is
                            // launched (count 2) and the other two are requeued with priorities 1
                            // and 2.
                            LaunchDownload(new CLS_SolicitudInfo() { Id = _enEsperaDescargaDoc.NumDocSolicitud, ProjectId = _enEsperaDescargaDoc.IdProyecto });
                            _descargando.Add(new MonitorSATDescargando()
                            {
                                NumDocSolicitud = _enEsperaDescargaDoc.NumDocSolicitud,
                                IdSolicitudSAT = _enEsperaDescargaDoc.IdSolicitudSAT,
                                IdProyecto = _enEsperaDescargaDoc.IdProyecto
                            });
                        }
                        else
                        {
                            // Priority becomes the position in the new queue, so gaps left by
                            // launched entries close up.
                            _enEsperaDescargaDoc.Prioridad = _enEsperaDescarga.Count + 1;
                            _enEsperaDescarga.Add(_enEsperaDescargaDoc);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log(string.Format("[EnvioSolicitudTimerElapsed 2] [IdProyecto: {0} | IdSolicitud: {1} | Error: {2}]", _enEsperaDescargaDoc.IdProyecto, _enEsperaDescargaDoc.IdSolicitudSAT, ex.Message));
                    }
                }

                // Starts with imports still running and gains each launched import. It supplies
                // both the global count and the per-project count in the next loop.
                List<MonitorSATImportando> _importandoBatch = new List<MonitorSATImportando>();

                foreach (MonitorSATImportando _importandoDoc in Monitor.Importando)
                {
                    try
                    {
                        CLS_Project _projectBO = new CLS_Project();
                        CLS_ProjectInfo _projectInfo = GetProjectFromSys(_importandoDoc.IdProyecto);
                        string _connString = _projectBO.GetConnectionStringsObject(_projectInfo).SystemConnectionString;

                        SetProjectConfig(_importandoDoc.IdProyecto);

                        CLS_SolicitudInfo _solicitudInfo = new CLS_Solicitud_BAL().GetEntityObject(
                            _importandoDoc.NumDocSolicitud,
                            _connString);

                        // Only these three statuses keep an entry as an active import. Any other
                        // status, or a lookup that throws, removes it.
                        if (_solicitudInfo.EstatusAuditaNET == CLS_SolicitudInfo.Estatus.Extrayendo ||
                            _solicitudInfo.EstatusAuditaNET == CLS_SolicitudInfo.Estatus.Importando ||
                            _solicitudInfo.EstatusAuditaNET == CLS_SolicitudInfo.Estatus.Descargada)
                        {
                            _importandoBatch.Add(_importandoDoc);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log(string.Format("[EnvioSolicitudTimerElapsed 3] [IdProyecto: {0} | IdSolicitud: {1} | Error: {2}]", _importandoDoc.IdProyecto, _importandoDoc.IdSolicitudSAT, ex.Message));
                    }
                }

                List<MonitorSATEnEsperaDeImportacion> _enEsperaImportacion = new List<MonitorSATEnEsperaDeImportacion>();

                // Includes entries appended by the first loop in this same pass, each placed by
                // its priority.
                Monitor.EnEsperaImportacion.Sort(delegate (MonitorSATEnEsperaDeImportacion x, MonitorSATEnEsperaDeImportacion y)
                {
                    return x.Prioridad.CompareTo(y.Prioridad);
                });

                foreach (MonitorSATEnEsperaDeImportacion _enEsperaImportacionDoc in Monitor.EnEsperaImportacion)
                {
                    try
                    {
                        // ImportacionesSimultaneas caps all imports and ImportacionesPorEmpresa
                        // caps imports of one project, and 0 means no cap for either. For example,
                        // with caps 3 and 1 and one running import of project 7, a queue of
                        // project 7, 9, 9 gives: 7 requeued (1 is not > 1), the first 9 launched
                        // (batch 2), the second 9 requeued (1 is not > 1).
                        if (Monitor.Configuracion.ImportacionesSimultaneas == 0)
                        {
                            // No per-project cap, so the entry is launched without counting its
                            // project.
                            if (Monitor.Configuracion.ImportacionesPorEmpresa == 0)
                            {
                                LaunchImport(new CLS_SolicitudInfo() { Id = _enEsperaImportacionDoc.NumDocSolicitud, ProjectId = _enEsperaImportacionDoc.IdProyecto });
                                _importandoBatch.Add(new MonitorSATImportando()
                                {
                                    NumDocSolicitud = _enEsperaImportacionDoc.NumDocSolicitud,
                                    IdSolicitudSAT = _enEsperaImportacionDoc.IdSolicitudSAT,
                                    IdProyecto = _enEsperaImportacionDoc.IdProyecto
                                });
                            }
                            else
                                if (Monitor.Configuracion.ImportacionesPorEmpresa > _importandoBatch.FindAll(delegate (MonitorSATImportando x) { return x.IdProyecto == _enEsperaImportacionDoc.IdProyecto; }).Count)
                            {
                                LaunchImport(new CLS_SolicitudInfo() { Id = _enEsperaImportacionDoc.NumDocSolicitud, ProjectId = _enEsperaImportacionDoc.IdProyecto });
                                _importandoBatch.Add(new MonitorSATImportando()
                                {
                                    NumDocSolicitud = _enEsperaImportacionDoc.NumDocSolicitud,
                                    IdSolicitudSAT = _enEsperaImportacionDoc.IdSolicitudSAT,
                                    IdProyecto = _enEsperaImportacionDoc.IdProyecto
                                });
                            }
                            else
                            {
                                // The per-project cap is reached, so the entry waits with a
                                // renumbered priority.
                                _enEsperaImportacionDoc.Prioridad = _enEsperaImportacion.Count + 1;
                                _enEsperaImportacion.Add(_enEsperaImportacionDoc);
                            }
                        }
                        else
                            if (Monitor.Configuracion.ImportacionesSimultaneas > _importandoBatch.Count)
                        {
                            // Same per-project check as above, applied only while the global count
                            // is under its cap.
                            if (Monitor.Configuracion.ImportacionesPorEmpresa == 0)
                            {
                                LaunchImport(new CLS_SolicitudInfo() { Id = _enEsperaImportacionDoc.NumDocSolicitud, ProjectId = _enEsperaImportacionDoc.IdProyecto });
                                _importandoBatch.Add(new MonitorSATImportando()
                                {
                                    NumDocSolicitud = _enEsperaImportacionDoc.NumDocSolicitud,
                                    IdSolicitudSAT = _enEsperaImportacionDoc.IdSolicitudSAT,
                                    IdProyecto = _enEsperaImportacionDoc.IdProyecto
                                });
                            }
                            else
                                if (Monitor.Configuracion.ImportacionesPorEmpresa > _importandoBatch.FindAll(delegate (MonitorSATImportando x) { return x.IdProyecto == _enEsperaImportacionDoc.IdProyecto; }).Count)
                            {
                                LaunchImport(new CLS_SolicitudInfo() { Id = _enEsperaImportacionDoc.NumDocSolicitud, ProjectId = _enEsperaImportacionDoc.IdProyecto });
                                _importandoBatch.Add(new MonitorSATImportando()
                                {
                                    NumDocSolicitud = _enEsperaImportacionDoc.NumDocSolicitud,
                                    IdSolicitudSAT = _enEsperaImportacionDoc.IdSolicitudSAT,
                                    IdProyecto = _enEsperaImportacionDoc.IdProyecto
                                });
                            }
                            else
                            {
                                _enEsperaImportacionDoc.Prioridad = _enEsperaImportacion.Count + 1;
                                _enEsperaImportacion.Add(_enEsperaImportacionDoc);
                            }
                        }
                        else
                        {
                            // The global cap is reached, so every remaining entry is requeued,
                            // whatever its project.
                            _enEsperaImportacionDoc.Prioridad = _enEsperaImportacion.Count + 1;
                            _enEsperaImportacion.Add(_enEsperaImportacionDoc);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log(string.Format("[EnvioSolicitudTimerElapsed 3] [IdProyecto: {0} | IdSolicitud: {1} | Error: {2}]", _enEsperaImportacionDoc.IdProyecto, _enEsperaImportacionDoc.IdSolicitudSAT, ex.Message));
                    }
                }

                // All four queues are replaced together and saved in one write. The reload makes
                // Monitor match exactly what was written.
                Monitor.EnEsperaDescarga = _enEsperaDescarga;

                Monitor.Descargando = _descargando;
                Monitor.EnEsperaImportacion = _enEsperaImportacion;
                Monitor.Importando = _importandoBatch;
                Monitor.SaveToFile(MonitorFilePath);

                Monitor = MonitorSAT.LoadFromFile(MonitorFilePath);

                // Not restarted after StopMonitor, even when the stop happened during this pass.
                if (MonitorCorriendo)
                    EnvioSolicitudTimer.Start();
            }
            catch (Exception ex)
            {
                Log(Resources.EnvioSolicitudTimerError + ex.Message);
            }
        }

        #endregion

        #region [Metodos Privados]

        /// <summary>
        /// When the file does not exist, a default monitor is created and saved first, so the load
        /// below always finds a file.
        /// </summary>
        private void ReloadMonitor()
        {
            if (!File.Exists(MonitorFilePath))
            {
                Monitor = new MonitorSAT();
                Monitor.SaveToFile(MonitorFilePath);
            }

            Monitor = MonitorSAT.LoadFromFile(MonitorFilePath);

            // Same formula as the main timer handler: minutes floored at 1, then converted to
            // seconds.
            IntervaloSeg = Math.Max(1, Monitor.Configuracion.Frecuencia) * 60;

            //Limpia los archivos xml temporales.
            DeleteFacturasTempFiles();
        }

        /// <summary>
        /// Configura la conexion global del proyecto indicado y verifica que su base de datos este disponible.
        /// </summary>
        private void SetProjectConfig(int projectId)
        {
            // Zero or negative IDs are rejected before the projects file is read.
            if (projectId <= 0)
                throw new Exception("El Id de proyecto no es valido.");

            CLS_Project _projectBO = new CLS_Project();
            // A null result means the ID is not in the projects file, or the file is missing or
            // empty.
            CLS_ProjectInfo _projectInfo = GetProjectFromSys(Convert.ToInt32(projectId));
            if (_projectInfo == null)
                throw new Exception(string.Format("No se encontro el proyecto {0}.", projectId));

            // These are static settings shared by the whole process. Each call overwrites the
            // values set for the previous project.
            GLOBAL.CONFIG.Current = _projectBO.GetConnectionStringsObject(_projectInfo);
            GLOBAL.CONFIG.CONN_STRING_SIST = GLOBAL.CONFIG.EstuderConnectionString;
            GLOBAL.CONFIG.CONN_STRING_PASS = GLOBAL.CONFIG.PassConnectionString;
            GLOBAL.CONFIG.CONN_STRING_BOOK = GLOBAL.CONFIG.SystemConnectionString;
            GLOBAL.CONFIG.CLAVE_SISTEMA = Resources.ProgramName;

            // Throws when the project's database cannot be reached, so the caller's per-entry
            // catch handles it.
            if (!SqlHelper.VerifyDatabaseConnection(GLOBAL.CONFIG.SystemConnectionString))
                throw new Exception(string.Format("No se pudo conectar a la base de datos del proyecto {0}.", projectId));
        }

        #region [Metodos de Solicitud al Servicio Web SAT]

        /// <summary>
        /// Para cada documento de solicitud en el Monitor, Si está en espera a agregar a la Cola,
        /// lo agrego, y si ya está descargada, con las XMLs declaradas y por descargar, marco
        /// como completa.
        /// </summary>
        private void ActualizarSolicitudes()
        {
            // Cerrar Timers.
            VentanaTimer.Stop();
            // All timers are stopped so that no tick arrives during the round. They are restarted
            // below only if the monitor is still running.
            MainTimer.Stop();
            EnvioSolicitudTimer.Stop();

            // Reloads the request list before verifying it.
            CargarSolicitudes();

            // Realizar el proceso de actualizar todas las Solicitudes.
            VerificarSolicitudes();

            // A stop during the verification leaves the timers stopped.
            if (!MonitorCorriendo)
                return;

            // The queue pass resumes first, so downloads enqueued in this round are picked up
            // within about 5 s.
            EnvioSolicitudTimer.Start();

            //Si la frecuencia es distinto de cero, inicio el timer de espera.
            if (IntervaloSeg > 0)
            {
                MainTimer.Start();
                // For example, a round ending at 10:00:00 with IntervaloSeg 300 sets the next run
                // to 10:05:00.
                UltimaEjecucion = DateTime.Now.AddSeconds(IntervaloSeg);
                VentanaTimer.Start();
            }
            else
                MonitorCorriendo = false;
        }

        /// <summary>
        /// Every outcome for a request, including success, ends as an exception whose message is
        /// stored in that request's status description through UpdateErrorEstatus.
        /// </summary>
        private void VerificarSolicitudes()
        {
            // Works on the field itself, so index i matches the index UpdateErrorEstatus writes
            // to.
            List<CLS_SolicitudInfo> _solicitudInfoXMLList = this.exitEvents;
            Log(string.Format("Total de documentos por verificar: {0}", _solicitudInfoXMLList == null ? 0 : _solicitudInfoXMLList.Count));
            if (_solicitudInfoXMLList == null)
            {
                return;
            }
            for (int i = 0; i < _solicitudInfoXMLList.Count; i++)
            {
                try
                {
                    CLS_SolicitudInfo solicitudInfo = null;
                    // Runs before the project configuration is set. A request the service reports
                    // with zero documents stops here without any save, and its status description
                    // is set to the resource message.
                    if (!ValidarConfiguracionImportacionBatch(_solicitudInfoXMLList[i]))
                    {
                        throw new Exception(Resources.ExceedImportBatchConfig);
                    }

                    solicitudInfo = _solicitudInfoXMLList[i];
                    SetProjectConfig(solicitudInfo.ProjectId);

                    if (solicitudInfo.EstatusAuditaNET == CLS_SolicitudInfo.Estatus.Terminada)
                    {
                        // Si no esta en la cola de descarga, se regresa a Aceptada.
                        MonitorSAT _monitor = MonitorSAT.LoadFromFile(MonitorFilePath);

                        if (_monitor.EnEsperaDescarga == null)
                            _monitor.EnEsperaDescarga = new List<MonitorSATEnEsperaDeDescarga>();

                        // Matches the queue's IdSolicitudSAT against the request's IdSolicitud.
                        // The monitor file is read fresh for each finished request.
                        if (!_monitor.EnEsperaDescarga.Exists(delegate (MonitorSATEnEsperaDeDescarga x) { return x.IdSolicitudSAT == solicitudInfo.IdSolicitud; }))
                        {
                            // Resetting to Aceptada means the request is verified again in a later
                            // round.
                            solicitudInfo.EstatusAuditaNET = CLS_SolicitudInfo.Estatus.Aceptada;
                            solicitudInfo.DescEstatusAuditaNET = Enum.GetName(typeof(CLS_SolicitudInfo.Estatus), solicitudInfo.EstatusAuditaNET);
                            new CLS_Solicitud_BAL().Save(solicitudInfo);
                        }
                    }
                    else
                    {
                        // Shown in the status description while the service call runs. The final
                        // message replaces it.
                        UpdateErrorEstatus(i, "Verificando...");

                        //Realizamos verificación sobre servicio SAT
                        CLS_VerificacionInfo verificacionInfo = CLS_SATWSProcess.VerifyRequestWSSAT(ref solicitudInfo);
                        // Si se pudo verificar sin picos
                        if (verificacionInfo == null)
                            throw new Exception(Resources.NullVerification);

                        //Si verificó que esta terminada, realizamos la descarga.
                        if (solicitudInfo.EstatusAuditaNET == CLS_SolicitudInfo.Estatus.Terminada)
                        {
                            // Guardar Historial de Verificaciones
                            new CLS_Verificacion_BAL().Save(verificacionInfo);

                            //Actualizamos el estatus en el Servicio.
                            new CLS_RequestService().UpdateStatusRequestOnServer(solicitudInfo, Resources.AuditaNET_Core);

                            // Looks up the requests that are accepted or still in progress.
                            int[] _estatus = new int[] { (int) CLS_SolicitudInfo.Estatus.Aceptada, (int) CLS_SolicitudInfo.Estatus.Descargando,
                                                        (int) CLS_SolicitudInfo.Estatus.Extrayendo, (int) CLS_SolicitudInfo.Estatus.Importando};

                            List<CLS_SolicitudInfo> _solicitudInfoList = new CLS_Solicitud_BAL().GetEntityObjectByEstatus(_estatus);

                            //Realizamos el envio a la cola de descarga dependiendo de la configuración.
                            CLS_GeneralConfig_BAL _generalConfigBAL = new CLS_GeneralConfig_BAL();
                            CLS_GeneralConfig_Info _generalConfigInfo = _generalConfigBAL.GetGeneralConfigInfo();

                            if (_solicitudInfoList != null && _solicitudInfoList.Count > 0)
                            {

                                // Whatever the query above returns, the request is enqueued when
                                // the download mode is Preguntar or Automatica. Any other mode
                                // leaves it out of the queue.
                                switch (_generalConfigInfo.descargaAutomatica)
                                {
                                    case CLS_GeneralConfig_Info.TipoDescarga.Preguntar:
                                        EnviarDescargaService(solicitudInfo);
                                        break;
                                    case CLS_GeneralConfig_Info.TipoDescarga.Automatica:
                                        EnviarDescargaService(solicitudInfo);
                                        break;
                                }
                            }
                            else
                            {
                                switch (_generalConfigInfo.descargaAutomatica)
                                {
                                    case CLS_GeneralConfig_Info.TipoDescarga.Preguntar:
                                        EnviarDescargaService(solicitudInfo);
                                        break;
                                    case CLS_GeneralConfig_Info.TipoDescarga.Automatica:
                                        EnviarDescargaService(solicitudInfo);
                                        break;
                                }
                            }
                        }

                        // Expiry is checked only on requests still in Aceptada status after
                        // verification, and a lifetime of 0 or less disables it. For example, with
                        // HorasDeVida 72 and a request made 80 hours ago, 80 > 72 marks it
                        // NoRespondida.
                        if (solicitudInfo.EstatusAuditaNET == CLS_SolicitudInfo.Estatus.Aceptada)
                        {
                            int horasDeVida = Monitor.Configuracion.HorasDeVida;
                            if (horasDeVida > 0)
                            {
                                double availableHorasVida = (DateTime.Now - solicitudInfo.FechaSolicitud).TotalHours;
                                if (availableHorasVida > horasDeVida)
                                {
                                    solicitudInfo.EstatusAuditaNET = CLS_SolicitudInfo.Estatus.NoRespondida;
                                }
                            }
                        }

                        // The description is refreshed from the final status, the verification
                        // counter is incremented and the request is saved once. The throw below
                        // then copies the status name into the list entry.
                        solicitudInfo.DescEstatusAuditaNET = Enum.GetName(typeof(CLS_SolicitudInfo.Estatus), solicitudInfo.EstatusAuditaNET);
                        solicitudInfo.NumVerificaciones++;
                        new CLS_Solicitud_BAL().Save(solicitudInfo);

                        // Volver a Lanzar Excepcion para que se ponga en la parte inferior del catch.
                        throw new Exception(solicitudInfo.DescEstatusAuditaNET);
                    }
                }
                catch (Exception ex)
                {
                    // The index is used rather than the request, so the message lands on the same
                    // list entry even if the verification call replaced solicitudInfo.
                    UpdateErrorEstatus(i, ex.Message);
                }
            }
        }

        /// <summary>
        /// Agrega la solicitud a la cola de espera de descarga del Monitor.
        /// </summary>
        private void EnviarDescargaService(CLS_SolicitudInfo solicitudInfo)
        {
            try
            {
                // The queue is read from disk, appended and written back, so entries added by
                // earlier calls or by the queue pass are kept. Any exception is swallowed, and the
                // request is then not queued.
                Monitor = MonitorSAT.LoadFromFile(MonitorFilePath);

                if (Monitor.EnEsperaDescarga == null)
                    Monitor.EnEsperaDescarga = new List<MonitorSATEnEsperaDeDescarga>();

                // The priority is the count before the add plus one, which places the new entry
                // last.
                Monitor.EnEsperaDescarga.Add(new MonitorSATEnEsperaDeDescarga()
                {
                    NumDocSolicitud = solicitudInfo.Id,
                    IdSolicitudSAT = solicitudInfo.IdSolicitud,
                    IdProyecto = solicitudInfo.ProjectId,
                    Prioridad = Monitor.EnEsperaDescarga.Count + 1
                });
                Monitor.SaveToFile(MonitorFilePath);
            }
            catch { }
        }

        /// <summary>
        /// The first parameter is a position in exitEvents, not a request ID.
        /// </summary>
        private void UpdateErrorEstatus(int _solicitudId, String _message)
        {
            exitEvents[_solicitudId].DescEstatusAuditaNET = _message;
        }

        /// <summary>
        /// Starts a hidden launcher process and returns without waiting. Progress is followed
        /// afterwards only through the request's database status in the queue pass.
        /// </summary>
        private void LaunchDownload(CLS_SolicitudInfo _solicitudInfo)
        {
            Log(String.Format("[Launch Download] [ProyectoId: {0} | Solicitud: {1}]", _solicitudInfo.ProjectId, _solicitudInfo.Id));

            Process _process = new Process();
            _process.StartInfo.FileName = Resources.AudutaNetRunWaitLauncher;

            // Uses the same argument format and values as LaunchImport except the fifth argument.
            string arguments = string.Format(Resources.DescargaHistorica,
                                    AppDomain.CurrentDomain.BaseDirectory,
                                    Resources.GuardataCore,
                                    GLOBAL.gUsuario.Login,
                                    GLOBAL.gUsuario.Password,
                                    Resources.AnyClave,
                                    _solicitudInfo.Id,
                                    _solicitudInfo.ProjectId
                                );

            _process.StartInfo.Arguments = arguments;
            _process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            _process.Start();
        }

        /// <summary>
        /// Public, unlike LaunchDownload. It has the same process setup and differs only in the log
        /// message and the fifth format argument.
        /// </summary>
        public void LaunchImport(CLS_SolicitudInfo _solicitudInfo)
        {
            Log(String.Format(Resources.LaunchImportProyectoSolicitud, _solicitudInfo.ProjectId, _solicitudInfo.Id));

            Process _process = new Process();
            _process.StartInfo.FileName = Resources.AudutaNetRunWaitLauncher;

            string arguments = string.Format(Resources.DescargaHistorica,
                                    AppDomain.CurrentDomain.BaseDirectory,
                                    Resources.GuardataCore,
                                    GLOBAL.gUsuario.Login,
                                    GLOBAL.gUsuario.Password,
                                    Resources.AcceptKeyCG,
                                    _solicitudInfo.Id,
                                    _solicitudInfo.ProjectId
                                );

            _process.StartInfo.Arguments = arguments;
            _process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            _process.Start();
        }

        /// <summary>
        /// Every failure, whether for the folder or for a single file, is ignored, so the cleanup
        /// never stops ReloadMonitor.
        /// </summary>
        private void DeleteFacturasTempFiles()
        {
            try
            {
                DirectoryInfo _di = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Resources.LogFolder));

                if (_di.Exists)
                {
                    // The cutoff is midnight seven days before today. For example, at 15:00 on day
                    // D, a file created on D-8 is deleted, while one created at 09:00 on D-7 is
                    // kept.
                    FileInfo[] _xmlFiles = _di.GetFiles(Resources.XMLAlLFilesFilter, SearchOption.TopDirectoryOnly).Where(p => p.CreationTime <= (DateTime.Now.Date).AddDays(-7)).ToArray();
                    for (int i = 0; i < _xmlFiles.Length; i++)
                    {
                        FileInfo _fileInfo = _xmlFiles[i];
                        try
                        {
                            // Only files whose names start with the ThreadWorker resource are
                            // deleted. Other matching files stay.
                            if (_fileInfo.Exists && _fileInfo.Name.StartsWith(Resources.ThreadWorker))
                            {
                                _fileInfo.Delete();
                            }
                        }
                        catch { }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Guarda una entrada en el Log.
        /// </summary>
        private void Log(string texto)
        {
            try
            {
                DateTime now = DateTime.Now;
                string _logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Resources.LogFolder);
                if (!Directory.Exists(_logPath))
                    Directory.CreateDirectory(_logPath);

                //# Escribo al archivo General de log.
                string logFile = Path.Combine(_logPath, string.Format(Resources.GeneralLogTxtFileName, now.ToString(Resources.YMD)));
                // Entries are appended to a file named for the current day, so a new file starts
                // each day.
                string message = string.Format(Resources.LogFileMessageFormat, now.ToString(Resources.YMDHMSmm), texto, System.Environment.NewLine);
                File.AppendAllText(logFile, message);
            }
            catch (Exception ex)
            {
                Console.WriteLine(Resources.Error + ex.Message);
            }
        }

        /// <summary>
        /// Guarda una entrada en el Log de errores.
        /// </summary>
        private void LogError(string texto)
        {
            // Unlike Log, this method creates neither the folder nor the file. It appends only
            // when that day's error file already exists.
            try
            {
                string _logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Resources.LogFolder);
                DateTime now = DateTime.Now;

                string _logFilePath = Path.Combine(_logPath, string.Format(Resources.LogErrorFileName, now.ToString(Resources.YMD)));
                string message = string.Format(Resources.LogFileMessageFormat, now.ToString(Resources.YMDHMSmm), texto, System.Environment.NewLine);
                if (File.Exists(_logFilePath))
                    File.AppendAllText(_logFilePath, message);
            }
            catch (Exception ex)
            {
                Console.WriteLine(Resources.Error + ex.Message);
            }
        }

        /// <summary>
        /// Transforma el Path recibido en uno completo.
        /// </summary>
        private string GetFullPath(string path)
        {
            // A path with any root is returned unchanged, for example "C:\x\m.xml". A relative
            // name such as "m.xml" is placed under the application base directory.
            if (!string.IsNullOrWhiteSpace(Path.GetPathRoot(path)))
                return path;

            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
        }

        private void SetupLogin()
        {
            // Uses the service's stored credentials. The third entry is a fixed literal.
            string[] args = new[] { CLS_Service_BAL.UserLogin, CLS_Service_BAL.UserPassword, "ProccessId" };
            CLS_Execute _logic = new CLS_Execute();
            string newLogin = _logic.Login(args, AppDomain.CurrentDomain.BaseDirectory);
            // An empty result means success. Any other text is treated as the error message.
            if (!string.IsNullOrWhiteSpace(newLogin))
                throw new Exception("Login error: " + newLogin);
        }

        public CLS_ProjectInfo GetProjectFromSys(int ProjectId)
        {
            // Re-reads and decrypts the whole projects file on every call, and returns the first
            // project whose Id matches, or null.
            var result = DeserializeProjects()?.FindAll(o => o.Id == ProjectId);
            if (result != null && result.Count > 0)
                return result.First();
            else
                return null;
        }

        /// <summary>
        /// Regresa una lista de todas las empresas del archivo de configuración.
        /// </summary>
        public List<CLS_ProjectInfo> DeserializeProjects()
        {
            List<CLS_ProjectInfo> _projects;
            CLS_ProjectInfo _projectInfo;

            string _projectPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Resources.ProjectsFile);

            // Returns null when the file is missing, has no tables, or has no rows in its first
            // table.
            if (File.Exists(_projectPath))
            {
                try
                {
                    using (DataSet _dataSet = new DataSet(Resources.ProjectsAll))
                    {
                        _dataSet.ReadXml(_projectPath);
                        // Only the first table is read, and each row becomes one project.
                        if (_dataSet != null && _dataSet.Tables.Count > 0 && _dataSet.Tables[0].Rows.Count > 0)
                        {
                            _projects = new List<CLS_ProjectInfo>();

                            foreach (DataRow row in _dataSet.Tables[0].Rows)
                            {
                                _projectInfo = new CLS_ProjectInfo();

                                // The Id is stored encrypted and parsed as an integer after
                                // decryption. A null cell leaves the default Id.
                                if (row[Resources.Id] != DBNull.Value)
                                    _projectInfo.Id = Convert.ToInt32(CLS_Encryption.Decrypt(row[Resources.Id].ToString()));

                                // Each value is trimmed before decryption. Every column named here
                                // must exist in the table, or the indexer throws and the catch
                                // below rethrows.
                                _projectInfo.ProjectKey = CLS_Encryption.Decrypt(row[Resources.ProjectKey].ToString().Trim());
                                _projectInfo.ConfigurationName = CLS_Encryption.Decrypt(row[Resources.ConfigurationName].ToString().Trim());
                                _projectInfo.EbookDatabase = CLS_Encryption.Decrypt(row[Resources.EbookDatabase].ToString().Trim());
                                _projectInfo.EbookPassword = CLS_Encryption.Decrypt(row[Resources.EbookPassword].ToString().Trim());
                                _projectInfo.EbookServer = CLS_Encryption.Decrypt(row[Resources.EbookServer].ToString().Trim());
                                _projectInfo.EbookUser = CLS_Encryption.Decrypt(row[Resources.EbookUser].ToString().Trim());
                                _projectInfo.EstuderDatabase = CLS_Encryption.Decrypt(row[Resources.EstuderDatabase].ToString().Trim());
                                _projectInfo.EstuderPassword = CLS_Encryption.Decrypt(row[Resources.EstuderPassword].ToString().Trim());
                                _projectInfo.EstuderServer = CLS_Encryption.Decrypt(row[Resources.EstuderServer].ToString().Trim());
                                _projectInfo.EstuderUser = CLS_Encryption.Decrypt(row[Resources.EstuderUser].ToString().Trim());
                                _projectInfo.PasswordDatabase = CLS_Encryption.Decrypt(row[Resources.PasswordDatabase].ToString().Trim());
                                _projectInfo.PasswordPassword = CLS_Encryption.Decrypt(row[Resources.PasswordPassword].ToString().Trim());
                                _projectInfo.PasswordServer = CLS_Encryption.Decrypt(row[Resources.PasswordServer].ToString().Trim());
                                _projectInfo.PasswordUser = CLS_Encryption.Decrypt(row[Resources.PasswordUser].ToString().Trim());
                                _projectInfo.LicenseObjectId = CLS_Encryption.Decrypt(row[Resources.LicenseObjectId].ToString().Trim());
                                _projectInfo.LicenseSerial = CLS_Encryption.Decrypt(row[Resources.LicenseSerial].ToString().Trim());

                                _projects.Add(_projectInfo);
                            }

                            return _projects;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only the original message is carried into the new exception.
                    string ErrorMessage = string.Format(Resources.CLS_ProjectInfo_DeserializeProjectsError, ex.Message);
                    Console.WriteLine(ErrorMessage);
                    throw new Exception(ErrorMessage);
                }
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Consulta la solicitud en el servicio y regresa si contiene documentos.
        /// </summary>
        private bool ValidarConfiguracionImportacionBatch(CLS_SolicitudInfo _solicitudInfoXML)
        {
            // Queries the service for this request's ID through a "ConsultarSolicitud" call.
            Dictionary<string, string> _parametros = new Dictionary<string, string>();
            _parametros.Add("IdSolicitud", _solicitudInfoXML.IdSolicitud);

            CLS_RequestService _requestService = new CLS_RequestService();
            XDocument _xmlCall = _requestService.CreateXML_Call("ConsultarSolicitud", _parametros);
            XDocument _xmlResponse = _requestService.GetRequestSAT(_xmlCall);

            // Both values come from the Envelope/Body/Respuesta element of the response.
            string _numeroDocumentos = _requestService.GetValueAttrib(_xmlResponse, new string[] { "Envelope", "Body", "Respuesta", "NumeroDocumentos" });
            string _error = _requestService.GetValueAttrib(_xmlResponse, new string[] { "Envelope", "Body", "Respuesta", "Error" });

            // A non-empty error from the service is thrown, so VerificarSolicitudes stores that
            // text as the status description.
            if (!string.IsNullOrEmpty(_error))
                throw new Exception(_error);

            // Only a positive document count passes. A null value converts to 0 and returns false,
            // and non-numeric text throws.
            return Convert.ToInt32(_numeroDocumentos) > 0;
        }

        #endregion
    }
}
