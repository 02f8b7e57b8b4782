using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.PROCNASA.DataAccess;
using Maestra = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_gMaestraSATFieldNames.DataBaseFieldName;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer
{
    /// <summary>
    /// Consultas de los trabajadores (libro de empleados del host) para los reportes de nómina y
    /// la exportación a Espirit: trabajadores por exportar, su marca de exportado y las claves de
    /// empresa, sucursal y departamento/puesto que se traen de Espirit.
    /// </summary>
    public class CLS_EmployeeSAT_DAL
    {
        private const string LibroEmpleados = "Empleados";
        private const string LibroClientes = "Clientes";
        private const string LibroProveedores = "Proveedores";
        private const string TablaCatalogos = "EspiritCatalogos";
        private const string ColumnaExportado = "ExportadoEspirit";

        public CLS_EmployeeSAT_DAL()
        {
            ConnectionString = LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString;
        }

        public string ConnectionString { get; set; }

        #region Reportes

        /// <summary>
        /// Consulta del reporte de recibos de nómina (origen 4 de la maestra SAT) del trabajador
        /// cuyo RFC da la pregunta RFC del reporte.
        /// </summary>
        public string GetConsultaReporteNominaXTrabajador()
        {
            return string.Format("SELECT [{1}] AS RFC, [{2}] AS Nombre, [{3}] AS UUID, [{4}] AS Serie, [{5}] AS Folio, [{6}] AS FechaPago, [{7}] AS Total FROM [{0}] WHERE [{8}] = '4' AND [{1}] = @RFC",
                Tabla(new CLS_gMaestraSAT_DAL().BookName), Maestra.RFCReceptor, Maestra.RazonSocialReceptor, Maestra.uuid, Maestra.Serie, Maestra.Folio, Maestra.FechaPago, Maestra.Total, Maestra.Origen);
        }

        /// <summary>Trabajadores que aún no se exportan a Espirit.</summary>
        public DataTable GetEmployees()
        {
            return Consultar(string.Format("SELECT * FROM [{0}] WHERE ISNULL([{1}], 0) = 0", TablaEmpleados(), ColumnaExportado));
        }

        public DataTable GetEmployeesAll()
        {
            return Consultar(string.Format("SELECT * FROM [{0}]", TablaEmpleados()));
        }

        public DataTable GetTopEmployeesAll(int Registros)
        {
            return Consultar(string.Format("SELECT TOP {1} * FROM [{0}]", TablaEmpleados(), Registros));
        }

        /// <summary>Total de trabajadores y cuántos faltan por exportar.</summary>
        public DataTable GetCountEmployees()
        {
            return Consultar(string.Format("SELECT COUNT(*) AS Total, SUM(CASE WHEN ISNULL([{1}], 0) = 0 THEN 1 ELSE 0 END) AS PorExportar FROM [{0}]", TablaEmpleados(), ColumnaExportado));
        }

        /// <summary>Claves de empresa, sucursal y departamento/puesto traídas de Espirit.</summary>
        public DataTable GetCatalogos()
        {
            return Consultar(string.Format("SELECT Tipo, Clave, Descripcion FROM [{0}] ORDER BY Tipo, Clave", PrepararCatalogos()));
        }

        /// <summary>RFC distintos de los libros de clientes, proveedores y empleados que se piden.</summary>
        public DataTable GetRFCsFromBooks(bool GetClients, bool GetSuppliers, bool GetEmployees)
        {
            List<string> consultas = new List<string>();
            if (GetClients)
                consultas.Add(string.Format("SELECT RFC, 'Cliente' AS Libro FROM [{0}]", Tabla(LibroClientes)));
            if (GetSuppliers)
                consultas.Add(string.Format("SELECT RFC, 'Proveedor' AS Libro FROM [{0}]", Tabla(LibroProveedores)));
            if (GetEmployees)
                consultas.Add(string.Format("SELECT RFC, 'Empleado' AS Libro FROM [{0}]", TablaEmpleados()));
            if (consultas.Count == 0)
                return new DataTable();
            return Consultar(string.Join(" UNION ", consultas));
        }

        #endregion

        #region Exportador Espirit

        /// <summary>Marca al trabajador como exportado a Espirit.</summary>
        public void MarcaEmployeeEspirit(string CveTrabajador)
        {
            Ejecutar(string.Format("UPDATE [{0}] SET [{1}] = 1 WHERE Codigo = @Codigo", TablaEmpleados(), ColumnaExportado), new Hashtable { { "Codigo", CveTrabajador ?? string.Empty } });
        }

        public void ImportaClaveEmpresa(DataRow row)
        {
            ImportaClave("Empresa", row);
        }

        public void ImportaClaveSucursal(DataRow row)
        {
            ImportaClave("Sucursal", row);
        }

        public void ImportaClaveDeptoPuesto(DataRow row)
        {
            ImportaClave("DeptoPuesto", row);
        }

        /// <summary>
        /// Guarda la clave (primera columna del renglón de Espirit) y su descripción (segunda
        /// columna), o actualiza la descripción si la clave ya existe.
        /// </summary>
        private void ImportaClave(string tipo, DataRow row)
        {
            string tabla = PrepararCatalogos();
            Hashtable valores = new Hashtable
            {
                { "Tipo", tipo },
                { "Clave", row[0].ToString().Trim() },
                { "Descripcion", row.Table.Columns.Count > 1 ? row[1].ToString().Trim() : string.Empty }
            };
            Ejecutar(string.Format("IF EXISTS (SELECT 1 FROM [{0}] WHERE Tipo = @Tipo AND Clave = @Clave) UPDATE [{0}] SET Descripcion = @Descripcion WHERE Tipo = @Tipo AND Clave = @Clave ELSE INSERT INTO [{0}] (Tipo, Clave, Descripcion) VALUES (@Tipo, @Clave, @Descripcion)",
                tabla), valores);
        }

        #endregion

        #region Privados

        /// <summary>Tabla de empleados, con la columna de la marca de exportado a Espirit.</summary>
        private string TablaEmpleados()
        {
            string tabla = Tabla(LibroEmpleados);
            Ejecutar(string.Format("IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @Tabla AND COLUMN_NAME = @Columna) ALTER TABLE [{0}] ADD [{1}] BIT NULL", tabla, ColumnaExportado),
                new Hashtable { { "Tabla", tabla }, { "Columna", ColumnaExportado } });
            return tabla;
        }

        private string PrepararCatalogos()
        {
            Ejecutar(string.Format("IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = @Tabla) CREATE TABLE [{0}] (Tipo NVARCHAR(20) NOT NULL, Clave NVARCHAR(50) NOT NULL, Descripcion NVARCHAR(250) NULL)", TablaCatalogos),
                new Hashtable { { "Tabla", TablaCatalogos } });
            return TablaCatalogos;
        }

        private string Tabla(string libro)
        {
            string tabla = new CLS_MAESTRA() { ConnectionString = ConnectionString }.GetHeaderTableName(libro);
            if (string.IsNullOrEmpty(tabla))
                throw new Exception(string.Format("No existe la tabla del libro {0}.", libro));
            return tabla;
        }

        private DataTable Consultar(string sql)
        {
            try
            {
                return SqlHelper.ExecuteDatatable(sql, ConnectionString);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error al consultar los trabajadores: {0}", ex.Message));
            }
        }

        /// <summary>Ejecuta la sentencia con sus valores como parámetros.</summary>
        private void Ejecutar(string sql, Hashtable parametros)
        {
            try
            {
                SqlHelper.ExecuteDatatable(sql, parametros, ConnectionString, 30);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error al actualizar los trabajadores: {0}", ex.Message));
            }
        }

        #endregion
    }
}
