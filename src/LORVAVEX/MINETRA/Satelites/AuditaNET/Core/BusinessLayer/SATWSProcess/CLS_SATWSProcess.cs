/*
 * Runs a certificate-authenticated client against three WCF services that request, verify and
 * download bulk-download packages, and saves each package to disk as a zip. Every workflow first
 * calls GetOrCreatePFX, which sets the static PFX password and returns the file path. GetToken
 * then authenticates with that certificate, and one of the Signature* builders fills the proxy's
 * signature block from the same file. Each service call runs inside an OperationContextScope, so a
 * WRAP Authorization header carrying the token is attached to that one outgoing message. Results
 * come back through the ref CLS_SolicitudInfo argument and through return values or an accumulated
 * error string. CerKey2Pfx and CreateTagForm are standalone helpers: one builds PKCS#12 bytes, the
 * other focuses an already open window.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Linq;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Net.Security;
using AuditaNET.Authenticator;
using AuditaNET.Requester;
using AuditaNET.Verifier;
using AuditaNET.Downloader;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
//**************************************************************
using System.ServiceModel;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;
using System.Security.Cryptography;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.X509;
using System.Web;
using System.ServiceModel.Channels;
using System.Windows.Forms;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess
{
    public class CLS_SATWSProcess 
    {
        /// <summary>
        /// Backing field for MssgGral and the only instance state in the class; static methods
        /// cannot reach it, and CreateTagForm does not use it.
        /// </summary>
        string msg_gral; 
        
        /// <summary>
        /// Process-wide PFX password, set only as a side effect of GetOrCreatePFX. GetToken and the
        /// Signature* builders read it, so GetOrCreatePFX must run first, and workflows running at
        /// the same time share and overwrite this one value.
        /// </summary>
        static string _PasswordPfx;
        /// <summary>
        /// Process-wide PFX path, reassigned from GetOrCreatePFX at the start of each workflow and
        /// passed to GetToken and the signature builders together with PasswordPfx.
        /// </summary>
        static string _FileNamePfX;
        
        /// <summary>
        /// Win32 entry points used only by CreateTagForm to find a top-level window by exact title
        /// and bring it to the front.
        /// </summary>
        [DllImport("User32.dll")]
        static extern IntPtr SetForegroundWindow(int hWnd);
        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        static extern int FindWindow(string szClase, string Titulo);
        //***********************************************************
        public string MssgGral 
        {
            get 
            {
                return msg_gral; 
            }
            set 
            {
                msg_gral = value; 
            }
        }
        //***********************************************************
        public static string PasswordPfx
        {
            get { return _PasswordPfx; }
            set { _PasswordPfx = value; }
        }
        //***********************************************************
        public static string FileNamePfX
        {
            get { return _FileNamePfX; }
            set { _FileNamePfX = value; }
        }
        //***********************************************************
        //***********************************************************
        public static string SendRequestWSSAT(ref CLS_SolicitudInfo SolicitudInfo, TipoDescargaMasivaTerceros Tipo = TipoDescargaMasivaTerceros.CFDI)
        {
            // An empty string means success; any other value is the failure text, so callers test
            // the return value instead of catching exceptions.
            string ErrorMssg;
            try
            {
                // Resolves the certificate file first because this call also sets PasswordPfx,
                // which the token and signature steps below read.
                FileNamePfX = GetOrCreatePFX();
                string paramToken = GetToken(FileNamePfX, PasswordPfx);
                SolicitudDescargaMasivaTercero peticion = new SolicitudDescargaMasivaTercero();
                peticion.RfcSolicitante = SolicitudInfo.RFCSolicitante;
                peticion.RfcEmisor = SolicitudInfo.RFCEmisor;
                peticion.RfcReceptor = SolicitudInfo.RFCReceptor;
                peticion.FechaInicial = SolicitudInfo.FechaInicial;
                peticion.FechaFinal = SolicitudInfo.FechaFinal;
                peticion.TipoSolicitud = Tipo;
                // Built from the same PFX, but typed for the Requester proxy, whose SignatureType
                // is a separate type from the Verifier and Downloader ones; that is why three
                // near-identical builders exist.
                peticion.Signature = SignatureRequester(FileNamePfX, PasswordPfx);
                RespuestaSolicitudDescMasTercero respuesta = null;
                SolicitaDescargaServiceClient SolicitaDescarga = new SolicitaDescargaServiceClient();
                // The scope makes OperationContext.Current refer to this client's channel, so the
                // header set below applies only to the single SolicitaDescarga call inside it and
                // is dropped when the scope is disposed.
                using (new OperationContextScope((IContextChannel)SolicitaDescarga.InnerChannel))
                {
                    HttpRequestMessageProperty httpRequestProperty = new HttpRequestMessageProperty();
                    // The token is URL-decoded here before being wrapped as WRAP
                    // access_token="..."; the verify and download calls put the token into the
                    // header without decoding it.
                    httpRequestProperty.Headers["Authorization"] = "WRAP access_token=\"" + HttpUtility.UrlDecode(paramToken) + "\"";
                    System.ServiceModel.OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = httpRequestProperty;
                    respuesta = SolicitaDescarga.SolicitaDescarga(peticion);
                }

                // A null reply becomes an exception so it reaches the same catch and message path
                // as transport failures.
                if (respuesta == null)
                    throw new Exception("No fue posible obtener respuesta de solicitud del SAT.");
                // Writes the service's request id, status code and message back into the caller's
                // object through the ref parameter; if any earlier step throws, these fields stay
                // as they were.
                SolicitudInfo.IdSolicitud = respuesta.IdSolicitud;
                SolicitudInfo.CodEstatus = respuesta.CodEstatus;
                SolicitudInfo.Mensaje = respuesta.Mensaje;
                ErrorMssg = "";
            }
            catch (Exception xcp)
            {
                // Any failure, including a missing certificate reported by GetOrCreatePFX, is
                // flattened into this message and not rethrown.
                ErrorMssg = string.Format("Ocurrio un error al procesar la solicitud. {0}", xcp.Message);
            }
            return ErrorMssg;
        }
        //***********************************************************
        //***********************************************************
        public static global::AuditaNET.Requester.SignatureType SignatureRequester(string path, string password)
        {
            //Obtiene certificado
            X509Certificate2 file_cer = new X509Certificate2(path, password, X509KeyStorageFlags.DefaultKeySet);
            // Every field is filled from the certificate loaded from the PFX: DigestValue takes
            // its hash, SignatureValue its public key bytes, and KeyInfo its issuer name, serial
            // number and raw DER encoding. A wrong password or missing file makes the constructor
            // above throw, and that exception goes to the caller.
            global::AuditaNET.Requester.SignatureType Signature = new global::AuditaNET.Requester.SignatureType();
            Signature.SignedInfo = new global::AuditaNET.Requester.SignedInfoType();
            Signature.SignedInfo.CanonicalizationMethod = new global::AuditaNET.Requester.CanonicalizationMethodType();
            // The algorithm URIs are fixed (XML canonicalization 1.0, RSA-SHA1, SHA-1 digest) and
            // do not depend on the certificate's own key or hash type.
            Signature.SignedInfo.CanonicalizationMethod.Algorithm = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";
            Signature.SignedInfo.SignatureMethod = new global::AuditaNET.Requester.SignatureMethodType();
            Signature.SignedInfo.SignatureMethod.Algorithm = "http://www.w3.org/2000/09/xmldsig#rsa-sha1";
            Signature.SignedInfo.Reference = new global::AuditaNET.Requester.ReferenceType()
            {
                DigestMethod = new global::AuditaNET.Requester.DigestMethodType()
                {
                    Algorithm = "http://www.w3.org/2000/09/xmldsig#sha1",
                },
                DigestValue = file_cer.GetCertHash(),
            };
            Signature.SignatureValue = file_cer.GetPublicKey();
            Signature.KeyInfo = new global::AuditaNET.Requester.KeyInfoType()
            {
                X509Data = new global::AuditaNET.Requester.X509DataType()
                {
                    X509IssuerSerial = new global::AuditaNET.Requester.X509IssuerSerialType()
                    {
                        X509IssuerName = file_cer.IssuerName.Name,
                        X509SerialNumber = file_cer.GetSerialNumberString(),
                    },
                    X509Certificate = file_cer.RawData,
                },
            };
            return Signature;
        }
        //***********************************************************
        //***********************************************************
        public static CLS_VerificacionInfo VerifyRequestWSSAT(ref CLS_SolicitudInfo SolicitudInfo)
        {
            // Unlike SendRequestWSSAT, any failure here returns null and the message is discarded,
            // so callers cannot tell a missing certificate from a rejected request.
            try
            {
                FileNamePfX = GetOrCreatePFX();

                string paramToken = GetToken(FileNamePfX, PasswordPfx);

                VerificaSolicitudDescargaMasivaTercero verificacion = new VerificaSolicitudDescargaMasivaTercero();
                verificacion.IdSolicitud = SolicitudInfo.IdSolicitud;
                verificacion.RfcSolicitante = SolicitudInfo.RFCSolicitante;
                verificacion.Signature = SignatureVerifier(FileNamePfX, PasswordPfx);
                VerificaSolicitudDescargaServiceClient verifica = new VerificaSolicitudDescargaServiceClient();
                RespuestaVerificaSolicitudDescMasTercero verificacionResponse = null;
                using (new OperationContextScope((IContextChannel)verifica.InnerChannel))
                {
                    HttpRequestMessageProperty httpRequestProperty = new HttpRequestMessageProperty();
                    // The raw token goes into the header here, without the URL-decoding used in
                    // SendRequestWSSAT.
                    httpRequestProperty.Headers["Authorization"] = "WRAP access_token=\"" + paramToken + "\"";
                    System.ServiceModel.OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = httpRequestProperty;
                    verificacionResponse = verifica.VerificaSolicitudDescarga(verificacion);
                }

                if (verificacionResponse == null)
                    throw new Exception("No fue posible obtener respuesta de verificación de solicitud del SAT.");

                // Stays empty when the reply carries no package ids, so Paquetes is never null in
                // a successful result.
                List<CLS_PaqueteInfo> ListadoPaquetes = new List<CLS_PaqueteInfo>();

                if (verificacionResponse.IdsPaquetes != null)
                {
                    foreach (string idPaquete in verificacionResponse.IdsPaquetes)
                    {
                        ListadoPaquetes.Add(new CLS_PaqueteInfo() { IdPaquete = idPaquete });
                    }
                }
                // IdsPaquete flattens the same ids into one comma-joined string; for example, ids
                // A1 and B2 give "A1,B2", and a null list gives an empty string.
                CLS_VerificacionInfo oVerificValue = new CLS_VerificacionInfo
                {
                    EstadoSolicitud = verificacionResponse.EstadoSolicitud.ToString(),
                    CodigoEstadoSolicitud = verificacionResponse.CodigoEstadoSolicitud,
                    CodEstatus = verificacionResponse.CodEstatus,
                    Mensaje = verificacionResponse.Mensaje,
                    NumeroCFDIs = verificacionResponse.NumeroCFDIs,
                    RFCSolicitante = SolicitudInfo.RFCSolicitante,
                    IdSolicitud = SolicitudInfo.IdSolicitud,
                    IdsPaquete = verificacionResponse.IdsPaquetes != null ? string.Join(",", verificacionResponse.IdsPaquetes) : string.Empty,
                    Paquetes = ListadoPaquetes,
                    EstatusAuditaNET = verificacionResponse.EstadoSolicitud
                };

                // Copies the reply's request state into the caller's object by converting it to
                // CLS_SolicitudInfo.Estatus by numeric value.
                SolicitudInfo.EstatusAuditaNET = (CLS_SolicitudInfo.Estatus)oVerificValue.EstatusAuditaNET;
                // Enum.GetName returns null when that number has no named member in Estatus, so
                // DescEstatusAuditaNET can be null even though EstatusAuditaNET is set.
                SolicitudInfo.DescEstatusAuditaNET = Enum.GetName(typeof(CLS_SolicitudInfo.Estatus), SolicitudInfo.EstatusAuditaNET);

                return oVerificValue;
            }
            catch (Exception)
            {
                // Any exception from any step ends here; a failure before the state copy above
                // leaves SolicitudInfo untouched.
                return null;
            }
        }
        //***********************************************************
        //***********************************************************
        public static global::AuditaNET.Verifier.SignatureType SignatureVerifier(string path, string password)
        {
            //Obtiene certificado
            X509Certificate2 file_cer = new X509Certificate2(path, password, X509KeyStorageFlags.DefaultKeySet);
            // Same construction as SignatureRequester but typed for the Verifier proxy; if either
            // builder changes, the other must change with it.
            global::AuditaNET.Verifier.SignatureType Signature = new global::AuditaNET.Verifier.SignatureType();
            Signature.SignedInfo = new global::AuditaNET.Verifier.SignedInfoType();
            Signature.SignedInfo.CanonicalizationMethod = new global::AuditaNET.Verifier.CanonicalizationMethodType();
            Signature.SignedInfo.CanonicalizationMethod.Algorithm = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";
            Signature.SignedInfo.SignatureMethod = new global::AuditaNET.Verifier.SignatureMethodType();
            Signature.SignedInfo.SignatureMethod.Algorithm = "http://www.w3.org/2000/09/xmldsig#rsa-sha1";
            Signature.SignedInfo.Reference = new global::AuditaNET.Verifier.ReferenceType()
            {
                DigestMethod = new global::AuditaNET.Verifier.DigestMethodType()
                {
                    Algorithm = "http://www.w3.org/2000/09/xmldsig#sha1",
                },
                DigestValue = file_cer.GetCertHash(),
            };
            Signature.SignatureValue = file_cer.GetPublicKey();
            Signature.KeyInfo = new global::AuditaNET.Verifier.KeyInfoType()
            {
                X509Data = new global::AuditaNET.Verifier.X509DataType()
                {
                    X509IssuerSerial = new global::AuditaNET.Verifier.X509IssuerSerialType()
                    {
                        X509IssuerName = file_cer.IssuerName.Name,
                        X509SerialNumber = file_cer.GetSerialNumberString(),
                    },
                    X509Certificate = file_cer.RawData,
                },
            };
            return Signature;
        }
        //***********************************************************
        //***********************************************************
        public static List<CLS_DescargaInfo> DownloadFromSWSAT(ref CLS_SolicitudInfo SolicitudInfo, string PathDownload, ref string ErrorMssgOutput)
        {
            // Holds the package being processed; it is set at the top of each loop pass.
            CLS_PaqueteInfo oPaqueteInfo = null;
            string PathComplete;
            // Gets one entry per package saved successfully; failed packages are skipped, so this
            // list can be shorter than the package list, or empty.
            List<CLS_DescargaInfo> ListDescargue = new List<CLS_DescargaInfo>();

            try
            {
                CLS_Verificacion_BAL Verifica_BAL = new CLS_Verificacion_BAL();

                // Looks the request up in stored verification data instead of calling the verify
                // service. Single quotes are doubled so the id stays inside the quoted LIKE
                // literal, so ab'c becomes ab''c, and a null id is searched as an empty string.
                CLS_VerificacionInfo ListadoPaquetes = Verifica_BAL.GetEntityObjectByFilter(String.Format("{0} LIKE '{1}'", Verifica_BAL.EntityId, (SolicitudInfo.IdSolicitud ?? string.Empty).Replace("'", "''")));

                // A null result, a null package list and an empty package list each throw. That
                // jumps to the outer catch, which records the message and returns the empty list
                // before any folder is created.
                if (ListadoPaquetes == null)
                {
                    throw new Exception("No se encontro el \"IdSolicitud\" indicado, La descarga no ha finalizado aún");
                }
                else if (ListadoPaquetes.Paquetes == null)
                {
                    throw new Exception("No se encontraron paquetes para esta solicitud");
                }
                else
                {
                    if (ListadoPaquetes.Paquetes.Count == 0)
                    {
                        throw new Exception("No se encontraron paquetes para esta solicitud");
                    }
                }

                // The PFX is resolved once for all packages, but a new token and signature are
                // built for each package below.
                FileNamePfX = GetOrCreatePFX();

                // Packages are saved under PathDownload/IdSolicitud; for example, a root of C:\dl
                // and id X give C:\dl\X, and the folder is created only if it is not already
                // there.
                PathComplete = Path.Combine(PathDownload,SolicitudInfo.IdSolicitud);

                if (!Directory.Exists(PathComplete))
                {
                    Directory.CreateDirectory(PathComplete);
                }

                    // One client is reused for every package; each call gets its own
                    // OperationContextScope, so one package's header does not carry over to the
                    // next.
                    DescargaMasivaTercerosServiceClient servicio = new DescargaMasivaTercerosServiceClient();

                // Each pass has its own try, so one failed package does not stop the packages
                // after it.
                foreach (CLS_PaqueteInfo oPaquete in ListadoPaquetes.Paquetes)
                {
                    oPaqueteInfo = oPaquete;

                    try
                    {
                        // A failure building the token or signature is caught below for this
                        // package only, and the loop goes on.
                        string paramToken = GetToken(FileNamePfX, PasswordPfx);
                        PeticionDescargaMasivaTerceros peticionDescarga = new PeticionDescargaMasivaTerceros()
                        {
                            IdPaquete = oPaqueteInfo.IdPaquete,
                            RfcSolicitante = SolicitudInfo.RFCSolicitante,
                            Signature = SignatureDownloader(FileNamePfX, PasswordPfx)
                        };
                        using (new OperationContextScope((IContextChannel)servicio.InnerChannel))
                        {
                            HttpRequestMessageProperty httpRequestProperty = new HttpRequestMessageProperty();
                            httpRequestProperty.Headers["Authorization"] = "WRAP access_token=\"" + paramToken + "\"";
                            System.ServiceModel.OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = httpRequestProperty;
                            Stream Archivo;
                            RespuestaDescargaMasivaTerceros RespuestaDescarga = servicio.Descargar(peticionDescarga, out Archivo);

                            if (RespuestaDescarga == null)
                                throw new Exception(string.Format("No se recibió respuesta del servicio de descarga del IdPaquete:{0}{1}", oPaqueteInfo.IdPaquete, Environment.NewLine));
                            if (Archivo == null)
                                throw new Exception(string.Format("El servicio de descarga no incluyó archivo para este IdPaquete:{0}{1}", oPaqueteInfo.IdPaquete, Environment.NewLine));
                            // Only status code "5000" counts as success; any other code is
                            // reported with the service's message, and no file is written for that
                            // package.
                            if (RespuestaDescarga.CodEstatus != "5000")
                                throw new Exception(string.Format("El servicio de descarga devolvió un error al procesar la petición de {0} CodEstatus: {1} - {2}{3}", oPaqueteInfo.IdPaquete, RespuestaDescarga.CodEstatus, RespuestaDescarga.Mensaje, Environment.NewLine));

                            String ZipName, ArchivoDestino;
                            {
                                // The zip is named after the package id, so downloading the same
                                // package again replaces the earlier file, because File.Create
                                // overwrites.
                                ZipName = String.Format(@"{0}.zip", oPaqueteInfo.IdPaquete);
                                ArchivoDestino = String.Format(@"{0}", Path.Combine(PathComplete, ZipName));

                                // The whole response stream is copied into the new file before the
                                // result entry is added, so an entry exists only for a file that
                                // was fully copied.
                                FileStream fs = File.Create(ArchivoDestino);

                                Archivo.CopyTo(fs);
                                fs.Close();
                            }//Archivo Descargado


                            ListDescargue.Add(new CLS_DescargaInfo()
                            {
                                CodEstatus = RespuestaDescarga.CodEstatus,
                                Mensaje = RespuestaDescarga.Mensaje,
                                IdPaquete = oPaqueteInfo.IdPaquete,
                                IdSolicitud = SolicitudInfo.IdSolicitud,
                                RFCSolicitante = SolicitudInfo.RFCSolicitante,
                                NombreZip = ZipName,
                                RutaZip = ArchivoDestino,
                            });
                        }
                        // Lets the Windows Forms message loop handle pending events between
                        // packages, so a UI thread running this loop keeps responding during long
                        // downloads.
                        System.Windows.Forms.Application.DoEvents();
                    }
                    catch (Exception xcp)
                    {
                        // Errors are appended to whatever the caller passed in, never replacing
                        // it. Each thrown message ends with a newline, so two failed packages give
                        // two lines. A null starting value works the same way, because null plus a
                        // string is that string.
                        if (ErrorMssgOutput == "")
                            ErrorMssgOutput = xcp.Message;
                        else
                            ErrorMssgOutput = ErrorMssgOutput + xcp.Message;
                    }

                }

            }//try
            catch (Exception xcp)
            {
                // Reached for lookup, certificate or folder failures; the returned list then holds
                // whatever was collected so far, which is empty when the failure came before the
                // loop.
                if(ErrorMssgOutput=="")
                    ErrorMssgOutput = xcp.Message;
                else
                    ErrorMssgOutput = ErrorMssgOutput + xcp.Message;
            }

            return ListDescargue;
        }

        /// <summary>
        /// Downloads one package chosen by the caller, without the stored-verification lookup used
        /// by DownloadFromSWSAT. On any failure it returns an empty CLS_DescargaInfo, not null, and
        /// appends the message to ErrorMssgOutput, so callers must check the error text or the
        /// returned fields.
        /// </summary>
        public static CLS_DescargaInfo DownloadFromSWSATOneByOne(ref CLS_SolicitudInfo SolicitudInfo, string PathDownload, ref string ErrorMssgOutput, CLS_PaqueteInfo iPaquete)
        {
            string PathComplete;
            string ZipName, ArchivoDestino;

            CLS_DescargaInfo Descargue = new CLS_DescargaInfo();

            try
            {
                
                // Resolves the PFX first, since the token and signature calls read the PasswordPfx
                // it sets.
                FileNamePfX = GetOrCreatePFX();

                PathComplete = Path.Combine(PathDownload, SolicitudInfo.IdSolicitud);

                if (!Directory.Exists(PathComplete))
                {
                    Directory.CreateDirectory(PathComplete);
                }
                //**********************************************
                DescargaMasivaTercerosServiceClient servicio = new DescargaMasivaTercerosServiceClient();
                // The inner catch handles service and file errors; the outer catch handles
                // certificate and folder errors. Both append to ErrorMssgOutput in the same way.
                try
                {
                    string paramToken = GetToken(FileNamePfX, PasswordPfx);
                    
                    PeticionDescargaMasivaTerceros peticionDescarga = new PeticionDescargaMasivaTerceros()
                    {
                        IdPaquete = iPaquete.IdPaquete,
                        RfcSolicitante = SolicitudInfo.RFCSolicitante,
                        Signature = SignatureDownloader(FileNamePfX, PasswordPfx)
                    };
                    using (new OperationContextScope((IContextChannel)servicio.InnerChannel))
                    {
                        HttpRequestMessageProperty httpRequestProperty = new HttpRequestMessageProperty();
                        httpRequestProperty.Headers["Authorization"] = "WRAP access_token=\"" + paramToken + "\"";
                        System.ServiceModel.OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = httpRequestProperty;
                        Stream Archivo;
                        // Descargar returns the status object and passes the package content back
                        // through the out stream; both must be non-null for the checks below to
                        // pass.
                        RespuestaDescargaMasivaTerceros RespuestaDescarga = servicio.Descargar(peticionDescarga, out Archivo);

                        if (RespuestaDescarga == null)
                            throw new Exception(string.Format("No se recibió respuesta del servicio de descarga del IdPaquete:{0}{1}", iPaquete.IdPaquete, Environment.NewLine));
                        if (Archivo == null)
                            throw new Exception(string.Format("El servicio de descarga no incluyó archivo para este IdPaquete:{0}{1}", iPaquete.IdPaquete, Environment.NewLine));
                        // Same success rule as the batch download: only "5000" is accepted.
                        if (RespuestaDescarga.CodEstatus != "5000")
                            throw new Exception(string.Format("El servicio de descarga devolvió un error al procesar la petición de {0} CodEstatus: {1} - {2}{3}", iPaquete.IdPaquete, RespuestaDescarga.CodEstatus, RespuestaDescarga.Mensaje, Environment.NewLine));

                        
                        {
                            ZipName = String.Format(@"{0}.zip", iPaquete.IdPaquete);
                            ArchivoDestino = String.Format(@"{0}", Path.Combine(PathComplete, ZipName));

                            FileStream fs = File.Create(ArchivoDestino);

                            Archivo.CopyTo(fs);
                            fs.Close();
                        }

                        // Replaces the empty placeholder only after the file has been written, so
                        // a call that fails earlier still returns the empty object.
                        Descargue = new CLS_DescargaInfo()
                        {
                            CodEstatus = RespuestaDescarga.CodEstatus,
                            Mensaje = RespuestaDescarga.Mensaje,
                            IdPaquete = iPaquete.IdPaquete,
                            IdSolicitud = SolicitudInfo.IdSolicitud,
                            RFCSolicitante = SolicitudInfo.RFCSolicitante,
                            NombreZip = ZipName,
                            RutaZip = ArchivoDestino,
                        };
                    }

                    // Pumps UI messages after the download, as the batch loop does between
                    // packages.
                    System.Windows.Forms.Application.DoEvents();

                }
                catch (Exception xcp)
                {
                    if (ErrorMssgOutput == "")
                        ErrorMssgOutput = xcp.Message;
                    else
                        ErrorMssgOutput = ErrorMssgOutput + xcp.Message;
                }
                

            }//try
            catch (Exception xcp)
            {
                if (ErrorMssgOutput == "")
                    ErrorMssgOutput = xcp.Message;
                else
                    ErrorMssgOutput = ErrorMssgOutput + xcp.Message;
            }
            // Holds either the filled result or the empty object created at the start; it is never
            // null.
            return Descargue;
        }
        //***********************************************************
        //***********************************************************
        public static global::AuditaNET.Downloader.SignatureType SignatureDownloader(string path, string password)
        {
            //Obtiene certificado
            X509Certificate2 file_cer = new X509Certificate2(path, password, X509KeyStorageFlags.DefaultKeySet);
            // Third copy of the signature builder, typed for the Downloader proxy; it loads the
            // PFX from disk on every call, which means once per package in DownloadFromSWSAT.
            global::AuditaNET.Downloader.SignatureType Signature = new global::AuditaNET.Downloader.SignatureType();
            Signature.SignedInfo = new global::AuditaNET.Downloader.SignedInfoType();
            Signature.SignedInfo.CanonicalizationMethod = new global::AuditaNET.Downloader.CanonicalizationMethodType();
            Signature.SignedInfo.CanonicalizationMethod.Algorithm = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";
            Signature.SignedInfo.SignatureMethod = new global::AuditaNET.Downloader.SignatureMethodType();
            Signature.SignedInfo.SignatureMethod.Algorithm = "http://www.w3.org/2000/09/xmldsig#rsa-sha1";
            Signature.SignedInfo.Reference = new global::AuditaNET.Downloader.ReferenceType()
            {
                DigestMethod = new global::AuditaNET.Downloader.DigestMethodType()
                {
                    Algorithm = "http://www.w3.org/2000/09/xmldsig#sha1",
                },
                DigestValue = file_cer.GetCertHash(),
            };
            Signature.SignatureValue = file_cer.GetPublicKey();
            Signature.KeyInfo = new global::AuditaNET.Downloader.KeyInfoType()
            {
                X509Data = new global::AuditaNET.Downloader.X509DataType()
                {
                    X509IssuerSerial = new global::AuditaNET.Downloader.X509IssuerSerialType()
                    {
                        X509IssuerName = file_cer.IssuerName.Name,
                        X509SerialNumber = file_cer.GetSerialNumberString(),
                    },
                    X509Certificate = file_cer.RawData,
                },
            };
            return Signature;
        }
        //***********************************************************
        //***********************************************************
        public static string GetToken(string FileName, string Pass)
        {
            X509Certificate2 cert;
            // Authenticates by presenting the PFX certificate as the WCF client credential; the
            // returned string is the token the other calls place in a WRAP Authorization header.
            AutenticacionClient aca = new AutenticacionClient();
            X509Certificate2 Cert = new System.Security.Cryptography.X509Certificates.X509Certificate2(FileName, Pass, System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.DefaultKeySet);
            cert = Cert;
            aca.ClientCredentials.ClientCertificate.Certificate = cert;
            // Exceptions from loading the certificate or from the service are not caught here;
            // they reach the calling workflow's catch.
            string token = aca.Autentica();
            return token;
        }
        //***********************************************************
        //***********************************************************
        public static string GetOrCreatePFX()
        {
            string PFXFilePath;
            try
            {
                // Asks CLS_FIEL_BAL for the current PFX bundle; a null result means no valid
                // certificate and becomes an exception.
                CLS_FIEL_BAL _FIEL_BAL_ = new CLS_FIEL_BAL();
                CLS_FIEL_Info.PfxBundle MyPfx = _FIEL_BAL_.GetPfx();

                if (MyPfx == null)
                    throw new Exception("No se encontro el certificado vigente");

                // SaveToDisk runs before the path is returned, because every caller opens that
                // path with X509Certificate2 right afterwards.
                MyPfx.SaveToDisk();
                // The rest of the class depends on this side effect: the static password is set
                // here, not by the callers.
                PasswordPfx = MyPfx.Password;
                PFXFilePath = MyPfx.PfxFilePath;

            }
            catch (Exception xcp)
            {
                // Every failure, including the null case above, is rethrown with a prefix plus the
                // inner message text only; the inner exception object is not attached.
                throw new Exception(string.Format("No se pudo resolver el archivo .PFX. {0}", xcp.Message));
            }

            return PFXFilePath;
        }
        //***********************************************************
        //***********************************************************
        public static byte[] CerKey2Pfx(byte[] DataCer, byte[] DataKey, string keyPass)
        {
            // Builds PKCS#12 bytes from certificate bytes and an encrypted private key, protecting
            // the bundle with the same password that decrypts the key.
            try
            {
                X509Certificate2 certificate = new X509Certificate2(DataCer);
                // BouncyCastle decrypts the key with keyPass; a wrong password or unreadable key
                // throws here, and the method returns null.
                AsymmetricKeyParameter privateKey = PrivateKeyFactory.DecryptKey(keyPass.ToCharArray(), new MemoryStream(DataKey));

                // The .NET certificate is converted to its BouncyCastle form so it can be stored
                // as the chain entry next to the key.
                X509CertificateEntry[] certificateEntry = new X509CertificateEntry[] { new X509CertificateEntry(new Org.BouncyCastle.X509.X509Certificate(DotNetUtilities.FromX509Certificate(certificate).CertificateStructure)) };
                Pkcs12Store store = new Pkcs12Store();
                // The key entry uses an empty alias and a chain of exactly one certificate.
                store.SetKeyEntry(String.Empty, new AsymmetricKeyEntry(privateKey), certificateEntry);
                byte[] pfx;

                using (var ms = new MemoryStream())
                {
                    // A new SecureRandom supplies the salt, so two calls with the same input give
                    // different bytes.
                    store.Save(ms, keyPass.ToCharArray(), new SecureRandom());
                    pfx = ms.ToArray();
                }

                // Re-encodes the saved output with definite lengths throughout; the password is
                // needed again to recompute the integrity MAC over the new encoding.
                return Pkcs12Utilities.ConvertToDefiniteLength(pfx, keyPass.ToCharArray());
            }
            catch (Exception)
            {
                // Any failure, including a null keyPass, returns null instead of throwing.
                return null;
            }
        }

        /// <summary>
        /// Returns an empty string when a window titled "_TextForm - code" already exists and has
        /// been brought forward; otherwise it returns that title for the caller to use. For
        /// example, "Facturas" and "7" give "Facturas - 7".
        /// </summary>
        public string CreateTagForm(string _TextForm, string code)
        {
            string Title = String.Format("{0} - {1}", _TextForm, code);
            // The window search runs once per process with this name but does not depend on which
            // process is current, so it only matters that at least one exists; with none, the
            // title is returned without searching.
            foreach (Process proc in Process.GetProcessesByName("xpwc"))
            {
                // FindWindow matches the exact title against any top-level window, and 0 means no
                // match.
                int hWnd = FindWindow(null, Title);
                if (hWnd != 0)
                {
                    try
                    {
                        SetForegroundWindow(hWnd);
                        // Brings the window to the front, then restores it; the empty catch makes
                        // sure a failure here does not prevent the early return.
                        ShowWindow((IntPtr)hWnd, 9);//restore window 
                    }
                    catch
                    { }
                    return string.Empty;
                }
            }
            // Reached when no matching window was found, telling the caller it may open a new one
            // with this title.
            return Title;
        }

#pragma warning disable IDE1006 // Naming Styles
    }
#pragma warning restore IDE1006 // Naming Styles
}
