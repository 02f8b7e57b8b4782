/*
 * SOAP client for the validation service, plus the XML-serialized result types it returns. The
 * service address is computed once, in the static initializer of DefaultUrl, from the WS_URL
 * setting followed by "/Dalvatix.asmx". Each new DalvatixService copies that value into Url, so a
 * later change to DefaultUrl reaches only the clients built after it. Both operations send the RFC
 * as the single wrapped parameter and cast the first returned object to the matching response
 * type.
 */
using System;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.mx.com.dalvatix.www
{
    /// <summary>
    /// Cliente SOAP del servicio de validación de los artículos 69 y 69-B. La dirección la asigna
    /// la configuración en DefaultUrl.
    /// </summary>
    [WebServiceBinding(Name = "DalvatixServiceSoap", Namespace = "http://tempuri.org/")]
    public partial class DalvatixService : SoapHttpClientProtocol
    {
        /// <summary>
        /// Evaluated on the first use of the class. The suffix is appended as is, so a WS_URL that
        /// ends in a slash yields a doubled slash before Dalvatix.asmx.
        /// </summary>
        public static string DefaultUrl { get; set; } = Properties.Settings.GetInstance().WS_URL + "/Dalvatix.asmx";

        public DalvatixService()
        {
            this.Url = DefaultUrl;
        }

        /// <summary>Situación del RFC en la lista del artículo 69.</summary>
        [SoapDocumentMethod("http://tempuri.org/ValidateArticulo69Ex", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public Articulo69response ValidateArticulo69Ex(string RFC)
        {
            // Invoke returns the deserialized out values of the call, and index 0 holds the
            // operation's result, read according to the SoapDocumentMethod settings above.
            return (Articulo69response)this.Invoke("ValidateArticulo69Ex", new object[] { RFC })[0];
        }

        /// <summary>Situación del RFC en la lista del artículo 69-B.</summary>
        [SoapDocumentMethod("http://tempuri.org/ValidateArticulo69BEx", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public Articulo69Bresponse ValidateArticulo69BEx(string RFC)
        {
            return (Articulo69Bresponse)this.Invoke("ValidateArticulo69BEx", new object[] { RFC })[0];
        }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class Articulo69response
    {
        public string RFC { get; set; }
        public string RazonSocial { get; set; }
        public string Tipo { get; set; }
        public string Persona { get; set; }
        public DateTime FechaInicial { get; set; }
        public DateTime FechaPublicacion { get; set; }
        public bool IsArticulo69 { get; set; }
        public string Message { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class Articulo69Bresponse
    {
        public bool IsArticulo69 { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class CLS_ReportInfo
    {
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class CLS_ImportResultInfo
    {
    }
}
