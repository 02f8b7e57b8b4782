/*
 * Requests a download of CFDI from the SAT web service for the company's own RFC over a date
 * range, and reports progress through a log and an optional Server Zero client. EnviarSolicitud
 * drives the process: it loads company and general configuration, works out the RFCs and dates,
 * runs Validar and ValidarCPE, and checks for an earlier request. Depending on that, it either
 * stops with a reason or sends the request through CLS_SATWSProcess, saves it and confirms it with
 * CheckSol. Every message goes through WriteResult, which appends it to a daily log under
 * ExecutionPath and keeps the latest one in _ResultText. SendResponse hands that text back when
 * Server Zero asks, so ExecutionPath and, if wanted, ServerZeroConnect should be set up before
 * EnviarSolicitud runs.
 */
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks;
using LORVAVEX.PROCNASA.BusinessLayer;
using System;
using System.Collections.Generic;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.DataManager;
using AuditaNET.Requester;
using System.Xml.Linq;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.DefaultBooks;
using LORVAVEX.MINETRA.CoreFoundation.SecurityPolicies.EntityObjects;
using System.IO;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess
{
    public class CLS_EnvioSolicitud
    {
        #region Private Vars
        /// <summary>
        /// Loaded at the start of EnviarSolicitud; Validar and ValidarCPE read its Rfc, so they
        /// only work after that load.
        /// </summary>
        CLS_CompaniaInfo _CompaniaInfo;
        /// <summary>
        /// General configuration loaded by EnviarSolicitud; it supplies the import flags for the
        /// request and the ForceAnalysis switch read by ValidarCPE.
        /// </summary>
        CLS_GeneralConfig_Info _AuditaNETConfigInfo;
        CLS_CompaniaBAL _CompaniaBAL = new CLS_CompaniaBAL();
        /// <summary>
        /// Stays null until ServerZeroConnect runs, which is why ServerZeroDisconnect checks for
        /// null.
        /// </summary>
        CLS_ServerZeroClient _ServerZeroClient;

        /// <summary>
        /// Holds the last message written with write set to true; SendResponse returns it as the
        /// description for type 0 requests.
        /// </summary>
        string _ResultText;
        /// <summary>
        /// EnviarSolicitud sets only one of these two RFC fields, according to Tipo. Neither is
        /// cleared between calls, so a reused instance can keep an RFC from an earlier call made
        /// with the other Tipo.
        /// </summary>
        string _RfcRec;
        string _RfcEmi;

        DateTime _FechaInicial;
        DateTime _FechaFinal;
        CLS_SatCfdiDiarioInfo.Tipo _Type;

        bool _Overwrite;
        bool _KeepXML;
        /// <summary>
        /// When above zero, EnviarSolicitud replaces FechaInicial and FechaFinal with dates counted
        /// back from today.
        /// </summary>
        int _DiasAnterioresAyer;
        /// <summary>
        /// Only matters when DiasAnterioresAyer is above zero; it narrows the range to the single
        /// starting day.
        /// </summary>
        bool _OnyUltimoDia;

        bool _DontOpenMonitor;

        string _ExecutionPath;
        /// <summary>
        /// Holds the reason the process stopped, or a warning from ValidarCPE; EnviarSolicitud
        /// picks its closing message by whether this is blank.
        /// </summary>
        string _ServerZeroResult;
        #endregion

        #region Public Properties
        public DateTime FechaInicial
        {
            get
            {
                return _FechaInicial;
            }
            set
            {
                _FechaInicial = value;
            }
        }

        public DateTime FechaFinal
        {
            get
            {
                return _FechaFinal;
            }
            set
            {
                _FechaFinal = value;
            }
        }

        public CLS_SatCfdiDiarioInfo.Tipo Tipo
        {
            get
            {
                return _Type;
            }
            set
            {
                _Type = value;
            }
        }

        public bool Sobreescribir
        {
            get
            {
                return _Overwrite;
            }
            set
            {
                _Overwrite = value;
            }
        }

        public bool MantenerXML
        {
            get
            {
                return _KeepXML;
            }
            set
            {
                _KeepXML = value;
            }
        }

        public int DiasAnterioresAyer
        {
            get
            {
                return _DiasAnterioresAyer;
            }
            set
            {
                _DiasAnterioresAyer = value;
            }
        }

        public bool SoloUltimoDia
        {
            get
            {
                return _OnyUltimoDia;
            }
            set
            {
                _OnyUltimoDia = value;
            }
        }

        public bool dontOpenMonitor
        {
            get
            {
                return _DontOpenMonitor;
            }
            set
            {
                _DontOpenMonitor = value;
            }
        }

        public string ExecutionPath
        {
            get
            {
                return _ExecutionPath;
            }
            set
            {
                _ExecutionPath = value;
            }
        }

        public string ServerZeroResult
        {
            get
            {
                return _ServerZeroResult;
            }
            // Besides storing the value, a non-blank text is trimmed and logged, and it also
            // becomes _ResultText, so it is what Server Zero sees next.
            set
            {
                _ServerZeroResult = value;

                if (!string.IsNullOrWhiteSpace(_ServerZeroResult))
                {
                    this.WriteResult(_ServerZeroResult.Trim());
                }
            }
        }
        #endregion

        public CLS_EnvioSolicitud()
        {

        }

        /// <summary>
        /// Handler for Server Zero requests. Only request type 0 gets OK with the latest message;
        /// any other type is answered with a response whose fields keep their defaults. A failure
        /// is logged with write false, so _ResultText keeps its earlier message.
        /// </summary>
        private void SendResponse(CLS_ServerZeroClient client, CLS_ServerZeroClient.Request request)
        {
            try
            {
                CLS_ServerZeroClient.Response response = new CLS_ServerZeroClient.Response(request.Id);
                switch (request.ResquestType)
                {
                    case 0:
                        {
                            response.OK = true;
                            response.Description = _ResultText;
                        } break;
                    default: break;
                }
                client.SendResponse(response);
            }
            catch (Exception err)
            {
                this.WriteResult("Error to Send Response Server Zero: " + err.Message, false);
            }
        }

        /// <summary>
        /// Opens the Server Zero connection. The handler is attached before Connect so that
        /// requests arriving right after connecting are already answered. Errors are logged, not
        /// thrown, so the download can still run without the connection.
        /// </summary>
        public void ServerZeroConnect(string Id)
        {
            try
            {
                CLS_ServerZeroClient.Client_Info client_info = new CLS_ServerZeroClient.Client_Info
                {
                    Name = "AuditaNET",
                    Description = "AuditaNET",
                    Module = "AuditaNET.Module.Facturacion"
                };

                // A blank Id falls back to the literal "X".
                client_info.Id = string.IsNullOrWhiteSpace(Id) ? "X" : Id;
                client_info.Monitorable = false;

                _ServerZeroClient = new CLS_ServerZeroClient(client_info);
                _ServerZeroClient.OnResquest += SendResponse;

                _ServerZeroClient.Connect(Properties.Settings.GetInstance().ServerZeroHostName, Properties.Settings.GetInstance().ServerZeroPort, 1000);
            }
            catch (Exception err)
            {
                this.WriteResult("Error to connect Server Zero: " + err.Message, false);
            }
        }

        /// <summary>
        /// Any error while disconnecting is swallowed.
        /// </summary>
        public void ServerZeroDisconnect()
        {
            try
            {
                if (_ServerZeroClient != null)
                {
                    _ServerZeroClient.Disconnect();
                }
            }
            catch { }
        }

        /// <summary>
        /// Runs the whole request. Validation errors and SAT errors are logged and rethrown as a
        /// new Exception that carries only the message, so callers lose the original type and stack
        /// trace. Stops that are expected, such as an existing or expired request, set
        /// ServerZeroResult and return without throwing.
        /// </summary>
        public void EnviarSolicitud()
        {
            try
            {
                _CompaniaInfo = _CompaniaBAL.GetCompaniaInfo();
                // A missing company is fatal, because the RFC and both validations depend on it.
                if (_CompaniaInfo == null)
                {
                    throw new Exception("No se pudo encontrar la información de la compañía");
                }

                CLS_GeneralConfig_BAL _GeneralConfig_BAL = new CLS_GeneralConfig_BAL();
                _AuditaNETConfigInfo = _GeneralConfig_BAL.GetGeneralConfigInfo();
                // An Id of zero or less counts as no configuration at all.
                if (_AuditaNETConfigInfo == null || _AuditaNETConfigInfo.Id <= 0)
                {
                    throw new Exception("No se pudo encontrar la configuración general de AuditaNET");
                }

                // Only Emitidos and Recibidos assign an RFC; any other Tipo leaves both empty, and
                // Validar rejects that.
                if (Tipo == CLS_SatCfdiDiarioInfo.Tipo.Emitidos)
                {
                    _RfcEmi = _CompaniaInfo.Rfc;
                }
                else if (Tipo == CLS_SatCfdiDiarioInfo.Tipo.Recibidos)
                {
                    _RfcRec = _CompaniaInfo.Rfc;
                }

                // Overrides dates the caller set. If today is day 10 and DiasAnterioresAyer is 3,
                // FechaInicial becomes day 7 and FechaFinal becomes day 9 (yesterday), or day 7
                // when SoloUltimoDia is set. With a value of 1 both dates are yesterday in either
                // case.
                if (DiasAnterioresAyer > 0)
                {
                    DateTime hoy = DateTime.Today;
                    FechaInicial = hoy.AddDays(-DiasAnterioresAyer);

                    if (SoloUltimoDia)
                    {
                        FechaFinal = FechaInicial;
                    }
                    else
                    {
                        hoy = DateTime.Today;
                        FechaFinal = hoy.AddDays(-1);
                    }

                }

                WriteResult("Iniciando proceso de descarga de CFDI.....");

                // Both validators throw instead of returning false, so this block is either
                // entered or left through the outer catch.
                if (Validar() && ValidarCPE())
                {
                    CLS_SolicitudInfo solicitud;
                    CLS_Solicitud_BAL _Solicitud_BAL = new CLS_Solicitud_BAL();

                    // FechaFinal is stretched to the last second of its day. A midnight value for
                    // day 9 becomes day 9 at 23:59:59, so the final day is fully covered; this
                    // assumes the caller's FechaFinal has no time part.
                    solicitud = new CLS_SolicitudInfo
                    {
                        FechaSolicitud = DateTime.Now,
                        FechaInicial = this.FechaInicial,
                        FechaFinal = this.FechaFinal.AddDays(1).AddSeconds(-1),
                        RFCSolicitante = _CompaniaInfo.Rfc,
                        RFCEmisor = _RfcEmi,
                        RFCReceptor = _RfcRec,
                        TipoSolicitud = UIMensaje.ConstNet("client"),
                        EstatusAuditaNET = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess.CLS_SolicitudInfo.Estatus.Nueva,
                        ImportClients = _AuditaNETConfigInfo.AutoImmportClient,
                        ImportEmployes = _AuditaNETConfigInfo.AutoImmportTrabajador,
                        ImportProducts = _AuditaNETConfigInfo.AutoImmportProduct,
                        ImportSuppliers = _AuditaNETConfigInfo.AutoImmportSupplier,
                        ImportEmployesProduct = _AuditaNETConfigInfo.AutoImportTrabajadorProduct,
                        ImportSuplierProduct = _AuditaNETConfigInfo.AutoImportSupplierProduct,
                        Overwrite = this.Sobreescribir,
                        KeepFiles = this.MantenerXML,
                        VerReporte = _AuditaNETConfigInfo.VisualizarInmediatamente,
                    };

                    WriteResult(string.Format("FechaInicial: {0}, FechaFinal: {1}, RFCSolicitante: {2}, tipo: {3}",
                        solicitud.FechaInicial.ToString("dd/MM/yyyy"),
                        solicitud.FechaFinal.ToString("dd/MM/yyyy"),
                        solicitud.RFCSolicitante,
                        Tipo.ToString()
                    ));

                    CLS_SatCfdiDiario_BAL _SatCfdiDiarioBAL = new CLS_SatCfdiDiario_BAL();
                    // Existing daily records in the range only produce a warning; the request
                    // continues anyway.
                    if (_SatCfdiDiarioBAL.GetEntityObjectByRankStatus(solicitud.FechaInicial, solicitud.FechaFinal, (int)Tipo).Count > 0)
                    {
                        WriteResult(UIMensaje.ConstNet("cfdid"));
                    }

                    int idSolicitud = 0;
                    bool solictudWS;
                    string estatus = string.Empty;
                    string idSolictudSAT = string.Empty;

                    WriteResult("Ver. 1.1 enviado peticiíon de solicitudes ......");

                    solictudWS = true;

                    // Returns the id of a matching stored request, or 0 when there is none.
                    idSolicitud = _Solicitud_BAL.SolicitudExist(solicitud);

                    WriteResult("Ver. 1.1 terminado peticiíon de solicitudes ......");

                    if (idSolicitud == 0)
                    {
                        // The result is inverted. A positive id from the service makes solictudWS
                        // false, and so does an existing request, and both end at the next block.
                        // The process reaches the SAT call only when SATWS_Solicitud returns false
                        // because no positive id came back.
                        solictudWS = !SATWS_Solicitud(
                            solicitud,
                            ref idSolicitud,
                            ref estatus,
                            ref idSolictudSAT); /// <- Se hace la solicitud
                    }
                    else
                    {
                        solictudWS = false;
                        CLS_SolicitudInfo solicitudinfo = _Solicitud_BAL.GetEntityObject(idSolicitud);
                        idSolictudSAT = solicitudinfo.IdSolicitud;
                        estatus = CLS_Solicitud_BAL.GetEstatusEquivalent(solicitudinfo.EstatusAuditaNET);
                    }

                    if (solictudWS == false)
                    {
                        try
                        {
                            // The exception is thrown and caught straight away only to choose a
                            // message and put it into ServerZeroResult, which logs it. The return
                            // skips the closing summary, but the finally block still writes its
                            // line.
                            if (estatus == "SolReenviar")
                            {
                                throw new Exception("No se encontraron datos en la solicitud seleccionada, por favor ejecute la siguiente consulta con los datos expuestos en pantalla.");
                            }
                            else
                            {
                                throw new Exception(string.Format("La solicitud anterior ha caducado, por favor reenvie: {0}", idSolictudSAT));
                            }
                        }
                        catch (Exception inner)
                        {
                            ServerZeroResult = inner.Message;
                            return;
                        }
                    }

                    string results;

                    WriteResult("Ver. 1.1 Verificacion de solicitud ......");

                    // Fills the request by reference with IdSolicitud, CodEstatus and Mensaje. A
                    // non-empty return value is an error text and goes to the outer catch.
                    results = CLS_SATWSProcess.SendRequestWSSAT(ref solicitud, TipoDescargaMasivaTerceros.CFDI);

                    if (!string.IsNullOrEmpty(results))
                        throw new Exception(results);

                    try
                    {
                        WriteResult(String.Format("Sol-Info: IdSolicitud: {0}, CodEstatus: {1}, Mensaje: {2}", solicitud.IdSolicitud, solicitud.CodEstatus, solicitud.Mensaje));
                        // Only the code "5000", compared as a string, counts as accepted. An
                        // accepted request is marked Aceptada, saved with its new Id, used to
                        // update the daily records, and then confirmed by CheckSol.
                        if (solicitud.CodEstatus == "5000")
                        {
                            solicitud.EstatusAuditaNET = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess.CLS_SolicitudInfo.Estatus.Aceptada;
                            WriteResult("Guardando solicitud");
                            solicitud.Id = _Solicitud_BAL.Save(solicitud);

                            CLS_SatCfdiDiario_BAL _SatCfdiDiario_BAL = new CLS_SatCfdiDiario_BAL();
                            _SatCfdiDiario_BAL.ActualizarPorSolicitud(solicitud);

                            WriteResult("Verificando solicitud");
                            // CheckSol returns -1 on any error, and a result of 0 is also rejected
                            // here. Either way the saved request and the updated daily records
                            // stay in place.
                            if (CheckSol(solicitud) <= 0)
                            {
                                throw new Exception("No se puede procesar la solicitud dado que no hay resultados disponibles");
                            }
                        }
                        else
                        {
                            throw new Exception(string.Format("Estatus de la solicitud no satisfactorio ({0}) en la verificación de la Sol-Info", solicitud.CodEstatus));
                        }
                    }
                    catch (Exception inner)
                    {
                        ServerZeroResult = inner.Message;
                        return;
                    }
                }

                // Reached after a full run; a warning left by ValidarCPE is reported here as the
                // reason.
                if (string.IsNullOrWhiteSpace(this.ServerZeroResult))
                {
                    this.WriteResult("Solicitud al Webservice SAT Finalizado. Si desea monitorear el proceso abra el monitor");
                }
                else
                {
                    this.WriteResult("Solicitud al Webservice SAT Finalizado. Razón: " + ServerZeroResult);
                }
                return;
            }
            catch (Exception error)
            {
                WriteResult(error.Message);
                throw new Exception(error.Message);
            }
            finally
            {
                // Written with write false, so _ResultText keeps the last meaningful message for
                // Server Zero rather than this closing line.
                WriteResult("Terminado Proceso " + Environment.NewLine, false);
            }
        }

        /// <summary>
        /// Sends the request parameters as an XML call through CLS_RequestService and reads the
        /// reply by element paths. A non-empty error value is thrown. A missing id reads as null,
        /// and Convert.ToInt32 turns that into 0, giving false; a value that is not a number throws
        /// FormatException. The try/catch only rethrows, so every error goes back to
        /// EnviarSolicitud's outer catch.
        /// </summary>
        bool SATWS_Solicitud(CLS_SolicitudInfo solicitud, ref int idSolicitud, ref string estatus, ref string idSolicitudSAT)
        {
            try
            {
                Dictionary<string, string> data = new Dictionary<string, string>();
                // Dates are sent as yyyy-MM-dd HH:mm:ss, so the 23:59:59 end of range set by
                // EnviarSolicitud is kept.
                data.Add("FechaInicial", solicitud.FechaInicial.ToString("yyyy-MM-dd HH:mm:ss"));
                data.Add("FechaFinal", solicitud.FechaFinal.ToString("yyyy-MM-dd HH:mm:ss"));
                data.Add("RFCSolicitante", solicitud.RFCSolicitante);
                data.Add("RFCEmisor", solicitud.RFCEmisor);
                data.Add("RFCReceptor", solicitud.RFCReceptor);
                data.Add("TipoSolicitud", solicitud.TipoSolicitud);

                CLS_RequestService requestService = new CLS_RequestService();
                XDocument document = requestService.CreateXML_Call(UIMensaje.ConstNet("metadat"), data);
                XDocument documentOut = requestService.GetRequestSAT(document);

                string resultado = requestService.GetValueAttrib(documentOut, new string[] { "Body", UIMensaje.ConstNet("solicit"), "ConsumeResult", UIMensaje.ConstNet("idsolic") });
                string estado = requestService.GetValueAttrib(documentOut, new string[] { "Body", UIMensaje.ConstNet("solicit"), "ConsumeResult", "CodEstatus" });
                string error = requestService.GetValueAttrib(documentOut, new string[] { "Body", UIMensaje.ConstNet("solicit"), "ConsumeResult", UIMensaje.ConstNet("error") });

                if (string.IsNullOrEmpty(error))
                {
                    if (Convert.ToInt32(resultado) > 0)
                    {
                        // The numeric id comes from the ConsumeResult path, while the status and
                        // SAT id come from the ConsumeResponse/solicitud path.
                        idSolicitud = Convert.ToInt32(resultado);
                        estatus = requestService.GetValueAttrib(documentOut, new string[] { "Body", "ConsumeResponse", "solicitud", "CodEstatus" });
                        idSolicitudSAT = requestService.GetValueAttrib(documentOut, new string[] { "Body", "ConsumeResponse", "solicitud", "IdSolicitud" });
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    throw new Exception(error);
                }

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Confirms the accepted request by sending the same parameters plus the SAT id and fixed
        /// status values through SaveRequestSAT. It returns the id parsed from the reply, 0 when
        /// that id is missing, or -1 for a service error, a parse failure or any other exception.
        /// </summary>
        private int CheckSol(CLS_SolicitudInfo solicitud)
        {
            int result;
            try
            {
                Dictionary<string, string> data = new Dictionary<string, string>();

                data.Add("FechaInicial", solicitud.FechaInicial.ToString("yyyy-MM-dd HH:mm:ss"));
                data.Add("FechaFinal", solicitud.FechaFinal.ToString("yyyy-MM-dd HH:mm:ss"));
                data.Add("RFCSolicitante", solicitud.RFCSolicitante);
                data.Add("RFCEmisor", solicitud.RFCEmisor);
                data.Add("RFCReceptor", solicitud.RFCReceptor);
                data.Add("TipoSolicitud", solicitud.TipoSolicitud);
                data.Add("IdSolicitud", solicitud.IdSolicitud);
                data.Add("CodEstatus", "SolReenviar");
                data.Add("CodigoEstadoSolicitud", "5000");

                CLS_RequestService requestService = new CLS_RequestService();
                XDocument document = requestService.CreateXML_Call(UIMensaje.ConstNet("metadat"), data);
                XDocument documentOut = requestService.SaveRequestSAT(document);


                string resultado = requestService.GetValueAttrib(documentOut, new string[] { "Body", UIMensaje.ConstNet("solicit"), "ConsumeResult", UIMensaje.ConstNet("idsolic") });
                string estado = requestService.GetValueAttrib(documentOut, new string[] { "Body", UIMensaje.ConstNet("solicit"), "ConsumeResult", "CodEstatus" });
                string error = requestService.GetValueAttrib(documentOut, new string[] { "Body", UIMensaje.ConstNet("solicit"), "ConsumeResult", UIMensaje.ConstNet("error") });

                if (string.IsNullOrEmpty(error))
                {
                    result = Convert.ToInt32(resultado);
                }
                else
                {
                    throw new Exception(error);
                }
            }
            catch (Exception)
            {
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// Runs every check in order and each one overwrites result, so only the last failing check
        /// is reported. For example, with both RFCs empty and a valid Tipo, the message asks for an
        /// RFC rather than the company RFC. Any failure is logged and thrown; the method never
        /// returns false.
        /// </summary>
        private bool Validar()
        {
            string result = string.Empty;

            if (string.IsNullOrEmpty(this.FechaInicial.ToString()))
            {
                result = "Seleccione una Fecha Inicial";
            }

            if (string.IsNullOrEmpty(this.FechaFinal.ToString()))
            {
                result = "Seleccione una Fecha Final";
            }

            if (DateTime.Compare(this.FechaInicial, this.FechaFinal) > 0)
            {
                result = "La Fecha Final debe de ser mayor a la Fecha Inicial";
            }

            if ((_RfcEmi != _CompaniaInfo.Rfc) && (_RfcRec != _CompaniaInfo.Rfc))
            {
                result = "Uno de los RFC's debe ser el de la compañía: " + _CompaniaInfo.Rfc;
            }

            if (string.IsNullOrEmpty(_RfcEmi) && string.IsNullOrEmpty(_RfcRec))
            {
                result = "Se debe de ingresar uno de los RFC's para la solicitud";
            }

            // The range test compares the enum values numerically, so it relies on Emitidos and
            // Recibidos being the lowest and highest accepted values.
            if (this.Tipo < CLS_SatCfdiDiarioInfo.Tipo.Emitidos || this.Tipo > CLS_SatCfdiDiarioInfo.Tipo.Recibidos)
            {
                result = "Seleccione un tipo de flujo";
            }

            if (!string.IsNullOrEmpty(result))
            {
                WriteResult(result);
                throw new Exception(result);
            }

            return true;
        }

        /// <summary>
        /// Runs only when ForceAnalysis is on. It goes through each day of the range and looks for
        /// that day's stored summary for the company's flow. The match compares dd-MM-yyyy text, so
        /// the time of day is ignored. Any day with no summary stops the process. Days flagged
        /// MasQuinientos only add a warning, and a total Cantidad above 200000 stops the process.
        /// Otherwise it returns true.
        /// </summary>
        private bool ValidarCPE()
        {
            if (this._AuditaNETConfigInfo.ForceAnalysis)
            {
                string headText = "No se logró obtener un acuse del CFDI con los siguientes folios, para modificar este resultado editar el valor de configuración 'Obligar verificación del CFDI'";
                string result = string.Empty, penResult = string.Empty;
                // The flow counts as Emitidos when the company RFC is the issuer RFC; in every
                // other case Recibidos summaries are searched.
                bool _EmitidosFlag = this._CompaniaInfo.Rfc == this._RfcEmi;

                int cantidad = 0;

                CLS_SatCfdiDiario_BAL _SatCfdiDiario_BAL = new CLS_SatCfdiDiario_BAL();

                List<CLS_SatCfdiDiarioInfo> _Rank = CLS_SatCfdiDiario_BAL.GetDaysFromRank(this.FechaInicial, this.FechaFinal);
                List<CLS_SatCfdiDiarioInfo> _Days = _SatCfdiDiario_BAL.GetEntityObjectByRank(FechaInicial, FechaFinal);

                result = string.Empty;
                penResult = string.Empty;

                foreach (var item in _Rank)
                {
                    CLS_SatCfdiDiarioInfo heDay = _Days.Find((a) =>
                    {
                        return (a.TipoComprobante == ((_EmitidosFlag) ? CLS_SatCfdiDiarioInfo.Tipo.Emitidos : CLS_SatCfdiDiarioInfo.Tipo.Recibidos))
                        && (a.Fecha.ToString("dd-MM-yyyy") == item.Fecha.ToString("dd-MM-yyyy"));
                    });

                    if (heDay != null)
                    {
                        cantidad += heDay.Cantidad;

                        if (heDay.MasQuinientos)
                        {
                            penResult += (!string.IsNullOrEmpty(penResult) ? ", " : string.Empty) + item.Fecha.ToString("dd-MM-yyyy");
                        }

                    }
                    else
                    {
                        // Missing days build a comma-separated dd-MM-yyyy list, for example two
                        // missing days give "dd-MM-yyyy, dd-MM-yyyy".
                        result += (!string.IsNullOrEmpty(result) ? ", " : string.Empty) + item.Fecha.ToString("dd-MM-yyyy");
                    }
                }

                // Missing days are checked first, so a range with gaps fails before the warning or
                // the total is looked at.
                if (!string.IsNullOrWhiteSpace(result))
                {
                    throw new Exception(headText + " " + result + ", Reintente la consulta mas tarde");
                }

                if (!string.IsNullOrEmpty(penResult))
                {
                    // Setting this warning logs it right away, even if the count check below then
                    // throws.
                    ServerZeroResult = string.Format("Los siguientes folios están sujetos a revisión y pueden estar incompletos: {0}", penResult);
                }

                if (cantidad > 200000)
                {
                    throw new Exception(string.Format("No se puede procesar el periodo solicitado ya que tiene mas de 200,000 CFDI"));
                }
            }

            return true;
        }

        /// <summary>
        /// The default form also replaces _ResultText, so the message becomes what Server Zero
        /// reports.
        /// </summary>
        private void WriteResult(string text)
        {
            this.WriteResult(text, true);
        }



        /// <summary>
        /// Appends one line per call to a log named after the current day, prefixed with HH:mm:ss.
        /// _ResultText is updated before any file work, so it changes even when the write fails.
        /// Any failure, such as a null ExecutionPath or a null text, goes only to the console and
        /// never stops the caller.
        /// </summary>
        private void WriteResult(string text, bool write)
        {
            DateTime fecha;
            try
            {
                if (write) this._ResultText = text.Trim();

                string logFoldel = Path.Combine(this.ExecutionPath, "bitacora");
                
                // The bitacora folder is created when missing, so the first message in a new
                // ExecutionPath does not fail.
                if (!Directory.Exists(logFoldel))
                    Directory.CreateDirectory(logFoldel);
                
                fecha = DateTime.Now;
                string logpath = Path.Combine(logFoldel, string.Format("AuditaNET_CFDI_Process-{0}.log", fecha.ToString("dd-MM-yy")));

                string textWrite = string.Format("[{0}] {1}{2}", fecha.ToString("HH:mm:ss"), text, Environment.NewLine);

                File.AppendAllText(logpath, textWrite);
            }
            catch (Exception err)
            {
                Console.WriteLine("Error in log file: " + err.Message);
            }
        }
    }
}
