/*
 * Defines the eBook book that lists the stored procedures used for import, each with a description
 * and an active flag. It builds metadata only and reads no rows.
 */
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    /// <summary>
    /// Libro de configuración de los procedimientos almacenados de importación: nombre del
    /// procedimiento, su descripción y si está activo.
    /// </summary>
    public class CLS_Conf_Import_SPBAL
    {
        /// <summary>
        /// Nombre del libro de configuración
        /// </summary>
        public const string BookName = "Conf_Import_SP";

        /// <summary>
        /// Obtiene la estructura del libro de configuración
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            const string T = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
            // StoredProcedure is mandatory and unique, so each procedure name appears only once.
            // The rows sit 20 units apart starting at Coord_Y 25, with tab order 1 to 3.
            CLS_Template template = new CLS_Template { Description = BookName, Version = "1.0.0", Fields = new CLS_Template_Field_Collection
            {
                new CLS_Template_Fields { FieldName = "StoredProcedure", Description = "Procedimiento almacenado", FieldType = T, Length = 250, Width = 250, Coord_X = 5, Coord_Y = 25, TabIndex = 1, SectionType = 'E', isMandatory = true, Unique = true },
                new CLS_Template_Fields { FieldName = "Descripcion", Description = "Descripción", FieldType = T, Length = 500, Width = 500, Coord_X = 5, Coord_Y = 45, TabIndex = 2, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = "Activo", Description = "Activo", FieldType = CLS_Template_Fields.FIELD_TYPE_CHECKBOX, Width = 50, Coord_X = 5, Coord_Y = 65, TabIndex = 3, SectionType = 'E' }
            } };
            // The folio starts at 1, and the last user is the current login taken from gUsuario.
            CLS_BookInfo book = new CLS_BookInfo { Name = BookName, Description = "Procedimientos almacenados de importación", InitialFolio = 1, ActualFolio = 1, LastUser = gUsuario.Login, Status = CLS_BookInfo.eStatus.Active };
            // Passes "L" as the structure name rather than BookName.
            return new CLS_BookStructure(AssemblyName, book, "L", template);
        }
    }
}
