/*
 * Reads and writes rows of the table behind the "SAT_CFDI_Diario" book, which holds daily CFDI
 * counts, and builds per-day reconciliation DataSets that compare SAT counts with locally stored
 * CFDI counts. Insert and update methods pass lists of CLS_FieldValues to Functions.InsertinBook
 * or Functions.UpdateinBook. Query methods build SQL against TableName, which the constructor
 * resolves through CLS_MAESTRA, and map rows with GetEntityObject(DataRow). GetData or
 * GetDataMultiEmp creates one Diario per calendar day, fills in SAT counts and then emitted and
 * received local counts, and CreateDiario or CreateDiarioWS turns that list into two tables
 * related by date. GetEntityObjectByRankMultiEmpresa replaces TableName and MaestraDAL, so later
 * queries on the same instance use the table it resolved last.
 */
using CapaDL = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;
using CFDIInfo = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using CFDIBal = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess;
using CLS_MAESTRA = LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks;
using System.Data;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.DefaultBooks;
using LORVAVEX.PROCNASA.DataAccess;
using GLOBAL = LORVAVEX.PROCNASA.GLOBAL;
using BackgroundTask = LORVAVEX.PROCNASA.BackgroundTask;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.BusinessLogic;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.SATWSProcess {
    /// <summary>
    /// Clase para insertar y actualizar registro CFDI
    /// </summary>
    public class CLS_SatCfdiDiario_DAL {

        /// <summary>
        /// Book key passed to Functions for inserts and updates and to CLS_MAESTRA to look up the
        /// physical header table; every query method reports it when no table name is found.
        /// </summary>
        public const string BookName = "SAT_CFDI_Diario";

        /// <summary>
        /// Resolves the book's table name. The constructor creates it, and
        /// GetEntityObjectByRankMultiEmpresa replaces it with an instance pointed at the branch
        /// connection string.
        /// </summary>
        public CLS_MAESTRA MaestraDAL;
        /// <summary>
        /// Physical table that every SELECT in this class interpolates. Query methods throw before
        /// running SQL when it is null or empty; Insert and Update do not read it.
        /// </summary>
        string TableName;

        /// <summary>
        /// Backing store for ConnectionString. It starts as the global system connection and can be
        /// reassigned through the property before any call.
        /// </summary>
        private string _ConnectionString;

        /// <summary>
        /// Constructor CLS_SatCfdiDiario_DAL
        /// </summary>
        public CLS_SatCfdiDiario_DAL() {

            // Insert, Update and the single-company queries run on this connection. GetData's
            // local-count queries read GLOBAL.CONFIG.SystemConnectionString directly instead, so
            // changing this property does not redirect those queries.
            ConnectionString = GLOBAL.CONFIG.SystemConnectionString;
            // This CLS_MAESTRA instance keeps whatever connection it has by default; only the
            // multi-company query sets its ConnectionString explicitly.
            MaestraDAL = new CLS_MAESTRA();
            // The lookup runs once here, before any method call. An empty result does not fail
            // construction; it makes each later query method throw "No se obtiene tabla del
            // libro".
            TableName = MaestraDAL.GetHeaderTableName(BookName);
           
        }
        /// <summary>
        /// Propiedad ConnectionString (get and set) -> Cadena de conexión
        /// </summary>
        public string ConnectionString { get => _ConnectionString; set => _ConnectionString = value; }

        /// <summary>
        /// Inserts a full daily row: date, receipt type and status as their integer enum values,
        /// count, the over-five-hundred flag stored as 1 or 0, and the request id. The return value
        /// is whatever Functions.InsertinBook returns. A null argument throws "Parámetros no
        /// válidos", which the catch below wraps again.
        /// </summary>
        public int Insert(CFDIInfo.CLS_SatCfdiDiarioInfo CFDIDiarioInfo) {
            try {
                if (CFDIDiarioInfo != null) {
                    List<CLS_FieldValues> lstFieldName = new List<CLS_FieldValues>();
                    // DateTime.ToString() with no format uses the current culture, so the text
                    // handed to the book layer depends on the thread's culture settings.
                    lstFieldName.Add(new CLS_FieldValues("CFDI_FECHA", CFDIDiarioInfo.Fecha.ToString(), ModEnums.FieldType.DateTime));
                    lstFieldName.Add(new CLS_FieldValues("CFDI_TIPO", ((int)CFDIDiarioInfo.TipoComprobante).ToString(), ModEnums.FieldType.Integer));
                    lstFieldName.Add(new CLS_FieldValues("CFDI_CANTIDAD", (CFDIDiarioInfo.Cantidad).ToString(), ModEnums.FieldType.Integer));                    
                    // The boolean is written as the integers 1 and 0 because the field is declared
                    // with ModEnums.FieldType.Integer.
                    lstFieldName.Add(new CLS_FieldValues("CFDI_QUINIENTOS", ((CFDIDiarioInfo.MasQuinientos == true ? 1 : 0)).ToString(), ModEnums.FieldType.Integer));
                    lstFieldName.Add(new CLS_FieldValues("CFDI_ESTATUS", ((int)CFDIDiarioInfo.Estatus).ToString(), ModEnums.FieldType.Integer));
                    lstFieldName.Add(new CLS_FieldValues("CFDI_ID_SOLICITUD", (CFDIDiarioInfo.IdSolicitud).ToString(), ModEnums.FieldType.Integer));


                    // The third argument is passed as null, and the connection is the instance's
                    // ConnectionString rather than the global one.
                    return Functions.InsertinBook(BookName, lstFieldName, null, ConnectionString);
                } else
                    throw new Exception("Parámetros no válidos");
            } catch (Exception ex) {
                // Only the message survives: callers receive a plain Exception whose message is
                // the original text, without the inner exception or its type.
                throw new Exception(String.Format("{0}", ex.Message));
            }
        }

        /// <summary>
        /// Rewrites date, type, count and the flag of the row chosen by CFDIDiarioInfo.Id. Status
        /// and request id are left as they are; UpdateBySolicitud writes exactly those two columns.
        /// An Id that matches no row is handled by Functions.UpdateinBook, whose result is returned
        /// unchanged.
        /// </summary>
        public int Update(CFDIInfo.CLS_SatCfdiDiarioInfo CFDIDiarioInfo) {
            try {
                if (CFDIDiarioInfo != null) {
                    List<CLS_FieldValues> lstFieldName = new List<CLS_FieldValues>();
                    lstFieldName.Add(new CLS_FieldValues("CFDI_FECHA", CFDIDiarioInfo.Fecha.ToString(), ModEnums.FieldType.DateTime));
                    lstFieldName.Add(new CLS_FieldValues("CFDI_TIPO", ((int)CFDIDiarioInfo.TipoComprobante).ToString(), ModEnums.FieldType.Integer));
                    lstFieldName.Add(new CLS_FieldValues("CFDI_CANTIDAD", (CFDIDiarioInfo.Cantidad).ToString(), ModEnums.FieldType.Integer));
                    lstFieldName.Add(new CLS_FieldValues("CFDI_QUINIENTOS", ((CFDIDiarioInfo.MasQuinientos == true ? 1 : 0)).ToString(), ModEnums.FieldType.Integer));
                    // The target row is identified only by the entity's Id, so callers must first
                    // load or look up that id, for example with GetIdCFDIDiario.
                    return Functions.UpdateinBook(BookName, lstFieldName, null, CFDIDiarioInfo.Id, ConnectionString);
                } else
                    throw new Exception("Parámetros no válidos");
            } catch (Exception ex) {
               
                // The wrapped message gets the prefix "Error:." before the original text.
                throw new Exception(String.Format("Error:.{0}", ex.Message));
            }
        }

        /// <summary>
        /// Despite its name, this method selects the row by CFDIDiarioInfo.Id exactly as Update
        /// does. It changes only CFDI_ESTATUS and CFDI_ID_SOLICITUD, leaving date, type, count and
        /// flag untouched.
        /// </summary>
        public int UpdateBySolicitud(CFDIInfo.CLS_SatCfdiDiarioInfo CFDIDiarioInfo) {
            try {
                if (CFDIDiarioInfo != null) {
                    List<CLS_FieldValues> lstFieldName = new List<CLS_FieldValues>();

                    lstFieldName.Add(new CLS_FieldValues("CFDI_ESTATUS", ((int)CFDIDiarioInfo.Estatus).ToString(), ModEnums.FieldType.Integer));
                    lstFieldName.Add(new CLS_FieldValues("CFDI_ID_SOLICITUD", (CFDIDiarioInfo.IdSolicitud).ToString(), ModEnums.FieldType.Integer));

                    return Functions.UpdateinBook(BookName, lstFieldName, null, CFDIDiarioInfo.Id, ConnectionString);
                } else
                    throw new Exception("Parámetros no válidos");
            } catch (Exception ex) {

                throw new Exception(String.Format("Error:.{0}", ex.Message));
            }
        }

        /// <summary>
        /// Inserts a row with date, type, status and request id only. CFDI_CANTIDAD and
        /// CFDI_QUINIENTOS are not supplied here, so their stored values come from whatever the
        /// book layer or the table provides when a field is missing.
        /// </summary>
        public int InsertBySolicitud(CFDIInfo.CLS_SatCfdiDiarioInfo CFDIDiarioInfo) {
            try {
                if (CFDIDiarioInfo != null) {
                    List<CLS_FieldValues> lstFieldName = new List<CLS_FieldValues>();
                    lstFieldName.Add(new CLS_FieldValues("CFDI_FECHA", CFDIDiarioInfo.Fecha.ToString(), ModEnums.FieldType.DateTime));
                    lstFieldName.Add(new CLS_FieldValues("CFDI_TIPO", ((int)CFDIDiarioInfo.TipoComprobante).ToString(), ModEnums.FieldType.Integer));                    
                    lstFieldName.Add(new CLS_FieldValues("CFDI_ESTATUS", ((int)CFDIDiarioInfo.Estatus).ToString(), ModEnums.FieldType.Integer));
                    lstFieldName.Add(new CLS_FieldValues("CFDI_ID_SOLICITUD", CFDIDiarioInfo.IdSolicitud.ToString(), ModEnums.FieldType.Integer));

                    return Functions.InsertinBook(BookName, lstFieldName, null, ConnectionString);
                } else
                    throw new Exception("Parámetros no válidos");
            } catch (Exception ex) {
                throw new Exception(String.Format("Error:{0}", ex.Message));
            }
        }

        /// <summary>
        /// Returns the CFDI_ID of a row with the same date and receipt type as DiarioInfo, or 0
        /// when there is none. Callers can therefore treat 0 as "insert a new row" and any other
        /// value as the id to pass to Update.
        /// </summary>
        public int GetIdCFDIDiario(CFDIInfo.CLS_SatCfdiDiarioInfo DiarioInfo) {
            DataTable dt;

            try {
                if (!string.IsNullOrEmpty(TableName)) {
                    // The date is compared as text in dd-MM-yyyy form, with day and month padded
                    // to two digits, and the type as its integer value. TOP 1 without ORDER BY
                    // means that if several rows share date and type, which id comes back is not
                    // defined.
                    dt = SqlHelper.ExecuteDatatable(String.Format("SELECT TOP 1 CFDI_ID FROM {0} WHERE {1}= '{2}' AND {3}={4};", TableName, "CFDI_FECHA", DiarioInfo.Fecha.ToString("dd-MM-yyyy"), "CFDI_TIPO", (int)DiarioInfo.TipoComprobante), ConnectionString);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // The first column of the first row is parsed as text; a DBNull cell would
                        // give an empty string and make int.Parse throw, which the catch wraps.
                        return int.Parse(dt.Rows[0][0].ToString());
                    } else
                        return 0;
                } else
                    throw new Exception(String.Format("No se obtiene tabla del libro {0}", BookName)); 
            } catch (Exception ex) {
                throw new Exception(String.Format("Error GetIdCFDIDiario : {0}", ex.Message));
            }
        }


        /// <summary>
        /// Loads one row by CFDI_ID and maps it with the DataRow overload, so every mapped column
        /// present in the table is filled. A missing row throws "El Objeto Diario no contiene
        /// datos". That exception is caught by this method's own catch, so the caller sees "Error
        /// GetEntityObject El Objeto Diario no contiene datos".
        /// </summary>
        public CFDIInfo.CLS_SatCfdiDiarioInfo GetEntityObject(long Id) {
            DataTable dt;

            try {
                if (!string.IsNullOrEmpty(TableName)) {
                    dt = SqlHelper.ExecuteDatatable(String.Format("SELECT TOP 1 * FROM {0} WHERE CFDI_ID={1};", TableName, Id), ConnectionString);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        return GetEntityObject(dt.Rows[0]);
                    } else
                        throw new Exception("El Objeto Diario no contiene datos");
                } else
                    throw new Exception(String.Format("No se obtiene tabla del libro {0}", BookName));
            } catch (Exception ex) {
                throw new Exception(String.Format("Error GetEntityObject {0}", ex.Message));
            }
        }

        /// <summary>
        /// Runs the same per-day, per-type sum as GetEntityObjectByRank, but on the connection
        /// passed in. It first replaces MaestraDAL and TableName on this instance, so any later
        /// query method on the same object also uses the table resolved from that connection.
        /// </summary>
        public List<CFDIInfo.CLS_SatCfdiDiarioInfo> GetEntityObjectByRankMultiEmpresa(DateTime InitialDate, DateTime FinalDate,string ConeccionSucursales) {            
            List<CFDIInfo.CLS_SatCfdiDiarioInfo> lstEntityObject = new List<CFDIInfo.CLS_SatCfdiDiarioInfo>();
            try {
                MaestraDAL = new CLS_MAESTRA();
                MaestraDAL.ConnectionString = ConeccionSucursales;
                TableName = MaestraDAL.GetHeaderTableName(BookName);
                
                if (!string.IsNullOrEmpty(TableName)) {
                    // Each result row carries only CFDI_FECHA, CFDI_TIPO and the summed
                    // CFDI_CANTIDAD. When mapped, Id, flag, status and request id keep their
                    // defaults and Actualizado is false. BETWEEN includes both end dates.
                    DataTable dtTable = SqlHelper.ExecuteDatatable(String.Format("SELECT {1}, CFDI_TIPO, SUM({4}) AS {4} FROM {0} INNER JOIN SAT_CFDI_DETALLE ON {0}.CFDI_ID = SAT_CFDI_DETALLE.CFDI_ID WHERE {1} BETWEEN '{2}' AND '{3}' GROUP BY CFDI_TIPO, {1};", TableName, "CFDI_FECHA", InitialDate.ToString("dd-MM-yyyy"), FinalDate.ToString("dd-MM-yyyy"), "CFDI_CANTIDAD"), ConeccionSucursales);
                    if (dtTable != null && dtTable.Rows.Count > 0) {
                        foreach (DataRow Row in dtTable.Rows) {
                            lstEntityObject.Add(GetEntityObject(Row));
                        }
                    }
                    // An empty result returns an empty list, not null, so callers can iterate
                    // without checking.
                    return lstEntityObject;
                } else
                    throw new Exception(String.Format("No se obtiene tabla del libro {0}", BookName));
            } catch (Exception) {
                // The original error text is dropped; the message names the connection argument
                // instead, so the underlying database error is not visible to the caller.
                throw new Exception(string.Format("Error en la base de datos={0}",ConeccionSucursales));
            }
        }

        /// <summary>
        /// Sums CFDI_CANTIDAD from SAT_CFDI_DETALLE per date and receipt type for an inclusive date
        /// range, on ConnectionString and the current TableName. For a range with emitted and
        /// received entries on the same day, the list holds two entities for that day, one per
        /// type.
        /// </summary>
        public List<CFDIInfo.CLS_SatCfdiDiarioInfo> GetEntityObjectByRank(DateTime InitialDate, DateTime FinalDate) {
            DataTable dtTable;
            List<CFDIInfo.CLS_SatCfdiDiarioInfo> lstEntityObject = new List<CFDIInfo.CLS_SatCfdiDiarioInfo>();
            try {
                if (!string.IsNullOrEmpty(TableName)) {
                    // Grouping by CFDI_TIPO and CFDI_FECHA means several daily rows with the same
                    // date and type collapse into one summed count. Dates are formatted
                    // dd-MM-yyyy, matching the format GetIdCFDIDiario uses.
                    dtTable = SqlHelper.ExecuteDatatable(String.Format("SELECT {1}, CFDI_TIPO, SUM({4}) AS {4} FROM {0} INNER JOIN SAT_CFDI_DETALLE ON {0}.CFDI_ID = SAT_CFDI_DETALLE.CFDI_ID WHERE {1} BETWEEN '{2}' AND '{3}' GROUP BY CFDI_TIPO, {1};", TableName, "CFDI_FECHA", InitialDate.ToString("dd-MM-yyyy"), FinalDate.ToString("dd-MM-yyyy"), "CFDI_CANTIDAD"), ConnectionString);
                    if (dtTable != null && dtTable.Rows.Count > 0) {
                        foreach (DataRow Row in dtTable.Rows) {
                            lstEntityObject.Add(GetEntityObject(Row));
                        }
                    }
                    // The list is empty, never null, when no rows fall in the range.
                    return lstEntityObject;
                } else
                    throw new Exception(String.Format("No se obtiene tabla del libro {0}", BookName));
            } catch (Exception ex) {
                throw new Exception(string.Format("Error GetEntityObjectByRank: {0}",ex.Message));
            }
        }

        /// <summary>
        /// Método consulta de Estatus
        /// </summary>
        /// <param name="InitialDate">Fecha inicial</param>
        /// <param name="FinalDate">Fecha Final</param>
        /// <param name="Tipo">Tipo de comprobante</param>
        public List<CFDIInfo.CLS_SatCfdiDiarioInfo> GetEntityObjectByRankStatus(DateTime InitialDate, DateTime FinalDate, int Tipo) {
            // Same join and date range as GetEntityObjectByRank, restricted to one receipt type
            // and also grouped by CFDI_ESTATUS. A day with the same type under two statuses
            // therefore yields two entities with separate sums, each carrying its Estatus.
            DataTable dtTable;
            List<CFDIInfo.CLS_SatCfdiDiarioInfo> lstEntityObject = new List<CFDIInfo.CLS_SatCfdiDiarioInfo>();
            try {
                if (!string.IsNullOrEmpty(TableName)) {
                    // Tipo is formatted as a number into the filter, so it must be an integer
                    // value of the receipt-type enum.
                    dtTable = SqlHelper.ExecuteDatatable(String.Format("SELECT {1}, {5}, {4}, SUM(CFDI_CANTIDAD) AS CFDI_CANTIDAD FROM {0} INNER JOIN SAT_CFDI_DETALLE ON {0}.CFDI_ID = SAT_CFDI_DETALLE.CFDI_ID WHERE {1} BETWEEN '{2}' AND '{3}' AND {5} = {6}  GROUP BY {5}, {1}, {4};", TableName, "CFDI_FECHA", InitialDate.ToString("dd-MM-yyyy"), FinalDate.ToString("dd-MM-yyyy"), "CFDI_ESTATUS", "CFDI_TIPO", Tipo), ConnectionString);
                    if (dtTable != null && dtTable.Rows.Count > 0) {
                        foreach (DataRow Row in dtTable.Rows) {
                            lstEntityObject.Add(GetEntityObject(Row));
                        }
                    }
                    // Returns an empty list when no rows match.
                    return lstEntityObject;
                } else
                    throw new Exception(String.Format("No se obtiene tabla del libro {0}", BookName));
            } catch (Exception ex) {
                throw new Exception(String.Format("Error GetEntityObjectByRank: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Método consulta de Cantidad
        /// </summary>
        /// <param name="InitialDate">Fecha inicial</param>
        /// <param name="FinalDate">Fecha Final</param>
        /// <param name="Tipo">Tipo de comprobante</param>
        public List<CFDIInfo.CLS_SatCfdiDiarioInfo> GetEntityObjectByRankType(DateTime InitialDate, DateTime FinalDate, int Tipo) {
            // Sums per date for a single receipt type, without status grouping, so each day
            // appears at most once in the result. Only date, type and count are set on each
            // returned entity.
            DataTable dtTable;
            List<CFDIInfo.CLS_SatCfdiDiarioInfo> lstEntityObject = new List<CFDIInfo.CLS_SatCfdiDiarioInfo>();
            try {
                if (!string.IsNullOrEmpty(TableName)) {
                    // The summed column keeps the name CFDI_CANTIDAD so that
                    // GetEntityObject(DataRow) can read it under the same name as a stored row.
                    dtTable = SqlHelper.ExecuteDatatable(String.Format("SELECT {1}, {4}, SUM({6}) AS {6} FROM {0} INNER JOIN SAT_CFDI_DETALLE ON {0}.CFDI_ID = SAT_CFDI_DETALLE.CFDI_ID WHERE {1} BETWEEN '{2}' AND '{3}' AND {4} = {5} GROUP BY {4}, {1};", TableName, "CFDI_FECHA", InitialDate.ToString("dd-MM-yyyy"), FinalDate.ToString("dd-MM-yyyy"), "CFDI_TIPO", Tipo, "CFDI_CANTIDAD"), ConnectionString);
                    if (dtTable != null && dtTable.Rows.Count > 0) {
                        foreach (DataRow Row in dtTable.Rows) {
                            lstEntityObject.Add(GetEntityObject(Row));
                        }
                    }
                    // Returns an empty list when no rows match.
                    return lstEntityObject;
                } else
                    throw new Exception(String.Format("No se obtiene tabla del libro {0}", BookName));
            } catch (Exception ex) {
                throw new Exception(String.Format("Error GetEntityObjectByRank: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Maps one daily-book row. Columns that the row does not carry keep their default values.
        /// </summary>
        public CFDIInfo.CLS_SatCfdiDiarioInfo GetEntityObject(DataRow Row) {
            // CFDI_FECHA, CFDI_TIPO and CFDI_CANTIDAD are read without a column check, so every
            // caller's row must include those three columns; the other columns are optional.
            try {
                if (Row != null) {
                    CFDIInfo.CLS_SatCfdiDiarioInfo EntityObject = new CFDIInfo.CLS_SatCfdiDiarioInfo();

                    // CFDI_ID is guarded because the grouped range queries do not select it; for
                    // their rows Id stays at its default.
                    if (Row.Table.Columns.Contains("CFDI_ID") && Row["CFDI_ID"] != null)
                        EntityObject.Id = int.Parse(Row["CFDI_ID"].ToString());

                    // DataRow returns DBNull.Value rather than null for database NULLs, so this
                    // check lets a NULL date through. Its empty text then fails DateTime.Parse,
                    // and the whole mapping throws through the catch below.
                    if (Row["CFDI_FECHA"] != null)
                        EntityObject.Fecha = DateTime.Parse(Row["CFDI_FECHA"].ToString());

                    // Enum.Parse accepts the numeric text stored by Insert. For example, the cell
                    // text "1" becomes the enum member whose value is 1.
                    if (Row["CFDI_TIPO"] != null)
                        EntityObject.TipoComprobante = (CFDIInfo.CLS_SatCfdiDiarioInfo.Tipo)Enum.Parse(typeof(CFDIInfo.CLS_SatCfdiDiarioInfo.Tipo), Row["CFDI_TIPO"].ToString());

                    // A NULL count turns into an empty string and is skipped, leaving Cantidad at
                    // its default instead of throwing.
                    if (!string.IsNullOrEmpty(Row["CFDI_CANTIDAD"].ToString()))
                        EntityObject.Cantidad = int.Parse(Row["CFDI_CANTIDAD"].ToString());

                    // Rows from the range queries have no CFDI_QUINIENTOS column, so MasQuinientos
                    // keeps its default for them. Only a full row loaded by id reaches
                    // Convert.ToBoolean.
                    if (Row.Table.Columns.Contains("CFDI_QUINIENTOS") && !string.IsNullOrEmpty(Row["CFDI_QUINIENTOS"].ToString()))
                        EntityObject.MasQuinientos = Convert.ToBoolean(Row["CFDI_QUINIENTOS"].ToString());

                    // Status is set only when the column exists and is non-empty; the
                    // status-grouped query is the only range query that supplies it.
                    if (Row.Table.Columns.Contains("CFDI_ESTATUS") && Row["CFDI_ESTATUS"] != null && !string.IsNullOrEmpty(Row["CFDI_ESTATUS"].ToString()))
                        EntityObject.Estatus = (CFDIInfo.CLS_SatCfdiDiarioInfo.TEstatus)Enum.Parse(typeof(CFDIInfo.CLS_SatCfdiDiarioInfo.TEstatus), Row["CFDI_ESTATUS"].ToString());

                    // The request id is read only from full rows; the grouped range queries never
                    // include it.
                    if (Row.Table.Columns.Contains("CFDI_ID_SOLICITUD") && Row["CFDI_ID_SOLICITUD"] != null && !string.IsNullOrEmpty(Row["CFDI_ID_SOLICITUD"].ToString()))
                        EntityObject.IdSolicitud = int.Parse(Row["CFDI_ID_SOLICITUD"].ToString());

                    // Actualizado is true only when the row has a BOOK_XML column holding
                    // non-blank text. The grouped queries lack that column, so their entities
                    // always report false.
                    if (Row.Table.Columns.Contains("BOOK_XML") && Row["BOOK_XML"] != null && !string.IsNullOrEmpty(Row["BOOK_XML"].ToString().Trim())) { EntityObject.Actualizado = true; } else { EntityObject.Actualizado = false; }
                    return EntityObject;
                } else
                    throw new Exception("Fila no válida");
            } catch (Exception ex) {
                throw new Exception(String.Format("Error GetEntityObject {0}", ex.Message));
            }
        }

        /// <summary>
        /// Método para obtener la relación entre archivos cfdi de sat y la base de datos de Audita
        /// </summary>
        public DataSet GetRelacionCFDI(int mes, int anio, BackgroundTask.CLS_BackgroundCallBack CallBack) {
            // Builds the day list for the month, or the whole year when mes is 0, and converts it
            // with CreateDiario, whose output also fills the Analizado and AnalizadoType detail
            // columns. Any error is rewrapped with the prefix "Error GetEntityObject".
            try {
                var dataDiario = GetData(mes, anio, CallBack);
                var diario = CreateDiario(dataDiario);

                return diario;
            } catch (Exception ex) {
                throw new Exception(String.Format("Error GetEntityObject {0}", ex.Message));
            }
        }

        /// <summary>
        /// Obtiene relacion de cfdi con multiempresa
        /// </summary>
        public DataSet GetRelacionCFDIMultiEmp(int mesinicial, int mesfinal, int anioinicio, int aniofin, BackgroundTask.CLS_BackgroundCallBack CallBack, string rfc, string ConeccionSucursales, string NameProject, bool aux = false) {
            // Multi-company counterpart of GetRelacionCFDI: the day list comes from
            // GetDataMultiEmp with the given RFC, branch connection and aux flag, and CreateDiario
            // classifies it. NameProject is not passed on.
            try {

                var dataDiario = GetDataMultiEmp(mesinicial, mesfinal, anioinicio, aniofin, CallBack, rfc, ConeccionSucursales,aux);
                var diario = CreateDiario(dataDiario);

                return diario;
            } catch (Exception ex) {
                throw new Exception(String.Format("Error GetEntityObject {0}", ex.Message));
            }
        }

        /// <summary>
        /// Método para obtener la relación entre archivos cfdi de sat y la base de datos de Audita
        /// </summary>
        public DataSet GetRelacionCFDIWS(int mes, int anio, BackgroundTask.CLS_BackgroundCallBack CallBack) {
            // Same data as GetRelacionCFDI, but classified by CreateDiarioWS, which uses different
            // status rules and leaves the Analizado columns empty.
            try {
                var dataDiario = GetData(mes, anio, CallBack);
                var diario = CreateDiarioWS(dataDiario);

                return diario;
            } catch (Exception ex) {
                throw new Exception(String.Format("Error GetEntityObject {0}", ex.Message));
            }
        }

        /// <summary>
        /// Obtiene la información de la base de datos
        /// </summary>
        public List<Diario> GetData(int mes, int anio, BackgroundTask.CLS_BackgroundCallBack CallBack) {
            // Builds one Diario per calendar day for the month, or for the whole year when mes is
            // 0. It then merges in SAT counts from the business layer and finally counts local
            // CFDIs, emitted and received separately. Every later step finds its day with
            // List.Find on an exact DateTime, so a date with a time part, or one outside the
            // period, makes Find return null and the assignment throws.
            try {
                List<Diario> diarios = new List<Diario>();
                // This instance is only a moving cursor: it advances through the days while the
                // list is built, and later holds the date parsed from each local-count row.
                var diario = new Diario(DateTime.MinValue);

                if (mes == 0) {
                    diario.Fecha = new DateTime(anio, 1, 1);
                    // For a whole year the day count is the sum of all twelve months, which gives
                    // 365, or 366 in a leap year.
                    var DaysInMonth = 0;

                    foreach (var days in Enumerable.Range(1, 12)) {
                        DaysInMonth = DaysInMonth + DateTime.DaysInMonth(anio, days);
                    }

                    for (int i = 0; i < DaysInMonth; i++) {
                        diarios.Add(new Diario(diario.Fecha));
                        diario.Fecha = diario.Fecha.AddDays(1);
                    }
                } else {
                    diario.Fecha = new DateTime(anio, mes, 1);
                    // For a single month the loop runs DaysInMonth times; a month 2 in a leap year
                    // produces 29 entries starting at day 1.
                    for (int i = 0; i < DateTime.DaysInMonth(anio, mes); i++) {
                        diarios.Add(new Diario(diario.Fecha));
                        diario.Fecha = diario.Fecha.AddDays(1);
                    }
                }



                // Progress notice before the SAT counts are read; CallBack must not be null, or
                // this line throws.
                CallBack.FireEvent(new BackgroundTask.CLS_BackgroundResponseInfo { StepCustom = "Step(Paso)", MssgGral = "Obteniendo información", MssgDet = "Analizando archivos CFDI" });

                CFDIBal.CLS_SatCfdiDiario_BAL SatCfdiDiarioBal = new CFDIBal.CLS_SatCfdiDiario_BAL();
                List<CFDIInfo.CLS_SatCfdiDiarioInfo> entitiesdiario;

                if (mes != 0) {
                    // The range is inclusive from the first to the last day of the month, so it
                    // covers exactly the days created above.
                    entitiesdiario = SatCfdiDiarioBal.GetEntityObjectByRank(new DateTime(anio, mes, 1), new DateTime(anio, mes, DateTime.DaysInMonth(anio, mes)));
                } else {
                    entitiesdiario = SatCfdiDiarioBal.GetEntityObjectByRank(new DateTime(anio, 1, 1), new DateTime(anio, 12, 31));
                }


                // Each SAT entity sets its day's count by assignment, so two entities with the
                // same date and type leave the last count. The three TiposComprobante flags
                // combine both sides: an emitted entry turns Recibidos into Ambos and any other
                // value into Emitidos. For example, a received entry followed by an emitted entry
                // for the same day leaves AnalisisExecutado at Ambos, but a further emitted entry
                // after that resets it to Emitidos.
                foreach (CFDIInfo.CLS_SatCfdiDiarioInfo DiariosSAT in entitiesdiario) {
                    if (DiariosSAT.TipoComprobante == CFDIInfo.CLS_SatCfdiDiarioInfo.Tipo.Emitidos) {
                        diarios.Find(x => x.Fecha == DiariosSAT.Fecha).CantidadEmitidosSAT = DiariosSAT.Cantidad;
                        if (DiariosSAT.MasQuinientos) {
                            diarios.Find(x => x.Fecha == DiariosSAT.Fecha).MasQuinientos = (diarios.Find(x => x.Fecha == DiariosSAT.Fecha).MasQuinientos == Diario.TiposComprobante.Recibidos ? Diario.TiposComprobante.Ambos : Diario.TiposComprobante.Emitidos);
                        }

                        if (DiariosSAT.Actualizado) {
                            diarios.Find(x => x.Fecha == DiariosSAT.Fecha).Actualizado = (diarios.Find(x => x.Fecha == DiariosSAT.Fecha).Actualizado == Diario.TiposComprobante.Recibidos ? Diario.TiposComprobante.Ambos : Diario.TiposComprobante.Emitidos);
                        }
                        diarios.Find(x => x.Fecha == DiariosSAT.Fecha).AnalisisExecutado = (diarios.Find(x => x.Fecha == DiariosSAT.Fecha).AnalisisExecutado == Diario.TiposComprobante.Recibidos ? Diario.TiposComprobante.Ambos : Diario.TiposComprobante.Emitidos);

                    } else {
                        // Every type other than Emitidos is treated as received.
                        diarios.Find(x => x.Fecha == DiariosSAT.Fecha).CantidadRecibidoSAT = DiariosSAT.Cantidad;
                        if (DiariosSAT.MasQuinientos) {
                            diarios.Find(x => x.Fecha == DiariosSAT.Fecha).MasQuinientos = (diarios.Find(x => x.Fecha == DiariosSAT.Fecha).MasQuinientos == Diario.TiposComprobante.Emitidos ? Diario.TiposComprobante.Ambos : Diario.TiposComprobante.Recibidos);
                        }

                        if (DiariosSAT.Actualizado) {
                            diarios.Find(x => x.Fecha == DiariosSAT.Fecha).Actualizado = (diarios.Find(x => x.Fecha == DiariosSAT.Fecha).Actualizado == Diario.TiposComprobante.Emitidos ? Diario.TiposComprobante.Ambos : Diario.TiposComprobante.Recibidos);
                        }
                        // This branch mirrors the emitted one: an earlier Emitidos becomes Ambos,
                        // and any other value becomes Recibidos.
                        diarios.Find(x => x.Fecha == DiariosSAT.Fecha).AnalisisExecutado = (diarios.Find(x => x.Fecha == DiariosSAT.Fecha).AnalisisExecutado == Diario.TiposComprobante.Emitidos ? Diario.TiposComprobante.Ambos : Diario.TiposComprobante.Recibidos);
                    }
                }

                CLS_CompaniaBAL Company = new CLS_CompaniaBAL();

                // The company record supplies the RFC that selects local CFDIs; without it no
                // local count can be filtered, so the method stops here.
                var companyInfo = Company.GetCompaniaInfo();

                if (companyInfo == null) {
                    throw new Exception("El objeto de la compañia no es correcto");
                }

                CallBack.FireEvent(new BackgroundTask.CLS_BackgroundResponseInfo { StepCustom = "Step(Paso)", MssgGral = "Obteniendo información local de CFDI", MssgDet = "Recopilando información local" });

                string sqlQuery;
                string sqlQuery2;

                if (mes != 0) {
                    // Emitted CFDIs match the company RFC as a suffix through LIKE '%rfc', while
                    // received CFDIs in the next query require equality. Single quotes in the RFC
                    // are doubled. The month is written unpadded, so month 2 of a leap year gives
                    // the range from Y-2-01 through Y-2-29 23:59:59.
                    sqlQuery = String.Format("SELECT BOOK_HEADER.BOOK_DATE AS CFDI_FECHA, COUNT(BOOK_HEADER.BOOK_ID) AS CANTIDAD FROM SAT_CFDI INNER JOIN BOOK_HEADER ON SAT_CFDI.BOOK_ID = BOOK_HEADER.BOOK_ID WHERE BOOK_HEADER.BOOK_DATE BETWEEN '{0}-{1}-01' AND '{0}-{1}-{2} 23:59:59' AND BOOK_HEADER.BOOK_EMISOR_RFC LIKE '%{3}' GROUP BY BOOK_HEADER.BOOK_DATE", anio, mes, DateTime.DaysInMonth(anio, mes), companyInfo.Rfc.Trim().Replace("'", "''"));
                    sqlQuery2 = String.Format("SELECT BOOK_HEADER.BOOK_DATE AS CFDI_FECHA, COUNT(BOOK_HEADER.BOOK_ID) AS CANTIDAD FROM SAT_CFDI INNER JOIN BOOK_HEADER ON SAT_CFDI.BOOK_ID = BOOK_HEADER.BOOK_ID WHERE BOOK_HEADER.BOOK_DATE BETWEEN '{0}-{1}-01' AND '{0}-{1}-{2} 23:59:59' AND BOOK_HEADER.BOOK_RECEPTOR_RFC = '{3}' GROUP BY BOOK_HEADER.BOOK_DATE", anio, mes, DateTime.DaysInMonth(anio, mes), companyInfo.Rfc.Replace("'", "''"));
                } else {
                    // For a whole year the filter is YEAR(BOOK_DATE) instead of a text range, and
                    // the results are grouped per BOOK_DATE value.
                    sqlQuery = String.Format("SELECT BOOK_HEADER.BOOK_DATE AS CFDI_FECHA, COUNT(BOOK_HEADER.BOOK_ID) AS CANTIDAD FROM SAT_CFDI INNER JOIN BOOK_HEADER ON SAT_CFDI.BOOK_ID = BOOK_HEADER.BOOK_ID WHERE YEAR(BOOK_HEADER.BOOK_DATE) = {0} AND BOOK_HEADER.BOOK_EMISOR_RFC LIKE '%{1}' GROUP BY BOOK_HEADER.BOOK_DATE", anio, companyInfo.Rfc.Trim().Replace("'", "''"));
                    sqlQuery2 = String.Format("SELECT BOOK_HEADER.BOOK_DATE AS CFDI_FECHA, COUNT(BOOK_HEADER.BOOK_ID) AS CANTIDAD FROM SAT_CFDI INNER JOIN BOOK_HEADER ON SAT_CFDI.BOOK_ID = BOOK_HEADER.BOOK_ID WHERE YEAR(BOOK_HEADER.BOOK_DATE) = {0} AND BOOK_HEADER.BOOK_RECEPTOR_RFC = '{1}'  GROUP BY BOOK_HEADER.BOOK_DATE", anio, companyInfo.Rfc.Trim().Replace("'", "''"));
                }

                // Local counts always come from the global system connection, regardless of the
                // ConnectionString property.
                var dtDiario = SqlHelper.ExecuteDatatable(sqlQuery, GLOBAL.CONFIG.SystemConnectionString);

                // Grouping by BOOK_DATE gives one row per distinct date value. Each row's count is
                // assigned to the day whose date matches exactly, so BOOK_DATE values carrying a
                // time of day have no matching Diario.
                foreach (DataRow row in dtDiario.Rows) {
                    diario.Fecha = Convert.ToDateTime(row["CFDI_FECHA"]);
                    var result = Convert.ToInt32(row["CANTIDAD"]);

                    diarios.Find(x => x.Fecha == diario.Fecha).CantidadEmitidosBD = result;
                }

                // Received counts fill CantidadRecibidosBD the same way, with the same exact-date
                // lookup.
                var dtDiario2 = SqlHelper.ExecuteDatatable(sqlQuery2, GLOBAL.CONFIG.SystemConnectionString);

                foreach (DataRow row in dtDiario2.Rows) {
                    diario.Fecha = Convert.ToDateTime(row["CFDI_FECHA"]);
                    var result = Convert.ToInt32(row["CANTIDAD"]);

                    diarios.Find(x => x.Fecha == diario.Fecha).CantidadRecibidosBD = result;
                }

                return diarios;
            } catch (Exception ex) {
                // The rethrown message holds the stack trace text instead of the original message.
                throw new Exception(String.Format("{0}", ex.StackTrace));
            }
        }

        /// <summary>
        /// Obtiene la informacion de multiempresa
        /// </summary>
        public List<Diario> GetDataMultiEmp(int mesinicial, int mesfinal, int anioinicio, int aniofin, BackgroundTask.CLS_BackgroundCallBack CallBack, string rfc, string ConeccionSucursales, bool aux = false) {
            // Builds the day list from the first day of anioinicio, or from the first day of month
            // 10 of the previous year when aux is true, through the end of mesfinal in aniofin. It
            // then fills SAT and local counts from the branch connection for the given RFC.
            // mesinicial only bounds the SAT and local queries; it does not move the start of the
            // list, so earlier days keep zero counts.
            try {
                List<Diario> diarios = new List<Diario>();
                var diario = new Diario(DateTime.MinValue);

                int DiasMeses = 0;

                // With aux, months 10 to 12 of the previous year are added in front: 31 + 30 + 31
                // = 92 days.
                if (aux) {
                    diario.Fecha = new DateTime(anioinicio - 1, 10, 1);
                    foreach (var days in Enumerable.Range(10, 3)) {
                        DiasMeses = DiasMeses + DateTime.DaysInMonth(anioinicio - 1, days);
                    }
                } else {
                    diario.Fecha = new DateTime(anioinicio, 1, 1);
                }

                //Diferencia de los años entre la fecha d einicio y fin
                for (int i = anioinicio; i <= aniofin; i++) {
                    //Checal si los años ya salieron a comparar son iguales
                    //Si es igual calcula el total de días que hay de enero al mes final
                    if (i == aniofin) {
                        // When start and end year are the same, this branch is reached first, so
                        // only months 1 to mesfinal are counted for that year.
                        foreach (var days in Enumerable.Range(1, mesfinal)) {
                            DiasMeses = DiasMeses + DateTime.DaysInMonth(i, days);
                        }
                        //Si el anio de inicio es igual calcula el total de días de enero a diciembre
                    } else if (i == anioinicio) {
                        // The start-year branch and the else branch below both add all twelve
                        // months of year i.
                        foreach (var days in Enumerable.Range(1, 12)) {
                            DiasMeses = DiasMeses + DateTime.DaysInMonth(i, days);
                        }
                    } else {
                        for (int k = 1; k <= 12; k++) {
                            DiasMeses = DiasMeses + DateTime.DaysInMonth(i, k);
                        }
                    }
                }
                //Generar los días en la lista
                for (int i = 0; i < DiasMeses; i++) {
                    diarios.Add(new Diario(diario.Fecha));
                    diario.Fecha = diario.Fecha.AddDays(1);
                }

                // Progress notices in this method include the RFC so a multi-company run shows
                // which company is being processed.
                CallBack.FireEvent(new BackgroundTask.CLS_BackgroundResponseInfo { StepCustom = "Step(Paso)", MssgGral = $"Obteniendo información de {rfc}", MssgDet = $"Analizando archivos CFDI" });

                CFDIBal.CLS_SatCfdiDiario_BAL SatCfdiDiarioBal = new CFDIBal.CLS_SatCfdiDiario_BAL();               

                // SAT counts are read through the business layer on ConeccionSucursales, from the
                // first day of mesinicial in anioinicio to the last day of mesfinal in aniofin,
                // both inclusive.
                var entitiesdiario = SatCfdiDiarioBal.GetEntityObjectByRankMultiEmpresa(new DateTime(anioinicio, mesinicial, 1), new DateTime(aniofin, mesfinal, DateTime.DaysInMonth(aniofin, mesfinal)), ConeccionSucursales);

            

                // Same merge rules as in GetData: counts are assigned, and each flag becomes Ambos
                // only when the opposite side had already set it.
                foreach (CFDIInfo.CLS_SatCfdiDiarioInfo DiariosSAT in entitiesdiario) {
                    if (DiariosSAT.TipoComprobante == CFDIInfo.CLS_SatCfdiDiarioInfo.Tipo.Emitidos) {
                        diarios.Find(x => x.Fecha == DiariosSAT.Fecha).CantidadEmitidosSAT = DiariosSAT.Cantidad;
                        if (DiariosSAT.MasQuinientos) {
                            diarios.Find(x => x.Fecha == DiariosSAT.Fecha).MasQuinientos = (diarios.Find(x => x.Fecha == DiariosSAT.Fecha).MasQuinientos == Diario.TiposComprobante.Recibidos ? Diario.TiposComprobante.Ambos : Diario.TiposComprobante.Emitidos);
                        }

                        if (DiariosSAT.Actualizado) {
                            diarios.Find(x => x.Fecha == DiariosSAT.Fecha).Actualizado = (diarios.Find(x => x.Fecha == DiariosSAT.Fecha).Actualizado == Diario.TiposComprobante.Recibidos ? Diario.TiposComprobante.Ambos : Diario.TiposComprobante.Emitidos);
                        }
                        diarios.Find(x => x.Fecha == DiariosSAT.Fecha).AnalisisExecutado = (diarios.Find(x => x.Fecha == DiariosSAT.Fecha).AnalisisExecutado == Diario.TiposComprobante.Recibidos ? Diario.TiposComprobante.Ambos : Diario.TiposComprobante.Emitidos);

                    } else {
                        diarios.Find(x => x.Fecha == DiariosSAT.Fecha).CantidadRecibidoSAT = DiariosSAT.Cantidad;
                        if (DiariosSAT.MasQuinientos) {
                            diarios.Find(x => x.Fecha == DiariosSAT.Fecha).MasQuinientos = (diarios.Find(x => x.Fecha == DiariosSAT.Fecha).MasQuinientos == Diario.TiposComprobante.Emitidos ? Diario.TiposComprobante.Ambos : Diario.TiposComprobante.Recibidos);
                        }

                        if (DiariosSAT.Actualizado) {
                            diarios.Find(x => x.Fecha == DiariosSAT.Fecha).Actualizado = (diarios.Find(x => x.Fecha == DiariosSAT.Fecha).Actualizado == Diario.TiposComprobante.Emitidos ? Diario.TiposComprobante.Ambos : Diario.TiposComprobante.Recibidos);
                        }
                        diarios.Find(x => x.Fecha == DiariosSAT.Fecha).AnalisisExecutado = (diarios.Find(x => x.Fecha == DiariosSAT.Fecha).AnalisisExecutado == Diario.TiposComprobante.Emitidos ? Diario.TiposComprobante.Ambos : Diario.TiposComprobante.Recibidos);
                    }
                }

                CLS_CompaniaBAL Company = new CLS_CompaniaBAL();

                // Only the presence of the company record is checked here; the queries below
                // filter by the rfc argument, not by companyInfo.Rfc.
                var companyInfo = Company.GetCompaniaInfo();

                if (companyInfo == null) {
                    throw new Exception("El objeto de la compañia no es correcto");
                }

                CallBack.FireEvent(new BackgroundTask.CLS_BackgroundResponseInfo { StepCustom = "Step(Paso)", MssgGral = $"Obteniendo información local de CFDI de {rfc}", MssgDet = $"Recopilando información local" });

                string sqlQuery;
                string sqlQuery2;

                // Both local queries run from the first day of mesinicial in anioinicio through
                // the last day of mesfinal in aniofin. When rfc is null, String.Format renders it
                // as empty text, so the emitted filter becomes LIKE '%' and the received filter
                // compares with an empty string.
                sqlQuery = String.Format("SELECT BOOK_HEADER.BOOK_DATE AS CFDI_FECHA, COUNT(BOOK_HEADER.BOOK_ID) AS CANTIDAD FROM SAT_CFDI INNER JOIN BOOK_HEADER ON SAT_CFDI.BOOK_ID = BOOK_HEADER.BOOK_ID WHERE BOOK_HEADER.BOOK_DATE BETWEEN '{0}-{1}-01' AND '{2}-{3}-{4} 23:59:59' AND BOOK_HEADER.BOOK_EMISOR_RFC LIKE '%{5}' GROUP BY BOOK_HEADER.BOOK_DATE", anioinicio, mesinicial, aniofin, mesfinal, DateTime.DaysInMonth(aniofin, mesfinal), rfc?.Replace("'", "''"));
                sqlQuery2 = String.Format("SELECT BOOK_HEADER.BOOK_DATE AS CFDI_FECHA, COUNT(BOOK_HEADER.BOOK_ID) AS CANTIDAD FROM SAT_CFDI INNER JOIN BOOK_HEADER ON SAT_CFDI.BOOK_ID = BOOK_HEADER.BOOK_ID WHERE BOOK_HEADER.BOOK_DATE BETWEEN '{0}-{1}-01' AND '{2}-{3}-{4} 23:59:59' AND BOOK_HEADER.BOOK_RECEPTOR_RFC = '{5}' GROUP BY BOOK_HEADER.BOOK_DATE", anioinicio, mesinicial, aniofin, mesfinal, DateTime.DaysInMonth(aniofin, mesfinal),rfc?.Replace("'", "''"));

                // Local counts for this company come from the branch connection, not from the
                // global system connection used by GetData.
                var dtDiario = SqlHelper.ExecuteDatatable(sqlQuery, ConeccionSucursales);

                foreach (DataRow row in dtDiario.Rows) {
                    diario.Fecha = Convert.ToDateTime(row["CFDI_FECHA"]);
                    var result = Convert.ToInt32(row["CANTIDAD"]);

                    diarios.Find(x => x.Fecha == diario.Fecha).CantidadEmitidosBD = result;
                }

                // Received counts are filled per exact date, as for the emitted ones above.
                var dtDiario2 = SqlHelper.ExecuteDatatable(sqlQuery2, ConeccionSucursales);

                foreach (DataRow row in dtDiario2.Rows) {
                    diario.Fecha = Convert.ToDateTime(row["CFDI_FECHA"]);
                    var result = Convert.ToInt32(row["CANTIDAD"]);

                    diarios.Find(x => x.Fecha == diario.Fecha).CantidadRecibidosBD = result;
                }


                return diarios;
            } catch (Exception ex) {
                // As in GetData, callers receive the stack trace text as the message.
                throw new Exception(String.Format("{0}", ex.StackTrace));
            }
        }

        /// <summary>
        /// Produces two tables with one row per Diario. The first holds totals, a status text in
        /// Faltante and Resultado = 1 only for "Analisis exitoso"; the second holds the four
        /// per-side counts plus the over-five-hundred marker. The two tables are linked by
        /// CFDI_FECHA through a DataRelation. The order of branches below decides which status text
        /// wins, and a later assignment can replace an earlier one.
        /// </summary>
        private DataSet CreateDiario(List<Diario> dias) {
            try {
                var dtLocalSat = new DataTable();

                dtLocalSat.Columns.Add("CFDI_FECHA", typeof(DateTime));
                dtLocalSat.Columns.Add("CantidadSAT", typeof(Int32));
                dtLocalSat.Columns.Add("CantidadBD", typeof(Int32));
                dtLocalSat.Columns.Add("Resultado", typeof(Int32));
                dtLocalSat.Columns.Add("sFecha", typeof(string));
                dtLocalSat.Columns.Add("Faltante", typeof(string));

                var dtDetalles = new DataTable();

                dtDetalles.Columns.Add("CFDI_FECHA", typeof(DateTime));
                dtDetalles.Columns.Add("CantidadEmitidosSAT", typeof(Int32));
                dtDetalles.Columns.Add("CantidadRecibidosSAT", typeof(Int32));
                dtDetalles.Columns.Add("CantidadEmitidosBD", typeof(Int32));
                dtDetalles.Columns.Add("CantidadRecibidosBD", typeof(Int32));
                // Analizado is added without a type, so it is a string column.
                dtDetalles.Columns.Add("Analizado");
                dtDetalles.Columns.Add("AnalizadoType", typeof(short));

                foreach (var item in dias) {
                    var drDetalles = dtDetalles.NewRow();
                    var drLocalSAT = dtLocalSat.NewRow();

                    drDetalles["CFDI_FECHA"] = item.Fecha;
                    drDetalles["CantidadEmitidosSAT"] = item.CantidadEmitidosSAT;
                    drDetalles["CantidadRecibidosSAT"] = item.CantidadRecibidoSAT;
                    drDetalles["CantidadEmitidosBD"] = item.CantidadEmitidosBD;
                    drDetalles["CantidadRecibidosBD"] = item.CantidadRecibidosBD;
                    // Maps the combined flag to a text: Ninguno gives an empty string, Emitidos
                    // "max500emitidos", Recibidos "max500recibidos", Ambos "max500ambos".
                    drDetalles["Analizado"] = (item.MasQuinientos == Diario.TiposComprobante.Ninguno ? string.Empty : (item.MasQuinientos == Diario.TiposComprobante.Emitidos ? "max500emitidos" : (item.MasQuinientos == Diario.TiposComprobante.Recibidos ? "max500recibidos" : "max500ambos")));
                    // The numeric flag is also stored, 0 to 3, so consumers can test it without
                    // parsing the text.
                    drDetalles["AnalizadoType"] = (int)item.MasQuinientos;

                    dtDetalles.Rows.Add(drDetalles);

                    // Totals add emitted and received on each side. For example, SAT 10 + 5 = 15
                    // against local 10 + 5 = 15 is reported as success only if AnalisisExecutado
                    // is Ambos.
                    var CFDISat = (item.CantidadEmitidosSAT + item.CantidadRecibidoSAT);
                    var BDAudita = (item.CantidadEmitidosBD + item.CantidadRecibidosBD);

                    drLocalSAT["CFDI_FECHA"] = item.Fecha;
                    drLocalSAT["CantidadSAT"] = CFDISat;
                    drLocalSAT["CantidadBD"] = BDAudita;
                    drLocalSAT["sFecha"] = item.Fecha.ToString("dd-MMMM-yyyy");


                    // Success needs equal totals and SAT entries on both sides. For example, equal
                    // counts of 10 and 5 with AnalisisExecutado = Emitidos go to the next branch
                    // and end as "No actualizados los recibidos", because AnalisisExecutado
                    // differs from Recibidos.
                    if (CFDISat == BDAudita && item.AnalisisExecutado == Diario.TiposComprobante.Ambos) {
                        drLocalSAT["Faltante"] = "Analisis exitoso";
                    } else if ((item.AnalisisExecutado != Diario.TiposComprobante.Ambos) || (BDAudita > CFDISat && item.MasQuinientos == Diario.TiposComprobante.Ninguno)) {
                        // A day with no SAT entry at all, or with local counts above SAT on both
                        // sides, is reported as not analysed.
                        if ((item.AnalisisExecutado == Diario.TiposComprobante.Ninguno) || (item.CantidadEmitidosSAT < item.CantidadEmitidosBD && item.CantidadRecibidoSAT < item.CantidadRecibidosBD)) {
                            drLocalSAT["Faltante"] = "No se ha ejecutado el análisis";
                        } else if ((item.AnalisisExecutado != Diario.TiposComprobante.Emitidos && item.AnalisisExecutado != Diario.TiposComprobante.Ambos) || (item.Actualizado != Diario.TiposComprobante.Emitidos && item.Actualizado != Diario.TiposComprobante.Ambos && item.CantidadEmitidosSAT < item.CantidadEmitidosBD)) {
                            string moredata = "No actualizados los emitidos";
                            drLocalSAT["Faltante"] = moredata;
                        } else if ((item.AnalisisExecutado != Diario.TiposComprobante.Recibidos) || (item.CantidadRecibidoSAT < item.CantidadRecibidosBD)) {
                            string moredata = "No actualizados los recibidos";
                            drLocalSAT["Faltante"] = moredata;
                        }
                    } else if (BDAudita > CFDISat && item.MasQuinientos != Diario.TiposComprobante.Ninguno) {
                        if ((item.CantidadEmitidosSAT != item.CantidadEmitidosBD) && (item.MasQuinientos != Diario.TiposComprobante.Recibidos)) {
                            drLocalSAT["Faltante"] = "Diferencia entre los emitidos";
                        } else if ((item.MasQuinientos != Diario.TiposComprobante.Emitidos) && (item.CantidadRecibidoSAT != item.CantidadRecibidosBD)) {
                            drLocalSAT["Faltante"] = "Diferencia entre los recibidos";
                        }
                    } else if (BDAudita < CFDISat) {
                        // Missing downloads on both sides are reported together only while the SAT
                        // total is below 2000. Otherwise a single side is named, and a side above
                        // 2000 gets the "limite" wording.
                        if ((item.CantidadEmitidosSAT > item.CantidadEmitidosBD) && (item.CantidadRecibidoSAT > item.CantidadRecibidosBD) && ((item.CantidadEmitidosSAT + item.CantidadRecibidoSAT) < 2000)) {
                            drLocalSAT["Faltante"] = "Descargas pendientes";
                        } else if ((item.CantidadEmitidosSAT > item.CantidadEmitidosBD)) {
                            drLocalSAT["Faltante"] = (item.CantidadEmitidosSAT > 2000 ? "Descargas pendientes por limites establecidos" : "Descargas de Emitidos pendientes");
                        } else if ((item.CantidadRecibidoSAT > item.CantidadRecibidosBD)) {
                            drLocalSAT["Faltante"] = (item.CantidadRecibidoSAT > 2000 ? "Descargas pendientes por limite establecido" : "Descargas de Recibidos pendientes");
                        }

                        // When both totals are non-zero this block replaces the text chosen above.
                        // Inside this branch SAT exceeds local, so the difference is positive, and
                        // any gap below 2000 yields "Diferencia entre información de Audita". For
                        // example, SAT 150 against local 100 gives a gap of 50 and that text.
                        if (BDAudita != 0 && CFDISat != 0) {
                            if ((CFDISat - BDAudita) < 2000) {
                                drLocalSAT["Faltante"] = (BDAudita > CFDISat ? "No se ha ejecutado el análisis" : "Diferencia entre información de Audita");
                            }
                        }
                    }
                    // A Faltante cell never assigned stays DBNull, whose ToString is empty, so
                    // such days count as not successful.
                    drLocalSAT["Resultado"] = (drLocalSAT["Faltante"].ToString() == "Analisis exitoso" ? 1 : 0);
                    dtLocalSat.Rows.Add(drLocalSAT);
                }

                // The summary table is added first so that it is the parent in the relation below.
                var ds = new DataSet
                {
                    Tables = { dtLocalSat, dtDetalles}
                };

                // The last argument is false, so the relation creates no unique or foreign-key
                // constraints on CFDI_FECHA and the tables are not rejected for repeated dates.
                var rel = new DataRelation("TablaDiario", dtLocalSat.Columns["CFDI_FECHA"], dtDetalles.Columns["CFDI_FECHA"], false) ;
                ds.Relations.Add(rel);

                return ds;
            } catch (Exception ex) {
                throw new Exception(String.Format(ex.Message));
            }
        }

        /// <summary>
        /// Same two related tables as CreateDiario, but the Analizado and AnalizadoType detail
        /// cells are not filled and remain DBNull. The rules also differ: a day with no analysis, a
        /// zero SAT count on either side, or a local surplus is reported as a difference on one
        /// side. A day with a shortfall can be reported as new orders. Any remaining day with equal
        /// totals counts as success.
        /// </summary>
        private DataSet CreateDiarioWS(List<Diario> dias) {
            try {
                var dtLocalSat = new DataTable();

                dtLocalSat.Columns.Add("CFDI_FECHA", typeof(DateTime));
                dtLocalSat.Columns.Add("CantidadSAT", typeof(Int32));
                dtLocalSat.Columns.Add("CantidadBD", typeof(Int32));
                dtLocalSat.Columns.Add("Resultado", typeof(Int32));
                dtLocalSat.Columns.Add("sFecha", typeof(string));
                dtLocalSat.Columns.Add("Faltante", typeof(string));

                var dtDetalles = new DataTable();

                dtDetalles.Columns.Add("CFDI_FECHA", typeof(DateTime));
                dtDetalles.Columns.Add("CantidadEmitidosSAT", typeof(Int32));
                dtDetalles.Columns.Add("CantidadRecibidosSAT", typeof(Int32));
                dtDetalles.Columns.Add("CantidadEmitidosBD", typeof(Int32));
                dtDetalles.Columns.Add("CantidadRecibidosBD", typeof(Int32));
                dtDetalles.Columns.Add("Analizado");
                dtDetalles.Columns.Add("AnalizadoType", typeof(short));

                foreach (var item in dias) {
                    var drDetalles = dtDetalles.NewRow();
                    var drLocalSAT = dtLocalSat.NewRow();

                    drDetalles["CFDI_FECHA"] = item.Fecha;
                    drDetalles["CantidadEmitidosSAT"] = item.CantidadEmitidosSAT;
                    drDetalles["CantidadRecibidosSAT"] = item.CantidadRecibidoSAT;
                    drDetalles["CantidadEmitidosBD"] = item.CantidadEmitidosBD;
                    drDetalles["CantidadRecibidosBD"] = item.CantidadRecibidosBD;

                    dtDetalles.Rows.Add(drDetalles);

                    var CFDISat = (item.CantidadEmitidosSAT + item.CantidadRecibidoSAT);
                    var BDAudita = (item.CantidadEmitidosBD + item.CantidadRecibidosBD);

                    drLocalSAT["CFDI_FECHA"] = item.Fecha;
                    drLocalSAT["CantidadSAT"] = CFDISat;
                    drLocalSAT["CantidadBD"] = BDAudita;
                    drLocalSAT["sFecha"] = item.Fecha.ToString("dd-MMMM-yyyy");

                    if (CFDISat == BDAudita && item.AnalisisExecutado == Diario.TiposComprobante.Ambos) {
                        drLocalSAT["Faltante"] = "Analisis exitoso";
                    } else if (item.AnalisisExecutado == Diario.TiposComprobante.Ninguno || item.CantidadEmitidosSAT == 0 || item.CantidadRecibidoSAT == 0 || BDAudita > CFDISat) {
                        // Whenever the SAT emitted count is zero, the emitted text is chosen,
                        // whatever AnalisisExecutado holds. Otherwise the emitted text needs a
                        // non-zero SAT received count and a local emitted surplus.
                        if (((item.CantidadEmitidosSAT == 0) && (item.AnalisisExecutado != Diario.TiposComprobante.Emitidos || item.AnalisisExecutado != Diario.TiposComprobante.Ambos)) || (item.CantidadRecibidoSAT != 0 && item.CantidadEmitidosSAT < item.CantidadEmitidosBD)) {
                            drLocalSAT["Faltante"] = "Diferencia entre los emitidos";
                        } else if ((item.CantidadRecibidoSAT == 0) || (item.CantidadEmitidosSAT != 0 && (item.CantidadRecibidoSAT < item.CantidadRecibidosBD))) {
                            drLocalSAT["Faltante"] = "Diferencia entre los recibidos";
                        }
                    } else if (BDAudita < CFDISat) {
                        // Same download-pending wording and 2000 limits as in CreateDiario.
                        if ((item.CantidadEmitidosSAT > item.CantidadEmitidosBD) && (item.CantidadRecibidoSAT > item.CantidadRecibidosBD) && ((item.CantidadRecibidoSAT + item.CantidadEmitidosSAT) < 2000)) {
                            drLocalSAT["Faltante"] = "Descargas pendientes";
                        } else if ((item.CantidadEmitidosSAT > item.CantidadEmitidosBD)) {
                            drLocalSAT["Faltante"] = (item.CantidadEmitidosSAT > 2000 ? "Descargas pendientes por limites establecidos" : "Descargas de Emitidos pendientes");
                        } else if ((item.CantidadRecibidoSAT > item.CantidadRecibidosBD)) {
                            drLocalSAT["Faltante"] = (item.CantidadRecibidoSAT > 2000 ? "Descargas pendientes por limite establecido" : "Descargas de Recibidos pendientes");
                        }

                        // With both totals non-zero, a shortfall on one side below 2000 replaces
                        // the text with a new-orders message, checking emitted first. For example,
                        // SAT emitted 120 against local 100 gives a gap of 20 and "Nuevas ordenes
                        // de emitidos".
                        if (BDAudita != 0 && CFDISat != 0) {
                            if ((item.CantidadEmitidosSAT > item.CantidadEmitidosBD) && ((item.CantidadEmitidosSAT - item.CantidadEmitidosBD) < 2000)) {
                                drLocalSAT["Faltante"] = "Nuevas ordenes de emitidos";
                            } else if ((item.CantidadRecibidoSAT > item.CantidadRecibidosBD) && ((item.CantidadRecibidoSAT - item.CantidadRecibidosBD) < 2000)) {
                                drLocalSAT["Faltante"] = "Nuevas ordenes de recibidos";
                            }
                        }
                    } else {
                        // Reached when totals are equal, both SAT counts are non-zero and some
                        // analysis ran but not on both sides, for example AnalisisExecutado =
                        // Emitidos with 10 and 5 on both sides. CreateDiario would report that day
                        // as not updated.
                        drLocalSAT["Faltante"] = "Analisis exitoso";
                    }
                    // As in CreateDiario, only the exact success text yields 1; an unassigned
                    // Faltante yields 0.
                    drLocalSAT["Resultado"] = (drLocalSAT["Faltante"].ToString() == "Analisis exitoso" ? 1 : 0);
                    dtLocalSat.Rows.Add(drLocalSAT);
                }

                var ds = new DataSet
                {
                    Tables = { dtLocalSat, dtDetalles}
                };

                // Unconstrained relation on CFDI_FECHA, built the same way as in CreateDiario.
                var rel = new DataRelation("TablaDiario", dtLocalSat.Columns["CFDI_FECHA"], dtDetalles.Columns["CFDI_FECHA"], false);
                ds.Relations.Add(rel);

                return ds;

            } catch (Exception ex) {
                throw new Exception(String.Format(ex.Message));
            }
        }

        /// <summary>
        /// Conteo diario de CFDI en el SAT y en la base de datos local
        /// </summary>
        public class Diario {

            /// <summary>
            /// Starts a day with all counts at 0 and all three flags at Ninguno. The merge steps in
            /// GetData and GetDataMultiEmp rely on Ninguno as the state where neither side has been
            /// seen.
            /// </summary>
            public Diario(DateTime Fecha) {
                this.Fecha = Fecha;
                CantidadEmitidosSAT = 0;
                CantidadRecibidoSAT = 0;
                CantidadEmitidosBD = 0;
                CantidadRecibidosBD = 0;
                AnalisisExecutado = TiposComprobante.Ninguno;
                Actualizado = TiposComprobante.Ninguno;
                MasQuinientos = TiposComprobante.Ninguno;
            }

            /// <summary>
            /// Day key: lookups use exact DateTime equality, so this must stay at midnight for SAT
            /// and local counts to match.
            /// </summary>
            public DateTime Fecha { get; set; }

            /// <summary>
            /// SAT count of emitted CFDIs for the day. GetData assigns rather than adds, so it
            /// holds the last matching SAT entity.
            /// </summary>
            public int CantidadEmitidosSAT { get; set; }

            /// <summary>
            /// SAT count for every non-emitted type.
            /// </summary>
            public int CantidadRecibidoSAT { get; set; }

            /// <summary>
            /// Local count of CFDIs whose BOOK_HEADER emisor RFC ends with the company RFC.
            /// </summary>
            public int CantidadEmitidosBD { get; set; }

            /// <summary>
            /// Local count of CFDIs whose receptor RFC equals the company RFC.
            /// </summary>
            public int CantidadRecibidosBD { get; set; }

            /// <summary>
            /// Sides that had at least one SAT daily entity; Ambos means both. CreateDiario
            /// requires Ambos for success.
            /// </summary>
            public TiposComprobante AnalisisExecutado { get; set; }

            /// <summary>
            /// Sides whose SAT entity reported Actualizado, which GetEntityObject sets only for
            /// rows with non-blank BOOK_XML.
            /// </summary>
            public TiposComprobante Actualizado { get; set; }

            /// <summary>
            /// Sides whose SAT entity had the over-five-hundred flag; CreateDiario writes it out as
            /// the Analizado text and the AnalizadoType number.
            /// </summary>
            public TiposComprobante MasQuinientos { get; set; }

            /// <summary>
            /// Values are numbered so that Emitidos 1 and Recibidos 2 add up to Ambos 3. The code
            /// combines them through equality checks rather than bit operations, and AnalizadoType
            /// stores the number as it is.
            /// </summary>
            public enum TiposComprobante {
                Ninguno = 0,
                Emitidos = 1,
                Recibidos = 2,
                Ambos = 3,
            }
        }

    }
}
