// Web-services stand-in for AuditaNETCore's tests and example: the SAT bulk-download services ("descarga masiva":
// Autenticacion, SolicitaDescarga, VerificaSolicitudDescarga, DescargaMasivaTerceros) as the add-on's WCF clients
// call them (src/AuditaNET/*/Reference.cs), served from a folder of CFDI XML files. Signatures are not verified.
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using static ServicesStandIn.Soap;

namespace ServicesStandIn
{
    /// <summary>Datos de un CFDI de la carpeta, los que piden el filtro, el paquete y los metadatos.</summary>
    public record Cfdi(string Archivo, byte[] Xml, string Uuid, string RfcEmisor, string NombreEmisor, string RfcReceptor,
        string NombreReceptor, string RfcPac, DateTime Fecha, string FechaTimbrado, string Total, string Efecto);

    /// <summary>Solicitud recibida: sus CFDI y los paquetes en que se reparten.</summary>
    public class Solicitud
    {
        public string Id, RfcSolicitante;
        public bool Metadata;
        public List<Cfdi> Cfdis;
        public List<string> Paquetes = new();
    }

    public class DescargaMasiva
    {
        static readonly XNamespace Gob = "http://DescargaMasivaTerceros.gob.mx", Sat = "http://DescargaMasivaTerceros.sat.gob.mx",
            Wsse = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd",
            Wsu = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";
        /// <summary>CFDI por paquete en las descargas de XML.</summary>
        const int CfdisPorPaquete = 200;

