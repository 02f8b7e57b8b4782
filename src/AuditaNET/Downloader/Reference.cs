/*
 * Sends one package download request as a hand-built SOAP message and unpacks the reply. The
 * serializable classes describe the request, its xmldsig signature and the status header. The
 * client wraps the serialized request in a PeticionDescargaMasivaTercerosEntrada element and sends
 * it through the untyped Message operation. It then reads the status from the respuesta header and
 * the package from the Paquete element of the body. The binding comes from ServiceBinding.Create
 * without message credentials, so any signature travels only as the Signature element the caller
 * fills in.
 */
using System;
using System.IO;
using System.ServiceModel.Channels;
using System.Xml;
using System.Xml.Linq;
using System.ServiceModel;
using System.Xml.Serialization;

namespace AuditaNET.Downloader
{
    /// <summary>Petición de un paquete de la solicitud.</summary>
    [XmlType(Namespace = "http://DescargaMasivaTerceros.sat.gob.mx")]
    public partial class PeticionDescargaMasivaTerceros
    {
        /// <summary>
        /// Serialized as a child element in the xmldsig namespace, while the other two members are
        /// attributes of the request element.
        /// </summary>
        [XmlElement(Namespace = "http://www.w3.org/2000/09/xmldsig#")] public SignatureType Signature { get; set; }
        [XmlAttribute] public string IdPaquete { get; set; }
        [XmlAttribute] public string RfcSolicitante { get; set; }
    }

    /// <summary>Estatus de la descarga (encabezado de la respuesta).</summary>
    [XmlType(Namespace = "http://DescargaMasivaTerceros.sat.gob.mx")]
    public partial class RespuestaDescargaMasivaTerceros
    {
        /// <summary>
        /// Both values are read as attributes of the respuesta header, and an absent attribute
        /// stays null.
        /// </summary>
        [XmlAttribute] public string CodEstatus { get; set; }
        [XmlAttribute] public string Mensaje { get; set; }
    }

