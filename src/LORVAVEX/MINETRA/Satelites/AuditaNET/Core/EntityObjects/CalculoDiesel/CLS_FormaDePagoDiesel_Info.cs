/*
 * Data holder for a diesel payment-method entry: an Id with a Clave and a Descripcion, plus
 * FieldNames constants for each property.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CalculoDiesel
{
    public class CLS_FormaDePagoDiesel_Info
    {
        private int _Id;
        private string _Clave;
        private string _Descripcion;
        public int Id { get => _Id; set => _Id = value; }
        public string Clave { get => _Clave; set => _Clave = value; }
        public string Descripcion { get => _Descripcion; set => _Descripcion = value; }

        public class FieldNames 
        { 
            /// <summary>
            /// As in the other diesel classes, Id maps to "NUM_DOC" rather than to its own name.
            /// </summary>
            public const string Id = "NUM_DOC";
            public const string Clave = "Clave";
            public const string Descripcion = "Descripcion";
        }

    }
}
