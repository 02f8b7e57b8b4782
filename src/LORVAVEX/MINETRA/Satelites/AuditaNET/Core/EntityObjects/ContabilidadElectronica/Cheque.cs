/*
 * Maps a single Cheque XML element in the PolizasPeriodo namespace to an object for XmlSerializer,
 * with each field bound to an attribute of the same name. Unlike the balance and catalog types, it
 * is a top-level class with no Id property.
 */
using System.Xml;
using System.Xml.Serialization;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ContabilidadElectronica
{
    /// <summary>
    /// Declared at namespace level rather than nested, so its name does not collide with the nested
    /// Ctas classes.
    /// </summary>
    [XmlRoot(ElementName = "Cheque", Namespace = "http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/PolizasPeriodo")]
    public class Cheque
    {
        /// <summary>
        /// Every value is a string, so a date or an amount such as 250.00 round-trips as written,
        /// with no parsing. A null value drops its attribute from the output.
        /// </summary>
        private string _Num;
        private string _BanEmisNal;
        private string _CtaOri;
        private string _Fecha;
        private string _Benef;
        private string _RFC;
        private string _Monto;

        [XmlAttribute(AttributeName = "Num")]
        public string Num
        {
            get { return this._Num; }
            set { this._Num = value; }
        }

        [XmlAttribute(AttributeName = "BanEmisNal")]
        public string BanEmisNal
        {
            get { return this._BanEmisNal; }
            set { this._BanEmisNal = value; }
        }

        [XmlAttribute(AttributeName = "CtaOri")]
        public string CtaOri
        {
            get { return this._CtaOri; }
            set { this._CtaOri = value; }
        }

        [XmlAttribute(AttributeName = "Fecha")]
        public string Fecha
        {
            get { return this._Fecha; }
            set { this._Fecha = value; }
        }

        [XmlAttribute(AttributeName = "Benef")]
        public string Benef
        {
            get { return this._Benef; }
            set { this._Benef = value; }
        }

        [XmlAttribute(AttributeName = "RFC")]
        public string RFC
        {
            get { return this._RFC; }
            set { this._RFC = value; }
        }

        [XmlAttribute(AttributeName = "Monto")]
        public string Monto
        {
            get { return this._Monto; }
            set { this._Monto = value; }
        }


        /// <summary>
        /// ID maps to NUM_DOC even though Cheque has no Id property. The other constants repeat the
        /// attribute names.
        /// </summary>
        public class FieldName
        {
            public const string ID = "NUM_DOC";
            public const string Num = "Num";
            public const string BanEmisNal = "BanEmisNal";
            public const string CtaOri = "CtaOri";
            public const string Fecha = "Fecha";
            public const string Benef = "Benef";
            public const string RFC = "RFC";
            public const string Monto = "Monto";
        }
    }
}
