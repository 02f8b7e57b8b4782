/*
 * Holds one record for a single year, month and day. It records whether comprobantes were
 * downloaded, their total, the date of the last one, a serie/folio string and a comprobante type.
 * The nested FielNames constants give the column name for each stored property. LastComprobante
 * has no column and is computed from FechaUltimoComprobante on each read.
 */
using System;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects {
	public class CLS_RegistroComprobantesDescargados {
		public class FielNames {
			public const string	Id = "NUM_DOC";

			public const string	Año = "ANIO";

			public const string	Mes = "MES";

			public const string	Dia = "DIA";

			public const string	Descargado = "DOWNLOADED";

			public const string	TotalComprobantes = "TOTAL";

			public const string	FechaUltimoComprobante = "LASTDATE";

			public const string	SerieFolio = "SERIEFOLIO";

			public const string	TipoComprobante = "TipoComprobante";
		}

		private int id;

		private int year;

		private int month;

		private int day;

		private bool downloaded;

		private int totalComprobantes;

		private DateTime lastComprobanteDate;

		private string serieFolio;

		private string tipoComprobante;

		public int Id {
			get { return this.id; }

			set { this.id = value; }
		}

		public int Año {
			get { return this.year; }

			set { this.year = value; }
		}

		public int Mes {
			get { return this.month; }

			set { this.month = value; }
		}

		public int Dia {
			get { return this.day; }

			set { this.day = value; }
		}

		public bool Descargado {
			get { return this.downloaded; }

			set { this.downloaded = value; }
		}

		public int TotalComprobantes {
			get { return this.totalComprobantes; }

			set { this.totalComprobantes = value; }
		}

		public DateTime FechaUltimoComprobante {
			get { return this.lastComprobanteDate; }

			set { this.lastComprobanteDate = value; }
		}

		public string SerieFolio {
			get { return this.serieFolio; }

			set { this.serieFolio = value; }
		}

		public string LastComprobante {
			get {
				// DateTime.MinValue is what an unassigned DateTime field holds, so a record whose
				// date was never set shows an empty string, not a year-1 date. Any other date is
				// formatted by ToString using the current culture.
				if (this.FechaUltimoComprobante != DateTime.MinValue)

					return this.FechaUltimoComprobante.ToString();

				return string.Empty;
			}
		}

		public string TipoComprobante {
			get { return this.tipoComprobante; }

			set { this.tipoComprobante = value; }
		}
	}
}
