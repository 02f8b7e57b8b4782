// Web-services stand-in for AuditaNETCore's tests and example: the Article 69 / 69-B validation service that the
// mx.com.dalvatix.www.DalvatixService proxy calls (SOAP 1.1, http://tempuri.org/). It answers from a CSV list:
// RFC,RazonSocial,Articulo (69 or 69-B),Situacion,Persona,FechaInicial,FechaPublicacion (dates yyyy-MM-dd),
// read again on every call.
using System.Globalization;
using System.Xml.Linq;
using static ServicesStandIn.Soap;

namespace ServicesStandIn
{
    public class Articulo69(string archivo)
    {
        static readonly XNamespace T = "http://tempuri.org/";

        /// <summary>
        /// ValidateArticulo69Ex: la publicación más reciente del RFC en la lista del artículo 69 (o que no está).
        /// ValidateArticulo69BEx: si el RFC está en la lista 69-B como presunto o definitivo.
        /// </summary>
        public Respuesta Atender(XElement op, HttpRequest http)
        {
            Operacion(op, "ValidateArticulo69Ex", "ValidateArticulo69BEx");
            if (!File.Exists(archivo)) throw new Falla($"No existe la lista del artículo 69 ({archivo})");
            string rfc = string.Concat((Hijo(op, "RFC")?.Value ?? "").Where(char.IsLetterOrDigit)).ToUpperInvariant();
            var renglones = LeerCsv(archivo).Where(c => c.Length >= 7 && string.Equals(c[0], rfc, StringComparison.OrdinalIgnoreCase)).ToList();
            object[] campos;
            if (op.Name.LocalName == "ValidateArticulo69BEx")
                campos = [new XElement(T + "IsArticulo69", renglones.Any(c => c[2] == "69-B" && c[3].ToLowerInvariant() is "presunto" or "definitivo"))];
            else
            {
                string[] c = renglones.Where(c => c[2] == "69").OrderByDescending(c => Fecha(c[6])).FirstOrDefault();
                campos = [new XElement(T + "RFC", rfc), new XElement(T + "RazonSocial", c?[1]), new XElement(T + "Tipo", c?[3]),
                    new XElement(T + "Persona", c?[4]), new XElement(T + "FechaInicial", Fecha(c?[5]).ToString("s")),
                    new XElement(T + "FechaPublicacion", Fecha(c?[6]).ToString("s")), new XElement(T + "IsArticulo69", c != null),
                    new XElement(T + "Message", c != null ? $"El RFC {rfc} está en la lista del artículo 69: {c[3]}" : $"El RFC {rfc} no está en la lista del artículo 69")];
            }
            string nombre = op.Name.LocalName;
            return new(new XElement(T + nombre + "Response", new XElement(T + nombre + "Result", campos)));
        }

        static DateTime Fecha(string texto) =>
            DateTime.TryParseExact(texto, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var f) ? f : DateTime.MinValue;
    }
}
