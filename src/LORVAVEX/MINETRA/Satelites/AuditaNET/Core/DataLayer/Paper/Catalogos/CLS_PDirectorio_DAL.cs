/*
 * Maps rows of the "PContacto" book to CLS_PDirectorio_Info objects and reads and writes that
 * book's records. Each data method first asks CLS_MAESTRA for the book's physical table name,
 * using this instance's ConnectionString. It then either builds SQL text around that name or hands
 * a field list to the eBOOK Functions helpers. ConnectionString therefore has to be set, by the
 * constructor or by the caller, before any data method runs. Most methods rethrow failures as a
 * plain Exception that carries only the message, while the two contact-list queries swallow them.
 */
#region Using Directives
using System;
using System.Collections.Generic;

using System.Data;

using DataAccess = LORVAVEX.PROCNASA.DataAccess;
using eBOOK = LORVAVEX.MINETRA.CoreFoundation.eBOOK;
using Global = LORVAVEX.PROCNASA.GLOBAL;

using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper.Catalogos;

using LORVAVEX.MINETRA.CoreFoundation.Common;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using static LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums;
#endregion
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Paper.Catalogos
{
    public class CLS_PDirectorio_DAL
	{
        #region Constants
        /// <summary>
        /// Key passed to GetHeaderTableName and to the eBOOK insert and update helpers; the real
        /// table name is always resolved from it at call time.
        /// </summary>
        public const string BookName = "PContacto";
        #endregion
        #region Variables de Clase
        string _ConnectionString;
        #endregion

        #region Variables Privadas
        /// <summary>
        /// Shared by Insert, Update, Delete and TruncateBook, each of which overwrites it before
        /// reading it in the same call. The read methods use locals instead, so nothing should rely
        /// on its value between calls.
        /// </summary>
        string privateHeaderTableName = string.Empty;
        #endregion

        #region Constructores
        /// <summary>
        /// Copies the global system connection string only when it is non-empty; otherwise
        /// ConnectionString stays null until a caller assigns it.
        /// </summary>
        public CLS_PDirectorio_DAL()
		{
			if(!string.IsNullOrEmpty(Global.CONFIG.SystemConnectionString))
			{
				ConnectionString = Global.CONFIG.SystemConnectionString;
			}
		}
		#endregion

		#region Propiedades
		public string ConnectionString
		{
			get{ return _ConnectionString;}
			set{_ConnectionString = value;}
		}
		#endregion 

		#region Methods
        /// <summary>
        /// Fills a new entity from a row that must contain all eight columns, because a missing
        /// column makes the indexer throw, which is then rethrown. A DBNull column leaves that
        /// property at its default, so a null Correo keeps whatever the entity initializes it to.
        /// Id goes through Convert.ToInt32, and the other columns are stored as their ToString
        /// text.
        /// </summary>
        public CLS_PDirectorio_Info GetEntityObject(DataRow row)
        {
            CLS_PDirectorio_Info obj = new CLS_PDirectorio_Info();
            try
            {
                if (row["Id"] != DBNull.Value)
                    obj.Id = Convert.ToInt32(row["Id"]);

                if (row["NivelDeEscalacion"] != DBNull.Value)
                    obj.NivelDeEscalacion = row["NivelDeEscalacion"].ToString();

                if (row["ProfitCenterMX20"] != DBNull.Value)
                    obj.ProfitCenterMX20 = row["ProfitCenterMX20"].ToString();

                if (row["ProfitCenterMX16"] != DBNull.Value)
                    obj.ProfitCenterMX16 = row["ProfitCenterMX16"].ToString();

                if (row["Planta"] != DBNull.Value)
                    obj.Planta = row["Planta"].ToString();

                if (row["Contacto"] != DBNull.Value)
                    obj.Contacto = row["Contacto"].ToString();

                if (row["Telefono"] != DBNull.Value)
                    obj.Telefono = row["Telefono"].ToString();

                if (row["Correo"] != DBNull.Value)
                    obj.Correo = row["Correo"].ToString();

                return obj;
            }
            catch (Exception ExceptionInfo)
            {
                throw new Exception(ExceptionInfo.Message);
            }
        }

        /// <summary>
        /// Looks up a single record by Id and returns null in three cases: the table name cannot be
        /// resolved, the query returns a null table, or no row matches. For id 5 the query text is
        /// "select * FROM &lt;resolved table&gt; with(nolock) where Id = 5", and only the first
        /// returned row is mapped.
        /// </summary>
        public CLS_PDirectorio_Info GetEntityObject(int id)
        {
            try
            {
                string HeaderTableName = "";
                DataTable dtTemp = new DataTable();

                CLS_PDirectorio_Info obj = new CLS_PDirectorio_Info();
                HeaderTableName = new eBOOK.DataLayer.CLS_MAESTRA() { ConnectionString = this.ConnectionString }.GetHeaderTableName(CLS_PDirectorio_DAL.BookName);

                if (!string.IsNullOrEmpty(HeaderTableName))
                {
                    dtTemp = DataAccess.SqlHelper.ExecuteDatatable(string.Format("select * FROM {0} with(nolock) where Id = {1}", HeaderTableName, id), this.ConnectionString);
                    // The inner if/else covers both the found and the empty case, so the return
                    // null after it is reached only when dtTemp is null.
                    if (dtTemp != null)
                        if (dtTemp.Rows.Count > 0)
                        {
                            return GetEntityObject(dtTemp.Rows[0]);
                        }
                        else
                        {
                            return null;
                        }
                    return null;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ExceptionInfo)
            {
                throw new Exception(ExceptionInfo.Message);
            }
        }

		/// <summary>
		/// Sends the seven text fields, everything except Id, to InsertinBook and returns that
		/// helper's result unchanged. A null entity or an unresolved table name falls through to
		/// the final return 0, so callers cannot tell those two cases apart from the value alone.
		/// </summary>
		public int Insert(CLS_PDirectorio_Info PDirectorioInfo)
		{
			try
			{
				if( PDirectorioInfo != null)
				{
					List<CLS_FieldValues> ListFieldValues = new System.Collections.Generic.List<CLS_FieldValues>();
                    ListFieldValues.Add(new CLS_FieldValues("NivelDeEscalacion", PDirectorioInfo.NivelDeEscalacion, eBOOK.DataLayer.ModEnums.FieldType.TEXT));
                    ListFieldValues.Add(new CLS_FieldValues("ProfitCenterMX20", PDirectorioInfo.ProfitCenterMX20, eBOOK.DataLayer.ModEnums.FieldType.TEXT));
                    ListFieldValues.Add(new CLS_FieldValues("ProfitCenterMX16", PDirectorioInfo.ProfitCenterMX16, eBOOK.DataLayer.ModEnums.FieldType.TEXT));
                    ListFieldValues.Add(new CLS_FieldValues("Planta", PDirectorioInfo.Planta, eBOOK.DataLayer.ModEnums.FieldType.TEXT));
                    ListFieldValues.Add(new CLS_FieldValues("Contacto", PDirectorioInfo.Contacto, eBOOK.DataLayer.ModEnums.FieldType.TEXT));
                    ListFieldValues.Add(new CLS_FieldValues("Telefono", PDirectorioInfo.Telefono, eBOOK.DataLayer.ModEnums.FieldType.TEXT));
                    ListFieldValues.Add(new CLS_FieldValues("Correo", PDirectorioInfo.Correo, eBOOK.DataLayer.ModEnums.FieldType.TEXT));

                    eBOOK.DataLayer.CLS_MAESTRA HeaderTable = new eBOOK.DataLayer.CLS_MAESTRA();
                    HeaderTable.ConnectionString = ConnectionString;
                    // The name lookup only acts as a gate here, because InsertinBook receives
                    // BookName rather than the resolved name.
                    privateHeaderTableName = HeaderTable.GetHeaderTableName(BookName);
					if(!string.IsNullOrEmpty(privateHeaderTableName))
					{
						return LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.Functions.InsertinBook(CLS_PDirectorio_DAL.BookName, ListFieldValues, null, ConnectionString);
					}
				}
			}
			catch(Exception ExceptionInfo)
			{
				throw new Exception(ExceptionInfo.Message );
			}
			return 0;
		}

        /// <summary>
        /// Works like the entity overload, but reads the values straight from a DataRow by column
        /// name. A DBNull cell becomes an empty string through ToString instead of being skipped,
        /// and a row without one of the seven columns throws.
        /// </summary>
        public int Insert(DataRow nRow)
        {
            try
            {
                if (nRow != null)
                {
                    List<CLS_FieldValues> ListFieldValues = new System.Collections.Generic.List<CLS_FieldValues>();

                    ListFieldValues.Add(new CLS_FieldValues("NivelDeEscalacion", nRow["NivelDeEscalacion"].ToString(), eBOOK.DataLayer.ModEnums.FieldType.TEXT));
                    ListFieldValues.Add(new CLS_FieldValues("ProfitCenterMX20", nRow["ProfitCenterMX20"].ToString(), eBOOK.DataLayer.ModEnums.FieldType.TEXT));
                    ListFieldValues.Add(new CLS_FieldValues("ProfitCenterMX16", nRow["ProfitCenterMX16"].ToString(), eBOOK.DataLayer.ModEnums.FieldType.TEXT));
                    ListFieldValues.Add(new CLS_FieldValues("Planta", nRow["Planta"].ToString(), eBOOK.DataLayer.ModEnums.FieldType.TEXT));
                    ListFieldValues.Add(new CLS_FieldValues("Contacto", nRow["Contacto"].ToString(), eBOOK.DataLayer.ModEnums.FieldType.TEXT));
                    ListFieldValues.Add(new CLS_FieldValues("Telefono", nRow["Telefono"].ToString(), eBOOK.DataLayer.ModEnums.FieldType.TEXT));
                    ListFieldValues.Add(new CLS_FieldValues("Correo", nRow["Correo"].ToString(), eBOOK.DataLayer.ModEnums.FieldType.TEXT));

                    eBOOK.DataLayer.CLS_MAESTRA HeaderTable = new eBOOK.DataLayer.CLS_MAESTRA();
                    HeaderTable.ConnectionString = ConnectionString;
                    privateHeaderTableName = HeaderTable.GetHeaderTableName(BookName);
                    if (!string.IsNullOrEmpty(privateHeaderTableName))
                    {
                        return LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.Functions.InsertinBook(CLS_PDirectorio_DAL.BookName, ListFieldValues, null, ConnectionString);
                    }
                }
            }
            catch (Exception ExceptionInfo)
            {
                throw new Exception(ExceptionInfo.Message);
            }
            return 0;
        }

		/// <summary>
		/// Writes the seven text fields over the record whose Id matches PDirectorioInfo.Id,
		/// returning whatever UpdateinBook returns. A null entity or an unresolved table yields
		/// int.MinValue, unlike Insert, which yields 0 in the same situation.
		/// </summary>
		public int Update(CLS_PDirectorio_Info PDirectorioInfo)
		{
			try
			{
				if( PDirectorioInfo != null)
				{
					List<CLS_FieldValues> ListFieldValues = new System.Collections.Generic.List<CLS_FieldValues>();
                    ListFieldValues.Add(new CLS_FieldValues("NivelDeEscalacion", PDirectorioInfo.NivelDeEscalacion, eBOOK.DataLayer.ModEnums.FieldType.TEXT));
                    ListFieldValues.Add(new CLS_FieldValues("ProfitCenterMX20", PDirectorioInfo.ProfitCenterMX20, eBOOK.DataLayer.ModEnums.FieldType.TEXT));
                    ListFieldValues.Add(new CLS_FieldValues("ProfitCenterMX16", PDirectorioInfo.ProfitCenterMX16, eBOOK.DataLayer.ModEnums.FieldType.TEXT));
                    ListFieldValues.Add(new CLS_FieldValues("Planta", PDirectorioInfo.Planta, eBOOK.DataLayer.ModEnums.FieldType.TEXT));
                    ListFieldValues.Add(new CLS_FieldValues("Contacto", PDirectorioInfo.Contacto, eBOOK.DataLayer.ModEnums.FieldType.TEXT));
                    ListFieldValues.Add(new CLS_FieldValues("Telefono", PDirectorioInfo.Telefono, eBOOK.DataLayer.ModEnums.FieldType.TEXT));
                    ListFieldValues.Add(new CLS_FieldValues("Correo", PDirectorioInfo.Correo, eBOOK.DataLayer.ModEnums.FieldType.TEXT));
                    eBOOK.DataLayer.CLS_MAESTRA HeaderTable = new eBOOK.DataLayer.CLS_MAESTRA();
                    HeaderTable.ConnectionString = ConnectionString;
                    privateHeaderTableName = HeaderTable.GetHeaderTableName(BookName);
					if(!string.IsNullOrEmpty(privateHeaderTableName))
					{
						return LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.Functions.UpdateinBook(CLS_PDirectorio_DAL.BookName, ListFieldValues, null, PDirectorioInfo.Id, ConnectionString);
					}
				}
				return int.MinValue;
			}
			catch(Exception ExceptionInfo)
			{
				throw new Exception(ExceptionInfo.Message );
			}
		}

		/// <summary>
		/// Deletes by Id through ExecuteScalar and converts that call's result with
		/// Convert.ToInt32. When the table name cannot be resolved, nothing runs and int.MinValue
		/// is returned.
		/// </summary>
		public int Delete(int id)
		{
			try
			{
                eBOOK.DataLayer.CLS_MAESTRA HeaderTable = new eBOOK.DataLayer.CLS_MAESTRA();
                HeaderTable.ConnectionString = ConnectionString;
                privateHeaderTableName = HeaderTable.GetHeaderTableName(BookName);
				if(!string.IsNullOrEmpty(privateHeaderTableName))
				{
                    return Convert.ToInt32(DataAccess.SqlHelper.ExecuteScalar(string.Format("delete from {0} where Id = {1}", privateHeaderTableName, id), this.ConnectionString));
				}
                return int.MinValue;
            }
            catch (Exception ExceptionInfo)
            {
                throw new Exception(ExceptionInfo.Message);
            }
        }

        /// <summary>
        /// Removes every row of the resolved table in one statement. The resolved name is placed
        /// into the statement as returned, with no emptiness check first.
        /// </summary>
        public void TruncateBook()
        {
            try
            {
                eBOOK.DataLayer.CLS_MAESTRA HeaderTable = new eBOOK.DataLayer.CLS_MAESTRA();
                HeaderTable.ConnectionString = ConnectionString;
                privateHeaderTableName = HeaderTable.GetHeaderTableName(BookName);

                DataAccess.SqlHelper.ExecuteNonQuery(string.Format("truncate table {0}", privateHeaderTableName), this.ConnectionString);
            }
            catch (Exception ExceptionInfo)
            {
                throw new Exception(ExceptionInfo.Message);
            }
        }

        /// <summary>
        /// Returns the contacts of one escalation level for a company code and a ProfitCenterMX16
        /// value. Single quotes in the two strings are doubled and null strings become empty, so
        /// CompanyCode "A'B" with level 2 yields CompanyCode ='A''B' and NivelDeEscalacion = '2'.
        /// The level is compared as a quoted literal here.
        /// </summary>
        public DataTable CargarNivelesContactos(int NivelDeEscalacion, string CompanyCode, string PC)
        {
            string headerTableName = string.Empty;
            DataTable dtNivelesContacto = new DataTable();
            eBOOK.DataLayer.CLS_MAESTRA HeaderTable = new eBOOK.DataLayer.CLS_MAESTRA() { ConnectionString = this.ConnectionString };
            try
            {
                headerTableName = HeaderTable.GetHeaderTableName(CLS_PDirectorio_DAL.BookName);

                if (!string.IsNullOrEmpty(headerTableName))
                {
                    dtNivelesContacto = DataAccess.SqlHelper.ExecuteDatatable(string.Format("SELECT * FROM {0} WHERE CompanyCode ='{1}' and NivelDeEscalacion = '{2}' and ProfitCenterMX16 = '{3}'", new object[] { headerTableName, (CompanyCode ?? string.Empty).Replace("'", "''"), NivelDeEscalacion, (PC ?? string.Empty).Replace("'", "''") }), ConnectionString);
                }
                else
                {
                    // An unresolved table gives null, which differs from the empty DataTable
                    // returned when the query itself fails.
                    return null;
                }
            }
            catch
            {                
            }

            return dtNivelesContacto;
        }

        /// <summary>
        /// Uses the same filter as CargarNivelesContactos, but the level is written unquoted, for
        /// example NivelDeEscalacion =2. It likewise returns null when the table name is unresolved
        /// and an empty table when an exception is swallowed.
        /// </summary>
        public DataTable CargarListaContactosbyNiveles(int NivelDeEscalacion, string CompanyCode, string PC)
        {
            string headerTableName = string.Empty;
            DataTable dtNivelesContacto = new DataTable();
            eBOOK.DataLayer.CLS_MAESTRA HeaderTable = new eBOOK.DataLayer.CLS_MAESTRA() { ConnectionString = this.ConnectionString };
            try
            {
                headerTableName = HeaderTable.GetHeaderTableName(CLS_PDirectorio_DAL.BookName);

                if (!string.IsNullOrEmpty(headerTableName))
                {
                    dtNivelesContacto = DataAccess.SqlHelper.ExecuteDatatable(string.Format("SELECT * FROM {0} WHERE NivelDeEscalacion ={1} and CompanyCode = '{2}' AND ProfitCenterMX16 = '{3}'", new object[] { headerTableName, NivelDeEscalacion, (CompanyCode ?? string.Empty).Replace("'", "''"), (PC ?? string.Empty).Replace("'", "''") }), ConnectionString);
                }
                else
                {
                    return null;
                }
            }
            catch
            {
            }

            return dtNivelesContacto;
        }

		#endregion
	}
}
