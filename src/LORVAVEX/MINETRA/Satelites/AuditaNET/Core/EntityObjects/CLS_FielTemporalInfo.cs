namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects
{
    /// <summary>
    /// Clase
    /// </summary>
    public class CLS_FielTemporalInfo
    {
        /// <summary>
        /// Field
        /// </summary>
        private int _pId;
        /// <summary>
        /// Field
        /// </summary>
        private string _pRutaCertificado;
        /// <summary>
        /// Field
        /// </summary>
        private string _pRutaKey;
        /// <summary>
        /// Field
        /// </summary>
        private string _pClavePrivada;
        /// <summary>
        /// Field
        /// </summary>
        private string _pRFC;

        /// <summary>
        /// Property
        /// </summary>
        public int Id
        {
            // Maps to the column named by FieldNames.Id, which is "Num_Doc", not "Id". Queries
            // should use the constant.
            get { return _pId; }
            set { _pId = value; }
        }
        /// <summary>
        /// Property
        /// </summary>
        public string RutaCertificado
        {
            // Stored exactly as given. Nothing checks that the file exists.
            get { return _pRutaCertificado; }
            set { _pRutaCertificado = value; }
        }
        /// <summary>
        /// Property
        /// </summary>
        public string RutaKey
        {
            // Stored exactly as given, with the column name in FieldNames.RutaKey.
            get { return _pRutaKey; }
            set { _pRutaKey = value; }
        }
        /// <summary>
        /// Property
        /// </summary>
        public string ClavePrivada
        {
            // Stored as plain text exactly as given, with the column name in
            // FieldNames.ClavePrivada.
            get { return _pClavePrivada; }
            set { _pClavePrivada = value; }
        }
        /// <summary>
        /// Property
        /// </summary>
        public string RFC
        {
            // Unlike CLS_FIEL_Info.RFC, this value is not trimmed or upper-cased. Comparing the
            // two needs explicit normalisation.
            get { return _pRFC; }
            set { _pRFC = value; }
        }

        /// <summary>
        /// Class
        /// </summary>
        public class FieldNames
        {
            /// <summary>
            /// Constant
            /// </summary>
            public const string Id = "Num_Doc";     
            /// <summary>
            /// Constant
            /// </summary>
            public const string RutaCertificado = "RutaCertificado";
            /// <summary>
            /// Constant
            /// </summary>
            public const string RutaKey = "RutaKey";
            /// <summary>
            /// Constant
            /// </summary>
            public const string RFC = "RFC";
            /// <summary>
            /// Constant
            /// </summary>
            public const string ClavePrivada = "ClavePrivada";
        }
    }
}
