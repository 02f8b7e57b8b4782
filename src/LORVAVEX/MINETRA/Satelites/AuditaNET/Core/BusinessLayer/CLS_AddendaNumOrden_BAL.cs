using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    /// <summary>
    /// Libro de números de orden de compra leídos de la addenda de los comprobantes, con el UUID
    /// del comprobante (columnas de CLS_AddendaNumOrden_Info).
    /// </summary>
    public class CLS_AddendaNumOrden_BAL
    {
        /// <summary>
        /// Nombre del libro
        /// </summary>
        public const string BookName = "AddendaNumOrden";

        /// <summary>
        /// Obtiene la estructura del libro eBook
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            CLS_Template template = new CLS_Template { Description = BookName, Version = "1.0.0", Fields = new CLS_Template_Field_Collection
            {
                new CLS_Template_Fields { FieldName = CLS_AddendaNumOrden_Info.FieldNames.numOrden, Description = "Número de orden", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 100, Width = 150, Coord_X = 5, Coord_Y = 25, TabIndex = 1, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = CLS_AddendaNumOrden_Info.FieldNames.UUID, Description = "UUID", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 50, Width = 250, Coord_X = 5, Coord_Y = 45, TabIndex = 2, SectionType = 'E', isMandatory = true }
            } };
            CLS_BookInfo book = new CLS_BookInfo { Name = BookName, Description = "Número de orden de la addenda", HeaderTableName = BookName, InitialFolio = 1, ActualFolio = 1, LastUser = gUsuario.Login, Status = CLS_BookInfo.eStatus.Active };
            return new CLS_BookStructure(AssemblyName, book, "L", template);
        }
    }
}
