/*
 * Builds the book definition for the electronic-accounting chart of accounts. It creates a book
 * header record and a template whose fields split into seven header-section ('E') columns for the
 * catalogue data and six detail-section ('D') columns for one account per row. These are bundled
 * with the caller's assembly name into a CLS_BookStructure. The method keeps no state and writes
 * nothing; each call builds new objects.
 */
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.ContabilidadElectronica
{
    /// <summary>
    /// Catálogo de cuentas de la contabilidad electrónica (libro que escribe CatalogBookWriter).
    /// </summary>
    public class CLS_CatalogoCuenta_BAL
    {
        /// <summary>
        /// Estructura del libro con el nombre y las columnas que usa CatalogBookWriter: el catálogo
        /// en el encabezado y una cuenta por renglón del detalle.
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            // The value read here is reused as the book name, the template description and the
            // structure's name argument, so the three always agree; replacing one of them with a
            // literal would separate the book from its template.
            string bookName = StringResources.a(87585251);

            CLS_BookInfo info = new CLS_BookInfo();
            info.Name = bookName;
            info.Description = "Catálogo de cuentas";
            info.Status = CLS_BookInfo.eStatus.Activo;

            CLS_Template template = new CLS_Template();
            template.Description = bookName;
            template.Version = "1.3.0.0";
            // Fields without a Length (Año, Certificado, Sello and Nivel) keep whatever default
            // CLS_Template_Fields gives. Año and Nivel use the literal type "Entero" rather than a
            // FIELD_TYPE_ constant, so a change to those constants does not reach them.
            template.Fields = new CLS_Template_Field_Collection
            {
                new CLS_Template_Fields { FieldName = StringResources.a(87580519), Description = "Año", FieldType = "Entero", SectionType = 'E' },
                new CLS_Template_Fields { FieldName = StringResources.a(87580501), Description = "Mes", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 2, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = StringResources.a(87608814), Description = "RFC", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 20, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = StringResources.a(87584969), Description = "Certificado", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = StringResources.a(87585017), Description = "Número de certificado", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 20, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = StringResources.a(87585083), Description = "Sello", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = StringResources.a(87573322), Description = "Versión", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 10, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = StringResources.a(87585206), Description = "Cuenta", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 100, SectionType = 'D' },
                new CLS_Template_Fields { FieldName = StringResources.a(87586412), Description = "Naturaleza", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 1, SectionType = 'D' },
                new CLS_Template_Fields { FieldName = StringResources.a(87586313), Description = "Descripción", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 400, SectionType = 'D' },
                new CLS_Template_Fields { FieldName = StringResources.a(87586343), Description = "Código agrupador", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 20, SectionType = 'D' },
                new CLS_Template_Fields { FieldName = StringResources.a(87586384), Description = "Nivel", FieldType = "Entero", SectionType = 'D' },
                new CLS_Template_Fields { FieldName = StringResources.a(87586372), Description = "Subcuenta de", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 100, SectionType = 'D' }
            };

            // AssemblyName passes through unchanged; the returned structure is the whole result
            // and nothing is saved here.
            return new CLS_BookStructure(AssemblyName, info, bookName, template);
        }
    }
}
