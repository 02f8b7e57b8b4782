/*
 * Saves, updates and deletes a chart of accounts in a database "book": one header row plus one
 * detail row per account. The constructor resolves the connection string and, only when one
 * exists, the header and detail table names. InsertCatalog and UpdateCatalog turn a Catalogo into
 * a list of header field values and a list of per-account field lists, then pass them under the
 * same book key to Functions. DeleteRows uses the resolved table names to remove one year/month
 * with two SQL statements, the detail table first.
 */
using System;
using System.Collections.Generic;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using static LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ContabilidadElectronica.CLS_CatalogoCuentas_v1_3_Info;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.PROCNASA.GLOBAL;
internal sealed class CatalogBookWriter
{
    /// <summary>
    /// Public and assigned only in the constructor when a connection string exists; otherwise it
    /// stays null.
    /// </summary>
    public CLS_MAESTRA MasterData;

    /// <summary>
    /// Both table names come from MasterData using the same book key that InsertCatalog and
    /// UpdateCatalog pass to Functions. They stay null when no connection string was resolved.
    /// </summary>
    string headerTableName;

    string detailTableName;

    string connectionString;

    public CatalogBookWriter()
    {
        // The field is always null at this point, so the check only guards against an empty system
        // setting. If CONFIG.SystemConnectionString is also empty, nothing below is set up.
        if (string.IsNullOrEmpty(this.GetConnectionString()) && !string.IsNullOrEmpty(CONFIG.SystemConnectionString))
        {
            this.SetConnectionString(CONFIG.SystemConnectionString);
        }

        // Without a connection string, MasterData and both table names stay null. DeleteRows then
        // does nothing, while the insert and update methods still run with a null connection
        // string.
        if (!string.IsNullOrEmpty(this.GetConnectionString()))
        {
            this.MasterData = new CLS_MAESTRA();
            this.headerTableName = this.MasterData.GetHeaderTableName(StringResources.a(87585251));
            this.detailTableName = this.MasterData.GetDetailTableName(StringResources.a(87585251));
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

    /// <summary>
    /// Returns whatever Functions.InsertinBook returns. A null catalog returns 0 and reaches the
    /// database not at all.
    /// </summary>
    public int InsertCatalog(Catalogo catalog)
    {
        int result;
        try
        {
            if (catalog != null)
            {
                List<List<CLS_FieldValues>> cuentas = null;
                List<CLS_FieldValues> fields = new List<CLS_FieldValues>();
                // Year, and in the detail list CodAgrup and Nivel, are the only fields typed
                // Integer. All the others go as strings.
                fields.Add(new CLS_FieldValues(StringResources.a(87580519), catalog.Anio, ModEnums.FieldType.Integer));
                fields.Add(new CLS_FieldValues(StringResources.a(87580501), catalog.Mes, ModEnums.FieldType.String));
                fields.Add(new CLS_FieldValues(StringResources.a(87608814), catalog.RFC, ModEnums.FieldType.String));
                fields.Add(new CLS_FieldValues(StringResources.a(87584969), catalog.Certificado, ModEnums.FieldType.String));
                fields.Add(new CLS_FieldValues(StringResources.a(87585017), catalog.NoCertificado, ModEnums.FieldType.String));
                fields.Add(new CLS_FieldValues(StringResources.a(87585083), catalog.Sello, ModEnums.FieldType.String));
                fields.Add(new CLS_FieldValues(StringResources.a(87573322), catalog.Version, ModEnums.FieldType.String));
                // A null or empty account list leaves cuentas null rather than an empty list, so
                // the header is written with no detail rows.
                if (catalog.Ctas != null)
                {
                    if (catalog.Ctas.Count > 0)
                    {
                        cuentas = new List<List<CLS_FieldValues>>();
                        foreach (Ctas cuenta in catalog.Ctas)
                        {
                            List<CLS_FieldValues> cuentaFields = new List<CLS_FieldValues>
                            {
                                new CLS_FieldValues(StringResources.a(87585206), cuenta.NumCta, ModEnums.FieldType.String),
                                new CLS_FieldValues(StringResources.a(87586412), cuenta.Natur, ModEnums.FieldType.String),
                                new CLS_FieldValues(StringResources.a(87586313), cuenta.Desc, ModEnums.FieldType.String),
                                new CLS_FieldValues(StringResources.a(87586343), cuenta.CodAgrup, ModEnums.FieldType.Integer),
                                new CLS_FieldValues(StringResources.a(87586384), cuenta.Nivel, ModEnums.FieldType.Integer),
                                new CLS_FieldValues(StringResources.a(87586372), cuenta.SubCtaDe, ModEnums.FieldType.String)
                            };

                            cuentas.Add(cuentaFields);
                        }
                    }
                }

                // The header fields and the detail lists are handed over together in a single
                // call.
                result = Functions.InsertinBook(StringResources.a(87585251), fields, cuentas, this.GetConnectionString());
                return result;
            }

            result = 0;
            return result;
        }
        catch (Exception ex)
        {
            // Any failure is rethrown as a plain Exception built from the original message only.
            // The original is not attached as the inner exception, so its type and stack trace are
            // lost.
            throw new Exception(string.Format(StringResources.a(87690202), ex.Message));
        }
    }

    /// <summary>
    /// Builds the same header and detail lists as InsertCatalog, in the same order and with the
    /// same types. Changes to one field list should be mirrored in the other.
    /// </summary>
    public int UpdateCatalog(Catalogo catalog)
    {
        int result;
        try
        {
            if (catalog != null)
            {
                List<List<CLS_FieldValues>> cuentas = null;
                List<CLS_FieldValues> fields = new List<CLS_FieldValues>{ new CLS_FieldValues(StringResources.a(87580519), catalog.Anio, ModEnums.FieldType.Integer), new CLS_FieldValues(StringResources.a(87580501), catalog.Mes, ModEnums.FieldType.String), new CLS_FieldValues(StringResources.a(87608814), catalog.RFC, ModEnums.FieldType.String), new CLS_FieldValues(StringResources.a(87584969), catalog.Certificado, ModEnums.FieldType.String), new CLS_FieldValues(StringResources.a(87585017), catalog.NoCertificado, ModEnums.FieldType.String), new CLS_FieldValues(StringResources.a(87585083), catalog.Sello, ModEnums.FieldType.String), new CLS_FieldValues(StringResources.a(87573322), catalog.Version, ModEnums.FieldType.String) };
                if (catalog.Ctas != null)
                {
                    if (catalog.Ctas.Count > 0)
                    {
                        cuentas = new List<List<CLS_FieldValues>>();
                        using (List<Ctas>.Enumerator enumerator = catalog.Ctas.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                Ctas cuenta = enumerator.Current;
                                List<CLS_FieldValues> cuentaFields = new List<CLS_FieldValues>{ new CLS_FieldValues(StringResources.a(87585206), cuenta.NumCta, ModEnums.FieldType.String), new CLS_FieldValues(StringResources.a(87586412), cuenta.Natur, ModEnums.FieldType.String), new CLS_FieldValues(StringResources.a(87586313), cuenta.Desc, ModEnums.FieldType.String), new CLS_FieldValues(StringResources.a(87586343), cuenta.CodAgrup, ModEnums.FieldType.Integer), new CLS_FieldValues(StringResources.a(87586384), cuenta.Nivel, ModEnums.FieldType.Integer), new CLS_FieldValues(StringResources.a(87586372), cuenta.SubCtaDe, ModEnums.FieldType.String) };
                                cuentas.Add(cuentaFields);
                            }
                        }
                    }
                }

                // The catalog's Id, widened to long, picks the book entry to update. A null
                // catalog returns 0 before this call.
                result = Functions.UpdateinBook(StringResources.a(87585251), fields, cuentas, (long)catalog.Id, this.GetConnectionString());
                return result;
            }

            result = 0;
            return result;
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format(StringResources.a(87690202), ex.Message));
        }
    }

