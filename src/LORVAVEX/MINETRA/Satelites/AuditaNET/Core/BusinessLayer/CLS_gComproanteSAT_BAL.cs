using System;
using System.Collections.Generic;
using System.Reflection;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    /// <summary>
    /// Libro de comprobantes SAT (SISCFDI, encabezado y conceptos) sobre CLS_gComprobanteSAT_DAL:
    /// estructura, columnas e índices adicionales y formato de impresión.
    /// </summary>
    public class CLS_gComproanteSAT_BAL
    {
        private CLS_gComprobanteSAT_DAL dal = new CLS_gComprobanteSAT_DAL();

        /// <summary>
        /// Obtiene la estructura del libro: un campo por cada columna de los nombres de campo del
        /// encabezado ('E') y del detalle ('D'), con el tipo de la propiedad de la entidad.
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            CLS_Template_Field_Collection fields = new CLS_Template_Field_Collection();
            AddFields(fields, dal.FieldName, typeof(CLS_gComprobanteInfo), 'E');
            AddFields(fields, dal.DetalleFieldName, typeof(CLS_gComprobanteDetalleInfo), 'D');
            string bookName = dal.BookName.ToString();
            CLS_BookInfo book = new CLS_BookInfo { Name = bookName, Description = "Comprobantes SAT", InitialFolio = 1, ActualFolio = 1, LastUser = gUsuario.Login, Status = CLS_BookInfo.eStatus.Active };
            return new CLS_BookStructure(AssemblyName, book, "L", new CLS_Template { Description = bookName, Version = "1.0.0", Fields = fields });
        }

        /// <summary>
        /// Agrega la columna adicional del encabezado
        /// </summary>
        public void AltergComprobanteENC()
        {
            dal.AltergComprobanteENC();
        }

        /// <summary>
        /// Obtiene o crea el formato de impresión de los comprobantes SAT; regresa el Id de su reporte.
        /// </summary>
        public int GetOrCreateDefaultFormatPrint()
        {
            const string name = "gComprobanteSAT_Formato";
            CLS_ReportBAL reportBAL = new CLS_ReportBAL();
            CLS_ReportInfo report = reportBAL.GetReport(name);
            if (report != null && report.Id > 0)
                return report.Id;
            report = new CLS_ReportInfo { Name = name, Description = "Formato de impresión de comprobantes SAT", ReportType = CLS_ReportInfo.eReportType.SQL, ActualizarPorChk = true,
                SQLStatement = string.Format("SELECT * FROM [{0}]", HeaderTable()) };
            return reportBAL.Save(report, new List<CLS_ReportQuestionInfo>());
        }

        /// <summary>
        /// Crea el índice del encabezado por Id de la maestra
        /// </summary>
        public void CreateIdgMaestraIndex()
        {
            CreateIndex("IX_SISCFDI_IdgMaestra", dal.FieldName.IdgMaestra);
        }

        /// <summary>
        /// Crea el índice del encabezado por Id de la maestra y UUID del CFDI relacionado
        /// </summary>
        public void CreateIndexComprobanteCFDIRelacionado()
        {
            CreateIndex("IX_SISCFDI_CfdiRelacionado", dal.FieldName.IdgMaestra + "], [" + dal.FieldName.CfdiRelacionadoUUID);
        }

        private string HeaderTable()
        {
            return new CLS_MAESTRA { ConnectionString = dal.ConnectionString }.GetHeaderTableName(dal.BookName.ToString());
        }

        private void CreateIndex(string name, string columns)
        {
            SqlHelper.ExecuteNonQuery(string.Format("IF NOT EXISTS (SELECT * FROM sys.indexes WHERE name = '{0}') CREATE INDEX [{0}] ON [{1}] ([{2}])", name, HeaderTable(), columns), dal.ConnectionString);
        }

        /// <summary>
        /// Un campo por cada propiedad de texto de los nombres de campo; el tipo sale de la propiedad
        /// de la entidad con el mismo nombre.
        /// </summary>
        private static void AddFields(CLS_Template_Field_Collection fields, object fieldNames, Type entity, char section)
        {
            foreach (PropertyInfo p in fieldNames.GetType().GetProperties())
            {
                string column = p.PropertyType == typeof(string) ? (string)p.GetValue(fieldNames, null) : null;
                if (string.IsNullOrEmpty(column))
                    continue;
                PropertyInfo e = entity.GetProperty(p.Name);
                Type t = e == null ? typeof(string) : Nullable.GetUnderlyingType(e.PropertyType) ?? e.PropertyType;
                string type = t == typeof(DateTime) ? CLS_Template_Fields.FIELD_TYPE_DATE : t == typeof(int) || t == typeof(long) ? "Int"
                    : t == typeof(decimal) || t == typeof(double) || t == typeof(float) ? CLS_Template_Fields.FIELD_TYPE_TEXTBOX_NUMERIC : CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                fields.Add(new CLS_Template_Fields { FieldName = column, Description = p.Name, FieldType = type, Width = 150, Coord_X = 5, Coord_Y = 25 + 20 * fields.Count, TabIndex = fields.Count + 1, SectionType = section });
            }
        }
    }
}
