/*
 * Maps a trial-balance XML document to objects for XmlSerializer. The nested Balanza class is the
 * root element and holds a list of nested Ctas entries, each written as a Ctas child element in
 * the same namespace. Every value, including amounts, year and month, is kept as a string, so text
 * is read and written exactly as it appears in the XML, with no parsing or formatting. Properties
 * marked XmlIgnore and the FieldName constants are not part of the XML mapping; they are only
 * carried on the objects.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ContabilidadElectronica
{
   /// <summary>
   /// Has no members of its own. Nesting Balanza and Ctas inside it keeps this Ctas separate from
   /// the Ctas nested in the catalog class, which shares this namespace.
   /// </summary>
   public  class CLS_BalanzaComprobacion_v1_3
    {
        /// <summary>
        /// The root element is Balanza. Attributes below that have no explicit namespace are
        /// written unqualified, while the Ctas children take the namespace given on the list
        /// property.
        /// </summary>
        [XmlRoot(ElementName = "Balanza", Namespace = "http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/BalanzaComprobacion")]
        public class Balanza
        {

            private System.Collections.Generic.List<Ctas> _Ctas;
            private string _Anio;
            private string _Mes;
            private string _TipoEnvio;
            private string _RFC;
            private string _Version;
            private string _SchemaLocation;
            private string _Xsi;
            private string _BCE;
            private string _noCertificado;
            private string _Certificado;
            private string _Sello;
            private string _XMLSAT;

            private int id;

            /// <summary>
            /// Because XmlElement is placed on a list, each entry becomes a repeated Ctas element
            /// directly under Balanza, with no wrapper element. A null list writes no Ctas
            /// elements.
            /// </summary>
            [XmlElement(ElementName = "Ctas", Namespace = "http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/BalanzaComprobacion")]
            public System.Collections.Generic.List<Ctas> Ctas
            {
                get { return this._Ctas; }
                set { this._Ctas = value; }
            }

            /// <summary>
            /// As with every string attribute here, a null value is left out when serializing, and
            /// a missing attribute comes back as null when deserializing.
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

            [XmlAttribute(AttributeName = "TipoEnvio")]
            public string TipoEnvio
            {
                get { return this._TipoEnvio; }
                set { this._TipoEnvio = value; }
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
            /// Bound to the xsi schemaLocation attribute. The value round-trips as plain text, and
            /// XmlSerializer does not validate the document against any schema.
            /// </summary>
            [XmlAttribute(AttributeName = "schemaLocation", Namespace = "http://www.w3.org/2001/XMLSchema-instance")]
            public string SchemaLocation
            {
                get { return this._SchemaLocation; }
                set { this._SchemaLocation = value; }
            }

            /// <summary>
            /// Attributes in the reserved xmlns namespace are namespace declarations under the XML
            /// namespaces standard. So Xsi and BCE stand for the xmlns:xsi and xmlns:BCE
            /// declarations rather than ordinary data.
            /// </summary>
            [XmlAttribute(AttributeName = "xsi", Namespace = "http://www.w3.org/2000/xmlns/")]
            public string Xsi
            {
                get { return this._Xsi; }
                set { this._Xsi = value; }
            }

            [XmlAttribute(AttributeName = "BCE", Namespace = "http://www.w3.org/2000/xmlns/")]
            public string BCE
            {
                get { return this._BCE; }
                set { this._BCE = value; }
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
            /// XmlIgnore keeps XMLSAT out of both serialization and deserialization, so only
            /// calling code ever sets it.
            /// </summary>
            [XmlIgnore]
            public string XMLSAT
            {
                get { return this._XMLSAT; }
                set { this._XMLSAT = value; }
            }

            /// <summary>
            /// Also ignored by the serializer, so a deserialized Balanza holds Id 0 until code
            /// assigns one.
            /// </summary>
            [XmlIgnore]
            public int Id
            {
                get { return id; }
                set { id = value; }
            }

            /// <summary>
            /// String constants kept apart from the XML names. Id maps to NUM_DOC, and the year and
            /// month use AnioSAT and MesSAT instead of the Anio and Mes attribute names.
            /// </summary>
            public class FieldName
            {
                public const string Id = "NUM_DOC";

                public const string AnioSAT = "AnioSAT";
                public const string MesSAT = "MesSAT";
                public const string TipoEnvio = "TipoEnvio";
                public const string RFC = "RFC";
                public const string Version = "Version";
                public const string noCertificado = "noCertificado";
                public const string Certificado = "Certificado";
                public const string Sello = "Sello";
                public const string XMLSAT = "XMLSAT";
            }
        }

        /// <summary>
        /// This XmlRoot only applies when a Ctas is serialized on its own. Inside Balanza, the
        /// XmlElement on the list sets its element name and namespace.
        /// </summary>
        [XmlRoot(ElementName = "Ctas", Namespace = "http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/BalanzaComprobacion")]
        public class Ctas
        {
            /// <summary>
            /// Balances and movements are strings, so a value such as 1500.00 stays exactly as
            /// written. No arithmetic or balance check happens here.
            /// </summary>
            private string numCta;
            private string saldoIni;
            private string debe;
            private string haber;
            private string saldoFin;

            private int recordId;

            [XmlAttribute(AttributeName = "NumCta")]
            public string NumCta
            {
                get { return this.numCta; }
                set { this.numCta = value; }
            }

            [XmlAttribute(AttributeName = "SaldoIni")]
            public string SaldoIni
            {
                get { return this.saldoIni; }
                set { this.saldoIni = value; }
            }

            [XmlAttribute(AttributeName = "Debe")]
            public string Debe
            {
                get { return this.debe; }
                set { this.debe = value; }
            }

            [XmlAttribute(AttributeName = "Haber")]
            public string Haber
            {
                get { return this.haber; }
                set { this.haber = value; }
            }

            [XmlAttribute(AttributeName = "SaldoFin")]
            public string SaldoFin
            {
                get { return this.saldoFin; }
                set { this.saldoFin = value; }
            }


            /// <summary>
            /// Ignored by the serializer like Balanza.Id, so it stays 0 after deserialization until
            /// code assigns it.
            /// </summary>
            [XmlIgnore]
            public int Id
            {
                get { return recordId; }
                set { recordId = value; }
            }

            public class FieldName
            {
                public const string Id = "NUM_DOC";

                public const string NumCta = "NumCta";
                public const string SaldoIni = "SaldoIni";
                public const string Debe = "Debe";
                public const string Haber = "Haber";
                public const string SaldoFin = "SaldoFin";
            }
        }
    }
}
