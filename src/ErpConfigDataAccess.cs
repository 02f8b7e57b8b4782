/*
 * Reads and writes one ERP configuration record and its template rows through a generic module
 * store. The constructor picks up the system connection string and asks the master layer for the
 * module's header and detail table names. Inserts and updates flatten the configuration into lists
 * of field/value entries: one list for the header and one list per template. Those lists go to the
 * book functions, keyed by module name. Reads query the header table and map the first row with
 * MapConfig, which then loads the child templates from the detail table by the record's Id.
 */
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using static LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ERP;
using LORVAVEX.PROCNASA.DataAccess;
using System;
using System.Collections.Generic;
using System.Data;
using Common = LORVAVEX.MINETRA.CoreFoundation.Common;

/// <summary>
/// Each instance keeps one connection string and one pair of table names, fixed at construction.
/// GetConfig, GetConfigById and MapConfig's template lookup all depend on those names having been
/// resolved.
/// </summary>
internal sealed class ErpConfigDataAccess
{
    #region <Atributos>
    /// <summary>
    /// Created only when a system connection string exists, and used only to supply the module's
    /// table names; otherwise it stays null.
    /// </summary>
    public CLS_MAESTRA MasterDataLayer = null;
    /// <summary>
    /// Header table for the module. When it is null or empty, GetConfig and GetConfigById throw
    /// instead of querying.
    /// </summary>
    private string _TableName;
    /// <summary>
    /// Detail table holding template rows. When it is empty, GetPlantillaByParent returns null
    /// rather than throwing, so the configuration comes back without templates.
    /// </summary>
    private string _TableDetailName;
    /// <summary>
    /// Passed to every query and to the book insert and update calls. It stays null if the
    /// constructor found no system string, unless SetConnectionString is called later.
    /// </summary>
    private string _ConnectionString;
    #endregion

    #region "Constructor"
    public ErpConfigDataAccess()
    {
        // When the global string is null or empty, nothing here is initialised, so the table names
        // and MasterDataLayer stay null.
        if (!string.IsNullOrEmpty(LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString))
        {
            this.SetConnectionString(LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString);
            MasterDataLayer = new CLS_MAESTRA();
            _TableName = MasterDataLayer.GetHeaderTableName(CLS_ConfigERPInfo.MODULENAME);
            _TableDetailName = MasterDataLayer.GetDetailTableName(CLS_ConfigERPInfo.MODULENAME);
        }
    }

    public string GetConnectionString()
    {
        return _ConnectionString;
    }

    public void SetConnectionString(string value)
    {
        _ConnectionString = value;
    }

    #endregion

    #region <Metodos>

    #region "TXmlHelper"

