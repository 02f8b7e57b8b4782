/*
 * Downloads the SAT web-service packages of one stored request (solicitud) into a configured
 * folder and keeps the request's saved status in step with the outcome. The public StartProcess
 * checks the id, the company RFC and the download path, loads the request and builds a one-entry
 * step list. It then hands off to the private StartProcess, which runs StartDescargaPaquetes and
 * records the final status through StatusAfter. Each package is fetched, saved as a download
 * record and reported to a remote service by RequestDownloadSAT. Progress is kept in lstPasos
 * through SetStep, and each stage appends to a per-request daily log file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.IO.Compression;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.DefaultBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using Ionic.Zip;
using LORVAVEX.PROCNASA.GLOBAL;
using LORVAVEX.MINETRA.CFDI.Library;
using LORVAVEX.PROCNASA.UTIL;
using LORVAVEX.PROCNASA.ENCRIPT;
using SpreadsheetGear;
using System.ServiceModel;
using ConfigurationWCF = LORVAVEX.PROCNASA.GLOBAL.CONFIG;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using System.Net.NetworkInformation;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service
{
    public class CLS_DescargaCFDI_BAL
    {
        #region Atributtes

        /// <summary>
        /// Id of the request being processed; set first in the public StartProcess so that Log can
        /// put it in the log file name and InitObjects can reload the request.
        /// </summary>
        private int solicitudId;
        /// <summary>
        /// Defaults to the application's base folder; it is the root for the Logs folder and for a
        /// relative download path.
        /// </summary>
        private string executionPath = AppDomain.CurrentDomain.BaseDirectory;

        #endregion

        #region Attributes 

        private CLS_Solicitud_BAL solicitudBAL = new CLS_Solicitud_BAL();
        private CLS_GeneralConfig_Info generalConfigInfo;
        private CLS_GeneralConfig_BAL generalConfigBAL = new CLS_GeneralConfig_BAL();

        private CLS_CompaniaInfo companiaInfo;
        private bool active;
        private bool paused;
        /// <summary>
        /// Current copy of the request, reloaded from the store by InitObjects after every status
        /// save.
        /// </summary>
        private CLS_SolicitudInfo solicitudInfo;
        /// <summary>
        /// Progress entries rebuilt by CreateSteps; SetStep indexes into this list, so CreateSteps
        /// must run before any SetStep call.
        /// </summary>
        private List<StepProcess> lstPasos;
        public enum Step
        {
            Descargando = 1
        }
        #endregion

        #region Constructor
        public CLS_DescargaCFDI_BAL() { }
        #endregion

        #region Properties
        /// <summary>
        /// Set this before calling StartProcess, because Log and ValidaRuta read it during the run.
        /// </summary>
        public string ExecutionPath
        {
            get { return executionPath; }
            set { executionPath = value; }
        }

        private string logIdentifier;

        public string LogIdentifier
        {
            get { return logIdentifier; }
            set { logIdentifier = value; }
        }
        #endregion

        /// <summary>
        /// Order matters: the id is stored before the first Log call so the log file carries it,
        /// and both configuration checks run before InitObjects loads the request. A failure here
        /// is logged and rethrown, but errors raised during the download itself are handled inside
        /// the private StartProcess and do not reach the caller.
        /// </summary>
        public void StartProcess(int SolicitudId)
        {
            try
            {
                this.solicitudId = SolicitudId;

                Log("Se realiza el StartProcess");
                if (solicitudId <= 0)
                {
                    throw new Exception("El identificador " + solicitudId.ToString() + " no es valido");
                }

                Log("Se realiza solicitud CompaniaBAL");
                CLS_CompaniaBAL companiaBAL = new CLS_CompaniaBAL();
                companiaInfo = companiaBAL.GetCompaniaInfo();
                if (companiaInfo == null)
                {
                    throw new Exception("No se encontro la empresa default del audita.net, revise la configuración y verifique");
                }

                if (string.IsNullOrEmpty(companiaInfo.Rfc))
                {
                    throw new Exception("No se encontro el rfc de la empresa del audita.net, actualice en la ventana de: Datos de la Empresa/Comercial/RFC");
                }

                Log("Se realiza solicitud GetGeneralConfigInfo");
                generalConfigInfo = generalConfigBAL.GetGeneralConfigInfo();

                Log("Se realiza solicitud CLS_GrupoBAL");
                
                if (string.IsNullOrEmpty(generalConfigInfo.DownloadZipPath))
                {
                    throw new Exception("No se ha configurado la ruta de descargar de SWSAT");
                }
                // A relative configured path is anchored to ExecutionPath here, so later
                // Path.Combine calls build absolute folders.
                generalConfigInfo.DownloadZipPath = ValidaRuta(generalConfigInfo.DownloadZipPath);
                Log("Ok DownloadZipPath");

                InitObjects();
                CreateSteps();
                StartProcess();

                Log("Termina StartProcess");


            }
            catch (Exception error)
            {
                Log("Error: " + error.Message);
                throw error;
            }
            finally
            {
                Log("Fin");
            }
        }

        #region StartDescarga
        /// <summary>
        /// Metodo encargado de ejecutar el proceso completo.
        /// </summary>
        private void StartProcess()
        {
            active = true;

            // InitObjects returns no usable request when the id matches nothing in the store; the
            // run stops here before any status is touched.
            if (solicitudInfo == null || solicitudInfo.Id <= 0)
            {
                throw new Exception("No existe ningun objeto que se debe de procesar el estatus SWSAT");
            }
            // This local is passed by ref, so status changes made inside StartDescargaPaquetes are
            // visible to the catch block below and decide which failure status it records.
            CLS_SolicitudInfo solicitud = solicitudInfo;

            try
            {
                Log("Inicia proceso de SWSAT");
                CreateSteps();
                StartDescargaPaquetes(ref solicitud);

                CLS_SolicitudInfo.Estatus estatus;
                // paused is reset to false at the start of StartDescargaPaquetes, so
                // EsperaDescarga is recorded only if something sets it to true during the
                // download.
                if (paused)
                {
                    estatus = CLS_SolicitudInfo.Estatus.EsperaDescarga;
                }
                else
                {
                    estatus = CLS_SolicitudInfo.Estatus.Descargada;
                }
                StatusAfter(ref solicitud, estatus);
                InitObjects();
                active = false;
            }
            catch (Exception error)
            {
                Log("Error: " + error.Message);
                // Maps the in-progress status saved before the error to its failed counterpart.
                // StartDescargaPaquetes saves Descargando before fetching, so an error in the
                // package loop becomes DescargaFallida. Any status not listed is left unchanged.
                switch (solicitud.EstatusAuditaNET)
                {
                    case CLS_SolicitudInfo.Estatus.Descargando:
                        solicitud.EstatusAuditaNET = CLS_SolicitudInfo.Estatus.DescargaFallida;
                        SetStep(0, 0, "Error", error.Message);
                        break;
                    case CLS_SolicitudInfo.Estatus.Extrayendo:
                        solicitud.EstatusAuditaNET = CLS_SolicitudInfo.Estatus.ExtraccionFallida;
                        break;
                    case CLS_SolicitudInfo.Estatus.Importando:
                        solicitud.EstatusAuditaNET = CLS_SolicitudInfo.Estatus.ImportacionFallida;
                        break;
                    case CLS_SolicitudInfo.Estatus.Recuperando:
                        solicitud.EstatusAuditaNET = CLS_SolicitudInfo.Estatus.RecuperacionFallida;
                        break;
                }
                if (solicitud.EstatusAuditaNET == CLS_SolicitudInfo.Estatus.DescargaFallida)
                {
                    // The external check may change the status; only Vencida is kept, and any
                    // other result is put back to DescargaFallida.
                    CLS_SATWSProcess.VerifyRequestWSSAT(ref solicitud);
                    if (solicitud.EstatusAuditaNET != CLS_SolicitudInfo.Estatus.Vencida)
                    {
                        solicitud.EstatusAuditaNET = CLS_SolicitudInfo.Estatus.DescargaFallida;
                    }
                    // When no package was found and the request is still inside its window, it
                    // goes back to Aceptada instead of staying failed.
                    if (error.Message.Contains("No se encontro ningun paquete"))
                    {
                        CLS_BookDataset solicitudDataset = new CLS_BookDataset("", string.Format("{0}={1}", "tblSWSAT_Solicitudes_Id", solicitud.IdSolicitud));
                        if (solicitudDataset != null && solicitudDataset.HeaderTable != null && solicitudDataset.HeaderTable.Rows.Count > 0)
                        {
                            DateTime date = Convert.ToDateTime(solicitudDataset.HeaderTable.Rows[0]["RegistryDate"]);
                            // 259200 seconds is 72 hours. For example, a request registered at
                            // 09:15 may return to Aceptada until 09:15 three days later.
                            DateTime deadline = date.AddSeconds(259200);
                            date = DateTime.Now;
                            int year = date.Year;
                            date = DateTime.Now;
                            int month = date.Month;
                            date = DateTime.Now;
                            int day = date.Day;
                            date = DateTime.Now;
                            int hour = date.Hour;
                            date = DateTime.Now;
                            int minute = date.Minute;
                            date = DateTime.Now;
                            // The current time is rebuilt from its parts, which drops
                            // milliseconds, so the deadline is compared to the whole second.
                            if (deadline >= new DateTime(year, month, day, hour, minute, date.Second))
                            {
                                solicitud.EstatusAuditaNET = CLS_SolicitudInfo.Estatus.Aceptada;
                            }
                        }
                    }
                }
                // Unlike the public method, this catch does not rethrow; the failure is kept only
                // as the saved status and the log line.
                StatusAfter(ref solicitud, solicitud.EstatusAuditaNET);
                active = false;
            }
        }

        #region Methods for Download Packages

        /// <summary>
        /// Metodo encargado de instanciar los objetos principales para el proceso.
        /// </summary>
        private void InitObjects()
        {
            // A zero or negative id leaves solicitudInfo as it was, so the private StartProcess
            // uses whatever was loaded before.
            if (solicitudId > 0)
            {
                solicitudInfo = solicitudBAL.GetEntityObject(solicitudId, ConfigurationWCF.CONN_STRING_BOOK);
            }
        }

        /// <summary>
        /// Metodo que se utiliza para crear la lista de procesos que se realizaran al descargar un paquete.
        /// </summary>
        private void CreateSteps()
        {
            // Only the Descargando step exists, at index 0, which is why every SetStep call in
            // this file passes step 0.
            List<StepProcess> list = new List<StepProcess>();
            list.Add(new StepProcess
            {
                Paso = 1,
                Descripcion = Step.Descargando,
                Progreso = 0,
                Estatus = "Nuevo",
                Mensaje = string.Empty
            });
            lstPasos = list;
        }
        #endregion

        #region This Cont Methods Derive To DownloadPackage
        /// <summary>
        /// Metodo que se encarga de hacer la llamada por paquetes por consulta del SAT.
        /// </summary>
        /// <param name="pSolicitud"></param>
        private List<string> StartDescargaPaquetes(ref CLS_SolicitudInfo pSolicitud)
        {
            // Clears any pause from an earlier run, because the caller reads this flag after the
            // download to pick EsperaDescarga or Descargada.
            paused = false;
            List<string> lstRutas = new List<string>();
            string errorDownload = string.Empty;
            
            string folderDescarga = generalConfigInfo.DownloadZipPath;
            // The request's own subfolder is created up front. Its path is reported as the final
            // step message, while the package download call is given the parent folder.
            string downloadPath = Path.Combine(folderDescarga, pSolicitud.IdSolicitud);
            if (!Directory.Exists(downloadPath))
            {
                Directory.CreateDirectory(downloadPath);
            }

            int step = 0;
            // The check returns false when the request is in ExtraccionFallida, ImportacionFallida
            // or RecuperacionFallida; then nothing is downloaded, an empty list is returned, and
            // the caller saves Descargada.
            if (ValidaCambioEstatusAnterior(pSolicitud.EstatusAuditaNET, CLS_SolicitudInfo.Estatus.Descargando))
            {


                SetStep(step, 0, "Iniciando", "Descargando");

                // Saving Descargando before any fetch lets the caller's catch block turn a later
                // error into DescargaFallida.
                StatusAfter(ref pSolicitud, CLS_SolicitudInfo.Estatus.Descargando);

                List<CLS_DescargaInfo> lstDescarga = new List<CLS_DescargaInfo>();

                CLS_Verificacion_BAL cls_Verificacion_BAL = new CLS_Verificacion_BAL();
                CLS_VerificacionInfo cls_Verificacion_Info = cls_Verificacion_BAL.GetEntityObjectByFilter(string.Format("{0}={1}", "tblSWSAT_Solicitudes_Id", pSolicitud.IdSolicitud));
                if (cls_Verificacion_Info == null)
                {
                    throw new Exception("No se podran localizar los paquetes a descargar");
                }
                if (cls_Verificacion_Info.Paquetes == null)
                {
                    throw new Exception("No se podran localizar los paquetes a descargar");
                }
                if (cls_Verificacion_Info.Paquetes.Count == 0)
                {
                    throw new Exception("No se podran localizar los paquetes a descargar");
                }

                CLS_Descarga_BAL download_BAL = new CLS_Descarga_BAL();
                int x = 0;
                foreach (CLS_PaqueteInfo item in cls_Verificacion_Info.Paquetes)
                {
                    // The error text comes back through the ref argument instead of an exception;
                    // a non-empty value stops the loop on the first failed package.
                    CLS_DescargaInfo descargaInfo = CLS_SATWSProcess.DownloadFromSWSATOneByOne(ref pSolicitud, folderDescarga, ref errorDownload, item);
                    if (!string.IsNullOrEmpty(errorDownload))
                    {
                        throw new Exception(errorDownload);
                    }
                    lstDescarga.Add(descargaInfo);
                    Log("Agrega RutaZip: " + descargaInfo.RutaZip);
                    lstRutas.Add(descargaInfo.RutaZip);
                    // The download record is saved before the remote notice, so it is kept even if
                    // RequestDownloadSAT fails.
                    download_BAL.Save(descargaInfo);

                    // The returned value is ignored and this call catches its own errors, so a
                    // failed notice does not stop later packages.
                    RequestDownloadSAT(descargaInfo, pSolicitud);

                    x++;
                    // Integer percentage of packages done: with 3 packages the progress goes 33,
                    // 66, 100.
                    SetStep(step, x * 100 / cls_Verificacion_Info.Paquetes.Count, "Iniciando", "Descargando");
                }
                SetStep(step, 100, "Completado", downloadPath);
            }
            // The caller does not use this list; the zip paths are also kept in the saved download
            // records.
            return lstRutas;

        }

        /// <summary>
        /// Metodo para identificar que pasos debe de realizar la aplicación al descargar los paquetes.
        /// </summary>
        /// <param name="pEstatusAnterior"></param>
        /// <param name="pEstatusActual"></param>
        /// <returns></returns>
        private bool ValidaCambioEstatusAnterior(CLS_SolicitudInfo.Estatus pEstatusAnterior, CLS_SolicitudInfo.Estatus pEstatusActual)
        {
            // Only the four failed statuses restrict the move, each allowing just a retry of its
            // own stage; every other previous status, including those in the explicit recovery
            // cases, allows any new status.
            switch (pEstatusAnterior)
            {
                case CLS_SolicitudInfo.Estatus.DescargaFallida:
                    return pEstatusActual == CLS_SolicitudInfo.Estatus.Descargando;
                case CLS_SolicitudInfo.Estatus.ExtraccionFallida:
                    return pEstatusActual == CLS_SolicitudInfo.Estatus.Extrayendo;
                case CLS_SolicitudInfo.Estatus.ImportacionFallida:
                    return pEstatusActual == CLS_SolicitudInfo.Estatus.Importando;
                case CLS_SolicitudInfo.Estatus.RecuperacionFallida:
                    return pEstatusActual == CLS_SolicitudInfo.Estatus.Recuperando;
                case CLS_SolicitudInfo.Estatus.Recuperacion:
                case CLS_SolicitudInfo.Estatus.Recuperando:
                case CLS_SolicitudInfo.Estatus.EsperaRecuperacion:
                    return true;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Metodo utilizado para cambiar el estatus de la solicitud porque se puede enganchar en esperas de la integracion.
        /// </summary>
        /// <param name="solicitud"></param>
        /// <param name="estatus"></param>
        private void StatusAfter(ref CLS_SolicitudInfo solicitud, CLS_SolicitudInfo.Estatus estatus)
        {
            // Read before the status is overwritten, because only a request leaving a waiting
            // status (EsperaDescarga or EsperaRecuperacion) has its priority removed after the
            // save.
            bool removePriority = solicitud.EstatusAuditaNET == CLS_SolicitudInfo.Estatus.EsperaDescarga || solicitud.EstatusAuditaNET == CLS_SolicitudInfo.Estatus.EsperaRecuperacion;
            solicitud.EstatusAuditaNET = estatus;
            solicitudBAL.Save(solicitud);
            if (removePriority)
            {
                solicitudBAL.RemovePriority(solicitud.Id);
            }
            // Refreshes the solicitudInfo field from the store; the caller's ref object keeps the
            // values it was given.
            InitObjects();
        }

        #endregion

        #endregion

        #region General Methods
        #region Log Methods

        /// <summary>
        /// Metodo utilizado para registrar los mensajes por separado.
        /// </summary>
        private void SetStep(int pStep, int pProgress, string pStatus, string pMessage)
        {
            try
            {
                // Negative progress or a null status or message leaves that field as it is, so
                // callers can update one field alone.
                if (pProgress >= 0)
                {
                    lstPasos[pStep].Progreso = pProgress;
                }
                if (pStatus != null)
                {
                    lstPasos[pStep].Estatus = pStatus;
                }
                if (pMessage != null)
                {
                    lstPasos[pStep].Mensaje = pMessage;
                }
            }
            catch (Exception ss)
            {
                // An index outside lstPasos, or a list not yet built, is written to the console
                // instead of being thrown, so progress tracking cannot stop a download.
                Console.WriteLine("Error " + ss.Message);
            }
        }

        /// <summary>
        /// Metodo utilizad para registrar un mensaje especifico.
        /// </summary>
        /// <param name="Mensaje"></param>
        private void Log(string Mensaje)
        {
            try
            {
                string PathLog = Path.Combine(ExecutionPath, @"Logs");

                if (!Directory.Exists(PathLog))
                {
                    Directory.CreateDirectory(PathLog);
                }

                string FilePath;
                // Without LogIdentifier the file is named like
                // ProcesoDescarga_SolicitudId_42_Fecha_yyyy-MM-dd.txt; with identifier A it
                // becomes ProcesoDescarga_SolicitudId_A_42_Fecha_yyyy-MM-dd.txt, giving one file
                // per request per day.
                if (string.IsNullOrWhiteSpace(LogIdentifier))
                {
                    FilePath = Path.Combine(PathLog, string.Format(@"ProcesoDescarga_SolicitudId_{0}_Fecha_{1}.txt", solicitudId, DateTime.Now.ToString("yyyy-MM-dd")));
                }
                else
                {
                    FilePath = Path.Combine(PathLog, string.Format(@"ProcesoDescarga_SolicitudId_{0}_{1}_Fecha_{2}.txt", LogIdentifier, solicitudId, DateTime.Now.ToString("yyyy-MM-dd")));
                }


                // Each line starts with a timestamp to the millisecond, so steps logged within one
                // second can still be ordered.
                string sLineaLinea = string.Format("{0} - {1}{2}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff"), Mensaje, Environment.NewLine);
                File.AppendAllText(FilePath, sLineaLinea);

            }
            catch (Exception ex)
            {
                // Logging errors are written to the console only, so a log failure never stops the
                // run.
                Console.WriteLine("Error al escribir en el LOG: " + ex.Message);
            }
        }
        #endregion
        #region Secure methods



        /// <summary>
        /// Metodo utilizado para asegurar la ruta que se utilizo en la configuración.
        /// </summary>
        /// <param name="PathToDownloadZip"></param>
        /// <returns></returns>
        private string ValidaRuta(string PathToDownloadZip)
        {
            // Path.GetPathRoot returns an empty root for a relative path: Descargas becomes
            // ExecutionPath\Descargas, while C:\Zips is returned unchanged.
            if (string.IsNullOrWhiteSpace(Path.GetPathRoot(PathToDownloadZip)))
            {
                return Path.Combine(ExecutionPath, PathToDownloadZip);
            }
            return PathToDownloadZip;
        }
        #endregion
        #endregion

        /// <summary>
        /// Reports one downloaded package to the remote request service and returns the ServicioID
        /// it answers with. A non-empty Mensaje in the reply, a failed call or an unreadable id all
        /// end in -1 instead of an exception.
        /// </summary>
        private int RequestDownloadSAT(CLS_DescargaInfo pDescarga, CLS_SolicitudInfo pSolicitud)
        {
            try
            {
                CLS_RequestService requestService_BAL = new CLS_RequestService();
                Dictionary<string, string> Param = new Dictionary<string, string>();
                // The service is given its own id for the request, looked up from the local
                // request, not the local Id.
                Param.Add("SolicitudDescargaPerteneceAID", requestService_BAL.GetRequestIdOnServer(pSolicitud).ToString());
                Param.Add("IdPaquete", pDescarga.IdPaquete);
                Param.Add("NombreZip", pDescarga.NombreZip);
                Param.Add("RutaZip", pDescarga.RutaZip);


                XDocument Call = requestService_BAL.CreateXML_Call("DescargarSolicitudSAT", Param);

                XDocument XDocSend = requestService_BAL.SaveDownloadSAT(Call);
                string Result = requestService_BAL.GetValueAttrib(XDocSend, "DescargarSolicitudSATResponse", "DescargarSolicitudSATResult", "Resultado", "ServicioID");
                requestService_BAL.GetValueAttrib(XDocSend, "DescargarSolicitudSATResponse", "DescargarSolicitudSATResult", "Resultado", "Identificador");
                string Mess = requestService_BAL.GetValueAttrib(XDocSend, "DescargarSolicitudSATResponse", "DescargarSolicitudSATResult", "Resultado", "Mensaje");
                if (!string.IsNullOrEmpty(Mess))
                {
                    throw new Exception(Mess);
                }
                return Convert.ToInt32(Result);

            }
            catch (Exception ex)
            {
                return -1;
            }
        }

        /// <summary>
        /// Progress record for one stage of the run: number, stage kind, percentage from 0 to 100,
        /// a status word such as Nuevo, Iniciando, Completado or Error, and a message.
        /// </summary>
        public class StepProcess
        {
            private int paso;

            private Step descripcion;

            private int progreso;

            private string estatus;

            private string mensaje;

            public int Paso
            {
                get { return paso; }
                set { paso = value; }
            }

            public Step Descripcion
            {
                get { return descripcion; }
                set { descripcion = value; }
            }

            public int Progreso
            {
                get { return progreso; }
                set { progreso = value; }
            }

            public string Estatus
            {
                get { return estatus; }
                set { estatus = value; }
            }

            public string Mensaje
            {
                get { return mensaje; }
                set { mensaje = value; }
            }
        }
    }
}
