/*
 * Reads and writes diesel key rows (a key and a name) in the table that CLS_MAESTRA resolves from
 * the logical name CATCLAVEDIESEL. The constructor takes the connection string and the physical
 * table name from the global system configuration. Writes pass a field list and the logical name
 * to Functions.InsertinBook or UpdateinBook. Lookups by Id or by key build SELECT text against the
 * resolved name and convert the first row through MapKeyRow. Every public method catches any
 * exception and rethrows one whose message adds a prefix to the inner message, so nested calls
 * stack prefixes.
 */
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CalculoDiesel;
using LORVAVEX.PROCNASA.DataAccess;
using System;
using System.Collections.Generic;
using System.Data;

/// <summary>
/// Consulta y registro de claves diesel
/// </summary>
sealed class DieselKeyRepository
{

    /// <summary>
    /// Datos de cabecera de tablas
    /// </summary>
    public CLS_MAESTRA HeaderData;

    /// <summary>
    /// Tabla claves diesel
    /// </summary>
    private string tableName;

    /// <summary>
    /// Set by the constructor or by SetConnectionString and read through GetConnectionString by
    /// every query and write. Changing it later does not re-resolve tableName.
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

    public DieselKeyRepository()
    {
        // With no global connection string, the connection string, HeaderData and tableName stay
        // null. CountById then returns 0, and GetKeyById and GetKeyByClave throw their
        // table-not-found error.
        if (!string.IsNullOrEmpty(LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString))
        {
            this.SetConnectionString(LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString);
            this.HeaderData = new CLS_MAESTRA();
            // Resolves the logical name once. All lookups below format this physical name into
            // their SQL.
            this.tableName = this.HeaderData.GetHeaderTableName("CATCLAVEDIESEL");
        }

    }