        readonly string carpeta;
        readonly Dictionary<string, DateTime> tokens = new();
        readonly Dictionary<string, Solicitud> solicitudes = new(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, (Solicitud Solicitud, int Indice)> paquetes = new(StringComparer.OrdinalIgnoreCase);

        public DescargaMasiva(string carpeta) { this.carpeta = carpeta; }

        /// <summary>Autentica: acepta la petición (firmada con WS-Security o, por http, sin ella) y da un token de 5 minutos.</summary>
        public Respuesta Autentica(XElement op, HttpRequest http)
        {
            Operacion(op, "Autentica");
            string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
            DateTime creado = DateTime.UtcNow, expira = creado.AddMinutes(5);
            lock (this) tokens[token] = expira;
            return new Respuesta(new XElement(Gob + "AutenticaResponse", new XElement(Gob + "AutenticaResult", token)),
                new XElement(Wsse + "Security", new XElement(Wsu + "Timestamp", new XAttribute(Wsu + "Id", "_0"),
                    new XElement(Wsu + "Created", creado.ToString("yyyy-MM-ddTHH:mm:ss.fffZ")),
                    new XElement(Wsu + "Expires", expira.ToString("yyyy-MM-ddTHH:mm:ss.fffZ")))));
        }

        /// <summary>SolicitaDescarga: busca los CFDI del RFC y del rango de fechas, los reparte en paquetes y da el IdSolicitud.</summary>
        public Respuesta SolicitaDescarga(XElement op, HttpRequest http)
        {
            Operacion(op, "SolicitaDescarga");
            Respuesta Res(string cod, string mensaje, string id = null) => new(new XElement(Sat + "SolicitaDescargaResponse",
                new XElement(Sat + "SolicitaDescargaResult", id == null ? null : new XAttribute("IdSolicitud", id),
                    new XAttribute("CodEstatus", cod), new XAttribute("Mensaje", mensaje))));
            XElement s = Hijo(op, "solicitud");
            string rfcSol = Atr(s, "RfcSolicitante"), rfcE = Atr(s, "RfcEmisor"), rfcR = Atr(s, "RfcReceptor"), tipo = Atr(s, "TipoSolicitud");
            DateTime? ini = Fecha(Atr(s, "FechaInicial")), fin = Fecha(Atr(s, "FechaFinal"));
            if (!TokenValido(http)) return Res("300", "Usuario No Válido");
            if (s == null || rfcSol == "" || ini == null || fin == null || ini > fin || (tipo != "CFDI" && tipo != "Metadata") || (rfcE == "" && rfcR == ""))
                return Res("301", "XML Mal Formado");
            if (Hijo(s, "Signature") == null) return Res("302", "Sello Mal Formado");
            if (!Igual(rfcSol, rfcE) && !Igual(rfcSol, rfcR)) return Res("5001", "Tercero no autorizado");

            var sol = new Solicitud { Id = Guid.NewGuid().ToString().ToUpperInvariant(), RfcSolicitante = rfcSol, Metadata = tipo == "Metadata" };
            sol.Cfdis = LeerCarpeta().Where(c => c.Fecha >= ini && c.Fecha <= fin && (rfcE == "" || Igual(c.RfcEmisor, rfcE))
                && (rfcR == "" || Igual(c.RfcReceptor, rfcR))).OrderBy(c => c.Fecha).ToList();
            int n = sol.Cfdis.Count == 0 ? 0 : sol.Metadata ? 1 : (sol.Cfdis.Count + CfdisPorPaquete - 1) / CfdisPorPaquete;
            lock (this)
            {
                solicitudes[sol.Id] = sol;
                for (int i = 0; i < n; i++)
                {
                    sol.Paquetes.Add($"{sol.Id}_{i + 1:00}");
                    paquetes[sol.Paquetes[i]] = (sol, i);
                }
            }
            Console.WriteLine($"SolicitaDescarga {sol.Id}: {tipo} emisor={rfcE} receptor={rfcR} {ini:s}..{fin:s} -> {sol.Cfdis.Count} CFDI, {n} paquete(s)");
            return Res("5000", "Solicitud Aceptada", sol.Id);
        }

        /// <summary>VerificaSolicitudDescarga: una solicitud conocida está terminada (3) con sus paquetes; sin CFDI, rechazada (5, 5004).</summary>
        public Respuesta VerificaSolicitudDescarga(XElement op, HttpRequest http)
        {
            Operacion(op, "VerificaSolicitudDescarga");
            Respuesta Res(string cod, string mensaje, int estado = 0, string codEstado = null, Solicitud sol = null) => new(
                new XElement(Sat + "VerificaSolicitudDescargaResponse", new XElement(Sat + "VerificaSolicitudDescargaResult",
                    new XAttribute("CodEstatus", cod), new XAttribute("EstadoSolicitud", estado),
                    codEstado == null ? null : new XAttribute("CodigoEstadoSolicitud", codEstado),
                    new XAttribute("NumeroCFDIs", sol?.Cfdis.Count ?? 0), new XAttribute("Mensaje", mensaje),
                    sol?.Paquetes.Select(p => new XElement(Sat + "IdsPaquetes", p)))));
            XElement v = Hijo(op, "solicitud");
            string id = Atr(v, "IdSolicitud"), rfcSol = Atr(v, "RfcSolicitante");
            if (!TokenValido(http)) return Res("300", "Usuario No Válido");
            if (id == "" || rfcSol == "") return Res("301", "XML Mal Formado");
            if (Hijo(v, "Signature") == null) return Res("302", "Sello Mal Formado");
            Solicitud s;
            lock (this) solicitudes.TryGetValue(id, out s);
            if (s == null || !Igual(s.RfcSolicitante, rfcSol)) return Res("5000", "No se encontró la solicitud", 5, "5004");
            if (s.Cfdis.Count == 0) return Res("5000", "Solicitud Aceptada", 5, "5004", s);
            // The request is reported finished (EstadoSolicitud 3) on its first check, with its
            // packages ready at once; the SAT service works asynchronously, so a client polling it
            // normally sees the request accepted or in progress (1 or 2) before it is finished.
            return Res("5000", "Solicitud Aceptada", 3, "5000", s);
        }

        /// <summary>Descargar: el paquete como zip en base64 (Paquete) y el estatus en el encabezado respuesta.</summary>
        public Respuesta Descargar(XElement op, HttpRequest http)
        {
            Operacion(op, "PeticionDescargaMasivaTercerosEntrada");
            Respuesta Res(string cod, string mensaje, byte[] zip = null) => new(
                new XElement(Sat + "RespuestaDescargaMasivaTercerosSalida", new XElement(Sat + "Paquete", Convert.ToBase64String(zip ?? []))),
                new XElement(Sat + "respuesta", new XAttribute("CodEstatus", cod), new XAttribute("Mensaje", mensaje)));
            XElement p = Hijo(op, "peticionDescarga");
            string id = Atr(p, "IdPaquete"), rfcSol = Atr(p, "RfcSolicitante");
            if (!TokenValido(http)) return Res("300", "Usuario No Válido");
            if (id == "" || rfcSol == "") return Res("301", "XML Mal Formado");
            if (Hijo(p, "Signature") == null) return Res("302", "Sello Mal Formado");
            (Solicitud Solicitud, int Indice) paquete;
            lock (this)
                if (!paquetes.TryGetValue(id, out paquete) || !Igual(paquete.Solicitud.RfcSolicitante, rfcSol))
                    return Res("5007", "No existe el paquete solicitado");
            return Res("5000", "Solicitud Aceptada", Empaquetar(paquete.Solicitud, paquete.Indice, id));
        }

        /// <summary>Número de CFDI de una solicitud, o null si no existe (lo consulta el servidor central).</summary>
        public int? NumeroCfdis(string idSolicitud)
        {
            lock (this) return solicitudes.TryGetValue(idSolicitud ?? "", out var s) ? s.Cfdis.Count : null;
        }

        /// <summary>Zip del paquete: los XML (nombrados por UUID) o un texto de metadatos separado por '~'.</summary>
        static byte[] Empaquetar(Solicitud s, int indice, string idPaquete)
        {
            using var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create))
            {
                if (s.Metadata)
                {
                    var texto = new StringBuilder("Uuid~RfcEmisor~NombreEmisor~RfcReceptor~NombreReceptor~RfcPac~FechaEmision~FechaCertificacionSat~Monto~EfectoComprobante~Estatus~FechaCancelacion\r\n");
                    foreach (var c in s.Cfdis)
                        texto.Append(string.Join("~", c.Uuid, c.RfcEmisor, c.NombreEmisor, c.RfcReceptor, c.NombreReceptor, c.RfcPac,
                            c.Fecha.ToString("yyyy-MM-dd HH:mm:ss"), c.FechaTimbrado, c.Total, c.Efecto, "1", "")).Append("\r\n");
                    using var w = zip.CreateEntry(idPaquete + ".txt").Open();
                    w.Write(Encoding.UTF8.GetBytes(texto.ToString()));
                }
                else
                    foreach (var c in s.Cfdis.Skip(indice * CfdisPorPaquete).Take(CfdisPorPaquete))
                    {
                        using var w = zip.CreateEntry((c.Uuid != "" ? c.Uuid : Path.GetFileNameWithoutExtension(c.Archivo)) + ".xml").Open();
                        w.Write(c.Xml);
                    }
            }
            return ms.ToArray();
        }

