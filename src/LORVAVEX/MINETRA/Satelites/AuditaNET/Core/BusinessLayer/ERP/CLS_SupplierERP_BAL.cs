/*
 * Defines the ERP supplier catalogue book, with one header-only record per supplier holding key,
 * RFC, business name and e-mail; the key column is flagged unique.
 */
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.ERP
{
    /// <summary>
    /// Catálogo de proveedores del ERP (clave, RFC, razón social y correo para las notificaciones
    /// de pagos).
    /// </summary>
    public class CLS_SupplierERP_BAL
    {
        /// <summary>
        /// Because it is public, other code can refer to the book by the same name used below as
        /// the book name, the template description and the structure name.
        /// </summary>
        public const string BookName = "ProveedoresERP";

        /// <summary>Estructura del libro del catálogo de proveedores del ERP.</summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            CLS_BookInfo info = new CLS_BookInfo();
            info.Name = BookName;
            info.Description = "Proveedores del ERP";
            info.Status = CLS_BookInfo.eStatus.Activo;

            CLS_Template template = new CLS_Template();
            template.Description = BookName;
            template.Version = "1.0.0.0";
            // Unique = true on ClaveProveedor is the only uniqueness flag in this template; RFC,
            // for example, is not flagged.
            template.Fields = new CLS_Template_Field_Collection
            {
                new CLS_Template_Fields { FieldName = "ClaveProveedor", Description = "Clave", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 50, SectionType = 'E', Unique = true },
                new CLS_Template_Fields { FieldName = "RFC", Description = "RFC", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 20, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = "RazonSocial", Description = "Razón social", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 500, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = "CorreoProveedor", Description = "Correo", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 250, SectionType = 'E' }
            };

            // Nothing is stored; the caller receives the assembled definition.
            return new CLS_BookStructure(AssemblyName, info, BookName, template);
        }
    }
}
