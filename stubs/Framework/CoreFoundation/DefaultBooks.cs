// Stand-in for the host platform's default books (LORVAVEX.MINETRA.CoreFoundation.eBook DefaultBooks):
// the company, clients, suppliers and products books that every company has, their integrators, the
// reading of the client and supplier records, the book data set (rows of a book's header table
// read and written back), and the host's own books of the SAT-list RFCs (RFCArticulo69), of suppliers
// (gProveedores) and of business partners (gSocios), installed with any add-on.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks;
using LORVAVEX.PROCNASA.DataAccess;

namespace LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects
{
    /// <summary>Integrador (pantalla que reune subconjuntos y botones de un libro).</summary>
    public class CLS_IntegradorConfigInfo
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string BookName { get; set; }
    }
}

namespace LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks
{
    /// <summary>Datos de la empresa.</summary>
    public class CLS_CompaniaInfo
    {
        public int Id { get; set; }
        public string Rfc { get; set; }
        public string RazonSocial { get; set; }
    }

    /// <summary>Cliente.</summary>
    public class CLS_ClientInfo
    {
        public int Id { get; set; }
        public string RFC { get; set; }
        public string RazonSocial { get; set; }
    }

    /// <summary>Proveedor.</summary>
    public class CLS_SupplierInfo
    {
        public int Id { get; set; }
        public string RFC { get; set; }
        public string RazonSocial { get; set; }
    }
}

namespace LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer
{
    /// <summary>Integradores.</summary>
    public class CLS_IntegradorConfigBAL
    {
        /// <summary>Integrador con ese nombre; lo da de alta si no existe.</summary>
        public CLS_IntegradorConfigInfo GetEntityObject(string name)
        {
            CLS_IntegradorConfigInfo info = Elementos.Buscar<CLS_IntegradorConfigInfo>("INTEGRADOR", name, null, (i, id) => i.Id = id).FirstOrDefault();
            if (info == null)
            {
                info = new CLS_IntegradorConfigInfo { Name = name };
                info.Id = Elementos.Guardar("INTEGRADOR", 0, name, info, 0);
            }
            return info;
        }
    }

    /// <summary>Renglones de la tabla de encabezado de un libro que cumplen un filtro SQL.</summary>
    public class CLS_BookDataset
    {
        private readonly string _table;
        private readonly string _connectionString;

        public CLS_BookDataset(string bookName, string filter) : this(bookName, filter, null, null) { }

        /// <summary>Lee los renglones del libro con el filtro (condicion WHERE) indicado.</summary>
        public CLS_BookDataset(string bookName, string filter, string detailFilter, string connectionString)
        {
            _connectionString = Registro.Conexion(connectionString);
            _table = new CLS_MAESTRA { ConnectionString = connectionString }.GetHeaderTableName(bookName);
            if (string.IsNullOrEmpty(_table))
                return;
            string where = string.IsNullOrWhiteSpace(filter) || filter.IndexOfAny(new[] { '=', '<', '>', ' ' }) < 0 ? "1 = 0" : filter;
            HeaderTable = SqlHelper.ExecuteDatatable("SELECT * FROM [" + _table + "] WHERE " + where, _connectionString);
        }

        public DataTable HeaderTable { get; private set; }

        /// <summary>Escribe en la tabla los renglones nuevos y los cambiados (por Id).</summary>
        public void Update()
        {
            if (HeaderTable == null)
                return;
            foreach (DataRow row in HeaderTable.Rows)
            {
                if (row.RowState != DataRowState.Added && row.RowState != DataRowState.Modified)
                    continue;
                var columns = HeaderTable.Columns.Cast<DataColumn>().Where(c => c.ColumnName != "Id" && c.ColumnName != "NUM_DOC").ToList();
                var values = columns.Select(c => new Common.DataLayer.CLS_FieldValues(c.ColumnName, row[c])).ToList();
                if (row.RowState == DataRowState.Added)
                    SqlHelper.ExecuteNonQuery("INSERT INTO [" + _table + "] (" + string.Join(", ", values.Select(v => "[" + v.FieldName + "]")) + ") VALUES (" + string.Join(", ", values.Select(v => v.SqlValue())) + ")", _connectionString);
                else
                    SqlHelper.ExecuteNonQuery("UPDATE [" + _table + "] SET " + string.Join(", ", values.Select(v => "[" + v.FieldName + "] = " + v.SqlValue())) + " WHERE Id = " + row["Id"], _connectionString);
            }
            HeaderTable.AcceptChanges();
        }
    }
}

