/*
 * Builds the book for the outgoing supplier e-mail queue: twelve header-only columns from the
 * table below, placed one per row on the form. Both the table and the book are named by
 * CLS_OutBoxPaper_DAL.BookName.
 */
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Paper;
using LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Paper
{
    /// <summary>
    /// Bandeja de salida de correos a proveedores; las columnas son las que escribe
    /// CLS_OutBoxPaper_DAL, y su llave OutBoxId, que el host numera.
    /// </summary>
    public class CLS_OutBoxPaper_BAL
    {
        /// <summary>
        /// Obtiene la estructura del libro de la bandeja de salida
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            const string T = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
            // Each row holds name, type and length as text. "0" marks OutBoxId and the columns
            // that are given no explicit size.
            string[,] campos =
            {
                { "OutBoxId", "Identity", "0" }, { "RFCProveedorPaper", T, "13" }, { "ProveedorPaper", T, "250" }, { "Remitente", T, "250" }, { "Destinatario", T, "1000" }, { "DestinatarioCC", T, "1000" },
                { "Asunto", T, "500" }, { "ContenidoMensaje", T, "0" }, { "FechaEnvio", CLS_Template_Fields.FIELD_TYPE_DATE, "0" },
                { "EstatusEnvio", CLS_Template_Fields.FIELD_TYPE_CHECKBOX, "0" }, { "ErrorEnvio", T, "0" }, { "IIDTipoPago39", T, "50" }
            };
            CLS_Template_Field_Collection fields = new CLS_Template_Field_Collection();
            // int.Parse turns the third column into Length, so every entry there must be a digit
            // string or the call throws FormatException. For example, Destinatario at i = 4 gets
            // Length 1000, Coord_Y 25 + 80 = 105 and TabIndex 5.
            for (int i = 0; i < campos.GetLength(0); i++)
                fields.Add(new CLS_Template_Fields { FieldName = campos[i, 0], Description = campos[i, 0], FieldType = campos[i, 1], Length = int.Parse(campos[i, 2]), Width = 250, Coord_X = 5, Coord_Y = 25 + 20 * i, TabIndex = i + 1, SectionType = 'E' });
            CLS_BookInfo book = new CLS_BookInfo { Name = CLS_OutBoxPaper_DAL.BookName, Description = "Bandeja de salida Paper", HeaderTableName = CLS_OutBoxPaper_DAL.BookName, InitialFolio = 1, ActualFolio = 1, LastUser = gUsuario.Login, Status = CLS_BookInfo.eStatus.Active };
            return new CLS_BookStructure(AssemblyName, book, "L", new CLS_Template { Description = CLS_OutBoxPaper_DAL.BookName, Version = "1.0.0", Fields = fields });
        }
    }
}
