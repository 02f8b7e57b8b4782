/*
 * Builds the eBook structure of the billing-series book: a template of ten fields, all in header
 * section 'E' and stacked in one column, plus active book info with folios starting at 1. The book
 * name and every column name come from StringResources lookups, while the descriptions are literal
 * text. The method keeps no state, and each call builds new objects.
 */
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    /// <summary>
    /// Libro de series de facturación. El libro y sus columnas son los que lee SerieLoader.
    /// </summary>
    public class CLS_SerieBAL
    {
        /// <summary>
        /// Obtiene la estructura del libro de series
        /// </summary>
        public CLS_BookStructure GetSeriesBookStructure(string AssemblyName)
        {
            // The same looked-up name is used as the template Description and as the book info
            // Name, so the two always match.
            string bookName = StringResources.a(87597848);
            // Each field sits 20 units below the previous one, from Coord_Y 25 for the hidden Id
            // down to 205 for the last checkbox. TabIndex runs from 1 to 10 in the same order.
            // Only RFC and Serie are mandatory, and operation type and next folio default to "1".
            CLS_Template template = new CLS_Template { Description = bookName, Version = "1.0.0", Fields = new CLS_Template_Field_Collection
            {
                new CLS_Template_Fields { FieldName = StringResources.a(87653573), Description = "Id", FieldType = "Int", Hide = true, Coord_X = 5, Coord_Y = 25, TabIndex = 1, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = StringResources.a(87619028), Description = "RFC", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 13, Width = 120, Coord_X = 5, Coord_Y = 45, TabIndex = 2, SectionType = 'E', isMandatory = true },
                new CLS_Template_Fields { FieldName = StringResources.a(87726204), Description = "Tipo de operación", FieldType = "Int", Width = 80, Coord_X = 5, Coord_Y = 65, TabIndex = 3, SectionType = 'E', DefaultValue = "1" },
                new CLS_Template_Fields { FieldName = StringResources.a(87726184), Description = "Serie", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 25, Width = 100, Coord_X = 5, Coord_Y = 85, TabIndex = 4, SectionType = 'E', isMandatory = true },
                new CLS_Template_Fields { FieldName = StringResources.a(87726175), Description = "Activa", FieldType = CLS_Template_Fields.FIELD_TYPE_CHECKBOX, Coord_X = 5, Coord_Y = 105, TabIndex = 5, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = StringResources.a(87726146), Description = "Siguiente folio", FieldType = "Int", Width = 100, Coord_X = 5, Coord_Y = 125, TabIndex = 6, SectionType = 'E', DefaultValue = "1" },
                new CLS_Template_Fields { FieldName = StringResources.a(87615974), Description = "Libro", FieldType = "Int", Width = 80, Coord_X = 5, Coord_Y = 145, TabIndex = 7, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = StringResources.a(87597372), Description = "Es de retención", FieldType = CLS_Template_Fields.FIELD_TYPE_CHECKBOX, Coord_X = 5, Coord_Y = 165, TabIndex = 8, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = StringResources.a(87597420), Description = "Timbra factura", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 50, Width = 100, Coord_X = 5, Coord_Y = 185, TabIndex = 9, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = StringResources.a(87597558), Description = "Omitir factura", FieldType = CLS_Template_Fields.FIELD_TYPE_CHECKBOX, Coord_X = 5, Coord_Y = 205, TabIndex = 10, SectionType = 'E' }
            } };
            // LastUser is read from gUsuario.Login at the moment the structure is built, so it
            // names whoever is logged in when this method runs.
            CLS_BookInfo book = new CLS_BookInfo { Name = bookName, Description = "Series de facturación", InitialFolio = 1, ActualFolio = 1, LastUser = gUsuario.Login, Status = CLS_BookInfo.eStatus.Active };
            // The third argument is the same "L" that the sucursales and vales books pass.
            return new CLS_BookStructure(AssemblyName, book, "L", template);
        }
    }
}