    /// <summary>Firma XML (xmldsig) que acompaña la petición.</summary>
    [XmlType(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
    public partial class SignatureType
    {
        public SignedInfoType SignedInfo { get; set; }
        /// <summary>
        /// XmlSerializer writes and reads byte arrays as base64 text.
        /// </summary>
        public byte[] SignatureValue { get; set; }
        public KeyInfoType KeyInfo { get; set; }
    }

    [XmlType(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
    public partial class SignedInfoType
    {
        public CanonicalizationMethodType CanonicalizationMethod { get; set; }
        public SignatureMethodType SignatureMethod { get; set; }
        public ReferenceType Reference { get; set; }
    }

    [XmlType(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
    public partial class CanonicalizationMethodType
    {
        [XmlAttribute] public string Algorithm { get; set; }
    }

    [XmlType(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
    public partial class SignatureMethodType
    {
        [XmlAttribute] public string Algorithm { get; set; }
    }

    [XmlType(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
    public partial class ReferenceType
    {
        public DigestMethodType DigestMethod { get; set; }
        public byte[] DigestValue { get; set; }
    }

    [XmlType(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
    public partial class DigestMethodType
    {
        [XmlAttribute] public string Algorithm { get; set; }
    }

    [XmlType(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
    public partial class KeyInfoType
    {
        public X509DataType X509Data { get; set; }
    }

    [XmlType(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
    public partial class X509DataType
    {
        public X509IssuerSerialType X509IssuerSerial { get; set; }
        public byte[] X509Certificate { get; set; }
    }

    [XmlType(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
    public partial class X509IssuerSerialType
    {
        public string X509IssuerName { get; set; }
        public string X509SerialNumber { get; set; }
    }

    [ServiceContract(Namespace = "http://DescargaMasivaTerceros.sat.gob.mx", ConfigurationName = "AuditaNET.Downloader.IDescargaMasivaTercerosService")]
    public interface IDescargaMasivaTercerosService
    {
        /// <summary>
        /// ReplyAction "*" lets this operation accept a reply carrying any action, because the
        /// reply is handled as a raw Message.
        /// </summary>
        [OperationContract(Action = "http://DescargaMasivaTerceros.sat.gob.mx/IDescargaMasivaTercerosService/Descargar", ReplyAction = "*")]
        Message Descargar(Message request);
    }

    /// <summary>Cliente del servicio de descarga de paquetes; EndpointUrl lo fija la configuración.</summary>
    public partial class DescargaMasivaTercerosServiceClient : ClientBase<IDescargaMasivaTercerosService>, IDescargaMasivaTercerosService
    {
        const string Ns = "http://DescargaMasivaTerceros.sat.gob.mx";
        /// <summary>
        /// The initializer reads the settings once, on first use of the type. A later assignment
        /// only reaches clients constructed afterwards, because the constructor reads the value at
        /// that moment.
        /// </summary>
        public static string EndpointUrl { get; set; } = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Settings.GetInstance().WS_URL + "/DescargaMasivaService.svc";

        /// <summary>
        /// false selects Transport security over https and no security over http, with no
        /// certificate credential on the message.
        /// </summary>
        public DescargaMasivaTercerosServiceClient() : base(ServiceBinding.Create(EndpointUrl, false), new EndpointAddress(EndpointUrl)) { }

        /// <summary>
        /// The explicit implementation keeps the raw Message operation off the public surface. The
        /// typed Descargar below reaches it through a cast.
        /// </summary>
        Message IDescargaMasivaTercerosService.Descargar(Message request) { return Channel.Descargar(request); }

        /// <summary>Descarga un paquete; Paquete queda con el contenido del zip (null si no vino). El estatus viene en el encabezado respuesta.</summary>
        public RespuestaDescargaMasivaTerceros Descargar(PeticionDescargaMasivaTerceros peticionDescarga, out Stream Paquete)
        {
            var peticion = new System.Text.StringBuilder();
            // Omitting the declaration leaves the buffer holding only the element that becomes the
            // message body.
            using (XmlWriter w = XmlWriter.Create(peticion, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                w.WriteStartElement("PeticionDescargaMasivaTercerosEntrada", Ns);
                // The request is written as a child named peticionDescarga in the service
                // namespace instead of under its class's type name.
                new XmlSerializer(typeof(PeticionDescargaMasivaTerceros), new XmlRootAttribute("peticionDescarga") { Namespace = Ns }).Serialize(w, peticionDescarga);
                w.WriteEndElement();
            }
            Message respuesta = ((IDescargaMasivaTercerosService)this).Descargar(Message.CreateMessage(Endpoint.Binding.MessageVersion,
                "http://DescargaMasivaTerceros.sat.gob.mx/IDescargaMasivaTercerosService/Descargar", XmlReader.Create(new StringReader(peticion.ToString()))));
            // A fault reply becomes a FaultException. int.MaxValue removes the size limit on
            // buffering the fault.
            if (respuesta.IsFault)
                throw new FaultException(MessageFault.CreateFault(respuesta, int.MaxValue));
            // FindHeader gives -1 when there is no respuesta header. The method then returns a
            // null status but still reads the body.
            int i = respuesta.Headers.FindHeader("respuesta", Ns);
            RespuestaDescargaMasivaTerceros estatus = null;
            if (i >= 0)
                using (XmlReader r = respuesta.Headers.GetReaderAtHeader(i))
                    estatus = (RespuestaDescargaMasivaTerceros)new XmlSerializer(typeof(RespuestaDescargaMasivaTerceros), new XmlRootAttribute("respuesta") { Namespace = Ns }).Deserialize(r);
            // ReadFrom loads the body's first element, the response wrapper, and Element looks
            // only at its direct children. An empty body or a missing Paquete gives null.
            XElement paquete = respuesta.IsEmpty ? null : ((XElement)XNode.ReadFrom(respuesta.GetReaderAtBodyContents())).Element(XName.Get("Paquete", Ns));
            // The base64 text is decoded whole into memory. An empty Paquete element gives an
            // empty stream, not null.
            Paquete = paquete == null ? null : new MemoryStream(Convert.FromBase64String(paquete.Value));
            return estatus;
        }
    }
}
