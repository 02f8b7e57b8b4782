/*
 * Writes SAT import events to the gBitacoraSAT eBook book, and also provides the book's structure,
 * a column widening step and a read-only listing. GetBookStructure defines eleven columns from
 * CLS_BitacoraSATFieldNames. AltergBitacora and GetOrCreateBitacoraSubset work on the table
 * registered for that book, found through HeaderTable, while Save inserts by book name.
 * ConnectionString selects the database: AltergBitacora falls back to the system connection when
 * it is null, while Save and HeaderTable pass it on as given.
 */
using System.Collections.Generic;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.InternalBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.InternalBooks;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    /// <summary>
    /// Bitácora de importación de comprobantes SAT, con las columnas de CLS_BitacoraSATFieldNames.
    /// </summary>
    public class CLS_Bitacora_BAL
    {
        /// <summary>
        /// Nombre del libro de la bitácora SAT
        /// </summary>
        public const string BookName = "gBitacoraSAT";

        /// <summary>
        /// Column names shared by the structure, the SQL statements and Save.
        /// </summary>
        private CLS_BitacoraSATFieldNames f = new CLS_BitacoraSATFieldNames();

        /// <summary>
        /// Cadena de conexión de la base de los libros (la del sistema si no se indica)
        /// </summary>
        public string ConnectionString { get; set; }

        /// <summary>
        /// Obtiene la estructura del libro de la bitácora
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            // Short aliases, so the campos table can be written compactly and the loop can compare
            // each type against T.
            const string T = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, D = CLS_Template_Fields.FIELD_TYPE_DATE;
            // Each row pairs a column name with its field type. The row order sets the screen
            // position and the tab order.
            string[,] campos =
            {
                { f.Evento, T }, { f.FechaDeEvento, D }, { f.FechaImportacion, D }, { f.FileName, T }, { f.FullFileName, T }, { f.IdgMaestra, "Int" },
                { f.Message, T }, { f.Origen, T }, { f.Usuario, T }, { f.XML, T }, { f.SolicitudId, "Int" }
            };
            CLS_Template_Field_Collection fields = new CLS_Template_Field_Collection();
            for (int i = 0; i < campos.GetLength(0); i++)
                fields.Add(new CLS_Template_Fields { FieldName = campos[i, 0], Description = campos[i, 0], FieldType = campos[i, 1], Length = campos[i, 1] == T ? 500 : 0, Width = 250, Coord_X = 5, Coord_Y = 25 + 20 * i, TabIndex = i + 1, SectionType = 'E' });
            CLS_BookInfo book = new CLS_BookInfo { Name = BookName, Description = "Bitácora de importación SAT", InitialFolio = 1, ActualFolio = 1, LastUser = gUsuario.Login, Status = CLS_BookInfo.eStatus.Active };
            return new CLS_BookStructure(AssemblyName, book, "L", new CLS_Template { Description = BookName, Version = "1.0.0", Fields = fields });
        }

        /// <summary>
        /// Deja sin límite de longitud las columnas del mensaje y del XML
        /// </summary>
        public void AltergBitacora()
        {
            // Lifts the 500-character Length that the structure gives these two text columns. The
            // book's table must already exist, because HeaderTable has to resolve it.
            foreach (string column in new[] { f.Message, f.XML })
                SqlHelper.ExecuteNonQuery(string.Format("ALTER TABLE [{0}] ALTER COLUMN [{1}] NVARCHAR(MAX)", HeaderTable(), column), ConnectionString ?? CONFIG.SystemConnectionString);
        }

        /// <summary>
        /// Obtiene o crea el listado de la bitácora
        /// </summary>
        public CLS_SubsetInfo GetOrCreateBitacoraSubset(int ModuleId)
        {
            const string code = "eSubSet_BitacoraSAT";
            CLS_SubSet subsetBAL = new CLS_SubSet();
            // An existing listing with this code is returned as it is, so repeated calls create
            // nothing new.
            CLS_SubsetInfo subset = subsetBAL.GetSubSetConfiguration(code);
            if (subset != null)
                return subset;
            CLS_ReportBAL reportBAL = new CLS_ReportBAL();
            // A report with the same code is reused if one exists; otherwise a SQL report is built
            // that lists the whole table, newest import first.
            CLS_ReportInfo report = reportBAL.GetReport(code) ?? new CLS_ReportInfo { Name = code, Description = "Bitácora de importación SAT", ReportType = CLS_ReportInfo.eReportType.SQL, ActualizarPorChk = true,
                SQLStatement = string.Format("SELECT * FROM [{0}] ORDER BY [{1}] DESC", HeaderTable(), f.FechaImportacion) };
            // A report without a positive Id has not been stored yet, so it is saved first and its
            // new Id is kept for the listing.
            if (report.Id <= 0)
                report.Id = reportBAL.Save(report, new List<CLS_ReportQuestionInfo>());
            // The listing points to the report by Id, is read-only and shows an Excel button.
            subset = new CLS_SubsetInfo { Code = code, Title = "Bitácora de importación SAT", SourceType = CLS_SubsetInfo.eSubSetSourceType.Report, SourceId = report.Id, DisplayExcelButton = true, ReadOnly = true };
            subset.Id = subsetBAL.Save(subset);
            return subset;
        }

        /// <summary>
        /// Guarda un evento en la bitácora; regresa el Id del registro
        /// </summary>
        public int Save(CLS_BitacoraInfo info)
        {
            // The values follow the same eleven columns as the structure, and each carries an
            // explicit type.
            List<CLS_FieldValues> values = new List<CLS_FieldValues>
            {
                new CLS_FieldValues(f.Evento, info.Evento, ModEnums.FieldType.String), new CLS_FieldValues(f.FechaDeEvento, info.FechaDeEvento, ModEnums.FieldType.DateTime),
                new CLS_FieldValues(f.FechaImportacion, info.FechaImportacion, ModEnums.FieldType.DateTime), new CLS_FieldValues(f.FileName, info.FileName, ModEnums.FieldType.String),
                new CLS_FieldValues(f.FullFileName, info.FullFileName, ModEnums.FieldType.String), new CLS_FieldValues(f.IdgMaestra, info.IdgMaestra, ModEnums.FieldType.Int),
                new CLS_FieldValues(f.Message, info.Message, ModEnums.FieldType.String), new CLS_FieldValues(f.Origen, info.Origen, ModEnums.FieldType.String),
                new CLS_FieldValues(f.Usuario, info.Usuario, ModEnums.FieldType.String), new CLS_FieldValues(f.XML, info.XML, ModEnums.FieldType.String),
                new CLS_FieldValues(f.SolicitudId, info.SolicitudId, ModEnums.FieldType.Int)
            };
            // Returns the Id that InsertinBook gives the new row.
            return Functions.InsertinBook(BookName, values, null, ConnectionString);
        }

        /// <summary>
        /// Looks up the header table on each call, using this object's ConnectionString as it is.
        /// </summary>
        private string HeaderTable()
        {
            return new CLS_MAESTRA { ConnectionString = ConnectionString }.GetHeaderTableName(BookName);
        }
    }
}
