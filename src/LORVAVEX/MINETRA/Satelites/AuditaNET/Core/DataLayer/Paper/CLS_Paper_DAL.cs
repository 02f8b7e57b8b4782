/*
 * Reads and writes the records of the book named by BookName. CLS_MAESTRA turns a book name into
 * its header table, and SqlHelper runs query text built from templates fetched with
 * CoreFunctions.getGlobalVariable or StringResources.a. Most methods follow the same path: create
 * a CLS_MAESTRA, give it this instance's ConnectionString, resolve the header table, and run a
 * query only when that name is non-empty; otherwise they return null, 0, int.MinValue or an empty
 * table. Rows become entities through GetEntityObject(DataRow), and Insert and Update turn an
 * entity or DataRow into a CLS_FieldValues list for Functions.InsertinBook or UpdateinBook. Other
 * methods read spreadsheets through Excel interop and OLE DB, or write stored XML to temporary
 * files and read it back into DataSets to rebuild related-document rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.IO;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.PROCNASA.GLOBAL;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using System.Data.Sql;
using System.Xml; 
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Paper  
{
    /// <summary>
    /// Holds no data between calls apart from the connection string and the last resolved table
    /// name, so each public method does its own table lookup before it touches the database.
    /// </summary>
    public class CLS_Paper_DAL
    {
        #region Books

        /// <summary>
        /// Book name passed to CLS_MAESTRA.GetHeaderTableName and to Functions.InsertinBook and
        /// UpdateinBook. The table is looked up from this name on every call and never cached, so a
        /// table created or renamed while the program runs is picked up by the next call.
        /// </summary>
        public const string BookName = "MaestraSAP";

        #endregion Books
        #region Attributes

        /// <summary>
        /// Backing store for ConnectionString. It stays null when CONFIG.SystemConnectionString is
        /// empty at construction and nobody assigns the property.
        /// </summary>
        private string _ConnectionString;
        /// <summary>
        /// Shared instance state that most methods overwrite with the table they just resolved. It
        /// only ever holds the table of the most recent such call. GetEntityObject(int),
        /// ReportePaper, ReportePaper02 and the related-document methods use locals instead and
        /// leave it as it was. GetTempletePaper stores a table from a different book here.
        /// </summary>
        private string headerTableName = string.Empty;

        #endregion Attributes
        #region Constructor

        /// <summary>
        /// Copies the global connection string only when it is non-empty, so a blank setting leaves
        /// ConnectionString null rather than empty. Callers can still assign the property
        /// afterwards, before the first query.
        /// </summary>
        public CLS_Paper_DAL()
        {
            if (!string.IsNullOrEmpty(CONFIG.SystemConnectionString))
            {
                ConnectionString = CONFIG.SystemConnectionString;
            }
        }

        #endregion Constructor
        #region Properties

        /// <summary>
        /// Connection string handed to every CLS_MAESTRA lookup (except the one in
        /// CorreccionDocRel) and to most SqlHelper calls. Nothing is derived from it ahead of time,
        /// so changing it between calls redirects the calls that follow. ReportePaper and
        /// ReportePaper02 go to CONFIG.SystemConnectionString instead.
        /// </summary>
        public string ConnectionString
        {
            get { return _ConnectionString; }
            set { _ConnectionString = value; }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted literal in a formatted
        /// command: the text O'Neil becomes O''Neil and '' becomes ''''. Null stays null, and
        /// string.Format renders a null argument as an empty string. Table names, ids, ints and
        /// decimals are formatted into queries without passing through here.
        /// </summary>
        private static string EscaparTexto(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }

        /// <summary>
        /// Obtiene un objeto del tipo PaperInfo, ontenidos a partir de un DataRow.
        /// </summary>
        /// <param name="row">Datarow con los datos del objeto.</param>
        /// <returns>Objeto del tipo PaperInfo.</returns>
        public EntityObjects.Paper.CLS_Paper_Info GetEntityObject(System.Data.DataRow row)
        {
            // Copies each column only when it is not DBNull, so a null column leaves that property
            // at whatever CLS_Paper_Info's constructor set. Column names come from
            // CoreFunctions.getGlobalVariable with one key per property. A key that resolves to a
            // name missing from the row's table makes the DataRow indexer throw ArgumentException,
            // and the catch below turns that into a plain Exception.
            try
            {
                EntityObjects.Paper.CLS_Paper_Info p = new EntityObjects.Paper.CLS_Paper_Info();

                // Convert.ToInt32 accepts int, long, decimal or numeric text. A decimal is rounded
                // to the nearest integer with ties going to the even one, so 12.5 becomes 12 and
                // 13.5 becomes 14.
                if (row[CoreFunctions.getGlobalVariable("_ID")] != DBNull.Value)
                {
                    p.Id = System.Convert.ToInt32(row[CoreFunctions.getGlobalVariable("_ID")]);
                }
                if (row[CoreFunctions.getGlobalVariable("_DocumentCode")] != DBNull.Value)
                {
                    p.DocumentCode = row[CoreFunctions.getGlobalVariable("_DocumentCode")].ToString();
                }
                // A date column gets two checks. DBNull leaves the property untouched, while a
                // non-null value whose text is empty sets DateTime.MinValue. Any other value goes
                // through Convert.ToDateTime, which parses a string with the current culture and
                // takes a DateTime as it is.
                if (row[CoreFunctions.getGlobalVariable("_ReceptionDate")] != DBNull.Value)
                {
                    if (!string.IsNullOrEmpty(row[CoreFunctions.getGlobalVariable("_ReceptionDate")].ToString()))
                    {
                        p.ReceptionDate = System.Convert.ToDateTime(row[CoreFunctions.getGlobalVariable("_ReceptionDate")]);
                    }
                    else
                    {
                        p.ReceptionDate = DateTime.MinValue;
                    }
                }
                // BatchNumber is read as an int here but is sent back as FieldType.Decimal by
                // Insert and Update, so a stored fraction is rounded as in the Id case above.
                if (row[CoreFunctions.getGlobalVariable("_BatchNumber")] != DBNull.Value)
                {
                    p.BatchNumber = System.Convert.ToInt32(row[CoreFunctions.getGlobalVariable("_BatchNumber")]);
                }
                if (row[CoreFunctions.getGlobalVariable("_CompanyCode")] != DBNull.Value)
                {
                    p.CompanyCode = row[CoreFunctions.getGlobalVariable("_CompanyCode")].ToString();
                }
                if (row[CoreFunctions.getGlobalVariable("_CompanyName")] != DBNull.Value)
                {
                    p.CompanyName = row[CoreFunctions.getGlobalVariable("_CompanyName")].ToString();
                }
                if (row[CoreFunctions.getGlobalVariable("_CompanyRFC")] != DBNull.Value)
                {
                    p.CompanyRFC = row[CoreFunctions.getGlobalVariable("_CompanyRFC")].ToString();
                }
                if (row[CoreFunctions.getGlobalVariable("_CustomerNumber")] != DBNull.Value)
                {
                    p.CustomerNumber = row[CoreFunctions.getGlobalVariable("_CustomerNumber")].ToString();
                }
                if (row[CoreFunctions.getGlobalVariable("_CustomerName")] != DBNull.Value)
                {
                    p.CustomerName = row[CoreFunctions.getGlobalVariable("_CustomerName")].ToString();
                }
                if (row[CoreFunctions.getGlobalVariable("_CustomerRFC")] != DBNull.Value)
                {
                    p.CustomerRFC = row[CoreFunctions.getGlobalVariable("_CustomerRFC")].ToString();
                }
                if (row[CoreFunctions.getGlobalVariable("_VendorNumber")] != DBNull.Value)
                {
                    p.VendorNumber = row[CoreFunctions.getGlobalVariable("_VendorNumber")].ToString();
                }
                if (row[CoreFunctions.getGlobalVariable("_VendorName")] != DBNull.Value)
                {
                    p.VendorName = row[CoreFunctions.getGlobalVariable("_VendorName")].ToString();
                }
                if (row[CoreFunctions.getGlobalVariable("_VendorRFC")] != DBNull.Value)
                {
                    p.VendorRFC = row[CoreFunctions.getGlobalVariable("_VendorRFC")].ToString();
                }
                if (row[CoreFunctions.getGlobalVariable("_CfdiDocumentType")] != DBNull.Value)
                {
                    p.CfdiDocumentType = row[CoreFunctions.getGlobalVariable("_CfdiDocumentType")].ToString();
                }
                if (row[CoreFunctions.getGlobalVariable("_CfdiUUID")] != DBNull.Value)
                {
                    p.CfdiUUID = row[CoreFunctions.getGlobalVariable("_CfdiUUID")].ToString();
                }
                // Amounts travel through text: the cell value is formatted with ToString() and
                // parsed back by decimal.Parse in the current culture. A numeric column
                // round-trips unchanged, for example 1234.50 stays 1234.50. Text stored with a
                // currency symbol or in another culture's format throws FormatException.
                if (row[CoreFunctions.getGlobalVariable("_CfdiMontoTotal")] != DBNull.Value)
                {
                    p.CfdiMontoTotal = decimal.Parse(row[CoreFunctions.getGlobalVariable("_CfdiMontoTotal")].ToString());
                }
                if (row[CoreFunctions.getGlobalVariable("_CfdiMoneda")] != DBNull.Value)
                {
                    p.CfdiMoneda = row[CoreFunctions.getGlobalVariable("_CfdiMoneda")].ToString();
                }
                // Exchange rate uses the same text round trip as the amounts, so its precision is
                // whatever the stored value's ToString() shows.
                if (row[CoreFunctions.getGlobalVariable("_CfdiTipodeCambio")] != DBNull.Value)
                {
                    p.CfdiTipodeCambio = decimal.Parse(row[CoreFunctions.getGlobalVariable("_CfdiTipodeCambio")].ToString());
                }
                // CfdiTaxCode is read as an int, although Insert and Update tag it as
                // FieldType.Decimal when they write it back.
                if (row[CoreFunctions.getGlobalVariable("_CfdiTaxCode")] != DBNull.Value)
                {
                    p.CfdiTaxCode = System.Convert.ToInt32(row[CoreFunctions.getGlobalVariable("_CfdiTaxCode")]);
                }
                if (row[CoreFunctions.getGlobalVariable("_CfdiPaymentTerms")] != DBNull.Value)
                {
                    p.CfdiPaymentTerms = row[CoreFunctions.getGlobalVariable("_CfdiPaymentTerms")].ToString();
                }
                if (row[CoreFunctions.getGlobalVariable("_CfdiNumRegistroSAP")] != DBNull.Value)
                {
                    p.CfdiNumRegistroSAP = row[CoreFunctions.getGlobalVariable("_CfdiNumRegistroSAP")].ToString();
                }
                // Same two-step date rule as ReceptionDate: DBNull keeps the current value, and
                // empty text becomes DateTime.MinValue.
                if (row[CoreFunctions.getGlobalVariable("_CfdiFechaRegistroSAP")] != DBNull.Value)
                {
                    if (!string.IsNullOrEmpty(row[CoreFunctions.getGlobalVariable("_CfdiFechaRegistroSAP")].ToString()))
                    {
                        p.CfdiFechaRegistroSAP = System.Convert.ToDateTime(row[CoreFunctions.getGlobalVariable("_CfdiFechaRegistroSAP")]);
                    }
                    else
                    {
                        p.CfdiFechaRegistroSAP = DateTime.MinValue;
                    }
                }
                // The property and key names keep the spelling PaymentBanckName; both must stay in
                // step with the global variable key for the column to be found.
                if (row[CoreFunctions.getGlobalVariable("_PaymentBanckName")] != DBNull.Value)
                {
                    p.PaymentBanckName = row[CoreFunctions.getGlobalVariable("_PaymentBanckName")].ToString();
                }
                if (row[CoreFunctions.getGlobalVariable("_PaymentUUID")] != DBNull.Value)
                {
                    p.PaymentUUID = row[CoreFunctions.getGlobalVariable("_PaymentUUID")].ToString();
                }
                if (row[CoreFunctions.getGlobalVariable("_PaymentMontoTotal")] != DBNull.Value)
                {
                    p.PaymentMontoTotal = decimal.Parse(row[CoreFunctions.getGlobalVariable("_PaymentMontoTotal")].ToString());
                }
                if (row[CoreFunctions.getGlobalVariable("_PaymentMoneda")] != DBNull.Value)
                {
                    p.PaymentMoneda = row[CoreFunctions.getGlobalVariable("_PaymentMoneda")].ToString();
                }
                if (row[CoreFunctions.getGlobalVariable("_PaymentTipodeCambio")] != DBNull.Value)
                {
                    p.PaymentTipodeCambio = decimal.Parse(row[CoreFunctions.getGlobalVariable("_PaymentTipodeCambio")].ToString());
                }
                if (row[CoreFunctions.getGlobalVariable("_PaymentNumRegistroSAP")] != DBNull.Value)
                {
                    p.PaymentNumRegistroSAP = row[CoreFunctions.getGlobalVariable("_PaymentNumRegistroSAP")].ToString();
                }
                // Payment registration date follows the same DBNull and empty-text rule as the
                // other two dates.
                if (row[CoreFunctions.getGlobalVariable("_PaymentFechaRegistroSAP")] != DBNull.Value)
                {
                    if (!string.IsNullOrEmpty(row[CoreFunctions.getGlobalVariable("_PaymentFechaRegistroSAP")].ToString()))
                    {
                        p.PaymentFechaRegistroSAP = System.Convert.ToDateTime(row[CoreFunctions.getGlobalVariable("_PaymentFechaRegistroSAP")]);
                    }
                    else
                    {
                        p.PaymentFechaRegistroSAP = DateTime.MinValue;
                    }
                }
                // The last three fields are plain text copies. Insert and Update read them back
                // through ToString(), so callers that fill entities by hand must set them as well.
                if (row[CoreFunctions.getGlobalVariable("_ProfitCenter")] != DBNull.Value)
                {
                    p.ProfitCenter = row[CoreFunctions.getGlobalVariable("_ProfitCenter")].ToString();
                }
                if (row[CoreFunctions.getGlobalVariable("_InvoiceDocNum")] != DBNull.Value)
                {
                    p.InvoiceDocNum = row[CoreFunctions.getGlobalVariable("_InvoiceDocNum")].ToString();
                }
                if (row[CoreFunctions.getGlobalVariable("_MotivoCambio")] != DBNull.Value)
                {
                    p.MotivoCambio = row[CoreFunctions.getGlobalVariable("_MotivoCambio")].ToString();
                }
                // Only columns that are present and non-null have been copied, so callers cannot
                // tell a missing value from a default one by looking at the entity.
                return p;
            }
            catch (Exception ex)
            {
                // Only the message is carried over: the original exception type, inner exception
                // and stack trace do not reach the caller. Most methods below handle errors the
                // same way.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Obtiene un registro de la maestra por su id.
        /// </summary>
        /// <param name="id">Id del registro de la maestra.</param>
        /// <returns>Objeto con la información del registro.</returns>
        public EntityObjects.Paper.CLS_Paper_Info GetEntityObject(int id)
        {
            // Loads one record by id and maps it with the DataRow overload. It returns null both
            // when the book has no header table and when no row matches.
            try
            {
                // A local with the same name as the field hides it, so this lookup leaves the
                // shared headerTableName untouched.
                string headerTableName = string.Empty;
                EntityObjects.Paper.CLS_Paper_Info paper = new EntityObjects.Paper.CLS_Paper_Info();
                // A new CLS_MAESTRA is built on every call and given this instance's connection
                // string before the lookup, because the lookup itself goes to the database.
                CLS_MAESTRA maestraDB = new CLS_MAESTRA();
                maestraDB.ConnectionString = ConnectionString;
                headerTableName = maestraDB.GetHeaderTableName(BookName);

                if (!string.IsNullOrEmpty(headerTableName))
                {
                    // The _Q.GetEntityObject template receives the table as {0} and the id as {1}.
                    // The id is an int, so it is formatted as plain digits, such as 42.
                    DataTable dt = SqlHelper.ExecuteDatatable(string.Format(CoreFunctions.getGlobalVariable("_Q.GetEntityObject"), headerTableName, id), ConnectionString);
                    if (dt != null)
                    {
                        // Only the first row is mapped. If the query returns more than one row,
                        // the rest are dropped without notice.
                        if (dt.Rows.Count > 0)
                        {
                            return GetEntityObject(dt.Rows[0]);
                        }
                    }

                    // Reached when SqlHelper returns null or an empty table, so callers must check
                    // for null before using the result.
                    return null;

                }
                else
                {
                    // A missing header table gives the same null as a missing row, so callers
                    // cannot tell the two cases apart.
                    return null;
                }


            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Runs the stored procedure SP_RP_CFDPaper in the database named by CONFIG.bd_SIC, passing
        /// all seven arguments as named parameters. The header table lookup only decides whether
        /// the call happens: its name is not passed to the procedure, and a missing table returns
        /// null without running it. The arguments go in as strings, so any conversion to dates
        /// happens inside the procedure.
        /// </summary>
        public System.Data.DataTable ReportePaper(string CampoFecha, string FechaInicial, string FechaFinal, string RFC, string UUID, string NumRef, string TipoReporte)
        {
            try
            {
                Hashtable Parametros;
                DataTable Resultado;
                CLS_Paper_Info row = new CLS_Paper_Info();
                CLS_MAESTRA maestraDB = new CLS_MAESTRA();
                maestraDB.ConnectionString = ConnectionString;
                string TableCFDSAP = maestraDB.GetHeaderTableName(BookName);
                if (!string.IsNullOrEmpty(TableCFDSAP))
                {
                    // Parameter names must match the procedure's own names, including the @
                    // prefix. A null argument is added to the table as null, and how it is sent is
                    // up to SqlHelper.
                    Parametros = new System.Collections.Hashtable();
                    Parametros.Add("@FechaInicial", FechaInicial);
                    Parametros.Add("@FechaFinal", FechaFinal);
                    Parametros.Add("@CampoFecha", CampoFecha);
                    Parametros.Add("@RFC", RFC);
                    Parametros.Add("@UUID", UUID);
                    Parametros.Add("@NumRef", NumRef);
                    Parametros.Add("@TipoReporte", TipoReporte);
                    // The procedure name is qualified with CONFIG.bd_SIC and .dbo, and the call
                    // uses CONFIG.SystemConnectionString rather than ConnectionString, so setting
                    // the property on this instance does not redirect this call.
                    Resultado = SqlHelper.GetTableFromStoredProcedure(CONFIG.bd_SIC + ".dbo.SP_RP_CFDPaper", Parametros, CONFIG.SystemConnectionString);
                    return Resultado;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Obtener el Resumen de IVA
        /// </summary>
        /// <param name="CampoFecha"></param>
        /// <param name="FechaInicial"></param>
        /// <param name="FechaFinal"></param>
        /// <param name="Status"></param>
        /// <param name="Tipo"></param>
        /// <returns></returns>
        public System.Data.DataTable ReportePaper02(string FechaInicial, string FechaFinal, string Status, string Tipo, string CampoFecha, string Incluir, string Excluir, string Inter_Ini, string Inter_Fin)
        {
            // CONSULTA receives one of three command texts depending on which of Incluir and
            // Excluir are filled.
            string CONSULTA;
            DataTable Resultado;


            try
            {
                CLS_Paper_Info row = new CLS_Paper_Info();
                CLS_MAESTRA maestraDB = new CLS_MAESTRA();
                maestraDB.ConnectionString = ConnectionString;
                string TableCFDSAP = maestraDB.GetHeaderTableName(BookName);
                // As in ReportePaper, the resolved table only decides whether the report runs. Its
                // name is not used in the command.
                if (!string.IsNullOrEmpty(TableCFDSAP))
                {
                    System.Collections.Hashtable Parametros = new System.Collections.Hashtable();
                    Parametros.Add("@FechaInicial", FechaInicial);
                    Parametros.Add("@FechaFinal", FechaFinal);
                    Parametros.Add("@Status", Status);
                    Parametros.Add("@Tipo", Tipo);
                    Parametros.Add("@CampoFecha", CampoFecha);
                    Parametros.Add("@Incluir", Incluir);
                    Parametros.Add("@Excluir", Excluir);
                    Parametros.Add("@Inter_Ini", Inter_Ini);
                    Parametros.Add("@Inter_Fin", Inter_Fin);


                    // Three command templates, one general from StringResources.a and two from
                    // global variables. Each is formatted with the same nine values in the same
                    // order: FechaInicial, FechaFinal, Status, Tipo, CampoFecha, Incluir, Excluir,
                    // Inter_Ini and Inter_Fin fill {0} to {8}. Swapping the order here would shift
                    // every placeholder in every template.
                    string EXECUTE_COMMAND_GENERAL = StringResources.a(87805454);
                    string EXECUTE_COMMAND_RAPIDO = CoreFunctions.getGlobalVariable("_StringRapido");
                    string EXECUTE_COMMAND_LENTO = CoreFunctions.getGlobalVariable("_StringLento");
                    // Choosing a template: both filters empty gives the general one; a non-empty
                    // Incluir gives the _StringRapido one whatever Excluir holds; an empty Incluir
                    // with a non-empty Excluir gives the _StringLento one. For example, Incluir
                    // empty and Excluir filled skips the general block, fails the Incluir test and
                    // lands in the else-if. These three cases cover every combination, so CONSULTA
                    // is always set.
                    CONSULTA = string.Empty;
                    if ((string.IsNullOrEmpty(Incluir)))
                    {
                        if ((string.IsNullOrEmpty(Excluir)))
                        {
                            // Every value goes through EscaparTexto first, so a quote typed into
                            // Status, Incluir or any other argument is doubled before it becomes
                            // part of the command text.
                            CONSULTA = string.Format(EXECUTE_COMMAND_GENERAL, EscaparTexto(FechaInicial), EscaparTexto(FechaFinal), EscaparTexto(Status), EscaparTexto(Tipo), EscaparTexto(CampoFecha), EscaparTexto(Incluir), EscaparTexto(Excluir), EscaparTexto(Inter_Ini), EscaparTexto(Inter_Fin));
                        }
                    }
                    if ((!(string.IsNullOrEmpty(Incluir))))
                    {
                        CONSULTA = string.Format(EXECUTE_COMMAND_RAPIDO, EscaparTexto(FechaInicial), EscaparTexto(FechaFinal), EscaparTexto(Status), EscaparTexto(Tipo), EscaparTexto(CampoFecha), EscaparTexto(Incluir), EscaparTexto(Excluir), EscaparTexto(Inter_Ini), EscaparTexto(Inter_Fin));
                    }
                    else if ((!(string.IsNullOrEmpty(Excluir))))
                    {
                        CONSULTA = string.Format(EXECUTE_COMMAND_LENTO, EscaparTexto(FechaInicial), EscaparTexto(FechaFinal), EscaparTexto(Status), EscaparTexto(Tipo), EscaparTexto(CampoFecha), EscaparTexto(Incluir), EscaparTexto(Excluir), EscaparTexto(Inter_Ini), EscaparTexto(Inter_Fin));
                    }

                    // Runs with CONFIG.SystemConnectionString, not this instance's
                    // ConnectionString, and passes an extra numeric argument to SqlHelper that the
                    // other queries here do not use.
                    Resultado = LORVAVEX.PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(CONSULTA, CONFIG.SystemConnectionString, 200000);


                    return Resultado;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Inserta un registro en la maestra.
        /// </summary>
        /// <param name="PaperInfo">Objeto con la información del registro a ingresar.</param>
        /// <returns>Objeto con la información del registro.</returns>
        public int Insert(EntityObjects.Paper.CLS_Paper_Info PaperInfo)
        {
            // Inserts one entity and returns the id that Functions.InsertinBook reports. It
            // returns 0 when nothing is written.
            try
            {
                // A null entity skips all the work and falls through to the final return of 0,
                // without throwing.
                if (PaperInfo != null)
                {
                    // One CLS_FieldValues per column pairs the column name from the global
                    // variable with the value as text and a ModEnums.FieldType. Id is not in the
                    // list; the caller gets the id from InsertinBook's return value instead.
                    List<CLS_FieldValues> lValues = new List<CLS_FieldValues>();

                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_DocumentCode"), PaperInfo.DocumentCode, ModEnums.FieldType.String));
                    // Dates are sent as DateTime.ToString() in the current culture. A date that
                    // GetEntityObject set to DateTime.MinValue, or one never set, goes out as the
                    // text of that minimum value.
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_ReceptionDate"), PaperInfo.ReceptionDate.ToString(), ModEnums.FieldType.Date));
                    // An int field tagged FieldType.Decimal; its text has no decimal part, for
                    // example 17.
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_BatchNumber"), PaperInfo.BatchNumber.ToString(), ModEnums.FieldType.Decimal));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CompanyCode"), PaperInfo.CompanyCode, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CompanyName"), PaperInfo.CompanyName, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CompanyRFC"), PaperInfo.CompanyRFC, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CustomerNumber"), PaperInfo.CustomerNumber, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CustomerName"), PaperInfo.CustomerName, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CustomerRFC"), PaperInfo.CustomerRFC, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_VendorNumber"), PaperInfo.VendorNumber, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_VendorName"), PaperInfo.VendorName, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_VendorRFC"), PaperInfo.VendorRFC, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiDocumentType"), PaperInfo.CfdiDocumentType, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiUUID"), PaperInfo.CfdiUUID, ModEnums.FieldType.String));
                    // Decimal amounts are sent as their current-culture text. Under a culture that
                    // uses a comma separator, 1234.5 is sent as 1234,5, so how it is parsed
                    // depends on how InsertinBook reads FieldType.Decimal.
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiMontoTotal"), PaperInfo.CfdiMontoTotal.ToString(), ModEnums.FieldType.Decimal));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiMoneda"), PaperInfo.CfdiMoneda, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiTipodeCambio"), PaperInfo.CfdiTipodeCambio.ToString(), ModEnums.FieldType.Decimal));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiTaxCode"), PaperInfo.CfdiTaxCode.ToString(), ModEnums.FieldType.Decimal));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiPaymentTerms"), PaperInfo.CfdiPaymentTerms, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiNumRegistroSAP"), PaperInfo.CfdiNumRegistroSAP, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiFechaRegistroSAP"), PaperInfo.CfdiFechaRegistroSAP.ToString(), ModEnums.FieldType.Date));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_PaymentBanckName"), PaperInfo.PaymentBanckName, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_PaymentUUID"), PaperInfo.PaymentUUID, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_PaymentMontoTotal"), PaperInfo.PaymentMontoTotal.ToString(), ModEnums.FieldType.Decimal));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_PaymentMoneda"), PaperInfo.PaymentMoneda, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_PaymentTipodeCambio"), PaperInfo.PaymentTipodeCambio.ToString(), ModEnums.FieldType.Decimal));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_PaymentNumRegistroSAP"), PaperInfo.PaymentNumRegistroSAP, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_PaymentFechaRegistroSAP"), PaperInfo.PaymentFechaRegistroSAP.ToString(), ModEnums.FieldType.Date));

                    // Unlike the string fields above, which are passed as they are, null included,
                    // these three are read through ToString(). A null in any of them throws before
                    // anything is written, and the catch rethrows it as a plain Exception.
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_ProfitCenter"), PaperInfo.ProfitCenter.ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_InvoiceDocNum"), PaperInfo.InvoiceDocNum.ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_MotivoCambio"), PaperInfo.MotivoCambio.ToString(), ModEnums.FieldType.String));

                    // The table is resolved only after the list is built and serves only as a
                    // check. InsertinBook receives BookName itself, not the resolved table name.
                    CLS_MAESTRA maestraDB = new CLS_MAESTRA();
                    maestraDB.ConnectionString = ConnectionString;
                    headerTableName = maestraDB.GetHeaderTableName(BookName);

                    if (!string.IsNullOrEmpty(headerTableName))
                    {
                        // The insert happens only when the book has a header table; otherwise
                        // control falls through to return 0.
                        int Id = Functions.InsertinBook(BookName, lValues, null, ConnectionString);
                        return Id;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            // 0 means nothing was inserted, either because the entity was null or because the book
            // has no header table.
            return 0;
        }

        /// <summary>
        /// Inserta un registro en la Maestra.
        /// </summary>
        /// <param name="nRow">Objeto con la información del registro a ingresar.</param>
        /// <returns>Id del registro insertado.</returns>
        public int Insert(DataRow nRow)
        {
            // Same insert as the entity overload, but with every value taken from a DataRow whose
            // column names are the same global-variable names.
            try
            {
                // A null row skips all the work and returns 0 below.
                if (nRow != null)
                {
                    // Each value is the row's cell turned into text. A DBNull cell becomes an
                    // empty string and a missing column throws ArgumentException, so the row must
                    // carry every column in the list, even ones the caller has no value for.
                    List<CLS_FieldValues> lValues = new List<CLS_FieldValues>();

                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_DocumentCode"), nRow[CoreFunctions.getGlobalVariable("_DocumentCode")].ToString(), ModEnums.FieldType.String));
                    // Date cells are converted with ToString(), so a DateTime column is sent as
                    // text in the current culture, while a string column is sent exactly as
                    // stored.
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_ReceptionDate"), nRow[CoreFunctions.getGlobalVariable("_ReceptionDate")].ToString(), ModEnums.FieldType.Date));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_BatchNumber"), nRow[CoreFunctions.getGlobalVariable("_BatchNumber")].ToString(), ModEnums.FieldType.Decimal));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CompanyCode"), nRow[CoreFunctions.getGlobalVariable("_CompanyCode")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CompanyName"), nRow[CoreFunctions.getGlobalVariable("_CompanyName")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CompanyRFC"), nRow[CoreFunctions.getGlobalVariable("_CompanyRFC")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CustomerNumber"), nRow[CoreFunctions.getGlobalVariable("_CustomerNumber")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CustomerName"), nRow[CoreFunctions.getGlobalVariable("_CustomerName")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CustomerRFC"), nRow[CoreFunctions.getGlobalVariable("_CustomerRFC")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_VendorNumber"), nRow[CoreFunctions.getGlobalVariable("_VendorNumber")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_VendorName"), nRow[CoreFunctions.getGlobalVariable("_VendorName")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_VendorRFC"), nRow[CoreFunctions.getGlobalVariable("_VendorRFC")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiDocumentType"), nRow[CoreFunctions.getGlobalVariable("_CfdiDocumentType")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiUUID"), nRow[CoreFunctions.getGlobalVariable("_CfdiUUID")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiMontoTotal"), nRow[CoreFunctions.getGlobalVariable("_CfdiMontoTotal")].ToString().ToString(), ModEnums.FieldType.Decimal));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiMoneda"), nRow[CoreFunctions.getGlobalVariable("_CfdiMoneda")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiTipodeCambio"), nRow[CoreFunctions.getGlobalVariable("_CfdiTipodeCambio")].ToString().ToString(), ModEnums.FieldType.Decimal));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiTaxCode"), nRow[CoreFunctions.getGlobalVariable("_CfdiTaxCode")].ToString(), ModEnums.FieldType.Decimal));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiPaymentTerms"), nRow[CoreFunctions.getGlobalVariable("_CfdiPaymentTerms")].ToString(), ModEnums.FieldType.String));

                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiNumRegistroSAP"), nRow[CoreFunctions.getGlobalVariable("_CfdiNumRegistroSAP")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiFechaRegistroSAP"), nRow[CoreFunctions.getGlobalVariable("_CfdiFechaRegistroSAP")].ToString(), ModEnums.FieldType.Date));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_PaymentBanckName"), nRow[CoreFunctions.getGlobalVariable("_PaymentBanckName")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_PaymentUUID"), nRow[CoreFunctions.getGlobalVariable("_PaymentUUID")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_PaymentMontoTotal"), nRow[CoreFunctions.getGlobalVariable("_PaymentMontoTotal")].ToString(), ModEnums.FieldType.Decimal));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_PaymentMoneda"), nRow[CoreFunctions.getGlobalVariable("_PaymentMoneda")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_PaymentTipodeCambio"), nRow[CoreFunctions.getGlobalVariable("_PaymentTipodeCambio")].ToString(), ModEnums.FieldType.Decimal));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_PaymentNumRegistroSAP"), nRow[CoreFunctions.getGlobalVariable("_PaymentNumRegistroSAP")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_PaymentFechaRegistroSAP"), nRow[CoreFunctions.getGlobalVariable("_PaymentFechaRegistroSAP")].ToString(), ModEnums.FieldType.Date));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_ProfitCenter"), nRow[CoreFunctions.getGlobalVariable("_ProfitCenter")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_InvoiceDocNum"), nRow[CoreFunctions.getGlobalVariable("_InvoiceDocNum")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_MotivoCambio"), nRow[CoreFunctions.getGlobalVariable("_MotivoCambio")].ToString(), ModEnums.FieldType.String));

                    // Header table lookup after the list is built, exactly as in the entity
                    // overload. It decides whether InsertinBook runs.
                    CLS_MAESTRA maestraDB = new CLS_MAESTRA();
                    maestraDB.ConnectionString = ConnectionString;
                    headerTableName = maestraDB.GetHeaderTableName(BookName);

                    if (!string.IsNullOrEmpty(headerTableName))
                    {
                        // The returned id comes from Functions.InsertinBook, which again receives
                        // BookName rather than the resolved table.
                        int id = Functions.InsertinBook(BookName, lValues, null, ConnectionString);
                        return id;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            // 0 covers both a null row and a book without a header table.
            return 0;
        }

        /// <summary>
        /// Actualiza un registro en la maestra.
        /// </summary>
        /// <param name="PaperInfo">Objeto con la información del registro a actualizar.</param>
        /// <returns>Id del registro actualizado.</returns>
        public int Update(EntityObjects.Paper.CLS_Paper_Info PaperInfo)
        {
            // Rewrites every listed column of the record whose id is PaperInfo.Id and returns what
            // UpdateinBook reports.
            try
            {
                // A null entity skips the try body and ends at the int.MinValue return below.
                if (PaperInfo != null)
                {
                    // Same columns, order, types and text conversions as Insert(CLS_Paper_Info); a
                    // change to one list usually belongs in all four.
                    List<CLS_FieldValues> lValues = new List<CLS_FieldValues>();

                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_DocumentCode"), PaperInfo.DocumentCode, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_ReceptionDate"), PaperInfo.ReceptionDate.ToString(), ModEnums.FieldType.Date));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_BatchNumber"), PaperInfo.BatchNumber.ToString(), ModEnums.FieldType.Decimal));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CompanyCode"), PaperInfo.CompanyCode, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CompanyName"), PaperInfo.CompanyName, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CompanyRFC"), PaperInfo.CompanyRFC, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CustomerNumber"), PaperInfo.CustomerNumber, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CustomerName"), PaperInfo.CustomerName, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CustomerRFC"), PaperInfo.CustomerRFC, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_VendorNumber"), PaperInfo.VendorNumber, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_VendorName"), PaperInfo.VendorName, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_VendorRFC"), PaperInfo.VendorRFC, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiDocumentType"), PaperInfo.CfdiDocumentType, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiUUID"), PaperInfo.CfdiUUID, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiMontoTotal"), PaperInfo.CfdiMontoTotal.ToString(), ModEnums.FieldType.Decimal));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiMoneda"), PaperInfo.CfdiMoneda, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiTipodeCambio"), PaperInfo.CfdiTipodeCambio.ToString(), ModEnums.FieldType.Decimal));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiTaxCode"), PaperInfo.CfdiTaxCode.ToString(), ModEnums.FieldType.Decimal));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiPaymentTerms"), PaperInfo.CfdiPaymentTerms, ModEnums.FieldType.String));

                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiNumRegistroSAP"), PaperInfo.CfdiNumRegistroSAP, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiFechaRegistroSAP"), PaperInfo.CfdiFechaRegistroSAP.ToString(), ModEnums.FieldType.Date));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_PaymentBanckName"), PaperInfo.PaymentBanckName, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_PaymentUUID"), PaperInfo.PaymentUUID, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_PaymentMontoTotal"), PaperInfo.PaymentMontoTotal.ToString(), ModEnums.FieldType.Decimal));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_PaymentMoneda"), PaperInfo.PaymentMoneda, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_PaymentTipodeCambio"), PaperInfo.PaymentTipodeCambio.ToString(), ModEnums.FieldType.Decimal));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_PaymentNumRegistroSAP"), PaperInfo.PaymentNumRegistroSAP, ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_PaymentFechaRegistroSAP"), PaperInfo.PaymentFechaRegistroSAP.ToString(), ModEnums.FieldType.Date));

                    // These three fields go through ToString() here too, so a null in any of them
                    // throws before the update is attempted.
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_ProfitCenter"), PaperInfo.ProfitCenter.ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_InvoiceDocNum"), PaperInfo.InvoiceDocNum.ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_MotivoCambio"), PaperInfo.MotivoCambio.ToString(), ModEnums.FieldType.String));

                    // Header table lookup as in Insert. The update runs only when the book
                    // resolves to a table.
                    CLS_MAESTRA maestraDB = new CLS_MAESTRA();
                    maestraDB.ConnectionString = ConnectionString;
                    headerTableName = maestraDB.GetHeaderTableName(BookName);

                    if (!string.IsNullOrEmpty(headerTableName))
                    {
                        // The record to change is chosen by PaperInfo.Id alone. An entity whose Id
                        // was never set keeps its default value and is sent with that id.
                        int Id = Functions.UpdateinBook(BookName, lValues, null, PaperInfo.Id, ConnectionString);
                        return Id;
                    }
                    else
                    {
                        // int.MinValue marks a missing header table. A null entity also ends at
                        // int.MinValue below, whereas Insert and the DataRow Update return 0 in
                        // the same situations.
                        return int.MinValue;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            // Reached only when PaperInfo is null.
            return int.MinValue;
        }

        /// <summary>
        /// Actualiza un registro en la maestra.
        /// </summary>
        /// <param name="nRow">Registro con la información a actualizar.</param>
        /// <param name="Id">Id del registro a actualizar.</param>
        /// <returns>Id del registro actualizado.</returns>
        public int Update(DataRow nRow, int Id)
        {
            // Applies a DataRow's values to the record named by the Id argument and returns what
            // UpdateinBook reports.
            try
            {
                // A null row skips the update and returns 0.
                if (nRow != null)
                {
                    // Values are read from the row as in Insert(DataRow), with DBNull turned into
                    // an empty string. The target record comes from the Id argument, not from any
                    // id column in the row.
                    List<CLS_FieldValues> lValues = new List<CLS_FieldValues>();

                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_DocumentCode"), nRow[CoreFunctions.getGlobalVariable("_DocumentCode")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_ReceptionDate"), nRow[CoreFunctions.getGlobalVariable("_ReceptionDate")].ToString(), ModEnums.FieldType.Date));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_BatchNumber"), nRow[CoreFunctions.getGlobalVariable("_BatchNumber")].ToString(), ModEnums.FieldType.Decimal));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CompanyCode"), nRow[CoreFunctions.getGlobalVariable("_CompanyCode")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CompanyName"), nRow[CoreFunctions.getGlobalVariable("_CompanyName")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CompanyRFC"), nRow[CoreFunctions.getGlobalVariable("_CompanyRFC")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CustomerNumber"), nRow[CoreFunctions.getGlobalVariable("_CustomerNumber")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CustomerName"), nRow[CoreFunctions.getGlobalVariable("_CustomerName")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CustomerRFC"), nRow[CoreFunctions.getGlobalVariable("_CustomerRFC")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_VendorNumber"), nRow[CoreFunctions.getGlobalVariable("_VendorNumber")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_VendorName"), nRow[CoreFunctions.getGlobalVariable("_VendorName")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_VendorRFC"), nRow[CoreFunctions.getGlobalVariable("_VendorRFC")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiDocumentType"), nRow[CoreFunctions.getGlobalVariable("_CfdiDocumentType")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiUUID"), nRow[CoreFunctions.getGlobalVariable("_CfdiUUID")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiMontoTotal"), nRow[CoreFunctions.getGlobalVariable("_CfdiMontoTotal")].ToString().ToString(), ModEnums.FieldType.Decimal));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiMoneda"), nRow[CoreFunctions.getGlobalVariable("_CfdiMoneda")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiTipodeCambio"), nRow[CoreFunctions.getGlobalVariable("_CfdiTipodeCambio")].ToString().ToString(), ModEnums.FieldType.Decimal));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiTaxCode"), nRow[CoreFunctions.getGlobalVariable("_CfdiTaxCode")].ToString(), ModEnums.FieldType.Decimal));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiPaymentTerms"), nRow[CoreFunctions.getGlobalVariable("_CfdiPaymentTerms")].ToString(), ModEnums.FieldType.String));

                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiNumRegistroSAP"), nRow[CoreFunctions.getGlobalVariable("_CfdiNumRegistroSAP")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_CfdiFechaRegistroSAP"), nRow[CoreFunctions.getGlobalVariable("_CfdiFechaRegistroSAP")].ToString(), ModEnums.FieldType.Date));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_PaymentBanckName"), nRow[CoreFunctions.getGlobalVariable("_PaymentBanckName")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_PaymentUUID"), nRow[CoreFunctions.getGlobalVariable("_PaymentUUID")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_PaymentMontoTotal"), nRow[CoreFunctions.getGlobalVariable("_PaymentMontoTotal")].ToString(), ModEnums.FieldType.Decimal));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_PaymentMoneda"), nRow[CoreFunctions.getGlobalVariable("_PaymentMoneda")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_PaymentTipodeCambio"), nRow[CoreFunctions.getGlobalVariable("_PaymentTipodeCambio")].ToString(), ModEnums.FieldType.Decimal));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_PaymentNumRegistroSAP"), nRow[CoreFunctions.getGlobalVariable("_PaymentNumRegistroSAP")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_PaymentFechaRegistroSAP"), nRow[CoreFunctions.getGlobalVariable("_PaymentFechaRegistroSAP")].ToString(), ModEnums.FieldType.Date));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_ProfitCenter"), nRow[CoreFunctions.getGlobalVariable("_ProfitCenter")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_InvoiceDocNum"), nRow[CoreFunctions.getGlobalVariable("_InvoiceDocNum")].ToString(), ModEnums.FieldType.String));
                    lValues.Add(new CLS_FieldValues(CoreFunctions.getGlobalVariable("_MotivoCambio"), nRow[CoreFunctions.getGlobalVariable("_MotivoCambio")].ToString(), ModEnums.FieldType.String));

                    // Header table lookup as in the other write methods.
                    CLS_MAESTRA maestraDB = new CLS_MAESTRA();
                    maestraDB.ConnectionString = ConnectionString;
                    headerTableName = maestraDB.GetHeaderTableName(BookName);

                    if (!string.IsNullOrEmpty(headerTableName))
                    {
                        // The local id shadows nothing here; the Id parameter is what selects the
                        // record, and the returned value is whatever UpdateinBook reports.
                        int id = Functions.UpdateinBook(BookName, lValues, null, Id, ConnectionString);
                        return id;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            // Unlike the entity overload, this overload returns 0, not int.MinValue, for a null
            // row or a missing header table.
            return 0;
        }

        /// <summary>
        /// Formats _Q.DeletefromInterface with the table as {0} and the id as {1}, runs it with
        /// ExecuteScalar and converts the first value it returns. Convert.ToInt32 turns a null
        /// scalar into 0 but throws InvalidCastException for DBNull, and that exception is rethrown
        /// as a plain Exception.
        /// </summary>
        public int Delete(int id)
        {
            try
            {
                CLS_MAESTRA maestraDB = new CLS_MAESTRA();
                maestraDB.ConnectionString = ConnectionString;
                headerTableName = maestraDB.GetHeaderTableName(BookName);
                // The delete runs only when the book has a header table.
                if (!string.IsNullOrEmpty(headerTableName))
                {
                    int Resultado = Convert.ToInt32(SqlHelper.ExecuteScalar(string.Format(CoreFunctions.getGlobalVariable("_Q.DeletefromInterface"), headerTableName, id), ConnectionString));
                    return Resultado;
                }
                else
                {
                    // int.MinValue, not 0, marks a missing table, so callers can tell it apart
                    // from a command that returned 0.
                    return int.MinValue;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Runs _Q.TruncateTable on the header table, which is the only argument ({0}), and
        /// converts the scalar result the same way Delete does. It returns int.MinValue when the
        /// book has no header table.
        /// </summary>
        public int VaciarTemp()
        {
            try
            {
                CLS_MAESTRA maestraDB = new CLS_MAESTRA();
                maestraDB.ConnectionString = ConnectionString;
                headerTableName = maestraDB.GetHeaderTableName(BookName);
                if (!string.IsNullOrEmpty(headerTableName))
                {
                    // The template takes only the table name, so nothing from the caller reaches
                    // this command.
                    int Resultado = Convert.ToInt32(SqlHelper.ExecuteScalar(string.Format(CoreFunctions.getGlobalVariable("_Q.TruncateTable"), headerTableName), ConnectionString));
                    return Resultado;
                }
                else
                {
                    return int.MinValue;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Formats _Q.VerifyUUIDFromTabla with the table in {0}, CFDIUUID in {1}, PAYMENTUUID in
        /// {2}, CFDITotal in {3}, PaymentTotal in {4} and DocCode in {5}. DocCode is the first
        /// parameter but the last placeholder. The three strings are escaped. The two decimals are
        /// formatted with the current culture, so 1500.25 can appear as 1500,25 under a
        /// comma-decimal culture.
        /// </summary>
        public int VerificarUUID(string DocCode, string CFDIUUID, string PAYMENTUUID, decimal CFDITotal, decimal PaymentTotal)
        {
            try
            {
                CLS_MAESTRA maestraDB = new CLS_MAESTRA();
                maestraDB.ConnectionString = ConnectionString;
                headerTableName = maestraDB.GetHeaderTableName(BookName);
                if (!string.IsNullOrEmpty(headerTableName))
                {
                    // The scalar is converted as in Delete: null gives 0 and DBNull throws. The
                    // result is returned as it is, with int.MinValue reserved for a missing table.
                    int Resultado = Convert.ToInt32(SqlHelper.ExecuteScalar(string.Format(CoreFunctions.getGlobalVariable("_Q.VerifyUUIDFromTabla"), headerTableName, EscaparTexto(CFDIUUID), EscaparTexto(PAYMENTUUID), CFDITotal, PaymentTotal, EscaparTexto(DocCode)), ConnectionString));
                    return Resultado;
                }
                else
                {
                    return int.MinValue;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Uses Excel interop only to learn the sheet names, then reads one sheet through OLE DB
        /// into a DataSet. The loop overwrites SheetName and SaveSheetName on every pass, so only
        /// the last sheet in the workbook's Sheets collection is read. With sheets A, B and C, only
        /// C is loaded, into a DataTable named C. Errors are shown to the user instead of being
        /// thrown.
        /// </summary>
        public DataSet CargarExcel(string FileName)
        {
            OleDbConnection MyConnection;
            DataSet DtSet;
            string SheetName = string.Empty;
            string SaveSheetName = string.Empty;

            // Both start as null, so the return value shows how far the read got: null if the
            // connection never opened, a DataSet otherwise.
            MyConnection = null;
            DtSet = null;

            foreach (Excel.Worksheet IT in (new Excel.Application()).Workbooks.Open(FileName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing).Sheets)
            {
                // SheetName becomes the adapter's select command text: the sheet name wrapped by
                // the Bar and ExcelSheet global values. SaveSheetName keeps the bare name for
                // naming the table.
                SheetName = CoreFunctions.getGlobalVariable("Bar") + IT.Name + CoreFunctions.getGlobalVariable("ExcelSheet");
                SaveSheetName = IT.Name;
            }

            // The OLE DB connection string is the file path placed between the Connexel and End
            // global values. The file opened through interop above is opened a second time here.
            string connectionString = CoreFunctions.getGlobalVariable("Connexel") + FileName + CoreFunctions.getGlobalVariable("End");

            try
            {
                MyConnection = new OleDbConnection(connectionString);
                MyConnection.Open();

                // The sheet text built above is the adapter's whole select command; the adapter
                // runs it on the open connection.
                System.Data.OleDb.OleDbDataAdapter ObjAdaptador = new OleDbDataAdapter(SheetName, MyConnection);
                DtSet = new DataSet();
                // Fill names the resulting DataTable after the sheet, so callers can find it as
                // DtSet.Tables[sheetName].
                ObjAdaptador.Fill(DtSet, SaveSheetName);
                MyConnection.Close();

            }
            catch (Exception ex)
            {
                // Shows a message box rather than rethrowing. MessageBox.Show(text, caption) puts
                // the MsgError value as the text and the exception message as the caption. If Open
                // failed, null is returned; if Fill failed, the DataSet created just before it
                // comes back, possibly empty.
                MessageBox.Show(CoreFunctions.getGlobalVariable("MsgError"), ex.Message);
            }

            // Callers must check for null, since a failed open does not throw.
            return DtSet;
        }

        /// <summary>
        /// Reads the active sheet of a workbook into a DataTable of strings through Excel interop:
        /// row 1 gives the column names, and every following row becomes a data row. Reading stops
        /// at the first empty cell going across the header row and at the first empty cell going
        /// down column A. Any error is rethrown as a plain Exception.
        /// </summary>
        public DataTable ConvertToDataTable(string path)
        {
            DataTable Resultado = null;
            try
            {
                // fila is an object because Cells takes object indices; it is converted back to
                // int at every step.
                object fila = 1;
                Resultado = new DataTable();
                Excel.Application excelApp = new Excel.Application();
                // The workbook is opened read-only, with the other arguments passed by position in
                // the interop Open signature; the delimiter argument comes from StringResources.a.
                Excel.Workbook libro = excelApp.Workbooks.Open(path, 0, true, 5, string.Empty, string.Empty, true, Excel.XlPlatform.xlWindows, StringResources.a(87805154), false, false, 0, true, 1, 0);
                Excel.Worksheet hoja = (Excel.Worksheet)libro.ActiveSheet;
                int columna = 1;

                // Header scan: with text in A1, B1 and C1 and an empty D1, three columns are added
                // and columna ends at 4.
                while (((Excel.Range)hoja.Cells[fila, columna]).Value2 != null)
                {
                    // Header text becomes the column name as it is. Two equal headers make
                    // Columns.Add throw DuplicateNameException, which the catch rethrows as a
                    // plain Exception.
                    Resultado.Columns.Add(Convert.ToString(((Excel.Range)hoja.Cells[fila, columna]).Value2));
                    columna++;
                }

                fila = Convert.ToInt32(fila) + 1;
                // totalColumnas is one past the last header column, so the loop below runs i from
                // 1 to 3 in the example and fills DataRow indices 0 to 2.
                int totalColumnas = columna;
                columna = 1;

                // Data rows continue until column A of a row is empty, even if later rows hold
                // data. An empty cell in another column has a null Value2, and Convert.ToString
                // turns that into an empty string rather than DBNull.
                while (((Excel.Range)hoja.Cells[fila, columna]).Value2 != null)
                {
                    DataRow nuevaFila = Resultado.NewRow();
                    for (int i = 1; i < totalColumnas; i++)
                    {
                        // Cells are indexed from 1 in interop and DataRow columns from 0, hence i
                        // - 1.
                        nuevaFila[i - 1] = Convert.ToString(((Excel.Range)hoja.Cells[fila, i]).Value2);
                    }
                    Resultado.Rows.Add(nuevaFila);
                    fila = Convert.ToInt32(fila) + 1;
                    columna = 1;
                }

                // Closes the workbooks opened through this Excel application before returning the
                // table.
                excelApp.Workbooks.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return Resultado;
        }

        /// <summary>
        /// Resolves two header tables from book names given by StringResources.a and runs the
        /// scr_CorreccionDuplicadosDocRel script from the project resources once against them. This
        /// method has no try/catch, so exceptions reach the caller with their original type. The
        /// CLS_MAESTRA here is not given this instance's ConnectionString before the lookups, while
        /// the script itself runs on ConnectionString.
        /// </summary>
        public void CorreccionDocRel()
        {
            CLS_MAESTRA maestraDB = new CLS_MAESTRA();
            string cfdidocrel = maestraDB.GetHeaderTableName(StringResources.a(87614563));
            string cfddocrel = maestraDB.GetHeaderTableName(StringResources.a(87614466));
            // Replace is plain text substitution: every occurrence of the _IDCAB_NAME text in the
            // script becomes the first table and every occurrence of the _UUID_NAME text becomes
            // the second. The two replacements run in that order, so the second one also sees any
            // text the first one inserted.
            LORVAVEX.PROCNASA.DataAccess.SqlHelper.ExecuteNonQuery(LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources.scr_CorreccionDuplicadosDocRel.Replace(CoreFunctions.getGlobalVariable("_IDCAB_NAME"), cfdidocrel).Replace(CoreFunctions.getGlobalVariable("_UUID_NAME"), cfddocrel), ConnectionString);
        }

        /// <summary>
        /// Rebuilds the links between related documents. For each related row it loads matching
        /// records of the _BOOKNAME_SAP table, writes each record's stored XML to a temporary file
        /// and reads it back as a DataSet. From the _CFDIRELACIONADOS and _IDDOCUMENTOS tables it
        /// collects rows in TablaNueva, and finally runs one combined batch when both UUID lists
        /// are non-empty.
        /// </summary>
        public void FnCorregirDuplicidadDocRel()
        {
            try
            {
                // Six columns that later code fills by position: 0 _TIPODOCTOREL, 1 _IDCAB_NAME_1,
                // 2 _DOCPAGOIDCAB, 3 _UUID_NAME_1, 4 _UUIDNUEVO, 5 _UUIDCORRELACION. Changing this
                // order would shift every indexed assignment below.
                DataTable TablaNueva = new DataTable();
                TablaNueva.Columns.Add(CoreFunctions.getGlobalVariable("_TIPODOCTOREL"));
                TablaNueva.Columns.Add(CoreFunctions.getGlobalVariable("_IDCAB_NAME_1"));
                TablaNueva.Columns.Add(CoreFunctions.getGlobalVariable("_DOCPAGOIDCAB"));
                TablaNueva.Columns.Add(CoreFunctions.getGlobalVariable("_UUID_NAME_1"));
                TablaNueva.Columns.Add(CoreFunctions.getGlobalVariable("_UUIDNUEVO"));
                TablaNueva.Columns.Add(CoreFunctions.getGlobalVariable("_UUIDCORRELACION"));

                // Unlike CorreccionDocRel, this lookup object is given ConnectionString before
                // resolving its three tables.
                CLS_MAESTRA DB = new CLS_MAESTRA();
                DB.ConnectionString = ConnectionString;

                string cfdidocrel = DB.GetHeaderTableName(StringResources.a(87614563));
                string cfddocrel = DB.GetHeaderTableName(StringResources.a(87614466));
                // Third table, from the book named by the _BOOKNAME_SAP global value; it holds the
                // records whose XML is read below.
                string cfdshebnosap = DB.GetHeaderTableName(CoreFunctions.getGlobalVariable("_BOOKNAME_SAP"));
                string _destinationfile = string.Empty;

                // Everything runs only when the cfddocrel table resolves; otherwise the method
                // returns without touching the database again.
                if (!(string.IsNullOrEmpty(cfddocrel)))
                {
                    // Three lookup tables are loaded once before the loops. DatosFiscales is
                    // formatted with both related tables, and Relacionados and DatosFiscalesROW
                    // with cfddocrel only. The two DataSelect calls further down search them in
                    // memory instead of querying per row.
                    DataTable DatosFiscales = LORVAVEX.PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(string.Format(StringResources.a(87805213), cfdidocrel, cfddocrel), ConnectionString);
                    DataTable Relacionados = LORVAVEX.PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(string.Format(StringResources.a(87802424), cfddocrel), ConnectionString);
                    DataTable DatosFiscalesROW = LORVAVEX.PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(string.Format(StringResources.a(87802463), cfddocrel), ConnectionString);

                    // For each related row, one query on the _BOOKNAME_SAP table is formatted with
                    // that table and the row's value from a StringResources.a column, and every
                    // record it returns is processed.
                    foreach (DataRow DATA in Relacionados.Rows)
                    {
                        DataTable Auditanet = LORVAVEX.PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(string.Format(StringResources.a(87802660), cfdshebnosap, DATA[StringResources.a(87578972)].ToString()), ConnectionString);
                        foreach (DataRow DTNET in Auditanet.Rows)
                        {
                            // The stored XML text is trimmed before it is written out.
                            string MENSAJE1 = DTNET[CoreFunctions.getGlobalVariable("_AUDITAxml")].ToString().Trim();
                            DateTime F = DateTime.Now;

                            // TIMEUNIQUE joins hour, minute and second without padding: 9:05:07
                            // gives 957. Each file is written, read and deleted before the next
                            // record starts, so two records in the same second reuse the name
                            // without mixing contents.
                            string TIMEUNIQUE = F.Hour.ToString() + F.Minute + F.Second;
                            // NUL characters are replaced with spaces before the text is written,
                            // since XML parsing fails on a NUL character.
                            MENSAJE1 = System.Text.RegularExpressions.Regex.Replace(MENSAJE1, "\0", " ", System.Text.RegularExpressions.RegexOptions.None);
                            // Writes into StartupPath\XMLFISCAL\ under a name built from two
                            // StringResources.a values and TIMEUNIQUE. That folder must already
                            // exist, because StreamWriter does not create folders and throws
                            // DirectoryNotFoundException.
                            StreamWriter GuardarArchivo = new StreamWriter(Path.Combine(Application.StartupPath + "\\XMLFISCAL\\", string.Format(StringResources.a(87678204), StringResources.a(87802734), TIMEUNIQUE)));
                            GuardarArchivo.Write(MENSAJE1);
                            GuardarArchivo.Close();

                            // Same path rebuilt so the file can be read back and later deleted.
                            _destinationfile = Path.Combine(Application.StartupPath + "\\XMLFISCAL\\", string.Format(StringResources.a(87678204), StringResources.a(87802734), TIMEUNIQUE));
                            DataSet XMLFiscal = new DataSet();
                            // ReadXml infers a DataTable for each repeating element, which is how
                            // the _CFDIRELACIONADOS and _IDDOCUMENTOS tables are found by name
                            // below. Values arrive as strings.
                            XMLFiscal.ReadXml(_destinationfile);
                            // i counts the TablaNueva rows already added for the current related
                            // entry and is reset to 0 after each entry.
                            int i = 0;
                            if (XMLFiscal != null && XMLFiscal.Tables.Contains(CoreFunctions.getGlobalVariable("_CFDIRELACIONADOS")) && XMLFiscal.Tables[CoreFunctions.getGlobalVariable("_CFDIRELACIONADOS")].Rows.Count > 0)
                            {
                                foreach (DataRow DATAINTERNA in XMLFiscal.Tables[CoreFunctions.getGlobalVariable("_CFDIRELACIONADOS")].Rows)
                                {
                                    // A fresh row per related entry; it is added to TablaNueva
                                    // only when a document with the same _IDDOCUMENTO value is
                                    // found.
                                    DataRow IMPRIMIRNUEVO = TablaNueva.NewRow();

                                    if (XMLFiscal.Tables[CoreFunctions.getGlobalVariable("_CFDIRELACIONADOS")].Columns.Contains(CoreFunctions.getGlobalVariable("_UUID_NAME_1")))
                                    {
                                        // UUID of the related entry goes to column 3, but only
                                        // when the XML table has that column.
                                        IMPRIMIRNUEVO[3] = DATAINTERNA[CoreFunctions.getGlobalVariable("_UUID_NAME_1")].ToString();
                                    }

                                    // Column 2 always gets the record's _ID, so every added row
                                    // points back to the record whose XML it came from.
                                    IMPRIMIRNUEVO[2] = DTNET[CoreFunctions.getGlobalVariable("_ID")].ToString();

                                    if (XMLFiscal != null && XMLFiscal.Tables.Contains(CoreFunctions.getGlobalVariable("_IDDOCUMENTOS")) && XMLFiscal.Tables[CoreFunctions.getGlobalVariable("_IDDOCUMENTOS")].Rows.Count > 0)
                                    {
                                        foreach (DataRow DATAINTERNA2 in XMLFiscal.Tables[CoreFunctions.getGlobalVariable("_IDDOCUMENTOS")].Rows)
                                        {
                                            // When i is above 0, this entry has already matched an
                                            // earlier document, and the row in hand is the blank
                                            // one created after that add. Columns 2 and 3 are set
                                            // again here because the lines above only filled the
                                            // first row.
                                            if (i > 0 && DATAINTERNA[CoreFunctions.getGlobalVariable("_IDDOCUMENTO")].ToString() == DATAINTERNA2[CoreFunctions.getGlobalVariable("_IDDOCUMENTO")].ToString())
                                            {
                                                IMPRIMIRNUEVO[2] = DTNET[CoreFunctions.getGlobalVariable("_ID")].ToString();
                                                IMPRIMIRNUEVO[3] = DATAINTERNA[CoreFunctions.getGlobalVariable("_UUID_NAME_1")].ToString();
                                            }

                                            // Column 1 gets the document's _IDDOCUMENTO_1 value
                                            // when that column exists and the two _IDDOCUMENTO
                                            // values match.
                                            if (XMLFiscal.Tables[CoreFunctions.getGlobalVariable("_IDDOCUMENTOS")].Columns.Contains(CoreFunctions.getGlobalVariable("_IDDOCUMENTO_1")) && DATAINTERNA[CoreFunctions.getGlobalVariable("_IDDOCUMENTO")].ToString() == DATAINTERNA2[CoreFunctions.getGlobalVariable("_IDDOCUMENTO")].ToString())
                                            {
                                                IMPRIMIRNUEVO[1] = DATAINTERNA2[CoreFunctions.getGlobalVariable("_IDDOCUMENTO_1")].ToString();
                                            }

                                            // Column 4 gets the document's _IDDOCUMENTO_2 value,
                                            // and then two in-memory lookups fill columns 0 and 5.
                                            // Column 0 feeds the second filter, so it must be set
                                            // first. If the first Select finds nothing, column 0
                                            // stays DBNull, whose ToString() puts an empty string
                                            // into the second filter.
                                            if (XMLFiscal.Tables[CoreFunctions.getGlobalVariable("_IDDOCUMENTOS")].Columns.Contains(CoreFunctions.getGlobalVariable("_IDDOCUMENTO_2")) && DATAINTERNA[CoreFunctions.getGlobalVariable("_IDDOCUMENTO")].ToString() == DATAINTERNA2[CoreFunctions.getGlobalVariable("_IDDOCUMENTO")].ToString())
                                            {
                                                IMPRIMIRNUEVO[4] = DATAINTERNA2[CoreFunctions.getGlobalVariable("_IDDOCUMENTO_2")].ToString();
                                                DataRow[] results;
                                                // DataTable.Select takes a filter expression, so the
                                                // related entry's UUID and the record's _ID are
                                                // placed into the _Filtrar template as text. The
                                                // first column of the first matching row becomes
                                                // column 0.
                                                results = DatosFiscalesROW.Select(string.Format(CoreFunctions.getGlobalVariable("_Filtrar"), DATAINTERNA[CoreFunctions.getGlobalVariable("_UUID_NAME_1")].ToString(), DTNET[CoreFunctions.getGlobalVariable("_ID")].ToString()));
                                                if (results.Length != 0)
                                                    IMPRIMIRNUEVO[0] = results[0][0].ToString();

                                                // Second filter, _FiltrarAud, over DatosFiscales,
                                                // built from the _IDDOCUMENTO_2 value, column 0 and
                                                // the _IDDOCUMENTO_1 value. The first match's first
                                                // column becomes column 5.
                                                results = DatosFiscales.Select(string.Format(CoreFunctions.getGlobalVariable("_FiltrarAud"), DATAINTERNA2[CoreFunctions.getGlobalVariable("_IDDOCUMENTO_2")].ToString(), IMPRIMIRNUEVO[0].ToString(), DATAINTERNA2[CoreFunctions.getGlobalVariable("_IDDOCUMENTO_1")].ToString()));
                                                if (results.Length != 0)
                                                    IMPRIMIRNUEVO[5] = results[0][0].ToString();
                                            }

                                            // A row is added only when the _IDDOCUMENTO values
                                            // match, so a related entry with no matching document
                                            // adds nothing. After each add a new blank row is
                                            // started and i grows by one.
                                            if (DATAINTERNA[CoreFunctions.getGlobalVariable("_IDDOCUMENTO")].ToString() == DATAINTERNA2[CoreFunctions.getGlobalVariable("_IDDOCUMENTO")].ToString())
                                            {
                                                TablaNueva.Rows.Add(IMPRIMIRNUEVO);
                                                IMPRIMIRNUEVO = TablaNueva.NewRow();
                                                i = i + 1;
                                            }
                                        }
                                    }
                                    // Reset before the next related entry, so the re-fill of
                                    // columns 2 and 3 applies only within one entry.
                                    i = 0;
                                }
                            }

                            // Each temporary file is deleted after its record. If reading or
                            // matching throws first, the file stays and the exception leaves the
                            // method through the outer catch.
                            File.Delete(_destinationfile);
                        }
                    }

                    // UUIDNUEVO joins column 0 of every Relacionados row, and UUIDCORRELACION
                    // joins column 5 of every TablaNueva row. Both skip empty values and put " , "
                    // between items, so the values a, empty and b give "a , b".
                    string UUIDCORRELACION = string.Empty;
                    string UUIDNUEVO = string.Empty;
                    foreach (DataRow DESCRIBIR in Relacionados.Rows)
                    {
                        if (string.IsNullOrEmpty(UUIDNUEVO))
                        {
                            if (!(string.IsNullOrEmpty(DESCRIBIR[0].ToString())))
                            {
                                UUIDNUEVO = DESCRIBIR[0].ToString();
                            }
                        }
                        else if (!(string.IsNullOrEmpty(DESCRIBIR[0].ToString())))
                        {
                            UUIDNUEVO = UUIDNUEVO + " , " + DESCRIBIR[0].ToString();
                        }
                    }
                    foreach (DataRow DESCRIBIR in TablaNueva.Rows)
                    {
                        if (string.IsNullOrEmpty(UUIDCORRELACION))
                        {
                            if (!(string.IsNullOrEmpty(DESCRIBIR[5].ToString())))
                            {
                                UUIDCORRELACION = DESCRIBIR[5].ToString();
                            }
                        }
                        else if (!(string.IsNullOrEmpty(DESCRIBIR[5].ToString())))
                        {
                            UUIDCORRELACION = UUIDCORRELACION + " , " + DESCRIBIR[5].ToString();
                        }
                    }

                    // The batch runs only when both lists have at least one value. Three formatted
                    // templates, _Q.DeleteThanks with cfdidocrel, _Q.UpdateDoctos with both
                    // related tables and _Q.UpdateFECHA_Correccion with the two lists, are
                    // concatenated into one command text and sent in a single ExecuteScalar call.
                    if (!string.IsNullOrEmpty(UUIDCORRELACION) && !string.IsNullOrEmpty(UUIDNUEVO))
                    {
                        SqlHelper.ExecuteScalar(string.Format(CoreFunctions.getGlobalVariable("_Q.DeleteThanks"), cfdidocrel) + string.Format(CoreFunctions.getGlobalVariable("_Q.UpdateDoctos"), cfdidocrel, cfddocrel) + string.Format(CoreFunctions.getGlobalVariable("_Q.UpdateFECHA_Correccion"), UUIDNUEVO, UUIDCORRELACION), ConnectionString);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Resolves the book named by the argument rather than BookName, stores that table in the
        /// shared headerTableName field, and reads it with a query from StringResources.a. It
        /// returns an empty DataTable, not null, when that book has no header table.
        /// </summary>
        public System.Data.DataTable GetTempletePaper(string BookNameTempletes)
        {
            DataTable Resultado = new DataTable();
            try
            {
                CLS_MAESTRA maestraDB = new CLS_MAESTRA();
                maestraDB.ConnectionString = ConnectionString;
                headerTableName = maestraDB.GetHeaderTableName(BookNameTempletes);

                if (!string.IsNullOrEmpty(headerTableName))
                {
                    // The template receives only the table name as {0}.
                    Resultado = SqlHelper.ExecuteDatatable(string.Format(StringResources.a(87802095), headerTableName), ConnectionString);
                }
                return Resultado;

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Formats _Q.DeleteIntervalosDocumentCode with the table in {0}, then the escaped
        /// DocumentoCode, FechaInicial and FechaFinal in {1} to {3}, and returns the count that
        /// SqlHelper.ExecuteNonQuery reports. The dates are passed as text, so their format must be
        /// one the template's SQL accepts.
        /// </summary>
        public int EliminarSAPbyIntervalosDocumentCode(string FechaInicial, string FechaFinal, string DocumentoCode)
        {
            try
            {
                CLS_MAESTRA maestraDB = new CLS_MAESTRA();
                maestraDB.ConnectionString = ConnectionString;
                headerTableName = maestraDB.GetHeaderTableName(BookName);

                if (!string.IsNullOrEmpty(headerTableName))
                {

                    int Resultado = LORVAVEX.PROCNASA.DataAccess.SqlHelper.ExecuteNonQuery(string.Format(CoreFunctions.getGlobalVariable("_Q.DeleteIntervalosDocumentCode"), headerTableName, EscaparTexto(DocumentoCode), EscaparTexto(FechaInicial), EscaparTexto(FechaFinal)), ConnectionString);
                    return Resultado;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            // 0 is returned both when the book has no header table and when the command reported
            // zero, so callers cannot tell the two apart.
            return 0;

        }
        /// <summary>
        /// Chooses between two select templates: a DocumentoCode equal to the _TOD global value
        /// uses the _TOD template, and any other code uses the general one. Both receive the
        /// escaped code as {0}, the table as {1} and the dates as {2} and {3}. The table is the
        /// second argument here, while the delete above takes it first.
        /// </summary>
        public System.Data.DataTable GetSAPbyIntervalosDocumentCode(string FechaInicial, string FechaFinal, string DocumentoCode)
        {
            System.Data.DataTable Resultado = new System.Data.DataTable();
            string CONSULTA = string.Empty;

            try
            {
                CLS_MAESTRA maestraDB = new CLS_MAESTRA();
                maestraDB.ConnectionString = ConnectionString;
                headerTableName = maestraDB.GetHeaderTableName(BookName);
                if (!string.IsNullOrEmpty(headerTableName))
                {
                    // The comparison is ordinal and case-sensitive, so only an exact match with
                    // the _TOD value selects the second template.
                    if (!(DocumentoCode == CoreFunctions.getGlobalVariable("_TOD")))
                    {
                        CONSULTA = string.Format(CoreFunctions.getGlobalVariable("_Q.SelectIntervalosDocumentCode"), EscaparTexto(DocumentoCode), headerTableName, EscaparTexto(FechaInicial), EscaparTexto(FechaFinal));
                    }
                    else
                    {
                        CONSULTA = string.Format(CoreFunctions.getGlobalVariable("_Q.SelectIntervalosDocumentCode_TOD"), EscaparTexto(DocumentoCode), headerTableName, EscaparTexto(FechaInicial), EscaparTexto(FechaFinal));
                    }

                    Resultado = SqlHelper.ExecuteDatatable(CONSULTA, ConnectionString);
                    return Resultado;
                }
                // An empty DataTable, created at the top, comes back when the table is missing, so
                // callers do not need a null check.
                return Resultado;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// For the year and month given, loads every record's stored XML from the _BOOKNAME_SAP
        /// table, writes it to a temporary file and reads it back as a DataSet. Each related entry
        /// becomes one query on tablerel; when that returns a row, every document row of the XML
        /// becomes one query on tableaud using the id it returned. Returns 1 whenever it ends
        /// without an exception, including when nothing matched.
        /// </summary>
        public int CorregirDocumentosRelacionados(int yyyy, int mm)
        {
            try
            {
                // Both tables start empty. datosFiscales is replaced by the result of every query
                // below.
                DataTable Xml = new DataTable();
                DataTable datosFiscales = new DataTable();

                CLS_MAESTRA DB = new CLS_MAESTRA();
                DB.ConnectionString = ConnectionString;

                string tableaud = DB.GetHeaderTableName(StringResources.a(87614563));
                string tablerel = DB.GetHeaderTableName(StringResources.a(87614466));
                string nombretabla = DB.GetHeaderTableName(CoreFunctions.getGlobalVariable("_BOOKNAME_SAP"));

                // yyyy and mm are plain ints formatted into _Q.GetXmlCFDISAP as {1} and {2} after
                // the table in {0}, so a one-digit month is inserted without a leading zero.
                Xml = LORVAVEX.PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(string.Format(CoreFunctions.getGlobalVariable("_Q.GetXmlCFDISAP"), nombretabla, yyyy, mm), ConnectionString);

                string exists = string.Empty;

                if (Xml.Rows.Count > 0)
                {
                    foreach (DataRow dataXml in Xml.Rows)
                    {
                        // The temporary folder under StartupPath is created on demand inside the
                        // loop, so it exists before each file is written even if something removed
                        // it during the run.
                        if (!Directory.Exists(Path.Combine(new string[] { Application.StartupPath + CoreFunctions.getGlobalVariable("_rutatemporalXML") })))
                        {
                            Directory.CreateDirectory(Path.Combine(new string[] { Application.StartupPath + CoreFunctions.getGlobalVariable("_rutatemporalXML") }));
                        }

                        // Stored XML is trimmed and then cleaned of NUL characters before it is
                        // written, as in FnCorregirDuplicidadDocRel.
                        string cadena = dataXml[CoreFunctions.getGlobalVariable("_AUDITAxml")].ToString().Trim();

                        // The file name gets the hour, minute and second as separate arguments {1}
                        // to {3} of _AUDITAXMLTEMP, so any padding comes from that template. Each
                        // file is deleted before the next record, so a repeated name within one
                        // second is overwritten, not mixed.
                        exists = Path.Combine(Application.StartupPath + CoreFunctions.getGlobalVariable("_rutatemporalXML"), string.Format(CoreFunctions.getGlobalVariable("_AUDITAXMLTEMP"), StringResources.a(87802734), DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
                        cadena = System.Text.RegularExpressions.Regex.Replace(cadena, "\0", " ", System.Text.RegularExpressions.RegexOptions.None);

                        StreamWriter GuardarArchivo = new StreamWriter(exists);
                        GuardarArchivo.Write(cadena);
                        GuardarArchivo.Close();

                        // ReadXml infers tables from the element names, so _CFDIRELACIONADOS and
                        // _IDDOCUMENTOS exist only when the stored XML contains those elements.
                        DataSet XMLFiscal = new DataSet();
                        XMLFiscal.ReadXml(exists);

                        if (XMLFiscal != null)
                        {
                            // Records whose XML has no related-document rows are skipped, but
                            // their temporary file is still deleted below.
                            if (XMLFiscal.Tables.Contains(CoreFunctions.getGlobalVariable("_CFDIRELACIONADOS")) && XMLFiscal.Tables[CoreFunctions.getGlobalVariable("_CFDIRELACIONADOS")].Rows.Count > 0)
                            {
                                DataTable relacionados = XMLFiscal.Tables[CoreFunctions.getGlobalVariable("_CFDIRELACIONADOS")];
                                foreach (DataRow dataXmlInterno in relacionados.Rows)
                                {
                                    // Every field starts as an empty string, so a column missing
                                    // from the XML table is sent to the query as empty text rather
                                    // than being left out.
                                    string campoRel01 = string.Empty;
                                    string campoRel02 = string.Empty;
                                    string campoRel03 = string.Empty;
                                    string uuidRel = string.Empty;
                                    string campoRel05 = string.Empty;
                                    string campoRel07 = string.Empty;
                                    string campoRel08 = string.Empty;
                                    string campoRel09 = string.Empty;
                                    string campoRel10 = string.Empty;
                                    string campoRel11 = string.Empty;
                                    string campoRel12 = string.Empty;
                                    // fecharel defaults to DateTime.MinValue, which yyyyMMdd
                                    // formats as 00010101 when the XML has no date column.
                                    DateTime fecharel = default(DateTime);

                                    if (relacionados.Columns.Contains(StringResources.a(87808549)))
                                        campoRel01 = dataXmlInterno[StringResources.a(87808549)].ToString();

                                    if (relacionados.Columns.Contains(StringResources.a(87808534)))
                                        campoRel02 = dataXmlInterno[StringResources.a(87808534)].ToString();

                                    if (relacionados.Columns.Contains(StringResources.a(87808516)))
                                        campoRel03 = dataXmlInterno[StringResources.a(87808516)].ToString();

                                    // The UUID column key is the same _UUID_NAME_1 used by
                                    // FnCorregirDuplicidadDocRel.
                                    if (relacionados.Columns.Contains(CoreFunctions.getGlobalVariable("_UUID_NAME_1")))
                                        uuidRel = dataXmlInterno[CoreFunctions.getGlobalVariable("_UUID_NAME_1")].ToString();

                                    if (relacionados.Columns.Contains(StringResources.a(87808630)))
                                        campoRel05 = dataXmlInterno[StringResources.a(87808630)].ToString();

                                    if (relacionados.Columns.Contains(StringResources.a(87591057)))
                                        dataXmlInterno[StringResources.a(87591057)].ToString();

                                    if (relacionados.Columns.Contains(StringResources.a(87808620)))
                                        campoRel07 = dataXmlInterno[StringResources.a(87808620)].ToString();

                                    if (relacionados.Columns.Contains(StringResources.a(87808601)))
                                        campoRel08 = dataXmlInterno[StringResources.a(87808601)].ToString();

                                    if (relacionados.Columns.Contains(StringResources.a(87808695)))
                                        campoRel09 = dataXmlInterno[StringResources.a(87808695)].ToString();

                                    if (relacionados.Columns.Contains(StringResources.a(87808685)))
                                        campoRel10 = dataXmlInterno[StringResources.a(87808685)].ToString();

                                    if (relacionados.Columns.Contains(StringResources.a(87808671)))
                                        campoRel11 = dataXmlInterno[StringResources.a(87808671)].ToString();

                                    if (relacionados.Columns.Contains(StringResources.a(87808652)))
                                        campoRel12 = dataXmlInterno[StringResources.a(87808652)].ToString();

                                    // ReadXml loads the value as a string, so Convert.ToDateTime
                                    // parses it with the current culture. A value that does not
                                    // parse throws FormatException and aborts the whole run
                                    // through the outer catch.
                                    if (relacionados.Columns.Contains(CoreFunctions.getGlobalVariable("_FECHAREL")))
                                        fecharel = System.Convert.ToDateTime(dataXmlInterno[CoreFunctions.getGlobalVariable("_FECHAREL")]);

                                    // Placeholder positions: {0} is tablerel, {1} to {12} are the
                                    // related fields with {6} always an empty string, {13} is the
                                    // date as yyyyMMdd and {14} is the record's _ID. The field
                                    // values go into the text as they are.
                                    datosFiscales = LORVAVEX.PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(string.Format(StringResources.a(87808754), new object[] { tablerel, campoRel01, campoRel02, campoRel03, uuidRel, campoRel05, string.Empty, campoRel07, campoRel08, campoRel09, campoRel10, campoRel11, campoRel12, fecharel.ToString("yyyyMMdd"), dataXml[CoreFunctions.getGlobalVariable("_ID")] }), ConnectionString);

                                    // The first column of the first returned row becomes
                                    // idRelacion, and it is passed twice, as {1} and {12}, to the
                                    // document query.
                                    if (datosFiscales != null && datosFiscales.Rows.Count > 0)
                                    {
                                        string idRelacion = datosFiscales.Rows[0][0].ToString();
                                        // The _IDDOCUMENTOS rows are not matched to this related
                                        // entry. Every document row in the XML is sent with this
                                        // entry's idRelacion, so an XML with two related entries
                                        // and three documents runs six document queries.
                                        if (XMLFiscal != null && XMLFiscal.Tables.Contains(CoreFunctions.getGlobalVariable("_IDDOCUMENTOS")) && XMLFiscal.Tables[CoreFunctions.getGlobalVariable("_IDDOCUMENTOS")].Rows.Count > 0)
                                        {
                                            DataTable documentos = XMLFiscal.Tables[CoreFunctions.getGlobalVariable("_IDDOCUMENTOS")];
                                            foreach (DataRow dataDocumento in documentos.Rows)
                                            {
                                                string campoDoc01 = string.Empty;
                                                string campoDoc02 = string.Empty;
                                                string campoDoc03 = string.Empty;
                                                string campoDoc04 = string.Empty;
                                                string campoDoc05 = string.Empty;
                                                string campoDoc06 = string.Empty;
                                                string campoDoc07 = string.Empty;
                                                string campoDoc08 = string.Empty;
                                                string campoDoc09 = string.Empty;
                                                string campoDoc10 = string.Empty;

                                                // Each document field is read only when its column
                                                // exists in the XML table and stays empty otherwise,
                                                // as with the related fields.
                                                if (documentos.Columns.Contains(CoreFunctions.getGlobalVariable("_IDDOCUMENTO_1")))
                                                    campoDoc01 = dataDocumento[CoreFunctions.getGlobalVariable("_IDDOCUMENTO_1")].ToString();

                                                if (documentos.Columns.Contains(StringResources.a(87611847)))
                                                    campoDoc02 = dataDocumento[StringResources.a(87611847)].ToString();

                                                if (documentos.Columns.Contains(StringResources.a(87611851)))
                                                    campoDoc03 = dataDocumento[StringResources.a(87611851)].ToString();

                                                if (documentos.Columns.Contains(StringResources.a(87557593)))
                                                    campoDoc04 = dataDocumento[StringResources.a(87557593)].ToString();

                                                if (documentos.Columns.Contains(StringResources.a(87557582)))
                                                    campoDoc05 = dataDocumento[StringResources.a(87557582)].ToString();

                                                if (documentos.Columns.Contains(StringResources.a(87809003)))
                                                    campoDoc06 = dataDocumento[StringResources.a(87809003)].ToString();

                                                if (documentos.Columns.Contains(StringResources.a(87808966)))
                                                    campoDoc07 = dataDocumento[StringResources.a(87808966)].ToString();

                                                if (documentos.Columns.Contains(StringResources.a(87808061)))
                                                    campoDoc08 = dataDocumento[StringResources.a(87808061)].ToString();

                                                if (documentos.Columns.Contains(CoreFunctions.getGlobalVariable("_IDDOCUMENTO_2")))
                                                    campoDoc09 = dataDocumento[CoreFunctions.getGlobalVariable("_IDDOCUMENTO_2")].ToString();

                                                if (documentos.Columns.Contains(StringResources.a(87808047)))
                                                    campoDoc10 = dataDocumento[StringResources.a(87808047)].ToString();

                                                // Placeholder positions: {0} is tableaud, {1} and
                                                // {12} are idRelacion, and {2} to {11} are the ten
                                                // document fields in the order they were read.
                                                datosFiscales = LORVAVEX.PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(string.Format(StringResources.a(87808004), new object[] { tableaud, idRelacion, campoDoc01, campoDoc02, campoDoc03, campoDoc04, campoDoc05, campoDoc06, campoDoc07, campoDoc08, campoDoc09, campoDoc10, idRelacion }), ConnectionString);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Deletion errors are swallowed, so a file still held open does not stop
                        // the remaining records from being processed.
                        try
                        {
                            File.Delete(exists);
                        }
                        catch
                        {
                        }
                    }
                    try
                    {
                        // Directory.Delete without the recursive flag succeeds only on an empty
                        // folder. A leftover file makes it throw, and that case also returns 1.
                        Directory.Delete(Path.Combine(new string[] { Application.StartupPath + CoreFunctions.getGlobalVariable("_rutatemporalXML") }));
                    }
                    catch
                    {
                        return 1;
                    }
                }

                // Also reached when the query found no records, in which case no folder was
                // created or deleted.
                return 1;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Builds eight statements, two templates for each of the columns _PaymentFechaRegistroSAP,
        /// _PaymentNumRegistroSAP, _CfdiFechaRegistroSAP and _CfdiNumRegistroSAP, each formatted
        /// with the table in {0} and the column name in {1}. They run as one batch. There is no
        /// try/catch, and a missing table throws an Exception built from _TableNotFound and
        /// BookName instead of returning a sentinel value.
        /// </summary>
        public int CreateMaestraSAPIndex()
        {
            CLS_MAESTRA DB = new CLS_MAESTRA();
            DB.ConnectionString = ConnectionString;
            headerTableName = DB.GetHeaderTableName(BookName);
            if (!string.IsNullOrEmpty(headerTableName))
            {
                // AppendLine puts each statement on its own line, so the batch runs them in the
                // order listed.
                System.Text.StringBuilder query = new System.Text.StringBuilder();
                query.AppendLine(string.Format(CoreFunctions.getGlobalVariable("_Q.CreateIndexMaestra"), headerTableName, CoreFunctions.getGlobalVariable("_PaymentFechaRegistroSAP")));
                query.AppendLine(string.Format(CoreFunctions.getGlobalVariable("_Q.CreateIndexMaestra_2"), headerTableName, CoreFunctions.getGlobalVariable("_PaymentFechaRegistroSAP")));
                query.AppendLine(string.Format(CoreFunctions.getGlobalVariable("_Q.CreateIndexMaestra"), headerTableName, CoreFunctions.getGlobalVariable("_PaymentNumRegistroSAP")));
                query.AppendLine(string.Format(CoreFunctions.getGlobalVariable("_Q.CreateIndexMaestra_2"), headerTableName, CoreFunctions.getGlobalVariable("_PaymentNumRegistroSAP")));
                query.AppendLine(string.Format(CoreFunctions.getGlobalVariable("_Q.CreateIndexMaestra"), headerTableName, CoreFunctions.getGlobalVariable("_CfdiFechaRegistroSAP")));
                query.AppendLine(string.Format(CoreFunctions.getGlobalVariable("_Q.CreateIndexMaestra_2"), headerTableName, CoreFunctions.getGlobalVariable("_CfdiFechaRegistroSAP")));
                query.AppendLine(string.Format(CoreFunctions.getGlobalVariable("_Q.CreateIndexMaestra"), headerTableName, CoreFunctions.getGlobalVariable("_CfdiNumRegistroSAP")));
                query.AppendLine(string.Format(CoreFunctions.getGlobalVariable("_Q.CreateIndexMaestra_2"), headerTableName, CoreFunctions.getGlobalVariable("_CfdiNumRegistroSAP")));
                // Returns what SqlHelper.ExecuteNonQuery reports for the whole batch; any error
                // keeps its original exception type.
                return SqlHelper.ExecuteNonQuery(query.ToString(), ConnectionString);
            }
            else
            {
                throw new Exception(string.Format(CoreFunctions.getGlobalVariable("_TableNotFound"), BookName));
            }
        }
        /// <summary>
        /// Looks up ids through _Q.GetIDMaestraSAP with the table in {0} and the escaped
        /// CfdiNumRegistroSAP, DocumentCode and PaymentNumRegistroSAP in {1} to {3}. Returns the
        /// _ID of the last row returned, 0 when nothing matches, and int.MinValue when the book has
        /// no header table.
        /// </summary>
        public int VerificarUUID(string CfdiNumRegistroSAP, string DocumentCode, string PaymentNumRegistroSAP)
        {
            try
            {
                int Resultado = 0;
                CLS_MAESTRA maestraDB = new CLS_MAESTRA();
                maestraDB.ConnectionString = ConnectionString;
                headerTableName = maestraDB.GetHeaderTableName(BookName);
                if (!string.IsNullOrEmpty(headerTableName))
                {
                    DataTable Tabla = LORVAVEX.PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(string.Format(CoreFunctions.getGlobalVariable("_Q.GetIDMaestraSAP"), headerTableName, EscaparTexto(CfdiNumRegistroSAP), EscaparTexto(DocumentCode), EscaparTexto(PaymentNumRegistroSAP)), ConnectionString);
                    if (Tabla.Rows.Count > 0)
                    {
                        // The loop overwrites Resultado on every pass, so if ids 5 and 9 come back
                        // in that order the result is 9. Which id wins depends on the query's row
                        // order.
                        foreach (DataRow fila in Tabla.Rows)
                        {
                            Resultado = Convert.ToInt32(fila[CoreFunctions.getGlobalVariable("_ID")]);
                        }
                        return Resultado;
                    }
                    // 0 means no match. A stored _ID of 0 would look the same to callers.
                    return 0;
                }
                else
                {
                    return int.MinValue;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Same lookup shape as the three-value VerificarUUID, using _Q.GetIDMaestraSAP_1 with the
        /// table in {0} and the escaped DoctoPago39 in {1}. The last row's _ID wins, 0 means no
        /// match, and int.MinValue means no header table.
        /// </summary>
        public int VerificarDoctoPago39(string DoctoPago39)
        {
            try
            {
                int Resultado = 0;
                CLS_MAESTRA maestraDB = new CLS_MAESTRA();
                maestraDB.ConnectionString = ConnectionString;
                headerTableName = maestraDB.GetHeaderTableName(BookName);
                if (!string.IsNullOrEmpty(headerTableName))
                {
                    DataTable Tabla = LORVAVEX.PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(string.Format(CoreFunctions.getGlobalVariable("_Q.GetIDMaestraSAP_1"), headerTableName, EscaparTexto(DoctoPago39)), ConnectionString);
                    if (Tabla.Rows.Count > 0)
                    {
                        // With several matches only the last _ID is kept, as in VerificarUUID.
                        foreach (DataRow fila in Tabla.Rows)
                        {
                            Resultado = Convert.ToInt32(fila[CoreFunctions.getGlobalVariable("_ID")]);
                        }
                        return Resultado;
                    }
                    return 0;
                }
                else
                {
                    return int.MinValue;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Formats _Q.GetIDMaestraSAP_2 with the table in {0}, Filtro in {1} and NumRegistro in
        /// {2}, the reverse of the parameter order, both escaped. Returns the raw result table, or
        /// null when the book has no header table.
        /// </summary>
        public System.Data.DataTable SearchNumRegistroSAP(string NumRegistro, string Filtro)
        {
            try
            {
                CLS_MAESTRA maestraDB = new CLS_MAESTRA();
                maestraDB.ConnectionString = ConnectionString;
                headerTableName = maestraDB.GetHeaderTableName(BookName);

                if (!string.IsNullOrEmpty(headerTableName))
                {
                    DataTable Resultado = LORVAVEX.PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(string.Format(CoreFunctions.getGlobalVariable("_Q.GetIDMaestraSAP_2"), headerTableName, EscaparTexto(Filtro), EscaparTexto(NumRegistro)), ConnectionString);
                    return Resultado;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Assembles a multi-line SQL text from StringResources.a pieces in a fixed order, with
        /// blank lines between groups, and runs it as one ExecuteNonQuery. Any failure from the
        /// command comes back as a plain Exception; otherwise the result is 0.
        /// </summary>
        public int Alter_UTILfn_Split()
        {
            try
            {
                // The builder starts with the first piece, and the AppendLine() that follows ends
                // that line, so every piece sits on its own line and the empty AppendLine() calls
                // add blank lines between groups.
                System.Text.StringBuilder sqlcreate = new System.Text.StringBuilder(StringResources.a(87809617));
                sqlcreate.AppendLine();
                sqlcreate.AppendLine(StringResources.a(87809674));
                sqlcreate.AppendLine(StringResources.a(87750594));
                sqlcreate.AppendLine(StringResources.a(87809844));
                sqlcreate.AppendLine(StringResources.a(87809820));
                sqlcreate.AppendLine(StringResources.a(87809909));
                sqlcreate.AppendLine(StringResources.a(87809902));
                sqlcreate.AppendLine(StringResources.a(87809972));
                sqlcreate.AppendLine();
                sqlcreate.AppendLine(StringResources.a(87809964));
                sqlcreate.AppendLine(StringResources.a(87809945));
                sqlcreate.AppendLine(StringResources.a(87810034));
                sqlcreate.AppendLine();
                sqlcreate.AppendLine(StringResources.a(87809988));
                sqlcreate.AppendLine(StringResources.a(87809052));
                sqlcreate.AppendLine(StringResources.a(87809124));
                sqlcreate.AppendLine(StringResources.a(87809103));
                sqlcreate.AppendLine();
                sqlcreate.AppendLine(StringResources.a(87809211));
                sqlcreate.AppendLine(StringResources.a(87809159));
                sqlcreate.AppendLine(StringResources.a(87809236));
                sqlcreate.AppendLine();
                sqlcreate.AppendLine(StringResources.a(87809229));
                sqlcreate.AppendLine(StringResources.a(87809295));
                sqlcreate.AppendLine(StringResources.a(87750594));
                sqlcreate.AppendLine(StringResources.a(87809376));
                sqlcreate.AppendLine();
                sqlcreate.AppendLine(StringResources.a(87809470));
                sqlcreate.AppendLine();
                sqlcreate.AppendLine(StringResources.a(87809507));
                sqlcreate.AppendLine();
                sqlcreate.AppendLine(StringResources.a(87806503));
                sqlcreate.AppendLine(StringResources.a(87806489));
                sqlcreate.AppendLine(StringResources.a(87806569));
                sqlcreate.AppendLine(StringResources.a(87711899));
                sqlcreate.AppendLine();
                sqlcreate.AppendLine(StringResources.a(87806541));
                sqlcreate.AppendLine(StringResources.a(87711899));

                // The command's own result is not returned; reaching the next line means it ran
                // without throwing.
                LORVAVEX.PROCNASA.DataAccess.SqlHelper.ExecuteNonQuery(sqlcreate.ToString(), ConnectionString);

                int Resultado = 0;
                return Resultado;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        #region function Schema
        /// <summary>
        /// Runs _Q.GetSchemaFunction against ConnectionString without resolving any book table.
        /// Formatting with an empty argument array leaves a template without placeholders
        /// unchanged, but turns {{ and }} into single braces, and throws FormatException if the
        /// template holds a placeholder such as {0}.
        /// </summary>
        public System.Data.DataTable getSchemaDistinct()
        {
            try
            {
                System.Data.DataTable Resultado = LORVAVEX.PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(string.Format(CoreFunctions.getGlobalVariable("_Q.GetSchemaFunction"), System.Array.Empty<object>()), ConnectionString);
                return Resultado;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Formats _Q.ALTER_SCHEMA with SchemaOld in {0} and Tabla in {1}, runs it with
        /// ExecuteScalar and converts the result as Delete does: a null scalar gives 0 and DBNull
        /// throws. No book table is resolved, so the names work on whatever the caller passes.
        /// </summary>
        public int Cambiar_A_dbo(string SchemaOld, string Tabla)
        {
            try
            {
                int Resultado = Convert.ToInt32(SqlHelper.ExecuteScalar(string.Format(CoreFunctions.getGlobalVariable("_Q.ALTER_SCHEMA"), SchemaOld, Tabla), ConnectionString));
                return Resultado;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        #endregion function Schema

        #endregion Methods
    }


}
