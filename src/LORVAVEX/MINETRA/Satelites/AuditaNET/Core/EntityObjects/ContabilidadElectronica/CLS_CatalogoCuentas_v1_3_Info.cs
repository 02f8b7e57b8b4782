/*
 * Maps an account-catalog XML document to objects for XmlSerializer. The nested Catalogo class is
 * the root element and holds a list of nested Ctas entries, each serialized as a Ctas child
 * element in the catalog namespace. Each account's fields, including its level and nature, are
 * plain string attributes, so they are read and written as text with no conversion or checks. The
 * Id and XMLSAT properties are ignored by the serializer, and the FieldName classes hold string
 * constants that are not part of the XML mapping.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ContabilidadElectronica
{
    /// <summary>
    /// Has no members of its own. Nesting keeps this Ctas separate from the trial-balance Ctas
    /// declared in the same namespace.
    /// </summary>
    public class CLS_CatalogoCuentas_v1_3_Info
    {

        /// <summary>
        /// The root element is Catalogo. Unlike the trial-balance root, it carries no TipoEnvio
        /// attribute.
        /// </summary>
        [XmlRoot(ElementName = "Catalogo", Namespace = "http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/CatalogoCuentas")]
        public class Catalogo
        {

            private System.Collections.Generic.List<Ctas> _Ctas;
            private string _Anio;
            private string _Mes;
            private string _RFC;
            private string _Version;
            private string _SchemaLocation;
            private string _Xsi;
            private string _Catalogocuentas;
            private string _noCertificado;
            private string _Certificado;
            private string _Sello;
            private string _XMLSAT;

            private int id;

            /// <summary>
            /// XmlElement on a list writes each entry as a sibling Ctas element under Catalogo,
            /// with no wrapper. A null list produces no Ctas elements.
            /// </summary>
            [XmlElement(ElementName = "Ctas", Namespace = "http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/CatalogoCuentas")]
            public System.Collections.Generic.List<Ctas> Ctas
            {
                get { return this._Ctas; }
                set { this._Ctas = value; }
            }

            /// <summary>
            /// A null string attribute is left out when serializing, and an absent attribute
            /// deserializes as null.
            /// </summary>
            [XmlAttribute(AttributeName = "Anio")]
            public string Anio
            {
                get { return this._Anio; }
                set { this._Anio = value; }
            }

            [XmlAttribute(AttributeName = "Mes")]
            public string Mes
            {
                get { return this._Mes; }
                set { this._Mes = value; }
            }

            [XmlAttribute(AttributeName = "RFC")]
            public string RFC
            {
                get { return this._RFC; }
                set { this._RFC = value; }
            }

            [XmlAttribute(AttributeName = "Version")]
            public string Version
            {
                get { return this._Version; }
                set { this._Version = value; }
            }

            /// <summary>
            /// The xsi schemaLocation attribute round-trips as plain text. XmlSerializer does not
            /// validate against the schema it names.
            /// </summary>
            [XmlAttribute(AttributeName = "schemaLocation", Namespace = "http://www.w3.org/2001/XMLSchema-instance")]
            public string SchemaLocation
            {
                get { return this._SchemaLocation; }
                set { this._SchemaLocation = value; }
            }

            [XmlAttribute(AttributeName = "xsi", Namespace = "http://www.w3.org/2000/xmlns/")]
            public string Xsi
            {
                get { return this._Xsi; }
                set { this._Xsi = value; }
            }

            /// <summary>
            /// Under the XML namespaces standard, an attribute in the reserved xmlns namespace is a
            /// namespace declaration. So this property, like Xsi, stands for the
            /// xmlns:catalogocuentas declaration.
            /// </summary>
            [XmlAttribute(AttributeName = "catalogocuentas", Namespace = "http://www.w3.org/2000/xmlns/")]
            public string Catalogocuentas
            {
                get { return this._Catalogocuentas; }
                set { this._Catalogocuentas = value; }
            }

            [XmlAttribute(AttributeName = "noCertificado")]
            public string NoCertificado
            {
                get { return this._noCertificado; }
                set { this._noCertificado = value; }
            }

            [XmlAttribute(AttributeName = "Certificado")]
            public string Certificado
            {
                get { return this._Certificado; }
                set { this._Certificado = value; }
            }

            [XmlAttribute(AttributeName = "Sello")]
            public string Sello
            {
                get { return this._Sello; }
                set { this._Sello = value; }
            }

            /// <summary>
            /// Ignored by the serializer in both directions, so its value comes only from calling
            /// code.
            /// </summary>
            [XmlIgnore]
            public string XMLSAT
            {
                get { return this._XMLSAT; }
                set { this._XMLSAT = value; }
            }

            /// <summary>
            /// Not serialized, so a freshly deserialized Catalogo has Id 0 until code assigns it.
            /// </summary>
            [XmlIgnore]
            public int Id
            {
                get { return id; }
                set { id = value; }
            }

            /// <summary>
            /// Id maps to NUM_DOC, and year and month use AnioSAT and MesSAT rather than the Anio
            /// and Mes attribute names. There is no TipoEnvio constant, matching the missing
            /// property.
            /// </summary>
            public class FieldName
            {
                public const string Id = "NUM_DOC";

                public const string AnioSAT = "AnioSAT";
                public const string MesSAT = "MesSAT";
                public const string RFC = "RFC";
                public const string Version = "Version";
                public const string noCertificado = "noCertificado";
                public const string Certificado = "Certificado";
                public const string Sello = "Sello";
                public const string XMLSAT = "XMLSAT";
            }
        }




        /// <summary>
        /// This XmlRoot only takes effect when a Ctas is serialized alone. Under Catalogo, the
        /// list's XmlElement decides its name and namespace.
        /// </summary>
        [XmlRoot(ElementName = "Ctas", Namespace = "http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/CatalogoCuentas")]
        public class Ctas
        {
            /// <summary>
            /// All six account fields are strings, so a level written as "2" stays text. Nothing
            /// here checks that a SubCtaDe value matches some other entry's NumCta.
            /// </summary>
            private string _CodAgrup;
            private string _Desc;
            private string _Natur;
            private string _Nivel;
            private string _NumCta;
            private string _SubCtaDe;

            private int id;

            [XmlAttribute(AttributeName = "CodAgrup")]
            public string CodAgrup
            {
                get { return this._CodAgrup; }
                set { this._CodAgrup = value; }
            }

            [XmlAttribute(AttributeName = "Desc")]
            public string Desc
            {
                get { return this._Desc; }
                set { this._Desc = value; }
            }

            [XmlAttribute(AttributeName = "Natur")]
            public string Natur
            {
                get { return this._Natur; }
                set { this._Natur = value; }
            }

            [XmlAttribute(AttributeName = "Nivel")]
            public string Nivel
            {
                get { return this._Nivel; }
                set { this._Nivel = value; }
            }

            [XmlAttribute(AttributeName = "NumCta")]
            public string NumCta
            {
                get { return this._NumCta; }
                set { this._NumCta = value; }
            }

            [XmlAttribute(AttributeName = "SubCtaDe")]
            public string SubCtaDe
            {
                get { return this._SubCtaDe; }
                set { this._SubCtaDe = value; }
            }



            /// <summary>
            /// Skipped by the serializer, so it stays 0 after deserialization until assigned.
            /// </summary>
            [XmlIgnore]
            public int Id
            {
                get { return id; }
                set { id = value; }
            }

            /// <summary>
            /// Id maps to NUM_DOC, as in the other entity classes. The remaining constants repeat
            /// the attribute names unchanged.
            /// </summary>
            public class FieldName
            {
                public const string Id = "NUM_DOC";

                public const string CodAgrup = "CodAgrup";
                public const string Desc = "Desc";
                public const string Natur = "Natur";
                public const string Nivel = "Nivel";
                public const string NumCta = "NumCta";
                public const string SubCtaDe = "SubCtaDe";
            }
        }

    }
}
