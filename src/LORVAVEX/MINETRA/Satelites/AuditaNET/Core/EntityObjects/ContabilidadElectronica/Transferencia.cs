/*
 * Holds one transfer entry for XML serialization with System.Xml.Serialization: XmlSerializer
 * reads and writes each public property as an XML attribute of the given name, and the private
 * fields only back those properties. Every value is kept as text, so no date, amount or code is
 * parsed or checked here. A null property is left out of the written XML, and an absent attribute
 * reads back as null.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ContabilidadElectronica
{
    using System.Xml.Serialization;

    /// <summary>
    /// The root name and namespace apply only when this class is itself the document root; when it
    /// is nested in another serialized type, that type's element mapping decides the name.
    /// </summary>
    [XmlRoot(ElementName="Transferencia", Namespace="http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/PolizasPeriodo")]
    public class Transferencia
    {
        private string BancoOriNalField;
        private string CtaDestField;
        private string BancoDestNalField;
        private string FechaField;
        private string BenefField;
        private string RFCField;
        private string MontoField;

        [XmlAttribute(AttributeName="BancoOriNal")]
        public string BancoOriNal
        {
            get
            {
                return this.BancoOriNalField;
            }
            set
            {
                this.BancoOriNalField = value;
            }
        }

        [XmlAttribute(AttributeName="CtaDest")]
        public string CtaDest
        {
            get
            {
                return this.CtaDestField;
            }
            set
            {
                this.CtaDestField = value;
            }
        }

        [XmlAttribute(AttributeName="BancoDestNal")]
        public string BancoDestNal
        {
            get
            {
                return this.BancoDestNalField;
            }
            set
            {
                this.BancoDestNalField = value;
            }
        }

        [XmlAttribute(AttributeName="Fecha")]
        public string Fecha
        {
            get
            {
                return this.FechaField;
            }
            set
            {
                this.FechaField = value;
            }
        }

        [XmlAttribute(AttributeName="Benef")]
        public string Benef
        {
            get
            {
                return this.BenefField;
            }
            set
            {
                this.BenefField = value;
            }
        }

        [XmlAttribute(AttributeName="RFC")]
        public string RFC
        {
            get
            {
                return this.RFCField;
            }
            set
            {
                this.RFCField = value;
            }
        }

        /// <summary>
        /// Monto stays a string, so the amount keeps whatever decimal format the XML carried, and
        /// any arithmetic needs the caller to parse it first.
        /// </summary>
        [XmlAttribute(AttributeName="Monto")]
        public string Monto
        {
            get
            {
                return this.MontoField;
            }
            set
            {
                this.MontoField = value;
            }
        }

        /// <summary>
        /// Each constant equals the XmlAttribute name of its property except ID, which names the
        /// column NUM_DOC rather than any property of this class; Fecha has no constant here.
        /// </summary>
        public class FieldName
        {
            public const string ID = "NUM_DOC";
            public const string BancoOriNal = "BancoOriNal";
            public const string CtaDest = "CtaDest";
            public const string BancoDestNal = "BancoDestNal";
            public const string Benef = "Benef";
            public const string RFC = "RFC";
            public const string Monto = "Monto";
        }
    }
}
