/*
 * Builds the Paper import log book from the column names held by CLS_BitacoraPaper_DAL: five
 * header fields per imported file and seven detail fields per document line, all placed at Coord_X
 * 5. The header and detail table names also come from the DAL constants, so the definition and the
 * data layer point at the same tables.
 */
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Paper;
using LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Paper
{
    /// <summary>
    /// Bitácora de archivos importados de Paper: encabezado por archivo y una línea de detalle por
    /// documento, con las columnas que usa CLS_BitacoraPaper_DAL.
    /// </summary>
    public class CLS_BitacoraPaper_BAL
    {
        /// <summary>
        /// Obtiene la estructura del libro de la bitácora
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            // The DAL instance is created only to read its field-name holders: h supplies the
            // header names and d the detail names.
            CLS_BitacoraPaper_DAL dal = new CLS_BitacoraPaper_DAL();
            var h = dal.m_FielBitacoraPaper;
            var d = dal.m_FielBitacoraPaperDET;
            const string T = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
            // Each row holds name, field type and section. The section is stored as a boxed char,
            // which the loop unboxes with a (char) cast.
            object[,] campos =
            {
                { h.FileName, T, 'E' }, { h.FechaImportacion, CLS_Template_Fields.FIELD_TYPE_DATE, 'E' }, { h.UsuarioPaper, T, 'E' }, { h.Procesado, CLS_Template_Fields.FIELD_TYPE_CHECKBOX, 'E' }, { h.ErrorImportacion, T, 'E' },
                { d.Linea, "Int", 'D' }, { d.Origen, T, 'D' }, { d.CfdiUUID, T, 'D' }, { d.Importado, CLS_Template_Fields.FIELD_TYPE_CHECKBOX, 'D' }, { d.ErrorPaper, T, 'D' },
                { d.PaymentNumRegistroSAP, T, 'D' }, { d.CFDINumRegistroSAP, T, 'D' }
            };
            CLS_Template_Field_Collection fields = new CLS_Template_Field_Collection();
            // The index runs across both sections, so positions carry on from header to detail.
            // For example, d.Linea at i = 5 gets Coord_Y 25 + 20 × 5 = 125 and TabIndex 6, and the
            // last row (i = 11) gets 245 and 12.
            for (int i = 0; i < campos.GetLength(0); i++)
                fields.Add(new CLS_Template_Fields { FieldName = (string)campos[i, 0], Description = (string)campos[i, 0], FieldType = (string)campos[i, 1], Width = 250, Coord_X = 5, Coord_Y = 25 + 20 * i, TabIndex = i + 1, SectionType = (char)campos[i, 2] });
            // LastUser records the login that is current when the structure is built, and folios
            // start at 1.
            CLS_BookInfo book = new CLS_BookInfo { Name = CLS_BitacoraPaper_DAL.BookName, Description = "Bitácora de importación Paper", HeaderTableName = CLS_BitacoraPaper_DAL.BookName, DetailTableName = CLS_BitacoraPaper_DAL.BookDetailName, InitialFolio = 1, ActualFolio = 1, LastUser = gUsuario.Login, Status = CLS_BookInfo.eStatus.Active };
            return new CLS_BookStructure(AssemblyName, book, "L", new CLS_Template { Description = CLS_BitacoraPaper_DAL.BookName, Version = "1.0.0", Fields = fields });
        }
    }
}