namespace LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.DefaultBooks
{
    using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
    using LORVAVEX.MINETRA.CoreFoundation.Estuder.EntityObjects;

    /// <summary>Libro por omision del host: su estructura (campos de texto) y su integrador.</summary>
    public abstract class CLS_DefaultBook
    {
        protected abstract string BookName { get; }
        protected abstract string[] FieldNames { get; }

        /// <summary>Estructura del libro para instalarlo con el ensamblado indicado.</summary>
        public virtual CLS_BookStructure GetBookStructure(string assemblyName)
        {
            CLS_Template template = new CLS_Template { Description = BookName, Version = "1.0" };
            template.Fields.AddRange(FieldNames.Select((name, i) => new CLS_Template_Fields { FieldName = name, Description = name, FieldType = "STRING", Length = 250, SectionType = 'E', TabIndex = i }));
            return new CLS_BookStructure(assemblyName, new CLS_BookInfo { Name = BookName, Description = BookName, Status = CLS_BookInfo.eStatus.Activo }, BookName, template);
        }

        /// <summary>Integrador del libro; lo da de alta si no existe.</summary>
        public virtual CLS_IntegradorConfigInfo GetOrCreateDefaultIntegrador()
        {
            CLS_IntegradorConfigInfo info = new CLS_IntegradorConfigBAL().GetEntityObject(BookName);
            info.BookName = BookName;
            return info;
        }
    }

    /// <summary>Libro de la empresa.</summary>
    public class CLS_CompaniaBAL : CLS_DefaultBook
    {
        protected override string BookName { get { return "Compania"; } }
        protected override string[] FieldNames { get { return new[] { "Rfc", "RazonSocial" }; } }

        public string ConnectionString { get; set; }

        public CLS_BookStructure GetCompanyInfoBookStructure(string assemblyName)
        {
            return GetBookStructure(assemblyName);
        }

        /// <summary>Primer registro del libro de la empresa (vacio si no hay).</summary>
        public CLS_CompaniaInfo GetCompaniaInfo()
        {
            CLS_CompaniaInfo info = new CLS_CompaniaInfo();
            string table = new CLS_MAESTRA { ConnectionString = ConnectionString }.GetHeaderTableName(BookName);
            if (string.IsNullOrEmpty(table))
                return info;
            DataTable rows = SqlHelper.ExecuteDatatable("SELECT TOP 1 Id, Rfc, RazonSocial FROM [" + table + "] ORDER BY Id", Registro.Conexion(ConnectionString));
            if (rows.Rows.Count > 0)
            {
                info.Id = Convert.ToInt32(rows.Rows[0]["Id"]);
                info.Rfc = rows.Rows[0]["Rfc"].ToString();
                info.RazonSocial = rows.Rows[0]["RazonSocial"].ToString();
            }
            return info;
        }
    }

    /// <summary>Libro de clientes.</summary>
    public class Client : CLS_DefaultBook
    {
        internal const string Libro = "Clientes";
        protected override string BookName { get { return Libro; } }
        protected override string[] FieldNames { get { return new[] { "Codigo", "RFC", "RazonSocial" }; } }

        public CLS_BookStructure GetClientsBookStructure(string assemblyName)
        {
            return GetBookStructure(assemblyName);
        }
    }

    /// <summary>Libro de proveedores.</summary>
    public class CLS_SupplierBAL : CLS_DefaultBook
    {
        internal const string Libro = "Proveedores";
        protected override string BookName { get { return Libro; } }
        protected override string[] FieldNames { get { return new[] { "Codigo", "RFC", "RazonSocial" }; } }
    }

    /// <summary>Libro de productos.</summary>
    public class CLS_ProductBAL : CLS_DefaultBook
    {
        protected override string BookName { get { return "Productos"; } }
        protected override string[] FieldNames { get { return new[] { "Clave", "Descripcion", "Unidad" }; } }

