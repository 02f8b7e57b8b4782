/*
 * Maps a header-and-detail log kept in database "books" to CLS_BitacoraPaper_Info entities
 * carrying CLS_BitacoraPaperDet_Info children, and writes them back. Every public method first
 * asks CLS_MAESTRA, using this instance's connection string, for the physical table registered
 * under the book key, and skips the database work when that name is empty. Reads build SQL text
 * and run it through SqlHelper; writes pass ordered field/value lists to Functions.InsertinBook or
 * UpdateinBook. Loading a header row also loads its details, through GetDetalle and
 * GetDetalEntityObject. The field strHeaderTableName is overwritten by each call, GetDetalle
 * included, and is only read within the call that set it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Paper
{
    public class CLS_BitacoraPaper_DAL
    {
        /// <summary>
        /// Book key passed to CLS_MAESTRA lookups and to the Functions insert and update calls.
        /// GetDetalle builds the detail key as BookName + "DET", which equals BookDetailName, so
        /// renaming BookName changes the detail key too.
        /// </summary>
        public const String BookName = "BitacoraPaper";
        public const String BookDetailName = "BitacoraPaperDET";
        /// <summary>
        /// Stays null when the global configuration has no connection string; a caller must then
        /// assign ConnectionString before any query or write.
        /// </summary>
        private string strConnectionString;
        /// <summary>
        /// Scratch holder for the table name resolved by the current call; in GetDetalle it holds
        /// the detail table name, not the header one.
        /// </summary>
        private string strHeaderTableName = string.Empty;
        /// <summary>
        /// Column-name holders used to index DataRow columns and to label CLS_FieldValues entries;
        /// GetDetalEntityObject also reads the Id column through this header holder.
        /// </summary>
        public CLS_BitacoraPaper_Info.FielNames m_FielBitacoraPaper = new CLS_BitacoraPaper_Info.FielNames();
        public CLS_BitacoraPaperDet_Info.FielNames m_FielBitacoraPaperDET = new CLS_BitacoraPaperDet_Info.FielNames();

        //Constructor que se encarga de obtener la cadena de conexion
        public CLS_BitacoraPaper_DAL()
        {
            // An empty or null configured string is skipped, so the property is left at its null
            // default.
            if (!String.IsNullOrEmpty(PROCNASA.GLOBAL.CONFIG.SystemConnectionString))
            {
                this.ConnectionString = PROCNASA.GLOBAL.CONFIG.SystemConnectionString;
            }
        }

        //Cadena de Conexion
        public string ConnectionString
        {
            get { return strConnectionString; }
            set { strConnectionString = value; }
        }

        //Obtener una entidad de negocio a partir de los campos de un DataRow
        public CLS_BitacoraPaper_Info GetEntityObject(DataRow row)
        {
            // Each column is copied only when it is not DBNull, so null columns leave the entity's
            // default values in place.
            try
            {
                CLS_BitacoraPaper_Info EntityObject = new CLS_BitacoraPaper_Info();

                if (row[m_FielBitacoraPaper.Id] != DBNull.Value) EntityObject.Id = Convert.ToInt32(row[m_FielBitacoraPaper.Id]);
                if (row[m_FielBitacoraPaper.FileName] != DBNull.Value) EntityObject.FileName = row[m_FielBitacoraPaper.FileName].ToString();
                // A non-null value whose text is empty maps to DateTime.MinValue instead of
                // failing in Convert.ToDateTime; a DBNull value leaves the property untouched.
                if (row[m_FielBitacoraPaper.FechaImportacion] != DBNull.Value)
                {
                    if (!String.IsNullOrEmpty(row[m_FielBitacoraPaper.FechaImportacion].ToString()))
                    {
                        EntityObject.FechaImportacion = Convert.ToDateTime(row[m_FielBitacoraPaper.FechaImportacion]);
                    }
                    else
                    {
                        EntityObject.FechaImportacion = DateTime.MinValue;
                    }
                }

                if (row[m_FielBitacoraPaper.UsuarioPaper] != DBNull.Value) EntityObject.UsuarioPaper = row[m_FielBitacoraPaper.UsuarioPaper].ToString();
                // Convert.ToBoolean on the string accepts only "True"/"False" text
                // (case-insensitive), so the column must come back as a boolean value; a bit
                // column read as true gives "True" and maps to true.
                if (row[m_FielBitacoraPaper.Procesado] != DBNull.Value)EntityObject.Procesado = Convert.ToBoolean(row[m_FielBitacoraPaper.Procesado].ToString());
                if (row[m_FielBitacoraPaper.ErrorImportacion] != DBNull.Value)EntityObject.ErrorImportacion = row[m_FielBitacoraPaper.ErrorImportacion].ToString();
                // Loads the detail rows for this header by its Id; when GetDetalle finds none or
                // fails it returns null, so Detalles ends up null rather than empty.
                if (row[m_FielBitacoraPaper.Id] != DBNull.Value) EntityObject.Detalles = GetDetalle(EntityObject.Id);
                
                return EntityObject;
            }
            catch (Exception ex)
            {
                //Excepcion de la capa de entidad de datos
                throw new Exception(ex.Message);
            }
        }

        //Obtener un objeto de negocio a partir del Id
        public CLS_BitacoraPaper_Info GetEntityObject(int Id)
        {
            // Any exception is swallowed, so a null result covers an unregistered book, a missing
            // row and a database error alike.
            try
            {
                CLS_MAESTRA cConnection = new CLS_MAESTRA();
                cConnection.ConnectionString = this.ConnectionString;
                strHeaderTableName = cConnection.GetHeaderTableName(BookName);
                if (!string.IsNullOrEmpty(strHeaderTableName))
                {
                    // Id is an int, so formatting it into the SQL text yields only digits.
                    DataTable DT = SqlHelper.ExecuteDatatable(string.Format("SELECT * FROM {0} WHERE Id = {1}", strHeaderTableName, Id), ConnectionString);
                    if (DT != null)
                    {
                        if (DT.Rows.Count > 0)
                        {
                            // Only the first returned row is mapped, together with its details.
                            return GetEntityObject(DT.Rows[0]);
                        }
                    }
                }
            }
            catch
            {
            }
            return null;
        }

        //Insertar un nuevo objeto de negocio a la base de datos
        public int Insert(CLS_BitacoraPaper_Info EntityObject)
        {
            // Builds the header field list in a fixed order; Id is not sent, so the book layer is
            // left to assign it.
            try
            {
                if (EntityObject != null)
                {
                    List<CLS_FieldValues> ObjectHeader = new List<CLS_FieldValues>();
                    ObjectHeader.Add(new CLS_FieldValues(m_FielBitacoraPaper.FileName, EntityObject.FileName, ModEnums.FieldType.String));
                    // The date is passed as text from DateTime.ToString(), which uses the current
                    // culture's format, so the book layer has to parse that same format.
                    ObjectHeader.Add(new CLS_FieldValues(m_FielBitacoraPaper.FechaImportacion, EntityObject.FechaImportacion.ToString(), ModEnums.FieldType.DateTime));
                    ObjectHeader.Add(new CLS_FieldValues(m_FielBitacoraPaper.UsuarioPaper, EntityObject.UsuarioPaper, ModEnums.FieldType.String));
                    // Booleans are stored as integers: Procesado true becomes "1", false becomes
                    // "0".
                    ObjectHeader.Add(new CLS_FieldValues(m_FielBitacoraPaper.Procesado, (EntityObject.Procesado == true ? 1 : 0).ToString(), ModEnums.FieldType.Integer));
                    ObjectHeader.Add(new CLS_FieldValues(m_FielBitacoraPaper.ErrorImportacion, EntityObject.ErrorImportacion, ModEnums.FieldType.String));
                    List<List<CLS_FieldValues>> ListValues = new List<List<CLS_FieldValues>>();
                    // A null Detalles sends a null detail list, while an empty Detalles sends an
                    // empty list; each detail becomes one list of seven fields in this order.
                    if (EntityObject.Detalles != null)
                    {
                        foreach (CLS_BitacoraPaperDet_Info item in EntityObject.Detalles)
                        {
                            List<CLS_FieldValues> ObjectDetail = new List<CLS_FieldValues>();
                            ObjectDetail.Add(new CLS_FieldValues(m_FielBitacoraPaperDET.Linea, item.Linea.ToString(), ModEnums.FieldType.Integer));
                            ObjectDetail.Add(new CLS_FieldValues(m_FielBitacoraPaperDET.Origen, item.Origen, ModEnums.FieldType.String));
                            ObjectDetail.Add(new CLS_FieldValues(m_FielBitacoraPaperDET.CfdiUUID, item.CfdiUUID, ModEnums.FieldType.String));
                            ObjectDetail.Add(new CLS_FieldValues(m_FielBitacoraPaperDET.Importado, (item.Importado == true ? 1 : 0).ToString(), ModEnums.FieldType.Integer));
                            ObjectDetail.Add(new CLS_FieldValues(m_FielBitacoraPaperDET.ErrorPaper, item.ErrorPaper, ModEnums.FieldType.String));
                            ObjectDetail.Add(new CLS_FieldValues(m_FielBitacoraPaperDET.PaymentNumRegistroSAP, item.PaymentNumRegistroSAP, ModEnums.FieldType.String));
                            ObjectDetail.Add(new CLS_FieldValues(m_FielBitacoraPaperDET.CFDINumRegistroSAP, item.CFDINumRegistroSAP, ModEnums.FieldType.String));
                            ListValues.Add(ObjectDetail);
                        }
                    }
                    else
                    {
                        ListValues = null;
                    }

                    CLS_MAESTRA cConnection = new CLS_MAESTRA { ConnectionString = ConnectionString };
                    // The table name only confirms the book is registered; InsertinBook receives
                    // BookName, not the resolved table name.
                    strHeaderTableName = cConnection.GetHeaderTableName(BookName);
                    if (!string.IsNullOrEmpty(strHeaderTableName))
                    {
                        // Returns whatever InsertinBook returns; the method returns 0 when the
                        // entity is null or the book is not registered.
                        return Functions.InsertinBook(BookName, ObjectHeader, ListValues, ConnectionString);
                    }
                }
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception carrying only the message text; the original
                // exception type is not preserved.
                throw new Exception(ex.Message);
            }
            return 0;
        }

        //Actualizar un objeto de negocio en la base de datos
        public int Update(CLS_BitacoraPaper_Info EntityObject)
        {
            // Builds the same header and detail field lists as Insert, in the same order, so a
            // column added to one method must be added to the other.
            try
            {
                if (EntityObject != null)
                {
                    List<CLS_FieldValues> ObjectHeader = new List<CLS_FieldValues>();
                    ObjectHeader.Add(new CLS_FieldValues(m_FielBitacoraPaper.FileName, EntityObject.FileName, ModEnums.FieldType.String));
                    ObjectHeader.Add(new CLS_FieldValues(m_FielBitacoraPaper.FechaImportacion, EntityObject.FechaImportacion.ToString(), ModEnums.FieldType.DateTime));
                    ObjectHeader.Add(new CLS_FieldValues(m_FielBitacoraPaper.UsuarioPaper, EntityObject.UsuarioPaper, ModEnums.FieldType.String));
                    ObjectHeader.Add(new CLS_FieldValues(m_FielBitacoraPaper.Procesado, (EntityObject.Procesado == true ? 1 : 0).ToString(), ModEnums.FieldType.Integer));
                    ObjectHeader.Add(new CLS_FieldValues(m_FielBitacoraPaper.ErrorImportacion, EntityObject.ErrorImportacion, ModEnums.FieldType.String));
                    List<List<CLS_FieldValues>> ListValues = new List<List<CLS_FieldValues>>();
                    if (EntityObject.Detalles != null)
                    {
                        foreach (CLS_BitacoraPaperDet_Info item in EntityObject.Detalles)
                        {
                            List<CLS_FieldValues> ObjectDetail = new List<CLS_FieldValues>();
                            ObjectDetail.Add(new CLS_FieldValues(m_FielBitacoraPaperDET.Linea, item.Linea.ToString(), ModEnums.FieldType.Integer));
                            ObjectDetail.Add(new CLS_FieldValues(m_FielBitacoraPaperDET.Origen, item.Origen, ModEnums.FieldType.String));
                            ObjectDetail.Add(new CLS_FieldValues(m_FielBitacoraPaperDET.CfdiUUID, item.CfdiUUID, ModEnums.FieldType.String));
                            ObjectDetail.Add(new CLS_FieldValues(m_FielBitacoraPaperDET.Importado, (item.Importado == true ? 1 : 0).ToString(), ModEnums.FieldType.Integer));
                            ObjectDetail.Add(new CLS_FieldValues(m_FielBitacoraPaperDET.ErrorPaper, item.ErrorPaper, ModEnums.FieldType.String));
                            ObjectDetail.Add(new CLS_FieldValues(m_FielBitacoraPaperDET.PaymentNumRegistroSAP, item.PaymentNumRegistroSAP, ModEnums.FieldType.String));
                            ObjectDetail.Add(new CLS_FieldValues(m_FielBitacoraPaperDET.CFDINumRegistroSAP, item.CFDINumRegistroSAP, ModEnums.FieldType.String));
                            ListValues.Add(ObjectDetail);
                        }
                    }
                    else
                    {
                        ListValues = null;
                    }

                    CLS_MAESTRA cConnection = new CLS_MAESTRA { ConnectionString = ConnectionString };
                    strHeaderTableName = cConnection.GetHeaderTableName(BookName);
                    if (!string.IsNullOrEmpty(strHeaderTableName))
                    {
                        // The row to update is identified by EntityObject.Id, so the entity must
                        // carry the Id of an existing header.
                        return Functions.UpdateinBook(BookName, ObjectHeader, ListValues, EntityObject.Id, ConnectionString);
                    }
                }
            }
            catch (Exception ex)
            {
            	// As in Insert, only the message text of the failure reaches the caller.
            	throw new Exception(ex.Message);
            }
            return 0;
        }

        //Eliminar un objeto de negocio de la base de datos
        public int Delete(int Id)
        {
            // The stored procedure receives the resolved table name as a quoted string and the Id
            // as a number; it returns the scalar result converted to int.
            try
            {
                CLS_MAESTRA cConnection = new CLS_MAESTRA();
                cConnection.ConnectionString = ConnectionString;
                strHeaderTableName = cConnection.GetHeaderTableName(BookName);
                if (!string.IsNullOrEmpty(strHeaderTableName))
                {
                    // A null scalar converts to 0, and errors are swallowed, so 0 covers both
                    // "nothing reported" and failure.
                    return Convert.ToInt32(SqlHelper.ExecuteScalar(string.Format("EXEC sp_BitacoraPaper_Delete '{0}', {1}", strHeaderTableName, Id), ConnectionString));
                }
            }
            catch
            {
            }
            return 0;
        }

        // Validar si el archivo ya fue registrado
        public int ValidarArchivo(String FileName)
        {
            try
            {
                CLS_MAESTRA cConnection = new CLS_MAESTRA();
                cConnection.ConnectionString = ConnectionString;
                strHeaderTableName = cConnection.GetHeaderTableName(BookName);
                if (!string.IsNullOrEmpty(strHeaderTableName))
                {
                    // Null becomes an empty name and single quotes are doubled for the SQL
                    // literal, e.g. O'Brien.xml becomes 'O''Brien.xml'. The Id of the first match
                    // is returned; a null scalar converts to 0, meaning not yet registered.
                    return Convert.ToInt32(SqlHelper.ExecuteScalar(string.Format("SELECT Id FROM {0} WHERE FileName = '{1}'", strHeaderTableName, (FileName ?? string.Empty).Replace("'", "''")), ConnectionString));
                }
            }
            catch
            {
            }
            return 0;
        }
        
        // Cargar Bitacora 
        public DataTable CargarBitacora(String FileName)
        {
            try
            {
                CLS_MAESTRA cConnection = new CLS_MAESTRA();
                cConnection.ConnectionString = ConnectionString;
                string strDetailTableName = string.Empty;
                strHeaderTableName = cConnection.GetHeaderTableName(BookName);
                // The detail table is found through the book's numeric id rather than by name, but
                // only the header name is checked before the call.
                int idBook = cConnection.GetBookIdbyTableName(BookName);
                strDetailTableName = cConnection.GetDetailTableName(idBook);
                if (!string.IsNullOrEmpty(strHeaderTableName))
                {
                    // Passes the header table, the detail table and the escaped file name to the
                    // filter procedure, all as quoted strings.
                    return SqlHelper.ExecuteDatatable(string.Format("EXEC sp_BitacoraPaper_Filter '{0}', '{1}', '{2}'",strHeaderTableName, strDetailTableName, (FileName ?? string.Empty).Replace("'", "''")), ConnectionString);
                }
            }
            catch
            {
            }
            return null;
        }

        // Cargar DataTable
        public DataTable CargarBitacora()
        {
            try
            {
                CLS_MAESTRA cConnection = new CLS_MAESTRA();
                cConnection.ConnectionString = ConnectionString;
                strHeaderTableName = cConnection.GetHeaderTableName(BookName);
                if (!string.IsNullOrEmpty(strHeaderTableName))
                {
                    // Returns every header row, newest Id first, without loading details.
                    DataTable DT = SqlHelper.ExecuteDatatable(string.Format("SELECT * FROM {0} ORDER BY Id DESC", strHeaderTableName), ConnectionString);
                    return DT;
                }
            }
            catch
            {
            }
            return null;
        }

        //Obtener los detalles de una Bitacora
        public List<CLS_BitacoraPaperDet_Info> GetDetalle(int Id)
        {
            try
            {
                CLS_MAESTRA cConnection = new CLS_MAESTRA();
                cConnection.ConnectionString = ConnectionString;
                string strQuery = string.Empty;
                // Uses the detail book key, so strHeaderTableName holds the detail table name from
                // here on in this call.
                strHeaderTableName = cConnection.GetHeaderTableName(BookName + "DET");
                if (!string.IsNullOrEmpty(strHeaderTableName))
                {
                    // Detail rows are matched on their own Id column, which holds the Id of the
                    // owning header.
                    strQuery = string.Format("SELECT * FROM {0} WHERE Id = {1} ORDER BY Id DESC" , strHeaderTableName, Id);
                }
                DataTable DT = SqlHelper.ExecuteDatatable(strQuery, ConnectionString);
                // No rows yields null, not an empty list, so callers must check for null before
                // iterating.
                if (DT != null && DT.Rows.Count > 0)
                {
                    List<CLS_BitacoraPaperDet_Info> lista = new List<CLS_BitacoraPaperDet_Info>();
                    foreach (DataRow row in DT.Rows)
                    {
                        // GetDetalEntityObject returns null when a row fails to map, so the list
                        // can contain null entries.
                        lista.Add(GetDetalEntityObject(row));
                    }
                    return lista;
                }
            }
            catch
            {
                return null;
            }
            return null;
        }

        //Obtener un objeto de negocio a partir de los campos de un DataRow
        public CLS_BitacoraPaperDet_Info GetDetalEntityObject(DataRow Row)
        {
            try
            {
                CLS_BitacoraPaperDet_Info item = new CLS_BitacoraPaperDet_Info();
                // The detail's Id, the owning header's Id, is read through the header field-name
                // holder.
                if (Row[m_FielBitacoraPaper.Id] != DBNull.Value) item.Id = Convert.ToInt32(Row[m_FielBitacoraPaper.Id]);
                if (Row[m_FielBitacoraPaperDET.Linea] != DBNull.Value) item.Linea = Convert.ToInt32(Row[m_FielBitacoraPaperDET.Linea]);
                if (Row[m_FielBitacoraPaperDET.Origen] != DBNull.Value) item.Origen = Row[m_FielBitacoraPaperDET.Origen].ToString();
                if (Row[m_FielBitacoraPaperDET.CfdiUUID] != DBNull.Value) item.CfdiUUID = Row[m_FielBitacoraPaperDET.CfdiUUID].ToString();
                // Same rule as Procesado: the value's text must be "True" or "False" for
                // Convert.ToBoolean.
                if (Row[m_FielBitacoraPaperDET.Importado] != DBNull.Value) item.Importado = Convert.ToBoolean(Row[m_FielBitacoraPaperDET.Importado].ToString());
                if (Row[m_FielBitacoraPaperDET.ErrorPaper] != DBNull.Value) item.ErrorPaper = Row[m_FielBitacoraPaperDET.ErrorPaper].ToString();
                if (Row[m_FielBitacoraPaperDET.CFDINumRegistroSAP] != DBNull.Value) item.CFDINumRegistroSAP = Row[m_FielBitacoraPaperDET.CFDINumRegistroSAP].ToString();
                if (Row[m_FielBitacoraPaperDET.PaymentNumRegistroSAP] != DBNull.Value) item.PaymentNumRegistroSAP = Row[m_FielBitacoraPaperDET.PaymentNumRegistroSAP].ToString();
                return item;

            }
            catch
            {
            }
            // Any mapping error is swallowed and reported only as a null result.
            return null;
        }

        // Cargar Bitacora Detalles
        public System.Data.DataTable CargarDetallesBitacora(int id)
        {
            try
            {
                CLS_MAESTRA cConnection = new CLS_MAESTRA();
                cConnection.ConnectionString = ConnectionString;
                string strDetailTableName = string.Empty;
                strHeaderTableName = cConnection.GetHeaderTableName(BookName);
                int idBook = cConnection.GetBookIdbyTableName(BookName);
                // The detail table is resolved through the book id, as in CargarBitacora(String).
                strDetailTableName = cConnection.GetDetailTableName(idBook);
                if (!string.IsNullOrEmpty(strHeaderTableName))
                {
                    // Returns a fixed column list of the detail rows that belong to header id; id
                    // is an int, so it is formatted directly into the SQL text.
                    return SqlHelper.ExecuteDatatable(string.Format("SELECT BDE.Id, BDE.Linea, BDE.Origen, BDE.CFDInumRegistroSAP,BDE.PaymentNumRegistroSAP, BDE.CfdiUUID, BDE.Importado, BDE.ErrorPaper FROM {0} BDE WHERE BDE.Id = {1} ORDER BY Id DESC", strDetailTableName, id), ConnectionString);
                }
            }
            catch
            {
                // Errors and an unregistered book both give null.
                return null;
            }
            return null;
        }
    }
}
