/*
 * Holds one tax entry linked by IdComprobante, with a tax name, a rate, an amount and a factor
 * type, each stored and returned with no checks. The nested FieldNames constants name these
 * members, with Id named NUM_DOC.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects
{
    public class CLS_ImpuestosTrasladosInfo
    {
        public class FieldNames
        {
            public const string Id = "NUM_DOC";
            public const string IdComprobante = "IdComprobante";
            public const string impuesto = "impuesto";
            public const string tasa = "tasa";
            public const string importe = "importe";
            public const string tipoFactor = "tipoFactor";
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
        /// tasa is a float while importe is a double. Widened to double, 0.16f reads
        /// 0.1599999964237213, so multiplying tasa by a double amount gives a slightly different
        /// result than using 0.16 as a double.
        /// </summary>
        public float tasa
        {
            get
            {
                return this._tasa;
            }
            set
            {
                this._tasa = value;
            }
        }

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

        /// <summary>
        /// Free text rather than an enum, so any string, including null, is kept as given.
        /// </summary>
        public string tipoFactor
        {
            get
            {
                return this._tipoFactor;
            }
            set
            {
                this._tipoFactor = value;
            }
        }

        private int _Id;
        private int _IdComprobante;
        private string _impuesto;
        private float _tasa;
        private double _importe;
        private string _tipoFactor;
    }
}