        /// <summary>Crea, si falta, el indice por NUM_DOC y Clave de la tabla de productos.</summary>
        public void CreateIndexProductosNUM_DOCAndClave(string connectionString)
        {
            string table = new CLS_MAESTRA { ConnectionString = connectionString }.GetHeaderTableName(BookName);
            if (!string.IsNullOrEmpty(table))
                SqlHelper.ExecuteNonQuery("IF NOT EXISTS (SELECT * FROM sys.indexes WHERE name = 'IX_" + table + "_NUM_DOC_Clave') CREATE INDEX [IX_" + table + "_NUM_DOC_Clave] ON [" + table + "] (NUM_DOC, Clave)", Registro.Conexion(connectionString));
        }
    }

    /// <summary>Libro de productos por proveedor.</summary>
    public class CLS_ProductSupplier : CLS_DefaultBook
    {
        protected override string BookName { get { return "ProductosProveedor"; } }
        protected override string[] FieldNames { get { return new[] { "Proveedor", "Clave", "Descripcion" }; } }
    }

    /// <summary>Libro de productos por trabajador.</summary>
    public class CLS_ProductTrabajadorBAL : CLS_DefaultBook
    {
        protected override string BookName { get { return "ProductosTrabajador"; } }
        protected override string[] FieldNames { get { return new[] { "Trabajador", "Clave", "Descripcion" }; } }
    }

    /// <summary>
    /// Libro del host con los RFC de las listas del SAT (articulo 69), con las columnas de CLS_FieldNames
    /// que el complemento escribe y lee: de texto (tambien las fechas, que pueden ir vacias), salvo la marca
    /// [23ES_ARTICULO_69] y el numero de registro, que el host pone en [02NPROVEEDOR] y [08NPROVEEDOR].
    /// </summary>
    internal class CLS_RFCArticulo69Book : CLS_DefaultBook
    {
        internal const string Libro = "RFCArticulo69";
        protected override string BookName { get { return Libro; } }
        protected override string[] FieldNames
        {
            get
            {
                return new[]
                {
                    CLS_FieldNames.Col_02NPROVEEDOR, CLS_FieldNames.Col_08NPROVEEDOR, CLS_FieldNames.Col_08RFC, CLS_FieldNames.Col_05RAZON_SOCIAL, CLS_FieldNames.Col_06PERSONA,
                    CLS_FieldNames.Col_09TIPO, CLS_FieldNames.Col_23ES_ARTICULO_69, CLS_FieldNames.Col_25ESTATUS_INVESTIGACION, CLS_FieldNames.Col_27MENSAJE,
                    CLS_FieldNames.Col_14FECHA_INICIAL, CLS_FieldNames.Col_54FECHA_PUBLICACION_ART69, CLS_FieldNames.Col_20FECHA_VALIDA_RFC,
                    CLS_FieldNames.Col_21FECHA_ACTUAL_SAT, CLS_FieldNames.Col_22FECHA_ACTUAL_SYSTEM, CLS_FieldNames.Col_55Articulo69_ORIGEN
                };
            }
        }

        public override CLS_BookStructure GetBookStructure(string assemblyName)
        {
            CLS_BookStructure structure = base.GetBookStructure(assemblyName);
            structure.Template.Fields.GetField(CLS_FieldNames.Col_02NPROVEEDOR, 'E').FieldType = "Identity";
            structure.Template.Fields.GetField(CLS_FieldNames.Col_08NPROVEEDOR, 'E').FieldType = "Identity";
            structure.Template.Fields.GetField(CLS_FieldNames.Col_23ES_ARTICULO_69, 'E').FieldType = CLS_Template_Fields.FIELD_TYPE_CHECKBOX;
            structure.Template.Fields.GetField(CLS_FieldNames.Col_27MENSAJE, 'E').Length = 0;
            return structure;
        }

