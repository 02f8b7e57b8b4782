/*
 * Reads and writes the paper-processing configuration record kept under the book "Config_Paper".
 * The record holds directory paths, the weekdays and time a scheduled task runs on, its interval,
 * and two error margins. GetGeneralConfigInfo loads the row with id 1 and maps it through create
 * into a CLS_ConfPaper_Info. Insert and Update turn such an object back into column/value pairs
 * and pass them to Functions, while Delete and IsGeneralConfigEmpty run SQL directly. All methods
 * but GetGeneralConfigInfo first resolve the physical table name through CLS_MAESTRA and do
 * nothing when that name comes back empty.
 */
using System;
using System.Data;
using System.Collections.Generic;


using LORVAVEX.PROCNASA.GLOBAL;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.PROCNASA.Session.EntityObjects;

using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.Common;
using LORVAVEX.MINETRA.CoreFoundation.Common.Exceptions;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataAccessLayer;
using static LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums;
using LORVAVEX.MINETRA.CoreFoundation.Json;
using LORVAVEX.MINETRA.CoreFoundation.eDOC;

using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper;


namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Paper
{
    public class CLS_ConfPaper_DAL
    {
        #region Fields

        /// <summary>
        /// Book key passed to CLS_MAESTRA and Functions; GetGeneralConfigInfo also uses it directly
        /// as the table name in its SELECT.
        /// </summary>
        public const string BookName = "Config_Paper";

        private string _ConnectionString;
        /// <summary>
        /// Overwritten by IsGeneralConfigEmpty, Delete, Update and Insert on every call, so it only
        /// holds the table name resolved by the latest of those calls on this instance.
        /// </summary>
        private string strTableName = string.Empty;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// When CONFIG.SystemConnectionString is null or empty, ConnectionString stays null until a
        /// caller sets it.
        /// </summary>
        public CLS_ConfPaper_DAL()
        {
            if (!string.IsNullOrEmpty(CONFIG.SystemConnectionString))
                this.ConnectionString = CONFIG.SystemConnectionString;
        }

        #endregion Constructors

        #region Properties

        public string ConnectionString
        {
            get { return _ConnectionString; }
            set { _ConnectionString = value; }
        }
        #endregion Properties

        #region Methods
        public CLS_ConfPaper_Info GetGeneralConfigInfo()
        {
            // The format arguments are swapped relative to their order, so with the id column
            // named by I_Id the text becomes "SELECT * FROM Config_Paper WHERE <id column> =1; ".
            // This method uses CONFIG.SystemConnectionString, so setting ConnectionString has no
            // effect here.
            DataTable ldt = SqlHelper.ExecuteDatatable(string.Format("SELECT * FROM {1}  WHERE {0} =1; ", CLS_ConfPaper_Constants.I_Id, BookName), CONFIG.SystemConnectionString);
            if (ldt != null)
                if (ldt.Rows.Count > 0)
                    return create(ldt.Rows[0]);

            // Null covers both a failed query and a table with no row whose id is 1, so callers
            // must check for null before using the result.
            return null;
        }

        /// <summary>
        /// Maps one row to a CLS_ConfPaper_Info and is only called by GetGeneralConfigInfo with the
        /// first row. Adding a column means changing this method, Update and Insert together.
        /// </summary>
        private CLS_ConfPaper_Info create(DataRow dr)
        {
            if (dr != null)
            {
               
                // DBNull.ToString() yields an empty string, so a null directory column becomes "".
                // Id and IntervalTask are converted with no DBNull check, and Convert.ToInt32
                // throws InvalidCastException on DBNull. Null weekday flags read as false, and
                // null margins read as 0.
                return new CLS_ConfPaper_Info
                {
                    Id = Convert.ToInt32(dr[CLS_ConfPaper_Constants.I_Id])
                    , DirectorioSAP = dr[CLS_ConfPaper_Constants.S_DirectoryEntry].ToString()
                    , DirectorioB2B = dr[CLS_ConfPaper_Constants.S_DirectoryB2B].ToString()
                    , DirectorioProcesados = dr[CLS_ConfPaper_Constants.S_DirectoryProcesados].ToString()
                    , DirectorioErrores = dr[CLS_ConfPaper_Constants.S_DirectoryErrors].ToString()
                    , TodoslosDias= dr[CLS_ConfPaper_Constants.B_IT_EveryDay] != DBNull.Value ? Convert.ToBoolean(dr[CLS_ConfPaper_Constants.B_IT_EveryDay]) : false
                    , Lunes = dr[CLS_ConfPaper_Constants.B_IT_To_Monday] != DBNull.Value ? Convert.ToBoolean(dr[CLS_ConfPaper_Constants.B_IT_To_Monday]) : false
                    , Martes = dr[CLS_ConfPaper_Constants.B_IT_To_Tuesday] != DBNull.Value ? Convert.ToBoolean(dr[CLS_ConfPaper_Constants.B_IT_To_Tuesday]) : false
                    , Miercoles = dr[CLS_ConfPaper_Constants.B_IT_To_Wednesday] != DBNull.Value ? Convert.ToBoolean(dr[CLS_ConfPaper_Constants.B_IT_To_Wednesday]) : false
                    , Jueves = dr[CLS_ConfPaper_Constants.B_IT_To_Thursday] != DBNull.Value ? Convert.ToBoolean(dr[CLS_ConfPaper_Constants.B_IT_To_Thursday]) : false
                    , Viernes = dr[CLS_ConfPaper_Constants.B_IT_To_Friday] != DBNull.Value ? Convert.ToBoolean(dr[CLS_ConfPaper_Constants.B_IT_To_Friday]) : false
                    , Sabado = dr[CLS_ConfPaper_Constants.B_IT_To_Saturday] != DBNull.Value ? Convert.ToBoolean(dr[CLS_ConfPaper_Constants.B_IT_To_Saturday]) : false
                    , Domingo = dr[CLS_ConfPaper_Constants.B_IT_To_Sunday] != DBNull.Value ? Convert.ToBoolean(dr[CLS_ConfPaper_Constants.B_IT_To_Sunday]) : false
                    , HoraProgramada = dr[CLS_ConfPaper_Constants.S_IT_Declared_TimeScheduled] == DBNull.Value ?  DateTime.Now : Convert.ToDateTime(dr[CLS_ConfPaper_Constants.S_IT_Declared_TimeScheduled])
                    , IntervalTask = Convert.ToInt32(dr[CLS_ConfPaper_Constants.I_IT_Declared_Interval])
                    , DirectorioProcesadosB2B = dr[CLS_ConfPaper_Constants.S_Paper_DirectoryProcesusb2b].ToString()
                    , DirectorioErroresB2B = dr[CLS_ConfPaper_Constants.S_Paper_DirectoryErrorsb2b].ToString()
                    , MargenError = dr[CLS_ConfPaper_Constants.F_MarginError] == DBNull.Value ? 0 :Convert.ToDecimal(dr[CLS_ConfPaper_Constants.F_MarginError])
                    , MargenErrorDocto = dr[CLS_ConfPaper_Constants.F_MarginErrorDocto] == DBNull.Value ? 0 :Convert.ToDecimal(dr[CLS_ConfPaper_Constants.F_MarginErrorDocto])
                   

                };
            }

            // Reached only when dr is null. The Spanish text is passed as the parameter-name
            // argument of ArgumentNullException.
            throw new ArgumentNullException("No existen datos de configuración para la tabla: " + BookName);
        }

        /// <summary>
        /// Returns true when the resolved table name is empty, when the query returns no table or
        /// rows, or when the count is 0. For example, a count of 3 gives false and a count of 0
        /// gives true.
        /// </summary>
        public bool IsGeneralConfigEmpty()
        {
            try
            {
                CLS_MAESTRA lclsMaestra = new CLS_MAESTRA
                                            {
                                                ConnectionString = ConnectionString
                                            };
                strTableName = lclsMaestra.GetHeaderTableName(BookName);

                if (!string.IsNullOrEmpty(strTableName))
                {
                    // count(0) counts every row in the table, not only the row with id 1 that
                    // GetGeneralConfigInfo reads.
                    DataTable ldt = SqlHelper.ExecuteDatatable(string.Format("SELECT count(0) from {0}; ", strTableName), ConnectionString);
                    if (ldt != null)
                        if (ldt.Rows.Count > 0 && Convert.ToInt32(ldt.Rows[0][0]) > 0) return false;
                }
            }
            catch (Exception err)
            {

                // Callers receive a plain Exception carrying only the original message; the
                // original type and stack trace are not kept. Delete, Update and Insert wrap
                // errors the same way.
                throw new Exception(err.Message);
            }

            return true;
        }

        /// <summary>
        /// Returns whatever SqlHelper.ExecuteNonQuery returns, or 0 when the table name cannot be
        /// resolved.
        /// </summary>
        public int Delete(int Id)
        {
            try
            {
                CLS_MAESTRA lclsMaestra = new CLS_MAESTRA
                                            {
                                                ConnectionString = ConnectionString
                                            };
                strTableName = lclsMaestra.GetHeaderTableName(BookName);

                if (!string.IsNullOrEmpty(strTableName))
                {


                    // Id is formatted straight into the statement. For example, Id 5 gives "DELETE
                    // FROM <table> WHERE <id column> = 5;".
                    return SqlHelper.ExecuteNonQuery(string.Format("DELETE FROM  {0}   WHERE {1} = {2};", strTableName, CLS_ConfPaper_Constants.I_Id, Id), ConnectionString);
                }
            }
            catch (Exception err)
            {

                throw new Exception(err.Message);
            }
            return 0;
        }

        /// <summary>
        /// Returns 0 for a null argument or an unresolved table name; otherwise it returns the
        /// value from Functions.UpdateinBook. The row is chosen by GeneralConfigInfo.Id, which is
        /// not part of the column list.
        /// </summary>
        public int Update(CLS_ConfPaper_Info GeneralConfigInfo)
        {
            try
            {
                if (GeneralConfigInfo != null)
                {
                    // Holds the value from Functions; it is only returned when the table name
                    // resolves.
                    int lsval = 0;

                    // The column order here matches Insert exactly, so a column added to one list
                    // should be added to the other.
                    List<CLS_FieldValues> liColValues = new List<CLS_FieldValues>();
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.S_DirectoryEntry, GeneralConfigInfo.DirectorioSAP, FieldType.Text));
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.S_DirectoryB2B, GeneralConfigInfo.DirectorioB2B, FieldType.Text));
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.S_DirectoryProcesados, GeneralConfigInfo.DirectorioProcesados, FieldType.Text));
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.S_DirectoryErrors, GeneralConfigInfo.DirectorioErrores, FieldType.Text));

                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.B_IT_EveryDay, (GeneralConfigInfo.TodoslosDias ? 1 : 0) +"", FieldType.Boolean));
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.B_IT_To_Monday, (GeneralConfigInfo.Lunes ? 1 : 0) + "", FieldType.Boolean));
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.B_IT_To_Tuesday, (GeneralConfigInfo.Martes ? 1 : 0) + "", FieldType.Boolean));
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.B_IT_To_Wednesday, (GeneralConfigInfo.Miercoles ? 1 : 0) + "", FieldType.Boolean));
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.B_IT_To_Thursday, (GeneralConfigInfo.Jueves ? 1 : 0) + "", FieldType.Boolean));
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.B_IT_To_Friday, (GeneralConfigInfo.Viernes ? 1 : 0) + "", FieldType.Boolean));
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.B_IT_To_Saturday, (GeneralConfigInfo.Sabado ? 1 : 0) + "", FieldType.Boolean));
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.B_IT_To_Sunday, (GeneralConfigInfo.Domingo ? 1 : 0) + "", FieldType.Boolean));

                    // DateTime.ToString() uses the current culture's format, so the text handed
                    // over as FieldType.Time depends on the machine's culture settings.
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.S_IT_Declared_TimeScheduled, GeneralConfigInfo.HoraProgramada.ToString(), FieldType.Time));
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.I_IT_Declared_Interval, GeneralConfigInfo.IntervalTask + "", FieldType.Integer));

                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.S_Paper_DirectoryProcesusb2b, GeneralConfigInfo.DirectorioProcesadosB2B, FieldType.Text));
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.S_Paper_DirectoryErrorsb2b, GeneralConfigInfo.DirectorioErroresB2B, FieldType.Text));
                    // The decimal margins are converted to text with the current culture and are
                    // tagged FieldType.Integer.
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.F_MarginError, GeneralConfigInfo.MargenError + "", FieldType.Integer));
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.F_MarginErrorDocto, GeneralConfigInfo.MargenErrorDocto + "", FieldType.Integer));

                    CLS_MAESTRA lclsMaestra = new CLS_MAESTRA
                    {
                        ConnectionString = ConnectionString
                    };

                    // The table name is resolved here only to decide whether to write. The update
                    // itself is addressed by BookName, not by strTableName.
                    strTableName = lclsMaestra.GetHeaderTableName(BookName);

                    if (!string.IsNullOrEmpty(strTableName))
                    {
                        // The null argument matches Insert's call; its meaning is defined by
                        // Functions.
                        lsval = Functions.UpdateinBook(BookName, liColValues, null,GeneralConfigInfo.Id, ConnectionString);
                        return lsval;
                    }
                }
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }


            return 0;
        }

        /// <summary>
        /// Builds the same column list as Update but leaves out Id, so any id on the new row is not
        /// taken from GeneralConfigInfo.Id. Returns 0 for a null argument or an unresolved table
        /// name.
        /// </summary>
        public int Insert(CLS_ConfPaper_Info GeneralConfigInfo)
        {
            try
            {
                if (GeneralConfigInfo != null)
                {
                    int lsval = 0;

                    List<CLS_FieldValues> liColValues = new List<CLS_FieldValues>();
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.S_DirectoryEntry, GeneralConfigInfo.DirectorioSAP, FieldType.Text));
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.S_DirectoryB2B, GeneralConfigInfo.DirectorioB2B, FieldType.Text));
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.S_DirectoryProcesados, GeneralConfigInfo.DirectorioProcesados, FieldType.Text));
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.S_DirectoryErrors, GeneralConfigInfo.DirectorioErrores, FieldType.Text));

                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.B_IT_EveryDay, (GeneralConfigInfo.TodoslosDias ? 1 : 0) + "", FieldType.Boolean));
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.B_IT_To_Monday, (GeneralConfigInfo.Lunes ? 1 : 0) + "", FieldType.Boolean));
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.B_IT_To_Tuesday, (GeneralConfigInfo.Martes ? 1 : 0) + "", FieldType.Boolean));
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.B_IT_To_Wednesday, (GeneralConfigInfo.Miercoles ? 1 : 0) + "", FieldType.Boolean));
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.B_IT_To_Thursday, (GeneralConfigInfo.Jueves ? 1 : 0) + "", FieldType.Boolean));
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.B_IT_To_Friday, (GeneralConfigInfo.Viernes ? 1 : 0) + "", FieldType.Boolean));
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.B_IT_To_Saturday, (GeneralConfigInfo.Sabado ? 1 : 0) + "", FieldType.Boolean));
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.B_IT_To_Sunday, (GeneralConfigInfo.Domingo ? 1 : 0) + "", FieldType.Boolean));

                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.S_IT_Declared_TimeScheduled, GeneralConfigInfo.HoraProgramada.ToString(), FieldType.Time));
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.I_IT_Declared_Interval, GeneralConfigInfo.IntervalTask + "", FieldType.Integer));

                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.S_Paper_DirectoryProcesusb2b, GeneralConfigInfo.DirectorioProcesadosB2B, FieldType.Text));
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.S_Paper_DirectoryErrorsb2b, GeneralConfigInfo.DirectorioErroresB2B, FieldType.Text));
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.F_MarginError, GeneralConfigInfo.MargenError + "", FieldType.Integer));
                    liColValues.Add(new CLS_FieldValues(CLS_ConfPaper_Constants.F_MarginErrorDocto, GeneralConfigInfo.MargenErrorDocto + "", FieldType.Integer));

                    CLS_MAESTRA lclsMaestra = new CLS_MAESTRA
                    {
                        ConnectionString = ConnectionString
                    };
                    strTableName = lclsMaestra.GetHeaderTableName(BookName);

                    if (!string.IsNullOrEmpty(strTableName))
                    {

                        // Returns whatever Functions.InsertinBook reports. This method does not
                        // check whether a configuration row already exists, so callers can use
                        // IsGeneralConfigEmpty first to choose between Insert and Update.
                        lsval = Functions.InsertinBook(BookName, liColValues, null, ConnectionString);
                        return lsval;

                    }
                }
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }

            // Reached when GeneralConfigInfo is null or the table name is empty; nothing is
            // written in either case.
            return 0;
        }
        #endregion Methods

    }
}
