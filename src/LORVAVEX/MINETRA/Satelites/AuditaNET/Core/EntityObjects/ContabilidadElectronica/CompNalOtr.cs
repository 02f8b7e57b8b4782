/*
 * Maps a CompNalOtr element for XmlSerializer, with CFD_CBB_NumFol, RFC and MontoTotal as string
 * attributes. It mirrors CompNal but carries CFD_CBB_NumFol where CompNal carries UUID_CFDI.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ContabilidadElectronica
{
    using System.Xml.Serialization;

    [XmlRoot(ElementName = "CompNalOtr", Namespace = "http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/PolizasPeriodo")]
    public class CompNalOtr
    {
        [XmlAttribute(AttributeName = "CFD_CBB_NumFol")]
        public string CFD_CBB_NumFol { get; set; }
        [XmlAttribute(AttributeName = "RFC")]
        public string RFC { get; set; }
        [XmlAttribute(AttributeName = "MontoTotal")]
        public string MontoTotal { get; set; }

        /// <summary>
        /// Apart from ID, each constant equals the XML attribute name of the property it pairs
        /// with.
        /// </summary>
        public class FieldName
        {
            public const string ID = "NUM_DOC";
            public const string CFD_CBB_NumFol = "CFD_CBB_NumFol";
            public const string RFC = "RFC";
            public const string MontoTotal = "MontoTotal";
        }
    }
}
