/*
 * Stores and loads verification records kept as one header row plus package detail rows, with
 * table names resolved through CLS_MAESTRA under the key "Verificacion". The constructor reads the
 * global system connection string and resolves both table names only when that string is
 * non-empty; otherwise the connection string, Master and both names stay null. Writes turn a
 * CLS_VerificacionInfo into typed header column values plus one row per package, then hand them to
 * the book insert or update helper. Reads query the header table, map the first row with
 * MapVerification, and then fetch its packages through GetPackages and MapPackage.
 */
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.PROCNASA.DataAccess;
using System;
using System.Collections.Generic;
using System.Data;
using FieldType = LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType;


internal sealed class VerificationRepository
{
    /// <summary>
    /// Set only by the constructor or SetConnectionString. Every query and write reads it through
    /// GetConnectionString, so changing it redirects all later calls.
    /// </summary>
    private string connectionString;
    /// <summary>
    /// Public, and created only when the system connection string is non-empty, so it can be null
    /// after construction.
    /// </summary>
    public CLS_MAESTRA Master;
    private string headerTableName;
    private string detailTableName;

    public VerificationRepository()
    {
        // When this is skipped, both table names stay null, so the read methods throw their "table
        // name" exception.
        if (!string.IsNullOrEmpty(LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString))
        {
            this.SetConnectionString(LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString);
            this.Master = new CLS_MAESTRA();
            this.headerTableName = this.Master.GetHeaderTableName("Verificacion");
            this.detailTableName = this.Master.GetDetailTableName("Verificacion");
        }
    }

    public string GetConnectionString()
    {
        return this.connectionString;
    }

    public void SetConnectionString(string Value)
    {
        this.connectionString = Value;
    }

    /// <summary>
    /// Builds nine header columns in a fixed order. NumeroCFDIs and EstatusAuditaNET are converted
    /// with ToString and tagged Numeric. The method returns whatever integer the insert helper
    /// reports.
    /// </summary>
    public int InsertVerification(CLS_VerificacionInfo Info)
    {
        List<List<CLS_FieldValues>> packageRows;
        List<CLS_FieldValues> headerFields;
        int returnCode;
        try
        {
            if (Info != null)
            {
                headerFields = new List<CLS_FieldValues>();
                headerFields.Add(new CLS_FieldValues("IdSolicitud", Info.IdSolicitud, FieldType.NVarchar));
                headerFields.Add(new CLS_FieldValues("RFCSolicitante", Info.RFCSolicitante, FieldType.NVarchar));
                headerFields.Add(new CLS_FieldValues("IdsPaquete", Info.IdsPaquete, FieldType.NVarchar));
                headerFields.Add(new CLS_FieldValues("NumeroCFDIs", Info.NumeroCFDIs.ToString(), FieldType.Numeric));
                headerFields.Add(new CLS_FieldValues("EstadoSolicitud", Info.EstadoSolicitud, FieldType.NVarchar));
                headerFields.Add(new CLS_FieldValues("CodigoEstadoSolicitud", Info.CodigoEstadoSolicitud, FieldType.NVarchar));
                headerFields.Add(new CLS_FieldValues("CodEstatus", Info.CodEstatus, FieldType.NVarchar));
                headerFields.Add(new CLS_FieldValues("Mensaje", Info.Mensaje, FieldType.NVarchar));
                headerFields.Add(new CLS_FieldValues("EstatusAuditaNET", Info.EstatusAuditaNET.ToString(), FieldType.Numeric));
                // A null Paquetes sends null detail rows, while an empty list sends an empty
                // collection, so the helper sees two distinct cases. Each package becomes a
                // single-column row holding only IdPaquete.
                packageRows = new List<List<CLS_FieldValues>>();
                if (Info.Paquetes != null)
                {
                    foreach (CLS_PaqueteInfo item in Info.Paquetes)
                    {
                        List<CLS_FieldValues> packageRow = new List<CLS_FieldValues>();
                        packageRow.Add(new CLS_FieldValues("IdPaquete", item.IdPaquete, FieldType.NVarchar));
                        packageRows.Add(packageRow);
                    }
                }
                else
                {
                    packageRows = null;
                }
                returnCode = Functions.InsertinBook("Verificacion", headerFields, packageRows, this.GetConnectionString());
                return returnCode;
            }
            // This exception is raised inside the try, so the catch below wraps it too, and
            // callers see it behind the method label.
            throw new Exception("No se seleccionó la información correcta de Verificacion a guardar.");
        }
        catch (Exception ex)
        {
            // Each failure is rethrown as a plain Exception carrying only the inner message text.
            // The original exception is not attached as InnerException, so its type and stack are
            // not passed on.
            throw new Exception($"Verificación .a(CLS_CertificadosDevoluciones_eBOOKInfo Info) - {ex.Message}");
        }
    }

