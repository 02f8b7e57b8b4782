/*
 * Builds the eBook book for the Paper contact directory. Eight text fields come from the F
 * field-name constants plus the literal "CompanyCode", all placed in one column by the loop. The
 * book, header table and template are all named CLS_PDirectorio_DAL.BookName.
 */
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Paper.Catalogos;
using F = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper.Catalogos.CLS_PDirectorio_Info.FielNames;
using LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Paper.Catalogos
{
    /// <summary>
    /// Directorio de contactos de Paper por nivel de escalación y compañía; columnas de CLS_PDirectorio_DAL.
    /// </summary>
    public class CLS_PDirectorio_BAL
    {
        /// <summary>
        /// Obtiene la estructura del libro del catálogo
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            // The array order is the layout and tab order. NivelDeEscalacion sits at Y 25 with tab
            // 1, and CompanyCode, the eighth entry, sits at Y 25 + 20 * 7 = 165 with tab 8.
            // CompanyCode is a literal, not an F constant, so its spelling must match the column
            // name by hand.
            string[] campos = { F.NivelDeEscalacion, F.ProfitCenterMX20, F.ProfitCenterMX16, F.Planta, F.Contacto, F.Telefono, F.Correo, "CompanyCode" };
            CLS_Template_Field_Collection fields = new CLS_Template_Field_Collection();
            // Campos de texto en una columna: Coord_Y = 25 + 20 * n.
            for (int i = 0; i < campos.Length; i++)
                fields.Add(new CLS_Template_Fields { FieldName = campos[i], Description = campos[i], FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 250, Width = 250, Coord_X = 5, Coord_Y = 25 + 20 * i, TabIndex = i + 1, SectionType = 'E' });
            // HeaderTableName is the DAL's BookName. Folios start at 1, and LastUser is the
            // current gUsuario.Login.
            CLS_BookInfo book = new CLS_BookInfo { Name = CLS_PDirectorio_DAL.BookName, Description = "Directorio de contactos Paper", HeaderTableName = CLS_PDirectorio_DAL.BookName, InitialFolio = 1, ActualFolio = 1, LastUser = gUsuario.Login, Status = CLS_BookInfo.eStatus.Active };
            return new CLS_BookStructure(AssemblyName, book, "L", new CLS_Template { Description = CLS_PDirectorio_DAL.BookName, Version = "1.0.0", Fields = fields });
        }
    }
}
