/*
 * Reads, deletes, inserts and updates the rows that link a user to a serie, in a table whose name
 * is looked up at run time. The constructor seeds the connection string from the global
 * configuration when that value is non-empty, and every method reads it back through
 * GetConnectionString. GetUserSeries and DeleteUserSerie resolve the table name through
 * CLS_MAESTRA.GetHeaderTableName from the entity's OwnertBoundClassName and then run SQL built
 * with string.Format. InsertUserSerie and UpdateUserSerie instead hand column/value lists to the
 * eBOOK Functions helpers, keyed by that same class name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Restricciones;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;

internal sealed class UserSerieRepository
{
    private string _connectionString;
    private string _strConexion = string.Empty;

    /// <summary>
    /// If the global connection string is null or empty, _connectionString stays null until
    /// SetConnectionString is called, and the data methods pass that null on.
    /// </summary>
    public UserSerieRepository()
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
    /// Replaces the connection every later call uses, so set it before any data method when the
    /// global value was empty.
    /// </summary>
    public void SetConnectionString(string strConn)
    {
        _connectionString = strConn;
    }

    
    public List<CLS_UserSerieInfo> GetUserSeries (string usrName)
    {
        DataTable table = null;
        CLS_UserSerieInfo info;
        List<CLS_UserSerieInfo> aLstUsrSerie = new List<CLS_UserSerieInfo>();
        try
        {
            // The physical table name is fetched on each call from the master lookup, using this
            // instance's connection string.
            string headerTCONF = new LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA() { ConnectionString = GetConnectionString() }.GetHeaderTableName(CLS_UserSerieInfo.OwnertBoundClassName);
            string tableCONF = headerTCONF;
            // An empty lookup result stops the method before any query is sent.
            if (string.IsNullOrEmpty(tableCONF))
            {
                throw (new Exception("-> No existe tabla de Lista de Roles asociado a la aplicacion para validar niveles"));
            }
            else
            {
                // A null usrName becomes an empty string, and each single quote is doubled, so
                // O'Neil is written as O''Neil inside the quoted literal.
                table = SqlHelper.ExecuteDatatable(string.Format(@"SELECT * FROM {0} WHERE USUARIO = '{1}'", tableCONF, (usrName ?? string.Empty).Replace("'", "''")), GetConnectionString());
            }
            // A null table or zero rows leaves the list empty, so callers get an empty list, not
            // null.
            if ((table != null) && (table.Rows.Count > 0))
            {
                //Recorrer
                foreach (DataRow dr in table.Rows)
                {
                    info = new CLS_UserSerieInfo();
                    // The id column is converted with no DBNull check, while USUARIO and SERIE are
                    // copied only when present and otherwise keep their defaults.
                    info.Id = Convert.ToInt32(dr[CLS_GenericEntities.ColumnNameId]);
                    if (dr["USUARIO"] != DBNull.Value)
                    {
                        info.Usuario = dr["USUARIO"].ToString();
                    }
                    if (dr["SERIE"] != DBNull.Value)
                    {
                        info.Serie = dr["SERIE"].ToString();
                    }


                    aLstUsrSerie.Add(info);
                }
            }
            return aLstUsrSerie;
        }
        catch (Exception e)
        {
            throw (e);
        }
    }

    public int DeleteUserSerie (string usrName)
    {
        string ctable = string.Empty;
        // The -1 start value is always overwritten before the return, because every failure path
        // throws instead.
        int success = -1;
        try
        {
            // Null or empty names are rejected, so the DELETE never runs without a user filter.
            if (!string.IsNullOrEmpty(usrName))
            {

                string headerTCONF = new LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA() { ConnectionString = GetConnectionString() }.GetHeaderTableName(CLS_UserSerieInfo.OwnertBoundClassName);
                ctable = headerTCONF;
                // Removes every row for that user, not one id, and returns whatever
                // ExecuteNonQuery reports.
                success = SqlHelper.ExecuteNonQuery(string.Format(@"DELETE FROM {0} WHERE USUARIO = '{1}'", ctable, usrName.Replace("'", "''")), GetConnectionString());

            }
            else { throw (new Exception("Error al Eliminar NO se permiten campos vacios")); }
        }
        catch (Exception ex)
        {
            // Every failure, including the empty-name check, is printed and rethrown as a new
            // plain Exception prefixed with "Error: ", so the original type and inner exception
            // are dropped.
            string mensaje = string.Format("Error: {0}", ex.Message);
            Console.WriteLine(mensaje);
            throw (new Exception(mensaje));
        }
        return success;
    }
    public int InsertUserSerie (CLS_UserSerieInfo info)
    {
        List<CLS_FieldValues> ArgsVal = null;
        int success = -1;
        try
        {
            if(info != null)
            {
                // Only USUARIO and SERIE are sent, both as nvarchar; Id is not among the values
                // passed.
                ArgsVal = new List<CLS_FieldValues>();
                ArgsVal.Add(new CLS_FieldValues("USUARIO", info.Usuario, LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.OperandNvarchar));
                ArgsVal.Add(new CLS_FieldValues("SERIE", info.Serie, LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.OperandNvarchar));
                // The third argument is null, and the helper's result is returned unchanged.
                success = LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.Functions.InsertinBook(CLS_UserSerieInfo.OwnertBoundClassName, ArgsVal, null, GetConnectionString());

            }
            else { throw (new Exception("Error al guardar. la entidad es vacia"));}
        }
        catch (Exception ex)
        {
            string mensaje = string.Format("Error: {0}", ex.Message);
            Console.WriteLine(mensaje);
            throw (new Exception(mensaje));
        }
        return success;
    }
    public int UpdateUserSerie (CLS_UserSerieInfo info)
    {
        List<CLS_FieldValues> ArgsVal = null;
        int success = -1;
        try
        {
            if (info != null)
            {
                ArgsVal = new List<CLS_FieldValues>();
                // Id travels both in the value list, as an int, and as the last argument, which
                // identifies the row to change.
                ArgsVal.Add(new CLS_FieldValues(CLS_GenericEntities.ColumnNameId.ToString(), info.Id.ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.OperandInt));
                ArgsVal.Add(new CLS_FieldValues("USUARIO", info.Usuario, LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.OperandNvarchar));
                ArgsVal.Add(new CLS_FieldValues("SERIE", info.Serie, LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.OperandNvarchar));
                // Unlike the insert, no connection string is passed to the update helper.
                success = LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.Functions.UpdateinBook(CLS_UserSerieInfo.OwnertBoundClassName, ArgsVal,null,info.Id);
            }
            else { throw (new Exception("Error al Eliminar NO se permiten campos vacios"));}
        }
        catch (Exception ex)
        {
            // Same wrapping as in the other write methods: the message is printed, then rethrown
            // with the prefix.
            string mensaje = string.Format("Error: {0}", ex.Message);
            Console.WriteLine(mensaje);
            throw (new Exception(mensaje));
        }
        return success;
    }


}
