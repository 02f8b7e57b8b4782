/*
 * Holds one status-history entry for an investigation: an identifier, RFC, status text, comments,
 * type, modification timestamp and origin. Each value sits in a private field behind a plain
 * get/set property that does no validation or conversion. The nested FielNames class has one
 * string constant per property, so other code can name a key through a constant instead of a
 * literal.
 */
using System;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Articulo69
{
    public class CLS_HistorialEstatusInvestigacionArticulo69Info
    {
        public class FielNames
        {
            /// <summary>
            /// Id is the one constant whose value differs from its property name: it is "NUM_DOC",
            /// so a lookup through FielNames.Id uses that key and not "Id".
            /// </summary>
            public const string Id = "NUM_DOC";
            public const string RFC = "RFC";
            public const string Estatus = "Estatus";
            public const string Comentarios = "Comentarios";
            public const string Tipo = "Tipo";
            public const string FechaModificacionEstatus = "FechaModificacionEstatus";
            public const string Origen = "Origen";
        }

        private int _id;
        private string _rfc;
        private string _estatus;
        private string _comentarios;
        private string _tipo;
        /// <summary>
        /// As a DateTime this field cannot be null; a record whose timestamp was never set reports
        /// DateTime.MinValue.
        /// </summary>
        private DateTime _fechaModificacionEstatus;
        private string _origen;

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string RFC
        {
            get { return _rfc; }
            set { _rfc = value; }
        }

        public string Estatus
        {
            get { return _estatus; }
            set { _estatus = value; }
        }

        public string Comentarios
        {
            get { return _comentarios; }
            set { _comentarios = value; }
        }

        public string Tipo
        {
            get { return _tipo; }
            set { _tipo = value; }
        }

        public DateTime FechaModificacionEstatus
        {
            get { return _fechaModificacionEstatus; }
            set { _fechaModificacionEstatus = value; }
        }

        public string Origen
        {
            get { return _origen; }
            set { _origen = value; }
        }
    }
}
