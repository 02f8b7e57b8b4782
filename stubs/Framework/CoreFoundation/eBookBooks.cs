// Stand-in for the host platform's book engine business layer (LORVAVEX.MINETRA.CoreFoundation.eBook):
// book descriptions and templates (a saved view is a template too), and the installation of an add-on's
// books, after the host's own (each book becomes its header and detail tables in the system database
// and is registered in the book registry).
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.PROCNASA.DataAccess;

namespace LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects
{
    /// <summary>Datos generales de un libro.</summary>
    public class CLS_BookInfo
    {
        public enum eStatus { NoDefinido = 0, Active = 1, Activo = 1, OPEN = 2, Connected = 3 }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string HeaderTableName { get; set; }
        public string DetailTableName { get; set; }
        public string ModuleName { get; set; }
        public bool IsForModule { get; set; }
        public int InitialFolio { get; set; }
        public int ActualFolio { get; set; }
        public string LastUser { get; set; }
        public eStatus Status { get; set; }
        /// <summary>Id de la plantilla del libro (la plantilla de un libro lleva el Id del libro).</summary>
        public int TemplateId { get { return Id; } }
    }
}

namespace LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer
{
    /// <summary>Campo de la plantilla de un libro.</summary>
    public class CLS_Template_Fields
    {
        public const string FIELD_TYPE_TEXTBOX = "TEXTBOX";
        public const string FIELD_TYPE_TEXTBOX_NUMERIC = "TEXTBOXNUMERIC";
        public const string FIELD_TYPE_CHECKBOX = "CHECKBOX";
        public const string FIELD_TYPE_DATE = "DATE";
        public const string FIELD_TYPE_CALCULATED = "CALCULATED";

        public string FieldName { get; set; }
        public string FieldType { get; set; }
        public int Length { get; set; }
        /// <summary>Seccion: 'B' o 'D' es detalle; cualquier otra es encabezado.</summary>
        public char SectionType { get; set; }
        public string Description { get; set; }
        public string Documentation { get; set; }
        public string DefaultValue { get; set; }
        public string DisplayFormat { get; set; }
        public string Letter { get; set; }
        public bool isMandatory { get; set; }
        public bool isPassword { get; set; }
        public bool Unique { get; set; }
        public bool Hide { get; set; }
        public bool Read_Only { get; set; }
        public bool MultiLine { get; set; }
        public bool ActualizaChecka { get; set; }
        public int Coord_X { get; set; }
        public int Coord_Y { get; set; }
        public int Width { get; set; }
        public int TabIndex { get; set; }

        internal bool IsDetail
        {
            get { return SectionType == 'B' || SectionType == 'D'; }
        }
    }

    /// <summary>Campos de una plantilla, en orden.</summary>
    public class CLS_Template_Field_Collection : List<CLS_Template_Fields>
    {
        /// <summary>
        /// Campo por nombre y seccion; si la plantilla no lo tiene, se le agrega (como el libro, que
        /// guarda los campos que se le dan).
        /// </summary>
        public CLS_Template_Fields GetField(string fieldName, char sectionType)
        {
            CLS_Template_Fields field = this.FirstOrDefault(f => string.Equals(f.FieldName, fieldName, StringComparison.OrdinalIgnoreCase) && f.SectionType == sectionType);
            if (field == null)
                Add(field = new CLS_Template_Fields { FieldName = fieldName, SectionType = sectionType, Description = fieldName });
            return field;
        }
    }

    /// <summary>Plantilla (campos) de un libro.</summary>
    public class CLS_Template
    {
        public CLS_Template()
        {
            Fields = new CLS_Template_Field_Collection();
        }

        /// <summary>
        /// Plantilla con ese nombre: la vista guardada (CLS_View) con esa descripcion, o si no la hay,
        /// la del libro registrado con ese nombre (Id 0 si no existe ninguna).
        /// </summary>
        public CLS_Template(string bookName) : this()
        {
            CLS_View view = Elementos.Buscar<CLS_View>("VISTA", bookName, null, (v, id) => v.Id = id).FirstOrDefault();
            if (view != null)
            {
                Id = view.Id;
                Description = view.Description;
                Fields = view.Fields ?? new CLS_Template_Field_Collection();
                return;
            }
            DataRow row = Registro.Libro(bookName, null);
            if (row != null)
                Cargar(row);
        }

        /// <summary>Plantilla con ese Id (Id 0 si no existe).</summary>
        public CLS_Template(int templateId) : this()
        {
            DataTable table = SqlHelper.ExecuteDatatable("SELECT * FROM EBOOK_LIBROS WHERE Id = " + templateId, Registro.Preparar(null));
            if (table.Rows.Count > 0)
                Cargar(table.Rows[0]);
        }

        public int Id { get; set; }
        public int TemplateId { get { return Id; } }
        public string Description { get; set; }
        public string Version { get; set; }
        public CLS_Template_Field_Collection Fields { get; set; }

