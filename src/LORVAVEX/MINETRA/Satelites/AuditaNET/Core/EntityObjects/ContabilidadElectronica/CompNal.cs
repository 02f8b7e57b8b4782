/*
 * Maps a CompNal element of the same schema namespace for XmlSerializer. It exposes UUID_CFDI, RFC
 * and MontoTotal as string attributes, with a nested FieldName class of matching string constants.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ContabilidadElectronica
{
    using System.Xml.Serialization;

    [XmlRoot(ElementName = "CompNal", Namespace = "http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/PolizasPeriodo")]
    public class CompNal
    {
        [XmlAttribute(AttributeName = "UUID_CFDI")]
        public string UUID_CFDI { get; set; }
        [XmlAttribute(AttributeName = "RFC")]
        public string RFC { get; set; }
        /// <summary>
        /// MontoTotal stays text, so serialization does no numeric format check and no rounding.
        /// </summary>
        [XmlAttribute(AttributeName = "MontoTotal")]
        public string MontoTotal { get; set; }

        public class FieldName
        {
            public const string ID = "NUM_DOC";
            public const string UUID_CFDI = "UUID_CFDI";
            public const string RFC = "RFC";
            public const string MontoTotal = "MontoTotal";
        }
    }
}
