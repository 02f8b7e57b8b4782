/*
 * Produces payment report tables by loading SQL text from resources, replacing placeholder tokens
 * with caller values, and running it through SqlHelper on the stored connection string. The
 * constructor seeds that string from global configuration when it is available. Otherwise callers
 * must call SetConnectionString before GetPaymentsReport.
 */
using System;
using System.Data;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties;

internal sealed class ReportRepository
{
    private string connectionString;

    public
    ReportRepository()
    {
        // The string is taken only when Current is non-null and the string is non-empty; otherwise
        // connectionString stays null.
        if (LORVAVEX.PROCNASA.GLOBAL.CONFIG.Current != null && !string.IsNullOrEmpty(LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString))
        {
            this.SetConnectionString(LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString);
        }
    }

    public
    string GetConnectionString()
    {
        return this.connectionString;
    }

    public
    void SetConnectionString(string value)
    {
        this.connectionString = value;
    }

    public
    DataTable GetPaymentsReport(string company, string updated, string reportOption, string fromDate, string toDate)
    {
        DataTable result;
        try
        {
            DataTable dataTable;
            // The length picks the script: an 11-character option uses the EXCEL resource, and 10
            // or fewer uses the other. A null option throws here.
            if (reportOption.Length > 10)
            {
                string sql = Resources.SP_RPT_PAGOSRECIBIDOSEXCEL_AUDITANET.ToString();
                new CLS_MAESTRA
                {
                    ConnectionString = this.GetConnectionString()
                };
                // Company and updated are inserted without added quotes, so the script text must
                // supply them, while both dates are upper-cased and wrapped in quotes here.
                dataTable = SqlHelper.ExecuteDatatable(sql.Replace("@_EMPRESA", EscapeSqlLiteral(company)).Replace("@_ACTUALIZADO", EscapeSqlLiteral(updated)).Replace("@_DESDE",
                        "'" + EscapeSqlLiteral(fromDate.ToUpper()) + "'").Replace("@_HASTA", "'" + EscapeSqlLiteral(toDate.ToUpper()) + "'"), this.GetConnectionString());
            }
            else
            {
                string sql = Resources.SP_RPT_PAGOSAUDITANET.ToString();
                new CLS_MAESTRA
                {
                    ConnectionString = this.GetConnectionString()
                };
                dataTable = SqlHelper.ExecuteDatatable(sql.Replace("@_EMPRESA", EscapeSqlLiteral(company)).Replace("@_ACTUALIZADO", EscapeSqlLiteral(updated)).Replace("@_DESDE",
                        "'" + EscapeSqlLiteral(fromDate.ToUpper()) + "'").Replace("@_HASTA", "'" + EscapeSqlLiteral(toDate.ToUpper()) + "'"), this.GetConnectionString());
            }
            result = dataTable;
        }
        catch (Exception)
        {
            throw;
        }
        return result;
    }

    private static string EscapeSqlLiteral(string value)
    {
        // Doubling each single quote keeps the value inside a quoted SQL literal; for example,
        // O'Neil becomes O''Neil.
        return value == null ? null : value.Replace("'", "''");
    }
}
