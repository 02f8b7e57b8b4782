/*
 * Reads and writes supplier records, turning DataRow columns such as ProveedorID, Vendor, Name and
 * Email into CLS_PProveedores_Info objects and back into column/value lists. Each data method
 * first builds a CLS_MAESTRA with this instance's connection string and asks it for the header
 * table name of CatalogCode.PaperProveedores. It then either runs SQL text through SqlHelper or
 * passes a CLS_FieldValues list to Functions.InsertinBook or UpdateinBook. The connection string
 * comes from CONFIG at construction or from SetConnectionString, and it must be set before any
 * data call. Each data method rethrows failures as a plain Exception that keeps only the original
 * message.
 */
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper.Catalogos;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.PROCNASA.GLOBAL;
using System;
using System.Collections.Generic;
using System.Data;


internal sealed class VendorDataAccess
{
    /// <summary>
    /// Stays null when CONFIG supplies no connection string and SetConnectionString has not been
    /// called yet.
    /// </summary>
    private string _ConnectionString;
    /// <summary>
    /// Overwritten with the looked-up table name by every method except GetVendorById, so it
    /// reflects only the most recent lookup.
    /// </summary>
    private string _TableName = string.Empty;

    public VendorDataAccess()
    {
        // An empty or null CONFIG value is skipped, so the instance is left without a connection
        // string rather than with an empty one.
        if (!string.IsNullOrEmpty(CONFIG.SystemConnectionString))
        {
            this.SetConnectionString(CONFIG.SystemConnectionString);
        }
    }

    public string GetConnectionString()
    {
        return this._ConnectionString;
    }

    public void SetConnectionString(string csr)
    {
        this._ConnectionString = csr;
    }

    /// <summary>
    /// Doubles each single quote so that a value can sit inside a '...' SQL literal, for example
    /// O'Brien becomes O''Brien. A null input returns null.
    /// </summary>
    private static string EscapeSqlValue(string value)
    {
        return value == null ? null : value.Replace("'", "''");
    }

