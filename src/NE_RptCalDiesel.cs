/*
 * Reads and writes two diesel catalog tables, quota records and payment-form records, through two
 * repository classes built the same way. Each constructor takes the system connection string from
 * CONFIG and asks CLS_MAESTRA for the physical header table name. Reads and the Estatus update
 * build SQL against that name, while inserts and updates pass a list of typed field values and the
 * logical table name to the book layer's InsertinBook and UpdateinBook. Rows come back as
 * DataTables, and the Map methods turn them into entity objects. Every public method catches any
 * exception and rethrows a new Exception that carries only the caught message.
 */
using System;
using System.Collections.Generic;
using System.Data;

using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CalculoDiesel;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.PROCNASA.GLOBAL;


/// <summary>
/// Repository for CLS_CuotaDiesel records. Its state is set once by the constructor and read by
/// every data method, so an instance built without a configured connection string keeps a null
/// connection and a null table name.
/// </summary>
internal sealed class DieselQuotaRepository
{
    #region Private Attributes

    /// <summary>
    /// Set only when a connection string is configured. It is used here once, to resolve
    /// headerTableName.
    /// </summary>
    public CLS_MAESTRA MasterData;
    /// <summary>
    /// Physical table name resolved from the logical name "CLS_CuotaDiesel". GetQuotaById and
    /// CountById test it before building SQL, but InsertQuota and UpdateQuota never read it.
    /// </summary>
    private string headerTableName;

    /// <summary>
    /// Connection string used by every query and by the book-layer insert and update calls. It
    /// stays null unless the constructor or SetConnectionString assigns it.
    /// </summary>
    private string sConnection;

    #endregion
    #region Public Attributes
    public string GetConnectionString()
    {
        return sConnection;
    }

    public void SetConnectionString(string value)
    {
        sConnection = value;
    }

    #endregion
    #region Constructors

    /// <summary>
    /// All three fields are filled only when CONFIG.SystemConnectionString is non-empty. Otherwise
    /// GetQuotaById throws "No existe tabla", CountById returns 0, and inserts and updates pass a
    /// null connection string on.
    /// </summary>
    public DieselQuotaRepository()
    {
        if (!String.IsNullOrEmpty(CONFIG.SystemConnectionString))
        {
            SetConnectionString(CONFIG.SystemConnectionString);
            MasterData = new CLS_MAESTRA();
            headerTableName = MasterData.GetHeaderTableName("CLS_CuotaDiesel");
        }
    }

    #endregion

    #region "AuditaNET.Core.BLL.AuditaNET"

    #region InsertQuota
    /// <summary>
    /// Builds a field list of Fecha, Cuota, FhaPublicacion, FinAplicacion and ReferenciaDOF, each
    /// as a string with a type tag. It hands the list to InsertinBook and returns that call's int
    /// result. Id is not sent.
    /// </summary>
    public int InsertQuota(CLS_CuotaDiesel_Info oBitacoraEntry)
    {
        List<CLS_FieldValues> oFields;
        DateTime DtValue;
        decimal DecValue;
        try
        {

            if (oBitacoraEntry != null)
            {
                oFields = new List<LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues>();

                // DtValue is reused for all three date fields. DateTime.ToString() with no format
                // uses the current culture, so the text handed to the book layer depends on the
                // thread's culture settings.
                DtValue = oBitacoraEntry.Fecha;
                oFields.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(
                                                                        "Fecha",
                                                                        DtValue.ToString(),
                                                                        ModEnums.FieldType.ftDateTime)
                            );

                // decimal.ToString() is also culture-dependent: a Cuota of 1.25 becomes "1.25" or
                // "1,25" depending on the current culture's decimal separator.
                DecValue = oBitacoraEntry.Cuota;
                oFields.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(
                                                                        "Cuota",
                                                                        DecValue.ToString(),
                                                                        ModEnums.FieldType.ftDecimal)
                            );

                DtValue = oBitacoraEntry.FhaPublicacion;
                oFields.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(
                                                                        "FhaPublicacion",
                                                                        DtValue.ToString(),
                                                                        ModEnums.FieldType.ftDateTime)
                            );

