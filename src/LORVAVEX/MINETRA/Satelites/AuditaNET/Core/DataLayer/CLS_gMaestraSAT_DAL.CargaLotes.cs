/*
 * Turns rows of a canceled-CFDI table into SQL batches against this book's tables, and supplies
 * the table-level helpers used around a load: next Id and folio lookups, bulk copy, lock update,
 * and free-form script execution. Save4 is the main path. For each row it builds one SQL batch,
 * runs it, and then records the outcome through UpdateProcessCFDI, so one bad row does not stop
 * the others. Table names come from CLS_MAESTRA by book name, or from BookName itself. Every
 * helper works on this class's ConnectionString, except GetResumenAnualPagosG, which uses the
 * system connection string.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.PROCNASA;
using GLOBAL = LORVAVEX.PROCNASA.GLOBAL;
using LORVAVEX.PROCNASA.DataAccess;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer
{
    public partial class CLS_gMaestraSAT_DAL : CLS_gMaestraDAL
    {
        /// <summary>
        /// Processes the rows one at a time, each inside its own try/catch. A row that fails to
        /// convert or execute is reported with its error text through UpdateProcessCFDI(false, …),
        /// and the loop moves on to the next row. The builder is cleared after each row on both the
        /// success and the failure path. Without that, a partly built batch from a failed row would
        /// be prefixed to the next row's SQL.
        /// </summary>
        public void Save4(DataTable dtCancelados)
        {
            
            DataRow row = null;
            
            DateTime mydate = new DateTime();
            string _mes = "";

            StringBuilder sb = new StringBuilder();
            CLS_gMaestraSATFieldNames fieldsNames = new CLS_gMaestraSATFieldNames();

            foreach (DataRow _row in dtCancelados.Rows)
            {
                row = _row;

                // Any column that is missing, DBNull, or not convertible in the Convert calls
                // below throws here. That makes the whole row a failure before anything is
                // executed.
                try
                {
                
                    sb.AppendLine(StringResources.a(87712480));
                    sb.AppendLine(StringResources.a(87722291));
                    sb.AppendLine(StringResources.a(87722274));
                    sb.AppendLine(string.Format(StringResources.a(87712608), Funciones.sqlEscape(row[StringResources.a(87612991)].ToString())));
                    sb.AppendLine(StringResources.a(87734131));
                    sb.AppendLine(StringResources.a(87750594));
                    // The month name and the billing date written below both come from this one
                    // column, so they always agree for a given row.
                    mydate = Convert.ToDateTime(row[StringResources.a(87682166)]);
                    _mes = GetMonthName(mydate.Month);

                    sb.AppendLine(StringResources.a(87734101));
                    // This block appends field/value pairs named by CLS_gMaestraSATFieldNames.
                    // Text values pass through Funciones.sqlEscape, and dates use the same
                    // resource format string throughout.
                    sb.AppendLine(string.Format(StringResources.a(87712652), fieldsNames.FechaTimbrado,
                        Convert.ToDateTime(row[StringResources.a(87619359)]).ToString(StringResources.a(87612144))));
                    sb.Append(string.Format(StringResources.a(87712652), fieldsNames.FechaFacturacion,
                        mydate.ToString(StringResources.a(87612144))));
                    sb.Append(string.Format(StringResources.a(87712652), fieldsNames.RazonSocialEmisor,
                        Funciones.sqlEscape(row[StringResources.a(87656977)].ToString())));
                    sb.Append(string.Format(StringResources.a(87712652), fieldsNames.RazonSocialReceptor,
                        Funciones.sqlEscape(row[StringResources.a(87657072)].ToString())));
                    sb.Append(string.Format(StringResources.a(87712652), fieldsNames.RFCEmisor,
                        Funciones.sqlEscape(row[StringResources.a(87656993)].ToString())));
                    sb.Append(string.Format(StringResources.a(87712652), fieldsNames.RFCReceptor,
                        Funciones.sqlEscape(row[StringResources.a(87656966)].ToString())));
                    sb.Append(string.Format(StringResources.a(87734184), fieldsNames.Total,
                        Convert.ToDecimal(row[StringResources.a(87613055)])));
                    sb.Append(string.Format(StringResources.a(87712652), fieldsNames.TipoComprobante,
                        Funciones.sqlEscape(row[StringResources.a(87610883)].ToString().ToLower())));
                    // The value is derived from the row's comprobante type, lowercased before
                    // comparing. It is 10 when that value equals the fixed resource string and 12
                    // for any other value, including an empty one.
                    sb.Append(string.Format(StringResources.a(87734184), fieldsNames.AgrupacionId,
                        (row[StringResources.a(87610883)].ToString().ToLower() == StringResources.a(87591845) ? 10 : 12)));
                    sb.Append(string.Format(StringResources.a(87712652), fieldsNames.Mes,
                        _mes));
                    // The cancelled flag is written as the literal 1, because every row in
                    // dtCancelados is treated as cancelled.
                    sb.Append(string.Format(StringResources.a(87734184), fieldsNames.Cancelado,
                        1));
                    sb.Append(string.Format(StringResources.a(87712652), fieldsNames.FechaCancelacion,
                        Convert.ToDateTime(row[StringResources.a(87657059)]).ToString(StringResources.a(87612144))));
                    sb.Append(string.Format(StringResources.a(87712761), fieldsNames.FechaCambioEstatus,
                        DateTime.Now.ToString(StringResources.a(87612144))));
                    // Stamps the current time and the initials of the logged-in user from
                    // GLOBAL.gUsuario. This needs gUsuario to be set before Save4 runs.
                    sb.Append(string.Format(StringResources.a(87711794),
                        DateTime.Now.ToString(StringResources.a(87612144)),
                        GLOBAL.gUsuario.Iniciales));
                    sb.AppendLine(string.Format(StringResources.a(87711749), fieldsNames.ID));
                    sb.AppendLine(StringResources.a(87749761));
                    sb.AppendLine(StringResources.a(87734233));
                    sb.AppendLine(StringResources.a(87750594));
                    // The batch targets the table named by this instance's BookName.
                    sb.AppendLine(string.Format(StringResources.a(87734210), BookName));
                    sb.AppendLine(StringResources.a(87733330));
                    // The field names appended here form one list, joined by the same separator
                    // resource. The values appended further down form a second list. Adding or
                    // removing a column means editing both lists in the same position.
                    sb.Append(fieldsNames.FechaTimbrado + StringResources.a(87657827) + fieldsNames.RazonSocialEmisor + StringResources.a(87657827));

                    sb.Append(fieldsNames.RazonSocialReceptor + StringResources.a(87657827) + fieldsNames.RFCEmisor + StringResources.a(87657827) + fieldsNames.RFCReceptor + StringResources.a(87657827));
                    sb.Append(fieldsNames.Total + StringResources.a(87657827) + fieldsNames.uuid + StringResources.a(87657827) + fieldsNames.TipoComprobante + StringResources.a(87657827));
                    sb.Append(fieldsNames.Año + StringResources.a(87657827) + fieldsNames.Mes + StringResources.a(87657827) + fieldsNames.Cancelado + StringResources.a(87657827));
                    sb.Append(fieldsNames.FechaFacturacion + StringResources.a(87657827));
                    sb.Append(fieldsNames.AgrupacionId + StringResources.a(87657827));
                    sb.Append(fieldsNames.Origen + StringResources.a(87657827));
                    sb.Append(fieldsNames.FechaCancelacion + StringResources.a(87657827));
                    sb.Append(fieldsNames.FechaCambioEstatus + StringResources.a(87657827));

                    sb.Append(StringResources.a(87733437));
                    sb.AppendLine(StringResources.a(87733488));

                    // These values mirror the column list above and repeat the same conversions
                    // and escapes, including the 10/12 grouping rule and the two separate
                    // DateTime.Now stamps.
                    sb.Append(string.Format(StringResources.a(87709459),
                        Convert.ToDateTime(row[StringResources.a(87619359)]).ToString(StringResources.a(87612144)),
                        Funciones.sqlEscape(row[StringResources.a(87656977)].ToString())));
                    sb.Append(string.Format(StringResources.a(87705610),
                        Funciones.sqlEscape(row[StringResources.a(87657072)].ToString()),
                        Funciones.sqlEscape(row[StringResources.a(87656993)].ToString()),
                        Funciones.sqlEscape(row[StringResources.a(87656966)].ToString())));
                    sb.Append(string.Format(StringResources.a(87711864),
                        Convert.ToDecimal(row[StringResources.a(87613055)]),
                        Funciones.sqlEscape(row[StringResources.a(87612991)].ToString()),
                        Funciones.sqlEscape(row[StringResources.a(87610883)].ToString().ToLower())));
                    sb.Append(string.Format(StringResources.a(87711824),
                        Convert.ToDateTime(row[StringResources.a(87682166)]).ToString(StringResources.a(87711823)),
                        _mes));
                    sb.Append(string.Format(StringResources.a(87709452),
                        Convert.ToDateTime(row[StringResources.a(87682166)]).ToString(StringResources.a(87612144))));

                    sb.Append(string.Format(StringResources.a(87658138),
                        (row[StringResources.a(87610883)].ToString().ToLower() == StringResources.a(87591845) ? 10 : 12)));
                    sb.Append(string.Format(StringResources.a(87709452),
                        StringResources.a(87612261)));
                    sb.Append(string.Format(StringResources.a(87709452), Convert.ToDateTime(row[StringResources.a(87657059)]).ToString(StringResources.a(87612144))));
                    sb.Append(string.Format(StringResources.a(87709452),
                        DateTime.Now.ToString(StringResources.a(87612144))));
                    sb.Append(string.Format(StringResources.a(87711920),
                        DateTime.Now.ToString(StringResources.a(87612144)),
                        GLOBAL.gUsuario.Iniciales));

                    sb.AppendLine(StringResources.a(87733553));
                    sb.AppendLine(StringResources.a(87733561));
                    sb.AppendLine(StringResources.a(87711899));
                    sb.AppendLine(StringResources.a(87711885));
                    sb.AppendLine(StringResources.a(87710042));
                    sb.AppendLine(StringResources.a(87723557));
                    sb.AppendLine(StringResources.a(87723563));
                    sb.AppendLine(StringResources.a(87711941));
                    sb.AppendLine(StringResources.a(87710132));
                    sb.AppendLine(StringResources.a(87723632));

                    // Runs the whole batch for this row with no command timeout. Any SQL error
                    // jumps to the catch, which marks the row as failed.
                    SqlHelper.ExecuteDatatable(sb.ToString(), ConnectionString, 0);
                    sb.Clear();
                    // Reports success for the row, keyed by the same row column whose escaped
                    // value was used in the batch. The message comes from a fixed resource and is
                    // cut to 100 characters.
                    UpdateProcessCFDI(true, Funciones.StringLimit(StringResources.a(87612041), 100, string.Empty), row[StringResources.a(87612991)].ToString());
                }
                catch (Exception error)
                {
                    sb.Clear();
                    // The exception text is escaped and then limited to 100 characters, because
                    // UpdateProcessCFDI places Mensaje into its SQL without escaping it.
                    UpdateProcessCFDI(false, Funciones.StringLimit(Funciones.sqlEscape(error.Message), 100, string.Empty), row[StringResources.a(87612991)].ToString());
                }
            }
        }
        /// <summary>
        /// Maps a month number 1–12 to its resource string. Any other number, for example 0 or 13,
        /// gives string.Empty rather than throwing.
        /// </summary>
        private string GetMonthName(int month)
        {
            switch (month)
            {
                case 1:
                    return StringResources.a(87601299);
                case 2:
                    return StringResources.a(87601287);
                case 3:
                    return StringResources.a(87601397);
                case 4:
                    return StringResources.a(87601401);
                case 5:
                    return StringResources.a(87601389);
                case 6:
                    return StringResources.a(87601366);
                case 7:
                    return StringResources.a(87601370);
                case 8:
                    return StringResources.a(87601358);
                case 9:
                    return StringResources.a(87601469);
                case 10:
                    return StringResources.a(87601452);
                case 11:
                    return StringResources.a(87601426);
                case 12:
                    return StringResources.a(87601410);
            }
            return string.Empty;
        }
        /// <summary>
        /// Returns one more than the scalar the query yields for the given book. An empty result
        /// (null or DBNull) gives 1, so a scalar of 41 gives 42 and an empty table gives 1.
        /// Failures are rethrown with a wrapped message.
        /// </summary>
        public int GetNextId(string BookName)
        {
            
            object value;
            int result;
            try
            {
                value = SqlHelper.ExecuteScalar(string.Format(StringResources.a(87712040), BookName), ConnectionString, 999); if (value == null || value == DBNull.Value)
                    result = 1;
                else
                    result = Convert.ToInt32(value) + 1;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(StringResources.a(87712107), ex.Message));
            }
            return result;
        }

        /// <summary>
        /// BookName and numdoc are concatenated straight into the SQL text. The scalar is cast
        /// directly to int, so the query must return a non-null int.
        /// </summary>
        public int GetFolio(string BookName, int numdoc)
        {
            string sql = StringResources.a(87712070) + BookName + StringResources.a(87712237) + numdoc.ToString() + StringResources.a(87713281) + BookName + StringResources.a(87713402);
            return (int)SqlHelper.ExecuteScalar(sql, ConnectionString, 999);
        }

        /// <summary>
        /// Works like GetFolio but without the document number. It relies on the same direct int
        /// cast of the scalar result.
        /// </summary>
        public int GetFolioOnly(string BookName)
        {
            string sql = StringResources.a(87712070) + BookName + StringResources.a(87713460);
            return (int)SqlHelper.ExecuteScalar(sql, ConnectionString, 999);
        }

        /// <summary>
        /// Copies every row of dt into a table chosen by tipo. Two values of tipo select the book's
        /// header table or detail table, and any other value uses BookName itself as the table
        /// name. The DataTable columns must map to the destination table for WriteToServer to
        /// succeed.
        /// </summary>
        public void BulkIns(string BookName, string tipo, DataTable dt)
        {
            
            CLS_MAESTRA tabla = new CLS_MAESTRA();
            string nombre = string.Empty;
            if (tipo == StringResources.a(87606712))
            {
                nombre = tabla.GetHeaderTableName(BookName);
            }
            else if (tipo == StringResources.a(87579050))
            {
                nombre = tabla.GetDetailTableName(BookName);
            }
            else if (tipo == StringResources.a(87578955))
            {
                nombre = BookName;
            }
            else
            {
                nombre = BookName;
            }

            SqlBulkCopy bulk = new SqlBulkCopy(ConnectionString);
            try
            {
                bulk.DestinationTableName = nombre;
                // Rows are sent in batches of 300, with a copy timeout of 9999 seconds. The
                // finally block disposes the copier even when WriteToServer throws.
                bulk.BatchSize = 300;
                bulk.BulkCopyTimeout = 9999;
                bulk.WriteToServer(dt);
                bulk.Close();
            }
            finally
            {
                ((IDisposable)bulk).Dispose();
            }
        }
        /// <summary>
        /// Resolves the target table with the same tipo rules as BulkIns. It then runs a statement
        /// built by concatenating that table name and BookName, and discards the result.
        /// </summary>
        public void UpdateLock(string BookName, string tipo)
        {
            
            CLS_MAESTRA tabla = new CLS_MAESTRA();
            string nombre = string.Empty;
            if (tipo == StringResources.a(87606712))
            {
                nombre = tabla.GetHeaderTableName(BookName);
            }
            else if (tipo == StringResources.a(87579050))
            {
                nombre = tabla.GetDetailTableName(BookName);
            }
            else if (tipo == StringResources.a(87578955))
            {
                nombre = BookName;
            }
            else
            {
                nombre = BookName;
            }

            string sql = string.Empty;
            sql = StringResources.a(87713533) + nombre + StringResources.a(87713507) + BookName + StringResources.a(87713554);

            // One specific book name gets an extra clause appended that also refers to the
            // resolved table.
            if (BookName == StringResources.a(87589757))
            {
                sql = sql + StringResources.a(87713632) + nombre + StringResources.a(87713617);
            }
            SqlHelper.ExecuteScalar(sql, ConnectionString, 999);
        }
        /// <summary>
        /// Null or empty input is returned unchanged. Otherwise the value is cut to at most
        /// maxLength characters, so ("ABCDEF", 4) gives "ABCD" and ("AB", 4) gives "AB".
        /// </summary>
        public string Truncate(string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value)) return value;
            return value.Length <= maxLength ? value : value.Substring(0, maxLength);
        }

        /// <summary>
        /// Runs arbitrary SQL as a scalar command with a 999-second timeout. Any exception reaches
        /// the caller unchanged.
        /// </summary>
        public void ExecImport(string sql)
        {
            try
            {
                object value = SqlHelper.ExecuteScalar(sql, ConnectionString, 999);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public DataTable GetComprobanteCancelado(int SessionId)
        {
            DataTable dtCancelado = new DataTable();
            // SessionId is formatted into the query text. The result is whatever table SqlHelper
            // returns for that session.
            dtCancelado = SqlHelper.ExecuteDatatable(string.Format(StringResources.a(87712819), SessionId), ConnectionString);
            return dtCancelado;
        }

        /// <summary>
        /// Builds and runs one batch that records a CFDI's import result. The status is written as
        /// 1 or 0, and the same resource argument is substituted into every statement.
        /// </summary>
        public void UpdateProcessCFDI(bool EstatusImportacion, string Mensaje, string UUIDACT)
        {
            StringBuilder sb = new StringBuilder();
            
            sb.Append(string.Empty + string.Format(StringResources.a(87675818), StringResources.a(87675782)) + string.Format(StringResources.a(87675790), StringResources.a(87675782)));
            // Only UUIDACT is escaped in this method, so the caller must pass Mensaje already
            // escaped and within length.
            sb.Append(string.Format(StringResources.a(87675884), StringResources.a(87675839), EstatusImportacion ? 1 : 0, Mensaje, Funciones.sqlEscape(UUIDACT), StringResources.a(87675782)));
            sb.Append(string.Format(StringResources.a(87674887), StringResources.a(87675782)));
            sb.Append(string.Format(StringResources.a(87674980), StringResources.a(87675782)));
            sb.Append(string.Format(StringResources.a(87674966), StringResources.a(87675782)));
            sb.Append(string.Format(StringResources.a(87674956), StringResources.a(87675782)));
            sb.Append(string.Format(StringResources.a(87675050), StringResources.a(87675782)));

            SqlHelper.ExecuteNonQuery(sb.ToString(), ConnectionString);
        }

        /// <summary>
        /// Runs the embedded script scr_CorreccionPagosId over a date range. It returns true when
        /// the script completes and false on any exception, and the exception itself is not passed
        /// on.
        /// </summary>
        public bool UpdatePaymentId(DateTime FhaIni, DateTime FhaFin)
        {
            
            try
            {
                string sql = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources.scr_CorreccionPagosId;
                Hashtable ht = new Hashtable();
                // Both dates are passed as parameters formatted with the same resource format
                // string, rather than as DateTime values.
                ht.Add(StringResources.a(87600959), FhaIni.ToString(StringResources.a(87712942)));
                ht.Add(StringResources.a(87600898), FhaFin.ToString(StringResources.a(87712942)));
                SqlHelper.ExecuteDatatable(sql, ht, ConnectionString, 0);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            
        }
        /// <summary>
        /// Calls a stored procedure with the year, origin, payment date, and the current user's
        /// initials. It runs on GLOBAL.CONFIG.SystemConnectionString, not on this instance's
        /// ConnectionString.
        /// </summary>
        public DataTable GetResumenAnualPagosG(int Anio, string Origen, string FechaPago)
        {
            Hashtable htParameter = new Hashtable();
            htParameter.Add(StringResources.a(87732581), Anio);
            htParameter.Add(StringResources.a(87732585), Origen);
            htParameter.Add(StringResources.a(87732575), GLOBAL.gUsuario.Iniciales);
            htParameter.Add(StringResources.a(87732629), FechaPago);

            return SqlHelper.GetTableFromStoredProcedure(StringResources.a(87712921), htParameter, GLOBAL.CONFIG.SystemConnectionString);
        }
        /// <summary>
        /// Builds one query over three tables resolved through a CLS_MAESTRA on this instance's
        /// connection, filtered by UUID. The column names come from the three FieldNames objects
        /// passed in.
        /// </summary>
        public DataTable GetFacturasPagosGeneric(int satellite, string UUID, CLS_Pago.FieldNames FieldsPagosPago,
            CLS_DoctoRelacionado.FieldNames FieldsDocRel, CLS_gMaestraInfo.FieldNames FieldsMaestra)
        {
            CLS_MAESTRA tabla = new CLS_MAESTRA()
            {
                ConnectionString = ConnectionString,
            };
            string Nom_TablaH_Aux = string.Empty;
            string Nom_TablaGMA = string.Empty;
            string Nom_TablaGRA = string.Empty;
            // A satellite value of 0 selects three fixed book names. Any other value uses this
            // instance's BookName for the first table and formatted names for the other two.
            if(satellite == 0)
            {
               Nom_TablaH_Aux = tabla.GetHeaderTableName(StringResources.a(87614181));
               Nom_TablaGMA = tabla.GetHeaderTableName(StringResources.a(87678002));
               Nom_TablaGRA = tabla.GetHeaderTableName(StringResources.a(87677974));
            }
            else
            {
               Nom_TablaH_Aux = tabla.GetHeaderTableName(BookName);
               Nom_TablaGMA = tabla.GetHeaderTableName(string.Format(StringResources.a(87712992), StringResources.a(87678002)));
               Nom_TablaGRA = tabla.GetHeaderTableName(string.Format(StringResources.a(87712992), StringResources.a(87677974)));
            }

            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format(StringResources.a(87712983), FieldsDocRel.Folio, FieldsDocRel.Serie, FieldsDocRel.IdDocumento, Nom_TablaH_Aux));
            sb.AppendLine(string.Format(StringResources.a(87713137),Nom_TablaGMA, FieldsPagosPago.OperacionId));
            sb.AppendLine(string.Format(StringResources.a(87713100), Nom_TablaGRA, FieldsDocRel.OperacionId));
            // The UUID is escaped before it goes into the filter, because it is placed directly in
            // the SQL text.
            sb.AppendLine(string.Format(StringResources.a(87713179), FieldsMaestra.uuid, Funciones.sqlEscape(UUID)));

            return SqlHelper.ExecuteDatatable(sb.ToString(),ConnectionString);
        }
        /// <summary>
        /// Resolves a header table from one book and a detail table from another, then runs a batch
        /// of statements over both. It returns true on success and false on any exception.
        /// </summary>
        public bool SetCodeToProduct()
        {
            try
            {
                CLS_MAESTRA tabla = new CLS_MAESTRA();
                string Nom_TablaGMA = tabla.GetHeaderTableName(StringResources.a(87678415));
                string Nom_TablaGWA = tabla.GetDetailTableName(StringResources.a(87615373));
              
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(string.Format(StringResources.a(87713277), Nom_TablaGMA));
                sb.AppendLine(string.Format(StringResources.a(87713260)));
                sb.AppendLine(string.Format(StringResources.a(87718422), Nom_TablaGMA));
                sb.AppendLine(string.Format(StringResources.a(87718561)));
                sb.AppendLine(string.Format(StringResources.a(87713277), Nom_TablaGWA));
                sb.AppendLine(string.Format(StringResources.a(87718610), Nom_TablaGWA));
                sb.AppendLine(string.Format(StringResources.a(87718692), Nom_TablaGWA, Nom_TablaGMA));

                // The batch runs as a single non-query. A failure in any statement ends up as the
                // false result returned by the catch.
                SqlHelper.ExecuteNonQuery(sb.ToString(), ConnectionString);
                return true;
            }
            catch (Exception)
            {

                return false;
            }
        }
        

    }

}
