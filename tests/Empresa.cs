using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Paper;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AuditaNETCore.Tests
{
    /// <summary>
    /// A company prepared as the example host prepares it (its own databases on the SQL Server
    /// stand-in at AUDITANET_SQL_PORT, the host user), with the books of ChkAuditaNET and ChkPaper
    /// installed by the host's book installation. The add-on's own install steps after the books
    /// can't complete here (their SQL comes from the hidden string table), and they roll back.
    /// </summary>
    public class Empresa
    {
        public const string Usuario = "admin";
        public const string Contrasena = "secreto";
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
            Example.Program.PrepararEmpresa(Carpeta, Usuario, Contrasena);
            new Libros(new ChkAuditaNET()).ExecuteAssemblyBookStructure();
            new Libros(new ChkPaper()).ExecuteAssemblyBookStructure();
        }

        /// <summary>The host's installation of an add-on's books, without the add-on's own steps.</summary>
        private class Libros : CLS_AssemblyStructure
        {
            private readonly CLS_AssemblyStructure complemento;
            public Libros(CLS_AssemblyStructure complemento) { this.complemento = complemento; }
            public override string GetAssemblyName() { return complemento.GetAssemblyName(); }
            public override string GetAssemblyDescription() { return complemento.GetAssemblyDescription(); }
            public override Image GetAssemblyIcon() { return complemento.GetAssemblyIcon(); }
            public override string GetAssemblyUrl() { return complemento.GetAssemblyUrl(); }
            public override List<CLS_BookStructure> GetDefaultBookStruct() { return complemento.GetDefaultBookStruct(); }
        }
    }

    [CollectionDefinition("Empresa")]
    public class EmpresaCollection : ICollectionFixture<Empresa> { }
}
