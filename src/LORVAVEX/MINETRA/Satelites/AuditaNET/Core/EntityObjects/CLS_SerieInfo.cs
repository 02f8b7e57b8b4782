/*
 * Holds one serie's settings for an RFC: folio range and next folio, approval number and year,
 * active flag, key, folio XML, book id and invoice flags. Each property reads and writes its
 * private field directly. No setter validates input, and nothing keeps FirstFolio, NextFolio and
 * LastFolio in order, so callers must keep them consistent.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects {
	public class CLS_SerieInfo {
		public int Id {
			get { return this.id; }

			set { this.id = value; }
		}

		public string RFC {
			get { return this.rfc; }

			set { this.rfc = value; }
		}

		public int OperationType {
			get { return this.operationType; }

			set { this.operationType = value; }
		}

		public string Serie {
			get { return this.serie; }

			set { this.serie = value; }
		}

		public int ApprovalNumber {
			get { return this.approvalNumber; }

			set { this.approvalNumber = value; }
		}

		public int ApprovalYear {
			get { return this.approvalYear; }

			set { this.approvalYear = value; }
		}

		/// <summary>
		/// Folio values are long, so assigning one to an int needs an explicit cast.
		/// </summary>
		public long FirstFolio {
			get { return this.firstFolio; }

			set { this.firstFolio = value; }
		}

		public long LastFolio {
			get { return this.lastFolio; }

			set { this.lastFolio = value; }
		}

		public long NextFolio {
			get { return this.nextFolio; }

			set { this.nextFolio = value; }
		}

		public bool Active {
			get { return this.active; }

			set { this.active = value; }
		}

		public string SerialKey {
			get { return this.serialKey; }

			set { this.serialKey = value; }
		}

		public string XmlFolios {
			get { return this.xmlFolios; }

			set { this.xmlFolios = value; }
		}

		public int BookId {
			get { return this.bookId; }

			set { this.bookId = value; }
		}

		public string TimbraFactura {
			get { return this.timbraFactura; }

			set { this.timbraFactura = value; }
		}

		public bool OmitirFactura {
			get { return this.omitirFactura; }

			set { this.omitirFactura = value; }
		}

		/// <summary>
		/// Public field with no property or backing field; it is false on a new instance.
		/// </summary>
		public bool IsRetencion;

		private int id;

		private string rfc;

		private int operationType;

		private string serie;

		private int approvalNumber;

		private int approvalYear;

		private long firstFolio;

		private long lastFolio;

		private long nextFolio;

		private bool active;

		private string serialKey;

		private string xmlFolios;

		private int bookId;

		private string timbraFactura;

		private bool omitirFactura;
	}
}