                DtValue = oBitacoraEntry.FinAplicacion;
                oFields.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(
                                                                        "FinAplicacion",
                                                                        DtValue.ToString(),
                                                                        ModEnums.FieldType.ftDateTime)
                            );

                // ReferenciaDOF is passed as is, so a null reference reaches the book layer as a
                // null value.
                oFields.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(
                                                                        "ReferenciaDOF",
                                                                        oBitacoraEntry.ReferenciaDOF,
                                                                        ModEnums.FieldType.ftString)
                            );

                return LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.Functions.InsertinBook("CLS_CuotaDiesel", oFields, null, GetConnectionString());

            }
            else
            {
                // This exception is thrown inside the try, so the catch below rewraps it. Callers
                // see the wrapped message, not this text alone.
                throw new Exception("La entidad no puede ser nula");
            }
        }
        catch (Exception ex)
        {
            // Only ex.Message is kept. The caught exception is not attached as an inner exception,
            // so its type and stack trace are lost to callers.
            throw new Exception(string.Format("Error al insertar BLLConsultaRfc.Insert(oBitacoraEntry) Detail:[{0}]", ex.Message));

        }
    }
    #endregion

    #region UpdateQuota
    /// <summary>
    /// Sends the same five fields as InsertQuota, in the same order and with the same
    /// culture-dependent text. The record's Id is passed separately to UpdateinBook to pick the
    /// row, and that call's int result is returned.
    /// </summary>
    public int UpdateQuota(CLS_CuotaDiesel_Info oBitacoraEntry)
    {
        List<CLS_FieldValues> oFields;
        DateTime DtValue;
        decimal DecValue;
        try
        {


            if (oBitacoraEntry != null)
            {
                oFields = new List<LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues>();

                DtValue = oBitacoraEntry.Fecha;
                oFields.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(
                                                                        "Fecha",
                                                                        DtValue.ToString(),
                                                                        ModEnums.FieldType.ftDateTime)
                            );

                DecValue = oBitacoraEntry.Cuota;
                oFields.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(
                                                                        "Cuota",
                                                                        DecValue.ToString(),
                                                                        ModEnums.FieldType.ftDecimal)
                            );

                DtValue = oBitacoraEntry.FhaPublicacion;
                oFields.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(
                                                                        "FhaPublicacion",
                                                                        DtValue.ToString(),
                                                                        ModEnums.FieldType.ftDateTime)
                            );

                DtValue = oBitacoraEntry.FinAplicacion;
                oFields.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(
                                                                        "FinAplicacion",
                                                                        DtValue.ToString(),
                                                                        ModEnums.FieldType.ftDateTime)
                            );

                oFields.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(
                                                                        "ReferenciaDOF",
                                                                        oBitacoraEntry.ReferenciaDOF,
                                                                        ModEnums.FieldType.ftString)
                            );

                // Id is not in the field list, so it is used only to select the row and is never
                // written.
                return LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.Functions.UpdateinBook( "CLS_CuotaDiesel", oFields, null, oBitacoraEntry.Id, GetConnectionString());


            }
            else
                throw new Exception("La entidad no puede ser nula");
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("Error al actualizar BLLConsultaRfc.Update(oBitacoraEntry) Detail:[{0}]", ex.Message));

        }
    }
    #endregion

    #region CountById
    /// <summary>
    /// Despite its name, this runs an UPDATE that sets Estatus to 0 on the row whose Id equals
    /// iRecordId. It returns whatever SqlHelper.ExecuteScalar yields, converted with
    /// Convert.ToInt32, where a null result converts to 0. When no header table was resolved it
    /// returns 0 without touching the database.
    /// </summary>
    public int CountById(int iRecordId)
    {
        try
        {
            if (!String.IsNullOrEmpty(headerTableName))
            {
                // iRecordId is an int formatted straight into the SQL text, so only a number can
                // appear in the WHERE clause, e.g. "UPDATE <table> SET Estatus = 0 WHERE Id = 42".
                return Convert.ToInt32(SqlHelper.ExecuteScalar(string.Format("UPDATE {0} SET Estatus = 0 WHERE {1} = {2}", headerTableName, "Id", iRecordId), GetConnectionString()));
            }
            else
                return 0; // no existe tabla
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("Error al actualizar BLLConsultaRfc.Delete(iRecordId) Detail:[{0}]", ex.Message));

        }
    }
    #endregion

    #region GetQuotaById
    /// <summary>
    /// Returns the mapped record for the given Id, or null when the query returns no table or no
    /// rows. A missing header table becomes an exception that the catch rewraps.
    /// </summary>
    public CLS_CuotaDiesel_Info GetQuotaById(long id)
    {
        CLS_CuotaDiesel_Info oRecord = null;
    
        try
        {
            if (!String.IsNullOrEmpty(headerTableName))
            {
                DataTable dtData;
                // SELECT * is needed here because MapQuota indexes Id, Fecha, Cuota,
                // FhaPublicacion, FinAplicacion and ReferenciaDOF by name, and a missing column
                // would throw. WITH (NOLOCK) reads without taking shared locks.
                dtData = LORVAVEX.PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(string.Format("SELECT * FROM {0} WITH (NOLOCK) WHERE Id = {1}", headerTableName, id), GetConnectionString());
                if (dtData != null)
                {
                    if (dtData.Rows.Count > 0)
                    {
                        // Only the first row is mapped. Any further rows with the same Id are
                        // ignored.
                        return MapQuota(dtData.Rows[0]);
                    }
                }

                // oRecord is still null at this point, so this is the not-found result.
                return oRecord;

            }
            else
                throw new Exception(string.Format("No existe tabla {0}", "CLS_CuotaDiesel"));


        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("Error al actualizar BLLConsultaRfc.GetById(id) Detail:[{0}]", ex.Message));
        }
    }
    #endregion

    #region MapQuota
    /// <summary>
    /// Copies one DataRow into a new CLS_CuotaDiesel_Info by parsing each column's ToString() text.
    /// It throws for a null row, and parse failures are rewrapped by the catch.
    /// </summary>
    public CLS_CuotaDiesel_Info MapQuota(DataRow row)
    {
        CLS_CuotaDiesel_Info oRecord = null;

        try
        {
            if (row != null)
            {

                oRecord = new CLS_CuotaDiesel_Info();

                // Id and ReferenciaDOF are guarded by a null comparison on the indexer, whereas
                // the four columns below are guarded by IsNull, which is true for DBNull.
                if (row["Id"] != null)
                oRecord.Id = int.Parse(row["Id"].ToString());

                // When a date or amount column holds DBNull, the assignment is skipped and the
                // property keeps the value the new object was created with.
                if (!row.IsNull("Fecha"))
                oRecord.Fecha = DateTime.Parse(row["Fecha"].ToString());

                // decimal.Parse and DateTime.Parse use the current culture, matching the
                // culture-dependent ToString used when the values are written.
                if (!row.IsNull("Cuota"))
                oRecord.Cuota = decimal.Parse(row["Cuota"].ToString());

                if (!row.IsNull("FhaPublicacion"))
                oRecord.FhaPublicacion = DateTime.Parse(row["FhaPublicacion"].ToString());

                if (!row.IsNull("FinAplicacion"))
                oRecord.FinAplicacion = DateTime.Parse(row["FinAplicacion"].ToString());

                if (row["ReferenciaDOF"] != null)
                oRecord.ReferenciaDOF = row["ReferenciaDOF"].ToString();
                return oRecord;
            }
            else
                throw new Exception("El parámetro row no puede ser null.");


        }
        catch (Exception ex)
        {

            // Every failure in mapping, including the null-row exception above, leaves this method
            // as a new Exception carrying the original message.
            throw new Exception(string.Format("Error al actualizar BLLConsultaRfc.GetById(id) Detail:[{0}]", ex.Message));
        }

    }
    #endregion

    #endregion        
}//fin class
#region Class PaymentFormRepository
/// <summary>
/// Repository for CLS_FormaDePagoDiesel records (Clave and Descripcion). It has the same structure
/// and failure handling as DieselQuotaRepository, plus a lookup by Clave.
/// </summary>
internal sealed class PaymentFormRepository
{
    #region Private Attributes