        /// <summary>
        /// Procedimiento del host CLS_MAESTRA.StoreProedure_ValidarEstatusRFC: los registros del libro con el RFC
        /// (@08RFC) y el origen (@55Articulo69_ORIGEN) dados; @RFCArticulo69 nombra el libro.
        /// </summary>
        internal static void CrearValidarEstatusRFC(string cs)
        {
            if (Convert.ToInt32(SqlHelper.ExecuteScalar("SELECT COUNT(*) FROM sys.objects WHERE name = '" + CLS_MAESTRA.StoreProedure_ValidarEstatusRFC + "'", cs)) > 0)
                return;
            SqlHelper.ExecuteNonQuery("CREATE PROCEDURE " + CLS_MAESTRA.StoreProedure_ValidarEstatusRFC + " @" + Libro + " NVARCHAR(100) = NULL, @" + CLS_FieldNames.Col_08RFC + " NVARCHAR(20), @"
                + CLS_FieldNames.Col_55Articulo69_ORIGEN + " INT AS SELECT * FROM [" + new CLS_MAESTRA { ConnectionString = cs }.GetHeaderTableName(Libro) + "] WHERE [" + CLS_FieldNames.Col_08RFC + "] = @"
                + CLS_FieldNames.Col_08RFC + " AND [" + CLS_FieldNames.Col_55Articulo69_ORIGEN + "] = CONVERT(NVARCHAR(10), @" + CLS_FieldNames.Col_55Articulo69_ORIGEN + ")", cs);
        }

        /// <summary>Libros propios del host que toda empresa tiene, para instalarlos con un complemento.</summary>
        internal static IEnumerable<CLS_BookStructure> LibrosDelHost()
        {
            yield return new CLS_RFCArticulo69Book().GetBookStructure("CoreFoundation");
            yield return new CLS_SociosBook(CLS_MAESTRA.BookName_gProveedores, CLS_FieldNames.Col_08RFC, CLS_FieldNames.Col_01Codigo, CLS_FieldNames.Col_01GlobalId, CLS_SociosBook.Status).GetBookStructure("CoreFoundation");
            yield return new CLS_SociosBook(CLS_MAESTRA.BookName_gSocios, CLS_FieldNames.Col_08RFC, CLS_FieldNames.Col_05RAZON_SOCIAL, CLS_FieldNames.Col_01Codigo, CLS_FieldNames.Col_08Inactivo,
                CLS_SociosBook.Status, "51EMPRESAS_FISCALES", "22FilialVarios").GetBookStructure("CoreFoundation");
        }
    }

    /// <summary>
    /// Libros del host de proveedores (gProveedores) y de socios de negocio (gSocios), con las columnas que el
    /// complemento lee de ellos: de texto, salvo el estatus [07Status] y la marca [08Inactivo] (numeros) y el Id
    /// global [01GlobalId], que el host numera.
    /// </summary>
    internal class CLS_SociosBook : CLS_DefaultBook
    {
        internal const string Status = "07Status";
        private readonly string libro;
        private readonly string[] campos;

        internal CLS_SociosBook(string libro, params string[] campos)
        {
            this.libro = libro;
            this.campos = campos;
        }

        protected override string BookName { get { return libro; } }
        protected override string[] FieldNames { get { return campos; } }

        public override CLS_BookStructure GetBookStructure(string assemblyName)
        {
            CLS_BookStructure structure = base.GetBookStructure(assemblyName);
            foreach (CLS_Template_Fields campo in structure.Template.Fields)
                if (campo.FieldName == Status || campo.FieldName == CLS_FieldNames.Col_08Inactivo)
                    campo.FieldType = "INT";
                else if (campo.FieldName == CLS_FieldNames.Col_01GlobalId)
                    campo.FieldType = "Identity";
            return structure;
        }
    }
}

namespace LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.DefaultBooks
{
    using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.DefaultBooks;

    /// <summary>Registros (Id, RFC y razon social) del libro de clientes del host.</summary>
    public class CLS_ClientDAL
    {
        public List<CLS_ClientInfo> GetClients()
        {
            return CLS_DefaultBookRows.Leer(Client.Libro).Select(r => new CLS_ClientInfo { Id = Convert.ToInt32(r["Id"]), RFC = r["RFC"].ToString(), RazonSocial = r["RazonSocial"].ToString() }).ToList();
        }
    }

