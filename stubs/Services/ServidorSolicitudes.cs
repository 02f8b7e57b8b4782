// Web-services stand-in for AuditaNETCore's tests and example: the add-on's central request server
// (RequestService.Service, SOAP 1.1 in http://tempuri.org/). It reads the AuditaNET_Procesos document that
// CLS_RequestService.CreateXML_Call builds (every value encrypted with the framework stand-in's CLS_Encryption:
// AES-256-CBC, zero IV, key SHA-256 of the stand-in text in stubs/Framework/PROCNASA/BusinessLayer.cs) and answers
// with the encrypted XML text each caller reads with GetValueAttrib. Requests and downloads are kept in memory;
// package backups are files.
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using static ServicesStandIn.Soap;
using Registro = System.Collections.Generic.Dictionary<string, string>;

namespace ServicesStandIn
{
    public class ServidorSolicitudes
    {
        static readonly XNamespace T = "http://tempuri.org/";
        static readonly byte[] Llave = SHA256.HashData(Encoding.UTF8.GetBytes("HostFramework stand-in key"));

        readonly DescargaMasiva sat;
        readonly string clientes, respaldos;
        readonly List<Registro> solicitudes = new(), descargas = new(), paquetes = new();

        public ServidorSolicitudes(DescargaMasiva sat, string clientes, string respaldos)
        {
            (this.sat, this.clientes, this.respaldos) = (sat, clientes, respaldos);
        }

        /// <summary>Atiende una operación: la respuesta depende de la operación y del Nombre del ArchivoFiscal.</summary>
        public Respuesta Atender(XElement op, HttpRequest http)
        {
            string operacion = op.Name.LocalName, nombre;
            XElement procesos = op.Descendants().FirstOrDefault(e => e.Name.LocalName == "AuditaNET_Procesos");
            XElement peticion = Hijo(procesos, "Peticion"), seguridad = Hijo(peticion, "Seguridad"), descarga = Hijo(peticion, "SolicitudDeDescarga");
            XElement archivo = Hijo(Hijo(procesos, "ListaArchivosFiscales"), "ArchivoFiscal"), lista = Hijo(Hijo(procesos, "ListaOperaciones"), "Operacion");
            if (seguridad == null || descarga == null || archivo == null || lista == null) throw new Falla("XML Mal Formado");
            Registro datos;
            try
            {
                foreach (var a in seguridad.Attributes().Concat(descarga.Attributes())) Descifrar(a.Value);
                nombre = Descifrar(archivo.Attribute("Nombre")?.Value ?? "");
                datos = lista.Attributes().ToDictionary(a => a.Name.LocalName, a => Descifrar(a.Value));
            }
            catch (Exception ex) when (ex is FormatException or CryptographicException) { throw new Falla("Contenido cifrado no válido"); }
            string D(string clave) => datos.GetValueOrDefault(clave) ?? "";
            bool Coincide(Registro r) => datos.All(d => string.Equals(r.GetValueOrDefault(d.Key), d.Value, StringComparison.OrdinalIgnoreCase));
            Registro PorId(List<Registro> tabla, string id) => tabla.FirstOrDefault(r => r["Id"] == id);
            Console.WriteLine($"RequestService {operacion}/{nombre}: {string.Join(", ", datos.Select(d => d.Key + "=" + d.Value))}");

            lock (this)
            {
                if (operacion == "GetFilePackageBackSAT")
                {
                    string ruta = Respaldo(D("PkgId"));
                    bool hay = File.Exists(ruta);
                    return new(new XElement(T + "GetFilePackageBackSATResponse",
                        new XElement(T + "GetFilePackageBackSATResult", hay ? Convert.ToBase64String(File.ReadAllBytes(ruta)) : ""),
                        new XElement(T + "ErrorMssg", hay ? "" : $"No existe el paquete {D("PkgId")} en el servidor")));
                }
                XElement respuesta;
                switch (operacion, nombre)
                {
                    // Solicitud igual (mismos RFC, fechas y tipo) ya registrada: su id en el servidor (0 si no hay).
                    case ("GetRequestSAT" or "ExistRequestSAT", "metadat"):
                        respuesta = Consumo(solicitudes.FirstOrDefault(Coincide));
                        break;
                    // Registra la solicitud (o la actualiza si ya está su IdSolicitud del SAT) y da su id.
                    case ("SaveRequestSAT", "metadat"):
                        if (D("RFCSolicitante") == "" || D("IdSolicitud") == "")
                        {
                            respuesta = Consumo(null, "Faltan datos de la solicitud (RFCSolicitante, IdSolicitud)");
                            break;
                        }
                        var sol = solicitudes.FirstOrDefault(r => r["IdSolicitud"] == D("IdSolicitud"));
                        if (sol == null) solicitudes.Add(sol = new Registro { ["Id"] = (solicitudes.Count + 1).ToString() });
                        foreach (var d in datos) sol[d.Key] = d.Value;
                        respuesta = Consumo(sol);
                        break;
                    // Id en el servidor de la solicitud con ese IdSolicitud del SAT (proID).
                    case ("GetRequestSAT", "BR_UpdateRequest"):
                        respuesta = Procesos(solicitudes.FirstOrDefault(r => r.GetValueOrDefault("IdSolicitud") == D("proID"))?["Id"] ?? "0");
                        break;
                    // Cambia el Estatus (y los demás datos) de la solicitud con ese id del servidor.
                    case ("UpdateRequestSAT", _):
                        var act = PorId(solicitudes, D("IdSolicitud"));
                        foreach (var d in datos.Where(x => x.Key != "IdSolicitud" && act != null)) act[d.Key] = d.Value;
                        respuesta = Procesos(act == null ? 0 : 1);
                        break;
                    // Número de CFDI que el SAT encontró para la solicitud.
                    case ("GetRequestSAT", "ConsultarSolicitud"):
                        int? numero = sat.NumeroCfdis(D("IdSolicitud"));
                        respuesta = Valores("Envelope/Body/Respuesta", ("NumeroDocumentos", numero ?? 0),
                            ("Error", numero == null ? $"No existe la solicitud {D("IdSolicitud")}" : ""));
                        break;
                    case ("ExistRequestSAT", _):
                        respuesta = Procesos(solicitudes.Count(Coincide));
                        break;
                    // Clientes con derecho al módulo: renglones RFC,ModuleCode del archivo de clientes.
                    case ("GetClientSAT", _):
                        respuesta = Procesos(!File.Exists(clientes) ? 0 : LeerCsv(clientes).Count(c => c.Length > 1
                            && string.Equals(c[0], D("RFC"), StringComparison.OrdinalIgnoreCase) && c[1] == D("ModuleCode")));
                        break;
                    case ("GetPackageBackSAT", _):
                        respuesta = Procesos(File.Exists(Respaldo(D("PkgId"))) ? 1 : 0);
                        break;
                    // Respaldo del paquete (contentFile) en la carpeta de respaldos.
                    case ("SavePackageBackSAT", _):
                        byte[] contenido = Convert.FromBase64String(Hijo(op, "contentFile")?.Value ?? "");
                        string error = D("PackageId") == "" || contenido.Length == 0 ? "Faltan el paquete o su identificador (PackageId)" : "";
                        if (error == "")
                        {
                            Directory.CreateDirectory(respaldos);
                            File.WriteAllBytes(Respaldo(D("PackageId")), contenido);
                        }
                        respuesta = Valores("Results/Result/Values", ("isSuccess", error == "" ? 1 : 0),
                            ("Message", error == "" ? $"Paquete {D("PackageId")} respaldado" : error), ("ErrorMsg", error));
                        break;
                    // Registra la descarga de un paquete de una solicitud del servidor.
                    case ("SaveDownloadSAT", _):
                        bool existe = PorId(solicitudes, D("SolicitudDescargaPerteneceAID")) != null;
                        if (existe) descargas.Add(new Registro(datos) { ["Id"] = (descargas.Count + 1).ToString() });
                        respuesta = Valores("DescargarSolicitudSATResponse/DescargarSolicitudSATResult/Resultado",
                            ("ServicioID", existe ? descargas.Count : 0), ("Identificador", D("IdPaquete")),
                            ("Mensaje", existe ? "" : $"No existe la solicitud {D("SolicitudDescargaPerteneceAID")} en el servidor"));
                        break;
                    case ("GetDownloadSAT" or "FindDownloadsSAT", _):
                        respuesta = Procesos(descargas.Count(Coincide));
                        break;
                    case ("SaveRecordPackageSAT", _):
                        paquetes.Add(new Registro(datos) { ["Id"] = (paquetes.Count + 1).ToString() });
                        respuesta = Procesos(paquetes.Count);
                        break;
                    default:
                        respuesta = Procesos(0, $"Operación no soportada: {operacion}/{nombre}");
                        break;
                }
                return new(new XElement(T + operacion + "Response", new XElement(T + operacion + "Result", respuesta.ToString(SaveOptions.DisableFormatting))));
            }
        }

