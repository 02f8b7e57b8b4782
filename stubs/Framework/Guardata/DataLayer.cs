// Stand-in for the host platform's LORVAVEX.MINETRA.Satelites.Guardata.Core.DataLayer: the data access
// bases of the Guardata books (comprobantes master, comprobantes, receipts, groups, related CFDI, foreign
// trade, product taxes). Each book is a table of the book registry (CLS_MAESTRA); records are read and
// written through SqlHelper and Functions.InsertinBook/UpdateinBook, with the column names of the
// book's FieldNames, which the satellite overrides with its own.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.Complementos;
using LORVAVEX.PROCNASA;
using LORVAVEX.PROCNASA.DataAccess;
using CLS_Book = LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.CLS_Book;
using CONFIG = LORVAVEX.PROCNASA.GLOBAL.CONFIG;
using FieldType = LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType;

namespace LORVAVEX.MINETRA.Satelites.Guardata.Core
{
    /// <summary>
    /// Apoyo comun de los libros: conexion, tabla de encabezado, lectura de renglones y paso entre
    /// entidades y campos (cada propiedad de la entidad va a la columna que su FieldNames del mismo
    /// nombre indica).
    /// </summary>
    internal static class Libros
    {
        public static string Conexion(string connectionString)
        {
            return connectionString ?? CONFIG.CONN_STRING_BOOK ?? CONFIG.SystemConnectionString;
        }

        /// <summary>Tabla de encabezado del libro; falla si el libro no esta registrado.</summary>
        public static string Tabla(string bookName, string connectionString)
        {
            string table = new CLS_MAESTRA { ConnectionString = connectionString }.GetHeaderTableName(bookName);
            if (string.IsNullOrEmpty(table))
                throw new Exception(string.Format("No se encuentra el libro : {0}", bookName));
            return table;
        }

        public static DataTable Leer(string bookName, string where, string connectionString)
        {
            return SqlHelper.ExecuteDatatable("SELECT * FROM [" + Tabla(bookName, connectionString) + "]" + (where == null ? "" : " WHERE " + where), Conexion(connectionString));
        }

        public static string Texto(string value)
        {
            return "N'" + Funciones.sqlEscape(value) + "'";
        }

        /// <summary>Columna de la propiedad en el FieldNames, o null si no la tiene.</summary>
        public static string Columna(object fieldNames, string property)
        {
            var p = fieldNames.GetType().GetProperty(property);
            return p == null || p.PropertyType != typeof(string) ? null : (string)p.GetValue(fieldNames, null);
        }

        public static T Entidad<T>(DataRow row, object fieldNames) where T : new()
        {
            T item = new T();
            foreach (var p in typeof(T).GetProperties().Where(p => p.CanWrite))
            {
                string column = Columna(fieldNames, p.Name);
                if (column == null || !row.Table.Columns.Contains(column) || row[column] is DBNull)
                    continue;
                Type type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                object value = row[column];
                p.SetValue(item, type == typeof(string) ? value.ToString() : Convert.ChangeType(value, type), null);
            }
            return item;
        }

        /// <summary>Valores de los campos de la entidad, sin los indicados.</summary>
        public static List<CLS_FieldValues> Valores(object item, object fieldNames, params string[] omitir)
        {
            List<CLS_FieldValues> values = new List<CLS_FieldValues>();
            foreach (var p in item.GetType().GetProperties().Where(p => !omitir.Contains(p.Name)))
            {
                string column = Columna(fieldNames, p.Name);
                if (column == null || typeof(System.Collections.IList).IsAssignableFrom(p.PropertyType))
                    continue;
                object value = p.GetValue(item, null);
                if (value is DateTime && ((DateTime)value).Year < 1753)
                    value = null;
                values.Add(new CLS_FieldValues(column, value, Tipo(p.PropertyType)));
            }
            return values;
        }

        public static FieldType Tipo(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type == typeof(DateTime) ? FieldType.DateTime : type == typeof(bool) ? FieldType.Boolean
                : type == typeof(int) || type == typeof(long) ? FieldType.Integer
                : type == typeof(decimal) || type == typeof(double) ? FieldType.Decimal : FieldType.String;
        }
    }
}

namespace LORVAVEX.MINETRA.Satelites.Guardata.Core.DataLayer
{
    /// <summary>Acceso a datos de la maestra de comprobantes.</summary>
    public class CLS_gMaestraDAL
    {
        private string _connectionString;
        private readonly CLS_gMaestraInfo.FieldNames _fieldName = new CLS_gMaestraInfo.FieldNames();

