using LORVAVEX.MINETRA.CoreFoundation.eBOOK;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using System;
using System.Collections.Generic;
using System.Data;

using LORVAVEX.EVRERA.DataAccess;
using LORVAVEX.EVRERA.GLOBAL;
using CF = LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using CoreFoundation = LORVAVEX.MINETRA.CoreFoundation;

internal sealed class DownloadInfoRepository
{
    /// <summary>
    /// Resolves the physical table name, both in the constructor and again on each
    /// GetDownloadInfosByIds call.
    /// </summary>
    public LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA DataLayer;
    /// <summary>
    /// tableName is shared state. The readers throw when it is null or empty. GetDownloadInfosByIds
    /// overwrites it, so later reads use whatever it last resolved.
    /// </summary>
    private string tableName, connectionString;

    public DownloadInfoRepository()
    {
        // Every method reads the connection string through GetConnectionString at call time, so a
        // later SetConnectionString call affects all subsequent operations.
        this.SetConnectionString(CONFIG.SystemConnectionString);

        DataLayer = new LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA();
        // The same resource key is passed directly to InsertinBook and UpdateinBook, while the
        // SQL-based readers use this resolved name instead.
        tableName = DataLayer.GetHeaderTableName(StringResources.a(87665325));
    }

    public string GetConnectionString() { return this.connectionString; }

    public void SetConnectionString(string connectionString) { this.connectionString = connectionString; }

