/*
 * Reads, deletes, inserts and updates the rows that link a user to a sucursal, in a table whose
 * name is resolved at run time from the entity's OwnertBoundClassName. The constructor copies the
 * global connection string when it is non-empty, and all methods use that stored value through
 * GetConnectionString. Reads and deletes look up the table name through CLS_MAESTRA and run SQL
 * built with string.Format. Inserts and updates pass column/value lists to the eBOOK Functions
 * helpers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Restricciones;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;

internal sealed class UserSucursalRepository
{
    private string _connectionString;
    private string _strConexion = string.Empty;

    /// <summary>
    /// With an empty global value the connection stays null until SetConnectionString is called.
    /// </summary>
    public UserSucursalRepository()
    {
        if (!string.IsNullOrEmpty(LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString))
        {
            SetConnectionString(LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString);
        }
    }
    public string GetConnectionString()
    {
        return _connectionString;
    }

    /// <summary>
    /// Call this before the data methods to point the repository at another database.
    /// </summary>
    public void SetConnectionString(string strConn)
    {
        _connectionString = strConn;
    }


    public List<CLS_UserSucursalInfo> GetUserSucursales(string usrName)
    {
        DataTable table = null;
        CLS_UserSucursalInfo info;
        List<CLS_UserSucursalInfo> aLstUsrSucursal = new List<CLS_UserSucursalInfo>();
        try
        {
            // The table name is looked up again on every call rather than cached.
            string headerTCONF = new LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA() { ConnectionString = GetConnectionString() }.GetHeaderTableName(CLS_UserSucursalInfo.OwnertBoundClassName);
            string tableCONF = headerTCONF;
            // A missing table name throws before the SELECT is built.
            if (string.IsNullOrEmpty(tableCONF))
            {
                throw (new Exception("-> No existe tabla de Lista de Roles asociado a la aplicacion para validar niveles"));
            }
            else
            {
                // A null name is queried as an empty string, and quotes are doubled, e.g. D'Arcy
                // becomes D''Arcy, so the value stays inside the literal.
                table = SqlHelper.ExecuteDatatable(string.Format(@"SELECT * FROM {0} WHERE USUARIO = '{1}'", tableCONF, (usrName ?? string.Empty).Replace("'", "''")), GetConnectionString());
            }
            // When nothing matches, the empty list created above is returned.
            if ((table != null) && (table.Rows.Count > 0))
            {
                //Recorrer
                foreach (DataRow dr in table.Rows)
                {
                    info = new CLS_UserSucursalInfo();
                    
                    // The id is converted unconditionally; the two text columns below are copied
                    // only when they are not DBNull.
                    info.Id = Convert.ToInt32(dr[CLS_GenericEntities.ColumnNameId]);
                    
                    if (dr["USUARIO"] != DBNull.Value)
                    {
                        info.Usuario = dr["USUARIO"].ToString();
                    }
                    if (dr["SUCURSAL"] != DBNull.Value)
                    {
                        info.Sucursal = dr["SUCURSAL"].ToString();
                    }

                    aLstUsrSucursal.Add(info);
                }
            }
            return aLstUsrSucursal;
        }
        catch (Exception e)
        {
            throw (e);
        }
    }

    public int DeleteUserSucursal(string usrName)
    {
        string ctable = string.Empty;
        // Never returned as -1, since each failure throws before the return.
        int success = -1;
        try
        {
            // An empty or null user name throws, so the DELETE always carries a USUARIO filter.
            if (!string.IsNullOrEmpty(usrName))
            {

                string headerTCONF = new LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA() { ConnectionString = GetConnectionString() }.GetHeaderTableName(CLS_UserSucursalInfo.OwnertBoundClassName);
                ctable = headerTCONF;
                // Deletes all of that user's sucursal rows at once and returns the helper's
                // result.
                success = SqlHelper.ExecuteNonQuery(string.Format(@"DELETE FROM {0} WHERE USUARIO = '{1}'", ctable, usrName.Replace("'", "''")), GetConnectionString());

            }
            else { throw (new Exception("Error al Eliminar NO se permiten campos vacios")); }
        }
        catch (Exception ex)
        {
            // The caught exception is printed and replaced by a new Exception with an "Error: "
            // prefix, dropping its type and inner exception.
            string mensaje = string.Format("Error: {0}", ex.Message);
            Console.WriteLine(mensaje);
            throw (new Exception(mensaje));
        }
        return success;
    }
    public int InsertUserSucursal(CLS_UserSucursalInfo info)
    {
        List<CLS_FieldValues> ArgsVal = null;
        int success = -1;
        try
        {
            if (info != null)
            {
                // Builds USUARIO and SUCURSAL as nvarchar values; Id is left out of the insert
                // list.
                ArgsVal = new List<CLS_FieldValues>();
                ArgsVal.Add(new CLS_FieldValues("USUARIO", info.Usuario, LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.OperandNvarchar));
                ArgsVal.Add(new CLS_FieldValues("SUCURSAL", info.Sucursal, LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.OperandNvarchar));
                // Passes null as the third argument and returns the helper's result as is.
                success =  LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.Functions.InsertinBook(CLS_UserSucursalInfo.OwnertBoundClassName, ArgsVal, null, GetConnectionString());

            }
            else { throw (new Exception("Error al guardar. la entidad es vacia")); }
        }
        catch (Exception ex)
        {
            string mensaje = string.Format("Error: {0}", ex.Message);
            Console.WriteLine(mensaje);
            throw (new Exception(mensaje));
        }
        return success;
    }
    public int UpdateUserSucursal(CLS_UserSucursalInfo info)
    {
        List<CLS_FieldValues> ArgsVal = null;
        int success = -1;
        try
        {
            if (info != null)
            {
                ArgsVal = new List<CLS_FieldValues>();
                // Id goes into the value list as an int and is also passed on its own to name the
                // row being updated.
                ArgsVal.Add(new CLS_FieldValues(CLS_GenericEntities.ColumnNameId.ToString(), info.Id.ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.OperandInt));
                ArgsVal.Add(new CLS_FieldValues("USUARIO", info.Usuario, LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.OperandNvarchar));
                ArgsVal.Add(new CLS_FieldValues("SUCURSAL", info.Sucursal, LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.OperandNvarchar));
                // No connection string is given to the update helper, unlike the insert.
                success = LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.Functions.UpdateinBook(CLS_UserSucursalInfo.OwnertBoundClassName, ArgsVal,null,info.Id);
            }
            else { throw (new Exception("Error al Eliminar NO se permiten campos vacios")); }
        }
        catch (Exception ex)
        {
            // Failures are printed and rethrown with the same prefix as the other write methods.
            string mensaje = string.Format("Error: {0}", ex.Message);
            Console.WriteLine(mensaje);
            throw (new Exception(mensaje));
        }
        return success;
    }

}
