/*
 * Data holder for a diesel quota for one year and month, with a Cuota amount and a diesel price,
 * plus FieldNames constants naming each property.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CalculoDiesel
{
    public class CLS_CuotaAnualDiesel_Info
    {

        private int _Id;
        private int _Anio;
        private int _Mes;
        /// <summary>
        /// Cuota and PrecioDiesel are decimal, so their values keep exact base-10 amounts and are
        /// not rounded the way binary floating point would be.
        /// </summary>
        private decimal _Cuota;
        private decimal _PrecioDiesel;
        public int Id { get => _Id; set => _Id = value; }
        public int Anio { get => _Anio; set => _Anio = value; }
        public int Mes { get => _Mes; set => _Mes = value; }
        public decimal Cuota { get => _Cuota; set => _Cuota = value; }
        public decimal PrecioDiesel { get => _PrecioDiesel; set => _PrecioDiesel = value; }

        public class FieldNames
        {
            /// <summary>
            /// The Id property maps to "NUM_DOC"; Anio, Mes, Cuota and PrecioDiesel map to names
            /// that match the properties exactly.
            /// </summary>
            public const string Id = "NUM_DOC";
            public const string Anio = "Anio";
            public const string Mes = "Mes";
            public const string Cuota = "Cuota";
            public const string PrecioDiesel = "PrecioDiesel";
        }

    }
}
