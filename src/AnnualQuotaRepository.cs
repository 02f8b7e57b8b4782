/*
 * Reads and writes yearly diesel quota rows (year, month, quota and diesel price) in the table
 * that CLS_MAESTRA resolves from the logical name CATCUOTADIESEL. The constructor takes the
 * connection string and the physical table name from the global system configuration. Writes pass
 * a field list and the logical name to Functions.InsertinBook or UpdateinBook. Reads build SELECT
 * text against the resolved name and turn the first row into a CLS_CuotaAnualDiesel_Info through
 * MapQuotaRow. Every public method catches any exception and rethrows a new one whose message adds
 * a prefix to the inner message, so nested calls stack prefixes.
 */
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CalculoDiesel;
using LORVAVEX.PROCNASA.DataAccess;
using System;
using System.Collections.Generic;
using System.Data;

/// <summary>
/// Consulta y registro de cuotas anuales diesel
/// </summary>
sealed class AnnualQuotaRepository
{

    /// <summary>
    /// Datos de cabecera de tablas
    /// </summary>
    public CLS_MAESTRA HeaderData;

    /// <summary>
    /// Tabla cuota anual diesel
    /// </summary>
    private string tableName;

    /// <summary>
    /// Set by the constructor or by SetConnectionString. Every query and write in the class reads
    /// it through GetConnectionString, so calling SetConnectionString after construction redirects
    /// them, while tableName keeps the name resolved at construction.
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

    public AnnualQuotaRepository()
    {
        // When the global connection string is null or empty nothing is set, and the connection
        // string, HeaderData and tableName stay null. In that case CountById returns 0 and
        // GetQuotaById throws its table-not-found error.
        if (!string.IsNullOrEmpty(LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString))
        {
            this.SetConnectionString(LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString);
            this.HeaderData = new CLS_MAESTRA();
            // Turns the logical catalog name into the physical table name that the SELECT
            // statements below format into their text.
            this.tableName = this.HeaderData.GetHeaderTableName("CATCUOTADIESEL");
        }
        

    }

