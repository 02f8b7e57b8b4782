using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.InternalBooks;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CalculoDiesel;
using LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.CalculoDiesel
{
    /// <summary>
    /// Cuotas diesel publicadas con su periodo de aplicación (libro CLS_CuotaDiesel, datos en
    /// DieselQuotaRepository) y el reporte del cálculo diesel.
    /// </summary>
    public class CLS_CuotaDiesel_BAL
    {
        /// <summary>
        /// Nombre del libro de cuotas
        /// </summary>
        public const string BookName = "CLS_CuotaDiesel";

        /// <summary>
        /// Nombre del reporte del cálculo diesel
        /// </summary>
        public const string ReportName = "CalculoDiesel";

        /// <summary>
        /// Obtiene la estructura del libro eBook
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            CLS_Template template = new CLS_Template { Description = BookName, Version = "1.0.0", Fields = new CLS_Template_Field_Collection
            {
                new CLS_Template_Fields { FieldName = CLS_CuotaDiesel_Info.FieldNames.Fecha, Description = "Fecha", FieldType = CLS_Template_Fields.FIELD_TYPE_DATE, Width = 100, Coord_X = 5, Coord_Y = 25, TabIndex = 1, SectionType = 'E', isMandatory = true },
                new CLS_Template_Fields { FieldName = CLS_CuotaDiesel_Info.FieldNames.Cuota, Description = "Cuota por litro", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX_NUMERIC, Width = 100, Coord_X = 5, Coord_Y = 45, TabIndex = 2, SectionType = 'E', isMandatory = true },
                new CLS_Template_Fields { FieldName = CLS_CuotaDiesel_Info.FieldNames.FhaPublicacion, Description = "Fecha de publicación", FieldType = CLS_Template_Fields.FIELD_TYPE_DATE, Width = 100, Coord_X = 5, Coord_Y = 65, TabIndex = 3, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = CLS_CuotaDiesel_Info.FieldNames.FinAplicacion, Description = "Fin de aplicación", FieldType = CLS_Template_Fields.FIELD_TYPE_DATE, Width = 100, Coord_X = 5, Coord_Y = 85, TabIndex = 4, SectionType = 'E', isMandatory = true },
                new CLS_Template_Fields { FieldName = CLS_CuotaDiesel_Info.FieldNames.ReferenciaDOF, Description = "Referencia DOF", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 250, Width = 250, Coord_X = 5, Coord_Y = 105, TabIndex = 5, SectionType = 'E' }
            } };
            CLS_BookInfo book = new CLS_BookInfo { Name = BookName, Description = "Cuotas diesel", HeaderTableName = BookName, InitialFolio = 1, ActualFolio = 1, LastUser = gUsuario.Login, Status = CLS_BookInfo.eStatus.Active };
            return new CLS_BookStructure(AssemblyName, book, "L", template);
        }

        /// <summary>
        /// Obtiene o crea el listado por defecto del libro
        /// </summary>
        public CLS_SubsetInfo GetOrCreateDefaultSubset()
        {
            return CLS_ClavesDiesel_BAL.GetOrCreateSubset("eSubSet_CuotaDiesel", "Cuotas diesel", BookName);
        }

        /// <summary>
        /// Obtiene o crea el reporte del cálculo diesel: cada concepto de los comprobantes SAT cuya
        /// clave de producto está en el catálogo de claves diesel y cuya forma de pago está en el
        /// catálogo de formas de pago diesel, con la cuota vigente a la fecha de timbrado y el
        /// estímulo (litros por cuota).
        /// </summary>
        public int GetOrCreateReportCalculoDiesel()
        {
            CLS_MAESTRA maestra = new CLS_MAESTRA();
            string sql = string.Format(@"SELECT h.[FechaTimbradoSAT] AS Fecha, h.[UUIDSAT] AS UUID, h.[EmisorRFCSAT] AS RFCEmisor, d.[ClaveProdServ] AS Clave, d.[Descripcion] AS Descripcion,
 d.[Cantidad] AS Litros, d.[Importe] AS Importe, q.[{4}] AS Cuota, d.[Cantidad] * q.[{4}] AS Estimulo
FROM [{0}] h INNER JOIN [{1}] d ON d.[Id] = h.[Id] INNER JOIN [{2}] k ON k.[{5}] = d.[ClaveProdServ]
LEFT JOIN [{3}] q ON h.[FechaTimbradoSAT] >= q.[{6}] AND h.[FechaTimbradoSAT] < DATEADD(DAY, 1, q.[{7}])
WHERE h.[FormaDePagoSAT] IN (SELECT f.[{9}] FROM [{8}] f)
ORDER BY h.[FechaTimbradoSAT]",
                maestra.GetHeaderTableName("SISCFDI"), maestra.GetDetailTableName("SISCFDI"), maestra.GetHeaderTableName(CLS_ClavesDiesel_BAL.BookName), maestra.GetHeaderTableName(BookName),
                CLS_CuotaDiesel_Info.FieldNames.Cuota, CLS_ClavesDiesel_Info.FieldNames.Clave, CLS_CuotaDiesel_Info.FieldNames.Fecha, CLS_CuotaDiesel_Info.FieldNames.FinAplicacion,
                maestra.GetHeaderTableName(CLS_FormaDePagoDiesel_BAL.BookName), CLS_FormaDePagoDiesel_Info.FieldNames.Clave);
            return CLS_ClavesDiesel_BAL.GetOrCreateReport(ReportName, "Cálculo diesel", sql);
        }
    }
}
