using System.Collections.Generic;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.InternalBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.InternalBooks;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CalculoDiesel;
using LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.CalculoDiesel
{
    /// <summary>
    /// Catálogo de claves de productos diesel (libro CATCLAVEDIESEL). Los registros se leen y
    /// escriben con DieselKeyRepository.
    /// </summary>
    public class CLS_ClavesDiesel_BAL
    {
        /// <summary>
        /// Nombre del libro del catálogo
        /// </summary>
        public const string BookName = "CATCLAVEDIESEL";

        /// <summary>
        /// Obtiene la estructura del libro eBook
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            CLS_Template template = new CLS_Template { Description = BookName, Version = "1.0.0", Fields = new CLS_Template_Field_Collection
            {
                new CLS_Template_Fields { FieldName = CLS_ClavesDiesel_Info.FieldNames.Clave, Description = "Clave", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 20, Width = 150, Coord_X = 5, Coord_Y = 25, TabIndex = 1, SectionType = 'E', isMandatory = true, Unique = true },
                new CLS_Template_Fields { FieldName = CLS_ClavesDiesel_Info.FieldNames.Nombre, Description = "Nombre", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 250, Width = 250, Coord_X = 5, Coord_Y = 45, TabIndex = 2, SectionType = 'E', isMandatory = true }
            } };
            CLS_BookInfo book = new CLS_BookInfo { Name = BookName, Description = "Claves de productos diesel", HeaderTableName = BookName, InitialFolio = 1, ActualFolio = 1, LastUser = gUsuario.Login, Status = CLS_BookInfo.eStatus.Active };
            return new CLS_BookStructure(AssemblyName, book, "L", template);
        }

        /// <summary>
        /// Da de alta la clave del catálogo de productos y servicios del SAT para el combustible
        /// diesel, si aún no existe.
        /// </summary>
        public void FillDefaultDatabase()
        {
            DieselKeyRepository dal = new DieselKeyRepository();
            if (dal.GetKeyByClave("15101505") == null)
                dal.InsertKey(new CLS_ClavesDiesel_Info { Clave = "15101505", Nombre = "Combustible diesel" });
        }

        /// <summary>
        /// Obtiene o crea el listado por defecto del catálogo
        /// </summary>
        public CLS_SubsetInfo GetOrCreateDefaultSubset()
        {
            return GetOrCreateSubset("eSubSet_ClavesDiesel", "Claves diesel", BookName);
        }

        /// <summary>
        /// Obtiene o crea un listado de solo lectura sobre todos los registros del libro indicado.
        /// Lo usan los cuatro catálogos del cálculo diesel.
        /// </summary>
        internal static CLS_SubsetInfo GetOrCreateSubset(string code, string title, string bookName)
        {
            CLS_SubSet subsetBAL = new CLS_SubSet();
            CLS_SubsetInfo subset = subsetBAL.GetSubSetConfiguration(code);
            if (subset != null)
                return subset;
            string table = new CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA().GetHeaderTableName(bookName);
            subset = new CLS_SubsetInfo { Code = code, Title = title, SourceType = CLS_SubsetInfo.eSubSetSourceType.Report, DisplayExcelButton = true, ReadOnly = true };
            subset.SourceId = GetOrCreateReport(code, title, string.Format("SELECT * FROM [{0}]", table));
            subset.Id = subsetBAL.Save(subset);
            return subset;
        }

        /// <summary>
        /// Obtiene el Id del reporte con ese nombre, o lo crea con la consulta indicada.
        /// </summary>
        internal static int GetOrCreateReport(string name, string description, string sql)
        {
            CLS_ReportBAL reportBAL = new CLS_ReportBAL();
            CLS_ReportInfo report = reportBAL.GetReport(name);
            if (report != null && report.Id > 0)
                return report.Id;
            report = new CLS_ReportInfo { Name = name, Description = description, ReportType = CLS_ReportInfo.eReportType.SQL, SQLStatement = sql, ActualizarPorChk = true };
            return reportBAL.Save(report, new List<CLS_ReportQuestionInfo>());
        }
    }
}
