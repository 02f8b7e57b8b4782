using System.ServiceModel;

namespace AuditaNET.Authenticator
{
    /// <summary>Contrato del servicio de autenticación de descarga masiva.</summary>
    [ServiceContract(Namespace = "http://DescargaMasivaTerceros.gob.mx", ConfigurationName = "AuditaNET.Authenticator.IAutenticacion")]
    public interface IAutenticacion
    {
        [OperationContract(Action = "http://DescargaMasivaTerceros.gob.mx/IAutenticacion/Autentica", ReplyAction = "http://DescargaMasivaTerceros.gob.mx/IAutenticacion/AutenticaResponse")]
        string Autentica();
    }

    /// <summary>
    /// Cliente del servicio de autenticación: devuelve el token para las demás llamadas. La
    /// dirección la asigna la configuración en EndpointUrl.
    /// </summary>
    public partial class AutenticacionClient : ClientBase<IAutenticacion>, IAutenticacion
    {
        public static string EndpointUrl { get; set; } = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Settings.GetInstance().WS_URL + "/Autenticacion/Autenticacion.svc";

        public AutenticacionClient() : base(ServiceBinding.Create(EndpointUrl, true), new EndpointAddress(EndpointUrl)) { }

        public string Autentica()
        {
            return Channel.Autentica();
        }
    }
}
