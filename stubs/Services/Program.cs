// Web-services stand-in for AuditaNETCore's tests and example: the outside SOAP services the add-on calls,
// each under its own path on 127.0.0.1 (never an outside address).
// Usage: ServicesStandIn [PORT] [--cfdi DIR] [--articulo69 FILE] [--clientes FILE] [--respaldos DIR] [--listas DIR]
// (or the environment: AUDITANET_WS_PORT, AUDITANET_WS_CFDI, AUDITANET_WS_ARTICULO69, AUDITANET_WS_CLIENTES,
// AUDITANET_WS_RESPALDOS, AUDITANET_WS_LISTAS). Defaults: port 14380, the files under stubs/Services/data, backups in /tmp/auditanet-ws.
using System.Text;
using System.Xml.Linq;
using ServicesStandIn;

var opciones = new Dictionary<string, string>();
string puerto = Environment.GetEnvironmentVariable("AUDITANET_WS_PORT") ?? "14380";
for (int i = 0; i < args.Length; i++)
{
    if (args[i].StartsWith("--") && i + 1 < args.Length) opciones[args[i][2..]] = args[++i];
    else puerto = args[i];
}
string datos = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../data"));
string Opcion(string nombre, string defecto) =>
    opciones.GetValueOrDefault(nombre) ?? Environment.GetEnvironmentVariable("AUDITANET_WS_" + nombre.ToUpperInvariant()) ?? defecto;

var sat = new DescargaMasiva(Opcion("cfdi", Path.Combine(datos, "cfdi")));
var servidor = new ServidorSolicitudes(sat, Opcion("clientes", Path.Combine(datos, "clientes.csv")), Opcion("respaldos", "/tmp/auditanet-ws/respaldos"));
var articulo69 = new Articulo69(Opcion("articulo69", Path.Combine(datos, "articulo69b.csv")));

var builder = WebApplication.CreateSlimBuilder();
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.WebHost.UseUrls($"http://127.0.0.1:{puerto}");
builder.WebHost.ConfigureKestrel(k => k.Limits.MaxRequestBodySize = null);
var app = builder.Build();
app.MapPost("/Autenticacion/Autenticacion.svc", c => Soap.Atender(c, sat.Autentica));
app.MapPost("/SolicitaDescargaService.svc", c => Soap.Atender(c, sat.SolicitaDescarga));
app.MapPost("/VerificaSolicitudDescargaService.svc", c => Soap.Atender(c, sat.VerificaSolicitudDescarga));
app.MapPost("/DescargaMasivaService.svc", c => Soap.Atender(c, sat.Descargar));
app.MapPost("/RequestService.asmx", c => Soap.Atender(c, servidor.Atender));
app.MapPost("/Dalvatix.asmx", c => Soap.Atender(c, articulo69.Atender));
// Listas del SAT (artículos 69 y 69-B) y páginas de sus catálogos: los archivos de la carpeta de listas, por nombre.
string listas = Opcion("listas", Path.Combine(datos, "listas"));
app.MapGet("/listas/{archivo}", (string archivo) => File.Exists(Path.Combine(listas, Path.GetFileName(archivo)))
    ? Results.File(Path.Combine(listas, Path.GetFileName(archivo)), archivo.EndsWith(".html") ? "text/html" : "text/csv") : Results.NotFound());
// Servicio de licencias del anfitrión: siempre niega (no hay llave ni licencia que conceder).
app.MapPost("/LicenseService.asmx", c => Soap.Atender(c, (op, http) => throw new Soap.Falla("licencia no válida")));
// Su página de servicio (GET), que el cliente consulta para saber si el servicio está activo.
app.MapGet("/LicenseService.asmx", () => Results.Content("<html><body>LicenseService</body></html>", "text/html"));
Console.WriteLine($"web-services stand-in listening on http://127.0.0.1:{puerto}");
app.Run();

