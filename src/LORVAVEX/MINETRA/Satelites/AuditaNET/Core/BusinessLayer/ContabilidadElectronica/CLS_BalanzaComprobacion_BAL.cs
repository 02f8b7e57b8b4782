/*
 * Describes the eBook book for the electronic-accounting trial balance, so the book can be
 * registered with its fields. GetBookStructure builds three pieces in order: book metadata, a
 * field template, and a CLS_BookStructure that wraps them. All three are keyed by
 * RelatedTables.Balanza. Column names come from the field-name classes of
 * CLS_BalanzaComprobacion_v1_3, reached through the Balanza and Ctas aliases, so the template
 * stays tied to that entity's columns. The class keeps no state, and each call returns a new
 * structure.
 */
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using Balanza = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ContabilidadElectronica.CLS_BalanzaComprobacion_v1_3.Balanza.FieldName;
using Ctas = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ContabilidadElectronica.CLS_BalanzaComprobacion_v1_3.Ctas.FieldName;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.ContabilidadElectronica
{
    /// <summary>
    /// Balanza de comprobación de la contabilidad electrónica (libro que escribe BalanceStore).
    /// </summary>
    public class CLS_BalanzaComprobacion_BAL
    {
        /// <summary>
        /// Estructura del libro: los datos de la balanza en el encabezado y una cuenta por renglón
        /// del detalle.
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            CLS_BookInfo info = new CLS_BookInfo();
            // RelatedTables.Balanza is also the template description and the name passed to the
            // structure, so this one value identifies the book everywhere in this method.
            info.Name = RelatedTables.Balanza;
            info.Description = "Balanza de comprobación";
            info.Status = CLS_BookInfo.eStatus.Activo;

            CLS_Template template = new CLS_Template();
            template.Description = RelatedTables.Balanza;
            // The version matches the v1_3 entity classes that supply the field names below.
            template.Version = "1.3.0.0";
            // Fields in section 'E' hold the balance's single values: year, month, RFC, send type,
            // certificate, seal, version and XML. Fields in section 'D' describe one account per
            // row: account number, opening balance, debit, credit and closing balance. The four
            // amount fields are numeric text boxes. The month is a two-character text field, while
            // the year uses the "Entero" type.
            template.Fields = new CLS_Template_Field_Collection
            {
                new CLS_Template_Fields { FieldName = Balanza.AnioSAT, Description = "Año", FieldType = "Entero", SectionType = 'E' },
                new CLS_Template_Fields { FieldName = Balanza.MesSAT, Description = "Mes", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 2, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = Balanza.RFC, Description = "RFC", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 20, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = Balanza.TipoEnvio, Description = "Tipo de envío", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 1, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = Balanza.Certificado, Description = "Certificado", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = Balanza.noCertificado, Description = "Número de certificado", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 20, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = Balanza.Sello, Description = "Sello", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = Balanza.Version, Description = "Versión", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 10, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = Balanza.XMLSAT, Description = "XML", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = Ctas.NumCta, Description = "Cuenta", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 100, SectionType = 'D' },
                new CLS_Template_Fields { FieldName = Ctas.SaldoIni, Description = "Saldo inicial", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX_NUMERIC, SectionType = 'D' },
                new CLS_Template_Fields { FieldName = Ctas.Debe, Description = "Debe", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX_NUMERIC, SectionType = 'D' },
                new CLS_Template_Fields { FieldName = Ctas.Haber, Description = "Haber", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX_NUMERIC, SectionType = 'D' },
                new CLS_Template_Fields { FieldName = Ctas.SaldoFin, Description = "Saldo final", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX_NUMERIC, SectionType = 'D' }
            };

            // The result combines the book info and template built above under the same
            // RelatedTables.Balanza name.
            return new CLS_BookStructure(AssemblyName, info, RelatedTables.Balanza, template);
        }
    }
}
