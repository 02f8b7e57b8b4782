/*
 * Describes the request that asks the download service to prepare CFDI or metadata for an RFC and
 * a date range, together with its typed WCF client. Request and reply are plain XmlSerializer
 * classes. The RFCs, dates and kind go out as attributes, and the reply comes back as IdSolicitud,
 * CodEstatus and Mensaje attributes. The client only forwards to the channel built by
 * ServiceBinding.Create without message credentials.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;

namespace AuditaNET.Requester
{
    /// <summary>Tipo de descarga: los CFDI (XML) o sólo sus metadatos.</summary>
    [XmlType(Namespace = "http://DescargaMasivaTerceros.sat.gob.mx")]
    public enum TipoDescargaMasivaTerceros
    {
        /// <summary>
        /// XmlSerializer writes enum members by name, so the kind goes out as the text CFDI or
        /// Metadata.
        /// </summary>
        CFDI,
        Metadata
    }

    /// <summary>Petición de descarga por RFC y rango de fechas.</summary>
    [XmlType(Namespace = "http://DescargaMasivaTerceros.sat.gob.mx")]
    public partial class SolicitudDescargaMasivaTercero
    {
        /// <summary>
        /// The signature is the only child element, and every other member is an attribute.
        /// </summary>
        [XmlElement(Namespace = "http://www.w3.org/2000/09/xmldsig#")] public SignatureType Signature { get; set; }
        [XmlAttribute] public string RfcEmisor { get; set; }
        [XmlAttribute] public string RfcReceptor { get; set; }
        [XmlAttribute] public string RfcSolicitante { get; set; }
        /// <summary>
        /// XmlSerializer writes a DateTime as xs:dateTime, with an offset or Z taken from its Kind.
        /// Local, UTC and unspecified values of the same clock time therefore produce different
        /// text.
        /// </summary>
        [XmlAttribute] public DateTime FechaInicial { get; set; }
        [XmlAttribute] public DateTime FechaFinal { get; set; }
        [XmlAttribute] public TipoDescargaMasivaTerceros TipoSolicitud { get; set; }
    }

    /// <summary>Respuesta a la petición: el identificador de la solicitud y su estatus.</summary>
    [XmlType(Namespace = "http://DescargaMasivaTerceros.sat.gob.mx")]
    public partial class RespuestaSolicitudDescMasTercero
    {
        [XmlAttribute] public string IdSolicitud { get; set; }
        [XmlAttribute] public string CodEstatus { get; set; }
        [XmlAttribute] public string Mensaje { get; set; }
    }

    /// <summary>Firma XML (xmldsig) que acompaña la petición.</summary>
    [XmlType(Namespace = "http://www.w3.org/2000/09/xmldsig#")]
    public partial class SignatureType
    {
        public SignedInfoType SignedInfo { get; set; }
        /// <summary>
        /// The signature bytes travel as base64 text.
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

    [ServiceContract(Namespace = "http://DescargaMasivaTerceros.sat.gob.mx", ConfigurationName = "AuditaNET.Requester.ISolicitaDescargaService")]
    public interface ISolicitaDescargaService
    {
        /// <summary>
        /// XmlSerializerFormat makes WCF use the XmlSerializer attributes on these classes instead
        /// of the data contract serializer, and SupportFaults extends that to fault details.
        /// MessageParameter names the reply element SolicitaDescargaResult.
        /// </summary>
        [OperationContract(Action = "http://DescargaMasivaTerceros.sat.gob.mx/ISolicitaDescargaService/SolicitaDescarga", ReplyAction = "http://DescargaMasivaTerceros.sat.gob.mx/ISolicitaDescargaService/SolicitaDescargaResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "SolicitaDescargaResult")]
        RespuestaSolicitudDescMasTercero SolicitaDescarga(SolicitudDescargaMasivaTercero solicitud);
    }

    /// <summary>Cliente del servicio de solicitud de descarga; EndpointUrl lo fija la configuración.</summary>
    public partial class SolicitaDescargaServiceClient : ClientBase<ISolicitaDescargaService>, ISolicitaDescargaService
    {
        /// <summary>
        /// Read from the settings once, on first use of the type. Assign it before constructing a
        /// client to reach another address.
        /// </summary>
        public static string EndpointUrl { get; set; } = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Settings.GetInstance().WS_URL + "/SolicitaDescargaService.svc";

        /// <summary>
        /// false picks Transport security over https and none over http, with no certificate
        /// signing of the message.
        /// </summary>
        public SolicitaDescargaServiceClient() : base(ServiceBinding.Create(EndpointUrl, false), new EndpointAddress(EndpointUrl)) { }

        public RespuestaSolicitudDescMasTercero SolicitaDescarga(SolicitudDescargaMasivaTercero solicitud)
        {
            return Channel.SolicitaDescarga(solicitud);
        }
    }
}