    /// <summary>
    /// Each column is checked against DBNull before it is assigned, so a NULL column leaves that
    /// property at whatever the new object starts with. A column that is absent from the row's
    /// table makes the indexer throw, and that error surfaces only as the rethrown message.
    /// </summary>
    public CLS_PProveedores_Info MapRowToVendor(DataRow row)
    {
        try
        {
            CLS_PProveedores_Info Cliente = new CLS_PProveedores_Info();

            if (row["ProveedorID"] != DBNull.Value)
                Cliente.Id = Convert.ToInt32(row["ProveedorID"]);
            if (row["Vendor"] != DBNull.Value)
                Cliente.Vendor = row["Vendor"].ToString();
            if (row["Country"] != DBNull.Value)
                Cliente.Country = row["Country"].ToString();
            if (row["Name"] != DBNull.Value)
                Cliente.Name = row["Name"].ToString();
            if (row["Name2"] != DBNull.Value)
                Cliente.Name2 = row["Name2"].ToString();
            if (row["City"] != DBNull.Value)
                Cliente.City = row["City"].ToString();
            if (row["PostalCode"] != DBNull.Value)
                Cliente.PostalCode = row["PostalCode"].ToString();
            if (row["Street"] != DBNull.Value)
                Cliente.Street = row["Street"].ToString();
            if (row["TaxNumber1"] != DBNull.Value)
                Cliente.TaxNumber1 = row["TaxNumber1"].ToString();
            if (row["TaxNumber2"] != DBNull.Value)
                Cliente.TaxNumber2 = row["TaxNumber2"].ToString();
            if (row["Telephone1"] != DBNull.Value)
                Cliente.Telephone1 = row["Telephone1"].ToString();
            if (row["VATRegNo"] != DBNull.Value)
                Cliente.VATRegNo = row["VATRegNo"].ToString();
            if (row["Email"] != DBNull.Value)
                Cliente.Email = row["Email"].ToString();
            // The column TipoRFCLoaner feeds the property TipoRFC. The insert and update methods
            // write it back under the same column name.
            if (row["TipoRFCLoaner"] != DBNull.Value)
                Cliente.TipoRFC = row["TipoRFCLoaner"].ToString();

            return Cliente;
        }
        catch (Exception ex)
        {
            // Only the message is kept. The original exception type and stack trace do not reach
            // the caller.
            throw new Exception(ex.Message);
        }
    }
    /// <summary>
    /// Returns null in three cases: no table name is found, the query yields no DataTable, or the
    /// table has no rows. When several rows match, only the first is mapped.
    /// </summary>
    public CLS_PProveedores_Info GetVendorById(int Id)
    {
        try
        {
            CLS_PProveedores_Info Cliente = new CLS_PProveedores_Info();
            CLS_MAESTRA myDB = new CLS_MAESTRA();
            myDB.ConnectionString = this.GetConnectionString();
            string tableName = myDB.GetHeaderTableName(CatalogCode.PaperProveedores);
            if (!string.IsNullOrEmpty(tableName))
            {
                // Id is an int, so it is formatted as a bare number and needs no quoting.
                DataTable dt = SqlHelper.ExecuteDatatable(string.Format("Select * From {0} WHERE ProveedorID = {1}", tableName, Id), this.GetConnectionString());
                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                    {
                        Cliente = MapRowToVendor(dt.Rows[0]);
                    }
                    else
                    {
                        Cliente = null;
                    }
                }
                else
                {
                    Cliente = null;
                }
            }
            else
            {
                Cliente = null;
            }
            return Cliente;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
    /// <summary>
    /// Returns 0 when Cliente is null or when no table name is found. Otherwise it returns whatever
    /// InsertinBook gives back. ProveedorID is not among the fields, so the stored row's key is not
    /// taken from Cliente.Id.
    /// </summary>
    public int InsertVendor(CLS_PProveedores_Info Cliente)
    {
        try
        {
            if (Cliente != null)
            {
                // The thirteen columns are all sent as strings, in the same order that
                // UpdateVendor uses.
                List<CLS_FieldValues> List = new List<CLS_FieldValues>();

                List.Add(new CLS_FieldValues("Vendor", Cliente.Vendor, ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("Country", Cliente.Country, ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("Name", Cliente.Name, ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("Name2", Cliente.Name2, ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("City", Cliente.City, ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("PostalCode", Cliente.PostalCode, ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("Street", Cliente.Street, ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("TaxNumber1", Cliente.TaxNumber1, ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("TaxNumber2", Cliente.TaxNumber2, ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("Telephone1", Cliente.Telephone1, ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("VATRegNo", Cliente.VATRegNo, ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("Email", Cliente.Email, ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("TipoRFCLoaner", Cliente.TipoRFC, ModEnums.FieldType.StringDataType));


                CLS_MAESTRA myDB = new CLS_MAESTRA();
                myDB.ConnectionString = this.GetConnectionString();
                // The name is looked up only to confirm that the catalog has a table. The insert
                // itself is addressed by catalog code, not by this name.
                this._TableName = myDB.GetHeaderTableName(CatalogCode.PaperProveedores);
                if (!string.IsNullOrEmpty(this._TableName))
                    return Functions.InsertinBook(CatalogCode.PaperProveedores, List, null, this.GetConnectionString());
                else return 0;
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
        return 0;
    }
    /// <summary>
    /// Reads the same thirteen columns straight from a row, without DBNull checks.
    /// DBNull.ToString() is an empty string, so NULL columns are written as "". A row lacking any
    /// of these columns throws. A null row returns 0.
    /// </summary>
    public int InsertVendorFromRow(DataRow row)
    {
        try
        {
            if (row != null)
            {
                List<CLS_FieldValues> List = new List<CLS_FieldValues>();

                List.Add(new CLS_FieldValues("Vendor", row["Vendor"].ToString(), ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("Country", row["Country"].ToString(), ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("Name", row["Name"].ToString(), ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("Name2", row["Name2"].ToString(), ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("City", row["City"].ToString(), ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("PostalCode", row["PostalCode"].ToString(), ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("Street", row["Street"].ToString(), ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("TaxNumber1", row["TaxNumber1"].ToString(), ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("TaxNumber2", row["TaxNumber2"].ToString(), ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("Telephone1", row["Telephone1"].ToString(), ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("VATRegNo", row["VATRegNo"].ToString(), ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("Email", row["Email"].ToString(), ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("TipoRFCLoaner", row["TipoRFCLoaner"].ToString(), ModEnums.FieldType.StringDataType));

                CLS_MAESTRA myDB = new CLS_MAESTRA();
                myDB.ConnectionString = this.GetConnectionString();
                this._TableName = myDB.GetHeaderTableName(CatalogCode.PaperProveedores);
                if (!string.IsNullOrEmpty(this._TableName))
                    return Functions.InsertinBook(CatalogCode.PaperProveedores, List, null, this.GetConnectionString());
                else return 0;
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
        return 0;
    }
    /// <summary>
    /// Updates the row keyed by Cliente.Id with all thirteen columns. It returns Int32.MinValue,
    /// not 0, when Cliente is null or no table name is found, so callers must test for a different
    /// sentinel than the insert methods use.
    /// </summary>
    public int UpdateVendor(CLS_PProveedores_Info Cliente)
    {
        try
        {
            if (Cliente != null)
            {
                List<CLS_FieldValues> List = new List<CLS_FieldValues>();

                List.Add(new CLS_FieldValues("Vendor", Cliente.Vendor, ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("Country", Cliente.Country, ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("Name", Cliente.Name, ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("Name2", Cliente.Name2, ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("City", Cliente.City, ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("PostalCode", Cliente.PostalCode, ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("Street", Cliente.Street, ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("TaxNumber1", Cliente.TaxNumber1, ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("TaxNumber2", Cliente.TaxNumber2, ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("Telephone1", Cliente.Telephone1, ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("VATRegNo", Cliente.VATRegNo, ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("Email", Cliente.Email, ModEnums.FieldType.StringDataType));
                List.Add(new CLS_FieldValues("TipoRFCLoaner", Cliente.TipoRFC, ModEnums.FieldType.StringDataType));

                CLS_MAESTRA myDB = new CLS_MAESTRA();
                myDB.ConnectionString = this.GetConnectionString();
                this._TableName = myDB.GetHeaderTableName(CatalogCode.PaperProveedores);
                if (!string.IsNullOrEmpty(this._TableName))
                    return Functions.UpdateinBook(CatalogCode.PaperProveedores, List, null, Cliente.Id, this.GetConnectionString());
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
        return Int32.MinValue;
    }

    /// <summary>
    /// Returns the ProveedorID of a matching row, converted to int, rather than a count. If the
    /// scalar comes back null, Convert.ToInt32 turns it into 0. When no table name is found it
    /// returns Int32.MinValue.
    /// </summary>
    public int GetCountForId(int id)
    {
        CLS_MAESTRA myDB = null;
        try
        {
            myDB = new CLS_MAESTRA();
            myDB.ConnectionString = this.GetConnectionString();
            this._TableName = myDB.GetHeaderTableName(CatalogCode.PaperProveedores);
            // Only argument {1}, the id, is placed into the query text. The text names its table
            // as $dat$.
            if (!string.IsNullOrEmpty(this._TableName))
                return Convert.ToInt32(SqlHelper.ExecuteScalar(string.Format("SELECT TOP 1 ProveedorID FROM $dat$ WHERE ProveedorID = {1}", this._TableName, id), this.GetConnectionString()));
            else return Int32.MinValue;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
    /// <summary>
    /// Matches a row when any one of Vendor, Name or Email equals its argument, since the
    /// conditions are joined by OR. For example, a new vendor code paired with an existing email
    /// still finds the existing row. It returns that row's ProveedorID, or Int32.MinValue when no
    /// table name is found.
    /// </summary>
    public int GetCountByKeys(string vendor, string name, string email)
    {
        CLS_MAESTRA myDB = null;
        try
        {
            myDB = new CLS_MAESTRA();
            myDB.ConnectionString = this.GetConnectionString();
            this._TableName = myDB.GetHeaderTableName(CatalogCode.PaperProveedores);
            // Each value goes through EscapeSqlValue before formatting. A null argument formats as
            // an empty string, so the condition compares against ''.
            if (!string.IsNullOrEmpty(this._TableName))
                return Convert.ToInt32(SqlHelper.ExecuteScalar(string.Format("SELECT TOP 1 ProveedorID FROM $dat$ WHERE Vendor = '{1}' OR Name = '{2}' OR Email = '{3}'", this._TableName, EscapeSqlValue(vendor), EscapeSqlValue(name), EscapeSqlValue(email)), this.GetConnectionString()));
            else return Int32.MinValue;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }
    /// <summary>
    /// Removes every row with DELETE, with no WHERE clause. It issues the statement even when the
    /// looked-up table name is empty.
    /// </summary>
    public void TruncateTable()
    {
        CLS_MAESTRA myDB = null;
        try
        {
            myDB = new CLS_MAESTRA();
            myDB.ConnectionString = this.GetConnectionString();
            this._TableName = myDB.GetHeaderTableName(CatalogCode.PaperProveedores);
            SqlHelper.ExecuteNonQuery(string.Format("DELETE FROM $dat$", this._TableName), this.GetConnectionString());
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Compares the first two characters of Description with prefixName. For example, "AB" matches
    /// "ABC Supply". A prefix of any other length can never equal the two-character substring, so
    /// it returns no rows.
    /// </summary>
    public DataTable GetRowsByFilter(string prefixName)
    {
        CLS_MAESTRA myDB;
        // Starts as an empty DataTable, so a missing table name yields an empty result rather than
        // null.
        DataTable dt = new DataTable();
        try
        {
            myDB = new CLS_MAESTRA();
            myDB.ConnectionString = this.GetConnectionString();
            this._TableName = myDB.GetHeaderTableName(CatalogCode.PaperProveedores);
            if (!string.IsNullOrEmpty(this._TableName))
                dt = SqlHelper.ExecuteDatatable(string.Format("Select * From {0} Where SUBSTRING(Description,1,2) = '{1}' Order By Description ASC", this._TableName, EscapeSqlValue(prefixName)), this.GetConnectionString());
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
        return dt;
    }

    /// <summary>
    /// Returns all rows sorted by Vendor, or the empty DataTable created above when no table name
    /// is found.
    /// </summary>
    public DataTable GetAllRows()
    {
        CLS_MAESTRA myDB;
        DataTable dt = new DataTable();
        try
        {
            myDB = new CLS_MAESTRA();
            myDB.ConnectionString = this.GetConnectionString();
            this._TableName = myDB.GetHeaderTableName(CatalogCode.PaperProveedores);
            if (!string.IsNullOrEmpty(this._TableName))
                dt = SqlHelper.ExecuteDatatable(string.Format("Select * From $dat$ ORDER BY Vendor ASC", this._TableName), this.GetConnectionString());
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
        return dt;
    }
    /// <summary>
    /// Runs the same query as GetTableDetails, sorted by Name instead of Vendor.
    /// </summary>
    public DataTable GetTableRows()
    {
        CLS_MAESTRA myDB;
        DataTable dt = new DataTable();
        try
        {
            myDB = new CLS_MAESTRA();
            myDB.ConnectionString = this.GetConnectionString();
            this._TableName = myDB.GetHeaderTableName(CatalogCode.PaperProveedores);
            if (!string.IsNullOrEmpty(this._TableName))
                dt = SqlHelper.ExecuteDatatable(string.Format("Select * From $dat$ ORDER BY Name ASC", this._TableName), this.GetConnectionString());
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
        return dt;
    }
    /// <summary>
    /// Identical to GetTableRows: all rows sorted by Name, or an empty DataTable when the lookup
    /// finds no table name.
    /// </summary>
    public DataTable GetTableDetails()
    {
        CLS_MAESTRA myDB;
        DataTable dt = new DataTable();
        try
        {
            myDB = new CLS_MAESTRA();
            myDB.ConnectionString = this.GetConnectionString();
            this._TableName = myDB.GetHeaderTableName(CatalogCode.PaperProveedores);
            if (!string.IsNullOrEmpty(this._TableName))
                dt = SqlHelper.ExecuteDatatable(string.Format("Select * From $dat$ ORDER BY Name ASC", this._TableName), this.GetConnectionString());
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
        return dt;
    }

}