        private void Cargar(DataRow book)
        {
            Id = Convert.ToInt32(book["Id"]);
            Description = book["Descripcion"].ToString();
            Version = book["Version"].ToString();
            foreach (DataRow row in SqlHelper.ExecuteDatatable("SELECT * FROM EBOOK_CAMPOS WHERE LibroId = " + Id + " ORDER BY Orden", Registro.Preparar(null)).Rows)
            {
                Fields.Add(new CLS_Template_Fields
                {
                    FieldName = row["Nombre"].ToString(),
                    FieldType = row["Tipo"].ToString(),
                    Length = row["Longitud"] == DBNull.Value ? 0 : Convert.ToInt32(row["Longitud"]),
                    SectionType = row["Seccion"].ToString().FirstOrDefault(),
                    Description = row["Descripcion"].ToString(),
                    DefaultValue = row["ValorDefault"] == DBNull.Value ? null : row["ValorDefault"].ToString(),
                    isMandatory = row["Obligatorio"] != DBNull.Value && Convert.ToBoolean(row["Obligatorio"]),
                    Unique = row["Unico"] != DBNull.Value && Convert.ToBoolean(row["Unico"]),
                    TabIndex = row["Orden"] == DBNull.Value ? 0 : Convert.ToInt32(row["Orden"])
                });
            }
        }
    }

    /// <summary>Estructura de un libro que un ensamblado instala: datos del libro y su plantilla.</summary>
    public class CLS_BookStructure
    {
        public CLS_BookStructure(string assemblyName, CLS_BookInfo bookInfo, string structureName, CLS_Template template)
        {
            AssemblyName = assemblyName;
            BookInfo = bookInfo;
            StructureName = structureName;
            Template = template;
        }

        public string AssemblyName { get; set; }
        public CLS_BookInfo BookInfo { get; set; }
        public string StructureName { get; set; }
        public CLS_Template Template { get; set; }
    }

    /// <summary>
    /// Ensamblado (complemento) que el host instala en una empresa: describe sus libros, y
    /// ExecuteAssemblyBookStructure los crea en la base del sistema.
    /// </summary>
    public abstract class CLS_AssemblyStructure
    {
        public abstract string GetAssemblyName();
        public abstract string GetAssemblyDescription();
        public abstract Image GetAssemblyIcon();
        public abstract string GetAssemblyUrl();
        public abstract List<CLS_BookStructure> GetDefaultBookStruct();

        /// <summary>
        /// Instala cada libro de GetDefaultBookStruct; regresa cuantos libros instalo. Antes instala (o
        /// completa) los libros propios del host que toda empresa tiene.
        /// </summary>
        public virtual int ExecuteAssemblyBookStructure()
        {
            foreach (CLS_BookStructure propio in DefaultBooks.CLS_RFCArticulo69Book.LibrosDelHost())
                CLS_Book.Install(propio, PROCNASA.GLOBAL.CONFIG.SystemConnectionString);
            DefaultBooks.CLS_RFCArticulo69Book.CrearValidarEstatusRFC(PROCNASA.GLOBAL.CONFIG.SystemConnectionString);
            int count = 0;
            foreach (CLS_BookStructure structure in GetDefaultBookStruct())
            {
                if (structure == null)
                    continue;
                CLS_Book.Install(structure, PROCNASA.GLOBAL.CONFIG.SystemConnectionString);
                count++;
            }
            return count;
        }
    }

    /// <summary>Libros registrados.</summary>
    public class CLS_Book
    {
        /// <summary>
        /// Campos de datos que el host pone en el encabezado de un libro ademas de los de su plantilla
        /// (por nombre de libro): los de la entidad de una maestra, que su capa de datos registra.
        /// </summary>
        internal static readonly Dictionary<string, Func<IEnumerable<CLS_Template_Fields>>> CamposDeDatos = new Dictionary<string, Func<IEnumerable<CLS_Template_Fields>>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Datos del libro registrado con ese nombre, o null.</summary>
        public CLS_BookInfo GetBook(string bookName)
        {
            DataRow row = Registro.Libro(bookName, null);
            if (row == null)
                return null;
            return new CLS_BookInfo
            {
                Id = Convert.ToInt32(row["Id"]),
                Name = row["Nombre"].ToString(),
                Description = row["Descripcion"].ToString(),
                HeaderTableName = row["TablaEncabezado"].ToString(),
                DetailTableName = row["TablaDetalle"].ToString(),
                ModuleName = row["Modulo"].ToString(),
                IsForModule = row["EsDeModulo"] != DBNull.Value && Convert.ToBoolean(row["EsDeModulo"]),
                InitialFolio = row["FolioInicial"] == DBNull.Value ? 0 : Convert.ToInt32(row["FolioInicial"]),
                ActualFolio = row["FolioActual"] == DBNull.Value ? 0 : Convert.ToInt32(row["FolioActual"]),
                LastUser = row["Usuario"].ToString(),
                Status = row["Estatus"] == DBNull.Value ? CLS_BookInfo.eStatus.NoDefinido : (CLS_BookInfo.eStatus)Convert.ToInt32(row["Estatus"])
            };
        }

