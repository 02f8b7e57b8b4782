/*
 * Maintains the "ExcluirComplementosPaper" book, whose entities hold Id, DoctoPago39 and Motivo,
 * and builds listings from its header table. Each public method asks CLS_MAESTRA for the book's
 * header table name first. When that name is empty the method returns null, 0 or int.MinValue,
 * depending on the method. Single-record reads, the DoctoPago39 check, listings and deletes run
 * SQL through SqlHelper, while inserts and updates go through the eBOOK InsertinBook and
 * UpdateinBook functions with a list of column/value pairs. GetTableDetalle also resolves the
 * "Factura" book's header table and joins it in. ConnectionString must be set before any call.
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
using System.Text;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Paper.Catalogos
{
    public class CLS_ExcluirComplementosPaper_DAL
    {
        /// <summary>
        /// Book name used to resolve the header table and passed to the eBOOK insert and update
        /// functions.
        /// </summary>
        public const string BookName = "ExcluirComplementosPaper";
        private string _Connectionstring;
        /// <summary>
        /// Each public method reassigns this before use, so it holds the header table of the latest
        /// call.
        /// </summary>
        string m_HeaderTable = string.Empty;
        /// <summary>
        /// ConnectionString is left null when CONFIG.SystemConnectionString is null or empty, and
        /// the caller must then set it.
        /// </summary>
        public CLS_ExcluirComplementosPaper_DAL()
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
        /// Returns the entity for the given Id, or null when the header table name is empty or no
        /// row matches; only the first returned row is mapped.
        /// </summary>
        public CLS_ExcluirComplementosPaper_Info GetEntityObject(int Id)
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
        /// A null row throws ArgumentNullException; DoctoPago39 and Motivo go through ToString, so
        /// a DBNull value becomes an empty string.
        /// </summary>
        private CLS_ExcluirComplementosPaper_Info Mapping(DataRow row)
        {
            if (row != null)
            {
                CLS_ExcluirComplementosPaper_Info oObject = new CLS_ExcluirComplementosPaper_Info();
                oObject.Id = Convert.ToInt32(row["Id"]);
                oObject.DoctoPago39 = row["DoctoPago39"].ToString();
                oObject.Motivo = row["Motivo"].ToString();
                
                return oObject;
            }
            else
                throw new ArgumentNullException("row");
        }

        /// <summary>
        /// Sends DoctoPago39 and Motivo only; returns InsertinBook's result, or 0 for a null entity
        /// or an empty header table name.
        /// </summary>
        public int Insert(CLS_ExcluirComplementosPaper_Info ExcluirComplementosPaper)
        {
            try
            {
                if (ExcluirComplementosPaper != null)
                {
                    List<CLS_FieldValues> values = new List<CLS_FieldValues>();
                    
                    values.Add(new CLS_FieldValues("DoctoPago39", ExcluirComplementosPaper.DoctoPago39, 0));
                    values.Add(new CLS_FieldValues("Motivo", ExcluirComplementosPaper.Motivo, 0));

                    CLS_MAESTRA oMaestro = new CLS_MAESTRA();
                    oMaestro.ConnectionString = this.ConnectionString;
                    m_HeaderTable = oMaestro.GetHeaderTableName(BookName);
                    if (!string.IsNullOrEmpty(m_HeaderTable))
                        return TS_Book.InsertinBook(BookName, values, null, this.ConnectionString);
                }
            }
            catch (Exception err)
            {
                // The rethrown Exception keeps only the caught one's message.
                throw new Exception(err.Message);
            }
            return 0;
        }

        /// <summary>
        /// Identifies the record by the entity's Id passed to UpdateinBook; 0 comes back for a null
        /// entity or an empty header table name.
        /// </summary>
        public int Update(CLS_ExcluirComplementosPaper_Info ExcluirComplementosPaper)
        {
            try
            {
                if (ExcluirComplementosPaper != null)
                {
                    List<CLS_FieldValues> values = new List<CLS_FieldValues>();
                    values.Add(new CLS_FieldValues("DoctoPago39", ExcluirComplementosPaper.DoctoPago39, 0));
                    values.Add(new CLS_FieldValues("Motivo", ExcluirComplementosPaper.Motivo, 0));

                    CLS_MAESTRA oMaestro = new CLS_MAESTRA();
                    oMaestro.ConnectionString = this.ConnectionString;
                    m_HeaderTable = oMaestro.GetHeaderTableName(BookName);
                    if (!string.IsNullOrEmpty(m_HeaderTable))
                        return TS_Book.UpdateinBook(BookName, values, null, ExcluirComplementosPaper.Id, this.ConnectionString);
                }
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
            return 0;
        }

        /// <summary>
        /// Has three outcomes. It returns the Id of a row with this DoctoPago39, 0 when none
        /// exists, or int.MinValue when the header table name is empty. Callers can therefore tell
        /// a missing record from a missing table.
        /// </summary>
        public int VerificarDoctoPago39(string DoctoPago39)
        {
            int Id = 0;
            try
            {
                CLS_MAESTRA oMaestro = new CLS_MAESTRA();
                oMaestro.ConnectionString = this.ConnectionString;
                m_HeaderTable = oMaestro.GetHeaderTableName(BookName);
                if (!string.IsNullOrEmpty(m_HeaderTable))
                {
                    // A null argument becomes an empty string and single quotes are doubled before
                    // the value goes into the literal; top 1 limits the result to one row, so the
                    // loop assigns Id once.
                    var table = SqlHelper.ExecuteDatatable(string.Format("Select top 1 Id From {0} where DoctoPago39 = '{1}'", m_HeaderTable, (DoctoPago39 ?? string.Empty).Replace("'", "''")), this.ConnectionString);
                    if (table.Rows.Count > 0)
                    {
                        foreach (DataRow row in table.Rows)
                        {
                            Id = Convert.ToInt32(row["Id"]);
                        }
                        return Id;
                    }
                    else
                        return 0;
                }
                else
                    return int.MinValue;
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// Returns all rows of the header table, or null (not an empty table) when the header table
        /// name is empty.
        /// </summary>
        public DataTable GetTableEncabezado()
        {
            try
            {
                CLS_MAESTRA oMaestro = new CLS_MAESTRA();
                oMaestro.ConnectionString = this.ConnectionString;
                m_HeaderTable = oMaestro.GetHeaderTableName(BookName);
                if (!string.IsNullOrEmpty(m_HeaderTable))
                    return SqlHelper.ExecuteDatatable(String.Format("SELECT * FROM {0}", m_HeaderTable), this.ConnectionString);
                else
                    return null;
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }
        /// <summary>
        /// Lists this book's header rows (alias c) with UUID, Folio and Cantidad under _Pago
        /// aliases, the joined IdEncabezado and DoctoPago39. Rows whose DoctoPago39 appears in the
        /// ExcluirComplementosPaper table are left out. Null comes back when this book's header
        /// table name is empty.
        /// </summary>
        public DataTable GetTableDetalle()
        {
            try
            {
                StringBuilder SB = new StringBuilder();
                CLS_MAESTRA oMaestro = new CLS_MAESTRA();
                oMaestro.ConnectionString = this.ConnectionString;
                m_HeaderTable = oMaestro.GetHeaderTableName(BookName);
                // Header table of the "Factura" book; when this name is empty the join falls back
                // to a table literally named Factura.
                string m_Facturas = oMaestro.GetHeaderTableName("Factura");
                if (!string.IsNullOrEmpty(m_HeaderTable))
                {
                    SB.AppendLine("SELECT");
                    SB.AppendLine(string.Format(@"c.UUID as 'UUID_Pago', 
                        c.Folio as 'Folio_Pago',  
                        c.Cantidad as 'Cantidad_Pago', 
                        f.IdEncabezado as 'UUIF_Factura', 
                        c.DoctoPago39", m_Facturas));
                    SB.AppendLine(string.Format("FROM {0} c", m_HeaderTable));
                    // The left join keeps c rows that have no Factura row with IdComplemento equal
                    // to c.IdEncabezado, and their f column comes back null; the NOT IN subquery
                    // reads the table named ExcluirComplementosPaper directly with nolock.
                    SB.AppendLine(string.Format("Left Join {0} f on c.IdEncabezado = f.IdComplemento WHERE c.DoctoPago39 NOT IN(SELECT EC.DOCTOPAGO39 FROM [ExcluirComplementosPaper] EC with(nolock))", string.IsNullOrEmpty(m_Facturas) ? "Factura" : m_Facturas));
                    return SqlHelper.ExecuteDatatable(SB.ToString(), this.ConnectionString);
                }
                else
                    return null;
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// Deletes the row with the given Id and returns the count SqlHelper.ExecuteNonQuery
        /// reports, or int.MinValue when the header table name is empty, a value no row count can
        /// equal.
        /// </summary>
        public int Delete(int id)
        {
            try
            {
                CLS_MAESTRA oMaestro = new CLS_MAESTRA();
                oMaestro.ConnectionString = this.ConnectionString;
                m_HeaderTable = oMaestro.GetHeaderTableName(BookName);
                if (!string.IsNullOrEmpty(m_HeaderTable))
                    return SqlHelper.ExecuteNonQuery(String.Format("DELETE FROM {0} WHERE Id = {1}", m_HeaderTable, id), this.ConnectionString);
                else
                    return int.MinValue;
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }

    }
}
