using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Paper.Catalogos
{
    /// <summary>
    /// Catálogo de proveedores de Paper; columnas que escribe y lee VendorDataAccess.
    /// </summary>
    public class CLS_PProveedores_BAL
    {
        /// <summary>
        /// Obtiene la estructura del libro del catálogo
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            string[] campos = { "Vendor", "Country", "Name", "Name2", "City", "PostalCode", "Street", "TaxNumber1", "TaxNumber2", "Telephone1", "VATRegNo", "Email", "TipoRFCLoaner" };
            CLS_Template_Field_Collection fields = new CLS_Template_Field_Collection();
            // Campos de texto en una columna: Coord_Y = 25 + 20 * n.
            for (int i = 0; i < campos.Length; i++)
                fields.Add(new CLS_Template_Fields { FieldName = campos[i], Description = campos[i], FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 250, Width = 250, Coord_X = 5, Coord_Y = 25 + 20 * i, TabIndex = i + 1, SectionType = 'E' });
            // Llave que el host numera y que lee VendorDataAccess.
            fields.Add(new CLS_Template_Fields { FieldName = "ProveedorID", Description = "ProveedorID", FieldType = "Identity", Width = 250, Coord_X = 5, Coord_Y = 25 + 20 * campos.Length, TabIndex = campos.Length + 1, SectionType = 'E' });
            CLS_BookInfo book = new CLS_BookInfo { Name = CatalogCode.PaperProveedores, Description = "Proveedores Paper", HeaderTableName = CatalogCode.PaperProveedores, InitialFolio = 1, ActualFolio = 1, LastUser = gUsuario.Login, Status = CLS_BookInfo.eStatus.Active };
            return new CLS_BookStructure(AssemblyName, book, "L", new CLS_Template { Description = CatalogCode.PaperProveedores, Version = "1.0.0", Fields = fields });
        }
    }
}