        /// <summary>Id del libro registrado con ese nombre, o 0.</summary>
        public int GetBookId(string bookName)
        {
            DataRow row = Registro.Libro(bookName, null);
            return row == null ? 0 : Convert.ToInt32(row["Id"]);
        }

        /// <summary>
        /// Instala un libro: crea (o completa) su tabla de encabezado, con Id y NUM_DOC, y su tabla
        /// de detalle, con el Id del encabezado, y registra el libro y sus campos. Regresa el Id del libro.
        /// </summary>
        /// <summary>Tipo SQL del campo, con su valor por omision.</summary>
        private static KeyValuePair<string, string> Columna(CLS_Template_Fields f)
        {
            string type = Registro.TipoColumna(f.FieldType, f.Length);
            return new KeyValuePair<string, string>(f.FieldName, string.IsNullOrEmpty(f.DefaultValue) ? type : type + " DEFAULT " + Registro.Texto(f.DefaultValue));
        }

        internal static int Install(CLS_BookStructure structure, string connectionString)
        {
            string cs = Registro.Preparar(connectionString);
            CLS_BookInfo info = structure.BookInfo;
            List<CLS_Template_Fields> fields = structure.Template == null || structure.Template.Fields == null
                ? new List<CLS_Template_Fields>() : structure.Template.Fields.Where(f => !string.IsNullOrEmpty(f.FieldName)).ToList();
            DataRow existing = Registro.Libro(info.Name, cs);
            string header = !string.IsNullOrEmpty(info.HeaderTableName) ? info.HeaderTableName
                : existing != null ? existing["TablaEncabezado"].ToString() : Registro.NombreTabla(info.Name);
            string detail = !string.IsNullOrEmpty(info.DetailTableName) ? info.DetailTableName
                : existing != null ? existing["TablaDetalle"].ToString() : header + "_DET";

            Func<IEnumerable<CLS_Template_Fields>> datos;
            IEnumerable<CLS_Template_Fields> encabezado = fields.Where(f => !f.IsDetail);
            if (CamposDeDatos.TryGetValue(info.Name, out datos))
                encabezado = encabezado.Concat(datos());
            // Columnas de control que el host pone en todo encabezado: folio, encabezado, libro, captura, usuario y estatus.
            Registro.CrearTabla(header, "[Id] INT IDENTITY(1,1) PRIMARY KEY, [NUM_DOC] INT NULL, [EncabezadoId] INT NULL, [" + info.Name + "_ID] INT NULL, [FchaCaptura] NVARCHAR(30) NULL, "
                + "[Iniciales] NVARCHAR(20) NULL, [ID_Banco] INT NULL, [Movimiento] INT NULL, [Estatus] INT NULL",
                encabezado.Select(Columna), cs);
            Registro.CrearTabla(detail, "[Id] INT NOT NULL", fields.Where(f => f.IsDetail).Select(Columna), cs);

            string values = "Nombre = " + Registro.Texto(info.Name) + ", TablaEncabezado = " + Registro.Texto(header) + ", TablaDetalle = " + Registro.Texto(detail)
                + ", Descripcion = " + Registro.Texto(info.Description) + ", Modulo = " + Registro.Texto(info.ModuleName)
                + ", Ensamblado = " + Registro.Texto(structure.AssemblyName) + ", Version = " + Registro.Texto(structure.Template == null ? null : structure.Template.Version)
                + ", Estatus = " + (int)info.Status + ", FolioInicial = " + info.InitialFolio + ", FolioActual = " + info.ActualFolio
                + ", EsDeModulo = " + Registro.Bit(info.IsForModule) + ", Usuario = " + Registro.Texto(info.LastUser);
            int id;
            if (existing == null)
                id = Convert.ToInt32(SqlHelper.ExecuteScalar("INSERT INTO EBOOK_LIBROS (Nombre) VALUES (" + Registro.Texto(info.Name) + "); SELECT CAST(SCOPE_IDENTITY() AS INT)", cs));
            else
                id = Convert.ToInt32(existing["Id"]);
            SqlHelper.ExecuteNonQuery("UPDATE EBOOK_LIBROS SET " + values + " WHERE Id = " + id, cs);
            SqlHelper.ExecuteNonQuery("DELETE FROM EBOOK_CAMPOS WHERE LibroId = " + id, cs);
            if (fields.Count > 0)
                SqlHelper.ExecuteNonQuery("INSERT INTO EBOOK_CAMPOS (LibroId, Nombre, Tipo, Longitud, Seccion, Descripcion, ValorDefault, Obligatorio, Unico, Orden) VALUES "
                    + string.Join(", ", fields.Select((f, i) => "(" + id + ", " + Registro.Texto(f.FieldName) + ", " + Registro.Texto(f.FieldType) + ", " + f.Length
                        + ", " + Registro.Texto(f.SectionType == '\0' ? "" : f.SectionType.ToString()) + ", " + Registro.Texto(f.Description) + ", " + Registro.Texto(f.DefaultValue)
                        + ", " + Registro.Bit(f.isMandatory) + ", " + Registro.Bit(f.Unique) + ", " + i + ")")), cs);
            return id;
        }
    }
}
