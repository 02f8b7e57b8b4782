/*
 * Reads and writes paper records in one database table, using a connection string from global
 * configuration or one set by the caller. The table name is looked up on each call through
 * CLS_MAESTRA.GetHeaderTableName. Reads run SQL text built with string.Format through SqlHelper,
 * and MapFromDataRow turns the rows into CLS_PaperB2B_Info objects. Writes build a list of
 * CLS_FieldValues, one per column with its kind (Char, Date or Number), and hand it to
 * Functions.InsertinBook or UpdateinBook. Every data method resolves the table name first and
 * returns a sentinel (null, 0 or int.MinValue), or throws, when that name is empty.
 */
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper;
using LORVAVEX.PROCNASA.DataAccess;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

/// <summary>
/// Holds only a connection string and a scratch table name, so the connection can be changed
/// between calls and each call picks up whatever value is current.
/// </summary>
internal sealed class PaperRepository
{
		/// <summary>
		/// Null until the constructor or SetConnectionString assigns it; every data method reads it
		/// afresh and passes it both to CLS_MAESTRA and to the SqlHelper or Functions call.
		/// </summary>
		private string _connectionString;
		/// <summary>
		/// Overwritten with the name just resolved by every data method except GetPaperById, and
		/// read only within that same call, so its value between calls carries no meaning.
		/// </summary>
		private string tableName = string.Empty;

		/// <summary>
		/// Copies the global system connection string only when it is non-empty; otherwise the
		/// field stays null and SetConnectionString must be called before any data method.
		/// </summary>
		public PaperRepository()
        {
			if (!string.IsNullOrEmpty(global::LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString))
            {
				SetConnectionString(global::LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString);
			}
		}

		public string GetConnectionString()
		{
			return _connectionString;
		}

		/// <summary>
		/// Takes effect on the next data call, since no method keeps its own copy of the connection
		/// string or a CLS_MAESTRA instance.
		/// </summary>
		public void SetConnectionString(string value)
		{
			_connectionString = value;
		}

