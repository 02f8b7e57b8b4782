/*
 * Data holder for a dated diesel quota: the quota amount, its date, a publication date, an
 * end-of-application date and a ReferenciaDOF string. The nested FieldNames class gives the name
 * string for each of these six properties.
 */
using System;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CalculoDiesel
{
    public class CLS_CuotaDiesel_Info
    {

        private int _Id;
        /// <summary>
        /// All three DateTime fields are value types and cannot be null, so an unset date reads as
        /// DateTime.MinValue. Callers cannot tell an unset date from a real one by checking for
        /// null.
        /// </summary>
        private DateTime _Fecha;
        private decimal _Cuota;
        private DateTime _FhaPublicacion;
        private DateTime _FinAplicacion;
        private string _ReferenciaDOF;
        public int Id { get => _Id; set => _Id = value; }
        public DateTime Fecha { get => _Fecha; set => _Fecha = value; }
        public decimal Cuota { get => _Cuota; set => _Cuota = value; }
        public DateTime FhaPublicacion { get => _FhaPublicacion; set => _FhaPublicacion = value; }
        public DateTime FinAplicacion { get => _FinAplicacion; set => _FinAplicacion = value; }
        public string ReferenciaDOF { get => _ReferenciaDOF; set => _ReferenciaDOF = value; }

        public class FieldNames
        {
            /// <summary>
            /// Id maps to "NUM_DOC"; every other constant equals its property name, so Fecha maps
            /// to "Fecha".
            /// </summary>
            public const string Id = "NUM_DOC";
            public const string Fecha = "Fecha";
            public const string Cuota = "Cuota";
            public const string FhaPublicacion = "FhaPublicacion";
            public const string FinAplicacion = "FinAplicacion";
            public const string ReferenciaDOF = "ReferenciaDOF";
        }
    }
}
