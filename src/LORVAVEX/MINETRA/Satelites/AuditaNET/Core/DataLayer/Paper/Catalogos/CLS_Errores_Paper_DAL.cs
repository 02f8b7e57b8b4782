/*
 * Reads and writes records of the "Errores_Paper" book, whose entities carry Id, Clave,
 * Descripcion and Motivo. Each public method first asks CLS_MAESTRA for the book's header table
 * name. When that name is empty it does nothing more and returns null, 0 or an empty table
 * instead. Reads run SQL against the header table through SqlHelper and turn the first row into an
 * entity with Mapping, while writes pass a list of column/value pairs to the eBOOK InsertinBook
 * and UpdateinBook functions. ConnectionString must hold a value before any call, since every
 * query and write uses it.
 */
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using System;
using System.Collections.Generic;
using System.Data;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.PROCNASA.GLOBAL;
using TS_Book = LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.Functions;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper.Catalogos;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Paper.Catalogos
{
    public class CLS_Errores_Paper_DAL
    {
        /// <summary>
        /// Book name given to CLS_MAESTRA to resolve the header table, and to the eBOOK functions
        /// on insert and update.
        /// </summary>
        public const string BookName = "Errores_Paper";
        private string _Connectionstring;
        /// <summary>
        /// Each public method reassigns this before use, so it holds the header table found by the
        /// latest call.
        /// </summary>
        string m_HeaderTable = string.Empty;

        /// <summary>
        /// When CONFIG.SystemConnectionString is null or empty, ConnectionString stays null and the
        /// caller has to set it.
        /// </summary>
        public CLS_Errores_Paper_DAL()
        {
            if (!(string.IsNullOrEmpty(CONFIG.SystemConnectionString)))
                ConnectionString = CONFIG.SystemConnectionString;
        }

        public string ConnectionString
        {
            get { return _Connectionstring; }
            set { _Connectionstring = value; }
        }

        /// <summary>
        /// Returns the row whose Id matches, or null when the header table name is empty or no row
        /// matches; only the first returned row is mapped.
        /// </summary>
        public CLS_Errores_Paper_Info GetEntityObject(int Id)
        {
            CLS_MAESTRA oMaestro = new CLS_MAESTRA() { ConnectionString = this.ConnectionString };
            m_HeaderTable = oMaestro.GetHeaderTableName(BookName);
            if (!string.IsNullOrEmpty(m_HeaderTable))
            {
                DataTable dt = SqlHelper.ExecuteDatatable(String.Format("SELECT  * FROM {0} WHERE Id = {1}", m_HeaderTable, Id), this.ConnectionString);
                if (dt != null && dt.Rows.Count > 0)
                    return Mapping(dt.Rows[0]);
            }
            return null;
        }

        /// <summary>
        /// A null row throws ArgumentNullException. Text columns go through ToString, so a DBNull
        /// value becomes an empty string, while a DBNull Id makes Convert.ToInt32 throw.
        /// </summary>
        private CLS_Errores_Paper_Info Mapping(DataRow row)
        {
            if (row != null)
            {
                CLS_Errores_Paper_Info oObject = new CLS_Errores_Paper_Info();
                oObject.Id = Convert.ToInt32(row["Id"]);
                oObject.Clave = row["Clave"].ToString();
                oObject.Descripcion = row["Descripcion"].ToString();
                oObject.Motivo = row["Motivo"].ToString();
                
                return oObject;
            }
            else
                throw new ArgumentNullException("row");
        }

        /// <summary>
        /// Only the three text columns are sent and Id is left to InsertinBook; the result is what
        /// InsertinBook returns, or 0 when the entity is null or the header table name is empty.
        /// </summary>
        public int Insert(CLS_Errores_Paper_Info Errores_Paper_)
        {
            try
            {
                 if (Errores_Paper_ != null)
                {
                    List<CLS_FieldValues> values = new List<CLS_FieldValues>();

                    values.Add(new CLS_FieldValues("Clave", Errores_Paper_.Clave, 0));
                    values.Add(new CLS_FieldValues("Descripcion", Errores_Paper_.Descripcion, 0));
                    values.Add(new CLS_FieldValues("Motivo", Errores_Paper_.Motivo, 0));

                    CLS_MAESTRA oMaestro = new CLS_MAESTRA();
                    oMaestro.ConnectionString = this.ConnectionString;
                    m_HeaderTable = oMaestro.GetHeaderTableName(BookName);
                    if(!string.IsNullOrEmpty(m_HeaderTable))
                        return TS_Book.InsertinBook(BookName, values, null, this.ConnectionString);
                }
            }
            catch (Exception err)
            {
                // Callers receive a plain Exception that carries only the message of the caught
                // one.
                throw new Exception(err.Message);
            }
            return 0;
        }

        /// <summary>
        /// Sends the same three columns as Insert and passes the entity's Id to UpdateinBook to
        /// pick the record; returns 0 for a null entity or an empty header table name.
        /// </summary>
        public int Update(CLS_Errores_Paper_Info Errores_Paper_)
        {
            try
            {
                if (Errores_Paper_ != null)
                {
                    List<CLS_FieldValues> values = new List<CLS_FieldValues>();
                    values.Add(new CLS_FieldValues("Clave", Errores_Paper_.Clave, 0));
                    values.Add(new CLS_FieldValues("Descripcion", Errores_Paper_.Descripcion, 0));
                    values.Add(new CLS_FieldValues("Motivo", Errores_Paper_.Motivo, 0));

                    CLS_MAESTRA oMaestro = new CLS_MAESTRA();
                    oMaestro.ConnectionString = this.ConnectionString;
                    m_HeaderTable = oMaestro.GetHeaderTableName(BookName);
                    if (!string.IsNullOrEmpty(m_HeaderTable))
                        return TS_Book.UpdateinBook(BookName, values, null, Errores_Paper_.Id, this.ConnectionString);
                }
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
            return 0;
        }

        /// <summary>
        /// Returns 1 when at least one row has the given Clave and 0 otherwise, including when the
        /// header table name is empty.
        /// </summary>
        public int ValidarErrores(string Clave)
        {
            CLS_MAESTRA oMaestro = new CLS_MAESTRA() { ConnectionString = this.ConnectionString };
            m_HeaderTable = oMaestro.GetHeaderTableName(BookName);
            if (!string.IsNullOrEmpty(m_HeaderTable))
            {
                // A null Clave is searched as an empty string, and single quotes are doubled so
                // the value stays one SQL literal, e.g. A'1 is sent as 'A''1'.
                DataTable dt = SqlHelper.ExecuteDatatable(string.Format("Select Id From {0} where Clave = '{1}'", m_HeaderTable, (Clave ?? string.Empty).Replace("'", "''")), this.ConnectionString);
                if (dt != null && dt.Rows.Count > 0)
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Uses the same quoting as ValidarErrores; if several rows share the Clave only the first
        /// returned one is mapped, and null comes back when none match.
        /// </summary>
        public CLS_Errores_Paper_Info GetEntityObject(string Clave)
        {
            CLS_MAESTRA oMaestro = new CLS_MAESTRA() { ConnectionString = this.ConnectionString };
            m_HeaderTable = oMaestro.GetHeaderTableName(BookName);
            if (!string.IsNullOrEmpty(m_HeaderTable))
            {
                DataTable dt = SqlHelper.ExecuteDatatable(String.Format("SELECT  * FROM {0} WHERE Clave = '{1}'", m_HeaderTable, (Clave ?? string.Empty).Replace("'", "''")), this.ConnectionString);
                if (dt != null && dt.Rows.Count > 0)
                    return Mapping(dt.Rows[0]);
            }
            return null;
        }

        /// <summary>
        /// Returns every row and column of the header table, or an empty DataTable rather than null
        /// when the header table name is empty.
        /// </summary>
        public DataTable AyudaErrores()
        {
            try
            {
                CLS_MAESTRA oMaestro = new CLS_MAESTRA();
                oMaestro.ConnectionString = this.ConnectionString;
                m_HeaderTable = oMaestro.GetHeaderTableName(BookName);
                if (!string.IsNullOrEmpty(m_HeaderTable))
                    return SqlHelper.ExecuteDatatable(String.Format("SELECT * FROM {0}", m_HeaderTable), this.ConnectionString);
                    
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
            return new DataTable();
        }

    }
}
