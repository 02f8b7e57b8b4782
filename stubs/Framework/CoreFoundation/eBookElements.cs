// Stand-in for the host platform's book engine elements (LORVAVEX.MINETRA.CoreFoundation.eBook):
// reports and their questions, subsets, buttons, filters, views, attached files, help tables, OLAP
// cubes and dashboards (help tables and attached files also under the engine's older eBOOK namespace
// spelling, as the callers name them). Each is stored in the registry table EBOOK_ELEMENTOS of the system database;
// the host's screens that would show them are not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.InternalBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.InternalBooks.CollectionInfo;

namespace LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects
{
    /// <summary>Reporte registrado: sentencia SQL o procedimiento que lo produce.</summary>
    public class CLS_ReportInfo
    {
        public enum eReportType { Direct, SQL, Table, Madre, Operative, BotonEnBarra, gReceivedCfdiClient, reporteGeneric }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public eReportType ReportType { get; set; }
        public string SQLStatement { get; set; }
        public string StoredProcedure { get; set; }
        /// <summary>El instalador (Chk) lo mantiene; un reporte nuevo nace con el valor en verdadero.</summary>
        public bool ActualizarPorChk { get; set; } = true;
    }

    /// <summary>Pregunta (filtro) que un reporte pide al ejecutarse.</summary>
    public class CLS_ReportQuestionInfo
    {
        public const string C_Text = "TEXT";
        public const string C_DateTime = "DATETIME";
        public const string C_Igual = "=";
        public const string C_IsMajorThanOrEqualTo = ">=";
        public const string C_IsMinorThanOrEqualTo = "<=";

        public string FilterName { get; set; }
        public string FilterPrompt { get; set; }
        public string FieldType { get; set; }
        public string CompareOperator { get; set; }
        public string DefaultValue { get; set; }
        public int HelpId { get; set; }
        public bool Obligatorio { get; set; }
        public bool SoloLectura { get; set; }
    }

    /// <summary>Archivo adjunto a un registro de un programa (ProgramSec, IdSec).</summary>
    public class CLS_FileAttachInfo
    {
        public int Id { get; set; }
        public string ProgramSec { get; set; }
        public int IdSec { get; set; }
        public string FileName { get; set; }
        public string ContentType { get; set; }
        public int FileSize { get; set; }
        public DateTime AttachDate { get; set; }
        public byte[] FileData { get; set; }
    }

    /// <summary>Tabla de ayuda (busqueda) sobre dos campos de una tabla.</summary>
    public class CLS_TabEstInfo
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string TableName { get; set; }
        public string Field1 { get; set; }
        public string Field2 { get; set; }
        public string Header1 { get; set; }
        public string Header2 { get; set; }
    }

    /// <summary>Boton de un subconjunto o integrador que ejecuta un reporte, formato o programa.</summary>
    public class CLS_ButtonInfo
    {
        public enum eType { Consoft, Procnasa, Reporte, Integración, FormatPrint, Programa }

        public int IdConfiguracion { get; set; }
        public string Description { get; set; }
        public string Prompt { get; set; }
        public bool Enabled { get; set; }
        public int Order { get; set; }
        public eType ProcessType { get; set; }
        public string OptionTypeId { get; set; }
        public Estuder.EntityObjects.CLS_OptionTypeInfo.eConsoftElement ConsoftOptionType { get; set; }
        public string ConsoftParameters { get; set; }
        public Estuder.EntityObjects.CLS_OptionTypeInfo.eMinetraElement MinetraOptionType { get; set; }
        public string MinetraParameters { get; set; }
        public string ExeFullPath { get; set; }
        public string ExeParameters { get; set; }
        public string IconPath { get; set; }
        public string ProgramName { get; set; }
        public string ProgramSectionName { get; set; }
    }
}

namespace LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.InternalBooks
{
    /// <summary>Subconjunto (lista de consulta) sobre un reporte.</summary>
    public class CLS_SubsetInfo
    {
        public enum eSubSetSourceType { Report = 0, Reporte = 0 }

        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public eSubSetSourceType SourceType { get; set; }
        public int SourceId { get; set; }
        public bool AllowNew { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool ReadOnly { get; set; }
        public bool MultiSelect { get; set; }
        public bool DisplayEmailButton { get; set; }
        public bool DisplayExcelButton { get; set; }
        public bool DisplayPreviewButton { get; set; }
    }

    /// <summary>Cubo OLAP sobre un reporte.</summary>
    public class CLS_OLAPCubeInfo
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int ReportSourceId { get; set; }
        public bool AllowExportExcel { get; set; }
        public bool AllowPrintPreview { get; set; }
    }

