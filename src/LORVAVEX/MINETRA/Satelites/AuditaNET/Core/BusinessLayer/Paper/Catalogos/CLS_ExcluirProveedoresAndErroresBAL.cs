using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using F = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper.Catalogos.CLS_ExcluirProveedoresAndErrores_Info.FieldNames;
using LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Paper.Catalogos
{
    /// <summary>
    /// Catálogo de proveedores y errores excluidos de Paper (columnas de CLS_ExcluirProveedoresAndErrores_Info).
    /// </summary>
    public class CLS_ExcluirProveedoresAndErroresBAL
    {
        /// <summary>
        /// Nombre del libro del catálogo
        /// </summary>
        public const string BookName = "ExcluirProveedoresAndErrores";

        /// <summary>
        /// Obtiene la estructura del libro del catálogo
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            string[] campos = { F.NumProveedor, F.RFCProveedor, F.Proveedor, F.CodigoError, F.DescripcionError, F.TipoExclusion, F.MotivoExclusion };
            CLS_Template_Field_Collection fields = new CLS_Template_Field_Collection();
            // Campos de texto en una columna: Coord_Y = 25 + 20 * n.
            for (int i = 0; i < campos.Length; i++)
                fields.Add(new CLS_Template_Fields { FieldName = campos[i], Description = campos[i], FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 250, Width = 250, Coord_X = 5, Coord_Y = 25 + 20 * i, TabIndex = i + 1, SectionType = 'E' });
            CLS_BookInfo book = new CLS_BookInfo { Name = BookName, Description = "Proveedores y errores excluidos de Paper", HeaderTableName = BookName, InitialFolio = 1, ActualFolio = 1, LastUser = gUsuario.Login, Status = CLS_BookInfo.eStatus.Active };
            return new CLS_BookStructure(AssemblyName, book, "L", new CLS_Template { Description = BookName, Version = "1.0.0", Fields = fields });
        }
    }
}