namespace ServicesStandIn
{
    /// <summary>Respuesta SOAP: el cuerpo y, si lo hay, un encabezado.</summary>
    public record Respuesta(XElement Cuerpo, XElement Encabezado = null);

    /// <summary>Sobre SOAP 1.1: lee la operación del cuerpo y escribe la respuesta o la falla.</summary>
    public static class Soap
    {
        public static readonly XNamespace S = "http://schemas.xmlsoap.org/soap/envelope/";

        /// <summary>Falla SOAP del cliente con el texto dado (HTTP 500).</summary>
        public class Falla(string mensaje) : Exception(mensaje);

        public static async Task Atender(HttpContext ctx, Func<XElement, HttpRequest, Respuesta> servicio)
        {
            XElement cuerpo, encabezado = null;
            int estado = 200;
            try
            {
                XElement operacion;
                try
                {
                    var sobre = await XDocument.LoadAsync(ctx.Request.Body, LoadOptions.None, ctx.RequestAborted);
                    operacion = sobre.Root.Element(S + "Body").Elements().First();
                }
                catch (Exception) { throw new Falla("XML Mal Formado"); }
                var respuesta = servicio(operacion, ctx.Request);
                (cuerpo, encabezado) = (respuesta.Cuerpo, respuesta.Encabezado);
            }
            catch (Exception ex)
            {
                estado = 500;
                cuerpo = new XElement(S + "Fault", new XElement("faultcode", ex is Falla ? "s:Client" : "s:Server"), new XElement("faultstring", ex.Message));
            }
            var xml = new XDocument(new XElement(S + "Envelope", new XAttribute(XNamespace.Xmlns + "s", S),
                encabezado == null ? null : new XElement(S + "Header", encabezado), new XElement(S + "Body", cuerpo)));
            ctx.Response.StatusCode = estado;
            ctx.Response.ContentType = "text/xml; charset=utf-8";
            await ctx.Response.Body.WriteAsync(Encoding.UTF8.GetBytes(xml.ToString(SaveOptions.DisableFormatting)));
        }

        /// <summary>Primer hijo con ese nombre local (sin importar el espacio de nombres).</summary>
        public static XElement Hijo(XElement e, string nombre) => e?.Elements().FirstOrDefault(x => x.Name.LocalName == nombre);

        /// <summary>Valor de un atributo por nombre local sin distinguir mayúsculas; vacío si no está.</summary>
        public static string Atr(XElement e, string nombre) =>
            e?.Attributes().FirstOrDefault(a => string.Equals(a.Name.LocalName, nombre, StringComparison.OrdinalIgnoreCase))?.Value.Trim() ?? "";

        /// <summary>Falla si la operación pedida no es la esperada.</summary>
        public static void Operacion(XElement op, params string[] nombres)
        {
            if (!nombres.Contains(op.Name.LocalName)) throw new Falla($"Operación desconocida: {op.Name.LocalName}");
        }

        /// <summary>Valores de un archivo CSV (coma, comillas dobles opcionales), sin comentarios (#) ni la línea de encabezado.</summary>
        public static IEnumerable<string[]> LeerCsv(string ruta)
        {
            foreach (string linea in File.ReadLines(ruta).Where(l => !l.StartsWith('#')).Skip(1).Where(l => l.Trim() != ""))
            {
                var campos = new List<string>();
                var campo = new StringBuilder();
                bool comillas = false;
                for (int i = 0; i < linea.Length; i++)
                {
                    char c = linea[i];
                    if (c == '"' && comillas && i + 1 < linea.Length && linea[i + 1] == '"') campo.Append(linea[++i]);
                    else if (c == '"') comillas = !comillas;
                    else if (c == ',' && !comillas) { campos.Add(campo.ToString().Trim()); campo.Clear(); }
                    else campo.Append(c);
                }
                campos.Add(campo.ToString().Trim());
                yield return campos.ToArray();
            }
        }
    }
}
