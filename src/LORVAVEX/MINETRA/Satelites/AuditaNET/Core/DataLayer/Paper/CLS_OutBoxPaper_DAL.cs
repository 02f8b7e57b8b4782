/*
 * Maps records of a configured outbox book to CLS_OutBoxPaper_Info objects and runs reads,
 * inserts, updates and deletes against that book. Each data method first asks CLS_MAESTRA for the
 * physical table behind the book name OutBoxIPaper, using this instance's connection string, and
 * does no more when no name comes back. Reads go to SQL through SqlHelper and return DataTables,
 * which GetEntityObject(DataRow) turns into entities. Inserts and updates instead build a list of
 * CLS_FieldValues and hand it, with the book name, to the eBOOK Functions helpers. The connection
 * string must be set, by the constructor or by the caller, before any data method runs.
 */
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.PROCNASA.DataAccess;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Paper
{
    /// <summary>
    /// Holds no open connection between calls. Each method creates its own CLS_MAESTRA lookup and
    /// passes the connection string down, so an instance keeps only the connection string and the
    /// last resolved table name.
    /// </summary>
    public class CLS_OutBoxPaper_DAL
    {
        /// <summary>
        /// Logical book key passed to CLS_MAESTRA.GetHeaderTableName and to InsertinBook and
        /// UpdateinBook; the SQL table name is looked up from it on every call rather than fixed
        /// here.
        /// </summary>
        public const string BookName = "OutBoxIPaper";
        private string p_StrConnection;
        /// <summary>
        /// Last table name resolved from BookName. Every method except GetEntityObject(int)
        /// overwrites it on each call, so it holds only the most recent lookup.
        /// </summary>
        string TableName = string.Empty;

        /// <summary>
        /// Takes the connection string from the global PROCNASA config when that value is
        /// non-empty; otherwise ConnectionString stays null, and the caller has to assign it before
        /// calling any data method.
        /// </summary>
        public CLS_OutBoxPaper_DAL()
        {
            if (!string.IsNullOrEmpty(PROCNASA.GLOBAL.CONFIG.SystemConnectionString))
            {
                this.ConnectionString = PROCNASA.GLOBAL.CONFIG.SystemConnectionString;
            }
        }

        #region Propiedades

        public string ConnectionString
        {
            get { return p_StrConnection; }
            set { p_StrConnection = value; }
        }

        #endregion Propiedades

        #region Metodos de Mapeo de Datos

        /// <summary>
        /// Builds an entity from a row that must contain every column read below; a missing column
        /// makes the DataRow indexer throw, and the catch rethrows that as a plain Exception
        /// carrying only the message. Columns holding DBNull are skipped, so the matching property
        /// keeps whatever default the entity gives it.
        /// </summary>
        public EntityObjects.Paper.CLS_OutBoxPaper_Info GetEntityObject(DataRow row)
        {
            try
            {
                LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper.CLS_OutBoxPaper_Info info = new LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper.CLS_OutBoxPaper_Info();
                if (row["OutBoxId"] != System.DBNull.Value)
                {
                    info.Id = Convert.ToInt32(row["OutBoxId"]);
                }
                if (row["RFCProveedorPaper"] != System.DBNull.Value)
                {
                    info.RFCProveedorPaper = row["RFCProveedorPaper"].ToString();
                }
                if (row["ProveedorPaper"] != System.DBNull.Value)
                {
                    info.ProveedorPaper = row["ProveedorPaper"].ToString();
                }
                if (row["Remitente"] != System.DBNull.Value)
                {
                    info.Remitente = row["Remitente"].ToString();
                }
                if (row["Destinatario"] != System.DBNull.Value)
                {
                    info.Destinatario = row["Destinatario"].ToString();
                }
                if (row["DestinatarioCC"] != System.DBNull.Value)
                {
                    info.DestinatarioCC = row["DestinatarioCC"].ToString();
                }
                if (row["Asunto"] != System.DBNull.Value)
                {
                    info.Asunto = row["Asunto"].ToString();
                }
                if (row["ContenidoMensaje"] != System.DBNull.Value)
                {
                    info.ContenidoMensaje = row["ContenidoMensaje"].ToString();
                }
                // A non-null date whose text form is empty becomes DateTime.MinValue, while a
                // DBNull date leaves FechaEnvio untouched; any other value is parsed by
                // Convert.ToDateTime.
                if (row["FechaEnvio"] != System.DBNull.Value)
                {
                    if (!string.IsNullOrEmpty(row["FechaEnvio"].ToString()))
                    {
                        info.FechaEnvio = Convert.ToDateTime(row["FechaEnvio"]);
                    }
                    else
                    {
                        info.FechaEnvio = DateTime.MinValue;
                    }
                }
                // The value is converted through its string form, so it has to read as True or
                // False; a boxed bool prints that way, so a bit column maps directly.
                if (row["EstatusEnvio"] != System.DBNull.Value)
                {
                    info.EstatusEnvio = Convert.ToBoolean(row["EstatusEnvio"].ToString());
                }
                if (row["ErrorEnvio"] != System.DBNull.Value)
                {
                    info.ErrorEnvio = row["ErrorEnvio"].ToString();
                }
                // Column IIDTipoPago39 is stored in the DoctoPago39 property, and the insert and
                // update methods write that same property back to this column.
                if (row["IIDTipoPago39"] != System.DBNull.Value)
                {
                    info.DoctoPago39 = row["IIDTipoPago39"].ToString();
                }

                return info;
            }
            catch (Exception ex) { throw new Exception(ex.Message); }
        }

        #endregion Metodos de Mapeo de Datos

        /// <summary>
        /// Looks up one record by its OutBoxId and maps it with GetEntityObject(DataRow). Returns
        /// null when the book has no table name or when no row matches. Any failure is rethrown as
        /// a plain Exception carrying only the original message.
        /// </summary>
        public EntityObjects.Paper.CLS_OutBoxPaper_Info GetEntityObject(int id)
        {
            try
            {
                LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper.CLS_OutBoxPaper_Info infoMto = new LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper.CLS_OutBoxPaper_Info();

                // Declared as a local, so this lookup leaves the shared TableName field unchanged.
                string TableName = new CLS_MAESTRA() { ConnectionString = ConnectionString }.GetHeaderTableName(BookName);

                if (!string.IsNullOrEmpty(TableName))
                {
                    // The id is an int, so it is formatted into the SQL as plain digits; for
                    // example, id 42 produces WHERE OutBoxId =42.
                    DataTable dtbResultado = SqlHelper.ExecuteDatatable(string.Format(@"SELECT * FROM {0} WHERE OutBoxId ={1}", TableName, id), ConnectionString);

                    // Only the first row is mapped, because OutBoxId is expected to identify a
                    // single record.
                    if (dtbResultado != null && dtbResultado.Rows.Count > 0)
                    {
                        return GetEntityObject(dtbResultado.Rows[0]);
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex) { throw new Exception(ex.Message); }
        }

        /// <summary>
        /// Inserts an entity as a new book record through InsertinBook and returns that helper's
        /// result. Returns 0 when the entity is null or the book has no table name, so callers
        /// cannot tell those two cases apart by the value.
        /// </summary>
        public int Insert(EntityObjects.Paper.CLS_OutBoxPaper_Info OutBoxPaperInfo)
        {
            try
            {
                if (OutBoxPaperInfo != null)
                {
                    List<CoreFoundation.Common.DataLayer.CLS_FieldValues> lstCampos = new List<CoreFoundation.Common.DataLayer.CLS_FieldValues>();

                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("RFCProveedorPaper", OutBoxPaperInfo.RFCProveedorPaper, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("ProveedorPaper", OutBoxPaperInfo.ProveedorPaper, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("Remitente", OutBoxPaperInfo.Remitente, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("Destinatario", OutBoxPaperInfo.Destinatario, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("DestinatarioCC", OutBoxPaperInfo.DestinatarioCC, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("Asunto", OutBoxPaperInfo.Asunto, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("ContenidoMensaje", OutBoxPaperInfo.ContenidoMensaje, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    // The date is sent as text in the current culture's default format, so an
                    // entity that never had a date set still sends its DateTime default.
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("FechaEnvio", OutBoxPaperInfo.FechaEnvio.ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.DateTime));
                    // Booleans are sent as the strings 0 and 1; for example, EstatusEnvio true
                    // becomes 1.
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("EstatusEnvio", OutBoxPaperInfo.EstatusEnvio == false ? "0" : "1", CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Boolean));
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("ErrorEnvio", OutBoxPaperInfo.ErrorEnvio, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("IIDTipoPago39", OutBoxPaperInfo.DoctoPago39, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));

                    CLS_MAESTRA CLSMaestra = new CLS_MAESTRA();
                    CLSMaestra.ConnectionString = ConnectionString;

                    // The resolved table name is only checked for presence here, because the
                    // insert itself is addressed by BookName.
                    this.TableName = CLSMaestra.GetHeaderTableName(BookName);

                    if (!string.IsNullOrEmpty(this.TableName))
                    {
                        // InsertinBook's return value is passed back unchanged, so its meaning is
                        // set by that helper.
                        return CoreFoundation.eBOOK.DataLayer.Functions.InsertinBook(BookName, lstCampos, null, ConnectionString);
                    }
                }
            }
            catch (Exception ex) { throw new Exception(ex.Message); }

            return 0;
        }

        /// <summary>
        /// Performs the same insert as the entity overload but reads values straight from a
        /// DataRow, which must carry all eleven columns listed below. Returns 0 when the row is
        /// null or the book has no table name.
        /// </summary>
        public int Insert(DataRow nRow)
        {
            try
            {
                if (nRow != null)
                {
                    List<CoreFoundation.Common.DataLayer.CLS_FieldValues> lstCampos = new List<CoreFoundation.Common.DataLayer.CLS_FieldValues>();

                    // ToString turns DBNull into an empty string, so null columns reach
                    // InsertinBook as empty text instead of being skipped as they are in
                    // GetEntityObject.
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("RFCProveedorPaper", nRow["RFCProveedorPaper"].ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("ProveedorPaper", nRow["ProveedorPaper"].ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("Remitente", nRow["Remitente"].ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("Destinatario", nRow["Destinatario"].ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("DestinatarioCC", nRow["DestinatarioCC"].ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("Asunto", nRow["Asunto"].ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("ContenidoMensaje", nRow["ContenidoMensaje"].ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("FechaEnvio", nRow["FechaEnvio"].ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.DateTime));
                    // Unlike the other columns, EstatusEnvio goes through Convert.ToBoolean, so a
                    // DBNull value here throws instead of becoming empty text.
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("EstatusEnvio", Convert.ToBoolean(nRow["EstatusEnvio"]) == false ? "0" : "1", CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Boolean));
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("ErrorEnvio", nRow["ErrorEnvio"].ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("IIDTipoPago39", nRow["IIDTipoPago39"].ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));

                    CLS_MAESTRA CLSMaestra = new CLS_MAESTRA();
                    CLSMaestra.ConnectionString = ConnectionString;

                    TableName = CLSMaestra.GetHeaderTableName(BookName);

                    if (!string.IsNullOrEmpty(TableName))
                    {
                        return CoreFoundation.eBOOK.DataLayer.Functions.InsertinBook(BookName, lstCampos, null, ConnectionString);
                    }
                }
            }
            catch (Exception ex) { throw new Exception(ex.Message); }

            return 0;
        }

        /// <summary>
        /// Rewrites every mapped column of the record whose key is PaperInfo.Id through
        /// UpdateinBook and returns that helper's result. Returns int.MinValue when the entity is
        /// null or the book has no table name, which differs from the 0 that Insert returns for the
        /// same cases.
        /// </summary>
        public int Update(EntityObjects.Paper.CLS_OutBoxPaper_Info PaperInfo)
        {
            try
            {
                if (PaperInfo != null)
                {
                    List<CoreFoundation.Common.DataLayer.CLS_FieldValues> lstCampos = new List<CoreFoundation.Common.DataLayer.CLS_FieldValues>();

                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("RFCProveedorPaper", PaperInfo.RFCProveedorPaper, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("ProveedorPaper", PaperInfo.ProveedorPaper, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("Remitente", PaperInfo.Remitente, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("Destinatario", PaperInfo.Destinatario, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("DestinatarioCC", PaperInfo.DestinatarioCC, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("Asunto", PaperInfo.Asunto, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("ContenidoMensaje", PaperInfo.ContenidoMensaje, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("FechaEnvio", PaperInfo.FechaEnvio.ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.DateTime));
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("EstatusEnvio", PaperInfo.EstatusEnvio == false ? "0" : "1", CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Boolean));
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("ErrorEnvio", PaperInfo.ErrorEnvio, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstCampos.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("IIDTipoPago39", PaperInfo.DoctoPago39, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));

                    CLS_MAESTRA CLSMaestra = new CLS_MAESTRA();
                    CLSMaestra.ConnectionString = ConnectionString;

                    this.TableName = CLSMaestra.GetHeaderTableName(BookName);

                    if (!string.IsNullOrEmpty(this.TableName))
                    {
                        // The entity Id, which GetEntityObject fills from OutBoxId, is widened to
                        // long to select the record to update.
                        return CoreFoundation.eBOOK.DataLayer.Functions.UpdateinBook(BookName, lstCampos, null, (long)PaperInfo.Id, ConnectionString);
                    }
                    else
                    {
                        return int.MinValue;
                    }
                }
            }
            catch (Exception ex) { throw new Exception(ex.Message); }
            return int.MinValue;
        }

        /// <summary>
        /// Deletes the record with the given OutBoxId and returns the statement's scalar result
        /// converted to int, or int.MinValue when the book has no table name.
        /// </summary>
        public int Delete(int id)
        {
            try
            {
                CLS_MAESTRA maestra = new CLS_MAESTRA();
                maestra.ConnectionString = ConnectionString;

                this.TableName = maestra.GetHeaderTableName(BookName);

                if (!string.IsNullOrEmpty(this.TableName))
                {
                    return Convert.ToInt32(SqlHelper.ExecuteScalar(string.Format(@"delete from {0} where OutBoxId={1}", this.TableName, id), ConnectionString));
                }
                else
                {
                    return int.MinValue;
                }
            }
            catch (Exception ex) { throw new Exception(ex.Message); }
        }

        /// <summary>
        /// Returns every record whose EstatusEnvio is 0, the value Insert and Update write for
        /// false. Any exception is caught and turned into a null return, so callers must check for
        /// null as well as for an empty table.
        /// </summary>
        public DataTable CargarBandeja()
        {
            try
            {
                CLS_MAESTRA maestra = new CLS_MAESTRA();
                maestra.ConnectionString = ConnectionString;
                TableName = maestra.GetHeaderTableName(BookName);

                string Query = string.Empty;
                if (!string.IsNullOrEmpty(this.TableName))
                {
                    Query = string.Format(@"SELECT * FROM {0} WHERE EstatusEnvio = 0", this.TableName);
                }

                return SqlHelper.ExecuteDatatable(Query, ConnectionString);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Removes every record whose EstatusEnvio is 0, the same set CargarBandeja returns, so
        /// calling it after CargarBandeja clears the rows that call loaded unless new ones were
        /// written in between.
        /// </summary>
        public void ActualizarBodyBandeja()
        {
            try
            {
                CLS_MAESTRA maestra = new CLS_MAESTRA();
                maestra.ConnectionString = ConnectionString;
                TableName = maestra.GetHeaderTableName(BookName);

                if (!string.IsNullOrEmpty(this.TableName))
                {
                    SqlHelper.ExecuteNonQuery(string.Format(@"DELETE FROM {0} WHERE EstatusEnvio = 0", this.TableName), ConnectionString);
                }
            }
            catch (Exception ex) { throw new Exception(ex.Message); }
        }

        /// <summary>
        /// Loads the record with the given OutBoxId as a DataTable rather than an entity. SELECT *
        /// returns every column, so the row also carries the columns Insert(DataRow) reads.
        /// </summary>
        public DataTable CargarBodyMensaje(int ID)
        {
            // Starts as an empty table, so a missing table name yields zero rows rather than null;
            // null is returned only when an exception is caught.
            DataTable dtbResultado = new DataTable();
            try
            {
                CLS_MAESTRA maestra = new CLS_MAESTRA();
                maestra.ConnectionString = ConnectionString;
                TableName = maestra.GetHeaderTableName(BookName);

                if (!string.IsNullOrEmpty(this.TableName))
                {
                    dtbResultado = SqlHelper.ExecuteDatatable(string.Format(@"select * from {0} WHERE OutBoxId = {1}", this.TableName, ID), ConnectionString);
                }

                return dtbResultado;
            }
            catch
            {
                return null;
            }
        }
    }
}