        /// <summary>Respuesta AuditaNET_Procesos/RFC/Success con Registros y Errores.</summary>
        static XElement Procesos(object registros, string errores = "") =>
            Valores("AuditaNET_Procesos/RFC/Success", ("Registros", registros), ("Errores", errores));

        /// <summary>Respuesta Body/solicit/ConsumeResult (idsolic, CodEstatus, error) y Body/ConsumeResponse/solicitud.</summary>
        static XElement Consumo(Registro r, string error = "") => new("Body",
            Valores("solicit/ConsumeResult", ("idsolic", r?["Id"] ?? "0"), ("CodEstatus", r?.GetValueOrDefault("CodEstatus")), ("error", error)),
            Valores("ConsumeResponse/solicitud", ("CodEstatus", r?.GetValueOrDefault("CodEstatus")), ("IdSolicitud", r?.GetValueOrDefault("IdSolicitud"))));

        /// <summary>Elementos anidados según la ruta; el último lleva los atributos, cifrados.</summary>
        static XElement Valores(string ruta, params (string Nombre, object Valor)[] atributos)
        {
            string[] partes = ruta.Split('/');
            var e = new XElement(partes[^1], atributos.Select(a => new XAttribute(a.Nombre, Cifrar(a.Valor?.ToString()))));
            for (int i = partes.Length - 2; i >= 0; i--) e = new XElement(partes[i], e);
            return e;
        }

        string Respaldo(string idPaquete) => Path.Combine(respaldos, string.Concat(idPaquete.Split(Path.GetInvalidFileNameChars())) + ".zip");

        static string Cifrar(string texto)
        {
            using var aes = Aes.Create();
            aes.Key = Llave;
            return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(texto ?? ""), new byte[16]));
        }

        static string Descifrar(string texto)
        {
            using var aes = Aes.Create();
            aes.Key = Llave;
            return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(texto), new byte[16]));
        }
    }
}
