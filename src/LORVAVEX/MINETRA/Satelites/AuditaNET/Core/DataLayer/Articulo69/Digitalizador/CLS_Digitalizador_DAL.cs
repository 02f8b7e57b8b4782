/*
 * Stores and reads scanned-document records for one model, whose table name is looked up at run
 * time from the constant BookName. Each method makes a CLS_MAESTRA, resolves that table name, and
 * only works when the name is non-empty. Records are written as lists of field/value pairs through
 * the shared book functions, and read with raw SQL. File contents are kept apart as attachments:
 * AttachFile copies a disk file into one, and GetDocumentFileFromDb reads its bytes back by
 * attachment Id. Nearly every method catches any exception and throws a new plain Exception built
 * from it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LORVAVEX.MINETRA.CoreFoundation.Articulo69.EntityObjects;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using LORVAVEX.MINETRA.CoreFoundation.Articulo69;
using LORVAVEX.MINETRA.CoreFoundation.eBook.Catalogs.EO;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using System.IO;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.Catalogs.EO;
using LORVAVEX.MINETRA.CoreFoundation.Security.EntityObject;
using System.Data.SqlClient;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Articulo69.Digitalizador;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Articulo69.Digitalizador
{
public class CLS_Digitalizador_DAL
    {
        #region Constants
        /// <summary>
        /// Model name used in two ways: to look up the physical table name, and as the book
        /// argument for InsertinBook and UpdateinBook.
        /// </summary>
        public const String BookName = "Digitalizador_Articulo69";
        #endregion

        #region Attributes
        /// <summary>
        /// Holds the table name resolved by the most recent Insert, Update, Delete or
        /// GetDocumentosDigitalizados call, so every call overwrites it. Delete and
        /// GetDocumentosDigitalizados put it into their SQL, while Insert and Update only check
        /// that it is non-empty.
        /// </summary>
        private string SignatureId = String.Empty;
        private string connectionString;
        #endregion

        #region Properties
        public string ConnectionString
        {
            get { return connectionString; }
            set { connectionString = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Takes the system connection string when one is configured; otherwise ConnectionString
        /// stays null and the caller must set it before calling any method.
        /// </summary>
        public CLS_Digitalizador_DAL()
        {
            if (!string.IsNullOrEmpty(PROCNASA.GLOBAL.CONFIG.SystemConnectionString))
            {
                ConnectionString = PROCNASA.GLOBAL.CONFIG.SystemConnectionString;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Maps one row of the model table to an info object, skipping DBNull columns so those
        /// properties keep their defaults. Every column read here must be in the row, or the
        /// indexer throws; the column list selected by GetDocumentosDigitalizados has all of them.
        /// </summary>
        public CLS_Digitalizador_Info GetEntityObject(DataRow row)
        {
            try
            {
                CLS_Digitalizador_Info obj = new CLS_Digitalizador_Info();
                if (row["Id"] != DBNull.Value)
                    obj.Id = Convert.ToInt32(row["Id"]);

                if (row["Descripcion"] != DBNull.Value)
                    obj.Descripcion = row["Descripcion"].ToString();

                if (row["FileFullName"] != DBNull.Value)
                    obj.FileFullName = row["FileFullName"].ToString();

                // The FileSave column holds the number that the object exposes as FileDataId.
                if (row["FileSave"] != DBNull.Value)
                    obj.FileDataId = Convert.ToInt32(row["FileSave"]);

                if (row["FileSizeSave"] != DBNull.Value)
                    obj.FileSizeDoc = row["FileSizeSave"].ToString();

                if (row["RFC"] != DBNull.Value)
                    obj.RFC = row["RFC"].ToString();

                // The value's text is parsed as a Boolean, so it must read as True or False; other
                // text throws a FormatException and is rethrown below.
                if (row["TipoDoc"] != DBNull.Value)
                    obj.TipoArticulo = Convert.ToBoolean(row["TipoDoc"].ToString());
                
                if (row["Observaciones"] != DBNull.Value)
                    obj.Observaciones = row["Observaciones"].ToString();

                if (row["DocId"] != DBNull.Value)
                    obj.DocId = Convert.ToInt32(row["DocId"]);

                if (row["BookId"] != DBNull.Value)
                    obj.BookId = Convert.ToInt32(row["BookId"]);

                if (row["FileName"] != DBNull.Value)
                    obj.FileName = row["FileName"].ToString();

                if (row["FileType"] != DBNull.Value)
                    obj.FileType = row["FileType"].ToString();

                // CreationUser has no DBNull check, but DBNull converts to an empty string, so
                // Llave is empty rather than null when that column is null.
                obj.Llave = row["CreationUser"].ToString().Trim();

                return obj;
            }
            catch (Exception exp)
            {
                // Rethrows with the message only, so callers lose the original exception type and
                // stack trace.
                throw new Exception(exp.Message);
            }
        }

        /// <summary>
        /// Returns null in two cases: when the table name cannot be resolved, or when no row has
        /// this Id. Otherwise the first matching row is mapped by the DataRow overload.
        /// </summary>
        public CLS_Digitalizador_Info GetEntityObject(int id)
        {
            try
            {
                CLS_Digitalizador_Info obj = new CLS_Digitalizador_Info();
                CLS_MAESTRA ObjMaestra = new CLS_MAESTRA();

                // Se busca el nombre de la tabla del modelo
                ObjMaestra.ConnectionString = ConnectionString;
                string sTableName = ObjMaestra.GetHeaderTableName(BookName);
                if (string.IsNullOrEmpty(sTableName) == false)
                {
                    // The Id is an int, so formatting it into the SQL text can only produce digits
                    // and a minus sign.
                    DataTable dTab = PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(string.Format(@"SELECT * FROM [{0}] WHERE Id = {1};", sTableName, id), ConnectionString);
                    if (dTab != null)
                    {
                        if (dTab.Rows.Count > 0)
                        {
                            return GetEntityObject(dTab.Rows[0]);
                        }
                    }
                }
                return null;
            }
            catch (Exception exp)
            {
                throw new Exception(exp.Message);
            }
        }
        
        /// <summary>
        /// Builds the field list and has InsertinBook write it, returning whatever that call
        /// returns. Returns 0 when the info object is null or the table name cannot be resolved. Id
        /// is not sent, because the new row's key is created on insert.
        /// </summary>
        public int Insert(CLS_Digitalizador_Info DigitalizadorInfo)
        {
            try
            {
                if (DigitalizadorInfo != null)
                {
                    List<CLS_FieldValues> lstValues = new List<CLS_FieldValues>();

                    lstValues.Add(new CLS_FieldValues("Descripcion", DigitalizadorInfo.Descripcion));
                    lstValues.Add(new CLS_FieldValues("FileFullName", DigitalizadorInfo.FileFullName));
                    lstValues.Add(new CLS_FieldValues("FileSizeSave", DigitalizadorInfo.FileSizeDoc));
                    // Numeric fields are passed as text tagged FieldType.INT; the rest use the
                    // constructor without a type.
                    lstValues.Add(new CLS_FieldValues("FileSave", DigitalizadorInfo.FileDataId.ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.INT));
                    lstValues.Add(new CLS_FieldValues("RFC", DigitalizadorInfo.RFC));
                    // The Boolean is stored as 1 or 0, the same encoding that
                    // GetDocumentosDigitalizados filters on through its TipoArticulo argument.
                    lstValues.Add(new CLS_FieldValues("TipoDoc", (DigitalizadorInfo.TipoArticulo ? 1 : 0).ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.INT));
                    lstValues.Add(new CLS_FieldValues("Observaciones", DigitalizadorInfo.Observaciones));
                    lstValues.Add(new CLS_FieldValues("DocId", DigitalizadorInfo.DocId.ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.INT));
                    lstValues.Add(new CLS_FieldValues("BookId", DigitalizadorInfo.BookId.ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.INT));
                    lstValues.Add(new CLS_FieldValues("FileName", DigitalizadorInfo.FileName));
                    lstValues.Add(new CLS_FieldValues("FileType", DigitalizadorInfo.FileType));



                    // Se busca el nombre de la tabla del modelo
                    CLS_MAESTRA ObjMaestra = new CLS_MAESTRA();
                    ObjMaestra.ConnectionString = ConnectionString;
                    SignatureId = ObjMaestra.GetHeaderTableName(BookName);
                    if (string.IsNullOrEmpty(SignatureId) == false)
                    {
                        return LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.Functions.InsertinBook(BookName, lstValues, null, ConnectionString);
                    }

                }
            }
            catch (Exception exp)
            {
                throw new Exception(exp.Message);
            }
            return 0;
        }

        /// <summary>
        /// Same insert as the overload above, but the values are read straight from a row with the
        /// same column names. DBNull text columns become empty strings. A DBNull TipoDoc makes
        /// Convert.ToBoolean throw, and a missing column throws too.
        /// </summary>
        public int Insert(DataRow nRow)
        {
            try
            {
                if (nRow != null)
                {
                    List<CLS_FieldValues> lstValues = new List<CLS_FieldValues>();

                    lstValues.Add(new CLS_FieldValues("Descripcion", nRow["Descripcion"].ToString()));
                    lstValues.Add(new CLS_FieldValues("FileFullName", nRow["FileFullName"].ToString()));
                    lstValues.Add(new CLS_FieldValues("FileSizeSave", nRow["FileSizeSave"].ToString()));
                    lstValues.Add(new CLS_FieldValues("FileSave", nRow["FileSave"].ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.INT));
                    lstValues.Add(new CLS_FieldValues("RFC", nRow["RFC"].ToString()));
                    lstValues.Add(new CLS_FieldValues("TipoDoc", (Convert.ToBoolean(nRow["TipoDoc"]) ? 1 : 0).ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.INT));
                    lstValues.Add(new CLS_FieldValues("Observaciones", nRow["Observaciones"].ToString()));
                    lstValues.Add(new CLS_FieldValues("DocId", nRow["DocId"].ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.INT));
                    lstValues.Add(new CLS_FieldValues("BookId", nRow["BookId"].ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.INT));
                    lstValues.Add(new CLS_FieldValues("FileName", nRow["FileName"].ToString()));
                    lstValues.Add(new CLS_FieldValues("FileType", nRow["FileType"].ToString()));



                    // Se busca el nombre de la tabla del modelo
                    CLS_MAESTRA ObjMaestra = new CLS_MAESTRA();
                    ObjMaestra.ConnectionString = ConnectionString;
                    SignatureId = ObjMaestra.GetHeaderTableName(BookName);
                    if (string.IsNullOrEmpty(SignatureId) == false)
                    {
                        return LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.Functions.InsertinBook(BookName, lstValues, null, ConnectionString);
                    }

                }
            }
            catch (Exception exp)
            {
                throw new Exception(exp.Message);
            }
            return 0;
        }

        /// <summary>
        /// Writes the same fields as Insert to the row whose key is the info object's Id. Returns
        /// int.MinValue, not 0, when the object is null or the table name cannot be resolved, so
        /// callers must test for that value.
        /// </summary>
        public int Update(CLS_Digitalizador_Info DigitalizadorInfo)
        {
            try
            {
                if (DigitalizadorInfo != null)
                {
                    List<CLS_FieldValues> lstValues = new List<CLS_FieldValues>();

                    lstValues.Add(new CLS_FieldValues("Descripcion", DigitalizadorInfo.Descripcion));
                    lstValues.Add(new CLS_FieldValues("FileFullName", DigitalizadorInfo.FileFullName));
                    lstValues.Add(new CLS_FieldValues("FileSizeSave", DigitalizadorInfo.FileSizeDoc.ToString()));
                    lstValues.Add(new CLS_FieldValues("FileSave", DigitalizadorInfo.FileDataId.ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.INT));
                    lstValues.Add(new CLS_FieldValues("RFC", DigitalizadorInfo.RFC));
                    lstValues.Add(new CLS_FieldValues("TipoDoc", (DigitalizadorInfo.TipoArticulo ? 1 : 0).ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.INT));
                    lstValues.Add(new CLS_FieldValues("Observaciones", DigitalizadorInfo.Observaciones));
                    lstValues.Add(new CLS_FieldValues("DocId", DigitalizadorInfo.DocId.ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.INT));
                    lstValues.Add(new CLS_FieldValues("BookId", DigitalizadorInfo.BookId.ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.INT));
                    lstValues.Add(new CLS_FieldValues("FileName", DigitalizadorInfo.FileName));
                    lstValues.Add(new CLS_FieldValues("FileType", DigitalizadorInfo.FileType));
                    
                    // Se busca el nombre de la tabla del modelo
                    CLS_MAESTRA ObjMaestra = new CLS_MAESTRA();
                    ObjMaestra.ConnectionString = ConnectionString;
                    SignatureId = ObjMaestra.GetHeaderTableName(BookName);
                    if (string.IsNullOrEmpty(SignatureId) == false)
                    {
                        return LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.Functions.UpdateinBook(BookName, lstValues, null, DigitalizadorInfo.Id, ConnectionString);
                    }

                }
            }
            catch (Exception exp)
            {
                throw new Exception(exp.Message);
            }
            return int.MinValue;
        }

        /// <summary>
        /// Removes the row with this Id from the resolved table. The result is the query's scalar
        /// converted to int, and Convert.ToInt32 turns a null scalar into 0. Returns int.MinValue
        /// when the table name cannot be resolved.
        /// </summary>
        public int Delete(int id)
        {
            try
            {
                // Se busca el nombre de la tabla del modelo
                CLS_MAESTRA ObjMaestra = new CLS_MAESTRA();
                ObjMaestra.ConnectionString = ConnectionString;
                SignatureId = ObjMaestra.GetHeaderTableName(BookName);
                if (string.IsNullOrEmpty(SignatureId) == false)
                {
                    return Convert.ToInt32(PROCNASA.DataAccess.SqlHelper.ExecuteScalar(string.Format(@"DELETE FROM [{0}] WHERE Id = {1}", SignatureId, id), ConnectionString));
                }

            }
            catch (Exception exp)
            {
                throw new Exception(exp.Message);
            }
            return int.MinValue;
        }

        /// <summary>
        /// Returns the rows that match all four filters, with the columns GetEntityObject needs, so
        /// each row can be mapped with it. When the table name cannot be resolved, the result is a
        /// new DataTable with no columns or rows.
        /// </summary>
        public DataTable GetDocumentosDigitalizados(String RFC, int BookId, int DocId, int TipoArticulo)
        {
            DataTable dt = new DataTable(); ;
            try
            {
                CLS_MAESTRA ObjMaestra = new CLS_MAESTRA();
                ObjMaestra.ConnectionString = ConnectionString;

                SignatureId = ObjMaestra.GetHeaderTableName(BookName);
                if (string.IsNullOrEmpty(SignatureId) == false)
                {
                    // Doubles single quotes so the value stays inside its SQL string literal: for
                    // example AB'C becomes AB''C. A null RFC is treated as empty and matches only
                    // rows whose RFC is an empty string.
                    string safeRfc = (RFC ?? string.Empty).Replace("'", "''");
                    // NOLOCK lets SQL Server read without waiting on locks, so rows from
                    // uncommitted transactions can appear.
                    dt = PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(string.Format((@"SELECT Id, CreationUser, BookId, DocId, FileSize, FileName, FileType, Descripcion, FileVersion, FileSave, FileSizeSave, FileFullName, RFC, TipoDoc, Observaciones " +
                                                                                        "FROM [{0}](NOLOCK) WHERE RFC='{1}' AND BookId = {2} AND DocId = {3} AND TipoDoc = {4}"
                                                      ), SignatureId, safeRfc, BookId, DocId, TipoArticulo), ConnectionString);
                }
            }
            catch (Exception exp)
            {
                throw new Exception(exp.Message);
            }
            return dt;
        }


        /// <summary>
        /// Copies the file named by FileFullName into an attachment tied to the record's Id,
        /// replacing any attachment already tied to it, and returns the new attachment Id. Returns
        /// 0 in three cases: Id is not positive, the path is blank, or the file does not exist. A
        /// null path throws on Trim and is rethrown with the save-error prefix.
        /// </summary>
        public int AttachFile(CLS_Digitalizador_Info DigitalDocumentsInfo)
        {
            CLS_FileAttachInfo AttachObj = new CLS_FileAttachInfo();
            List<CLS_FileAttachInfo> lstAttach;
            CLS_FileAttach AttachBL = new CLS_FileAttach();
            FileInfo fi;
            int newAttachId = 0;
            int existingAttachId;
            byte[] contenido;
            string sPath;
            int Id;
            String SecProgram = CONSTANTS.ProgramSec;
            try
            {
                Id = DigitalDocumentsInfo.Id;
                sPath = DigitalDocumentsInfo.FileFullName;
                if(Id > 0)
                {
                    if (string.IsNullOrEmpty(sPath.Trim()) == false)
                    {
                        fi = new FileInfo(sPath.Trim());
                        if (fi.Exists)
                        {
                            //OBTENGO EL ARCHIVO ACTUAL DE ESTE REGISTRO
                            existingAttachId = 0;
                            // Se busca el adjunto 
                            lstAttach = new List<CLS_FileAttachInfo>();
                            // The same object serves first as the search criteria and then as the
                            // record to insert, so the new attachment keeps this IdSec and
                            // ProgramSec and a later call will find it.
                            AttachObj.IdSec = Id;
                            AttachObj.ProgramSec = SecProgram;
                            lstAttach = AttachBL.SimpleHelpFindBy(AttachObj);
                            if (lstAttach != null)
                            {
                                if (lstAttach.Count > 0)
                                {
                                    // Only the first match is taken; any other attachments with
                                    // the same keys are left alone.
                                    if (lstAttach[0].Id > 0)
                                        existingAttachId = lstAttach[0].Id;
                                }
                            }


                            // The whole file is read into one array sized to the stream length;
                            // Convert.ToInt32 throws for files over 2 GB.
                            FileStream fs = new FileStream(fi.FullName, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Read);
                            contenido = new Byte[fs.Length];
                            int n = System.Convert.ToInt32(fs.Length);
                            fs.Read(contenido, 0, n);


                            // The limit is 3 × 1024 × 1024 bytes. For example, a 4,000,000-byte
                            // file fails here, and the catch below rethrows the message with the
                            // save-error prefix.
                            if (fs.Length > 3145728L)
                            {
                                throw new System.Exception("Uno o varios archivos exceden el tamaño máximo permitido (3145728 bytes).");
                            }

                            AttachObj.FileName = fi.Name;
                            AttachObj.FileData = contenido;
                            // FileInfo.Extension includes the leading dot, for example ".pdf", and
                            // that value is stored as the content type.
                            AttachObj.ContentType = fi.Extension;
                            // Today gives the date with no time of day.
                            AttachObj.AttachDate = System.DateTime.Today;
                            fs.Close();


                            //SE ANEXA EL ARCHIVO
                            newAttachId = 0;
                            // The old attachment is deleted before the new one is inserted, so if
                            // the insert fails the record has no attachment at all.
                            if (existingAttachId > 0)
                            {
                                AttachBL.Delete(existingAttachId);
                                newAttachId = AttachBL.Insert(AttachObj);
                            }
                            else
                            {
                                newAttachId = AttachBL.Insert(AttachObj);
                            }

                            // A negative Id from Insert is not returned; the method falls through
                            // and returns 0.
                            if (newAttachId >= 0)
                            {
                                return newAttachId;
                            }

                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // Unlike the other methods, this adds a fixed prefix to the message and also
                // writes it to the console before rethrowing.
                string exMessage = String.Format(@"Error al guardar el archivo: {0}", exp.Message);
                Console.WriteLine(exMessage);
                throw new Exception(exMessage);
            }
            return 0;
        }

        /// <summary>
        /// Reads the stored bytes of one attachment by its Id in att.Attachedfiles. Returns null
        /// when there is no such row or when FileData is DBNull.
        /// </summary>
        public byte[] GetDocumentFileFromDb(int Folio)
        {
            DataTable dtDocumentFromDB;
            try
            {
                dtDocumentFromDB = PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(string.Format(@"SELECT FileData FROM att.Attachedfiles WHERE Id = {0} ", Folio), ConnectionString);
                if (dtDocumentFromDB.Rows.Count > 0)
                {
                    // DBNull turns into an empty string, while a byte array turns into its type
                    // name, so this check only filters out database nulls.
                    if (!string.IsNullOrEmpty(dtDocumentFromDB.Rows[0]["FileData"].ToString()))
                    {
                        byte[] file = (byte[])dtDocumentFromDB.Rows[0]["FileData"];
                        if (file != null)
                        {
                            try
                            {
                                return file;
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // Unlike the other methods, this passes the full ToString text, stack trace
                // included, as the new exception's message.
                throw new Exception(exp.ToString());
            }
            return null;
        }
        #endregion
    }
}
