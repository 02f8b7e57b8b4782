/*
 * Data access for the SAT side of the audit. One method records cancellations in an Oracle table.
 * Others read or update header-book records in SQL Server, install the SAT stored procedures, and
 * load comprobantes and payment complements into related DataSets. GetCanceladosOracle inserts one
 * dated row per audited UUID not already present, all inside a single transaction, and hands the
 * audit table back with its tipoCancelacion column rewritten. UpdateCalendarioPago and
 * GetEntityObjectsByUUIDFenreVik take their own connection string, and both overwrite the
 * inherited headerTableName field before querying. The two Obtener methods call the procedures
 * whose scripts VerifyStoredProcedureComprobantesSAT executes.
 */
using DevExpress.XtraSplashScreen;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Forms.SAT;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.Forms;
using LORVAVEX.PROCNASA.DataAccess;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Guardata = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using eBook = LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using Common = LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer
{
    using Resources = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources;
    public partial class CLS_gMaestraSAT_DAL : CLS_gMaestraDAL
    {
        //******************************************************************************************
        public DataTable GetCanceladosOracle(string m_Servidor, string m_protocolo, string m_puerto, string m_Service_Name, string m_database, string m_usuario, string m_password, string ListaUUIDs, DataTable DT_Aud, SplashScreenManager SP, string TablaCancelaciones)
        {
            DataSet ds = new DataSet();
            OracleConnection connection;

            connection = new OracleConnection(string.Format("Data Source={0}://{1}:{2}/{3};Persist Security Info=True;User ID={4};Password={5}", m_protocolo, m_Servidor, m_puerto, m_Service_Name, m_usuario, m_password));

            try
            {
                DataSet dataSet = new DataSet();
                connection.Open();

                // Create the command and set its properties.
                OracleCommand command = new OracleCommand();
                command.Connection = connection;
                // ListaUUIDs is used as a table name here, not as a list of values. The whole
                // table is loaded so its existing UUIDs can be excluded below, and this same
                // SELECT is what the command builder derives the INSERT from.
                command.CommandText = string.Format("Select * From {0}", ListaUUIDs);
                command.CommandType = CommandType.Text;

                OracleDataAdapter GetDataAdapter = new OracleDataAdapter();
                GetDataAdapter.SelectCommand = command;
                // Filling under the name TablaCancelaciones makes it the DataSet's only table, so
                // ds.Tables[0] and ds.Tables[TablaCancelaciones] below are the same table.
                GetDataAdapter.Fill(ds, TablaCancelaciones);

                //CADENA PARA INSERT O UPDATE
                OracleCommandBuilder insertCommand = new OracleCommandBuilder(GetDataAdapter);
                // The builder generates the INSERT from the single-table SELECT schema. Update
                // below runs it once for each row staged in the loops.
                GetDataAdapter.InsertCommand = insertCommand.GetInsertCommand();
                //*************************************************************************

                DataTable MyTableResult = ds.Tables[0];
                // The transaction opens after the read and is attached to the insert command, so
                // all inserted rows are committed or rolled back together.
                OracleTransaction transaccion = connection.BeginTransaction(IsolationLevel.ReadCommitted);
                GetDataAdapter.InsertCommand.Transaction = transaccion;

                // When the Oracle table is empty, every audited row is inserted; otherwise only
                // the rows whose UUID is not already there.
                if (MyTableResult.Rows.Count == 0)
                {
                    try
                    {
                        int cont = 0;

                        foreach (DataRow drcfdi in DT_Aud.Rows)
                        {
                            cont += 1;

                            // Progress text reads like "Obteniendo Cancelados 3 de 10", where the
                            // total is the row count of DT_Aud.
                            SP.SetWaitFormDescription("Obteniendo Cancelados " + cont + " de " + DT_Aud.Rows.Count);

                            /* MARCAR EL REGISTRO COMO ENCONTRADO EN EL SAT */
                            drcfdi["tipoCancelacion"] = "tipoCancelacion";

                            // Each new row takes the audit row's UUID, today's date and the
                            // current time. The motivo is copied from tipoCancelacion, which the
                            // line above has just set to the literal text tipoCancelacion.
                            DataRow rowC = ds.Tables[TablaCancelaciones].NewRow();

                            rowC[CFDIOracle.FieldUUID] = drcfdi[CFDI.FieldUUID].ToString();
                            // Year is an int, so the + concatenates it with zero-padded month and
                            // day into an eight-character yyyyMMdd string. For example, month 3
                            // and day 7 give the year followed by 0307.
                            rowC[CFDIOracle.FieldFCHCAN] = DateTime.Today.Year + DateTime.Today.Month.ToString().PadLeft(2, '0') + DateTime.Today.Day.ToString().PadLeft(2, '0');
                            // Time is HHmmss on a 24-hour clock; 9:05:07 gives 090507.
                            rowC[CFDIOracle.FieldHORCAN] = DateTime.Now.Hour.ToString().PadLeft(2, '0') + DateTime.Now.Minute.ToString().PadLeft(2, '0') + DateTime.Now.Second.ToString().PadLeft(2, '0');
                            rowC[CFDIOracle.FieldMotivoCancelacion] = drcfdi["tipoCancelacion"].ToString();

                            // Adding the row only stages it; nothing reaches Oracle until Update
                            // runs.
                            ds.Tables[TablaCancelaciones].Rows.Add(rowC);
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure while staging rows rolls back the transaction, which has no
                        // inserts yet, and rethrows a new exception that carries only the message.
                        transaccion.Rollback();
                        connection.Close();
                        throw new Exception(e.Message);
                    }
                }
                else
                {
                    int cont = 0;
                    string Noexisten = string.Empty;

                    // This condition is always true in this branch. The loop joins the existing
                    // UUIDs into a quoted list, so rows A and B give 'A', 'B'.
                    if (MyTableResult.Rows.Count > 0)
                    {

                        foreach (DataRow dr in MyTableResult.Rows)
                        {
                            if (string.IsNullOrEmpty(Noexisten))
                                Noexisten = "'" + dr[CFDIOracle.FieldUUID].ToString() + "'";
                            else
                                Noexisten = Noexisten + ", " + "'" + dr[CFDIOracle.FieldUUID].ToString() + "'";

                        }
                    }

                    /*SELECCIONAMOS LOS CFDI QUE NO EXSTEN EN EL RESULTADO DE LA TABLA DEL SAT*/
                    DataRow[] DR_CFDI = DT_Aud.Select(string.Format("uuid not in ({0})", Noexisten));

                    cont = 0;
                    // DataTable.Select filters DT_Aud in memory with NOT IN over that list. The
                    // list cannot be empty here, because this branch only runs when the Oracle
                    // table has rows.
                    foreach (DataRow drcfdi in DR_CFDI)
                    {
                        cont += 1;

                        SP.SetWaitFormDescription("Obteniendo Cancelados " + cont + " de " + DT_Aud.Rows.Count);
                        /* MARCAR EL REGISTRO COMO ENCONTRADO EN EL SAT */
                        drcfdi["tipoCancelacion"] = "tipoCancelacion";

                        DataRow rowC = ds.Tables[TablaCancelaciones].NewRow();

                        rowC[CFDIOracle.FieldUUID] = drcfdi[CFDI.FieldUUID].ToString();
                        rowC[CFDIOracle.FieldFCHCAN] = DateTime.Today.Year + DateTime.Today.Month.ToString().PadLeft(2, '0') + DateTime.Today.Day.ToString().PadLeft(2, '0');
                        rowC[CFDIOracle.FieldHORCAN] = DateTime.Now.Hour.ToString().PadLeft(2, '0') + DateTime.Now.Minute.ToString().PadLeft(2, '0') + DateTime.Now.Second.ToString().PadLeft(2, '0');
                        rowC[CFDIOracle.FieldMotivoCancelacion] = drcfdi["tipoCancelacion"].ToString();

                        ds.Tables[TablaCancelaciones].Rows.Add(rowC);
                    }
                }

                /******************************************************************/
                try
                {
                    // Update sends the INSERT for each added row under the transaction. On failure
                    // the whole batch is rolled back and rethrown with its message only.
                    GetDataAdapter.Update(ds, TablaCancelaciones);
                    transaccion.Commit();
                }
                catch (Exception e)
                {
                    transaccion.Rollback();
                    connection.Close();
                    throw new Exception(e.Message);
                }
                // On success the connection is disposed here and closed again in finally. DT_Aud
                // comes back with tipoCancelacion rewritten on every row processed.
                connection.Dispose();

                return DT_Aud;
            }
            catch (Exception ex)
            {
                connection.Close();
                throw new Exception(ex.Message);
            }
            finally
            {
                connection.Close();
            }
        }
        public DataTable GetStructureFenreVik()
        {
            StringBuilder query = new StringBuilder();
            CLS_GeneralConfig_BAL BAL_Config = new CLS_GeneralConfig_BAL();
            BAL_Config.GetGeneralConfigInfo();

            try
            {
                /*OBTENER LOS ARCHIVOS GC_CFD*/
                //**********************************************************
                query.AppendLine(" SELECT TOP 100 ");
                // Reads at most 100 rows of ControlComprasXml joined to gc_medios by medio. ruta
                // is cast to CHAR(500) and Id to CHAR(36) named uuid, ahead of all joined columns,
                // and CHAR pads values with trailing spaces to those widths.
                query.AppendLine(" CAST(gcmedios.ruta AS CHAR (500)) AS ruta ");
                query.AppendLine(" ,CAST(Id AS CHAR(36)) AS uuid ,* ");
                query.AppendLine(" FROM [dbo].[ControlComprasXml] gccdxml ");
                query.AppendLine(" INNER JOIN [DBO].[gc_medios] gcmedios ");
                query.AppendLine(" ON gccdxml.medio=gcmedios.medio");
                // string.Empty makes this Ruta <> ''. Null rutas are dropped as well, since a
                // comparison with NULL is never true.
                query.AppendLine(string.Format("   Where Ruta <> '{0}'", string.Empty));

                var dataTable = SqlHelper.ExecuteDatatable(query.ToString(), ConnectionString);

                return dataTable;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        public int UpdateCalendarioPago(CLS_gMaestraInfo gMaestraInfo, string Conn)
        {
            try
            {
                // Returns 0 without touching the database when the info is null or the book has no
                // header table; otherwise it returns whatever UpdateinBook returns.
                if (gMaestraInfo != null)
                {
                    List<Common.CLS_FieldValues> fields = new List<Common.CLS_FieldValues>();
                    // Only Observaciones1 is written. The record is located by the book name and
                    // by gMaestraInfo.ID cast to long.
                    fields.Add(new Common.CLS_FieldValues(FieldName.Observaciones1, gMaestraInfo.Observaciones1));
                    // Stores the resolved name in the shared headerTableName field, so later calls
                    // on the same instance see this book's table.
                    headerTableName = new eBook.CLS_MAESTRA { ConnectionString = Conn }.GetHeaderTableName(this.BookName);

                    if (!string.IsNullOrWhiteSpace(headerTableName))
                        return eBook.Functions.UpdateinBook(this.BookName, fields, null, (long)gMaestraInfo.ID, Conn);
                }

                return 0;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error al actualizar el calendario de pago. Error: {0}", ex.Message));
            }
        }
        public CLS_gMaestraInfo GetEntityObjectsByUUIDFenreVik(string UUID, string conn)
        {
            try
            {
                CLS_gMaestraInfo gMaestrainfo = new CLS_gMaestraInfo();
                eBook.CLS_MAESTRA maestra = new eBook.CLS_MAESTRA { ConnectionString = conn };

                // Resolves the header table through the conn argument rather than the inherited
                // ConnectionString, and stores it in headerTableName.
                headerTableName = maestra.GetHeaderTableName(this.BookName);

                if (!string.IsNullOrEmpty(headerTableName))
                {
                    // Single quotes are doubled before the UUID goes into the literal, so ab'c
                    // becomes ab''c. A null UUID becomes an empty string.
                    string uuidValue = (UUID ?? string.Empty).Replace("'", "''");
                    // A match in any of the five UUID columns counts. When several rows match,
                    // only the first one returned is mapped, and no ORDER BY fixes which one that
                    // is.
                    DataTable dt = SqlHelper.ExecuteDatatable(string.Format(@"SELECT * FROM {0} WHERE UUID = '{1}' OR UUID35 = '{1}' OR UUID40 = '{1}'or UUID41 = '{1}'or UUID50 = '{1}'", headerTableName, uuidValue), conn);

                    if (dt != null)
                        if (dt.Rows.Count > 0)
                            return base.GetEntityObjects(dt.Rows[0], new CLS_gMaestraSATFieldNames());
                }

                // Null means either no header table or no matching row.
                return null;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        public void VerifyStoredProcedureComprobantesSAT()
        {
            // Each script is read from the assembly resources and run as-is with ExecuteNonQuery.
            string storedProcedure = Resources.sp_AuditaNet_ComprobantesSAT.ToString();

            if (ObjectExists("sp_AuditaNet_ComprobantesSAT"))
            {

                // When the procedure already exists, every INNER JOIN that starts a line becomes
                // LEFT JOIN before the script runs, and joins in mid-line stay INNER. Only
                // Environment.NewLine breaks match, so a resource with other line endings is left
                // unchanged.
                storedProcedure = storedProcedure.Replace(Environment.NewLine + "INNER JOIN", Environment.NewLine + "LEFT JOIN");
            }

            SqlHelper.ExecuteNonQuery(storedProcedure, ConnectionString);

            storedProcedure = Resources.sp_AuditaNet_ComplementosPagoSAT.ToString();

            if (ObjectExists("sp_AuditaNet_ComplementosPagoSAT"))
            {
                storedProcedure = storedProcedure.Replace(Environment.NewLine + "INNER JOIN", Environment.NewLine + "LEFT JOIN");
            }

            SqlHelper.ExecuteNonQuery(storedProcedure, ConnectionString);
        }

        private bool ObjectExists(string value)
        {
            bool result = false;

            try
            {
                StringBuilder query = new StringBuilder();
                string objectName = (value ?? string.Empty).Replace("'", "''");

                // sys.objects matches an object of any type in the current database, so a table or
                // view with this name also counts as existing.
                query.AppendLine("IF EXISTS (SELECT name FROM sys.objects WHERE name = '" + objectName + "') BEGIN");
                query.AppendLine("select cast(1 as bit)");
                query.AppendLine("end");
                query.AppendLine("else begin");
                query.AppendLine("select cast(0 as bit)");
                query.AppendLine("end");

                result = Convert.ToBoolean(SqlHelper.ExecuteScalar(query.ToString(), ConnectionString));
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return result;

        }

        #region Métodos de consulta para la tabla de hechos de Comprobantes
        public DataSet ObtenerComprobantesSAT(DateTime fechaInicio, DateTime fechafin,
            string Origen, string tipoFecha, string UUIDs, string RFCs)
        {
            try
            {
                // tipoFecha is upper-cased here, so a null value throws and surfaces through the
                // wrapped error below.
                Hashtable parameters = new Hashtable()
                {
                    {"@pFechaInicio", fechaInicio },
                    {"@pFechaFin", fechafin },
                    {"@pOrigen", Origen },
                    {"@pTipoFecha", tipoFecha.ToUpper() },
                    {"@pTablaATrabajar", "IDCFDI_Complemento" },
                    {"@pUUIDs", UUIDs },
                    {"@pRFCs", RFCs }
                };


                DataTable dataTableCFDI = SqlHelper.GetTableFromStoredProcedure("sp_AuditaNet_ComprobantesSAT", parameters, ConnectionString, 0);

                DataSet dataSet = new DataSet() { Tables = { dataTableCFDI } };

                // The same parameter set is reused and only the working-table name changes, so
                // both result sets share the date, origin, UUID and RFC filters.
                parameters["@pTablaATrabajar"] = "NCEX_HM_MAESTRA";

                DataTable dataTableMaestra = SqlHelper.GetTableFromStoredProcedure("sp_AuditaNet_ComprobantesSAT", parameters, ConnectionString, 0);
                dataSet.Tables.Add(dataTableMaestra);

                // This constructor creates constraints. Adding the relation therefore needs unique
                // UUIDs in the first table and a matching parent for every UUID in the second;
                // otherwise Add throws and the error is wrapped.
                DataRelation dataRelationCFDIMaestra = new DataRelation(CFDI.entityObjectFieldName, dataTableCFDI.Columns[CFDI.FieldUUID], dataTableMaestra.Columns[CFDI.FieldUUID]);
                dataSet.Relations.Add(dataRelationCFDIMaestra);

                return dataSet;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error al obtener los datos de la tabla del servidor del SAT . Error: {0}", ex.Message));
            }
        }
        public DataSet ObtenerComplementosPagoSAT(DateTime fechaInicio, DateTime fechafin,
            string Origen, string tipoFecha, string UUIDs, string RFCs)
        {
            try
            {
                Hashtable parameters = new Hashtable()
                {
                    {"@pFechaInicio", fechaInicio },
                    {"@pFechaFin", fechafin },
                    {"@pOrigen", Origen },
                    {"@pTipoFecha", tipoFecha.ToUpper() },
                    {"@pTablaATrabajar", "IDCFDI_ComPago20" },
                    {"@pUUIDs", UUIDs },
                    {"@pRFCs", RFCs }
                };


                DataTable dataTableCFDI = SqlHelper.GetTableFromStoredProcedure("sp_AuditaNet_ComplementosPagoSAT", parameters, ConnectionString, 0);

                DataSet dataSet = new DataSet();
                dataSet.Tables.Add(dataTableCFDI);

                // The document table is fetched only when the payment table has rows. Otherwise
                // the DataSet holds one table and no relation, so callers must check before using
                // Tables[1].
                if (dataTableCFDI != null)
                {
                    if (dataTableCFDI.Rows.Count > 0)
                    {
                        parameters["@pTablaATrabajar"] = "IDCFDI_ComPago20DOCTO";
                        DataTable dataTableDocactos = SqlHelper.GetTableFromStoredProcedure("sp_AuditaNet_ComplementosPagoSAT", parameters, ConnectionString, 0);

                        dataSet.Tables.Add(dataTableDocactos);

                        // Links each payment UUID to its documents through CN_ID_ComPago20DOCTO32.
                        // The usual constraint rules apply: payment UUIDs must be unique and every
                        // document must have a parent.
                        DataRelation dataRelationXMLIMporte = new DataRelation("DR_ComPago20DOCTO", dataSet.Tables[0].Columns[CFDI.FieldUUID], dataSet.Tables[1].Columns["CN_ID_ComPago20DOCTO32"]);
                        dataSet.Relations.Add(dataRelationXMLIMporte);
                    }
                }

                return dataSet;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error al obtener los datos de la tabla del servidor del SAT . Error: {0}", ex.Message));
            }
        }
        #endregion
    }
}