        /// <summary>Las columnas de la entidad (con los nombres de FieldName) forman parte del libro desde su instalacion.</summary>
        public CLS_gMaestraDAL()
        {
            CLS_Book.CamposDeDatos[BookName] = () => Estructuras.Campos(FieldName, typeof(CLS_gMaestraInfo), 'E');
        }

        public string ConnectionString
        {
            get { return Libros.Conexion(_connectionString); }
            set { _connectionString = value; }
        }

        public virtual string BookName { get { return "gMaestra"; } }

        public virtual CLS_gMaestraInfo.FieldNames FieldName { get { return _fieldName; } }

        public int Insert(CLS_gMaestraInfo gMaestraInfo, CLS_gMaestraInfo.FieldNames FieldName)
        {
            return Functions.InsertinBook(BookName, Libros.Valores(gMaestraInfo, FieldName, "ID"), null, ConnectionString);
        }

        public virtual int Update(CLS_gMaestraInfo gMaestraInfo)
        {
            return Update(gMaestraInfo, FieldName);
        }

        public virtual int Update(CLS_gMaestraInfo gMaestraInfo, CLS_gMaestraInfo.FieldNames FieldName)
        {
            return Functions.UpdateinBook(BookName, Libros.Valores(gMaestraInfo, FieldName, "ID"), null, gMaestraInfo.ID, ConnectionString);
        }

        public virtual int Delete(int Id)
        {
            return SqlHelper.ExecuteNonQuery("DELETE FROM [" + Libros.Tabla(BookName, ConnectionString) + "] WHERE Id = " + Id, ConnectionString);
        }

        /// <summary>Quita la marca de poliza generada a los comprobantes indicados.</summary>
        public virtual bool DesmarcarPoliza(List<string> Ids)
        {
            List<long> ids = Ids.Select(i => { long v; return long.TryParse(i, out v) ? v : -1; }).Where(v => v >= 0).ToList();
            if (ids.Count > 0)
                SqlHelper.ExecuteNonQuery("UPDATE [" + Libros.Tabla(BookName, ConnectionString) + "] SET [" + FieldName.PolizaGenerada + "] = 0 WHERE Id IN (" + string.Join(",", ids) + ")", ConnectionString);
            return true;
        }

        public virtual bool ExistComprobante(string UUID)
        {
            return GetEntityObjectsByUUID(UUID, FieldName) != null;
        }

        /// <summary>Deja como fecha (sin hora) las columnas de las consultas al SAT.</summary>
        public virtual void AltergMaestra()
        {
            string table = Libros.Tabla(BookName, ConnectionString);
            foreach (string column in new[] { FieldName.FechaIniSAT, FieldName.FechaUltSAT })
                SqlHelper.ExecuteNonQuery("ALTER TABLE [" + table + "] ALTER COLUMN [" + column + "] DATE", ConnectionString);
        }

        public virtual List<CLS_gMaestraInfo> GetEntityObjects()
        {
            return Lista(null, FieldName);
        }

        public virtual CLS_gMaestraInfo GetEntityObjects(int Id)
        {
            return Lista("Id = " + Id, FieldName).FirstOrDefault();
        }

        /// <summary>Comprobantes sin poliza generada.</summary>
        public virtual List<CLS_gMaestraInfo> GetEntityObjectsNoContablilizadas()
        {
            return Lista("ISNULL([" + FieldName.PolizaGenerada + "], 0) = 0", FieldName);
        }

        /// <summary>Comprobante a partir de un renglon de la tabla leido con esos nombres de campo.</summary>
        public CLS_gMaestraInfo GetEntityObjects(DataRow row, CLS_gMaestraInfo.FieldNames FieldName)
        {
            return Libros.Entidad<CLS_gMaestraInfo>(row, FieldName);
        }

        public CLS_gMaestraInfo GetEntityObjectsByUUID(string UUID, CLS_gMaestraInfo.FieldNames FieldName)
        {
            return Lista("[" + FieldName.uuid + "] = " + Libros.Texto(UUID), FieldName).FirstOrDefault();
        }

        /// <summary>Comprobante por UUID, leido con la conexion indicada.</summary>
        public CLS_gMaestraInfo GetEntityObjectsByUUID_Estatus(string UUID, CLS_gMaestraInfo.FieldNames FieldName, string conn)
        {
            DataTable table = SqlHelper.ExecuteDatatable("SELECT * FROM [" + Libros.Tabla(BookName, conn) + "] WHERE [" + FieldName.uuid + "] = " + Libros.Texto(UUID), conn);
            return table.Rows.Count == 0 ? null : Libros.Entidad<CLS_gMaestraInfo>(table.Rows[0], FieldName);
        }

