/*
 * Lists branches from the main system's company table, taking the connection string from the
 * global system configuration. GetBranchTable resolves the physical name of tblempresas through
 * CLS_MAESTRA and selects the rows with TipoEmpresa = 2, ordered by the first column. GetBranches
 * calls it and copies each row into a CLS_SucursalInfo. Exceptions from either method are rethrown
 * to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.PROCNASA;
using GLOBAL = LORVAVEX.PROCNASA.GLOBAL;
using LORVAVEX.PROCNASA.DataAccess;

/// <summary>
/// Consulta de sucursales del sistema principal
/// </summary>
sealed class BranchRepository
{

    /// <summary>
    /// Null until the constructor finds a configured system connection string or
    /// SetConnectionString is called. Both the table-name lookup and the query in GetBranchTable
    /// use it.
    /// </summary>
    private string connectionString;
    /// <summary>
    /// Obtiene la cadena de conexio hacia la base
    /// </summary>
    /// <returns>string </returns>
    public string GetConnectionString()
    {
        return this.connectionString;
    }

    /// <summary>
    /// Establece la cadena de conexion a la BD
    /// </summary>
    /// <param name="connectionString">string</param>
    public void SetConnectionString(string connectionString)
    {
        this.connectionString = connectionString;
    }

    public BranchRepository()
    {
        // An empty global setting leaves the connection string null, and no error is raised here.
        if (!string.IsNullOrEmpty(GLOBAL.CONFIG.SystemConnectionString))
        {
            this.SetConnectionString(GLOBAL.CONFIG.SystemConnectionString);
        }  

    }

    /// <summary>
    /// Devuelve lista de las sucursales
    /// </summary>
    /// <returns></returns>
    public List<CLS_SucursalInfo> GetBranches()
    {
        try
        {
            var dtSuc = GetBranchTable();
            // The list is created before the checks, so a null or empty table yields an empty list
            // rather than null.
            List<CLS_SucursalInfo> lstSucur = new List<CLS_SucursalInfo>();
            if (dtSuc != null)
            {
                if (dtSuc.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtSuc.Rows)
                    {
                        CLS_SucursalInfo suc = new CLS_SucursalInfo();
                        // Column sucursal becomes Id through Convert.ToInt32. The text columns
                        // below map by name, for example DIRECCION to Calle, NUMEXT to NoExterior
                        // and CP to CodigoPostal.
                        suc.Id = dr["sucursal"] != null ? Convert.ToInt32(dr["sucursal"]) : 0;
                        suc.Nombre = dr["NOMBRE"] != null ? dr["NOMBRE"].ToString() : string.Empty;
                        suc.RFC = dr["RFC"] != null ? dr["RFC"].ToString() : string.Empty;
                        suc.Calle = dr["DIRECCION"] != null ? dr["DIRECCION"].ToString() : string.Empty;
                        suc.NoExterior = dr["NUMEXT"] != null ? dr["NUMEXT"].ToString() : string.Empty;
                        suc.NoInterior = dr["NUMINT"] != null ? dr["NUMINT"].ToString() : string.Empty;
                        suc.Colonia = dr["COLONIA"] != null ? dr["COLONIA"].ToString() : string.Empty;
                        suc.Referencia = dr["REFERENCIA"] != null ? dr["REFERENCIA"].ToString() : string.Empty;
                        suc.Localidad = dr["LOCALIDAD"] != null ? dr["LOCALIDAD"].ToString() : string.Empty;
                        suc.Municipio = dr["MUNICIPIO"] != null ? dr["MUNICIPIO"].ToString() : string.Empty;
                        suc.Estado = dr["ESTADO"] != null ? dr["ESTADO"].ToString() : string.Empty;
                        suc.Pais = dr["PAIS"] != null ? dr["PAIS"].ToString() : string.Empty;
                        suc.CodigoPostal = dr["CP"] != null ? dr["CP"].ToString() : string.Empty;
                        suc.Telefono = dr["TELEFONO"] != null ? dr["TELEFONO"].ToString() : string.Empty;
                        suc.LugarExpedicion = dr["LUGAREXP"] != null ? dr["LUGAREXP"].ToString() : string.Empty;

                        lstSucur.Add(suc);
                    }
                }
            }
            return lstSucur;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }
    /// <summary>
    /// Devuelve tabla de las sucursales
    /// </summary>
    /// <returns></returns>
    public DataTable GetBranchTable()
    {
        try
        {
            // A new CLS_MAESTRA gets this repository's connection string before it resolves the
            // physical table name for tblempresas.
            string tbl = new LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA() { ConnectionString = this.GetConnectionString() }.GetHeaderTableName("tblempresas");
            // Only rows with TipoEmpresa = 2 are returned, sorted by the table's first column.
            DataTable dt = SqlHelper.ExecuteDatatable(string.Format(@"SELECT * FROM {0} WHERE TipoEmpresa = 2 ORDER BY 1", tbl), this.GetConnectionString());
            return dt;

        }
        catch (Exception ex)
        {
            throw ex;
        }

    }
}
