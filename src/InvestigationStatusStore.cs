/*
 * Reads and writes a status-history book through a header table whose name is looked up at run
 * time from a fixed book key. Each data method builds a fresh CLS_MAESTRA with the stored
 * connection string and resolves the header table name, storing it in the shared headerTableName
 * field. When that name is empty, the method stops with an empty or sentinel result. Rows read by
 * SQL become info objects through MapHistoryRow, and writes go through the book's InsertinBook and
 * UpdateinBook with a six-field list. SeedInitialHistory loads the history and, only when none
 * exists, copies rows from two other data sources by repeated inserts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

internal sealed class InvestigationStatusStore
{
    /// <summary>
    /// Created only in the constructor, and only when the global connection string is set;
    /// otherwise it stays null.
    /// </summary>
    public LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA dataLayer;
    /// <summary>
    /// Overwritten by every method that resolves the table, so it holds the name from the most
    /// recent lookup.
    /// </summary>
    private string headerTableName;
    /// <summary>
    /// Set only by the constructor; no method in this class reads it afterwards.
    /// </summary>
    private string detailTableName;
    private string connectionString;

    /// <summary>
    /// When the global connection string is empty, nothing is assigned and the connection string
    /// stays null until SetConnectionString is called.
    /// </summary>
    public InvestigationStatusStore()
    {
        if (!string.IsNullOrEmpty(LORVAVEX.EVRERA.GLOBAL.CONFIG.SystemConnectionString))
        {
            this.SetConnectionString(LORVAVEX.EVRERA.GLOBAL.CONFIG.SystemConnectionString);
            dataLayer = new LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA();
            headerTableName = dataLayer.GetHeaderTableName(StringResources.a(87610776));
            this.detailTableName = dataLayer.GetDetailTableName(StringResources.a(87610776));
        }
    }

    public string GetConnectionString()
    {
        return this.connectionString;
    }

    public void SetConnectionString(string value)
    {
        this.connectionString = value;
    }

    public List<LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Articulo69.CLS_HistorialEstatusInvestigacionArticulo69Info> LoadInvestigationHistory()
    {
        try
        {
            // The new CLS_MAESTRA gets the current connection string, so the table name is looked
            // up against the same database the query then uses.
            string tableName = new LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA() { ConnectionString = this.GetConnectionString() }.GetHeaderTableName(StringResources.a(87610776));
            List<LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Articulo69.CLS_HistorialEstatusInvestigacionArticulo69Info> history = new List<LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Articulo69.CLS_HistorialEstatusInvestigacionArticulo69Info>();
            // An empty table name yields an empty list rather than an error.
            if (!string.IsNullOrEmpty(tableName))
            {
                // The resolved name is formatted into the query text, and each returned row
                // becomes one info object in row order.
                DataTable table = LORVAVEX.EVRERA.DataAccess.SqlHelper.ExecuteDatatable(string.Format(StringResources.a(87747419), tableName), this.GetConnectionString());
                foreach (DataRow row in table.Rows)
                {
                    history.Add(this.MapHistoryRow(row));
                }
            }
            return history;
        }
        catch (Exception ex)
        {
            // Re-raises as a generic Exception carrying only the message, so callers cannot catch
            // by the original exception type; every method in this class does the same.
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Reads six columns, and a DBNull column leaves the matching property at the default of a new
    /// info object. A column missing from the row makes the indexer throw, which surfaces as a
    /// plain Exception.
    /// </summary>
    public LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Articulo69.CLS_HistorialEstatusInvestigacionArticulo69Info MapHistoryRow(DataRow row)
    {
        try
        {
            LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Articulo69.CLS_HistorialEstatusInvestigacionArticulo69Info info = new LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Articulo69.CLS_HistorialEstatusInvestigacionArticulo69Info();
            if (row[StringResources.a(87609713)] != DBNull.Value)
            {
                info.Id = Convert.ToInt32(row[StringResources.a(87609713)]);
            }
            if (row[StringResources.a(87608814)] != DBNull.Value)
            {
                info.RFC = Convert.ToString(row[StringResources.a(87608814)]);
            }
            if (row[StringResources.a(87610909)] != DBNull.Value)
            {
                info.Estatus = Convert.ToString(row[StringResources.a(87610909)]);
            }
            if (row[StringResources.a(87605642)] != DBNull.Value)
            {
                info.Tipo = Convert.ToString(row[StringResources.a(87605642)]);
            }
            // The date column has three outcomes: DBNull leaves the default, an empty string sets
            // DateTime.MinValue, and any other text is parsed by Convert.ToDateTime, which throws
            // if it is not a date.
            if (row[StringResources.a(87610635)] != DBNull.Value)
            {
                if (!string.IsNullOrEmpty(row[StringResources.a(87610635)].ToString()))
                {
                    info.FechaModificacionEstatus = Convert.ToDateTime(row[StringResources.a(87610635)]);
                }
                else
                {
                    info.FechaModificacionEstatus = DateTime.MinValue;
                }
            }
            if (row[StringResources.a(87607243)] != DBNull.Value)
            {
                info.Origen = Convert.ToString(row[StringResources.a(87607243)]);
            }
            return info;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Returns the InsertinBook result when info is non-null and the header table resolves, and
    /// returns 0 in both other cases.
    /// </summary>
    public int InsertHistory(LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Articulo69.CLS_HistorialEstatusInvestigacionArticulo69Info info)
    {
        try
        {
            if (info != null)
            {
                List<LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues> fields = new List<LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues>();
                // Every property is converted with ToString, so a null RFC, Estatus, Comentarios,
                // Tipo or Origen throws before anything is written.
                fields.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(StringResources.a(87608814), info.RFC.ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                fields.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(StringResources.a(87610909), info.Estatus.ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                fields.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(StringResources.a(87610649), info.Comentarios.ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                fields.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(StringResources.a(87605642), info.Tipo.ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                // The date is passed as text from DateTime.ToString, so its format follows the
                // current culture, while the field is tagged as DateTime.
                fields.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(StringResources.a(87610635), info.FechaModificacionEstatus.ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.DateTime));
                fields.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(StringResources.a(87607243), info.Origen.ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA maestra = new LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA();
                maestra.ConnectionString = this.GetConnectionString();
                headerTableName = maestra.GetHeaderTableName(StringResources.a(87610776));
                // The lookup only gates the call: InsertinBook receives the book key rather than
                // the resolved table name, and null for the detail row lists.
                if (!string.IsNullOrEmpty(headerTableName))
                {
                    return LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.Functions.InsertinBook(StringResources.a(87610776), fields, (List<List<LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues>>)null, this.GetConnectionString());
                }
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
        return 0;
    }

    /// <summary>
    /// Builds the same six-field list as InsertHistory and updates the row whose id is info.Id.
    /// Returns int.MinValue when info is null or the header table does not resolve.
    /// </summary>
    public int UpdateHistory(LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Articulo69.CLS_HistorialEstatusInvestigacionArticulo69Info info)
    {
        try
        {
            if (info != null)
            {
                List<LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues> fields = new List<LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues>();
                fields.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(StringResources.a(87608814), info.RFC.ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                fields.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(StringResources.a(87610909), info.Estatus.ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                fields.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(StringResources.a(87610649), info.Comentarios.ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                fields.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(StringResources.a(87605642), info.Tipo.ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                fields.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(StringResources.a(87610635), info.FechaModificacionEstatus.ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.DateTime));
                fields.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(StringResources.a(87607243), info.Origen.ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA maestra = new LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA();
                maestra.ConnectionString = this.GetConnectionString();
                headerTableName = maestra.GetHeaderTableName(StringResources.a(87610776));
                if (!string.IsNullOrEmpty(headerTableName))
                {
                    // The id is widened to long for UpdateinBook, and its result is passed
                    // straight back.
                    return LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.Functions.UpdateinBook(StringResources.a(87610776), fields, (List<List<LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues>>)null, (long)info.Id, this.GetConnectionString());
                }
            }
            return int.MinValue;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Runs a scalar query with the header table name and parentId formatted into its text. Returns
    /// int.MinValue when the table does not resolve, so callers must tell that apart from a real
    /// count; a null scalar converts to 0.
    /// </summary>
    public int CountByParentId(int parentId)
    {
        try
        {
            LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA maestra = new LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA();
            maestra.ConnectionString = this.GetConnectionString();
            this.headerTableName = maestra.GetHeaderTableName(StringResources.a(87610776));
            if (string.IsNullOrEmpty(headerTableName))
            {
                return int.MinValue;
            }
            return Convert.ToInt32(LORVAVEX.EVRERA.DataAccess.SqlHelper.ExecuteScalar(string.Format(StringResources.a(87643924), headerTableName, parentId), this.GetConnectionString()));
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Returns an empty DataTable with no columns when the header table does not resolve.
    /// </summary>
    public DataTable QueryTableByFilter(string filter)
    {
        DataTable result = new DataTable();
        StringBuilder query = new StringBuilder();
        try
        {
            LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA maestra = new LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA();
            maestra.ConnectionString = this.GetConnectionString();
            headerTableName = maestra.GetHeaderTableName(StringResources.a(87610776));
            if (string.IsNullOrEmpty(headerTableName))
            {
                return result;
            }
            // The query is assembled from three lines: a fixed first line, one naming the header
            // table and one holding the filter text verbatim, so filter must already be valid text
            // for that position.
            query.AppendLine(StringResources.a(87746654));
            query.AppendLine(string.Format(StringResources.a(87746779), headerTableName));
            query.AppendLine(string.Format(StringResources.a(87746760), filter));
            return LORVAVEX.EVRERA.DataAccess.SqlHelper.ExecuteDatatable(query.ToString(), this.GetConnectionString());
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Seeds history only when none exists yet. Returns false if rows are already present, and true
    /// after a seeding pass even when both sources were empty.
    /// </summary>
    public bool SeedInitialHistory()
    {
        try
        {
            List<LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Articulo69.CLS_HistorialEstatusInvestigacionArticulo69Info> history = LoadInvestigationHistory();
            if (history == null)
            {
                return false;
            }
            if (history.Count <= 0)
            {
                // One info object is reused for every insert; this works because InsertHistory
                // copies the values into its field list at once.
                LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Articulo69.CLS_HistorialEstatusInvestigacionArticulo69Info info = new LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Articulo69.CLS_HistorialEstatusInvestigacionArticulo69Info();
                LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Articulo69.CLS_Articulo69DAL statusDal = new LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Articulo69.CLS_Articulo69DAL();
                // Rows from this status list are inserted first, then those from the second
                // history list, each with the same fixed comment text.
                DataTable statusTable = statusDal.GetLista_RFCHistorialEstatus();
                if (statusTable != null && statusTable.Rows.Count > 0)
                {
                    foreach (DataRow row in statusTable.Rows)
                    {
                        info.RFC = row[StringResources.a(87608814)].ToString();
                        info.Estatus = row[StringResources.a(87607035)].ToString();
                        info.Tipo = row[StringResources.a(87605642)].ToString();
                        info.Comentarios = StringResources.a(87746822);
                        // The date is read as text and then parsed. A DBNull value becomes an
                        // empty string, which Convert.ToDateTime rejects, ending the whole seed
                        // with an exception after earlier rows were already inserted.
                        info.FechaModificacionEstatus = Convert.ToDateTime(row[StringResources.a(87746926)].ToString());
                        info.Origen = row[StringResources.a(87607243)].ToString();
                        // The insert result is not checked, so a row that was not written does not
                        // stop the loop.
                        this.InsertHistory(info);
                    }
                }
                LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Articulo69.CLS_Articulo69BDAL historyDal = new LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Articulo69.CLS_Articulo69BDAL();
                DataTable historyTable = historyDal.GetListaRFCHistorial();
                if (historyTable != null && historyTable.Rows.Count > 0)
                {
                    foreach (DataRow row in historyTable.Rows)
                    {
                        info.RFC = row[StringResources.a(87608814)].ToString();
                        info.Estatus = row[StringResources.a(87607035)].ToString();
                        info.Tipo = row[StringResources.a(87605642)].ToString();
                        info.Comentarios = StringResources.a(87746822);
                        info.FechaModificacionEstatus = Convert.ToDateTime(row[StringResources.a(87746926)].ToString());
                        info.Origen = row[StringResources.a(87607243)].ToString();
                        this.InsertHistory(info);
                    }
                }
                return true;
            }
            return false;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
}
