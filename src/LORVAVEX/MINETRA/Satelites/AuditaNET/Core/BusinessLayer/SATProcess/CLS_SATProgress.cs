/*
 * Tracks progress of a SAT search, validation and processing run and turns it into percentages and
 * status text. The Refresh overloads advance the search rate, either per time chunk or per RFC,
 * and then call dat_Tick directly. dat_Tick reads the stored process counters from the database
 * and derives the validation, processing and overall rates. _tmr_Tick sets the denominator
 * _dMaxToComplete and starts a Windows Forms timer that repeats dat_Tick every 10 seconds. Until
 * _dMaxToComplete is positive, neither Refresh overload changes anything.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using LORVAVEX.PROCNASA;
using System.Data.Common;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATProcess
{
	public class CLS_SATProgress
	{
		/// <summary>
		/// Display text slots. _line2 holds the search %, _line3 validation %, _line4 processing %,
		/// _line5 to _line7 the counts, _line8 and _line9 the validated and processed ratios, and
		/// _line10 the overall average.
		/// </summary>
		private string _sLabelText = string.Empty; 
		private string _line2 = string.Empty;
		private string _line3 = string.Empty;
		private string _line4 = string.Empty;
		private string _line5 = string.Empty;
		private string _line6 = string.Empty;
		private string _line7 = string.Empty;
		private string _line8 = string.Empty;
		private string _line9 = string.Empty;
		private string _line10 = string.Empty;
		//Definición de variables
		private int _iProcessId;
		private DateTime _dtGlobalStartDate;
		private DateTime _dtGlobalEndDate;
		/// <summary>
		/// Denominator of the search rate. It is either a number of seconds in the date range times
		/// a type multiplier, or the number of RFCs.
		/// </summary>
		private double _dMaxToComplete;
		private double _dMaxValid;
		private double _dMaxProcessed;
		/// <summary>
		/// Percentages, nominally 0 to 100. _dToCompleteRate only grows through the Refresh
		/// overloads.
		/// </summary>
		double _dToCompleteRate;
		double _dValidRate;
		double _dProcessedRate;
		double _dCountToComplete;
		double _dCountInXML;
		double _dCountOutXML;
		double _dCountValid;
		double _dCountProcessed;
		int _iRFCCounter;
		/// <summary>
		/// Stage flags copied from the database row. Polling stops once all three are true.
		/// </summary>
		bool DoneSearch;
		bool DoneValidation;
		bool DoneProcess;
		Timer _tmr;
		public CLS_SATProgress(int ProcessId, DateTime GlobalStartDate, DateTime GlobalEndDate)
		{
			// The backing field is still null at this point, so this always assigns the system
			// connection string.
			if (string.IsNullOrEmpty(ConnectionString))
				ConnectionString = CONFIG.SystemConnectionString;

			_iProcessId = ProcessId;
			_dtGlobalStartDate = GlobalStartDate;
			_dtGlobalEndDate = GlobalEndDate;
		}

		string _connectionString;
		public string ConnectionString
		{
			get
			{
				return _connectionString;
			}
			set
			{
				_connectionString = value;
			}
		}
		bool _bProcessedCancelled;
		public bool SearchCancelled
		{
			get
			{
				return _bProcessedCancelled;
			}
			set
			{
				_bProcessedCancelled = value;
			}
		}
		bool _SearchBothCFDIType;
		public bool SearchBothCFDIType
		{
			get
			{
				return _SearchBothCFDIType;
			}
			set
			{
				_SearchBothCFDIType = value;
			}
		}

		bool _SearchCancelledInProcess;
		public bool SearchCancelledInProcess
		{
			get
			{
				return _SearchCancelledInProcess;
			}
			set
			{
				_SearchCancelledInProcess = value;
			}

		}
		int _SearchCancelled;
		/// <summary>
		/// Cancelled documents found since they were last consumed. Refresh adds them to the
		/// emitted or received count, and dat_Tick adds them to the total and resets them to 0.
		/// </summary>
		public int FoundCancelled
		{
			get
			{
				return _SearchCancelled;
			}
			set
			{
				_SearchCancelled = value;
			}
		}
		int _SearchRFC;
		/// <summary>
		/// When positive, progress is counted per RFC instead of per second of the date range.
		/// </summary>
		public int SearchByRFC
		{
			get
			{
				return _SearchRFC;
			}
			set
			{
				_SearchRFC = value;
			}
		}
		void _tmr_Tick(object sender, EventArgs e)
		{
			try
			{
				_line2 = "Procesando...";
				_line3 = "Procesando...";
				_line4 = "Procesando...";

				if (SearchCancelled)
				{
					// Doubles once for searching both types and once more for in-process
					// cancellations. For example, a two-day range is 172800 seconds, and with both
					// flags set the maximum becomes 691200.
					var iModifier = (SearchBothCFDIType ? 2 : 1) * (SearchCancelledInProcess ? 2 : 1);
					if (SearchByRFC > 0)
						_dMaxToComplete = SearchByRFC;
					else
						_dMaxToComplete = (_dtGlobalEndDate.Date.AddDays(1) - _dtGlobalStartDate.Date).TotalSeconds * iModifier;
				}

				else
				{
					if (SearchByRFC > 0)
					{
						_dMaxToComplete = SearchByRFC;
					}
					else
					{
						// If GetCountCFDITypes returns 0, the maximum becomes 0 and both Refresh
						// overloads do nothing.
						_dMaxToComplete = (_dtGlobalEndDate.Date.AddDays(1) - _dtGlobalStartDate.Date).TotalSeconds * GetCountCFDITypes(_iProcessId);
					}
				}
				_tmr = new Timer();
				_tmr.Tick += new EventHandler(dat_Tick);
				_tmr.Interval = 10000;
				_tmr.Start();
			}
			catch
			{
			}
		}

		void dat_Tick(object sender, EventArgs e)
		{
			try
			{
				// Nothing happens until a Refresh call has pushed the search rate above zero.
				if (_dMaxToComplete > 0 && _dToCompleteRate > 0)
				{
					if (!SearchCancelled)
					{
						if (!DoneSearch || !DoneValidation || !DoneProcess)
						{
							DataTable dtProcessed = GetCountProcessed(_iProcessId);
							if (dtProcessed.Rows.Count <= 0)
								return;

							DataRow row = dtProcessed.Rows[0];
							_dMaxValid = Convert.ToInt32(row["MaxValid"]);
							_dCountToComplete = Convert.ToInt32(row["CountSearch"]);
							_dCountInXML = Convert.ToInt32(row["CountInXML"]);
							_dCountOutXML = Convert.ToInt32(row["CountOutXML"]);

							// A row whose stage flags are still null is skipped. The counts above
							// are kept, but the flags and text are left as they were.
							if (row["DoneSearch"].Equals(DBNull.Value))
								return;
							if (row["DoneValidation"].Equals(DBNull.Value))
								return;
							if (row["DoneProcess"].Equals(DBNull.Value))
								return;

							DoneSearch = Convert.ToBoolean(row["DoneSearch"]);
							DoneValidation = Convert.ToBoolean(row["DoneValidation"]);
							DoneProcess = Convert.ToBoolean(row["DoneProcess"]);

							_line5 = string.Format("Buscados: {0}", _dCountToComplete);
							_line6 = string.Format("Emitidos: {0}", _dCountInXML);
							_line7 = string.Format("Recibidos: {0}", _dCountOutXML);

							if (_dMaxValid > 0)
							{
								// Once the validated count reaches the maximum, it is no longer
								// re-read. Values above the maximum are clamped.
								if (_dCountValid < _dMaxValid)
								{
									_dCountValid = Convert.ToInt32(row["CountValid"]);
									if (_dCountValid > _dMaxValid)
										_dCountValid = _dMaxValid;

									// Processing covers validated documents plus received ones.
									_dMaxProcessed = _dCountValid + _dCountOutXML;
								}

								// For example, 50 validated out of 200 gives 25. The "##0.##"
								// format prints it as "25".
								_dValidRate = 100 / _dMaxValid * _dCountValid;
								_line3 = _dValidRate.ToString("##0.##") + " %";
								_line8 = string.Format("Validados: {0} / {1}", _dCountValid.ToString(), _dMaxValid.ToString());
							}

							if (_dMaxProcessed > 0)
							{
								if (_dCountProcessed < _dMaxProcessed)
								{
									_dCountProcessed = Convert.ToInt32(row["CountProcessed"]);
									if (_dCountProcessed > _dMaxProcessed)
										_dCountProcessed = _dMaxProcessed;
								}

								_dProcessedRate = 100 / _dMaxProcessed * _dCountProcessed;
								_line4 = _dProcessedRate.ToString("##0.##") + " %";
								_line9 = string.Format("Procesados: {0} / {1}", _dCountProcessed.ToString(), _dMaxProcessed.ToString());
							}
						}
						else
						{
							_tmr.Stop();
						}

						// Each stage is scaled by the one before it. For example, search 80,
						// validation 50% and processing 50% give 80, 40 and 20, which average to
						// 46.67.
						double dSearchRate = _dToCompleteRate;
						double dValidationRate = dSearchRate * _dValidRate / 100;
						double dProcessRate = dValidationRate * _dProcessedRate / 100;
						double dAverage = (dSearchRate + dValidationRate + dProcessRate) / 3;
						_line10 = dAverage.ToString("##0.##") + " %";

						if (DoneSearch)
						{
							_sLabelText = "Proceso terminado";
							_line2 = Math.Round(_dToCompleteRate).ToString("##0.##") + " %";
						}
					}
					else
					{
						// Consuming FoundCancelled here means each batch is added to the total
						// only once. Refresh must add it to the per-type counts before this reset.
						_dCountToComplete += FoundCancelled;
						FoundCancelled = 0;
						_line5 = string.Format("Cancelados: {0}", _dCountToComplete);
						_line6 = string.Format("Emitidos: {0}", _dCountInXML);
						_line7 = string.Format("Recibidos: {0}", _dCountOutXML);
						_line10 = _dToCompleteRate.ToString("##0.##") + " %";

						// Rounding lets a rate such as 99.6 count as finished.
						if (Math.Round(_dToCompleteRate) >= 100)
						{
							_sLabelText = "Proceso terminado";
							_line2 = Math.Round(_dToCompleteRate).ToString("##0.##") + " %";
						}
					}
				}
			}
			catch
			{
			}
		}

		public void Refresh(DateTime StartDate, DateTime EndDate, int CFDIType )
		{

			try
			{
				// Each chunk adds its share of seconds, counting the end second. With a one-day
				// maximum of 86400, a chunk from 00:00:00 to 23:59:59 gives 86399 + 1 seconds, so
				// it adds exactly 100.
				if (_dMaxToComplete > 0)
				{
					//Se calcula por tiempo 
					_dToCompleteRate = _dToCompleteRate + 100 / _dMaxToComplete *
					(new TimeSpan(EndDate.Ticks - StartDate.Ticks).TotalSeconds + 1);

					_line2 = _dToCompleteRate.ToString("##0.##") + " %";

					string TextCFDIType;
					// Type 0 means emitted and 1 means received. Any other value returns only
					// after the rate has already been advanced.
					if (CFDIType == 0)
						TextCFDIType = "Emitidos";
					else if (CFDIType == 1)
						TextCFDIType = "Recibidos";
					else
						return;

					if (SearchCancelled)
					{
						TextCFDIType += " Cancelados";

						if (CFDIType == 0)
							_dCountInXML += FoundCancelled;
						else
							_dCountOutXML += FoundCancelled;
					}

					// Comparing the short date strings decides whether the label shows a range or
					// a single day.
					if (StartDate.ToShortDateString() != EndDate.ToShortDateString())
						_sLabelText = string.Format("Procesando {0} de {1} a {2}...", TextCFDIType, StartDate.ToShortDateString(), EndDate.ToShortDateString());
					else
						_sLabelText = string.Format("Procesando {0} de {1}...", TextCFDIType, StartDate.ToShortDateString());

					dat_Tick(null, null);
				}
			}
			catch (Exception)
			{ }
			return;
		}

		public void Refresh(string RFC, int CFDIType)
		{
			try
			{
				// Every processed RFC adds an equal share. With 4 RFCs, each call adds 25, and
				// calls stop having an effect once the rate reaches 100.
				if (_dMaxToComplete > 0 && _dToCompleteRate < 100)
				{
					//Se calcula por RFC procesado
					_dToCompleteRate = _dToCompleteRate + 100 / _dMaxToComplete;
					_line2 = _dToCompleteRate.ToString("##0.##") + " %";

					string TextCFDIType;
					if (CFDIType == 0)
						TextCFDIType = "Emitidos";
					else if (CFDIType == 1)
						TextCFDIType = "Recibidos";
					else
						return;

					if (SearchCancelled)
					{
						TextCFDIType += " Cancelados";

						if (CFDIType == 0)
							_dCountInXML += FoundCancelled;
						else
							_dCountOutXML += FoundCancelled;
					}

					// The running RFC number shown in the label as "n of max".
					_iRFCCounter++;

					_sLabelText = string.Format("Procesando {0} {1} de {2} con RFC: {3}", TextCFDIType, _iRFCCounter, _dMaxToComplete, RFC);

					dat_Tick(null, null);
				}
			}
			catch
			{
			}
			return;
		}

		public void HideWaitPanel()
			{

			}

		public DataTable GetCountProcessed(int ProcessId)
		{
			try
			{
				// Several SQL constants, each formatted with the same table name, are joined into
				// one batch. Only the system connection string is used, never the ConnectionString
				// property. DataTable and its "MaxValid", "Count…" and "Done…" columns are what
				// dat_Tick reads from the first row.
				return SqlHelper.ExecuteDatatable(
					String.Empty + string.Format(Consts.SQLCanManualPayment, Properties.Resources.TableName_Companies_NAFIN)
					 + string.Format(Consts.SQLRedoPaymentCFSI, Properties.Resources.TableName_Companies_NAFIN)
					 + string.Format(Consts.SQLRedoPaymentCFSO, Properties.Resources.TableName_Companies_NAFIN)
					 + string.Format(Consts.SQLIsCFDI_33, Properties.Resources.TableName_Companies_NAFIN)
					 + string.Format(Consts.SQLCanPaymentCFSI, Properties.Resources.TableName_Companies_NAFIN)
					 + string.Format(Consts.SQLCanPaymentCFSO, Properties.Resources.TableName_Companies_NAFIN)
					 + string.Format(Consts.SQLIsCFSO_None, Properties.Resources.TableName_Companies_NAFIN)
					 + string.Format(Consts.SQLGetProcessInfo, Properties.Resources.TableName_Companies_NAFIN),
					new System.Collections.Hashtable { { "ProcessId", ProcessId } }, CONFIG.SystemConnectionString, 30);
			}
			catch (Exception)
			{
				// A null result makes the Rows access in dat_Tick throw, and that exception is
				// caught there.
				return null;
			}
		}

		public int GetCountCFDITypes(int ProcessId)
		{
			try
			{
				// Takes the first column of the first row. When there are no rows, FirstOrDefault
				// yields null and Convert.ToInt32 turns it into 0.
				return Convert.ToInt32(SqlHelper.ExecuteDatatable(string.Format(Consts.SQLGetCountCFDITypes, Properties.Resources.TableName_Companies_NAFIN),
					new System.Collections.Hashtable { { "ProcessId", ProcessId } }, ConnectionString, 30).Rows.Cast<DataRow>().Select(r => r[0]).FirstOrDefault());
			}

			catch (Exception)
			{
				// On failure the count falls back to 1, so the seconds-based maximum still counts
				// a single type.
				return 1;
			}

		}
	}
}
