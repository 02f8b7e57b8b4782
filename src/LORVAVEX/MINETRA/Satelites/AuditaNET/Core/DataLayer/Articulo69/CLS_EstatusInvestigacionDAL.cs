/*
 * Reads and writes investigation-status records, each a short code in EstatusInv plus a
 * description, kept in a table whose name each table-touching method looks up through CLS_MAESTRA
 * using the book key. Reads query that table through SqlHelper, skip rows flagged IsDeleted = 1,
 * and map each DataRow to a CLS_EstatusInvestigacionInfo through the DataRow overload of
 * GetEntityObject. Inserts and updates hand column-value lists to Functions.InsertinBook and
 * UpdateinBook, while Delete only sets the IsDeleted flag. ConnectionString must hold a value,
 * from the constructor's global configuration or set by the caller, before any other call.
 * InstallDefaultValues combines the list read with Insert to seed three starting statuses into an
 * empty table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Articulo69;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Articulo69
{
    public class CLS_EstatusInvestigacionDAL
    {
        #region Constantes
        /// <summary>
        /// Book key passed both to GetHeaderTableName, to find the physical table, and to
        /// InsertinBook and UpdateinBook, so it must match the book registered for this table.
        /// </summary>
        public const string BookName = "EstatusInvestigacion";
        #endregion

        #region Atributos
        string _ConnectionString;
        /// <summary>
        /// Set by Insert, Update, Delete and ListaEstatusInvestigacion on each call; both
        /// read-by-list and read-by-id overloads of GetEntityObject use a local of the same name
        /// instead, so they leave this field unchanged.
        /// </summary>
        string tableName = string.Empty;

        #endregion

        #region Constructors & Propiedades
        public CLS_EstatusInvestigacionDAL()
        {
            // The global connection string is copied only when it is non-empty; otherwise
            // ConnectionString stays null until the caller assigns one.
            if(!string.IsNullOrEmpty(LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString))
                this.ConnectionString = LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString;
        }

        public string ConnectionString {
            get { return _ConnectionString; }
            set { _ConnectionString = value; }
        }
        #endregion

        #region Métodos Públicos

        /// <summary>
        /// Returns an empty list, not null, when the table-name lookup yields null or empty, so
        /// callers can test Count without a null check.
        /// </summary>
        public List<CLS_EstatusInvestigacionInfo> GetEntityObject()
        {
            try
            {
                CLS_EstatusInvestigacionInfo Info = new CLS_EstatusInvestigacionInfo();

                string tableName = new CLS_MAESTRA() { ConnectionString = this.ConnectionString }.GetHeaderTableName(BookName); ;

                List<CLS_EstatusInvestigacionInfo> ListInfo = new List<CLS_EstatusInvestigacionInfo>();

                if (!string.IsNullOrEmpty(tableName))
                {

                    // For a table named T this runs SELECT * FROM T WHERE T.IsDeleted != 1; under
                    // SQL comparison rules a row whose IsDeleted is NULL also fails the test and
                    // is left out.
                    foreach (DataRow row in SqlHelper.ExecuteDatatable(string.Format(@"SELECT * 
                                                                                         FROM {0}
                                                                                        WHERE {0}.IsDeleted != 1", tableName), this.ConnectionString).Rows)
                        ListInfo.Add(GetEntityObject(row));
                }

                return ListInfo;
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception that carries only the original message, not
                // the original exception type.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Each property is set only when its column is not DBNull, so a NULL ID leaves Id at its
        /// default and a NULL text column leaves that property unset; a missing column throws from
        /// the DataRow indexer and is rewrapped below.
        /// </summary>
        public CLS_EstatusInvestigacionInfo GetEntityObject(DataRow row)
        {
            try
            {
                CLS_EstatusInvestigacionInfo Info = new CLS_EstatusInvestigacionInfo();

                if (row["ID"] != DBNull.Value) Info.Id = Convert.ToInt32(row["ID"]);
                if (row["EstatusInv"] != DBNull.Value) Info.Estatus = row["EstatusInv"].ToString();
                if (row["Descripcion"] != DBNull.Value) Info.Descripcion = row["Descripcion"].ToString();

                return Info;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Returns the first matching non-deleted row, or null when the table name is empty, the
        /// query gives no table, or the table has no rows.
        /// </summary>
        public CLS_EstatusInvestigacionInfo GetEntityObject(int id)
        {
            try
            {
                CLS_EstatusInvestigacionInfo Info = new CLS_EstatusInvestigacionInfo();
                string tableName = new CLS_MAESTRA() { ConnectionString = this.ConnectionString }.GetHeaderTableName(BookName); ;
                if (!string.IsNullOrEmpty(tableName))
                {

                    // The integer id is formatted straight into the query, so id 7 against table T
                    // adds AND T.ID = 7.
                    DataTable table = SqlHelper.ExecuteDatatable(string.Format(@"SELECT * 
                                                                                         FROM {0}
                                                                                        WHERE {0}.IsDeleted != 1
                                                                                          AND {0}.ID = {1}", tableName, id), this.ConnectionString);

                    if (table != null)
                    {
                        // With zero rows neither return here runs, so control leaves the try block
                        // and reaches the final return null.
                        if (table.Rows.Count > 0)
                            return GetEntityObject(table.Rows[0]);
                    }
                    else
                        return null;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Returns whatever InsertinBook returns, or 0 when the entity is null or no table name is
        /// found; Id is not sent, so the stored row's ID is not taken from the entity.
        /// </summary>
        public int Insert(CLS_EstatusInvestigacionInfo Articulo69Info)
        {
            try
            {
                if (Articulo69Info != null)
                {
                    List<CLS_FieldValues> Records = new List<CLS_FieldValues>(); ;
                    // Agregar campos tipo texto
                    Records.Add(new CLS_FieldValues("EstatusInv", Articulo69Info.Estatus, ModEnums.FieldType.VarChar));
                    // Calling ToString on Descripcion throws when it is null, and that error
                    // surfaces as a plain Exception; Estatus is passed as it is.
                    Records.Add(new CLS_FieldValues("Descripcion", Articulo69Info.Descripcion.ToString(), ModEnums.FieldType.VarChar));
                    CLS_MAESTRA BookManager = new CLS_MAESTRA();
                    BookManager.ConnectionString = this.ConnectionString;
                    this.tableName = BookManager.GetHeaderTableName(BookName);

                    if (!string.IsNullOrEmpty(this.tableName))
                        return Functions.InsertinBook(BookName, Records,null, this.ConnectionString);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return 0;
        }

        /// <summary>
        /// A DBNull column turns into an empty string through ToString, so a row with no
        /// Descripcion stores an empty value rather than failing.
        /// </summary>
        public int Insert(DataRow nRow)
        {
            try
            {
                if (nRow != null)
                {
                    List<CLS_FieldValues> Records = new List<CLS_FieldValues>(); ;
                    // Agregar campos tipo texto
                    Records.Add(new CLS_FieldValues("EstatusInv", nRow["EstatusInv"].ToString(), ModEnums.FieldType.VarChar));
                    Records.Add(new CLS_FieldValues("Descripcion", nRow["Descripcion"].ToString(), ModEnums.FieldType.VarChar));
                    CLS_MAESTRA BookManager = new CLS_MAESTRA();
                    BookManager.ConnectionString = this.ConnectionString;
                    this.tableName = BookManager.GetHeaderTableName(BookName);

                    if (!string.IsNullOrEmpty(this.tableName))
                        return Functions.InsertinBook(BookName, Records, null, this.ConnectionString);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return 0;
        }

        /// <summary>
        /// Returns Int32.MinValue, not the 0 that Insert uses, when the entity is null or no table
        /// name is found, so the two methods' failure values differ.
        /// </summary>
        public int Update(CLS_EstatusInvestigacionInfo Articulo69Info)
        {
            try
            {
                if (Articulo69Info != null)
                {
                    List<CLS_FieldValues> Records = new List<CLS_FieldValues>();

                    // Agregar campos tipo texto
                    Records.Add(new CLS_FieldValues("EstatusInv", Articulo69Info.Estatus, ModEnums.FieldType.VarChar));
                    Records.Add(new CLS_FieldValues("Descripcion", Articulo69Info.Descripcion.ToString(), ModEnums.FieldType.VarChar));
                    
                    CLS_MAESTRA BookManager = new CLS_MAESTRA();
                    BookManager.ConnectionString = this.ConnectionString;
                    this.tableName = BookManager.GetHeaderTableName(BookName);

                    if (!string.IsNullOrEmpty(this.tableName))
                        return Functions.UpdateinBook(BookName, Records, null, Convert.ToInt64(Articulo69Info.Id), this.ConnectionString);
                }
                return Int32.MinValue;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public int Update(DataRow nRow)
        {
            try
            {
                if (nRow != null)
                {
                    List<CLS_FieldValues> Records = new List<CLS_FieldValues>(); ;

                    Records.Add(new CLS_FieldValues("EstatusInv", nRow["EstatusInv"].ToString(), ModEnums.FieldType.VarChar));
                    Records.Add(new CLS_FieldValues("Descripcion", nRow["Descripcion"].ToString(), ModEnums.FieldType.VarChar));

                    CLS_MAESTRA BookManager = new CLS_MAESTRA();
                    BookManager.ConnectionString = this.ConnectionString;
                    this.tableName = BookManager.GetHeaderTableName(BookName);

                    if (!string.IsNullOrEmpty(this.tableName))
                        return Functions.UpdateinBook(BookName, Records, null, Convert.ToInt32(nRow["ID"]), this.ConnectionString);
                }
                return Int32.MinValue;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Soft delete: the row stays in the table with IsDeleted = 1, which makes both
        /// GetEntityObject overloads and ListaEstatusInvestigacion skip it.
        /// </summary>
        public int Delete(int id)
        {
            try
            {
                CLS_MAESTRA BookManager = new CLS_MAESTRA();
                BookManager.ConnectionString = this.ConnectionString;
                this.tableName = BookManager.GetHeaderTableName(BookName);

                if (!string.IsNullOrEmpty(this.tableName))
                    return Convert.ToInt32(SqlHelper.ExecuteScalar(string.Format(@"Update {0}
                                                                                      Set IsDeleted = 1
                                                                                    Where {0}.ID = {1}", this.tableName, id), this.ConnectionString));
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return Int32.MinValue;
        }

        /// <summary>
        /// When no table name is found this returns the empty, columnless DataTable created above
        /// rather than null.
        /// </summary>
        public DataTable ListaEstatusInvestigacion()
        {
            DataTable listDt = new DataTable();

            try
            {
                CLS_MAESTRA BookManager = new CLS_MAESTRA();
                BookManager.ConnectionString = this.ConnectionString;
                this.tableName = BookManager.GetHeaderTableName(BookName);

                if (!string.IsNullOrEmpty(this.tableName))

                    return listDt = SqlHelper.ExecuteDatatable(string.Format(@"SELECT * 
                                                                                     FROM {0}
                                                                                    WHERE {0}.IsDeleted != 1", this.tableName), this.ConnectionString);
                else
                    return listDt;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Seeds defaults only when no non-deleted rows exist, returning true after seeding and
        /// false otherwise; since soft-deleted rows are not counted, a table whose rows are all
        /// deleted is seeded again.
        /// </summary>
        public bool InstallDefaultValues()
        {
            try
            {
                List<CLS_EstatusInvestigacionInfo> ListItemInfo = GetEntityObject();

                if (ListItemInfo != null)
                {
                    // Any existing non-deleted row, even one unrelated to the defaults, blocks
                    // seeding entirely.
                    if (ListItemInfo.Count <= 0) 
                    {
                        List<CLS_EstatusInvestigacionInfo> ListDefaultItemInfo = new List<CLS_EstatusInvestigacionInfo>();


                        CLS_EstatusInvestigacionInfo DefaultItemInfo = new CLS_EstatusInvestigacionInfo();

                        // No Iniciada
                        DefaultItemInfo.Estatus = "NINI";
                        DefaultItemInfo.Descripcion = "No iniciada";
                        ListDefaultItemInfo.Add(DefaultItemInfo);

                        // A fresh object is needed for each default because the list stores
                        // references; reusing one instance would add it three times, all holding
                        // the last code and description.
                        DefaultItemInfo = new CLS_EstatusInvestigacionInfo();
                        // En Proceso
                        DefaultItemInfo.Estatus = "EPRO";
                        DefaultItemInfo.Descripcion = "En proceso";
                        ListDefaultItemInfo.Add(DefaultItemInfo);

                        DefaultItemInfo = new CLS_EstatusInvestigacionInfo();
                        // Vista
                        DefaultItemInfo.Estatus = "VIST";
                        DefaultItemInfo.Descripcion = "Cerrada - Vista por el Comité";
                        ListDefaultItemInfo.Add(DefaultItemInfo);

                        // The Insert results are ignored, so a failed or skipped insert still lets
                        // the method return true.
                        foreach (CLS_EstatusInvestigacionInfo InfoTMP in ListDefaultItemInfo)
                            Insert(InfoTMP);

                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        #endregion 
    }
}