    /// <summary>Tablero (dashboard) definido en XML.</summary>
    public class CLS_DashboardInfo
    {
        public enum eDashboardType { Statisctic }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public eDashboardType DashboardType { get; set; }
        public bool UpdateByChk { get; set; } = true;
        public string XMLName { get; set; }
        public string XMLContent { get; set; }
    }

    /// <summary>Pregunta de un tablero.</summary>
    public class CLS_DashboardQuestionInfo
    {
        public string FilterName { get; set; }
        public string FilterPrompt { get; set; }
        public string FieldType { get; set; }
        public string CompareOperator { get; set; }
        public string DefaultValue { get; set; }
        public bool Obligatorio { get; set; }
    }
}

namespace LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.InternalBooks.CollectionInfo
{
    /// <summary>Subconjunto asociado a un integrador.</summary>
    public class CLS_SubConjuntosIntegradorInfo
    {
        public int IntegradorId { get; set; }
        public int SubconjuntoId { get; set; }
        public string SubconjuntoName { get; set; }
    }
}

namespace LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer
{
    /// <summary>Reportes registrados.</summary>
    public class CLS_ReportBAL
    {
        /// <summary>Nombres de los iconos de los botones.</summary>
        public static class Constants
        {
            public const string CLS_BUTTON_ICON = "Boton.png";
            public const string CLS_CONSOFT_ICON20X20 = "Consulta20x20.png";
            public const string CLS_PROCNASA_ICON = "Proceso.png";
        }

        /// <summary>Reporte por nombre, o null.</summary>
        public CLS_ReportInfo GetReport(string name)
        {
            return Elementos.Buscar<CLS_ReportInfo>("REPORTE", name, null, (r, id) => r.Id = id).FirstOrDefault();
        }

        /// <summary>Guarda el reporte y reemplaza sus preguntas; regresa el Id del reporte.</summary>
        public int Save(CLS_ReportInfo report, List<CLS_ReportQuestionInfo> questions)
        {
            report.Id = Elementos.Guardar("REPORTE", 0, report.Name, report, report.Id);
            Elementos.BorrarHijos("PREGUNTA", report.Id);
            foreach (CLS_ReportQuestionInfo question in questions ?? new List<CLS_ReportQuestionInfo>())
                Elementos.Guardar("PREGUNTA", report.Id, question.FilterName, question, 0);
            return report.Id;
        }
    }

    /// <summary>Archivos adjuntos a registros.</summary>
    public class CLS_FileAttach
    {
        public string ConnectionString { get; set; }

        /// <summary>Adjunto del registro IdSec del programa; sin datos del archivo si withData es false.</summary>
        public CLS_FileAttachInfo GetFileAttach(string programSec, int idSec, bool withData)
        {
            CLS_FileAttachInfo file = SimpleHelpFindBy(new CLS_FileAttachInfo { ProgramSec = programSec, IdSec = idSec }).FirstOrDefault();
            if (file != null && !withData)
                file.FileData = null;
            return file;
        }

        /// <summary>Adjuntos que coinciden con el filtro (Id, programa, registro y nombre, cuando se indican).</summary>
        public List<CLS_FileAttachInfo> SimpleHelpFindBy(CLS_FileAttachInfo filter)
        {
            Hashtable p = Parametros(filter);
            string where = string.Join(" AND ", new[] { "Id", "ProgramSec", "IdSec", "FileName" }
                .Where(c => !(p[c] is DBNull) && !0.Equals(p[c]) && !"".Equals(p[c])).Select(c => c + " = @" + c).DefaultIfEmpty("1 = 1"));
            return PROCNASA.DataAccess.SqlHelper.ExecuteDatatable("SELECT * FROM att.Attachedfiles WHERE " + where + " ORDER BY Id", p, Tabla(), 30).Rows.Cast<DataRow>()
                .Select(r => new CLS_FileAttachInfo
                {
                    Id = Convert.ToInt32(r["Id"]), ProgramSec = r["ProgramSec"].ToString(), IdSec = Convert.ToInt32(r["IdSec"]), FileName = r["FileName"].ToString(),
                    ContentType = r["ContentType"].ToString(), FileSize = Convert.ToInt32(r["FileSize"]), AttachDate = Convert.ToDateTime(r["AttachDate"]),
                    FileData = r["FileData"] as byte[]
                }).ToList();
        }

        public int Insert(CLS_FileAttachInfo file)
        {
            file.Id = 0;
            return Save(file);
        }

