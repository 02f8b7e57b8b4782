using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AuditaNETCore.Tests
{
    /// <summary>
    /// A company prepared as the example host prepares it (its own databases on the SQL Server
    /// stand-in at AUDITANET_SQL_PORT, the host user), with the books of ChkAuditaNET and ChkPaper
    /// installed by the host's book installation (the example's `libros`). The add-on's own install steps after the books
    /// can't complete here (their SQL comes from the hidden string table), and they roll back.
    /// </summary>
    public class Empresa
    {
        public const string Usuario = "admin";
        public const string Contrasena = "secreto";
        /// <summary>The web-services stand-in's CFDI folder (stubs/Services/data/cfdi) has CFDI of this RFC in January and February 2019.</summary>
        public const string Rfc = "AAA010101AAA";
        public string Carpeta { get; }

        public Empresa() : this(true) { }

        internal Empresa(bool instalar)
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 8);
            Carpeta = Path.Combine(Path.GetTempPath(), "auditanet-" + id);
            Directory.CreateDirectory(Carpeta);
            File.WriteAllLines(Path.Combine(Carpeta, "empresa.config99"), new[]
            {
                "Server=127.0.0.1," + (Environment.GetEnvironmentVariable("AUDITANET_SQL_PORT") ?? "14330"),
                "Username=sa", "Password=x",
                "DbSystem=Sys" + id, "DbPass=Pass" + id, "DbEstuder=Est" + id,
                "ProjectName=Prueba", "ProjectCode=1"
            });
            if (!instalar)
                return;
            Example.Program.InstalarLibros(Carpeta, Usuario, Contrasena);
        }
    }

    [CollectionDefinition("Empresa")]
    public class EmpresaCollection : ICollectionFixture<Empresa> { }
}
