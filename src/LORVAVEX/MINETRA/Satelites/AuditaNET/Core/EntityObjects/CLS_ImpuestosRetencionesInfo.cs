/*
 * Holds one tax entry: its own Id, the IdComprobante it is linked to, a tax name string and an
 * amount, each stored and returned with no checks. The nested FieldNames constants give their
 * names, with Id named NUM_DOC.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects
{
    public class CLS_ImpuestosRetencionesInfo
    {
        public class FieldNames
        {
            public const string Id = "NUM_DOC";
            public const string IdComprobante = "IdComprobante";
            public const string impuesto = "impuesto";
            public const string importe = "importe";
        }

        public int Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                this._Id = value;
            }
        }

        public int IdComprobante
        {
            get
            {
                return this._IdComprobante;
            }
            set
            {
                this._IdComprobante = value;
            }
        }

        public string impuesto
        {
            get
            {
                return this._impuesto;
            }
            set
            {
                this._impuesto = value;
            }
        }

        /// <summary>
        /// A binary double, so decimal amounts are approximate. For example, 0.1 + 0.2 gives
        /// 0.30000000000000004, and totals can drift by such tiny amounts.
        /// </summary>
        public double importe
        {
            get
            {
                return this._importe;
            }
            set
            {
                this._importe = value;
            }
        }

        private int _Id;
        private int _IdComprobante;
        private string _impuesto;
        private double _importe;
    }
}
