/*
 * Defines the eBook book that records each verification run of RFCs against the article 69 and
 * 69-B lists: when it ran, how many RFCs were checked and found, and the supplier, customer and
 * overall receipt counts and amounts. Every column name is taken from
 * CLS_HistorialVerificacionArticulo69Info.FielNames, so the book's columns follow that entity's
 * names. The class only builds metadata; it reads and writes no rows.
 */
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Articulo69;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Articulo69
{
    /// <summary>
    /// Historial de las verificaciones de RFC contra las listas del artículo 69 y 69-B.
    /// </summary>
    public class CLS_HistorialVerificacionArticulo69BAL
    {
        /// <summary>
        /// This public constant names the book in the info, in the template description and in the
        /// structure, so callers can refer to the same book by this name.
        /// </summary>
        public const string BookName = "HistorialVerificacionArticulo69";

        /// <summary>
        /// Estructura del libro con las columnas de CLS_HistorialVerificacionArticulo69Info.
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            // Only the name, the description and an Activo status are set on the book info; no
            // folio or user values are given.
            CLS_BookInfo info = new CLS_BookInfo();
            info.Name = BookName;
            info.Description = "Historial de verificación del artículo 69";
            info.Status = CLS_BookInfo.eStatus.Activo;

            CLS_Template template = new CLS_Template();
            template.Description = BookName;
            template.Version = "1.0.0.0";
            // There are fourteen columns. Counts use the literal field type "Entero", while the
            // three amounts (supplier, customer and total) use FIELD_TYPE_TEXTBOX_NUMERIC, so
            // counts and amounts are declared with different types. Articulo is limited to 20
            // characters and Accion to 250, while Message has no Length set.
            template.Fields = new CLS_Template_Field_Collection
            {
                new CLS_Template_Fields { FieldName = CLS_HistorialVerificacionArticulo69Info.FielNames.FechaVerificacion, Description = "Fecha de verificación", FieldType = CLS_Template_Fields.FIELD_TYPE_DATE, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = CLS_HistorialVerificacionArticulo69Info.FielNames.TotalVericacion, Description = "Total verificados", FieldType = "Entero", SectionType = 'E' },
                new CLS_Template_Fields { FieldName = CLS_HistorialVerificacionArticulo69Info.FielNames.CantidadEncontrados, Description = "Encontrados", FieldType = "Entero", SectionType = 'E' },
                new CLS_Template_Fields { FieldName = CLS_HistorialVerificacionArticulo69Info.FielNames.CantidadRFCProveedores, Description = "RFC de proveedores", FieldType = "Entero", SectionType = 'E' },
                new CLS_Template_Fields { FieldName = CLS_HistorialVerificacionArticulo69Info.FielNames.TotalComprobantesProveedores, Description = "Comprobantes de proveedores", FieldType = "Entero", SectionType = 'E' },
                new CLS_Template_Fields { FieldName = CLS_HistorialVerificacionArticulo69Info.FielNames.MontoTotalProveedores, Description = "Monto de proveedores", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX_NUMERIC, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = CLS_HistorialVerificacionArticulo69Info.FielNames.CantidadRFCClientes, Description = "RFC de clientes", FieldType = "Entero", SectionType = 'E' },
                new CLS_Template_Fields { FieldName = CLS_HistorialVerificacionArticulo69Info.FielNames.TotalComprobantesClientes, Description = "Comprobantes de clientes", FieldType = "Entero", SectionType = 'E' },
                new CLS_Template_Fields { FieldName = CLS_HistorialVerificacionArticulo69Info.FielNames.MontoTotalClientes, Description = "Monto de clientes", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX_NUMERIC, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = CLS_HistorialVerificacionArticulo69Info.FielNames.TotalComprobantes, Description = "Total de comprobantes", FieldType = "Entero", SectionType = 'E' },
                new CLS_Template_Fields { FieldName = CLS_HistorialVerificacionArticulo69Info.FielNames.MontoTotalFacturas, Description = "Monto total", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX_NUMERIC, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = CLS_HistorialVerificacionArticulo69Info.FielNames.Articulo, Description = "Artículo", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 20, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = CLS_HistorialVerificacionArticulo69Info.FielNames.Message, Description = "Mensaje", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = CLS_HistorialVerificacionArticulo69Info.FielNames.Accion, Description = "Acción", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 250, SectionType = 'E' }
            };

            // The constant is passed as the structure's name as well, so the info, the template
            // and the structure share one name.
            return new CLS_BookStructure(AssemblyName, info, BookName, template);
        }
    }
}
