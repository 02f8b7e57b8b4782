using System.IO;
using System.ServiceModel;
using System.Xml.Serialization;

namespace AuditaNET.Downloader
{
    /// <summary>Petición de un paquete de la solicitud.</summary>
    [XmlType(Namespace = "http://DescargaMasivaTerceros.sat.gob.mx")]
    public partial class PeticionDescargaMasivaTerceros
    {
        [XmlElement(Namespace = "http://www.w3.org/2000/09/xmldsig#")] public SignatureType Signature { get; set; }
        [XmlAttribute] public string IdPaquete { get; set; }
        [XmlAttribute] public string RfcSolicitante { get; set; }
    }

    /// <summary>Estatus de la descarga (encabezado de la respuesta).</summary>
    [XmlType(Namespace = "http://DescargaMasivaTerceros.sat.gob.mx")]
    public partial class RespuestaDescargaMasivaTerceros
    {
        [XmlAttribute] public string CodEstatus { get; set; }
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

    [MessageContract(WrapperName = "PeticionDescargaMasivaTercerosEntrada", WrapperNamespace = "http://DescargaMasivaTerceros.sat.gob.mx", IsWrapped = true)]
    public partial class PeticionDescargaMasivaTercerosEntrada
    {
        [MessageBodyMember(Namespace = "http://DescargaMasivaTerceros.sat.gob.mx", Order = 0)]
        public PeticionDescargaMasivaTerceros peticionDescarga;
    }

    /// <summary>Respuesta: el estatus en el encabezado y el paquete (zip en base64) en el cuerpo.</summary>
    [MessageContract(WrapperName = "RespuestaDescargaMasivaTercerosSalida", WrapperNamespace = "http://DescargaMasivaTerceros.sat.gob.mx", IsWrapped = true)]
    public partial class RespuestaDescargaMasivaTercerosSalida
    {
        [MessageHeader(Namespace = "http://DescargaMasivaTerceros.sat.gob.mx")]
        public RespuestaDescargaMasivaTerceros respuesta;

        [MessageBodyMember(Namespace = "http://DescargaMasivaTerceros.sat.gob.mx", Order = 0)]
        [XmlElement(DataType = "base64Binary")]
        public byte[] Paquete;
    }

    [ServiceContract(Namespace = "http://DescargaMasivaTerceros.sat.gob.mx", ConfigurationName = "AuditaNET.Downloader.IDescargaMasivaTercerosService")]
    public interface IDescargaMasivaTercerosService
    {
        [OperationContract(Action = "http://DescargaMasivaTerceros.sat.gob.mx/IDescargaMasivaTercerosService/Descargar", ReplyAction = "http://DescargaMasivaTerceros.sat.gob.mx/IDescargaMasivaTercerosService/DescargarResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        RespuestaDescargaMasivaTercerosSalida Descargar(PeticionDescargaMasivaTercerosEntrada request);
    }

    /// <summary>Cliente del servicio de descarga de paquetes; EndpointUrl lo fija la configuración.</summary>
    public partial class DescargaMasivaTercerosServiceClient : ClientBase<IDescargaMasivaTercerosService>, IDescargaMasivaTercerosService
    {
        public static string EndpointUrl { get; set; }

        public DescargaMasivaTercerosServiceClient() : base(ServiceBinding.Create(EndpointUrl, false), new EndpointAddress(EndpointUrl)) { }

        RespuestaDescargaMasivaTercerosSalida IDescargaMasivaTercerosService.Descargar(PeticionDescargaMasivaTercerosEntrada request)
        {
            return Channel.Descargar(request);
        }

        /// <summary>Descarga un paquete; Paquete queda con el contenido del zip (null si no vino).</summary>
        public RespuestaDescargaMasivaTerceros Descargar(PeticionDescargaMasivaTerceros peticionDescarga, out Stream Paquete)
        {
            RespuestaDescargaMasivaTercerosSalida salida = ((IDescargaMasivaTercerosService)this).Descargar(new PeticionDescargaMasivaTercerosEntrada { peticionDescarga = peticionDescarga });
            Paquete = salida.Paquete == null ? null : new MemoryStream(salida.Paquete);
            return salida.respuesta;
        }
    }
}