    #region "InsertConfig"
    /// <summary>
    /// Builds the header list and the template lists, then returns whatever integer InsertinBook
    /// reports. A null obj throws inside the try, so every failure reaches the caller wrapped in
    /// the same insert message, keeping only the inner exception's text.
    /// </summary>
    public int InsertConfig(CLS_ConfigERPInfo obj)
    {
        List<Common.DataLayer.CLS_FieldValues> fieldValuesCollection = null;
        decimal DiferenciaCantidades; DateTime FechaEntradaVigor; 
        decimal ToleranciaEntregaPendiente; DateTime FechaInicioValidacion;
        List<Common.DataLayer.CLS_FieldValues> fieldValuesPlantillaCollection;
        try
        {
            if(obj != null)
            {
                fieldValuesCollection = new List<Common.DataLayer.CLS_FieldValues>();
                   
                //Rutas de Carpetas
                fieldValuesCollection.Add(new Common.DataLayer.CLS_FieldValues(CLS_ConfigERPInfo.FIELDNAME_TXTPATH, obj.TxtPath, FieldType.String));
                // The three path fields are sent as given, including null or empty values. Only
                // the two dates below are ever left out of the list.
                fieldValuesCollection.Add(new Common.DataLayer.CLS_FieldValues(CLS_ConfigERPInfo.FIELDNAME_EXITOSOSPATH, obj.ExitososPath, FieldType.String));
                fieldValuesCollection.Add(new Common.DataLayer.CLS_FieldValues(CLS_ConfigERPInfo.FIELDNAME_ERRORESPATH, obj.ErroresPath, FieldType.String));
                    
                
                DiferenciaCantidades = obj.DiferenciaCantidades;
                // The decimal is sent as its ToString text under the Int field type. For example,
                // 5 gives "5", while 2.5 gives "2.5", or "2,5" under a comma-decimal culture.
                fieldValuesCollection.Add(new Common.DataLayer.CLS_FieldValues(CLS_ConfigERPInfo.FIELDNAME_DIFERENCIAPRECIOS, DiferenciaCantidades.ToString(), FieldType.Int));
                // DateTime.MinValue marks an unset date. The field is then left out of the list
                // entirely instead of being sent with a value.
                if(obj.FechaEntradaVigor != DateTime.MinValue)
                {
                    FechaEntradaVigor = obj.FechaEntradaVigor;
                    // The date text comes from the current culture's default format, so its exact
                    // form depends on the thread's culture.
                    fieldValuesCollection.Add(new Common.DataLayer.CLS_FieldValues(CLS_ConfigERPInfo.FIELDNAME_FECHAENTRADAVIGOR, FechaEntradaVigor.ToString(), FieldType.DateTime));
                }

                ToleranciaEntregaPendiente = obj.ToleranciaEntregaPendiente;
                fieldValuesCollection.Add(new Common.DataLayer.CLS_FieldValues(CLS_ConfigERPInfo.FIELDNAME_TOLERANCIAENTREGAPENDIENTE, ToleranciaEntregaPendiente.ToString(), FieldType.Int));
                if (obj.FechaInicioValidacion != DateTime.MinValue)
                {
                    FechaInicioValidacion = obj.FechaInicioValidacion;
                    fieldValuesCollection.Add(new Common.DataLayer.CLS_FieldValues(CLS_ConfigERPInfo.FIELDNAME_FECHAINICIOVALIDACION, FechaInicioValidacion.ToString(), FieldType.DateTime));
                }

                // Templates are sent as a list of lists, one three-field list per template in
                // enumeration order. A null Plantillas is sent as null, while an empty Plantillas
                // is sent as an empty list.
                List<List<Common.DataLayer.CLS_FieldValues>> lstPlantillaCollection = new List<List<Common.DataLayer.CLS_FieldValues>>();
                if (obj.Plantillas != null)
                {
                    foreach (var plantilla in obj.Plantillas)
                    {
                        fieldValuesPlantillaCollection = new List<Common.DataLayer.CLS_FieldValues>();

                        fieldValuesPlantillaCollection.Add(new Common.DataLayer.CLS_FieldValues(CLS_ConfigERPInfo.FIELDNAME_IDPLANTILLA, plantilla.IdPlantilla.ToString(), FieldType.Int));
                        fieldValuesPlantillaCollection.Add(new Common.DataLayer.CLS_FieldValues(CLS_ConfigERPInfo.FIELDNAME_DIASMINIMOINFO, plantilla.DiasMinimo.ToString(), FieldType.Int));
                        fieldValuesPlantillaCollection.Add(new Common.DataLayer.CLS_FieldValues(CLS_ConfigERPInfo.FIELDNAME_DIASMAXIMOINFO, plantilla.DiasMaximo.ToString(), FieldType.Int));

                        lstPlantillaCollection.Add(fieldValuesPlantillaCollection);
                    }
                }
                else
                    lstPlantillaCollection = null;

                // The module name selects the target in the book layer, which receives the header
                // list and the template lists together.
                return Functions.InsertinBook(CLS_ConfigERPInfo.MODULENAME,fieldValuesCollection, lstPlantillaCollection, GetConnectionString());
             }
            throw new Exception("El objeto CLS_ConfigERPInfo es nulo.");
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("Problemas al Insertar el registro de placa Error: {0}", ex.Message));
        }
    }
    #endregion

    #region "UpdateConfig"
    /// <summary>
    /// Builds exactly the same lists as InsertConfig, so any field added to one method has to be
    /// added to the other to keep them aligned. Here obj.Id tells UpdateinBook which record to
    /// change.
    /// </summary>
    public int UpdateConfig(CLS_ConfigERPInfo obj)
    {
        List<Common.DataLayer.CLS_FieldValues> fieldValuesCollection = null;
        decimal DiferenciaCantidades; DateTime FechaEntradaVigor;
        decimal ToleranciaEntregaPendiente; DateTime FechaInicioValidacion;
        List<Common.DataLayer.CLS_FieldValues> fieldValuesPlantillaCollection;
        try
        {
            if (obj != null)
            {
                fieldValuesCollection = new List<Common.DataLayer.CLS_FieldValues>();

                //Rutas de Carpetas
                fieldValuesCollection.Add(new Common.DataLayer.CLS_FieldValues(CLS_ConfigERPInfo.FIELDNAME_TXTPATH, obj.TxtPath, FieldType.String));
                fieldValuesCollection.Add(new Common.DataLayer.CLS_FieldValues(CLS_ConfigERPInfo.FIELDNAME_EXITOSOSPATH, obj.ExitososPath, FieldType.String));
                fieldValuesCollection.Add(new Common.DataLayer.CLS_FieldValues(CLS_ConfigERPInfo.FIELDNAME_ERRORESPATH, obj.ErroresPath, FieldType.String));


                DiferenciaCantidades = obj.DiferenciaCantidades;
                fieldValuesCollection.Add(new Common.DataLayer.CLS_FieldValues(CLS_ConfigERPInfo.FIELDNAME_DIFERENCIAPRECIOS, DiferenciaCantidades.ToString(), FieldType.Int));
                // As in the insert, an unset date is left out of the update list rather than
                // written.
                if (obj.FechaEntradaVigor != DateTime.MinValue)
                {
                    FechaEntradaVigor = obj.FechaEntradaVigor;
                    fieldValuesCollection.Add(new Common.DataLayer.CLS_FieldValues(CLS_ConfigERPInfo.FIELDNAME_FECHAENTRADAVIGOR, FechaEntradaVigor.ToString(), FieldType.DateTime));
                }

                ToleranciaEntregaPendiente = obj.ToleranciaEntregaPendiente;
                fieldValuesCollection.Add(new Common.DataLayer.CLS_FieldValues(CLS_ConfigERPInfo.FIELDNAME_TOLERANCIAENTREGAPENDIENTE, ToleranciaEntregaPendiente.ToString(), FieldType.Int));
                if (obj.FechaInicioValidacion != DateTime.MinValue)
                {
                    FechaInicioValidacion = obj.FechaInicioValidacion;
                    fieldValuesCollection.Add(new Common.DataLayer.CLS_FieldValues(CLS_ConfigERPInfo.FIELDNAME_FECHAINICIOVALIDACION, FechaInicioValidacion.ToString(), FieldType.DateTime));
                }

                List<List<Common.DataLayer.CLS_FieldValues>> lstPlantillaCollection = new List<List<Common.DataLayer.CLS_FieldValues>>();
                if (obj.Plantillas != null)
                {
                    foreach (var plantilla in obj.Plantillas)
                    {
                        fieldValuesPlantillaCollection = new List<Common.DataLayer.CLS_FieldValues>();

                        fieldValuesPlantillaCollection.Add(new Common.DataLayer.CLS_FieldValues(CLS_ConfigERPInfo.FIELDNAME_IDPLANTILLA, plantilla.IdPlantilla.ToString(), FieldType.Int));
                        fieldValuesPlantillaCollection.Add(new Common.DataLayer.CLS_FieldValues(CLS_ConfigERPInfo.FIELDNAME_DIASMINIMOINFO, plantilla.DiasMinimo.ToString(), FieldType.Int));
                        fieldValuesPlantillaCollection.Add(new Common.DataLayer.CLS_FieldValues(CLS_ConfigERPInfo.FIELDNAME_DIASMAXIMOINFO, plantilla.DiasMaximo.ToString(), FieldType.Int));

                        lstPlantillaCollection.Add(fieldValuesPlantillaCollection);
                    }
                }
                else
                    lstPlantillaCollection = null;

                // obj.Id selects the record to update, and the integer UpdateinBook returns is
                // passed back unchanged.
                return Functions.UpdateinBook(CLS_ConfigERPInfo.MODULENAME, fieldValuesCollection, lstPlantillaCollection, obj.Id, GetConnectionString());
            }
            throw new Exception("El objeto CLS_ConfigERPInfo es nulo.");
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("Problemas al Adicionar el registro de placa Error: {0}", ex.Message));
        }
    }
    #endregion

    #region "GetConfigById"
    /// <summary>
    /// Returns the mapped record whose Id column equals Id, or null when no table or no rows come
    /// back. If several rows match, only the first is mapped.
    /// </summary>
    public CLS_ConfigERPInfo GetConfigById(long Id)
    {
        DataTable dataTable = null;
        try
        {
            if (!string.IsNullOrEmpty(_TableName))
            {
                // The table name and Id are put into the SQL text by string formatting. An Id of
                // 42, for example, produces a WHERE clause ending in "= 42".
                dataTable = SqlHelper.ExecuteDatatable(string.Format("SELECT * FROM {0} WHERE " + CLS_ConfigERPInfo.FIELDNAME_ID + " = {1}", _TableName, Id), GetConnectionString());
                if (dataTable != null)
                {
                    if (dataTable.Rows.Count > 0)
                        return MapConfig(dataTable.Rows[0]);
                }
                return null;
            }
            // Reached when the constructor had no connection string or the master layer returned
            // no header table name. The catch below wraps this message again.
            throw new Exception(string.Format("La tabla {0} no existe.", CLS_ConfigERPInfo.MODULENAME));
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("Error al obtener los registros de placa {0}", ex.Message));
        }
    }
    #endregion

    #region "GetConfig"
    /// <summary>
    /// Returns the configuration with the highest IdConfigERP, or null when the table is empty.
    /// </summary>
    public CLS_ConfigERPInfo GetConfig()
    {
        DataTable dataTable = null;
        try
        {
            if (!string.IsNullOrEmpty(_TableName))
            {
                // TOP 1 with descending order yields at most one row. With stored Ids 3, 7 and 5,
                // only the row with 7 is mapped.
                dataTable = SqlHelper.ExecuteDatatable(string.Format("SELECT TOP 1 * FROM {0} ORDER BY IdConfigERP DESC", _TableName), GetConnectionString());
                if (dataTable != null)
                {
                    if (dataTable.Rows.Count > 0)
                        return MapConfig(dataTable.Rows[0]);
                }
                return null;
            }
            throw new Exception(string.Format("La tabla {0} no existe.", CLS_ConfigERPInfo.MODULENAME));
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("Error al obtener los registros de placa {0}", ex.Message));
        }
    }
    #endregion

    #region "MapConfig"
    /// <summary>
    /// Copies each column into a new CLS_ConfigERPInfo and then loads its templates. Numeric and
    /// date columns that are DBNull leave their properties as the new object holds them. A null row
    /// throws and is rewrapped with the read error message.
    /// </summary>
    public CLS_ConfigERPInfo MapConfig(DataRow dr)
    {
        CLS_ConfigERPInfo obj = null;
        try
        {
            if (dr != null)
            {
                obj = new CLS_ConfigERPInfo();

                //Se Obtiene el Id del Registro
                if (dr[CLS_ConfigERPInfo.FIELDNAME_ID] != null)
                    obj.Id = int.Parse(dr[CLS_ConfigERPInfo.FIELDNAME_ID].ToString());                    

                // Ruta txt
                if (dr[CLS_ConfigERPInfo.FIELDNAME_TXTPATH] != null)
                    obj.TxtPath = dr[CLS_ConfigERPInfo.FIELDNAME_TXTPATH].ToString();
                
                // Ruta errores
                if (dr[CLS_ConfigERPInfo.FIELDNAME_ERRORESPATH] != null)
                    obj.ErroresPath = dr[CLS_ConfigERPInfo.FIELDNAME_ERRORESPATH].ToString();
               
                // Ruta exitosos
                if (dr[CLS_ConfigERPInfo.FIELDNAME_EXITOSOSPATH] != null)
                    obj.ExitososPath = dr[CLS_ConfigERPInfo.FIELDNAME_EXITOSOSPATH].ToString();

                // A stored value goes through its string form into Convert.ToDecimal, which parses
                // using the current culture.
                if (dr[CLS_ConfigERPInfo.FIELDNAME_DIFERENCIAPRECIOS] != DBNull.Value)
                    obj.DiferenciaCantidades = Convert.ToDecimal(dr[CLS_ConfigERPInfo.FIELDNAME_DIFERENCIAPRECIOS].ToString());
                
                // A DBNull date leaves the property as the new object holds it. If that is
                // DateTime.MinValue, a later insert or update built from this object omits the
                // field.
                if (dr[CLS_ConfigERPInfo.FIELDNAME_FECHAENTRADAVIGOR] != DBNull.Value)
                    obj.FechaEntradaVigor = Convert.ToDateTime(dr[CLS_ConfigERPInfo.FIELDNAME_FECHAENTRADAVIGOR].ToString());

                if (dr[CLS_ConfigERPInfo.FIELDNAME_TOLERANCIAENTREGAPENDIENTE] != DBNull.Value)
                    obj.ToleranciaEntregaPendiente = Convert.ToDecimal(dr[CLS_ConfigERPInfo.FIELDNAME_TOLERANCIAENTREGAPENDIENTE].ToString());

                if (dr[CLS_ConfigERPInfo.FIELDNAME_FECHAINICIOVALIDACION] != DBNull.Value)
                    obj.FechaInicioValidacion = Convert.ToDateTime(dr[CLS_ConfigERPInfo.FIELDNAME_FECHAINICIOVALIDACION].ToString());
                
                // Templates are fetched only for a positive Id, so a record with Id 0 or below
                // comes back with Plantillas unset. Otherwise mapping each record costs one extra
                // query.
                if (obj.Id > 0)
                    obj.Plantillas = GetPlantillaByParent(obj.Id);

                return obj;
            }
            throw new Exception("El registro de datos es nulo.");
        }

        catch (Exception ex)
        { throw new Exception(string.Format("Error al obtener los registros de placa {0}", ex.Message)); }
    }
    #endregion

    /// <summary>
    /// Returns one template per detail row whose Id column equals parentId, in the order the query
    /// returns them. It returns null, not an empty list, when the detail table name is unknown, no
    /// table comes back, or no rows match.
    /// </summary>
    private List<CLS_ConfigPlantillaInfo> GetPlantillaByParent(long parentId)
    {
        DataTable dataTable = null;
        try
        {
            if (!string.IsNullOrEmpty(_TableDetailName))
            {
                // The detail table is filtered by the same Id column name as the header table, so
                // detail rows must carry the parent's Id in that column to be found.
                dataTable = SqlHelper.ExecuteDatatable(string.Format("SELECT * FROM {0} WHERE " + CLS_ConfigERPInfo.FIELDNAME_ID + " = {1}", this._TableDetailName, parentId), GetConnectionString());
                if (dataTable != null)
                {
                    if (dataTable.Rows.Count > 0)
                    {
                        List<CLS_ConfigPlantillaInfo> planillaLst = new List<CLS_ConfigPlantillaInfo>();

                        foreach (DataRow dataRow in dataTable.Rows)
                        {
                            planillaLst.Add(GetPlantillaByRow(dataRow));
                        }
                        return planillaLst;
                    }
                }
                return null;
            }
            return null;
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("Problemas al Insertar el registro en la tabla 'NeisControlSistema' Error: {0}", ex.Message));
        }
    }

    /// <summary>
    /// Maps one detail row into a template, turning each of the three columns into 0 when it is
    /// DBNull. int.Parse throws on non-numeric text or out-of-range values. That error is wrapped
    /// here, again by GetPlantillaByParent, again by MapConfig, and once more by the public read
    /// method.
    /// </summary>
    private CLS_ConfigPlantillaInfo GetPlantillaByRow(DataRow dr)
    {
        CLS_ConfigPlantillaInfo result = null;
        try
        {
            CLS_ConfigPlantillaInfo plantilla = new CLS_ConfigPlantillaInfo();
            plantilla.IdPlantilla = (dr[CLS_ConfigERPInfo.FIELDNAME_IDPLANTILLA] != DBNull.Value) ? int.Parse(dr[CLS_ConfigERPInfo.FIELDNAME_IDPLANTILLA].ToString()) : 0;
            plantilla.DiasMinimo = (dr[CLS_ConfigERPInfo.FIELDNAME_DIASMINIMOINFO] != DBNull.Value) ? int.Parse(dr[CLS_ConfigERPInfo.FIELDNAME_DIASMINIMOINFO].ToString()) : 0;
            plantilla.DiasMaximo = (dr[CLS_ConfigERPInfo.FIELDNAME_DIASMAXIMOINFO] != DBNull.Value) ? int.Parse(dr[CLS_ConfigERPInfo.FIELDNAME_DIASMAXIMOINFO].ToString()) : 0;
            result = plantilla;
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("Problemas al eliminar el registro en la tabla 'NeisControlSistema' Error: {0}", ex.Message));
        }
        return result;
    }

    #endregion

    #endregion

    #region <PropiedadesPersonalizadas>
    #endregion
}
