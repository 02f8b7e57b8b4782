/*
 * Builds the eBook structure for the withheld-taxes book: a three-field template and a book record
 * whose name and header table are both BookName, returned together as a CLS_BookStructure for the
 * given assembly. Field names come from CLS_ImpuestosRetencionesInfo.FieldNames, so the template
 * and the entity share the same column names.
 */
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    /// <summary>
    /// Libro de impuestos retenidos a nivel comprobante (columnas de CLS_ImpuestosRetencionesInfo).
    /// </summary>
    public class CLS_ImpuestosRetencionesBAL
    {
        /// <summary>
        /// Nombre del libro; es el que buscan los procesos de importación
        /// </summary>
        public const string BookName = "ImpuestosRetenidosGenericos";

        /// <summary>
        /// Obtiene la estructura del libro eBook
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            // The fields sit in one column at X 5, stepping 20 in Y (25, 45, 65) in tab order 1 to
            // 3. Only the comprobante id is mandatory, and the tax code is limited to 10
            // characters.
            CLS_Template template = new CLS_Template { Description = BookName, Version = "1.0.0", Fields = new CLS_Template_Field_Collection
            {
                new CLS_Template_Fields { FieldName = CLS_ImpuestosRetencionesInfo.FieldNames.IdComprobante, Description = "Id del comprobante", FieldType = "Int", Width = 100, Coord_X = 5, Coord_Y = 25, TabIndex = 1, SectionType = 'E', isMandatory = true },
                new CLS_Template_Fields { FieldName = CLS_ImpuestosRetencionesInfo.FieldNames.impuesto, Description = "Impuesto", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 10, Width = 100, Coord_X = 5, Coord_Y = 45, TabIndex = 2, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = CLS_ImpuestosRetencionesInfo.FieldNames.importe, Description = "Importe", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX_NUMERIC, Width = 100, Coord_X = 5, Coord_Y = 65, TabIndex = 3, SectionType = 'E' }
            } };
            // The header table takes the book's own name, and both folios start at 1. LastUser is
            // read from the global gUsuario login when this runs.
            CLS_BookInfo book = new CLS_BookInfo { Name = BookName, Description = "Impuestos retenidos", HeaderTableName = BookName, InitialFolio = 1, ActualFolio = 1, LastUser = gUsuario.Login, Status = CLS_BookInfo.eStatus.Active };
            return new CLS_BookStructure(AssemblyName, book, "L", template);
        }
    }
}