    /// <summary>
    /// Mirrors InsertVerification field for field, except that EstatusAuditaNET is sent as
    /// NVarchar. The row to change is identified by Info.Id.
    /// </summary>
    public int UpdateVerification(CLS_VerificacionInfo Info)
    {
        List<List<CLS_FieldValues>> packageRows;
        List<CLS_FieldValues> headerFields;
        int returnCode;
        try
        {
            if (Info != null)
            {
                headerFields = new List<CLS_FieldValues>();
                headerFields.Add(new CLS_FieldValues("IdSolicitud", Info.IdSolicitud, FieldType.NVarchar));
                headerFields.Add(new CLS_FieldValues("RFCSolicitante", Info.RFCSolicitante, FieldType.NVarchar));
                headerFields.Add(new CLS_FieldValues("IdsPaquete", Info.IdsPaquete, FieldType.NVarchar));
                headerFields.Add(new CLS_FieldValues("NumeroCFDIs", Info.NumeroCFDIs.ToString(), FieldType.Numeric));
                headerFields.Add(new CLS_FieldValues("EstadoSolicitud", Info.EstadoSolicitud, FieldType.NVarchar));
                headerFields.Add(new CLS_FieldValues("CodigoEstadoSolicitud", Info.CodigoEstadoSolicitud, FieldType.NVarchar));
                headerFields.Add(new CLS_FieldValues("CodEstatus", Info.CodEstatus, FieldType.NVarchar));
                headerFields.Add(new CLS_FieldValues("Mensaje", Info.Mensaje, FieldType.NVarchar));
                headerFields.Add(new CLS_FieldValues("EstatusAuditaNET", Info.EstatusAuditaNET.ToString(), FieldType.NVarchar));
                packageRows = new List<List<CLS_FieldValues>>();
                if (Info.Paquetes != null)
                {
                    foreach (CLS_PaqueteInfo item in Info.Paquetes)
                    {
                        List<CLS_FieldValues> packageRow = new List<CLS_FieldValues>();
                        packageRow.Add(new CLS_FieldValues("IdPaquete", item.IdPaquete, FieldType.NVarchar));
                        packageRows.Add(packageRow);
                    }
                }
                else
                {
                    packageRows = null;
                }
                // Info.Id is passed as the key of the existing header; a new CLS_VerificacionInfo
                // with Id 0 would pass 0.
                returnCode = Functions.UpdateinBook("Verificacion", headerFields, packageRows, Info.Id, this.GetConnectionString());
                return returnCode;
            }
            throw new Exception("No se seleccionó la información correcta de Verificacion a guardar.");
        }
        catch (Exception ex)
        {
            throw new Exception($"Verificacion .b(CLS_CertificadosDevoluciones_eBOOKInfo Info) - {ex.Message}");
        }
    }

    public CLS_VerificacionInfo GetVerificationById(long Id)
    {
        DataTable table;
        try
        {
            // An empty header table name means the constructor skipped resolution, so the method
            // throws instead of building a query.
            if (!string.IsNullOrEmpty(this.headerTableName))
            {
                // Id is a long, so it is written as digits directly into the SQL text. Only the
                // first returned row is mapped.
                table = SqlHelper.ExecuteDatatable($"select * from {this.headerTableName} where Id = {Id}", this.GetConnectionString());
                if (table != null)
                {
                    if (table.Rows.Count > 0)
                    {
                        return this.MapVerification(table.Rows[0]);
                    }
                }
                // A null table and an empty result both yield null rather than an exception.
                return null;
            }
            throw new Exception(string.Format("No se localizó el nombre de la tabla {0}", "Verificacion"));
        }
        catch (Exception ex)
        {
            throw new Exception($"Verificación .a(long Id) - {ex.Message}");
        }
    }

    /// <summary>
    /// Copies each header column into a new CLS_VerificacionInfo and parses Id, NumeroCFDIs and
    /// EstatusAuditaNET with int.Parse. Empty or non-numeric text in those columns therefore
    /// throws, and the error is rewrapped below. The DataRow indexer also throws for a missing
    /// column, so the row must come from a query that returns all these columns.
    /// </summary>
    public CLS_VerificacionInfo MapVerification(DataRow DR)
    {
        try
        {
            if (DR != null)
            {
                CLS_VerificacionInfo verificacion = new CLS_VerificacionInfo();
                if (DR["Id"] != null)
                {
                    verificacion.Id = int.Parse(DR["Id"].ToString());
                }
                if (DR["IdSolicitud"] != null)
                {
                    verificacion.IdSolicitud = DR["IdSolicitud"].ToString();
                }
                if (DR["RFCSolicitante"] != null)
                {
                    verificacion.RFCSolicitante = DR["RFCSolicitante"].ToString();
                }
                if (DR["IdsPaquete"] != null)
                {
                    verificacion.IdsPaquete = DR["IdsPaquete"].ToString();
                }
                if (DR["NumeroCFDIs"] != null)
                {
                    verificacion.NumeroCFDIs = int.Parse(DR["NumeroCFDIs"].ToString());
                }
                if (DR["EstadoSolicitud"] != null)
                {
                    verificacion.EstadoSolicitud = DR["EstadoSolicitud"].ToString();
                }
                if (DR["CodigoEstadoSolicitud"] != null)
                {
                    verificacion.CodigoEstadoSolicitud = DR["CodigoEstadoSolicitud"].ToString();
                }
                if (DR["CodEstatus"] != null)
                {
                    verificacion.CodEstatus = DR["CodEstatus"].ToString();
                }
                if (DR["Mensaje"] != null)
                {
                    verificacion.Mensaje = DR["Mensaje"].ToString();
                }
                if (DR["EstatusAuditaNET"] != null)
                {
                    verificacion.EstatusAuditaNET = int.Parse(DR["EstatusAuditaNET"].ToString());
                }
                // Packages are loaded only for a positive Id. A row with Id 0 leaves Paquetes at
                // whatever a new CLS_VerificacionInfo holds.
                if (verificacion.Id > 0)
                {
                    verificacion.Paquetes = this.GetPackages(verificacion.Id);
                }
                return verificacion;
            }
            throw new Exception("No se seleccionó el DataRow válido.");
        }
        catch (Exception ex)
        {
            throw new Exception($"Verificación .a(long Id) - {ex.Message}");
        }
    }