    #region FUNCIONES_CUOTADIESEL
    /// <summary>
    /// Inserta registro cuota
    /// </summary>
    /// <param name="cuotaDiesel">Clase entrada principal</param>
    /// <returns>Id generado en base de datos</returns>
    public int InsertQuota(CLS_CuotaAnualDiesel_Info cuotaDiesel)
    {
        try
        {
            if (cuotaDiesel != null)
            {
                // Field names and types match the columns read back in MapQuotaRow. Anio and Mes
                // go as Int, Cuota and PrecioDiesel as Decimal, and each value is passed as its
                // ToString text.
                List<CLS_FieldValues> fieldsValues = new List<CLS_FieldValues>();
                fieldsValues.Add(new CLS_FieldValues("ANIO", cuotaDiesel.Anio.ToString(), ModEnums.FieldType.Int));
                fieldsValues.Add(new CLS_FieldValues("MES", cuotaDiesel.Mes.ToString(), ModEnums.FieldType.Int));
                fieldsValues.Add(new CLS_FieldValues("CUOTA", cuotaDiesel.Cuota.ToString(), ModEnums.FieldType.Decimal));
                fieldsValues.Add(new CLS_FieldValues("PRECIODIESEL", cuotaDiesel.PrecioDiesel.ToString(), ModEnums.FieldType.Decimal));
                // Passes the logical name CATCUOTADIESEL rather than the resolved tableName, and
                // returns the helper's int result unchanged as the generated Id.
                return Functions.InsertinBook("CATCUOTADIESEL", fieldsValues, null, GetConnectionString());

            }
            else
            {
                // Thrown inside the try, so the caller receives it wrapped by the catch below with
                // the insert-failure prefix.
                throw new Exception("\"No se reconoce un objeto CLS_CuotaAnualDiesel_Info\"");
            }
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("\"No se puede insertar la cuota anual diesel debido a: \" \r\n {0}", ex.Message));
        }
    }

    /// <summary>
    /// Actualiza un registro en la base de datos
    /// </summary>
    /// <param name="cuotaDiesel">Clase de entrada</param>
    /// <returns></returns>
    public int UpdateQuota(CLS_CuotaAnualDiesel_Info cuotaDiesel)
    {
        try
        {
            if (cuotaDiesel != null)
            {
                List<CLS_FieldValues> fieldsValues = new List<CLS_FieldValues>();
                fieldsValues.Add(new CLS_FieldValues("ANIO", cuotaDiesel.Anio.ToString(), ModEnums.FieldType.Int));
                fieldsValues.Add(new CLS_FieldValues("MES", cuotaDiesel.Mes.ToString(), ModEnums.FieldType.Int));
                fieldsValues.Add(new CLS_FieldValues("CUOTA", cuotaDiesel.Cuota.ToString(), ModEnums.FieldType.Decimal));
                fieldsValues.Add(new CLS_FieldValues("PRECIODIESEL", cuotaDiesel.PrecioDiesel.ToString(), ModEnums.FieldType.Decimal));
                // Same field list as InsertQuota. cuotaDiesel.Id selects the row to change, and
                // the helper's int result is returned as is.
                return Functions.UpdateinBook("CATCUOTADIESEL", fieldsValues,null,cuotaDiesel.Id, GetConnectionString());

            }
            else
            {
                throw new Exception("\"No se reconoce un objeto CLS_CuotaAnualDiesel_Info\"");
            }
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("\"Error al actualizar la Cuota Anual diesel, debido a: ({0})\"", ex.Message));
        }
    }

    /// <summary>
    /// Obtiene id en base a su id
    /// </summary>
    /// <param name="id">Id cuota</param>
    /// <returns>int</returns>
    public int CountById(int id)
    {

        try
        {
            if (!string.IsNullOrEmpty(tableName))
            {
                // Returns the Id itself, not a count: for id 15, an existing row gives 15. If the
                // scalar comes back null, Convert.ToInt32 yields 0, so 0 stands for no match.
                int idRFcuota = Convert.ToInt32(SqlHelper.ExecuteScalar(string.Format("SELECT Id FROM {0} WHERE Id = {1}", tableName, id), this.GetConnectionString()));
                return idRFcuota;
            }
            else return 0;
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("\"Error al procesar la consulta: ({0})\"", ex.Message));
        }

    }


    /// <summary>
    /// Obtiene la info de la cuota diesel en base a su id
    /// </summary>
    /// <param name="id">Id registro cuota</param>
    /// <returns>CLS_CuotaAnualDiesel_Info</returns>
    public CLS_CuotaAnualDiesel_Info GetQuotaById(long id)
    {

        try
        {
            if (!string.IsNullOrEmpty(tableName))
            {
                DataTable dt = SqlHelper.ExecuteDatatable(string.Format("SELECT * FROM {0} WHERE Id = {1}", tableName, id), this.GetConnectionString());
                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                    {
                        CLS_CuotaAnualDiesel_Info cuotaInfo = MapQuotaRow(dt.Rows[0]);
                        return cuotaInfo;
                    }
                }
                // A null table and an empty table both give null rather than an exception. When
                // several rows match, only the first is mapped.
                return null;
            }
            else throw new Exception(string.Format("No se encontró la tabla {0}", "CATCUOTADIESEL"));
        }
        catch (Exception ex)
        {
            // Failures from MapQuotaRow arrive already wrapped, so their message carries two error
            // prefixes.
            throw new Exception(string.Format("\"Error al procesar la consulta: ({0})\"", ex.Message));
        }

    }
    /// <summary>
    /// Builds a CLS_CuotaAnualDiesel_Info from a row with Id, Anio, Mes, Cuota and PrecioDiesel
    /// columns, parsing each cell's text with int.Parse or decimal.Parse. A missing column or text
    /// that cannot be parsed throws, and the catch rewraps that exception.
    /// </summary>
    public CLS_CuotaAnualDiesel_Info MapQuotaRow(DataRow rowCuotaInfo)
    {
        try
        {
            if (rowCuotaInfo != null)
            {
                CLS_CuotaAnualDiesel_Info cuotaInfo = new CLS_CuotaAnualDiesel_Info();

                if (rowCuotaInfo["Id"] != null)
                    cuotaInfo.Id = int.Parse(rowCuotaInfo["Id"].ToString());


                if (rowCuotaInfo["Anio"] !=null)
                    cuotaInfo.Anio = int.Parse(rowCuotaInfo["Anio"].ToString());
                if (rowCuotaInfo["Mes"] != null)
                    cuotaInfo.Mes = int.Parse(rowCuotaInfo["Mes"].ToString());
                if (rowCuotaInfo["Cuota"] != null)
                    cuotaInfo.Cuota = decimal.Parse(rowCuotaInfo["Cuota"].ToString());
                if (rowCuotaInfo["PrecioDiesel"] != null)
                    cuotaInfo.PrecioDiesel = decimal.Parse(rowCuotaInfo["PrecioDiesel"].ToString());

                return cuotaInfo;
            }
            else
            {
                // A null row is rejected here and reaches the caller with the mapping error
                // prefix.
                throw new Exception("\"Datos no reconocidos\"");
            }
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("\"Error al procesar la consulta: {0}\"", ex.Message));
        }
    }
    #endregion
}
