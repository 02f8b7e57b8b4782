/*
 * Describes the book that stores manual reconciliations of ERP payments. Header columns hold the
 * payment document, its UUID, the description, the previous message and error, and the action
 * taken; detail columns hold the message, error and UUID of each invoice linked to that payment.
 * The book name comes from CLS_ConciliacionManualREP_DAL.BookName and the column names from the
 * two Info classes' FieldNames, so this definition and the data layer name the same table and
 * columns.
 */
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.ERP;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ERP;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.ERP
{
    /// <summary>
    /// Conciliaciones manuales de pagos del ERP (libro de CLS_ConciliacionManualREP_DAL).
    /// </summary>
    public class CLS_ConciliacionManualREP_BAL
    {
        /// <summary>
        /// Estructura del libro: el pago conciliado en el encabezado y sus facturas en el detalle.
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            CLS_BookInfo info = new CLS_BookInfo();
            // The same data-layer constant is used here, in the template description and in the
            // final constructor, which keeps the defined book identical to the one the DAL reads
            // and writes.
            info.Name = CLS_ConciliacionManualREP_DAL.BookName;
            info.Description = "Conciliación manual de pagos del ERP";
            info.Status = CLS_BookInfo.eStatus.Activo;

            CLS_Template template = new CLS_Template();
            template.Description = CLS_ConciliacionManualREP_DAL.BookName;
            template.Version = "1.0.0.0";
            // Header fields take their names from CLS_ConciliacionManualREP_Info and detail fields
            // from CLS_ConciliacionManualFacturasREP_Info, so renaming a constant there renames
            // the column here too. Mensaje anterior, Error anterior and the detail Mensaje and
            // Error set no Length.
            template.Fields = new CLS_Template_Field_Collection
            {
                new CLS_Template_Fields { FieldName = CLS_ConciliacionManualREP_Info.FieldNames.NoDocumentoPago, Description = "Documento de pago", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 100, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = CLS_ConciliacionManualREP_Info.FieldNames.UUID, Description = "UUID", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 50, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = CLS_ConciliacionManualREP_Info.FieldNames.Descripcion, Description = "Descripción", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 500, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = CLS_ConciliacionManualREP_Info.FieldNames.MensajeAnterior, Description = "Mensaje anterior", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = CLS_ConciliacionManualREP_Info.FieldNames.ErrorAnterior, Description = "Error anterior", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = CLS_ConciliacionManualREP_Info.FieldNames.Accion, Description = "Acción", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 250, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = CLS_ConciliacionManualFacturasREP_Info.FieldNames.Mensaje, Description = "Mensaje", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, SectionType = 'D' },
                new CLS_Template_Fields { FieldName = CLS_ConciliacionManualFacturasREP_Info.FieldNames.Error, Description = "Error", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, SectionType = 'D' },
                new CLS_Template_Fields { FieldName = CLS_ConciliacionManualFacturasREP_Info.FieldNames.FacturaUUID, Description = "UUID de la factura", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 50, SectionType = 'D' }
            };

            // Each call returns a new structure; this method persists nothing.
            return new CLS_BookStructure(AssemblyName, info, CLS_ConciliacionManualREP_DAL.BookName, template);
        }
    }
}
