/*
 * Maps one Poliza element for XmlSerializer with three string attributes, NumUnIdenPol, Fecha and
 * Concepto, plus a Transaccion list. It sits between the Polizas root and its Transaccion entries.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ContabilidadElectronica
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [XmlRoot(ElementName = "Poliza", Namespace = "http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/PolizasPeriodo")]
    public class Poliza
    {
        /// <summary>
        /// XmlElement on a list writes each item as a sibling Transaccion element with no wrapper
        /// element. A null list writes no Transaccion elements at all.
        /// </summary>
        [XmlElement(ElementName = "Transaccion", Namespace = "http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/PolizasPeriodo")]
        public List<Transaccion> Transaccion { get; set; }
        [XmlAttribute(AttributeName = "NumUnIdenPol")]
        public string NumUnIdenPol { get; set; }
        [XmlAttribute(AttributeName = "Fecha")]
        public string Fecha { get; set; }
        [XmlAttribute(AttributeName = "Concepto")]
        public string Concepto { get; set; }

        public class FieldName
        {
            public const string ID = "NUM_DOC";
            public const string NumUnIdenPol = "NumUnIdenPol";
            public const string Fecha = "Fecha";
            public const string Concepto = "Concepto";
        }
    }
}
