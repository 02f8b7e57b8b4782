/*
 * Calls the request server over SOAP through SoapHttpClientProtocol. Each operation posts a
 * document/literal, wrapped message under the tempuri.org namespace. Most operations send one
 * XmlNode and return the first element of the response as a string, through Llamar.
 * SavePackageBackSAT also uploads a byte array as base64. GetFilePackageBackSAT returns bytes and
 * sends back an error text through its ref parameter. Each instance takes its address from
 * DefaultUrl when it is constructed.
 */
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.RequestService
{
    /// <summary>
    /// Cliente SOAP del servidor central de solicitudes. Cada operación envía el documento
    /// AuditaNET_Procesos (CLS_RequestService.CreateXML_Call) y recibe la respuesta como texto XML.
    /// La dirección la asigna la configuración en DefaultUrl.
    /// </summary>
    [WebServiceBinding(Name = "ServiceSoap", Namespace = "http://tempuri.org/")]
    public partial class Service : SoapHttpClientProtocol
    {
        /// <summary>
        /// The static initializer reads WS_URL from Settings once, when the type is initialized.
        /// Assigning DefaultUrl affects only Service instances created after the assignment.
        /// </summary>
        public static string DefaultUrl { get; set; } = Properties.Settings.GetInstance().WS_URL + "/RequestService.asmx";

        public Service()
        {
            // Url is copied at construction, so an existing instance keeps its address even if
            // DefaultUrl changes later.
            this.Url = DefaultUrl;
        }

        /// <summary>
        /// Invoke finds the proxy method by the name passed in and uses that method's SOAP
        /// attributes. The operation string must therefore match the C# method name exactly.
        /// results[0] holds the return value.
        /// </summary>
        private string Llamar(string operacion, XmlNode xd)
        {
            return (string)this.Invoke(operacion, new object[] { xd })[0];
        }

        /// <summary>
        /// The wrapped, literal binding puts the XmlNode argument inside an element named after the
        /// operation. The SOAPAction header is the tempuri.org URI given here.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/ExistRequestSAT", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string ExistRequestSAT(XmlNode xd) { return Llamar("ExistRequestSAT", xd); }

        [SoapDocumentMethod("http://tempuri.org/GetRequestSAT", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetRequestSAT(XmlNode xd) { return Llamar("GetRequestSAT", xd); }

        [SoapDocumentMethod("http://tempuri.org/GetDownloadSAT", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetDownloadSAT(XmlNode xd) { return Llamar("GetDownloadSAT", xd); }

        [SoapDocumentMethod("http://tempuri.org/GetClientSAT", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetClientSAT(XmlNode xd) { return Llamar("GetClientSAT", xd); }

        [SoapDocumentMethod("http://tempuri.org/GetPackageBackSAT", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetPackageBackSAT(XmlNode xd) { return Llamar("GetPackageBackSAT", xd); }

        [SoapDocumentMethod("http://tempuri.org/SaveRequestSAT", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string SaveRequestSAT(XmlNode xd) { return Llamar("SaveRequestSAT", xd); }

        [SoapDocumentMethod("http://tempuri.org/SaveDownloadSAT", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string SaveDownloadSAT(XmlNode xd) { return Llamar("SaveDownloadSAT", xd); }

        [SoapDocumentMethod("http://tempuri.org/SaveRecordPackageSAT", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string SaveRecordPackageSAT(XmlNode xd) { return Llamar("SaveRecordPackageSAT", xd); }

        [SoapDocumentMethod("http://tempuri.org/UpdateRequestSAT", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string UpdateRequestSAT(XmlNode xd) { return Llamar("UpdateRequestSAT", xd); }

        [SoapDocumentMethod("http://tempuri.org/FindDownloadsSAT", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string FindDownloadsSAT(XmlNode xd) { return Llamar("FindDownloadsSAT", xd); }

        /// <summary>
        /// contentFile is sent as a base64 element next to the XML document.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/SavePackageBackSAT", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string SavePackageBackSAT(XmlNode xd, [System.Xml.Serialization.XmlElement(DataType = "base64Binary")] byte[] contentFile)
        {
            return (string)this.Invoke("SavePackageBackSAT", new object[] { xd, contentFile })[0];
        }

        /// <summary>Devuelve el paquete guardado; el texto de error regresa en ErrorMssg.</summary>
        [SoapDocumentMethod("http://tempuri.org/GetFilePackageBackSAT", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElement(DataType = "base64Binary")]
        public byte[] GetFilePackageBackSAT(XmlNode xd, ref string ErrorMssg)
        {
            // The current ErrorMssg is sent as input too, because it is a ref parameter. The
            // response array holds the return value first and then the ref value.
            object[] results = this.Invoke("GetFilePackageBackSAT", new object[] { xd, ErrorMssg });
            ErrorMssg = (string)results[1];
            return (byte[])results[0];
        }
    }
}
