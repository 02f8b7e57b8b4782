/*
 * Defines the eBook book for the Paper error catalog and seeds it with default error codes.
 * GetBookStructure builds a three-field template (Clave, Descripcion, Motivo) and a book record
 * whose name, header table and template description all come from CLS_Errores_Paper_DAL.BookName.
 * Default_Errores walks the static ErroresDefault table and inserts a row only when
 * dal.ValidarErrores returns 0 for that key, so running it again adds only the keys that are
 * missing.
 */
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Paper.Catalogos;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper.Catalogos;
using LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Paper.Catalogos
{
    /// <summary>
    /// Catálogo de errores de Paper sobre CLS_Errores_Paper_DAL.
    /// </summary>
    public class CLS_Errores_Paper_BAL
    {
        /// <summary>
        /// Errores por defecto del catálogo (clave, descripción)
        /// </summary>
        private static readonly string[,] ErroresDefault =
        {
            { "E01", "El UUID del documento no existe en los comprobantes descargados del SAT" },
            { "E02", "El RFC del proveedor no coincide con el del comprobante" },
            { "E03", "El importe del documento no coincide con el del comprobante" },
            { "E04", "El documento no tiene complemento de pago" }
        };

        /// <summary>
        /// Obtiene la estructura del libro del catálogo
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            // Clave and Descripcion are mandatory, and Clave is the only field marked Unique.
            // Motivo is optional and Default_Errores never fills it. The fields stack in one
            // column at Y 25, 45 and 65, a step of 20, in the same order as TabIndex 1 to 3.
            // Clave's length of 20 fits the three-character keys E01 to E04.
            CLS_Template template = new CLS_Template { Description = CLS_Errores_Paper_DAL.BookName, Version = "1.0.0", Fields = new CLS_Template_Field_Collection
            {
                new CLS_Template_Fields { FieldName = CLS_Errores_Paper_Info.FieldNames.Clave, Description = "Clave", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 20, Width = 100, Coord_X = 5, Coord_Y = 25, TabIndex = 1, SectionType = 'E', isMandatory = true, Unique = true },
                new CLS_Template_Fields { FieldName = CLS_Errores_Paper_Info.FieldNames.Descripcion, Description = "Descripción", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 500, Width = 250, Coord_X = 5, Coord_Y = 45, TabIndex = 2, SectionType = 'E', isMandatory = true },
                new CLS_Template_Fields { FieldName = CLS_Errores_Paper_Info.FieldNames.Motivo, Description = "Motivo", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 500, Width = 250, Coord_X = 5, Coord_Y = 65, TabIndex = 3, SectionType = 'E' }
            } };
            // HeaderTableName is the DAL's BookName, so the book's header table is the same name
            // the DAL works with. Folios start at 1, and LastUser is the global login
            // gUsuario.Login at the time of the call.
            CLS_BookInfo book = new CLS_BookInfo { Name = CLS_Errores_Paper_DAL.BookName, Description = "Errores de Paper", HeaderTableName = CLS_Errores_Paper_DAL.BookName, InitialFolio = 1, ActualFolio = 1, LastUser = gUsuario.Login, Status = CLS_BookInfo.eStatus.Active };
            return new CLS_BookStructure(AssemblyName, book, "L", template);
        }

        /// <summary>
        /// Da de alta los errores por defecto cuya clave aún no existe
        /// </summary>
        public void Default_Errores()
        {
            // ErroresDefault has 4 rows, with the key in column 0 and the description in column 1.
            // For example, if only E02 already exists, ValidarErrores("E02") is nonzero and that
            // row is skipped, while E01, E03 and E04 are inserted.
            CLS_Errores_Paper_DAL dal = new CLS_Errores_Paper_DAL();
            for (int i = 0; i < ErroresDefault.GetLength(0); i++)
                if (dal.ValidarErrores(ErroresDefault[i, 0]) == 0)
                    dal.Insert(new CLS_Errores_Paper_Info { Clave = ErroresDefault[i, 0], Descripcion = ErroresDefault[i, 1] });
        }
    }
}
