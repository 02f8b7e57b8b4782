/*
 * Links an order number and a UUID to a document identifier through plain get/set properties.
 * FieldNames maps Id, numOrden and UUID to the keys "NUM_DOC", "numOrdenSAT" and "UUIDSAT".
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects
{
    public class CLS_AddendaNumOrden_Info
    {
        public class FieldNames
        {
            public const string Id = "NUM_DOC";
            /// <summary>
            /// The constant keeps the property's lowercase name numOrden, while its value carries
            /// the SAT suffix.
            /// </summary>
            public const string numOrden = "numOrdenSAT";
            public const string UUID = "UUIDSAT";

        }
        #region Propiedades
        private int _id;
        private string _numOrden;
        private string _UUID;
        #endregion
        #region Accesadores y Mutadores
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public string numOrden
        {
            get { return _numOrden; }
            set { _numOrden = value; }
        }


        public string UUID
        {
            get { return _UUID; }
            set { _UUID = value; }
        }


        #endregion
    }
}
