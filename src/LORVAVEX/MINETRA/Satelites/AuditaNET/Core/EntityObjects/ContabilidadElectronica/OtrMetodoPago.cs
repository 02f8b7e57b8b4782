/*
 * Maps an OtrMetodoPago element for XmlSerializer, holding MetPagoPol, Fecha, Benef, RFC and Monto
 * as string attributes. Transaccion collects any number of these in its OtrMetodoPago list.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ContabilidadElectronica
{
    using System.Xml.Serialization;

    [XmlRoot(ElementName = "OtrMetodoPago", Namespace = "http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/PolizasPeriodo")]
    public class OtrMetodoPago
    {
        [XmlAttribute(AttributeName = "MetPagoPol")]
        public string MetPagoPol { get; set; }
        /// <summary>
        /// Fecha and Monto are plain strings, so the serializer writes them back exactly as set,
        /// with no parsing or formatting.
        /// </summary>
        [XmlAttribute(AttributeName = "Fecha")]
        public string Fecha { get; set; }
        [XmlAttribute(AttributeName = "Benef")]
        public string Benef { get; set; }
        [XmlAttribute(AttributeName = "RFC")]
        public string RFC { get; set; }
        [XmlAttribute(AttributeName = "Monto")]
        public string Monto { get; set; }

        public class FieldName
        {
            public const string ID = "NUM_DOC";
            public const string MetPagoPol = "MetPagoPol";
            public const string Fecha = "Fecha";
            public const string Benef = "Benef";
            public const string RFC = "RFC";
            public const string Monto = "Monto";
        }
    }
}