    /// <summary>Registros (Id, RFC y razon social) del libro de proveedores del host.</summary>
    public class CLS_SupplierDAO
    {
        public List<CLS_SupplierInfo> GetEntityObjects()
        {
            return CLS_DefaultBookRows.Leer(CLS_SupplierBAL.Libro).Select(r => new CLS_SupplierInfo { Id = Convert.ToInt32(r["Id"]), RFC = r["RFC"].ToString(), RazonSocial = r["RazonSocial"].ToString() }).ToList();
        }
    }

    internal static class CLS_DefaultBookRows
    {
        /// <summary>Id, RFC y RazonSocial de cada registro del libro (ninguno si el libro no esta instalado).</summary>
        public static IEnumerable<DataRow> Leer(string bookName)
        {
            string table = new CLS_MAESTRA().GetHeaderTableName(bookName);
            if (string.IsNullOrEmpty(table))
                return Enumerable.Empty<DataRow>();
            return SqlHelper.ExecuteDatatable("SELECT Id, RFC, RazonSocial FROM [" + table + "] ORDER BY Id", Registro.Conexion(null)).Rows.Cast<DataRow>();
        }
    }
}

// The add-on's Article 69 data layers import the data-layer namespace in both spellings (eBOOK/eBook).
namespace LORVAVEX.MINETRA.CoreFoundation.eBook.DataLayer.DefaultBooks
{
    public class CLS_ClientDAL : eBOOK.DataLayer.DefaultBooks.CLS_ClientDAL { }

    public class CLS_SupplierDAO : eBOOK.DataLayer.DefaultBooks.CLS_SupplierDAO { }
}

// CLS_ServerZeroClient is reached by its three users only through LORVAVEX.PROCNASA.BusinessLayer,
// the one namespace they all import.
namespace LORVAVEX.PROCNASA.BusinessLayer
{
    using System.IO;
    using System.Net.Sockets;
    using System.Threading;

    /// <summary>
    /// Cliente del monitor de procesos del host (ServerZero) por TCP: al conectarse envia sus datos
    /// en una linea; cada linea recibida "Id|Tipo" es una solicitud (OnResquest) y cada respuesta se
    /// envia como "Id|OK|Descripcion|Datos".
    /// </summary>
    public class CLS_ServerZeroClient
    {
        public enum eRequestType { Time = 0 }

        public delegate void ServerZeroRequestHandler(CLS_ServerZeroClient client, Request request);

        public event ServerZeroRequestHandler OnResquest;

        public class Client_Info
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public string Module { get; set; }
            public bool Monitorable { get; set; }
        }

        public class Request
        {
            public string Id { get; set; }
            public eRequestType ResquestType { get; set; }
        }

        public class Response
        {
            public Response() { }

            public Response(string id)
            {
                Id = id;
            }

            public string Id { get; set; }
            public bool OK { get; set; }
            public string Description { get; set; }
            public string Data { get; set; }
        }

        private readonly Client_Info _info;
        private TcpClient _client;
        private StreamWriter _writer;

        public CLS_ServerZeroClient(Client_Info info)
        {
            _info = info;
        }

        /// <summary>Se conecta al monitor y empieza a atender sus solicitudes.</summary>
        public void Connect(string host, int port, int timeout)
        {
            _client = new TcpClient();
            if (!_client.ConnectAsync(host, port).Wait(timeout))
                throw new TimeoutException("No se pudo conectar al monitor " + host + ":" + port);
            NetworkStream stream = _client.GetStream();
            _writer = new StreamWriter(stream) { AutoFlush = true };
            _writer.WriteLine(string.Join("|", _info.Id, _info.Name, _info.Description, _info.Module, _info.Monitorable));
            StreamReader reader = new StreamReader(stream);
            new Thread(() =>
            {
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string[] parts = line.Split('|');
                        int type;
                        if (OnResquest != null && parts.Length > 1 && int.TryParse(parts[1], out type))
                            OnResquest(this, new Request { Id = parts[0], ResquestType = (eRequestType)type });
                    }
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
        }

        public void SendResponse(Response response)
        {
            lock (this)
                _writer.WriteLine(string.Join("|", response.Id, response.OK, (response.Description ?? "").Replace("\n", " "), response.Data));
        }

        public void Disconnect()
        {
            if (_client != null)
                _client.Close();
            _client = null;
        }
    }
}