		/// <summary>
		/// Doubles each single quote so the text can sit inside a single-quoted SQL literal, e.g.
		/// O'Brien becomes O''Brien; null passes through as null. Only CountPaperByKeys uses it.
		/// </summary>
		private static string EscapeSql(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Builds a CLS_PaperB2B_Info from one row, reading each column by the name given beside
		/// it. A column holding DBNull is skipped and leaves that property as the new object has
		/// it. Every named column must exist in the row's table, or the indexer throws and the
		/// error is rethrown.
		/// </summary>
		public CLS_PaperB2B_Info MapFromDataRow(DataRow dr)
		{
			CLS_PaperB2B_Info INFO = new CLS_PaperB2B_Info();
			try
            {
				// Id is read here but the insert methods never write it; UpdatePaper passes it
				// separately to pick the record to change.
				if (dr[StringResources.a(87609713)] != DBNull.Value)
                {
					INFO.Id = System.Convert.ToInt32(dr[StringResources.a(87609713)]);
				}
				if (dr[StringResources.a(87572031)] != DBNull.Value)
                {
					INFO.DocumentCode = dr[StringResources.a(87572031)].ToString();
				}
				// A DBNull date leaves the property untouched, while a value whose text is empty
				// becomes DateTime.MinValue. Anything else must convert with Convert.ToDateTime or
				// the whole mapping fails. The two other date columns below follow the same
				// pattern.
				if (dr[StringResources.a(87572008)] != DBNull.Value)
                {
					if (!string.IsNullOrEmpty(dr[StringResources.a(87572008)].ToString()))
                    {
						INFO.ReceptionDate = System.Convert.ToDateTime(dr[StringResources.a(87572008)]);
					}
					else
                    {
						INFO.ReceptionDate = System.DateTime.MinValue;
					}
				}
				if (dr[StringResources.a(87571972)] != DBNull.Value)
                {
					INFO.BatchNumber = System.Convert.ToInt32(dr[StringResources.a(87571972)]);
				}
				if (dr[StringResources.a(87572086)] != DBNull.Value)
                {
					INFO.CompanyCode = dr[StringResources.a(87572086)].ToString();
				}
				if (dr[StringResources.a(87572064)] != DBNull.Value)
                {
					INFO.CompanyName = dr[StringResources.a(87572064)].ToString();
				}
				if (dr[StringResources.a(87572050)] != DBNull.Value)
                {
					INFO.CompanyRFC = dr[StringResources.a(87572050)].ToString();
				}
				if (dr[StringResources.a(87572045)] != DBNull.Value)
                {
					INFO.CustomerNumber = dr[StringResources.a(87572045)].ToString();
				}
				if (dr[StringResources.a(87572152)] != DBNull.Value)
                {
					INFO.CustomerName = dr[StringResources.a(87572152)].ToString();
				}
				if (dr[StringResources.a(87572117)] != DBNull.Value)
                {
					INFO.CustomerRFC = dr[StringResources.a(87572117)].ToString();
				}
				if (dr[StringResources.a(87572103)] != DBNull.Value)
                {
					INFO.VendorNumber = dr[StringResources.a(87572103)].ToString();
				}
				if (dr[StringResources.a(87572208)] != DBNull.Value)
                {
					INFO.VendorName = dr[StringResources.a(87572208)].ToString();
				}
				if (dr[StringResources.a(87572195)] != DBNull.Value)
                {
					INFO.VendorRFC = dr[StringResources.a(87572195)].ToString();
				}
				if (dr[StringResources.a(87572179)] != DBNull.Value)
                {
					INFO.CfdiDocumentType = dr[StringResources.a(87572179)].ToString();
				}
				if (dr[StringResources.a(87600424)] != DBNull.Value)
                {
					INFO.CfdiUUID = dr[StringResources.a(87600424)].ToString();
				}
				if (dr[StringResources.a(87572168)] != DBNull.Value)
                {
					// Decimals are parsed from the value's text with decimal.Parse under the
					// current culture: a stored 1234.50 becomes the text "1234.50" and parses back
					// to 1234.50. Text the culture cannot parse throws.
					INFO.CfdiMontoTotal = decimal.Parse(dr[StringResources.a(87572168)].ToString());
				}
				if (dr[StringResources.a(87572263)] != DBNull.Value)
                {
					INFO.CfdiMoneda = dr[StringResources.a(87572263)].ToString();
				}
				if (dr[StringResources.a(87572246)] != DBNull.Value)
                {
					INFO.CfdiTipodeCambio = decimal.Parse(dr[StringResources.a(87572246)].ToString());
				}
				if (dr[StringResources.a(87572239)] != DBNull.Value)
                {
					// Convert.ToInt32 rounds a fractional source value to the nearest even integer
					// on a tie, e.g. 2.5 becomes 2 and 3.5 becomes 4.
					INFO.CfdiTaxCode = System.Convert.ToInt32(dr[StringResources.a(87572239)]);
				}
				if (dr[StringResources.a(87572350)] != DBNull.Value)
                {
					INFO.CfdiPaymentTerms = dr[StringResources.a(87572350)].ToString();
				}
				if (dr[StringResources.a(87600318)] != DBNull.Value)
                {
					INFO.CfdiNumRegistroSAP = dr[StringResources.a(87600318)].ToString();
				}
				if (dr[StringResources.a(87572311)] != DBNull.Value)
                {
					if (!string.IsNullOrEmpty(dr[StringResources.a(87572311)].ToString()))
                    {
						INFO.CfdiFechaRegistroSAP = System.Convert.ToDateTime(dr[StringResources.a(87572311)]);
					}
					else
                    {
						INFO.CfdiFechaRegistroSAP = System.DateTime.MinValue;
					}
				}
				if (dr[StringResources.a(87572296)] != DBNull.Value)
                {
					INFO.PaymentBanckName = dr[StringResources.a(87572296)].ToString();
				}
				if (dr[StringResources.a(87572385)] != DBNull.Value)
                {
					INFO.PaymentUUID = dr[StringResources.a(87572385)].ToString();
				}
				if (dr[StringResources.a(87572371)] != DBNull.Value)
                {
					INFO.PaymentMontoTotal = decimal.Parse(dr[StringResources.a(87572371)].ToString());
				}
				if (dr[StringResources.a(87572363)] != DBNull.Value)
                {
					INFO.PaymentMoneda = dr[StringResources.a(87572363)].ToString();
				}
				if (dr[StringResources.a(87572455)] != DBNull.Value)
                {
					INFO.PaymentTipodeCambio = decimal.Parse(dr[StringResources.a(87572455)].ToString());
				}
				if (dr[StringResources.a(87600369)] != DBNull.Value)
                {
					INFO.PaymentNumRegistroSAP = dr[StringResources.a(87600369)].ToString();
				}
				if (dr[StringResources.a(87572441)] != DBNull.Value)
                {
					if (!string.IsNullOrEmpty(dr[StringResources.a(87572441)].ToString()))
                    {
						INFO.PaymentFechaRegistroSAP = System.Convert.ToDateTime(dr[StringResources.a(87572441)]);
					}
					else
                    {
						INFO.PaymentFechaRegistroSAP = System.DateTime.MinValue;
					}
				}
				if (dr[StringResources.a(87571519)] != DBNull.Value)
                {
					INFO.Factura = dr[StringResources.a(87571519)].ToString();
				}
				return INFO;
			}
			catch (Exception ex)
            {
				// Callers see a plain Exception whose message is the original one; the original
				// exception's type is not passed on. Every try/catch in this class does the same.
				throw new Exception(ex.Message);
			}
		}

		/// <summary>
		/// Looks up one record by its numeric id and returns only the first row when several match.
		/// It returns null when the table name is empty, when no DataTable comes back or when it
		/// has no rows.
		/// </summary>
		public CLS_PaperB2B_Info GetPaperById(int valor)
		{
			try
            {
				CLS_PaperB2B_Info _CLS_PaperB2B_Info = new CLS_PaperB2B_Info();
				// A fresh CLS_MAESTRA per call, given the current connection string, resolves the
				// table name before any query runs.
				CLS_MAESTRA CLS_PaperB2B = new CLS_MAESTRA();
				CLS_PaperB2B.ConnectionString = GetConnectionString();

				// Uses a local variable rather than the tableName field, unlike the other data
				// methods.
				string strTableName = CLS_PaperB2B.GetHeaderTableName(StringResources.a(87595936));

				if (!String.IsNullOrEmpty(strTableName))
                {
					// The id is an int, so formatting it into the SQL text inserts only its
					// digits, e.g. 42 or -7.
					DataTable dt = SqlHelper.ExecuteDatatable(string.Format(StringResources.a(87643862),strTableName,valor), GetConnectionString());
					if (dt != null)
                    {
						if (dt.Rows.Count > 0)
                        {
							return MapFromDataRow(dt.Rows[0]);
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
		/// Sends every property except Id as column/value pairs. Dates and numbers become text
		/// through ToString under the current culture, so an unset DateTime goes out as the text of
		/// DateTime.MinValue. Returns InsertinBook's result, or 0 when info is null or the table
		/// name is empty.
		/// </summary>
		public int InsertPaper(CLS_PaperB2B_Info info)
		{
			try
            {
				if (info != null)
                {
					List<CLS_FieldValues> Valor = new List<CLS_FieldValues>();
					// Entries follow the same column order as MapFromDataRow, minus Id, and the
					// three write methods build identical lists; a new column has to be added to
					// all of them and to the mapper.
					Valor.Add(new CLS_FieldValues(StringResources.a(87572031), info.DocumentCode, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572008), info.ReceptionDate.ToString(), ModEnums.FieldType.Date));
					Valor.Add(new CLS_FieldValues(StringResources.a(87571972), info.BatchNumber.ToString(), ModEnums.FieldType.Number));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572086), info.CompanyCode, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572064), info.CompanyName, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572050), info.CompanyRFC, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572045), info.CustomerNumber, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572152), info.CustomerName, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572117), info.CustomerRFC, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572103), info.VendorNumber, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572208), info.VendorName, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572195), info.VendorRFC, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572179), info.CfdiDocumentType, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87600424), info.CfdiUUID, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572168), info.CfdiMontoTotal.ToString(), ModEnums.FieldType.Number));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572263), info.CfdiMoneda, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572246), info.CfdiTipodeCambio.ToString(), ModEnums.FieldType.Number));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572239), info.CfdiTaxCode.ToString(), ModEnums.FieldType.Number));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572350), info.CfdiPaymentTerms, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87600318), info.CfdiNumRegistroSAP, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572311), info.CfdiFechaRegistroSAP.ToString(), ModEnums.FieldType.Date));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572296), info.PaymentBanckName, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572385), info.PaymentUUID, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572371), info.PaymentMontoTotal.ToString(), ModEnums.FieldType.Number));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572363), info.PaymentMoneda, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572455), info.PaymentTipodeCambio.ToString(), ModEnums.FieldType.Number));
					Valor.Add(new CLS_FieldValues(StringResources.a(87600369), info.PaymentNumRegistroSAP, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572441), info.PaymentFechaRegistroSAP.ToString(), ModEnums.FieldType.Date));
					Valor.Add(new CLS_FieldValues(StringResources.a(87571519), info.Factura, ModEnums.FieldType.Char));
					CLS_MAESTRA Paper = new CLS_MAESTRA();
					Paper.ConnectionString = GetConnectionString();
					// The resolved name only gates the call: InsertinBook receives the same key
					// that was passed to GetHeaderTableName, not the resolved name.
					tableName = Paper.GetHeaderTableName(StringResources.a(87595936));
					if (!string.IsNullOrEmpty(tableName))
                    {
						return Functions.InsertinBook(StringResources.a(87595936), Valor, null, GetConnectionString());
					}
				}
				return 0;
			}
			catch (Exception ex)
            {
				throw new Exception(ex.Message);
			}
		}

		/// <summary>
		/// Does the same insert as InsertPaper but reads each value from a DataRow by column name.
		/// Because DBNull.ToString() is an empty string, null columns go out as empty text rather
		/// than being left out. The row's table must contain every listed column, or the indexer
		/// throws.
		/// </summary>
		public int InsertPaperFromDataRow(DataRow info)
        {
            try
            {
                if (info != null)
                {
                    List<CLS_FieldValues> CLS_PaperB2B_Valores = new List<CLS_FieldValues>();
                    CLS_PaperB2B_Valores.Add(new CLS_FieldValues(StringResources.a(87572031), info[StringResources.a(87572031)].ToString(), ModEnums.FieldType.Char));
                    CLS_PaperB2B_Valores.Add(new CLS_FieldValues(StringResources.a(87572008), info[StringResources.a(87572008)].ToString(), ModEnums.FieldType.Date));
                    CLS_PaperB2B_Valores.Add(new CLS_FieldValues(StringResources.a(87571972), info[StringResources.a(87571972)].ToString(), ModEnums.FieldType.Number));
                    CLS_PaperB2B_Valores.Add(new CLS_FieldValues(StringResources.a(87572086), info[StringResources.a(87572086)].ToString(), ModEnums.FieldType.Char));
                    CLS_PaperB2B_Valores.Add(new CLS_FieldValues(StringResources.a(87572064), info[StringResources.a(87572064)].ToString(), ModEnums.FieldType.Char));
                    CLS_PaperB2B_Valores.Add(new CLS_FieldValues(StringResources.a(87572050), info[StringResources.a(87572050)].ToString(), ModEnums.FieldType.Char));
                    CLS_PaperB2B_Valores.Add(new CLS_FieldValues(StringResources.a(87572045), info[StringResources.a(87572045)].ToString(), ModEnums.FieldType.Char));
                    CLS_PaperB2B_Valores.Add(new CLS_FieldValues(StringResources.a(87572152), info[StringResources.a(87572152)].ToString(), ModEnums.FieldType.Char));
                    CLS_PaperB2B_Valores.Add(new CLS_FieldValues(StringResources.a(87572117), info[StringResources.a(87572117)].ToString(), ModEnums.FieldType.Char));
                    CLS_PaperB2B_Valores.Add(new CLS_FieldValues(StringResources.a(87572103), info[StringResources.a(87572103)].ToString(), ModEnums.FieldType.Char));
                    CLS_PaperB2B_Valores.Add(new CLS_FieldValues(StringResources.a(87572208), info[StringResources.a(87572208)].ToString(), ModEnums.FieldType.Char));
                    CLS_PaperB2B_Valores.Add(new CLS_FieldValues(StringResources.a(87572195), info[StringResources.a(87572195)].ToString(), ModEnums.FieldType.Char));
                    CLS_PaperB2B_Valores.Add(new CLS_FieldValues(StringResources.a(87572179), info[StringResources.a(87572179)].ToString(), ModEnums.FieldType.Char));
                    CLS_PaperB2B_Valores.Add(new CLS_FieldValues(StringResources.a(87600424), info[StringResources.a(87600424)].ToString(), ModEnums.FieldType.Char));
                    // The second ToString on a string returns that same string, so this entry
                    // matches the others.
                    CLS_PaperB2B_Valores.Add(new CLS_FieldValues(StringResources.a(87572168), info[StringResources.a(87572168)].ToString().ToString(), ModEnums.FieldType.Number));
                    CLS_PaperB2B_Valores.Add(new CLS_FieldValues(StringResources.a(87572263), info[StringResources.a(87572263)].ToString(), ModEnums.FieldType.Char));
                    CLS_PaperB2B_Valores.Add(new CLS_FieldValues(StringResources.a(87572246), info[StringResources.a(87572246)].ToString().ToString(), ModEnums.FieldType.Number));
                    CLS_PaperB2B_Valores.Add(new CLS_FieldValues(StringResources.a(87572239), info[StringResources.a(87572239)].ToString(), ModEnums.FieldType.Number));
                    CLS_PaperB2B_Valores.Add(new CLS_FieldValues(StringResources.a(87572350), info[StringResources.a(87572350)].ToString(), ModEnums.FieldType.Char));
                    CLS_PaperB2B_Valores.Add(new CLS_FieldValues(StringResources.a(87600318), info[StringResources.a(87600318)].ToString(), ModEnums.FieldType.Char));
                    CLS_PaperB2B_Valores.Add(new CLS_FieldValues(StringResources.a(87572311), info[StringResources.a(87572311)].ToString(), ModEnums.FieldType.Date));
                    CLS_PaperB2B_Valores.Add(new CLS_FieldValues(StringResources.a(87572296), info[StringResources.a(87572296)].ToString(), ModEnums.FieldType.Char));
                    CLS_PaperB2B_Valores.Add(new CLS_FieldValues(StringResources.a(87572385), info[StringResources.a(87572385)].ToString(), ModEnums.FieldType.Char));
                    CLS_PaperB2B_Valores.Add(new CLS_FieldValues(StringResources.a(87572371), info[StringResources.a(87572371)].ToString(), ModEnums.FieldType.Number));
                    CLS_PaperB2B_Valores.Add(new CLS_FieldValues(StringResources.a(87572363), info[StringResources.a(87572363)].ToString(), ModEnums.FieldType.Char));
                    CLS_PaperB2B_Valores.Add(new CLS_FieldValues(StringResources.a(87572455), info[StringResources.a(87572455)].ToString(), ModEnums.FieldType.Number));
                    CLS_PaperB2B_Valores.Add(new CLS_FieldValues(StringResources.a(87600369), info[StringResources.a(87600369)].ToString(), ModEnums.FieldType.Char));
                    CLS_PaperB2B_Valores.Add(new CLS_FieldValues(StringResources.a(87572441), info[StringResources.a(87572441)].ToString(), ModEnums.FieldType.Date));
                    CLS_PaperB2B_Valores.Add(new CLS_FieldValues(StringResources.a(87571519), info[StringResources.a(87571519)].ToString(), ModEnums.FieldType.Char));
                    CLS_MAESTRA Paper = new CLS_MAESTRA();
                    Paper.ConnectionString = GetConnectionString();
                    tableName = Paper.GetHeaderTableName(StringResources.a(87595936));
                    if (!string.IsNullOrEmpty(tableName))
                    {
                        return Functions.InsertinBook(StringResources.a(87595936), CLS_PaperB2B_Valores, null, GetConnectionString());
                    }
                }
                return 0;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Builds the same field list as InsertPaper and asks UpdateinBook to apply it to the
        /// record whose id is info.Id, returning its result. Returns int.MinValue when info is null
        /// or the table name is empty.
        /// </summary>
        public int UpdatePaper(CLS_PaperB2B_Info info)
		{
			try
            {
				if (info != null)
                {
					List<CLS_FieldValues> Valor = new List<CLS_FieldValues>();
					Valor.Add(new CLS_FieldValues(StringResources.a(87572031), info.DocumentCode, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572008), info.ReceptionDate.ToString(), ModEnums.FieldType.Date));
					Valor.Add(new CLS_FieldValues(StringResources.a(87571972), info.BatchNumber.ToString(), ModEnums.FieldType.Number));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572086), info.CompanyCode, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572064), info.CompanyName, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572050), info.CompanyRFC, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572045), info.CustomerNumber, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572152), info.CustomerName, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572117), info.CustomerRFC, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572103), info.VendorNumber, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572208), info.VendorName, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572195), info.VendorRFC, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572179), info.CfdiDocumentType, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87600424), info.CfdiUUID, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572168), info.CfdiMontoTotal.ToString(), ModEnums.FieldType.Number));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572263), info.CfdiMoneda, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572246), info.CfdiTipodeCambio.ToString(), ModEnums.FieldType.Number));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572239), info.CfdiTaxCode.ToString(), ModEnums.FieldType.Number));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572350), info.CfdiPaymentTerms, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87600318), info.CfdiNumRegistroSAP, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572311), info.CfdiFechaRegistroSAP.ToString(), ModEnums.FieldType.Date));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572296), info.PaymentBanckName, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572385), info.PaymentUUID, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572371), info.PaymentMontoTotal.ToString(), ModEnums.FieldType.Number));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572363), info.PaymentMoneda, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572455), info.PaymentTipodeCambio.ToString(), ModEnums.FieldType.Number));
					Valor.Add(new CLS_FieldValues(StringResources.a(87600369), info.PaymentNumRegistroSAP, ModEnums.FieldType.Char));
					Valor.Add(new CLS_FieldValues(StringResources.a(87572441), info.PaymentFechaRegistroSAP.ToString(), ModEnums.FieldType.Date));
					Valor.Add(new CLS_FieldValues(StringResources.a(87571519), info.Factura, ModEnums.FieldType.Char));
					CLS_MAESTRA Paper = new CLS_MAESTRA();
					Paper.ConnectionString = GetConnectionString();
					tableName = Paper.GetHeaderTableName(StringResources.a(87595936));
					if (!string.IsNullOrEmpty(tableName))
                    {
						return Functions.UpdateinBook(StringResources.a(87595936),Valor,null, info.Id, GetConnectionString());
					}
				}
				return int.MinValue;
			}
			catch (Exception ex)
            {
				throw new Exception(ex.Message);
			}
		}

		/// <summary>
		/// Runs a count query formatted with the table name and the id and converts the scalar with
		/// Convert.ToInt32. int.MinValue means only that the table name could not be resolved,
		/// which callers can tell apart from a count of zero.
		/// </summary>
		public int CountPaperById(int IDDocumento)
		{
			try
            {
				CLS_MAESTRA Paper = new CLS_MAESTRA();
				Paper.ConnectionString = GetConnectionString();
				tableName = Paper.GetHeaderTableName(StringResources.a(87595936));
				if (!string.IsNullOrEmpty(tableName))
                {
					return System.Convert.ToInt32(SqlHelper.ExecuteScalar(string.Format(StringResources.a(87643924), tableName, IDDocumento), GetConnectionString()));
				}
				return int.MinValue;
			}
			catch (Exception ex)
            {
				throw new Exception(ex.Message);
			}
		}

		/// <summary>
		/// Has the same shape as CountPaperById, with only the table name formatted into the query.
		/// </summary>
		public int CountAllPapers()
		{
			try
            {
				CLS_MAESTRA Paper = new CLS_MAESTRA();
				Paper.ConnectionString = GetConnectionString();
				tableName = Paper.GetHeaderTableName(StringResources.a(87595936));
				if (!string.IsNullOrEmpty(tableName))
                {
					return System.Convert.ToInt32(SqlHelper.ExecuteScalar(string.Format(StringResources.a(87692397), tableName), GetConnectionString()));
				}
				return int.MinValue;
			}
			catch (Exception ex)
            {
				throw new Exception(ex.Message);
			}
		}

		/// <summary>
		/// Both string keys pass through EscapeSql before formatting, so a code A'1 enters the
		/// query text as A''1. A null key stays null, and string.Format renders it as an empty
		/// string.
		/// </summary>
		public int CountPaperByKeys(string DocumentCode, string TipoporFechaH)
		{
			try
            {
				CLS_MAESTRA Paper = new CLS_MAESTRA();
				Paper.ConnectionString = GetConnectionString();
				tableName = Paper.GetHeaderTableName(StringResources.a(87595936));
				if (!string.IsNullOrEmpty(tableName))
                {
					return System.Convert.ToInt32(SqlHelper.ExecuteScalar(string.Format(StringResources.a(87804155), tableName, EscapeSql(DocumentCode), EscapeSql(TipoporFechaH)), GetConnectionString()));
				}
				return int.MinValue;
			}
			catch (Exception ex)
            {
				throw new Exception(ex.Message);
			}
		}

		/// <summary>
		/// Builds two statements, each formatted with the table name and the same column key that
		/// MapFromDataRow uses for ReceptionDate. It joins them with line breaks, runs them as one
		/// batch and returns ExecuteNonQuery's result. Unlike the other data methods it has no
		/// try/catch, so SqlHelper exceptions reach the caller unchanged.
		/// </summary>
		public int CreateReceptionDateObjects()
		{
			CLS_MAESTRA Paper = new CLS_MAESTRA();
			Paper.ConnectionString = GetConnectionString();
			tableName = Paper.GetHeaderTableName(StringResources.a(87595936));
			if (!string.IsNullOrEmpty(tableName))
            {
				StringBuilder sb = new StringBuilder();
				sb.AppendLine(string.Format(StringResources.a(87804189), tableName, StringResources.a(87572008)));
				sb.AppendLine(string.Format(StringResources.a(87804224), tableName, StringResources.a(87572008)));
				return SqlHelper.ExecuteNonQuery(sb.ToString(), GetConnectionString());
			}
			// With no table name there is nothing to format, so the message is built from the
			// table key instead and thrown rather than returned as a sentinel.
			throw new Exception(string.Format(StringResources.a(87804312), StringResources.a(87595936)));
		}
}
