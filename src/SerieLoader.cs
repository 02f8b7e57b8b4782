/*
 * Loads serie records from a book header table whose name is resolved at run time. LoadSerieTable
 * fetches them as a raw DataTable, and LoadSeries maps that table column by column into
 * CLS_SerieInfo objects. Both use the connection string taken from the global configuration or set
 * later.
 */
using System;
using System.Collections.Generic;
using System.Data;

internal sealed class SerieLoader
{
    private string connectionString;

    /// <summary>
    /// Leaves the connection string null when the global one is empty; SetConnectionString can
    /// supply it before loading.
    /// </summary>
    public SerieLoader()
    {
        if (!string.IsNullOrEmpty(LORVAVEX.EVRERA.GLOBAL.CONFIG.SystemConnectionString))
        {
            this.SetConnectionString(LORVAVEX.EVRERA.GLOBAL.CONFIG.SystemConnectionString);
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

    public List<LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_SerieInfo> LoadSeries()
    {
        try
        {
            DataTable table = LoadSerieTable();
            List<LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_SerieInfo> series = new List<LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_SerieInfo>();
            // A null or empty table gives an empty list.
            if (table != null && table.Rows.Count > 0)
            {
                foreach (DataRow row in table.Rows)
                {
                    LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_SerieInfo serie = new LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_SerieInfo();
                    // Each DBNull column falls back to a fixed default: 0 for Id and BookId, 1 for
                    // OperationType and NextFolio, false for Active and IsRetencion, true for
                    // OmitirFactura and an empty string for text columns.
                    serie.Id = row[StringResources.a(87653573)] != DBNull.Value ? Convert.ToInt32(row[StringResources.a(87653573)]) : 0;
                    serie.RFC = row[StringResources.a(87619028)] != DBNull.Value ? row[StringResources.a(87619028)].ToString() : string.Empty;
                    serie.OperationType = row[StringResources.a(87726204)] != DBNull.Value ? Convert.ToInt32(row[StringResources.a(87726204)]) : 1;
                    // Only the serie text is trimmed of surrounding whitespace.
                    serie.Serie = row[StringResources.a(87726184)] != DBNull.Value ? row[StringResources.a(87726184)].ToString().Trim() : string.Empty;
                    serie.Active = row[StringResources.a(87726175)] != DBNull.Value ? Convert.ToBoolean(row[StringResources.a(87726175)]) : false;
                    serie.NextFolio = row[StringResources.a(87726146)] != DBNull.Value ? Convert.ToInt64(row[StringResources.a(87726146)]) : 1L;
                    serie.BookId = row[StringResources.a(87615974)] != DBNull.Value ? Convert.ToInt32(row[StringResources.a(87615974)]) : 0;
                    serie.IsRetencion = row[StringResources.a(87597372)] != DBNull.Value ? Convert.ToBoolean(row[StringResources.a(87597372)]) : false;
                    serie.TimbraFactura = row[StringResources.a(87597420)] != DBNull.Value ? row[StringResources.a(87597420)].ToString() : string.Empty;
                    serie.OmitirFactura = row[StringResources.a(87597558)] != DBNull.Value ? Convert.ToBoolean(row[StringResources.a(87597558)]) : true;
                    series.Add(serie);
                }
            }
            return series;
        }
        catch (Exception ex)
        {
            // Rethrows the caught exception object, keeping its type and message, but the stack
            // trace restarts from here.
            throw ex;
        }
    }

    public DataTable LoadSerieTable()
    {
        try
        {
            // The resolved name is formatted straight into the query text, and an empty name is
            // passed through as is.
            string tableName = new LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA() { ConnectionString = this.GetConnectionString() }.GetHeaderTableName(StringResources.a(87597848));
            return LORVAVEX.EVRERA.DataAccess.SqlHelper.ExecuteDatatable(string.Format(StringResources.a(87726258), tableName), this.GetConnectionString());
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }
}
