/*
 * Builds the book definition for the exclusion rules of the ERP payment reports. Each rule has
 * eight header-section columns (conditional, field, operator, value, SQL text, section, book and a
 * numeric status) and there is no detail section. The method only builds objects; nothing is read
 * or saved.
 */
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.ERP
{
    /// <summary>
    /// Reglas de exclusión de los reportes de pagos del ERP (libro que usa CLS_ExclusionesREP_DAL).
    /// </summary>
    public class CLS_ExclusionesREP_BAL
    {
        /// <summary>
        /// Estructura del libro con las columnas que escribe CLS_ExclusionesREP_DAL (mismo nombre de
        /// libro y de columnas que usa la capa de datos).
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            // This one value names the book, the template description and the structure, which
            // keeps the three in step.
            string bookName = StringResources.a(87557747);

            CLS_BookInfo info = new CLS_BookInfo();
            info.Name = bookName;
            info.Description = "Exclusiones de los reportes de pagos del ERP";
            info.Status = CLS_BookInfo.eStatus.Activo;

            CLS_Template template = new CLS_Template();
            template.Description = bookName;
            template.Version = "1.0.0.0";
            // Every field is a header field ('E'), so each rule is a single record with no detail
            // rows. Valor and SQL have no Length set, and Estatus uses the literal type "Entero".
            template.Fields = new CLS_Template_Field_Collection
            {
                new CLS_Template_Fields { FieldName = StringResources.a(87557814), Description = "Condicional", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 50, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = StringResources.a(87557792), Description = "Campo", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 250, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = StringResources.a(87557780), Description = "Operador", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 50, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = StringResources.a(87557765), Description = "Valor", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = StringResources.a(87557769), Description = "SQL", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = StringResources.a(87557875), Description = "Sección", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 100, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = StringResources.a(87557857), Description = "Libro", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 200, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = StringResources.a(87610909), Description = "Estatus", FieldType = "Entero", SectionType = 'E' }
            };

            // Returns a new structure on each call, assembled from the objects built above.
            return new CLS_BookStructure(AssemblyName, info, bookName, template);
        }
    }
}
