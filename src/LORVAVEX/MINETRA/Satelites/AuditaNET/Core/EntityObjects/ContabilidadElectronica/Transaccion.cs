/*
 * Maps one Transaccion element for XmlSerializer, with NumCta, DesCta, Concepto, Debe and Haber as
 * string attributes plus six lists of child elements in the shared schema namespace. Each list
 * maps by element name, so CompNal, CompNalOtr, CompExt, Cheque, Transferencia and OtrMetodoPago
 * children may each appear any number of times under one transaction.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ContabilidadElectronica
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [XmlRoot(ElementName = "Transaccion", Namespace = "http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/PolizasPeriodo")]
    public class Transaccion
    {
        /// <summary>
        /// Each matching child element becomes one list item, and a null list writes no CompNal
        /// element.
        /// </summary>
        [XmlElement(ElementName = "CompNal", Namespace = "http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/PolizasPeriodo")]
        public List<CompNal> CompNal { get; set; }
        [XmlElement(ElementName = "CompNalOtr", Namespace = "http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/PolizasPeriodo")]
        public List<CompNalOtr> CompNalOtr { get; set; }
        [XmlElement(ElementName = "CompExt", Namespace = "http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/PolizasPeriodo")]
        public List<CompExt> CompExt { get; set; }
        [XmlElement(ElementName = "Cheque", Namespace = "http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/PolizasPeriodo")]
        public List<Cheque> Cheque { get; set; }
        [XmlElement(ElementName = "Transferencia", Namespace = "http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/PolizasPeriodo")]
        public List<Transferencia> Transferencia { get; set; }
        [XmlElement(ElementName = "OtrMetodoPago", Namespace = "http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/PolizasPeriodo")]
        public List<OtrMetodoPago> OtrMetodoPago { get; set; }
        [XmlAttribute(AttributeName = "NumCta")]
        public string NumCta { get; set; }
        [XmlAttribute(AttributeName = "DesCta")]
        public string DesCta { get; set; }
        [XmlAttribute(AttributeName = "Concepto")]
        public string Concepto { get; set; }
        /// <summary>
        /// Debe and Haber are kept as text, so any sum or balance check between them has to parse
        /// the strings first.
        /// </summary>
        [XmlAttribute(AttributeName = "Debe")]
        public string Debe { get; set; }
        [XmlAttribute(AttributeName = "Haber")]
        public string Haber { get; set; }

        /// <summary>
        /// Constants pair with the attribute names: FeDesCtacha holds DesCta, and ID holds NUM_DOC
        /// as in the other entity classes.
        /// </summary>
        public class FieldName
        {
            public const string ID = "NUM_DOC";
            public const string NumCta = "NumCta";
            public const string FeDesCtacha = "DesCta";
            public const string Concepto = "Concepto";
            public const string Debe = "Debe";
            public const string Haber = "Haber";
        }
    }
}
