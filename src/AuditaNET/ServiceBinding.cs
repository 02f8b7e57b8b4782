using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace AuditaNET
{
    /// <summary>
    /// Enlace SOAP 1.1 de los clientes de descarga masiva. La dirección la fija la configuración:
    /// con https el transporte es seguro (y la autenticación firma el mensaje con el certificado
    /// del cliente); con http no hay seguridad.
    /// </summary>
    internal static class ServiceBinding
    {
        internal static Binding Create(string url, bool firmaCertificado)
        {
            bool https = new Uri(url).Scheme == Uri.UriSchemeHttps;
            BasicHttpBinding binding = new BasicHttpBinding(!https ? BasicHttpSecurityMode.None
                : firmaCertificado ? BasicHttpSecurityMode.TransportWithMessageCredential : BasicHttpSecurityMode.Transport);
            binding.Security.Message.ClientCredentialType = BasicHttpMessageCredentialType.Certificate;
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            return binding;
        }
    }
}
