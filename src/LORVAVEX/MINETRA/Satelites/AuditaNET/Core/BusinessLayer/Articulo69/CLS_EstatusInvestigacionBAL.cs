/*
 * Describes the eBook catalog of investigation statuses and seeds its default rows. The book name
 * comes from CLS_EstatusInvestigacionDAL, so this structure and the data access name the same
 * book. GetBookStructure builds only metadata and touches no database, while InstallDefaultValues
 * hands the work to the DAL instance the object holds.
 */
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Articulo69;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Articulo69
{
    /// <summary>
    /// Catálogo de estatus de investigación del artículo 69 (sobre CLS_EstatusInvestigacionDAL).
    /// </summary>
    public class CLS_EstatusInvestigacionBAL
    {
        /// <summary>
        /// A new DAL is created with each instance, and only InstallDefaultValues uses it.
        /// </summary>
        private CLS_EstatusInvestigacionDAL dal = new CLS_EstatusInvestigacionDAL();

        /// <summary>
        /// Estructura del libro: clave, descripción y la marca de borrado lógico (0 activo).
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            CLS_BookInfo info = new CLS_BookInfo();
            info.Name = CLS_EstatusInvestigacionDAL.BookName;
            info.Description = "Estatus de investigación";
            info.Status = CLS_BookInfo.eStatus.Activo;

            CLS_Template template = new CLS_Template();
            template.Description = CLS_EstatusInvestigacionDAL.BookName;
            template.Version = "1.0.0.0";
            // EstatusInv is the unique key and holds at most 10 characters. IsDeleted defaults to
            // "0", so a row inserted without that value counts as not deleted.
            template.Fields = new CLS_Template_Field_Collection
            {
                new CLS_Template_Fields { FieldName = "EstatusInv", Description = "Estatus", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 10, SectionType = 'E', Unique = true },
                new CLS_Template_Fields { FieldName = "Descripcion", Description = "Descripción", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 250, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = "IsDeleted", Description = "Borrado", FieldType = CLS_Template_Fields.FIELD_TYPE_CHECKBOX, DefaultValue = "0", SectionType = 'E' }
            };

            return new CLS_BookStructure(AssemblyName, info, CLS_EstatusInvestigacionDAL.BookName, template);
        }

        /// <summary>Agrega los estatus por omisión cuando el catálogo no tiene ninguno activo.</summary>
        public bool InstallDefaultValues()
        {
            // Returns the DAL's result as it is; this class adds no check of its own.
            return dal.InstallDefaultValues();
        }
    }
}
