/*
 * Reads and writes the monitor state as a single XML document through XmlSerializer. LoadFromFile
 * builds a whole instance from the file, and SaveToFile writes the whole instance back. The four
 * lists are the stages an SAT request passes through: waiting to download, downloading, waiting to
 * import and importing. Only the two waiting stages carry a Prioridad. No code here moves entries
 * between lists or applies the limits in Configuracion.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.MonitorSAT
{
    /// <summary>
    /// Archivo XML del monitor de solicitudes: su configuración y las colas de descarga e
    /// importación que el servicio lee y reescribe en cada pasada.
    /// </summary>
    public class MonitorSAT
    {
        /// <summary>
        /// The initializers mean that a freshly constructed MonitorSAT has a configuration object
        /// and four empty lists, never null members.
        /// </summary>
        public MonitorSATConfiguracion Configuracion { get; set; } = new MonitorSATConfiguracion();
        public List<MonitorSATEnEsperaDeDescarga> EnEsperaDescarga { get; set; } = new List<MonitorSATEnEsperaDeDescarga>();
        public List<MonitorSATDescargando> Descargando { get; set; } = new List<MonitorSATDescargando>();
        public List<MonitorSATEnEsperaDeImportacion> EnEsperaImportacion { get; set; } = new List<MonitorSATEnEsperaDeImportacion>();
        public List<MonitorSATImportando> Importando { get; set; } = new List<MonitorSATImportando>();

        public static MonitorSAT LoadFromFile(string fileName)
        {
            // File.OpenRead throws if the file does not exist, and the exception is not caught
            // here.
            using (FileStream stream = File.OpenRead(fileName))
                return (MonitorSAT)new XmlSerializer(typeof(MonitorSAT)).Deserialize(stream);
        }

        public void SaveToFile(string fileName)
        {
            // File.Create truncates an existing file before the new XML is written to it.
            using (FileStream stream = File.Create(fileName))
                new XmlSerializer(typeof(MonitorSAT)).Serialize(stream, this);
        }
    }

    /// <summary>
    /// Frecuencia en minutos; límites de descargas e importaciones simultáneas (0 = sin límite);
    /// horas de vida de una solicitud aceptada (0 = no caduca).
    /// </summary>
    public class MonitorSATConfiguracion
    {
        /// <summary>
        /// Per the class summary, Frecuencia is in minutes, and a value of 0 in
        /// DescargasSimultaneas, ImportacionesSimultaneas or HorasDeVida means no limit or no
        /// expiry.
        /// </summary>
        public int Frecuencia { get; set; }
        public int DescargasSimultaneas { get; set; }
        public int ImportacionesSimultaneas { get; set; }
        public int ImportacionesPorEmpresa { get; set; }
        public int HorasDeVida { get; set; }
    }

    public class MonitorSATEnEsperaDeDescarga
    {
        public int IdProyecto { get; set; }
        public int NumDocSolicitud { get; set; }
        public string IdSolicitudSAT { get; set; }
        /// <summary>
        /// Prioridad exists only on the two waiting lists. The in-progress entries have no priority
        /// field.
        /// </summary>
        public int Prioridad { get; set; }
    }

    public class MonitorSATDescargando
    {
        public int IdProyecto { get; set; }
        public int NumDocSolicitud { get; set; }
        public string IdSolicitudSAT { get; set; }
    }

    public class MonitorSATEnEsperaDeImportacion
    {
        public int IdProyecto { get; set; }
        public int NumDocSolicitud { get; set; }
        public string IdSolicitudSAT { get; set; }
        public int Prioridad { get; set; }
    }

    public class MonitorSATImportando
    {
        public int IdProyecto { get; set; }
        public int NumDocSolicitud { get; set; }
        public string IdSolicitudSAT { get; set; }
    }
}