    /// <summary>
    /// Does nothing unless year is positive, month is non-empty and both table names were resolved
    /// in the constructor. Failures are rewrapped with a different message template than insert and
    /// update use.
    /// </summary>
    public void DeleteRows(int year, string month)
    {
        try
        {
            if (year > 0 && !string.IsNullOrEmpty(month))
            {
                if (!string.IsNullOrEmpty(this.headerTableName))
                {
                    if (!string.IsNullOrEmpty(this.detailTableName))
                    {
                        // Single quotes are doubled because the month is put straight into the
                        // formatted SQL text. For example, 0'1 becomes 0''1.
                        string safeMonth = month.Replace("'", "''");
                        // The month and year column names use the same keys as the Mes and Anio
                        // header fields, 87580501 and 87580519. The detail statement gets both
                        // table names and runs before the header statement. Its scalar result is
                        // discarded.
                        SqlHelper.ExecuteScalar
                        (
                            string.Format
                            (
                                StringResources.a(87689598),
                                this.detailTableName,
                                this.headerTableName,
                                StringResources.a(87580501),
                                StringResources.a(87580519),
                                safeMonth,
                                year
                            ),
                            this.GetConnectionString(),
                            0
                        );
                        // Runs second and takes only the header table, removing that year and
                        // month once the detail statement has finished.
                        SqlHelper.ExecuteScalar
                        (
                            string.Format
                            (
                                StringResources.a(87689719),
                                this.headerTableName,
                                StringResources.a(87580501),
                                StringResources.a(87580519),
                                safeMonth,
                                year
                            ),
                            this.GetConnectionString(),
                            0
                        );
                    }
                }
            }
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format(StringResources.a(87585265), ex.Message));
        }
    }
}