        public int Save(CLS_FileAttachInfo file)
        {
            if (file.FileData != null)
                file.FileSize = file.FileData.Length;
            string sql = file.Id > 0
                ? "UPDATE att.Attachedfiles SET ProgramSec = @ProgramSec, IdSec = @IdSec, FileName = @FileName, ContentType = @ContentType, FileSize = @FileSize, AttachDate = @AttachDate, FileData = @FileData WHERE Id = @Id; SELECT @Id"
                : "INSERT INTO att.Attachedfiles (ProgramSec, IdSec, FileName, ContentType, FileSize, AttachDate, FileData) VALUES (@ProgramSec, @IdSec, @FileName, @ContentType, @FileSize, @AttachDate, @FileData); SELECT CAST(SCOPE_IDENTITY() AS INT)";
            return file.Id = Convert.ToInt32(PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(sql, Parametros(file), Tabla(), 30).Rows[0][0]);
        }

        public void Delete(int id)
        {
            PROCNASA.DataAccess.SqlHelper.ExecuteDatatable("DELETE FROM att.Attachedfiles WHERE Id = @Id", new Hashtable { { "Id", id } }, Tabla(), 30);
        }

        /// <summary>Los adjuntos del host: tabla att.Attachedfiles de la base del sistema, creada si falta.</summary>
        private string Tabla()
        {
            string cs = Registro.Conexion(ConnectionString);
            PROCNASA.DataAccess.SqlHelper.ExecuteNonQuery("IF OBJECT_ID('att.Attachedfiles') IS NULL CREATE TABLE att.Attachedfiles (Id INT IDENTITY(1,1) PRIMARY KEY, "
                + "ProgramSec NVARCHAR(200), IdSec INT, FileName NVARCHAR(400), ContentType NVARCHAR(100), FileSize INT, AttachDate DATETIME, FileData VARBINARY(MAX))", cs);
            return cs;
        }

        private static Hashtable Parametros(CLS_FileAttachInfo f)
        {
            return new Hashtable
            {
                { "Id", f.Id }, { "ProgramSec", (object)f.ProgramSec ?? DBNull.Value }, { "IdSec", f.IdSec }, { "FileName", (object)f.FileName ?? DBNull.Value },
                { "ContentType", (object)f.ContentType ?? DBNull.Value }, { "FileSize", f.FileSize },
                { "AttachDate", f.AttachDate == DateTime.MinValue ? DateTime.Now : f.AttachDate }, { "FileData", (object)f.FileData ?? DBNull.Value }
            };
        }
    }

    /// <summary>Botones de subconjuntos e integradores.</summary>
    public class CLS_Button
    {
        public List<CLS_ButtonInfo> FindBy(CLS_ButtonInfo filter)
        {
            return Elementos.Filtrar("BOTON", filter, null);
        }

        public int Save(CLS_ButtonInfo button)
        {
            return Elementos.Guardar("BOTON", button.IdConfiguracion, button.Prompt, button, 0);
        }

        /// <summary>Guarda la imagen del icono del boton como adjunto.</summary>
        public void UploadIconImageFile(int buttonId, string fileName, string user)
        {
            new CLS_FileAttach().Save(new CLS_FileAttachInfo { ProgramSec = "BOTON", IdSec = buttonId, FileName = Path.GetFileName(fileName), AttachDate = DateTime.Now, FileData = File.ReadAllBytes(fileName) });
        }
    }

    /// <summary>Campo de un filtro de plantilla (pregunta al usuario).</summary>
    public class CLS_TemplateFilters_Detail
    {
        public string FieldName { get; set; }
        public string FieldDescription { get; set; }
        public string FieldBookType { get; set; }
        public string SectionType { get; set; }
        public string Operator { get; set; }
        public string VariableName { get; set; }
        public bool Ask { get; set; }
        public bool Obligatorio { get; set; }
    }

    /// <summary>Filtro guardado sobre la plantilla de un libro.</summary>
    public class CLS_TemplateFilters
    {
        public int FilterId { get; set; }
        public int TemplateId { get; set; }
        public string FilterDescription { get; set; }
        public string FilterSelection { get; set; }
        public bool ModifiedQuery { get; set; }
        public List<CLS_TemplateFilters_Detail> FilterCollection { get; set; }

        public static List<CLS_TemplateFilters> FindBy(CLS_TemplateFilters filter)
        {
            return Elementos.Filtrar("FILTRO", filter, (f, id) => f.FilterId = id);
        }

        public int Save()
        {
            return FilterId = Elementos.Guardar("FILTRO", TemplateId, FilterDescription, this, FilterId);
        }
    }

    /// <summary>Vista (plantilla derivada) de un libro.</summary>
    public class CLS_View
    {
        public int Id { get; set; }
        public int BookId { get; set; }
        public int ParentTemplate { get; set; }
        public string Description { get; set; }
        public CLS_Template_Field_Collection Fields { get; set; }

