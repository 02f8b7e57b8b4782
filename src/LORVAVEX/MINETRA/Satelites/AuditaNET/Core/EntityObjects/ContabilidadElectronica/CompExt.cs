/*
 * Maps one CompExt element of the period journal schema for XmlSerializer. It holds the NumFactExt
 * and MontoTotal attributes as raw strings and has a nested class of string constants.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ContabilidadElectronica
{
    using System.Xml.Serialization;

    [XmlRoot(ElementName = "CompExt", Namespace = "http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/PolizasPeriodo")]
    public class CompExt
    {
        /// <summary>
        /// Kept as a string, so the serializer copies the text as it is. A null value leaves the
        /// attribute out of the written element.
        /// </summary>
        [XmlAttribute(AttributeName = "NumFactExt")]
        public string NumFactExt { get; set; }
        [XmlAttribute(AttributeName = "MontoTotal")]
        public string MontoTotal { get; set; }

        /// <summary>
        /// ID holds NUM_DOC, the same ID value used by Poliza, Polizas, Transaccion and the other
        /// Comp classes.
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
