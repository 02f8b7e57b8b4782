using System;
using System.IO;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service;
using Xunit;

namespace AuditaNETCore.Tests
{
    /// <summary>
    /// The request-monitor service: it logs in with the service user and refuses to start
    /// without the projects file next to the program (the file is encrypted with the host's key, so
    /// nothing here writes one).
    /// </summary>
    [Collection("Empresa")]
    public class MetadatosTests
    {
        public MetadatosTests(Empresa empresa) { }

        [Fact]
        public void StartMonitor_WithoutTheProjectsFile_LogsTheRefusal()
        {
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "General_" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
            long inicio = File.Exists(log) ? new FileInfo(log).Length : 0;

            var monitor = new CLS_MonitorSolicitudesCFDI_BAL();
            monitor.StartMonitor();
            monitor.StopMonitor();

            string escrito = File.ReadAllText(log).Substring((int)inicio);
            Assert.Contains("[StartMonitor]", escrito);
            Assert.Contains("Error al iniciar el monitor: No se encontró el archivo de proyectos del servicio.", escrito);
            Assert.Contains("[StopMonitor]", escrito);
        }
    }
}
