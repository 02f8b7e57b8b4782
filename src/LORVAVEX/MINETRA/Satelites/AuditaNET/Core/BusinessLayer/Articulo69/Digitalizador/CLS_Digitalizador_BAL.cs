/*
 * Defines the eBook book that holds digitized article 69 documents per RFC. For each one it keeps
 * the file path, name, type, sizes and version, the document and book Ids, and the creating user.
 * The book name comes from CLS_Digitalizador_DAL, so this structure and that data access use one
 * name, while the column names here are literals. Only metadata is built; no data is read or
 * written.
 */
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Articulo69.Digitalizador;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Articulo69.Digitalizador
{
    /// <summary>
    /// Documentos digitalizados del artículo 69 por RFC (libro de CLS_Digitalizador_DAL).
    /// </summary>
    public class CLS_Digitalizador_BAL
    {
        /// <summary>
        /// Estructura del libro con las columnas que escribe CLS_Digitalizador_DAL.
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            // The book info carries the DAL's book name, a Spanish description and the Activo
            // status, and nothing else.
            CLS_BookInfo info = new CLS_BookInfo();
            info.Name = CLS_Digitalizador_DAL.BookName;
            info.Description = "Digitalizador del artículo 69";
            info.Status = CLS_BookInfo.eStatus.Activo;

            CLS_Template template = new CLS_Template();
            template.Description = CLS_Digitalizador_DAL.BookName;
            template.Version = "1.0.0.0";
            // There are fourteen columns. FileSize is an integer, while FileSizeSave is text of up
            // to 50 characters, so the two size columns have different types. TipoDoc is a
            // checkbox rather than text. DocId and BookId are plain integers, and the template
            // declares no link between them and other books. FileFullName allows up to 1000
            // characters, and Observaciones has no Length set.
            template.Fields = new CLS_Template_Field_Collection
            {
                new CLS_Template_Fields { FieldName = "Descripcion", Description = "Descripción", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 500, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = "FileFullName", Description = "Ruta del archivo", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 1000, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = "FileSizeSave", Description = "Tamaño", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 50, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = "FileSize", Description = "Tamaño del archivo", FieldType = "Entero", SectionType = 'E' },
                new CLS_Template_Fields { FieldName = "FileVersion", Description = "Versión", FieldType = "Entero", SectionType = 'E' },
                new CLS_Template_Fields { FieldName = "FileSave", Description = "Archivo guardado", FieldType = "Entero", SectionType = 'E' },
                new CLS_Template_Fields { FieldName = "RFC", Description = "RFC", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 20, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = "TipoDoc", Description = "Tipo de documento", FieldType = CLS_Template_Fields.FIELD_TYPE_CHECKBOX, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = "Observaciones", Description = "Observaciones", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = "DocId", Description = "Documento", FieldType = "Entero", SectionType = 'E' },
                new CLS_Template_Fields { FieldName = "BookId", Description = "Libro", FieldType = "Entero", SectionType = 'E' },
                new CLS_Template_Fields { FieldName = "FileName", Description = "Archivo", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 500, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = "FileType", Description = "Tipo de archivo", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 50, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = "CreationUser", Description = "Usuario", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 100, SectionType = 'E' }
            };

            // The DAL constant is also used as the structure name, which keeps the info, the
            // template and the structure aligned.
            return new CLS_BookStructure(AssemblyName, info, CLS_Digitalizador_DAL.BookName, template);
        }
    }
}