        /// <summary>Comprobantes facturados en el periodo, del tipo y RFC (emisor o receptor) indicados.</summary>
        public DataTable GetEntityObjectsByFechas(DateTime FechaInicial, DateTime FechaFinal, string TipoComprobante, string Rfc)
        {
            return Libros.Leer(BookName, string.Format("[{0}] BETWEEN '{1:yyyy-MM-ddTHH:mm:ss}' AND '{2:yyyy-MM-ddTHH:mm:ss}' AND [{3}] = {4} AND ([{5}] = {6} OR [{7}] = {6})",
                FieldName.FechaFacturacion, FechaInicial, FechaFinal, FieldName.TipoComprobante, Libros.Texto(TipoComprobante), FieldName.RFCEmisor, Libros.Texto(Rfc), FieldName.RFCReceptor), ConnectionString);
        }

        public virtual string BuidQueryAnioMesOrigenIndex() { return Indice("IX_AnioMesOrigen", FieldName.Año, FieldName.Mes, FieldName.Origen); }

        public virtual string BuildQueryResumenAnualIndex() { return Indice("IX_ResumenAnual", FieldName.Año, FieldName.TipoComprobante, FieldName.Cancelado); }

        public virtual string BuildQueryComprobantesImportadosIndex() { return Indice("IX_ComprobantesImportados", FieldName.uuid); }

        public virtual string BuildQueryComprobantesConPagoIndex() { return Indice("IX_ComprobantesConPago", FieldName.MetodoDePago, FieldName.FechaPago); }

        public virtual bool CreateAnioMesOrigenIndex() { return Crear(BuidQueryAnioMesOrigenIndex()); }

        public virtual bool CreateResumenAnualIndex() { return Crear(BuildQueryResumenAnualIndex()); }

        public virtual bool CreateComprobantesImportadosIndex() { return Crear(BuildQueryComprobantesImportadosIndex()); }

        public virtual bool CreateComprobantesConPagoIndex() { return Crear(BuildQueryComprobantesConPagoIndex()); }

        private List<CLS_gMaestraInfo> Lista(string where, CLS_gMaestraInfo.FieldNames fieldNames)
        {
            return Libros.Leer(BookName, where, ConnectionString).Rows.Cast<DataRow>().Select(r => Libros.Entidad<CLS_gMaestraInfo>(r, fieldNames)).ToList();
        }

        /// <summary>Sentencia que crea el indice sobre la tabla del libro si aun no existe.</summary>
        private string Indice(string name, params string[] columns)
        {
            string table = Libros.Tabla(BookName, ConnectionString);
            return string.Format("IF NOT EXISTS (SELECT * FROM sys.indexes WHERE name = '{0}_{1}') CREATE INDEX [{0}_{1}] ON [{1}] ({2})", name, table, string.Join(", ", columns.Select(c => "[" + c + "]")));
        }

        private bool Crear(string query)
        {
            SqlHelper.ExecuteNonQuery(query, ConnectionString);
            return true;
        }
    }

    /// <summary>Acceso a datos del libro de comprobantes (encabezado y conceptos).</summary>
    public class CLS_gComprobanteDAL
    {
        private string _connectionString;
        private readonly CLS_gComprobanteInfo.FieldNames _fieldName = new CLS_gComprobanteInfo.FieldNames();
        private readonly CLS_gComprobanteDetalleInfo.FieldNames _detalleFieldName = new CLS_gComprobanteDetalleInfo.FieldNames();

        public string ConnectionString
        {
            get { return Libros.Conexion(_connectionString); }
            set { _connectionString = value; }
        }

        public virtual object BookName { get { return "gComprobante"; } }

        public virtual object BookDetailName { get { return "gComprobanteDetalle"; } }

        public virtual CLS_gComprobanteInfo.FieldNames FieldName { get { return _fieldName; } }

        public virtual CLS_gComprobanteDetalleInfo.FieldNames DetalleFieldName { get { return _detalleFieldName; } }