        public int Save()
        {
            return Id = Elementos.Guardar("VISTA", BookId, Description, this, Id);
        }
    }

    /// <summary>Subconjuntos asociados a integradores.</summary>
    public class CLS_SubConjuntosIntegradorBAL
    {
        public void Save(CLS_SubConjuntosIntegradorInfo info)
        {
            Elementos.Guardar("INTEGRADOR_SUBCONJUNTO", info.IntegradorId, info.SubconjuntoName, info, 0);
        }
    }
}

namespace LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.InternalBooks
{
    /// <summary>Subconjuntos.</summary>
    public class CLS_SubSet
    {
        /// <summary>Subconjunto por codigo, o null.</summary>
        public CLS_SubsetInfo GetSubSetConfiguration(string code)
        {
            return Elementos.Buscar<CLS_SubsetInfo>("SUBCONJUNTO", code, null, (s, id) => s.Id = id).FirstOrDefault();
        }

        public int Save(CLS_SubsetInfo subset)
        {
            return subset.Id = Elementos.Guardar("SUBCONJUNTO", 0, subset.Code, subset, subset.Id);
        }
    }

    /// <summary>Cubos OLAP.</summary>
    public class CLS_OLAPCube
    {
        public List<CLS_OLAPCubeInfo> FindBy(CLS_OLAPCubeInfo filter)
        {
            return Elementos.Filtrar("CUBO", filter, (c, id) => c.Id = id);
        }

        public int Save(CLS_OLAPCubeInfo cube)
        {
            return cube.Id = Elementos.Guardar("CUBO", cube.ReportSourceId, cube.Name, cube, cube.Id);
        }
    }

    /// <summary>Tableros.</summary>
    public class CLS_DashboardBAL
    {
        /// <summary>Tablero por Id, o null.</summary>
        public CLS_DashboardInfo GetEntityObject(int id)
        {
            return Elementos.Obtener<CLS_DashboardInfo>(id, (d, i) => d.Id = i);
        }

        /// <summary>Id del tablero con ese nombre, o 0.</summary>
        public int GetId(string name)
        {
            CLS_DashboardInfo dashboard = Elementos.Buscar<CLS_DashboardInfo>("TABLERO", name, null, (d, i) => d.Id = i).FirstOrDefault();
            return dashboard == null ? 0 : dashboard.Id;
        }

        /// <summary>Guarda el tablero y reemplaza sus preguntas; regresa su Id.</summary>
        public int Save(CLS_DashboardInfo dashboard, List<CLS_DashboardQuestionInfo> questions)
        {
            dashboard.Id = Elementos.Guardar("TABLERO", 0, dashboard.Name, dashboard, dashboard.Id);
            Elementos.BorrarHijos("TABLERO_PREGUNTA", dashboard.Id);
            foreach (CLS_DashboardQuestionInfo question in questions ?? new List<CLS_DashboardQuestionInfo>())
                Elementos.Guardar("TABLERO_PREGUNTA", dashboard.Id, question.FilterName, question, 0);
            return dashboard.Id;
        }
    }
}

namespace LORVAVEX.MINETRA.CoreFoundation.eBook.DataLayer
{
    /// <summary>Alta de tablas de ayuda.</summary>
    public class CLS_TAB_EST
    {
        public int Insert(CLS_TabEstInfo info)
        {
            return info.Id = Elementos.Guardar("AYUDA", 0, info.Code, info, 0);
        }
    }

    /// <summary>Consulta de tablas de ayuda.</summary>
    public class CLS_HELP : CLS_TAB_EST
    {
        public List<CLS_TabEstInfo> FindBy(CLS_TabEstInfo filter)
        {
            return Elementos.Filtrar("AYUDA", filter, (h, id) => h.Id = id);
        }

        /// <summary>Id de la ayuda con ese codigo, o 0.</summary>
        public int GetHelpId(string code)
        {
            CLS_TabEstInfo help = Elementos.Buscar<CLS_TabEstInfo>("AYUDA", code, null, (h, id) => h.Id = id).FirstOrDefault();
            return help == null ? 0 : help.Id;
        }
    }
}

namespace LORVAVEX.MINETRA.CoreFoundation.eBOOK.Queries
{
    /// <summary>Las tablas de ayuda con el nombre de espacio anterior del motor.</summary>
    public class CLS_HELP : LORVAVEX.MINETRA.CoreFoundation.eBook.DataLayer.CLS_HELP { }
}

namespace LORVAVEX.MINETRA.CoreFoundation.eBOOK
{
    /// <summary>Los archivos adjuntos con el nombre de espacio anterior del motor.</summary>
    public class CLS_FileAttach : LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.CLS_FileAttach { }
}
