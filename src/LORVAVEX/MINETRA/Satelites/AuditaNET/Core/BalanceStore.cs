/*
 * Saves a balance record with its per-account rows through the shared book data layer, and deletes
 * balances by year and month with SQL text. The constructor copies the system connection string
 * when one is set. Only in that case does it resolve the header and detail table names from the
 * schema object. Insert and update build the same header field list plus one field list per
 * account entry, then pass both to the data layer with the connection string. Delete formats two
 * statements from resource templates using the cached table names, so it only acts when the
 * constructor found a connection string.
 */
using System;
using System.Collections.Generic;

using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.PROCNASA.GLOBAL;

using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using static LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums;


using static LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ContabilidadElectronica.CLS_BalanzaComprobacion_v1_3;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core
{
    /// <summary>
    /// Keeps no open connection; each call hands the stored connection string to the data layer.
    /// </summary>
    internal sealed class BalanceStore
    {
        public LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA Schema;
        /// <summary>
        /// Both table names stay null when no connection string existed at construction, and
        /// DeleteBalance then does nothing.
        /// </summary>
        private string headerTable;
        private string detailTable;
        private string connectionString;

        #region publicas

        public BalanceStore() {
            // The connection field starts null, so on a new instance this check always passes and
            // the system string is copied whenever it is non-empty.
            if (string.IsNullOrEmpty(this.GetConnectionString()) && !string.IsNullOrEmpty(CONFIG.SystemConnectionString))
                this.SetConnectionString(CONFIG.SystemConnectionString);
            // Table names are resolved only here, so a later SetConnectionString call gives insert
            // and update a connection but leaves the table names unset.
            if (!string.IsNullOrEmpty(this.GetConnectionString())) {
                Schema = new CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA();
                headerTable = Schema.GetHeaderTableName(RelatedTables.Balanza);
                this.detailTable = Schema.GetDetailTableName(RelatedTables.Balanza);
            }
        }

        public string GetConnectionString() { return this.connectionString; }
        public void SetConnectionString(string connectionString) { this.connectionString = connectionString; }

        public int InsertBalance(Balanza balanza) {
            // Stays 0 when balanza is null, so a null input returns 0 instead of throwing.
            int id = 0;
            try {
                if (balanza != null ) {

                    List<CLS_FieldValues> f = new List<CLS_FieldValues>();
                    // Convert.ToInt32 throws for Anio text that is not a number, and the catch
                    // below rewraps that exception.
                    f.Add(new CLS_FieldValues(Ze.b, Convert.ToInt32(balanza.Anio), ModEnums.FieldType.ftInt));
                    f.Add(new CLS_FieldValues(Ze.d, balanza.Mes, ModEnums.FieldType.ftString));
                    f.Add(new CLS_FieldValues(Ze.a, balanza.RFC, ModEnums.FieldType.ftText));
                    f.Add(new CLS_FieldValues(Ze.k, balanza.TipoEnvio, ModEnums.FieldType.ftString));
                    f.Add(new CLS_FieldValues(Ze.l, balanza.Certificado, ModEnums.FieldType.ftString));
                    f.Add(new CLS_FieldValues(Ze.m, balanza.NoCertificado, ModEnums.FieldType.ftString));
                    f.Add(new CLS_FieldValues(Ze.n, balanza.Sello, ModEnums.FieldType.ftString));
                    f.Add(new CLS_FieldValues(Ze.hj, balanza.Version, ModEnums.FieldType.ftString));
                    f.Add(new CLS_FieldValues(Ze.mn, balanza.XMLSAT, ModEnums.FieldType.ftString));


                    // Stays null when Ctas is null or empty, so the data layer gets null rather
                    // than an empty row list.
                    List<List<CLS_FieldValues>> dv = null;
                    List<CLS_FieldValues> d = null;
                    if (balanza.Ctas != null) {
                        if (balanza.Ctas.Count > 0) {
                            dv = new List<List<CLS_FieldValues>>();
                            foreach (Ctas sd in balanza.Ctas) {
                                // Each account gets a fresh list, so with two accounts dv ends
                                // with two separate lists of five fields each.
                                d = new List<CLS_FieldValues>();
                                d.Add(new CLS_FieldValues(Ze.c, Convert.ToDecimal(sd.SaldoIni), ModEnums.FieldType.ftInt));
                                d.Add(new CLS_FieldValues(Ze.e, Convert.ToDecimal(sd.SaldoFin), ModEnums.FieldType.ftInt));
                                d.Add(new CLS_FieldValues(Ze.g, Convert.ToDecimal(sd.Haber), ModEnums.FieldType.ftInt));
                                d.Add(new CLS_FieldValues(Ze.f, Convert.ToDecimal(sd.Debe), ModEnums.FieldType.ftInt));
                                d.Add(new CLS_FieldValues(Ze.h, sd.NumCta, ModEnums.FieldType.ftText));

                                dv.Add(d);
                            }
                        }
                    }
                    id = CoreFoundation.eBOOK.DataLayer.Functions.InsertinBook(RelatedTables.Balanza, f, dv, this.GetConnectionString());
                }
            }
            catch (Exception exc) {
                // Only the inner message is carried into the new exception; the original exception
                // object and its stack trace are not attached.
                throw new Exception(string.Format(Resources.Ze.a, exc.Message));
            }

            return id;
        }


        /// <summary>
        /// Builds the same header and detail lists as InsertBalance, so a field change in one
        /// method needs the same change in the other for both writes to match.
        /// </summary>
        public int UpdateBalance(Balanza balanza) {
            int id = 0;
            try {
                if (balanza != null) {
                    List<CLS_FieldValues> f = new List<CLS_FieldValues>();
                    
                    f.Add(new CLS_FieldValues(Ze.b, Convert.ToInt32(balanza.Anio), ModEnums.FieldType.ftInt));
                    f.Add(new CLS_FieldValues(Ze.d, balanza.Mes, ModEnums.FieldType.ftString));
                    f.Add(new CLS_FieldValues(Ze.a, balanza.RFC, ModEnums.FieldType.ftText));
                    f.Add(new CLS_FieldValues(Ze.k, balanza.TipoEnvio, ModEnums.FieldType.ftString));
                    f.Add(new CLS_FieldValues(Ze.l, balanza.Certificado, ModEnums.FieldType.ftString));
                    f.Add(new CLS_FieldValues(Ze.m, balanza.NoCertificado, ModEnums.FieldType.ftString));
                    f.Add(new CLS_FieldValues(Ze.n, balanza.Sello, ModEnums.FieldType.ftString));
                    f.Add(new CLS_FieldValues(Ze.hj, balanza.Version, ModEnums.FieldType.ftString));
                    f.Add(new CLS_FieldValues(Ze.mn, balanza.XMLSAT, ModEnums.FieldType.ftString));


                    List<List<CLS_FieldValues>> dv = null;
                    if (balanza.Ctas != null) {
                        if (balanza.Ctas.Count > 0) {
                            dv = new List<List<CLS_FieldValues>>();

                            foreach (Ctas sd in balanza.Ctas) {
                                List<CLS_FieldValues> d = new List<CLS_FieldValues>();

                                d.Add(new CLS_FieldValues(Ze.c, Convert.ToDecimal(sd.SaldoIni), ModEnums.FieldType.ftInt));
                                d.Add(new CLS_FieldValues(Ze.e, Convert.ToDecimal(sd.SaldoFin), ModEnums.FieldType.ftInt));
                                d.Add(new CLS_FieldValues(Ze.g, Convert.ToDecimal(sd.Haber), ModEnums.FieldType.ftInt));
                                d.Add(new CLS_FieldValues(Ze.f, Convert.ToDecimal(sd.Debe), ModEnums.FieldType.ftInt));
                                d.Add(new CLS_FieldValues(Ze.h, sd.NumCta, ModEnums.FieldType.ftText));

                                dv.Add(d);
                            }
                        }
                    }
                    // balanza.Id, cast to long, picks the stored record to replace, and the id the
                    // data layer returns is passed back.
                    id = CoreFoundation.eBOOK.DataLayer.Functions.UpdateinBook(RelatedTables.Balanza, f, dv, (long)balanza.Id, this.GetConnectionString());
                }
            }
            catch (Exception exc) {
                throw new Exception(string.Format(Resources.Ze.a, exc.Message));
            }

            return id;
        }
        #endregion

        #region internas

        public void DeleteBalance(int year, string month) {
            try {
                // A non-positive year, an empty month or a missing table name turns the call into
                // a silent no-op.
                if ((year > 0) && (!string.IsNullOrEmpty(month)) && (!string.IsNullOrEmpty(headerTable)) && (!string.IsNullOrEmpty(this.detailTable))) {
                    // Doubling single quotes keeps the month inside a quoted SQL literal; for
                    // example O'X becomes O''X.
                    string safeMonth = month.Replace("'", "''");
                    // Runs before the header delete, and its template also receives the header
                    // table name, so it is given access to header rows that the next statement
                    // removes.
                    SqlHelper.ExecuteScalar(string.Format(Resources.Ze.DeleteBalanceDetail, detailTable, headerTable, Ze.d, Ze.b, safeMonth, year), this.GetConnectionString(), 0);
                    SqlHelper.ExecuteScalar(string.Format(Resources.Ze.DeleteBalanceHeader, headerTable, Ze.d, Ze.b, safeMonth, year), this.GetConnectionString(), 0);
                }
            }
            catch (Exception ex) {
                // Any failure from either statement surfaces as one new exception holding only the
                // inner message.
                throw new Exception(string.Format(Resources.Ze.DeleteBalanceError, ex.Message));
            }
        }
        #endregion
    }
}
