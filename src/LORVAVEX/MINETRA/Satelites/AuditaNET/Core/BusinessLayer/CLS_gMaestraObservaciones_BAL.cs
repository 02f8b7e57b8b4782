using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    /// <summary>
    /// Libro de observaciones sobre los comprobantes de la maestra SAT: cada registro es una
    /// observación de un usuario sobre el registro IdgMaestra.
    /// </summary>
    public class CLS_gMaestraObservaciones_BAL
    {
        /// <summary>
        /// Nombre del libro de observaciones
        /// </summary>
        public const string BookName = "gMaestraObservaciones";

        /// <summary>
        /// Obtiene la estructura del libro de observaciones
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            const string T = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
            CLS_Template template = new CLS_Template { Description = BookName, Version = "1.0.0", Fields = new CLS_Template_Field_Collection
            {
                new CLS_Template_Fields { FieldName = "IdgMaestra", Description = "Comprobante", FieldType = "Int", Width = 150, Coord_X = 5, Coord_Y = 25, TabIndex = 1, SectionType = 'E', isMandatory = true },
                new CLS_Template_Fields { FieldName = "Fecha", Description = "Fecha", FieldType = CLS_Template_Fields.FIELD_TYPE_DATE, Width = 150, Coord_X = 5, Coord_Y = 45, TabIndex = 2, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = "Usuario", Description = "Usuario", FieldType = T, Length = 100, Width = 150, Coord_X = 5, Coord_Y = 65, TabIndex = 3, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = "Observacion", Description = "Observación", FieldType = T, Length = 2000, Width = 500, Coord_X = 5, Coord_Y = 85, TabIndex = 4, SectionType = 'E', MultiLine = true }
            } };
            CLS_BookInfo book = new CLS_BookInfo { Name = BookName, Description = "Observaciones de los comprobantes SAT", InitialFolio = 1, ActualFolio = 1, LastUser = gUsuario.Login, Status = CLS_BookInfo.eStatus.Active };
            return new CLS_BookStructure(AssemblyName, book, "L", template);
        }
    }
}
