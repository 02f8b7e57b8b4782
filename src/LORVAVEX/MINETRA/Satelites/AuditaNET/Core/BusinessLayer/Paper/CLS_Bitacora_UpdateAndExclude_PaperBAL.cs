using System.Collections.Generic;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.InternalBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.InternalBooks;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Paper.Catalogos;
using LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Paper
{
    /// <summary>
    /// Bitácora de modificaciones y exclusiones de Paper: el libro, las consultas de sus reportes y
    /// los listados de la bitácora y de los catálogos de proveedores y contactos de Paper.
    /// </summary>
    public class CLS_Bitacora_UpdateAndExclude_PaperBAL
    {
        /// <summary>
        /// Nombre del libro de la bitácora
        /// </summary>
        public const string BookName = "Bitacora_UpdateAndExclude_Paper";

        /// <summary>
        /// Valores de la columna TipoMovimiento
        /// </summary>
        public const string Modificacion = "MODIFICACION", Exclusion = "EXCLUSION";

        /// <summary>
        /// Obtiene la estructura del libro de la bitácora
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            string[] campos = { "TipoMovimiento", "Tabla", "IdRegistro", "Campo", "ValorAnterior", "ValorNuevo", "Motivo", "Usuario" };
            CLS_Template_Field_Collection fields = new CLS_Template_Field_Collection();
            for (int i = 0; i < campos.Length; i++)
                fields.Add(new CLS_Template_Fields { FieldName = campos[i], Description = campos[i], FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 500, Width = 250, Coord_X = 5, Coord_Y = 25 + 20 * i, TabIndex = i + 1, SectionType = 'E' });
            fields.Add(new CLS_Template_Fields { FieldName = "Fecha", Description = "Fecha", FieldType = CLS_Template_Fields.FIELD_TYPE_DATE, Width = 100, Coord_X = 5, Coord_Y = 25 + 20 * campos.Length, TabIndex = campos.Length + 1, SectionType = 'E' });
            CLS_BookInfo book = new CLS_BookInfo { Name = BookName, Description = "Bitácora de modificaciones y exclusiones de Paper", HeaderTableName = BookName, InitialFolio = 1, ActualFolio = 1, LastUser = gUsuario.Login, Status = CLS_BookInfo.eStatus.Active };
            return new CLS_BookStructure(AssemblyName, book, "L", new CLS_Template { Description = BookName, Version = "1.0.0", Fields = fields });
        }

        /// <summary>
        /// Consulta del reporte de modificaciones
        /// </summary>
        public string ScriptsBitacoraModificaciones()
        {
            return Script(Modificacion);
        }

        /// <summary>
        /// Consulta del reporte de exclusiones
        /// </summary>
        public string ScriptsBitacoraExclusiones()
        {
            return Script(Exclusion);
        }

        /// <summary>
        /// Obtiene o crea el listado de la bitácora de exclusiones
        /// </summary>
        public CLS_SubsetInfo GetSubsetBitacoraExclusiones()
        {
            return GetOrCreateSubset("eSubSet_BitacoraExclusionesPaper", "Bitácora de exclusiones Paper", () => new CLS_Reports_BAL().getOrCreateReportBitacoraExclusiones());
        }

        /// <summary>
        /// Obtiene o crea el listado de la bitácora de modificaciones
        /// </summary>
        public CLS_SubsetInfo GetSubsetBitacoraModificaciones()
        {
            return GetOrCreateSubset("eSubSet_BitacoraModificacionesPaper", "Bitácora de modificaciones Paper", () => new CLS_Reports_BAL().getOrCreateReportBitacoraModificaciones());
        }

        /// <summary>
        /// Obtiene o crea el listado del catálogo de proveedores de Paper
        /// </summary>
        public CLS_SubsetInfo GetSubsetProveedoresPaper()
        {
            return GetOrCreateSubset("eSubSet_ProveedoresPaper", "Proveedores Paper", () => GetOrCreateReport("ProveedoresPaper", "Proveedores Paper", CatalogCode.PaperProveedores));
        }

        /// <summary>
        /// Obtiene o crea el listado del directorio de contactos de Paper
        /// </summary>
        public CLS_SubsetInfo GetSubsetContactosPaper()
        {
            return GetOrCreateSubset("eSubSet_ContactosPaper", "Contactos Paper", () => GetOrCreateReport("ContactosPaper", "Contactos Paper", CLS_PDirectorio_DAL.BookName));
        }

        /// <summary>
        /// Movimientos de la bitácora del tipo indicado, del más reciente al más antiguo
        /// </summary>
        private static string Script(string tipoMovimiento)
        {
            return string.Format("SELECT * FROM [{0}] WHERE [TipoMovimiento] = '{1}' ORDER BY [Fecha] DESC", new CLS_MAESTRA().GetHeaderTableName(BookName), tipoMovimiento);
        }

        /// <summary>
        /// Obtiene el listado por su código o lo crea, de solo lectura, sobre el reporte indicado
        /// </summary>
        private static CLS_SubsetInfo GetOrCreateSubset(string code, string title, System.Func<int> reportId)
        {
            CLS_SubSet subsetBAL = new CLS_SubSet();
            CLS_SubsetInfo subset = subsetBAL.GetSubSetConfiguration(code);
            if (subset == null)
            {
                subset = new CLS_SubsetInfo { Code = code, Title = title, SourceType = CLS_SubsetInfo.eSubSetSourceType.Report, SourceId = reportId(), DisplayExcelButton = true, ReadOnly = true };
                subset.Id = subsetBAL.Save(subset);
            }
            return subset;
        }

        /// <summary>
        /// Obtiene o crea el reporte con todos los registros de un libro
        /// </summary>
        private static int GetOrCreateReport(string name, string description, string bookName)
        {
            CLS_ReportBAL reportBAL = new CLS_ReportBAL();
            CLS_ReportInfo report = reportBAL.GetReport(name);
            if (report != null && report.Id > 0)
                return report.Id;
            report = new CLS_ReportInfo { Name = name, Description = description, ReportType = CLS_ReportInfo.eReportType.SQL, ActualizarPorChk = true, SQLStatement = string.Format("SELECT * FROM [{0}]", new CLS_MAESTRA().GetHeaderTableName(bookName)) };
            return reportBAL.Save(report, new List<CLS_ReportQuestionInfo>());
        }
    }
}
