/*
 * Describes the check on an earlier download request and its typed WCF client. The request carries
 * the request id and the requesting RFC. The reply carries status codes and the count as
 * attributes, and the package ids as repeated elements. The client only forwards to the channel
 * built by ServiceBinding.Create without message credentials.
 */
using System.ServiceModel;
using System.Xml.Serialization;

namespace AuditaNET.Verifier
{
    /// <summary>Petición de verificación de una solicitud.</summary>
    [XmlType(Namespace = "http://DescargaMasivaTerceros.sat.gob.mx")]
    public partial class VerificaSolicitudDescargaMasivaTercero
    {
        /// <summary>
        /// The only child element of the request, in the xmldsig namespace. IdSolicitud and
        /// RfcSolicitante are attributes.
        /// </summary>
        [XmlElement(Namespace = "http://www.w3.org/2000/09/xmldsig#")] public SignatureType Signature { get; set; }
        [XmlAttribute] public string IdSolicitud { get; set; }
        [XmlAttribute] public string RfcSolicitante { get; set; }
    }

    /// <summary>Estado de la solicitud y, si terminó, los paquetes que la forman.</summary>
    [XmlType(Namespace = "http://DescargaMasivaTerceros.sat.gob.mx")]
    public partial class RespuestaVerificaSolicitudDescMasTercero
    {
        /// <summary>
        /// With XmlElement and no wrapper, each id is its own IdsPaquetes element directly under
        /// the reply, one element per array item.
        /// </summary>
        [XmlElement("IdsPaquetes")] public string[] IdsPaquetes { get; set; }
        [XmlAttribute] public string CodEstatus { get; set; }
        /// <summary>
        /// Parsed as an int. A value that is not an integer makes the whole reply fail to
        /// deserialize, and an absent attribute leaves 0.
        /// </summary>
        [XmlAttribute] public int EstadoSolicitud { get; set; }
        [XmlAttribute] public string CodigoEstadoSolicitud { get; set; }
        /// <summary>
        /// Parsed the same way as EstadoSolicitud, so a missing count reads as 0 rather than as an
        /// error.
        /// </summary>
        [XmlAttribute] public int NumeroCFDIs { get; set; }
        [XmlAttribute] public string Mensaje { get; set; }
    }

    /// <summary>Firma XML (xmldsig) que acompaña la petición.</summary>
    [XmlType(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
    public partial class SignatureType
    {
        public SignedInfoType SignedInfo { get; set; }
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

    [ServiceContract(Namespace = "http://DescargaMasivaTerceros.sat.gob.mx", ConfigurationName = "AuditaNET.Verifier.IVerificaSolicitudDescargaService")]
    public interface IVerificaSolicitudDescargaService
    {
        /// <summary>
        /// XmlSerializerFormat makes WCF read the reply with the XmlSerializer attributes above.
        /// MessageParameter names the result element VerificaSolicitudDescargaResult.
        /// </summary>
        [OperationContract(Action = "http://DescargaMasivaTerceros.sat.gob.mx/IVerificaSolicitudDescargaService/VerificaSolicitudDescarga", ReplyAction = "http://DescargaMasivaTerceros.sat.gob.mx/IVerificaSolicitudDescargaService/VerificaSolicitudDescargaResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "VerificaSolicitudDescargaResult")]
        RespuestaVerificaSolicitudDescMasTercero VerificaSolicitudDescarga(VerificaSolicitudDescargaMasivaTercero solicitud);
    }

    /// <summary>Cliente del servicio de verificación; EndpointUrl lo fija la configuración.</summary>
    public partial class VerificaSolicitudDescargaServiceClient : ClientBase<IVerificaSolicitudDescargaService>, IVerificaSolicitudDescargaService
    {
        /// <summary>
        /// Read from the settings once, on first use of the type. Clients built after an assignment
        /// use the new address.
        /// </summary>
        public static string EndpointUrl { get; set; } = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Settings.GetInstance().WS_URL + "/VerificaSolicitudDescargaService.svc";

        /// <summary>
        /// false gives Transport security over https and none over http, with no certificate
        /// credential on the message.
        /// </summary>
        public VerificaSolicitudDescargaServiceClient() : base(ServiceBinding.Create(EndpointUrl, false), new EndpointAddress(EndpointUrl)) { }

        public RespuestaVerificaSolicitudDescMasTercero VerificaSolicitudDescarga(VerificaSolicitudDescargaMasivaTercero solicitud)
        {
            return Channel.VerificaSolicitudDescarga(solicitud);
        }
    }
}
