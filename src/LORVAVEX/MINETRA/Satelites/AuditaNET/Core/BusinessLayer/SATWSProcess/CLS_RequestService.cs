/*
 * Sends XML requests to a remote web service through the generated Service client class in the
 * RequestService namespace, and reads values back from the XML it returns. A caller first builds a
 * request with CreateXML_Call, which encrypts every attribute value through EncryptContent and
 * nests it under an AuditaNET_Procesos root. The caller then passes the request to one of the
 * wrapper methods. Each wrapper opens its own Service, applies a fixed UserAgent and the optional
 * WebProxy, converts the request with GetXmlDocument, and parses the reply string back into an
 * XDocument. GetValueAttrib then walks an element path in the reply and decrypts the attribute it
 * reaches. The only instance state is the WebProxy, which the constructor loads from client
 * configuration; the static helpers at the end chain these steps into single yes/no or id queries.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Xml;
    using System.Xml.Linq;
    using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
    using LORVAVEX.PROCNASA.BusinessLayer;
    using LORVAVEX.PROCNASA.GLOBAL;

    /// <summary>
    /// clase para consumir el webservice proporcionado por el SAT
    /// para la recuperación masiva de XML
    /// </summary>
    public class CLS_RequestService
    {
        /// <summary>
        /// Backing field for Proxy; it stays null when the client configuration names no proxy
        /// server, and the wrappers then leave the Service's own proxy setting untouched.
        /// </summary>
        private WebProxy _Proxy;
        #region constructor
        /// <summary>
        /// constructor
        /// </summary>
        public CLS_RequestService()
        {
            // _Proxy is null in every new instance, so setWebProxy runs on every construction and
            // reads the client configuration again; the helpers below create a new instance per
            // call and so repeat that read each time.
            if (Proxy == null)
                this.setWebProxy();
        }
        #endregion

        #region Propiedades
        /// <summary>
        /// <value>Objeto Proxy de red</value>
        /// </summary>
        public WebProxy Proxy
        {
            get { return this._Proxy; }
            // A caller may replace or clear the proxy after construction; setting null makes later
            // wrapper calls skip the proxy assignment.
            set { _Proxy = value; }
        }
        #endregion
        #region Métodos

        /// <summary>
        /// Recibe el XML de ExistRequestSAT y responde con lo recibido
        /// </summary>
        /// <param name="xd"></param>
        /// <returns></returns>
        public XDocument ExistRequestSAT(XDocument xd)
        {
            string resp = string.Empty;
            // A new Service is created per call and disposed by the using block after its single
            // request, so no client object is shared between calls or threads through this class.
            using (LORVAVEX.MINETRA.Satelites.AuditaNET.Core.RequestService.Service Service = new LORVAVEX.MINETRA.Satelites.AuditaNET.Core.RequestService.Service())
            {
                Service.UserAgent = "Auditanet v1.0";
                // Only a non-null proxy overrides the client's default, which keeps the machine or
                // framework proxy behaviour when configuration has none.
                if (Proxy != null)
                    Service.Proxy = Proxy;

                 // The generated client takes an XmlDocument, so the LINQ to XML request is
                 // converted first; the reply arrives as a raw string.
                 resp = Service.ExistRequestSAT(GetXmlDocument(xd));
            }
            // Nothing is caught here: a network or service fault propagates from the call above,
            // and XDocument.Parse throws if the reply is null or not well-formed XML.
            return XDocument.Parse(resp);
        }
        /// <summary>
        /// Recibe el XML de GetRequestSAT y responde con lo recibido
        /// </summary>
        /// <param name="xd"></param>
        /// <returns></returns>
        public XDocument GetRequestSAT(XDocument xd)
        {
            string resp = string.Empty;
            using (LORVAVEX.MINETRA.Satelites.AuditaNET.Core.RequestService.Service Service = new LORVAVEX.MINETRA.Satelites.AuditaNET.Core.RequestService.Service())
            {
                Service.UserAgent = "Auditanet v1.0";
                if (Proxy != null)
                    Service.Proxy = Proxy;

                // Same pattern as ExistRequestSAT; GetRequestIdOnServer uses this call to map a
                // local request id to the server's id.
                resp = Service.GetRequestSAT(GetXmlDocument(xd));
            }
            return XDocument.Parse(resp);
        }
        /// <summary>
        /// Recibe el XML de GetDownloadSAT y responde con lo recibido
        /// </summary>
        /// <param name="xd"></param>
        /// <returns></returns>
        public XDocument GetDownloadSAT(XDocument xd)
        {
            string resp = string.Empty;
            using (LORVAVEX.MINETRA.Satelites.AuditaNET.Core.RequestService.Service Service = new LORVAVEX.MINETRA.Satelites.AuditaNET.Core.RequestService.Service())
            {
                Service.UserAgent = "Auditanet v1.0";
                if (Proxy != null)
                    Service.Proxy = Proxy;

                // Same request, proxy and parse pattern as the wrappers above, with only the
                // remote method changing.
                resp = Service.GetDownloadSAT(GetXmlDocument(xd));
            }
            return XDocument.Parse(resp);
        }
        /// <summary>
        /// Recibe el XML de GetClientSAT y responde con lo recibido
        /// </summary>
        /// <param name="xd"></param>
        /// <returns></returns>
        public XDocument GetClientSAT(XDocument xd)
        {
            string resp = string.Empty;
            using (LORVAVEX.MINETRA.Satelites.AuditaNET.Core.RequestService.Service Service = new LORVAVEX.MINETRA.Satelites.AuditaNET.Core.RequestService.Service())
            {
                Service.UserAgent = "Auditanet v1.0";
                if (Proxy != null)
                    Service.Proxy = Proxy;

                // CanBackupOnServer and CanUseAnalysisByWS both reach the server through this
                // call.
                resp = Service.GetClientSAT(GetXmlDocument(xd));
            }
            return XDocument.Parse(resp);
        }
        /// <summary>
        /// Recibe el XML de GetPackageBackSAT y responde con lo recibido
        /// </summary>
        /// <param name="xd"></param>
        /// <returns></returns>
        public XDocument GetPackageBackSAT(XDocument xd)
        {
            string resp = string.Empty;
            using (LORVAVEX.MINETRA.Satelites.AuditaNET.Core.RequestService.Service Service = new LORVAVEX.MINETRA.Satelites.AuditaNET.Core.RequestService.Service())
            {
                Service.UserAgent = "Auditanet v1.0";
                if (Proxy != null)
                    Service.Proxy = Proxy;

                // ExistPackageOnServer reaches the server through this call, sending the
                // ExistPackageSAT name as the file name.
                resp = Service.GetPackageBackSAT(GetXmlDocument(xd));
            }
            return XDocument.Parse(resp);
        }
        /// <summary>
        /// Recibe el XML de GetFilePackageBackSAT para
        /// que se descargue el archivo que se encuentra en el Servidor 
        /// </summary>
        /// <param name="xd"></param>
        /// <returns></returns>
        public byte[] GetFilePackageBackSAT(XDocument xd, ref string ErrorMssg)
        {
            byte[] resp;
            using (LORVAVEX.MINETRA.Satelites.AuditaNET.Core.RequestService.Service Service = new LORVAVEX.MINETRA.Satelites.AuditaNET.Core.RequestService.Service())
            {
                Service.UserAgent = "Auditanet v1.0";
                if (Proxy != null)
                    Service.Proxy = Proxy;

                // ErrorMssg is passed by ref straight to the client, so whatever error text the
                // service sets reaches the caller; the returned bytes are not parsed or checked
                // here.
                resp = Service.GetFilePackageBackSAT(GetXmlDocument(xd), ref ErrorMssg);
            }
            return resp;
        }
        /// <summary>
        /// Recibe el XML de SaveRequestSAT y responde con lo recibido
        /// </summary>
        /// <param name="xd"></param>
        /// <returns></returns>
        public XDocument SaveRequestSAT(XDocument xd)
        {
            string resp = string.Empty;
            using (LORVAVEX.MINETRA.Satelites.AuditaNET.Core.RequestService.Service Service = new LORVAVEX.MINETRA.Satelites.AuditaNET.Core.RequestService.Service())
            {
                Service.UserAgent = "Auditanet v1.0";
                if (Proxy != null)
                    Service.Proxy = Proxy;

                resp = Service.SaveRequestSAT(GetXmlDocument(xd));
            }
            return XDocument.Parse(resp);
        }
        /// <summary>
        /// Recibe el XML de SaveDownloadSAT y responde con lo recibido
        /// </summary>
        /// <param name="xd"></param>
        /// <returns></returns>
        public XDocument SaveDownloadSAT(XDocument xd)
        {
            string resp = string.Empty;
            using (LORVAVEX.MINETRA.Satelites.AuditaNET.Core.RequestService.Service Service = new LORVAVEX.MINETRA.Satelites.AuditaNET.Core.RequestService.Service())
            {
                Service.UserAgent = "Auditanet v1.0";
                if (Proxy != null)
                    Service.Proxy = Proxy;

                resp = Service.SaveDownloadSAT(GetXmlDocument(xd));
            }
            return XDocument.Parse(resp);
        }
        /// <summary>
        /// Recibe el XML de SaveRecordPackageSAT y responde con lo recibido
        /// </summary>
        /// <param name="xd"></param>
        /// <returns></returns>
        public XDocument SaveRecordPackageSAT(XDocument xd)
        {
            string resp = string.Empty;
            using (LORVAVEX.MINETRA.Satelites.AuditaNET.Core.RequestService.Service Service = new LORVAVEX.MINETRA.Satelites.AuditaNET.Core.RequestService.Service())
            {
                Service.UserAgent = "Auditanet v1.0";
                if (Proxy != null)
                    Service.Proxy = Proxy;

                resp = Service.SaveRecordPackageSAT(GetXmlDocument(xd));
            }
            return XDocument.Parse(resp);
        }
        /// <summary>
        /// Recibe el XML de SavePackageBackSAT y responde con lo recibido
        /// </summary>
        /// <param name="xd"></param>
        /// <returns></returns>
        public XDocument SavePackageBackSAT(XDocument xd, byte[] contentFile)
        {
            string resp = string.Empty;
            using (LORVAVEX.MINETRA.Satelites.AuditaNET.Core.RequestService.Service Service = new LORVAVEX.MINETRA.Satelites.AuditaNET.Core.RequestService.Service())
            {
                Service.UserAgent = "Auditanet v1.0";
                if (Proxy != null)
                    Service.Proxy = Proxy;

                // The only wrapper that sends a binary payload; contentFile travels beside the XML
                // request without passing through EncryptContent.
                resp = Service.SavePackageBackSAT(GetXmlDocument(xd), contentFile);
            }
            return XDocument.Parse(resp);
        }
        /// <summary>
        /// Recibe el XML de UpdateRequestSAT y responde con lo recibido
        /// </summary>
        /// <param name="xd"></param>
        /// <returns></returns>
        public XDocument UpdateRequestSAT(XDocument xd)
        {
            string resp = string.Empty;
            using (LORVAVEX.MINETRA.Satelites.AuditaNET.Core.RequestService.Service Service = new LORVAVEX.MINETRA.Satelites.AuditaNET.Core.RequestService.Service())
            {
                Service.UserAgent = "Auditanet v1.0";
                if (Proxy != null)
                    Service.Proxy = Proxy;

                // UpdateStatusRequestOnServer sends its status change through this call.
                resp = Service.UpdateRequestSAT(GetXmlDocument(xd));
            }
            return XDocument.Parse(resp);
        }
        /// <summary>
        /// Recibe el XML de FindDownloadsSAT y responde con lo recibido
        /// </summary>
        /// <param name="xd"></param>
        /// <returns></returns>
        public XDocument FindDownloadsSAT(XDocument xd)
        {
            string resp = string.Empty;
            using (LORVAVEX.MINETRA.Satelites.AuditaNET.Core.RequestService.Service Service = new LORVAVEX.MINETRA.Satelites.AuditaNET.Core.RequestService.Service())
            {
                Service.UserAgent = "Auditanet v1.0";
                if (Proxy != null)
                    Service.Proxy = Proxy;

                // Same pattern as the other XDocument wrappers; the reply is handed back unread.
                resp = Service.FindDownloadsSAT(GetXmlDocument(xd));
            }
            return XDocument.Parse(resp);
        }
        /// <summary>
        /// Obtiene el valor de un atributo de un Elemento
        /// </summary>
        /// <param name="XD"></param>
        /// <param name="tree"></param>
        /// <returns></returns>
        public string GetValueAttrib(XDocument XD, params string[] tree)
        {
            // tree lists the root element name first, then child element names, and ends with an
            // attribute name. For example, {"AuditaNET_Procesos","RFC","Success","Registros"}
            // resolves the root, then RFC, then Success, then reads the Registros attribute of
            // Success.
            XElement xElem = null;
            int x = 0;
            string result = string.Empty;
            foreach (string y in tree)
            {
                // The first name is looked up on the document itself, so it must match the root
                // element exactly or the method returns an empty string.
                if (x == 0) // es el primero
                    xElem = XD.Element(y);
                else if (x == tree.Length - 1)
                {
                    //es el último
                    if (xElem.Attributes(y).Count() == 0)
                        return string.Empty;
                    // Count is checked before Attribute(y) is read, so a missing attribute yields
                    // an empty string rather than a null reference on .Value.
                    result = xElem.Attribute(y).Value;
                    break;
                }
                else
                    xElem = xElem.Element(y);
                x++;
                // Checked after every step, so a missing element at any level ends the walk with
                // an empty string, and that early return skips DecryptContent.
                if (xElem == null)
                    return string.Empty;
            }
            // The attribute text is passed through DecryptContent, so callers receive plain text
            // as long as the stored value decrypts.
            return DecryptContent(result);
        }
        /// <summary>
        /// Método para crear el XML para consumir los métodos del WebService
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="DataEntity"></param>
        /// <returns></returns>
        public XDocument CreateXML_Call(string TableName, Dictionary<string, string> DataEntity)
        {
            // Builds AuditaNET_Procesos with three children: Peticion, which holds the Seguridad
            // and SolicitudDeDescarga attributes; ListaArchivosFiscales, which holds TableName;
            // and ListaOperaciones, which holds one Operacion carrying the caller's fields.
            XDocument XD = new XDocument(new XDeclaration("1.0", "utf-8", null));
            XElement xAV = new XElement("AuditaNET_Procesos");
            XElement xPeticion = new XElement("Peticion");
            XElement xSeguridad = new XElement("Seguridad");
            //--------- Llaves encriptadas ------
            string _llaveAES_1 = EncryptContent(LORVAVEX.PROCNASA.BusinessLayer.CLS_Encryption.AES256_Decrypt("A31p6/73WBfRge/OgI7iZycTVsoBc5TpP7fSVWBcnNC5TR2ndnQQlSN6FzMJekzt8IMMdMHIs9m/qqwBJEH2WaLJm/fXr0wZNmjARwQoyDAHz79lDtfXWTWwsOcE/Ops"));
            // Each of these values passes through AES256_Decrypt and is then re-encrypted with
            // EncryptContent, so the Key, RFC and SecretKey attributes carry the same encrypted
            // form as every other field.
            string _llaveAES_2 = EncryptContent(LORVAVEX.PROCNASA.BusinessLayer.CLS_Encryption.AES256_Decrypt("n3bCqanghJXCNkLxJwIBTXFBDB+kUEshPDJ2kD2tu7mzs8wXeOyXOhnEK42asRTNNAMMF6oIhAAhe5bjymlLe/DTh2cP4uc1dfLiVqd4St3yGHVRNH8E/0Vb"));
            string _llaveAES_3 = EncryptContent(LORVAVEX.PROCNASA.BusinessLayer.CLS_Encryption.AES256_Decrypt("R2wyzquwjKibzo3PJ9vC65gwVfj5noMYPMbw+RH5e3SGjKK6XtP9eyACaP1fja5Vsr2mPt6+ZBEl6Z1JktEH+JlZCar4Szxcv+x5IWXpFCe3ERYLKgYSiiSa"));
            // The timestamp is local time in 24-hour form with no time zone offset, taken when the
            // request is built rather than when it is sent.
            string _fechaHora = EncryptContent(DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss"));
            // The license and project codes are read from CONFIG on every call, so changes to them
            // show up in the next request without recreating the object.
            string _LicenseCode = EncryptContent(CONFIG.LicenseCode);
            string _ProjCode = EncryptContent(CONFIG.ProjectCode);
            XAttribute aKey = new XAttribute("Key", _llaveAES_1);
            XAttribute aRfc = new XAttribute("RFC", _llaveAES_2);
            xSeguridad.Add(aKey, aRfc);
            XElement xSolicitudDeDescarga = new XElement("SolicitudDeDescarga");
            XAttribute aSecretKey = new XAttribute("SecretKey", _llaveAES_3);
            XAttribute aTimeStamp = new XAttribute("TimeStamp", _fechaHora);
            XAttribute aLicenseCode = new XAttribute("LicenseCode", _LicenseCode);
            XAttribute aProjCode = new XAttribute("ProjCode", _ProjCode);
            xSolicitudDeDescarga.Add(aSecretKey, aTimeStamp, aLicenseCode, aProjCode);
            xPeticion.Add(xSeguridad, xSolicitudDeDescarga);
            XElement afL = new XElement("ListaArchivosFiscales");
            XElement afI = new XElement("ArchivoFiscal");
            // The helpers below pass names such as BR_UpdateRequest, GetClientSAT and
            // ExistPackageSAT here; the name travels encrypted in Nombre.
            XAttribute afIN = new XAttribute("Nombre", EncryptContent(TableName));
            afI.Add(afIN);
            afL.Add(afI);
            XElement xListaOperaciones = new XElement("ListaOperaciones");
            XElement xOperacion = new XElement("Operacion");
            // One attribute per dictionary entry, in enumeration order; only values are encrypted,
            // while keys become attribute names as written, so a key that is not a valid XML name
            // makes the XAttribute constructor throw, and an empty dictionary gives an Operacion
            // with no attributes.
            XAttribute[] atts = new XAttribute[DataEntity.Keys.Count];
            int attIndex = 0;
            foreach (KeyValuePair<string, string> kvp in DataEntity)
            {
                atts[attIndex++] = new XAttribute(kvp.Key, EncryptContent(kvp.Value));
            }
            xOperacion.Add(atts);
            xListaOperaciones.Add(xOperacion);
            // The order of the three children is fixed here: Peticion, then the file list, then
            // the operations.
            xAV.Add(xPeticion, afL, xListaOperaciones);
            XD.Add(xAV);
            return XD;
        }
        /// <summary>
        /// Convierte XDocument a XmlDocument
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        public static XmlDocument GetXmlDocument(XDocument document)
        {
            XmlDocument xmlDocument;
            // Loading through the reader yields only the node tree, so the declaration is rebuilt
            // afterwards from document.Declaration and inserted ahead of the first node.
            using (XmlReader reader = document.CreateReader())
            {
                xmlDocument = new XmlDocument();
                xmlDocument.Load(reader);
                if (document.Declaration != null)
                {
                    XmlDeclaration xmldecl = xmlDocument.CreateXmlDeclaration(
                    document.Declaration.Version,
                    document.Declaration.Encoding,
                    document.Declaration.Standalone);
                    // InsertBefore with FirstChild puts the declaration at the very top, where the
                    // XML rules require it.
                    xmlDocument.InsertBefore(xmldecl, xmlDocument.FirstChild);
                }
            }
            return xmlDocument;
        }
        /// <summary>
        /// Método para desencriptar el XML / Información
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static string DecryptContent(string content)
        {
            string _content = content;
            // A thin pass-through to CLS_Encryption.Decrypt; GetValueAttrib relies on it to undo
            // the encryption of reply attributes.
            string result = CLS_Encryption.Decrypt(_content);
            return result;
        }
        /// <summary>
        /// Método para encriptar el XML / Información
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static string EncryptContent(string content)
        {
            string _content = content;
            // Every attribute value that CreateXML_Call writes goes through here, including the
            // timestamp and the configuration codes.
            string result = CLS_Encryption.Encrypt(_content);
            return result;
        }
        /// <summary>
        /// Obtiene el archivo de bytes
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public byte[] GetDataFile(string FileName)
        {
            string _FileName = FileName;
            // Reading is delegated entirely to CLS_FileAccess, which decides what happens for a
            // missing file.
            byte[] content = LORVAVEX.PROCNASA.BusinessLayer.CLS_FileAccess.GetFileAsByteArray(_FileName);
            return content;
        }
        /// <summary>
        /// Crear archivo físico y sus datos en byte[]
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="Content"></param>
        public void CreateFile(string FileName, byte[] Content)
        {
            string _FileName = FileName;
            byte[] _Content = Content;
            // Writing is delegated to CLS_FileAccess.WriteFile, with the same file name and bytes
            // the caller passed in.
            bool result = LORVAVEX.PROCNASA.BusinessLayer.CLS_FileAccess.WriteFile(_FileName, _Content);
        }
        /// <summary>
        /// Método que actualiza estado de la solicitud en el servidor
        /// </summary>
        /// <param name="SATWSSolicitudInfo"></param>
        /// <param name="_Estatus"></param>
        public bool UpdateStatusRequestOnServer(CLS_SolicitudInfo SATWSSolicitudInfo, string _Estatus)
        {
            CLS_RequestService _CLS_RequestService;
            Dictionary<string, string> _EntityDataCli;
            int _IdSolicitud;
            XDocument _XMLResponse;
            XDocument _XMLRequest;
            string ErrorMssg, _StatusRequest;
            bool _trans;
            try
            {
                _EntityDataCli = new Dictionary<string, string>();
                _EntityDataCli.Add("Estatus", _Estatus);
                // The server id needs its own round trip first, since the update request
                // identifies the request by IdSolicitud and not by the local id.
                _IdSolicitud = this.GetRequestIdOnServer(SATWSSolicitudInfo);
                _EntityDataCli.Add("IdSolicitud", _IdSolicitud.ToString());
                // A new instance is used instead of this, so the proxy is loaded again from
                // configuration and any proxy set on this object is not used.
                _CLS_RequestService = new CLS_RequestService();
                _XMLRequest = _CLS_RequestService.CreateXML_Call("BR_UpdateRequest", _EntityDataCli);
                _XMLResponse = _CLS_RequestService.UpdateRequestSAT(_XMLRequest);
                // Registros must convert to an int above zero for the method to return true; "0"
                // gives false.
                _StatusRequest = _CLS_RequestService.GetValueAttrib(_XMLResponse, new string[] { "AuditaNET_Procesos", "RFC", "Success", "Registros" });
                ErrorMssg = _CLS_RequestService.GetValueAttrib(_XMLResponse, new string[] { "AuditaNET_Procesos", "RFC", "Success", "Errores" });
                // The exception is caught just below, so the server's error text is discarded and
                // only false reaches the caller.
                if (!string.IsNullOrEmpty(ErrorMssg))
                    throw new Exception(ErrorMssg);
                // When Registros is missing, GetValueAttrib returns an empty string,
                // Convert.ToInt32 throws FormatException, and the catch turns that into false as
                // well.
                _trans = System.Convert.ToInt32(_StatusRequest) > 0;
            }
            catch (System.Exception)
            {
                // Any failure, whether from the id lookup, the network, XML parsing or number
                // conversion, ends here as false and not as an exception.
                _trans = false;
            }
            return _trans;
        }
        /// <summary>
        /// Obtiene el Id de la petición relacionado al servidor
        /// </summary>
        /// <param name="SATWSSolicitudInfo"></param>
        /// <returns></returns>
        public int GetRequestIdOnServer(CLS_SolicitudInfo SATWSSolicitudInfo)
        {
            try {
                Dictionary<String, String> _EntityDataCli = new Dictionary<string, string>();
                // The local IdSolicitud is sent as proID, with BR_UpdateRequest as the file name
                // but routed through GetRequestSAT.
                _EntityDataCli.Add("proID", SATWSSolicitudInfo.IdSolicitud);
                CLS_RequestService _CLS_RequestService = new CLS_RequestService();
                XDocument _XMLRequest = _CLS_RequestService.CreateXML_Call("BR_UpdateRequest", _EntityDataCli);
                XDocument _XMLResponse = _CLS_RequestService.GetRequestSAT(_XMLRequest);
                // Registros in the reply is read as the server id; Errores is not checked here,
                // and a missing or non-numeric value makes Convert.ToInt32 throw.
                return System.Convert.ToInt32(_CLS_RequestService.GetValueAttrib(_XMLResponse, new string[] { "AuditaNET_Procesos", "RFC", "Success", "Registros" }));
            }
            catch (Exception ex) {
                // Rethrown, so unlike UpdateStatusRequestOnServer, a failure here reaches the
                // caller, which catches it itself.
                throw ex;
            }
        }
        /// <summary>
        /// Determina si un cliente puede o no hacer uso del respaldo en el servidor
        /// </summary>
        /// <param name="RFC"></param>
        /// <returns></returns>
        public static bool CanBackupOnServer(string RFC)
        {
            try {
                Dictionary<string, string> _EntityDataCli = new Dictionary<string, string>();
                _EntityDataCli.Add("RFC", RFC);
                // The RFC and the module code RESP_SERVER are sent together, so the server answers
                // for that pair.
                _EntityDataCli.Add("ModuleCode", "RESP_SERVER");
                CLS_RequestService _CLS_RequestService = new CLS_RequestService();
                XDocument _XMLRequest = _CLS_RequestService.CreateXML_Call("GetClientSAT", _EntityDataCli);
                XDocument _XMLResponse = _CLS_RequestService.GetClientSAT(_XMLRequest);
                string _Registros = _CLS_RequestService.GetValueAttrib(_XMLResponse, new string[] { "AuditaNET_Procesos", "RFC", "Success", "Registros" }),
                        ErrorMssg = _CLS_RequestService.GetValueAttrib(_XMLResponse, new string[] { "AuditaNET_Procesos", "RFC", "Success", "Errores" });
                // A non-empty Errores reaches the caller as an Exception carrying the server's
                // text, since the catch below rethrows.
                if (!string.IsNullOrEmpty(ErrorMssg)) throw new Exception(ErrorMssg);
                // A Registros value above zero means the client may use the feature; "0" means it
                // may not.
                return System.Convert.ToInt32(_Registros) > 0;
            }
            catch (Exception ex) {
                throw ex;
            }
        }
        /// <summary>
        /// Checa si existe un paquete en el servidor
        /// </summary>
        /// <param name="PackageId"></param>
        /// <returns></returns>
        public static bool ExistPackageOnServer(string PackageId)
        {
            try
            {
                var _EntityDataCli = new Dictionary<string, string>();
                // The package id is sent as PkgId, and the request goes through GetPackageBackSAT
                // under the ExistPackageSAT name.
                _EntityDataCli.Add("PkgId", PackageId);
                var _CLS_RequestService = new CLS_RequestService();
                var _XMLRequest = _CLS_RequestService.CreateXML_Call("ExistPackageSAT", _EntityDataCli);
                var _XMLResponse = _CLS_RequestService.GetPackageBackSAT(_XMLRequest);
                string _Registros = _CLS_RequestService.GetValueAttrib(_XMLResponse, new string[] { "AuditaNET_Procesos", "RFC", "Success", "Registros" }),
                        ErrorMssg = _CLS_RequestService.GetValueAttrib(_XMLResponse, new string[] { "AuditaNET_Procesos", "RFC", "Success", "Errores" });
                if (!string.IsNullOrEmpty(ErrorMssg)) throw new Exception(ErrorMssg);
                // As with the other helpers, Errores is checked before Registros, so a server
                // error is raised even when Registros is present.
                return System.Convert.ToInt32(_Registros) > 0;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Determina si un cliente puede o no hacer uso del calculo del análisis en línea
        /// </summary>
        /// <param name="RFC"></param>
        /// <returns></returns>
        public static bool CanUseAnalysisByWS(string RFC)
        {
            try
            {
                var _EntityDataCli = new Dictionary<string, string>();
                _EntityDataCli.Add("RFC", RFC);
                // The request is built exactly as in CanBackupOnServer, module code included.
                _EntityDataCli.Add("ModuleCode", "RESP_SERVER");
                var _CLS_RequestService = new CLS_RequestService();
                var _XMLRequest = _CLS_RequestService.CreateXML_Call("GetClientSAT", _EntityDataCli);
                var _XMLResponse = _CLS_RequestService.GetClientSAT(_XMLRequest);
                string _Registros = _CLS_RequestService.GetValueAttrib(_XMLResponse, new string[] { "AuditaNET_Procesos", "RFC", "Success", "Registros" }),
                        ErrorMssg = _CLS_RequestService.GetValueAttrib(_XMLResponse, new string[] { "AuditaNET_Procesos", "RFC", "Success", "Errores" });
                if (!string.IsNullOrEmpty(ErrorMssg)) throw new Exception(ErrorMssg);
                // Registros above zero gives true; a missing or non-numeric value throws from
                // Convert.ToInt32 and is rethrown below.
                return System.Convert.ToInt32(_Registros) > 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region Private Member
        /// <summary>
        /// Obtiene la configuración del proxy
        /// y crea el objeto de acceso a red.
        /// </summary>
        private void setWebProxy()
        {
            // The client configuration is fetched fresh on each call through a new
            // CLS_ClientConfiguration.
            LORVAVEX.MINETRA.CoreFoundation.Estuder.EntityObjects.CLS_EstuderConfigurationInfo ECSInfo =
                new LORVAVEX.MINETRA.CoreFoundation.Estuder.BusinessLayer.CLS_ClientConfiguration().GetConfig();
            // A null configuration or an empty ProxyServer leaves Proxy null, so the wrappers fall
            // back to the Service's default.
            if (ECSInfo != null)
                if (!string.IsNullOrEmpty(ECSInfo.ProxyServer))
                {

                    // Login, password and domain are combined into a single credential for the
                    // proxy.
                    var credenciales = new NetworkCredential(ECSInfo.ProxyLogin, ECSInfo.ProxyPass, ECSInfo.ProxyDomain);
                    // The WebProxy(host, port) constructor is used, so ProxyServer is expected to
                    // hold a host name without a port.
                    Proxy = new WebProxy(ECSInfo.ProxyServer, ECSInfo.ProxyPort);
                    // Credentials are attached through the Proxy property just assigned, so they
                    // belong to the proxy created on the previous line.
                    Proxy.Credentials = credenciales;
                }
        }
        #endregion
    }
}
