namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects
{
    /// <summary>
    /// Propiedades y Métodos para operar con Sitios
    /// </summary>
    public class CLS_SucursalInfo
    {
        #region Nombres de Campos Base de Datos
        /// <summary>
        /// Nombre de Campos en la Base de Datos
        /// </summary>
        public class DataBaseFieldName
        {
            /// <summary>
            /// This map spells the key column NUM_DOC in upper case. The comprobante and
            /// related-invoice maps use Num_Doc, and the maestra map uses Num_doc.
            /// </summary>
            public const string Id = "NUM_DOC" ;
            /// <summary>
            /// These constants carry the m_ prefix of the private fields, but the column strings do
            /// not. Inside this class a bare m_Nombre names the private field, so reach the column
            /// name as DataBaseFieldName.m_Nombre.
            /// </summary>
            public const string m_Nombre = "Nombre" ;
            public const string m_RFC = "RFC" ;
            public const string m_Calle = "Calle" ;
            public const string m_NoExterior = "NoExterior" ;
            public const string m_NoInterior = "NoInterior" ;
            public const string m_Referencia = "Referencia" ;
            public const string m_Colonia = "Colonia" ;
            public const string m_Localidad = "Localidad" ;
            public const string m_Municipio = "Municipio" ;
            public const string m_Estado = "Estado" ;
            public const string m_Pais = "Pais" ;
            public const string m_CodigoPostal = "CodigoPostal" ;
            public const string m_Telefono = "Telefono" ;
            public const string m_LugarExpedicion = "LugarExpedicion" ;
        }
        #endregion

        #region Propiedades

        /// <summary>
        /// Id starts at 0 and accepts any int, including negatives, with no check here.
        /// </summary>
        private int m_Id ;
        /// <summary>
        /// Obtiene o establece el Id. del sitio
        /// </summary>
        public int Id 
        {
            get { return m_Id ; }
            set { m_Id = value ; }
        }

        /// <summary>
        /// Every string field starts as null, not as an empty string. Each setter stores what it
        /// gets, whether null, empty or untrimmed, and checks no format. The same holds for all the
        /// address fields below.
        /// </summary>
        private string m_Nombre ;
        /// <summary>
        /// Obtiene o establece el nombre del sitio
        /// </summary>
        public string Nombre 
        {
            get { return m_Nombre ; }
            set { m_Nombre = value ; }
        }

        /// <summary>
        /// RFC is stored as given, with no length or pattern check here.
        /// </summary>
        private string m_RFC ;
        /// <summary>
        /// Obtiene o establece el RFC del sitio
        /// </summary>
        public string RFC 
        {
            get { return m_RFC ; }
            set { m_RFC = value ; }
        }

        private string m_Calle ;
        /// <summary>
        /// Obtiene o establece la calle de la ubicación del sitio
        /// </summary>
        public string Calle 
        {
            get { return m_Calle ; }
            set { m_Calle = value ; }
        }

        private string m_NoExterior ;
        /// <summary>
        /// Obtiene o establece el número exterior de la ubicación del sitio
        /// </summary>
        public string NoExterior 
        {
            get { return m_NoExterior ; }
            set { m_NoExterior = value ; }
        }

        private string m_NoInterior ;
        /// <summary>
        /// Obtiene o establece el número interior de la ubicación del sitio
        /// </summary>
        public string NoInterior 
        {
            get { return m_NoInterior ; }
            set { m_NoInterior = value ; }
        }

        private string m_Referencia ;
        /// <summary>
        /// Obtiene o establece la referencia de la ubicación del sitio
        /// </summary>
        public string Referencia 
        {
            get { return m_Referencia ; }
            set { m_Referencia = value ; }
        }

        private string m_Colonia ;
        /// <summary>
        /// Obtiene o establece la colonia de la ubicación del sitio
        /// </summary>
        public string Colonia 
        {
            get { return m_Colonia ; }
            set { m_Colonia = value ; }
        }

        private string m_Localidad ;
        /// <summary>
        /// Obtiene o establece la localidad de la ubicación del sitio
        /// </summary>
        public string Localidad 
        {
            get { return m_Localidad ; }
            set { m_Localidad = value ; }
        }

        private string m_Municipio ;
        /// <summary>
        /// Obtiene o establece el municipio de la ubicación del sitio
        /// </summary>
        public string Municipio 
        {
            get { return m_Municipio ; }
            set { m_Municipio = value ; }
        }

        private string m_Estado ;
        /// <summary>
        /// Obtiene o establece el estado de la ubicación del sitio
        /// </summary>
        public string Estado 
        {
            get { return m_Estado ; }
            set { m_Estado = value ; }
        }

        private string m_Pais ;
        /// <summary>
        /// Obtiene o establece el país de la ubicación del sitio
        /// </summary>
        public string Pais 
        {
            get { return m_Pais ; }
            set { m_Pais = value ; }
        }

        /// <summary>
        /// CodigoPostal is a string so that leading zeros are kept. Parsing it as a number would
        /// turn 06000 into 6000.
        /// </summary>
        private string m_CodigoPostal ;
        /// <summary>
        /// Obtiene o establece el código postal de la ubicación del sitio
        /// </summary>
        public string CodigoPostal 
        {
            get { return m_CodigoPostal ; }
            set { m_CodigoPostal = value ; }
        }

        /// <summary>
        /// Telefono is free text, so separators and extensions are stored as given.
        /// </summary>
        private string m_Telefono ;
        /// <summary>
        /// Obtiene o establece el teléfono de contacto de la ubicación del sitio
        /// </summary>
        public string Telefono 
        {
            get { return m_Telefono ; }
            set { m_Telefono = value ; }
        }

        private string m_LugarExpedicion ;
        /// <summary>
        /// Obtiene o establece la clave del lugar de expedición de la ubicación del sitio
        /// </summary>
        public string LugarExpedicion 
        {
            get { return m_LugarExpedicion ; }
            set { m_LugarExpedicion = value ; }
        }
        #endregion
    }
}