        /// <summary>Los CFDI de la carpeta (y sus subcarpetas); un archivo que no es un Comprobante se omite.</summary>
        List<Cfdi> LeerCarpeta()
        {
            var lista = new List<Cfdi>();
            if (!Directory.Exists(carpeta)) return lista;
            foreach (string ruta in Directory.GetFiles(carpeta, "*.xml", SearchOption.AllDirectories))
            {
                try
                {
                    byte[] xml = File.ReadAllBytes(ruta);
                    XElement raiz = XDocument.Load(new MemoryStream(xml)).Root;
                    DateTime? fecha = Fecha(Atr(raiz, "Fecha"));
                    if (raiz.Name.LocalName != "Comprobante" || fecha == null) continue;
                    XElement emisor = Hijo(raiz, "Emisor"), receptor = Hijo(raiz, "Receptor");
                    XElement tfd = raiz.Descendants().FirstOrDefault(e => e.Name.LocalName == "TimbreFiscalDigital");
                    string timbrado = Fecha(Atr(tfd, "FechaTimbrado"))?.ToString("yyyy-MM-dd HH:mm:ss") ?? "";
                    lista.Add(new Cfdi(ruta, xml, Atr(tfd, "UUID").ToUpperInvariant(), Atr(emisor, "Rfc"), Limpio(Atr(emisor, "Nombre")),
                        Atr(receptor, "Rfc"), Limpio(Atr(receptor, "Nombre")), Atr(tfd, "RfcProvCertif"), fecha.Value, timbrado,
                        Atr(raiz, "Total"), Atr(raiz, "TipoDeComprobante")));
                }
                catch (Exception ex) { Console.WriteLine($"CFDI omitido {ruta}: {ex.Message}"); }
            }
            return lista;
        }

        /// <summary>El token del encabezado Authorization (access_token="...") es uno vigente dado por Autentica.</summary>
        bool TokenValido(HttpRequest http)
        {
            var m = Regex.Match(http.Headers.Authorization.ToString(), "access_token=\"([^\"]*)\"");
            lock (this) return m.Success && tokens.TryGetValue(m.Groups[1].Value, out var expira) && expira > DateTime.UtcNow;
        }

        /// <summary>Fecha y hora tal como vienen escritas (yyyy-MM-ddTHH:mm:ss), sin zona.</summary>
        static DateTime? Fecha(string texto) =>
            texto.Length >= 19 && DateTime.TryParseExact(texto[..19], "yyyy-MM-ddTHH:mm:ss", null, System.Globalization.DateTimeStyles.None, out var f) ? f
            : texto.Length == 10 && DateTime.TryParseExact(texto, "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.None, out f) ? f : null;

        static bool Igual(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        static string Limpio(string texto) => texto.Replace("~", " ").Replace("\r", " ").Replace("\n", " ");
    }
}