        /// <summary>Procedimiento que regresa un comprobante con sus conceptos por el Id de la maestra.</summary>
        public virtual string GetStoredProcedureScript()
        {
            string header = Libros.Tabla(BookName.ToString(), ConnectionString);
            string detail = new CLS_MAESTRA { ConnectionString = ConnectionString }.GetDetailTableName(BookName.ToString());
            return string.Format("CREATE PROCEDURE [sp_{0}] @IdgMaestra INT AS BEGIN SELECT * FROM [{0}] WHERE [{2}] = @IdgMaestra; " +
                "SELECT D.* FROM [{1}] D INNER JOIN [{0}] C ON D.Id = C.Id WHERE C.[{2}] = @IdgMaestra END", header, detail, FieldName.IdgMaestra);
        }
    }

    /// <summary>Acceso a datos del libro de recibos de nomina.</summary>
    public class CLS_ReciboDAL
    {
        private string _connectionString;
        private readonly CLS_ReciboInfo.FieldNames _fieldName = new CLS_ReciboInfo.FieldNames();

        public string ConnectionString
        {
            get { return Libros.Conexion(_connectionString); }
            set { _connectionString = value; }
        }

        public virtual string BookName { get { return "gRecibo"; } }

        public virtual CLS_ReciboInfo.FieldNames FieldName { get { return _fieldName; } }
    }

    /// <summary>Acceso a datos del libro de grupos de comprobantes.</summary>
    public class CLS_GruposComprobantesDAL
    {
        private readonly CLS_GruposComprobantesInfo.FieldNames _fieldName = new CLS_GruposComprobantesInfo.FieldNames();

        public virtual string BookName { get { return "GruposComprobantes"; } }

        public virtual CLS_GruposComprobantesInfo.FieldNames FieldName { get { return _fieldName; } }
    }

    /// <summary>Acceso a datos del libro de nombres de grupos.</summary>
    public class CLS_GruposNombresDAL
    {
        private readonly CLS_GruposNombresInfo.FieldNames _fieldName = new CLS_GruposNombresInfo.FieldNames();

        public virtual string BookName { get { return "GruposNombres"; } }

        public virtual CLS_GruposNombresInfo.FieldNames FieldName { get { return _fieldName; } }
    }

    /// <summary>Acceso a datos del libro de CFDI relacionados.</summary>
    public class CLS_gCFDIRelacionadoDAL
    {
        private readonly CLS_gCFDIRelacionadoInfo.FieldNames _fieldName = new CLS_gCFDIRelacionadoInfo.FieldNames();

        public virtual string BookName { get { return "gCFDIRelacionado"; } }

        public virtual CLS_gCFDIRelacionadoInfo.FieldNames FieldName { get { return _fieldName; } }
    }

    /// <summary>Acceso a datos del libro de impuestos de los productos.</summary>
    public class CLS_ImpuestoProducto_DAL
    {
        public virtual string BookName { get { return "ImpuestoProducto"; } }
    }

    /// <summary>Acceso a datos de los libros del complemento de comercio exterior.</summary>
    public class CLS_gComercioExteriorDAO
    {
        public virtual string BookName { get { return "gComercioExterior"; } }
        public virtual string BookName2 { get { return "gComercioExteriorMercancia"; } }
        public virtual string BookName3 { get { return "gComercioExteriorDescripcionEspecifica"; } }
        public virtual CLS_ComercioExteriorInfo.FieldNames FieldName { get; } = new CLS_ComercioExteriorInfo.FieldNames();
        public virtual CLS_Mercancia.FieldNames FieldName2 { get; } = new CLS_Mercancia.FieldNames();
        public virtual CLS_DescripcionEspecifica.FieldNames FieldName3 { get; } = new CLS_DescripcionEspecifica.FieldNames();
        public virtual CLS_Emisor.FieldNames FieldName4 { get; } = new CLS_Emisor.FieldNames();
        public virtual CLS_Propietario.FieldNames FieldName5 { get; } = new CLS_Propietario.FieldNames();
        public virtual CLS_Receptor.FieldNames FieldName6 { get; } = new CLS_Receptor.FieldNames();
        public virtual CLS_Destinatario.FieldNames FieldName7 { get; } = new CLS_Destinatario.FieldNames();
        public virtual CLS_DomicilioEmisor.FieldNames FieldName8 { get; } = new CLS_DomicilioEmisor.FieldNames();
        public virtual CLS_DomicilioReceptor.FieldNames FieldName9 { get; } = new CLS_DomicilioReceptor.FieldNames();
        public virtual CLS_DomicilioDestinatario.FieldNames FieldName10 { get; } = new CLS_DomicilioDestinatario.FieldNames();
    }
}
