using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    /// <summary>
    /// Libro de los códigos QR de los comprobantes SAT: por comprobante (Num_Doc de SISCFDI) el texto
    /// del código, que SP_GetQRCode arma con el UUID, los RFC del emisor y del receptor y el total.
    /// </summary>
    public class CLS_QRCodeBAL
    {
        /// <summary>
        /// Nombre del libro de códigos QR
        /// </summary>
        public const string BookName = "QRCodeSAT";

        #region Campos
        public const string IdComprobante = "IdComprobante";
        public const string QRCode = "QRCode";
        #endregion

        /// <summary>
        /// Obtiene la estructura del libro de códigos QR
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            CLS_Template template = new CLS_Template { Description = BookName, Version = "1.0.0", Fields = new CLS_Template_Field_Collection
            {
                new CLS_Template_Fields { FieldName = IdComprobante, Description = "Comprobante", FieldType = "Int", Width = 150, Coord_X = 5, Coord_Y = 25, TabIndex = 1, SectionType = 'E', isMandatory = true, Unique = true },
                new CLS_Template_Fields { FieldName = QRCode, Description = "Código QR", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 500, Width = 500, Coord_X = 5, Coord_Y = 45, TabIndex = 2, SectionType = 'E' }
            } };
            CLS_BookInfo book = new CLS_BookInfo { Name = BookName, Description = "Códigos QR de los comprobantes SAT", InitialFolio = 1, ActualFolio = 1, LastUser = gUsuario.Login, Status = CLS_BookInfo.eStatus.Active };
            return new CLS_BookStructure(AssemblyName, book, "L", template);
        }

        /// <summary>
        /// Deja sin límite de longitud la columna del código QR (el motor de libros crea los campos de
        /// texto con longitud fija).
        /// </summary>
        public static void AlterTableFieldQRCode()
        {
            SqlHelper.ExecuteNonQuery(string.Format("ALTER TABLE [{0}] ALTER COLUMN [{1}] NVARCHAR(MAX)", new CLS_MAESTRA().GetHeaderTableName(BookName), QRCode), CONFIG.SystemConnectionString);
        }
    }
}
