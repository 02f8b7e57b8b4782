/*
 * Builds the eBook structure of the vales de despensa complement book from one table of thirteen
 * rows. Six are header columns (section 'E') from CLS_ValesDeDespensa_Info, and seven are detail
 * columns (section 'D') from CLS_ValesDeDespensaDET_Info. Each row carries name, label, field
 * type, length and section, and a loop maps it to a field.
 */
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.PROCNASA.GLOBAL;
using E = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_ValesDeDespensa_Info.FieldNames;
using D = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_ValesDeDespensaDET_Info.FieldNames;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    /// <summary>
    /// Libro del complemento de vales de despensa: encabezado (CLS_ValesDeDespensa_Info) y
    /// renglones de detalle (CLS_ValesDeDespensaDET_Info).
    /// </summary>
    public class CLS_ValesDeDespensa_BAL
    {
        /// <summary>
        /// Nombre del libro; es el que buscan los procesos de importación
        /// </summary>
        public const string BookName = "ValesDeDespensa";

        /// <summary>
        /// Obtiene la estructura del libro eBook
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            CLS_Template_Field_Collection fields = new CLS_Template_Field_Collection();
            // Encabezado ('E') y detalle ('D'): nombre de columna, descripción, tipo y longitud.
            object[,] campos =
            {
                { E.version, "Versión", CLS_Template_Fields.FIELD_TYPE_TEXTBOX_NUMERIC, 0, 'E' }, { E.tipoOperacion, "Tipo de operación", CLS_Template_Fields.FIELD_TYPE_TEXTBOX, 50, 'E' },
                { E.registroPatronal, "Registro patronal", CLS_Template_Fields.FIELD_TYPE_TEXTBOX, 20, 'E' }, { E.numeroDeCuenta, "Número de cuenta", CLS_Template_Fields.FIELD_TYPE_TEXTBOX, 50, 'E' },
                { E.total, "Total", CLS_Template_Fields.FIELD_TYPE_TEXTBOX_NUMERIC, 0, 'E' }, { E.UUID, "UUID", CLS_Template_Fields.FIELD_TYPE_TEXTBOX, 50, 'E' },
                { D.identificador, "Identificador", CLS_Template_Fields.FIELD_TYPE_TEXTBOX, 50, 'D' }, { D.fecha, "Fecha", CLS_Template_Fields.FIELD_TYPE_DATE, 0, 'D' },
                { D.rfc, "RFC", CLS_Template_Fields.FIELD_TYPE_TEXTBOX, 13, 'D' }, { D.curp, "CURP", CLS_Template_Fields.FIELD_TYPE_TEXTBOX, 18, 'D' },
                { D.nombre, "Nombre", CLS_Template_Fields.FIELD_TYPE_TEXTBOX, 250, 'D' }, { D.numSeguridadSocial, "Número de seguridad social", CLS_Template_Fields.FIELD_TYPE_TEXTBOX, 15, 'D' },
                { D.importe, "Importe", CLS_Template_Fields.FIELD_TYPE_TEXTBOX_NUMERIC, 0, 'D' }
            };
            // The object cells are unboxed with exact casts, so each row must hold a string,
            // string, string, int and char in that order. A length written as another numeric
            // type, or a section written as a string, would throw InvalidCastException. Length 0
            // is used for the numeric and date fields. Position runs on across both sections: the
            // last detail row, i = 12, gets Coord_Y 25 + 240 = 265 and TabIndex 13.
            for (int i = 0; i < campos.GetLength(0); i++)
                fields.Add(new CLS_Template_Fields { FieldName = (string)campos[i, 0], Description = (string)campos[i, 1], FieldType = (string)campos[i, 2], Length = (int)campos[i, 3], Width = 150, Coord_X = 5, Coord_Y = 25 + 20 * i, TabIndex = i + 1, SectionType = (char)campos[i, 4] });
            CLS_Template template = new CLS_Template { Description = BookName, Version = "1.0.0", Fields = fields };
            // As in the sucursales book, BookName serves as the template Description, the book
            // Name and the HeaderTableName. Folios start at 1, and LastUser is the current
            // gUsuario.Login.
            CLS_BookInfo book = new CLS_BookInfo { Name = BookName, Description = "Complemento de vales de despensa", HeaderTableName = BookName, InitialFolio = 1, ActualFolio = 1, LastUser = gUsuario.Login, Status = CLS_BookInfo.eStatus.Active };
            return new CLS_BookStructure(AssemblyName, book, "L", template);
        }
    }
}
