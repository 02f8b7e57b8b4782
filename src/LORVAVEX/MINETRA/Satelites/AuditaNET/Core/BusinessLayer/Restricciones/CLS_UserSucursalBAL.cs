/*
 * Builds the eBook book that assigns branches to users. It has two mandatory text fields, USUARIO
 * (length 100) and SUCURSAL (length 50), placed at Y 25 and 45. The book and the template are both
 * named CLS_UserSucursalInfo.OwnertBoundClassName.
 */
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Restricciones;
using LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Restricciones
{
    /// <summary>
    /// Libro de sucursales asignadas a cada usuario; sus columnas son las que lee y escribe
    /// UserSucursalRepository.
    /// </summary>
    public class CLS_UserSucursalBAL
    {
        /// <summary>
        /// Obtiene la estructura del libro eBook
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            // The field names are literals, so they must be kept in step by hand with the column
            // names the repository reads and writes.
            CLS_Template template = new CLS_Template { Description = CLS_UserSucursalInfo.OwnertBoundClassName, Version = "1.0.0", Fields = new CLS_Template_Field_Collection
            {
                new CLS_Template_Fields { FieldName = "USUARIO", Description = "Usuario", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 100, Width = 150, Coord_X = 5, Coord_Y = 25, TabIndex = 1, SectionType = 'E', isMandatory = true },
                new CLS_Template_Fields { FieldName = "SUCURSAL", Description = "Sucursal", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 50, Width = 100, Coord_X = 5, Coord_Y = 45, TabIndex = 2, SectionType = 'E', isMandatory = true }
            } };
            // No HeaderTableName is set here, unlike the Paper catalogs. Only the name,
            // description, folios starting at 1, LastUser from gUsuario.Login and Active status
            // are filled in.
            CLS_BookInfo book = new CLS_BookInfo { Name = CLS_UserSucursalInfo.OwnertBoundClassName, Description = "Sucursales por usuario", InitialFolio = 1, ActualFolio = 1, LastUser = gUsuario.Login, Status = CLS_BookInfo.eStatus.Active };
            return new CLS_BookStructure(AssemblyName, book, "L", template);
        }
    }
}
