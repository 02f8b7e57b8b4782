/*
 * Reads and writes the general configuration record stored in the SATBrowserConfig book,
 * converting between a database row and a CLS_GeneralConfig_Info entity. GetGeneralConfigInfo
 * selects the row with Id 1 through SqlHelper and passes it to a private overload that converts
 * each column, with per-column defaults for DBNull. Insert and Update build matching lists of
 * CLS_FieldValues, storing booleans as 0/1 and enums as their integer values. They, Delete and
 * IsGeneralConfigEmpty first resolve the header table through a fresh CLS_MAESTRA and keep the
 * name in the shared strHeaderTableName field. Most methods use the ConnectionString property,
 * which is filled from the global system configuration at construction, but GetGeneralConfigInfo
 * always reads the global string directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer
{
    /// <summary>
    /// Instance state is only the connection string and the last resolved header table name. Each
    /// public method creates its own CLS_MAESTRA and query, so once the connection string is set
    /// the methods can be called in any order. Every method except GetGeneralConfigInfo and
    /// UpdateFieldVisualizarResumen overwrites strHeaderTableName as a side effect.
    /// </summary>
    public class CLS_GeneralConfig_DAL
    {
        #region | ATTRIBUTES |

        /// <summary>
        /// Declaración del libro de trabajo
        /// </summary>
        public const string BookName = "SATBrowserConfig";

        /// <summary>
        /// Cadena de conexión a la Base de las definiciones del sistema
        /// </summary>
        string strConnectionString;

        /// <summary>
        /// Tabla de Encabezados
        /// </summary>
        string strHeaderTableName = string.Empty;
        #endregion

        #region | CONSTRUCTORS |
        /// <summary>
        /// Constructor
        /// </summary>
        public CLS_GeneralConfig_DAL()
        {
            // The global string is copied only when it is non-empty. Otherwise strConnectionString
            // stays null until a caller assigns ConnectionString, and that null is what the
            // methods pass to CLS_MAESTRA and SqlHelper.
            if (!string.IsNullOrEmpty(PROCNASA.GLOBAL.CONFIG.SystemConnectionString))
            {
                // This is a snapshot taken at construction. A later change to the global value
                // does not reach an existing instance, except through GetGeneralConfigInfo, which
                // reads the global value on every call.
                ConnectionString = PROCNASA.GLOBAL.CONFIG.SystemConnectionString;
            }
        }
        #endregion

        #region | PROPERTIES |
        /// <summary>
        /// Obtiene/Asigna connectionString
        /// </summary>
        public string ConnectionString
        {
            // Returns the value set by the constructor or by the last assignment. It can be null
            // when the global string was empty at construction.
            get { return strConnectionString; }
            // No validation is done. An assignment redirects Delete, Update, Insert,
            // IsGeneralConfigEmpty and UpdateFieldVisualizarResumen, but not GetGeneralConfigInfo.
            set { strConnectionString = value; }
        }
        #endregion

        #region | PUBLIC METHODS |

        /// <summary>
        /// Metodo que obtiene informacion de configuracion general del sistema
        /// </summary>
        public EntityObjects.CLS_GeneralConfig_Info GetGeneralConfigInfo()
        {
            // Holds the statement text built below. With these arguments it is "Select * from
            // SATBrowserConfig where SATBrowserConfig.Id= 1".
            string strSql;
            // Null or empty results are handled below by returning null instead of throwing.
            DataTable dtbResult;

            // Both the table name and the key value 1 are fixed. A record stored under any other
            // Id is never read here, and the table is the literal book name rather than a header
            // table resolved by CLS_MAESTRA.
            strSql = string.Format("Select * from {0} where {0}.{1}= 1", "SATBrowserConfig", "Id");

            // Uses the global system connection string, not this instance's ConnectionString
            // property, so assigning the property has no effect on this read.
            dtbResult = PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(strSql, PROCNASA.GLOBAL.CONFIG.SystemConnectionString);

            // A null DataTable from SqlHelper falls through to the final return null.
            if (dtbResult != null)
            {
                // Zero rows also give null, so callers must treat null as "no configuration
                // stored". IsGeneralConfigEmpty answers a related question against the resolved
                // header table.
                if (dtbResult.Rows.Count > 0)
                {
                    // Only the first row is converted. Any conversion exception from the private
                    // overload, such as a missing column or unparsable number, reaches the caller
                    // unchanged, because this method has no catch.
                    return GetGeneralConfigInfo(dtbResult.Rows[0]);
                }
            }
            // Reached when the query returned no table or no rows.
            return null;
        }

        /// <summary>
        /// Devuelve un record de la configuración general a partir de un DataRow
        /// </summary>
        EntityObjects.CLS_GeneralConfig_Info GetGeneralConfigInfo(DataRow row)
        {
            // A null row skips all conversion and ends at the ArgumentNullException below. The
            // public overload never passes null, because it only calls this after finding at least
            // one row.
            if (row != null)
            {
                // A new entity is built on each call, so callers never share an instance through
                // this class.
                EntityObjects.CLS_GeneralConfig_Info ObjGeneralConfigInfo = new EntityObjects.CLS_GeneralConfig_Info();

                // DBNull.ToString() yields an empty string. TipoFecha and the folder and import
                // path columns therefore become "" when null, without an explicit DBNull check,
                // and they are not trimmed.
                ObjGeneralConfigInfo.TipoFecha = row["TipoFecha"].ToString();
                // Id has no DBNull guard. Convert.ToInt32 on DBNull throws InvalidCastException,
                // so the column must hold a value.
                ObjGeneralConfigInfo.Id = Convert.ToInt32(row["Id"]);
                ObjGeneralConfigInfo.FolderFacturasEmitidas = row["FolderFacturasEmitidas"].ToString();
                ObjGeneralConfigInfo.FolderFacturasRecibidas = row["FolderFacturasRecibidas"].ToString();
                ObjGeneralConfigInfo.FolderRetencionesEmitidas = row["FolderRetencionesEmitidas"].ToString();
                ObjGeneralConfigInfo.FolderRetencionesRecibidas = row["FolderRetencionesRecibidas"].ToString();
                ObjGeneralConfigInfo.ImportErrorPath = row["ImportErrorPath"].ToString();
                ObjGeneralConfigInfo.ImportProcessedPath = row["ImportProcesadosPath"].ToString();
                ObjGeneralConfigInfo.ImportXMLPath = row["ImportXMLPath"].ToString();
                // Each boolean flag uses the same pattern: a DBNull value short-circuits to false
                // before Convert.ToBoolean runs. For example, a stored 1 or true gives true, and a
                // NULL column gives false instead of an exception.
                ObjGeneralConfigInfo.AutoImmportClient = (row["AutoImportarClientes"] != DBNull.Value && Convert.ToBoolean(row["AutoImportarClientes"]));
                ObjGeneralConfigInfo.AutoImmportProduct = (row["AutoImportarProductos"] != DBNull.Value && Convert.ToBoolean(row["AutoImportarProductos"]));
                ObjGeneralConfigInfo.AutoImmportSupplier = (row["AutoImportarProveedores"] != DBNull.Value && Convert.ToBoolean(row["AutoImportarProveedores"]));
                ObjGeneralConfigInfo.AutoImmportTrabajador = (row["AutoImportarTrabajadores"] != DBNull.Value && Convert.ToBoolean(row["AutoImportarTrabajadores"]));
                ObjGeneralConfigInfo.AutoImportSupplierProduct = (row["AutoImportarProveedoresProductos"] != DBNull.Value && Convert.ToBoolean(row["AutoImportarProveedoresProductos"]));
                ObjGeneralConfigInfo.AutoImportTrabajadorProduct = (row["AutoImportarTrabajadoresProductos"] != DBNull.Value && Convert.ToBoolean(row["AutoImportarTrabajadoresProductos"]));
                // The three tax display flags are read independently. No rule here ties
                // MostrarImpuestosSum or MostrarImpuestosDet to MostrarImpuestos.
                ObjGeneralConfigInfo.MostrarImpuestos = (row["MostrarImpuestos"] != DBNull.Value && Convert.ToBoolean(row["MostrarImpuestos"]));
                ObjGeneralConfigInfo.MostrarImpuestosSum = (row["MostrarImpuestosSum"] != DBNull.Value && Convert.ToBoolean(row["MostrarImpuestosSum"]));
                ObjGeneralConfigInfo.MostrarImpuestosDet = (row["MostrarImpuestosDet"] != DBNull.Value && Convert.ToBoolean(row["MostrarImpuestosDet"]));

                // The trimmed PassSAT text is passed to Decrypt. If that yields null or empty, the
                // trimmed stored text itself becomes the password. Otherwise the decrypted text is
                // used, which lets the column hold either form.
                if (string.IsNullOrEmpty(PROCNASA.BusinessLayer.CLS_Encryption.Decrypt(row["PassSAT"].ToString().Trim())))
                {
                    ObjGeneralConfigInfo.ContrasenaSAT = row["PassSAT"].ToString().Trim();
                }
                else
                {
                    // Decrypt runs a second time on the same trimmed input to obtain the value
                    // that was tested above.
                    ObjGeneralConfigInfo.ContrasenaSAT = PROCNASA.BusinessLayer.CLS_Encryption.Decrypt(row["PassSAT"].ToString().Trim());
                }

                // FormatOutputName is trimmed, unlike the folder columns read earlier.
                ObjGeneralConfigInfo.FormatOutputName = row["FormatOutputName"].ToString().Trim();
                // The Espirit column maps to ImportarEspirit using the same DBNull-to-false rule
                // as the other flags.
                ObjGeneralConfigInfo.ImportarEspirit = (row["Espirit"] != DBNull.Value && Convert.ToBoolean(row["Espirit"]));
                // IDProyEspirit is neither trimmed nor null-checked, so a NULL column gives an
                // empty string.
                ObjGeneralConfigInfo.IDProyEspirit = row["IDProyEspirit"].ToString();

                // IntervalDays has no DBNull guard. DBNull becomes "" after ToString, and
                // int.Parse("") throws FormatException, so this column must hold an integer such
                // as "7".
                ObjGeneralConfigInfo.IntervalDays = int.Parse(row["IntervalDays"].ToString().Trim());
                // TryMonth uses the usual flag pattern, so NULL reads as false.
                ObjGeneralConfigInfo.TryMonth = (row["TryMonth"] != DBNull.Value && Convert.ToBoolean(row["TryMonth"]));
                // PartDay1 follows the IntervalDays rule: it must be non-null integer text, and
                // surrounding spaces are removed before parsing.
                ObjGeneralConfigInfo.PartDay1 = int.Parse(row["PartDay1"].ToString().Trim());

                // PartDay2 follows the same rule. A NULL or non-numeric value makes the whole read
                // throw.
                ObjGeneralConfigInfo.PartDay2 = int.Parse(row["PartDay2"].ToString().Trim());
                
                // Unlike IntervalDays, frecuenciaDescarga tolerates NULL and falls back to 0.
                if (row["frecuenciaDescarga"] != DBNull.Value)
                {
                    // A value such as " 15 " is trimmed to "15" and parsed to 15.
                    ObjGeneralConfigInfo.frecuenciaDescarga = int.Parse(row["frecuenciaDescarga"].ToString().Trim());
                }
                else
                {
                    ObjGeneralConfigInfo.frecuenciaDescarga = 0;
                }


                // Enum.Parse accepts either a member name or numeric text. Update and Insert store
                // the integer value, so the column normally holds digits such as "1", which parse
                // to the member with that value.
                if (row["Descarga_Automatica"] != DBNull.Value)
                {
                    // A numeric string that matches no defined member still parses, producing an
                    // undefined enum value. Non-numeric text that is not a member name throws
                    // ArgumentException.
                    ObjGeneralConfigInfo.descargaAutomatica =(LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_GeneralConfig_Info.TipoDescarga) Enum.Parse(typeof(LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_GeneralConfig_Info.TipoDescarga), row["Descarga_Automatica"].ToString().Trim());
                }
                else
                {
                    // A NULL Descarga_Automatica defaults to Preguntar.
                    ObjGeneralConfigInfo.descargaAutomatica = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_GeneralConfig_Info.TipoDescarga.Preguntar;
                }
                
                // Importa_Automatica is parsed the same way. Each enum column has its own default,
                // so a NULL here means something other than a NULL in Descarga_Automatica.
                if (row["Importa_Automatica"] != DBNull.Value)
                {
                    ObjGeneralConfigInfo.ImportacionAutomatica =(LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_GeneralConfig_Info.TipoImportacion) Enum.Parse(typeof(LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_GeneralConfig_Info.TipoImportacion), row["Importa_Automatica"].ToString().Trim());
                }
                else
                {
                    // A NULL Importa_Automatica defaults to Automatica.
                    ObjGeneralConfigInfo.ImportacionAutomatica = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_GeneralConfig_Info.TipoImportacion.Automatica;
                }
               
                // Monitor_Automatico follows the same name-or-number parsing as the other enum
                // columns.
                if (row["Monitor_Automatico"] != DBNull.Value)
                {
                    ObjGeneralConfigInfo.MonitorAutomatico = (LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_GeneralConfig_Info.TipoMonitor)Enum.Parse(typeof(LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_GeneralConfig_Info.TipoMonitor), row["Monitor_Automatico"].ToString().Trim());
                }
                else
                {
                    // A NULL Monitor_Automatico defaults to Automatico.
                    ObjGeneralConfigInfo.MonitorAutomatico = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_GeneralConfig_Info.TipoMonitor.Automatico;
                }

                // Flag pattern: DBNull gives false.
                ObjGeneralConfigInfo.VisualizarInmediatamente = (row["VisualizarInmediatamente"] != DBNull.Value && Convert.ToBoolean(row["VisualizarInmediatamente"]));
              
                // TipoRespaldoComprimido is parsed into TipoRespaldo using the same Enum.Parse
                // rules.
                if (row["TipoRespaldoComprimido"] != DBNull.Value)
                {
                    ObjGeneralConfigInfo.TypeBackupZip = (LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_GeneralConfig_Info.TipoRespaldo)Enum.Parse(typeof(LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_GeneralConfig_Info.TipoRespaldo), row["TipoRespaldoComprimido"].ToString().Trim());
                }
                else
                {
                    // A NULL backup type defaults to Ninguna.
                    ObjGeneralConfigInfo.TypeBackupZip =LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_GeneralConfig_Info.TipoRespaldo.Ninguna;
                }
                
                // A NULL RutaDescargaZip becomes an empty string. Otherwise the text is kept
                // untrimmed.
                ObjGeneralConfigInfo.DownloadZipPath = (row["RutaDescargaZip"] != DBNull.Value) ? row["RutaDescargaZip"].ToString() : string.Empty;
                // ForzarAnalisis maps to ForceAnalysis, and LimpiarBitacora maps to its same-named
                // property, both with DBNull reading as false.
                ObjGeneralConfigInfo.ForceAnalysis = (row["ForzarAnalisis"] != DBNull.Value && Convert.ToBoolean(row["ForzarAnalisis"]));
                ObjGeneralConfigInfo.LimpiarBitacora = (row["LimpiarBitacora"] != DBNull.Value && Convert.ToBoolean(row["LimpiarBitacora"]));
                // Unlike IntervalDays, DiasAntiguedad tolerates NULL and gives 0. Otherwise the
                // trimmed text is parsed, for example " 30" becomes 30.
                ObjGeneralConfigInfo.DiasAntiguedad = (row["DiasAntiguedad"] == DBNull.Value) ? 0 : int.Parse(row["DiasAntiguedad"].ToString().Trim());
                // A NULL OutputPath becomes an empty string, and non-null text is trimmed. Because
                // of this, a record read here always has a non-null OutputPath, which Update and
                // Insert rely on.
                ObjGeneralConfigInfo.OutputPath = (row["OutputPath"] == DBNull.Value) ? string.Empty : row["OutputPath"].ToString().Trim();
                // VisualizarResumen is the column that UpdateFieldVisualizarResumen rewrites on
                // its own.
                ObjGeneralConfigInfo.VisualizarResumen = (row["VisualizarResumen"] != DBNull.Value && Convert.ToBoolean(row["VisualizarResumen"]));
                
                // Every property set above comes from the row or from a default. Properties not
                // listed keep whatever the entity constructor gives them.
                return ObjGeneralConfigInfo;
            }

            // Reached only for a null row. The single-string ArgumentNullException constructor
            // takes a parameter name, so this text ends up in ParamName rather than being used as
            // a plain message.
            throw new ArgumentNullException("System message: parámetro row nulo");
        }

        /// <summary>
        /// Indica si la tabla está vacia o no
        /// </summary>
        public bool IsGeneralConfigEmpty()
        {
            // Any failure inside the try, whether resolving the table or querying it, is rethrown
            // as a plain Exception by the catch below.
            try
            {
                // A new CLS_MAESTRA is created per call and given this instance's connection
                // string before it is asked for the table name.
                CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA objBook = new CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA();
                objBook.ConnectionString = ConnectionString;

                // The book name is resolved to its physical header table. The result overwrites
                // the field shared with Delete, Update and Insert.
                strHeaderTableName = objBook.GetHeaderTableName("SATBrowserConfig"); 

                // When no header table is found, control falls to the final return true, so a
                // missing book is reported as empty.
                if (!string.IsNullOrEmpty(strHeaderTableName))
                {
                    // Only the Id column is fetched, because the check needs a row count and no
                    // data. Any number of rows above zero means the configuration is not empty.
                    DataTable dtbAux = PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(string.Format("Select Id from {0}", strHeaderTableName), ConnectionString);
                    if (dtbAux != null)
                        if (dtbAux.Rows.Count > 0)
                            return false;
                    // Also reached when SqlHelper returns a null table, which is therefore treated
                    // as empty.
                    return true;
                }
            }
            catch (Exception exc)
            {
                // Callers see a plain Exception carrying only the original message. The original
                // type, inner exception and stack trace are not kept.
                throw new Exception(exc.Message);
            }
            // Reached only when the header table name was null or empty.
            return true;
        }

        /// <summary>
        /// Delete registros
        /// </summary>
        /// <param name="Id"></param>
        public int Delete(Int32 Id)
        {
            // Returns whatever SqlHelper.ExecuteNonQuery reports for the delete. If no header
            // table is resolved, it returns 0, the same value as a delete that matched nothing.
            try
            {
                CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA objBook = new CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA();
                objBook.ConnectionString = ConnectionString;

                // The header table is resolved each time, and the shared field is overwritten with
                // the result.
                strHeaderTableName = objBook.GetHeaderTableName("SATBrowserConfig");
                if (!string.IsNullOrEmpty(strHeaderTableName))
                {
                    // The integer Id is formatted straight into the statement. For a resolved
                    // table T and Id 3, the text is "Delete from T where id = 3".
                    int lngRes = PROCNASA.DataAccess.SqlHelper.ExecuteNonQuery(string.Format("Delete from {0} where id = {1}", strHeaderTableName, Id), ConnectionString);

                    return lngRes;
                }
            }
            catch (Exception exc)
            {
                // Exceptions are wrapped the same way as in IsGeneralConfigEmpty, keeping only the
                // message.
                throw new Exception(exc.Message);
            }
            // Reached when the header table name is null or empty.
            return 0;
        }

        /// <summary>
        /// Actualiza un registro existente
        /// </summary>
        public Int32 Update(EntityObjects.CLS_GeneralConfig_Info GeneralConfigInfo)
        {
            // A null entity skips all work and returns 0 without touching the database.
            try
            {
                if (GeneralConfigInfo != null)
                {
                    // Every column the reader maps is listed here except Id, which is passed
                    // separately as the record key. Column names must match the reader's names
                    // exactly, for example ImportProcesadosPath for ImportProcessedPath.
                    List<CoreFoundation.Common.DataLayer.CLS_FieldValues> lstFieldValues = new List<CoreFoundation.Common.DataLayer.CLS_FieldValues>();

                    // String properties are passed as they are. A null path property goes into the
                    // list as null, and how that is written is up to UpdateinBook.
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("FolderFacturasEmitidas", GeneralConfigInfo.FolderFacturasEmitidas, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("FolderFacturasRecibidas", GeneralConfigInfo.FolderFacturasRecibidas, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("FolderRetencionesEmitidas", GeneralConfigInfo.FolderRetencionesEmitidas, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("FolderRetencionesRecibidas", GeneralConfigInfo.FolderRetencionesRecibidas, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("TipoFecha", GeneralConfigInfo.TipoFecha, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("ImportXMLPath", GeneralConfigInfo.ImportXMLPath, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("ImportProcesadosPath", GeneralConfigInfo.ImportProcessedPath, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("ImportErrorPath", GeneralConfigInfo.ImportErrorPath, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    // Booleans are stored as integer text tagged FieldType.Int. For example,
                    // AutoImmportClient true becomes "1", which the reader turns back into true
                    // with Convert.ToBoolean.
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("AutoImportarClientes", (GeneralConfigInfo.AutoImmportClient ? 1 : 0).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("AutoImportarProductos", (GeneralConfigInfo.AutoImmportProduct ? 1 : 0).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("AutoImportarProveedores", (GeneralConfigInfo.AutoImmportSupplier ? 1 : 0).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("AutoImportarTrabajadores", (GeneralConfigInfo.AutoImmportTrabajador ? 1 : 0).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("AutoImportarProveedoresProductos", (GeneralConfigInfo.AutoImportSupplierProduct ? 1 : 0).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("AutoImportarTrabajadoresProductos", (GeneralConfigInfo.AutoImportTrabajadorProduct ? 1 : 0).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("MostrarImpuestos", (GeneralConfigInfo.MostrarImpuestos ? 1 : 0).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("MostrarImpuestosSum", (GeneralConfigInfo.MostrarImpuestosSum ? 1 : 0).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("MostrarImpuestosDet", (GeneralConfigInfo.MostrarImpuestosDet ? 1 : 0).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    // PassSAT is stored encrypted, as the reader decrypts it; an empty password
                    // stays empty. The reader still accepts a plain text column through its
                    // fallback to the stored text.
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("PassSAT", string.IsNullOrEmpty(GeneralConfigInfo.ContrasenaSAT) ? GeneralConfigInfo.ContrasenaSAT : PROCNASA.BusinessLayer.CLS_Encryption.Encrypt(GeneralConfigInfo.ContrasenaSAT), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Text));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("FormatOutputName", GeneralConfigInfo.FormatOutputName, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("Espirit", (GeneralConfigInfo.ImportarEspirit ? 1 : 0).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("IDProyEspirit", GeneralConfigInfo.IDProyEspirit, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    // Plain integers are written as their decimal text. The reader requires
                    // IntervalDays, PartDay1 and PartDay2 to be parsable, so writing them here
                    // keeps later reads from throwing.
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("IntervalDays", GeneralConfigInfo.IntervalDays.ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("TryMonth", (GeneralConfigInfo.TryMonth ? 1 : 0).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("PartDay1", GeneralConfigInfo.PartDay1.ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("PartDay2", GeneralConfigInfo.PartDay2.ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    // A stored 0 reads back as 0, the same value a NULL column produces in the
                    // reader.
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("frecuenciaDescarga", GeneralConfigInfo.frecuenciaDescarga.ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    // The enum is stored as its integer value. For example, a member with value 2
                    // is written as "2", which the reader's Enum.Parse maps back to that same
                    // member.
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("Descarga_Automatica", ((int)GeneralConfigInfo.descargaAutomatica).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("Importa_Automatica", ((int)GeneralConfigInfo.ImportacionAutomatica).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("Monitor_Automatico", ((int)GeneralConfigInfo.MonitorAutomatico).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("VisualizarInmediatamente", (GeneralConfigInfo.VisualizarInmediatamente ? 1 : 0).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("RutaDescargaZip", GeneralConfigInfo.DownloadZipPath, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    // TipoRespaldoComprimido is written through the same integer cast, so its
                    // Ninguna default only applies to rows where the column is NULL.
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("TipoRespaldoComprimido", ((int)GeneralConfigInfo.TypeBackupZip).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("ForzarAnalisis", (GeneralConfigInfo.ForceAnalysis ? 1 : 0).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("LimpiarBitacora", (GeneralConfigInfo.LimpiarBitacora ? 1 : 0).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("DiasAntiguedad", GeneralConfigInfo.DiasAntiguedad.ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    // OutputPath must be non-null here. Calling ToString on a null reference
                    // throws, and the catch turns that into a plain Exception. A record obtained
                    // from GetGeneralConfigInfo always satisfies this.
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("OutputPath", GeneralConfigInfo.OutputPath.ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("VisualizarResumen", (GeneralConfigInfo.VisualizarResumen ? 1 : 0).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));

                    // The book object is created only after the field list is built, so the list
                    // is prepared even when the table turns out to be missing.
                    CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA objBook = new CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA();
                    objBook.ConnectionString = ConnectionString;

                    // The resolved name only gates whether the update runs. UpdateinBook receives
                    // the book name, not strHeaderTableName.
                    strHeaderTableName = objBook.GetHeaderTableName("SATBrowserConfig");
                    if (!string.IsNullOrEmpty(strHeaderTableName))
                    {
                        // The entity's Id selects the record to change, and null is passed as the
                        // third argument. The return value is whatever UpdateinBook reports.
                        int lngRes = CoreFoundation.eBOOK.DataLayer.Functions.UpdateinBook("SATBrowserConfig", lstFieldValues, null, GeneralConfigInfo.Id, ConnectionString);
                        return lngRes;
                    }
                }
            }
            catch (Exception exc)
            {
                // Exceptions are wrapped keeping only the message, so the caller cannot tell a
                // conversion error from a database error by type.
                throw new Exception(exc.Message);
            }
            // Reached when the entity is null or no header table is found. Both cases return 0,
            // which a caller cannot tell apart from an update that changed nothing.
            return 0;
        }

        /// <summary>
        /// Guarda un nuevo registro
        /// </summary>
        public Int32 Insert(EntityObjects.CLS_GeneralConfig_Info GeneralConfigInfo)
        {
            // Builds the same set of columns as Update, with the paths listed in a different
            // order. Id is not written, so the key of the new record is left to InsertinBook,
            // while GetGeneralConfigInfo only reads the record with Id 1.
            try
            {
                // A null entity returns 0 without a database call, as in Update.
                if (GeneralConfigInfo != null)
                {
                    List<CoreFoundation.Common.DataLayer.CLS_FieldValues> lstFieldValues = new List<CoreFoundation.Common.DataLayer.CLS_FieldValues>();

                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("FolderFacturasEmitidas", GeneralConfigInfo.FolderFacturasEmitidas, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("FolderFacturasRecibidas", GeneralConfigInfo.FolderFacturasRecibidas, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("FolderRetencionesEmitidas", GeneralConfigInfo.FolderRetencionesEmitidas, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("FolderRetencionesRecibidas", GeneralConfigInfo.FolderRetencionesRecibidas, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));

                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("TipoFecha", GeneralConfigInfo.TipoFecha, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("ImportErrorPath", GeneralConfigInfo.ImportErrorPath, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("ImportProcesadosPath", GeneralConfigInfo.ImportProcessedPath, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("ImportXMLPath", GeneralConfigInfo.ImportXMLPath, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));

                    // Flags use the same 0/1 integer text as Update, so records written by either
                    // method read back identically.
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("AutoImportarClientes", (GeneralConfigInfo.AutoImmportClient ? 1 : 0).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("AutoImportarProductos", (GeneralConfigInfo.AutoImmportProduct ? 1 : 0).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("AutoImportarProveedores", (GeneralConfigInfo.AutoImmportSupplier ? 1 : 0).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("AutoImportarTrabajadores", (GeneralConfigInfo.AutoImmportTrabajador ? 1 : 0).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("AutoImportarProveedoresProductos", (GeneralConfigInfo.AutoImportSupplierProduct ? 1 : 0).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("AutoImportarTrabajadoresProductos", (GeneralConfigInfo.AutoImportTrabajadorProduct ? 1 : 0).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("MostrarImpuestos", (GeneralConfigInfo.MostrarImpuestos ? 1 : 0).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("MostrarImpuestosSum", (GeneralConfigInfo.MostrarImpuestosSum ? 1 : 0).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("MostrarImpuestosDet", (GeneralConfigInfo.MostrarImpuestosDet ? 1 : 0).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));

                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("PassSAT", string.IsNullOrEmpty(GeneralConfigInfo.ContrasenaSAT) ? GeneralConfigInfo.ContrasenaSAT : PROCNASA.BusinessLayer.CLS_Encryption.Encrypt(GeneralConfigInfo.ContrasenaSAT), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Text));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("FormatOutputName", GeneralConfigInfo.FormatOutputName, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("Espirit", (GeneralConfigInfo.ImportarEspirit ? 1 : 0).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("IDProyEspirit", GeneralConfigInfo.IDProyEspirit, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));

                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("IntervalDays", GeneralConfigInfo.IntervalDays.ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("TryMonth", (GeneralConfigInfo.TryMonth ? 1 : 0).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("PartDay1", GeneralConfigInfo.PartDay1.ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("PartDay2", GeneralConfigInfo.PartDay2.ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("frecuenciaDescarga", GeneralConfigInfo.frecuenciaDescarga.ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    // Enums are written as their integer values, matching Update and the reader's
                    // numeric Enum.Parse.
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("Descarga_Automatica", ((int)GeneralConfigInfo.descargaAutomatica).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("Importa_Automatica", ((int)GeneralConfigInfo.ImportacionAutomatica).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("Monitor_Automatico", ((int)GeneralConfigInfo.MonitorAutomatico).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("VisualizarInmediatamente", (GeneralConfigInfo.VisualizarInmediatamente ? 1 : 0).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("RutaDescargaZip", GeneralConfigInfo.DownloadZipPath, CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("TipoRespaldoComprimido", ((int)GeneralConfigInfo.TypeBackupZip).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    

                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("ForzarAnalisis", (GeneralConfigInfo.ForceAnalysis ? 1 : 0).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("LimpiarBitacora", (GeneralConfigInfo.LimpiarBitacora ? 1 : 0).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("DiasAntiguedad", GeneralConfigInfo.DiasAntiguedad.ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));
                    // OutputPath must be non-null, for the same reason as in Update.
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("OutputPath", GeneralConfigInfo.OutputPath.ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.String));
                    lstFieldValues.Add(new CoreFoundation.Common.DataLayer.CLS_FieldValues("VisualizarResumen", (GeneralConfigInfo.VisualizarResumen ? 1 : 0).ToString(), CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.Int));

                    CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA objBook = new CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA();
                    objBook.ConnectionString = ConnectionString;

                    // As in Update, the resolved name is only a gate. The insert itself targets
                    // the book name.
                    strHeaderTableName = objBook.GetHeaderTableName("SATBrowserConfig");
                    if (!string.IsNullOrEmpty(strHeaderTableName))
                    {
                        // Called with the book name, the field list and null. Its return value is
                        // passed through unchanged.
                        int lngRes = CoreFoundation.eBOOK.DataLayer.Functions.InsertinBook("SATBrowserConfig", lstFieldValues, null, ConnectionString);

                        return lngRes;
                    }
                }
            }
            catch (Exception exc)
            {
                // Exceptions are wrapped the same way as in the other write methods.
                throw new Exception(exc.Message);
            }
            // Reached when the entity is null or the header table name is empty.
            return 0;
        }

        /// <summary>
        /// Actualiza el campo VisualizarResumen con el valor indicado
        /// </summary>
        /// <param name="Enabled"></param>
        public Int32 UpdateFieldVisualizarResumen(Boolean Enabled)
        {
            // Starts at 0, which is also the value returned after any failure.
            int intRes = 0;
            {
                try
                {
                    // The statement has no WHERE clause and targets the literal book name, so
                    // every row in that table gets the new value. For example, Enabled true yields
                    // "UPDATE SATBrowserConfig SET VisualizarResumen=1".
                    String strSQL = string.Format("UPDATE {0} SET {1}={2}", "SATBrowserConfig", "VisualizarResumen", Enabled ? 1 : 0);
                    // Uses this instance's ConnectionString, unlike GetGeneralConfigInfo, which
                    // reads the global one.
                    intRes = PROCNASA.DataAccess.SqlHelper.ExecuteNonQuery(strSQL, ConnectionString);
                }
                catch
                {
                    // Unlike the other methods, any exception is swallowed here. A result of 0 can
                    // therefore mean either a failure or no rows updated.
                    intRes = 0;
                }
            }
            // Returns the count reported by ExecuteNonQuery, or 0 after a failure.
            return intRes;
        }

        #endregion
    }
}
