// Configuración de la aplicación (Properties.Settings): direcciones del servidor de solicitudes y de las listas del SAT.
// Cada valor se toma de la variable de entorno AUDITANET_<Nombre>, si no del archivo AuditaNETCore.settings junto al
// ensamble (líneas Nombre=Valor), y si no, del valor local por omisión (servicios de prueba en 127.0.0.1).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties
{
    /// <summary>
    /// Configuración compartida del complemento.
    /// </summary>
    internal sealed class Settings
    {
        /// <summary>
        /// Created on the first GetInstance call and reused after that.
        /// </summary>
        private static Settings _instance;
        /// <summary>
        /// Keys are compared ignoring case, so a file line such as "ws_url=..." matches WS_URL.
        /// </summary>
        private readonly Dictionary<string, string> _valores = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        private Settings()
        {
            // The settings file is looked for in the folder of this assembly. It is read only
            // once, here, so changes made to it later are not seen until the process restarts.
            string archivo = Path.Combine(Path.GetDirectoryName(typeof(Settings).Assembly.Location), "AuditaNETCore.settings");
            // Only lines that contain '=' are used. The key is the text before the first '=', and
            // keys and values are trimmed, so "A = b=c" gives key "A" with value "b=c". A repeated
            // key keeps the value from its last line.
            if (File.Exists(archivo))
                foreach (string linea in File.ReadAllLines(archivo).Where(l => l.Contains("=")))
                    _valores[linea.Substring(0, linea.IndexOf('=')).Trim()] = linea.Substring(linea.IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// Obtiene la instancia compartida.
        /// </summary>
        public static Settings GetInstance()
        {
            return _instance ?? (_instance = new Settings());
        }

        private string Valor(string nombre, string omision)
        {
            string valor = Environment.GetEnvironmentVariable("AUDITANET_" + nombre);
            // Precedence is a non-empty AUDITANET_<name> environment variable, then the file, then
            // the default. An empty environment variable falls through to the file. A file line
            // such as "X=" still wins and returns an empty string, not the default.
            if (string.IsNullOrEmpty(valor) && !_valores.TryGetValue(nombre, out valor))
                valor = omision;
            return valor;
        }

        private string Lista(string nombre, string archivo)
        {
            return Valor(nombre, Valor("ListasBaseUrl", WS_URL + "/listas/") + archivo);
        }

        /// <summary>Direccion base de los servicios web (SAT, servidor de solicitudes, Articulo 69).</summary>
        public string WS_URL => Valor("WS_URL", "http://127.0.0.1:14380");
        public string ServerZeroHostName => Valor("ServerZeroHostName", "127.0.0.1");
        /// <summary>
        /// ushort.Parse throws on any non-numeric value or on a value above 65535, such as "70000",
        /// and does so every time the property is read.
        /// </summary>
        public ushort ServerZeroPort => ushort.Parse(Valor("ServerZeroPort", "9100"));
        public string Listado69B => Lista("Listado69B", "Listado_Completo_69-B.csv");
        public string Listado69 => Lista("Listado69", "Listado_Completo_69.csv");
        public string Cancelados => Lista("Cancelados", "Cancelados.csv");
        public string CondonadosMultas => Lista("CondonadosMultas", "CondonadosMultas.csv");
        public string CondonadosConcursoMercantil => Lista("CondonadosConcursoMercantil", "CondonadosConcursoMercantil.csv");
        public string CondonadosRecargos => Lista("CondonadosRecargos", "CondonadosRecargos.csv");
        public string CondonadosDecreto => Lista("CondonadosDecreto", "CondonadosDecreto.csv");
        public string RetornoInversiones => Lista("RetornoInversiones", "RetornoInversiones.csv");
        public string Exigibles => Lista("Exigibles", "Exigibles.csv");
        public string Firmes => Lista("Firmes", "Firmes.csv");
        public string NoLocalizados => Lista("NoLocalizados", "NoLocalizados.csv");
        public string Sentencias => Lista("Sentencias", "Sentencias.csv");
        public string Eliminados => Lista("Eliminados", "Eliminados.csv");
        public string Definitivos => Lista("Definitivos", "Definitivos.csv");
        public string Desvirtuados => Lista("Desvirtuados", "Desvirtuados.csv");
        public string Presuntos => Lista("Presuntos", "Presuntos.csv");
        public string SentenciasFavorables => Lista("SentenciasFavorables", "SentenciasFavorables.csv");
        public string URLCatalogo69 => Lista("URLCatalogo69", "catalogo69.html");
        public string URLCatalogo69B => Lista("URLCatalogo69B", "catalogo69B.html");
        /// <summary>
        /// Falls back to the system temporary folder given by Path.GetTempPath.
        /// </summary>
        public string TempPath => Valor("TempPath", Path.GetTempPath());
        public string EmailArticulo69 => Valor("EmailArticulo69", string.Empty);
    }
}
