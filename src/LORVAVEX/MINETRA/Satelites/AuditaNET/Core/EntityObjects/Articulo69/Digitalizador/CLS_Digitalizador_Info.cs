/*
 * Describes one scanned or attached document. It holds the file's full name, size text, type and
 * name, the related RFC, description, observations, a boolean article flag, a key string and
 * numeric data, document and book ids. Each value is a private field behind a plain get/set
 * property with no validation. The nested FielNames class pairs each property with a string key.
 */
using System;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Articulo69.Digitalizador
{
    public class CLS_Digitalizador_Info
    {
        public class FielNames
        {
            /// <summary>
            /// Id maps to "NUM_DOC"; every other key repeats its property name.
            /// </summary>
            public const string Id = "NUM_DOC";
            public const string Descripcion = "Descripcion";
            public const string FileFullName = "FileFullName";
            public const string FileSizeDoc = "FileSizeDoc";
            public const string FileDataId = "FileDataId";
            public const string RFC = "RFC";
            public const string TipoArticulo = "TipoArticulo";
            public const string Observaciones = "Observaciones";
            public const string DocId = "DocId";
            public const string BookId = "BookId";
            public const string FileName = "FileName";
            public const string FileType = "FileType";
            public const string Llave = "Llave";
        }

        private Int32 _id;
        private String _descripcion;
        private String _FileFullName;
        /// <summary>
        /// The size is kept as a String, so any numeric comparison or sum needs the caller to parse
        /// it first.
        /// </summary>
        private String _FileSizeDoc;
        /// <summary>
        /// FileDataId, DocId and BookId are Int32 and read 0 when never assigned.
        /// </summary>
        private Int32 _FileDataId;
        private String _RFC;
        /// <summary>
        /// TipoArticulo is a Boolean, so it holds only two states and reads false when unset.
        /// </summary>
        private Boolean _TipoArticulo;
        private String _Observaciones;
        private Int32 _DocId;
        private Int32 _BookId;
        private String _FileName;
        private String _FileType;
        /// <summary>
        /// Llave is a plain string with no format enforced here.
        /// </summary>
        private String _Llave;

        public Int32 Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public String Descripcion
        {
            get { return _descripcion; }
            set { _descripcion = value; }
        }
        public String FileFullName
        {
            get { return _FileFullName; }
            set { _FileFullName = value; }
        }
        public String FileSizeDoc
        {
            get { return _FileSizeDoc; }
            set { _FileSizeDoc = value; }
        }
        public Int32 FileDataId
        {
            get { return _FileDataId; }
            set { _FileDataId = value; }
        }
        public String RFC
        {
            get { return _RFC; }
            set { _RFC = value; }
        }
        public Boolean TipoArticulo
        {
            get { return _TipoArticulo; }
            set { _TipoArticulo = value; }
        }
        public String Observaciones
        {
            get { return _Observaciones; }
            set { _Observaciones = value; }
        }
        public Int32 DocId
        {
            get { return _DocId; }
            set { _DocId = value; }
        }
        public Int32 BookId
        {
            get { return _BookId; }
            set { _BookId = value; }
        }
        public String FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }
        public String FileType
        {
            get { return _FileType; }
            set { _FileType = value; }
        }
        public String Llave
        {
            get { return _Llave; }
            set { _Llave = value; }
        }
    }
}