    /// <summary>
    /// Returns null, not an empty list, when the detail table name is empty, the query returns no
    /// table, or no rows match. Otherwise it returns one CLS_PaqueteInfo per row, in the order the
    /// rows come back.
    /// </summary>
    private List<CLS_PaqueteInfo> GetPackages(long verificationId)
    {
        DataTable table;
        List<CLS_PaqueteInfo> result;
        try
        {
            if (!string.IsNullOrEmpty(this.detailTableName))
            {
                // Selects detail rows whose Id column equals verificationId, which is written into
                // the SQL as digits.
                table = SqlHelper.ExecuteDatatable($"select * from {this.detailTableName} where Id = {verificationId}", this.GetConnectionString());
                if (table != null)
                {
                    if (table.Rows.Count > 0)
                    {
                        List<CLS_PaqueteInfo> list = new List<CLS_PaqueteInfo>();
                        foreach (DataRow row in table.Rows)
                        {
                            list.Add(this.MapPackage(row));
                        }
                        result = list;
                        return result;
                    }
                }
                result = null;
                return result;
            }
            result = null;
        }
        catch (Exception ex)
        {
            // throw ex rethrows the same exception object but resets its stack trace to this
            // point.
            throw ex;
        }
        return result;
    }

    private CLS_PaqueteInfo MapPackage(DataRow row)
    {
        CLS_PaqueteInfo returnValue;
        try
        {
            CLS_PaqueteInfo paquete = new CLS_PaqueteInfo();
            // A DBNull IdPaquete becomes an empty string, so packages mapped here never carry
            // null. A missing IdPaquete column throws from the indexer.
            paquete.IdPaquete = ((!(row["IdPaquete"] != DBNull.Value)) ? string.Empty : row["IdPaquete"].ToString());
            returnValue = paquete;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        return returnValue;
    }

    public CLS_VerificacionInfo GetVerificationByRequestId(string requestId)
    {
        DataTable table;
        CLS_VerificacionInfo result;
        try
        {
            CLS_VerificacionInfo verificacion;

            // A null or empty requestId returns null at once, without touching the database.
            if (string.IsNullOrEmpty(requestId))
            {
                verificacion = null;
                result = verificacion;
            }
            else
            {
                if (!string.IsNullOrEmpty(this.headerTableName))
                {
                    // Single quotes are doubled before the value is placed inside the SQL literal,
                    // so a requestId of a'b is sent as 'a''b'. Ordering by Id descending means
                    // that, when several rows share the request id, the one with the highest Id is
                    // mapped.
                    table = SqlHelper.ExecuteDatatable($"select * from {this.headerTableName} where IdSolicitud = '{requestId.Replace("'", "''")}' order by Id desc", this.GetConnectionString());
                    if (table != null)
                    {
                        if (table.Rows.Count > 0)
                        {
                            verificacion = this.MapVerification(table.Rows[0]);
                            result = verificacion;
                            return result;
                        }
                    }
                    verificacion = null;
                    result = verificacion;
                    return result;
                }
                // Reached only when the header table name is empty; the catch below prefixes the
                // message.
                throw new Exception($"No se localizó el nombre de la tabla {"Verificacion"}");
            }
        }
        catch (Exception ex)
        {
            throw new Exception($"Verificación .a(long Id) - {ex.Message}");
        }
        return result;
    }

    /// <summary>
    /// Deletes header rows whose IdsPaquete_IdDetalle is null and whose IdsPaquete_IdMaestro equals
    /// that row's own Id; both column names are built by appending suffixes to "IdsPaquete". Any
    /// exception is caught and discarded, including a failure caused by a null table name, so
    /// callers get no signal of success or failure.
    /// </summary>
    public void ClearPackageIds()
    {
        try
        {
            string commandText = $"delete {this.headerTableName} where {"IdsPaquete"}_IdDetalle is null and {"IdsPaquete"}_IdMaestro = Id";
            SqlHelper.ExecuteNonQuery(commandText, this.GetConnectionString());
        }
        catch (Exception)
        {
        }
    }
}