    /// <summary>
    /// Returns whatever InsertinBook returns. A null argument throws inside the try, so the caller
    /// receives that message nested inside the outer format.
    /// </summary>
    public int InsertDownloadInfo(CLS_DescargaInfo downloadInfo)
    {
        int result = 0;

        try
        {
            if (downloadInfo != null)
            {
                List<CoreFoundation.Common.DataLayer.CLS_FieldValues> fieldValues = new List<CoreFoundation.Common.DataLayer.CLS_FieldValues>();

                fieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues(StringResources.a(87608522), downloadInfo.IdSolicitud, CF.ModEnums.FieldType.IntType));
                fieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues(StringResources.a(87665374), downloadInfo.RFCSolicitante, CF.ModEnums.FieldType.IntType));
                fieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues(StringResources.a(87609190), downloadInfo.IdPaquete, CF.ModEnums.FieldType.IntType));
                fieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues(StringResources.a(87609301), downloadInfo.CodEstatus, CF.ModEnums.FieldType.IntType));
                fieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues(StringResources.a(87609284), downloadInfo.Mensaje, CF.ModEnums.FieldType.IntType));
                // EstatusAuditaNET is converted to text here and is the only field passed with
                // StringType.
                fieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues(StringResources.a(87665426), downloadInfo.EstatusAuditaNET.ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.StringType));
                fieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues(StringResources.a(87665507), downloadInfo.NombreZip, CF.ModEnums.FieldType.IntType));
                fieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues(StringResources.a(87665474), downloadInfo.RutaZip, CF.ModEnums.FieldType.IntType));

                // Passes the logical key rather than the cached tableName, so this call does not
                // depend on the constructor's lookup succeeding.
                result = CF.Functions.InsertinBook(StringResources.a(87665325), fieldValues, null, this.GetConnectionString());
            }
            else
            {
                throw new Exception(StringResources.a(87690230));
            }
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format(StringResources.a(87690202), ex.Message));
        }

        return result;
    }

    /// <summary>
    /// Sends the same eight fields, in the same order, as InsertDownloadInfo. The row to change is
    /// picked by downloadInfo.Id, which is not itself in the field list.
    /// </summary>
    public int UpdateDownloadInfo(CLS_DescargaInfo downloadInfo)
    {
        int result = 0;

        try
        {
            if (downloadInfo != null)
            {
                List<CoreFoundation.Common.DataLayer.CLS_FieldValues> fieldValues = new List<CoreFoundation.Common.DataLayer.CLS_FieldValues>();

                fieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues(StringResources.a(87608522), downloadInfo.IdSolicitud, CF.ModEnums.FieldType.IntType));
                fieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues(StringResources.a(87665374), downloadInfo.RFCSolicitante, CF.ModEnums.FieldType.IntType));
                fieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues(StringResources.a(87609190), downloadInfo.IdPaquete, CF.ModEnums.FieldType.IntType));
                fieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues(StringResources.a(87609301), downloadInfo.CodEstatus, CF.ModEnums.FieldType.IntType));
                fieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues(StringResources.a(87609284), downloadInfo.Mensaje, CF.ModEnums.FieldType.IntType));
                fieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues(StringResources.a(87665426), downloadInfo.EstatusAuditaNET.ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.StringType));
                fieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues(StringResources.a(87665507), downloadInfo.NombreZip, CF.ModEnums.FieldType.IntType));
                fieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues(StringResources.a(87665474), downloadInfo.RutaZip, CF.ModEnums.FieldType.IntType));

                // The result is whatever UpdateinBook returns for this key, field list and Id.
                result = CF.Functions.UpdateinBook(StringResources.a(87665325), fieldValues, null, downloadInfo.Id, this.GetConnectionString());
            }
            else
            {
                throw new Exception(StringResources.a(87690230));
            }
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format(StringResources.a(87690202), ex.Message));
        }

        return result;
    }

    /// <summary>
    /// Formats the id into a query and maps only the first returned row. No rows raises an
    /// exception rather than returning null, so callers get either an object or an exception.
    /// </summary>
    public CLS_DescargaInfo GetDownloadInfoById(long id)
    {
        CLS_DescargaInfo downloadInfo = null;

        try
        {
            // Relies on the table name cached by the constructor or by the last
            // GetDownloadInfosByIds call. This method does not refresh it.
            if (!string.IsNullOrEmpty(tableName))
            {
                DataTable dataTable = SqlHelper.ExecuteDatatable(string.Format(StringResources.a(87727825), tableName, id), this.GetConnectionString());

                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    downloadInfo = this.ToDownloadInfo(dataTable.Rows[0]);
                }
                else
                {
                    throw new Exception(StringResources.a(87817509));
                }
            }
            else
            {
                throw new Exception(string.Format(StringResources.a(87689229), StringResources.a(87665325)));
            }
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format(StringResources.a(87689284), ex.Message));
        }

        return downloadInfo;
    }

    /// <summary>
    /// The condition text is placed into the query format as given. When the query yields no rows
    /// or a null table, the method returns an empty list instead of throwing, unlike
    /// GetDownloadInfoById.
    /// </summary>
    public List<CLS_DescargaInfo> GetDownloadInfosWhere(string condition)
    {
        List<CLS_DescargaInfo> downloadInfos = new List<CLS_DescargaInfo>();

        try
        {
            if (!string.IsNullOrEmpty(tableName))
            {
                DataTable dataTable = SqlHelper.ExecuteDatatable(string.Format(StringResources.a(87817491), tableName, condition), this.GetConnectionString());

                if (dataTable != null)
                {
                    if (dataTable.Rows.Count > 0)
                    {
                        foreach (DataRow dataRow in dataTable.Rows)
                        {
                            downloadInfos.Add(this.ToDownloadInfo(dataRow));
                        }
                    }
                }
            }
            else
            {
                throw new Exception(string.Format(StringResources.a(87689229), StringResources.a(87665325)));
            }
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format(StringResources.a(87689284), ex.Message));
        }

        return downloadInfos;
    }

    /// <summary>
    /// Copies each known column into a new CLS_DescargaInfo. Id and EstatusAuditaNET go through
    /// int.Parse (for example the text "12" becomes 12), and the other columns are kept as text. A
    /// null row throws, and any parse failure is rewrapped by the catch below.
    /// </summary>
    public CLS_DescargaInfo ToDownloadInfo(DataRow row)
    {
        CLS_DescargaInfo downloadInfo = null;

        try
        {
            if (row != null)
            {
                downloadInfo = new CLS_DescargaInfo();

                // The DataRow indexer throws for a column name the table lacks, so every looked-up
                // column must exist in the query result.
                if (row[StringResources.a(87609713)] != null)
                {
                    // Non-numeric text here makes int.Parse throw, which ends the whole mapping
                    // through the catch.
                    downloadInfo.Id = int.Parse(row[StringResources.a(87609713)].ToString());
                }

                // A database NULL arrives as DBNull.Value, passes this check and becomes an empty
                // string through ToString; the same holds for the text columns below.
                if (row[StringResources.a(87608522)] != null)
                {
                    downloadInfo.IdSolicitud = row[StringResources.a(87608522)].ToString();
                }

                if (row[StringResources.a(87665374)] != null)
                {
                    downloadInfo.RFCSolicitante = row[StringResources.a(87665374)].ToString();
                }

                if (row[StringResources.a(87609190)] != null)
                {
                    downloadInfo.IdPaquete = row[StringResources.a(87609190)].ToString();
                }

                if (row[StringResources.a(87609301)] != null)
                {
                    downloadInfo.CodEstatus = row[StringResources.a(87609301)].ToString();
                }

                if (row[StringResources.a(87609284)] != null)
                {
                    downloadInfo.Mensaje = row[StringResources.a(87609284)].ToString();
                }

                if (row[StringResources.a(87665426)] != null)
                {
                    // Parsed back to int, mirroring the ToString conversion used when this field
                    // is written.
                    downloadInfo.EstatusAuditaNET = int.Parse(row[StringResources.a(87665426)].ToString());
                }

                if (row[StringResources.a(87665507)] != null)
                {
                    downloadInfo.NombreZip = row[StringResources.a(87665507)].ToString();
                }

                if (row[StringResources.a(87665474)] != null)
                {
                    downloadInfo.RutaZip = row[StringResources.a(87665474)].ToString();
                }
            }
            else
            {
                throw new Exception(StringResources.a(87817597));
            }
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format(StringResources.a(87689284), ex.Message));
        }

        return downloadInfo;
    }

    /// <summary>
    /// Selects rows whose EstatusAuditaNET column matches any of the given values. It refreshes the
    /// shared tableName before querying.
    /// </summary>
    public List<CLS_DescargaInfo> GetDownloadInfosByIds(int[] statuses)
    {
        List<CLS_DescargaInfo> result;

        try
        {
            tableName = DataLayer.GetHeaderTableName(StringResources.a(87665325));

            if (!string.IsNullOrEmpty(tableName))
            {
                var downloadInfos = new List<CLS_DescargaInfo>();
                string query = string.Format(StringResources.a(87817549), tableName);
                string condit = string.Empty;

                // Each value appends one formatted fragment. The joining resource is supplied only
                // once condit already has text, so for {1, 3} the fragment for 1 gets an empty
                // joiner and the fragment for 3 gets the joiner.
                foreach (int val in statuses)
                {
                    condit += string.Format(StringResources.a(87817620), StringResources.a(87665426), val, (!string.IsNullOrEmpty(condit)) ? StringResources.a(87817600) : string.Empty);
                }

                // An empty array leaves condit empty, so the base query runs with no filter and
                // returns every row. A null array throws in the foreach and is rewrapped.
                if (!string.IsNullOrEmpty(condit))
                {
                    query += string.Format(StringResources.a(87817611), condit);
                }

                var dataTable = SqlHelper.ExecuteDatatable(query, this.GetConnectionString());

                // A null table simply yields the empty list.
                if (dataTable != null)
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        downloadInfos.Add(this.ToDownloadInfo(row));
                    }
                }

                return downloadInfos;
            }
            else
            {
                throw new Exception(string.Format(StringResources.a(87689229), StringResources.a(87665325)));
            }
        }
        catch (Exception ex)
        {
            // Uses a different outer message resource from the other readers, so failures here can
            // be told apart by message.
            throw new Exception(string.Format(StringResources.a(87665569), ex.Message));
        }
    }
}
