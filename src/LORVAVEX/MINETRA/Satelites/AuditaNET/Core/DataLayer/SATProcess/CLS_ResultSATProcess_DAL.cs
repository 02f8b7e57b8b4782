/*
 * Reads and writes the records of one eBook master book that hold the state and counters of a SAT
 * process run, mapping them to and from CLS_ResultSATProcess_Info. Each instance method first asks
 * CLS_MAESTRA for the book's header table name under the instance's ConnectionString. Reads then
 * query that table directly through SqlHelper and map the first row, while writes hand a list of
 * column name, value and type entries to Functions.InsertinBook or UpdateinBook. The constructor
 * takes the connection string from CONFIG.SystemConnectionString when that is set, and a caller
 * may replace it afterwards. The static UpdateAmounts works without an instance, uses
 * CONFIG.CONN_STRING_BOOK, and recomputes a session's count columns from the processed-XML table
 * in a single SQL batch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using LORVAVEX.PROCNASA.GLOBAL;

using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATProcess;
using LORVAVEX.PROCNASA.DataAccess;
using FieldType = LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.SATProcess
{
    /// <summary>
    /// Instances carry a connection string and the last resolved header name. Reads return null
    /// when nothing matches, writes return 0 when nothing is written, and the static UpdateAmounts
    /// returns nothing at all.
    /// </summary>
    public class CLS_ResultSATProcess_DAL
    {
        /// <summary>
        /// nombre del libro maestro que usa para hacer TODO en eBook
        /// </summary>
        public const string BookName = "ResultSATProcessENC";

        /// <summary>
        /// Backing field for ConnectionString. It stays null until the constructor or a caller
        /// assigns it, and it is passed both to CLS_MAESTRA and to SqlHelper, so the table name
        /// lookup and the query use the same database.
        /// </summary>
        private string _ConnectionString;

        /// <summary>
        /// Holds the header table name of BookName as last resolved. Each instance method reassigns
        /// it right after calling GetHeaderTableName, so no value left from an earlier call is ever
        /// read. An empty value makes the method return null or 0.
        /// </summary>
        private string sFront = string.Empty;
        public CLS_ResultSATProcess_DAL()
        {
            // A null or empty global system connection string is not copied, so ConnectionString
            // stays null until the caller assigns one.
            if (!string.IsNullOrEmpty(CONFIG.SystemConnectionString))
            {
                this.ConnectionString = CONFIG.SystemConnectionString;
            }
        }
        /// <summary>
        /// connection string DB
        /// </summary>
        public string ConnectionString
        {
            get { return _ConnectionString; }
            set { _ConnectionString = value; }
        }
        /// <summary>
        /// obreiene datos por id
        /// </summary>
        /// <param name="num_doc">num_doc interno</param>
        /// <returns></returns>
        public CLS_ResultSATProcess_Info GetEntityObject(int num_doc)
        {
            //Gets the front of the table
            CLS_MAESTRA _ObjEBookDesigner = new CLS_MAESTRA { ConnectionString = this.ConnectionString };
            sFront = _ObjEBookDesigner.GetHeaderTableName(BookName);
            // The table name comes from CLS_MAESTRA through ConnectionString, and the SELECT below
            // runs on the same ConnectionString, so the name matches the table being queried.
            // Null is returned when the book has no header table or no row matches.
            if (!string.IsNullOrEmpty(sFront))
            {
                //Declaring the result of the query
                //Get the datarow
                DataRow dr = null;
                //Declare table if it is necesary
                //Get the datatable
                DataTable dtble = SqlHelper.ExecuteDatatable(string.Format(@"SELECT * FROM {0} WHERE [num_doc] ={1}", sFront, num_doc), this.ConnectionString);
                // A null table or zero rows falls through to return null. If several rows share
                // the num_doc, only the first row the server returns is mapped.
                if (dtble != null && dtble.Rows.Count > 0)
                {
                    dr = dtble.Rows[0];
                    // Example: GetEntityObject(42) with header name H sends "SELECT * FROM H WHERE
                    // [num_doc] =42" and maps row 0. Because num_doc is an int, the formatted
                    // value holds only digits and an optional minus sign.
                    return __getEntityObjectProperties(dr);
                }
            }
            return null;
        }

        /// <summary>
        /// Gets a EntityObjet Using the session id .
        /// </summary>
        /// <param name="SessionId">The session id.</param>
        /// <returns>Entityobject resolved</returns>
        public CLS_ResultSATProcess_Info GetEntityObjectBySessionId(int SessionId)
        {
            //Gets the front of the table
            CLS_MAESTRA _ObjEBookDesigner = new CLS_MAESTRA { ConnectionString = this.ConnectionString };
            // Follows the same flow as GetEntityObject but filters on the column named by
            // CLS_ResultSATProcess_Info.SessionIdField. For SessionId 7 the filter reads "WHERE
            // [column] =7".
            sFront = _ObjEBookDesigner.GetHeaderTableName(BookName);
            if (!string.IsNullOrEmpty(sFront))
            {
                //Declaring the result of the query
                //Get the datarow
                DataRow dr = null;
                //Declare table if it is necesary
                //Get the datatable
                DataTable dtble = SqlHelper.ExecuteDatatable(string.Format(@"SELECT * FROM {0} WHERE [{1}] ={2}", sFront,CLS_ResultSATProcess_Info.SessionIdField, SessionId), this.ConnectionString);
                // When several rows carry the same session id, only row 0 is returned. A session
                // with no row gives null rather than an exception.
                if (dtble != null && dtble.Rows.Count > 0)
                {
                    dr = dtble.Rows[0];
                    return __getEntityObjectProperties(dr);
                }
            }
            // Reached both when the header table name is empty and when no row matches.
            return null;
        }
        /// <summary>
        /// mapea datarow contra entity object
        /// </summary>
        /// <param name="_Row">datarow con datos</param>
        /// <returns></returns>
        private CLS_ResultSATProcess_Info __getEntityObjectProperties(DataRow _Row)
        {
            // Both callers pass a non-null row. A null row throws ArgumentNullException, whose
            // parameter name is set to the message string.
            if (_Row != null)
            {
                // Each column read by name below must exist in the result. A missing column makes
                // the DataRow indexer throw ArgumentException, while a present column holding NULL
                // is skipped.
                CLS_ResultSATProcess_Info _EntityObject = new CLS_ResultSATProcess_Info();

                // num_doc becomes Id, which Update later passes to UpdateinBook as the row key. An
                // entity read here and then updated therefore rewrites the same row.
                if (_Row["num_doc"] != DBNull.Value)
                    _EntityObject.Id = Convert.ToInt32(_Row["num_doc"]);

                if (_Row["ProcessUser"] != DBNull.Value)
                    _EntityObject.ProcessUser = _Row["ProcessUser"].ToString();

                // The four date columns are handled differently from the other fields: NULL sets
                // DateTime.MinValue explicitly instead of leaving the entity's default, so a NULL
                // date always reads back as MinValue. Insert and Update write these same
                // properties with DateTime.ToString(), so MinValue goes back to the book as its
                // text form.
                if (_Row["InitialDate"] != DBNull.Value)
                    _EntityObject.InitialDate = Convert.ToDateTime(_Row["InitialDate"]);
                else
                    _EntityObject.InitialDate = DateTime.MinValue;

                if (_Row["FinalDate"] != DBNull.Value)
                    _EntityObject.FinalDate = Convert.ToDateTime(_Row["FinalDate"]);
                else
                    _EntityObject.FinalDate = DateTime.MinValue;

                // Boolean columns go through Convert.ToBoolean, which accepts a SQL bit read as
                // bool and also the strings "True" and "False". Any other string throws
                // FormatException.
                if (_Row["SaveInvoice"] != DBNull.Value)
                    _EntityObject.SaveInvoice = Convert.ToBoolean(_Row["SaveInvoice"]);

                if (_Row["SaveReceived"] != DBNull.Value)
                    _EntityObject.SaveReceived = Convert.ToBoolean(_Row["SaveReceived"]);

                if (_Row["Complement"] != DBNull.Value)
                    _EntityObject.Complement = _Row["Complement"].ToString();

                if (_Row["StartOn"] != DBNull.Value)
                    _EntityObject.StartOn = Convert.ToDateTime(_Row["StartOn"]);
                else
                    _EntityObject.StartOn = DateTime.MinValue;

                if (_Row["EndOn"] != DBNull.Value)
                    _EntityObject.EndOn = Convert.ToDateTime(_Row["EndOn"]);
                else
                    _EntityObject.EndOn = DateTime.MinValue;

                if (_Row["SearchFinished"] != DBNull.Value)
                    _EntityObject.SearchFinished = Convert.ToBoolean(_Row["SearchFinished"]);

                if (_Row["DownloadFinished"] != DBNull.Value)
                    _EntityObject.DownloadFinished = Convert.ToBoolean(_Row["DownloadFinished"]);

                if (_Row["ImportFinished"] != DBNull.Value)
                    _EntityObject.ImportFinished = Convert.ToBoolean(_Row["ImportFinished"]);

                // Integer columns use Convert.ToInt32. A value outside the Int32 range, such as a
                // large bigint, throws OverflowException.
                if (_Row["AmountFind"] != DBNull.Value)
                    _EntityObject.AmountFind = Convert.ToInt32(_Row["AmountFind"]);

                if (_Row["AmountDownload"] != DBNull.Value)
                    _EntityObject.AmountDownload = Convert.ToInt32(_Row["AmountDownload"]);

                if (_Row["AmountImport"] != DBNull.Value)
                    _EntityObject.AmountImport = Convert.ToInt32(_Row["AmountImport"]);

                if (_Row["Overwrite"] != DBNull.Value)
                    _EntityObject.Overwrite = Convert.ToBoolean(_Row["Overwrite"]);

                if (_Row["ImportClients"] != DBNull.Value)
                    _EntityObject.ImportClients = Convert.ToBoolean(_Row["ImportClients"]);

                if (_Row["ImportSuppliers"] != DBNull.Value)
                    _EntityObject.ImportSuppliers = Convert.ToBoolean(_Row["ImportSuppliers"]);

                if (_Row["ImportProducts"] != DBNull.Value)
                    _EntityObject.ImportProducts = Convert.ToBoolean(_Row["ImportProducts"]);

                if (_Row["ImportEmployes"] != DBNull.Value)
                    _EntityObject.ImportEmployes = Convert.ToBoolean(_Row["ImportEmployes"]);

                if (_Row["ImportSuplierProduct"] != DBNull.Value)
                    _EntityObject.ImportSuplierProduct = Convert.ToBoolean(_Row["ImportSuplierProduct"]);

                if (_Row["ImportEmployesProduct"] != DBNull.Value)
                    _EntityObject.ImportEmployesProduct = Convert.ToBoolean(_Row["ImportEmployesProduct"]);

                // String columns are copied with ToString(). NULL leaves the property at whatever
                // the entity's constructor set.
                if (_Row["Cookie"] != DBNull.Value)
                    _EntityObject.Cookie = _Row["Cookie"].ToString();

                if (_Row["Comments"] != DBNull.Value)
                    _EntityObject.Comments = _Row["Comments"].ToString();

                if (_Row["ImportFinished2"] != DBNull.Value)
                    _EntityObject.ImportFinished2 = Convert.ToBoolean(_Row["ImportFinished2"]);

                if (_Row["CancIssued"] != DBNull.Value)
                    _EntityObject.CancIssued = Convert.ToInt32(_Row["CancIssued"]);

                if (_Row["CancReceived"] != DBNull.Value)
                    _EntityObject.CancReceived = Convert.ToInt32(_Row["CancReceived"]);

                if (_Row["Duracion"] != DBNull.Value)
                    _EntityObject.Duracion = _Row["Duracion"].ToString();

                if (_Row["AproxD"] != DBNull.Value)
                    _EntityObject.AproxD = _Row["AproxD"].ToString();

                if (_Row["AproxH"] != DBNull.Value)
                    _EntityObject.AproxH = _Row["AproxH"].ToString();

                if (_Row["AproxM"] != DBNull.Value)
                    _EntityObject.AproxM = _Row["AproxM"].ToString();

                if (_Row["KeepFiles"] != DBNull.Value)
                    _EntityObject.KeepFiles = Convert.ToBoolean(_Row["KeepFiles"]);

                if (_Row["RetryImport"] != DBNull.Value)
                    _EntityObject.RetryImport = Convert.ToInt32(_Row["RetryImport"]);

                if (_Row["RetryImportReceived"] != DBNull.Value)
                    _EntityObject.RetryImportReceived = Convert.ToInt32(_Row["RetryImportReceived"]);

                // The session id column is named through SessionIdField, the same constant used by
                // GetEntityObjectBySessionId and by both write field lists. Renaming it there
                // keeps all of these uses in step.
                if (_Row[CLS_ResultSATProcess_Info.SessionIdField] != DBNull.Value)
                    _EntityObject.SessionId = Convert.ToInt32(_Row[CLS_ResultSATProcess_Info.SessionIdField]);

                // Only the columns listed above are mapped. Any other column returned by SELECT *
                // is ignored.
                return _EntityObject;
            }
            else
            {
                // Carries no inner exception; the text passed becomes the ParamName of the
                // ArgumentNullException.
                throw new ArgumentNullException("retorno no valido");
            }
        }
        /// <summary>
        /// insert
        /// </summary>
        /// <param name="EntityObject"></param>
        /// <returns></returns>
        public int Insert(CLS_ResultSATProcess_Info EntityObject)
        {
            // Holds the result of InsertinBook. The method returns 0 when the entity is null or
            // the header name is empty.
            int iRes = 0;
            try
            {
                // A null entity returns 0 without touching the database.
                if (EntityObject != null)
                {
                    // Each entry pairs a column name with a string value and a FieldType. num_doc
                    // is not among the 34 entries, so the insert leaves the row key to
                    // InsertinBook.
                    List<CLS_FieldValues> _Fields = new List<CLS_FieldValues>();

                    _Fields.Add(new CLS_FieldValues("ProcessUser", EntityObject.ProcessUser, FieldType.String_));
                    // Dates are passed as DateTime.ToString(), which formats with the current
                    // thread culture. FieldType.Date tells the book layer how to treat that text.
                    _Fields.Add(new CLS_FieldValues("InitialDate", EntityObject.InitialDate.ToString(), FieldType.Date));
                    _Fields.Add(new CLS_FieldValues("FinalDate", EntityObject.FinalDate.ToString(), FieldType.Date));
                    // bool.ToString() yields "True" or "False", which is the text handed over for
                    // every Boolean field.
                    _Fields.Add(new CLS_FieldValues("SaveInvoice", EntityObject.SaveInvoice.ToString(), FieldType.Boolean));
                    _Fields.Add(new CLS_FieldValues("SaveReceived", EntityObject.SaveReceived.ToString(), FieldType.Boolean));
                    _Fields.Add(new CLS_FieldValues("Complement", EntityObject.Complement, FieldType.String_));
                    _Fields.Add(new CLS_FieldValues("StartOn", EntityObject.StartOn.ToString(), FieldType.Date));
                    _Fields.Add(new CLS_FieldValues("EndOn", EntityObject.EndOn.ToString(), FieldType.Date));
                    _Fields.Add(new CLS_FieldValues("SearchFinished", EntityObject.SearchFinished.ToString(), FieldType.Boolean));
                    _Fields.Add(new CLS_FieldValues("DownloadFinished", EntityObject.DownloadFinished.ToString(), FieldType.Boolean));
                    _Fields.Add(new CLS_FieldValues("ImportFinished", EntityObject.ImportFinished.ToString(), FieldType.Boolean));
                    // Integers go as culture-formatted ToString() text, for example "0" for an
                    // unset counter, tagged FieldType.Int.
                    _Fields.Add(new CLS_FieldValues("AmountFind", EntityObject.AmountFind.ToString(), FieldType.Int));
                    _Fields.Add(new CLS_FieldValues("AmountDownload", EntityObject.AmountDownload.ToString(), FieldType.Int));
                    _Fields.Add(new CLS_FieldValues("AmountImport", EntityObject.AmountImport.ToString(), FieldType.Int));
                    _Fields.Add(new CLS_FieldValues("Overwrite", EntityObject.Overwrite.ToString(), FieldType.Boolean));
                    _Fields.Add(new CLS_FieldValues("ImportClients", EntityObject.ImportClients.ToString(), FieldType.Boolean));
                    _Fields.Add(new CLS_FieldValues("ImportSuppliers", EntityObject.ImportSuppliers.ToString(), FieldType.Boolean));
                    _Fields.Add(new CLS_FieldValues("ImportProducts", EntityObject.ImportProducts.ToString(), FieldType.Boolean));
                    _Fields.Add(new CLS_FieldValues("ImportEmployes", EntityObject.ImportEmployes.ToString(), FieldType.Boolean));
                    _Fields.Add(new CLS_FieldValues("ImportSuplierProduct", EntityObject.ImportSuplierProduct.ToString(), FieldType.Boolean));
                    _Fields.Add(new CLS_FieldValues("ImportEmployesProduct", EntityObject.ImportEmployesProduct.ToString(), FieldType.Boolean));
                    _Fields.Add(new CLS_FieldValues("Cookie", EntityObject.Cookie, FieldType.String_));
                    _Fields.Add(new CLS_FieldValues("Comments", EntityObject.Comments, FieldType.String_));
                    _Fields.Add(new CLS_FieldValues("ImportFinished2", EntityObject.ImportFinished2.ToString(), FieldType.Boolean));
                    _Fields.Add(new CLS_FieldValues("CancIssued", EntityObject.CancIssued.ToString(), FieldType.Int));
                    _Fields.Add(new CLS_FieldValues("CancReceived", EntityObject.CancReceived.ToString(), FieldType.Int));
                    _Fields.Add(new CLS_FieldValues("Duracion", EntityObject.Duracion, FieldType.String_));
                    _Fields.Add(new CLS_FieldValues("AproxD", EntityObject.AproxD, FieldType.String_));
                    _Fields.Add(new CLS_FieldValues("AproxH", EntityObject.AproxH, FieldType.String_));
                    _Fields.Add(new CLS_FieldValues("AproxM", EntityObject.AproxM, FieldType.String_));
                    _Fields.Add(new CLS_FieldValues("KeepFiles", EntityObject.KeepFiles.ToString(), FieldType.Boolean));
                    _Fields.Add(new CLS_FieldValues("RetryImport", EntityObject.RetryImport.ToString(), FieldType.Int));
                    _Fields.Add(new CLS_FieldValues("RetryImportReceived", EntityObject.RetryImportReceived.ToString(), FieldType.Int));
                    // The session id is written under SessionIdField, which lets
                    // GetEntityObjectBySessionId find this row later.
                    _Fields.Add(new CLS_FieldValues(CLS_ResultSATProcess_Info.SessionIdField, EntityObject.SessionId.ToString(), FieldType.Int));


                    //Se declara instancia de CLS_MAESTRA para llamar funciones de CLS_MAESTRA
                    CLS_MAESTRA objEbook = new CLS_MAESTRA { ConnectionString = this.ConnectionString };
                    //Obtiene prefijo de tobla a guardar datos
                    sFront = objEbook.GetHeaderTableName(BookName);
                    // The resolved header name only gates the insert. InsertinBook receives
                    // BookName rather than sFront, and the null third argument fills the
                    // unique-keys slot named in the comment below.
                    if (!string.IsNullOrEmpty(sFront))
                    {
                        //Insert            --------NombreLibroMaestro-----   CamposTotales-- -------ClavesUnicas--   -CadenaConexion-
                        iRes = Functions.InsertinBook(BookName, _Fields, null, this.ConnectionString);
                        // iRes is passed straight through from InsertinBook.
                        return iRes;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from building the fields, from CLS_MAESTRA or from InsertinBook is
                // rethrown as a plain Exception that carries only the original message. Callers
                // therefore cannot catch it by its original type.
                throw new Exception(ex.Message);
            }
            // Reached for a null entity or an empty header name.
            return 0;

        }
        /// <summary>
        /// actualiza
        /// </summary>
        /// <param name="EntityObject"></param>
        /// <returns></returns>
        public int Update(CLS_ResultSATProcess_Info EntityObject)
        {
            // Update sends the same 34 fields as Insert and rewrites every one, including those
            // the caller did not change. A caller should therefore start from an entity read
            // through GetEntityObject so that unchanged columns keep their stored values.
            int iRes = 0;
            try
            {
                if (EntityObject != null)
                {
                    // This list must stay identical to Insert's list and to the columns read by
                    // __getEntityObjectProperties, or a round trip would drop or misplace values.
                    List<CLS_FieldValues> _Fields = new List<CLS_FieldValues>();

                    _Fields.Add(new CLS_FieldValues("ProcessUser", EntityObject.ProcessUser, FieldType.String_));
                    _Fields.Add(new CLS_FieldValues("InitialDate", EntityObject.InitialDate.ToString(), FieldType.Date));
                    _Fields.Add(new CLS_FieldValues("FinalDate", EntityObject.FinalDate.ToString(), FieldType.Date));
                    _Fields.Add(new CLS_FieldValues("SaveInvoice", EntityObject.SaveInvoice.ToString(), FieldType.Boolean));
                    _Fields.Add(new CLS_FieldValues("SaveReceived", EntityObject.SaveReceived.ToString(), FieldType.Boolean));
                    _Fields.Add(new CLS_FieldValues("Complement", EntityObject.Complement, FieldType.String_));
                    _Fields.Add(new CLS_FieldValues("StartOn", EntityObject.StartOn.ToString(), FieldType.Date));
                    _Fields.Add(new CLS_FieldValues("EndOn", EntityObject.EndOn.ToString(), FieldType.Date));
                    _Fields.Add(new CLS_FieldValues("SearchFinished", EntityObject.SearchFinished.ToString(), FieldType.Boolean));
                    _Fields.Add(new CLS_FieldValues("DownloadFinished", EntityObject.DownloadFinished.ToString(), FieldType.Boolean));
                    _Fields.Add(new CLS_FieldValues("ImportFinished", EntityObject.ImportFinished.ToString(), FieldType.Boolean));
                    _Fields.Add(new CLS_FieldValues("AmountFind", EntityObject.AmountFind.ToString(), FieldType.Int));
                    _Fields.Add(new CLS_FieldValues("AmountDownload", EntityObject.AmountDownload.ToString(), FieldType.Int));
                    _Fields.Add(new CLS_FieldValues("AmountImport", EntityObject.AmountImport.ToString(), FieldType.Int));
                    _Fields.Add(new CLS_FieldValues("Overwrite", EntityObject.Overwrite.ToString(), FieldType.Boolean));
                    _Fields.Add(new CLS_FieldValues("ImportClients", EntityObject.ImportClients.ToString(), FieldType.Boolean));
                    _Fields.Add(new CLS_FieldValues("ImportSuppliers", EntityObject.ImportSuppliers.ToString(), FieldType.Boolean));
                    _Fields.Add(new CLS_FieldValues("ImportProducts", EntityObject.ImportProducts.ToString(), FieldType.Boolean));
                    _Fields.Add(new CLS_FieldValues("ImportEmployes", EntityObject.ImportEmployes.ToString(), FieldType.Boolean));
                    _Fields.Add(new CLS_FieldValues("ImportSuplierProduct", EntityObject.ImportSuplierProduct.ToString(), FieldType.Boolean));
                    _Fields.Add(new CLS_FieldValues("ImportEmployesProduct", EntityObject.ImportEmployesProduct.ToString(), FieldType.Boolean));
                    _Fields.Add(new CLS_FieldValues("Cookie", EntityObject.Cookie, FieldType.String_));
                    _Fields.Add(new CLS_FieldValues("Comments", EntityObject.Comments, FieldType.String_));
                    _Fields.Add(new CLS_FieldValues("ImportFinished2", EntityObject.ImportFinished2.ToString(), FieldType.Boolean));
                    _Fields.Add(new CLS_FieldValues("CancIssued", EntityObject.CancIssued.ToString(), FieldType.Int));
                    _Fields.Add(new CLS_FieldValues("CancReceived", EntityObject.CancReceived.ToString(), FieldType.Int));
                    _Fields.Add(new CLS_FieldValues("Duracion", EntityObject.Duracion, FieldType.String_));
                    _Fields.Add(new CLS_FieldValues("AproxD", EntityObject.AproxD, FieldType.String_));
                    _Fields.Add(new CLS_FieldValues("AproxH", EntityObject.AproxH, FieldType.String_));
                    _Fields.Add(new CLS_FieldValues("AproxM", EntityObject.AproxM, FieldType.String_));
                    _Fields.Add(new CLS_FieldValues("KeepFiles", EntityObject.KeepFiles.ToString(), FieldType.Boolean));
                    _Fields.Add(new CLS_FieldValues("RetryImport", EntityObject.RetryImport.ToString(), FieldType.Int));
                    _Fields.Add(new CLS_FieldValues("RetryImportReceived", EntityObject.RetryImportReceived.ToString(), FieldType.Int));
                    _Fields.Add(new CLS_FieldValues(CLS_ResultSATProcess_Info.SessionIdField, EntityObject.SessionId.ToString(), FieldType.Int));

                    CLS_MAESTRA _ObjEBookDesigner = new CLS_MAESTRA { ConnectionString = this.ConnectionString };
                    sFront = _ObjEBookDesigner.GetHeaderTableName(BookName);
                    // As in Insert, the header name only gates the call. UpdateinBook receives
                    // BookName, a null unique-keys slot and EntityObject.Id as the primary key.
                    if (!string.IsNullOrEmpty(sFront))
                    {
                        //Update
                        //                  ------nombre libro------      ---campos---    -clave principal de la tabla-   ----cadena conexion----
                        iRes = Functions.UpdateinBook(BookName, _Fields, null, EntityObject.Id, this.ConnectionString);
                        // The return value passes straight through from UpdateinBook.
                        return iRes;
                    }
                }
            }
            catch (Exception ex)
            {
                // Same rethrow as Insert: only the message survives, in a plain Exception.
                throw new Exception(ex.Message);
            }
            // Reached for a null entity or an empty header name.
            return 0;
        }

        /// <summary>
        /// Actualiza los montos. solo usado en caso de uso Satprocess.
        /// </summary>
        /// <param name="SessionId">The session id.</param>
        public static void UpdateAmounts(int SessionId)
        {
            // This local shadows the instance field, which a static method cannot reach.
            string sFront = default(string);

            // The catch block is empty, so a failure in the lookup, the connection or the SQL ends
            // the method silently. The caller gets no signal, and the count columns keep their
            // previous values.
            try
            {

                 // Uses CONFIG.CONN_STRING_BOOK rather than an instance ConnectionString, so the
                 // header name lookup and every statement of the batch run against that
                 // connection.
                 var _ObjEBookDesigner = new CLS_MAESTRA {
                                                             ConnectionString = CONFIG.CONN_STRING_BOOK
                                                            };

                // The batch built next joins five UPDATE statements and sends them to the server
                // in one round trip; the table it returns is discarded. AmountFind counts the
                // session's processed-XML rows with EliminadoLogico = 0. The next two statements
                // count those rows whose NotDownload field is 0 and 1, and the fourth counts rows
                // whose NotImported field is 0. The last statement sets CancIssued and
                // CancReceived through a join with tables qualified by CONFIG.SystemDatabase.
                sFront = _ObjEBookDesigner.GetHeaderTableName(BookName);

                //Updates all amounts of the session in a single batch
                SqlHelper.ExecuteDatatable(@"" +
                    //AmountFind 
                    string.Format("UPDATE {0} SET {1} = (SELECT COUNT(*) FROM {2} WHERE {3} = {4} AND {2}.EliminadoLogico = 0) " +
                    "WHERE {5} = {6}", sFront, CLS_ResultSATProcess_Info.AmountFindField, 
                    CLS_ProcessedXML_Info.TableName, CLS_ProcessedXML_Info.SessionIdField, SessionId, 
                    CLS_ResultSATProcess_Info.SessionIdField, SessionId) +

                    //Records not downloaded
                    string.Format("UPDATE {0} SET {1} = (SELECT COUNT(*) FROM {2} WHERE {3} = {4} AND {2}.EliminadoLogico = 0 AND {5} = 0) " +
                    "WHERE {3} = {4}", sFront, CLS_ResultSATProcess_Info.AmountDownloadField,
                    CLS_ProcessedXML_Info.TableName, CLS_ProcessedXML_Info.SessionIdField, SessionId,
                    CLS_ProcessedXML_Info.NotDownloadField) +

                    //Records downloaded
                    string.Format("UPDATE {0} SET {1} = (SELECT COUNT(*) FROM {2} WHERE {3} = {4} AND {2}.EliminadoLogico = 0 AND {5} = 1) " +
                    "WHERE {3} = {4}", sFront, CLS_ResultSATProcess_Info.AmountDownloadedField,
                    CLS_ProcessedXML_Info.TableName, CLS_ProcessedXML_Info.SessionIdField, SessionId,
                    CLS_ProcessedXML_Info.NotDownloadField) +

                    //Count of records for Import 
                    string.Format("UPDATE {0} SET {1} = (SELECT COUNT(*) FROM {2} WHERE {3} = {4} AND {2}.EliminadoLogico = 0 AND {5} = 0) " +
                    "WHERE {3} = {4}", sFront, CLS_ResultSATProcess_Info.AmountImportField,
                    CLS_ProcessedXML_Info.TableName, CLS_ProcessedXML_Info.SessionIdField, SessionId,
                    CLS_ProcessedXML_Info.NotImportedField) +

                    //Cancellations summary
                    string.Format(@"UPDATE {0} SET 
                                        {1} = T.{2}, 
                                        {3} = T.{4}
                                        FROM {0} INNER JOIN ({5}.dbo.{6} INNER JOIN {6}.dbo.{7} 
                                        ON ({7} = '1' and {8} = {7})) ON ({0}.{12} = {6}.{3}) 
                                        WHERE ({0}.{9} = {10})    
                                        AND {6}.{13} = {10}", 
                                            sFront, 
                                            CLS_ResultSATProcess_Info.CancIssuedField, 
                                            Procnasa.Common.AuditaNET.Process19Constants.CLS_Process19Invoice_Info.CancellationField,
                                            CLS_ResultSATProcess_Info.CancReceivedField,
                                            Procnasa.Common.AuditaNET.Process19Constants.CLS_Process19Received_Info.CancellationField,
                                            LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemDatabase,
                                            CLS_ProcessedXML_Info.TableName,
                                            Procnasa.Common.AuditaNET.Process19Constants.TableName,
                                            Procnasa.Common.AuditaNET.Process19Constants.FolioField,
                                            Procnasa.Common.AuditaNET.Process19Constants.TipoComprobanteField,
                                            Procnasa.Common.AuditaNET.Process19Constants.Tipo19IssuedAndReceived,
                                            CLS_ResultSATProcess_Info.SessionIdField,
                                            SessionId,
                                            CLS_ProcessedXML_Info.FolioField,
                                            CLS_ProcessedXML_Info.SessionIdField,
                                            Procnasa.GLOBAL.Data.Helper.CLS_Session.SesionStatus.Download
                                            ), CONFIG.CONN_STRING_BOOK);

            }
            catch (Exception)
            {
            }

            
        }

    }
}