    public CLS_MAESTRA MasterData;
    private string headerTableName;

    private string sConnection;

    #endregion
    #region Public Attributes
    public string GetConnectionString()
    {
        return sConnection;
    }

    public void SetConnectionString(string value)
    {
        sConnection = value;
    }

    #endregion
    #region Contructors

    /// <summary>
    /// Resolves the header table for "CLS_FormaDePagoDiesel" only when a system connection string
    /// is configured. Otherwise the read methods throw "No existe tabla" and CountById returns 0.
    /// </summary>
    public PaymentFormRepository()
    {
        if (!String.IsNullOrEmpty(CONFIG.SystemConnectionString))
        {
            this.SetConnectionString(CONFIG.SystemConnectionString);
            MasterData = new CLS_MAESTRA();
            headerTableName = MasterData.GetHeaderTableName("CLS_FormaDePagoDiesel");
        }
    }

    #endregion

    #region "AuditaNET.Core.BLL.AuditaNET"

    #region InsertPaymentForm
    /// <summary>
    /// Sends Clave and Descripcion to InsertinBook under the logical table name and returns that
    /// call's int result unchanged.
    /// </summary>
    public int InsertPaymentForm(CLS_FormaDePagoDiesel_Info oBitacoraEntry)
    {
        List<CLS_FieldValues> oFields;
        int iUltimoId;
        try
        {

            if (oBitacoraEntry != null)
            {
                oFields = new List<LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues>();

                // Clave is a string but is tagged ftIdentity rather than ftString. The same tag is
                // used in UpdatePaymentForm, so both paths hand it to the book layer the same way.
                oFields.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(
                                                                        "Clave",
                                                                        oBitacoraEntry.Clave,
                                                                        ModEnums.FieldType.ftIdentity)
                            );

                oFields.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(
                                                                        "Descripcion",
                                                                        oBitacoraEntry.Descripcion,
                                                                        ModEnums.FieldType.ftString)
                            );

                // Id is not in the field list, so the insert relies on the book layer for the new
                // row's key.
                iUltimoId = LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.Functions.InsertinBook("CLS_FormaDePagoDiesel", oFields, null, GetConnectionString());

                return iUltimoId;

            }
            else
            {
                throw new Exception("La entidad no puede ser nula");
            }
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("Error al insertar BLLConsultaRfc.Insert(oBitacoraEntry) Detail:[{0}]", ex.Message));
        }
    }
    #endregion

    #region UpdatePaymentForm
    /// <summary>
    /// Sends the same two fields as InsertPaymentForm and selects the row to change by
    /// oBitacoraEntry.Id, which is not itself written.
    /// </summary>
    public int UpdatePaymentForm(CLS_FormaDePagoDiesel_Info oBitacoraEntry)
    {
        List<CLS_FieldValues> oFields;
        int iUltimoId;
        try
        {


            if (oBitacoraEntry != null)
            {
                oFields = new List<LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues>();

                oFields.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(
                                                                        "Clave",
                                                                        oBitacoraEntry.Clave,
                                                                        ModEnums.FieldType.ftIdentity)
                            );

                oFields.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(
                                                                        "Descripcion",
                                                                        oBitacoraEntry.Descripcion,
                                                                        ModEnums.FieldType.ftString)
                            );

                // The int returned by UpdateinBook is passed straight back to the caller.
                iUltimoId = LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.Functions.UpdateinBook( "CLS_FormaDePagoDiesel", oFields, null, oBitacoraEntry.Id, GetConnectionString());

                return iUltimoId;
            }
            else
                throw new Exception("La entidad no puede ser nula");
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("Error al actualizar BLLConsultaRfc.Update(oBitacoraEntry) Detail:[{0}]", ex.Message));

        }
    }
    #endregion

    #region CountById
    /// <summary>
    /// Like the quota version, this sets Estatus to 0 on the row with Id iRecordId and returns the
    /// converted scalar result, or 0 when no header table was resolved.
    /// </summary>
    public int CountById(int iRecordId)
    {
        try
        {
            if (!String.IsNullOrEmpty(headerTableName))
            { return Convert.ToInt32(SqlHelper.ExecuteScalar(string.Format("UPDATE {0} SET Estatus = 0 WHERE {1} = {2}", headerTableName, "Id", iRecordId), GetConnectionString())); }
            else
                return 0; // no existe tabla
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("Error al actualizar BLLConsultaRfc.Delete(iRecordId) Detail:[{0}]", ex.Message));

        }
    }
    #endregion

    #region GetPaymentFormById
    /// <summary>
    /// Looks up one payment form by numeric Id and returns the first matching row mapped, or null
    /// when nothing matches.
    /// </summary>
    public CLS_FormaDePagoDiesel_Info GetPaymentFormById(long id)
    {
        CLS_FormaDePagoDiesel_Info oRecord = null;
    
        try
        {
            if (!String.IsNullOrEmpty(headerTableName))
            {
                DataTable dtData;
                dtData = LORVAVEX.PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(string.Format("SELECT * FROM {0} WITH (NOLOCK) WHERE Id = {1}", headerTableName, id), GetConnectionString());
                if (dtData != null)
                {
                    if (dtData.Rows.Count > 0)
                    {
                        return MapPaymentForm(dtData.Rows[0]);
                    }
                }

                return oRecord;

            }
            else
                throw new Exception(string.Format("No existe tabla {0}", "CLS_FormaDePagoDiesel"));


        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("Error al actualizar BLLConsultaRfc.GetById(id) Detail:[{0}]", ex.Message));

        }
    }
    #endregion

    #region MapPaymentForm
    /// <summary>
    /// Builds a CLS_FormaDePagoDiesel_Info from the Id, Clave and Descripcion columns. Any other
    /// columns in the row are ignored, but all three of these must exist in it or indexing throws.
    /// </summary>
    public CLS_FormaDePagoDiesel_Info MapPaymentForm(System.Data.DataRow row)
    {
        CLS_FormaDePagoDiesel_Info oRecord = null;

        try
        {
            if (row != null)
            {
                oRecord = new CLS_FormaDePagoDiesel_Info();

                if (row["Id"] != null)
                oRecord.Id = int.Parse(row["Id"].ToString());

                if (row["Clave"] != null)
                oRecord.Clave = row["Clave"].ToString();

                if (row["Descripcion"] != null)
                oRecord.Descripcion = row["Descripcion"].ToString();
              
                return oRecord;
            }
            else
                throw new Exception("El parámetro row no puede ser null.");

        }
        catch (Exception ex)
        {

            throw new Exception(string.Format("Error al actualizar BLLConsultaRfc.GetById(id) Detail:[{0}]", ex.Message));
        }
    }
    #endregion

    #region GetPaymentFormByKey
    /// <summary>
    /// Looks up a payment form by its Clave text and returns the first match mapped, or null when
    /// none is found. A null key is treated as an empty string.
    /// </summary>
    public CLS_FormaDePagoDiesel_Info GetPaymentFormByKey(String sClave)
    {
        CLS_FormaDePagoDiesel_Info oRecord = null;
        DataTable dtData;

        try
        {
            if (!String.IsNullOrEmpty(headerTableName))
            {
                // The SELECT lists exactly the three columns MapPaymentForm reads, so the mapper
                // finds every column it indexes. Single quotes in the key are doubled to keep the
                // value inside the SQL string literal: a key of a'b becomes 'a''b'.
                dtData = LORVAVEX.PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(string.Format("SELECT {0}, {1}, {2} FROM {3} WITH (NOLOCK) WHERE {1} = '{4}'" ,
                                                                                             "Id"
                                                                                             ,"Clave"
                                                                                             ,"Descripcion"
                                                                                             ,headerTableName
                                                                                             ,(sClave ?? String.Empty).Replace("'", "''") ), GetConnectionString());
                if (dtData != null)
                {
                    if (dtData.Rows.Count > 0)
                    {
                        // Only the first matching row is used when several rows share the same
                        // Clave.
                        return MapPaymentForm(dtData.Rows[0]);
                    }
                }

            }
            else
                throw new Exception(string.Format("No existe tabla {0}", "CLS_FormaDePagoDiesel"));

        }
        catch (Exception ex)
        {
            // Both the missing-table exception and any query or mapping failure are rewrapped here
            // with only their message.
            throw new Exception(string.Format("Error al actualizar CLS_FormaPagoDieselDAL.ParseRowByClave(sClave) Detail:[{0}]", ex.Message));

        }

        // Reached only when a header table exists but the query returns no table or no rows, so
        // the result is null.
        return oRecord;
    }
    #endregion

    #endregion
}//fin class
#endregion
