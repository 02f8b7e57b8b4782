using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.InternalBooks;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CalculoDiesel;
using LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.CalculoDiesel
{
    /// <summary>
    /// Cuota y precio del diesel por año y mes (libro CATCUOTADIESEL, datos en
    /// AnnualQuotaRepository) y el reporte anual del cálculo diesel.
    /// </summary>
    public class CLS_CuotaAnualDiesel_BAL
    {
        /// <summary>
        /// Nombre del libro de cuotas anuales; sus columnas son las que escribe AnnualQuotaRepository
        /// </summary>
        public const string BookName = "CATCUOTADIESEL";

        /// <summary>
        /// Nombre del reporte anual del cálculo diesel
        /// </summary>
        public const string ReportName = "CalculoDieselAnual";

        /// <summary>
        /// Obtiene la estructura del libro eBook
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            CLS_Template template = new CLS_Template { Description = BookName, Version = "1.0.0", Fields = new CLS_Template_Field_Collection
            {
                new CLS_Template_Fields { FieldName = "ANIO", Description = "Año", FieldType = "Int", Width = 80, Coord_X = 5, Coord_Y = 25, TabIndex = 1, SectionType = 'E', isMandatory = true },
                new CLS_Template_Fields { FieldName = "MES", Description = "Mes", FieldType = "Int", Width = 80, Coord_X = 5, Coord_Y = 45, TabIndex = 2, SectionType = 'E', isMandatory = true },
                new CLS_Template_Fields { FieldName = "CUOTA", Description = "Cuota por litro", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX_NUMERIC, Width = 100, Coord_X = 5, Coord_Y = 65, TabIndex = 3, SectionType = 'E', isMandatory = true },
                new CLS_Template_Fields { FieldName = "PRECIODIESEL", Description = "Precio del diesel", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX_NUMERIC, Width = 100, Coord_X = 5, Coord_Y = 85, TabIndex = 4, SectionType = 'E' }
            } };
            CLS_BookInfo book = new CLS_BookInfo { Name = BookName, Description = "Cuotas diesel por año y mes", HeaderTableName = BookName, InitialFolio = 1, ActualFolio = 1, LastUser = gUsuario.Login, Status = CLS_BookInfo.eStatus.Active };
            return new CLS_BookStructure(AssemblyName, book, "L", template);
        }

        /// <summary>
        /// Obtiene o crea el listado por defecto del libro
        /// </summary>
        public CLS_SubsetInfo GetOrCreateDefaultSubset()
        {
            return CLS_ClavesDiesel_BAL.GetOrCreateSubset("eSubSet_CuotaAnualDiesel", "Cuotas diesel por año y mes", BookName);
        }

        /// <summary>
        /// Obtiene o crea el reporte anual: por año y mes de la cuota, los litros e importe de los
        /// conceptos con clave diesel timbrados en ese mes con una forma de pago del catálogo de
        /// formas de pago diesel, y el estímulo (litros por cuota).
        /// </summary>
        public int GetOrCreateReportCalculoDieselAnual()
        {
            CLS_MAESTRA maestra = new CLS_MAESTRA();
            string sql = string.Format(@"SELECT q.[ANIO] AS Anio, q.[MES] AS Mes, q.[CUOTA] AS Cuota, q.[PRECIODIESEL] AS PrecioDiesel,
 SUM(d.[Cantidad]) AS Litros, SUM(d.[Importe]) AS Importe, SUM(d.[Cantidad]) * q.[CUOTA] AS Estimulo
FROM [{0}] q LEFT JOIN [{1}] h ON YEAR(h.[FechaTimbradoSAT]) = q.[ANIO] AND MONTH(h.[FechaTimbradoSAT]) = q.[MES]
 AND h.[FormaDePagoSAT] IN (SELECT f.[{5}] FROM [{4}] f)
LEFT JOIN [{2}] d ON d.[Id] = h.[Id] AND d.[ClaveProdServ] IN (SELECT k.[Clave] FROM [{3}] k)
GROUP BY q.[ANIO], q.[MES], q.[CUOTA], q.[PRECIODIESEL]
ORDER BY q.[ANIO], q.[MES]",
                maestra.GetHeaderTableName(BookName), maestra.GetHeaderTableName("SISCFDI"), maestra.GetDetailTableName("SISCFDI"), maestra.GetHeaderTableName(CLS_ClavesDiesel_BAL.BookName),
                maestra.GetHeaderTableName(CLS_FormaDePagoDiesel_BAL.BookName), CLS_FormaDePagoDiesel_Info.FieldNames.Clave);
            return CLS_ClavesDiesel_BAL.GetOrCreateReport(ReportName, "Cálculo diesel anual", sql);
        }
    }
}
