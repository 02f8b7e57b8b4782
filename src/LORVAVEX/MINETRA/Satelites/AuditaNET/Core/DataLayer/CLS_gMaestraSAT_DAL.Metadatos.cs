/*
 * Stores and queries metadata rows for master records. Record fields are written to a book through
 * Functions.InsertinBook or UpdateinBook, records are found by uuid or ID, validation and
 * cancellation dates are stamped, table schemas are read, and report queries are built over
 * per-year Comprobantes_e tables. Most methods first resolve the physical header table by giving a
 * new CLS_MAESTRA this instance's ConnectionString and calling GetHeaderTableName. They then
 * return 0 or null, or do nothing, when that name is blank. UpdataMetadata, InsertMetadata,
 * ActualizarFechaEstatusSAT and GetEntityObject store the resolved name in the shared
 * headerTableName member, so it holds whatever the last of them resolved. Text values placed into
 * SQL strings pass through EscapeSqlValue first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.MINETRA.CoreFoundation;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using static LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.Common.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.Common.DataLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.Common.DataLayer.ModEnums;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.Common.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;

using System.Data;
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer
{
    public partial class CLS_gMaestraSAT_DAL : CLS_gMaestraDAL
    {
        /// <summary>
        /// Makes a value fit inside a single-quoted SQL literal by doubling every apostrophe, so
        /// O'Neil becomes O''Neil. Null comes back as null, and String.Format then writes it as
        /// empty text.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Wraps a name in square brackets and doubles any closing bracket inside it, so a]b
        /// becomes [a]]b]. A null name throws, which is why GetTableSchema checks for empty before
        /// calling it.
        /// </summary>
        private static string QuoteSqlIdentifier(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Updates the book row whose key is gMaestraInfo.ID with the record's current field
        /// values. It returns Functions.UpdateinBook's result, or 0 when the record is null or no
        /// header table is found for BookName.
        /// </summary>
        public int UpdataMetadata(CLS_gMaestraInfo gMaestraInfo)
        {
            try
            {
                int resultado = 0;
                if (gMaestraInfo != null)
                {
                    // This list has the same 14 fields in the same order as in InsertMetadata, so
                    // a column added here must be added there too. Numbers and dates are passed as
                    // text from ToString(), which uses the current culture's default format.
                    List<CLS_FieldValues> fieldValues = new List<CLS_FieldValues>();

                    fieldValues.Add(new CLS_FieldValues(FieldName.uuid, gMaestraInfo.uuid, FieldType.Text));
                    fieldValues.Add(new CLS_FieldValues(FieldName.RFCEmisor, gMaestraInfo.RFCEmisor, FieldType.Text));
                    fieldValues.Add(new CLS_FieldValues(FieldName.RazonSocialEmisor, gMaestraInfo.RazonSocialEmisor, FieldType.Text));
                    fieldValues.Add(new CLS_FieldValues(FieldName.RFCReceptor, gMaestraInfo.RFCReceptor, FieldType.Text));
                    fieldValues.Add(new CLS_FieldValues(FieldName.RazonSocialReceptor, gMaestraInfo.RazonSocialReceptor, FieldType.Text));
                    fieldValues.Add(new CLS_FieldValues(FieldName.Año, gMaestraInfo.Año.ToString(), FieldType.Number));
                    fieldValues.Add(new CLS_FieldValues(FieldName.Mes, gMaestraInfo.Mes, FieldType.Text));
                    fieldValues.Add(new CLS_FieldValues(FieldName.FechaTimbrado, gMaestraInfo.FechaTimbrado.ToString(), FieldType.Date));
                    fieldValues.Add(new CLS_FieldValues(FieldName.Total, gMaestraInfo.Total.ToString(), FieldType.Number));
                    fieldValues.Add(new CLS_FieldValues(FieldName.AgrupacionId, gMaestraInfo.AgrupacionId.ToString(), FieldType.Number));
                    fieldValues.Add(new CLS_FieldValues(FieldName.FechaFacturacion, gMaestraInfo.FechaFacturacion.ToString(), FieldType.Date));
                    fieldValues.Add(new CLS_FieldValues(FieldName.TipoComprobante, gMaestraInfo.TipoComprobante.ToString(), FieldType.Text));
                    fieldValues.Add(new CLS_FieldValues(FieldName.Origen, gMaestraInfo.Origen.ToString(), FieldType.Text));
                    // Cancelado is sent as the text 1 or 0. Both false and a null value (if the
                    // property is nullable) give 0.
                    fieldValues.Add(new CLS_FieldValues(FieldName.Cancelado, gMaestraInfo.Cancelado == true ? 1.ToString() : 0.ToString(), FieldType.Number));

                    CLS_MAESTRA __CLS_MAESTRA = new CLS_MAESTRA
                    {
                        ConnectionString =
                            ConnectionString
                    };

                    // The name is only checked for being present. The update itself is addressed
                    // by BookName, not by this table name.
                    headerTableName = __CLS_MAESTRA.GetHeaderTableName(BookName);


                    if (!string.IsNullOrWhiteSpace(headerTableName))
                    {
                        resultado = Functions.UpdateinBook(BookName, fieldValues, null, gMaestraInfo.ID, ConnectionString);
                    }
                }
                else
                {
                    resultado = 0;
                }
                return resultado;
            }
            catch (Exception e)
            {
                // Any failure is thrown again as a plain Exception carrying only the original
                // message. Callers therefore cannot catch a more specific type.
                throw new Exception(String.Format("{0}", e.Message));
            }
        }
        /// <summary>
        /// Adds a new book row built from the record's fields, with no ID passed in. It returns
        /// Functions.InsertinBook's result, or 0 when the record is null or no header table exists
        /// for BookName.
        /// </summary>
        public int InsertMetadata(CLS_gMaestraInfo gMaestraInfo)
        {
            try
            {
                int resultado = 0;
                if (gMaestraInfo != null)
                {
                    List<CLS_FieldValues> fieldValues = new List<CLS_FieldValues>();

                    fieldValues.Add(new CLS_FieldValues(FieldName.uuid, gMaestraInfo.uuid, FieldType.Text));
                    fieldValues.Add(new CLS_FieldValues(FieldName.RFCEmisor, gMaestraInfo.RFCEmisor, FieldType.Text));
                    fieldValues.Add(new CLS_FieldValues(FieldName.RazonSocialEmisor, gMaestraInfo.RazonSocialEmisor, FieldType.Text));
                    fieldValues.Add(new CLS_FieldValues(FieldName.RFCReceptor, gMaestraInfo.RFCReceptor, FieldType.Text));
                    fieldValues.Add(new CLS_FieldValues(FieldName.RazonSocialReceptor, gMaestraInfo.RazonSocialReceptor, FieldType.Text));
                    fieldValues.Add(new CLS_FieldValues(FieldName.Año, gMaestraInfo.Año.ToString(), FieldType.Number));
                    fieldValues.Add(new CLS_FieldValues(FieldName.Mes, gMaestraInfo.Mes, FieldType.Text));
                    fieldValues.Add(new CLS_FieldValues(FieldName.FechaTimbrado, gMaestraInfo.FechaTimbrado.ToString(), FieldType.Date));
                    fieldValues.Add(new CLS_FieldValues(FieldName.Total, gMaestraInfo.Total.ToString(), FieldType.Number));
                    fieldValues.Add(new CLS_FieldValues(FieldName.AgrupacionId, gMaestraInfo.AgrupacionId.ToString(), FieldType.Number));
                    fieldValues.Add(new CLS_FieldValues(FieldName.FechaFacturacion, gMaestraInfo.FechaFacturacion.ToString(), FieldType.Date));
                    fieldValues.Add(new CLS_FieldValues(FieldName.TipoComprobante, gMaestraInfo.TipoComprobante.ToString(), FieldType.Text));
                    fieldValues.Add(new CLS_FieldValues(FieldName.Origen, gMaestraInfo.Origen.ToString(), FieldType.Text));
                    fieldValues.Add(new CLS_FieldValues(FieldName.Cancelado, gMaestraInfo.Cancelado == true ? 1.ToString() : 0.ToString(), FieldType.Number));

                    CLS_MAESTRA __CLS_MAESTRA = new CLS_MAESTRA
                    {
                        ConnectionString =
                            ConnectionString
                    };

                    // If no header table is found, nothing is inserted and the method returns 0
                    // without raising an error.
                    headerTableName = __CLS_MAESTRA.GetHeaderTableName(BookName);


                    if (!string.IsNullOrWhiteSpace(headerTableName))
                    {
                        resultado = Functions.InsertinBook(BookName, fieldValues, null, ConnectionString);
                    }
                }
                else
                {
                    resultado = 0;
                }
                return resultado;
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("{0}", e.Message));
            }
        }
        /// <summary>
        /// Finds the ID of the header row whose uuid column equals UUID. It returns 0 when the
        /// table name can't be resolved or no row matches.
        /// </summary>
        public int GetIDByUUID(string UUID)
        {
            try
            {
                string _bookName = new CLS_MAESTRA { ConnectionString = ConnectionString }.GetHeaderTableName(BookName.ToString());
                DataTable Records = new DataTable();
                if (!string.IsNullOrEmpty(_bookName))
                {
                    // The uuid is escaped so an apostrophe in it can't end the literal. SELECT *
                    // is read only for its ID column.
                    Records = SqlHelper.ExecuteDatatable(String.Format("SELECT * FROM dbo.{0} WHERE {1}='{2}'", _bookName, FieldName.uuid, EscapeSqlValue(UUID)), ConnectionString, 0);
                    if (Records != null)
                    {
                        if (Records.Rows.Count > 0)
                        {
                            // Only the first matching row is used if several rows share the uuid.
                            // An ID value that isn't an integer makes int.Parse throw, and the
                            // catch below passes that on.
                            return int.Parse(Records.Rows[0][FieldName.ID].ToString());
                        }
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("{0}", e.Message));
            }
        }

        /// <summary>
        /// Passes the lookup to the base class implementation, supplying the SAT field-name set and
        /// the caller's connection string instead of this instance's. It returns the base result,
        /// or null when that is null.
        /// </summary>
        public CLS_gMaestraInfo GetEntityObjectsByUUID_Estatus(string UUID, string conn)
        {
            try
            {
                CLS_gMaestraInfo gMaestraInfo = base.GetEntityObjectsByUUID_Estatus(UUID, new CLS_gMaestraSATFieldNames(), conn);
                if (gMaestraInfo != null)
                {
                    return gMaestraInfo;
                }
                return null;
            }
            catch (Exception e)
            {
                // The message is prefixed with the method name, so the log shows where the error
                // started.
                throw new Exception(String.Format("Error en GetEntityObjectsByUUID_Estatus. Error:{0}", e.Message));
            }
        }
        /// <summary>
        /// Sets FechaUltimaValidacion to the server process's local time and writes
        /// FechaCancelacion from the record, for the header row with the record's ID. Nothing
        /// happens when no header table name is found.
        /// </summary>
        public void ActualizarFechaEstatusSAT(CLS_gMaestraInfo gMaestraInfo)
        {
            try
            {
                CLS_MAESTRA __CLS_MAESTRA = new CLS_MAESTRA();
                __CLS_MAESTRA.ConnectionString =
                    ConnectionString;

                headerTableName = __CLS_MAESTRA.GetHeaderTableName(BookName);

                if (!string.IsNullOrWhiteSpace(headerTableName))
                {
                    // Both dates are written as yyyy-MM-dd HH:mm:ss. A FechaCancelacion of 5 March
                    // 2019 at 14:00 becomes '2019-03-05 14:00:00'.
                    SqlHelper.ExecuteNonQuery(
                       String.Format("UPDATE {0}" +
                       " SET FechaUltimaValidacion='{1}', FechaCancelacion={2} "
                       + " WHERE ID={3}",
                       headerTableName,
                       DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                       gMaestraInfo.FechaCancelacion.Year == 1 ? "'1500-01-01 00:00:00.000'" :
                            string.Format("'{0}'", gMaestraInfo.FechaCancelacion.ToString("yyyy-MM-dd HH:mm:ss")),
                       gMaestraInfo.ID), ConnectionString);
                }
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("Error en ActualizarFechaEstatusSAT. Error:{0}", e.Message));
            }
        }

        /// <summary>
        /// Returns the header table rows with the given ID, normally zero or one, as a DataTable.
        /// It returns null when BookName resolves to no table.
        /// </summary>
        public DataTable GetEntityObject(int Id)
        {
            try
            {
                CLS_MAESTRA __CLS_MAESTRA = new CLS_MAESTRA();
                __CLS_MAESTRA.ConnectionString =
                    ConnectionString;

                headerTableName = __CLS_MAESTRA.GetHeaderTableName(BookName);

                if (!string.IsNullOrEmpty(headerTableName))
                {
                    // Id is an int, so formatting it into the statement adds only digits to the
                    // SQL.
                    return SqlHelper.ExecuteDatatable(String.Format("SELECT * FROM dbo.{0} WHERE ID={1}", headerTableName, Id), ConnectionString, 0);

                }
                return null;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Returns an empty DataTable that carries only the column layout of one table. tipo H
        /// picks the book's header table and D its detail table; P and any other value use Book
        /// itself as the table name.
        /// </summary>
        public DataTable GetTableSchema(string Book, string tipo)
        {
            String buk;
            try
            {
                CLS_MAESTRA __CLS_MAESTRA = new CLS_MAESTRA();
                __CLS_MAESTRA.ConnectionString =
                    ConnectionString;

                if (tipo == "H")
                {
                    buk = __CLS_MAESTRA.GetHeaderTableName(Book);
                }
                else
                {
                    if (tipo == "D")
                    {
                        buk = __CLS_MAESTRA.GetDetailTableName(Book);
                    }
                    else
                    {
                        if (tipo == "P")
                        {
                            buk = Book;
                        }
                        else
                        {
                            buk = Book;
                        }
                    }
                }

                if (!string.IsNullOrEmpty(buk))
                {
                    // WHERE 1=0 matches no rows, so only the column definitions come back. The
                    // name is bracket-quoted, so an odd name can't change the statement.
                    return SqlHelper.ExecuteDatatable(String.Format("SELECT * FROM dbo.{0} WHERE 1=0", QuoteSqlIdentifier(buk)), ConnectionString, 0);
                }

            }
            catch (Exception)
            {
               
            }
            return null;
        }

        /// <summary>
        /// Returns the distinct uuids from Comprobantes_e2018 whose origin is INGRESO_MANUAL or
        /// AGREGADO_MANUALMENTE and whose FechaFacturacion is before fecha. SQL Server converts the
        /// fecha text for the comparison, and a null uuid comes back as a null entry.
        /// </summary>
        public List<String> getuuids(string fecha)
        {
            return SqlHelper.ExecuteDatatable("select distinct uuid from dbo.Comprobantes_e2018 where (origen = 'INGRESO_MANUAL' or origen = 'AGREGADO_MANUALMENTE') and FechaFacturacion < '" + EscapeSqlValue(fecha) + "'", ConnectionString, 0).AsEnumerable().Select(dataRow => dataRow.Field<string>("uuid")).ToList();
        }

        /// <summary>
        /// Builds one UNION ALL report for year ANIO and month MES, limited to origin ORIGEN. It
        /// returns the DataTable from SqlHelper, and any error is rethrown as a plain Exception
        /// with the same message.
        /// </summary>
        public DataTable GetComprobantesRechazados(int ANIO, int MES, int FILTROFECHA, string ORIGEN)
        {
            DataTable Resultado = null;

            StringBuilder query = new StringBuilder();
            // This lookup runs before the try block, so a failure here reaches the caller without
            // being wrapped.
            string BUK = new CLS_MAESTRA
            {
                ConnectionString = ConnectionString
            }.GetHeaderTableName("SAT_BUK_EGRESOS");
            string BUK_P = BUK;

            try
            {
                // Three SELECTs are joined with UNION ALL, and each tags its rows through the
                // constant column SAT_BUK_EGRESOS ('BUK', 'BUK_P', 'MINETRA'). The first two
                // carry the same filters, so every row they select appears once under each tag.
                query.AppendLine("SELECT C.RFCEmisor, [SAT_BUK_EGRESOS] = 'BUK', C.RFCReceptor, C.uuid, C.Id,  FechaFacturacion, C.Año, C.Cancelado, FechaUltimaValidacion, FechaCancelacion");
                query.AppendLine(",ISNULL(SATc.[Poliza-Concepto],'INDEFINIDO') AS [Poliza-Concepto], ISNULL(SATc.Usuario, 'INDEFINIDO') AS Usuario, ISNULL(SATc.Origen, 'INDEFINIDO') AS Origen, ISNULL(SATc.TIPOCOMPROBANTE, 'INDEFINIDO') AS TIPOCOMPROBANTE, ISNULL(SATc.SubTotal, 'INDEFINIDO') AS SubTotal");
                query.AppendLine(",ISNULL(SATc.Descuento, 'INDEFINIDO') AS Descuento, ISNULL(SATc.Total, 'INDEFINIDO') AS Total, ISNULL(SATc.FechaAdquisicion, 'INDEFINIDO') AS FechaAdquisicion, ISNULL(SATc.CFDiRelacionados, 'INDEFINIDO') AS CFDiRelacionados ");
                query.AppendLine(", ISNULL(SATc.RazonesSociales, 'INDEFINIDO') AS RazonesSociales, ISNULL(SATc.UUIDTimbrado, 'INDEFINIDO') AS UUIDTimbrado, ISNULL(SATc.enBUK, 'INDEFINIDO') AS enBUK");
                // The tables are chosen by year, so ANIO 2019 reads Comprobantes_e2019 and applies
                // SAT_agr_e_rechazados_2019. ANIO and MES are ints, so only digits are added to
                // the SQL.
                query.AppendLine("FROM Comprobantes_e" + ANIO + " C ");
                string filtroFecha;
                // FILTROFECHA 0 filters by C.FechaFacturacion and any other value by
                // C.FechaAdquisicion. The C. prefix ties the month and year test, even inside
                // OUTER APPLY, to the outer Comprobantes row.
                if (FILTROFECHA == 0)
                    filtroFecha = "C.FechaFacturacion";
                else
                    filtroFecha = "C.FechaAdquisicion";
                // OUTER APPLY keeps every C row and attaches the matching rejected rows, or NULLs
                // when none match. A match needs the same uuid, with the rejected RFCEmisor equal
                // to either C's issuer or C's receiver.
                query.AppendLine("OUTER APPLY ( SELECT * FROM SAT_agr_e_rechazados_" + ANIO + " WHERE (MONTH(" + filtroFecha + ") = " + MES + " AND YEAR(" + filtroFecha + ") = " + ANIO + ") AND (RFCEmisor = C.RFCEmisor OR RFCEmisor = C.RFCReceptor) AND uuid = C.uuid) AS SATc ");
                query.AppendLine("WHERE C.Cancelado = 0");
                // Keeps only C rows with no rejected match. In the first two parts, every ISNULL
                // column therefore comes out as 'INDEFINIDO'.
                query.AppendLine("AND SATc.uuid IS NULL");
                // With MES 3 and ANIO 2019, only rows whose chosen date falls in March 2019 are
                // kept.
                query.AppendLine("AND (MONTH(" + filtroFecha + ") = " + MES + " AND YEAR(" + filtroFecha + ") = " + ANIO + ")");
                query.AppendLine("AND C.Origen = '" + EscapeSqlValue(ORIGEN) + "'");
                query.AppendLine("UNION ALL");
                query.AppendLine("SELECT C.RFCEmisor, [SAT_BUK_EGRESOS] ='BUK_P', C.RFCReceptor, C.uuid, C.Id, FechaFacturacion, C.Año, C.Cancelado, FechaUltimaValidacion, FechaCancelacion");
                query.AppendLine(",ISNULL(SATc.[Poliza-Concepto],'INDEFINIDO') AS [Poliza-Concepto], ISNULL(SATc.Usuario, 'INDEFINIDO') AS Usuario, ISNULL(SATc.Origen, 'INDEFINIDO') AS Origen, ISNULL(SATc.TIPOCOMPROBANTE, 'INDEFINIDO') AS TIPOCOMPROBANTE");
                query.AppendLine(",ISNULL(SATc.SubTotal, 'INDEFINIDO') AS SubTotal, ISNULL(SATc.Descuento, 'INDEFINIDO') AS Descuento, ISNULL(SATc.Total, 'INDEFINIDO') AS Total, ISNULL(SATc.FechaAdquisicion, 'INDEFINIDO') AS FechaAdquisicion");
                query.AppendLine(",ISNULL(SATc.CFDiRelacionados, 'INDEFINIDO') AS CFDiRelacionados");
                query.AppendLine(", ISNULL(SATc.RazonesSociales, 'INDEFINIDO') AS RazonesSociales, ISNULL(SATc.UUIDTimbrado, 'INDEFINIDO') AS UUIDTimbrado, ISNULL(SATc.enBUK, 'INDEFINIDO') AS enBUK");
                query.AppendLine("FROM Comprobantes_e" + ANIO + " C ");
                query.AppendLine("OUTER APPLY ( SELECT * FROM SAT_agr_e_rechazados_" + ANIO + " WHERE (MONTH(" + filtroFecha + ") = " + MES + " AND YEAR(" + filtroFecha + ") = " + ANIO + ") AND (RFCEmisor = C.RFCEmisor OR RFCEmisor = C.RFCReceptor) AND uuid = C.uuid) AS SATc ");
                query.AppendLine("WHERE C.Cancelado = 0");
                query.AppendLine("AND SATc.uuid IS NULL");
                query.AppendLine("AND (MONTH(" + filtroFecha + ") = " + MES + " AND YEAR(" + filtroFecha + ") = " + ANIO + ")");
                query.AppendLine("AND C.Origen = '" + EscapeSqlValue(ORIGEN) + "'");
                query.AppendLine();
                query.AppendLine("UNION ALL");
                query.AppendLine();
                query.AppendLine("-- NO EXISTEN En BUK, Esta cancelado, No existe en BUK, La fecha de Ultima Valuación es diferente día que la fecha de Cancelación, Esta cancelado y se marco como Aplicado ");
                query.AppendLine();
                // The third part keeps only rows that have a rejected match, tagged 'MINETRA',
                // whose cancellation state or validation dates disagree under the conditions
                // listed below.
                query.AppendLine("SELECT C.RFCEmisor, [SAT_BUK_EGRESOS] = 'MINETRA', C.RFCReceptor, C.uuid, C.Id,  FechaFacturacion, C.Año, C.Cancelado, FechaUltimaValidacion, FechaCancelacion");
                query.AppendLine(",ISNULL(SATc.[Poliza-Concepto],'INDEFINIDO') AS [Poliza-Concepto], ISNULL(SATc.Usuario, 'INDEFINIDO') AS Usuario, ISNULL(SATc.Origen, 'INDEFINIDO') AS Origen, ISNULL(SATc.TIPOCOMPROBANTE, 'INDEFINIDO') AS TIPOCOMPROBANTE, ISNULL(SATc.SubTotal, 'INDEFINIDO') AS SubTotal");
                query.AppendLine(",ISNULL(SATc.Descuento, 'INDEFINIDO') AS Descuento, ISNULL(SATc.Total, 'INDEFINIDO') AS Total, ISNULL(SATc.FechaAdquisicion, 'INDEFINIDO') AS FechaAdquisicion");
                query.AppendLine(",ISNULL(SATc.CFDiRelacionados, 'INDEFINIDO') AS CFDiRelacionados");
                query.AppendLine(", ISNULL(SATc.RazonesSociales, 'INDEFINIDO') AS RazonesSociales, ISNULL(SATc.UUIDTimbrado, 'INDEFINIDO') AS UUIDTimbrado, ISNULL(SATc.enBUK, 'INDEFINIDO') AS enBUK");
                query.AppendLine("FROM Comprobantes_e" + ANIO + " C ");
                query.AppendLine("OUTER APPLY ( SELECT * FROM SAT_agr_e_rechazados_" + ANIO + " WHERE (MONTH(" + filtroFecha + ") = " + MES + " AND YEAR(" + filtroFecha + ") = " + ANIO + ") AND (RFCEmisor = C.RFCEmisor OR RFCEmisor = C.RFCReceptor) AND uuid = C.uuid) AS SATc ");
                // Comparing NULL with != gives no match, so the RFCEmisor test drops C rows
                // without a rejected match. enBUK must hold the literal text 'INDEFINIDO'.
                query.AppendLine("WHERE SATc.RFCEmisor!='INDEFINIDO'  AND SATc.enBUK = 'INDEFINIDO'");
                query.AppendLine("AND (( C.Cancelado = 0 AND SATc.Cancelado = 1) -- Esta cancelado,");
                query.AppendLine("OR (C.Cancelado = 1 AND SATc.Cancelado = 0) -- No existe en BUK,");
                // This branch compares the validation and cancellation dates as stored values, so
                // a different time on the same day already counts as different.
                query.AppendLine("OR (C.Cancelado = 1 AND SATc.Cancelado = 1 AND FechaUltimaValidacion != FechaCancelacion) -- La fecha de Ultima Valuación es diferente día que la fecha de Cancelación, ");
                query.AppendLine("OR (C.Cancelado = 1 AND SATc.Cancelado = 0 AND SATc.[Poliza-Concepto] LIKE 'APLIC%') -- Esta cancelado y se marco como Aplicado ");
                query.AppendLine(")");
                query.AppendLine("AND (MONTH(" + filtroFecha + ") = " + MES + " AND YEAR(" + filtroFecha + ") = " + ANIO + ")");
                query.AppendLine("AND C.Origen = '" + EscapeSqlValue(ORIGEN) + "'");
                query.AppendLine();
                // The SQL comments appended above end at each line break from AppendLine, so the )
                // and filters on the following lines still run.
                Resultado = SqlHelper.ExecuteDatatable(query.ToString(), ConnectionString, 0);

                return Resultado;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Returns cancelled receipts whose last validation date differs from the cancellation
        /// date, for one issuer RFC and one export configuration. The results are limited to a date
        /// range and a receipt type. Both the general config and the query use ConexionExporacion,
        /// not this instance's ConnectionString.
        /// </summary>
        public DataTable GetFacturasCanceladasFenreVik(string FHAINI, string FHAFIN, bool Verificar, string TipoComprobante, string RFCEmpresa, string ConexionExporacion, int IdConf)
        {
            StringBuilder query = new StringBuilder();
            string _sWherePro = string.Empty;

            // The config is read before the try block, so its failures reach the caller unwrapped.
            CLS_GeneralConfig_Info __CLS_GeneralConfig_Info = new CLS_GeneralConfig_BAL
            {
                ConnectionString = ConexionExporacion
            }.GetGeneralConfigInfo();

            CLS_GeneralConfig_Info _CLS_GeneralConfig_Info = __CLS_GeneralConfig_Info;
            string TablaFecha = "";

            try
            {
                // Only the exact text FechaAdquisicion selects that column. Any other TipoFecha,
                // including null, filters on FechaTimbrado.
                if (_CLS_GeneralConfig_Info.TipoFecha == "FechaAdquisicion")
                {
                    TablaFecha = "FechaAdquisicion";
                }
                else
                {
                    TablaFecha = "FechaTimbrado";
                }

                if (Verificar)
                {
                    // With FechaTimbrado, 2020-01-01, 2020-01-31 and type I, this produces AND
                    // (FechaTimbrado >= CONVERT(datetime,'2020-01-01') AND FechaTimbrado <=
                    // CONVERT(datetime,'2020-01-31')) AND TipoComprobante='I'. A date-only end
                    // value converts to midnight, so later times on the last day fall outside.
                    _sWherePro = String.Format("AND ({0} >= CONVERT(datetime,'{1}') AND {0} <= CONVERT(datetime,'{2}')) AND TipoComprobante='{3}'", TablaFecha, EscapeSqlValue(FHAINI), EscapeSqlValue(FHAFIN), EscapeSqlValue(TipoComprobante));
                }
                else
                {
                    // When Verificar is false, the stored column is also converted with
                    // CONVERT(datetime, ...) before the comparison. This lets a column stored as
                    // text be compared as a date.
                    _sWherePro = String.Format("AND (( CONVERT(datetime,{0}) >= CONVERT(datetime,'{1}') AND CONVERT(datetime,{0}) <= CONVERT(datetime,'{2}')) AND TipoComprobante='{3}') ", TablaFecha, EscapeSqlValue(FHAINI), EscapeSqlValue(FHAFIN), EscapeSqlValue(TipoComprobante));
                }
                // [Campo 1] repeats Id under a second column name in the result.
                query.AppendLine("SELECT c.RFCEmisor, c.RFCReceptor, c.uuid, c.Id, [Campo 1] = c.Id, FechaFacturacion, c.Año, c.Cancelado, FechaUltimaValidacion, FechaCancelacion ");
                // The table is the one of FHAINI's year (Comprobantes_e<year>), and the date range
                // only filters within it.
                query.AppendLine("FROM Comprobantes_e" + Convert.ToDateTime(FHAINI).Year + " c");
                query.AppendLine("WHERE c.Cancelado = 1 AND FechaUltimaValidacion !=FechaCancelacion ");
                // IdConf is an int and is added as digits. RFCEmpresa is escaped before it goes
                // inside quotes.
                query.AppendLine("AND RFCEmisor ='" + EscapeSqlValue(RFCEmpresa) + "' AND IdConfiguracionExportacion =" + IdConf);
                query.AppendLine(String.Format(" {0} ", _sWherePro));
                return SqlHelper.ExecuteDatatable(query.ToString(), ConexionExporacion, 0);

            }
            catch (Exception e)
            {
                // A bad FHAINI makes Convert.ToDateTime throw while the query is being built, and
                // the error is rethrown here with only its message.
                throw new Exception(e.Message);
            }

        }
    }
}
