/*
 * Defines the eBook book that keeps the history of investigation status changes per RFC, and seeds
 * that history through InvestigationStatusStore. The book name and every column name come from
 * StringResources lookups, made each time GetBookStructure runs, instead of literals.
 * GetBookStructure builds metadata only; InstallDefaultValues is the one method that touches data.
 */
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Articulo69
{
    /// <summary>
    /// Historial de cambios de estatus de investigación por RFC (sobre InvestigationStatusStore).
    /// </summary>
    public class CLS_HistorialEstatusInvestigacionArticulo69BAL
    {
        /// <summary>
        /// One store is created per instance, and only InstallDefaultValues uses it.
        /// </summary>
        private InvestigationStatusStore store = new InvestigationStatusStore();

        /// <summary>
        /// Estructura del libro con el nombre y las columnas que usa InvestigationStatusStore.
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            // The name is looked up once per call and reused for the book info, the template
            // description and the structure's name argument, so all three agree.
            string bookName = StringResources.a(87610776);

            CLS_BookInfo info = new CLS_BookInfo();
            info.Name = bookName;
            info.Description = "Historial de estatus de investigación";
            info.Status = CLS_BookInfo.eStatus.Activo;

            CLS_Template template = new CLS_Template();
            template.Description = bookName;
            template.Version = "1.0.0.0";
            // There are six columns. Comentarios has no Length set, unlike the other text columns,
            // and the modification date is declared as a date field rather than as text.
            template.Fields = new CLS_Template_Field_Collection
            {
                new CLS_Template_Fields { FieldName = StringResources.a(87608814), Description = "RFC", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 20, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = StringResources.a(87610909), Description = "Estatus", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 50, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = StringResources.a(87610649), Description = "Comentarios", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = StringResources.a(87605642), Description = "Tipo", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 50, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = StringResources.a(87610635), Description = "Fecha de modificación del estatus", FieldType = CLS_Template_Fields.FIELD_TYPE_DATE, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = StringResources.a(87607243), Description = "Origen", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 50, SectionType = 'E' }
            };

            return new CLS_BookStructure(AssemblyName, info, bookName, template);
        }

        /// <summary>
        /// Carga el historial inicial con los estatus actuales de las listas 69 y 69-B cuando aún
        /// está vacío.
        /// </summary>
        public bool InstallDefaultValues()
        {
            // Returns the store's result without further checks; the summary above states when
            // rows are added.
            return store.SeedInitialHistory();
        }
    }
}
