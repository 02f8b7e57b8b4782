/*
 * Stores and reads request records of type CLS_SolicitudInfo in one table whose physical name is
 * resolved through CLS_MAESTRA.GetHeaderTableName from the key StringResources.a(87576830).
 * Inserts and updates pass an ordered list of CLS_FieldValues to the InsertinBook and UpdateinBook
 * functions of the eBOOK data layer. Reads build SQL text, run it through SqlHelper with
 * ConnectionString or a caller-supplied string, and map each returned DataRow through
 * Load(DataRow) or v3_3_Load_WebForm(DataRow). _tableName is shared state: the load methods
 * re-resolve it on each call, while UpdateEstatus, ContadorVerificaciones, Loadsolicitudquery and
 * BuscarSolicitudExistente use whatever value it already holds. Every database method catches any
 * exception and rethrows a plain Exception that keeps only the inner Message behind a Spanish
 * prefix.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.PROCNASA.DataAccess.Enums;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using FieldType = LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType;

/// <summary>
/// Holds no cached rows: each call goes to the database, so two calls can return different data for
/// the same id.
/// </summary>
internal sealed class SolicitudRepository
{
    /// <summary>
    /// Created only by the constructor, and only when the global connection string is set; while it
    /// is null, every method that resolves the table name throws inside its try block and reports a
    /// wrapped error.
    /// </summary>
    public CLS_MAESTRA MasterData;
    /// <summary>
    /// Resolved physical table name. The constructor sets it, and the Load overloads overwrite it;
    /// the status, query and search methods read it without resolving it again, so they depend on
    /// one of those having run.
    /// </summary>
    private string _tableName;
    /// <summary>
    /// Used by every method except Load(int, string); SetConnectionString replaces it without
    /// touching MasterData or _tableName.
    /// </summary>
    private string _connectionString;

    public SolicitudRepository()
    {
        // With an empty or null global string, all three fields stay null and the instance can
        // only be used after SetConnectionString, and even then MasterData is still missing for
        // the Load methods.
        if (!string.IsNullOrEmpty(LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString))
        {
            _connectionString = LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString;
            MasterData = new CLS_MAESTRA();

            // Resolved once here so that methods that never re-resolve it have a value from the
            // start.
            _tableName = MasterData.GetHeaderTableName(StringResources.a(87576830));
        }
    }

    public string ConnectionString
    {
        get { return _connectionString; }
    }

    /// <summary>
    /// Changes only the target database; the table name still comes from MasterData, so it must
    /// match a table that exists on the new server.
    /// </summary>
    public void SetConnectionString(string connectionString)
    {
        _connectionString = connectionString;
    }

    /// <summary>
    /// Añade una Solicitud a la BD
    /// </summary>
    /// <param name="solicitud">Solicitud a insertar</param>
    /// <returns>Id de la solicitud insertada</returns>
    public int Insert(CLS_SolicitudInfo solicitud)
    {
        // Built fresh on each call; the column order here matches Update so the two stay
        // comparable when fields are added.
        List<CLS_FieldValues> lista;
        int returnValue;

        try
        {
            // A null argument is thrown inside the try, so the caller sees it wrapped: "Error al
            // intentar insertar la solicitud: No se enviaron datos de la solicitud.." with the
            // doubled period produced by the format string.
            if (solicitud != null)
            {
                lista = new List<CLS_FieldValues>();

                // DateTime values are sent as ToString() text, whose format follows the current
                // thread culture, and are tagged FieldType.DateTime so the data layer can treat
                // them as dates.
                lista.Add(new CLS_FieldValues("FCH_Solicitud", solicitud.FechaSolicitud.ToString(), FieldType.DateTime));
                lista.Add(new CLS_FieldValues("FCH_Desde", solicitud.FechaInicial.ToString(), FieldType.DateTime));
                lista.Add(new CLS_FieldValues("FCH_Hasta", solicitud.FechaFinal.ToString(), FieldType.DateTime));
                // String fields use the two-argument constructor with no FieldType, so they are
                // passed with whatever default type CLS_FieldValues applies.
                lista.Add(new CLS_FieldValues("RFC_Solicitante", solicitud.RFCSolicitante));
                lista.Add(new CLS_FieldValues("RFC_Emisor", solicitud.RFCEmisor));
                lista.Add(new CLS_FieldValues("RFC_Receptor", solicitud.RFCReceptor));
                lista.Add(new CLS_FieldValues("TipoSolicitud", solicitud.TipoSolicitud));
                lista.Add(new CLS_FieldValues("IdSolicitud", solicitud.IdSolicitud));
                lista.Add(new CLS_FieldValues("COD_Estatus", solicitud.CodEstatus));
                lista.Add(new CLS_FieldValues("Mensaje", solicitud.Mensaje));
                // Numeric values and enum codes are sent as decimal text tagged FieldType.Numeric;
                // the enum is cast to int first, so the stored code is its number, not its name.
                lista.Add(new CLS_FieldValues("NumVerificacionesSAT", solicitud.NumVerificaciones.ToString(), FieldType.Numeric));
                lista.Add(new CLS_FieldValues("COD_EstatusAuditaNET", ((int)solicitud.EstatusAuditaNET).ToString(), FieldType.Numeric));
                // Each boolean flag is stored as 1 or 0, which Load(DataRow) reads back through
                // Convert.ToBoolean, where any nonzero numeric value becomes true.
                lista.Add(new CLS_FieldValues("ImportClientes", (solicitud.ImportClients ? 1 : 0).ToString(), FieldType.Numeric));
                lista.Add(new CLS_FieldValues("ImportEmpleados", (solicitud.ImportEmployes ? 1 : 0).ToString(), FieldType.Numeric));
                lista.Add(new CLS_FieldValues("ImportProductos", (solicitud.ImportProducts ? 1 : 0).ToString(), FieldType.Numeric));
                lista.Add(new CLS_FieldValues("ImportProveedores", (solicitud.ImportSuppliers ? 1 : 0).ToString(), FieldType.Numeric));
                lista.Add(new CLS_FieldValues("ImportEmpleadoVendeProducto", (solicitud.ImportEmployesProduct ? 1 : 0).ToString(), FieldType.Numeric));
                lista.Add(new CLS_FieldValues("ImportClienteVendeProducto", (solicitud.ImportSuplierProduct ? 1 : 0).ToString(), FieldType.Numeric));
                lista.Add(new CLS_FieldValues("Overwrite", (solicitud.Overwrite ? 1 : 0).ToString(), FieldType.Numeric));
                lista.Add(new CLS_FieldValues("KeepFiles", (solicitud.KeepFiles ? 1 : 0).ToString(), FieldType.Numeric));
                // Neither ID nor ORDEN_Cola is in this list; the id is what the insert returns,
                // and the queue order is written only by the SQL in UpdateEstatus and
                // ContadorVerificaciones.
                lista.Add(new CLS_FieldValues("NumeroCFDIs", solicitud.NumeroCFDIs.ToString(), FieldType.Numeric));
                lista.Add(new CLS_FieldValues("VerReporte", (solicitud.VerReporte ? 1 : 0).ToString(), FieldType.Numeric));

                // The third argument is passed as null and the result of InsertinBook is returned
                // unchanged as the new record's id.
                returnValue = LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.Functions.InsertinBook
                (StringResources.a(87576830), lista, null,
                 ConnectionString);
            }
            else
                throw new Exception("No se enviaron datos de la solicitud.");
        }
        catch (Exception ex)
        {
            // Only ex.Message survives; the original exception type and stack trace are dropped,
            // so callers can match errors only by text.
            throw new Exception(string.Format("Error al intentar insertar la solicitud: {0}.", ex.Message));
        }

        return returnValue;
    }

    /// <summary>
    /// Writes the same 22 columns as Insert, in the same order, to the row whose key is
    /// solicitud.Id; a field added to one list must be added to the other or the two paths will
    /// store different data.
    /// </summary>
    public int Update(CLS_SolicitudInfo solicitud)
    {
        List<CLS_FieldValues> lista;
        int returnValue;

        try
        {
            // A null argument ends up wrapped in the same message text that Insert uses.
            if (solicitud != null)
            {
                lista = new List<CLS_FieldValues>();

                lista.Add(new CLS_FieldValues("FCH_Solicitud", solicitud.FechaSolicitud.ToString(), FieldType.DateTime));
                lista.Add(new CLS_FieldValues("FCH_Desde", solicitud.FechaInicial.ToString(), FieldType.DateTime));
                lista.Add(new CLS_FieldValues("FCH_Hasta", solicitud.FechaFinal.ToString(), FieldType.DateTime));
                lista.Add(new CLS_FieldValues("RFC_Solicitante", solicitud.RFCSolicitante));
                lista.Add(new CLS_FieldValues("RFC_Emisor", solicitud.RFCEmisor));
                lista.Add(new CLS_FieldValues("RFC_Receptor", solicitud.RFCReceptor));
                lista.Add(new CLS_FieldValues("TipoSolicitud", solicitud.TipoSolicitud));
                lista.Add(new CLS_FieldValues("IdSolicitud", solicitud.IdSolicitud));
                lista.Add(new CLS_FieldValues("COD_Estatus", solicitud.CodEstatus));
                lista.Add(new CLS_FieldValues("Mensaje", solicitud.Mensaje));
                lista.Add(new CLS_FieldValues("NumVerificacionesSAT", solicitud.NumVerificaciones.ToString(), FieldType.Numeric));
                lista.Add(new CLS_FieldValues("COD_EstatusAuditaNET", ((int)solicitud.EstatusAuditaNET).ToString(), FieldType.Numeric));
                lista.Add(new CLS_FieldValues("ImportClientes", (solicitud.ImportClients ? 1 : 0).ToString(), FieldType.Numeric));
                lista.Add(new CLS_FieldValues("ImportEmpleados", (solicitud.ImportEmployes ? 1 : 0).ToString(), FieldType.Numeric));
                lista.Add(new CLS_FieldValues("ImportProductos", (solicitud.ImportProducts ? 1 : 0).ToString(), FieldType.Numeric));
                lista.Add(new CLS_FieldValues("ImportProveedores", (solicitud.ImportSuppliers ? 1 : 0).ToString(), FieldType.Numeric));
                lista.Add(new CLS_FieldValues("ImportEmpleadoVendeProducto", (solicitud.ImportEmployesProduct ? 1 : 0).ToString(), FieldType.Numeric));
                lista.Add(new CLS_FieldValues("ImportClienteVendeProducto", (solicitud.ImportSuplierProduct ? 1 : 0).ToString(), FieldType.Numeric));
                lista.Add(new CLS_FieldValues("Overwrite", (solicitud.Overwrite ? 1 : 0).ToString(), FieldType.Numeric));
                lista.Add(new CLS_FieldValues("KeepFiles", (solicitud.KeepFiles ? 1 : 0).ToString(), FieldType.Numeric));
                lista.Add(new CLS_FieldValues("NumeroCFDIs", solicitud.NumeroCFDIs.ToString(), FieldType.Numeric));
                lista.Add(new CLS_FieldValues("VerReporte", (solicitud.VerReporte ? 1 : 0).ToString(), FieldType.Numeric));

                // solicitud.Id selects the row to overwrite; with the default Id of an object that
                // was never loaded or inserted, the row targeted depends on how UpdateinBook
                // treats that key.
                returnValue = LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.Functions.UpdateinBook(StringResources.a(87576830), lista,
                    null, solicitud.Id, ConnectionString);
            }
            else
                throw new Exception("No se enviaron datos de la solicitud.");
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("Error al intentar insertar la solicitud: {0}.", ex.Message));
        }

        return returnValue;
    }

    /// <summary>
    /// Carga una solicitud a partir de un indice
    /// </summary>
    /// <param name="id">Indice del registro a cargar</param>
    /// <returns>Objeto CLS_solicitudInfo con los datos de la solicitud</returns>
    public CLS_SolicitudInfo Load(long id)
    {
        // Throws when the id is missing, while Load(int, string) returns null in that case;
        // callers pick the overload by how they want a missing record handled.
        DataTable tabla;
        CLS_SolicitudInfo info;

        try
        {
            // Re-resolving on each call also refreshes the shared field used by the methods that
            // do not resolve it themselves.
            _tableName = MasterData.GetHeaderTableName(StringResources.a(87576830));

            if (!string.IsNullOrEmpty(_tableName))
            {
                // The id is a long, so it is formatted as plain digits; for example id 42 produces
                // "SELECT * FROM <table> ROW WHERE ROW.ID=42 ".
                tabla = SqlHelper.ExecuteDatatable(string.Format("SELECT * FROM {0} ROW WHERE ROW.ID={1} ", _tableName, id), ConnectionString);
                if (tabla != null)
                {
                    if (tabla.Rows.Count > 0)
                    {
                        // Only the first row is mapped; the query filters on ID, so at most one
                        // row is expected.
                        info = Load(tabla.Rows[0]);
                    }
                    else
                        throw new Exception("No se encontro la solicitud.");
                }
                else
                    throw new Exception("No se encontro la solicitud.");
            }
            else
                throw new Exception(string.Format("No se pudo obtener la descripción para {0}.", StringResources.a(87576830)));
        }
        catch (Exception ex)
        {
            // Errors thrown by Load(DataRow) are wrapped again, so a bad column value reads as
            // "Error al intentar cargar la información de la solicitud: Error al intentar cargar
            // la información de la solicitud: ...".
            throw new Exception(string.Format("Error al intentar cargar la información de la solicitud: {0}.", ex.Message));
        }

        return info;
    }

    /// <summary>
    /// Carga una solicitud a partir de un indice
    /// </summary>
    /// <param name="id">Indice del registro a cargar</param>
    /// <param name="cs">La cadena de conexión al servidor</param>
    /// <returns>Objeto CLS_solicitudInfo con los datos de la solicitud</returns>
    public CLS_SolicitudInfo Load(int id, string cs)
    {
        // Same lookup as Load(long) but against the given connection string cs instead of
        // ConnectionString, returning null rather than throwing when the id matches no row.
        DataTable tabla;
        CLS_SolicitudInfo info;

        try
        {
            // The table name still comes from MasterData, so the database reached through cs must
            // contain a table with the same name.
            _tableName = MasterData.GetHeaderTableName(StringResources.a(87576830));

            if (!string.IsNullOrEmpty(_tableName))
            {
                tabla = SqlHelper.ExecuteDatatable(string.Format("SELECT * FROM {0} ROW WHERE ROW.ID={1} ", _tableName, id), cs);
                if (tabla != null)
                {
                    if (tabla.Rows.Count > 0)
                    {
                        // A missing row or a null table yields info = null; only a failure to
                        // resolve the table name or a query error is thrown.
                        info = Load(tabla.Rows[0]);
                    }
                    else
                        info = null;
                }
                else
                    info = null;
            }
            else
                throw new Exception(string.Format("No se pudo obtener la descripción para {0}.", StringResources.a(87576830)));
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("Error al intentar cargar la información de la solicitud: {0}.", ex.Message));
        }

        return info;
    }

    /// <summary>
    /// Carga una solicitud a partir de un registro
    /// </summary>
    /// <param name="row">Registro a cargar</param>
    /// <returns>Objeto CLS_solicitudInfo con los datos de la solicitud</returns>
    public CLS_SolicitudInfo Load(DataRow row)
    {
        // Maps one row to a new CLS_SolicitudInfo. Every column named below must exist in the
        // row's table, or the indexer throws and the whole load fails; DBNull values leave the
        // object's default for that property.
        CLS_SolicitudInfo info;

        try
        {
            if (row != null)
            {
                info = new CLS_SolicitudInfo();

                // Numeric and date columns go through ToString() and Parse, so DateTime.Parse
                // reads the text with the current culture and a value that does not parse aborts
                // the whole row.
                if (row["ID"] != DBNull.Value)
                    info.Id = int.Parse(row["ID"].ToString());

                if (row["FCH_Solicitud"] != DBNull.Value)
                    info.FechaSolicitud = DateTime.Parse(row["FCH_Solicitud"].ToString());

                if (row["FCH_Desde"] != DBNull.Value)
                    info.FechaInicial = DateTime.Parse(row["FCH_Desde"].ToString());

                if (row["FCH_Hasta"] != DBNull.Value)
                    info.FechaFinal = DateTime.Parse(row["FCH_Hasta"].ToString());

                if (row["RFC_Solicitante"] != DBNull.Value)
                    info.RFCSolicitante = row["RFC_Solicitante"].ToString();

                if (row["RFC_Emisor"] != DBNull.Value)
                    info.RFCEmisor = row["RFC_Emisor"].ToString();

                if (row["RFC_Receptor"] != DBNull.Value)
                    info.RFCReceptor = row["RFC_Receptor"].ToString();

                if (row["TipoSolicitud"] != DBNull.Value)
                    info.TipoSolicitud = row["TipoSolicitud"].ToString();

                if (row["IdSolicitud"] != DBNull.Value)
                    info.IdSolicitud = row["IdSolicitud"].ToString();

                if (row["COD_Estatus"] != DBNull.Value)
                    info.CodEstatus = row["COD_Estatus"].ToString();

                if (row["Mensaje"] != DBNull.Value)
                    info.Mensaje = row["Mensaje"].ToString();

                if (row["NumVerificacionesSAT"] != DBNull.Value)
                    info.NumVerificaciones = int.Parse(row["NumVerificacionesSAT"].ToString());

                // Enum.Parse accepts the numeric code as text, so "5" becomes the Estatus member
                // with value 5; a number with no member still parses, and then GetName returns
                // null.
                if (row["COD_EstatusAuditaNET"] != DBNull.Value)
                {
                    info.EstatusAuditaNET = (LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess.CLS_SolicitudInfo.Estatus)System.Enum.Parse(typeof(LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess.CLS_SolicitudInfo.Estatus), row["COD_EstatusAuditaNET"].ToString());
                    // The description starts as the member name and is later extended for queued
                    // requests.
                    info.DescEstatusAuditaNET = System.Enum.GetName(typeof(LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess.CLS_SolicitudInfo.Estatus), info.EstatusAuditaNET);

                    // For example, a row in EsperaDescarga with ORDEN_Cola 3 gives the description
                    // "EsperaDescarga en posición #3 de la cola.".
                    if (info.EstatusAuditaNET == CLS_SolicitudInfo.Estatus.EsperaDescarga && row["ORDEN_Cola"] != DBNull.Value)
                        info.DescEstatusAuditaNET += string.Format(" en posición #{0} de la cola.", row["ORDEN_Cola"].ToString());
                }

                // Read separately from the status so that PrioridadEnCola is filled for every
                // status, not only the waiting one.
                if (row["ORDEN_Cola"] != DBNull.Value)
                    info.PrioridadEnCola = int.Parse(row["ORDEN_Cola"].ToString());

                // Convert.ToBoolean takes the raw cell value, so a numeric 0 or 1 maps directly to
                // false or true.
                if (row["ImportClientes"] != DBNull.Value)
                    info.ImportClients = Convert.ToBoolean(row["ImportClientes"]);

                if (row["ImportEmpleados"] != DBNull.Value)
                    info.ImportEmployes = Convert.ToBoolean(row["ImportEmpleados"]);

                if (row["ImportProductos"] != DBNull.Value)
                    info.ImportProducts = Convert.ToBoolean(row["ImportProductos"]);

                if (row["ImportProveedores"] != DBNull.Value)
                    info.ImportSuppliers = Convert.ToBoolean(row["ImportProveedores"]);

                if (row["ImportEmpleadoVendeProducto"] != DBNull.Value)
                    info.ImportEmployesProduct = Convert.ToBoolean(row["ImportEmpleadoVendeProducto"]);

                if (row["ImportClienteVendeProducto"] != DBNull.Value)
                    info.ImportSuplierProduct = Convert.ToBoolean(row["ImportClienteVendeProducto"]);

                if (row["Overwrite"] != DBNull.Value)
                    info.Overwrite = Convert.ToBoolean(row["Overwrite"]);

                if (row["KeepFiles"] != DBNull.Value)
                    info.KeepFiles = Convert.ToBoolean(row["KeepFiles"]);

                // NumeroCFDIs is parsed as int like the other counters; a value over int.MaxValue
                // throws and aborts the row.
                if (row["NumeroCFDIs"] != DBNull.Value)
                    info.NumeroCFDIs = int.Parse(row["NumeroCFDIs"].ToString());

                if (row["VerReporte"] != DBNull.Value)
                    info.VerReporte = Convert.ToBoolean(row["VerReporte"]);
            }
            else
                throw new Exception("No se recibio el objeto con los datos de la solicitud.");
        }
        catch (System.Exception ex)
        {
            throw new Exception(string.Format("Error al intentar cargar la información de la solicitud: {0}.", ex.Message));
        }

        return info;
    }

    /// <summary>
    /// Same mapping as Load(DataRow) into CLS_SolicitudInfo02, plus a label, a display colour and
    /// the direction of the request, for use by the web form.
    /// </summary>
    public CLS_SolicitudInfo02 v3_3_Load_WebForm(DataRow row)
    {
        CLS_SolicitudInfo02 info;
        int status;

        try
        {
            if (row != null)
            {
                info = new CLS_SolicitudInfo02();

                if (row["ID"] != DBNull.Value)
                    info.Id = int.Parse(row["ID"].ToString());

                if (row["FCH_Solicitud"] != DBNull.Value)
                    info.FechaSolicitud = DateTime.Parse(row["FCH_Solicitud"].ToString());

                if (row["FCH_Desde"] != DBNull.Value)
                    info.FechaInicial = DateTime.Parse(row["FCH_Desde"].ToString());

                if (row["FCH_Hasta"] != DBNull.Value)
                    info.FechaFinal = DateTime.Parse(row["FCH_Hasta"].ToString());

                if (row["RFC_Solicitante"] != DBNull.Value)
                    info.RFCSolicitante = row["RFC_Solicitante"].ToString();

                // The direction label follows whichever RFC column is not null; when both are set,
                // the receptor block runs second, so "Recibidos" wins, and when neither is set the
                // label keeps its default.
                if (row["RFC_Emisor"] != DBNull.Value)
                {
                    info.RFCEmisor = row["RFC_Emisor"].ToString();
                    info.TipoComprobanteSolicitud = "Emitidos";
                }

                if (row["RFC_Receptor"] != DBNull.Value)
                {
                    info.RFCReceptor = row["RFC_Receptor"].ToString();
                    info.TipoComprobanteSolicitud = "Recibidos";
                }

                if (row["TipoSolicitud"] != DBNull.Value)
                    info.TipoSolicitud = row["TipoSolicitud"].ToString();

                if (row["IdSolicitud"] != DBNull.Value)
                    info.IdSolicitud = row["IdSolicitud"].ToString();

                if (row["COD_Estatus"] != DBNull.Value)
                    info.CodEstatus = row["COD_Estatus"].ToString();

                if (row["Mensaje"] != DBNull.Value)
                    info.Mensaje = row["Mensaje"].ToString();

                if (row["NumVerificacionesSAT"] != DBNull.Value)
                    info.NumVerificaciones = int.Parse(row["NumVerificacionesSAT"].ToString());

                if (row["COD_EstatusAuditaNET"] != DBNull.Value)
                {
                    // The grouping below works on raw numeric codes rather than on Estatus
                    // members, so renumbering the enum does not change it; text that is not
                    // numeric throws here before Enum.Parse runs.
                    status = Convert.ToInt32(row["COD_EstatusAuditaNET"].ToString());
                    // Codes with no case, for example 22, leave EstatusGeneral and ColorStatus at
                    // their defaults. Example: code 19 gives "En Proceso" with "#0029BF", and code
                    // 12 gives "Completado" with "#339900".
                    switch (status)
                    {
                        case 0:
                        case 1:
                        case 2:
                            info.EstatusGeneral = "Cancelado";
                            info.ColorStatus = "#000000";
                            break;
                        case 3:
                        case 7:
                        case 8:
                        case 9:
                        case 10:
                        case 15:
                        case 16:
                        case 17:
                        case 20:
                            info.EstatusGeneral = "Error";
                            info.ColorStatus = "#D46600";
                            break;
                        case 11:
                        case 19:
                            info.EstatusGeneral = "En Proceso";
                            info.ColorStatus = "#0029BF";
                            break;
                        case 4:
                        case 5:
                        case 6:
                        case 12:
                        case 13:
                        case 14:
                        case 18:
                        case 21:
                            info.EstatusGeneral = "Completado";
                            info.ColorStatus = "#339900";
                            break;
                    }

                    // Parsed against CLS_SolicitudInfo02.Estatus, not the enum nested in
                    // CLS_SolicitudInfo; the EsperaDescarga check below compares against this
                    // enum.
                    info.EstatusAuditaNET = (CLS_SolicitudInfo02.Estatus)System.Enum.Parse(typeof(CLS_SolicitudInfo02.Estatus), row["COD_EstatusAuditaNET"].ToString());
                    info.DescEstatusAuditaNET = System.Enum.GetName(typeof(CLS_SolicitudInfo02.Estatus), info.EstatusAuditaNET);

                    if (info.EstatusAuditaNET == CLS_SolicitudInfo02.Estatus.EsperaDescarga && row["ORDEN_Cola"] != DBNull.Value)
                        info.DescEstatusAuditaNET += string.Format(" en posición #{0} de la cola.", row["ORDEN_Cola"].ToString());
                }

                if (row["ORDEN_Cola"] != DBNull.Value)
                    info.PrioridadEnCola = int.Parse(row["ORDEN_Cola"].ToString());

                if (row["ImportClientes"] != DBNull.Value)
                    info.ImportClients = Convert.ToBoolean(row["ImportClientes"]);

                if (row["ImportEmpleados"] != DBNull.Value)
                    info.ImportEmployes = Convert.ToBoolean(row["ImportEmpleados"]);

                if (row["ImportProductos"] != DBNull.Value)
                    info.ImportProducts = Convert.ToBoolean(row["ImportProductos"]);

                if (row["ImportProveedores"] != DBNull.Value)
                    info.ImportSuppliers = Convert.ToBoolean(row["ImportProveedores"]);

                if (row["ImportEmpleadoVendeProducto"] != DBNull.Value)
                    info.ImportEmployesProduct = Convert.ToBoolean(row["ImportEmpleadoVendeProducto"]);

                if (row["ImportClienteVendeProducto"] != DBNull.Value)
                    info.ImportSuplierProduct = Convert.ToBoolean(row["ImportClienteVendeProducto"]);

                if (row["Overwrite"] != DBNull.Value)
                    info.Overwrite = Convert.ToBoolean(row["Overwrite"]);

                if (row["KeepFiles"] != DBNull.Value)
                    info.KeepFiles = Convert.ToBoolean(row["KeepFiles"]);

                if (row["NumeroCFDIs"] != DBNull.Value)
                    info.NumeroCFDIs = int.Parse(row["NumeroCFDIs"].ToString());

                if (row["VerReporte"] != DBNull.Value)
                    info.VerReporte = Convert.ToBoolean(row["VerReporte"]);
            }
            else
                throw new Exception("No se recibio el objeto con los datos de la solicitud.");
        }
        catch (System.Exception ex)
        {
            throw new Exception(string.Format("Error al intentar cargar la información de la solicitud: {0}.", ex.Message));
        }

        return info;
    }

    /// <summary>
    /// Returns every request whose COD_EstatusAuditaNET is one of the given codes, joined by OR. An
    /// empty array adds no WHERE clause and returns every row, and a null array throws in the
    /// foreach and is wrapped.
    /// </summary>
    public List<CLS_SolicitudInfo> Load(int[] estatus)
    {
        List<CLS_SolicitudInfo> solicitudes;
        DataTable tabla;
        string strWHERE0, strWHERE1;

        try
        {
            // Re-resolving here keeps the shared field current for the methods that do not resolve
            // it themselves.
            _tableName = MasterData.GetHeaderTableName(StringResources.a(87576830));

            if (!string.IsNullOrEmpty(_tableName))
            {
                solicitudes = new List<CLS_SolicitudInfo>();

                strWHERE0 = string.Format("SELECT * FROM {0} R ", _tableName);
                strWHERE1 = string.Empty;

                // The first term has an empty prefix and every later one gets "OR". For {4, 5} the
                // clause becomes "\n R.COD_EstatusAuditaNET = 4\nOR R.COD_EstatusAuditaNET = 5".
                foreach (int e in estatus)
                    strWHERE1 += string.Format("\n{2} R.{0} = {1}",
                        "COD_EstatusAuditaNET", e,
                        (!string.IsNullOrEmpty(strWHERE1) ? "OR" : string.Empty));

                // Appended only when at least one code was given, which is why an empty array
                // selects the whole table.
                if (!string.IsNullOrEmpty(strWHERE1))
                    strWHERE0 += string.Format("\nWHERE {0}", strWHERE1);

                tabla = SqlHelper.ExecuteDatatable(strWHERE0, ConnectionString);

                // A null table yields an empty list; one row that fails to map aborts the whole
                // call rather than being skipped.
                if (tabla != null)
                {
                    foreach (DataRow row in tabla.Rows)
                        solicitudes.Add(Load(row));
                }
            }
            else
                throw new Exception(string.Format("No se pudo obtener la descripción para {0}.", StringResources.a(87576830)));
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("Error al intentar cargar la información de las solicitudes: {0}.", ex.Message));
        }

        return solicitudes;
    }

    /// <summary>
    /// Same filter as Load(int[]), with each row mapped by v3_3_Load_WebForm(DataRow), so the
    /// results carry EstatusGeneral, ColorStatus and TipoComprobanteSolicitud.
    /// </summary>
    public List<CLS_SolicitudInfo02> v3_3_Load_WebForm(int[] estatus)
    {
        List<CLS_SolicitudInfo02> solicitudes;
        DataTable tabla;
        string strWHERE0, strWHERE1;

        try
        {
            _tableName = MasterData.GetHeaderTableName(StringResources.a(87576830));

            if (!string.IsNullOrEmpty(_tableName))
            {
                solicitudes = new List<CLS_SolicitudInfo02>();

                strWHERE0 = string.Format("SELECT * FROM {0} R ", _tableName);
                strWHERE1 = string.Empty;

                // Produces the same OR chain as in Load(int[]); a change to one filter should be
                // made in both.
                foreach (int e in estatus)
                    strWHERE1 += string.Format("\n{2} R.{0} = {1}",
                        "COD_EstatusAuditaNET", e,
                        (!string.IsNullOrEmpty(strWHERE1) ? "OR" : string.Empty));

                if (!string.IsNullOrEmpty(strWHERE1))
                    strWHERE0 += string.Format("\nWHERE {0}", strWHERE1);

                tabla = SqlHelper.ExecuteDatatable(strWHERE0, ConnectionString);

                if (tabla != null)
                {
                    foreach (DataRow row in tabla.Rows)
                        solicitudes.Add(v3_3_Load_WebForm(row));
                }
            }
            else
                throw new Exception(string.Format("No se pudo obtener la descripción para {0}.", StringResources.a(87576830)));
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("Error al intentar cargar la información de las solicitudes: {0}.", ex.Message));
        }

        return solicitudes;
    }

    /// <summary>
    /// Selects the requests whose FCH_Solicitud falls between the two dates, with BETWEEN including
    /// both ends; the time of day of the arguments is dropped by the "yyyy-MM-dd" format.
    /// </summary>
    public List<CLS_SolicitudInfo> Load(DateTime fechaSolicitud, DateTime fechaSolicitud2)
    {
        List<CLS_SolicitudInfo> solicitudes;
        DataTable tabla;

        try
        {
            _tableName = MasterData.GetHeaderTableName(StringResources.a(87576830));

            if (!string.IsNullOrEmpty(_tableName))
            {
                solicitudes = new List<CLS_SolicitudInfo>();

                // Dates are written as fixed "yyyy-MM-dd" literals rather than culture text, so
                // the filter does not depend on the thread culture; if the first date is after the
                // second, BETWEEN matches no rows and the list comes back empty.
                tabla = SqlHelper.ExecuteDatatable(string.Format("SELECT * FROM {0} R WHERE " +
                    "R.{1} BETWEEN '{2}' AND '{3}'",
                    _tableName, "FCH_Solicitud", fechaSolicitud.ToString("yyyy-MM-dd"), fechaSolicitud2.ToString("yyyy-MM-dd")),
                    ConnectionString);
                // As in the other list loaders, a null table gives an empty list and any row that
                // fails to map aborts the call.
                if (tabla != null)
                {
                    foreach (DataRow row in tabla.Rows)
                    {
                        solicitudes.Add(Load(row));
                    }
                }
            }
            else
                throw new Exception(string.Format("No se pudo obtener la descripción para {0}.", StringResources.a(87576830)));
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("Error al intentar cargar la información de las solicitudes: {0}.", ex.Message));
        }
        return solicitudes;
    }

    /// <summary>
    /// Runs one SQL batch built from nine format strings, each ending with separador, that uses the
    /// request's status code and Id together with the ORDEN_Cola and COD_EstatusAuditaNET columns.
    /// It returns the first cell of the resulting table, or 0 when there is no table, no row or a
    /// DBNull.
    /// </summary>
    public int UpdateEstatus(CLS_SolicitudInfo solicitud)
    {
        DataTable tabla;
        int returnValue;
        string separador;

        try
        {
            // Passed into every segment so that the statements reach the server as one batch.
            separador = StringResources.a(87675782);

            // Uses _tableName as it stands, so the constructor or a Load call must already have
            // resolved it; a null solicitud throws at the status cast and is wrapped.
            tabla = SqlHelper.ExecuteDatatable(string.Empty +
                string.Format(StringResources.a(87675818), separador) +
                string.Format(StringResources.a(87675790), separador) +
                string.Format(StringResources.a(87788733), _tableName, "ORDEN_Cola", "COD_EstatusAuditaNET", (int)solicitud.EstatusAuditaNET, solicitud.Id, separador) +
                string.Format(StringResources.a(87788758), _tableName, "ORDEN_Cola", solicitud.Id, separador) +
                string.Format(StringResources.a(87674887), separador) +
                string.Format(StringResources.a(87674980), separador) +
                string.Format(StringResources.a(87674966), separador) +
                string.Format(StringResources.a(87674956), separador) +
                string.Format(StringResources.a(87675050), separador)
                , ConnectionString);

            if (tabla != null)
            {
                // Zero is returned both when the batch yields nothing and when it yields 0, so
                // callers cannot tell those two cases apart.
                if (tabla.Rows.Count == 0)
                    returnValue = 0;
                else
                    returnValue = (tabla.Rows[0][0] == DBNull.Value ? 0 : Convert.ToInt32(tabla.Rows[0][0]));
            }
            else
                returnValue = 0;
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("Error al intentar actualizar el estatus de una solicitud: {0}.", ex.Message));
        }
        return returnValue;
    }

    /// <summary>
    /// Runs a batch with the same opening and closing segments as UpdateEstatus, applied to the
    /// request id with ORDEN_Cola, and with the fixed codes 10 and 17 on COD_EstatusAuditaNET. It
    /// returns nothing, so a batch that changes no rows cannot be told from one that succeeds.
    /// </summary>
    public void ContadorVerificaciones(int id)
    {
        string separador;

        try
        {
            separador = StringResources.a(87675782);

            // Like UpdateEstatus, this depends on _tableName already holding the resolved name.
            SqlHelper.ExecuteNonQuery(string.Empty +
                string.Format(StringResources.a(87675818), separador) +
                string.Format(StringResources.a(87675790), separador) +
                string.Format(StringResources.a(87788803), _tableName, "ORDEN_Cola", id, separador) +
                string.Format(StringResources.a(87788888), _tableName, "ORDEN_Cola", "COD_EstatusAuditaNET", 10, 17, separador) +
                string.Format(StringResources.a(87674887), separador) +
                string.Format(StringResources.a(87674980), separador) +
                string.Format(StringResources.a(87674966), separador) +
                string.Format(StringResources.a(87674956), separador) +
                string.Format(StringResources.a(87675050), separador)
                , ConnectionString);
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("Error al ContadorVerificaciones: {0}.", ex.Message));
        }
    }

    /// <summary>Carga la solicitud de un proceso</summary>
    /// <param name="solicitud">Objeto CLS_SolicitudInfo</param>
    /// <returns>DataTable</returns>
    public DataTable Loadsolicitudquery(CLS_SolicitudInfo solicitud)
    {
        // Builds a SELECT from three format segments and returns SqlHelper's table as is, which
        // may be null or empty.
        DataTable result = null;
        string procesoTableName;
        try
        {
            // Resolves a second table name from a key built by nested formatting; an empty result
            // is thrown as an error before any SQL runs.
            procesoTableName = MasterData.GetHeaderTableName(string.Format(StringResources.a(87712992), StringResources.a(87789048)));
            if (string.IsNullOrEmpty(procesoTableName))
                throw new Exception(StringResources.a(87789032));

            result = SqlHelper.ExecuteDatatable(string.Empty +
                string.Format(StringResources.a(87786038), new object[]
                {
                    StringResources.a(87609737), StringResources.a(87612991), StringResources.a(87614186), "RFC_Emisor",
                    StringResources.a(87609748), StringResources.a(87683018), StringResources.a(87613968), "RFC_Receptor",
                    StringResources.a(87614151), StringResources.a(87682076), StringResources.a(87609669), StringResources.a(87682166),
                    StringResources.a(87609791), StringResources.a(87619359), StringResources.a(87609832), StringResources.a(87613055),
                    StringResources.a(87616682), StringResources.a(87607243), StringResources.a(87580456), StringResources.a(87610883),
                    StringResources.a(87614128), StringResources.a(87603837), StringResources.a(87606712), StringResources.a(87682147),
                    string.Format(StringResources.a(87786235), StringResources.a(87616666)),
                    StringResources.a(87567625), StringResources.a(87616666), StringResources.a(87573335), StringResources.a(87616558)
                }) +
                string.Format(StringResources.a(87786187), new object[]
                {
                    _tableName, procesoTableName, StringResources.a(87595847), "ID",
                    StringResources.a(87616786), StringResources.a(87616702), StringResources.a(87723590)
                }) +
                string.Format(StringResources.a(87786338), solicitud.Id), ConnectionString);
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("Error al Loadsolicitudquery: {0}.", ex.Message));
        }
        return result;
    }

    /// <summary>
    /// Returns the ID of the first row that matches the request's fixed status conditions, its date
    /// range and its non-empty RFC and type fields, or 0 when nothing matches. Which row comes
    /// first among several matches is left to the order the database returns them in.
    /// </summary>
    public int BuscarSolicitudExistente(CLS_SolicitudInfo solicitud)
    {
        string strQuery, strWHERE;
        DataTable tabla;
        int returnValue;

        try
        {
            // Like the other non-loading methods, this relies on _tableName already being
            // resolved.
            strQuery = string.Format(StringResources.a(87786308), _tableName);
            strWHERE = string.Empty;

            // Four conditions on COD_EstatusAuditaNET, with codes 3, 11, 1 and 19, are always
            // added; the first, the two middle ones and the last use different format keys, so
            // they must stay in this order.
            strWHERE += string.Format(StringResources.a(87786410), "COD_EstatusAuditaNET", 3);
            strWHERE += string.Format(StringResources.a(87786374), "COD_EstatusAuditaNET", 11);
            strWHERE += string.Format(StringResources.a(87786374), "COD_EstatusAuditaNET", 1);
            strWHERE += string.Format(StringResources.a(87786480), "COD_EstatusAuditaNET", 19);

            // Optional filters are added only for non-empty values, with single quotes doubled, so
            // a value such as O'X is sent as O''X inside the literal.
            if (!string.IsNullOrEmpty(solicitud.RFCEmisor))
                strWHERE += string.Format(StringResources.a(87786477), "RFC_Emisor", solicitud.RFCEmisor.Replace("'", "''"));

            if (!string.IsNullOrEmpty(solicitud.RFCReceptor))
                strWHERE += string.Format(StringResources.a(87786477), "RFC_Receptor", solicitud.RFCReceptor.Replace("'", "''"));

            // Both date bounds are always added in "yyyy-MM-dd" form, so the time of day of the
            // request does not affect the match.
            strWHERE += string.Format(StringResources.a(87786459), "FCH_Desde", solicitud.FechaInicial.ToString("yyyy-MM-dd"));
            strWHERE += string.Format(StringResources.a(87786459), "FCH_Hasta", solicitud.FechaFinal.ToString("yyyy-MM-dd"));

            if (!string.IsNullOrEmpty(solicitud.TipoSolicitud))
                strWHERE += string.Format(StringResources.a(87786459), "TipoSolicitud", solicitud.TipoSolicitud.Replace("'", "''"));

            if (!string.IsNullOrEmpty(solicitud.RFCSolicitante))
                strWHERE += string.Format(StringResources.a(87786459), "RFC_Solicitante", solicitud.RFCSolicitante.Replace("'", "''"));

            // The status conditions make strWHERE non-empty on every call, so the conditions are
            // always appended.
            if (!string.IsNullOrEmpty(strWHERE))
                strQuery += strWHERE;

            tabla = SqlHelper.ExecuteDatatable(strQuery, ConnectionString);

            // Reads the "ID" column by name; the result set must include it, or the indexer throws
            // and the error is wrapped.
            if (tabla != null && tabla.Rows.Count > 0)
                returnValue = Convert.ToInt32(tabla.Rows[0]["ID"].ToString());
            else
                returnValue = 0;
        }
        catch (Exception ex)
        {
            // Unlike the other methods, the message prefix here comes from a StringResources.a
            // key, with ex.Message as its single argument.
            throw new Exception(string.Format(StringResources.a(87785526), ex.Message));
        }

        return returnValue;
    }
}
