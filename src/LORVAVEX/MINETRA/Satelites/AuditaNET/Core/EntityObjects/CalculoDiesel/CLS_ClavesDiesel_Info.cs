/*
 * Plain data holder for a diesel key record: an integer Id plus Clave and Nombre strings, with a
 * nested FieldNames class that gives the name string for each property.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CalculoDiesel
{
    public class CLS_ClavesDiesel_Info
    {
        private int _Id;
        private string _Clave;
        private string _Nombre;
        public int Id { get => _Id; set => _Id = value; }
        public string Clave { get => _Clave; set => _Clave = value; }
        public string Nombre { get => _Nombre; set => _Nombre = value; }

        public class FieldNames 
        { 
            /// <summary>
            /// The Id property maps to "NUM_DOC", not "Id"; the other two constants repeat their
            /// property names.
            /// </summary>
            public const string Id = "NUM_DOC";
            public const string Clave = "Clave";
            public const string Nombre = "Nombre";
        }

    }
}
