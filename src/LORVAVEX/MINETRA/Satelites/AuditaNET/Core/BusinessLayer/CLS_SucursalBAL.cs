/*
 * Builds the eBook structure of the branches book from a table of fourteen text columns. Each row
 * gives the column name from CLS_SucursalInfo, a label and a maximum length, and a loop turns
 * every row into a textbox field in header section 'E'.
 */
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.PROCNASA.GLOBAL;
using F = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_SucursalInfo.DataBaseFieldName;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    /// <summary>
    /// Libro de sucursales (sitios de expedición), con las columnas de CLS_SucursalInfo.
    /// </summary>
    public class CLS_SucursalBAL
    {
        /// <summary>
        /// Nombre del libro de sucursales
        /// </summary>
        public const string BookName = "Sucursales";

        /// <summary>
        /// Obtiene la estructura del libro de sucursales
        /// </summary>
        public CLS_BookStructure GetSucursalesBookStructure(string AssemblyName)
        {
            CLS_Template_Field_Collection fields = new CLS_Template_Field_Collection();
            // The length is kept as text and parsed with int.Parse, so it must be a valid integer
            // or the build throws. Row order matters: the first two rows, Nombre and RFC, become
            // mandatory through i < 2, so moving rows changes which fields are required and their
            // tab order.
            string[,] campos =
            {
                { F.m_Nombre, "Nombre", "250" }, { F.m_RFC, "RFC", "13" }, { F.m_Calle, "Calle", "250" }, { F.m_NoExterior, "No. exterior", "50" },
                { F.m_NoInterior, "No. interior", "50" }, { F.m_Referencia, "Referencia", "250" }, { F.m_Colonia, "Colonia", "100" }, { F.m_Localidad, "Localidad", "100" },
                { F.m_Municipio, "Municipio", "100" }, { F.m_Estado, "Estado", "100" }, { F.m_Pais, "País", "100" }, { F.m_CodigoPostal, "Código postal", "10" },
                { F.m_Telefono, "Teléfono", "50" }, { F.m_LugarExpedicion, "Lugar de expedición", "250" }
            };
            // Un campo por renglón, en una columna: Coord_Y = 25 + 20 * n.
            for (int i = 0; i < campos.GetLength(0); i++)
                fields.Add(new CLS_Template_Fields { FieldName = campos[i, 0], Description = campos[i, 1], FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = int.Parse(campos[i, 2]), Width = 250, Coord_X = 5, Coord_Y = 25 + 20 * i, TabIndex = i + 1, SectionType = 'E', isMandatory = i < 2 });
            CLS_Template template = new CLS_Template { Description = BookName, Version = "1.0.0", Fields = fields };
            // The constant BookName fills the template Description above and both Name and
            // HeaderTableName here, so changing it renames all three at once.
            CLS_BookInfo book = new CLS_BookInfo { Name = BookName, Description = "Sucursales", HeaderTableName = BookName, InitialFolio = 1, ActualFolio = 1, LastUser = gUsuario.Login, Status = CLS_BookInfo.eStatus.Active };
            return new CLS_BookStructure(AssemblyName, book, "L", template);
        }
    }
}
