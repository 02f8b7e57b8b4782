using System;
using System.Collections.Generic;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper
{
    /// <summary>
    /// Un archivo importado de Paper (encabezado de la bitácora) con sus líneas en Detalles.
    /// </summary>
    public class CLS_BitacoraPaper_Info
    {
        /// <summary>Nombre de columna de cada propiedad en el libro BitacoraPaper.</summary>
        public class FielNames
        {
            public string Id => "Id";
            public string FileName => "FileName";
            public string FechaImportacion => "FechaImportacion";
            public string UsuarioPaper => "UsuarioPaper";
            public string Procesado => "Procesado";
            public string ErrorImportacion => "ErrorImportacion";
        }

        public int Id { get; set; }
        public string FileName { get; set; }
        public DateTime FechaImportacion { get; set; }
        public string UsuarioPaper { get; set; }
        public bool Procesado { get; set; }
        public string ErrorImportacion { get; set; }
        public List<CLS_BitacoraPaperDet_Info> Detalles { get; set; }
    }
}