    #region FUNCIONES_CLAVEDIESEL
    /// <summary>
    /// Inserta clave diesel
    /// </summary>
    /// <param name="clvDiesel">Clase entrada principal</param>
    /// <returns>Id generado en base de datos</returns>
    public int InsertKey(CLS_ClavesDiesel_Info clvDiesel)
    {
        try
        {
            if (clvDiesel != null)
            {
                List<CLS_FieldValues> fieldsValues = new List<CLS_FieldValues>();
                // CLAVE goes as VarChar and NOMBRE as String, matching the columns MapKeyRow
                // reads. The Id is not sent, and the helper's int result is returned as the
                // generated Id.
                fieldsValues.Add(new CLS_FieldValues("CLAVE", clvDiesel.Clave, ModEnums.FieldType.VarChar));
                fieldsValues.Add(new CLS_FieldValues("NOMBRE", clvDiesel.Nombre, ModEnums.FieldType.String));


                return Functions.InsertinBook("CATCLAVEDIESEL", fieldsValues, null, GetConnectionString());

            }
            else
            {
                // Thrown inside the try, so the caller receives it wrapped with the insert-failure
                // prefix.
                throw new Exception("\"No se reconoce un objeto CLS_ClavesDiesel_Info\"");
            }
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("\"No se puede insertar la clave diesel debido a: \" \r\n {0}", ex.Message));
        }
    }

    /// <summary>
    /// Actualiza un registro en la base de datos
    /// </summary>
    /// <param name="clvDiesel">Clase de entrada</param>
    /// <returns></returns>
    public int UpdateKey(CLS_ClavesDiesel_Info clvDiesel)
    {
        try
        {
            if (clvDiesel != null)
            {
                List<CLS_FieldValues> fieldsValues = new List<CLS_FieldValues>();
                fieldsValues.Add(new CLS_FieldValues("CLAVE", clvDiesel.Clave, ModEnums.FieldType.VarChar));
                fieldsValues.Add(new CLS_FieldValues("NOMBRE", clvDiesel.Nombre, ModEnums.FieldType.String));
                

                // Uses the logical name and clvDiesel.Id to choose the row, and returns the
                // helper's int result as is.
                return Functions.UpdateinBook("CATCLAVEDIESEL", fieldsValues, null, clvDiesel.Id, GetConnectionString());
            }
            else
            {
                throw new Exception("\"No se reconoce un objeto CLS_ClavesDiesel_Info\"");
            }
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("\"Error al actualizar la clave diesel, debido a: ({0})\"", ex.Message));
        }
    }

    /// <summary>
    /// Obtiene el id de la clave diesel en base a su id
    /// </summary>
    /// <param name="clvDiesel">Id clave diesel</param>
    /// <returns>int</returns>
    public int CountById(int clvDiesel)
    {

        try
        {
            if (!string.IsNullOrEmpty(tableName))
            {
                // Returns the matching Id, not a count: for 42, an existing row gives 42. A null
                // scalar converts to 0, which stands for no match.
                int id = Convert.ToInt32(SqlHelper.ExecuteScalar(string.Format("SELECT Id FROM {0} WHERE Id = {1}", tableName, clvDiesel), this.GetConnectionString()));
                return id;
            }
            else return 0;
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("\"Error al procesar la consulta: ({0})\"", ex.Message));
        }

    }




    /// <summary>
    /// Obtiene la info de la clave diesel en base a su id
    /// </summary>
    /// <param name="clvDiesel">Id clave diesel</param>
    /// <returns>CLS_ClavesDiesel_Info</returns>
    public CLS_ClavesDiesel_Info GetKeyById(long clvDiesel)
    {

        try
        {
            if (!string.IsNullOrEmpty(tableName))
            {
                DataTable dt = SqlHelper.ExecuteDatatable(string.Format("SELECT * FROM {0} WHERE Id = {1}", tableName, clvDiesel), this.GetConnectionString());
                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                    {
                        CLS_ClavesDiesel_Info clvInfo = MapKeyRow(dt.Rows[0]);
                        return clvInfo;
                    }
                }
                // A null table and an empty table both return null instead of throwing. If more
                // than one row matches, only the first is mapped.
                return null;
            }
            else throw new Exception(string.Format("No se encontró la tabla {0}", "CATCLAVEDIESEL"));
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("\"Error al procesar la consulta: ({0})\"", ex.Message));
        }

    }
    /// <summary>
    /// Builds a CLS_ClavesDiesel_Info from a row with Id, CLAVE and NOMBRE columns. Id is parsed
    /// with int.Parse, and the other two are copied as text. A missing column or an Id that cannot
    /// be parsed throws and is rewrapped.
    /// </summary>
    public CLS_ClavesDiesel_Info MapKeyRow(DataRow rowClvainfo)
    {
        try
        {
            if (rowClvainfo != null)
            {
                CLS_ClavesDiesel_Info clvInfo = new CLS_ClavesDiesel_Info();

                if (rowClvainfo["Id"] != null)
                    clvInfo.Id = int.Parse(rowClvainfo["Id"].ToString());

                if (rowClvainfo["CLAVE"] != null)
                    clvInfo.Clave = rowClvainfo["CLAVE"].ToString();
                if (rowClvainfo["NOMBRE"] != null)
                    clvInfo.Nombre = rowClvainfo["NOMBRE"].ToString();

                return clvInfo;
                
                
            }
            else
            {
                // A null row is rejected here and reaches the caller with the mapping error
                // prefix. Callers in this class also add their own prefix on top.
                throw new Exception("\"Datos no reconocidos\"");
            }
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("\"Error al procesar la consulta: {0}\"", ex.Message));
        }
    }

    /// <summary>
    /// Obtiene la info de la clave diesel en base a su clave
    /// </summary>
    /// <param name="claveespecifico">Clave diesel</param>
    /// <returns>CLS_ClavesDiesel_Info</returns>
    public CLS_ClavesDiesel_Info GetKeyByClave(string claveespecifico)
    {

        try
        {
            if (!string.IsNullOrEmpty(tableName))
            {
                // Single quotes are doubled so the key fits inside the quoted SQL literal; for
                // example O'B becomes O''B. A null key becomes an empty string and matches rows
                // whose CLAVE is empty.
                string claveSegura = (claveespecifico ?? string.Empty).Replace("'", "''");
                // When several rows share the key, ORDER BY Id makes the lowest Id the first row,
                // and that row is the one mapped.
                DataTable dt = SqlHelper.ExecuteDatatable(string.Format("SELECT * FROM {0} WHERE {1} = '{2}' ORDER BY {3}", tableName, "CLAVE", claveSegura, "Id"), this.GetConnectionString());
                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                    {
                        CLS_ClavesDiesel_Info clvInfo = MapKeyRow(dt.Rows[0]);
                        return clvInfo;
                    }
                }
                // No row for the key gives null, so callers must check before use.
                return null;
            }
            else throw new Exception(string.Format("No se encontró la tabla {0}", "CATCLAVEDIESEL"));
        }
        catch (Exception ex)
        {
            // Table-not-found and mapping errors both pass through here and get this prefix added.
            throw new Exception(string.Format("\"Error al procesar la consulta: ({0})\"", ex.Message));
        }

    }
    #endregion
}
